using System;
using System.Data;
using System.Globalization;
using Sql;

namespace Expressions
{
    /// <summary>
    /// An arithmetic operation on two operands: Add, Subtract, Multiply, Divide or Modulo.
    /// </summary>
    public class BinaryExpression2 : SqlDataSource
    {
        private ExportFormat operation;
        private SqlDataSource leftArgument;
        private SqlDataSource rightArgument;

        public BinaryExpression2(ExportFormat operation, SqlDataSource leftArgument, SqlDataSource rightArgument)
        {
            Operation = operation;
            LeftArgument = leftArgument;
            RightArgument = rightArgument;
        }

        public ExportFormat Operation
        {
            get { return operation; }
            set { operation = value; }
        }

        public SqlDataSource LeftArgument
        {
            get { return leftArgument; }
            set
            {
                RemoveChild(leftArgument);
                AddChild(value);
                leftArgument = value;
            }
        }

        public SqlDataSource RightArgument
        {
            get { return rightArgument; }
            set
            {
                RemoveChild(rightArgument);
                AddChild(value);
                rightArgument = value;
            }
        }

        private string OperatorText
        {
            get
            {
                switch (Operation)
                {
                    case ExportFormat.Add:
                        return "+";
                    case ExportFormat.Subtract:
                        return "-";
                    case ExportFormat.Multiply:
                        return "*";
                    case ExportFormat.Divide:
                        return "/";
                    default:
                        return "%";
                }
            }
        }

        public override string ToSql(SqlOptions options)
        {
            return FormatNodes(options, LeftArgument, OperatorText, GetPrecedence(options), RightArgument);
        }

        protected override XmlElementName GetPrecedence(SqlOptions options)
        {
            return Operation == ExportFormat.Add || Operation == ExportFormat.Subtract ? XmlElementName.Add : XmlElementName.Multiply;
        }

        public override ColumnDataType DataType
        {
            get
            {
                ColumnDataType left = LeftArgument.DataType;
                ColumnDataType right = RightArgument.DataType;
                if (left == ColumnDataType.IntegerType && right == ColumnDataType.IntegerType && Operation != ExportFormat.Divide)
                    return ColumnDataType.IntegerType;
                if (QueryFactory.IsNumericType(left) && QueryFactory.IsNumericType(right))
                    return ColumnDataType.NumberType;
                return left;
            }
        }

        public override ConstantValue Resolve(DataRow row)
        {
            ConstantValue left = LeftArgument.Resolve(row);
            ConstantValue right = RightArgument.Resolve(row);
            if (left.Value == null || right.Value == null)
                return new ConstantValue(null, DataType);
            if (Operation == ExportFormat.Add && (left.Value is string || right.Value is string))
                return new ConstantValue(Convert.ToString(left.Value, CultureInfo.InvariantCulture) + Convert.ToString(right.Value, CultureInfo.InvariantCulture));
            decimal l = Convert.ToDecimal(left.Value, CultureInfo.InvariantCulture);
            decimal r = Convert.ToDecimal(right.Value, CultureInfo.InvariantCulture);
            decimal result;
            switch (Operation)
            {
                case ExportFormat.Add:
                    result = l + r;
                    break;
                case ExportFormat.Subtract:
                    result = l - r;
                    break;
                case ExportFormat.Multiply:
                    result = l * r;
                    break;
                case ExportFormat.Divide:
                    result = l / r;
                    break;
                default:
                    result = l % r;
                    break;
            }
            return new ConstantValue(result, DataType);
        }

        public override object Clone()
        {
            return new BinaryExpression2(Operation, (SqlDataSource)LeftArgument.Clone(), (SqlDataSource)RightArgument.Clone());
        }
    }
}
