using Expressions;
using Sql;

namespace Mapping
{
    /// <summary>
    /// One column definition of a CREATE TABLE or ALTER TABLE ADD: name, type, constraints
    /// (Flag1 nullable, Flag2 primary key, Flag4 unique) and default value.
    /// </summary>
    public class cx : SqlNode
    {
        private string columnName;
        private DataTypeExpression columnDataType;
        private ColumnFlags constraints;
        private SqlNode defaultValue;

        public cx(string columnName, DataTypeExpression columnDataType, ColumnFlags constraints, ConstantValue defaultValue)
        {
            ColumnName = columnName;
            ColumnDataType = columnDataType;
            Constraints = constraints;
            Default = defaultValue;
        }

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public DataTypeExpression ColumnDataType
        {
            get { return columnDataType; }
            set
            {
                RemoveChild(columnDataType);
                AddChild(value);
                columnDataType = value;
            }
        }

        public ColumnFlags Constraints
        {
            get { return constraints; }
            set { constraints = value; }
        }

        public SqlNode Default
        {
            get { return defaultValue; }
            set
            {
                RemoveChild(defaultValue);
                AddChild(value);
                defaultValue = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            string sql = QuoteIdentifier(ColumnName, options) + " " + ColumnDataType.ToSql(options);
            if ((Constraints & ColumnFlags.Flag1) == 0)
                sql += options.ApplyKeywordCase(" not null");
            if ((Constraints & ColumnFlags.Flag2) != 0)
                sql += options.ApplyKeywordCase(" primary key");
            if ((Constraints & ColumnFlags.Flag4) != 0)
                sql += options.ApplyKeywordCase(" unique");
            if (Default != null)
            {
                SqlOptions literal = options;
                literal.UseParameter = false;
                sql += options.ApplyKeywordCase(" default ") + Default.ToSql(literal);
            }
            return sql;
        }

        public override object Clone()
        {
            return new cx(ColumnName, (DataTypeExpression)ColumnDataType.Clone(), Constraints, (ConstantValue)QueryFactory.CloneOrNull(Default));
        }
    }
}
