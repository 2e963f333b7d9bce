/*
 * Rewrites parsed SQL statements against a DatabaseSchema. Table and column names take their
 * schema spellings, select columns get unique aliases, wildcard columns are expanded, and each
 * column reference is tied to a table source and given a type. One instance is one scope:
 * tableSources maps aliases from the FROM list to tables or derived queries, and resultColumns
 * collects the output columns, which Rewrite returns for a select. Nested selects are rewritten by
 * RewriteQueries in clones with empty collections, so their names stay separate, and subclasses
 * adjust behavior through the virtual methods and the OnTableSourceAdded hook.
 */
namespace Expressions {
    using System;
    using Reporting;
    using System.Collections.Generic;
    public class QueryRewriter : ICloneable {

        #region Fields

        private App.Storage.Xml.DatabaseSchema schema;
        /// <summary>
        /// Keyed by alias. Each entry's ParameterType is either a TableIdentifier for a schema
        /// table or a SelectStatement for a derived query, and only entries whose Value is null are
        /// considered when matching unqualified columns.
        /// </summary>
        private TableSourceCollection tableSources = new TableSourceCollection();
        /// <summary>
        /// Output columns of the select being rewritten, looked up by name and filled by
        /// AssignColumnAlias in select-list order.
        /// </summary>
        private ColumnDefinitionCollection resultColumns = new ColumnDefinitionCollection();

        #endregion

        #region Constructors

        public QueryRewriter(App.Storage.Xml.DatabaseSchema databaseSchema) {
            schema = databaseSchema;
        }

        #endregion

        #region Methods

        #region Protected Methods

        protected App.Storage.Xml.DatabaseSchema GetSchema() {
            return schema;
        }

        protected TableSourceCollection GetTableSources() {
            return tableSources;
        }

        protected ColumnDefinitionCollection GetResultColumns() {
            return resultColumns;
        }

        /// <summary>
        /// 在当前上下文的副本中重写节点所包含的每个子查询。
        /// </summary>
        protected void RewriteQueries(Sql.SqlNode node) {
            // Every SelectStatement under the node is rewritten by its own clone, which starts
            // with no table sources or result columns. Clone builds a plain QueryRewriter, so a
            // subclass must override Clone for its overrides to apply inside subqueries.
            if (node == null) {
                return;
            }

            foreach (Sql.SelectStatement subquery in node.FindDescendants(typeof(Sql.SelectStatement), true)) {
                QueryRewriter context = (QueryRewriter)Clone();
                context.Rewrite(subquery);
            }
        }

