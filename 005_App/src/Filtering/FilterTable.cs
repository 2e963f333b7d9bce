/*
 * Turns a SQL where-clause predicate into a flat table of filter rows and can write those rows
 * back out as expression text. The constructor parses the text and walks the condition tree
 * through AddCondition. That walk adds one row per leaf comparison in left-to-right order, records
 * the joining operator on the first row of each right-hand branch, and counts parentheses wherever
 * an AND or OR branch sits under the other kind. ToExpressionText reads the rows in order and
 * rebuilds the text from the join, parenthesis, field, operator and value columns. The six
 * columns, keyed by StringTable names, are the only state the two paths share.
 */
using System.Data;

namespace App.Filtering
{
    internal class FilterTable : DataTable
    {
        private FilterTable(string predicateStatement)
        {
            // Six columns in order: join to the previous row, opening-parenthesis count, left-hand
            // field text, operator, value node and closing-parenthesis count. Both counts start at
            // 0 and the join at None, so a row from NewRow starts with no join and no parentheses.
            Columns.Add(StringTable.GetString257(), typeof(FilterJoin));
            Columns.Add(StringTable.GetString255(), typeof(int));
            Columns.Add(StringTable.GetString235(), typeof(string));
            Columns.Add(StringTable.GetString258(), typeof(FilterOperator));
            Columns.Add(StringTable.GetString245(), typeof(Sql.SqlNode));
            Columns.Add(StringTable.GetString256(), typeof(int));
            Columns[StringTable.GetString255()].DefaultValue = 0;
            Columns[StringTable.GetString256()].DefaultValue = 0;
            Columns[StringTable.GetString257()].DefaultValue = FilterJoin.None;

            // Null, empty or whitespace-only text gives an empty table; otherwise the parsed
            // condition is added with no outer join, so the outermost branch gets no parentheses.
            if (predicateStatement != null && predicateStatement.Trim().Length > 0)
            {
                Sql.SqlCondition predicate = Expressions.SqlStatementParser.CloneWhereClause(predicateStatement);
                AddCondition(predicate, FilterJoin.None);
            }
        }

        /// <summary>
        /// The only way to build a table from outside, since the constructor is private.
        /// </summary>
        public static FilterTable FromExpression(string predicateStatement)
        {
            return new FilterTable(predicateStatement);
        }

