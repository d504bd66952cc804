/*
 * Runs the security procedures against the SQLite database named by the "Default" connection
 * string. The constructor rebuilds the two tables from schema.sql before it loads the context's
 * datastores, and Dispose closes the context's connection. Rows are seeded and read back through
 * Sql, and AddUser adds one 'admin' row whose password is encrypted under Key.
 */
using System;
using System.Configuration;
using System.IO;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Programs;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Security.Tests
{
	/* The procedures as the host calls them, on a database made anew from src/schema.sql for each test; one class, so none runs beside another. */
	public class ProcedureTests : IDisposable
	{
		/// <summary>
		/// Key is seeded as admin's UseKey. The refusal tests require it to still be stored
		/// afterwards, and the success test requires a different key.
		/// </summary>
		private const string Key = "0123456789ABCDEF0123456789ABCDEF";
		private IGxContext context;

		public ProcedureTests()
		{
			Sql("DROP TABLE IF EXISTS NMUSU10; DROP TABLE IF EXISTS ACMARC10; " + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")));
			context = new GxContext();
			DataStoreUtil.LoadDataStores(context);
		}

		public void Dispose()
		{
			// Any open transaction is disposed along with its connection here, and
			// Microsoft.Data.Sqlite rolls back an uncommitted transaction when it is disposed.
			context.CloseConnections();
		}

		[Fact]
		public void LeerWebconfigGivesTheValueOfTheKey()
		{
			new prseg_leer_webconfig(context).execute("Empresa", out string valor, out string error);
			Assert.Equal("Prueba S.A.", valor);
			Assert.Equal("N", error);
		}

		[Fact]
		public void EncriptaFijaEncryptsWithTheFixedKey()
		{
			new prc_seg_encripta_fija(context).execute("texto claro", out string encriptado);
			new prc_seg_key_fija(context).execute(out string key);
			// Decrypting with prc_seg_key_fija's key checks that encripta_fija used that same key.
			new prc_seg_desencriptar(context).execute(encriptado, key, out string texto);
			Assert.NotEqual("texto claro", encriptado);
			Assert.Equal("texto claro", texto);
		}

		[Fact]
		public void CambiarClaveStoresTheNewPasswordUnderANewKey()
		{
			AddUser("secreto1");
			new prc_cambiar_clave(context).execute("admin", "secreto1", "nueva123", "nueva123", out int codError, out string msgError);
			object[] row = Sql("SELECT UseKey, UseClave FROM NMUSU10 WHERE UseCod = 'admin'");
			// row[0] is UseKey and row[1] is UseClave, in the SELECT's order, and the new password
			// must decrypt under the new key.
			new prc_seg_desencriptar(context).execute((string)row[1], (string)row[0], out string clave);
			Assert.Equal(0, codError);
			Assert.Equal("Se realizó el cambio de contraseña satisfactoriamente", msgError);
			Assert.NotEqual(Key, row[0]);
			Assert.Equal("nueva123", clave);
		}

		/// <summary>
		/// There is one row per refusal, with codes 1 to 5: unknown user, wrong current password,
		/// blank new password, two new passwords that differ, and "corta" at 5 characters, one
		/// short of the minimum.
		/// </summary>
		[Theory]
		[InlineData("nadie", "secreto1", "nueva123", "nueva123", 1, "No existe el usuario")]
		[InlineData("admin", "otra", "nueva123", "nueva123", 2, "La contraseña actual no coincide")]
		[InlineData("admin", "secreto1", "  ", "  ", 3, "Ingrese la nueva contraseña")]
		[InlineData("admin", "secreto1", "nueva123", "nueva124", 4, "Los campos de la nueva contraseña no coinciden")]
		[InlineData("admin", "secreto1", "corta", "corta", 5, "La nueva contraseña debe tener como mínimo 6 caracteres")]
		public void CambiarClaveRefusesAndKeepsThePassword(string useCod, string actual, string nueva1, string nueva2, int expectedCode, string expectedMessage)
		{
			AddUser("secreto1");
			new prc_cambiar_clave(context).execute(useCod, actual, nueva1, nueva2, out int codError, out string msgError);
			Assert.Equal(expectedCode, codError);
			Assert.Equal(expectedMessage, msgError);
			Assert.Equal(Key, Sql("SELECT UseKey FROM NMUSU10 WHERE UseCod = 'admin'")[0]);
		}

		[Fact]
		public void BorrarFileDeletesTheFilesAndRowsOfOtherDays()
		{
			string absolute = Path.GetTempFileName();
			string relative = "borrar-relativo.txt";
			string today = Path.GetTempFileName();
			// The relative name is created under AppContext.BaseDirectory, where the test expects
			// the procedure to resolve it.
			File.WriteAllText(Path.Combine(AppContext.BaseDirectory, relative), "");
			// Rows 1 and 2 are dated yesterday (both use @p0) and row 3 is dated today, so only
			// row 3 and its file should remain and group_concat should give "3".
			Sql("INSERT INTO ACMARC10 (ArcID, ArcFch, ArcNom) VALUES ('1', @p0, @p1), ('2', @p0, @p2), ('3', @p3, @p4)", DateTime.Today.AddDays(-1), absolute, relative, DateTime.Today, today);
			new prc_seg_borrar_file(context).execute();
			Assert.False(File.Exists(absolute));
			Assert.False(File.Exists(Path.Combine(AppContext.BaseDirectory, relative)));
			Assert.True(File.Exists(today));
			Assert.Equal("3", Sql("SELECT group_concat(ArcID) FROM ACMARC10")[0]);
		}

		private void AddUser(string clave)
		{
			new prc_seg_encriptar(context).execute(clave, Key, out string useClave);
			Sql("INSERT INTO NMUSU10 (UseCod, UseKey, UseClave) VALUES ('admin', @p0, @p1)", Key, useClave);
		}

		/* Runs the statement on a connection of its own; gives the first row, if any. */
		private static object[] Sql(string statement, params object[] values)
		{
			// This is the same "Default" connection string that LoadDataStores gives the context,
			// so both reach one database.
			using (SqliteConnection connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["Default"].ConnectionString))
			{
				connection.Open();
				SqliteCommand command = connection.CreateCommand();
				command.CommandText = statement;
				for (int i = 0; i < values.Length; i++)
				{
					command.Parameters.AddWithValue("@p" + i, values[i]);
				}
				using (SqliteDataReader reader = command.ExecuteReader())
				{
					object[] row = new object[reader.FieldCount];
					// With no row the array stays all null, and a statement with no result set,
					// such as an INSERT, still runs and gives an empty array.
					if (reader.Read())
					{
						reader.GetValues(row);
					}
					return row;
				}
			}
		}
	}
}
