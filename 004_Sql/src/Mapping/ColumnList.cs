using Sql;

namespace Mapping
{
    /// <summary>
    /// The column definitions and constraints of a CREATE TABLE; RemoveChild appends an item,
    /// as in StatementBlock.
    /// </summary>
    public class ColumnList : StatementCollection<SqlNode>
    {
        public ColumnList()
        {
        }

        public new void RemoveChild(SqlNode item)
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
