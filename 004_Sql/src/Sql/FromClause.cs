/*
 * Renders a keyword, then the table's SQL, then a trailing keyword only for PostgreSQL. The Table
 * setter moves the child node so the tree tracks the current table, and Clone deep-copies that
 * table.
 */
namespace Sql
{
    public class FromClause : Statement
    {
        private TableIdentifier table;

        public FromClause(TableIdentifier table)
        {
            Table = table;
        }

        public TableIdentifier Table
        {
            get
            {
                return table;
            }
            set
            {
                RemoveChild(table);
                AddChild(value);
                table = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            return options.ApplyKeywordCase(StringTable.GetText699()) + Table.ToSql(options) + (options.SqlDialect == ProviderKind.PostgreSqlProvider ? options.ApplyKeywordCase(StringTable.GetText700()) : StringTable.GetText7());
        }

        public override object Clone()
        {
            return new FromClause((TableIdentifier)Table.Clone());
        }
    }
}
