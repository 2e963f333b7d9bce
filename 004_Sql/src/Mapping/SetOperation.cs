using Expressions;
using Sql;

namespace Mapping
{
    /// <summary>
    /// A table constraint over columns: PRIMARY KEY (Flag2) or UNIQUE (Flag4), with an optional
    /// constraint name.
    /// </summary>
    public class SetOperation : SqlNode
    {
        private string name;
        private ColumnNameList columns;
        private ColumnFlags kind;

        public SetOperation(string name, ColumnNameList columns, ColumnFlags kind)
        {
            this.name = name;
            this.kind = kind;
            this.columns = columns;
            AddChild(columns);
        }

        public string Name
        {
            get { return name; }
        }

        public ColumnNameList Columns
        {
            get { return columns; }
        }

        public ColumnFlags Kind
        {
            get { return kind; }
        }

        public override string ToSql(SqlOptions options)
        {
            string sql = name == null ? string.Empty : options.ApplyKeywordCase("constraint ") + QuoteIdentifier(name, options) + " ";
            sql += options.ApplyKeywordCase((kind & ColumnFlags.Flag2) != 0 ? "primary key" : "unique");
            return sql + " (" + columns.ToSql(options) + ")";
        }

        public override object Clone()
        {
            return new SetOperation(name, (ColumnNameList)columns.Clone(), kind);
        }
    }
}
