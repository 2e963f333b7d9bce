namespace DirectoryBrowsing {
    using System;

    /// <summary>
    /// The ObjectGridView members its other part calls but does not hold: the grid runs in
    /// virtual mode, so showing rows anew means setting the row count and repainting; cells are
    /// then read again through OnCellValueNeeded.
    /// </summary>
    public partial class ObjectGridView {

        /// <summary>
        /// After a new data source: its rows are painted from the new source.
        /// </summary>
        private void C() {
            this.Invalidate();
        }

        /// <summary>
        /// The source's row count may have changed since it was set (MultiGridPanel refreshes its
        /// grids when its item is selected).
        /// </summary>
        public void RefreshRows() {
            if ((this.dataSource != null)) {
                base.RowCount = this.dataSource.Count;
            }
            this.Invalidate();
        }

        /// <summary>
        /// The animation timer's tick: the next frame, and the icon column repainted while any
        /// record has a rule result.
        /// </summary>
        private void A(object sender, EventArgs args) {
            this.animationFrame = (this.animationFrame + 1);
            if (((this.ruleResults != null) 
                        && (this.ruleResults.Count > 0) 
                        && (this.ColumnCount > 0))) {
                this.InvalidateColumn(0);
            }
        }
    }
}
