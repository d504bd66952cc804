/*
 * Changes a user's password stored in table NMUSU10. It reads the user's row by code under an
 * update lock and decrypts the stored value with the stored key through prc_seg_desencriptar. It
 * then checks the supplied current password and the two copies of the new one. On success, a fresh
 * key from Crypto.GetEncryptionKey encrypts the new password through prc_seg_encriptar, and both
 * key and ciphertext are written back; every outcome is reported as a numeric code plus a message.
 * The nested prc_cambiar_clave__default class defines the SELECT and UPDATE cursors that
 * pr_default runs, and initialize must run before executePrivate because it creates pr_default and
 * the buffers the SELECT fills.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Encryption;
using GeneXus.Export;
using GeneXus.Procedure;
using GeneXus.Utils;

namespace GeneXus.Programs
{
	public class prc_cambiar_clave : GXProcedure
	{
		/// <summary>
		/// Set to 1 once the SELECT returns a row; if it is still 0 after the loop, no user matched
		/// and the result is code 1.
		/// </summary>
		private short AV19GXLvl4;
		private int AV9CodError;
		private string AV8act_UsePass;
		private string AV11nue1_UsePass;
		private string AV12nue2_UsePass;
		private string scmdbuf;
		private string A674UseKey;
		private string A663UseClave;
		private string A679UsePass;
		private string AV15UseKey;
		private string AV16UseClave;
		/// <summary>
		/// Null flags paired with A674UseKey and A663UseClave; true makes the UPDATE write SQL NULL
		/// instead of the string.
		/// </summary>
		private bool n674UseKey;
		private bool n663UseClave;
		private string AV13UseCod;
		private string AV10MsgError;
		private string A41UseCod;
		private IGxDataStore dsAFPrivado;
		private IGxDataStore dsDefault;
		private IDataStoreProvider pr_default;
		/// <summary>
		/// One-element buffers that getResults fills for the current row of cursor 0;
		/// executePrivate copies them into the A-prefixed fields.
		/// </summary>
		private string[] P00452_A41UseCod;
		private string[] P00452_A674UseKey;
		private bool[] P00452_n674UseKey;
		private string[] P00452_A663UseClave;
		private bool[] P00452_n663UseClave;
		/// <summary>
		/// These two fields only receive out values that go unused, as when executeUdp calls
		/// execute.
		/// </summary>
		private int aP4_CodError;
		private string aP5_MsgError;

		/// <summary>
		/// Standalone constructor: builds its own context and loads the data stores, so IsMain is
		/// true and cleanup closes the connections.
		/// </summary>
		public prc_cambiar_clave()
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores(context);
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
			IsMain = true;
			context.SetDefaultTheme("TemaAdminLTE");
		}

		/// <summary>
		/// Used when called from another program: shares the caller's context, and cleanup leaves
		/// its connections open.
		/// </summary>
		public prc_cambiar_clave(IGxContext context)
		{
			this.context = context;
			IsMain = false;
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
		}

		public void release()
		{
		}

		/// <summary>
		/// Codes returned: 0 success, 1 no such user, 2 current password differs from the decrypted
		/// stored one, 3 new password blank after right-trim, 4 the two new copies differ, 5 new
		/// password shorter than 6 characters.
		/// </summary>
		public void execute(string aP0_UseCod, string aP1_act_UsePass, string aP2_nue1_UsePass, string aP3_nue2_UsePass, out int aP4_CodError, out string aP5_MsgError)
		{
			this.AV13UseCod = aP0_UseCod;
			this.AV8act_UsePass = aP1_act_UsePass;
			this.AV11nue1_UsePass = aP2_nue1_UsePass;
			this.AV12nue2_UsePass = aP3_nue2_UsePass;
			this.AV9CodError = 0 ;
			this.AV10MsgError = "" ;
			initialize();
			executePrivate();
			aP4_CodError=this.AV9CodError;
			aP5_MsgError=this.AV10MsgError;
		}

		/// <summary>
		/// Returns the message and yields the code through the out parameter; the message out of
		/// execute lands in the aP5_MsgError field.
		/// </summary>
		public string executeUdp( string aP0_UseCod,
								  string aP1_act_UsePass,
								  string aP2_nue1_UsePass,
								  string aP3_nue2_UsePass,
								  out int aP4_CodError)
		{
			execute(aP0_UseCod, aP1_act_UsePass, aP2_nue1_UsePass, aP3_nue2_UsePass, out aP4_CodError, out aP5_MsgError);
			return AV10MsgError ;
		}

		public void executeSubmit( string aP0_UseCod,
								   string aP1_act_UsePass,
								   string aP2_nue1_UsePass,
								   string aP3_nue2_UsePass,
								   out int aP4_CodError,
								   out string aP5_MsgError)
		{
			// Runs the change on a thread-pool thread using a new instance with its own context;
			// the out values are copied from this instance's fields right after queuing, not from
			// the queued one.
			prc_cambiar_clave objprc_cambiar_clave;
			objprc_cambiar_clave = new prc_cambiar_clave();
			objprc_cambiar_clave.AV13UseCod = aP0_UseCod;
			objprc_cambiar_clave.AV8act_UsePass = aP1_act_UsePass;
			objprc_cambiar_clave.AV11nue1_UsePass = aP2_nue1_UsePass;
			objprc_cambiar_clave.AV12nue2_UsePass = aP3_nue2_UsePass;
			objprc_cambiar_clave.AV9CodError = 0 ;
			objprc_cambiar_clave.AV10MsgError = "" ;
			objprc_cambiar_clave.context.SetSubmitInitialConfig(context);
			objprc_cambiar_clave.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem(PropagateCulture(new System.Threading.WaitCallback( executePrivateCatch )),objprc_cambiar_clave);
			aP4_CodError=this.AV9CodError;
			aP5_MsgError=this.AV10MsgError;
		}

		/// <summary>
		/// Thread-pool entry point: logs any exception to the event log under Design and rethrows
		/// it.
		/// </summary>
		private void executePrivateCatch(object stateInfo)
		{
			try
			{
				((prc_cambiar_clave)stateInfo).executePrivate();
			}
			catch (Exception e)
			{
				GXUtil.SaveToEventLog("Design", e);
				throw e;
			}
		}

		void executePrivate()
		{
			AV9CodError = 0;
			AV10MsgError = "";
			AV19GXLvl4 = 0;
			/* Using cursor P00452 */
			pr_default.execute(0, new Object[] {AV13UseCod});
			while ( (pr_default.getStatus(0) != 101) )
			{
				A41UseCod = P00452_A41UseCod[0];
				A674UseKey = P00452_A674UseKey[0];
				n674UseKey = P00452_n674UseKey[0];
				A663UseClave = P00452_A663UseClave[0];
				n663UseClave = P00452_n663UseClave[0];
				// The decrypted plain text in A679UsePass is what the supplied current password
				// must equal.
				new prc_seg_desencriptar(context ).execute(  A663UseClave,  A674UseKey, out  A679UsePass) ;
				AV19GXLvl4 = 1;
				if ( StringUtil.StrCmp(AV8act_UsePass, A679UsePass) == 0 )
				{
					if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV11nue1_UsePass)) )
					{
						if ( StringUtil.StrCmp(AV11nue1_UsePass, AV12nue2_UsePass) == 0 )
						{
							// Example: 'abc12' has 5 characters and gets code 5, while 'abc123'
							// passes to encryption.
							if ( StringUtil.Len( AV11nue1_UsePass) < 6 )
							{
								AV9CodError = 5;
								AV10MsgError = "La nueva contraseña debe tener como mínimo 6 caracteres";
							}
							else
							{
								// A new key is drawn on every successful change, so the stored key
								// and ciphertext change together.
								AV15UseKey = Crypto.GetEncryptionKey();
								new prc_seg_encriptar(context ).execute(  AV11nue1_UsePass,  AV15UseKey, out  AV16UseClave) ;
								A663UseClave = AV16UseClave;
								n663UseClave = false;
								A674UseKey = AV15UseKey;
								n674UseKey = false;
								AV9CodError = 0;
								AV10MsgError = "Se realizó el cambio de contraseña satisfactoriamente";
							}
						}
						else
						{
							AV9CodError = 4;
							AV10MsgError = "Los campos de la nueva contraseña no coinciden";
						}
					}
					else
					{
						AV9CodError = 3;
						AV10MsgError = "Ingrese la nueva contraseña";
					}
				}
				else
				{
					AV9CodError = 2;
					AV10MsgError = "La contraseña actual no coincide";
				}
				/* Using cursor P00453 */
				pr_default.execute(1, new Object[] {n674UseKey, A674UseKey, n663UseClave, A663UseClave, A41UseCod});
				// The UPDATE just issued runs on every branch; outside the success branch,
				// A674UseKey and A663UseClave still hold the values just read, so the row is
				// rewritten unchanged.
				pr_default.close(1);
				// Marks NMUSU10 as changed so smart-cached queries on it are refreshed.
				dsDefault.SmartCacheProvider.SetUpdated("NMUSU10");
				/* Exiting from a For First loop. */
				if (true) break;
			}
			pr_default.close(0);
			if ( AV19GXLvl4 == 0 )
			{
				AV9CodError = 1;
				AV10MsgError = "No existe el usuario";
			}
			cleanup();
		}

		public override void cleanup()
		{
			// Commits the UPDATE and releases the UPDLOCK taken by cursor 0.
			context.CommitDataStores("prc_cambiar_clave",pr_default);
			CloseOpenCursors();
			if (IsMain)
			{
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors()
		{
		}

		public override void initialize()
		{
			scmdbuf = "";
			P00452_A41UseCod = new string[] {""} ;
			P00452_A674UseKey = new string[] {""} ;
			P00452_n674UseKey = new bool[] {false} ;
			P00452_A663UseClave = new string[] {""} ;
			P00452_n663UseClave = new bool[] {false} ;
			A41UseCod = "";
			A674UseKey = "";
			A663UseClave = "";
			A679UsePass = "";
			AV15UseKey = "";
			AV16UseClave = "";
			// Cursor 0 gets the five buffers as its output slots, in the order getResults writes
			// them; cursor 1, the UPDATE, has none.
			pr_default = new DataStoreProvider(context, new GeneXus.Programs.prc_cambiar_clave__default(),
				new Object[][] {
					new Object[] {
					P00452_A41UseCod, P00452_A674UseKey, P00452_n674UseKey, P00452_A663UseClave, P00452_n663UseClave
					}
					, new Object[] {
					}
				}
			);
			/* GeneXus formulas. */
			context.Gx_err = 0;
		}
	}

	/// <summary>
	/// Defines the two cursors on NMUSU10: index 0 is the locked SELECT by UseCod, index 1 the
	/// UPDATE of UseKey and UseClave.
	/// </summary>
	public class prc_cambiar_clave__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors()
		{
			cursorDefinitions();
			return new Cursor[] {
				 new ForEachCursor(def[0])
				,new UpdateCursor(def[1])
			};
		}

		public void getResults( int cursor ,
                                IFieldGetter rslt,
                                Object[] buf )
        {
			switch ( cursor )
			{
				// Columns 2 and 3 are read as fixed-width 32- and 64-character strings, matching
				// the NChar parameter sizes, and wasNull fills the matching null flags.
				case 0 :
					((string[]) buf[0])[0] = rslt.getVarchar(1);
					((string[]) buf[1])[0] = rslt.getString(2, 32);
					((bool[]) buf[2])[0] = rslt.wasNull(2);
					((string[]) buf[3])[0] = rslt.getString(3, 64);
					((bool[]) buf[4])[0] = rslt.wasNull(3);
					return;
			}
		}

		public void setParameters( int cursor ,
                                   IFieldSetter stmt ,
                                   Object[] parms )
        {
			switch ( cursor )
			{
				case 0 :
					stmt.SetParameter(1, (string)parms[0]);
					return;
				case 1 :
					// parms follows the order executePrivate passes: flag then value for UseKey,
					// flag then value for UseClave, then UseCod for the WHERE.
					if ( (bool)parms[0] )
					{
						stmt.setNull( 1 , System.Data.SqlDbType.NChar );
					}
					else
					{
						stmt.SetParameter(1, (string)parms[1]);
					}
					if ( (bool)parms[2] )
					{
						stmt.setNull( 2 , System.Data.SqlDbType.NChar );
					}
					else
					{
						stmt.SetParameter(2, (string)parms[3]);
					}
					stmt.SetParameter(3, (string)parms[4]);
					return;
			}
		}

		private static CursorDef[] def;
		private void cursorDefinitions()
		{
			// Definitions are built once and kept in a static field shared by all instances.
			if ( def == null )
			{
				 Object[] prmP00452;
				 prmP00452 = new Object[] {
				new Object[] {"@AV13UseCod",System.Data.SqlDbType.NVarChar,20,0}
				};
				 Object[] prmP00453;
				 prmP00453 = new Object[] {
				new Object[] {"@UseKey",System.Data.SqlDbType.NChar,32,0} ,
				new Object[] {"@UseClave",System.Data.SqlDbType.NChar,64,0} ,
				new Object[] {"@UseCod",System.Data.SqlDbType.NVarChar,20,0}
				};
				def= new CursorDef[] {
					new CursorDef("P00452", "SELECT [UseCod], [UseKey], [UseClave] FROM [NMUSU10] WITH (UPDLOCK) WHERE [UseCod] = @AV13UseCod ORDER BY [UseCod] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00452,1, GxCacheFrequency.TIME_TO_TIME ,true,true )
					,new CursorDef("P00453", "UPDATE [NMUSU10] SET [UseKey]=@UseKey, [UseClave]=@UseClave  WHERE [UseCod] = @UseCod", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00453)
				};
			}
		}
	}

}
