using Sql;

namespace Mapping
{
    /// <summary>
    /// The column definitions and constraints of a CREATE TABLE; Append adds an item, as in
    /// StatementBlock.
    /// </summary>
    public class ColumnList : StatementCollection<SqlNode>
    {
        public ColumnList()
        {
        }

        public void Append(SqlNode item)
        {
            Add(item);
        }

        public override object Clone()
        {
            ColumnList copy = new ColumnList();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
