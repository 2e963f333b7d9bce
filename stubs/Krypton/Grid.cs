// Stand-in for the ComponentFactory Krypton toolkit (not available here): plain Windows Forms controls with only the members this program uses.
//
// Data grid view and its column types.

using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonDataGridView : DataGridView
    {
        private readonly GridStyleValues gridStyles = new GridStyleValues();
        private readonly StateValues stateCommon;
        private bool hideOuterBorders;

        public KryptonDataGridView()
        {
            stateCommon = new StateValues(this);
        }

        public PaletteMode PaletteMode { get; set; }

        /// <summary>Kept only.</summary>
        public GridStyleValues GridStyles
        {
            get { return gridStyles; }
        }

        /// <summary>StateCommon.BackStyle is kept only.</summary>
        public StateValues StateCommon
        {
            get { return stateCommon; }
        }

        /// <summary>
        /// Mono's DataGridView throws when a column is added while the columns size to all cells
        /// and the new-row is shown; columns are therefore added with that sizing paused.
        /// </summary>
        protected override DataGridViewColumnCollection CreateColumnsInstance()
        {
            return new ColumnCollection(this);
        }

        private class ColumnCollection : DataGridViewColumnCollection
        {
            public ColumnCollection(DataGridView grid)
                : base(grid)
            {
            }

            public override int Add(DataGridViewColumn dataGridViewColumn)
            {
                DataGridViewAutoSizeColumnsMode mode = DataGridView.AutoSizeColumnsMode;
                DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                try
                {
                    return base.Add(dataGridViewColumn);
                }
                finally
                {
                    DataGridView.AutoSizeColumnsMode = mode;
                }
            }
        }

        /// <summary>True removes the grid's outer border.</summary>
        public bool HideOuterBorders
        {
            get { return hideOuterBorders; }
            set
            {
                hideOuterBorders = value;
                BorderStyle = value ? BorderStyle.None : BorderStyle.FixedSingle;
            }
        }
    }

    public class KryptonDataGridViewTextBoxColumn : DataGridViewTextBoxColumn
    {
    }

    public class KryptonDataGridViewCheckBoxColumn : DataGridViewCheckBoxColumn
    {
    }
}
