/*
 * Encrypts a text with the given key and returns the Base64 result through the out parameter.
 * execute copies the inputs into fields, and initialize resets the context's error code.
 * executePrivate then runs Encrypt64 and calls cleanup, and execute copies the field to the out
 * value.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
	public class prc_seg_encriptar : GXProcedure
	{
		public prc_seg_encriptar( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Texto ,
                             string aP1_Key ,
                             out string aP2_Encriptado )
		{
			this.AV8Texto = aP0_Texto;
			this.AV9Key = aP1_Key;
			this.AV10Encriptado = "" ;
			initialize();
			executePrivate();
			aP2_Encriptado=this.AV10Encriptado;
		}

		void executePrivate( )
		{
			AV10Encriptado = Encrypt64(AV8Texto, AV9Key) ;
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

		private string AV8Texto ;
		private string AV9Key ;
		private string AV10Encriptado ;
	}

}
