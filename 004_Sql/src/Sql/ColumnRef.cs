/*
 * Represents a reference to one column, optionally qualified by a table, as a node in the SQL
 * tree, and renders it with dialect-specific rewriting. ToSql walks up ParentNode to find
 * enclosing SelectStatements. Without a table qualifier, it may print a matching select column's
 * alias or expression instead of the name. For PostgreSqlProvider, OracleProvider and
 * MsSqlProvider, it wraps text or boolean columns in StringTable texts depending on whether the
 * column sits in GROUP BY, ORDER BY, HAVING, WHERE or a function call. Type, which callers assign,
 * drives those choices. Resolve reads the value from a DataRow, and Equals matches on table and
 * name.
 */
using System;
using System.Data;
using DataAccess;
using Reporting;
using Expressions;
using App.Storage.Xml;

namespace Sql
{
    /// <summary>
    /// A column reference.
    /// </summary>
    public class ColumnRef : SqlDataSource
    {
        /// <summary>
        /// Null means unqualified, which lets ToSql replace the name with a matching select
        /// column's alias or expression.
        /// </summary>
        private TableIdentifier tableRef;

        private string columnName;

        /// <summary>
        /// Not set by the constructors. Clone copies it, and DataType returns it.
        /// </summary>
        private ColumnDataType type;

        /// <summary>
        /// Usage: ColumnRef("ColumnName")
        /// </summary>
        public ColumnRef(string columnName)
            : this(null, columnName)
        { }

        /// <summary>
        /// Usage: ColumnRef(TableReference, "ColumnName")
        /// </summary>
        public ColumnRef(TableIdentifier tableRef, string columnName)
        {
            // Assigning through the properties registers a non-null table as a child node; a null
            // table leaves the column unqualified.
            TableRef = tableRef;
            ColumnName = columnName;
        }

        /// <summary>
        /// The table reference containing this column.
        /// </summary>
        public TableIdentifier TableRef
        {
            get { return tableRef; }
            set
            {
                // Moves the child registration from the old table to the new one before storing
                // it.
                SqlNode OldNode = tableRef;
                RemoveChild(OldNode);
                AddChild(value);
                tableRef = value;
            }
        }

