/*
 * A grid column whose cells show a value as the text and icon of a matching node in a tree, and
 * edit it through a drop-down tree. The column owns one root node, and its template and every
 * clone share that root, so nodes added through GetNodes become choices for all cells. When
 * editing starts, TreeCell copies those nodes into the TreeEditingControl's overlay tree. The
 * overlay positions itself at the cell and commits the chosen node's Tag on double-click or Enter.
 * EnumTextCell, a text cell showing enum captions and colours, is here too.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace App.Grid
{
    public class TreeColumn : DataGridViewColumn
    {
        #region Variables

        /// <summary>
        /// Kept beside CellTemplate so the image and icon accessors reach TreeCell members without
        /// casting.
        /// </summary>
        TreeCell _cellTemplate;
        /// <summary>
        /// Only its Nodes are used as choices; the root itself is not copied into the editing tree.
        /// </summary>
        TreeNode _rootNode = new TreeNode();

        #endregion
        #region Constructor

        public TreeColumn()
        {
            this._cellTemplate = new TreeCell(_rootNode);
            this.CellTemplate = _cellTemplate;
        }

        #endregion
        #region Properties

        public TreeNodeCollection GetNodes()
        {
            return this._rootNode.Nodes;
        }

        /// <summary>Image List to be used by the treeview while editing</summary>
        public ImageList GetImageList()
        {
            return _cellTemplate.GetImageList();
        }

        public void SetImageList(ImageList value)
        {
            // Work happens only when the list changes; value must not be null, since its ImageSize
            // sets the left padding.
            if (_cellTemplate.GetImageList() != value)
            {
                // Example: 16 px images give a left padding of 17, which leaves room for the icon
                // TreeCell.Paint draws 1 px in from the cell's left edge.
                _cellTemplate.SetImageList(value);

                //Change padding of cell template otherwise the left margin will be permanent
                this.DefaultCellStyle.Padding
                    = new Padding(value.ImageSize.Width + 1,
                                    _cellTemplate.Style.Padding.Top,
                                    _cellTemplate.Style.Padding.Right,
                                    _cellTemplate.Style.Padding.Bottom);

                //Adjust all existing cells
                if (this.DataGridView != null)
                {
                    DataGridViewRowCollection rows = this.DataGridView.Rows;
                    // SharedRow reads each row without unsharing it; rows whose cell in this
                    // column is not a TreeCell are skipped. Each cell gets the list and the same
                    // left padding as the new template.
                    for (int i = 0; i < rows.Count; i++)
                    {
                        TreeCell c = rows.SharedRow(i).Cells[this.Index] as TreeCell;
                        if (c != null)
                        {
                            c.SetImageList(value);

                            //Change padding of cell template otherwise the left margin will be permanent
                            c.Style.Padding
                                = new Padding(value.ImageSize.Width + 1,
                                                c.Style.Padding.Top,
                                                c.Style.Padding.Right,
                                                c.Style.Padding.Bottom);
                        }
                    }
                }
            }
        }

        /// <summary>Image List to be used by this column during cell presentation</summary>
        public Reporting.ImageStore GetIconSource()
        {
            return _cellTemplate.GetIconSource();
        }

        public void SetIconSource(Reporting.ImageStore value)
        {
            // Only the template changes; cells already cloned from it keep the source they were
            // given.
            if (_cellTemplate.GetIconSource() != value)
            {
                _cellTemplate.SetIconSource(value);
            }
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                // A null template passes to the base; otherwise only a type TreeCell can be
                // assigned to, TreeCell itself or one of its base types, is accepted, and anything
                // else throws InvalidCastException.
                if (value != null && !value.GetType().IsAssignableFrom(typeof(TreeCell)))
                {
                    throw new InvalidCastException(StringTable.GetString102());
                }
                base.CellTemplate = value;
            }
        }

        #endregion
    }

    public class EnumTextCell : DataGridViewTextBoxCell
    {
        #region Constructor

        public EnumTextCell()
        {
        }

        #endregion
        #region Value conversion

        /// <summary>
        /// Built lazily from the runtime type of the first non-null value and reused for every
        /// later value this cell instance formats or paints.
        /// </summary>
        EnumItemCollection _itemList;

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (value != null)
            {
                if (_itemList == null)
                {
                    _itemList = EnumItemCollection.CreateFromType(value.GetType());
                }
                // A non-enum value skips the lookup and formats unchanged; an enum value must be a
                // declared member or the indexer throws KeyNotFoundException.
                if (value is Enum)
                {
                    value = _itemList[(Enum)value].Caption;
                }
            }

            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        #endregion
        #region Painting

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            if (value != null)
            {
                if (_itemList == null)
                {
                    _itemList = EnumItemCollection.CreateFromType(value.GetType());
                }
                if (value is Enum)
                {
                    EnumHighlight item = _itemList[(Enum)value];
                    // The colour goes into the passed cellStyle and the caption replaces value
                    // before the base paint; formattedValue is passed on as received.
                    cellStyle.ForeColor = _itemList[(Enum)value].Highlight;
                    value = item.Caption;
                }
            }

            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }

        #endregion
    }

    /// <summary>
    /// A TextBox that hosts a hidden ShadowTreeView as its drop-down, driven by the grid through
    /// IDataGridViewEditingControl. The selected node's Tag, converted to a string, is the edited
    /// value.
    /// </summary>
    class TreeEditingControl : TextBox, IDataGridViewEditingControl
    {
        #region Variables

        DataGridView _dataGridView;
        bool _valueChanged;
        int _rowIndex;
        /// <summary>
        /// Raised around programmatic focus changes and commits, so OverlayTree_LostFocus does not
        /// end the edit while they run.
        /// </summary>
        bool _isMosueFocusingTree;
        ShadowTreeView _overlayTree;

        #endregion
        #region Constructor

        public TreeEditingControl()
        {
            _overlayTree = new ShadowTreeView();
            // Item height is raised to at least 20 px; the height set here is recomputed in
            // PrepareEditingControlForEdit.
            if (_overlayTree.ItemHeight < 20)
            {
                _overlayTree.ItemHeight = 20;
            }
            _overlayTree.Width = 300;
            _overlayTree.Height = 500;
            _overlayTree.LostFocus += new EventHandler(OverlayTree_LostFocus);
            _overlayTree.DoubleClick += new EventHandler(OverlayTree_DoubleClick);
            _overlayTree.Visible = false;
            // The tree starts hidden and becomes visible only when an edit is prepared.
            this.Controls.Add(_overlayTree);
        }

        #endregion
        #region Properties

        /// <summary>TreeView overlaying this control while editing</summary>
        public ShadowTreeView GetDropDownTree()
        {
            return _overlayTree;
        }

        #endregion
        #region Event handling

        void OverlayTree_LostFocus(object sender, EventArgs e)
        {
            // Requires EditingControlDataGridView to be set; the flag check lets commits and
            // programmatic focus moves through without ending the edit here.
            if (_dataGridView.IsCurrentCellInEditMode && !_isMosueFocusingTree)
            {
                //Cancel edit on focus lost
                _overlayTree.Visible = false;
                _dataGridView.EndEdit(DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.InitialValueRestoration);
                _overlayTree.Visible = false;
            }
        }

        void OverlayTree_DoubleClick(object sender, EventArgs e)
        {
            MouseEventArgs me = e as MouseEventArgs;
            if (e != null)
            {
                // A plain EventArgs, as passed by ProcessCmdKey, yields no hit test and counts as
                // a click on the label.
                TreeViewHitTestInfo hitTestInfo = me != null ? _overlayTree.HitTest(me.X, me.Y) : null;
                if (hitTestInfo == null
                    || hitTestInfo.Location == TreeViewHitTestLocations.Label
                    || hitTestInfo.Location == TreeViewHitTestLocations.Image)
                {
                    //Only allow a node to be selected if it is not a category node
                    if (_overlayTree.SelectedNode != null
                        && _overlayTree.SelectedNode.Tag != null)
                    {
                        _isMosueFocusingTree = true;
                        _valueChanged = true;
                        // Marking the cell dirty before EndEdit makes the grid commit the value
                        // read from EditingControlFormattedValue.
                        _dataGridView.NotifyCurrentCellDirty(true);
                        _dataGridView.EndEdit();
                        _overlayTree.Visible = false;
                        _isMosueFocusingTree = false;
                    }
                }
            }
        }

        //Allow Enter key to select an item (captures the KeyDown Event)
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only a bare Return is matched; with Shift or Control held, keyData differs and the
            // key goes to the base handler.
            if (keyData == Keys.Return)
            {
                TreeNode node = _overlayTree.SelectedNode;
                if (node != null && node.Tag != null)
                {
                    OverlayTree_DoubleClick(this, new EventArgs());
                }
                else if (node != null)
                {
                    //Expand/Collapse node
                    node.Toggle();
                }
                return true; //Suppress beep, otherwise it will jump to next cell
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>Return tree node representing a given tag - null if no such node found</summary>
        internal static TreeNode FindNodeByValue(TreeNodeCollection nodes, object tagRef)
        {
            foreach (TreeNode node in nodes)
            {
                // Children are searched before the node itself, so a descendant with an equal Tag
                // wins over its ancestor; an empty collection gives null. Equality comes from the
                // object ComparerFactory.A() returns.
                TreeNode o = FindNodeByValue(node.Nodes, tagRef);
                if (o != null)
                {
                    return o;
                }
                else if (DataAccess.ComparerFactory.A().Equals(node.Tag, tagRef))
                {
                    return node;
                }
            }
            return null;
        }

        #endregion
        #region IDataGridViewEditingControl Members

        void System.Windows.Forms.IDataGridViewEditingControl.ApplyCellStyleToEditingControl(
                                                System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle)
        {
        }

        System.Windows.Forms.DataGridView System.Windows.Forms.IDataGridViewEditingControl.EditingControlDataGridView
        {
            get
            {
                return this._dataGridView;
            }
            set
            {
                this._dataGridView = value;
            }
        }

        object System.Windows.Forms.IDataGridViewEditingControl.EditingControlFormattedValue
        {
            get
            {
                if (_overlayTree != null && _overlayTree.SelectedNode != null)
                {
                    // Convert.ToString turns a null Tag into an empty string, so an untagged node
                    // reads as empty rather than null.
                    return Convert.ToString(_overlayTree.SelectedNode.Tag);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Only top-level nodes are compared here; a nested match leaves the selection
                // unchanged until PrepareEditingControlForEdit searches the whole tree.
                foreach (TreeNode node in _overlayTree.Nodes)
                {
                    if (DataAccess.ComparerFactory.A().Equals(value, node.Tag))
                    {
                        _overlayTree.SelectedNode = node;
                        break;
                    }
                }
            }
        }

        int System.Windows.Forms.IDataGridViewEditingControl.EditingControlRowIndex
        {
            get
            {
                return this._rowIndex;
            }
            set
            {
                this._rowIndex = value;
            }
        }

        bool System.Windows.Forms.IDataGridViewEditingControl.EditingControlValueChanged
        {
            get
            {
                return this._valueChanged;
            }
            set
            {
                this._valueChanged = value;
            }
        }

        bool System.Windows.Forms.IDataGridViewEditingControl.EditingControlWantsInputKey(
                                            Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops modifiers, so Shift+Down is claimed like Down. Returning
            // true keeps the key in the tree instead of letting the grid move to another cell.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Prior:
                case Keys.Next:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
                case Keys.Escape:
                    _overlayTree.Visible = false;
                    _dataGridView.Focus();
                    return true;
                case Keys.Space:
                    return true;
                case Keys.Enter:
                    // Same order as OverlayTree_DoubleClick: guard flag, dirty mark, EndEdit, then
                    // hide.
                    _isMosueFocusingTree = true;
                    _valueChanged = true;
                    _dataGridView.NotifyCurrentCellDirty(true);
                    _dataGridView.EndEdit();
                    _overlayTree.Visible = false;
                    _isMosueFocusingTree = false;
                    return true;
                default:
                    return false;
            }
        }

        Cursor System.Windows.Forms.IDataGridViewEditingControl.EditingPanelCursor
        {
            get
            {
                return base.Cursor;
            }
        }

        object System.Windows.Forms.IDataGridViewEditingControl.GetEditingControlFormattedValue(
                    DataGridViewDataErrorContexts context)
        {
            return ((IDataGridViewEditingControl)this).EditingControlFormattedValue;
        }

        void System.Windows.Forms.IDataGridViewEditingControl.PrepareEditingControlForEdit(bool selectAll)
        {
            // The visible part of the current cell is converted to screen coordinates, and the
            // tree is placed directly under it.
            Rectangle displayRect
                    = this._dataGridView.GetCellDisplayRectangle(
                        this._dataGridView.CurrentCellAddress.X
                        , this._dataGridView.CurrentCellAddress.Y,
                        true
                    );

            Rectangle cellDisplayRect = this._dataGridView.RectangleToScreen(displayRect);

            // Top is read back after being set: if a cell bottom of 300 reads back as 290, the
            // second assignment writes 310, offsetting the same shift.
            _overlayTree.Top = cellDisplayRect.Bottom;
            //Update position further to match any growth in height
            _overlayTree.Top = cellDisplayRect.Bottom + cellDisplayRect.Bottom - _overlayTree.Top;
            _overlayTree.Left = cellDisplayRect.Left;

            Rectangle screen = Screen.PrimaryScreen.WorkingArea;
            // Height is the space below the cell in the primary screen's working area, capped at
            // 500. Example: screen bottom 1040, cell top 900 and height 20 leave 120 px, under
            // 200, so the tree flips above the cell with height min(500, 900 - screen top).
            _overlayTree.Height = Math.Min(500, screen.Bottom - cellDisplayRect.Top - cellDisplayRect.Height);
            if (_overlayTree.Height < 200)
            {
                _overlayTree.Height = Math.Min(500, cellDisplayRect.Top - screen.Top);

                // newTop puts the tree's bottom at the cell's top; the repeated assignment applies
                // the same read-back correction as above.
                int newTop = cellDisplayRect.Top - _overlayTree.Height;
                _overlayTree.Top = newTop;
                _overlayTree.Top = newTop + newTop - _overlayTree.Top;
                _overlayTree.Left = cellDisplayRect.Left;
            }

            this._overlayTree.Visible = true;
            //Synchronize selection
            this._overlayTree.SelectedNode = FindNodeByValue(this._overlayTree.Nodes, this._dataGridView.CurrentCell.Value);
            this.Cursor = Cursors.Arrow;
            if (!this._overlayTree.Focused)
            {
                // The flag stays raised during Focus so a LostFocus raised meanwhile does not end
                // the edit.
                _isMosueFocusingTree = true;
                this._overlayTree.Focus();
                _isMosueFocusingTree = false;
            }
        }

        bool System.Windows.Forms.IDataGridViewEditingControl.RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }
        #endregion
    }

    /// <summary>Drop down tree view</summary>
    class TreeCell : DataGridViewTextBoxCell
    {
        #region Variables

        /// <summary>
        /// Shared with the owning column and every clone, so the nodes are held once for all cells.
        /// </summary>
        TreeNode _rootNode;
        Reporting.ImageStore _imageListRef;
        ImageList _imageList;

        #endregion
        #region Constructor

        public TreeCell(TreeNode rootNode)
        {
            this._rootNode = rootNode;
        }

        #endregion
        #region Properties

        public TreeNodeCollection GetNodes()
        {
            return this._rootNode.Nodes;
        }

        /// <summary>Imagelist to be used for presentation</summary>
        public Reporting.ImageStore GetIconSource()
        {
            return this._imageListRef;
        }

        public void SetIconSource(Reporting.ImageStore value)
        {
            this._imageListRef = value;
        }

        /// <summary>Imagelist to be used when editing</summary>
        public ImageList GetImageList()
        {
            return this._imageList;
        }

        public void SetImageList(ImageList imageList)
        {
            this._imageList = imageList;
        }

        #endregion
        public override object Clone()
        {
            // Clone copies references only: the root and both image sources are shared, not
            // duplicated.
            TreeCell cell = new TreeCell(this._rootNode);
            cell.SetImageList(this.GetImageList());
            cell.SetIconSource(this.GetIconSource());
            return cell;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            // EditType makes the grid create a TreeEditingControl, so the cast yields that
            // control.
            TreeEditingControl ctl = this.DataGridView.EditingControl as TreeEditingControl;

            //Synchronize tree
            ctl.GetDropDownTree().ImageList = this.GetImageList(); //Otherwise images will not be displayed

            //Remove all nodes of overlaid tree
            while (ctl.GetDropDownTree().Nodes.Count > 0)
            {
                // The overlay is emptied and refilled from the shared root on every edit start, so
                // changes to the column's nodes show at the next edit.
                ctl.GetDropDownTree().Nodes[0].Remove();
            }
            ShadowTreeView.CopyNodes(this._rootNode.Nodes, ctl.GetDropDownTree().Nodes);
        }

        public override void DetachEditingControl()
        {
            base.DetachEditingControl();
        }

        public override Type EditType
        {
            get
            {
                return typeof(TreeEditingControl);
            }
        }

        /// <summary>
        /// Searches the whole tree on each call. Null gives null, a found node gives its Text, and
        /// an unknown value gives a table-string prefix followed by value.ToString(). The base
        /// formatting is not called, so cellStyle formats and converters are not applied.
        /// </summary>
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            if (value == null)
            {
                return null;
            }
            else
            {
                TreeNode node = TreeEditingControl.FindNodeByValue(GetNodes(), value);
                if (node != null)
                {
                    return node.Text;
                }
                else
                {
                    return StringTable.GetString103() + value.ToString();
                }
            }
        }

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The base draws the text first; the icon then goes over the left padding that
            // SetImageList reserved.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);

            TreeNode node = TreeEditingControl.FindNodeByValue(GetNodes(), value);
            if (node != null)
            {
                // Requires an icon source once any value matches a node. A colour depth above 8
                // bits passes 8 to ToIconFrame, otherwise -1.
                Icon icon = GetIconSource().GetImage(node.ImageKey).ToIconFrame(16, 16, (Renlaza.FXWF.GuiAbstractionWF.GetColorDepth() > 8 ? 8 : -1));

                // Example: a cell from y 100 to 122 with a 16 px icon puts the icon's top at (100
                // + 122 - 16) / 2 = 103, 1 px in from the left edge.
                Point point = new Point(cellBounds.Left + 1, (cellBounds.Top + cellBounds.Bottom - icon.Height) / 2);
                graphics.DrawImage(Bitmap.FromHicon(icon.Handle), point.X, point.Y, icon.Width, icon.Height);
            }
        }
    }
}
