/*
 * Shows a data node's child records in a virtual-mode grid: the row count comes from DataSource,
 * and each cell is filled on demand. A cell's value comes from the CellValueSupplied handler if it
 * returns one, otherwise from the record's icon or formatted property. Selected rows are mirrored
 * into SelectedRecords, which the context menu, the Delete and F2 keys, double-clicks and
 * committed edits pass to the TemplateProcessor singleton to resolve actions run against
 * ActionContext. Column widths and header-click sorting are written back into DataSource's
 * details, and a 100 ms timer started outside design mode drives animated icons for records found
 * in ruleResults.
 */
namespace DirectoryBrowsing {
    using App.Bootstrap;
    using App.Import;
    using App.Storage.Xml;
    using Sql;
    using ActionKind = App.Import.TreeIconKind;
    using DataNodeManager = App.Bootstrap.TemplateProcessor;
    using GridContext = App.Import.ITreeView;
    using IAction = App.Import.RuleNode;
    using IActionGroup = App.Import.GroupNode;
    using IActionNode = App.Import.LabelHolder;
    using IconImage = Reporting.ImageSource;
    using IconProvider = Reporting.ImageStore;
    using IDataNode = App.Bootstrap.INode;
    using IRuleResult = App.Import.ItemHolder;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    
    
    public partial class ObjectGridView : DataGridView {
        
        /// <summary>
        /// Created once in OnCreateControl, outside design mode, and disposed with the grid.
        /// </summary>
        private Timer animationTimer;
        
        /// <summary>
        /// Records with an entry here get an animated icon in GetRecordIcon; when null, none do.
        /// </summary>
        private Dictionary<IDataNode, IRuleResult> ruleResults;
        
        /// <summary>
        /// Picks the animation frame; GetRecordIcon maps it onto frame numbers 1 to 30.
        /// </summary>
        private int animationFrame;
        
        private IDataNode dataSource;
        
        /// <summary>
        /// Nesting depth of OnColumnWidthChanged, so only the outermost call raises the base event.
        /// </summary>
        private int columnWidthChangeDepth;
        
        public ObjectGridView() {
            this.SelectedRecords = new List<IDataNode>();
        }
        
        public event CellValueProvider CellValueSupplied;
        
        public event EventHandler SortChanged;
        
        public event EventHandler RefreshRequested;
        
        public IDataNode DataSource {
            get {
                return this.dataSource;
            }
            set {
                // Rows are virtual, so only the count is set here; cells are fetched later through
                // OnCellValueNeeded.
                this.dataSource = value;
                if ((this.dataSource != null)) {
                    base.RowCount = this.dataSource.Count;
                    this.C();
                }
                else {
                    base.RowCount = 0;
                }
            }
        }
        
        public GridContext ActionContext { get; set; }
        
        public IList<IDataNode> SelectedRecords { get; private set; }
        
        protected override void OnCreateControl() {
            base.OnCreateControl();
            // Virtual mode is what routes cell reads and writes through OnCellValueNeeded and
            // OnCellValuePushed.
            this.VirtualMode = true;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.AllowUserToOrderColumns = false;
            this.AllowUserToResizeRows = false;
            if (((this.Site == null) 
                        || (this.Site.DesignMode != true))) {
                // A menu set beforehand is kept as is, without the Opening handler.
                if ((this.ContextMenuStrip == null)) {
                    ContextMenuStrip menu = new ContextMenuStrip();
                    menu.Opening += new CancelEventHandler(this.OnContextMenuOpening);
                    this.ContextMenuStrip = menu;
                }
                if ((this.animationTimer == null)) {
                    this.animationTimer = new Timer();
                    this.animationTimer.Interval = 100;
                    this.animationTimer.Tick += new EventHandler(this.A);
                    this.animationTimer.Start();
                }
            }
        }
        
        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs args) {
            ContextMenuStrip menu = ((ContextMenuStrip)(sender));
            menu.Items.Clear();
            IActionGroup actions;
            // With nothing selected, the actions are those of the shown node itself rather than of
            // records.
            if ((this.SelectedRecords.Count == 0)) {
                actions = Singleton<DataNodeManager>.GetInstance().ResolveGroup(this.DataSource, null, false);
            }
            else {
                actions = Singleton<DataNodeManager>.GetInstance().BuildGroup(this.SelectedRecords, null, false);
            }
            // An empty action list cancels the opening, so no empty menu appears.
            if ((actions.GetText().Count > 0)) {
                this.BuildMenuItems(actions, menu.Items, false);
                args.Cancel = false;
            }
            else {
                args.Cancel = true;
            }
        }
        
