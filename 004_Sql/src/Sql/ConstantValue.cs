using System;
using System.Data;
using System.Globalization;
using System.Text;
using Expressions;

namespace Sql
{
    /// <summary>
    /// A literal value of the syntax tree. With UseParameter it is rendered as a parameter that
    /// is collected in SqlValueParameters, otherwise as a literal of the target dialect.
    /// </summary>
    public class ConstantValue : SqlDataSource
    {
        private object value;
        private ColumnDataType type;

        public ConstantValue(object value)
            : this(value, value == null || value is DBNull ? ColumnDataType.StringType : GetColumnDataType(value.GetType()))
        {
        }

        public ConstantValue(object value, ColumnDataType type)
        {
            this.type = type;
            this.value = ConvertValue(value, type, null);
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public ColumnDataType Type
        {
            get { return type; }
        }

        public override ColumnDataType DataType
        {
            get { return type; }
        }

        public object ValueWithDBNull
        {
            get { return value ?? DBNull.Value; }
        }

        public bool ValueEquals(ConstantValue other, bool ignoreCase)
        {
            if (other == null || value == null || other.value == null)
                return other != null && value == null && other.value == null;
            string text = value as string;
            if (text != null && other.value is string)
                return string.Compare(text, (string)other.value, ignoreCase, CultureInfo.InvariantCulture) == 0;
            byte[] bytes = value as byte[];
            if (bytes != null)
            {
                byte[] otherBytes = other.value as byte[];
                if (otherBytes == null || otherBytes.Length != bytes.Length)
                    return false;
                for (int i = 0; i < bytes.Length; i++)
                    if (bytes[i] != otherBytes[i])
                        return false;
                return true;
            }
            return value.Equals(ConvertValue(other.value, type, null));
        }

        public override ConstantValue Resolve(DataRow row)
        {
            return this;
        }

        public override string ToSql(SqlOptions options)
        {
            if (value == null)
                return options.ApplyKeywordCase("null");
            if (options.UseParameter)
                return ParameterPrefix(options.SqlDialect) + AddParameter(options);
            return FormatLiteral(options);
        }

        private static string ParameterPrefix(ProviderKind dialect)
        {
            switch (dialect)
            {
                case ProviderKind.MySqlProvider:
                    return StringTable.GetText111();
                case ProviderKind.OracleProvider:
                    return StringTable.GetText112();
                default:
                    return StringTable.GetText109();
            }
        }

        /// <summary>
        /// Parameters are named p0, p1, ... in the order they are added; with RecycleParameter an
        /// equal value already collected is used again under its name.
        /// </summary>
        private string AddParameter(SqlOptions options)
        {
            if (options.RecycleParameter)
            {
                foreach (var pair in options.SqlValueParameters)
                {
                    if (pair.Value != null && pair.Value.GetType() == value.GetType() && ValueEquals(new ConstantValue(pair.Value, type), false))
                        return pair.Key;
                }
            }
            string name = "p" + options.SqlValueParameters.Count.ToString(CultureInfo.InvariantCulture);
            options.SqlValueParameters[name] = value;
            return name;
        }

        private string FormatLiteral(SqlOptions options)
        {
            ProviderKind dialect = options.SqlDialect;
            if (value is bool)
            {
                bool flag = (bool)value;
                if (dialect == ProviderKind.RenlazaProvider || dialect == ProviderKind.PostgreSqlProvider)
                    return options.ApplyKeywordCase(flag ? "true" : "false");
                return flag ? "1" : "0";
            }
            if (value is DateTime)
            {
                string date = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                switch (dialect)
                {
                    case ProviderKind.RenlazaProvider:
                    case ProviderKind.MsJetProvider:
                        return "#" + date + "#";
                    case ProviderKind.OracleProvider:
                        return "to_date('" + date + "', 'YYYY-MM-DD HH24:MI:SS')";
                    default:
                        return "'" + date + "'";
                }
            }
            if (value is Guid)
            {
                if (dialect == ProviderKind.RenlazaProvider)
                    return "{" + value.ToString() + "}";
                return "'" + value.ToString() + "'";
            }
            byte[] bytes = value as byte[];
            if (bytes != null)
            {
                StringBuilder hex = new StringBuilder(bytes.Length * 2);
                foreach (byte b in bytes)
                    hex.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                switch (dialect)
                {
                    case ProviderKind.PostgreSqlProvider:
                        return "'\\x" + hex + "'";
                    case ProviderKind.OracleProvider:
                        return "hextoraw('" + hex + "')";
                    default:
                        return "0x" + hex;
                }
            }
            IFormattable number = value as IFormattable;
            if (number != null && !(value is string))
                return number.ToString(null, CultureInfo.InvariantCulture);
            return "'" + System.Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }

        protected override XmlElementName GetPrecedence(SqlOptions options)
        {
            return XmlElementName.Primary;
        }

        public override object Clone()
        {
            return new ConstantValue(value, type);
        }

        #region Type conversion

        public static Type GetClrType(ColumnDataType type)
        {
            switch (type)
            {
                case ColumnDataType.NumberType:
                    return typeof(decimal);
                case ColumnDataType.IntegerType:
                    return typeof(int);
                case ColumnDataType.DateType:
                    return typeof(DateTime);
                case ColumnDataType.UniqueIdType:
                    return typeof(Guid);
                case ColumnDataType.BinaryType:
                    return typeof(byte[]);
                case ColumnDataType.BooleanType:
                    return typeof(bool);
                case ColumnDataType.NoneType:
                    return typeof(object);
                default:
                    return typeof(string);
            }
        }

        public static Type A(ColumnDataType type)
        {
            return GetClrType(type);
        }

        public static ColumnDataType GetColumnDataType(Type type)
        {
            if (type == typeof(string) || type == typeof(char))
                return ColumnDataType.StringType;
            if (type == typeof(int) || type == typeof(short) || type == typeof(long) || type == typeof(byte) || type == typeof(sbyte)
                || type == typeof(ushort) || type == typeof(uint) || type == typeof(ulong))
                return ColumnDataType.IntegerType;
            if (type == typeof(decimal) || type == typeof(double) || type == typeof(float))
                return ColumnDataType.NumberType;
            if (type == typeof(DateTime))
                return ColumnDataType.DateType;
            if (type == typeof(Guid))
                return ColumnDataType.UniqueIdType;
            if (type == typeof(byte[]))
                return ColumnDataType.BinaryType;
            if (type == typeof(bool))
                return ColumnDataType.BooleanType;
            return ColumnDataType.NoneType;
        }

        public static ColumnDataType GetColumnType(Type type)
        {
            return GetColumnDataType(type);
        }

        public static ColumnDataType GetDataType(Type type)
        {
            return GetColumnDataType(type);
        }

        public static ColumnDataType A(Type type)
        {
            return GetColumnDataType(type);
        }

        /// <summary>
        /// Converts a value to the CLR type of the column type; null and DBNull give null.
        /// </summary>
        public static object ConvertValue(object value, ColumnDataType type, IFormatProvider provider)
        {
            if (value == null || value is DBNull)
                return null;
            if (provider == null)
                provider = CultureInfo.InvariantCulture;
            Type target = GetClrType(type);
            if (target == typeof(object) || target.IsInstanceOfType(value))
                return value;
            if (target == typeof(Guid))
                return value is byte[] ? new Guid((byte[])value) : new Guid(System.Convert.ToString(value, provider));
            if (target == typeof(byte[]))
                return value is Guid ? ((Guid)value).ToByteArray() : Encoding.UTF8.GetBytes(System.Convert.ToString(value, provider));
            if (target == typeof(bool) && value is string)
            {
                decimal number;
                if (decimal.TryParse((string)value, NumberStyles.Number, provider, out number))
                    return number != 0;
            }
            if (value is bool && (target == typeof(decimal) || target == typeof(int)))
                return System.Convert.ChangeType((bool)value ? 1 : 0, target, provider);
            return System.Convert.ChangeType(value, target, provider);
        }

        public static object Convert(object value, ColumnDataType type, IFormatProvider provider)
        {
            return ConvertValue(value, type, provider);
        }

        public static object A(object value, ColumnDataType type, IFormatProvider provider)
        {
            return ConvertValue(value, type, provider);
        }

        #endregion
    }
}