        /// <summary>
        /// Recursive walk in which op is the join of the enclosing branch, or None at the root. A
        /// compound node is split into its two sides, and one whose operator is neither AND nor OR
        /// throws with the GetString264 message. A comparison becomes one row, and any other node
        /// throws with the GetString266 message.
        /// </summary>
        private void AddCondition(Sql.SqlCondition node, FilterJoin op)
        {
            Expressions.BinaryCondition compoundAlgebra = node as Expressions.BinaryCondition;
            if (compoundAlgebra != null)
            {
                FilterJoin childOP = 0;
                switch (compoundAlgebra.OPType)
                {
                    case Expressions.SortOrder.And:
                        childOP = FilterJoin.And;
                        break;
                    case Expressions.SortOrder.Or:
                        childOP = FilterJoin.Or;
                        break;
                    default:
                        throw new System.Exception(StringTable.GetString264());
                }

                // Row counts taken before and after the left side show which rows each side added:
                // rows from start up to end came from the left side, and rows from end on came
                // from the right.
                int startRowIndex = Rows.Count;
                AddCondition(compoundAlgebra.LeftCondition, childOP);

                int endRowIndex = Rows.Count;
                AddCondition(compoundAlgebra.RightCondition, childOP);

                // The join is set and the branch gets parentheses only when both sides produced a
                // row; a side made only of excluded comparisons adds none.
                if (startRowIndex < endRowIndex && endRowIndex < Rows.Count)
                {
                    Rows[endRowIndex][StringTable.GetString257()] = childOP;

                    // Parentheses wrap a branch only when it sits under a different join. For (A
                    // OR B) AND C, the root AND calls with None, and its left OR call adds rows 0
                    // and 1 and sets row 1's join to Or. Since its op And differs from Or, it
                    // raises row 0's opening count and row 1's closing count, and back at the root
                    // row 2 gets And. A AND B AND C gets no parentheses because the ops match.
                    if (op != FilterJoin.None && op != childOP)
                    {
                        IncrementParentheses(startRowIndex, false);
                        IncrementParentheses(Rows.Count - 1, true);
                    }
                }
            }
            else
            {
                Expressions.BinaryExpression predicateAlgebra = node as Expressions.BinaryExpression;
                if (predicateAlgebra != null)
                {
                    // Comparison node types marked with ExcludedAttribute, checked with
                    // inheritance, are dropped without adding a row.
                    if (predicateAlgebra.GetType().GetCustomAttributes(typeof(c.ExcludedAttribute), true).Length > 0)
                    {
                        return;
                    }

                    DataRow row = NewRow();
                    // The value is found in one of three shapes: a plain constant; a subtraction
                    // whose left side is the Now date function and whose right side is a constant,
                    // which keeps that constant; or the Now function alone, read as 0. The last
                    // two set isFunc, which selects the Days operators below.
                    var value = predicateAlgebra.RightArgument as Sql.ConstantValue;
                    var func = predicateAlgebra.RightArgument as Expressions.BinaryExpression2;
                    bool isFunc = false;
                    if (func != null)
                    {
                        var fun = func.LeftArgument as Expressions.DateFunctionNode;
                        if (func.Operation == Expressions.ExportFormat.Subtract && fun != null && fun.Function == Expressions.ExpressionKind.Now)
                        {
                            value = func.RightArgument as Sql.ConstantValue;
                            if (value != null)
                            {
                                isFunc = true;
                            }
                        }
                    }

                    var func2 = predicateAlgebra.RightArgument as Expressions.DateFunctionNode;
                    if (func2 != null && func2.Function == Expressions.ExpressionKind.Now)
                    {
                        value = new Sql.ConstantValue(0);
                        isFunc = true;
                    }

                    FilterOperator comparisonType = FilterOperator.PlainSql;
                    row[StringTable.GetString235()] = ((Sql.SqlNode)predicateAlgebra.LeftArgument).ToSql(Sql.SqlOptions.CreateDefault());
                    // Without a usable constant, any comparison other than the two null tests
                    // stays PlainSql.
                    if (predicateAlgebra.Type == Expressions.FilterOperator.IsNull || predicateAlgebra.Type == Expressions.FilterOperator.IsNotNull || value != null)
                    {
                        switch (predicateAlgebra.Type)
                        {
                            case Expressions.FilterOperator.Equal:
                                comparisonType = FilterOperator.IsEqual;
                                break;
                            case Expressions.FilterOperator.NotEqual:
                                comparisonType = FilterOperator.IsNotEqual;
                                break;
                            case Expressions.FilterOperator.Greater:
                                // Greater maps to the Days form for Now-based values, to
                                // IsNewerThan for date constants and to IsMoreThan otherwise; Less
                                // mirrors this with the older and less-than forms.
                                if (isFunc)
                                {
                                    comparisonType = FilterOperator.IsNewerThanDays;
                                }
                                else if (value.DataType == Expressions.ColumnDataType.DateType)
                                {
                                    comparisonType = FilterOperator.IsNewerThan;
                                }
                                else
                                {
                                    comparisonType = FilterOperator.IsMoreThan;
                                }
                                break;
                            case Expressions.FilterOperator.Less:
                                if (isFunc)
                                {
                                    comparisonType = FilterOperator.IsOlderThanDays;
                                }
                                else if (value.DataType == Expressions.ColumnDataType.DateType)
                                {
                                    comparisonType = FilterOperator.IsOlderThan;
                                }
                                else
                                {
                                    comparisonType = FilterOperator.IsLessThan;
                                }
                                break;
                            case Expressions.FilterOperator.IsNotNull:
                                comparisonType = FilterOperator.IsNotEmpty;
                                // Null tests store a NoneType constant with a null value, whatever
                                // the original right side was.
                                value = new Sql.ConstantValue(null, Expressions.ColumnDataType.NoneType);
                                break;
                            case Expressions.FilterOperator.IsNull:
                                comparisonType = FilterOperator.IsEmpty;
                                value = new Sql.ConstantValue(null, Expressions.ColumnDataType.NoneType);
                                break;
                            case Expressions.FilterOperator.Like:
                            case Expressions.FilterOperator.NotLike:
                                bool isNot = predicateAlgebra.Type == Expressions.FilterOperator.NotLike;
                                // One character is cut from the start when the text starts with
                                // the GetString265 marker, and one from the end when it ends with
                                // it, and the flags left behind choose the operator. Both ends
                                // give Contains or NotContains, only the end gives StartsWith, and
                                // only the start gives EndsWith, the last two for Like alone. Like
                                // with no marker, and NotLike with one marker or none, keep
                                // PlainSql.
                                string val = System.Convert.ToString(value.Value);
                                bool isBeginningPercentSign = false;
                                bool isEndingPercentSign = false;
                                if (val.StartsWith(StringTable.GetString265()))
                                {
                                    isBeginningPercentSign = true;
                                    val = val.Substring(1);
                                }
                                if (val.EndsWith(StringTable.GetString265()))
                                {
                                    isEndingPercentSign = true;
                                    val = val.Substring(0, val.Length - 1);
                                }

                                if (isBeginningPercentSign && isEndingPercentSign != false)
                                {
                                    if (isNot)
                                    {
                                        comparisonType = FilterOperator.NotContains;
                                    }
                                    else
                                    {
                                        comparisonType = FilterOperator.Contains;
                                    }
                                }
                                else if (isEndingPercentSign && !isNot)
                                {
                                    comparisonType = FilterOperator.StartsWith;
                                }
                                else if (isBeginningPercentSign && !isNot)
                                {
                                    comparisonType = FilterOperator.EndsWith;
                                }
                                // The stripped text replaces the value even when the operator
                                // stays PlainSql; in that case the cloned expression below is
                                // stored instead.
                                value = new Sql.ConstantValue(val);
                                break;
                            default:
                                throw new System.Exception(StringTable.GetString264());
                        }
                    }
                    row[StringTable.GetString258()] = comparisonType;
                    // PlainSql rows keep a clone of the whole comparison with its left argument
                    // cleared, so the field lives only in the field column and the parsed node is
                    // left untouched.
                    if (comparisonType == FilterOperator.PlainSql)
                    {
                        var newAlgebra = (Expressions.BinaryExpression)predicateAlgebra.Clone();
                        newAlgebra.LeftArgument = null;
                        row[StringTable.GetString245()] = newAlgebra;
                    }
                    else if (value != null)
                    {
                        row[StringTable.GetString245()] = value;
                    }
                    Rows.Add(row);
                }
                else
                {
                    throw new System.Exception(StringTable.GetString266());
                }
            }
        }

