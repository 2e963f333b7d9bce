using App.Storage.Xml;
using DataAccess;
using Expressions;
using Npgsql;
using Reporting;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// DbSession rewrites statements against its schema before it runs them; no server is needed.
    /// </summary>
    public class QueryRewriterTests
    {
        private static readonly DbSession Session = TestDatabase.Open(new NpgsqlConnection()).Primary;

        [Fact]
        public void Select_TakesTheSchemaSpellingQualifiesColumnsAndDescribesTheResult()
        {
            ColumnDefinitionCollection columns;
            Statement rewritten = Session.RewriteStatementWithFilter(SqlStatementParser.ParseFirstNode("SELECT d.name, id FROM device AS d", false), out columns);

            Assert.Equal("gettext622\"d\"GetText43\"Name\"gettext639\"name\",\"d\"GetText43\"Id\"gettext639\"id\"gettext625\"Device\"cachedstring639\"d\"gettext626GetText7",
                rewritten.ToSql(new SqlOptions(ProviderKind.PostgreSqlProvider, ParseOptions.Default)));
            Assert.Equal(new[] { "name", "id" }, new[] { columns[0].Name, columns[1].Name });
            Assert.Equal("Device", columns[1].Operator.Name);
            Assert.Equal(ColumnDataType.IntegerType, columns[1].Table);
            Assert.False(columns[0].IsOptional);
            Assert.True(columns[1].IsOptional);
        }

        [Fact]
        public void Insert_TakesTheSchemaSpellingOfTableAndColumns()
        {
            Statement rewritten = Session.RewriteStatement(SqlStatementParser.ParseFirstNode("INSERT INTO DEVICE (NAME) VALUES ('x')", false));
            Assert.Equal("insert into Device (Name) values ('x')", rewritten.ToSql(SqlOptions.CreateDefault()));
        }

        [Fact]
        public void Wildcard_OverAnAliasedTableIsQualifiedByTheAlias()
        {
            Statement rewritten = Session.RewriteStatement(SqlStatementParser.ParseFirstNode("SELECT d.[N*] FROM device AS d", false));
            Assert.Contains("\"d\"GetText43\"Name\"", rewritten.ToSql(new SqlOptions(ProviderKind.PostgreSqlProvider, ParseOptions.Default)));
        }

        [Fact]
        public void TextComparison_RendersOnPostgres()
        {
            Statement rewritten = Session.RewriteStatement(SqlStatementParser.ParseFirstNode("SELECT id FROM device WHERE name = 'x'", false));
            // Both text operands are compared through the upper-case function (a hidden name).
            Assert.Equal("gettext622\"Device\"GetText43\"Id\"gettext639\"id\"gettext625\"Device\"gettext626getstring758\"Device\"GetText43\"Name\"GetText11GetText7gettext110getstring758GetText109p0GetText11GetText7",
                rewritten.ToSql(new SqlOptions(ProviderKind.PostgreSqlProvider, ParseOptions.Default)));
        }

        [Fact]
        public void AmbiguousColumn_IsRejected()
        {
            SchemaException error = Assert.Throws<SchemaException>(() => Session.RewriteStatement(SqlStatementParser.ParseFirstNode("SELECT id FROM device AS x INNER JOIN device AS y ON x.id = y.id", false)));
            Assert.Equal("io", Assert.IsType<QueryException>(error.InnerException).Message);
        }
    }
}
