using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Bootstrap;
using App.Filtering;
using App.Import;

namespace A
{
    /// <summary>
    /// A grid of the child nodes of one node (its parent item): a row per child, the designer's
    /// columns first and then one column per visible list column of the parent (its Details),
    /// each cell the child's value under the column's DataPropertyName, read in virtual mode.
    /// </summary>
    public class BoundEntryGrid : RowDragGrid
    {
        private INode parentItem;
        private readonly List<INode> items = new List<INode>();
        private readonly List<DataGridViewColumn> addedColumns = new List<DataGridViewColumn>();
        private GroupNode contextMenuBuilder;

        /// <summary>
        /// Raised after the grid has been filled from its parent item.
        /// </summary>
        public event EventHandler ItemsChanged;

        public BoundEntryGrid()
        {
            this.AutoGenerateColumns = false;
        }

        public INode GetParentItem()
        {
            return parentItem;
        }

        /// <summary>
        /// Lists the children of the node (none for null).
        /// </summary>
        public void SetParentItem(INode node)
        {
            parentItem = node;
            items.Clear();
            if (node != null)
            {
                foreach (INode child in node)
                    items.Add(child);
            }
            UpdateColumns();
            this.RowCount = items.Count;
            this.Invalidate();
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
        }

        public IList<INode> GetItems()
        {
            return items;
        }

        public void SetEditable(bool value)
        {
            SetDragEnabled(value);
        }

        public void SetContextMenu(ContextMenuStrip value)
        {
            SetRowContextMenu(value);
        }

        /// <summary>
        /// The command tree the host builds the rows' context menu from (the panels set none).
        /// </summary>
        public void SetContextMenuBuilder(GroupNode value)
        {
            contextMenuBuilder = value;
        }

        public GroupNode GetContextMenuBuilder()
        {
            return contextMenuBuilder;
        }

        public void AddItemsChanged(EventHandler handler)
        {
            ItemsChanged += handler;
        }

        /// <summary>
        /// Puts the parent's list columns after the designer's columns again.
        /// </summary>
        public void UpdateColumns()
        {
            foreach (DataGridViewColumn column in addedColumns)
                this.Columns.Remove(column);
            addedColumns.Clear();
            if (parentItem == null || parentItem.Details() == null)
                return;
            foreach (SortColumn sortColumn in parentItem.Details().Columns())
            {
                if (sortColumn.IsHidden())
                    continue;
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = sortColumn.Key();
                column.DataPropertyName = sortColumn.Key();
                column.HeaderText = sortColumn.DisplayText();
                column.ToolTipText = sortColumn.Tooltip();
                addedColumns.Add(column);
                this.Columns.Add(column);
            }
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < items.Count && e.ColumnIndex >= 0)
            {
                string name = this.Columns[e.ColumnIndex].DataPropertyName;
                if (!string.IsNullOrEmpty(name))
                    e.Value = items[e.RowIndex].GetValue(name);
            }
            base.OnCellValueNeeded(e);
        }
    }
}
