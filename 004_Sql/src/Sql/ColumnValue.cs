/*
 * ColumnValue is an internal struct with one field for each kind of value it can carry: text,
 * number, date, bytes, flags, a join kind and SQL nodes.
 */
using System;

namespace Sql
{
    internal struct ColumnValue {
        public string Text;
        public decimal NumberValue;
        public SqlNode Node;
        public SqlDataSource Expression;
        public SqlCondition Condition;
        public XmlValueKind JoinKind;
        public DateTime DateValue;
        public Expressions.ColumnFlags Flags;
        public bool Flag;
        public byte[] IntegerValue;
    }
}
