using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Bootstrap;
using App.Import;
using Renlaza.FXWF;

namespace A
{
    /// <summary>
    /// Base of the snap-in's result-pane panels (the classes with a RegisteredName that the host
    /// creates by name through the UI service's CreateWindow). The host shows a node with
    /// ShowNode: the panel gets the node (C) and the tree view (D()), then Initialize, LoadData,
    /// PrepareView, ApplyLayout and OnEnter run in this order and UpdateSummary runs at once and
    /// then once a second while the node is shown. LeaveNode stops that, asks ConfirmSave and
    /// runs OnLeave; OnDeactivate is for the host to call when the pane is hidden.
    /// </summary>
    public class DesignerFormBase : UserControl
    {
        private INode node;
        private ITreeView view;
        private readonly List<BoundEntryGrid> boundGrids = new List<BoundEntryGrid>();
        private readonly Timer summaryTimer = new Timer();

        public DesignerFormBase()
        {
            summaryTimer.Interval = 1000;
            summaryTimer.Tick += delegate { UpdateSummary(); };
        }

        /// <summary>
        /// The node shown.
        /// </summary>
        public INode C
        {
            get { return node; }
        }

        /// <summary>
        /// The snap-in's tree view the panel refreshes and selects nodes through.
        /// </summary>
        public ITreeView D()
        {
            return view;
        }

        public void ShowNode(INode node, ITreeView view)
        {
            this.node = node;
            this.view = view;
            Initialize();
            LoadData();
            PrepareView();
            ApplyLayout();
            OnEnter();
            UpdateSummary();
            summaryTimer.Start();
        }

        public void LeaveNode()
        {
            summaryTimer.Stop();
            ConfirmSave();
            OnLeave();
        }

        public virtual void Initialize()
        {
        }

        public virtual void LoadData()
        {
        }

        public virtual void PrepareView()
        {
        }

        public virtual void ApplyLayout()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnLeave()
        {
        }

        public virtual void OnDeactivate()
        {
        }

        /// <summary>
        /// Asked when the node is left: a panel with pending changes offers to save them here.
        /// </summary>
        public virtual void ConfirmSave()
        {
        }

        protected virtual void UpdateSummary()
        {
        }

        /// <summary>
        /// Shows the children of the node in the grid; UpdateGridColumns refreshes the grids bound
        /// so.
        /// </summary>
        protected void A(BoundEntryGrid grid, INode item)
        {
            if (!boundGrids.Contains(grid))
                boundGrids.Add(grid);
            grid.SetParentItem(item);
        }

        /// <summary>
        /// The items of the rows selected in the grids bound by A (none when nothing is selected).
        /// </summary>
        protected IList<INode> SelectedItems()
        {
            List<INode> items = new List<INode>();
            foreach (BoundEntryGrid grid in boundGrids)
            {
                foreach (DataGridViewRow row in grid.SelectedRows)
                {
                    if (row.Index >= 0 && row.Index < grid.GetItems().Count)
                        items.Add(grid.GetItems()[row.Index]);
                }
            }
            return items;
        }

        protected void UpdateGridColumns()
        {
            foreach (BoundEntryGrid grid in boundGrids)
                grid.UpdateColumns();
        }

        /// <summary>
        /// Localises the split container and the controls on it (a panel's split container is
        /// laid out after its contents are filled).
        /// </summary>
        protected void ArrangeSplitContainer(SplitContainer split)
        {
            ((GuiAbstractionWF)Sql.Singleton<b.ErrorReporter>.GetInstance()).LocalizeComponent(split);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                summaryTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
