using Sql;

namespace Expressions
{
    /// <summary>
    /// Helpers for building and copying syntax trees and for classifying column types.
    /// </summary>
    public static class QueryFactory
    {
        public static SqlNode CloneOrNull(SqlNode node)
        {
            return node == null ? null : (SqlNode)node.Clone();
        }

        public static bool IsTextType(ColumnDataType type)
        {
            return type == ColumnDataType.StringType || type == ColumnDataType.ShortStringType || type == ColumnDataType.TextType;
        }

        public static bool IsNumericType(ColumnDataType type)
        {
            return type == ColumnDataType.NumberType || type == ColumnDataType.IntegerType;
        }

        /// <summary>
        /// SELECT * FROM table, with the condition as WHERE when it is not null.
        /// </summary>
        public static SelectStatement CreateFilteredSelect(string tableName, SqlCondition condition)
        {
            SelectColumnCollection columns = new SelectColumnCollection();
            columns.Add(new SelectColumn(new ColumnRef(StringTable.GetText615())));
            return new SelectStatement(columns, new DerivedTable(new TableIdentifier(tableName)), condition);
        }

        public static SelectStatement CreateSelect(string tableName, SqlCondition condition)
        {
            return CreateFilteredSelect(tableName, condition);
        }

        /// <summary>
        /// SELECT * FROM table with the condition as WHERE and the given ORDER BY.
        /// </summary>
        public static SelectStatement CreateSelect(string tableName, SqlCondition condition, OrderByList order)
        {
            SelectStatement select = CreateFilteredSelect(tableName, condition);
            select.OrderBy = order;
            return select;
        }

        /// <summary>
        /// SELECT COUNT(*) FROM table.
        /// </summary>
        public static SelectStatement CountAll(string tableName)
        {
            SelectColumnCollection columns = new SelectColumnCollection();
            columns.Add(new SelectColumn(new SqlFunctionCall(ReportAlignment.Count, new ColumnRef(StringTable.GetText615()))));
            return new SelectStatement(columns, new DerivedTable(new TableIdentifier(tableName)), null);
        }

        public static SqlCondition AndConditions(SqlCondition left, SqlCondition right)
        {
            return Combine(SortOrder.And, left, right);
        }

        public static SqlCondition OrConditions(SqlCondition left, SqlCondition right)
        {
            return Combine(SortOrder.Or, left, right);
        }

        private static SqlCondition Combine(SortOrder op, SqlCondition left, SqlCondition right)
        {
            if (left == null)
                return right;
            if (right == null)
                return left;
            return new BinaryCondition(op, left, right);
        }
    }
}
