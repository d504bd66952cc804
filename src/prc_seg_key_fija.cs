/*
 * Returns a fixed key literal through its out parameter, with no input and no database access. The
 * tests expect text from prc_seg_encripta_fija to decrypt with this key.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
	public class prc_seg_key_fija : GXProcedure
	{
		public prc_seg_key_fija( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( out string aP0_Key )
		{
			this.AV8Key = "" ;
			initialize();
			executePrivate();
			aP0_Key=this.AV8Key;
		}

		void executePrivate( )
		{
			AV8Key = "6F2C9A4E81B3D7055E1A0C9F3B7D2846" ;
			cleanup();
		}

		public override void cleanup( )
		{
			exitApplication();
		}

		public override void initialize( )
		{
			/* GeneXus formulas. */
			context.Gx_err = 0;
		}

		private string AV8Key ;
	}

}
