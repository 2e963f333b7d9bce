namespace DirectoryBrowsing {
    using C;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    
    
    public partial class ObjectGridView : e.GridBase {
        
        /// <summary>
        /// Drives the animated status icons. It ticks every 100 ms and is created only at run time,
        /// never in the designer.
        /// </summary>
        private Timer animationTimer;
        
        private b.RecordStateMap<e.IDataNode, F.IRuleResult> ruleResults;
        
        private int animationFrame;
        
        private e.IDataNode dataSource;
        
        /// <summary>
        /// Counts nested width-change notifications. Only the outermost call is passed to the base
        /// class, so width changes made by handlers do not raise the event again.
        /// </summary>
        private int columnWidthChangeDepth;
        
        public ObjectGridView() {
            this.SelectedRecords = new List<e.IDataNode>();
        }
        
        public event CellValueProvider CellValueSupplied;
        
        public event EventHandler SortChanged;
        
        public event EventHandler RefreshRequested;
        
        /// <summary>
        /// Sets RowCount to the record count because the grid runs in virtual mode, and reads cell
        /// values on demand through OnCellValueNeeded.
        /// </summary>
        public e.IDataNode DataSource {
            get {
                return this.dataSource;
            }
            set {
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
        
        public F.GridContext ActionContext { get; set; }
        
        public IList<e.IDataNode> SelectedRecords { get; private set; }
        
        protected override void OnCreateControl() {
            base.OnCreateControl();
            this.VirtualMode = true;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.AllowUserToOrderColumns = false;
            this.AllowUserToResizeRows = false;
            // Skips the menu and timer at design time. Both are created only once, even if the
            // control handle is created again.
            if (((this.Site == null) 
                        || (this.Site.DesignMode != true))) {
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
        
        /// <summary>
        /// Rebuilds the menu on every open, from the selection or from the data source when nothing
        /// is selected. It cancels the opening when there are no actions, so an empty menu is never
        /// shown.
        /// </summary>
        private void OnContextMenuOpening(object sender, System.ComponentModel.CancelEventArgs args) {
            ContextMenuStrip menu = ((ContextMenuStrip)(sender));
            menu.Items.Clear();
            F.IActionGroup actions;
            if ((this.SelectedRecords.Count == 0)) {
                actions = c.ServiceLocator<e.DataNodeManager>.a().A(this.DataSource, null, false);
            }
            else {
                actions = c.ServiceLocator<e.DataNodeManager>.a().a(this.SelectedRecords, null, false);
            }
            if ((actions.A().Count > 0)) {
                this.BuildMenuItems(actions, menu.Items, false);
                args.Cancel = false;
            }
            else {
                args.Cancel = true;
            }
        }
        
        /// <summary>
        /// Adds actions as menu items. Groups flagged by a() become submenus, while other groups
        /// are flattened inline behind a separator. No separator is added at the very top or
        /// straight after another separator.
        /// </summary>
        private void BuildMenuItems(F.IActionGroup group, ToolStripItemCollection items, bool isSubmenu) {
            foreach (F.IActionNode node in group.A()) {
                F.IAction action = (node as F.IAction);
                F.IActionGroup subgroup = (node as F.IActionGroup);
                if ((action != null)) {
                    string text = action.A();
                    // Inside submenus an action's alternate label, when one is set, replaces its
                    // main text.
                    if ((isSubmenu 
                                && (string.IsNullOrEmpty(action.B()) != true))) {
                        text = action.B();
                    }
                    EventHandler onClick = (clickSender, clickArgs) => {
                        // Rename-type actions are not run directly. Renaming the data source
                        // itself is routed through the context, and any other record is edited in
                        // place in the grid.
                        if (action.a().StartsWith(Resources.a())) {
                            if ((action.D()[0] == this.DataSource)) {
                                this.ActionContext.Select(action.D()[0]);
                                this.ActionContext.PutInRenameMode();
                            }
                            else {
                                this.BeginEditSelectedRow();
                            }
                        }
                        else {
                            action.A(this.ActionContext);
                        }
                    };
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(text, null, onClick);
                    menuItem.Enabled = ((action.b() & F.ActionStates.Enabled) != F.ActionStates.None);
                    if ((action.c() != null)) {
                        menuItem.Image = action.c().A(16, 16, false);
                    }
                    menuItem.ToolTipText = action.C();
                    items.Add(menuItem);
                }
                else {
                    if ((subgroup != null)) {
                        if (subgroup.a()) {
                            if (((items.Count > 0) 
                                        && (items[(items.Count - 1)] is ToolStripSeparator != true))) {
                                items.Add(new ToolStripSeparator());
                            }
                            ToolStripMenuItem submenu = new ToolStripMenuItem(subgroup.A());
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
            // Virtual mode can ask for rows past the current count while the source is shrinking.
            // Those rows are left without a value.
            if ((args.RowIndex < this.dataSource.Count)) {
                DataGridViewColumn column = this.Columns[args.ColumnIndex];
                e.IDataNode record = this.dataSource[args.RowIndex];
                object value = null;
                if ((this.CellValueSupplied != null)) {
                    value = this.CellValueSupplied(record, column);
                }
                // A supplied value wins. Otherwise column 0, when it is an image column, shows the
                // record icon, and every other column shows the formatted property.
                if ((value == null)) {
                    DataGridViewImageColumn imageColumn = (column as DataGridViewImageColumn);
                    if (((imageColumn != null) 
                                && (column.Index == 0))) {
                        value = this.GetRecordIcon(record).A(16, 16);
                    }
                    else {
                        value = e.DataNodeManager.A(record.A(column.DataPropertyName), Resources.E());
                    }
                }
                args.Value = value;
            }
        }
        
        public IconImage GetRecordIcon(e.IDataNode record) {
            string iconKey = e.DataNodeManager.a(record);
            // A record with a rule result shows an animation frame instead of its own icon. Frames
            // step by 4 modulo 30 and are numbered 1 to 30; for example, frame 8 gives (32 % 30) +
            // 1 = 3. When vK is set, the frame shows only in the first half of each 800 ms cycle,
            // so the icon blinks.
            if (((this.ruleResults != null) 
                        && this.ruleResults.Contains(record))) {
                F.IRuleResult result = this.ruleResults[record];
                if (((result.vK != true) 
                            || ((DateTime.Now.Millisecond % 800) <= 400))) {
                    iconKey = string.Format(Resources.e(), ((this.animationFrame * 4) 
                                    % 30) + 1);
                }
            }
            return c.ServiceLocator<IconProvider>.a().a(iconKey);
        }
        
        protected override void OnSelectionChanged(EventArgs args) {
            this.SelectedRecords.Clear();
            // Selection is mapped to records only while the row count matches the source.
            // Otherwise SelectedRecords stays empty so that stale indices are never used.
            if (((this.dataSource != null) 
                        && (this.dataSource.Count == this.RowCount))) {
                foreach (DataGridViewRow row in this.SelectedRows) {
                    this.SelectedRecords.Add(this.dataSource[row.Index]);
                }
            }
            base.OnSelectionChanged(args);
        }
        
        protected override void OnKeyDown(KeyEventArgs args) {
            if ((args.KeyCode == Keys.Delete)) {
                foreach (F.IAction action in c.ServiceLocator<e.DataNodeManager>.a().A(this.SelectedRecords, null, false)) {
                    if ((action.f() == F.ActionKind.Delete)) {
                        action.A(this.ActionContext);
                    }
                }
            }
            else {
                if ((args.KeyCode == Keys.F2)) {
                    foreach (F.IAction action in c.ServiceLocator<e.DataNodeManager>.a().A(this.SelectedRecords, null, false)) {
                        if ((action.f() == F.ActionKind.Rename)) {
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
                // Editing starts in column 1, so the grid needs at least two columns.
                this.CurrentCell = this.SelectedRows[0].Cells[1];
                this.BeginEdit(true);
            }
        }
        
        protected override void OnDoubleClick(EventArgs args) {
            foreach (F.IAction action in c.ServiceLocator<e.DataNodeManager>.a().A(this.SelectedRecords, null, false)) {
                if (action.G()) {
                    action.A(this.ActionContext);
                }
            }
        }
        
        /// <summary>
        /// Stores the edited value on the record and then runs its rename actions. BeginInvoke runs
        /// them after the edit commit finishes instead of inside the cell-push callback.
        /// </summary>
        protected override void OnCellValuePushed(DataGridViewCellValueEventArgs args) {
            e.IDataNode record = this.DataSource[args.RowIndex];
            record.A(Resources.A(), args.Value);
            foreach (F.IAction action in c.ServiceLocator<e.DataNodeManager>.a().A(record, false)) {
                if (action.a().ToLower(CultureInfo.InvariantCulture).StartsWith(Resources.a())) {
                    this.BeginInvoke(new MethodInvoker(() => action.A(this.ActionContext)));
                }
            }
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs args) {
            this.columnWidthChangeDepth = (this.columnWidthChangeDepth + 1);
            if (((this.DataSource != null) 
                        && this.DataSource.E().Contains(args.Column.DataPropertyName))) {
                this.DataSource.E()[args.Column.DataPropertyName].A(args.Column.Width);
            }
            if ((this.columnWidthChangeDepth == 1)) {
                base.OnColumnWidthChanged(args);
            }
            this.columnWidthChangeDepth = (this.columnWidthChangeDepth - 1);
        }
        
        /// <summary>
        /// Sorting is skipped when the source's flag (checked with ObjectChecks.B) is set. Ctrl and
        /// Shift are passed as modifier flags to the sort call.
        /// </summary>
        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs args) {
            if (((this.DataSource != null) 
                        && (b.ObjectChecks.B(this.DataSource.A(Resources.F())) != true))) {
                string propertyName = this.Columns[args.ColumnIndex].DataPropertyName;
                if (((string.IsNullOrEmpty(propertyName) != true) 
                            && this.DataSource.E().Contains(propertyName))) {
                    this.DataSource.E().A(this.DataSource.E()[propertyName], (Control.ModifierKeys == Keys.Control), (Control.ModifierKeys == Keys.Shift));
                    // If a refresh listener exists, the owner reloads the data. Otherwise the
                    // source is re-sorted and refreshed locally through the action context.
                    if ((this.RefreshRequested != null)) {
                        if ((this.SortChanged != null)) {
                            this.SortChanged(this, EventArgs.Empty);
                        }
                        if ((this.RefreshRequested != null)) {
                            this.RefreshRequested(this, EventArgs.Empty);
                        }
                    }
                    else {
                        this.DataSource.d().F();
                        this.DataSource.F();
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
        
        /// <summary>
        /// Compares by reference and selects only the first match. Nothing happens when the record
        /// is not in the source.
        /// </summary>
        public virtual void SelectRecord(e.IDataNode record, bool beginEdit) {
            int index = 0;
            foreach (e.IDataNode item in this.DataSource) {
                if ((item == record)) {
                    base.ClearSelection();
                    this.Rows[index].Selected = true;
                    this.Focus();
                    if ((beginEdit == true)) {
                        // Posts key message 256 with code 113 to this grid's own handle, so
                        // editing starts after focus settles.
                        E.NativeInput.a(this.Handle, 256, ((System.IntPtr)(113)), ((System.IntPtr)(0)));
                    }
                    break;
                }
                index = (index + 1);
            }
        }
        
        public delegate object CellValueProvider(e.IDataNode record, DataGridViewColumn column);
    }
}
