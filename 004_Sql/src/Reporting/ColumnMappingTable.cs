/*
 * Turns a parsed SELECT statement into an editable DataTable with one row per selected column,
 * holding the expression text, alias, sort direction, sort position and aggregate kind, and turns
 * those rows back into a SELECT statement. Create parses the SQL once and fills the rows. A caller
 * then edits rows, and BuildSelectStatement reads the active rows to rebuild the select list,
 * GROUP BY and ORDER BY against the table name captured at parse time. CreateFilter separately
 * builds a search condition from free text typed for one column, and CopyFrom copies flags, lists
 * and rows from another table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using App.Storage.Xml;
using DataAccess;
using Sql;
using Expressions;

namespace Reporting
{
    /// <summary>
    /// 定義テーブル定義集合型を表します。
    /// </summary>
    public class ColumnMappingTable : DataTable
    {
        /// <summary>
        /// Exposed by GetAliases and copied element by element in CopyFrom.
        /// </summary>
        private Collection<string> aliases = new Collection<string>();

        private Collection<string> groupByColumns = new Collection<string>();

        /// <summary>
        /// Set only by the constructor and CopyFrom. It is true when the parsed statement contains
        /// any function call or a HAVING clause, and it is not recomputed when rows are edited.
        /// </summary>
        private bool hasAggregates;

        /// <summary>
        /// Name of the first table in the parsed FROM list. BuildSelectStatement uses it as the
        /// only table of the rebuilt statement.
        /// </summary>
        private string sourceTableName;

        /// <summary>
        /// パースしたSQLから生成するクラスのインスタンスを初期化します。
        /// </summary>
        private ColumnMappingTable(string sql)
        {
            // Fixes the schema for every instance: PropertyName receives the column expression
            // text, and the remaining columns are filled per row from one parse of sql.
            this.Columns.Add("PropertyName", typeof(string));
            
            // 別名
            this.Columns.Add("Alias", typeof(string));

            // 並び順
            this.Columns.Add("SortType", typeof(int));

            // 並び順位置
            this.Columns.Add("SortOrder", typeof(int));

            // 集計対象
            this.Columns.Add("GroupBy", typeof(int));
            // Rows added later through the table itself, for example by a grid, start with 0 in
            // GroupBy. Rows built below are assigned explicitly.
            this.Columns["GroupBy"].DefaultValue = 0;

            SelectStatement Select = SqlStatementParser.ParseAsNode(sql);
            // Only the first FROM entry's table name is kept. That entry's table must be a
            // TableIdentifier, or the cast throws InvalidCastException.
            this.SetSourceTableName(((TableIdentifier)Select.SelectTableList[0].TableRef.Table).TableName);
            // Any function call anywhere in the statement sets the flag, not only aggregates in
            // the select list.
            if (Select.FindDescendants(typeof(SqlFunctionCall)).Length > 0)
            {
                this.hasAggregates = true;
            }

            if (Select.Having != null)
            {
                this.hasAggregates = true;
            }

            // Remembers which row each ORDER BY item matched. After all rows exist, the second
            // pass numbers sort positions in ORDER BY order rather than in select-list order.
            Dictionary<OrderByItem, DataRow> OrderByRows = new Dictionary<OrderByItem, DataRow>();
            foreach (SelectColumn Column in Select.SelectColumnList)
            {
                DataRow Row = this.NewRow();
                if (Column.Alias != null)
                {
                    // A column aliased with exactly this marker text gets no row at all.
                    if (Column.Alias == "//DUMMY//")
                    {
                        continue;
                    }
                    Row["Alias"] = Column.Alias;
                }
                // A select column counts as an aggregate only when its whole expression is a
                // function call. A function nested inside another expression leaves NoAggregate.
                SqlFunctionCall Aggregate = Column.Node as SqlFunctionCall;
                AggregateKind ColumnAttribute = AggregateKind.NoAggregate;
                if (Aggregate != null)
                {
                    ReportAlignment Function = Aggregate.Function;
                    switch (Function)
                    {
                        case ReportAlignment.Count:
                            ColumnAttribute = AggregateKind.CountAggregate;
                            break;
                        case ReportAlignment.Sum:
                            ColumnAttribute = AggregateKind.SumAggregate;
                            break;
                        case ReportAlignment.Max:
                            ColumnAttribute = AggregateKind.MaxAggregate;
                            break;
                        case ReportAlignment.Min:
                            ColumnAttribute = AggregateKind.MinAggregate;
                            break;
                        default:
                            // Any function kind other than Count, Sum, Max or Min aborts table
                            // creation with a QueryException.
                            throw new QueryException("Unsupported aggregate function \"{0}\".", Aggregate.ToString());
                    }
                }

                // GROUP BY and ORDER BY membership is found by comparing generated SQL text under
                // NameComparer. A column therefore matches only if both sides print the same way
                // under default options.
                string FormulaString = Column.Node.ToSql(SqlOptions.CreateDefault());
                if (Select.GroupBy != null)
                {
                    foreach (SqlDataSource GroupBy in Select.GroupBy)
                    {
                        string GroupByString = GroupBy.ToSql(SqlOptions.CreateDefault());
                        // A match replaces whatever kind was chosen above, so an expression listed
                        // in GROUP BY is stored as GroupByAggregate.
                        if (NameComparer.AreEqual(FormulaString, GroupByString))
                        {
                            ColumnAttribute = AggregateKind.GroupByAggregate;
                        }
                    }
                }

                if (Select.OrderBy != null)
                {
                    foreach (OrderByItem OrderByColumn in Select.OrderBy)
                    {
                        string OrderByColumnString = OrderByColumn.Column.ToSql(SqlOptions.CreateDefault());
                        if (NameComparer.AreEqual(FormulaString, OrderByColumnString))
                        {
                            // ModeSecond maps to Descending, and every other direction maps to
                            // Ascending. If the same expression appears twice in ORDER BY, both
                            // items point at this row.
                            Row["SortType"] = OrderByColumn.OrderDirection == QueryMode.ModeSecond ? (int)SortState.Descending : (int)SortState.Ascending;
                            OrderByRows[OrderByColumn] = Row;
                        }
                    }
                }

                // PropertyName is the first column reference found inside the expression, so
                // SUM(price) stores price. An expression with no column reference fails on the [0]
                // index.
                Row["PropertyName"] = Column.Node.FindDescendants(typeof(ColumnRef), true)[0].ToSql(SqlOptions.CreateDefault());
                Row["GroupBy"] = (int)ColumnAttribute;

                this.Rows.Add(Row);
            }
            // Positions start at 1 and follow ORDER BY order, counting only items that matched a
            // select column. For example, ORDER BY b, zz, a with zz not selected gives b=1 and
            // a=2. Rows without a match keep DBNull in SortOrder.
            int Order = 1;
            if (Select.OrderBy != null)
            {
                foreach (OrderByItem OrderByColumn in Select.OrderBy)
                {
                    DataRow OrderByRow;
                    if (OrderByRows.TryGetValue(OrderByColumn, out OrderByRow))
                    {
                        OrderByRow["SortOrder"] = Order++;
                    }
                }
            }
            // Marks the freshly built rows as unchanged, so later edits show up as row changes
            // rather than as additions.
            this.AcceptChanges();
        }

        /// <summary>
        /// グループ化あるいは集計列があるか否かを表す値を取得します。
        /// </summary>
        public bool HasAggregates()
        {
            return this.hasAggregates;
        }

        /// <summary>
        /// Gets the alias list.
        /// </summary>
        public Collection<string> GetAliases()
        {
            // Returns the live collection, so changes made by a caller affect this table.
            return this.aliases;
        }

        /// <summary>
        /// Gets the group-by column list.
        /// </summary>
        public Collection<string> GetGroupByColumns()
        {
            return this.groupByColumns;
        }

        /// <summary>
        /// この定義テーブルで表現されているテーブル名を取得します。
        /// </summary>
        public string GetSourceTableName()
        {
            return this.sourceTableName;
        }

        private void SetSourceTableName(string value)
        {
            this.sourceTableName = value;
        }

        /// <summary>
        /// パースしたSQLを表現する定義テーブルを生成します。
        /// </summary>
        public static ColumnMappingTable Create(string sql)
        {
            // The only way to construct an instance; each call parses sql again.
            return new ColumnMappingTable(sql);
        }

        /// <summary>
        /// 入力文字列から指定した列に照合する検索条件を生成します。
        /// </summary>
        public static SqlCondition CreateFilter(SqlDataSource target, string inputValue)
        {
            // NoneType and BinaryType columns are handled as StringType for everything below,
            // including the choice of Like as the operator.
            ColumnDataType Type = target.DataType;
            if (Type == ColumnDataType.NoneType || Type == ColumnDataType.BinaryType)
            {
                Type = ColumnDataType.StringType;
            }

            // The input is prefixed with a StringTable text and parsed as a first node. A non-null
            // result must be a UnaryKeywordExpression or the cast throws. A null result falls
            // through to the literal branches below.
            UnaryKeywordExpression Condition = (UnaryKeywordExpression)SqlStatementParser.ParseFirstNode(StringTable.GetText400() + inputValue, true);
            SqlNode Expression;
            if (Condition != null)
            {
                // A number typed into a text column, such as 12 for a name column, becomes the
                // pattern %12%. It then matches as a substring rather than as a numeric
                // comparison.
                if (QueryFactory.IsTextType(Type) && Condition.Expression is ConstantValue && QueryFactory.IsNumericType(Condition.Expression.DataType))
                {
                    Expression = new ConstantValue("%" + inputValue + "%");
                }
                else
                {
                    Expression = Condition.Expression;
                }
            }
            else if (Type == ColumnDataType.DateType)
            {
                // Input that does not parse is wrapped as #input# for a date column before the
                // conversion below.
                Expression = new ConstantValue("#" + inputValue + "#");
            }
            else
            {
                // Any other input that does not parse becomes a %input% pattern.
                Expression = new ConstantValue("%" + inputValue + "%");
            }

            // Only a constant is retyped and given a default operator. A parsed expression that is
            // not a constant keeps its own operators and only has its missing left operands filled
            // in below.
            ConstantValue Constant = Expression as ConstantValue;
            if (Constant != null)
            {
                // Text columns compare with Like so that %...% patterns match substrings. All
                // other types compare with Equal.
                FilterOperator DefaultRelationalOperator = FilterOperator.Equal;
                if (QueryFactory.IsTextType(Type))
                {
                    DefaultRelationalOperator = FilterOperator.Like;
                }

                try
                {
                    // ConvertValue reports a failed conversion by returning an Exception object
                    // rather than throwing. For integer and number columns the value then becomes
                    // 0, and for date columns it becomes a date parsed from a StringTable text.
                    object NewConstantValue = ConstantValue.ConvertValue(Constant.Value, Type, null);
                    Exception CastException = NewConstantValue as Exception;
                    if (CastException != null)
                    {
                        if (Type == ColumnDataType.IntegerType || Type == ColumnDataType.NumberType)
                        {
                            NewConstantValue = 0;
                        }
                        else if (Type == ColumnDataType.DateType)
                        {
                            NewConstantValue = DateTime.Parse(StringTable.GetText345());
                        }
                    }
                    Constant = new ConstantValue(NewConstantValue, Type);
                }
                catch (Exception ex)
                {
                    // Exceptions thrown during conversion are wrapped in a QueryException that
                    // carries the column's own data type, not the substituted StringType.
                    throw new QueryException(ex, StringTable.GetText401(), target.DataType);
                }
                // The left operand stays null here and is filled with a clone of target at the
                // end.
                Expression = new BinaryExpression(DefaultRelationalOperator, null, (SqlNode)Constant.Clone());

                // A date with no time part is widened to the whole day. For midnight of day D, the
                // condition becomes >= D and < D plus one day, joined with SortOrder.And.
                if (Constant.Type == ColumnDataType.DateType)
                {
                    DateTime Date = (DateTime)Constant.Value;
                    if (Date.Hour == 0 && Date.Minute == 0 && Date.Second == 0)
                    {
                        Expression = new BinaryCondition(SortOrder.And
                            , new BinaryExpression(FilterOperator.GreaterOrEqual, null, new ConstantValue(Date))
                            , new BinaryExpression(FilterOperator.Less, null, new ConstantValue(Date.AddDays(1.0)))
                        );
                    }
                }
            }

            // Every binary comparison still missing its left side gets its own clone of target.
            // This includes both halves of the date range and comparisons that came from parsed
            // input.
            foreach (SqlNode Relation in Expression.FindDescendants(typeof(BinaryExpression), true))
            {
                BinaryExpression RelationExpression = (BinaryExpression)Relation;
                if (RelationExpression.LeftArgument == null)
                {
                    RelationExpression.LeftArgument = (SqlDataSource)target.Clone();
                }
            }
            // Returns a clone, so the result is detached from the temporary nodes built in this
            // method.
            return (SqlCondition)Expression.Clone();
        }

        /// <summary>
        /// 検索条件中に含まれるカラムにデータ型を設定します。
        /// </summary>
        private static void ApplyColumnTypes(SqlNode node, ColumnInfoCollection columnDefinition)
        {
            // Columns absent from the definition keep their current Type. The name lookup uses the
            // collection's comparer.
            foreach (SqlNode Found in node.FindDescendants(typeof(ColumnRef), true))
            {
                ColumnRef Column = (ColumnRef)Found;
                if (columnDefinition.Contains(Column.ColumnName))
                {
                    Column.Type = columnDefinition[Column.ColumnName].ColumnType;
                }
            }
        }

        /// <summary>
        /// 列の指定から式ノードを生成します。
        /// </summary>
        private static SqlDataSource CreateColumnExpression(string columnName, AggregateKind columnAttribute)
        {
            // 列名
            SqlDataSource Expression = SqlStatementParser.CloneRightArgument(columnName);
            // NoAggregate and GroupByAggregate leave Function at None, so the expression stays
            // bare. The four aggregate kinds wrap it; for example, SumAggregate on price gives a
            // Sum call over price.
            ReportAlignment Function = ReportAlignment.None;
            switch (columnAttribute)
            {
                case AggregateKind.CountAggregate:
                    Function = ReportAlignment.Count;
                    break;
                case AggregateKind.SumAggregate:
                    Function = ReportAlignment.Sum;
                    break;
                case AggregateKind.MaxAggregate:
                    Function = ReportAlignment.Max;
                    break;
                case AggregateKind.MinAggregate:
                    Function = ReportAlignment.Min;
                    break;
            }

            // 集計関数ラップ
            if (Function != ReportAlignment.None)
            {
                Expression = new SqlFunctionCall(Function, Expression);
            }

            return Expression;
        }

        /// <summary>
        /// Rebuilds the select statement from the rows of this table.
        /// </summary>
        /// <param name="row">The row being edited.</param>
        /// <param name="column">The column being edited.</param>
        public SelectStatement BuildSelectStatement(DataRow row, DataColumn column, ColumnInfoCollection columnDefinition)
        {
            // Rebuilds from the active rows only. row and column identify the cell being edited,
            // whose values get special handling for alias uniqueness and sort defaults.
            Collection<DataRow> All = Helpers.GetActiveRows(this);
            SelectColumnCollection SelectColumnList = new SelectColumnCollection();
            ExpressionList GroupBy = new ExpressionList();
            OrderByList OrderBy = new OrderByList();

            // If any row carries a real aggregate, meaning anything other than NoAggregate or
            // GroupByAggregate, every other row must be grouped. The first pass only detects that
            // case.
            bool isAggregate = false;
            foreach (DataRow Item in All)
            {
                if ((AggregateKind)Item[StringTable.GetText402()] != AggregateKind.NoAggregate && (AggregateKind)Item[StringTable.GetText402()] != AggregateKind.GroupByAggregate)
                {
                    isAggregate = true;
                }
            }

            // Sort position requested for the edited row; 0 means it has none.
            int OrderByIndex = 0;
            // Sort positions are 1-based; the items are kept in order of position, and equal
            // positions keep row order, so a stale or repeated position drops no sort column.
            List<KeyValuePair<int, OrderByItem>> TemporaryOrderBy = new List<KeyValuePair<int, OrderByItem>>();
            // The edited row's ORDER BY item is held apart and inserted at its requested position
            // after the other rows have been ordered.
            OrderByItem OrderByOfNewItem = null;
            foreach (DataRow Item in All)
            {
                // 式
                string FormulaString = (string)Item[StringTable.GetText403()];

                AggregateKind ColumnAttribute = AggregateKind.NoAggregate;
                // In aggregate mode a plain column becomes GroupByAggregate, so rows name (none)
                // and amount (Sum) give a Sum over amount grouped by name. Without aggregates,
                // stored group-by kinds are ignored and GROUP BY stays empty.
                if (isAggregate)
                {
                    ColumnAttribute = (AggregateKind)Item[StringTable.GetText402()];
                    if (ColumnAttribute == AggregateKind.NoAggregate)
                    {
                        ColumnAttribute = AggregateKind.GroupByAggregate;
                    }
                }
                SqlDataSource Expression = CreateColumnExpression(FormulaString, ColumnAttribute);

                // 別名
                string Alias = Helpers.ToNullableString(Item[StringTable.GetText404()]);
                // An alias made only of whitespace counts as no alias.
                if (Alias != null)
                {
                    Alias = Alias.Trim();
                    if (Alias.Length == 0)
                    {
                        Alias = null;
                    }
                }
                // A non-column expression without an alias is treated as a function call, and its
                // function kind alone picks which StringTable text becomes its default alias.
                if (!(Expression is ColumnRef) && string.IsNullOrEmpty(Alias))
                {
                    SqlFunctionCall AggregateExpression = Expression as SqlFunctionCall;
                    switch (AggregateExpression.Function)
                    {
                        case ReportAlignment.Count:
                            Alias = StringTable.GetText405();
                            break;
                        case ReportAlignment.Sum:
                            Alias = StringTable.GetText406();
                            break;
                        case ReportAlignment.Max:
                            Alias = StringTable.GetText407();
                            break;
                        case ReportAlignment.Min:
                            Alias = StringTable.GetText408();
                            break;
                        default:
                            Alias = StringTable.GetText409();
                            break;
                    }
                }

                // Only the edited row is renamed on a clash. A number suffix is appended and
                // raised until no other row uses that alias, so total clashing with total and
                // total2 becomes total3. Other rows keep their alias as stored.
                string OrgAlias = Alias;
                int Suffix = 1;
                bool Conflict;
                do
                {
                    Conflict = false;
                    if (Item == row && Alias != null)
                    {
                        foreach (DataRow Another in All)
                        {
                            OrgAlias = (Suffix > 1 ? Alias + Suffix.ToString() : Alias);
                            if (Another != Item && NameComparer.AreEqual(Helpers.ToNullableString(Another[StringTable.GetText404()]), OrgAlias))
                            {
                                Conflict = true;
                                Suffix++;
                                break;
                            }
                        }
                    }
                }
                while (Conflict);

                // The select list, GROUP BY and ORDER BY each receive separate clones of the
                // expression.
                SelectColumnList.Add(new SelectColumn((SqlDataSource)Expression.Clone(), OrgAlias));

                if (ColumnAttribute == AggregateKind.GroupByAggregate)
                {
                    // GroupByAggregate gets no function wrapper, so the bare expression is cast to
                    // ColumnRef for the GROUP BY entry.
                    GroupBy.Add((ColumnRef)Expression.Clone());
                }

                // ソート順が指定されている
                object SortOrder = Item[StringTable.GetText410()];
                object MemberIndex = Item[StringTable.GetText411()];

                // If the edited cell is the column read into MemberIndex and no direction is set,
                // the direction defaults to Ascending. If the edited cell is the SortOrder column
                // and no position is set, the position defaults to the row count, which places it
                // last.
                if (row == Item && column != null && column.ColumnName == StringTable.GetText411() && Convert.IsDBNull(SortOrder))
                {
                    SortOrder = SortState.Ascending;
                }

                if (row == Item && column != null && column.ColumnName == StringTable.GetText410() && Convert.IsDBNull(MemberIndex))
                {
                    MemberIndex = All.Count;
                }

                if (!Convert.IsDBNull(SortOrder) && !Convert.IsDBNull(MemberIndex))
                {
                    SortState OrderDirection = (SortState)SortOrder;
                    int MemberIndexAsInt = (int)MemberIndex;
                    // A position of 0 or less, or an Unsorted direction, produces no ORDER BY
                    // item.
                    if (MemberIndexAsInt > 0 && OrderDirection != SortState.Unsorted)
                    {
                        OrderByItem TemporaryOrderExpression = new OrderByItem((SqlDataSource)Expression.Clone(), OrderDirection == SortState.Descending ? QueryMode.ModeSecond : QueryMode.ModeFirst);
                        if (row == Item)
                        {
                            OrderByOfNewItem = TemporaryOrderExpression;
                            OrderByIndex = MemberIndexAsInt;
                        }
                        else
                        {
                            // Walks back only past strictly greater keys, so equal positions keep
                            // row order. Keys arriving as 2, 1, 2 end up as 1, 2, 2, with the two
                            // 2s in arrival order.
                            int Slot = TemporaryOrderBy.Count;
                            while (Slot > 0 && TemporaryOrderBy[Slot - 1].Key > MemberIndexAsInt)
                            {
                                Slot--;
                            }
                            TemporaryOrderBy.Insert(Slot, new KeyValuePair<int, OrderByItem>(MemberIndexAsInt, TemporaryOrderExpression));
                        }
                    }
                }
            }
            // Sorted positions only decide order, and gaps are dropped. The edited row's item is
            // inserted once the list holds OrderByIndex - 1 items. For example, other rows at 1, 2
            // and 5 with the edited row at 3 give 1, 2, edited, 5.
            foreach (OrderByItem TemporaryOrderByItem in TemporaryOrderBy.ConvertAll(Entry => Entry.Value))
            {
                if (OrderByIndex > 0 && OrderByIndex == OrderBy.Count + 1)
                {
                    OrderBy.Add((OrderByItem)OrderByOfNewItem.Clone());
                    OrderByOfNewItem = null;
                }

                OrderBy.Add((OrderByItem)TemporaryOrderByItem.Clone());
            }

            // If the requested position was never reached, for example because it exceeds the
            // number of items, the edited row's item goes last.
            if (OrderByOfNewItem != null)
            {
                OrderBy.Add((OrderByItem)OrderByOfNewItem.Clone());
            }

            // The rebuilt statement has no WHERE and no HAVING. Its only table is the source table
            // captured at parse time.
            SelectStatement SelectClone = new SelectStatement(
                SelectColumnList,
                new DerivedTable(this.GetSourceTableName()),
                null,
                GroupBy,
                OrderBy,
                null
                );
            return SelectClone;
        }

        /// <summary>
        /// 指定した定義テーブルの内容を複製します。
        /// </summary>
        public void CopyFrom(ColumnMappingTable original)
        {
            // hasAggregates is copied, not recomputed. The source table name is not part of the
            // copy.
            this.hasAggregates = original.hasAggregates;
            this.aliases.Clear();
            foreach (string Column in original.aliases)
            {
                this.aliases.Add(Column);
            }
            this.groupByColumns.Clear();
            foreach (string Column in original.groupByColumns)
            {
                this.groupByColumns.Add(Column);
            }
            Helpers.SyncTableRows(original, this);
        }
    }
}
