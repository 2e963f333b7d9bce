using System;
using System.IO;
using System.Text;
using App.Storage.Xml;
using DataAccess;
using Npgsql;
using Reporting;
using Sql;

namespace Inventory.Tests
{
    /// <summary>
    /// A database of its own on the local PostgreSQL (started by .ci/run), dropped again on
    /// Dispose, and a DatabaseManager over an open connection to it. The manager's own way in
    /// (provider type name, connection-string format, session setup statement, schema queries)
    /// runs through hidden strings, so the connection is made here and handed over.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        public const string Schema = "<dbschema><tables>"
            + "<table name=\"Device\"><column name=\"Id\" type=\"integer\" nullable=\"false\"/><column name=\"Name\" type=\"string\" nullable=\"true\"/>"
            + "<primaryindex name=\"PK_Device\" unique=\"true\"><column name=\"Id\"/></primaryindex></table>"
            + "<table name=\"Note\"><column name=\"Id\" type=\"integer\" nullable=\"false\"/><column name=\"Text\" type=\"text\" nullable=\"true\"/></table>"
            + "</tables></dbschema>";

        private static readonly string Server = Environment.GetEnvironmentVariable("INVENTORY_PG")
            ?? "Host=127.0.0.1;Username=inventory;Password=inventory;Pooling=false";
        private readonly string name = "inventory_test_" + Guid.NewGuid().ToString("N");

        static TestDatabase()
        {
            // The program sets up its Logger at start; the data readers write to it unasked.
            Singleton<Logger>.SetFactory(() => new Logger());
        }

        public TestDatabase()
        {
            Admin("CREATE DATABASE " + name);
            NpgsqlConnection connection = new NpgsqlConnection(Server + ";Database=" + name);
            connection.Open();
            Manager = Open(connection);
            // A second connection for the sessions the program opens by name (OpenSession).
            NpgsqlConnection idle = new NpgsqlConnection(Server + ";Database=" + name);
            idle.Open();
            Manager.AddIdleConnection(idle);
            Session.ExecuteNonQuery(new TextStatement("CREATE TABLE \"Device\" (\"Id\" integer PRIMARY KEY, \"Name\" varchar(255))"));
        }

        public DatabaseManager Manager { get; private set; }

        public DbSession Session { get { return Manager.Primary; } }

        public static DatabaseManager Open(NpgsqlConnection connection)
        {
            ConnectionSettings settings = new ConnectionSettings { SqlDialect = ProviderKind.PostgreSqlProvider, ProviderType = DatabaseProvider.NpgsqlProvider };
            return new DatabaseManager(settings, connection, LoadSchema());
        }

        public static DatabaseSchema LoadSchema()
        {
            return DatabaseSchema.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(Schema)));
        }

        /// <summary>
        /// Adds tables to the schema the program sees (not to the server), as &lt;table&gt; elements.
        /// </summary>
        public void AddTables(string tables)
        {
            DatabaseSchema schema = DatabaseSchema.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes("<dbschema><tables>" + tables + "</tables></dbschema>")));
            foreach (TableSchema table in schema.Tables)
                Manager.Schema.Tables.Add(table);
        }

        public object Scalar(string sql)
        {
            return Session.ExecuteScalar2(new TextStatement(sql));
        }

        private static void Admin(string sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(Server + ";Database=postgres"))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            Manager.Dispose();
            Admin("DROP DATABASE " + name + " WITH (FORCE)");
        }
    }
}
