using Sql;

namespace Expressions
{
    /// <summary>
    /// A list of column names; UnescapeHex adds one name.
    /// </summary>
    public class ColumnNameList : StatementCollection<ColumnExpression>
    {
        public ColumnNameList()
        {
        }

        public new void UnescapeHex(string columnName)
        {
            Add(new ColumnExpression(columnName));
        }

        public override object Clone()
        {
            ColumnNameList copy = new ColumnNameList();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
