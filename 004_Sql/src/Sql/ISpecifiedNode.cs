using Expressions;

namespace Sql
{
    /// <summary>
    /// ALTER TABLE table ADD items (Standard) or DROP items (Legacy).
    /// </summary>
    public class ISpecifiedNode : Statement
    {
        private TableIdentifier table;
        private BoolOption mode;
        private SqlListExpression items;

        public ISpecifiedNode(TableIdentifier table, BoolOption mode, SqlListExpression items)
        {
            this.table = table;
            this.mode = mode;
            this.items = items;
            AddChild(table);
            AddChild(items);
        }

        public TableIdentifier Table
        {
            get { return table; }
        }

        public BoolOption SpecType
        {
            get { return mode; }
        }

        public SqlListExpression Items
        {
            get { return items; }
        }

        public override string ToSql(SqlOptions options)
        {
            return options.ApplyKeywordCase("alter table ") + table.ToSql(options)
                + options.ApplyKeywordCase(mode == BoolOption.Standard ? " add " : " drop ") + items.ToSql(options);
        }

        public override object Clone()
        {
            return new ISpecifiedNode((TableIdentifier)table.Clone(), mode, (SqlListExpression)items.Clone());
        }
    }
}
