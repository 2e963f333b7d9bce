namespace Sql
{
    public class ExpressionList : OperandList
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of ExpressionList with one or several expressions.
        /// </summary>
        public ExpressionList(params SqlDataSource[] expressions)
            : base(expressions)
        {
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new expression list that is a copy of the actual expression list.
        /// </summary>
        public override object Clone()
        {
            // The list starts empty and receives this list's operands, so the copy keeps the
            // ExpressionList type.
            ExpressionList copy = new ExpressionList();
            copy.CopyFrom(this);
            return copy;
        }

        #endregion
    }
}
