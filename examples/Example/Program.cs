using System;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Programs;

namespace Example
{
	/* The host's part: a context with the datastores of App.config, the procedure that the first argument names, its out values one a line. */
	public static class Program
	{
		public static void Main(string[] args)
		{
			IGxContext context = new GxContext();
			DataStoreUtil.LoadDataStores(context);
			switch (args[0])
			{
				case "leer_webconfig":
					new prseg_leer_webconfig(context).execute(args[1], out string valor, out string error);
					Console.WriteLine(valor);
					Console.WriteLine(error);
					break;
				case "encripta_fija":
					new prc_seg_encripta_fija(context).execute(args[1], out string encriptado);
					Console.WriteLine(encriptado);
					break;
				case "cambiar_clave":
					new prc_cambiar_clave(context).execute(args[1], args[2], args[3], args[4], out int codError, out string msgError);
					Console.WriteLine(codError);
					Console.WriteLine(msgError);
					break;
				case "borrar_file":
					new prc_seg_borrar_file(context).execute();
					break;
			}
			context.CloseConnections();
		}
	}
}
