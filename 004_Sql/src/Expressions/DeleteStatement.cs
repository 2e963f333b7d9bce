using Sql;

namespace Expressions
{
    /// <summary>
    /// DELETE FROM table [WHERE condition].
    /// </summary>
    public class DeleteStatement : Statement
    {
        private TableIdentifier table;
        private SqlCondition where;

        public DeleteStatement(TableIdentifier table, SqlCondition where)
        {
            Table = table;
            Where = where;
        }

        public TableIdentifier Table
        {
            get { return table; }
            set
            {
                RemoveChild(table);
                AddChild(value);
                table = value;
            }
        }

        public SqlCondition Where
        {
            get { return where; }
            set
            {
                RemoveChild(where);
                AddChild(value);
                where = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            string sql = options.ApplyKeywordCase("delete from ") + Table.ToSql(options);
            if (Where != null)
                sql += options.ApplyKeywordCase(" where ") + Where.ToSql(options);
            return sql;
        }

        public override object Clone()
        {
            return new DeleteStatement((TableIdentifier)Table.Clone(), (SqlCondition)QueryFactory.CloneOrNull(Where));
        }
    }
}
