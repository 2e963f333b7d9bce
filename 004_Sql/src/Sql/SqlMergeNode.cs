using Expressions;

namespace Sql
{
    /// <summary>
    /// CREATE [UNIQUE] INDEX name ON table (columns).
    /// </summary>
    public class SqlMergeNode : Statement
    {
        private string indexName;
        private TableIdentifier table;
        private bool isUnique;
        private ColumnNameList columns;

        public SqlMergeNode(string indexName, TableIdentifier table, bool isUnique, ColumnNameList columns)
        {
            this.indexName = indexName;
            this.table = table;
            this.isUnique = isUnique;
            this.columns = columns;
            AddChild(table);
            AddChild(columns);
        }

        public string IndexName
        {
            get { return indexName; }
        }

        public TableIdentifier Table
        {
            get { return table; }
        }

        public bool IsUnique
        {
            get { return isUnique; }
        }

        public ColumnNameList Columns
        {
            get { return columns; }
        }

        public override string ToSql(SqlOptions options)
        {
            return options.ApplyKeywordCase(isUnique ? "create unique index " : "create index ") + QuoteIdentifier(indexName, options)
                + options.ApplyKeywordCase(" on ") + table.ToSql(options) + " (" + columns.ToSql(options) + ")";
        }

        public override object Clone()
        {
            return new SqlMergeNode(indexName, (TableIdentifier)table.Clone(), isUnique, (ColumnNameList)columns.Clone());
        }
    }
}