        /// <summary>
        /// 将当前列引用规范化为正确的别名和正确的列名称。
        /// </summary>
        protected virtual void ResolveColumn(Sql.ColumnRef column, bool allowResultAlias) {
            string tableName = null;
            // For an unqualified reference, with allowResultAlias, a name that matches a result
            // column means that column and gets no table reference; otherwise exactly one table
            // source must supply the name. Example: with sources A (ID, NAME) and B (ID), NAME
            // binds to A, ID matches twice and throws, and a name in neither throws with extra
            // Data entries.
            if (column.TableRef == null) {
                if (allowResultAlias && GetResultColumns().Contains(column.ColumnName)) {
                    column.ColumnName = GetResultColumns()[column.ColumnName].Name;
                    return;
                }
                foreach (TypedParameter source in GetTableSources()) {
                    if (source.Value == null) {
                        bool isTable = source.ParameterType as Sql.TableIdentifier != null;
                        bool isQuery = source.ParameterType as Sql.SelectStatement != null;
                        // A source supplies the column when its schema table contains it or its
                        // derived query has a select column whose alias or substituted alias
                        // matches.
                        if (isTable && GetSchema().Tables.Find(((Sql.TableIdentifier) source.ParameterType).TableName).Columns.Contains(column.ColumnName)
                            || isQuery && FindSelectColumn((Sql.SelectStatement) source.ParameterType, column.ColumnName) != null) {
                            if (tableName != null) {
                                throw new QueryException(StringTable.io(), column.ColumnName);
                            }
                            tableName = source.Name;
                        }
                    }
                }
                if (tableName == null) {
                    QueryException error = new QueryException(StringTable.iP(), column.ColumnName);
                    error.Data[StringTable.ev()] = StringTable.ip();
                    error.Data[StringTable.iQ()] = new object[] {column.ColumnName};
                    throw error;
                } else {
                    column.TableRef = new Sql.TableIdentifier(tableName);
                }
            } else {
                tableName = column.TableRef.TableName;
            }
            // A qualified reference must name a registered alias; otherwise a QueryException is
            // thrown.
            if (!GetTableSources().Contains(tableName)) {
                throw new QueryException(StringTable.iq(), tableName);
            }
            Sql.TableIdentifier table = GetTableSources()[tableName].ParameterType as Sql.TableIdentifier;
            Sql.SelectStatement query = GetTableSources()[tableName].ParameterType as Sql.SelectStatement;

            // When the reference names the schema table itself, the schema's spelling replaces it;
            // an alias that differs from the table name is left as written.
            if (table != null && DataAccess.NameComparer.A(column.TableRef.TableName, table.TableName)) {
                column.TableRef.TableName = table.TableName;
            }
            string columnName = column.ColumnName;
            // For a schema table, the column name is normalized through GetColumnName and the type
            // comes from the schema column. For a derived query, the name becomes the select
            // column's substituted alias if it has one, else its alias, and the type comes from
            // that select column.
            if (table != null) {
                columnName = GetSchema().GetColumnName(table.TableName, columnName);
                column.Type = GetSchema().Tables.Find(table.TableName).Columns.Find(columnName).ColumnType;
            } else if (query != null) {
                Sql.SelectColumn selectColumn = FindSelectColumn(query, columnName);
                if (selectColumn == null) {
                    throw new App.Storage.Xml.SchemaException(StringTable.iR(), columnName);
                } else {
                    columnName = selectColumn.SubstitutedAlias ?? selectColumn.Alias;
                    column.Type = selectColumn.DataType;
                }
            }
            column.ColumnName = columnName;
        }

        /// <summary>
        /// Returns the first select column whose alias or substituted alias matches under
        /// NameComparer.A, or null when none does.
        /// </summary>
        private Sql.SelectColumn FindSelectColumn(Sql.SelectStatement query, string name) {
            foreach (Sql.SelectColumn selectColumn in query.SelectColumnList) {
                if (DataAccess.NameComparer.A(name, selectColumn.Alias) || DataAccess.NameComparer.A(name, selectColumn.SubstitutedAlias)) {
                    return selectColumn;
                }
            }
            return null;
        }

        /// <summary>
        /// 将语句中的数据项分析为正确的列名称。
        /// </summary>
        protected void ResolveColumns(Sql.SqlNode node, bool allowResultAlias) {
            if (node == null) {
                return;
            }
            // All ColumnRef nodes are collected before any is resolved. A null node is ignored,
            // since WHERE, ORDER BY, GROUP BY and HAVING may be absent.
            Sql.SqlNode[] columns = node.FindDescendants(typeof(Sql.ColumnRef), true);
            foreach (Sql.ColumnRef column in columns) {
                ResolveColumn(column, allowResultAlias);
            }
        }

        /// <summary>
        /// 根据选择列的数据类型和所涉及的数据库列的合并信息，将新选择列添加到上下文中。
        /// </summary>
        private void AddResultColumn(Sql.SelectColumn selectColumn) {
            // The result column is named by the select alias. Only a plain column reference on a
            // real table carries schema details, and it is optional when it belongs to the table's
            // primary key columns.
            ColumnDefinition definition = new ColumnDefinition();
            definition.Name = selectColumn.Alias;
            definition.Table = selectColumn.Node.DataType;
            Sql.ColumnRef column = selectColumn.Node as Sql.ColumnRef;
            if (column != null) {
                // column.TableRef was set by the ResolveColumns call that AssignColumnAlias makes
                // just before this, so the lookup by alias finds the source; derived-query sources
                // get no schema details.
                Sql.TableIdentifier table = GetTableSources()[column.TableRef.TableName].ParameterType as Sql.TableIdentifier;
                if (table != null) {
                    definition.Operator = GetSchema().Tables.Find(table.TableName);
                    definition.Expression = definition.Operator.Columns.Find(column.ColumnName);
                    if (definition.Operator.PrimaryIndex != null && definition.Operator.PrimaryIndex.Columns.Contains(column.ColumnName)) {
                        definition.IsOptional = true;
                    }
                }
            }

            GetResultColumns().Add(definition);
        }

