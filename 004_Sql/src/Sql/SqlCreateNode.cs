using Mapping;

namespace Sql
{
    /// <summary>
    /// CREATE TABLE table (column definitions and constraints).
    /// </summary>
    public class SqlCreateNode : Statement
    {
        private TableIdentifier table;
        private ColumnList columns;

        public SqlCreateNode(TableIdentifier table, ColumnList columns)
        {
            this.table = table;
            this.columns = columns;
            AddChild(table);
            AddChild(columns);
        }

        public TableIdentifier Table
        {
            get { return table; }
        }

        public ColumnList Columns
        {
            get { return columns; }
        }

        public override string ToSql(SqlOptions options)
        {
            return options.ApplyKeywordCase("create table ") + table.ToSql(options) + " (" + columns.ToSql(options) + ")";
        }

        public override object Clone()
        {
            return new SqlCreateNode((TableIdentifier)table.Clone(), (ColumnList)columns.Clone());
        }
    }
}
