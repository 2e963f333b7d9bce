/*
 * A full SELECT statement node with a select list, FROM list, WHERE, GROUP BY, HAVING, ORDER BY
 * and the Distinct and Transpose flags. Clause setters detach the old node and attach the new one
 * as a child. ToSql appends the clauses in fixed order, taking each keyword from StringTable with
 * keyword case applied, and skips null or empty clauses. Clone deep-copies every clause and both
 * flags.
 */
using System.Text;
using DataAccess;
using Expressions;
using App.Storage.Xml;
using Sql;
using Reporting;

namespace Sql
{
	/// <summary>
	/// Select statement definition.
	/// </summary>
    public class SelectStatement : Statement
    {
        private SelectColumnCollection selectColumnList;

		private JoinTableCollection selectTableList;
		
		private SqlCondition where;

		private bool distinct;

		private bool transpose;
		
		private ExpressionList groupBy;

        private OrderByList orderBy;

        private SqlCondition having;

		/// <summary>
		/// Creates a select statement on a single table.
		/// </summary>
		public SelectStatement(SelectColumnCollection selectColumnList, DerivedTable selectTable, SqlCondition cond)
			: this(selectColumnList, new JoinTableCollection(new JoinTable(selectTable)), cond, null, null, null)
		{}

        /// <summary>
        /// Wraps the single table in a one-entry JoinTableCollection.
        /// </summary>
        public SelectStatement(SelectColumnCollection selectColumnList, DerivedTable selectTable, SqlCondition cond, ExpressionList gbColumns, OrderByList order, SqlCondition having)
            : this(selectColumnList, new JoinTableCollection(new JoinTable(selectTable)), cond, gbColumns, order, having)
        { }

		/// <summary>
		/// Creates a select statement on a list of tables.
		/// </summary>
		public SelectStatement(SelectColumnCollection selectColumnList, JoinTableCollection selectTableList, SqlCondition cond)
            : this(selectColumnList, selectTableList, cond, null, null, null)
		{}

        /// <summary>
        /// Each clause is stored through its property setter. WHERE, GROUP BY, ORDER BY and HAVING
        /// may be null, and ToSql skips them in that case.
        /// </summary>
        public SelectStatement(SelectColumnCollection selectColumnList, JoinTableCollection selectTableList, SqlCondition cond, ExpressionList gbColumns, OrderByList order, SqlCondition having)
		{
            SelectColumnList = selectColumnList;
			SelectTableList = selectTableList;
			Where = cond;
            GroupBy = gbColumns;
            OrderBy = order;
            Having = having;
		}

		/// <summary>
		/// Specifies the column to be selected.
		/// </summary>
        public SelectColumnCollection SelectColumnList
		{
			get { return selectColumnList; }
			set
			{
                SqlNode OldNode = selectColumnList;
				RemoveChild(OldNode);
				AddChild(value);
                selectColumnList = value;
			}
		}

		/// <summary>
		/// Lists the tables concerned in the selection of table data.
		/// </summary>
		public JoinTableCollection SelectTableList
		{
			get { return selectTableList; }
			set
			{
                SqlNode OldNode = selectTableList;
				RemoveChild(OldNode);
				AddChild(value);
				selectTableList = value;
			}
		}

		/// <summary>
		/// Filtering expression.
		/// </summary>
		public SqlCondition Where
		{
			get { return where; }
			set
			{
                SqlNode OldNode = where;
				RemoveChild(OldNode);
				AddChild(value);
				where = value;
			}
		}

        public bool Distinct
		{
			get { return distinct; }
			set	{ distinct = value; }
		}

		public bool Transpose
		{
			get { return transpose; }
			set	{ transpose = value; }
		}

        public ExpressionList GroupBy
        {
            get { return groupBy; }
            set
            {
                SqlNode OldNode = groupBy;
                RemoveChild(OldNode);
                AddChild(value);
                groupBy = value;
            }
        }