        private void AddJoinedTableSources(Sql.JoinTable joinTable) {
            if (joinTable.SelectTable != null) {
                // The nested join is registered before this table, so an ON condition resolved in
                // AddTableSource can refer to tables earlier in the chain but not to later ones.
                AddJoinedTableSources(joinTable.SelectTable);
            }
            AddTableSource(joinTable);
        }

        /// <summary>
        /// 将带通配符的列名展开为匹配的选择列。
        /// </summary>
        protected virtual IList<Sql.SelectColumn> ExpandWildcard(TypedParameter source, string pattern) {
            //extended metadata syntax, example: *, T.*
            IList<Sql.SelectColumn> alist = null;
            // A name without * or ? is not a wildcard and gets null, which the caller treats as no
            // expansion. A wildcard that matches nothing returns an empty list and still replaces
            // the original column. Example: pattern A* on a source T with columns AB, AC and B
            // yields T.AB and T.AC.
            if (pattern.IndexOf('*') >= 0 || pattern.IndexOf('?') >= 0) {
                alist = new List<Sql.SelectColumn>();
                Sql.TableIdentifier tMd = source.ParameterType as Sql.TableIdentifier;
                Sql.SelectStatement stMd = source.ParameterType as Sql.SelectStatement;
                if (tMd != null) {
                    foreach (App.Storage.Xml.ColumnDefinition tableColumn in GetSchema().Tables.Find(tMd.TableName).Columns) {
                        if (App.Storage.Xml.Helpers.MatchGlobPattern(tableColumn.Name, pattern)) {
                            alist.Add(new Sql.SelectColumn(new Sql.ColumnRef(new Sql.TableIdentifier(source.Name), tableColumn.Name)));
                        }
                    }
                } else if (stMd != null) {
                    foreach (Sql.SelectColumn queryColumn in stMd.SelectColumnList) {
                        if (App.Storage.Xml.Helpers.MatchGlobPattern(queryColumn.Alias, pattern)) {
                            alist.Add(new Sql.SelectColumn(new Sql.ColumnRef(new Sql.TableIdentifier(source.Name), queryColumn.Alias)));
                        }
                    }
                }
            }
            return alist;
        }

        /// <summary>
        /// 将当前联接表规范化为正确的别名和正确的表名称，并将其添加到当前上下文。
        /// </summary>
        protected virtual void AddTableSource(Sql.JoinTable joinTable) {
            // Only schema tables are renamed here; a derived table keeps its reference.
            Sql.TableIdentifier tm = joinTable.TableRef.Table as Sql.TableIdentifier;
            if (tm != null) {
                //表名查找
                tm.TableName = GetSchema().GetTableName(tm.TableName);
            }
            string alias = joinTable.TableRef.Alias;
            // Without an alias, a schema table is keyed by its name. A derived table gets the
            // StringTable.ir() prefix followed by the first unused counter from 0, written back
            // onto the join.
            if (alias == null) {
                if (tm != null) {
                    alias = tm.TableName;
                } else {
                    int i = 0;
                    while (true) {
                        alias = StringTable.ir() + i.ToString();
                        if (!tableSources.Contains(alias)) {
                            break;
                        } else {
                            i++;
                        }
                    }
                    joinTable.TableRef.Alias = alias;
                }
            }
            // A repeated alias in one scope raises a QueryException; this includes the same table
            // joined twice without aliases.
            if (GetTableSources().Contains(alias)) {
                throw new QueryException(StringTable.iS(), alias);
            }
            GetTableSources().Add(new TypedParameter(alias, joinTable.TableRef.Table));

            // The ON condition is resolved with result aliases allowed, against the sources
            // registered so far.
            if (joinTable.ConditionalExpression != null) {
                ResolveColumns(joinTable.ConditionalExpression, true);
            }
        }

