/*
 * A text grid column, and a combo cell that shows enum values by caption and colour through an
 * EnumItemCollection built from the first non-null value's type. The combo cell also makes that
 * collection its DataSource, with display and value members named by table strings. Paint looks
 * each value up again to set the fore colour and substitute the caption.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace App.Grid
{
    public class EnumTextColumn : DataGridViewTextBoxColumn
    {
        #region Constructor

        public EnumTextColumn()
        {
            this.CellTemplate = new EnumTextCell();
        }

        #endregion
    }

    public class EnumComboCell : DataGridViewComboBoxCell
    {
        #region Constructor

        public EnumComboCell()
        {
        }

        #endregion
        #region Overrides
        #region Value conversion

        EnumItemCollection _itemList;

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // The item list is built once, from the runtime type of the first non-null value seen,
            // so every row must hold the same enum type; a null value goes straight to the base cell.
            if (value == null)
            {
                return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }
            if (_itemList == null)
            {
                _itemList = EnumItemCollection.CreateFromType(value.GetType());
                // Binding happens once per cell instance; later values are looked up in the same
                // list.
                this.DataSource = _itemList;
                this.DisplayMember = StringTable.GetString100();
                this.ValueMember = StringTable.GetString101();
            }
            EnumHighlight item = _itemList[(Enum)value];
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        #endregion
        #region Painting

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (value == null)
            {
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
                return;
            }
            // Paint may meet a value before GetFormattedValue has run, so it builds the list too,
            // without binding it.
            if (_itemList == null)
            {
                _itemList = EnumItemCollection.CreateFromType(value.GetType());
            }

            // Each value must be a declared member: a value with no key, such as a combined flags
            // value, makes the indexer throw KeyNotFoundException.
            EnumHighlight item = _itemList[(Enum)value];
            // The colour is written into the cellStyle passed in, before the base paint uses it.
            cellStyle.ForeColor = item.Highlight;
            value = item.Caption;

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }

        #endregion
        #endregion
    }
}
