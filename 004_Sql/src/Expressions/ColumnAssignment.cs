using Sql;

namespace Expressions
{
    /// <summary>
    /// One column = value pair of an UPDATE, an INSERT or a select column's attribute list.
    /// </summary>
    public class ColumnAssignment : SqlNode
    {
        private string columnName;
        private SqlDataSource valueExpression;

        public ColumnAssignment(string columnName, SqlDataSource valueExpression)
        {
            ColumnName = columnName;
            ValueExpression = valueExpression;
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public SqlDataSource ValueExpression
        {
            get { return valueExpression; }
            set
            {
                RemoveChild(this.valueExpression);
                AddChild(value);
                this.valueExpression = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            return QuoteIdentifier(ColumnName, options) + " = " + ValueExpression.ToSql(options);
        }

        public override object Clone()
        {
            return new ColumnAssignment(ColumnName, (SqlDataSource)QueryFactory.CloneOrNull(ValueExpression));
        }
    }
}
