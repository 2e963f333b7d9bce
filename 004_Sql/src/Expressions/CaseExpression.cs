/*
 * Models a CASE-style conditional as a tree node with an optional input value, an ordered group of
 * when/then clauses and an optional else value, and each part is attached as a child through its
 * property setter. ToSql renders it per SQL dialect in one of three ways: a simple form that
 * prints the input once; a searched form that turns each clause into an equality condition against
 * the input; or, for MsJetProvider, a comma-separated list closed by a parenthesis, rendered with
 * parameters switched off. DataType checks that the branch result types agree. Resolve tries the
 * clauses in order against one DataRow and returns the result of the first match.
 */
namespace Expressions
{
    public class CaseExpression : Sql.SqlDataSource
    {
        /// <summary>
        /// Each argument goes through its property setter, so every part, even a null one, is
        /// handed to AddChild in the same way as a later assignment.
        /// </summary>
        public CaseExpression(Sql.SqlDataSource inputExpression, PredicateGroup whenThenCollection, Sql.SqlDataSource elseExpression)
        {
            InputExpression = inputExpression;
            WhenThenCollection = whenThenCollection;
            ElseExpression = elseExpression;
        }

        private Sql.SqlDataSource _InputExpression;
        public Sql.SqlDataSource InputExpression
        {
            get
            {
                return _InputExpression;
            }
            set
            {
                // The previous value is detached before the new one is attached, which keeps the
                // child list in step with the stored field; the other two setters follow the same
                // order.
                RemoveChild(_InputExpression);
                AddChild(value);
                _InputExpression = value;
            }
        }

        private PredicateGroup _WhenThenCollection;
        public PredicateGroup WhenThenCollection
        {
            get
            {
                return _WhenThenCollection;
            }
            set
            {
                RemoveChild(_WhenThenCollection);
                AddChild(value);
                _WhenThenCollection = value;
            }
        }

        private Sql.SqlDataSource _ElseExpression;
        public Sql.SqlDataSource ElseExpression
        {
            get
            {
                return _ElseExpression;
            }
            set
            {
                RemoveChild(_ElseExpression);
                AddChild(value);
                _ElseExpression = value;
            }
        }

