using Sql;

namespace Expressions
{
    public class ColumnAssignmentList : StatementCollection<ColumnAssignment>
    {
        public ColumnAssignmentList()
        {
        }

        public override object Clone()
        {
            ColumnAssignmentList copy = new ColumnAssignmentList();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