        /// <summary>
        /// Walks the group recursively. A group that is not expanded becomes a submenu whose
        /// actions show their Path when set, and an expanded group is inlined after a separator. A
        /// separator is added only after an existing item that is not already one; e.g. [Open,
        /// Copy] followed by an expanded group [X] gives Open, Copy, separator, X.
        /// </summary>
        private void BuildMenuItems(IActionGroup group, ToolStripItemCollection items, bool isSubmenu) {
            foreach (IActionNode node in group.GetText()) {
                IAction action = (node as IAction);
                IActionGroup subgroup = (node as IActionGroup);
                if ((action != null)) {
                    string text = ((IActionNode)action).GetText();
                    if ((isSubmenu 
                                && (string.IsNullOrEmpty(action.Path()) != true))) {
                        text = action.Path();
                    }
                    EventHandler onClick = (clickSender, clickArgs) => {
                        // Actions whose name starts with this resource value are handled as a
                        // rename: on the shown node itself, the tree context goes into rename
                        // mode; on a record, its row is edited in place.
                        if (action.Name().StartsWith(Resources.a())) {
                            if ((action.Items()[0] == this.DataSource)) {
                                this.ActionContext.Select(action.Items()[0]);
                                this.ActionContext.PutInRenameMode();
                            }
                            else {
                                this.BeginEditSelectedRow();
                            }
                        }
                        else {
                            action.Evaluate(this.ActionContext);
                        }
                    };
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(text, null, onClick);
                    // Enabled only when the evaluator flags include Exclusive.
                    menuItem.Enabled = ((action.Evaluator() & NodeFlags.Exclusive) != NodeFlags.None);
                    if ((action.Condition() != null)) {
                        menuItem.Image = action.Condition().ToBitmap5(16, 16, false);
                    }
                    menuItem.ToolTipText = action.Filter();
                    items.Add(menuItem);
                }
                else {
                    if ((subgroup != null)) {
                        if (!subgroup.IsExpanded()) {
                            if (((items.Count > 0) 
                                        && (items[(items.Count - 1)] is ToolStripSeparator != true))) {
                                items.Add(new ToolStripSeparator());
                            }
                            ToolStripMenuItem submenu = new ToolStripMenuItem(((IActionNode)subgroup).GetText());
                            items.Add(submenu);
                            this.BuildMenuItems(subgroup, submenu.DropDownItems, true);
                        }
                        else {
                            if (((items.Count > 0) 
                                        && (items[(items.Count - 1)] is ToolStripSeparator != true))) {
                                items.Add(new ToolStripSeparator());
                            }
                            this.BuildMenuItems(subgroup, items, false);
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (((disposing 
                        && (this.animationTimer != null)) == true)) {
                this.animationTimer.Dispose();
                this.animationTimer = null;
            }
            base.Dispose(disposing);
        }
        
        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs args) {
            // Rows past the source's count are left without a value.
            if ((args.RowIndex < this.dataSource.Count)) {
                DataGridViewColumn column = this.Columns[args.ColumnIndex];
                IDataNode record = this.dataSource[args.RowIndex];
                object value = null;
                if ((this.CellValueSupplied != null)) {
                    value = this.CellValueSupplied(record, column);
                }
                if ((value == null)) {
                    DataGridViewImageColumn imageColumn = (column as DataGridViewImageColumn);
                    // Only the first column, and only if it is an image column, shows the record
                    // icon at 16×16.
                    if (((imageColumn != null) 
                                && (column.Index == 0))) {
                        value = this.GetRecordIcon(record).ToBitmap2(16, 16);
                    }
                    else {
                        value = DataNodeManager.FormatValue(record.GetValue(column.DataPropertyName), Resources.E());
                    }
                }
                args.Value = value;
            }
        }
        
        public IconImage GetRecordIcon(IDataNode record) {
            string iconKey = DataNodeManager.GetIconName(record);
            if (((this.ruleResults != null) 
                        && this.ruleResults.ContainsKey(record))) {
                IRuleResult result = this.ruleResults[record];
                // A result whose isSelected is not true always animates; otherwise it animates
                // only when the clock's millisecond modulo 800 is at most 400, e.g. 300 or 900
                // (900 % 800 = 100) animate, while 500 shows the normal icon.
                if (((result.isSelected != true) 
                            || ((DateTime.Now.Millisecond % 800) <= 400))) {
                    // Frame number is (frame × 4) % 30 + 1, e.g. frame 8 gives 32 % 30 + 1 = 3,
                    // always between 1 and 30.
                    iconKey = string.Format(Resources.e(), ((this.animationFrame * 4) 
                                    % 30) + 1);
                }
            }
            return Singleton<IconProvider>.GetInstance().GetImage(iconKey);
        }
        
        protected override void OnSelectionChanged(EventArgs args) {
            this.SelectedRecords.Clear();
            // When the source and row counts differ the list stays empty, so stale row indexes are
            // not mapped to records.
            if (((this.dataSource != null) 
                        && (this.dataSource.Count == this.RowCount))) {
                foreach (DataGridViewRow row in this.SelectedRows) {
                    this.SelectedRecords.Add(this.dataSource[row.Index]);
                }
            }
            base.OnSelectionChanged(args);
        }
        
        protected override void OnKeyDown(KeyEventArgs args) {
            // Delete runs the resolved actions of kind Group, F2 starts an edit for each User
            // action found, and neither key reaches the base handler.
            if ((args.KeyCode == Keys.Delete)) {
                foreach (IAction action in Singleton<DataNodeManager>.GetInstance().ResolveNodes(this.SelectedRecords, null, false)) {
                    if ((action.Flags() == ActionKind.Group)) {
                        action.Evaluate(this.ActionContext);
                    }
                }
            }
            else {
                if ((args.KeyCode == Keys.F2)) {
                    foreach (IAction action in Singleton<DataNodeManager>.GetInstance().ResolveNodes(this.SelectedRecords, null, false)) {
                        if ((action.Flags() == ActionKind.User)) {
                            this.BeginEditSelectedRow();
                        }
                    }
                }
                else {
                    base.OnKeyDown(args);
                }
            }
        }
        
        public void BeginEditSelectedRow() {
            if ((this.SelectedRows.Count == 1)) {
                // Edits the second cell; with zero or several rows selected nothing happens.
                this.CurrentCell = this.SelectedRows[0].Cells[1];
                this.BeginEdit(true);
            }
        }
        
        protected override void OnDoubleClick(EventArgs args) {
            // Runs every resolved action of kind Database for the selected records.
            foreach (IAction action in Singleton<DataNodeManager>.GetInstance().ResolveNodes(this.SelectedRecords, null, false)) {
                if (action.Flags() == ActionKind.Database) {
                    action.Evaluate(this.ActionContext);
                }
            }
        }
        
        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs args) {
            // The edited value is stored under one fixed property key whatever column was edited.
            IDataNode record = this.DataSource[args.RowIndex];
            record.SetValue(Resources.A(), args.Value);
            foreach (IAction action in Singleton<DataNodeManager>.GetInstance().ResolveNode(record, false)) {
                // The name is lowercased with the invariant culture before the prefix test.
                if (action.Name().ToLower(CultureInfo.InvariantCulture).StartsWith(Resources.a())) {
                    // Deferred with BeginInvoke so the action runs after the grid finishes
                    // committing the edit.
                    this.BeginInvoke(new MethodInvoker(() => action.Evaluate(this.ActionContext)));
                }
            }
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs args) {
            this.columnWidthChangeDepth = (this.columnWidthChangeDepth + 1);
            // The new width is saved in the detail entry named by the column's property, when one
            // exists.
            if (((this.DataSource != null) 
                        && this.DataSource.Details().Contains(args.Column.DataPropertyName))) {
                this.DataSource.Details()[args.Column.DataPropertyName].SetPosition(args.Column.Width);
            }
            // Width changes caused while handling this one are saved but raise no second event.
            if ((this.columnWidthChangeDepth == 1)) {
                base.OnColumnWidthChanged(args);
            }
            this.columnWidthChangeDepth = (this.columnWidthChangeDepth - 1);
        }
        
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs args) {
            if (((this.DataSource != null) 
                        && (Helpers.ToBoolean(this.DataSource.GetValue(Resources.F())) != true))) {
                string propertyName = this.Columns[args.ColumnIndex].DataPropertyName;
                if (((string.IsNullOrEmpty(propertyName) != true) 
                            && this.DataSource.Details().Contains(propertyName))) {
                    // Ctrl and Shift are passed as separate modifiers; Ctrl+Shift together matches
                    // neither, since ModifierKeys is compared for equality.
                    this.DataSource.Details().ToggleSort(this.DataSource.Details()[propertyName], (Control.ModifierKeys == Keys.Control), (Control.ModifierKeys == Keys.Shift));
                    // With a RefreshRequested subscriber, the owner is told through SortChanged
                    // and then RefreshRequested; otherwise the grid collapses the root and the
                    // source and asks ActionContext to refresh the source.
                    if ((this.RefreshRequested != null)) {
                        if ((this.SortChanged != null)) {
                            this.SortChanged(this, EventArgs.Empty);
                        }
                        if ((this.RefreshRequested != null)) {
                            this.RefreshRequested(this, EventArgs.Empty);
                        }
                    }
                    else {
                        this.DataSource.Root().Collapse();
                        this.DataSource.Collapse();
                        this.ActionContext.Refresh(this.DataSource);
                    }
                    this.Invalidate();
                }
            }
            base.OnColumnHeaderMouseClick(args);
        }
        
        protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs args) {
            base.OnColumnDisplayIndexChanged(args);
        }
        
        public virtual void SelectRecord(IDataNode record, bool beginEdit) {
            // Finds the row by reference and position in the source; if the record is absent the
            // selection is left unchanged.
            int index = 0;
            foreach (IDataNode item in this.DataSource) {
                if ((item == record)) {
                    base.ClearSelection();
                    this.Rows[index].Selected = true;
                    this.Focus();
                    if ((beginEdit == true)) {
                        // The message is posted to the grid's own handle, so it is handled later
                        // from the message queue, after focus has moved.
                        E.NativeInput.PostMessage(this.Handle, 256, ((System.IntPtr)(113)), ((System.IntPtr)(0)));
                    }
                    break;
                }
                index = (index + 1);
            }
        }
        
        /// <summary>
        /// A null return falls back to the grid's own icon or formatted value.
        /// </summary>
        public delegate object CellValueProvider(IDataNode record, DataGridViewColumn column);
    }
}
