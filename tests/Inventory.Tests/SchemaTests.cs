using System.IO;
using System.Text;
using System.Xml;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Npgsql;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    public class SchemaTests
    {
        private const string Model = "<dbschema><tables>"
            + "<table name=\"Device\"><column name=\"Id\" type=\"integer\" nullable=\"false\"/><column name=\"Serial\" type=\"shortstring\" nullable=\"true\" default=\"x\"/>"
            + "<primaryindex name=\"PK_Device\" unique=\"true\"><column name=\"Id\"/></primaryindex><index name=\"IX_Serial\" unique=\"true\"><column name=\"Serial\"/></index></table>"
            + "<table name=\"Note\"><column name=\"Id\" type=\"integer\" nullable=\"false\"/><column name=\"Text\" type=\"text\" nullable=\"true\"/><primaryindex name=\"PK_Note\" unique=\"true\"><column name=\"Id\"/></primaryindex></table>"
            + "<table name=\"Log\"><column name=\"At\" type=\"date\" nullable=\"false\"/></table>"
            + "</tables></dbschema>";

        private static DatabaseSchema Load(string xml)
        {
            return DatabaseSchema.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        /// <summary>
        /// WriteXml writes its wrapper and table elements under hidden names, so what it writes
        /// cannot be read back by LoadFromStream, which expects the XmlRoot names.
        /// </summary>
        [Fact]
        public void LoadFromXml_AndWriteBackTheTablesTheFilterKeeps()
        {
            DatabaseSchema schema = Load(Model);
            Assert.Equal(ColumnDataType.ShortStringType, schema.Tables.Find("device").Columns.Find("SERIAL").ColumnType);
            Assert.Equal("x", schema.Tables.Find("Device").Columns.Find("Serial").DefaultValue);
            Assert.True(schema.Tables.Find("Device").Indexes.Find("IX_Serial").IsUnique);

            StringBuilder written = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(written, new XmlWriterSettings { OmitXmlDeclaration = true }))
                schema.WriteXml(writer, name => name != "NOTE");
            Assert.Equal("<GetText239><GetText240><GetText238 xmlns:GetText7=\"GetText7\" name=\"Device\" remove=\"false\"><column name=\"Id\" type=\"integer\" nullable=\"false\" />"
                + "<column name=\"Serial\" type=\"shortstring\" nullable=\"true\" default=\"x\" /><index name=\"IX_Serial\" unique=\"true\"><column name=\"Serial\" /></index>"
                + "<primaryindex name=\"PK_Device\" unique=\"true\"><column name=\"Id\" /></primaryindex></GetText238><GetText238 xmlns:GetText7=\"GetText7\" name=\"Log\" remove=\"false\">"
                + "<column name=\"At\" type=\"date\" nullable=\"false\" /></GetText238></GetText240></GetText239>", written.ToString());
        }

        [Fact]
        public void DiffScript_DropsAddsIndexesAndKeysOnceAndCreatesNewTables()
        {
            DatabaseManager manager = TestDatabase.Open(new NpgsqlConnection());
            DatabaseSchema model = Load(Model);
            Assert.Equal(new[] { "alter table \"Device\" drop gy\"Name\"", "alter table \"Device\" add gy\"Serial\" varchar(50) default 'x'", "create unique index \"IX_Serial\" on \"Device\" (\"Serial\")" },
                Script(manager, model.Tables.Find("Device")));
            Assert.Equal(new[] { "alter table \"Note\" add gyconstraint \"PK_Note\" primary key (\"Id\")" }, Script(manager, model.Tables.Find("Note")));
            Assert.Equal(new[] { "create table \"Log\" (\"At\" timestamp not null)" }, Script(manager, model.Tables.Find("Log")));
            // A new table's key goes into its CREATE TABLE, after the columns (the list separator is hidden).
            TableSchema keyed = Load("<dbschema><tables><table name=\"Tag\"><column name=\"Id\" type=\"integer\" nullable=\"false\"/>"
                + "<primaryindex name=\"PK_Tag\" unique=\"true\"><column name=\"Id\"/></primaryindex></table></tables></dbschema>").Tables.Find("Tag");
            Assert.Equal(new[] { "create table \"Tag\" (\"Id\" integer not nullGetText17constraint \"PK_Tag\" primary key (\"Id\"))" }, Script(manager, keyed));
        }

        private static string[] Script(DatabaseManager manager, TableSchema table)
        {
            StatementBlock script = TableSchema.BuildDiffScript(manager.Schema, table, manager.Primary);
            string[] sql = new string[script.Count];
            for (int i = 0; i < sql.Length; i++)
                sql[i] = script[i].ToSql(new SqlOptions(ProviderKind.PostgreSqlProvider, ParseOptions.Default));
            return sql;
        }

        /// <summary>
        /// Merge runs the CREATE TABLE on the server; the schema refresh after it is a hidden query,
        /// so the merge fails there and its transaction takes the new table back.
        /// </summary>
        [Fact]
        public void Merge_IsUndoneWhenTheSchemaRefreshFails()
        {
            using (TestDatabase db = new TestDatabase())
            {
                PostgresException error = Assert.Throws<PostgresException>(() => db.Manager.Schema.Merge(Load("<dbschema><tables><table name=\"Log\"><column name=\"At\" type=\"date\" nullable=\"false\"/></table></tables></dbschema>")));
                Assert.Equal("GetText230", error.Statement.SQL);
                Assert.Equal(0L, db.Scalar("SELECT count(*) FROM information_schema.tables WHERE table_name = 'Log'"));
            }
        }
    }
}
