/*
 * A grid cell that edits either a plain looked-up value or a filter value node, using a combo box
 * or a Krypton date picker. EditType picks the editor from the current value, and
 * InitializeEditingControl styles it, binds the list and loads the starting text. The drop-down
 * handler rebinds and sizes the list, ParseFormattedValue turns the edited text or date back into
 * a value of the same shape, and DetachEditingControl unhooks the handlers. The list and the
 * check-box and null settings come from the cell when its own source or override is set, otherwise
 * from the owning LookupColumn.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using ComponentFactory.Krypton.Toolkit;

namespace App.Grid
{
    public class LookupCell : DataGridViewTextBoxCell
    {
        private object predicateValueSource;
        private string predicateValueFieldName;
        private string predicateValueDisplayFieldName;
        private bool? allowChangeShowCheckBox;
        private bool? allowDbNullValue;

        public LookupCell()
        {
        }

        /// <summary>
        /// Per-cell list; when non-null it replaces the column's source, and the cell's own
        /// DisplayMember and ValueMember are used with it.
        /// </summary>
        public object DataSource
        {
            get
            {
                return predicateValueSource;
            }
            set
            {
                predicateValueSource = value;
            }
        }

        public string DisplayMember
        {
            get
            {
                return predicateValueFieldName;
            }
            set
            {
                predicateValueFieldName = value;
            }
        }

        public string ValueMember
        {
            get
            {
                return predicateValueDisplayFieldName;
            }
            set
            {
                predicateValueDisplayFieldName = value;
            }
        }

        /// <summary>
        /// Null defers to the column's ShowCheckBox. The setting drives the date picker's check box
        /// and, for numeric cells, decides whether unparsable text becomes null or 0.
        /// </summary>
        public bool? ShowCheckBoxOverride
        {
            get
            {
                return allowChangeShowCheckBox;
            }
            set
            {
                allowChangeShowCheckBox = value;
            }
        }

        /// <summary>
        /// Null defers to the column's NullAsEmpty, which selects how null constants are shown and
        /// whether other constants are written as SQL text.
        /// </summary>
        public bool? NullAsEmptyOverride
        {
            get
            {
                return allowDbNullValue;
            }
            set
            {
                allowDbNullValue = value;
            }
        }

        public override object Clone()
        {
            LookupCell result = base.Clone() as LookupCell;
            return result;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // The value's shape, constant or expression, decides the combo box style and the
            // starting text.
            Sql.ConstantValue oldValue = this.Value as Sql.ConstantValue;
            Expressions.BinaryExpression oldValueAlgebra = this.Value as Expressions.BinaryExpression;

            ComboEditingControl comboBox = this.DataGridView.EditingControl as ComboEditingControl;
            KryptonDataGridViewDateTimePickerEditingControl dateTimePicker = this.DataGridView.EditingControl as KryptonDataGridViewDateTimePickerEditingControl;
            if (comboBox != null)
            {
                comboBox.StateCommon.ComboBox.Content.Font = dataGridViewCellStyle.Font;
                comboBox.StateCommon.ComboBox.Content.Color1 = dataGridViewCellStyle.ForeColor;
                comboBox.StateCommon.ComboBox.Back.Color1 = dataGridViewCellStyle.BackColor;

                comboBox.StateCommon.Item.Content.LongText.Color1 = dataGridViewCellStyle.ForeColor;
                comboBox.StateCommon.Item.Content.ShortText.Color1 = dataGridViewCellStyle.ForeColor;

                // Handlers are added on every initialization and removed in DetachEditingControl,
                // which must run before the shared editing control is initialized again or each
                // event would reach the handler more than once.
                comboBox.DropDown += new EventHandler(this.editingControl_DropDown);
                comboBox.DropDownHeight = 600;

                comboBox.SelectionChangeCommitted += new EventHandler(this.editingControl_SelectionChangeCommitted);

                this.BindDataSource();

                string editingText = (string)(this.FormattedValue);
                // Numeric and text constants use a typeable DropDown, and text constants start
                // from their raw value instead of the formatted text; no list item stays selected.
                if (oldValue != null && (Expressions.QueryFactory.IsNumericType(oldValue.DataType) || Expressions.QueryFactory.IsTextType(oldValue.DataType)))
                {
                    comboBox.DropDownStyle = ComboBoxStyle.DropDown;
                    if (Expressions.QueryFactory.IsTextType(oldValue.DataType))
                    {
                        editingText = (string)oldValue.Value;
                    }

                    comboBox.SelectedItem = null;
                }
                else if (oldValueAlgebra != null)
                {
                    // Expression values are edited as their SQL text, and any other value can only
                    // be picked from the list.
                    comboBox.DropDownStyle = ComboBoxStyle.DropDown;
                    editingText = oldValueAlgebra.ToSql(Sql.SqlOptions.CreateDefault());
                }
                else
                {
                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                }

                // Suppression keeps this programmatic text from marking the cell dirty.
                comboBox.SuppressChangeEvents = true;
                comboBox.Text = editingText;
                comboBox.SuppressChangeEvents = false;
            }
            else if (dateTimePicker != null)
            {
                LookupColumn column = (LookupColumn)this.OwningColumn;
                dateTimePicker.Format = DateTimePickerFormat.Short;
                dateTimePicker.ShowUpDown = true;
                dateTimePicker.ShowCheckBox = (this.ShowCheckBoxOverride.HasValue ? (this.ShowCheckBoxOverride.Value) : column.ShowCheckBox);

                // A date constant checks the box and shows its date, or today's date when it is
                // null; other values leave the picker as it was.
                if (oldValue != null && oldValue.DataType == Expressions.ColumnDataType.DateType)
                {
                    dateTimePicker.Checked = true;
                    if (oldValue.Value == null)
                    {
                        dateTimePicker.Value = System.DateTime.Now.Date;
                    }
                    else
                    {
                        dateTimePicker.Value = System.Convert.ToDateTime(oldValue.Value);
                    }
                }
            }
        }

        private void BindDataSource()
        {
            // Binding order matters: the source is cleared first so the member names can change
            // without binding against the old list, then the selected value is set, and the list
            // is attached last. A cell-level source takes its members from the cell; otherwise
            // source and members all come from the column.
            ComboEditingControl comboBox = this.DataGridView.EditingControl as ComboEditingControl;
            comboBox.SuppressChangeEvents = true;

            var column = (LookupColumn)this.OwningColumn;
            comboBox.DataSource = null;
            comboBox.DisplayMember = (this.DataSource != null ? this.DisplayMember : column.DisplayMember);
            comboBox.ValueMember = (this.DataSource != null ? this.ValueMember : column.ValueMember);
            comboBox.SelectedValue = this.Value;
            comboBox.DataSource = (this.DataSource != null ? this.DataSource : column.DataSource);

            comboBox.SuppressChangeEvents = false;
        }

        void editingControl_DropDown(object sender, EventArgs e)
        {
            // Rows with a negative index are shared rows, which this handler skips.
            if (this.OwningRow.Index < 0)
            {
                return;
            }

            var column = (LookupColumn)this.OwningColumn;
            // Column subscribers run before rebinding, so a source they change is picked up by
            // BindDataSource.
            column.OnCellDropDownOpening(this, EventArgs.Empty);

            ComboEditingControl comboBox = (ComboEditingControl)sender;
            string editingText = comboBox.Text;
            this.BindDataSource();//为避免已绑定数据源后，可能会造成SelectedValue==NULL，必须重新绑定一次            
            // Rebinding can change the text, so list-only combos show the cell's formatted value
            // again and typeable ones get back what the user had typed.
            if (comboBox.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                comboBox.Text = (string)this.FormattedValue;
            }
            else
            {
                comboBox.Text = editingText;
            }

            // The drop-down is sized to the widest item: each text is measured in the item font
            // and widened by 10%, then 2 pixels and the scroll bar width are added, and the
            // combo's own width is the minimum. An item measuring 200 pixels gives 220, and adding
            // 2 and a 17-pixel scroll bar gives 239. With no items the result falls back to the
            // combo's width.
            int maxWidth = -1;
            foreach (object item in comboBox.Items)
            {
                Size textSize = TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.StateCommon.Item.Content.GetContentLongTextFont(PaletteState.Normal));
                textSize.Width = (int)(textSize.Width * 1.1);
                if (textSize.Width > maxWidth)
                {
                    maxWidth = textSize.Width;
                }
            }

            maxWidth = maxWidth + 2 + System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
            comboBox.DropDownWidth = System.Math.Max(comboBox.Width, maxWidth);

        }

        void editingControl_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.DataGridView != null)
            {
                ComboEditingControl comboBox = (ComboEditingControl)sender;
                // Marking the cell dirty and ending the edit at once makes a picked item commit
                // without leaving the cell.
                this.DataGridView.NotifyCurrentCellDirty(true);

                if (this.DataGridView != null)
                {
                    this.DataGridView.EndEdit();
                }
            }
        }

        public override void DetachEditingControl()
        {
            base.DetachEditingControl();
            // Undoes InitializeEditingControl's setup on the shared combo, under suppression: the
            // source is cleared, both handlers are removed and the text is reset. A date picker
            // needs no cleanup.
            ComboEditingControl comboBox = this.DataGridView.EditingControl as ComboEditingControl;
            KryptonDataGridViewDateTimePickerEditingControl dateTimePicker = this.DataGridView.EditingControl as KryptonDataGridViewDateTimePickerEditingControl;
            if (comboBox != null)
            {
                comboBox.SuppressChangeEvents = true;
                comboBox.DataSource = null;
                comboBox.DropDown -= new EventHandler(this.editingControl_DropDown);
                comboBox.SelectionChangeCommitted -= new EventHandler(this.editingControl_SelectionChangeCommitted);
                comboBox.Text = StringTable.GetString14();
                comboBox.SuppressChangeEvents = false;
            }
            else
            {
                return;
            }
        }

        public override Type EditType
        {
            get
            {
                // The date picker is chosen only for columns whose value type is a SqlNode and
                // whose current value is a date constant; every other case edits with the combo
                // box.
                LookupColumn column = (LookupColumn)this.OwningColumn;
                if (typeof(Sql.SqlNode).IsAssignableFrom(column.ValueType))
                {
                    Sql.ConstantValue vl = this.Value as Sql.ConstantValue;

                    if (vl != null && vl.DataType == Expressions.ColumnDataType.DateType)
                    {
                        return typeof(KryptonDataGridViewDateTimePickerEditingControl);
                    }
                }
                return typeof(ComboEditingControl);
            }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            LookupColumn column = (LookupColumn)this.OwningColumn;
            // The effective null-as-empty flag is the cell override when set, otherwise the
            // column's NullAsEmpty.
            bool allowDbNullValue = this.NullAsEmptyOverride.HasValue ? this.NullAsEmptyOverride.Value : column.NullAsEmpty;
            Sql.ConstantValue asp = value as Sql.ConstantValue;
            if (asp != null)
            {
                // Formatting also changes cell state. A NoneType constant makes a real row
                // read-only with a menu-colored background and shows the GetString14 text, while
                // any other constant makes the row editable again with the default background.
                if (asp.DataType == Expressions.ColumnDataType.NoneType)
                {
                    if (this.RowIndex >= 0)
                    {
                        this.ReadOnly = true;
                    }
                    this.Style.BackColor = System.Drawing.SystemColors.Menu;

                    return StringTable.GetString14();
                }
                else
                {
                    if (this.RowIndex >= 0)
                    {
                        this.ReadOnly = false;
                    }
                    this.Style.BackColor = System.Drawing.Color.Empty;
                }

                // Null constants show GetString91 when nulls are not shown as empty; otherwise
                // they show GetString93 for text types and GetString92 for the rest.
                if (asp.Value == null)
                {
                    if (allowDbNullValue == false)
                    {
                        return StringTable.GetString91();
                    }
                    else
                    {
                        if (!Expressions.QueryFactory.IsTextType(asp.DataType))
                        {
                            return StringTable.GetString92();
                        }
                        else
                        {
                            return StringTable.GetString93();
                        }

                    }
                }
                else if (asp.DataType == Expressions.ColumnDataType.BooleanType)
                {
                    // Booleans show a localized word for true or false, and dates show the current
                    // culture's short date. After those, the null-as-empty flag writes any
                    // remaining constant as SQL text before the text and numeric cases are tried.
                    return Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate((bool)asp.Value ? StringTable.GetString95() : StringTable.GetString94(), new object[0]);
                }
                else if (asp.DataType == Expressions.ColumnDataType.DateType)
                {
                    return ((DateTime)asp.Value).ToShortDateString();
                }
                else if (allowDbNullValue)
                {
                    return asp.ToSql(Sql.SqlOptions.CreateDefault());
                }
                else if (Expressions.QueryFactory.IsTextType(asp.DataType))
                {
                    return (string)asp.Value;
                }
                else if (Expressions.QueryFactory.IsNumericType(asp.DataType))
                {
                    // Numeric values go through decimal before ToString, so every numeric storage
                    // type prints the same way.
                    return System.Convert.ToDecimal(asp.Value).ToString();
                }
                else
                {
                    return asp.ToSql(Sql.SqlOptions.CreateDefault());
                }
            }

            Expressions.BinaryExpression oldValueAlgebra = value as Expressions.BinaryExpression;
            if (oldValueAlgebra != null)
            {
                return oldValueAlgebra.ToSql(Sql.SqlOptions.CreateDefault());
            }
            else if (value != null && value is System.Enum)
            {
                // Enums show their type converter's string form.
                return System.ComponentModel.TypeDescriptor.GetConverter(value.GetType()).ConvertTo(value, typeof(string));
            }
            else if (value != null && (this.DataSource != null || column.DataSource != null))
            {
                // Values that are not expressions are looked up in the cell's source, or else the
                // column's, by ValueMember and shown by DisplayMember. The raw ToString is used when nothing
                // matches.
                foreach (object o in (System.Collections.IEnumerable)(this.DataSource != null ? this.DataSource : column.DataSource))
                {
                    if (object.Equals(value, this.GetMemberValue(o, (this.DataSource != null ? this.ValueMember : column.ValueMember))))
                    {
                        return this.GetMemberValue(o, (this.DataSource != null ? this.DisplayMember : column.DisplayMember)).ToString();
                    }
                }
                return value.ToString();
            }

            // Values that match no case above, including null, use the standard text-box
            // formatting.
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        protected override object GetValue(int rowIndex)
        {
            object val = base.GetValue(rowIndex);
            // Null and DBNull are returned unchanged, since only a stored non-null value can be
            // turned into the enum.
            if (val != null && !System.Convert.IsDBNull(val) && typeof(System.Enum).IsAssignableFrom(this.ValueType))
            {
                val = System.Enum.ToObject(this.ValueType, val);//加入此行是为了将数据库存储的int值转换为ValueType类型。
            }
            return val;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            ComboEditingControl comboBox = this.DataGridView.EditingControl as ComboEditingControl;
            LookupColumn column = (LookupColumn)this.OwningColumn;
            KryptonDataGridViewDateTimePickerEditingControl dateTimePicker = this.DataGridView.EditingControl as KryptonDataGridViewDateTimePickerEditingControl;
            if (comboBox != null)
            {
                // List-only combos return the bound SelectedValue, as does a selected item that is
                // already a constant; otherwise typed text is parsed according to the shape of the
                // cell's current value.
                if (comboBox.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    return comboBox.SelectedValue;
                }
                else if (comboBox.SelectedValue is Sql.ConstantValue)
                {
                    return comboBox.SelectedValue;
                }
                else
                {
                    string editingText = comboBox.Text;
                    Sql.ConstantValue asp = this.Value as Sql.ConstantValue;
                    Expressions.BinaryExpression oldValueAlgebra = this.Value as Expressions.BinaryExpression;
                    if (asp != null)
                    {
                        // The text is converted to the constant's own data type in the current
                        // culture. When that yields null or an Exception, the fallback is
                        // Guid.Empty for unique ids and the GetString14 text for non-numeric
                        // types. For numbers it is null if a check box is shown and 0 if not, so
                        // letters typed into a numeric cell without a check box give a constant of
                        // 0.
                        object predicateValue = Sql.ConstantValue.ConvertValue(editingText, asp.DataType, CultureInfo.CurrentCulture);
                        if (predicateValue == null || predicateValue is System.Exception)
                        {
                            if (asp.DataType == Expressions.ColumnDataType.UniqueIdType)
                            {
                                predicateValue = System.Guid.Empty;
                            }
                            else if (!Expressions.QueryFactory.IsNumericType(asp.DataType))
                            {
                                predicateValue = StringTable.GetString14();
                            }
                            else
                            {
                                predicateValue = (this.ShowCheckBoxOverride.HasValue ? this.ShowCheckBoxOverride.Value : column.ShowCheckBox) ? null : (object)0;
                            }
                        }

                        // The result keeps the old data type, so editing never changes a constant
                        // cell's type.
                        var abc = new Sql.ConstantValue(predicateValue, asp.DataType);
                        return abc;
                    }
                    else if (oldValueAlgebra != null)
                    {
                        // The typed text is prefixed with GetString98 and parsed, and the first
                        // node, cast to UnaryKeywordExpression, supplies the condition. If the
                        // parse gives null, an IsNotNull expression with no arguments is returned.
                        Expressions.UnaryKeywordExpression pa = (Expressions.UnaryKeywordExpression)Expressions.SqlStatementParser.ParseFirstNode(StringTable.GetString98() + editingText, true);
                        if (pa != null)
                        {
                            return pa.Condition;
                        }
                        else
                        {
                            return new Expressions.BinaryExpression(Expressions.FilterOperator.IsNotNull, (Sql.SqlDataSource)null, (Sql.SqlNode)null);
                        }
                    }
                    else
                    {
                        // Cells holding neither a constant nor an expression keep the raw text.
                        return editingText;
                    }
                }
            }
            else if (dateTimePicker != null)
            {
                // An unchecked picker yields a null date constant.
                return new Sql.ConstantValue(dateTimePicker.Checked ? (object)dateTimePicker.Value : null, Expressions.ColumnDataType.DateType);
            }

            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        private object GetMemberValue(object item, string memberName)
        {
            // A public field of that name is tried before a property. If neither exists, the
            // GetString99 message, formatted with the member and type names, is thrown.
            System.Reflection.FieldInfo field = item.GetType().GetField(memberName);
            if (field != null)
            {
                return field.GetValue(item);
            }
            System.Reflection.PropertyInfo propertyInfo = item.GetType().GetProperty(memberName);
            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(item, null);
            }
            throw new System.Exception(string.Format(StringTable.GetString99(), memberName, item.GetType().ToString()));
        }
    }
}
