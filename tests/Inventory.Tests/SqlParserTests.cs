using System.Collections.Generic;
using Expressions;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The parser reads keywords as plain text; the renderer writes most keywords through the
    /// hidden string accessors, whose stand-ins return their own names, so the expected texts
    /// hold those names where the keywords go.
    /// </summary>
    public class SqlParserTests
    {
        private static readonly SqlOptions Neutral = SqlOptions.CreateDefault();

        private static Statement Parse(string sql)
        {
            SqlStatementParser parser = new SqlStatementParser();
            parser.Parse(sql);
            return Assert.Single(parser.SqlRootNode);
        }

        private static string Postgres(Statement statement, out NamedValueDictionary parameters)
        {
            SqlOptions options = new SqlOptions(ProviderKind.PostgreSqlProvider, ParseOptions.Default);
            string sql = statement.ToSql(options);
            parameters = options.SqlValueParameters;
            return sql;
        }

        [Fact]
        public void SelectWithJoinWhereAndOrderBy_RendersNeutralAndPostgres()
        {
            Statement select = Parse("SELECT a.x AS c, b.y FROM ta AS a INNER JOIN tb AS b ON a.id = b.id WHERE a.x = 1 AND (b.y = 'z' OR b.y = 'w') ORDER BY c DESC");
            Assert.IsType<SelectStatement>(select);

            Assert.Equal("gettext622aGetText43xgettext639c,bGetText43ygettext625GetText10tacachedstring639aGetText642gettext646GetText642tbcachedstring639bgettext649aGetText43idGetText7gettext110bGetText43idGetText7GetText11"
                + "gettext626aGetText43xGetText7gettext1101GetText7 and (bGetText43yGetText7gettext110'z'GetText7 or bGetText43yGetText7gettext110'w'GetText7)gettext629aGetText43xgettext698",
                select.ToSql(Neutral));

            NamedValueDictionary parameters;
            Assert.Equal("gettext622\"a\"GetText43\"x\"gettext639\"c\",\"b\"GetText43\"y\"gettext625GetText10\"ta\"cachedstring639\"a\"GetText642gettext646GetText642\"tb\"cachedstring639\"b\"gettext649\"a\"GetText43\"id\"GetText7gettext110\"b\"GetText43\"id\"GetText7GetText11"
                + "gettext626\"a\"GetText43\"x\"GetText7gettext110GetText109p0GetText7 and (\"b\"GetText43\"y\"GetText7gettext110GetText109p1GetText7 or \"b\"GetText43\"y\"GetText7gettext110GetText109p2GetText7)gettext629\"c\"gettext698",
                Postgres(select, out parameters));
            Assert.Equal(new Dictionary<string, object> { { "p0", 1 }, { "p1", "z" }, { "p2", "w" } }, parameters);
        }

        [Fact]
        public void Insert_RendersValuesInlineOrAsParameters()
        {
            Statement insert = Parse("INSERT INTO t (a, b) VALUES (1, 'x')");

            Assert.Equal("insert into t (aGetText17b) values (1GetText17'x')", insert.ToSql(Neutral));
            NamedValueDictionary parameters;
            Assert.Equal("insert into \"t\" (\"a\"GetText17\"b\") values (GetText109p0GetText17GetText109p1)", Postgres(insert, out parameters));
            Assert.Equal(new Dictionary<string, object> { { "p0", 1 }, { "p1", "x" } }, parameters);
        }

        [Fact]
        public void Update_RendersAssignmentsAndCondition()
        {
            Statement update = Parse("UPDATE t SET a = 2.5, b = 'y' WHERE c IS NULL");

            Assert.Equal("update t set a = 2.5GetText17b = 'y' where cGetText7getstring783", update.ToSql(Neutral));
            NamedValueDictionary parameters;
            Assert.Equal("update \"t\" set \"a\" = GetText109p0GetText17\"b\" = GetText109p1 where \"c\"GetText7getstring783", Postgres(update, out parameters));
            Assert.Equal(new Dictionary<string, object> { { "p0", 2.5m }, { "p1", "y" } }, parameters);
        }

        [Fact]
        public void CreateTable_RendersColumnsAndConstraintsPerDialect()
        {
            Statement create = Parse("CREATE TABLE t (id UNIQUEID NOT NULL PRIMARY KEY, name STRING NULL DEFAULT 'n', CONSTRAINT uq UNIQUE (name))");

            Assert.Equal("create table t (id uniqueid not null primary keyGetText17name string default 'n'GetText17constraint uq unique (name))", create.ToSql(Neutral));
            NamedValueDictionary parameters;
            Assert.Equal("create table \"t\" (\"id\" uuid not null primary keyGetText17\"name\" varchar(255) default 'n'GetText17constraint \"uq\" unique (\"name\"))", Postgres(create, out parameters));
            Assert.Empty(parameters);
        }

        [Theory]
        [InlineData(ProviderKind.RenlazaProvider, "update t set a = GetText109p0", "id uniqueid")]
        [InlineData(ProviderKind.MsJetProvider, "update [t] set [a] = GetText109p0", "[id] guid")]
        [InlineData(ProviderKind.MsSqlProvider, "update [t] set [a] = GetText109p0", "[id] uniqueidentifier")]
        [InlineData(ProviderKind.PostgreSqlProvider, "update \"t\" set \"a\" = GetText109p0", "\"id\" uuid")]
        [InlineData(ProviderKind.MySqlProvider, "update `t` set `a` = GetText111p0", "`id` char(36)")]
        [InlineData(ProviderKind.OracleProvider, "update \"t\" set \"a\" = GetText112p0", "\"id\" char(36)")]
        public void EachDialect_QuotesNamesMapsTypesAndPrefixesParameters(ProviderKind dialect, string update, string column)
        {
            SqlOptions options = new SqlOptions(dialect, ParseOptions.Default);
            Assert.Equal(update, Parse("UPDATE t SET a = 7").ToSql(options));
            Assert.Equal(7, options.SqlValueParameters["p0"]);
            Assert.Contains("(" + column + " not null)", Parse("CREATE TABLE t (id UNIQUEID NOT NULL)").ToSql(options));
        }

        [Fact]
        public void SyntaxError_ReportsPosition()
        {
            DataException error = Assert.Throws<DataException>(() => new SqlStatementParser().Parse("SELECT x FROM WHERE"));
            Assert.Equal(20, error.Position);
            Assert.StartsWith("WHERE", error.Message);

            DataException tried = (DataException)new SqlStatementParser().ParseCore("SELECT x FROM t AS", true);
            Assert.Equal(19, tried.Position);
        }
    }
}
