/*
 * Reads one value from the application's appSettings configuration by key and reports success as
 * the flag "N" or failure as "S". On failure the exception message is returned in place of the
 * value. executeUdp returns only the flag, with the value through its out parameter.
 */
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Export;
using GeneXus.Procedure;
using GeneXus.Utils;
using System;
using System.Configuration;

namespace GeneXus.Programs {

	public class prseg_leer_webconfig : GXProcedure {
		public prseg_leer_webconfig() {
			context = new GxContext();
			DataStoreUtil.LoadDataStores(context);
			IsMain = true;
			context.SetDefaultTheme("TemaAdminLTE");
		}

		public prseg_leer_webconfig(IGxContext context) {
			this.context = context;
			IsMain = false;
		}

		public void release() {
		}

		public void execute(string aP0_KEY, out string aP1_VALOR, out string aP2_ERROR) {
			AV9KEY = aP0_KEY;
			AV10VALOR = "";
			AV8ERROR = "";
			initialize();
			executePrivate();
			aP1_VALOR = AV10VALOR;
			aP2_ERROR = AV8ERROR;
		}

		public string executeUdp(string aP0_KEY, out string aP1_VALOR) {
			execute(aP0_KEY, out aP1_VALOR, out aP2_ERROR);
			return AV8ERROR;
		}

		public void executeSubmit(string aP0_KEY, out string aP1_VALOR, out string aP2_ERROR) {
			prseg_leer_webconfig objprseg_leer_webconfig;
			objprseg_leer_webconfig = new prseg_leer_webconfig();
			objprseg_leer_webconfig.AV9KEY = aP0_KEY;
			objprseg_leer_webconfig.AV10VALOR = "";
			objprseg_leer_webconfig.AV8ERROR = "";
			objprseg_leer_webconfig.context.SetSubmitInitialConfig(context);
			objprseg_leer_webconfig.initialize();
			System.Threading.ThreadPool.QueueUserWorkItem(PropagateCulture(new System.Threading.WaitCallback(executePrivateCatch)), objprseg_leer_webconfig);
			aP1_VALOR = AV10VALOR;
			aP2_ERROR = AV8ERROR;
		}

		private void executePrivateCatch(object stateInfo) {
			try {
				((prseg_leer_webconfig)stateInfo).executePrivate();
			} catch (Exception e) {
				GXUtil.SaveToEventLog("Design", e);
				throw e;
			}
		}

		void executePrivate() {
			try {
				// A key that is absent yields null from NameValueCollection.Get rather than an
				// exception, so the flag is still "N".
				AV10VALOR = ConfigurationManager.AppSettings.Get(AV9KEY);
				AV8ERROR = "N";
			} catch (Exception E) {
				AV10VALOR = E.Message;
				AV8ERROR = "S";
			}
			cleanup();
		}

		public override void cleanup() {
			CloseOpenCursors();
			if (IsMain) {
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors() {
		}

		public override void initialize() {
			/* GeneXus formulas. */
			context.Gx_err = 0;
		}

		private string AV8ERROR;
		private string AV9KEY;
		private string AV10VALOR;
		/// <summary>
		/// These fields take the out values that go unused when executeUdp calls execute.
		/// </summary>
		private string aP1_VALOR;
		private string aP2_ERROR;
	}

}