        /// <summary>
        /// The column name.
        /// </summary>
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        /// <summary>
        /// The concrete column type of the column referenced.
        /// </summary>
        public ColumnDataType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <see cref="SqlNode.ToSql"/>
        public override string ToSql(SqlOptions Context)
        {
            // The base text comes from one of three cases: a StringTable marker when the name is
            // null or equal to that marker; the table text, a StringTable separator and the quoted
            // name when qualified; otherwise a matching select column's text or the quoted name.
            string Result = StringTable.GetText7();
            bool columnAliasOutput = false;
            if (ColumnName == null || ColumnName == StringTable.GetText615())
            {
                Result = StringTable.GetText615();
            }
            else if (TableRef != null)
            {
                Result = TableRef.ToSql(Context) + StringTable.GetText43() + SqlNode.QuoteIdentifier(ColumnName, Context);
            }
            else
            {
                // When UseColumnAlias is set, a match yields the quoted alias and
                // columnAliasOutput becomes true, which later skips the
                // MsSqlProvider/OracleProvider wrapping. Without that option, the matching select
                // column's expression is printed instead.
                Result = FindSelectColumnAlias(Context, Context.UseColumnAlias);
                if (!string.IsNullOrEmpty(Result))
                {
                    columnAliasOutput = Context.UseColumnAlias;
                }
                else
                {
                    Result = SqlNode.QuoteIdentifier(ColumnName, Context);
                }
            }

            // For text columns under these two dialects, the walk up to the nearest
            // SelectStatement decides the wrapping. This node inside GROUP BY gets one wrapper,
            // and an equally printed column in the select list or HAVING of a grouped query gets
            // another. Inside ORDER BY of a non-DISTINCT query, the select column's expression, or
            // the current text, is wrapped.
            if (Context.SqlDialect == ProviderKind.PostgreSqlProvider || Context.SqlDialect == ProviderKind.OracleProvider)
            {
                if (QueryFactory.IsTextType(DataType))
                {
                    bool hasOrderBy = false;
                    for (SqlNode Parent = this; Parent != null; Parent = Parent.ParentNode)
                    {
                        if (Parent is OrderByList)
                        {
                            hasOrderBy = true;
                        }

                        SelectStatement Select = Parent as SelectStatement;
                        if (Select != null)
                        {
                            if (Select.GroupBy != null)
                            {
                                foreach (SqlDataSource Item in Select.GroupBy)
                                {
                                    ColumnRef Column = Item as ColumnRef;
                                    if (this == Column)
                                    {
                                        // This is a reference comparison, so only this exact node
                                        // inside GROUP BY matches. Other nodes that print the same
                                        // fall to the next branch.
                                        Result = Context.ApplyKeywordCase(StringTable.GetText630()) + Result + StringTable.GetText11();
                                    }
                                    else if (Item.ToString() == ToString())
                                    {
                                        // Origin starts at the node recorded by the last alias
                                        // lookup when there is one, so a column printed on behalf
                                        // of a select column is judged by where that original
                                        // sits. Wrapping applies only inside the select list or
                                        // inside HAVING.
                                        for (SqlNode Origin = Context.OriginalNodeInColumnAliasExpand ?? this; Origin != null; Origin = Origin.ParentNode)
                                        {
                                            if (Origin is SelectColumnCollection || Select.Having == Origin)
                                            {
                                                Result = Context.ApplyKeywordCase(StringTable.GetText631()) + Result + StringTable.GetText11();
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // Outside ORDER BY, or in a DISTINCT query, the walk stops at the
                            // first SelectStatement without adding the ORDER BY wrapper.
                            if (!hasOrderBy || Select.Distinct)
                            {
                                break;
                            }
                            Result = Context.ApplyKeywordCase(StringTable.GetText630()) + (FindSelectColumnAlias(Context, false) ?? Result) + StringTable.GetText11();
                            break;
                        }
                    }
                }
            }

            // Under MsSqlProvider and OracleProvider, a TextType column is marked when any equally
            // printed column appears in ORDER BY, GROUP BY, WHERE, HAVING or a function call of
            // any enclosing statement. A BooleanType column on MsSqlProvider is marked when it
            // sits in an ORDER BY item that is not inside a function call. Marked columns are
            // wrapped unless an alias was already printed.
            if (Context.SqlDialect == ProviderKind.MsSqlProvider || Context.SqlDialect == ProviderKind.OracleProvider)
            {
                bool convertToSubstitutedColumnAlias = false;

                if (Type == ColumnDataType.TextType)
                {
                    for (SqlNode Parent = this; Parent != null; Parent = Parent.ParentNode)
                    {
                        SelectStatement Select = Parent as SelectStatement;
                        if (Select != null)
                        {
                            System.Collections.Generic.List<SqlNode> Elements = new System.Collections.Generic.List<SqlNode>();
                            Elements.Add(Select.OrderBy);
                            Elements.Add(Select.GroupBy);
                            Elements.Add(Select.Where);
                            Elements.Add(Select.Having);
                            System.Collections.Generic.List<SqlNode> Scope = Elements;
                            foreach (SelectColumn Column in Select.SelectColumnList)
                            {
                                Scope.AddRange(Select.FindDescendants(typeof(SqlFunctionCall)));
                            }
                            foreach (SqlNode Element in Scope)
                            {
                                if (Element != null)
                                {
                                    foreach (SqlNode Same in Element.FindDescendants(typeof(ColumnRef)))
                                    {
                                        ColumnRef SameColumn = (ColumnRef)Same;
                                        if (NameComparer.AreEqual(SameColumn.ToString(), ToString()))
                                        {
                                            convertToSubstitutedColumnAlias = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (Type == ColumnDataType.BooleanType && Context.SqlDialect == ProviderKind.MsSqlProvider)
                {
                    // A function call met on the way up stops the search. An OrderByItem reached
                    // first marks the column and, when UseColumnAlias is on, replaces the text
                    // with the matching select column's expression.
                    for (SqlNode Parent = this; Parent != null; Parent = Parent.ParentNode)
                    {
                        if (Parent is SqlFunctionCall)
                        {
                            break;
                        }

                        if (Parent is OrderByItem)
                        {
                            if (Context.UseColumnAlias)
                            {
                                string ColumnAlias = FindSelectColumnAlias(Context, false);
                                if (ColumnAlias != null)
                                {
                                    Result = ColumnAlias;
                                }
                            }
                            convertToSubstitutedColumnAlias = true;
                            break;
                        }
                    }
                }

                if (convertToSubstitutedColumnAlias && !columnAliasOutput)
                {
                    if (Context.SqlDialect == ProviderKind.MsSqlProvider)
                    {
                        Result = StringTable.GetText632() + Result + StringTable.GetText633();
                    }
                    else if (Context.SqlDialect == ProviderKind.OracleProvider)
                    {
                        Result = StringTable.GetText634() + Result + StringTable.GetText635();
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Looks up the enclosing select statement for a select column that matches this column.
        /// </summary>
        /// <returns>The quoted alias or the column expression of the matching select column, or null when none matches.</returns>
        private string FindSelectColumnAlias(SqlOptions Context, bool useSubstitutedColumnAlias = false)
        {
            // Records this node in the shared options before searching, even when nothing matches;
            // the PostgreSqlProvider/OracleProvider branch of ToSql reads it back.
            Context.OriginalNodeInColumnAliasExpand = this;

            // Only the nearest enclosing SelectStatement is searched. A column that is itself
            // inside a select list returns null.
            for (SqlNode Parent = this; Parent != null; Parent = Parent.ParentNode)
            {
                if (Parent is SelectColumnCollection)
                {
                    break;
                }

                SelectStatement CurrentSelect = Parent as SelectStatement;
                if (CurrentSelect != null)
                {
                    foreach (SelectColumn Column in CurrentSelect.SelectColumnList)
                    {
                        ColumnRef ChildColumn = Column.Node as ColumnRef;
                        // Precedence makes this (unqualified and name equals alias) or
                        // Equals(column). For example, ORDER BY total matches a column aliased
                        // total, and ORDER BY t.a matches a select column t.a.
                        if (TableRef == null && NameComparer.AreEqual(ColumnName, Column.Alias) || Equals(ChildColumn))
                        {
                            // With useSubstitutedColumnAlias set, the quoted alias is returned,
                            // preferring SubstitutedAlias; otherwise the select column's
                            // expression is rendered.
                            return useSubstitutedColumnAlias ? SqlNode.QuoteIdentifier(Column.SubstitutedAlias ?? Column.Alias, Context) : Column.Node.ToSql(Context);
                        }
                    }
                    break;
                }
            }
            return null;
        }

        /// <see cref="SqlNode.DataType"/>
        public override ColumnDataType DataType
        {
            get { return Type; }
        }

        /// <see cref="SqlNode.GetPrecedence"/>
        protected override XmlElementName GetPrecedence(SqlOptions Context)
        {
            return XmlElementName.Primary;
        }

        /// <summary>
        /// The value is looked up by ColumnName only; the table qualifier plays no part. A stored
        /// ConstantValue is returned as is, and any other value is wrapped with the type derived
        /// from the DataColumn's .NET type.
        /// </summary>
        public override ConstantValue Resolve(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException(StringTable.GetText636());
            }

            if (!row.Table.Columns.Contains(ColumnName))
            {
                throw new Expressions.DataException(StringTable.GetText637(), ColumnName);
            }

            object Result = row[ColumnName];
            ConstantValue CastedResult = Result as ConstantValue;
            if (CastedResult != null)
            {
                return CastedResult;
            }
            return new ConstantValue(Result, ConstantValue.GetColumnDataType(row.Table.Columns[ColumnName].DataType));
        }

        /// <see cref="SqlNode.Equals(object)"/>
        public override bool Equals(object obj)
        {
            ColumnRef CastedColumn = obj as ColumnRef;
            if (CastedColumn == null)
            {
                return false;
            }
            // Equal when both are unqualified, or when both are qualified with tables equal under
            // NameComparer, and the column names also match. So a and t.a are not equal. Type is
            // not compared.
            return (TableRef == null && CastedColumn.TableRef == null || TableRef != null && TableRef.Equals(CastedColumn.TableRef))
                && NameComparer.AreEqual(ColumnName, CastedColumn.ColumnName);
        }

        /// <see cref="SqlNode.Clone()"/>
        public override object Clone()
        {
            // Clones the table qualifier and carries Type over, since the constructors leave Type
            // at its default.
            ColumnRef ExpressionClone = new ColumnRef((TableIdentifier)QueryFactory.CloneOrNull(TableRef), ColumnName);
            ExpressionClone.Type = Type;
            return ExpressionClone;
        }
    }
}
