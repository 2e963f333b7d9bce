/*
 * Models a two-operand SQL comparison (equality, ordering, LIKE, null tests, IN lists) that can
 * render itself as dialect-specific SQL text and also test itself against an in-memory DataRow.
 * ToSql handles a special wrapping for NotEqual and otherwise delegates to BuildSql. BuildSql
 * picks the operator text, adds outer-join markers for Oracle-style join conditions, and wraps
 * text operands in an upper-case function for PostgreSQL and Oracle. Matches resolves each operand
 * against a row and hands the resulting constants to the static Compare, which chooses text,
 * numeric, date or generic ordering. The operand properties keep the node tree's child list in
 * step with the fields.
 */
namespace Expressions
{
    using App.Storage.Xml;
    using DataAccess;
    using Sql;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Text;

    public class BinaryExpression : SqlCondition
    {
        /// <summary>
        /// Operator chosen at construction; BuildSql and Matches both branch on it, and BuildSql
        /// and Compare throw for values they do not handle.
        /// </summary>
        private FilterOperator type;
        /// <summary>
        /// Left operand; always a data source, so Matches can resolve it against a row.
        /// </summary>
        private SqlDataSource leftArgument;
        /// <summary>
        /// Right operand; may be null (two-argument constructor), a single data source, or an
        /// OperandList for In and NotIn.
        /// </summary>
        private SqlNode rightArgument;

        /// <summary>
        /// Builds an expression with a null right operand, so BuildSql emits only the left side and
        /// the operator.
        /// </summary>
        public BinaryExpression(FilterOperator e, SqlDataSource f)
            : this(e, f, null)
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields so each operand is registered as a
        /// child of this node.
        /// </summary>
        public BinaryExpression(FilterOperator e, SqlDataSource f, SqlNode g)
        {
            this.Type = e;
            this.LeftArgument = f;
            this.RightArgument = g;
        }

        public FilterOperator Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public SqlDataSource LeftArgument
        {
            get
            {
                return this.leftArgument;
            }
            // Detaches the previous operand before attaching the new one so the node never keeps a
            // stale child; the field is updated last.
            set
            {
                this.RemoveChild(this.leftArgument);
                this.AddChild(value);
                this.leftArgument = value;
            }
        }

        public SqlNode RightArgument
        {
            get
            {
                return this.rightArgument;
            }
            // Same detach-then-attach sequence as LeftArgument, so replacing the right operand
            // keeps the child list consistent.
            set
            {
                this.RemoveChild(this.rightArgument);
                this.AddChild(value);
                this.rightArgument = value;
            }
        }

        /// <summary>
        /// Emits the SQL text; only NotEqual under a named dialect takes the extra path, every
        /// other case returns BuildSql unchanged.
        /// </summary>
        public override string ToSql(SqlOptions e)
        {
            if (this.Type == FilterOperator.NotEqual && e.SqlDialect != ProviderKind.None) // not equal
            {
                StringBuilder comparisonText = new StringBuilder();
                SqlDataSource toCast = null;

                // Prefers the left operand: the right side is looked at only when the left
                // contains no column reference.
                if (this.LeftArgument.FindDescendants(typeof(ColumnRef)) != null)
                {
                    toCast = this.LeftArgument;
                }
                else if (this.RightArgument.FindDescendants(typeof(ColumnRef)) != null)
                {
                    // If the right operand is not a data source (for example an operand list), the
                    // cast gives null and the plain BuildSql text is returned.
                    toCast = this.RightArgument as SqlDataSource;
                }

                if (toCast != null)
                {
                    // Wraps the comparison in parentheses and appends the column-bearing operand's
                    // SQL between two table strings, so that operand appears twice in the output.
                    comparisonText.Append('(').Append(this.BuildSql(e)).Append(StringTable.GetString777()).Append(toCast.ToSql(e)).Append(StringTable.GetString778());
                    return comparisonText.ToString();
                }
                else
                {
                    return this.BuildSql(e);
                }
            }
            else
            {
                return this.BuildSql(e);
            }
        }

