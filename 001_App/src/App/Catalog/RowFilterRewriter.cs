/*
 * Rewrites select queries whose sources are metadata object types into queries over the physical
 * tables behind those types. AddTableSource recognises an object type, registers it under its
 * alias and gives it an empty table collection in tablesByObject. ResolveColumn then maps each
 * referenced column to a physical table and column, or inlines its function expression, and grows
 * that collection through GetOrAddByName. OnTableSourceAdded picks a driver table, turns time
 * filters into validity conditions, builds and splices the join chain from BuildJoinChain, and
 * swaps date-function placeholders for real columns. ResolveColumn throws unless AddTableSource
 * has registered the owning object type first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Bootstrap;
using DataAccess;
using Expressions;
using Reporting;
using App.Storage.Xml;
using Sql;
namespace App.Catalog
{
    /// <summary>
    /// Holds state for a single rewrite: the two dictionaries fill up as sources and columns
    /// resolve. Clone gives a fresh instance that shares only the metadata schema.
    /// </summary>
    public class RowFilterRewriter : QueryRewriter
    {
        /// <summary>
        /// Metadata lookup for object types and physical table definitions. FindObjectType treats a
        /// null schema as "no object types", so every source then falls through to the base
        /// rewriter.
        /// </summary>
        private MetadataSchema schema;
        /// <summary>
        /// Shared by all instances. ExpandWildcard creates it on first use.
        /// </summary>
        private static Comparison<ColumnDefinition> orderComparison;
        /// <summary>
        /// Maps an ObjectKey to the physical tables gathered for that object type. AddTableSource
        /// adds an empty collection, and ResolveColumn, RegisterJoins and BuildJoinChain grow it.
        /// Dictionary.Add throws if one rewriter sees a second source with the same ObjectKey.
        /// </summary>
        private Dictionary<string, QueryTableCollection> tablesByObject = new Dictionary<string, QueryTableCollection>(ComparerFactory.A());
        /// <summary>
        /// Links each select item whose column resolved to a metadata column with that column, so
        /// that AssignColumnAlias can fill in display values. Resolving the same select item twice
        /// makes Add throw.
        /// </summary>
        private Dictionary<SelectColumn, ColumnDefinition> columnSources = new Dictionary<SelectColumn, ColumnDefinition>();
        public RowFilterRewriter(DatabaseSchema context, MetadataSchema metadata) : base(context)
        {
            this.schema = metadata;
        }
        /// <summary>
        /// Returns null when there is no schema or when the name is not a schema key. Callers read
        /// null as "not an object type".
        /// </summary>
        private ObjectType FindObjectType(string name)
        {
            if (this.schema == null)
            {
                return null;
            }
            if (this.schema.ContainsKey(name))
            {
                return this.schema.FindByKey(name);
            }
            return null;
        }
        /// <summary>
        /// Works in two phases. First it builds one JoinTable per QueryTable, with an ON condition
        /// tying it to the driver. Then it orders those joins into a list linked through
        /// SelectTable, so that each join's condition refers only to tables placed before it.
        /// Returns the head of that list; extraCondition returns conditions meant for WHERE rather
        /// than ON.
        /// </summary>
        private JoinTable BuildJoinChain(ObjectType objectType, QueryTableCollection tables, QueryTable driver, bool currentOnly, out SqlCondition extraCondition)
        {
            // Filled only for tables whose alias matches StringTable.GL(). The caller ANDs it into
            // the query's WHERE clause.
            extraCondition = null;
            List<JoinTable> pending = new List<JoinTable>();
            // tables.Count is read on every pass. Tables that GetOrAddByName adds further down
            // (link parents, the user table) are therefore also visited and given their own join.
            for (int index = 0; index < tables.Count; index = checked(index + 1))
            {
                QueryTable table = tables[index];
                JoinTable join;
                // A table that came from a parsed join gets a clone of its table node, so the new
                // join does not share nodes with the original tree. Any other table is referenced
                // by its physical name. In both cases table.key becomes the alias.
                if (table.tableRef != null && table.tableRef.TableRef.Table != null)
                {
                    join = new JoinTable(new DerivedTable((SqlNode)table.tableRef.TableRef.Table.Clone(), table.key));
                }
                else
                {
                    join = new JoinTable(new DerivedTable(table.TableName(), table.key));
                }
                SqlCondition joinCondition = null;
                // The driver is the anchor that every other table joins to, so it gets no
                // schema-derived condition of its own.
                if (driver != table)
                {
                    // Tables whose tableInfo name equals StringTable.Q() join by their
                    // StringTable.br() column to the driver's StringTable.o() column.
                    if (table.tableInfo != null && table.tableInfo.TableName == StringTable.Q())
                    {
                        joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), StringTable.br()), new ColumnRef(new TableIdentifier(driver.key), StringTable.o())));
                    }
                    else if (table.tableInfo != null && table.tableInfo.TableName == StringTable.K())
                    {
                        // Picks each side's key column: CompOfKey when the table sits in a
                        // container, ObjectIdKey otherwise. Example: a contained table joined to
                        // an uncontained driver gives table.CompOfKey = driver.ObjectIdKey.
                        string ownKey = (table.tableInfo.Container != null) ? RxColumnKeys.CompOfKey : RxColumnKeys.ObjectIdKey;
                        string driverKey = (driver.tableInfo != null && driver.tableInfo.Container != null) ? RxColumnKeys.CompOfKey : RxColumnKeys.ObjectIdKey;
                        // If both tables are contained but in different containers, no key relates
                        // them. The code throws with the table name and the driver's name.
                        if (ownKey == RxColumnKeys.CompOfKey && driverKey == RxColumnKeys.CompOfKey && table.tableInfo.Container != driver.tableInfo.Container)
                        {
                            throw new QueryException(StringTable.Gk(), new object[] {
                                table.TableName(),
                                driver.tableInfo.Name
                            });
                        }
                        joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), ownKey), new ColumnRef(new TableIdentifier(driver.key), driverKey)));
                        // History tables keep dated row versions. With currentOnly false, the
                        // version chosen is the one valid at the driver row's ValidFrom:
                        // table.ValidFrom <= driver.ValidFrom < table.ValidTo. For example, a
                        // driver ValidFrom of 5 matches a version spanning 3 to 8.
                        // OnTableSourceAdded always passes false.
                        if (this.schema.GetTables().Find(table.TableName()).KeepsHistory)
                        {
                            if (!currentOnly)
                            {
                                BinaryExpression startsBefore = new BinaryExpression(FilterOperator.LessOrEqual, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.ValidFromKey), new ColumnRef(new TableIdentifier(driver.key), RxColumnKeys.ValidFromKey));
                                BinaryExpression endsAfter = new BinaryExpression(FilterOperator.Greater, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.ValidToKey), new ColumnRef(new TableIdentifier(driver.key), RxColumnKeys.ValidFromKey));
                                joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryCondition(SortOrder.And, startsBefore, endsAfter));
                            }
                            else
                            {
                                // With currentOnly true, only open-ended versions join: those
                                // whose ValidTo equals RecordStore.OpenEndDate.
                                joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.ValidToKey), new ConstantValue(RecordStore.OpenEndDate)));
                            }
                        }
                        // When the driver links to this table, the rows must also agree on
                        // IndexKey.
                        if (driver.tableInfo != null && driver.tableInfo.LinksTo == table.TableName())
                        {
                            joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.IndexKey), new ColumnRef(new TableIdentifier(driver.key), RxColumnKeys.IndexKey)));
                        }
                        // A table that links to another table pulls that parent into the
                        // collection, adding it if needed, and matches it on IndexKey. Because the
                        // loop re-reads Count, the parent gets its own join later in this loop.
                        if (!string.IsNullOrEmpty(table.tableInfo.LinksTo))
                        {
                            QueryTable parent = tables.GetOrAddByName(table.tableInfo.LinksTo, null, objectType);
                            joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.IndexKey), new ColumnRef(new TableIdentifier(parent.key), RxColumnKeys.IndexKey)));
                        }
                        // This condition goes to extraCondition (WHERE) rather than ON. It keeps
                        // rows whose IndexKey is 1 or null.
                        if (NameComparer.A(table.alias, StringTable.GL()))
                        {
                            extraCondition = QueryFactory.AndConditions(extraCondition, new BinaryCondition(SortOrder.Or, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.IndexKey), new ConstantValue(1)), new BinaryExpression(FilterOperator.IsNull, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.IndexKey))));
                        }
                        // For this alias, the table joins on UserIdKey to the physical column
                        // behind the object's StringTable.DM() column. That column's table is
                        // added to the collection if it is missing.
                        if (NameComparer.A(table.alias, StringTable.Gl()))
                        {
                            ColumnDefinition userColumn = objectType.GetColumns().Find(StringTable.DM());
                            QueryTable userTable = tables.GetOrAddByName(userColumn.Table, null, objectType);
                            joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.UserIdKey), new ColumnRef(new TableIdentifier(userTable.key), userColumn.Column)));
                        }
                        else if (this.schema.GetTables().Find(table.TableName()).HoldsUserData)
                        {
                            if (NameComparer.A(driver.TableName(), TableNames.UserTable))
                            {
                                joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(driver.key), RxColumnKeys.UserIdKey), new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.UserIdKey)));
                            }
                            else if (!NameComparer.A(table.TableName(), TableNames.UserTable))
                            {
                                QueryTable users = tables.GetOrAddByName(TableNames.UserTable, null, objectType);
                                joinCondition = QueryFactory.AndConditions(joinCondition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(table.key), RxColumnKeys.UserIdKey), new ColumnRef(new TableIdentifier(users.key), RxColumnKeys.UserIdKey)));
                            }
                        }
                    }
                }
                // A table with no condition from the schema reuses a clone of the condition it was
                // registered with, for example from RegisterJoins. Cloning keeps the source tree
                // intact.
                if (joinCondition == null && table.tableRef != null)
                {
                    joinCondition = (SqlCondition)((SqlNode)table.tableRef.ConditionalExpression).Clone();
                }
                // A join that has a condition defaults to Inner. If the table came from an
                // existing join, its original join type wins.
                if (joinCondition != null)
                {
                    join.JoinType = XmlValueKind.Inner;
                    if (table.tableRef != null)
                    {
                        join.JoinType = table.tableRef.JoinType;
                    }
                    join.ConditionalExpression = joinCondition;
                }
                pending.Add(join);
            }
            // Joins whose condition contains a DateFunctionNode function call cannot come first in the chain.
            List<JoinTable> functionJoins = new List<JoinTable>();
            // Collects joins whose conditions contain a DateFunctionNode; the ordering loop then
            // refuses them the first slot.
            foreach (JoinTable join in pending)
            {
                if (join.ConditionalExpression != null && ((SqlNode)join.ConditionalExpression).FindDescendants(typeof(DateFunctionNode)).Length > 0)
                {
                    functionJoins.Add(join);
                }
            }
            JoinTable chain = null;
            // Each pass places the first pending join whose condition refers to no other pending
            // join's alias. That join becomes the new head, pointing through SelectTable to the
            // previous head. Example: A is the driver with no condition, B refers to A, C refers
            // to B. The passes place A, then B, then C, giving the chain C -> B -> A. References
            // to tables outside the pending list do not block a join.
            while (pending.Count > 0)
            {
                int before = pending.Count;
                foreach (JoinTable candidate in pending)
                {
                    bool dependsOnPending = false;
                    if (candidate.ConditionalExpression != null)
                    {
                        SqlNode[] references = ((SqlNode)candidate.ConditionalExpression).FindDescendants(typeof(ColumnRef));
                        foreach (JoinTable other in pending)
                        {
                            if (other != candidate)
                            {
                                foreach (SqlNode node in references)
                                {
                                    // A dependency counts when a column reference's table name
                                    // matches another pending join's alias. Joins get their
                                    // aliases from table.key above.
                                    if (NameComparer.A(((ColumnRef)node).TableRef.TableName, other.TableRef.Alias))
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
                    // A join containing a date function may not open the chain. It waits until
                    // some other join has been placed.
                    if (!dependsOnPending && functionJoins.Contains(candidate) && chain == null)
                    {
                        dependsOnPending = true;
                    }
                    if (!dependsOnPending)
                    {
                        candidate.SelectTable = chain;
                        chain = candidate;
                        pending.Remove(candidate);
                        // The list was just changed inside its own foreach, so the scan must stop
                        // here. The outer while starts a fresh scan.
                        break;
                    }
                }
                // If a full pass places nothing, the remaining joins refer to each other in a
                // cycle. The method throws rather than loop forever.
                if (before == pending.Count)
                {
                    throw new QueryException(StringTable.GM());
                }
            }
            // Returns the most recently placed join. The first join placed ends up at the tail,
            // with a null SelectTable.
            return chain;
        }
        /// <summary>
        /// Resolves a column reference against object-type sources. An unqualified name is looked
        /// up first among the select aliases when allowed, then in every object type's columns, and
        /// an ambiguous match throws. A name found nowhere goes to the base resolver. A qualified
        /// reference's table name may carry a "/qualifier" suffix, which picks which instance of
        /// the physical table to use.
        /// </summary>
        protected override void ResolveColumn(ColumnRef reference, bool useSelectAliases)
        {
            string tableName = null;
            if (reference.TableRef == null)
            {
                // A match on a select alias replaces the reference with that result column's Name
                // and takes the result column's Table as the reference type. No table is resolved.
                if (useSelectAliases && this.GetResultColumns().Contains(reference.ColumnName))
                {
                    reference.ColumnName = this.GetResultColumns()[reference.ColumnName].Name;
                    reference.Type = this.GetResultColumns()[reference.ColumnName].Table;
                    return;
                }
                foreach (TypedParameter source in this.GetTableSources())
                {
                    if (source.Value != null)
                    {
                        ObjectType objectType = (ObjectType)source.Value;
                        if (objectType.GetColumns().ContainsKey(reference.ColumnName))
                        {
                            // The same column name in two object-type sources makes an unqualified
                            // reference ambiguous, so the method throws.
                            if (tableName != null)
                            {
                                throw new QueryException(StringTable.Gm(), new object[] {
                                    reference.ColumnName
                                });
                            }
                            tableName = source.Name;
                        }
                    }
                }
                if (tableName == null)
                {
                    base.ResolveColumn(reference, useSelectAliases);
                    return;
                }
                reference.TableRef = new TableIdentifier(tableName);
            }
            else
            {
                tableName = reference.TableRef.TableName;
            }
            string sourceName = tableName;
            string qualifier = null;
            // Splits off the qualifier at the first '/'. Example: "Order/billing" gives source
            // "Order" and qualifier "billing", which is passed to GetOrAddByName.
            int separator = sourceName.IndexOf('/');
            if (separator >= 0)
            {
                sourceName = tableName.Substring(0, separator);
                qualifier = tableName.Substring(checked(separator + 1));
            }
            ObjectType owner = null;
            // A registered source name gives its object type; plain sources give null and go to
            // the base. A name that matches neither the split source name nor the full name is
            // unknown and throws.
            if (this.GetTableSources().Contains(sourceName))
            {
                owner = this.GetTableSources()[sourceName].Value as ObjectType;
            }
            else if (!this.GetTableSources().Contains(tableName))
            {
                throw new QueryException(StringTable.GN(), new object[] {
                    tableName
                });
            }
            if (owner == null)
            {
                base.ResolveColumn(reference, useSelectAliases);
                return;
            }
            QueryTableCollection tables = null;
            // The collection exists only once AddTableSource has registered this object type.
            // Without it, the method throws.
            if (!this.tablesByObject.TryGetValue(owner.ObjectKey, out tables))
            {
                throw new QueryException(StringTable.Gn(), new object[] {
                    owner.ObjectKey
                });
            }
            ColumnDefinition column = owner.GetColumns().Find(reference.ColumnName);
            // A column with a Function is computed, and the reference is replaced by the
            // expression rather than pointed at a table.
            if (column.Function != null)
            {
                string function = column.Function.Trim();
                // A function starting with StringTable.n() holds a wrapped select. The first and
                // last characters are stripped before parsing; a 10-character function yields the
                // 8 characters at positions 1 to 8. The select's joins are rewritten and
                // registered into this object's tables. Its first select column is then resolved
                // and put in place of the reference as a clone.
                if (function.StartsWith(StringTable.n()))
                {
                    SelectStatement query = SqlStatementParser.ParseAsNode(function.Substring(1, checked(function.Length - 2)));
                    base.RewriteQueries((SqlNode)query.SelectTableList);
                    this.RegisterJoins(tables, query.SelectTableList[0]);
                    SqlDataSource expression = query.SelectColumnList[0].Node;
                    base.ResolveColumns((SqlNode)expression, false);
                    ((SqlNode)reference).ParentNode.ReplaceChild((SqlNode)reference, (SqlNode)((SqlNode)expression).Clone());
                    return;
                }
                // Any other function is parsed as an expression and put in the reference's place
                // first. The columns inside it are resolved only afterwards, so they have a parent
                // in the tree.
                SqlDataSource parsed = SqlStatementParser.CloneRightArgument(column.Function);
                ((SqlNode)reference).ParentNode.ReplaceChild((SqlNode)reference, (SqlNode)parsed);
                base.ResolveColumns((SqlNode)parsed, false);
                return;
            }
            // A non-computed column needs both a physical table and a physical column. Otherwise
            // the method throws with the column name.
            if (string.IsNullOrEmpty(column.Table) || string.IsNullOrEmpty(column.Column))
            {
                throw new QueryException(StringTable.GO(), new object[] {
                    reference.ColumnName
                });
            }
            // Gets or adds the physical table for this column and qualifier, then points the
            // reference at its key and physical column name. The key is also registered as a table
            // source naming the physical table, so the base resolver can find it.
            QueryTable target = tables.GetOrAddByName(column.Table, qualifier, owner);
            tableName = target.key;
            SqlNode parent = ((SqlNode)reference).ParentNode;
            reference.ColumnName = column.Column;
            reference.TableRef = new TableIdentifier(tableName);
            if (!this.GetTableSources().Contains(tableName))
            {
                this.GetTableSources().Add(new TypedParameter(tableName, (SqlNode)new TableIdentifier(column.Table)));
            }
            // Only a reference sitting directly under a select item is remembered.
            // AssignColumnAlias uses it later for display values.
            SelectColumn item = parent as SelectColumn;
            if (item != null)
            {
                this.columnSources.Add(item, column);
            }
            base.ResolveColumn(reference, useSelectAliases);
        }
        /// <summary>
        /// Recurses along SelectTable until the next link is the last one. It then registers each
        /// join on the way back, so the deepest link, whose SelectTable is null, is never
        /// registered itself. The join passed in must have a non-null SelectTable.
        /// </summary>
        private void RegisterJoins(QueryTableCollection tables, JoinTable join)
        {
            if (join.SelectTable.SelectTable != null)
            {
                this.RegisterJoins(tables, join.SelectTable);
            }
            // Each join becomes a table of this object type, with its table node cloned as a
            // source. Its ON condition is resolved only after registration, so references to the
            // join's own key can resolve.
            QueryTable table = tables.GetOrAddByRef(join, null);
            if (!this.GetTableSources().Contains(table.key))
            {
                this.GetTableSources().Add(new TypedParameter(table.key, (SqlNode)join.TableRef.Table.Clone()));
            }
            base.ResolveColumns((SqlNode)table.tableRef.ConditionalExpression, false);
        }
        /// <summary>
        /// A table name that the metadata schema knows is renamed to its ObjectKey. It is
        /// registered under its alias, or under the ObjectKey when it has no alias, with the object
        /// type as the source value. It also gets an empty table collection. A repeated alias
        /// throws. Any other table goes to the base.
        /// </summary>
        protected override void AddTableSource(JoinTable join)
        {
            TableIdentifier table = join.TableRef.Table as TableIdentifier;
            if (table != null)
            {
                ObjectType objectType = this.FindObjectType(table.TableName);
                if (objectType != null)
                {
                    table.TableName = objectType.ObjectKey;
                    string alias = join.TableRef.Alias;
                    if (alias == null)
                    {
                        alias = table.TableName;
                    }
                    if (this.GetTableSources().Contains(alias))
                    {
                        throw new QueryException(StringTable.Go(), new object[] {
                            alias
                        });
                    }
                    join.TableRef.Alias = alias;
                    this.GetTableSources().Add(new TypedParameter(alias, join.TableRef.Table, objectType));
                    this.tablesByObject.Add(objectType.ObjectKey, new QueryTableCollection());
                    if (join.ConditionalExpression != null)
                    {
                        // ON conditions of object-type joins are resolved with select aliases
                        // allowed.
                        base.ResolveColumns((SqlNode)join.ConditionalExpression, true);
                    }
                    return;
                }
            }
            base.AddTableSource(join);
        }
        /// <summary>
        /// For object-type sources, expands a pattern only if it contains '*' or '?'. Matching
        /// columns become references qualified by the source name, in PropertyOrder order. A
        /// pattern with neither wildcard returns null for these sources.
        /// </summary>
        protected override IList<SelectColumn> ExpandWildcard(TypedParameter source, string pattern)
        {
            if (source.Value == null)
            {
                return base.ExpandWildcard(source, pattern);
            }
            ObjectType objectType = (ObjectType)source.Value;
            IList<SelectColumn> items = null;
            if (pattern.IndexOf('*') >= 0 || pattern.IndexOf('?') >= 0)
            {
                items = new List<SelectColumn>();
                List<ColumnDefinition> columns = new List<ColumnDefinition>((IEnumerable<ColumnDefinition>)objectType.GetColumns());
                if (RowFilterRewriter.orderComparison == null)
                {
                    RowFilterRewriter.orderComparison = new Comparison<ColumnDefinition>(RowFilterRewriter.CompareByOrder);
                }
                // List.Sort is not stable, so columns with equal PropertyOrder may come out in any
                // order.
                columns.Sort(RowFilterRewriter.orderComparison);
                foreach (ColumnDefinition column in columns)
                {
                    if (Helpers.MatchGlobPattern(column.Name, pattern))
                    {
                        items.Add(new SelectColumn(new ColumnRef(new TableIdentifier(source.Name), column.Name), null));
                    }
                }
            }
            return items;
        }
        /// <summary>
        /// Gives a bare CurrentDate, CurrentTime or ColumnIndex item a default alias. Aliases
        /// starting with StringTable.GQ() are kept for the value reader but cleared before the base
        /// assigns its own. The resulting alias is then cut to the provider's identifier limit, and
        /// a per-item ParameterBuilder is attached as the column's ValueReader.
        /// </summary>
        protected override void AssignColumnAlias(SelectColumn item)
        {
            ParameterBuilder builder = new ParameterBuilder();
            if (item.Alias == null)
            {
                DateFunctionNode function = item.Node as DateFunctionNode;
                if (function != null)
                {
                    if (function.Function == ExpressionKind.CurrentDate)
                    {
                        item.Alias = StringTable.GP();
                    }
                    if (function.Function == ExpressionKind.CurrentTime)
                    {
                        item.Alias = StringTable.Gp();
                    }
                    if (function.Function == ExpressionKind.ColumnIndex)
                    {
                        item.Alias = StringTable.FN();
                    }
                }
            }
            builder.alias = item.Alias;
            // The marked alias stays in builder.alias, where BuildParameters parses it per row.
            // The item itself is left without an alias so the base assigns a normal one.
            if (builder.alias != null && builder.alias.StartsWith(StringTable.GQ()))
            {
                item.Alias = null;
            }
            base.AssignColumnAlias(item);
            ColumnDefinition source;
            // Only items resolved to metadata columns get display values: userId holds the
            // formatted DisplayName, groupName the DisplayImage, and policyName the column Name.
            if (this.columnSources.TryGetValue(item, out source))
            {
                builder.userId = AppBootstrap.FormatText(source.DisplayName, new object[0]);
                builder.groupName = source.DisplayImage;
                builder.policyName = source.Name;
            }
            // Looked up by the alias that the base assigned just above.
            Expressions.ColumnDefinition column = this.GetResultColumns()[item.Alias];
            int maxLength;
            // Limits on identifier length: 63 for PostgreSQL and MySQL, 30 for Oracle, 127 for any
            // other provider.
            switch (this.GetSchema().GetSource().ProviderKind)
            {
                case ProviderKind.PostgreSqlProvider:
                case ProviderKind.MySqlProvider:
                    maxLength = 63;
                    break;
                case ProviderKind.OracleProvider:
                    maxLength = 30;
                    break;
                default:
                    maxLength = 127;
                    break;
            }
            if (item.Alias != null && item.Alias.Length > maxLength)
            {
                // A previously substituted alias is reused, so repeated calls for one item give
                // the same name.
                if (item.SubstitutedAlias != null)
                {
                    column.Alias = item.SubstitutedAlias;
                }
                else
                {
                    // Tries shortened names until one is free among result names and aliases. The
                    // first try uses StringTable.X() as its suffix, then 1, 2 and so on, trimming
                    // the alias to fit. With the Oracle limit of 30, try 1 is the first 29
                    // characters plus "1"; try 10 is the first 28 characters plus "10".
                    int counter = 0;
                    string candidate;
                    while (true)
                    {
                        string suffix = (counter > 0) ? counter.ToString() : StringTable.X();
                        candidate = item.Alias.Substring(0, Math.Min(item.Alias.Length, checked(maxLength - suffix.Length))) + suffix;
                        if (!this.GetResultColumns().ContainsNameOrAlias(candidate))
                        {
                            break;
                        }
                        counter = checked(counter + 1);
                    }
                    item.SubstitutedAlias = candidate;
                    column.Alias = item.SubstitutedAlias;
                }
            }
            // The delegate keeps this item's builder, so each result column reads its own alias
            // and display values.
            column.ValueReader = new Expressions.ColumnDefinition.RowValueReader(builder.BuildParameters);
        }
        /// <summary>
        /// For object-type sources, turns the join into a chain over the physical tables. The steps
        /// are: read the time filters out of WHERE, pick the driver table, check the history rules,
        /// and build the chain. The chain is then spliced in place of this join, the policy and
        /// extra conditions are ANDed into WHERE, and date-function placeholders anywhere in the
        /// query become driver columns. Any other source goes to the base.
        /// </summary>
        protected override void OnTableSourceAdded(JoinTable join)
        {
            if (join.TableRef.Alias != null && this.GetTableSources()[join.TableRef.Alias].Value != null)
            {
                ObjectType objectType = (ObjectType)this.GetTableSources()[join.TableRef.Alias].Value;
                SelectStatement query = null;
                // Walks up to the enclosing SelectStatement. The join must sit inside one, because
                // query is read without a null check.
                for (SqlNode scan = join; scan != null; scan = scan.ParentNode)
                {
                    query = scan as SelectStatement;
                    if (query != null)
                    {
                        break;
                    }
                }
                QueryTable driver = null;
                SqlCondition policyCondition = null;
                SqlCondition timeCondition = null;
                // With no time filter in WHERE, a default Thisday filter applies, so every history
                // query is limited to rows valid now.
                SqlNode[] timeFilters = (query.Where != null) ? ((SqlNode)query.Where).FindDescendants(typeof(SqlDateExpression), true) : new SqlNode[0];
                if (timeFilters.Length == 0)
                {
                    timeFilters = new SqlNode[] {
                        new SqlDateExpression(LineStyle.Thisday)
                    };
                }
                foreach (SqlNode filterNode in timeFilters)
                {
                    SqlDateExpression filter = (SqlDateExpression)filterNode;
                    // Each filter found in WHERE is detached before use. Detaching fails unless
                    // only ANDs lie between it and the query, and the error is thrown. The default
                    // filter has no parent and skips this step.
                    if (((SqlNode)filter).ParentNode != null)
                    {
                        System.Exception error = RowFilterRewriter.DetachCondition((SqlCondition)filter, false);
                        if (error != null)
                        {
                            throw error;
                        }
                    }
                    SqlCondition period = null;
                    // Thisday freezes DateTime.Now at rewrite time; Today converts its expression
                    // with ToPointInTime. The CurrentDate placeholder becomes ValidFrom and
                    // CurrentTime becomes ValidTo further down, so the period reads ValidFrom <=
                    // moment < ValidTo. Example: at moment 7, a row valid from 5 to 9 passes.
                    if (filter.Function == LineStyle.Thisday || filter.Function == LineStyle.Today)
                    {
                        SqlDataSource moment;
                        if (filter.Function == LineStyle.Thisday)
                        {
                            moment = new ConstantValue(System.DateTime.Now);
                        }
                        else
                        {
                            moment = this.ToPointInTime(filter.TimeExpression1);
                        }
                        period = new BinaryCondition(SortOrder.And, new BinaryExpression(FilterOperator.LessOrEqual, new DateFunctionNode(ExpressionKind.CurrentDate), (SqlNode)((SqlNode)moment).Clone()), new BinaryExpression(FilterOperator.Greater, new DateFunctionNode(ExpressionKind.CurrentTime), (SqlNode)((SqlNode)moment).Clone()));
                    }
                    else if (filter.Function == LineStyle.Column)
                    {
                        // A Column filter adds no period. It serves only to pick the driver
                        // through its ColRef.
                        period = null;
                    }
                    else if (filter.Function == LineStyle.Range)
                    {
                        // Range keeps rows whose ValidFrom or ValidTo lies between start and end,
                        // inclusive. Example: for range 3 to 6, a row from 1 to 4 passes through
                        // its ValidTo, and a row from 5 to 20 through its ValidFrom.
                        SqlDataSource rangeStart = this.ToPointInTime(filter.TimeExpression1);
                        SqlDataSource rangeEnd = this.ToPointInTime(filter.TimeExpression2);
                        period = new BinaryCondition(SortOrder.Or, new BinaryCondition(SortOrder.And, new BinaryExpression(FilterOperator.GreaterOrEqual, new DateFunctionNode(ExpressionKind.CurrentDate), (SqlNode)((SqlNode)rangeStart).Clone()), new BinaryExpression(FilterOperator.LessOrEqual, new DateFunctionNode(ExpressionKind.CurrentDate), (SqlNode)((SqlNode)rangeEnd).Clone())), new BinaryCondition(SortOrder.And, new BinaryExpression(FilterOperator.GreaterOrEqual, new DateFunctionNode(ExpressionKind.CurrentTime), (SqlNode)((SqlNode)rangeStart).Clone()), new BinaryExpression(FilterOperator.LessOrEqual, new DateFunctionNode(ExpressionKind.CurrentTime), (SqlNode)((SqlNode)rangeEnd).Clone())));
                    }
                    else
                    {
                        throw new System.NotSupportedException();
                    }
                    // Several time filters are ORed together into one time condition.
                    timeCondition = QueryFactory.OrConditions(timeCondition, period);
                    if (filter.ColRef != null)
                    {
                        // A filter naming a column makes that column's table the driver. If that
                        // table came from a join with no tableInfo, the driver becomes the first
                        // other table of this object that its references name.
                        this.ResolveColumn(filter.ColRef, false);
                        driver = this.tablesByObject[objectType.ObjectKey][filter.ColRef.TableRef.TableName];
                        if (driver.tableRef != null && driver.tableInfo == null)
                        {
                            foreach (SqlNode refNode in ((SqlNode)driver.tableRef).FindDescendants(typeof(ColumnRef)))
                            {
                                ColumnRef columnRef = (ColumnRef)refNode;
                                if (!NameComparer.A(columnRef.TableRef.TableName, filter.ColRef.TableRef.TableName) && this.tablesByObject[objectType.ObjectKey].Contains(columnRef.TableRef.TableName))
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
                    // Without a driver from the filters, the first table is used when there is
                    // only one table or the object key is neither K nor Q. For Q, the table
                    // holding the StringTable.Gq() column is used, falling back to the first
                    // table. For K, the table behind the last column whose name ends with
                    // StringTable.GR() is used.
                    if (this.tablesByObject[objectType.ObjectKey].Count == 1 || (objectType.ObjectKey != StringTable.K() && objectType.ObjectKey != StringTable.Q()))
                    {
                        driver = this.tablesByObject[objectType.ObjectKey][0];
                    }
                    else if (objectType.ObjectKey == StringTable.Q())
                    {
                        foreach (QueryTable table in this.tablesByObject[objectType.ObjectKey])
                        {
                            if (table.TableName() == objectType.GetColumns().Find(StringTable.Gq()).Table)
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
                            if (column.Name.EndsWith(StringTable.GR()))
                            {
                                keyName = column.Name;
                            }
                        }
                        ColumnRef keyColumn = new ColumnRef(keyName);
                        this.ResolveColumn(keyColumn, false);
                        driver = this.tablesByObject[objectType.ObjectKey][keyColumn.TableRef.TableName];
                    }
                }
                // A K object spread over several tables needs a driver that keeps history.
                // Otherwise the method throws.
                if (driver.tableInfo == null || !this.schema.GetTables().ContainsKey(driver.tableInfo.Name) || !this.schema.GetTables().Find(driver.tableInfo.Name).KeepsHistory)
                {
                    if (this.tablesByObject[objectType.ObjectKey].Count > 1 && objectType.ObjectKey == StringTable.K())
                    {
                        throw new QueryException(StringTable.Gr());
                    }
                }
                // With a history driver, the time condition joins the policy condition. With a
                // non-history driver, any history table among the others makes the method throw,
                // because its versions could not be matched in time. When the driver has no
                // tableInfo, the time condition is not added.
                if (driver.tableInfo != null && this.schema.GetTables().ContainsKey(driver.tableInfo.Name))
                {
                    if (this.schema.GetTables().Find(driver.tableInfo.Name).KeepsHistory)
                    {
                        policyCondition = QueryFactory.AndConditions(policyCondition, timeCondition);
                    }
                    else
                    {
                        foreach (QueryTable table in this.tablesByObject[objectType.ObjectKey])
                        {
                            if (table.tableInfo != null && this.schema.GetTables().Find(table.tableInfo.Name).KeepsHistory)
                            {
                                throw new QueryException(StringTable.Gr());
                            }
                        }
                    }
                }
                SqlCondition extraCondition;
                // Passes currentOnly false, so history tables join on the driver's ValidFrom
                // rather than on their open versions.
                JoinTable chain = this.BuildJoinChain(objectType, this.tablesByObject[objectType.ObjectKey], driver, false, out extraCondition);
                policyCondition = QueryFactory.AndConditions(policyCondition, extraCondition);
                // Finds the tail of the chain, the join placed first, before the head's links are
                // moved.
                JoinTable last = chain;
                while (last.SelectTable != null)
                {
                    last = last.SelectTable;
                }
                // Splices the chain in place of this join. The join node stays in the tree but
                // takes over the head's table, link, condition and join type. The tail takes over
                // the join's former link, condition and type. Example: chain C -> B -> A in place
                // of join J, which linked to P. Afterwards J holds C's table, J links to B, and A
                // links to P with J's old condition.
                JoinTable previousSelect = join.SelectTable;
                SqlCondition previousCondition = join.ConditionalExpression;
                XmlValueKind previousJoinType = join.JoinType;
                DerivedTable chainRef = chain.TableRef;
                JoinTable chainSelect = chain.SelectTable;
                SqlCondition chainCondition = chain.ConditionalExpression;
                XmlValueKind chainJoinType = chain.JoinType;
                chain.TableRef = null;
                chain.SelectTable = null;
                chain.ConditionalExpression = null;
                join.TableRef = chainRef;
                join.SelectTable = chainSelect;
                join.ConditionalExpression = chainCondition;
                join.JoinType = chainJoinType;
                // For a single-element chain, the head is also the tail, and its contents now live
                // in join.
                if (last == chain)
                {
                    last = join;
                }
                last.SelectTable = previousSelect;
                last.ConditionalExpression = previousCondition;
                last.JoinType = previousJoinType;
                SqlCondition originalWhere = query.Where;
                query.Where = null;
                query.Where = QueryFactory.AndConditions(originalWhere, policyCondition);
                // Replaces placeholders across the whole query, including those in the period
                // conditions just added. Argument1, when present, must be a column reference whose
                // resolved table picks the alias. Otherwise the driver's key is used.
                foreach (SqlNode functionNode in ((SqlNode)query).FindDescendants(typeof(DateFunctionNode), true))
                {
                    DateFunctionNode function = (DateFunctionNode)functionNode;
                    List<ExpressionKind> replaced = new List<ExpressionKind>();
                    replaced.Add(ExpressionKind.CurrentDate);
                    replaced.Add(ExpressionKind.CurrentTime);
                    replaced.Add(ExpressionKind.ColumnIndex);
                    replaced.Add(ExpressionKind.NewId);
                    replaced.Add(ExpressionKind.CurrentUser);
                    if (replaced.Contains(function.Function))
                    {
                        string alias = driver.key;
                        if (function.Argument1 != null)
                        {
                            ColumnRef argument = (ColumnRef)function.Argument1;
                            this.ResolveColumn(argument, false);
                            alias = argument.TableRef.TableName;
                        }
                        string columnName = null;
                        ColumnDataType columnType = ColumnDataType.NoneType;
                        if (function.Function == ExpressionKind.CurrentDate || function.Function == ExpressionKind.CurrentTime)
                        {
                            columnName = (function.Function == ExpressionKind.CurrentTime) ? RxColumnKeys.ValidToKey : RxColumnKeys.ValidFromKey;
                            columnType = ColumnDataType.DateType;
                        }
                        else if (function.Function == ExpressionKind.ColumnIndex)
                        {
                            // ColumnIndex needs the table to be in the schema. Tables that are not
                            // single use IndexKey; single tables get the constant 1. The type is
                            // UniqueIdType when the table has a GUID index, IntegerType otherwise.
                            string tableName = this.tablesByObject[objectType.ObjectKey][alias].TableName();
                            if (!this.schema.GetTables().ContainsKey(tableName))
                            {
                                throw new QueryException(StringTable.GS(), new object[] {
                                    function.ToString()
                                });
                            }
                            TableDefinition definition = this.schema.GetTables().Find(tableName);
                            if (definition.IsNotSingle())
                            {
                                columnName = RxColumnKeys.IndexKey;
                            }
                            else
                            {
                                columnName = StringTable.Gs();
                            }
                            columnType = definition.HasGuidIndex ? ColumnDataType.UniqueIdType : ColumnDataType.IntegerType;
                        }
                        else if (function.Function == ExpressionKind.NewId)
                        {
                            // NewId becomes ObjectIdKey when the table has an object id column,
                            // CompOfKey otherwise.
                            if (this.schema.GetTables().Find(this.tablesByObject[objectType.ObjectKey][alias].TableName()).HasObjId)
                            {
                                columnName = RxColumnKeys.ObjectIdKey;
                            }
                            else
                            {
                                columnName = RxColumnKeys.CompOfKey;
                            }
                            columnType = ColumnDataType.UniqueIdType;
                        }
                        else if (function.Function == ExpressionKind.CurrentUser)
                        {
                            columnName = RxColumnKeys.UserIdKey;
                            columnType = ColumnDataType.StringType;
                        }
                        if (columnName != null)
                        {
                            // StringTable.Gs() is not a real column here. It only signals that the
                            // placeholder is replaced by the constant 1.
                            if (columnName != StringTable.Gs())
                            {
                                ColumnRef replacement = new ColumnRef(new TableIdentifier(alias), columnName);
                                replacement.Type = columnType;
                                ((SqlNode)function).ParentNode.ReplaceChild((SqlNode)function, (SqlNode)replacement);
                            }
                            else
                            {
                                ((SqlNode)function).ParentNode.ReplaceChild((SqlNode)function, (SqlNode)new ConstantValue(1));
                            }
                        }
                    }
                }
                return;
            }
            base.OnTableSourceAdded(join);
        }
        /// <summary>
        /// Values of the type tested by QueryFactory.IsNumericType are subtracted from now; all other
        /// values pass through unchanged.
        /// </summary>
        private SqlDataSource ToPointInTime(SqlDataSource expression)
        {
            // Example: a numeric 3 becomes Now - 3, a point that many units in the past. Callers
            // clone the result before using it.
            if (QueryFactory.IsNumericType(((SqlNode)expression).DataType))
            {
                return new BinaryExpression2(ExportFormat.Subtract, new DateFunctionNode(ExpressionKind.Now), (SqlDataSource)((SqlNode)expression).Clone());
            }
            return expression;
        }
        /// <summary>
        /// Removes a condition from its query's WHERE clause. Returns an error, without changing
        /// anything, unless every ancestor up to the query is a composite of one operator: AND, or
        /// with anyOperator set, the first operator found. The walk expects a SelectStatement ancestor.
        /// </summary>
        public static System.Exception DetachCondition(SqlCondition condition, bool anyOperator)
        {
            // Without anyOperator, only AND composites may lie on the path. With it, the first
            // composite found sets the required operator. A non-composite node on the path fails
            // either way. The error names the operator through StringTable.Gu(), GU() or Gt().
            SortOrder? required = anyOperator ? (SortOrder?)null : SortOrder.And;
            for (SqlNode node = ((SqlNode)condition).ParentNode; !(node is SelectStatement); node = node.ParentNode)
            {
                BinaryCondition composite = node as BinaryCondition;
                if (!required.HasValue && composite != null)
                {
                    required = composite.OPType;
                }
                if (composite == null || composite.OPType != required.Value)
                {
                    return new System.Exception(string.Format(StringTable.GT(), condition.ToString(), required.HasValue ? ((required.Value == SortOrder.And) ? StringTable.Gu() : StringTable.GU()) : StringTable.Gt()));
                }
            }
            // Removing a condition from an AND or OR puts its sibling in the parent's place.
            // Example: detaching z from WHERE x AND (y AND z) leaves WHERE x AND y. A condition
            // that is the whole WHERE clears it.
            BinaryCondition parent = ((SqlNode)condition).ParentNode as BinaryCondition;
            if (parent != null)
            {
                SqlCondition sibling = ((object)parent.LeftCondition == (object)condition) ? parent.RightCondition : parent.LeftCondition;
                ((SqlNode)sibling).ParentNode = null;
                ((SqlNode)parent).ParentNode.ReplaceChild((SqlNode)parent, (SqlNode)sibling);
            }
            else
            {
                ((SelectStatement)((SqlNode)condition).ParentNode).Where = null;
            }
            return null;
        }
        /// <summary>
        /// Checks a condition in the form that OnTableSourceAdded builds for Thisday: CurrentDate
        /// &lt;= value and CurrentTime &gt; value. Each placeholder may occur once, as the left
        /// argument of that comparison, and each comparison is detached from the WHERE clause. Both
        /// must appear or neither. A null condition or no placeholders returns null with both
        /// outputs null.
        /// </summary>
        public static System.Exception ValidateEqualityPair(SqlCondition condition, out BinaryExpression dateCondition, out BinaryExpression timeCondition)
        {
            dateCondition = null;
            timeCondition = null;
            if (condition == null)
            {
                return null;
            }
            bool dateSeen = false;
            bool timeSeen = false;
            foreach (SqlNode node in new List<SqlNode>(((SqlNode)condition).FindDescendants(typeof(DateFunctionNode), true)))
            {
                DateFunctionNode function = (DateFunctionNode)node;
                bool isDate = false;
                bool isTime = false;
                BinaryExpression comparison = ((SqlNode)function).ParentNode as BinaryExpression;
                if (function.Function == ExpressionKind.CurrentDate)
                {
                    // A second CurrentDate or CurrentTime placeholder is an error.
                    if (dateSeen)
                    {
                        return new System.Exception(StringTable.GV());
                    }
                    dateSeen = true;
                    isDate = true;
                    dateCondition = comparison;
                }
                else if (function.Function == ExpressionKind.CurrentTime)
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
                    // The placeholder must be the left argument of a binary comparison, with <=
                    // for CurrentDate and > for CurrentTime.
                    if (comparison == null || (object)comparison.LeftArgument != (object)function)
                    {
                        return new System.Exception(StringTable.GW());
                    }
                    if (isDate && comparison.Type != FilterOperator.LessOrEqual)
                    {
                        return new System.Exception(StringTable.Gw());
                    }
                    if (isTime && comparison.Type != FilterOperator.Greater)
                    {
                        return new System.Exception(StringTable.GX());
                    }
                    // Detaching happens while scanning. On an error return, comparisons detached
                    // earlier stay detached and their out values stay set.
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
            // Only one of the pair found is an error.
            if (dateCondition == null || timeCondition == null)
            {
                return new System.Exception(StringTable.Gx());
            }
            return null;
        }
        /// <summary>
        /// After the base rewrite, text literals wrapped in StringLocalizer's open and close
        /// markers are replaced by their formatted text. This applies only when no SqlCondition
        /// lies on the path to the root, so literals inside WHERE or ON conditions keep their
        /// markers.
        /// </summary>
        public override ColumnDefinitionCollection Rewrite(Statement statement)
        {
            ColumnDefinitionCollection columns = base.Rewrite(statement);
            if (statement is SelectStatement)
            {
                foreach (SqlNode node in ((SqlNode)statement).FindDescendants(typeof(ConstantValue), false))
                {
                    ConstantValue literal = (ConstantValue)node;
                    if (QueryFactory.IsTextType(((SqlNode)literal).DataType))
                    {
                        string text = (string)literal.Value;
                        if (text != null && text.StartsWith(System.Convert.ToString(StringLocalizer.OpenMarker)) && text.EndsWith(System.Convert.ToString(StringLocalizer.CloseMarker)))
                        {
                            bool inCondition = false;
                            for (SqlNode parent = literal; parent != null; parent = parent.ParentNode)
                            {
                                if (parent is SqlCondition)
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
        /// <summary>
        /// Builds a fresh rewriter on the same schemas. The dictionaries start empty, so the clone
        /// can rewrite another statement on its own.
        /// </summary>
        public override object Clone()
        {
            return new RowFilterRewriter(base.GetSchema(), this.schema);
        }
        /// <summary>
        /// Orders columns by PropertyOrder, ascending.
        /// </summary>
        private static int CompareByOrder(ColumnDefinition first, ColumnDefinition second)
        {
            return first.PropertyOrder.CompareTo(second.PropertyOrder);
        }
        /// <summary>
        /// Holds one result column's display values and alias. BuildParameters runs once per data
        /// row through the column's ValueReader.
        /// </summary>
        private sealed class ParameterBuilder
        {
            public string alias;
            public string userId;
            public string groupName;
            public string policyName;
            public Dictionary<string, ConstantValue> BuildParameters(System.Data.DataRow row)
            {
                Dictionary<string, ConstantValue> parameters = new Dictionary<string, ConstantValue>();
                // The three display entries are added only for columns resolved to metadata
                // columns, where policyName is set.
                if (!string.IsNullOrEmpty(this.policyName))
                {
                    parameters.Add(StringTable.dS(), new ConstantValue(this.userId));
                    parameters.Add(StringTable.gX(), new ConstantValue(this.groupName));
                    parameters.Add(StringTable.be(), new ConstantValue(this.policyName));
                }
                // An alias starting with StringTable.GQ() carries assignments. Everything after
                // its first character is appended to StringTable.gx() and parsed as an update
                // statement. Each assigned value is then resolved against the row under its column
                // name, overwriting any earlier entry with the same key. The parse runs on every
                // call.
                if (row != null && this.alias != null && this.alias.StartsWith(StringTable.GQ()))
                {
                    UpdateStatement command = (UpdateStatement)SqlStatementParser.ParseFirstNode(StringTable.gx() + this.alias.Substring(1), false);
                    foreach (ColumnAssignment value in command.ColumnValueCollection)
                    {
                        parameters[value.ColumnName] = value.ValueExpression.Resolve(row);
                    }
                }
                return parameters;
            }
        }
    }
}
