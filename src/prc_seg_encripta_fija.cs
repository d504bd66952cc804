/*
 * Encrypts a string with the fixed key supplied by prc_seg_key_fija. execute stores the input, and
 * executePrivate fetches the key and applies Encrypt64. The result comes back through the out
 * parameter or, from executeUdp, as the return value. No data store is used, so cleanup only
 * closes connections when running standalone.
 */
using System;
using System.Xml.Serialization;
using GeneXus.Application;
using GeneXus.Controller;
using GeneXus.Data;
using GeneXus.Data.NTier;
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
	public class prc_seg_encripta_fija : GXProcedure
	{
		public prc_seg_encripta_fija( )
		{
			/* Constructor for standalone mode */
			context = new GxContext( ) ;
			DataStoreUtil.LoadDataStores( context);
			IsMain = true; context.SetDefaultTheme("TemaAdminLTE");
		}

		public prc_seg_encripta_fija( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void release( )
		{
		}

		public void execute( string aP0_CAD1 ,
                             out string aP1_CAD2 )
		{
			this.AV8CAD1 = aP0_CAD1;
			this.AV9CAD2 = "" ;
			initialize();
			executePrivate();
			aP1_CAD2=this.AV9CAD2;
		}

		public string executeUdp( string aP0_CAD1)
		{
			execute(aP0_CAD1, out aP1_CAD2);
			return AV9CAD2 ;
		}

		public void executeSubmit( string aP0_CAD1 ,
                                   out string aP1_CAD2 )
		{
			// Runs on a thread-pool copy; the out value is taken from this instance right after
			// queuing, not from the copy.
			prc_seg_encripta_fija objprc_seg_encripta_fija;
			objprc_seg_encripta_fija = new prc_seg_encripta_fija();
			objprc_seg_encripta_fija.AV8CAD1 = aP0_CAD1;
			objprc_seg_encripta_fija.AV9CAD2 = "" ;
			objprc_seg_encripta_fija.context.SetSubmitInitialConfig(context);
			objprc_seg_encripta_fija.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem( PropagateCulture(new System.Threading.WaitCallback(executePrivateCatch)), objprc_seg_encripta_fija);
			aP1_CAD2=this.AV9CAD2;
		}

		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((prc_seg_encripta_fija)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog( "Design", e);
				throw e;
			}
		}

		void executePrivate( )
		{
			// The key is fetched again on every call rather than kept between calls.
			new prc_seg_key_fija(context ).execute( out  AV10Key) ;
			AV9CAD2 = Encrypt64(AV8CAD1, AV10Key) ;
			cleanup();
		}

		public override void cleanup( )
		{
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
			AV10Key = "";
			/* GeneXus formulas. */
			context.Gx_err = 0;
		}

		private string AV10Key ;
		private string AV8CAD1 ;
		private string AV9CAD2 ;
		/// <summary>
		/// Only receives the out value when executeUdp calls execute.
		/// </summary>
		private string aP1_CAD2 ;
	}

}
