/*
 * Models a single function call from a fixed set of ExpressionKind values as an expression node
 * with up to five argument nodes. ToSql chooses output text by Function and by settings.SqlDialect
 * and renders the arguments recursively. For substring on MsSqlProvider and for IfNull it instead
 * builds a temporary expression tree under this node and renders that. Resolve computes an
 * in-memory value for only some of the kinds from the resolved argument values, and DataType
 * reports the result type, in some cases by deferring to Argument1. The argument setters keep the
 * node's child list in step with the stored fields, and Clone rebuilds the node through the
 * constructor so the copies are attached the same way.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using Sql;

namespace Expressions
{
    /// <summary>
    /// Represents a function call in an expression tree.
    /// </summary>
    public class DateFunctionNode : SqlDataSource
    {
        #region Properties

        /// <summary>
        /// Gets or sets the function applied by this node.
        /// </summary>
        public ExpressionKind Function
        {
            get { return _function; }
            // Only the kind is stored; changing it leaves the argument nodes as they are, so
            // arguments set for an earlier kind stay attached as children.
            set { _function = value; }
        }

        /// <summary>
        /// Gets or sets the Argument1.
        /// </summary>
        public SqlDataSource Argument1
        {
            get { return _argument1; }
            set
            {
                // The old argument is detached before the new one is attached and stored, so the
                // child list never holds both. The constructors pass null for every unused
                // argument, so both calls are also made with null.
                RemoveChild(_argument1);
                AddChild(value);
                _argument1 = value;
            }
        }


        /// <summary>
        /// Gets or sets the Argument2.
        /// </summary>
        public SqlDataSource Argument2
        {
            get { return _argument2; }
            set
            {
                // Same detach, attach and store order as Argument1.
                RemoveChild(_argument2);
                AddChild(value);
                _argument2 = value;
            }
        }


        /// <summary>
        /// Gets or sets the Argument3.
        /// </summary>
        public SqlDataSource Argument3
        {
            get { return _argument3; }
            set
            {
                RemoveChild(_argument3);
                AddChild(value);
                _argument3 = value;
            }
        }


        /// <summary>
        /// Gets or sets the Argument4.
        /// </summary>
        public SqlDataSource Argument4
        {
            get { return _argument4; }
            set
            {
                RemoveChild(_argument4);
                AddChild(value);
                _argument4 = value;
            }
        }


        /// <summary>
        /// Gets or sets the Argument5.
        /// </summary>
        public SqlDataSource Argument5
        {
            get { return _argument5; }
            set
            {
                RemoveChild(_argument5);
                AddChild(value);
                _argument5 = value;
            }
        }

    
        /// <summary>
        /// Gets the DataType of the node value.
        /// </summary>
        public override ColumnDataType DataType
        {
            get
            {
                // Most kinds map to a fixed type, but Substring, Lower, Upper and IfNull take
                // Argument1's type, so Argument1 must be set before reading this property for
                // those kinds.
                switch (Function)
                {
                    case ExpressionKind.Now: return ColumnDataType.DateType;
                    case ExpressionKind.Sign: return ColumnDataType.IntegerType;
                    case ExpressionKind.Length: return ColumnDataType.IntegerType;
                    case ExpressionKind.Abs: return ColumnDataType.NumberType;
                    case ExpressionKind.Substring: return Argument1.DataType;
                    case ExpressionKind.ToText: return ColumnDataType.StringType;
                    case ExpressionKind.Lower: return Argument1.DataType;
                    case ExpressionKind.Upper: return Argument1.DataType;
                    case ExpressionKind.Date: return ColumnDataType.DateType;
                    case ExpressionKind.Time: return ColumnDataType.DateType;
                    // A Call node reports NoneType whatever its argument returns.
                    case ExpressionKind.Call: return ColumnDataType.NoneType;
                    case ExpressionKind.Null: return ColumnDataType.NullType;
                    case ExpressionKind.CurrentUser: return ColumnDataType.StringType;
                    case ExpressionKind.IfNull: return Argument1.DataType;

                    // Any kind not listed here, including ones ToSql can render, makes reading
                    // DataType throw.
                    default:
                        throw new DataException(StringTable.CachedString735(), Function.ToString());

                }
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for DateFunctionNode.
        /// </summary>
        /// <param name="function">The function parameter for the DateFunctionNode</param>
        public DateFunctionNode(ExpressionKind function)
            : this(function, null)
        {
        }

        /// <summary>
        /// Constructor for DateFunctionNode.
        /// </summary>
        /// <param name="function">The function parameter for the DateFunctionNode</param>
        /// <param name="argument1">First argument to function.</param>
        public DateFunctionNode(ExpressionKind function, SqlDataSource argument1)
            : this(function, argument1, null, null, null, null)
        {
        }


        /// <summary>
        /// Constructor for DateFunctionNode.
        /// </summary>
        /// <param name="function">The function parameter for the DateFunctionNode</param>
        /// <param name="argument1">First argument to function.</param>
        public DateFunctionNode(ExpressionKind function, SqlDataSource argument1, SqlDataSource argument2)
            : this(function, argument1, argument2, null, null, null)
        {
        }


        /// <summary>
        /// Constructor for DateFunctionNode.
        /// </summary>
        /// <param name="function">The function parameter for the DateFunctionNode</param>
        /// <param name="argument1">First argument to function.</param>
        public DateFunctionNode(ExpressionKind function, SqlDataSource argument1, SqlDataSource argument2, SqlDataSource argument3)
            : this(function, argument1, argument2, argument3, null, null)
        {
        }


        /// <summary>
        /// Constructor for DateFunctionNode.
        /// </summary>
        /// <param name="function">The function parameter for the DateFunctionNode</param>
        /// <param name="argument1">First argument to function.</param>
        public DateFunctionNode(ExpressionKind function, SqlDataSource argument1, SqlDataSource argument2, SqlDataSource argument3, SqlDataSource argument4)
            : this(function, argument1, argument2, argument3, argument4, null)
        {
        }


        /// <summary>
        /// Constructor for DateFunctionNode.
        /// </summary>
        /// <param name="function">The function parameter for the DateFunctionNode</param>
        /// <param name="argument1">First argument to function.</param>
        /// <param name="argument2">Second argument to function.</param>
        public DateFunctionNode(ExpressionKind function, SqlDataSource argument1, SqlDataSource argument2, SqlDataSource argument3, SqlDataSource argument4, SqlDataSource argument5)
        {
            // Function is assigned before the arguments, and each argument goes through its
            // setter, so even null arguments pass through RemoveChild and AddChild.
            Function = function;
            Argument1 = argument1;
            Argument2 = argument2;
            Argument3 = argument3;
            Argument4 = argument4;
            Argument5 = argument5;
        }
        #endregion

        /// <summary>
        /// Gets the precedence of this node when rendering SQL.
        /// </summary>
        /// <param name="settings">SQL settings.</param>
        /// <returns>The precedence of this node.</returns>
        protected override XmlElementName GetPrecedence(SqlOptions settings)
        {
            // The precedence does not depend on the function kind or the dialect.
            return XmlElementName.Function;
        }

        /// <summary>
        /// Translate this object to SQL according to the specified dialect.
        /// </summary>
        /// <param name="settings">SQL settings.</param>
        /// <returns>The SQL string which represents this object.</returns>
        public override string ToSql(SqlOptions settings)
        {
            // The builder is only used by the substring branches; the other branches return
            // concatenated strings directly.
            StringBuilder sb = new StringBuilder();
            SqlDataSource arg3;
            SqlNode extra;
            switch (Function)
            {
                case ExpressionKind.Now: // now
                    // A dialect missing from this inner switch breaks out to the final throw,
                    // which reports both the function and the dialect.
                    switch (settings.SqlDialect)
                    {
                        case ProviderKind.RenlazaProvider:
                        case ProviderKind.MsSqlProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString736());
                        case ProviderKind.MsJetProvider:
                        case ProviderKind.MySqlProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString737());
                        case ProviderKind.PostgreSqlProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString738());
                        case ProviderKind.OracleProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString739());
                    }
                    break;

                case ExpressionKind.Abs: // abs    
                    // Only the function text goes through ApplyKeywordCase; the rendered argument
                    // and the closing text are appended as they are. Abs uses the same text for
                    // every dialect.
                    return settings.ApplyKeywordCase(StringTable.CachedString740()) + Argument1.ToSql(settings) + StringTable.GetText11();

                case ExpressionKind.Length: // len    
                    switch (settings.SqlDialect)
                    {
                        case ProviderKind.RenlazaProvider:
                        case ProviderKind.MsJetProvider:
                        case ProviderKind.MsSqlProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString741()) + Argument1.ToSql(settings) + StringTable.GetText11();
                        case ProviderKind.PostgreSqlProvider:
                        case ProviderKind.MySqlProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString742()) + Argument1.ToSql(settings) + StringTable.GetText11();
                        case ProviderKind.OracleProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString743()) + Argument1.ToSql(settings) + StringTable.GetText11();

                    }
                    break;

                case ExpressionKind.Lower: // lower     
                    switch (settings.SqlDialect)
                    {
                        case ProviderKind.RenlazaProvider:
                        case ProviderKind.MsSqlProvider:
                        case ProviderKind.PostgreSqlProvider:
                        case ProviderKind.MySqlProvider:
                        case ProviderKind.OracleProvider:
                            // MsJetProvider gets its own function text; every other listed dialect
                            // shares one.
                            return settings.ApplyKeywordCase(StringTable.CachedString744()) + Argument1.ToSql(settings) + StringTable.GetText11();
                        case ProviderKind.MsJetProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString745()) + Argument1.ToSql(settings) + StringTable.GetText11();

                    }
                    break;

                case ExpressionKind.Sign: // sign
                    switch (settings.SqlDialect)
                    {
                        case ProviderKind.MsJetProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString746()) + Argument1.ToSql(settings) + StringTable.GetText11();
                        default:
                            // The default case covers every dialect other than MsJetProvider, so
                            // Sign never reaches the final throw.
                            return settings.ApplyKeywordCase(StringTable.CachedString747()) + Argument1.ToSql(settings) + StringTable.GetText11();

                    }

                case ExpressionKind.ToText:  // toString
                    switch (settings.SqlDialect)
                    {
                        case ProviderKind.RenlazaProvider:
                            return settings.ApplyKeywordCase(StringTable.CachedString748()) + Argument1.ToSql(settings) + StringTable.GetText11();
                        case ProviderKind.MsSqlProvider:
                            // The leading text and the middle text are keyword-cased, but the
                            // trailing text after them is appended without case conversion.
                            return settings.ApplyKeywordCase(StringTable.CachedString632()) + Argument1.ToSql(settings) + settings.ApplyKeywordCase(StringTable.CachedString639()) + StringTable.CachedString749();
                        case ProviderKind.MsJetProvider:
                            // Argument1 is rendered twice here, and ApplyKeywordCase is applied to
                            // strings that include the argument's own SQL, so the argument text is
                            // case-converted too.
                            return settings.ApplyKeywordCase(StringTable.CachedString750() + Argument1.ToSql(settings)) + settings.ApplyKeywordCase(StringTable.GetString751() + Argument1.ToSql(settings)) + settings.ApplyKeywordCase(StringTable.GetString752());
                        case ProviderKind.PostgreSqlProvider:
                            // This branch applies no keyword case at all.
                            return StringTable.GetText10() + Argument1.ToSql(settings) + StringTable.GetString753();
                        case ProviderKind.OracleProvider:
                            return settings.ApplyKeywordCase(StringTable.GetString754()) + Argument1.ToSql(settings) + StringTable.GetText11();
                        case ProviderKind.MySqlProvider:
                            // MySqlProvider returns the argument's SQL unchanged, with no
                            // conversion wrapped around it.
                            return Argument1.ToSql(settings);

                    }
                    break;

                case ExpressionKind.Substring: // substr
                    switch (settings.SqlDialect)
                    {
                        case ProviderKind.MsJetProvider:
                            // Argument2 (the start) is required in every substring branch;
                            // Argument3 (the length) is written only when set.
                            sb.Append(settings.ApplyKeywordCase(StringTable.GetString755())).Append(Argument1.ToSql(settings));
                            sb.Append(',').Append(Argument2.ToSql(settings));
                            if (Argument3 != null)
                                sb.Append(',').Append(Argument3.ToSql(settings));
                            sb.Append(')');
                            return sb.ToString();


                        case ProviderKind.PostgreSqlProvider:
                        case ProviderKind.OracleProvider:
                            sb.Append(settings.ApplyKeywordCase(StringTable.GetString756())).Append(Argument1.ToSql(settings));
                            sb.Append(',').Append(Argument2.ToSql(settings));
                            if (Argument3 != null)
                                sb.Append(',').Append(Argument3.ToSql(settings));
                            sb.Append(')');
                            return sb.ToString();

                        default:
                            // The default covers RenlazaProvider, MsSqlProvider, MySqlProvider and
                            // any other dialect, so substring never reaches the final throw.
                            arg3 = Argument3;
                            // Only MsSqlProvider gets a computed length when Argument3 is missing;
                            // the other dialects in this branch emit the two-argument form.
                            if (arg3 == null && settings.SqlDialect == ProviderKind.MsSqlProvider)
                            {
                                // extra is (Length(Argument1) - Argument2) + 1, the number of
                                // characters from the start to the end of the text, built from
                                // clones so this node's own argument objects are not placed in the
                                // temporary tree.
                                extra = new BinaryExpression2(ExportFormat.Add,
                                    new BinaryExpression2(ExportFormat.Subtract, new DateFunctionNode(ExpressionKind.Length, (SqlDataSource)Argument1.Clone()), (SqlDataSource)Argument2.Clone()),
                                    new ConstantValue(1));
                                // The steps give (Sign(extra) + 1) * extra / 2, which keeps a
                                // positive extra and turns a negative one into 0. Example: text
                                // length 5, start 2 gives extra 4, sign 1, (1+1)*4/2 = 4. Start 7
                                // gives extra -1, sign -1, (0)*(-1)/2 = 0. Start 6 gives extra 0
                                // and a length of 0.
                                arg3 = new DateFunctionNode(ExpressionKind.Sign, (SqlDataSource)extra.Clone());
                                arg3 = new BinaryExpression2(ExportFormat.Add, arg3, new ConstantValue(1));
                                arg3 = new BinaryExpression2(ExportFormat.Multiply, arg3, (SqlDataSource)extra.Clone());
                                arg3 = new BinaryExpression2(ExportFormat.Divide, arg3, new ConstantValue(2));
                                // The temporary tree is linked under this node through ParentNode
                                // only and is not added as a child through AddChild.
                                arg3.ParentNode = this;
                            }
                            sb.Append(settings.ApplyKeywordCase(StringTable.GetString757())).Append(Argument1.ToSql(settings));
                            sb.Append(',').Append(Argument2.ToSql(settings));
                            if (arg3 != null)
                                sb.Append(',').Append(arg3.ToSql(settings));
                            sb.Append(')');


                            return sb.ToString();


                    }

                case ExpressionKind.Upper: // upper       
                    switch (settings.SqlDialect)
                    {
                        case ProviderKind.RenlazaProvider:
                        case ProviderKind.MsSqlProvider:
                        case ProviderKind.PostgreSqlProvider:
                        case ProviderKind.MySqlProvider:
                        case ProviderKind.OracleProvider:
                            return settings.ApplyKeywordCase(StringTable.GetString758()) + Argument1.ToSql(settings) + StringTable.GetText11();
                        case ProviderKind.MsJetProvider:
                            return settings.ApplyKeywordCase(StringTable.GetString759()) + Argument1.ToSql(settings) + StringTable.GetText11();

                    }
                    break;
                // With an argument the whole call, including the argument's SQL, is keyword-cased;
                // without one a fixed text is returned.
                case ExpressionKind.Date:
                    if (Argument1 != null)
                        return settings.ApplyKeywordCase(StringTable.GetString760() + Argument1.ToSql(settings) + StringTable.GetText11());
                    return settings.ApplyKeywordCase(StringTable.GetString761());

                case ExpressionKind.Time:
                    if (Argument1 != null)
                        return settings.ApplyKeywordCase(StringTable.GetString762() + Argument1.ToSql(settings) + StringTable.GetText11());
                    return settings.ApplyKeywordCase(StringTable.GetString763());
                case ExpressionKind.Call:
                    // Call requires Argument1, and the case setting is applied to the argument's
                    // rendered SQL as well.
                    return settings.ApplyKeywordCase(StringTable.GetString764() + Argument1.ToSql(settings) + StringTable.GetText11());

                case ExpressionKind.CurrentUser:
                    return settings.ApplyKeywordCase(StringTable.GetString765());

                case ExpressionKind.Null:
                    return settings.ApplyKeywordCase(StringTable.GetString766());

                case ExpressionKind.IfNull:
                    // IfNull is rendered as a case expression whose single when/then pair tests
                    // Argument1 with IsNotNull and yields Argument1, with Argument2 passed as the
                    // case expression's last constructor argument. All three uses are clones, so
                    // Argument1 and Argument2 must both be set.
                    PredicateGroup w = new PredicateGroup();
                    WhenThenClause WhenThenElse = new WhenThenClause(new BinaryExpression(FilterOperator.IsNotNull, (SqlDataSource)Argument1.Clone()), (SqlDataSource)Argument1.Clone());
                    w.Add(WhenThenElse);
                    CaseExpression d = new CaseExpression(null, w, (SqlDataSource)Argument2.Clone());
                    // As with the MsSqlProvider substring length, the temporary case expression is
                    // parented to this node before rendering.
                    d.ParentNode = this;
                    return d.ToSql(settings);
            }
            // Reached only when an inner dialect switch breaks out, since every kind without a
            // dialect switch returns directly.
            throw new DataException(StringTable.GetString767(), Function.ToString(), settings.SqlDialect);
        }

        /// <summary>
        /// Evaluates this object by traversing the element tree and evaluates
        /// each node in the tree (if possible).
        /// </summary>
        /// <param name="currentRow">Optional datarow which gives direct access to setting columnreferences at evaluation time.</param>
        /// <returns>A value which represents the evaluation of this tree.</returns>
        public override ConstantValue Resolve(DataRow currentRow)
        {
            switch (Function)
            {
                // Uses the local clock of the machine running Resolve, not the database server's
                // clock.
                case ExpressionKind.Now: // now
                    return new ConstantValue(DateTime.Now);

                case ExpressionKind.Sign: // sign
                    // The argument is converted to double with the invariant culture, so numeric
                    // text like "-3.5" resolves to -1. A NaN value makes Math.Sign throw.
                    return new ConstantValue(Math.Sign(Convert.ToDouble(Argument1.Resolve(currentRow).Value, CultureInfo.InvariantCulture)));

                case ExpressionKind.Length: // len
                    // Convert.ToString turns a null or DBNull value into an empty string, so such
                    // a value resolves to length 0.
                    return new ConstantValue(Convert.ToString(Argument1.Resolve(currentRow).Value, CultureInfo.InvariantCulture).Length);

                case ExpressionKind.Abs: // abs
                    // The absolute value is computed as a double and then converted to decimal, so
                    // a value outside decimal's range throws an overflow exception.
                    return new ConstantValue(Convert.ToDecimal(Math.Abs(Convert.ToDouble(Argument1.Resolve(currentRow).Value, CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture));

                case ExpressionKind.Substring: // substr
                    // The start is one-based as in the rendered SQL, and a start or length past the
                    // end of the text yields a shorter result.
                    string value = Convert.ToString(Argument1.Resolve(currentRow).Value, CultureInfo.InvariantCulture);
                    // The start is converted to zero-based here. Example: text "hello", start 2
                    // gives start 1.
                    int start = Convert.ToInt32(Argument2.Resolve(currentRow).Value, CultureInfo.InvariantCulture) - 1;
                    // The end is computed from the unclamped start. Example: "hello", start 2,
                    // length 3 gives end 4. Start 0, length 3 gives start -1 and end 2. Without
                    // Argument3 the end is the text length.
                    int end = Argument3 != null ? start + Convert.ToInt32(Argument3.Resolve(currentRow).Value, CultureInfo.InvariantCulture) : value.Length;
                    // Clamping the start to 0 and then the end to at least the start keeps
                    // Substring in range. Example: start -1 becomes 0, so start 0, length 3 yields
                    // "he". A start past the end yields an empty string.
                    start = Math.Min(Math.Max(start, 0), value.Length);
                    end = Math.Min(Math.Max(end, start), value.Length);
                    // "hello", start 2, length 3 yields Substring(1, 3) = "ell".
                    return new ConstantValue(value.Substring(start, end - start));

                case ExpressionKind.ToText: // toString
                    return new ConstantValue(Convert.ToString(Argument1.Resolve(currentRow).Value, CultureInfo.InvariantCulture));

                case ExpressionKind.Lower: // lower
                    // Lower and Upper use the invariant culture, so the result does not depend on
                    // the current thread culture.
                    return new ConstantValue(Convert.ToString(Argument1.Resolve(currentRow).Value, CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture));

                case ExpressionKind.Upper: // upper
                    return new ConstantValue(Convert.ToString(Argument1.Resolve(currentRow).Value, CultureInfo.InvariantCulture).ToUpper(CultureInfo.InvariantCulture));

                // Date, Time, Call, Null, CurrentUser, IfNull and any other unlisted kind cannot
                // be resolved in memory and throw here, even though ToSql renders them.
                default:
                    throw new DataException(StringTable.GetString768(), Function.ToString());
            }
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        /// <returns>A Copy of this object.</returns>
        public override object Clone()
        {
            // Each argument is deep-copied through CloneOrNull, so null arguments stay null, and
            // passing the copies to the constructor attaches them as children of the new node
            // through the setters.
            return new DateFunctionNode(Function, (SqlDataSource)QueryFactory.CloneOrNull(Argument1), (SqlDataSource)QueryFactory.CloneOrNull(Argument2), (SqlDataSource)QueryFactory.CloneOrNull(Argument3), (SqlDataSource)QueryFactory.CloneOrNull(Argument4), (SqlDataSource)QueryFactory.CloneOrNull(Argument5));
        }

        /// <summary>
        /// Private member for Function.
        /// </summary>
        private ExpressionKind _function = 0;

        /// <summary>
        /// Private member for Argument1
        /// </summary>
        private SqlDataSource _argument1 = null;

        /// <summary>
        /// Private member for Argument2
        /// </summary>
        private SqlDataSource _argument2 = null;

        /// <summary>
        /// Private member for Argument3
        /// </summary>
        private SqlDataSource _argument3 = null;

        /// <summary>
        /// Private member for Argument4
        /// </summary>
        private SqlDataSource _argument4 = null;

        /// <summary>
        /// Private member for Argument5
        /// </summary>
        private SqlDataSource _argument5 = null;
    }
}
