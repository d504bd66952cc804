/* Stands in for the GeneXus .NET runtime: datastores, cursors and their fields, over SQLite in the place of SQL Server. */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using GeneXus.Application;
using Microsoft.Data.Sqlite;

namespace GeneXus.Data
{
	public interface IGxDataStore
	{
		GxSmartCacheProvider SmartCacheProvider { get; }
	}

	/* Caches nothing, so a table's update has nothing to invalidate. */
	public class GxSmartCacheProvider
	{
		public void SetUpdated(string table)
		{
		}
	}

	/* One connection, and one write transaction from its first statement to the commit. */
	public class GxDataStore : IGxDataStore
	{
		private SqliteConnection connection;
		private SqliteTransaction transaction;

		public GxDataStore(string connectionString)
		{
			ConnectionString = connectionString;
			SmartCacheProvider = new GxSmartCacheProvider();
		}

		public string ConnectionString { get; }

		public GxSmartCacheProvider SmartCacheProvider { get; }

		internal SqliteCommand CreateCommand(string statement)
		{
			if (connection == null)
			{
				connection = new SqliteConnection(ConnectionString);
				connection.Open();
			}
			if (transaction == null)
			{
				/* BEGIN IMMEDIATE takes the place of SQL Server's UPDLOCK. */
				transaction = connection.BeginTransaction(false);
			}
			SqliteCommand command = connection.CreateCommand();
			command.Transaction = transaction;
			command.CommandText = statement;
			return command;
		}

		internal void Commit()
		{
			if (transaction != null)
			{
				transaction.Commit();
				transaction.Dispose();
				transaction = null;
			}
		}

		internal void Close()
		{
			if (transaction != null)
			{
				transaction.Dispose();
				transaction = null;
			}
			if (connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}
	}
}

namespace GeneXus.Data.NTier
{
	public static class DataStoreUtil
	{
		/* A datastore for each connection string of the program's .config, by its name. */
		public static void LoadDataStores(IGxContext context)
		{
			foreach (ConnectionStringSettings settings in ConfigurationManager.ConnectionStrings)
			{
				((GxContext)context).DataStores[settings.Name] = new GxDataStore(settings.ConnectionString);
			}
		}
	}

	[Flags]
	public enum GxErrorMask
	{
		GX_NOMASK = 0,
		GX_MASKLOOPLOCK = 1
	}

	public enum GxCacheFrequency
	{
		OFF,
		TIME_TO_TIME
	}

	public class CursorDef
	{
		public CursorDef(string name, string statement, bool flag1, GxErrorMask errorMask, bool flag2, IDataStoreHelper helper, object[] parameters, int blockSize, GxCacheFrequency cacheFrequency, bool flag3, bool flag4)
			: this(name, statement, errorMask, parameters)
		{
		}

		public CursorDef(string name, string statement, GxErrorMask errorMask, object[] parameters)
		{
			Statement = statement;
			Parameters = parameters;
		}

		public string Statement { get; }

		/* Each one {"@name", SqlDbType, size, scale}, in the order of setParameters' numbers. */
		public object[] Parameters { get; }
	}

	public interface ICursor
	{
		CursorDef Definition { get; }
	}

	public abstract class Cursor : ICursor
	{
		protected Cursor(CursorDef definition)
		{
			Definition = definition;
		}

		public CursorDef Definition { get; }
	}

	public class ForEachCursor : Cursor
	{
		public ForEachCursor(CursorDef definition) : base(definition)
		{
		}
	}

	public class UpdateCursor : Cursor
	{
		public UpdateCursor(CursorDef definition) : base(definition)
		{
		}
	}

	public interface IFieldGetter
	{
		string getVarchar(int id);
		string getString(int id, int size);
		string getLongVarchar(int id);
		DateTime getGXDateTime(int id);
		bool wasNull(int id);
	}

	public interface IFieldSetter
	{
		void SetParameter(int id, string value);
		void setNull(int id, SqlDbType type);
	}