        /// <summary>
        /// 规范化列名的信息, 并且根据选择列的数据类型将新选择列添加到上下文中。
        /// </summary>
        protected virtual void AssignColumnAlias(Sql.SelectColumn selectColumn) {
            // An unnamed column takes its column name, or the StringTable.@is() name for an
            // expression, with 2, 3 and so on appended until the name is unused: two unaliased ID
            // columns become ID and ID2. An explicit alias that repeats an existing result column
            // raises a QueryException.
            string name = selectColumn.Alias;
            if (name == null) {
                string baseName = null;
                Sql.ColumnRef node = selectColumn.Node as Sql.ColumnRef;
                if (baseName == null) {
                    if (node != null) {
                        baseName = node.ColumnName;
                    } else {
                        baseName = StringTable.@is();
                    }
                }
                int j = 1; // 迭代次数
                do {
                    if (j > 1) {
                        name = baseName + Convert.ToString(j, System.Globalization.CultureInfo.InvariantCulture);
                    } else {
                        name = baseName;
                    }
                    j++;
                } while (GetResultColumns().Contains(name));
                selectColumn.Alias = name;
            }
            if (GetResultColumns().Contains(selectColumn.Alias)) {
                throw new QueryException(StringTable.iT(), selectColumn.Alias);
            }
            // Resolved with result aliases disallowed, so select expressions bind only to table
            // sources; the result column is added after resolution.
            ResolveColumns(selectColumn, false);
            AddResultColumn(selectColumn);
        }

        /// <summary>
        /// Hook that RewriteSelect calls for every join table after all columns are resolved; does
        /// nothing here.
        /// </summary>
        protected virtual void OnTableSourceAdded(Sql.JoinTable joinTable) {
        }

