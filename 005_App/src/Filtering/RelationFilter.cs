/*
 * Shows a filter definition as an editable grid of rows. `SetValue` parses the filter text into a
 * `ColumnMappingTable`, builds or reuses one grid column per table column, and binds the table.
 * Edits to the table go through `OnTableChanged`, and `FillNodeList` turns the rows into SQL
 * stored in `_filter`. A one-millisecond timer then calls `SetValue` with that SQL and raises
 * `ContentChanged`. `_ignoreDataTableChanges` stops the table events fired during these rebuilds
 * from starting another round.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

using App.Grid;
using Reporting;
using Expressions;
using Sql;

namespace App.Filtering
{
 public class DataTableGridControl : UserControl
 {
 /// <summary>
 /// Set only around `AcceptChanges` and `CopyFrom`. This keeps the changes the control makes itself
 /// from regenerating the filter.
 /// </summary>
 private bool _ignoreDataTableChanges;
 /// <summary>
 /// Holds the last filter text, either assigned through `Filter` or regenerated by `FillNodeList`.
 /// </summary>
 private string _filter;
 private IContainer components;
 private DataGridViewTextBoxColumn relationColumn;
 private Timer guiTimer;
 private KeyAwareDataGrid DataGridView;
 private ContextMenuStrip _rowsPopupMenu;
 private KryptonGroup kryptonGroup;
 private ColumnMappingTable _table;
 private TreeItemCollection _rootItems;
 private ImageList _icons;
 private ImageStore _preferences;
 private bool _advancedColumns;

 public DataTableGridControl()
 {
 InitializeComponent();

 this.RootItems = new TreeItemCollection();

 DataGridView.DataError += DataGridView_DataError;

 _rowsPopupMenu = new ContextMenuStrip();
 _rowsPopupMenu.Opening += rowsPopupMenu_Opening;
 DataGridView.ContextMenuStrip = _rowsPopupMenu;

 DataGridView.AddRowMoved(new RowDragGrid.RowMovedHandler(DataGridView_RowMoved));
 }

 /// <summary>
 /// Key for this event in the component's `Events` list, which the timer tick reads to raise
 /// `ContentChanged`.
 /// </summary>
 private static readonly object EventContentChanged = new object();

 public ColumnMappingTable Table
 {
 get { return _table; }
 set { _table = value; }
 }

 public event EventHandler ContentChanged
 {
 add { Events.AddHandler(EventContentChanged, value); }
 remove { Events.RemoveHandler(EventContentChanged, value); }
 }

 public TreeItemCollection RootItems
 {
 get { return _rootItems; }
 set { _rootItems = value; }
 }

 public ImageList Icons
 {
 get { return _icons; }
 set { _icons = value; }
 }

 public ImageStore Preferences
 {
 get { return _preferences; }
 set { _preferences = value; }
 }

 public bool IsEditable
 {
 // Rows of a grouped or aggregated query cannot be edited.
 get { return !Table.HasAggregates(); }
 }

 public bool AdvancedColumns
 {
 get { return _advancedColumns; }
 set { _advancedColumns = value; }
 }

 public string Filter
 {
 get { return _filter; }
 // At design time the value is ignored, so the designer never parses filter text or rebuilds
 // columns.
 set
 {
 if (Site == null || !Site.DesignMode)
 {
 _filter = value;
 SetValue(_filter);
 }
 }
 }

 private void rowsPopupMenu_Opening(object sender, CancelEventArgs e)
 {
 // The menu is rebuilt on every opening. It is cancelled when no row is selected, so no empty menu
 // appears.
 _rowsPopupMenu.Items.Clear();

 if (DataGridView.SelectedRows.Count > 0)
 {
 string text = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString234(), new object[0]);
 this._rowsPopupMenu.Items.Add(text, null, removeRowMenuItem_Click);
 e.Cancel = false;
 }
 else
 {
 e.Cancel = true;
 }
 }

 private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
 {}

 /// <summary>
 /// Recursive copy in which each node's `Tag` holds the item's key. Children are filled before the
 /// node is attached to its parent collection.
 /// </summary>
 internal static void FillTreeNodes(TreeItemCollection items, TreeNodeCollection treeNodes)
 {
 foreach (TreeItem item in items)
 {
 TreeNode newNode = new TreeNode();

 newNode.Text = item.Text;
 newNode.Tag = item.Key;
 newNode.ImageKey = item.ImageKey;
 newNode.SelectedImageKey = item.SelectedImageKey;

 FillTreeNodes(item.Children, newNode.Nodes);

 treeNodes.Add(newNode);
 }
 }

 public void ClearRows()
 {
 Table.Rows.Clear();
 }

 /// <summary>
 /// Null or empty text clears the existing table and leaves the grid columns as they are. Otherwise
 /// a grid column with the same name is reused when present, and a new one is created only for the
 /// recognised column names.
 /// </summary>
 private void SetValue(string pv_value)
 {
 if (string.IsNullOrEmpty(pv_value))
 {
 if (Table != null)
 Table.Clear();
 return;
 }

 DataGridView.SuspendLayout();
 ColumnMappingTable filterTable = ColumnMappingTable.Create(pv_value);

 foreach (DataColumn col in filterTable.Columns)
 {
 string headerText = col.ColumnName;

 DataGridViewColumn column = null;
 if (DataGridView.Columns.Contains(headerText))
 column = DataGridView.Columns[headerText];

 TreeColumn treeColumn = column as TreeColumn;
 DataGridViewTextBoxColumn txtColumn = column as DataGridViewTextBoxColumn;
 LookupColumn lookupColumn = column as LookupColumn;
 DataGridViewCheckBoxColumn cbxColumn = column as DataGridViewCheckBoxColumn;

 // The tree column's nodes are cleared and refilled from `RootItems` on every call, so the choices
 // follow the current tree.
 if (headerText == StringTable.GetString235())
 {
 if (treeColumn == null)
 treeColumn = new TreeColumn();
 treeColumn.GetNodes().Clear();
 FillTreeNodes(RootItems, treeColumn.GetNodes());
 treeColumn.SetImageList(Icons);
 treeColumn.SetIconSource(Preferences);
 treeColumn.HeaderText = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString236(), new object[0]);
 }
 else if (headerText == StringTable.GetString237())
 {
 if (txtColumn == null)
 txtColumn = new DataGridViewTextBoxColumn();

 txtColumn.HeaderText = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString238(), new object[0]);

 if (!AdvancedColumns)
 txtColumn.MinimumWidth = 100;
 }
 else if (AdvancedColumns && headerText == StringTable.GetString239())
 {
 if (lookupColumn == null)
 lookupColumn = new LookupColumn();

 lookupColumn.HeaderText = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString240(), new object[0]);

 Renlaza.FXWF.GuiAbstractionWF.ConfigureLookup(lookupColumn, typeof(AggregateKind));
 }
 else if (AdvancedColumns && headerText == StringTable.GetString241())
 {
 // Finds the highest non-null value in this column across the parsed rows; a column with only
 // nulls gives 0.
 int maxVal = 0;
 foreach (DataRow r in filterTable.Rows)
 {
 object value = r[StringTable.GetString241()];
 if (!Convert.IsDBNull(value))
 {
 int val = Convert.ToInt32(r[StringTable.GetString241()],
 System.Globalization.CultureInfo.InvariantCulture);
 if (val > maxVal)
 maxVal = val;
 }
 }

 if (lookupColumn == null)
 lookupColumn = new LookupColumn();

 lookupColumn.HeaderText = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString242(), new object[0]);

 var items = new List<KeyValuePair<string, int>>();
 items.Add(new KeyValuePair<string, int>(StringTable.GetString243(), 0));

 // The list offers one number beyond the current maximum. For example, values 2, null and 5 give
 // maxVal 5, so the entries are the first fixed one with value 0, followed by 1 through 6.
 for (int i = 1; i <= maxVal + 1; i++)
 {
 items.Add(new KeyValuePair<string, int>(i.ToString(System.Globalization.CultureInfo.InvariantCulture), i));
 }

 lookupColumn.DataSource = items;
 lookupColumn.DisplayMember = StringTable.GetString244();
 lookupColumn.ValueMember = StringTable.GetString245();
 }
 else if (AdvancedColumns && headerText == StringTable.GetString246())
 {
 if (lookupColumn == null)
 lookupColumn = new LookupColumn();

 lookupColumn.HeaderText = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString247(), new object[0]);

 Renlaza.FXWF.GuiAbstractionWF.ConfigureLookup(lookupColumn, typeof(SortState));
 }

 // For a name that matched no branch and has no existing grid column, every cast is null, so no
 // column is added.
 if (column == null)
 {
 if (txtColumn != null)
 column = txtColumn;
 else if (treeColumn != null)
 column = treeColumn;
 else if (lookupColumn != null)
 column = lookupColumn;
 else
 column = cbxColumn;

 if (column != null)
 DataGridView.Columns.Add(column);
 }

 if (column != null)
 {
 // Name and `DataPropertyName` both equal the table column name. Binding and the removal loop
 // below depend on this match.
 column.Name = headerText;
 column.DataPropertyName = headerText;
 }
 }

 // Removes grid columns that are missing from the parsed table. The index advances only when
 // nothing was removed, so no column is skipped.
 int index = 0;
 while (index < DataGridView.Columns.Count)
 {
 if (!filterTable.Columns.Contains(DataGridView.Columns[index].Name))
 DataGridView.Columns.RemoveAt(index);
 else
 index++;
 }

 DataGridView.AutoGenerateColumns = false;

 _ignoreDataTableChanges = true;

 // The first call binds the parsed table and attaches the change handlers. Later calls copy into
 // the same `Table`, so the binding and the handlers stay on one instance.
 if (DataGridView.DataSource == null)
 {
 Table = filterTable;

 filterTable.ColumnChanged += table_ColumnChanged;
 filterTable.RowChanged += table_RowChanged;

 DataGridView.DataSource = filterTable;
 }
 else
 {
 this.Table.CopyFrom(filterTable);
 }
 
 // Resets row states while the flag is set, so this does not count as a user edit.
 Table.AcceptChanges();

 _ignoreDataTableChanges = false;

 DataGridView.ResumeLayout();
 }

 /// <summary>
 /// Walks the tree depth-first. Items with a null key add no entry, but their children are still
 /// visited.
 /// </summary>
 private void FillFilter(ColumnInfoCollection pv_entries, TreeItemCollection pv_items)
 {
 foreach (TreeItem item in pv_items)
 {
 if (item.Key != null)
 pv_entries.Add(new ColumnInfo(item.Key, item.Data));

 FillFilter(pv_entries, item.Children);
 }
 }

 /// <summary>
 /// Builds a select statement from the table, the changed row and column, and every keyed tree
 /// item. A constant column is added when the select list is empty, so the generated SQL always has
 /// at least one column. The result is only stored here, and the timer tick applies it.
 /// </summary>
 private void FillNodeList(DataRow pv_currRow, DataColumn pv_column)
 {
 ColumnInfoCollection entries = new ColumnInfoCollection();

 FillFilter(entries, RootItems);

 SelectStatement query = this.Table.BuildSelectStatement(pv_currRow, pv_column, entries);

 if (query.SelectColumnList.Count == 0)
 query.SelectColumnList.Add(new SelectColumn(new ConstantValue(StringTable.GetString248()),
 StringTable.GetString249()));

 _ignoreDataTableChanges = true;
 Table.AcceptChanges();
 _ignoreDataTableChanges = false;

 _filter = ((SqlNode) query).ToSql(SqlOptions.Create(true));
 }

 void table_RowChanged(object sender, DataRowChangeEventArgs e)
 {
 OnTableChanged(e.Row, null);
 }

 void table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
 {
 OnTableChanged(e.Row, e.Column);
 }

 private void OnTableChanged(DataRow row, DataColumn column)
 {
 // Detached rows, such as a row that is not yet added to the table, do not regenerate anything.
 // Delete paths pass a null row.
 if (row != null && row.RowState == DataRowState.Detached)
 return;

 if (!_ignoreDataTableChanges)
 {
 if (row == null || row.RowState != DataRowState.Detached)
 FillNodeList(row, column);

 // The rebuild runs on a later tick, after the table event that triggered it has finished.
 // Repeated changes before that tick restart the same timer.
 guiTimer.Interval = 1;
 guiTimer.Start();
 }
 }

 private void guiTimer_Tick(object sender, System.EventArgs e)
 {
 // Stopped first so that each burst of changes gives one rebuild. The control then reparses its
 // own regenerated SQL before telling listeners.
 guiTimer.Stop();
 SetValue(_filter);

 EventHandler handler = this.Events[EventContentChanged] as EventHandler;
 if (handler != null)
 {
 handler(this, new EventArgs());
 }
 }

 private void DataGridView_RowMoved(DataGridView grid, DataGridViewRow row, int newIndex)
 {
 // A row is moved by copying its values into a new row, deleting the source and inserting the copy
 // at the target index. This fires the table change handlers.
 DataTable table = (DataTable) DataGridView.DataSource;
 DataRow sourceRow = table.Rows[row.Index];
 DataRow movedRow = table.NewRow();

 foreach (DataColumn col in table.Columns)
 {
 movedRow[col] = sourceRow[col];
 }

 sourceRow.Delete();
 table.Rows.InsertAt(movedRow, newIndex);

 DataGridView.ClearSelection();
 // The selection index is clamped to the last grid row, so a target past the end selects the final
 // row.
 DataGridView.Rows[Math.Min(newIndex, DataGridView.Rows.Count - 1)].Cells[0].Selected = true;
 }

 private void DataGridView_KeyDown(object sender, KeyEventArgs e)
 {
 // Only rows bound to data are removed, and one regeneration covers all of them.
 if (e.KeyCode == Keys.Delete)
 {
 foreach (DataGridViewRow row in DataGridView.SelectedRows)
 {
 if (row.DataBoundItem != null)
 DataGridView.Rows.Remove(row);
 }

 OnTableChanged(null, null);
 }
 }

 private void DataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
 {
 DataGridView.CurrentCell = null;
 }

 /// <summary>
 /// A new row takes the previous last row's value in this column. With an empty table it takes the
 /// first root item's key, or that item's first child's key when the root key is null. So at least
 /// one root item must exist, and it needs a child when its key is null.
 /// </summary>
 private void DataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
 {
 if (Table.Rows.Count > 0)
 {
 e.Row.Cells[StringTable.GetString235()].Value =
 Table.Rows[Table.Rows.Count - 1][StringTable.GetString235()];
 }
 else
 {
 e.Row.Cells[StringTable.GetString235()].Value = RootItems[0].Key != null ?
 RootItems[0].Key : RootItems[0].Children[0].Key;
 }
 }

 protected override void Dispose(bool disposing)
 {
 if (disposing && components != null)
 {
 components.Dispose();
 }
 base.Dispose(disposing);
 }

 private void InitializeComponent()
 {
 this.components = new System.ComponentModel.Container();
 this.guiTimer = new System.Windows.Forms.Timer(this.components);
 this._rowsPopupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
 this.kryptonGroup = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
 this.DataGridView = new KeyAwareDataGrid();
 this.relationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
 ((System.ComponentModel.ISupportInitialize)(this.kryptonGroup)).BeginInit();
 ((System.ComponentModel.ISupportInitialize)(this.kryptonGroup.Panel)).BeginInit();
 this.kryptonGroup.Panel.SuspendLayout();
 this.kryptonGroup.SuspendLayout();
 ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).BeginInit();
 this.SuspendLayout();
 // 
 // guiTimer
 // 
 this.guiTimer.Tick += new System.EventHandler(this.guiTimer_Tick);
 // 
 // _rowsPopupMenu
 // 
 this._rowsPopupMenu.Name = StringTable.GetString250();
 this._rowsPopupMenu.Size = new System.Drawing.Size(61, 4);
 // 
 // kryptonGroup
 // 
 this.kryptonGroup.Dock = System.Windows.Forms.DockStyle.Fill;
 this.kryptonGroup.GroupBorderStyle = (ComponentFactory.Krypton.Toolkit.PaletteBorderStyle)34;
 this.kryptonGroup.Location = new System.Drawing.Point(0, 0);
 this.kryptonGroup.Name = StringTable.GetString251();
 // 
 // kryptonGroup.Panel
 // 
 this.kryptonGroup.Panel.Controls.Add(this.DataGridView);
 this.kryptonGroup.Size = new System.Drawing.Size(568, 283);
 this.kryptonGroup.TabIndex = 3;
 // 
 // DataGridView
 // 
 this.DataGridView.AllowDrop = true;
 this.DataGridView.AllowUserToResizeRows = false;
 this.DataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
 this.DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
 this.DataGridView.HideOuterBorders = true;
 this.DataGridView.Location = new System.Drawing.Point(0, 0);
 this.DataGridView.Name = StringTable.GetString252();
 this.DataGridView.RowHeadersWidth = 20;
 this.DataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
 this.DataGridView.SetDragEnabled(true);
 this.DataGridView.SetRowContextMenu(null);
 this.DataGridView.Size = new System.Drawing.Size(566, 281);
 this.DataGridView.TabIndex = 3;
 this.DataGridView.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.DataGridView_UserAddedRow);
 this.DataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.DataGridView_DefaultValuesNeeded);
 this.DataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataGridView_KeyDown);
 // 
 // relationColumn
 // 
 this.relationColumn.Name = StringTable.GetString235();
 // 
 // DataTableGridControl
 // 
 this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
 this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
 this.Controls.Add(this.kryptonGroup);
 this.Name = StringTable.GetString253();
 this.Size = new System.Drawing.Size(568, 283);
 ((System.ComponentModel.ISupportInitialize)(this.kryptonGroup.Panel)).EndInit();
 this.kryptonGroup.Panel.ResumeLayout(false);
 ((System.ComponentModel.ISupportInitialize)(this.kryptonGroup)).EndInit();
 this.kryptonGroup.ResumeLayout(false);
 ((System.ComponentModel.ISupportInitialize)(this.DataGridView)).EndInit();
 this.ResumeLayout(false);
 }

 private void removeRowMenuItem_Click(object sender, EventArgs e)
 {
 foreach (DataGridViewRow row in DataGridView.SelectedRows)
 {
 // The uncommitted new row cannot be removed, so its edit is cancelled instead.
 if (!row.IsNewRow)
 DataGridView.Rows.Remove(row);
 else
 DataGridView.CancelEdit();
 }

 OnTableChanged(null, null);
 }
 }

 /// <summary>
 /// Grid that ends the current edit on Enter and keeps exceptions thrown while handling keys from
 /// propagating.
 /// </summary>
 public class KeyAwareDataGrid : RowDragGrid
 {
 public KeyAwareDataGrid()
 {
 VerticalScrollBar.Visible = true;
 HorizontalScrollBar.Visible = true;
 }

 protected override bool ProcessDialogKey(Keys keyData)
 {
 // Modifier bits are masked off, so Enter with Shift or Ctrl also ends the edit.
 Keys keyCode = keyData & Keys.KeyCode;
 if (keyCode == Keys.Return)
 {
 return EndEdit();
 }

 return base.ProcessDialogKey(keyData);
 }

 protected override bool ProcessDataGridViewKey(KeyEventArgs e)
 {
 try
 {
 return base.ProcessDataGridViewKey(e);
 }
 catch
 {
 // The exception is caught and the key is reported as handled.
 return true;
 }
 }
 }
}
