/*
 * Purges stored file records in ACMARC10 whose date falls on a different day of the month than
 * today. For each such row it deletes the physical file named in ArcNom, if present, and then the
 * row itself. Rows are read in ArcID order under an update lock by cursor 0 and deleted by cursor
 * 1, and the deletes are committed together in cleanup. Only the day of the month is compared, so
 * a row dated the same day number in another month or year is kept.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using GeneXus.Application;
using GeneXus.Controller;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Data.Types;
using GeneXus.Mail;
using GeneXus.Metadata;
using GeneXus.Procedure;
using GeneXus.Resources;
using GeneXus.Security;
using GeneXus.Utils;
using GeneXus.Web;
using GeneXus.Web.Security;
namespace GeneXus.Programs {
	public class prc_seg_borrar_file : GXProcedure
	{
		public prc_seg_borrar_file( )
		{
			context = new GxContext( ) ;
			DataStoreUtil.LoadDataStores( context);
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
			IsMain = true; context.SetDefaultTheme("TemaAdminLTE");
		}

		public prc_seg_borrar_file( IGxContext context )
		{
			this.context = context;
			IsMain = false;
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
		}

		public void release( )
		{
		}

		public void execute( )
		{
			initialize();
			executePrivate();
		}

		public void executeSubmit( )
		{
			prc_seg_borrar_file objprc_seg_borrar_file;
			objprc_seg_borrar_file = new prc_seg_borrar_file();
			objprc_seg_borrar_file.context.SetSubmitInitialConfig(context);
			objprc_seg_borrar_file.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem( PropagateCulture(new System.Threading.WaitCallback(executePrivateCatch)), objprc_seg_borrar_file);
		}

		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((prc_seg_borrar_file)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog( "Design", e);
				throw e;
			}
		}

		void executePrivate( )
		{
			// Example: run on the 15th, rows dated the 14th or the 16th are purged, while a row
			// dated the 15th of the previous month stays.
			AV10Dia = (short)(DateTimeUtil.Day( Gx_date));
			/* Using cursor P003P2 */
			pr_default.execute(0);
			while ( (pr_default.getStatus(0) != 101) )
			{
				A195ArcFch = P003P2_A195ArcFch[0];
				A8ArcID = P003P2_A8ArcID[0];
				A196ArcNom = P003P2_A196ArcNom[0];
				if ( DateTimeUtil.Day( A195ArcFch) != AV10Dia )
				{
					// ArcNom is taken as the file's source; a file that does not exist is skipped,
					// but its row is still deleted below.
					AV8FILE.Source = A196ArcNom;
					if ( AV8FILE.Exists() )
					{
						AV8FILE.Delete();
					}
					/* Using cursor P003P3 */
					pr_default.execute(1, new Object[] {A8ArcID});
					pr_default.close(1);
					dsDefault.SmartCacheProvider.SetUpdated("ACMARC10") ;
				}
				// Advances to the next row, so every row in the table is visited.
				pr_default.readNext(0);
			}
			pr_default.close(0);
			cleanup();
		}

		public override void cleanup( )
		{
			// Commits all the row deletes at once; the file deletions already done are not part of
			// this transaction.
			context.CommitDataStores( "prc_seg_borrar_file",pr_default);
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors()
		{
		}

		public override void initialize( )
		{
			Gx_date = DateTime.MinValue;
			scmdbuf = "";
			P003P2_A195ArcFch = new DateTime[] {DateTime.MinValue} ;
			P003P2_A8ArcID = new string[] {""} ;
			P003P2_A196ArcNom = new string[] {""} ;
			A195ArcFch = DateTime.MinValue;
			A8ArcID = "";
			A196ArcNom = "";
			// The file object is created with context.GetPhysicalPath() and reused for every row
			// by resetting Source.
			AV8FILE = new GxFile( context.GetPhysicalPath());
			pr_default = new DataStoreProvider(context, new GeneXus.Programs.prc_seg_borrar_file__default(),
				new Object[][] {
					new Object[] {
					P003P2_A195ArcFch, P003P2_A8ArcID, P003P2_A196ArcNom
					}
					, new Object[] {
					}
				}
			);
			// Today's date from the context; executePrivate derives AV10Dia from it.
			Gx_date = DateTimeUtil.Today( context);
			/* GeneXus formulas. */
			Gx_date = DateTimeUtil.Today( context);
			context.Gx_err = 0;
		}

		private short AV10Dia ;
		private String scmdbuf ;
		private DateTime A195ArcFch ;
		private DateTime Gx_date ;
		private String A196ArcNom ;
		private String A8ArcID ;
		private IGxDataStore dsAFPrivado ;
		private IGxDataStore dsDefault ;
		private IDataStoreProvider pr_default ;
		private DateTime[] P003P2_A195ArcFch ;
		private String[] P003P2_A8ArcID ;
		private String[] P003P2_A196ArcNom ;
		private GxFile AV8FILE ;
	}

	public class prc_seg_borrar_file__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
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
					// ArcNom is read as a long varchar; the buffer order matches the arrays passed
					// in initialize.
					case 0 :
					((DateTime[]) buf[0])[0] = rslt.getGXDateTime(1);
					((string[]) buf[1])[0] = rslt.getVarchar(2);
					((string[]) buf[2])[0] = rslt.getLongVarchar(3);
					return;
			}
		}

		public void setParameters( int cursor ,
                                   IFieldSetter stmt ,
                                   Object[] parms )
        {
			switch ( cursor )
			{
					// Only the DELETE takes a parameter; the SELECT has none because it scans the
					// whole table.
					case 1 :
					stmt.SetParameter(1, (string)parms[0]);
					return;
			}
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				 Object[] prmP003P2;
				 prmP003P2 = new Object[] {
				};
				 Object[] prmP003P3;
				 prmP003P3 = new Object[] {
				new Object[] {"@ArcID",SqlDbType.NVarChar,100,0}
				};
				def= new CursorDef[] {
					new CursorDef("P003P2", "SELECT [ArcFch], [ArcID], [ArcNom] FROM [ACMARC10] WITH (UPDLOCK) ORDER BY [ArcID] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP003P2,1, GxCacheFrequency.OFF ,true,false )
					,new CursorDef("P003P3", "DELETE FROM [ACMARC10]  WHERE [ArcID] = @ArcID", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP003P3)
				};
			}
		}
	}

}
