using Sql;

namespace Expressions
{
    public class ConditionList : StatementCollection<SqlCondition>
    {
        public ConditionList()
        {
        }

        public override object Clone()
        {
            ConditionList copy = new ConditionList();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
