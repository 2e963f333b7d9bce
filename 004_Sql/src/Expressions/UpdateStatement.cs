using Sql;

namespace Expressions
{
    /// <summary>
    /// UPDATE table SET assignments [WHERE condition].
    /// </summary>
    public class UpdateStatement : Statement
    {
        private TableIdentifier table;
        private ColumnAssignmentList columnValueCollection;
        private SqlCondition where;

        public UpdateStatement(TableIdentifier table, ColumnAssignmentList columnValueCollection, SqlCondition where)
        {
            Table = table;
            ColumnValueCollection = columnValueCollection;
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

        public ColumnAssignmentList ColumnValueCollection
        {
            get { return columnValueCollection; }
            set
            {
                RemoveChild(columnValueCollection);
                AddChild(value);
                columnValueCollection = value;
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
            string sql = options.ApplyKeywordCase("update ") + Table.ToSql(options) + options.ApplyKeywordCase(" set ") + ColumnValueCollection.ToSql(options);
            if (Where != null)
                sql += options.ApplyKeywordCase(" where ") + Where.ToSql(options);
            return sql;
        }

        public override object Clone()
        {
            return new UpdateStatement((TableIdentifier)Table.Clone(), (ColumnAssignmentList)ColumnValueCollection.Clone(), (SqlCondition)QueryFactory.CloneOrNull(Where));
        }
    }
}
