using Sql;

namespace Expressions
{
    /// <summary>
    /// INSERT INTO table (columns) VALUES (values).
    /// </summary>
    public class InsertStatement : Statement
    {
        private TableIdentifier table;
        private ColumnNameList columnNames;
        private ExpressionList values;

        public InsertStatement(TableIdentifier table, ColumnNameList columnNames, ExpressionList values)
        {
            Table = table;
            ColumnNames = columnNames;
            Values = values;
        }

        public InsertStatement(TableIdentifier table, ColumnAssignmentList assignments)
            : this(table, new ColumnNameList(), new ExpressionList())
        {
            foreach (ColumnAssignment assignment in assignments)
            {
                ColumnNames.UnescapeHex(assignment.ColumnName);
                Values.Add((SqlDataSource)assignment.ValueExpression.Clone());
            }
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

        public ColumnNameList ColumnNames
        {
            get { return columnNames; }
            set
            {
                RemoveChild(columnNames);
                AddChild(value);
                columnNames = value;
            }
        }

        public ExpressionList Values
        {
            get { return values; }
            set
            {
                RemoveChild(values);
                AddChild(value);
                values = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            return options.ApplyKeywordCase("insert into ") + Table.ToSql(options) + " (" + ColumnNames.ToSql(options) + ")"
                + options.ApplyKeywordCase(" values ") + "(" + Values.ToSql(options) + ")";
        }

        public override object Clone()
        {
            return new InsertStatement((TableIdentifier)Table.Clone(), (ColumnNameList)ColumnNames.Clone(), (ExpressionList)Values.Clone());
        }
    }
}
