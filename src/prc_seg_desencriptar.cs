/*
 * Decrypts a Base64 text with the given key and returns the plain text through the out parameter.
 * execute copies the inputs into fields, and initialize resets the context's error code.
 * executePrivate then runs Decrypt64 and calls cleanup, and execute copies the field to the out
 * value.
 */
using System;
using GeneXus.Application;
using GeneXus.Procedure;
namespace GeneXus.Programs {
	public class prc_seg_desencriptar : GXProcedure
	{
		public prc_seg_desencriptar( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Encriptado ,
                             string aP1_Key ,
                             out string aP2_Texto )
		{
			this.AV8Encriptado = aP0_Encriptado;
			this.AV9Key = aP1_Key;
			this.AV10Texto = "" ;
			initialize();
			executePrivate();
			aP2_Texto=this.AV10Texto;
		}

		void executePrivate( )
		{
			AV10Texto = Decrypt64(AV8Encriptado, AV9Key) ;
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

		private string AV8Encriptado ;
		private string AV9Key ;
		private string AV10Texto ;
	}

}
