/*
 * A Krypton combo box that serves as a DataGridView editing control, together with a small record
 * type pairing an enum with a caption and a color. User text edits and committed selections set
 * the value-changed flag and mark the grid's current cell dirty unless SuppressChangeEvents is
 * set. That flag lets the owning cell change text or data source in code without dirtying the
 * cell. The grid, row index and changed flag are plain stored state filled in through the
 * interface.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;

namespace App.Grid
{
    /// <summary>
    /// Plain holder pairing an enum value with a caption and a color; its properties read and write
    /// the fields directly.
    /// </summary>
    internal struct EnumHighlight
    {
        private System.Enum predicateValueEnum;
        private string predicateValueString;
        private System.Drawing.Color predicateValueColor;

        public System.Enum EnumValue
        {
            get
            {
                return predicateValueEnum;
            }
            set
            {
                predicateValueEnum = value;
            }
        }

        public string Caption
        {
            get
            {
                return predicateValueString;
            }
            set
            {
                predicateValueString = value;
            }
        }

        public System.Drawing.Color Highlight
        {
            get
            {
                return predicateValueColor;
            }
            set
            {
                predicateValueColor = value;
            }
        }
    }

    internal class ComboEditingControl : KryptonComboBox, IDataGridViewEditingControl
    {
        /// <summary>
        /// Set true around any programmatic change of Text, DataSource or selection that should not
        /// count as a user edit, then reset to false.
        /// </summary>
        public bool SuppressChangeEvents;

        DataGridView dataGridView;
        private int rowIndex;
        private bool valueChanged;

        public ComboEditingControl()
        {
            this.TabStop = false;
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            // A committed selection of no item (index -1) does not dirty the cell.
            if (this.SelectedIndex >= 0 && !this.SuppressChangeEvents)
            {
                this.EditingControlValueChanged = true;
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!this.SuppressChangeEvents)
            {
                this.EditingControlValueChanged = true;
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }

        #region IDataGridViewEditingControl 成员
        /// <summary>
        /// Empty because LookupCell applies the grid's font and colors to the Krypton state objects
        /// when it initializes this control.
        /// </summary>
        void IDataGridViewEditingControl.ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
        }

        public DataGridView EditingControlDataGridView
        {
            get
            {
                return this.dataGridView;
            }
            set
            {
                this.dataGridView = value;
            }
        }

        public object EditingControlFormattedValue
        {
            get
            {
                return this.GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting);
            }
            set
            {
                // Non-string values are ignored. After Text is set, the text read back is compared
                // case-insensitively in the current culture, and if it differs the selection is
                // cleared to index -1.
                string text = value as string;
                if (text != null)
                {
                    this.Text = text;

                    if (string.Compare(text, this.Text, true, System.Threading.Thread.CurrentThread.CurrentCulture) != 0)
                    {
                        this.SelectedIndex = -1;
                    }
                }
            }
        }

        public int EditingControlRowIndex
        {
            get
            {
                return this.rowIndex;
            }
            set
            {
                this.rowIndex = value;
            }
        }

        public bool EditingControlValueChanged
        {
            get
            {
                return this.valueChanged;
            }
            set
            {
                this.valueChanged = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Only Escape is left to the grid; every other key, with or without modifiers, goes to
            // the combo box.
            Keys key = (keyData & Keys.KeyCode);
            if (key == Keys.Escape)
            {
                return false;
            }
            return true;
        }

        public Cursor EditingPanelCursor
        {
            get
            {
                return Cursors.Default;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.Text;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
            {
                SelectAll();
            }

            // A list-only combo opens its drop-down as soon as editing starts.
            if (this.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                this.DroppedDown = true;
            }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
