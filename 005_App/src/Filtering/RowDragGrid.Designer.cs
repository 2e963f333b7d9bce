using System;

namespace App.Filtering
{
    /// <summary>
    /// In dieser Datei ist alles enthalten, was für das verschieben von Rows in den Gittern 
    /// im Flowsheet notwändig ist, quasi als Ersatz des Designers.
    /// </summary>
    public class RowDragGrid : ComponentFactory.Krypton.Toolkit.KryptonDataGridView
    {
        
        public delegate void RowMovedHandler(System.Windows.Forms.DataGridView sender, System.Windows.Forms.DataGridViewRow sourceRow, int targetRow);

        public RowDragGrid()
        {
            this.VerticalScrollBar.Visible = true;
            this.HorizontalScrollBar.Visible = true;
            ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        }

        /// <summary>
        /// The main contextmenustrip for your datagridview
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip RowContextMenu
        {
            get { return this.rowContextMenu; }
            set { this.rowContextMenu = value; }
        }
        private System.Windows.Forms.ContextMenuStrip rowContextMenu;
        
        /// <summary>
        /// Specifies whether rows can be dragged within the grid.
        /// </summary>
        public bool DragEnabled
        {
            get { return this.dragEnabled; }
            set { this.dragEnabled = value; }
        }
        private bool dragEnabled;

        /// <summary>
        /// Raised for each row which has been moved by the user.
        /// </summary>
        public event RowMovedHandler RowMoved;

        public void SetRowContextMenu(System.Windows.Forms.ContextMenuStrip value) { RowContextMenu = value; }

        public void SetDragEnabled(bool value) { DragEnabled = value; }

        public void AddRowMoved(RowMovedHandler value) { RowMoved += value; }


        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }



        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                Sql.Singleton<Reporting.Logger>.GetInstance().LogError(StringTable.GetString254(), new object[] { DataAccess.ExceptionReport.BuildReport(ex) });
            }
        }

        protected override void OnCellMouseDown(System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            if (RowContextMenu != null)  // if contextmenustrip exists
                if (e.ColumnIndex >= 0 && e.RowIndex >= 0) // if clicked row is not empty
                    if (this[e.ColumnIndex, e.RowIndex].OwningRow.Selected == false) // if clicked row is not selected
                        if (e.Button == System.Windows.Forms.MouseButtons.Right)
                        {
                            this.ClearSelection();
                            this[e.ColumnIndex, e.RowIndex].OwningRow.Selected = true;
                        }

            try
            {
                base.OnCellMouseDown(e);
            }
            catch (Exception)
            {
                // ignore exception
            }
        }


        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.DataGridView.HitTestInfo hitTestInfo = base.HitTest(e.X, e.Y);
            if (hitTestInfo.RowIndex < 0)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    if ((ModifierKeys & (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)) == 0)
                    {
                        base.ClearSelection();
                    }
                }
            }
            // if there is a contextmenustrip and the right button was used then show the contextmenustrip
            if (RowContextMenu != null)
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    if (hitTestInfo.Type == System.Windows.Forms.DataGridViewHitTestType.Cell || hitTestInfo.Type == System.Windows.Forms.DataGridViewHitTestType.None)
                        RowContextMenu.Show(this, e.X, e.Y);

            base.OnMouseUp(e);
        }




        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (RowContextMenu != null)
                if (e.KeyCode == System.Windows.Forms.Keys.Apps)
                {
                    // fix that "apps-button" opens contextmenustrip in the center 
                    RowContextMenu.Show(this, (this.Width - RowContextMenu.Width) / 2, (this.Height - RowContextMenu.Height) / 2);
                    e.Handled = true;
                    return;
                }

            base.OnKeyDown(e);
        }



        /// <summary>
        /// Is called on Mouse Moved Event.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if (DragEnabled && ((e.Button & System.Windows.Forms.MouseButtons.Left) == System.Windows.Forms.MouseButtons.Left))
            {
                if (this.dragBox != System.Drawing.Rectangle.Empty && !this.dragBox.Contains(e.X, e.Y) && this.dragRowIndex < Rows.Count)
                {
                    this.DoDragDrop(Rows[this.dragRowIndex], System.Windows.Forms.DragDropEffects.Move);
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Fires on MouseDown to initialize possible drag.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            System.Windows.Forms.DataGridView.HitTestInfo hitTestInfo = HitTest(e.X, e.Y);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.dragRowIndex = hitTestInfo.RowIndex;
                if (this.dragRowIndex != -1)
                {
                    System.Drawing.Size dragSize = System.Windows.Forms.SystemInformation.DragSize;

                    this.dragBox = new System.Drawing.Rectangle(new System.Drawing.Point(e.X - (dragSize.Width / 2),
                           e.Y - (dragSize.Height / 2)), dragSize);
                }
                else
                {
                    this.dragBox = System.Drawing.Rectangle.Empty;
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if ((ModifierKeys & (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control)) == 0)
                {
                    base.ClearSelection();
                }
                
                if (hitTestInfo.RowIndex >= 0)
                    Rows[hitTestInfo.RowIndex].Selected = true;
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Occurs when a drag continues.
        /// </summary>
        protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
        {
            if (DragEnabled)
            {
                System.Windows.Forms.DataGridViewRow rowToMove = e.Data.GetData(typeof(System.Windows.Forms.DataGridViewRow)) as System.Windows.Forms.DataGridViewRow;
                e.Effect = rowToMove != null ? System.Windows.Forms.DragDropEffects.Move : System.Windows.Forms.DragDropEffects.None;

            }

            base.OnDragOver(e);
        }

        /// <summary>
        /// Drops the currently dragged row to the position at screen location X/Y.
        /// </summary>
        protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
        {
            if (DragEnabled)
            {
                System.Drawing.Point clientPoint = PointToClient(new System.Drawing.Point(e.X, e.Y));
                int dropRowIndex = HitTest(clientPoint.X, clientPoint.Y).RowIndex;
                if (e.Effect == System.Windows.Forms.DragDropEffects.Move)
                {
                    this.CurrentCell = null;
                    
                    // If mouse position is outside the rows area
                    if (dropRowIndex < 0)
                    {
                        System.Drawing.Rectangle viewportRectangle = GetRowDisplayRectangle(0, false);
                        if (clientPoint.Y <= viewportRectangle.Y)
                        {
                            dropRowIndex = 0;
                        }
                        else
                        {
                            dropRowIndex = Rows.Count;
                        }
                    }

                    System.Windows.Forms.DataGridViewRow sourceRow = e.Data.GetData(typeof(System.Windows.Forms.DataGridViewRow)) as System.Windows.Forms.DataGridViewRow;

                    System.Data.DataTable DataSourceTable = DataSource as System.Data.DataTable;

                    if (sourceRow != null && (DataSourceTable == null || sourceRow.Index < DataSourceTable.Rows.Count))
                        OnRowMoved(sourceRow, dropRowIndex);
                }
            }

            base.OnDragDrop(e);
        }

        /// <summary>
        /// Raises the RowMoved event if rows are dragged/dropped
        /// </summary>
        /// <param name="sourceRow"></param>
        protected virtual void OnRowMoved(System.Windows.Forms.DataGridViewRow sourceRow, int targetRow)
        {
            if (RowMoved != null)
            {
                this.RowMoved(this, sourceRow, targetRow);
            }
        }

        private System.Drawing.Rectangle dragBox;
        private int dragRowIndex;
    }    
}
