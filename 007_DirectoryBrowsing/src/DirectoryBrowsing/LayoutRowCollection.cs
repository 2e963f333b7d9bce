/*
 * Keeps an ordered collection of section rows in step with a one-column table panel inside a
 * splitter panel, so item i sits in table row i. SyncLayout either takes over a previous
 * collection's table, trimming that collection to this one's length, or builds a new table. Each
 * row then builds against the previous row at the same index, or gets a fresh panel appended. The
 * collection overrides keep table controls, RowCount and row styles aligned as items change, and
 * they touch the table only for rows that already have a panel.
 */
namespace DirectoryBrowsing {
    using ComponentFactory.Krypton.Toolkit;
    using LayoutRow = DirectoryBrowsing.SectionPanel;
    using TablePanel = App.Filtering.BufferedTableLayoutPanel;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    public class LayoutRowCollection : Collection<LayoutRow> {
        
        /// <summary>
        /// Set only by SyncLayout, and handed on to whichever collection is later synced with this
        /// one as its previous.
        /// </summary>
        private TablePanel tablePanel;
        
        internal LayoutRowCollection() {
        }
        
        public void SyncLayout(KryptonSplitterPanel panel, LayoutRowCollection previous) {
            panel.SuspendLayout();
            if ((previous != null)) {
                this.tablePanel = previous.tablePanel;
                this.tablePanel.SuspendLayout();
                // Removing through the collection runs RemoveItem, which drops the control and row
                // style too; e.g. with previous 5 rows and this 3, rows 4 and 3 go, leaving 3.
                while ((previous.Count > this.Count)) {
                    previous.Remove(previous[(previous.Count - 1)]);
                }
                this.tablePanel.RowCount = this.tablePanel.Controls.Count;
            }
            else {
                this.tablePanel = new TablePanel();
                this.tablePanel.SuspendLayout();
                this.tablePanel.BackColor = Color.Transparent;
                this.tablePanel.AutoSize = true;
                this.tablePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                this.tablePanel.Dock = DockStyle.Fill;
                this.tablePanel.ColumnCount = 1;
                this.tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                panel.Controls.Add(this.tablePanel);
            }
            int index = 0;
            foreach (LayoutRow row in this) {
                if (((previous != null) 
                            && (index < previous.Count))) {
                    // The previous row's panel already sits in this table row, so no control is
                    // added.
                    row.Build(previous[index]);
                }
                else {
                    row.Build(null);
                    // A new row's panel is placed in column 0 at its own index, after the reused
                    // ones.
                    this.tablePanel.Controls.Add(row.GetPanel(), 0, index);
                    this.tablePanel.RowCount = this.tablePanel.Controls.Count;
                    this.tablePanel.RowStyles.Add(new RowStyle());
                }
                index = (index + 1);
            }
            this.tablePanel.ResumeLayout();
            panel.ResumeLayout();
        }
        
        protected override void InsertItem(int index, LayoutRow item) {
            if ((item.GetPanel() != null)) {
                this.tablePanel.Controls.Add(item.GetPanel(), 0, index);
                // The control takes the same index among the table's controls, and the rows after
                // it move down by one, so item i stays in row i.
                this.tablePanel.Controls.SetChildIndex(item.GetPanel(), index);
                for (int row = (index + 1); (row < this.tablePanel.Controls.Count); row = (row + 1)) {
                    this.tablePanel.SetRow(this.tablePanel.Controls[row], row);
                }
                this.tablePanel.RowCount = this.tablePanel.Controls.Count;
                this.tablePanel.RowStyles.Add(new RowStyle());
            }
            base.InsertItem(index, item);
        }
        
        protected override void RemoveItem(int index) {
            LayoutRow item = base[index];
            if ((item.GetPanel() != null)) {
                // Relies on item i's panel being control i in the table.
                this.tablePanel.Controls.RemoveAt(index);
                this.tablePanel.RowCount = this.tablePanel.Controls.Count;
                this.tablePanel.RowStyles.RemoveAt(index);
            }
            base.RemoveItem(index);
        }
        
        protected override void ClearItems() {
            foreach (LayoutRow item in this) {
                // Looks the panel up instead of trusting the index, so rows whose panel is not in
                // the table are skipped.
                int position = this.tablePanel.Controls.IndexOf(item.GetPanel());
                if (((item.GetPanel() != null) 
                            && (position > -1))) {
                    this.tablePanel.Controls.RemoveAt(position);
                    this.tablePanel.RowCount = this.tablePanel.Controls.Count;
                    this.tablePanel.RowStyles.RemoveAt(position);
                }
            }
            base.ClearItems();
        }
    }
}