        public override string ToSql(Sql.SqlOptions context)
        {
            //Microsoft Access不支持CASE语句
            if (context.SqlDialectVariants == Sql.ParseOptions.AccessType)
            {
                // This change is made on the shared context before its value is saved in parent,
                // so it is not undone on return, and later rendering with the same context also
                // runs without parameters.
                context.UseParameter = false;
            }

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // Saved so the MsJetProvider branch can put back the caller's setting after rendering
            // with parameters off; the other branches do not touch the flag.
            bool parent = context.UseParameter;
            switch (context.SqlDialect)
            {
                // Simple form: the input is written once after the opening keyword, and each when
                // node is written as it is. Here the when nodes are values to match against the
                // input, not conditions.
                case Sql.ProviderKind.RenlazaProvider:
                    builder.Append(context.ApplyKeywordCase(StringTable.Hu()));
                    if (_InputExpression != null)
                    {
                        builder.Append(_InputExpression.ToSql(context)).Append(StringTable.GJ());
                    }
                    foreach (WhenThenClause whenThen in WhenThenCollection)
                    {
                        builder.Append(context.ApplyKeywordCase(StringTable.HV())).Append(whenThen.WhenExpression.ToSql(context));
                        builder.Append(context.ApplyKeywordCase(StringTable.Hv())).Append(whenThen.ThenExpression.ToSql(context));
                        builder.Append(' ');
                    }
                    if (_ElseExpression != null)
                    {
                        builder.Append(context.ApplyKeywordCase(StringTable.HW())).Append(_ElseExpression.ToSql(context)).Append(' ');
                    }
                    builder.Append(context.ApplyKeywordCase(StringTable.Hw()));
                    return builder.ToString();
                // Output is the HX() text, then a condition,value pair for each clause, then
                // GetText157() and the else value, all separated by commas and closed with ')'.
                // For example, clauses A and B with else E give HX() cA,tA,cB,tB,GetText157(),E).
                case Sql.ProviderKind.MsJetProvider:
                    context.UseParameter = false;
                    builder.Append(context.ApplyKeywordCase(StringTable.HX()));
                    foreach (WhenThenClause whenThen in WhenThenCollection)
                    {
                        // A comma goes before every clause after the first; the position comes
                        // from IndexOf on the group, not from a loop counter.
                        if (WhenThenCollection.IndexOf(whenThen) > 0)
                        {
                            builder.Append(',');
                        }

                        Sql.SqlCondition condition;
                        // With an input, each clause becomes the condition input = when, built
                        // from clones of both nodes. Without an input, the when node itself must
                        // be an SqlCondition, or the cast throws InvalidCastException.
                        if (_InputExpression != null)
                        {
                            condition = new BinaryExpression(
                                FilterOperator.Equal,
                                (Sql.SqlDataSource)_InputExpression.Clone(),
                                (Sql.SqlNode)whenThen.WhenExpression.Clone());
                        }
                        else
                        {
                            condition = (Sql.SqlCondition)whenThen.WhenExpression;
                        }

                        builder.Append(condition.ToSql(context)).Append(',').Append(whenThen.ThenExpression.ToSql(context));
                    }
                    if (_ElseExpression != null)
                    {
                        builder.Append(',').Append(StringTable.GetText157()).Append(',').Append(_ElseExpression.ToSql(context));
                    }

                    builder.Append(')');
                    context.UseParameter = parent;
                    return builder.ToString();
                // Searched form for these providers: the input is never written on its own. Each
                // clause is written as a keyword and a full condition, followed by a keyword and
                // the result value.
                case Sql.ProviderKind.MsSqlProvider:
                case Sql.ProviderKind.PostgreSqlProvider:
                case Sql.ProviderKind.MySqlProvider:
                case Sql.ProviderKind.OracleProvider:
                    builder.Append(context.ApplyKeywordCase(StringTable.Hu()));
                    foreach (WhenThenClause whenThen in WhenThenCollection)
                    {
                        Sql.SqlCondition condition;
                        if (_InputExpression != null)
                        {
                            condition = new BinaryExpression(
                                FilterOperator.Equal,
                                (Sql.SqlDataSource)_InputExpression.Clone(),
                                (Sql.SqlNode)whenThen.WhenExpression.Clone());
                        }
                        else
                        {
                            condition = (Sql.SqlCondition)whenThen.WhenExpression;
                        }

                        // In the no-input case, condition is the clause's own when node rather
                        // than a copy, so this assignment also moves that node's parent from its
                        // clause to this case expression.
                        condition.ParentNode = this;

                        builder.Append(context.ApplyKeywordCase(StringTable.HV()))
                            .Append(condition.ToSql(context));
                        builder.Append(context.ApplyKeywordCase(StringTable.Hv()))
                            .Append(whenThen.ThenExpression.ToSql(context));
                        builder.Append(' ');
                    }
                    if (_ElseExpression != null)
                    {
                        builder.Append(context.ApplyKeywordCase(StringTable.HW()))
                            .Append(_ElseExpression.ToSql(context)).Append(' ');
                    }
                    builder.Append(context.ApplyKeywordCase(StringTable.Hw()));
                    return builder.ToString();
                default:
                    // Any dialect kind not listed above is rejected with a DataException.
                    throw new DataException(StringTable.Hx());
            }
        }

