/* Stands in for the GeneXus .NET runtime: the context that a procedure runs in, and its datastores. */
using System;
using System.Collections.Generic;
using GeneXus.Data;
using GeneXus.Data.NTier;

namespace GeneXus.Application
{
	public interface IGxContext
	{
		short Gx_err { get; set; }
		void SetDefaultTheme(string theme);
		void SetSubmitInitialConfig(IGxContext context);
		IGxDataStore GetDataStore(string name);
		void CommitDataStores(string callerName, IDataStoreProvider provider);
		void CloseConnections();
		string GetPhysicalPath();
	}

	public class GxContext : IGxContext
	{
		internal Dictionary<string, GxDataStore> DataStores = new Dictionary<string, GxDataStore>();

		public short Gx_err { get; set; }

		/* No page is drawn here, so the theme goes unused. */
		public void SetDefaultTheme(string theme)
		{
		}

		public void SetSubmitInitialConfig(IGxContext context)
		{
			foreach (KeyValuePair<string, GxDataStore> dataStore in ((GxContext)context).DataStores)
			{
				DataStores[dataStore.Key] = new GxDataStore(dataStore.Value.ConnectionString);
			}
		}

		public IGxDataStore GetDataStore(string name)
		{
			DataStores.TryGetValue(name, out GxDataStore dataStore);
			return dataStore;
		}

		public void CommitDataStores(string callerName, IDataStoreProvider provider)
		{
			foreach (GxDataStore dataStore in DataStores.Values)
			{
				dataStore.Commit();
			}
		}

		public void CloseConnections()
		{
			foreach (GxDataStore dataStore in DataStores.Values)
			{
				dataStore.Close();
			}
		}

		public string GetPhysicalPath()
		{
			return AppContext.BaseDirectory;
		}
	}
}
