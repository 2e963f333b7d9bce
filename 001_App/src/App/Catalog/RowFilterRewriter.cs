using System;
using System.Collections.Generic;
using System.Linq;
using App.Bootstrap;
using B;
using D;
using Reporting;
using b;
using c;
namespace App.Catalog
{
    /// <summary>
    /// Rewrites queries whose FROM items name object types: each such alias gets its own set of
    /// physical tables, and the joins between those tables plus validity-period and row filters are
    /// spliced in around the original join.
    /// </summary>
    public class RowFilterRewriter : Dt
    {
        private MetadataSchema schema;
        private static Comparison<ColumnDefinition> orderComparison;
        /// <summary>
        /// Keyed by ObjectKey with a custom comparer; one QueryTableCollection per object type in
        /// the query, filled lazily as columns of that object are resolved.
        /// </summary>
        private Dictionary<string, QueryTableCollection> tablesByObject = new Dictionary<string, QueryTableCollection>(KeyComparer.A());
        /// <summary>
        /// Remembers which virtual column a select item came from, so RewriteSelectColumn can
        /// attach its display name, image and name as parameters.
        /// </summary>
        private Dictionary<RowItem, ColumnDefinition> columnSources = new Dictionary<RowItem, ColumnDefinition>();
        public RowFilterRewriter(bD context, MetadataSchema metadata) : base(context)
        {
            this.schema = metadata;
        }
        private ObjectType FindObjectType(string name)
        {
            if (this.schema == null)
            {
                return null;
            }
            if (this.schema.a(name))
            {
                return this.schema.A(name);
            }
            return null;
        }
        /// <summary>
        /// Builds one join node per physical table and links them into a chain through SelectTable.
        /// The driver table gets no join condition; every other table is tied to the driver or to a
        /// parent table. Lookups may add tables to the collection while it is being walked; the
        /// loop reads Count on each pass, so added tables get their own join.
        /// </summary>
        private cN BuildJoinChain(ObjectType objectType, QueryTableCollection tables, QueryTable driver, bool currentOnly, out Condition extraCondition)
        {
            extraCondition = null;
            List<cN> pending = new List<cN>();
            for (int index = 0; index < tables.Count; index = checked(index + 1))
            {
                QueryTable table = tables[index];
                cN join;
                if (table.tableRef != null && table.tableRef.TableRef.Table != null)
                {
                    join = new cN(new ColumnList2((ExpressionNode)table.tableRef.TableRef.Table.Clone(), table.key));
                }
                else
                {
                    join = new cN(new ColumnList2(table.TableName(), table.key));
                }
                Condition joinCondition = null;
                // The driver is the anchor of the chain and is never joined to itself.
                if (driver != table)
                {
                    if (table.tableInfo != null && table.tableInfo.anY == StringTable.Q())
                    {
                        joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), StringTable.br()), new ColumnReference(new TableName(driver.key), StringTable.o())));
                    }
                    else if (table.tableInfo != null && table.tableInfo.anY == StringTable.K())
                    {
                        // A table with anZ set joins on the composite-owner key, otherwise on the
                        // object id. The driver side is chosen the same way, so the two sides can
                        // use different keys.
                        string ownKey = (table.tableInfo.anZ != null) ? RxColumnKeys.CompOfKey : RxColumnKeys.ObjectIdKey;
                        string driverKey = (driver.tableInfo != null && driver.tableInfo.anZ != null) ? RxColumnKeys.CompOfKey : RxColumnKeys.ObjectIdKey;
                        // Two composite tables with different owners have no shared key to join
                        // on, so this is rejected instead of producing an empty join.
                        if (ownKey == RxColumnKeys.CompOfKey && driverKey == RxColumnKeys.CompOfKey && table.tableInfo.anZ != driver.tableInfo.anZ)
                        {
                            throw new PolicyException(StringTable.Gk(), new object[] {
                                table.TableName(),
                                driver.tableInfo.any
                            });
                        }
                        joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), ownKey), new ColumnReference(new TableName(driver.key), driverKey)));
                        // History tables hold several versions of a row. Without a period
                        // condition the join would multiply rows.
                        if (this.schema.GetTables().A(table.TableName()).KeepsHistory)
                        {
                            if (!currentOnly)
                            {
                                // The version in effect when the driver row became valid: from <=
                                // driver.from and to > driver.from.
                                BinaryExpression startsBefore = new BinaryExpression(FilterOperator.LESS_EQUAL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.ValidFromKey), new ColumnReference(new TableName(driver.key), RxColumnKeys.ValidFromKey));
                                BinaryExpression endsAfter = new BinaryExpression(FilterOperator.GREATER_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.ValidToKey), new ColumnReference(new TableName(driver.key), RxColumnKeys.ValidFromKey));
                                joinCondition = ExpressionBuilder.A(joinCondition, new CompositeFilter(CompositeOperator.AND_OP, startsBefore, endsAfter));
                            }
                            else
                            {
                                // Only the open-ended version, whose ValidTo equals
                                // RecordStore.OpenEndDate.
                                joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.ValidToKey), new c.ColumnValue(RecordStore.OpenEndDate)));
                            }
                        }
                        // The driver's parent table shares its index value with this table.
                        if (driver.tableInfo != null && driver.tableInfo.anz == table.TableName())
                        {
                            joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.IndexKey), new ColumnReference(new TableName(driver.key), RxColumnKeys.IndexKey)));
                        }
                        if (!string.IsNullOrEmpty(table.tableInfo.anz))
                        {
                            // The parent table is added if it is not there yet; the loop reaches
                            // it later because Count is read on each pass.
                            QueryTable parent = tables.GetOrAddByName(table.tableInfo.anz, null, objectType);
                            joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.IndexKey), new ColumnReference(new TableName(parent.key), RxColumnKeys.IndexKey)));
                        }
                        if (AccountNames.A(table.alias, StringTable.GL()))
                        {
                            // Goes into the WHERE clause, not the join: keeps rows whose index is
                            // 1 or null, so an outer join still returns rows that have no match.
                            extraCondition = ExpressionBuilder.A(extraCondition, new CompositeFilter(CompositeOperator.OR_OP, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.IndexKey), new c.ColumnValue(1)), new BinaryExpression(FilterOperator.IS_NULL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.IndexKey))));
                        }
                        if (AccountNames.A(table.alias, StringTable.Gl()))
                        {
                            // Looks up the object's user column by its fixed name; the shown code
                            // assumes that column exists.
                            ColumnDefinition userColumn = objectType.GetColumns().A(StringTable.DM());
                            QueryTable userTable = tables.GetOrAddByName(userColumn.Table, null, objectType);
                            joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.UserIdKey), new ColumnReference(new TableName(userTable.key), userColumn.Column)));
                        }
                        else if (this.schema.GetTables().A(table.TableName()).HoldsUserData)
                        {
                            // When the driver is the user table itself, join to it directly rather
                            // than add a second copy.
                            if (AccountNames.A(driver.TableName(), TableNames.UserTable))
                            {
                                joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(driver.key), RxColumnKeys.UserIdKey), new ColumnReference(new TableName(table.key), RxColumnKeys.UserIdKey)));
                            }
                            else if (!AccountNames.A(table.TableName(), TableNames.UserTable))
                            {
                                QueryTable users = tables.GetOrAddByName(TableNames.UserTable, null, objectType);
                                joinCondition = ExpressionBuilder.A(joinCondition, new BinaryExpression(FilterOperator.EQUAL_OP, new ColumnReference(new TableName(table.key), RxColumnKeys.UserIdKey), new ColumnReference(new TableName(users.key), RxColumnKeys.UserIdKey)));
                            }
                        }
                    }
                }
                // Falls back to the condition the table was registered with, which is the case for
                // joins taken from a sub-query function.
                if (joinCondition == null && table.tableRef != null)
                {
                    joinCondition = (Condition)((ExpressionNode)table.tableRef.ConditionalExpression).Clone();
                }
                if (joinCondition != null)
                {
                    // Defaults to inner join, but a join taken from a parsed table reference keeps
                    // its own join type.
                    join.JoinType = cO.INNER_JOIN;
                    if (table.tableRef != null)
                    {
                        join.JoinType = table.tableRef.JoinType;
                    }
                    join.ConditionalExpression = joinCondition;
                }
                pending.Add(join);
            }
            // Joins whose condition contains a DC function call cannot come first in the chain.
            List<cN> functionJoins = new List<cN>();
            foreach (cN join in pending)
            {
                if (join.ConditionalExpression != null && ((ExpressionNode)join.ConditionalExpression).A(typeof(DC)).Length > 0)
                {
                    functionJoins.Add(join);
                }
            }
            // Topological ordering: on each pass, take the first pending join whose condition
            // names no other pending alias, and push it onto the front of the chain. The table
            // picked last ends up at the head of the chain.
            cN chain = null;
            while (pending.Count > 0)
            {
                int before = pending.Count;
                foreach (cN candidate in pending)
                {
                    bool dependsOnPending = false;
                    if (candidate.ConditionalExpression != null)
                    {
                        ExpressionNode[] references = ((ExpressionNode)candidate.ConditionalExpression).A(typeof(ColumnReference));
                        foreach (cN other in pending)
                        {
                            if (other != candidate)
                            {
                                foreach (ExpressionNode node in references)
                                {
                                    if (AccountNames.A(((ColumnReference)node).TableRef.TableName, other.TableRef.Alias))
                                    {
                                        dependsOnPending = true;
                                        break;
                                    }
                                }
                                if (dependsOnPending)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // A function join is held back while the chain is empty, so it is never the
                    // innermost table.
                    if (!dependsOnPending && functionJoins.Contains(candidate) && chain == null)
                    {
                        dependsOnPending = true;
                    }
                    if (!dependsOnPending)
                    {
                        candidate.SelectTable = chain;
                        chain = candidate;
                        pending.Remove(candidate);
                        break;
                    }
                }
                // If a whole pass takes nothing, the joins depend on each other in a cycle, which
                // would otherwise loop forever.
                if (before == pending.Count)
                {
                    throw new PolicyException(StringTable.GM());
                }
            }
            return chain;
        }
        /// <summary>
        /// Maps a virtual column reference onto its physical table alias and column, or splices in
        /// the column's defining expression.
        /// </summary>
        protected override void ResolveColumn(ColumnReference reference, bool useSelectAliases)
        {
            string tableName = null;
            if (reference.TableRef == null)
            {
                // When useSelectAliases is set, a bare name that matches a select alias resolves
                // to that select column.
                if (useSelectAliases && this.B().Contains(reference.ColumnName))
                {
                    reference.ColumnName = this.B()[reference.ColumnName].A();
                    reference.Type = this.B()[reference.ColumnName].c();
                    return;
                }
                foreach (Ds source in this.a())
                {
                    if (source.B() != null)
                    {
                        ObjectType objectType = (ObjectType)source.B();
                        if (objectType.GetColumns().a(reference.ColumnName))
                        {
                            // The same bare column name on two object sources is ambiguous.
                            if (tableName != null)
                            {
                                throw new PolicyException(StringTable.Gm(), new object[] {
                                    reference.ColumnName
                                });
                            }
                            tableName = source.A();
                        }
                    }
                }
                if (tableName == null)
                {
                    base.ResolveColumn(reference, useSelectAliases);
                    return;
                }
                reference.TableRef = new TableName(tableName);
            }
            else
            {
                tableName = reference.TableRef.TableName;
            }
            // A source name may carry a qualifier after '/', as in "obj/q"; the qualifier picks a
            // separate instance of the physical table.
            string sourceName = tableName;
            string qualifier = null;
            int separator = sourceName.IndexOf('/');
            if (separator >= 0)
            {
                sourceName = tableName.Substring(0, separator);
                qualifier = tableName.Substring(checked(separator + 1));
            }
            ObjectType owner = null;
            // The part before '/' is looked up first; the full name is accepted only when it is a
            // plain, non-object source.
            if (this.a().Contains(sourceName))
            {
                owner = this.a()[sourceName].B() as ObjectType;
            }
            else if (!this.a().Contains(tableName))
            {
                throw new PolicyException(StringTable.GN(), new object[] {
                    tableName
                });
            }
            if (owner == null)
            {
                base.ResolveColumn(reference, useSelectAliases);
                return;
            }
            QueryTableCollection tables = null;
            // A table set is created in RewriteTableRef, so an object alias that was never
            // rewritten has none.
            if (!this.tablesByObject.TryGetValue(owner.ObjectKey, out tables))
            {
                throw new PolicyException(StringTable.Gn(), new object[] {
                    owner.ObjectKey
                });
            }
            ColumnDefinition column = owner.GetColumns().A(reference.ColumnName);
            if (column.Function != null)
            {
                string function = column.Function.Trim();
                // A function wrapped in delimiters is a sub-query. Its outer two characters are
                // stripped before parsing, its joins are merged into this object's tables, and its
                // first select expression replaces the reference.
                if (function.StartsWith(StringTable.n()))
                {
                    DataQuery query = ExpressionParser.a(function.Substring(1, checked(function.Length - 2)));
                    base.A((ExpressionNode)query.SelectTableList);
                    this.RegisterJoins(tables, query.SelectTableList[0]);
                    ColumnExpression expression = query.SelectColumnList[0].Node;
                    base.A((ExpressionNode)expression, false);
                    ((ExpressionNode)reference).ParentNode.A((ExpressionNode)reference, (ExpressionNode)((ExpressionNode)expression).Clone());
                    return;
                }
                // Any other function text is parsed as a plain expression and stands in for the
                // column.
                ColumnExpression parsed = ExpressionParser.b(column.Function);
                ((ExpressionNode)reference).ParentNode.A((ExpressionNode)reference, (ExpressionNode)parsed);
                base.A((ExpressionNode)parsed, false);
                return;
            }
            if (string.IsNullOrEmpty(column.Table) || string.IsNullOrEmpty(column.Column))
            {
                throw new PolicyException(StringTable.GO(), new object[] {
                    reference.ColumnName
                });
            }
            // Returns the existing instance for this table and qualifier, or adds one, so several
            // columns from one table share one join.
            QueryTable target = tables.GetOrAddByName(column.Table, qualifier, owner);
            tableName = target.key;
            ExpressionNode parent = ((ExpressionNode)reference).ParentNode;
            reference.ColumnName = column.Column;
            reference.TableRef = new TableName(tableName);
            // Registers the physical alias as a source so the base resolver can find it.
            if (!this.a().Contains(tableName))
            {
                this.a().Add(new Ds(tableName, (ExpressionNode)new TableName(column.Table)));
            }
            RowItem item = parent as RowItem;
            if (item != null)
            {
                // Throws if the same item is resolved twice, since Dictionary.Add rejects a
                // duplicate key.
                this.columnSources.Add(item, column);
            }
            base.ResolveColumn(reference, useSelectAliases);
        }
        /// <summary>
        /// Registers a parsed join chain innermost-first, which is the order the recursion walks
        /// it.
        /// </summary>
        private void RegisterJoins(QueryTableCollection tables, cN join)
        {
            // Recursion stops one step before the innermost node, so the innermost table is never
            // registered here.
            if (join.SelectTable.SelectTable != null)
            {
                this.RegisterJoins(tables, join.SelectTable);
            }
            QueryTable table = tables.GetOrAddByRef(join, null);
            if (!this.a().Contains(table.key))
            {
                this.a().Add(new Ds(table.key, (ExpressionNode)join.TableRef.Table.Clone()));
            }
            base.A((ExpressionNode)table.tableRef.ConditionalExpression, false);
        }
        protected override void RewriteTableRef(cN join)
        {
            TableName table = join.TableRef.Table as TableName;
            if (table != null)
            {
                ObjectType objectType = this.FindObjectType(table.TableName);
                if (objectType != null)
                {
                    // The table reference is renamed to the object key; when no alias is given the
                    // key becomes the alias, so the same object twice needs explicit aliases.
                    table.TableName = objectType.ObjectKey;
                    string alias = join.TableRef.Alias;
                    if (alias == null)
                    {
                        alias = table.TableName;
                    }
                    if (this.a().Contains(alias))
                    {
                        throw new PolicyException(StringTable.Go(), new object[] {
                            alias
                        });
                    }
                    join.TableRef.Alias = alias;
                    this.a().Add(new Ds(alias, join.TableRef.Table, objectType));
                    this.tablesByObject.Add(objectType.ObjectKey, new QueryTableCollection());
                    if (join.ConditionalExpression != null)
                    {
                        base.A((ExpressionNode)join.ConditionalExpression, true);
                    }
                    return;
                }
            }
            base.RewriteTableRef(join);
        }
        /// <summary>
        /// Expands * and ? patterns into the object's columns sorted by PropertyOrder. A pattern
        /// with neither character returns null.
        /// </summary>
        protected override IList<RowItem> ExpandWildcard(Ds source, string pattern)
        {
            if (source.B() == null)
            {
                return base.ExpandWildcard(source, pattern);
            }
            ObjectType objectType = (ObjectType)source.B();
            IList<RowItem> items = null;
            if (pattern.IndexOf('*') >= 0 || pattern.IndexOf('?') >= 0)
            {
                items = new List<RowItem>();
                List<ColumnDefinition> columns = new List<ColumnDefinition>((IEnumerable<ColumnDefinition>)objectType.GetColumns());
                // The comparison delegate is created once and reused.
                if (RowFilterRewriter.orderComparison == null)
                {
                    RowFilterRewriter.orderComparison = new Comparison<ColumnDefinition>(RowFilterRewriter.CompareByOrder);
                }
                columns.Sort(RowFilterRewriter.orderComparison);
                foreach (ColumnDefinition column in columns)
                {
                    if (Queries.a(column.Name, pattern))
                    {
                        TableName table = source.a() as TableName;
                        string tableName;
                        if (table != null)
                        {
                            tableName = table.TableName;
                        }
                        else
                        {
                            tableName = source.A();
                        }
                        items.Add(new RowItem(new ColumnReference(new TableName(tableName), column.Name), null));
                    }
                }
            }
            return items;
        }
        protected override void RewriteSelectColumn(RowItem item)
        {
            ParameterBuilder builder = new ParameterBuilder();
            // Unaliased validity and user functions get fixed aliases, so the output columns have
            // stable names.
            if (item.Alias == null)
            {
                DC function = item.Node as DC;
                if (function != null)
                {
                    if (function.Function == Db.CURRENT_DATE)
                    {
                        item.Alias = StringTable.GP();
                    }
                    if (function.Function == Db.CURRENT_TIME)
                    {
                        item.Alias = StringTable.Gp();
                    }
                    if (function.Function == Db.CURRENT_USER)
                    {
                        item.Alias = StringTable.FN();
                    }
                }
            }
            builder.alias = item.Alias;
            // An alias with the GQ prefix encodes a parameter command. It is cleared before the
            // base rewrite and kept only in the builder.
            if (builder.alias != null && builder.alias.StartsWith(StringTable.GQ()))
            {
                item.Alias = null;
            }
            base.RewriteSelectColumn(item);
            ColumnDefinition source;
            if (this.columnSources.TryGetValue(item, out source))
            {
                builder.userId = AppBootstrap.FormatText(source.DisplayName, new object[0]);
                builder.groupName = source.DisplayImage;
                builder.policyName = source.Name;
            }
            Column column = this.B()[item.Alias];
            int maxLength;
            // Alias length limits: PostgreSQL and MySQL allow 63 characters, Oracle 30, and
            // everything else falls back to 127.
            switch (this.A().a().D())
            {
                case ce.POSTGRESQL:
                case ce.MYSQL:
                    maxLength = 63;
                    break;
                case ce.ORACLE:
                    maxLength = 30;
                    break;
                default:
                    maxLength = 127;
                    break;
            }
            if (item.Alias != null && item.Alias.Length > maxLength)
            {
                // Once an alias has been shortened, the same substitute is reused, so repeated
                // rewrites give the same name.
                if (item.SubstitutedAlias != null)
                {
                    column.a(item.SubstitutedAlias);
                }
                else
                {
                    // Truncates the alias and adds a counter until the name is unique. For
                    // example, with a limit of 30, a 40-character alias becomes its first 30
                    // characters plus suffix X(); on a clash, "1" is added after the first 29
                    // characters, and so on.
                    int counter = 0;
                    string candidate;
                    while (true)
                    {
                        string suffix = (counter > 0) ? counter.ToString() : StringTable.X();
                        candidate = item.Alias.Substring(0, Math.Min(item.Alias.Length, checked(maxLength - suffix.Length))) + suffix;
                        if (!this.B().B(candidate))
                        {
                            break;
                        }
                        counter = checked(counter + 1);
                    }
                    item.SubstitutedAlias = candidate;
                    column.a(item.SubstitutedAlias);
                }
            }
            column.A(new Column.DS(builder.BuildParameters));
        }
        /// <summary>
        /// For an object-type join: picks the driver table, builds the time-period filter, replaces
        /// the join with the physical chain, and rewrites validity and user functions into real
        /// columns.
        /// </summary>
        protected override void ApplyRowPolicies(cN join)
        {
            if (join.TableRef.Alias != null && this.a()[join.TableRef.Alias].B() != null)
            {
                ObjectType objectType = (ObjectType)this.a()[join.TableRef.Alias].B();
                DataQuery query = null;
                // The containing query must exist; its Where is read without a null check.
                for (ExpressionNode scan = join; scan != null; scan = scan.ParentNode)
                {
                    query = scan as DataQuery;
                    if (query != null)
                    {
                        break;
                    }
                }
                QueryTable driver = null;
                Condition policyCondition = null;
                Condition timeCondition = null;
                ExpressionNode[] timeFilters = (query.Where != null) ? ((ExpressionNode)query.Where).A(typeof(cQ), true) : new ExpressionNode[0];
                // Without an explicit time filter, a SYSDAYS filter (the current moment) is
                // assumed.
                if (timeFilters.Length == 0)
                {
                    timeFilters = new ExpressionNode[] {
                        new cQ(cp.SYSDAYS)
                    };
                }
                foreach (ExpressionNode filterNode in timeFilters)
                {
                    cQ filter = (cQ)filterNode;
                    // The time filter is taken out of the WHERE clause; this only works when it
                    // sits under ANDs.
                    if (((ExpressionNode)filter).ParentNode != null)
                    {
                        System.Exception error = RowFilterRewriter.DetachCondition((Condition)filter, false);
                        if (error != null)
                        {
                            throw error;
                        }
                    }
                    Condition period = null;
                    if (filter.JZ == cp.SYSDAYS || filter.JZ == cp.STATEDAYS)
                    {
                        ColumnExpression moment;
                        if (filter.JZ == cp.SYSDAYS)
                        {
                            moment = new c.ColumnValue(System.DateTime.Now);
                        }
                        else
                        {
                            moment = this.ToPointInTime(filter.TimeExpression1);
                        }
                        // Validity test: CURRENT_DATE <= moment and CURRENT_TIME > moment. These
                        // functions are replaced further down by ValidFrom and ValidTo.
                        period = new CompositeFilter(CompositeOperator.AND_OP, new BinaryExpression(FilterOperator.LESS_EQUAL_OP, new DC(Db.CURRENT_DATE), (ExpressionNode)((ExpressionNode)moment).Clone()), new BinaryExpression(FilterOperator.GREATER_OP, new DC(Db.CURRENT_TIME), (ExpressionNode)((ExpressionNode)moment).Clone()));
                    }
                    else if (filter.JZ == cp.SYSHOURS)
                    {
                        // SYSHOURS adds no period condition.
                        period = null;
                    }
                    else if (filter.JZ == cp.YEARS)
                    {
                        ColumnExpression rangeStart = this.ToPointInTime(filter.TimeExpression1);
                        ColumnExpression rangeEnd = this.ToPointInTime(filter.TimeExpression2);
                        // Overlap with the range: either the start or the end of validity falls
                        // within [start, end].
                        period = new CompositeFilter(CompositeOperator.OR_OP, new CompositeFilter(CompositeOperator.AND_OP, new BinaryExpression(FilterOperator.GREATER_EQUAL_OP, new DC(Db.CURRENT_DATE), (ExpressionNode)((ExpressionNode)rangeStart).Clone()), new BinaryExpression(FilterOperator.LESS_EQUAL_OP, new DC(Db.CURRENT_DATE), (ExpressionNode)((ExpressionNode)rangeEnd).Clone())), new CompositeFilter(CompositeOperator.AND_OP, new BinaryExpression(FilterOperator.GREATER_EQUAL_OP, new DC(Db.CURRENT_TIME), (ExpressionNode)((ExpressionNode)rangeStart).Clone()), new BinaryExpression(FilterOperator.LESS_EQUAL_OP, new DC(Db.CURRENT_TIME), (ExpressionNode)((ExpressionNode)rangeEnd).Clone())));
                    }
                    else
                    {
                        throw new System.NotSupportedException();
                    }
                    timeCondition = ExpressionBuilder.a(timeCondition, period);
                    if (filter.ColRef != null)
                    {
                        this.ResolveColumn(filter.ColRef, false);
                        // A filter column picks the driver: the table that column resolved to.
                        driver = this.tablesByObject[objectType.ObjectKey][filter.ColRef.TableRef.TableName];
                        // A table added from a sub-query has no tableInfo, so the driver moves to
                        // another table that its condition references.
                        if (driver.tableRef != null && driver.tableInfo == null)
                        {
                            foreach (ExpressionNode refNode in ((ExpressionNode)driver.tableRef).A(typeof(ColumnReference)))
                            {
                                ColumnReference columnRef = (ColumnReference)refNode;
                                if (!AccountNames.A(columnRef.TableRef.TableName, filter.ColRef.TableRef.TableName) && this.tablesByObject[objectType.ObjectKey].Contains(columnRef.TableRef.TableName))
                                {
                                    driver = this.tablesByObject[objectType.ObjectKey][columnRef.TableRef.TableName];
                                    break;
                                }
                            }
                        }
                    }
                }
                if (driver == null)
                {
                    // With one table, or an object other than K or Q, the first table drives.
                    if (this.tablesByObject[objectType.ObjectKey].Count == 1 || (objectType.ObjectKey != StringTable.K() && objectType.ObjectKey != StringTable.Q()))
                    {
                        driver = this.tablesByObject[objectType.ObjectKey][0];
                    }
                    else if (objectType.ObjectKey == StringTable.Q())
                    {
                        foreach (QueryTable table in this.tablesByObject[objectType.ObjectKey])
                        {
                            if (table.TableName() == objectType.GetColumns().A(StringTable.Gq()).Table)
                            {
                                driver = table;
                            }
                        }
                        if (driver == null)
                        {
                            driver = this.tablesByObject[objectType.ObjectKey][0];
                        }
                    }
                    else
                    {
                        string keyName = null;
                        foreach (ColumnDefinition column in objectType.GetColumns())
                        {
                            // For K objects, the last column whose name ends in GR decides the
                            // driver.
                            if (column.Name.EndsWith(StringTable.GR()))
                            {
                                keyName = column.Name;
                            }
                        }
                        ColumnReference keyColumn = new ColumnReference(keyName);
                        this.ResolveColumn(keyColumn, false);
                        driver = this.tablesByObject[objectType.ObjectKey][keyColumn.TableRef.TableName];
                    }
                }
                // A multi-table K object needs a history-keeping driver.
                if (driver.tableInfo == null || !this.schema.GetTables().a(driver.tableInfo.any) || !this.schema.GetTables().A(driver.tableInfo.any).KeepsHistory)
                {
                    if (this.tablesByObject[objectType.ObjectKey].Count > 1 && objectType.ObjectKey == StringTable.K())
                    {
                        throw new PolicyException(StringTable.Gr());
                    }
                }
                if (driver.tableInfo != null && this.schema.GetTables().a(driver.tableInfo.any))
                {
                    if (this.schema.GetTables().A(driver.tableInfo.any).KeepsHistory)
                    {
                        // The time filter applies only when the driver keeps history.
                        policyCondition = ExpressionBuilder.A(policyCondition, timeCondition);
                    }
                    else
                    {
                        // With a non-history driver, no other table may keep history, since its
                        // versions would go unfiltered.
                        foreach (QueryTable table in this.tablesByObject[objectType.ObjectKey])
                        {
                            if (table.tableInfo != null && this.schema.GetTables().A(table.tableInfo.any).KeepsHistory)
                            {
                                throw new PolicyException(StringTable.Gr());
                            }
                        }
                    }
                }
                Condition extraCondition;
                cN chain = this.BuildJoinChain(objectType, this.tablesByObject[objectType.ObjectKey], driver, false, out extraCondition);
                policyCondition = ExpressionBuilder.A(policyCondition, extraCondition);
                // The new chain is spliced in place of the original join node, because the parent
                // still points to that node. The head's contents move into the join, and the
                // chain's tail takes over the join's old links, condition and join type.
                cN last = chain;
                while (last.SelectTable != null)
                {
                    last = last.SelectTable;
                }
                cN previousSelect = join.SelectTable;
                Condition previousCondition = join.ConditionalExpression;
                cO previousJoinType = join.JoinType;
                ColumnList2 chainRef = chain.TableRef;
                cN chainSelect = chain.SelectTable;
                Condition chainCondition = chain.ConditionalExpression;
                cO chainJoinType = chain.JoinType;
                chain.TableRef = null;
                chain.SelectTable = null;
                chain.ConditionalExpression = null;
                join.TableRef = chainRef;
                join.SelectTable = chainSelect;
                join.ConditionalExpression = chainCondition;
                join.JoinType = chainJoinType;
                // In a one-table chain the head and the tail are the same node, which is now the
                // join.
                if (last == chain)
                {
                    last = join;
                }
                last.SelectTable = previousSelect;
                last.ConditionalExpression = previousCondition;
                last.JoinType = previousJoinType;
                Condition originalWhere = query.Where;
                // Where is cleared first so the old condition can be combined without keeping its
                // old parent.
                query.Where = null;
                query.Where = ExpressionBuilder.A(originalWhere, policyCondition);
                foreach (ExpressionNode functionNode in ((ExpressionNode)query).A(typeof(DC), true))
                {
                    DC function = (DC)functionNode;
                    List<Db> replaced = new List<Db>();
                    replaced.Add(Db.CURRENT_DATE);
                    replaced.Add(Db.CURRENT_TIME);
                    replaced.Add(Db.CURRENT_USER);
                    replaced.Add(Db.DATABASE);
                    replaced.Add(Db.USER);
                    // These functions stand for columns of the physical row, by default on the
                    // driver.
                    if (replaced.Contains(function.Function))
                    {
                        string alias = driver.key;
                        if (function.Argument1 != null)
                        {
                            ColumnReference argument = (ColumnReference)function.Argument1;
                            this.ResolveColumn(argument, false);
                            alias = argument.TableRef.TableName;
                        }
                        string columnName = null;
                        ColumnType columnType = ColumnType.UNDEFINED_DBTYPE;
                        if (function.Function == Db.CURRENT_DATE || function.Function == Db.CURRENT_TIME)
                        {
                            // CURRENT_TIME maps to ValidTo and CURRENT_DATE to ValidFrom.
                            columnName = (function.Function == Db.CURRENT_TIME) ? RxColumnKeys.ValidToKey : RxColumnKeys.ValidFromKey;
                            columnType = ColumnType.TIMESTAMP;
                        }
                        else if (function.Function == Db.CURRENT_USER)
                        {
                            string tableName = this.tablesByObject[objectType.ObjectKey][alias].TableName();
                            if (!this.schema.GetTables().a(tableName))
                            {
                                throw new PolicyException(StringTable.GS(), new object[] {
                                    function.ToString()
                                });
                            }
                            TableDefinition definition = this.schema.GetTables().A(tableName);
                            // A single-row table has no index column, so the constant 1 is used
                            // instead; Gs() marks that case.
                            if (definition.IsNotSingle())
                            {
                                columnName = RxColumnKeys.IndexKey;
                            }
                            else
                            {
                                columnName = StringTable.Gs();
                            }
                            columnType = definition.HasGuidIndex ? ColumnType.UNIQUEIDENTIFIER : ColumnType.INTEGER;
                        }
                        else if (function.Function == Db.DATABASE)
                        {
                            if (this.schema.GetTables().A(this.tablesByObject[objectType.ObjectKey][alias].TableName()).HasObjId)
                            {
                                columnName = RxColumnKeys.ObjectIdKey;
                            }
                            else
                            {
                                columnName = RxColumnKeys.CompOfKey;
                            }
                            columnType = ColumnType.UNIQUEIDENTIFIER;
                        }
                        else if (function.Function == Db.USER)
                        {
                            columnName = RxColumnKeys.UserIdKey;
                            columnType = ColumnType.VARCHAR;
                        }
                        if (columnName != null)
                        {
                            if (columnName != StringTable.Gs())
                            {
                                ColumnReference replacement = new ColumnReference(new TableName(alias), columnName);
                                replacement.Type = columnType;
                                ((ExpressionNode)function).ParentNode.A((ExpressionNode)function, (ExpressionNode)replacement);
                            }
                            else
                            {
                                ((ExpressionNode)function).ParentNode.A((ExpressionNode)function, (ExpressionNode)new c.ColumnValue(1));
                            }
                        }
                    }
                }
                return;
            }
            base.ApplyRowPolicies(join);
        }
        /// <summary>
        /// Values of the type tested by ExpressionBuilder.a get one SECOND subtracted; all other
        /// values pass through unchanged.
        /// </summary>
        private ColumnExpression ToPointInTime(ColumnExpression expression)
        {
            if (ExpressionBuilder.a(((ExpressionNode)expression).DataType))
            {
                return new Dg(DG.MINUS, new DC(Db.SECOND), (ColumnExpression)((ExpressionNode)expression).Clone());
            }
            return expression;
        }
        /// <summary>
        /// Removes a condition from its query's WHERE clause. Returns an error, without changing
        /// anything, unless every ancestor up to the query is a composite of one operator: AND, or
        /// with anyOperator set, the first operator found. The walk expects a DataQuery ancestor.
        /// </summary>
        public static System.Exception DetachCondition(Condition condition, bool anyOperator)
        {
            CompositeOperator? required = anyOperator ? (CompositeOperator?)null : CompositeOperator.AND_OP;
            for (ExpressionNode node = ((ExpressionNode)condition).ParentNode; !(node is DataQuery); node = node.ParentNode)
            {
                CompositeFilter composite = node as CompositeFilter;
                if (!required.HasValue && composite != null)
                {
                    required = composite.OPType;
                }
                if (composite == null || composite.OPType != required.Value)
                {
                    return new System.Exception(string.Format(StringTable.GT(), condition.ToString(), required.HasValue ? ((required.Value == CompositeOperator.AND_OP) ? StringTable.Gu() : StringTable.GU()) : StringTable.Gt()));
                }
            }
            CompositeFilter parent = ((ExpressionNode)condition).ParentNode as CompositeFilter;
            if (parent != null)
            {
                // The parent composite is replaced by the remaining sibling.
                Condition sibling = ((object)parent.LeftCondition == (object)condition) ? parent.RightCondition : parent.LeftCondition;
                ((ExpressionNode)sibling).ParentNode = null;
                ((ExpressionNode)parent).ParentNode.A((ExpressionNode)parent, (ExpressionNode)sibling);
            }
            else
            {
                ((DataQuery)((ExpressionNode)condition).ParentNode).Where = null;
            }
            return null;
        }
        /// <summary>
        /// Finds at most one CURRENT_DATE &lt;= x and one CURRENT_TIME &gt; x, each with the
        /// function on the left, and detaches them from the query. Either both are present or
        /// neither is. A null condition is accepted.
        /// </summary>
        public static System.Exception ValidateEqualityPair(Condition condition, out BinaryExpression dateCondition, out BinaryExpression timeCondition)
        {
            dateCondition = null;
            timeCondition = null;
            if (condition == null)
            {
                return null;
            }
            bool dateSeen = false;
            bool timeSeen = false;
            // The node list is copied because detaching changes the tree during the loop.
            foreach (ExpressionNode node in new List<ExpressionNode>(((ExpressionNode)condition).A(typeof(DC), true)))
            {
                DC function = (DC)node;
                bool isDate = false;
                bool isTime = false;
                BinaryExpression comparison = ((ExpressionNode)function).ParentNode as BinaryExpression;
                if (function.Function == Db.CURRENT_DATE)
                {
                    if (dateSeen)
                    {
                        return new System.Exception(StringTable.GV());
                    }
                    dateSeen = true;
                    isDate = true;
                    dateCondition = comparison;
                }
                else if (function.Function == Db.CURRENT_TIME)
                {
                    if (timeSeen)
                    {
                        return new System.Exception(StringTable.Gv());
                    }
                    timeSeen = true;
                    isTime = true;
                    timeCondition = comparison;
                }
                if (isDate || isTime)
                {
                    if (comparison == null || (object)comparison.LeftArgument != (object)function)
                    {
                        return new System.Exception(StringTable.GW());
                    }
                    if (isDate && comparison.Type != FilterOperator.LESS_EQUAL_OP)
                    {
                        return new System.Exception(StringTable.Gw());
                    }
                    if (isTime && comparison.Type != FilterOperator.GREATER_OP)
                    {
                        return new System.Exception(StringTable.GX());
                    }
                    System.Exception error = RowFilterRewriter.DetachCondition(comparison, false);
                    if (error != null)
                    {
                        return error;
                    }
                }
            }
            if (dateCondition == null && timeCondition == null)
            {
                return null;
            }
            if (dateCondition == null || timeCondition == null)
            {
                return new System.Exception(StringTable.Gx());
            }
            return null;
        }
        public override ColumnCollection ProcessLiterals(QueryStatement statement)
        {
            ColumnCollection columns = base.ProcessLiterals(statement);
            if (statement is DataQuery)
            {
                foreach (ExpressionNode node in ((ExpressionNode)statement).A(typeof(c.ColumnValue), false))
                {
                    c.ColumnValue literal = (c.ColumnValue)node;
                    if (ExpressionBuilder.A(((ExpressionNode)literal).DataType))
                    {
                        string text = (string)literal.Value;
                        // A delimited text literal outside any condition is formatted; the same
                        // literal inside a condition stays as written.
                        if (text != null && text.StartsWith(System.Convert.ToString(CultureContext.Lt)) && text.EndsWith(System.Convert.ToString(CultureContext.LU)))
                        {
                            bool inCondition = false;
                            for (ExpressionNode parent = literal; parent != null; parent = parent.ParentNode)
                            {
                                if (parent is Condition)
                                {
                                    inCondition = true;
                                }
                            }
                            if (!inCondition)
                            {
                                literal.Value = AppBootstrap.FormatText(text, new object[0]);
                            }
                        }
                    }
                }
            }
            return columns;
        }
        public override object Clone()
        {
            // The clone shares the schema but starts with empty table and column maps.
            return new RowFilterRewriter(base.A(), this.schema);
        }
        private static int CompareByOrder(ColumnDefinition first, ColumnDefinition second)
        {
            return first.PropertyOrder.CompareTo(second.PropertyOrder);
        }
        private sealed class ParameterBuilder
        {
            public string alias;
            public string userId;
            public string groupName;
            public string policyName;
            /// <summary>
            /// Column parameters: the source column's metadata, plus values from the command
            /// encoded in the alias, evaluated against the row. A later value overwrites an earlier
            /// one with the same key.
            /// </summary>
            public Dictionary<string, c.ColumnValue> BuildParameters(System.Data.DataRow row)
            {
                Dictionary<string, c.ColumnValue> parameters = new Dictionary<string, c.ColumnValue>();
                if (!string.IsNullOrEmpty(this.policyName))
                {
                    parameters.Add(StringTable.dS(), new c.ColumnValue(this.userId));
                    parameters.Add(StringTable.gX(), new c.ColumnValue(this.groupName));
                    parameters.Add(StringTable.be(), new c.ColumnValue(this.policyName));
                }
                if (row != null && this.alias != null && this.alias.StartsWith(StringTable.GQ()))
                {
                    ProjectCommand command = (ProjectCommand)ExpressionParser.a(StringTable.gx() + this.alias.Substring(1), false);
                    foreach (D.ColumnValue value in command.ColumnValueCollection)
                    {
                        parameters[value.ColumnName] = value.ValueExpression.A(row);
                    }
                }
                return parameters;
            }
        }
    }
}
