/*
 * Edits a filter expression as rows in a grid, one condition per row: an And/Or join, opening and
 * closing bracket counts, a property chosen from a tree, a comparison operator and a value.
 * SetDataSource parses an expression into a FilterTable and binds it, and GetSourceName turns the
 * bound table back into expression text. Drop-down handlers narrow the join, operator and value
 * choices to fit the row's property type. Column-change handlers reset dependent cells so a row
 * stays consistent. Table and grid edits go through RaiseChanged, which coalesces them into one
 * deferred Changed notification.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using ComponentFactory.Krypton.Toolkit;

namespace App.Filtering
{
    /// <summary>
    /// The constructor creates the columns and SetDataSource binds the table later. The handlers
    /// find columns by the DataPropertyName values taken from StringTable, so the column setup and
    /// the handlers must use the same entries.
    /// </summary>
    public class FilterGrid : UserControl
    {
        /// <summary>
        /// Given a column name parsed from a row's property, returns the constant values offered in
        /// that row's Value drop-down.
        /// </summary>
        public delegate IEnumerable<Sql.ConstantValue> ValueLookupHandler(string table);

        #region Private Property
        /// <summary>
        /// Multicast delegate changed lock-free by the Add/Remove methods. Invoking it with several
        /// handlers combined yields only the last handler's sequence.
        /// </summary>
        private FilterGrid.ValueLookupHandler valueLookup;
        /// <summary>
        /// Property tree used to resolve a row's property name to a TreeItem and its data type;
        /// FindItem is called on it without a null check.
        /// </summary>
        private TreeItemCollection rootNode;
        /// <summary>
        /// Last expression passed to SetDataSource.
        /// </summary>
        private string sourceExpression;
        /// <summary>
        /// Set while OnColumnChanging writes dependent cells. Those writes raise ColumnChanging
        /// again, and the flag makes the nested calls return at once.
        /// </summary>
        private bool updatingColumn;
        /// <summary>
        /// True from the moment a Changed notification is posted until it has run, so further
        /// changes in between fold into that one call.
        /// </summary>
        private bool changePending;
        /// <summary>
        /// True only while OnDefaultValuesNeeded runs, so the default cell values written there
        /// raise no Changed notification.
        /// </summary>
        private bool addingRow;
        private IContainer components;
        private KeyAwareDataGrid grid;
        private KryptonGroup group;
        private ContextMenuStrip contextMenu;
        private ImageList iconList;
        private Reporting.ImageStore iconSource;
        #endregion Private Property

        #region Public Property
        /// <summary>
        /// Key into the inherited Events list under which Changed handlers are stored.
        /// </summary>
        private static readonly object ChangedEvent = new object();
        /// <summary>
        /// Query Criteria Item Update
        /// </summary>
        public void AddChangedHandler(EventHandler value)
        {
            Events.AddHandler(ChangedEvent, value);
        }

        public void RemoveChangedHandler(EventHandler value)
        {
            Events.RemoveHandler(ChangedEvent, value);
        }

        /// <summary>
        /// External Table Query Criteria Search Method
        /// </summary>
        public void AddValueLookupHandler(FilterGrid.ValueLookupHandler value)
        {
            // Compare-and-swap loop. It combines the new handler with the value just read and
            // stores the result only if the field still holds that value. Otherwise it retries
            // with the newer value CompareExchange returned, so a concurrent add or remove is
            // never lost.
            FilterGrid.ValueLookupHandler current;
            FilterGrid.ValueLookupHandler original = valueLookup;
            do
            {
                current = original;
                original = Interlocked.CompareExchange(ref valueLookup, (ValueLookupHandler)Delegate.Combine(current, value), current);
            } while (original != current);
        }

        /// <summary>
        /// Same retry loop as AddValueLookupHandler, but with Delegate.Remove. Removing a handler
        /// that is not present leaves the field unchanged.
        /// </summary>
        public void RemoveValueLookupHandler(FilterGrid.ValueLookupHandler value)
        {
            FilterGrid.ValueLookupHandler current;
            FilterGrid.ValueLookupHandler original = valueLookup;
            do
            {
                current = original;
                original = Interlocked.CompareExchange(ref valueLookup, (ValueLookupHandler)Delegate.Remove(current, value), current);
            } while (original != current);
        }

        public ImageList IconList
        {
            get
            {
                return this.iconList;
            }
            set
            {
                this.iconList = value;
            }
        }

        public Reporting.ImageStore IconSource
        {
            get
            {
                return this.iconSource;
            }
            set
            {
                iconSource = value;
            }
        }

        private TreeItemCollection GetRootNode()
        {
            return this.rootNode;
        }

        /// <summary>
        /// Semantic Information Objects
        /// </summary>
        public void SetRootNode(TreeItemCollection value)
        {
            // Once the tree is replaced, the property column's node list is cleared and refilled
            // so its drop-down matches. When the constructor added no columns, only the field is
            // set.
            this.rootNode = value;
            if (grid.Columns.Contains(StringTable.GetString235()))
            {
                App.Grid.TreeColumn obj = grid.Columns[StringTable.GetString235()] as App.Grid.TreeColumn;
                if (obj != null)
                {
                    obj.GetNodes().Clear();
                    DataTableGridControl.FillTreeNodes(this.GetRootNode(), obj.GetNodes());
                }
            }
        }

        /// <summary>
        /// Get the Expression Queried by the User
        /// </summary>
        public string GetSourceName()
        {
            // Null until a filter has been loaded. Otherwise the bound table is converted back to
            // expression text, so edits made in the grid are included.
            if (this.grid.DataSource != null)
            {
                return ((FilterTable)this.grid.DataSource).ToExpressionText();
            }
            else
            {
                return (string)null;
            }
        }

        /// <summary>
        /// The Expression Entered by the User when Restoring the Query Mode
        /// </summary>
        public void SetDataSource(string value)
        {
            // In the designer no expression is parsed or bound.
            if ((this.Site == null) || !this.Site.DesignMode)
            {
                sourceExpression = value;
                LoadFilter(sourceExpression);
            }
        }

        #endregion Public Property
        #region Public Method
        /// <summary>
        /// Structure
        /// </summary>
        public FilterGrid()
        {
            InitializeComponent();
            // Without the localizer singleton, or in design mode, the constructor stops here. The
            // grid then has no columns, so later lookups of columns by name find nothing.
            if (!Sql.Singleton<Expressions.StringLocalizer>.IsCreated || ((Site != null) && Site.DesignMode)) return;
            //The First Set of Items in the Expression
            App.Grid.LookupColumn BoolOpCol = new App.Grid.LookupColumn();
            // Join column holding FilterJoin values. Its drop-down list is built per cell in
            // OnCellDropDownOpening.
            BoolOpCol.HeaderText = Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate("«And/Or»");
            BoolOpCol.Name = StringTable.GetString257();
            BoolOpCol.DataPropertyName = StringTable.GetString257();
            BoolOpCol.CellDropDownOpening += new EventHandler(OnCellDropDownOpening);
            BoolOpCol.ValueType = typeof(FilterJoin);
            BoolOpCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            BoolOpCol.DefaultCellStyle.ForeColor = Color.Brown;
            grid.Columns.Add(BoolOpCol);

            // The bracket columns store an int count of brackets, which OnCellFormatting renders
            // as bracket characters.
            App.Grid.LookupColumn leftColumn = new App.Grid.LookupColumn();
            leftColumn.HeaderText = "(";
            leftColumn.Name = StringTable.GetString255();
            leftColumn.DataPropertyName = StringTable.GetString255();
            leftColumn.CellDropDownOpening += new EventHandler(OnCellDropDownOpening);
            grid.Columns.Add(leftColumn);

            // Tree column for the row's property; SetRootNode fills its nodes.
            App.Grid.TreeColumn nameColumn = new App.Grid.TreeColumn();
            nameColumn.HeaderText = Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate("«Property»");
            nameColumn.Name = StringTable.GetString235();
            nameColumn.DataPropertyName = StringTable.GetString235();
            nameColumn.MinimumWidth = 100;
            grid.Columns.Add(nameColumn);

            App.Grid.LookupColumn compareOperator = new App.Grid.LookupColumn();
            compareOperator.HeaderText = Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate("«Operator»");
            compareOperator.Name = StringTable.GetString258();
            compareOperator.DataPropertyName = StringTable.GetString258();
            compareOperator.CellDropDownOpening += new EventHandler(OnCellDropDownOpening);
            compareOperator.ValueType = typeof(FilterOperator);
            compareOperator.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            compareOperator.DefaultCellStyle.ForeColor = Color.Green;
            grid.Columns.Add(compareOperator);

            // ValueType is SqlNode, so the cell can hold constants as well as other expression
            // nodes, such as the one written for PlainSql in OnColumnChanging.
            App.Grid.LookupColumn valueColumn = new App.Grid.LookupColumn();
            valueColumn.HeaderText = Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate("«Value»");
            valueColumn.Name = StringTable.GetString245();
            valueColumn.DataPropertyName = StringTable.GetString245();
            valueColumn.CellDropDownOpening += new EventHandler(OnCellDropDownOpening);
            valueColumn.ValueType = typeof(Sql.SqlNode);
            valueColumn.MinimumWidth = 100;
            valueColumn.DefaultCellStyle.ForeColor = Color.Blue;
            valueColumn.NullAsEmpty = true;
            grid.Columns.Add(valueColumn);

            // This column gets a DataPropertyName but no Name; every handler here matches columns
            // by DataPropertyName.
            App.Grid.LookupColumn rightColumn = new App.Grid.LookupColumn();
            rightColumn.HeaderText = ")";
            rightColumn.DataPropertyName = StringTable.GetString256();
            rightColumn.CellDropDownOpening += new EventHandler(OnCellDropDownOpening);
            grid.Columns.Add(rightColumn);

            // Drag-reordering of grid rows is mirrored into the DataTable by OnGridRowMoved.
            grid.AddRowMoved(new RowDragGrid.RowMovedHandler(OnGridRowMoved));

            // The menu's items are rebuilt each time it opens, in OnContextMenuOpening.
            contextMenu = new ContextMenuStrip();
            contextMenu.Opening += new System.ComponentModel.CancelEventHandler(OnContextMenuOpening);
            grid.ContextMenuStrip = contextMenu;
        }

        /// <summary>
        /// Obsolete Items become Invalid
        /// </summary>
        public void RemoveUnmatchedRows()
        {
            // Rows are collected first and deleted afterwards, because deleting while enumerating
            // the Rows collection would invalidate the enumeration. Rows with a null property are
            // kept; only names the current tree cannot find are removed.
            List<DataRow> rows = new List<DataRow>();
            foreach (DataRow row in ((FilterTable)grid.DataSource).Rows)
            {
                string propName = App.Storage.Xml.Helpers.ToNullableString(row[StringTable.GetString235()]);
                if (propName != null && GetRootNode().FindItem(propName) == null)
                    rows.Add(row);
            }
            foreach (DataRow row in rows)
            {
                row.Delete();
            }
        }
        #endregion Public Method

        #region Private Method
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            // Items are cleared and rebuilt on every opening. With no selected row the opening is
            // cancelled, so no empty menu appears.
            contextMenu.Items.Clear();
            if (grid.SelectedRows.Count > 0)
            {
                string text = Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate(StringTable.GetString234());
                contextMenu.Items.Add(text, null, new EventHandler(OnDeleteRowsClick));
                e.Cancel = false;
                return;
            }
            e.Cancel = true;
        }

        private void OnDeleteRowsClick(object sender, EventArgs e)
        {
            // The uncommitted new row cannot be removed from the grid, so its edit is cancelled
            // instead.
            foreach (DataGridViewRow row in grid.SelectedRows)
            {
                if (!row.IsNewRow)
                    grid.Rows.Remove(row);
                else
                    grid.CancelEdit();
            }
            // RaiseChanged can also be reached through the table's events during the removal;
            // changePending collapses these calls into one notification.
            RaiseChanged();
        }

        /// <summary>
        /// Fills the list of the cell whose drop-down is about to open, based on the cell's column
        /// and the row's property. The property name is resolved to a TreeItem for its data type.
        /// It is also parsed as a column reference to get the name passed to the value lookup.
        /// </summary>
        private void OnCellDropDownOpening(object sender, EventArgs e)
        {
            string columnName = null;

            App.Grid.LookupCell cell = (App.Grid.LookupCell)sender;
            string propName = App.Storage.Xml.Helpers.ToNullableString(cell.OwningRow.Cells[StringTable.GetString235()].Value);

            TreeItem obj = null;
            if (propName != null)
            {
                obj = GetRootNode().FindItem(propName);
                Sql.ColumnRef ckProp = Expressions.SqlStatementParser.CloneRightArgument(propName) as Sql.ColumnRef;
                if (ckProp != null)
                    columnName = ckProp.ColumnName;
            }

            string dataPropertyName = cell.OwningColumn.DataPropertyName;
            if (dataPropertyName == null)
                return;

            // Brackets
            if (dataPropertyName == StringTable.GetString255() || dataPropertyName == StringTable.GetString256())
            {
                bool leftBraces = cell.OwningColumn.DataPropertyName == StringTable.GetString255();
                int parenthesesIndex = (int)cell.Value;
                List<KeyValuePair<int, string>> ls = new List<KeyValuePair<int, string>>();
                // Offers one bracket fewer, the same count and one more, never below zero. A count
                // of 0 gives 0 and 1, and a count of 2 gives 1, 2 and 3.
                for (int i = Math.Max(parenthesesIndex - 1, 0); i <= (parenthesesIndex + 1); i++)
                    ls.Add(new KeyValuePair<int, string>(i, new string(leftBraces ? '(' : ')', i)));
                cell.DataSource = ls;
                cell.DisplayMember = StringTable.GetString245();
                cell.ValueMember = StringTable.GetString244();
            }
            // And/Or
            else if (dataPropertyName == StringTable.GetString257())
            {
                // The filter always keeps the cell's current value. Otherwise the first row offers
                // only FilterJoin.None and every later row offers every join except None, matching
                // what UpdateJoinOperators enforces.
                cell.DataSource = App.Storage.Xml.EnumOption.GetOptions(typeof(FilterJoin), delegate(object prop)
                {
                    return Object.Equals(cell.Value, prop) || ((((cell.RowIndex > 0) && ((FilterJoin)prop == FilterJoin.None))
                                                                  || ((cell.RowIndex == 0) && ((FilterJoin)prop != FilterJoin.None))) ? false : true);

                });
                cell.DisplayMember = App.Storage.Xml.EnumOption.DisplayStringPropertyName;
                cell.ValueMember = App.Storage.Xml.EnumOption.ValuePropertyName;
            }
            // Value
            else if (dataPropertyName == StringTable.GetString245())
            {
                // Without a resolved property there is no type to base a list on, so the drop-down
                // keeps its previous contents.
                if (obj == null) return;
                List<App.Storage.Xml.EnumOption> ls = new List<App.Storage.Xml.EnumOption>();

                // Booleans get a fixed false/true pair with localized labels. Other types ask the
                // lookup handler, and get an empty list if no handler is set or the property does
                // not parse as a column reference.
                if (obj.Data == Expressions.ColumnDataType.BooleanType)
                {
                    ls.Add(new App.Storage.Xml.EnumOption(new Sql.ConstantValue(false), Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate(StringTable.GetString94())));
                    ls.Add(new App.Storage.Xml.EnumOption(new Sql.ConstantValue(true), Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate(StringTable.GetString95())));
                }
                else
                {
                    if (valueLookup != null && columnName != null)
                    {
                        foreach (Sql.ConstantValue item in valueLookup.Invoke(columnName))
                        {
                            string s;
                            // Text values are shown as they are; other types are rendered as SQL
                            // with default options. A null display string falls back to
                            // StringTable.GetString14().
                            if (Expressions.QueryFactory.IsTextType(item.DataType))
                            {
                                s = (string)item.Value;
                            }
                            else
                                s = item.ToSql(Sql.SqlOptions.CreateDefault());

                            ls.Add(new App.Storage.Xml.EnumOption(item, s ?? StringTable.GetString14()));
                        }
                    }
                }

                cell.DataSource = ls;
                cell.DisplayMember = App.Storage.Xml.EnumOption.DisplayStringPropertyName;
                cell.ValueMember = App.Storage.Xml.EnumOption.ValuePropertyName;
            }
            // Operator
            else if (dataPropertyName == StringTable.GetString258())
            {
                if (obj == null) return;
                cell.DataSource = App.Storage.Xml.EnumOption.GetOptions(typeof(FilterOperator), delegate(object prop)
                {
                    // The current operator is always kept, even where the type rules would drop
                    // it, so the cell's value still appears in the list.
                    if (Object.Equals(cell.Value, prop))
                        return true;
                    FilterOperator o = (FilterOperator)prop;
                    // PlainSql is listed only while the Control key is held as the list opens.
                    if (o == FilterOperator.PlainSql)
                        return Control.ModifierKeys == Keys.Control;
                    Expressions.ColumnDataType type = obj.Data;
                    // Boolean and unique-id properties allow only equality. Dates add the
                    // older/newer and day-count comparisons plus the empty checks. Numbers add
                    // more/less plus the empty checks.
                    if (type == Expressions.ColumnDataType.BooleanType || type == Expressions.ColumnDataType.UniqueIdType)
                        return o == FilterOperator.IsEqual || o == FilterOperator.IsNotEqual;
                    if (type == Expressions.ColumnDataType.DateType)
                        return o == FilterOperator.IsEqual || o == FilterOperator.IsNotEqual
                            || o == FilterOperator.IsOlderThan || o == FilterOperator.IsNewerThan
                            || o == FilterOperator.IsOlderThanDays || o == FilterOperator.IsNewerThanDays
                            || o == FilterOperator.IsNotEmpty || o == FilterOperator.IsEmpty;
                    if (Expressions.QueryFactory.IsNumericType(type))
                        return o == FilterOperator.IsEqual || o == FilterOperator.IsNotEqual
                            || o == FilterOperator.IsMoreThan || o == FilterOperator.IsLessThan
                            || o == FilterOperator.IsNotEmpty || o == FilterOperator.IsEmpty;
                    // For the remaining types, text types get every operator except the four date
                    // comparisons, and any other type gets all of them.
                    return (!Expressions.QueryFactory.IsTextType(type) && type != Expressions.ColumnDataType.TextType)
                        || (o != FilterOperator.IsNewerThan && o != FilterOperator.IsOlderThan
                            && o != FilterOperator.IsNewerThanDays && o != FilterOperator.IsOlderThanDays);
                });
                cell.DisplayMember = App.Storage.Xml.EnumOption.DisplayStringPropertyName;
                cell.ValueMember = App.Storage.Xml.EnumOption.ValuePropertyName;
            }
        }

        /// <summary>
        /// Builds a new FilterTable from the expression and binds it. The property column added by
        /// the constructor is cast without a check, so it must exist. The table events hooked after
        /// binding drive the dependent-cell updates, the join fixes and the Changed notifications.
        /// </summary>
        private void LoadFilter(string table)
        {
            FilterTable dataSource = FilterTable.FromExpression(table);
            grid.AutoGenerateColumns = false;
            App.Grid.TreeColumn nameColumn = (App.Grid.TreeColumn)grid.Columns[StringTable.GetString235()];
            nameColumn.SetImageList(IconList);
            nameColumn.SetIconSource(IconSource);
            grid.DataSource = dataSource;
            dataSource.RowChanged += new DataRowChangeEventHandler(OnRowChanged);
            dataSource.ColumnChanged += new DataColumnChangeEventHandler(OnColumnChanged);
            dataSource.ColumnChanging += new DataColumnChangeEventHandler(OnColumnChanging);
            dataSource.TableNewRow += new DataTableNewRowEventHandler(OnTableNewRow);
            dataSource.RowDeleted += new DataRowChangeEventHandler(OnRowDeleted);
            grid.AutoResizeColumns();

            return;
        }

        /// <summary>
        /// Empty; defaults for new rows are set on the grid side in OnDefaultValuesNeeded.
        /// </summary>
        private void OnTableNewRow(object sender, DataTableNewRowEventArgs e)
        {
        }

        /// <summary>
        /// Runs before a cell value is committed and writes other cells of the same row to keep
        /// them consistent. It returns at once when the value is unchanged or when its own writes
        /// trigger it again.
        /// </summary>
        private void OnColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            if (updatingColumn || Object.Equals(e.Row[e.Column], e.ProposedValue))
            {
                return;
            }

            updatingColumn = true;
            FilterTable view = (FilterTable)sender;
            if (e.Column.ColumnName == StringTable.GetString235())
            {
                string name = e.ProposedValue as string;
                // A cleared property leaves the other cells as they are. The flag is reset here
                // because the method returns early.
                if (name == null)
                {
                    updatingColumn = false;
                    return;
                }
                TreeItem info = GetRootNode().FindItem(name);
                FilterOperator comparison;
                // The value is replaced only if the old one is not a constant or its type doesn't
                // fit the new property. The same type, two text types or two numeric types keep
                // it. Switching between numeric properties keeps a value of 5, while switching
                // from numeric to date replaces it with today's date. The operator is always reset
                // to the type's default.
                Sql.SqlNode value = CreateDefaultValue(info.Data, out comparison);
                Sql.ConstantValue oldValue = e.Row[StringTable.GetString245()] as Sql.ConstantValue;
                if (oldValue == null || ((oldValue.DataType != info.Data) &&
                                            !(Expressions.QueryFactory.IsTextType(oldValue.DataType) && Expressions.QueryFactory.IsTextType(info.Data)) &&
                                            !(Expressions.QueryFactory.IsNumericType(oldValue.DataType) && Expressions.QueryFactory.IsNumericType(info.Data))))
                    e.Row[StringTable.GetString245()] = value;
                e.Row[StringTable.GetString258()] = comparison;
            }
            else if (e.Column.ColumnName == StringTable.GetString258())
            {
                // A new operator rewrites the value only when its value kind differs from the old
                // operator's. oldP stays -1 when the old operator is DBNull, which matches no
                // kind, so a first assignment always resets the value. Contains to StartsWith
                // (both kind 1) keeps the value; IsEqual to IsNewerThanDays (1 to 2) sets it to 7.
                FilterOperator predicator = (FilterOperator)e.ProposedValue;
                var newP = GetValueKind(predicator);
                int oldP = -1;
                if (!Convert.IsDBNull(e.Row[e.Column]))
                {
                    FilterOperator pp = (FilterOperator)e.Row[e.Column];
                    oldP = GetValueKind(pp);
                }
                if (oldP != newP && !Convert.IsDBNull(e.Row[StringTable.GetString235()]))
                {
                    var name = (string)e.Row[StringTable.GetString235()];
                    TreeItem info = GetRootNode().FindItem(name);
                    if (predicator == FilterOperator.IsEmpty || predicator == FilterOperator.IsNotEmpty)
                    {
                        // The empty checks get a NoneType null constant, since they compare
                        // against no value.
                        e.Row[StringTable.GetString245()] = new Sql.ConstantValue(null, Expressions.ColumnDataType.NoneType);
                    }
                    else if (predicator == FilterOperator.IsOlderThanDays || predicator == FilterOperator.IsNewerThanDays)
                    {
                        e.Row[StringTable.GetString245()] = new Sql.ConstantValue(7);
                    }
                    else if (predicator == FilterOperator.PlainSql)
                    {
                        // 004 has no plain-SQL predicate type: the empty predicate LookupCell falls back to stands in.
                        e.Row[StringTable.GetString245()] = new Expressions.BinaryExpression(Expressions.FilterOperator.IsNotNull, null, null);
                    }
                    else
                    {
                        FilterOperator defaultOperator;
                        // For other kinds the property type's default value is used. The default
                        // operator is discarded because the user has just chosen one.
                        var v = CreateDefaultValue(info.Data, out defaultOperator);
                        e.Row[StringTable.GetString245()] = v;
                    }
                }
            }
            updatingColumn = false;
        }

        /// <summary>
        /// Groups operators by the value they compare against: 1 is a single value of the
        /// property's type, 0 is none, 2 is a day count, 4 is plain SQL and 5 is anything else.
        /// OnColumnChanging resets the value only when the group changes.
        /// </summary>
        private int GetValueKind(FilterOperator p)
        {
            switch (p)
            {
                case FilterOperator.IsEqual:
                case FilterOperator.IsNotEqual:
                case FilterOperator.Contains:
                case FilterOperator.NotContains:
                case FilterOperator.StartsWith:
                case FilterOperator.EndsWith:

                case FilterOperator.IsLessThan:
                case FilterOperator.IsMoreThan:

                case FilterOperator.IsOlderThan:
                case FilterOperator.IsNewerThan:
                    return 1;
                case FilterOperator.IsEmpty:
                case FilterOperator.IsNotEmpty:
                    return 0;
                case FilterOperator.IsOlderThanDays:
                case FilterOperator.IsNewerThanDays:
                    return 2;
                case FilterOperator.PlainSql:
                    return 4;
                default:
                    return 5;
            }
        }

        private void OnColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // After any committed cell change the columns are resized to fit the new text and a
            // notification is requested.
            grid.AutoResizeColumns();
            grid.Refresh();
            RaiseChanged();
        }

        private void OnRowChanged(object sender, DataRowChangeEventArgs e)
        {
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            // Posts the Changed event with BeginInvoke, so it runs after the current edit has
            // finished on the UI thread. Only one call is queued at a time. Changes made while one
            // is pending, or during new-row defaults, queue nothing more. The handler list is read
            // now, so handlers added before the posted call runs are not invoked by it.
            if (changePending || addingRow)
                return;

            EventHandler handler = (EventHandler)Events[ChangedEvent];
            if (handler != null)
            {
                changePending = true;
                BeginInvoke((MethodInvoker)delegate()
                {
                    handler(this, EventArgs.Empty);
                    changePending = false;
                });
            }
        }

        private void OnRowDeleted(object sender, DataRowChangeEventArgs e)
        {
            // Deleting the first row can leave a non-None join on the new first row, which
            // UpdateJoinOperators corrects.
            UpdateJoinOperators();
        }

        private void OnGridRowMoved(DataGridView view, DataGridViewRow row, int index)
        {
            // The table row is moved by copying its values into a new row, deleting the old one
            // and inserting the copy at the target index. Selection then goes to the target row,
            // clamped to the last grid row.
            DataTable dataSource = (DataTable)grid.DataSource;
            DataRow dummy = dataSource.Rows[row.Index];
            DataRow r = dataSource.NewRow();
            foreach (DataColumn col in dataSource.Columns)
            {
                r[col] = dummy[col];
            }
            dummy.Delete();
            dataSource.Rows.InsertAt(r, index);

            grid.ClearSelection();
            grid.Rows[Math.Min(index, grid.Rows.Count - 1)].Cells[0].Selected = true;
            UpdateJoinOperators();
            RaiseChanged();
        }

        /// <summary>
        /// Enforces the join rule: the first row has FilterJoin.None and every later row has a
        /// join. Moving a row with None from index 0 to 2 sets that row to And and the new first
        /// row to None. Each correction writes a cell and so raises the column-change events.
        /// </summary>
        private void UpdateJoinOperators()
        {
            FilterTable dataSource = (FilterTable)grid.DataSource;
            for (int i = 0; i < dataSource.Rows.Count; i++)
            {
                DataRow drow = dataSource.Rows[i];
                FilterJoin boolop = (FilterJoin)drow[StringTable.GetString257()];
                if (i == 0 && boolop != FilterJoin.None)
                    drow[StringTable.GetString257()] = FilterJoin.None;
                else
                    if (i > 0 && boolop == FilterJoin.None)
                        drow[StringTable.GetString257()] = FilterJoin.And;
            }
        }

        /// <summary>
        /// Picks a starting value and operator from the data type: today with IsOlderThan for
        /// dates, IsEqual for unique ids and booleans, a StringTable constant with Contains for
        /// TextType, and zero with IsMoreThan for numbers. Any other type, including text types
        /// other than TextType, gets a StringTable constant with IsEqual.
        /// </summary>
        private Sql.ConstantValue CreateDefaultValue(Expressions.ColumnDataType type, out FilterOperator predictor)
        {
            Sql.ConstantValue value;
            if (type == Expressions.ColumnDataType.DateType)
            {
                value = new Sql.ConstantValue(DateTime.Today);
                predictor = FilterOperator.IsOlderThan;
            }
            else if (type == Expressions.ColumnDataType.UniqueIdType)
            {
                value = new Sql.ConstantValue(Guid.Empty);
                predictor = FilterOperator.IsEqual;
            }
            else if (type == Expressions.ColumnDataType.TextType)
            {
                value = new Sql.ConstantValue(StringTable.GetString259());
                predictor = FilterOperator.Contains;
            }
            else if (Expressions.QueryFactory.IsNumericType(type))
            {
                value = new Sql.ConstantValue(new decimal(0));
                predictor = FilterOperator.IsMoreThan;
            }
            else if (type == Expressions.ColumnDataType.BooleanType)
            {
                value = new Sql.ConstantValue(true);
                predictor = FilterOperator.IsEqual;
            }
            else
            {
                predictor = FilterOperator.IsEqual;
                value = new Sql.ConstantValue(StringTable.GetString14());
            }
            return value;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Changes only what is displayed, leaving the stored values alone. Bracket counts
            // become repeated bracket text, boolean values their localized labels and dates the
            // short date format. A left count of 3 shows as "(((".
            if (e.ColumnIndex < 0)
                return;
            DataGridViewColumn column = grid.Columns[e.ColumnIndex];

            string s = StringTable.GetString14();
            string dataPropertyName = column.DataPropertyName;
            if (dataPropertyName == null)
                return;

            if (dataPropertyName == StringTable.GetString255())
            {
                // A null or DBNull count displays StringTable.GetString14() unchanged.
                if (e.Value != null && !Convert.IsDBNull(e.Value))
                {
                    s = new string('(', (int)e.Value);
                }
                e.Value = s;
            }
            else if (dataPropertyName == StringTable.GetString256())
            {
                if (e.Value != null && !Convert.IsDBNull(e.Value))
                    for (int i = 0; i < (int)e.Value; i++)
                        s += StringTable.GetString260();
                e.Value = s;
            }
            else if (dataPropertyName == StringTable.GetString245())
            {
                Sql.ConstantValue cg = e.Value as Sql.ConstantValue;
                if (cg != null)
                {
                    if (cg.DataType == Expressions.ColumnDataType.BooleanType)
                    {
                        e.Value = Sql.Singleton<Expressions.StringLocalizer>.GetInstance().Translate(((bool)cg.Value) ? StringTable.GetString95() : StringTable.GetString94());
                    }
                    else if (cg.DataType == Expressions.ColumnDataType.DateType)
                    {
                        e.Value = ((DateTime)cg.Value).ToShortDateString();
                    }
                }
            }
        }

        /// <summary>
        /// Attaching any handler stops DataGridView from showing its default error dialog, so data
        /// errors are ignored.
        /// </summary>
        private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Sets defaults for the row the user starts in the new-row line. Rows.Count includes that
        /// new row, so a count above 1 means rows already exist and the join is set to And. The
        /// call stack is then searched for a method named StringTable.GetString261(). If one is
        /// found the method stops there. Otherwise it picks the first tagged tree node as the
        /// property, and once the current event is done it puts the property cell into edit mode.
        /// </summary>
        void OnDefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            addingRow = true;
            try
            {
                if (grid.Rows.Count > 1)
                {
                    e.Row.Cells[StringTable.GetString257()].Value = FilterJoin.And;
                }
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
                foreach (System.Diagnostics.StackFrame sf in st.GetFrames())
                {
                    if (sf.GetMethod().Name == StringTable.GetString261())
                        return;
                }
                e.Row.Cells[StringTable.GetString235()].Value = FindFirstTag(((App.Grid.TreeColumn)e.Row.Cells[StringTable.GetString235()].OwningColumn).GetNodes());
                this.BeginInvoke((MethodInvoker)delegate()
                {
                    grid.CurrentCell = e.Row.Cells[StringTable.GetString235()];
                    grid.BeginEdit(true);
                });
            }
            finally
            {
                addingRow = false;
            }
        }

        /// <summary>
        /// Searches depth-first, parent before children, and returns the first non-null Tag at any
        /// depth, or null if no node has one.
        /// </summary>
        private object FindFirstTag(System.Windows.Forms.TreeNodeCollection list)
        {
            foreach (TreeNode node in list)
            {
                if (node.Tag != null) return node.Tag;
                object v = FindFirstTag(node.Nodes);
                if (v != null) return v;
            }
            return null;
        }

        private void OnUserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            
        }

        private void OnGridKeyDown(object sender, KeyEventArgs e)
        {
            // Only rows bound to a data item are removed, so the uncommitted new row is skipped.
            // RaiseChanged is called even when nothing was removed.
            if (e.KeyCode == Keys.Delete)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    if (row.DataBoundItem != null)
                        grid.Rows.Remove(row);
                }
                RaiseChanged();
            }
        }
        #endregion Private Method

        protected override void Dispose(bool disposing)
        {
            // components owns designer-created parts such as the context menu made in
            // InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: the grid is docked inside a group panel, row dragging is enabled
        /// and the grid's events are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.group = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.grid = new KeyAwareDataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.group)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.group.Panel)).BeginInit();
            this.group.Panel.SuspendLayout();
            this.group.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // group
            // 
            this.group.Dock = System.Windows.Forms.DockStyle.Fill;
            this.group.GroupBorderStyle = (ComponentFactory.Krypton.Toolkit.PaletteBorderStyle)34;
            this.group.Location = new System.Drawing.Point(0, 0);
            this.group.Name = StringTable.GetString251();
            this.group.Panel.Controls.Add(this.grid);
            this.group.Size = new System.Drawing.Size(553, 330);
            this.group.TabIndex = 5;
            // 
            // contextMenu
            // 
            this.contextMenu.Font = new System.Drawing.Font(StringTable.GetString177(), 9F);
            this.contextMenu.Name = StringTable.GetString250();
            this.contextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // grid
            // 
            this.grid.AllowDrop = true;
            this.grid.AllowUserToResizeRows = false;
            this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid.HideOuterBorders = true;
            this.grid.Location = new System.Drawing.Point(0, 0);
            this.grid.Name = StringTable.GetString262();
            this.grid.RowHeadersWidth = 20;
            this.grid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.grid.SetDragEnabled(true);
            this.grid.SetRowContextMenu(null);
            this.grid.Size = new System.Drawing.Size(551, 328);
            this.grid.TabIndex = 4;
            this.grid.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnUserAddedRow);
            this.grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnCellFormatting);
            this.grid.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.OnDefaultValuesNeeded);
            this.grid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataError);
            this.grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridKeyDown);
            // 
            // FilterGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.group);
            this.Name = StringTable.GetString263();
            this.Size = new System.Drawing.Size(553, 330);
            ((System.ComponentModel.ISupportInitialize)(this.group.Panel)).EndInit();
            this.group.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.group)).EndInit();
            this.group.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