        /// <summary>
        /// Builds the comparison in three stages: outer-join markers, optional upper-casing of text
        /// operands, then operator selection and assembly. Local copies of the operands are
        /// rewritten, never the properties, so the tree is left unchanged.
        /// </summary>
        private string BuildSql(SqlOptions e)
        {
            // Both markers start as the same default string and are replaced only when an operand
            // refers to a left-outer-joined table.
            string leftPrefix = StringTable.GetText7(), rightPrefix = StringTable.GetText7();

            if (e.GenOracleJoinCondition)
            {
                SqlNode node = this;
                JoinTable ts = null;
                // Walks all the way up the parent chain and keeps the last JoinTable seen, so ts
                // ends up as the outermost join enclosing this condition.
                while (node != null)
                {
                    JoinTable ts_node = node as JoinTable;
                    if (ts_node != null)
                    {
                        ts = ts_node;
                    }
                    node = node.ParentNode;
                }

                if (ts != null)
                {
                    // Set of table names (aliases when present) that sit on the outer side of a
                    // left join; the comparer comes from ComparerFactory.
                    Dictionary<string, bool> tablesToCheck = new Dictionary<string, bool>(ComparerFactory.GetComparer());

                    while (ts != null)
                    {
                        // Only left outer joins contribute names; inner or unspecified joins are
                        // skipped, and any other join kind aborts with an exception.
                        if (ts.JoinType == XmlValueKind.LeftOuter)
                        {
                            string table = ts.TableRef.Alias;
                            // Without an alias the table must be a plain TableIdentifier; any
                            // other table source cannot be named and throws.
                            if (table == null)
                            {
                                TableIdentifier tbl = ts.TableRef.Table as TableIdentifier;
                                if (tbl == null)
                                {
                                    throw new DataException(StringTable.GetString779());
                                }
                                else
                                {
                                    table = tbl.TableName;
                                }
                            }
                            tablesToCheck[table] = true;
                        }
                        else if (ts.JoinType == XmlValueKind.Inner || ts.JoinType == XmlValueKind.None)
                        {
                            // inner join, not required
                        }
                        else
                        {
                            throw new DataException(StringTable.GetString780());
                        }

                        // Follows the SelectTable link so every join in the chain is checked, not
                        // only the outermost one.
                        ts = ts.SelectTable;
                    }

                    // The marker is written after the operand's SQL, and only for a direct
                    // ColumnRef; columns nested inside functions get no marker.
                    if (this.LeftArgument is ColumnRef && tablesToCheck.ContainsKey(((ColumnRef)this.LeftArgument).TableRef.TableName))
                    {
                        leftPrefix = StringTable.GetString781();
                    }

                    if (this.RightArgument is ColumnRef && tablesToCheck.ContainsKey(((ColumnRef)this.RightArgument).TableRef.TableName))
                    {
                        rightPrefix = StringTable.GetString781();
                    }
                }
            }

            SqlNode leftArg = this.LeftArgument;
            SqlNode rightArg = this.RightArgument;

            // Applies to PostgreSQL and Oracle for the six ordering and equality operators, and
            // additionally to Like and NotLike on Oracle only.
            if ((e.SqlDialect == ProviderKind.PostgreSqlProvider || e.SqlDialect == ProviderKind.OracleProvider) &&
                (this.Type == FilterOperator.Equal || this.Type == FilterOperator.NotEqual || this.Type == FilterOperator.Greater || this.Type == FilterOperator.GreaterOrEqual || this.Type == FilterOperator.Less || this.Type == FilterOperator.LessOrEqual ||
                 ((this.Type == FilterOperator.Like || this.Type == FilterOperator.NotLike) && e.SqlDialect != ProviderKind.PostgreSqlProvider)))
            {
                SqlDataSource leftColumn = leftArg as SqlDataSource;
                SqlDataSource rightColumn = rightArg as SqlDataSource;
                OperandList inlist = rightArg as OperandList;

                // Starts true so an empty operand list counts as text.
                bool right_is_text = true;

                if (rightColumn != null)
                {
                    right_is_text = QueryFactory.IsTextType(rightColumn.DataType);
                }
                else if (inlist != null)
                {
                    // For a list, right_is_text stays true only if every element is text; the
                    // first non-text element stops the scan.
                    foreach (SqlDataSource h1 in inlist)
                    {
                        right_is_text = QueryFactory.IsTextType(h1.DataType);
                        if (!right_is_text)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // A right operand that is neither a data source nor a list (including a null
                    // right operand) cannot be checked and throws.
                    throw new DataException(StringTable.GetString782());
                }

                // When both sides are text, each is cloned and wrapped in an Upper function so the
                // comparison uses upper-cased values; cloning leaves the stored operands
                // unchanged.
                if (QueryFactory.IsTextType(leftArg.DataType) && right_is_text)
                {
                    leftArg = new DateFunctionNode(ExpressionKind.Upper, (SqlDataSource)leftColumn.Clone());
                    // The wrapper gets this node as parent so SQL generation that walks up the
                    // tree from it still works.
                    leftArg.ParentNode = this;

                    if (rightColumn != null)
                    {
                        rightArg = new DateFunctionNode(ExpressionKind.Upper, (SqlDataSource)rightColumn.Clone());
                    }
                    else if (inlist != null)
                    {
                        // Builds a new list of wrapped clones instead of modifying the original
                        // list.
                        OperandList inlist2 = new OperandList();
                        foreach (SqlDataSource la in inlist)
                        {
                            inlist2.Add(new DateFunctionNode(ExpressionKind.Upper, (SqlDataSource)la.Clone()));
                        }
                        rightArg = inlist2;
                    }
                    rightArg.ParentNode = this;
                }
            }

            bool isMultiValuedOperator = false;
            string sqlOper;
            switch (this.Type)
            {
                case FilterOperator.Equal:
                case FilterOperator.NotEqual:
                    // Comparing against a ConstantValue whose value is null is rewritten to the
                    // same operator strings used for IsNull and IsNotNull.
                    ConstantValue lNullTerm = this.LeftArgument as ConstantValue;
                    ConstantValue rNullTerm = this.RightArgument as ConstantValue;

                    if (rNullTerm != null && rNullTerm.Value == null)
                    {
                        sqlOper = (this.Type == FilterOperator.Equal) ? StringTable.GetString783() : StringTable.GetString784();
                        // Dropping the right side means only the left operand and the null-test
                        // operator are written.
                        rightArg = null;
                    }
                    else if (lNullTerm != null && lNullTerm.Value == null)
                    {
                        sqlOper = (this.Type == FilterOperator.Equal) ? StringTable.GetString783() : StringTable.GetString784();
                        // A null constant on the left is swapped out: the right operand is printed
                        // first, followed by the null-test operator, so the result reads as a null
                        // test on the right operand.
                        leftArg = rightArg;
                        rightArg = null;
                    }
                    else if (this.Type == FilterOperator.Equal)
                    {
                        sqlOper = StringTable.GetText110();
                    }
                    else
                    {
                        sqlOper = StringTable.GetString785();
                    }
                    break;
                case FilterOperator.Greater:
                    sqlOper = StringTable.GetText18();
                    break;
                case FilterOperator.GreaterOrEqual:
                    sqlOper = StringTable.GetString786();
                    break;
                case FilterOperator.Less:
                    sqlOper = StringTable.GetText16();
                    break;
                case FilterOperator.LessOrEqual:
                    sqlOper = StringTable.GetString787();
                    break;
                case FilterOperator.Like:
                    // Like and NotLike use a different operator string under PostgreSQL than under
                    // other dialects.
                    if (e.SqlDialect == ProviderKind.PostgreSqlProvider)
                    {
                        sqlOper = StringTable.GetString788();
                    }
                    else
                    {
                        sqlOper = StringTable.GetString789();
                    }
                    break;
                case FilterOperator.NotLike:
                    if (e.SqlDialect == ProviderKind.PostgreSqlProvider)
                    {
                        sqlOper = StringTable.GetString790();
                    }
                    else
                    {
                        sqlOper = StringTable.GetString791();
                    }
                    break;
                case FilterOperator.IsNull:
                    sqlOper = StringTable.GetString783();
                    break;
                case FilterOperator.IsNotNull:
                    sqlOper = StringTable.GetString784();
                    break;
                case FilterOperator.In:
                    sqlOper = StringTable.GetString792();
                    // Marks operators whose right operand is wrapped in parentheses during
                    // assembly below.
                    isMultiValuedOperator = true;
                    break;
                case FilterOperator.NotIn:
                    sqlOper = StringTable.GetString793();
                    isMultiValuedOperator = true;
                    break;
                default:
                    // Any operator not listed here aborts SQL generation, naming the operator in
                    // the message.
                    throw new DataException(StringTable.GetString794() + this.Type.ToString());
            }

            // The operator keyword is passed through the options' keyword-case setting before
            // being written.
            sqlOper = e.ApplyKeywordCase(sqlOper);

            System.Text.StringBuilder t1 = new System.Text.StringBuilder();

            // leftArg can be null only when it was replaced by a null rightArg in the
            // null-constant swap above.
            if (leftArg != null)
            {
                SqlOptions ef = e;
                if (e.SqlDialect == ProviderKind.MsSqlProvider && e.SqlDialectVariants == ParseOptions.Legacy)
                {
                    ef.UseParameter = false; // no parameter binding between operator and argument
                }
                t1.Append(leftArg.ToSql(ef));
            }

            t1.Append(leftPrefix); // support for Oracle outer joins

            t1.Append(sqlOper);

            if (rightArg != null)
            {
                SqlOptions rightEC = e;

                if (isMultiValuedOperator)
                {
                    t1.Append('(');

                    // With the Jet provider, a subquery on the right of In or NotIn is rendered
                    // with parameter use turned off.
                    if (e.SqlDialect == ProviderKind.MsJetProvider && rightArg is SelectStatement)
                    {
                        rightEC.UseParameter = false;
                    }
                }

                // Assembly order is left operand, left marker, operator, then the right operand
                // with its marker after it.
                t1.Append(rightArg.ToSql(rightEC));

                if (isMultiValuedOperator)
                {
                    t1.Append(')');
                }

                t1.Append(rightPrefix); // support for Oracle outer joins
            }

            return t1.ToString();
        }

        /// <summary>
        /// Every binary comparison reports the Comparison precedence level, regardless of operator
        /// or dialect.
        /// </summary>
        protected override XmlElementName GetPrecedence(SqlOptions ec)
        {
            return XmlElementName.Comparison;
        }

        // Compare operand values based on their data types.
        // Returns true if the comparison is true and false if it is false
        internal static bool Compare(FilterOperator t, ConstantValue l, ConstantValue r)
        {
            // Like, NotLike and the null tests are decided directly from the operand values and
            // bypass the ordering logic below.
            switch (t)
            {
                case FilterOperator.Like: // LIKE operator
                    {
                        // Both values are converted to strings with the invariant culture before
                        // pattern matching, whatever their declared types.
                        return Helpers.MatchSqlPattern(
                            Convert.ToString(l.Value, CultureInfo.InvariantCulture),
                            Convert.ToString(r.Value, CultureInfo.InvariantCulture));
                    }
                case FilterOperator.NotLike: // "NOT LIKE": same as above, but result is just inverted
                    {
                        return !Helpers.MatchSqlPattern(
                            Convert.ToString(l.Value, CultureInfo.InvariantCulture),
                            Convert.ToString(r.Value, CultureInfo.InvariantCulture));
                    }
                case FilterOperator.IsNull: //(IS NULL)
                    {
                        return l.Value == null;
                    }
                case FilterOperator.IsNotNull: //(IS NOT NULL)
                    {
                        return (l.Value != null);
                    }
            }
            // Holds the three-way ordering result: negative, zero or positive, mapped to a boolean
            // by the final switch.
            int i;
            // all other comparison operators

            try
            {
                // Type checks run in a fixed order: both text, then either numeric, then either
                // date, then null handling, then the value's own IComparable.
                if (QueryFactory.IsTextType(l.Type) && QueryFactory.IsTextType(r.Type))
                {
                    i = NameComparer.CompareNames((string)l.Value, (string)r.Value);
                }
                else
                {
                    if (QueryFactory.IsNumericType(l.Type) || QueryFactory.IsNumericType(r.Type))
                    {
                        // If either side is numeric both are converted to decimal; for example l
                        // "10" and r 9 give 10 versus 9, i is 1, and Greater returns true.
                        decimal ld = Convert.ToDecimal(l.Value, CultureInfo.InvariantCulture);
                        decimal rd = Convert.ToDecimal(r.Value, CultureInfo.InvariantCulture);
                        i = ld.CompareTo(rd);
                    }
                    else
                    {
                        if (l.Type == ColumnDataType.DateType || r.Type == ColumnDataType.DateType) // datetime
                        {
                            // A date on either side forces both values through DateTime conversion
                            // with the invariant culture.
                            DateTime ld = Convert.ToDateTime(l.Value, CultureInfo.InvariantCulture);
                            DateTime rd = Convert.ToDateTime(r.Value, CultureInfo.InvariantCulture);
                            i = ld.CompareTo(rd);
                        }
                        else if (l.Value == null && r.Value == null)
                        {
                            i = 0;
                        }
                        else if (l.Value == null)
                        {
                            // condition: NULL is always smaller than all other values
                            i = -1;
                        }
                        else if (r.Value == null)
                        {
                            // condition: NULL is always smaller than all other values
                            i = 1;
                        }
                        else
                        {
                            // Last resort relies on the left value implementing IComparable;
                            // otherwise the exception is caught below.
                            i = ((IComparable)l.Value).CompareTo(r.Value);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any conversion or comparison failure sets i to -1, so Equal is false while
                // NotEqual, Less and LessOrEqual are true.
                i = -1;
            }

            switch (t)
            {
                case FilterOperator.Equal: // "=" equal comparison
                    return i == 0;
                case FilterOperator.NotEqual: // "<>" not equal
                    return i != 0;
                case FilterOperator.Greater: // ">" greater
                    return i > 0;
                case FilterOperator.GreaterOrEqual: // ">=" 
                    return i >= 0;
                case FilterOperator.Less: // "<"
                    return i < 0;
                case FilterOperator.LessOrEqual: // "<="
                    return i <= 0;
                default:
                    // In, NotIn and any other operator reaching this point are rejected; Matches
                    // handles the list operators itself.
                    throw new DataException(StringTable.GetString795(), t.ToString());
            }
        }

        /// <summary>
        /// Evaluates the condition against one row by resolving operands to constants and
        /// delegating to Compare.
        /// </summary>
        public override bool Matches(DataRow row)
        {
            bool result;
            ConstantValue l = null;

            if (this.LeftArgument != null)
            {
                // A null left operand leaves l null, which Compare will dereference for every
                // operator.
                l = LeftArgument.Resolve(row);
            }

            if (this.Type == FilterOperator.In || this.Type == FilterOperator.NotIn)
            {
                // "IN"
                result = false;
                // For In and NotIn the right operand is cast to an OperandList; each element is
                // resolved against the row and tested for equality, stopping at the first match.
                foreach (SqlDataSource contentExp in (OperandList)this.RightArgument)
                {
                    if (BinaryExpression.Compare(FilterOperator.Equal, l, contentExp.Resolve(row)))
                    {
                        result = true;
                        break;
                    }
                }

                // NotIn is the negation of the In result, so an empty list gives false for In and
                // true for NotIn.
                if (this.Type == FilterOperator.NotIn) // NOT IN
                {
                    result = !result;
                }
            }
            else
            {
                ConstantValue r2 = null;
                if (RightArgument != null)
                {
                    // The right operand must be a data source here; null stays null for the
                    // null-test operators.
                    r2 = ((SqlDataSource)this.RightArgument).Resolve(row);
                }

                return BinaryExpression.Compare(this.Type, l, r2);
            }

            return result;
        }

        /// <summary>
        /// Produces a deep copy by cloning both operands; CloneOrNull keeps a missing right operand
        /// null.
        /// </summary>
        public override object Clone()
        {
            return new BinaryExpression(this.Type, (SqlDataSource)QueryFactory.CloneOrNull(this.LeftArgument), QueryFactory.CloneOrNull(this.RightArgument));
        }
    }
}
