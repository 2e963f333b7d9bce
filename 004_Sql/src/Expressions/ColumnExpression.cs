using Sql;

namespace Expressions
{
    /// <summary>
    /// A bare column name, as in an INSERT column list or an ALTER TABLE DROP list.
    /// </summary>
    public class ColumnExpression : SqlNode
    {
        private string columnName;

        public ColumnExpression(string columnName)
        {
            ColumnName = columnName;
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public override string ToSql(SqlOptions options)
        {
            return QuoteIdentifier(ColumnName, options);
        }

        public override object Clone()
        {
            return new ColumnExpression(ColumnName);
        }
    }
}