	public interface IDataStoreHelper
	{
		ICursor[] getCursors();
		void getResults(int cursor, IFieldGetter rslt, object[] buf);
		void setParameters(int cursor, IFieldSetter stmt, object[] parms);
	}

	public class DataStoreHelperBase
	{
	}

	public interface IDataStoreProvider
	{
		void execute(int cursor);
		void execute(int cursor, object[] parms);
		int getStatus(int cursor);
		void readNext(int cursor);
		void close(int cursor);
	}

	/* Runs the helper's cursors on the "Default" datastore; a for-each cursor's rows are all read when it is executed, so that the rows it deletes on the way leave the rest to come. */
	public class DataStoreProvider : IDataStoreProvider
	{
		private IGxContext context;
		private IDataStoreHelper helper;
		private object[][] buffers;
		private ICursor[] cursors;
		private Queue<object[]>[] rows;

		public DataStoreProvider(IGxContext context, IDataStoreHelper helper, object[][] buffers)
		{
			this.context = context;
			this.helper = helper;
			this.buffers = buffers;
			cursors = helper.getCursors();
			rows = new Queue<object[]>[cursors.Length];
		}

		public void execute(int cursor)
		{
			execute(cursor, new object[0]);
		}

		public void execute(int cursor, object[] parms)
		{
			CursorDef definition = cursors[cursor].Definition;
			GxDataStore dataStore = (GxDataStore)context.GetDataStore("Default");
			// SQLite has no table hints, so the stub cuts this one out. SQL Server would receive
			// it as written.
			using (SqliteCommand command = dataStore.CreateCommand(definition.Statement.Replace(" WITH (UPDLOCK)", "")))
			{
				helper.setParameters(cursor, new FieldSetter(command, definition.Parameters), parms);
				if (cursors[cursor] is UpdateCursor)
				{
					command.ExecuteNonQuery();
					return;
				}
				rows[cursor] = new Queue<object[]>();
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						reader.GetValues(row);
						rows[cursor].Enqueue(row);
					}
				}
			}
			fetch(cursor);
		}

		public int getStatus(int cursor)
		{
			return rows[cursor].Count == 0 ? 101 : 0;
		}

		public void readNext(int cursor)
		{
			rows[cursor].Dequeue();
			fetch(cursor);
		}

		public void close(int cursor)
		{
			rows[cursor]?.Clear();
		}

		private void fetch(int cursor)
		{
			if (rows[cursor].Count > 0)
			{
				helper.getResults(cursor, new FieldGetter(rows[cursor].Peek()), buffers[cursor]);
			}
		}

		private class FieldGetter : IFieldGetter
		{
			private object[] row;

			public FieldGetter(object[] row)
			{
				this.row = row;
			}

			public string getVarchar(int id)
			{
				return wasNull(id) ? "" : Convert.ToString(row[id - 1], CultureInfo.InvariantCulture);
			}

			public string getString(int id, int size)
			{
				return getVarchar(id);
			}

			public string getLongVarchar(int id)
			{
				return getVarchar(id);
			}

			public DateTime getGXDateTime(int id)
			{
				return wasNull(id) ? DateTime.MinValue : Convert.ToDateTime(row[id - 1], CultureInfo.InvariantCulture);
			}

			public bool wasNull(int id)
			{
				return row[id - 1] is DBNull;
			}
		}

		private class FieldSetter : IFieldSetter
		{
			private SqliteCommand command;
			private object[] parameters;

			public FieldSetter(SqliteCommand command, object[] parameters)
			{
				this.command = command;
				this.parameters = parameters;
			}

			public void SetParameter(int id, string value)
			{
				bind(id, value);
			}

			public void setNull(int id, SqlDbType type)
			{
				bind(id, DBNull.Value);
			}

			/* The parameter takes the name that the cursor's definition gives the id'th one. */
			private void bind(int id, object value)
			{
				command.Parameters.AddWithValue((string)((object[])parameters[id - 1])[0], value);
			}
		}
	}
}