        private ColumnDefinitionCollection RewriteSelect(Sql.SelectStatement query) {
            // Nested queries in each FROM entry are rewritten first, so their select columns have
            // aliases before this scope matches or expands names from them.
            foreach (Sql.JoinTable joinTable in query.SelectTableList) {
                RewriteQueries(joinTable);
                AddJoinedTableSources(joinTable);
            }
            
            List<Sql.SelectColumn> columnsToAdd = new List<Sql.SelectColumn>();
            List<Sql.SelectColumn> columnsToRemove = new List<Sql.SelectColumn>();
            foreach (Sql.SelectColumn selectColumn in query.SelectColumnList) {
                Sql.ColumnRef ck = selectColumn.Node as Sql.ColumnRef;
                if (ck != null) {
                    bool resolved = false;
                    foreach (TypedParameter tableSource in GetTableSources()) {
                        // An unqualified wildcard is tried against every source and a qualified
                        // one only against the matching alias, so * expands to the columns of all
                        // sources in registration order.
                        if (ck.TableRef == null || DataAccess.NameComparer.A(ck.TableRef.TableName, tableSource.Name) ) {
                        IList<Sql.SelectColumn> expanded = ExpandWildcard(tableSource, ck.ColumnName);
                        if (expanded != null) {
                            resolved = true;
                            foreach (Sql.SelectColumn subColumn in expanded) {
                                // The original alias passes to the expanded columns only when it
                                // starts with the StringTable.it() prefix; otherwise they are
                                // named later by AssignColumnAlias.
                                if(selectColumn.Alias != null && selectColumn.Alias.StartsWith(StringTable.it())) {
                                    subColumn.Alias = selectColumn.Alias;
                                }
                                columnsToAdd.Add(subColumn);
                            }
                        }
                        }
                    }
                    if (resolved) {
                        columnsToRemove.Add(selectColumn);
                    }
                }
            }
            // Changes are applied after the scan, since the list is being enumerated during it.
            // Expanded columns are appended at the end of the select list, not at the position of
            // the wildcard.
            foreach (Sql.SelectColumn selectColumn in columnsToRemove) {
                query.SelectColumnList.Remove(selectColumn);
            }
            foreach (Sql.SelectColumn selectColumn in columnsToAdd) {
                query.SelectColumnList.Add(selectColumn);
            }
            foreach (Sql.SelectColumn selectColumn in query.SelectColumnList) {
                AssignColumnAlias(selectColumn);
            }
            // WHERE, ORDER BY, GROUP BY and HAVING may use result aliases; subqueries in WHERE are
            // rewritten after its own columns are resolved.
            ResolveColumns(query.Where, true);
            RewriteQueries(query.Where);
            ResolveColumns(query.OrderBy, true);
            ResolveColumns(query.GroupBy, true);
            ResolveColumns(query.Having, true);
            // A GROUP BY that is present but empty is filled with every select column that
            // contains no SqlFunctionCall, cloned so the select list and GROUP BY do not share
            // nodes.
            if (query.GroupBy != null && query.GroupBy.Count == 0) {
                foreach (Sql.SelectColumn selectColumn in query.SelectColumnList) {
                    if (selectColumn.Node.FindDescendants(typeof(SqlFunctionCall), true).Length == 0) {
                        query.GroupBy.Add((Sql.ColumnRef)selectColumn.Node.Clone());
                    }
                }
            }            
            // The hook sees each join chain from the listed entry down through its SelectTable
            // links.
            foreach (Sql.JoinTable joinTable in query.SelectTableList) {
                List<Sql.JoinTable> chain = new List<Sql.JoinTable>();
                for (Sql.JoinTable current = joinTable; current != null; current = current.SelectTable) {
                    chain.Add(current);
                }
                foreach (Sql.JoinTable current in chain) {
                    OnTableSourceAdded(current);
                }
            }
        
            // Result columns with no type yet take the select column's data type, now that all
            // references are resolved.
            foreach (Sql.SelectColumn selectColumn in query.SelectColumnList) {
                ColumnDefinition definition = GetResultColumns()[selectColumn.Alias];
                if (definition.Table == 0) {
                    definition.Table = selectColumn.DataType;
                }
            }
            
            // For the MsJetProvider provider kind, a join whose ON condition names more than one
            // table besides the joined one is restructured. The rest of the chain is cloned into a
            // subquery used as a derived table under the StringTable.iU() alias. Column references
            // to derived tables inside it are pointed at that alias and at a matching subquery
            // column, added with the StringTable.iu() prefix and a counter when none exists, and
            // the subquery is then rewritten in a clone.
            if (schema.GetSource().ProviderKind == Sql.ProviderKind.MsJetProvider) {
                foreach (Sql.JoinTable source in query.SelectTableList) {
                    for (Sql.JoinTable current = source; current != null; current = current.SelectTable) {
                        string alias = current.TableRef.Alias;
                        Sql.TableIdentifier table = current.TableRef.Table as Sql.TableIdentifier;
                        if (alias == null) {
                            if (table != null) {
                                alias = table.TableName;
                            } else {
                                alias = ((Sql.TableIdentifier) current.TableRef.Table).TableName;
                            }
                        }
                        // A table name repeated in the condition is stored once, so the count
                        // below is the number of distinct other tables.
                        Dictionary<string, string> referencedTables = new Dictionary<string, string>(DataAccess.ComparerFactory.A());
                        if (current.ConditionalExpression != null) {

                            foreach (Sql.SqlNode node in current.ConditionalExpression.FindDescendants(typeof(Sql.ColumnRef))) {
                                Sql.ColumnRef column = (Sql.ColumnRef) node;
                                if (!DataAccess.NameComparer.A(alias, column.TableRef.TableName)) {
                                    referencedTables[column.TableRef.TableName] = column.TableRef.TableName;
                                }
                            }
                            if (referencedTables.Count > 1) {
                                int auxIndex = 0;
                                Sql.SelectStatement subquery = new Sql.SelectStatement(new Sql.SelectColumnCollection(), new Sql.JoinTableCollection() { (Sql.JoinTable)source.SelectTable.Clone() }, null);
                                source.SelectTable = new Sql.JoinTable(new Sql.DerivedTable(subquery, StringTable.iU()));
                                foreach (Sql.SqlNode node in query.FindDescendants(typeof(Sql.ColumnRef), true)) {
                                    Sql.ColumnRef column = (Sql.ColumnRef) node;
                                    foreach (Sql.SqlNode derivedNode in subquery.SelectTableList.FindDescendants(typeof(Sql.DerivedTable), true)) {
                                        Sql.DerivedTable derived = (Sql.DerivedTable) derivedNode;
                                        if (column.TableRef != null) {
                                            string derivedAlias = derived.Alias ?? ((Sql.TableIdentifier) derived.Table).TableName;
                                            if (DataAccess.NameComparer.A(derivedAlias, column.TableRef.TableName)) {
                                                string name = null;
                                                foreach (Sql.SelectColumn subColumn in subquery.SelectColumnList) {
                                                    Sql.ColumnRef subColumnNode = subColumn.Node as Sql.ColumnRef;
                                                    if (subColumnNode != null && DataAccess.NameComparer.A(subColumnNode.ColumnName, column.ColumnName) && DataAccess.NameComparer.A(subColumnNode.TableRef.TableName,
                                                                                                                       derivedAlias)) {
                                                        name = subColumn.Alias;
                                                    }
                                                    
                                                }
                                                if (name == null) {
                                                    name = StringTable.iu() + auxIndex++;
                                                    subquery.SelectColumnList.Add(new Sql.SelectColumn(new Sql.ColumnRef(new Sql.TableIdentifier(derivedAlias), column.ColumnName), name));
                                                }
                                                column.TableRef.TableName = StringTable.iU();
                                                column.ColumnName = name;
                                            }
                                        }
                                    }
                                }
                                RewriteQueries(subquery);
                            }
                        }
                    }
                }
            }
            // This is the context's own collection, so it holds every column added during the
            // rewrite.
            return GetResultColumns();
        }