        /// <summary>
        /// The result is the type of the last branch, after each branch is checked against the one
        /// before it. Neighbours must match, or both be numeric, or both be text; otherwise a
        /// DataException names the pair. For example, numeric X then numeric Y gives Y, text then
        /// numeric throws, and no clauses and no else gives NoneType. Input and when types are not
        /// checked.
        /// </summary>
        public override ColumnDataType DataType
        {
            get
            {
                System.Collections.Generic.List<ColumnDataType> typeList = new System.Collections.Generic.List<ColumnDataType>();
                foreach (WhenThenClause whenThen in WhenThenCollection)
                {
                    typeList.Add(whenThen.ThenExpression.DataType);
                }
                if (_ElseExpression != null)
                {
                    typeList.Add(_ElseExpression.DataType);
                }
                ColumnDataType type = ColumnDataType.NoneType;
                foreach (ColumnDataType itemType in typeList)
                {
                    // The first branch passes without a check because type still holds NoneType.
                    if (type != ColumnDataType.NoneType)
                    {
                        if (itemType != type)
                        {
                            if (!QueryFactory.IsNumericType(type) || !QueryFactory.IsNumericType(itemType))
                            {
                                //不能都字符串
                                if (!QueryFactory.IsTextType(type) || !QueryFactory.IsTextType(itemType))
                                {
                                    throw new DataException(StringTable.HY(), new object[] { type.ToString(), itemType.ToString() });
                                }
                            }
                        }
                    }
                    type = itemType;
                }
                return type;
            }
        }

        /// <summary>
        /// Clauses are tried in collection order, and the first match decides; later clauses are
        /// not evaluated.
        /// </summary>
        public override Sql.ConstantValue Resolve(System.Data.DataRow dataRow)
        {
            Sql.ConstantValue inputResult;
            if (_InputExpression != null)
            {
                // The input is evaluated once per row, and each when value is compared to it with
                // the Equal operator, so in this form every when node must be an SqlDataSource.
                inputResult = _InputExpression.Resolve(dataRow);
                foreach (WhenThenClause whenThen in WhenThenCollection)
                {
                    Sql.ConstantValue whenResult = ((Sql.SqlDataSource)whenThen.WhenExpression).Resolve(dataRow);
                    if (BinaryExpression.Compare(FilterOperator.Equal, inputResult, whenResult))
                    {
                        return whenThen.ThenExpression.Resolve(dataRow);
                    }
                }
                if (_ElseExpression != null)
                {
                    return _ElseExpression.Resolve(dataRow);
                }
                else
                {
                    // With no match and no else, the result is a null value typed as string,
                    // whatever DataType reports for the expression.
                    return new Sql.ConstantValue((object)null, ColumnDataType.StringType);
                }
            }
            else
            {
                foreach (WhenThenClause whenThen in WhenThenCollection)
                {
                    // Without an input, each when node is cast to SqlCondition and tested directly
                    // against the row.
                    if (((Sql.SqlCondition)whenThen.WhenExpression).Matches(dataRow))
                    {
                        return whenThen.ThenExpression.Resolve(dataRow);
                    }
                }
                if (_ElseExpression != null)
                {
                    return _ElseExpression.Resolve(dataRow);
                }
                else
                {
                    return new Sql.ConstantValue((object)null, ColumnDataType.StringType);
                }
            }
        }

        public override object Clone()
        {
            // The copy is built from CloneOrNull of all three parts, so it receives its own
            // children through the constructor's setters.
            return new CaseExpression(
                (Sql.SqlDataSource)QueryFactory.CloneOrNull(_InputExpression),
                (PredicateGroup)QueryFactory.CloneOrNull(_WhenThenCollection),
                (Sql.SqlDataSource)QueryFactory.CloneOrNull(_ElseExpression));
        }
    }

    /// <summary>
    /// Ordered list of when/then clauses; its order is the order in which ToSql writes the clauses
    /// and Resolve tries them.
    /// </summary>
    public class PredicateGroup : Sql.StatementCollection<WhenThenClause>
    {
        public PredicateGroup()
        {
        }

        public override object Clone()
        {
            // How deeply the clauses are copied is decided by CopyFrom.
            PredicateGroup list = new PredicateGroup();
            list.CopyFrom(this);
            return list;
        }
    }
}
