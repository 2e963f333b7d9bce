namespace Sql
{
    /// <summary>
    /// A comma-separated list of operands, such as the values of IN (...).
    /// </summary>
    public class OperandList : StatementCollection<SqlDataSource>
    {
        public OperandList(params SqlDataSource[] expressions)
        {
            foreach (SqlDataSource expression in expressions)
            {
                Add(expression);
            }
        }

        public override object Clone()
        {
            OperandList copy = new OperandList();
            copy.CopyFrom(this);
            return copy;
        }
    }
}
