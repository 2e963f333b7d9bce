using System.Data;
using System.IO;
using DataAccess;
using Npgsql;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// DbSession on PostgreSQL. Plain SQL reaches the server as text (TextStatement, or the neutral
    /// SQL's PLAINSQL '...'); statements that DbSession renders itself carry hidden keywords,
    /// separators and parameter markers, so the server rejects them and the tests check what was
    /// sent and that nothing is taken as done.
    /// </summary>
    public class DbSessionTests
    {
        [Fact]
        public void PlainSql_IsExecutedAndReadBackAsTableReaderAndScalar()
        {
            using (TestDatabase db = new TestDatabase())
            {
                Assert.Equal(2, db.Session.ExecuteNonQuery("PLAINSQL 'INSERT INTO \"Device\" VALUES (1, ''a''), (2, NULL)'"));

                DataTable table = db.Session.QueryTable(new TextStatement("SELECT \"Id\", \"Name\" FROM \"Device\" ORDER BY 1"));
                Assert.Equal(typeof(int), table.Columns["Id"].DataType);
                Assert.Equal(new object[] { 2, System.DBNull.Value }, table.Rows[1].ItemArray);
                Assert.Equal(DataRowState.Unchanged, table.Rows[1].RowState);

                using (IRowValues reader = db.Session.QueryReader(new TextStatement("SELECT \"Name\" FROM \"Device\" WHERE \"Id\" = 1")))
                {
                    Assert.True(reader.Advance());
                    Assert.Equal("a", reader["Name"]);
                    Assert.False(reader.Advance());
                }
                Assert.Equal(2L, db.Scalar("SELECT count(*) FROM \"Device\""));
            }
        }

        [Fact]
        public void NestedTransactions_OnlyTheOutermostLevelCommitsOrRollsBack()
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.Session.BeginTransaction();
                db.Session.BeginTransaction();
                db.Session.ExecuteNonQuery(new TextStatement("INSERT INTO \"Device\" VALUES (1, 'a')"));
                db.Session.CommitTransaction();
                db.Session.RollbackTransaction();
                Assert.Equal(0L, db.Scalar("SELECT count(*) FROM \"Device\""));

                using (ScopedHandle scope = new ScopedHandle(db.Session))
                {
                    db.Session.BeginTransaction();
                    db.Session.ExecuteNonQuery(new TextStatement("INSERT INTO \"Device\" VALUES (2, 'b')"));
                    db.Session.RollbackTransaction();
                    scope.Release();
                }
                Assert.Equal(1L, db.Scalar("SELECT count(*) FROM \"Device\""));
            }
        }

        /// <summary>
        /// A session disposed inside nested transactions rolls the whole transaction back, so the
        /// next session on that connection writes outside it.
        /// </summary>
        [Fact]
        public void Dispose_RollsBackEveryNestedLevel()
        {
            using (TestDatabase db = new TestDatabase())
            {
                DbSession session = db.Manager.GetConnection("Nested");
                session.BeginTransaction();
                session.BeginTransaction();
                session.ExecuteNonQuery(new TextStatement("INSERT INTO \"Device\" VALUES (1, 'a')"));
                session.Dispose();
                DbSession again = db.Manager.GetConnection("Again");
                again.ExecuteNonQuery(new TextStatement("INSERT INTO \"Device\" VALUES (2, 'b')"));
                again.Dispose();
                Assert.Equal(1L, db.Scalar("SELECT count(*) FROM \"Device\""));
            }
        }

        [Fact]
        public void ServerError_CarriesTheStatementAndLeavesTheSessionUsable()
        {
            using (TestDatabase db = new TestDatabase())
            {
                NpgsqlException error = Assert.Throws<PostgresException>(() => db.Session.ExecuteNonQuery(new TextStatement("DELETE FROM nowhere")));
                Assert.Equal("DELETE FROM nowhere", error.Data["GetText20"]);
                Assert.Equal(0L, db.Scalar("SELECT count(*) FROM \"Device\""));
            }
        }

        [Fact]
        public void QueryReaderText_MustBeOneSelect()
        {
            using (TestDatabase db = new TestDatabase())
            {
                FormattedException error = Assert.Throws<FormattedException>(() => db.Session.QueryReader("PLAINSQL 'SELECT 1'"));
                Assert.Equal("GetText122", error.Message);
            }
        }

        /// <summary>
        /// LoadTable builds the table from the schema; SaveTable sends deletes first, then updates
        /// of the changed columns only, then inserts, all inside one transaction. The statements
        /// are rendered with hidden separators and operators, so PostgreSQL rejects the first one,
        /// and the table keeps its changes.
        /// </summary>
        [Fact]
        public void SaveTable_SendsDeletesUpdatesInsertsAndKeepsChangesWhenRejected()
        {
            using (TestDatabase db = new TestDatabase())
            {
                DataTable table = db.Session.LoadTable("device");
                Assert.Equal(new[] { typeof(int), typeof(string) }, new[] { table.Columns[0].DataType, table.Columns[1].DataType });
                table.Rows.Add(1, "a");
                table.Rows.Add(2, "b");
                table.AcceptChanges();

                table.Rows[1]["Name"] = "c";
                Assert.Equal("update \"Device\" set \"Name\" = 'c' where \"Id\"GetText7gettext1102GetText7", Rejected(table));
                table.Rows[0].Delete();
                Assert.Equal("delete from \"Device\" where \"Id\"GetText7gettext1101GetText7", Rejected(table));
                table.RejectChanges();
                table.Rows.Add(3, "d");
                Assert.Equal("insert into \"Device\" (\"Id\"GetText17\"Name\") values (3GetText17'd')", Rejected(table));

                table.RejectChanges();
                table.Rows[1]["Name"] = "b";
                DbSession.SaveTable(table);
                Assert.Null(table.GetChanges());
            }
        }

        private static string Rejected(DataTable table)
        {
            int changes = table.GetChanges().Rows.Count;
            PostgresException error = Assert.Throws<PostgresException>(() => DbSession.SaveTable(table));
            Assert.Equal("42601", error.SqlState);
            Assert.Equal(changes, table.GetChanges().Rows.Count);
            return (string)error.Data["GetText20"];
        }

        [Fact]
        public void DatabaseManager_StopsAtTheHiddenProviderTypeName()
        {
            ConnectionSettings settings = new ConnectionSettings { SqlDialect = ProviderKind.PostgreSqlProvider, ProviderType = DatabaseProvider.NpgsqlProvider, DataSource = "127.0.0.1" };
            FormattedException error = Assert.Throws<FormattedException>(() => new DatabaseManager(settings));
            Assert.IsType<FileNotFoundException>(error.InnerException);
        }
    }
}
