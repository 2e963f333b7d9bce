/*
 * Pairs a column definition with a constant value; RowValues keys these by the column's name.
 * Because this is a struct, a copy taken from a dictionary is independent, so changing a stored
 * entry means assigning a new FieldValue back.
 */
using App.Catalog;
using Sql;

namespace Reporting
{
    public struct FieldValue
    {
        private ConstantValue value;

        private ColumnDefinition column;

        public FieldValue(ColumnDefinition column, ConstantValue value)
        {
            this.column = column;
            this.value = value;
        }

        public ConstantValue GetValue()
        {
            return value;
        }
        public void SetValue(ConstantValue newValue)
        {
            value = newValue;
        }

        public ColumnDefinition GetColumn()
        {
            return column;
        }
        public void SetColumn(ColumnDefinition newColumn)
        {
            column = newColumn;
        }

        public override string ToString()
        {
            if ((object)value != null)
            {
                return value.ToString();
            }

            return base.ToString();
        }
    }
}
