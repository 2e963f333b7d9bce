using Sql;

namespace Expressions
{
    /// <summary>
    /// The statement that the DESIGNERPREDICATE key starts: one condition, or one literal.
    /// </summary>
    public class UnaryKeywordExpression : Statement
    {
        private SqlNode operand;

        public UnaryKeywordExpression(SqlCondition condition)
            : this((SqlNode)condition)
        {
        }

        public UnaryKeywordExpression(SqlDataSource value)
            : this((SqlNode)value)
        {
        }

        private UnaryKeywordExpression(SqlNode operand)
        {
            this.operand = operand;
            AddChild(operand);
        }

        public SqlCondition Condition
        {
            get { return operand as SqlCondition; }
        }

        public SqlDataSource Expression
        {
            get { return operand as SqlDataSource; }
        }

        public override string ToSql(SqlOptions options)
        {
            return SqlStatementParser.DesignerPredicateKey + " " + operand.ToSql(options);
        }

        public override object Clone()
        {
            return new UnaryKeywordExpression((SqlNode)operand.Clone());
        }
    }
}
