using System;

namespace Sql
{
    /// <summary>
    /// Holds one parsed value. ValueKind tells which of the fields is meant for text, number, date
    /// or binary.
    /// </summary>
    internal struct ColumnValue {
        public string Text;
        public decimal Number;
        public SqlNode Node;
        public SqlDataSource DataSource;
        public SqlCondition Condition;
        public XmlValueKind ValueKind;
        public DateTime Date;
        public Expressions.ColumnFlags Flags;
        public bool Boolean;
        public byte[] Binary;
    }
}
