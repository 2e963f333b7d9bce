using Sql;

namespace Expressions
{
    /// <summary>
    /// The data type of a column definition, written in the type names of the target dialect.
    /// </summary>
    public class DataTypeExpression : SqlNode
    {
        private ColumnDataType sqlDataType;

        public DataTypeExpression(ColumnDataType sqlDataType)
        {
            SqlDataType = sqlDataType;
        }

        public ColumnDataType SqlDataType
        {
            get { return sqlDataType; }
            set { sqlDataType = value; }
        }

        public override ColumnDataType DataType
        {
            get { return sqlDataType; }
        }

        public override string ToSql(SqlOptions options)
        {
            string length = "(" + options.StringMaxCharLen + ")";
            switch (options.SqlDialect)
            {
                case ProviderKind.MsJetProvider:
                    return Pick(options, "text" + length, "text(50)", "memo", "double", "integer", "datetime", "guid", "longbinary", "bit");
                case ProviderKind.MsSqlProvider:
                    return Pick(options, "nvarchar" + length, "nvarchar(50)", "ntext", "float", "int", "datetime", "uniqueidentifier", "image", "bit");
                case ProviderKind.PostgreSqlProvider:
                    return Pick(options, "varchar" + length, "varchar(50)", "text", "numeric", "integer", "timestamp", "uuid", "bytea", "boolean");
                case ProviderKind.MySqlProvider:
                    return Pick(options, "varchar" + length, "varchar(50)", "longtext", "double", "int", "datetime", "char(36)", "longblob", "bit");
                case ProviderKind.OracleProvider:
                    return Pick(options, "nvarchar2" + length, "nvarchar2(50)", "nclob", "number", "number(10)", "date", "char(36)", "blob", "number(1)");
                default:
                    return Pick(options, "string", "shortstring", "text", "number", "number", "date", "uniqueid", "text", "number");
            }
        }

        private string Pick(SqlOptions options, string text, string shortText, string longText, string number, string integer, string date, string uniqueId, string binary, string boolean)
        {
            string name;
            switch (SqlDataType)
            {
                case ColumnDataType.ShortStringType:
                    name = shortText;
                    break;
                case ColumnDataType.TextType:
                    name = longText;
                    break;
                case ColumnDataType.NumberType:
                    name = number;
                    break;
                case ColumnDataType.IntegerType:
                    name = integer;
                    break;
                case ColumnDataType.DateType:
                    name = date;
                    break;
                case ColumnDataType.UniqueIdType:
                    name = uniqueId;
                    break;
                case ColumnDataType.BinaryType:
                    name = binary;
                    break;
                case ColumnDataType.BooleanType:
                    name = boolean;
                    break;
                default:
                    name = text;
                    break;
            }
            return options.ApplyKeywordCase(name);
        }

        public override object Clone()
        {
            return new DataTypeExpression(SqlDataType);
        }
    }
}