        private void RewriteCreateView(Sql.CreateViewStatement statement) {
            RewriteSelect(statement.SelectStatement);
        }

        /// <summary>
        /// The table name is captured before the table reference is replaced, so column names are
        /// normalized through GetColumnName against the name as written in the statement.
        /// </summary>
        private void RewriteInsert(InsertStatement statement) {
            string tablename = statement.Table.TableName;
            statement.Table = new Sql.TableIdentifier(GetSchema().GetTableName(tablename));
            ColumnNameList columnNames = new ColumnNameList();
            foreach (ColumnExpression name in statement.ColumnNames) {
                columnNames.UnescapeHex(GetSchema().GetColumnName(tablename, name.ColumnName));
            }
            statement.ColumnNames = columnNames;
        }

        private void RewriteUpdate(UpdateStatement statement) {
            string tablename = statement.Table.TableName;
            statement.Table = new Sql.TableIdentifier(GetSchema().GetTableName(tablename));
            // Assignment targets are normalized to schema column names; column references inside
            // the assignments are then resolved against this context's table sources, with result
            // aliases disallowed.
            ColumnAssignmentList updateValues = statement.ColumnValueCollection;
            foreach (ColumnAssignment keyValue in updateValues) {
                keyValue.ColumnName = GetSchema().GetColumnName(tablename, keyValue.ColumnName);
            }
            ResolveColumns(updateValues, false);
            statement.ColumnValueCollection = updateValues;
        }

        public virtual ColumnDefinitionCollection Rewrite(Sql.Statement statement) {
            // A select returns its result columns; CREATE VIEW, INSERT and UPDATE are rewritten in
            // place and return null, and any other statement type is left unchanged and also
            // returns null.
            if (statement == null) {
                throw new ArgumentNullException(StringTable.GetText136());
            }
            Sql.SelectStatement select = statement as Sql.SelectStatement;
            if (select != null) {
                return RewriteSelect(select);
            }
            Sql.CreateViewStatement ss = statement as Sql.CreateViewStatement;
            if (ss != null) {
                RewriteCreateView(ss);
            }
            InsertStatement lsss = statement as InsertStatement;
            if (lsss != null) {
                RewriteInsert(lsss);
            }
            UpdateStatement usss = statement as UpdateStatement;
            if (usss != null) {
                RewriteUpdate(usss);
            }
            return null;
        }

        /// <summary>
        /// 使用相同的数据库架构创建新的实例。
        /// </summary>
        public virtual object Clone() {
            // Only the schema is carried over; table sources and result columns start empty.
            return new QueryRewriter(GetSchema());
        }
        #endregion //Protected Methods

        #endregion //Methods
    }
}
