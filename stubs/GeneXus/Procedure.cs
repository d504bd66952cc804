/* Stands in for the GeneXus .NET runtime: the base class of every procedure. */
using System.Globalization;
using System.Threading;
using GeneXus.Application;
using GeneXus.Encryption;

namespace GeneXus.Procedure
{
	public abstract class GXProcedure
	{
		protected IGxContext context;
		protected bool IsMain;

		public abstract void initialize();

		public abstract void cleanup();

		/* The host program goes on after a procedure: there is nothing to end here. */
		protected void exitApplication()
		{
		}

		protected WaitCallback PropagateCulture(WaitCallback callback)
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			return delegate(object state)
			{
				CultureInfo.CurrentCulture = culture;
				callback(state);
			};
		}

		protected string Encrypt64(string text, string key)
		{
			return Crypto.Encrypt64(text, key);
		}

		protected string Decrypt64(string text, string key)
		{
			return Crypto.Decrypt64(text, key);
		}
	}
}
