/*
 * Keeps an ordered list of link items in step with a one-column table panel that callers fetch
 * through HostPanel and place themselves, so item i sits in row i. Synchronize reuses a previous
 * collection's panel and trims that collection to this one's length. It then initializes each item
 * against the previous item at the same index, or appends a fresh control for extra items. The
 * collection overrides keep controls, RowCount and row styles aligned, acting only for items whose
 * control already exists.
 */
namespace DirectoryBrowsing {
    using TablePanel = App.Filtering.BufferedTableLayoutPanel;
    using ComponentFactory.Krypton.Toolkit;
    using E;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    public class LinkItemCollection : Collection<LinkItem> {
        
        private TablePanel hostPanel;
        
        internal LinkItemCollection() {
        }
        
        /// <summary>
        /// Null until Synchronize has run.
        /// </summary>
        public Control HostPanel {
            get {
                return this.hostPanel;
            }
        }
        
        public void Synchronize(LinkItemCollection previous) {
            if ((previous != null)) {
                this.hostPanel = previous.hostPanel;
                this.hostPanel.SuspendLayout();
                // Trimming goes through RemoveItem, so the surplus controls and row styles leave
                // the panel as well; e.g. with previous 4 items and this 2, items 3 and 2 are
                // removed.
                while ((previous.Count > this.Count)) {
                    previous.Remove(previous[(previous.Count - 1)]);
                }
            }
            else {
                this.hostPanel = new TablePanel();
                this.hostPanel.SuspendLayout();
                this.hostPanel.BackColor = Color.Transparent;
                this.hostPanel.AutoSize = true;
                this.hostPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                this.hostPanel.Dock = DockStyle.Fill;
                this.hostPanel.Margin = new Padding(0);
                this.hostPanel.Padding = new Padding(0, 5, 0, 10);
                this.hostPanel.ColumnCount = 1;
                this.hostPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            }
            int index = 0;
            foreach (LinkItem item in this) {
                if (((previous != null) 
                            && (index < previous.Count))) {
                    item.Initialize(previous[index]);
                    // A link in a separator's place, or the other way round, has a control of its
                    // own, which replaces the previous one in its row.
                    if ((item.HostControl != previous[index].HostControl)) {
                        // Disposing a control takes it off its parent, so the row is free and the
                        // control count is unchanged before the new one is added in its place.
                        previous[index].HostControl.Dispose();
                        this.hostPanel.Controls.Add(item.HostControl, 0, index);
                        this.hostPanel.Controls.SetChildIndex(item.HostControl, index);
                    }
                }
                else {
                    item.Initialize(null);
                    // Only items past the previous count reach here, so appending at index keeps
                    // rows in order.
                    this.hostPanel.Controls.Add(item.HostControl, 0, index);
                    this.hostPanel.RowCount = this.hostPanel.Controls.Count;
                    this.hostPanel.RowStyles.Add(new RowStyle());
                }
                index = (index + 1);
            }
            this.hostPanel.ResumeLayout();
        }
        
        protected override void InsertItem(int index, LinkItem item) {
            // Items not yet initialized have no control, so they join the list without touching
            // the panel.
            if ((item.HostControl != null)) {
                this.hostPanel.Controls.Add(item.HostControl, 0, index);
                // The control takes the same index among the panel's controls, and the rows after
                // it move down by one, so item i stays in row i.
                this.hostPanel.Controls.SetChildIndex(item.HostControl, index);
                for (int row = (index + 1); (row < this.hostPanel.Controls.Count); row = (row + 1)) {
                    this.hostPanel.SetRow(this.hostPanel.Controls[row], row);
                }
                this.hostPanel.RowCount = this.hostPanel.Controls.Count;
                this.hostPanel.RowStyles.Add(new RowStyle());
            }
            base.InsertItem(index, item);
        }
        
        protected override void RemoveItem(int index) {
            LinkItem item = base[index];
            if ((item.HostControl != null)) {
                // Assumes item i's control is control i of the panel.
                this.hostPanel.Controls.RemoveAt(index);
                this.hostPanel.RowCount = this.hostPanel.Controls.Count;
                this.hostPanel.RowStyles.RemoveAt(index);
            }
            base.RemoveItem(index);
        }
        
        protected override void ClearItems() {
            foreach (LinkItem item in this) {
                // Looks the control up by reference, skipping items whose control is not in the
                // panel.
                int position = this.hostPanel.Controls.IndexOf(item.HostControl);
                if (((item.HostControl != null) 
                            && (position > -1))) {
                    this.hostPanel.Controls.RemoveAt(position);
                    this.hostPanel.RowCount = this.hostPanel.Controls.Count;
                    this.hostPanel.RowStyles.RemoveAt(position);
                }
            }
            base.ClearItems();
        }
    }
}