        private void IncrementParentheses(int rowIndex, bool isRightParentheses)
        {
            // Adds one to the row's opening or closing count; the counts stack, so one row can
            // open or close several nested branches.
            string columnName = isRightParentheses ? StringTable.GetString256() : StringTable.GetString255();
            Rows[rowIndex][columnName] = (int)Rows[rowIndex][columnName] + 1;
        }

        /// <summary>
        /// Rows are written in table order: join text, opening parentheses, field and a space, then
        /// operator and value, then closing parentheses.
        /// </summary>
        public string ToExpressionText()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Running count of parentheses opened but not yet closed.
            int totalRightParentheses = 0;
            foreach (DataRow dr in Rows)
            {
                FilterJoin boolOpEnum = (FilterJoin)dr[StringTable.GetString257()];
                if (boolOpEnum == FilterJoin.And)
                {
                    sb.Append(StringTable.GetString267());
                }
                else if (boolOpEnum == FilterJoin.Or)
                {
                    sb.Append(StringTable.GetString268());
                }

                int leftParentheses = (int)dr[StringTable.GetString255()];
                totalRightParentheses += leftParentheses;
                sb.Append(new string('(', leftParentheses));

                string predicateFieldName = (string)dr[StringTable.GetString235()];
                sb.Append(predicateFieldName).Append(' ');

                FilterOperator predicateOperatorEnum = (FilterOperator)dr[StringTable.GetString258()];
                if (predicateOperatorEnum == FilterOperator.IsEmpty)
                {
                    // Null tests write only their operator text and read no value.
                    sb.Append(StringTable.GetString269());
                }
                else if (predicateOperatorEnum == FilterOperator.IsNotEmpty)
                {
                    sb.Append(StringTable.GetString270());
                }
                else
                {
                    // The value column holds a constant for mapped operators or an expression for
                    // PlainSql rows; any other content writes nothing after the field.
                    Sql.ConstantValue predicateValue = dr[StringTable.GetString245()] as Sql.ConstantValue;
                    Expressions.BinaryExpression valueAlgebra = dr[StringTable.GetString245()] as Expressions.BinaryExpression;

                    if (predicateValue != null)
                    {
                        // The stored constant is cloned so that adding the GetString265 marker for
                        // the Contains, StartsWith and EndsWith forms alters only the written
                        // copy, not the row. Contains, StartsWith and EndsWith write the same
                        // operator text and differ only in where the marker goes; NotContains
                        // writes its own.
                        predicateValue = (Sql.ConstantValue)((Sql.SqlNode)predicateValue).Clone();
                        switch (predicateOperatorEnum)
                        {
                            case FilterOperator.IsEqual:
                                sb.Append(StringTable.GetString271());
                                break;
                            case FilterOperator.Contains:
                                sb.Append(StringTable.GetString272());
                                predicateValue.Value = StringTable.GetString265() + (predicateValue.Value as string) + StringTable.GetString265();
                                break;
                            case FilterOperator.NotContains:
                                sb.Append(StringTable.GetString273());
                                predicateValue.Value = StringTable.GetString265() + (predicateValue.Value as string) + StringTable.GetString265();
                                break;
                            case FilterOperator.StartsWith:
                                sb.Append(StringTable.GetString272());
                                predicateValue.Value = (predicateValue.Value as string) + StringTable.GetString265();
                                break;
                            case FilterOperator.EndsWith:
                                sb.Append(StringTable.GetString272());
                                predicateValue.Value = StringTable.GetString265() + (predicateValue.Value as string);
                                break;
                            case FilterOperator.IsNotEqual:
                                sb.Append(StringTable.GetString274());
                                break;
                            case FilterOperator.IsLessThan:
                            case FilterOperator.IsOlderThan:
                            case FilterOperator.IsOlderThanDays:
                                sb.Append(StringTable.GetString275());
                                break;
                            case FilterOperator.IsMoreThan:
                            case FilterOperator.IsNewerThan:
                            case FilterOperator.IsNewerThanDays:
                                sb.Append(StringTable.GetString103());
                                break;
                        }

                        // The Days operators add GetString276 after the comparison text and before
                        // the value.
                        if (predicateOperatorEnum == FilterOperator.IsOlderThanDays ||
                            predicateOperatorEnum == FilterOperator.IsNewerThanDays)
                        {
                            sb.Append(StringTable.GetString276());
                        }

                        if (predicateOperatorEnum != FilterOperator.IsEmpty && predicateOperatorEnum != FilterOperator.IsNotEmpty)
                        {
                            sb.Append(' ');
                            string valueText = (predicateValue != null) ? predicateValue.ToSql(Sql.SqlOptions.CreateDefault()) : StringTable.GetString277();
                            sb.Append(valueText);
                        }
                    }
                    else if (valueAlgebra != null)
                    {
                        // PlainSql rows write the stored expression's SQL straight after the field
                        // and its space.
                        sb.Append(valueAlgebra.ToSql(Sql.SqlOptions.CreateDefault()));
                    }
                }

                int rightParentheses = (int)dr[StringTable.GetString256()];
                // A row cannot close more than is open: with 1 open and 3 closing, the row writes
                // 1 and the count drops to 0.
                if (totalRightParentheses - rightParentheses < 0)
                {
                    rightParentheses = totalRightParentheses;
                }
                sb.Append(new string(')', rightParentheses));
                totalRightParentheses -= rightParentheses;
            }
            // Anything still open after the last row is closed at the end, so the parentheses in
            // the output balance.
            sb.Append(new string(')', totalRightParentheses));

            return sb.ToString();
        }
    }
}
