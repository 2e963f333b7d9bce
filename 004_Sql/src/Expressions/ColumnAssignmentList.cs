using Sql;

namespace Expressions
{
    public class ColumnAssignmentList : StatementCollection<ColumnAssignment>
    {
        public ColumnAssignmentList()
        {
        }

        public ColumnAssignmentList(params ColumnAssignment[] assignments)
        {
            foreach (ColumnAssignment assignment in assignments)
            {
                Add(assignment);
            }
        }

        public override object Clone()
        {
            ColumnAssignmentList copy = new ColumnAssignmentList();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
