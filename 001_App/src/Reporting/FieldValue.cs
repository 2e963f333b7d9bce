using App.Catalog;
using c;

namespace Reporting
{
    /// <summary>
    /// Pairs a column definition with its value. Being a struct, changes made through the setters
    /// affect only the copy that is held, so stored entries must be replaced rather than modified.
    /// </summary>
    public struct FieldValue
    {
        private ColumnValue value;

        private ColumnDefinition column;

        public FieldValue(ColumnDefinition column, ColumnValue value)
        {
            this.column = column;
            this.value = value;
        }

        public ColumnValue GetValue()
        {
            return value;
        }
        public void SetValue(ColumnValue newValue)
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
