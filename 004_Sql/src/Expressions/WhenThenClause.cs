/*
 * Holds one when/then pair of a CASE-style expression: the when node is either a value to compare
 * with the CASE input or a condition on its own, and the then node is the result. It serves only
 * as a container that CaseExpression reads part by part; its own ToSql and Resolve throw a
 * DataException.
 */
namespace Expressions
{
    public class WhenThenClause : Sql.SqlDataSource
    {
        public WhenThenClause(Sql.SqlNode whenExpression, Sql.SqlDataSource thenExpression)
        {
            WhenExpression = whenExpression;
            ThenExpression = thenExpression;
        }

        /// <summary>
        /// Typed as SqlNode because CaseExpression casts it to SqlDataSource when an input
        /// expression is set and to SqlCondition when none is.
        /// </summary>
        private Sql.SqlNode _WhenExpression;
        public Sql.SqlNode WhenExpression
        {
            get
            {
                return _WhenExpression;
            }
            set
            {
                RemoveChild(_WhenExpression);
                AddChild(value);
                _WhenExpression = value;
            }
        }

        private Sql.SqlDataSource _ThenExpression;
        public Sql.SqlDataSource ThenExpression
        {
            get
            {
                return _ThenExpression;
            }
            set
            {
                RemoveChild(_ThenExpression);
                AddChild(value);
                _ThenExpression = value;
            }
        }

        public override string ToSql(Sql.SqlOptions context)
        {
            throw new DataException(StringTable.GetText150());
        }

        public override Sql.ConstantValue Resolve(System.Data.DataRow dataRow)
        {
            throw new DataException(StringTable.GetText150());
        }

        public override object Clone()
        {
            return new WhenThenClause(QueryFactory.CloneOrNull(_WhenExpression),
                (Sql.SqlDataSource)QueryFactory.CloneOrNull(_ThenExpression));
        }
    }
}