        public OrderByList OrderBy
        {
            get { return orderBy; }
            set
            {
                SqlNode OldNode = orderBy;
                RemoveChild(OldNode);
                AddChild(value);
                orderBy = value;
            }
        }

        public SqlCondition Having
        {
            get { return having; }
            set
            {
                SqlNode OldNode = having;
                RemoveChild(OldNode);
                AddChild(value);
                having = value;
            }
        }

		/// <see cref="SqlNode.ToSql"/>
        public override string ToSql(SqlOptions Context)
        {
			StringBuilder Result = new StringBuilder();
            Result.Append(Context.ApplyKeywordCase(StringTable.GetText622()));
			// Transpose affects output only for RenlazaProvider.
			if (transpose && Context.SqlDialect == ProviderKind.RenlazaProvider)
			{
				Result.Append(Context.ApplyKeywordCase(StringTable.GetText623()));
			}

			if (distinct)
			{
				Result.Append(Context.ApplyKeywordCase(StringTable.GetText624()));
			}
			
			// When NoParameters is set in SqlDialectVariants, the select list and FROM list are
			// rendered with UseParameter switched off.
			SqlOptions ContextForPredicate = Context;
			if ((Context.SqlDialectVariants & ParseOptions.NoParameters) != 0)
			{
				ContextForPredicate.UseParameter = false;
			}
			Result.Append(SelectColumnList.ToSql(ContextForPredicate)).Append(Context.ApplyKeywordCase(StringTable.GetText625())).Append(SelectTableList.ToSql(ContextForPredicate));

            // WHERE is omitted when it is absent or when it renders to text of length zero.
            string WhereClause = StringTable.GetText7();
			if (Where != null)
			{
				WhereClause = Where.ToSql(Context);
			}
			if (WhereClause.Length > 0)
			{
				Result.Append(Context.ApplyKeywordCase(StringTable.GetText626())).Append(WhereClause);
			}

            if (GroupBy != null && GroupBy.Count > 0)
            {
                Result.Append(Context.ApplyKeywordCase(StringTable.GetText627()));
                ContextForPredicate = Context;
                Result.Append(GroupBy.ToSql(ContextForPredicate));
            }

            if (Having != null)
            {
                ContextForPredicate = Context;
                Result.Append(Context.ApplyKeywordCase(StringTable.GetText628()));
                Result.Append(Having.ToSql(ContextForPredicate));
            }

            // For the four dialects named here, ORDER BY is rendered with UseColumnAlias on.
            // Unqualified ColumnRefs then print the matching select column's quoted alias.
            if (OrderBy != null && OrderBy.Count > 0)
            {
                ContextForPredicate = Context;
                if (Context.SqlDialect == ProviderKind.MsSqlProvider || Context.SqlDialect == ProviderKind.PostgreSqlProvider
                    || Context.SqlDialect == ProviderKind.MySqlProvider || Context.SqlDialect == ProviderKind.OracleProvider)
                {
                    ContextForPredicate.UseColumnAlias = true;
                }
                Result.Append(ContextForPredicate.ApplyKeywordCase(StringTable.GetText629()));
                Result.Append(OrderBy.ToSql(ContextForPredicate));
            }
            return Result.ToString();
		}

        /// <see cref="SqlNode.Clone()"/>
        public override object Clone()
        {
            // Copies through the three-argument constructor, then sets the remaining clauses and
            // flags, each cloned or left null.
            SelectStatement SelectClone = new SelectStatement(
                (SelectColumnCollection)SelectColumnList.Clone(),
                (JoinTableCollection)SelectTableList.Clone(),
                (SqlCondition)QueryFactory.CloneOrNull(Where)
                );
            SelectClone.Distinct = Distinct;
            SelectClone.Transpose = Transpose;
            SelectClone.GroupBy = (ExpressionList)QueryFactory.CloneOrNull(GroupBy);
            SelectClone.OrderBy = (OrderByList)QueryFactory.CloneOrNull(OrderBy);
            SelectClone.Having = (SqlCondition)QueryFactory.CloneOrNull(Having);
			return SelectClone;
        }
    }
}
