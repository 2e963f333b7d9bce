using Sql;

namespace Expressions
{
    /// <summary>
    /// The statement that the CONDITIONLIST key starts: a comma-separated list of conditions.
    /// </summary>
    public class ConditionClause : Statement
    {
        private ConditionList conditionList;

        public ConditionClause(ConditionList conditionList)
        {
            ConditionList = conditionList;
        }

        public ConditionList ConditionList
        {
            get { return conditionList; }
            set
            {
                RemoveChild(conditionList);
                AddChild(value);
                conditionList = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            return SqlStatementParser.ConditionListKey + " " + ConditionList.ToSql(options);
        }

        public override object Clone()
        {
            return new ConditionClause((ConditionList)ConditionList.Clone());
        }
    }
}
