/*
 * A tree view shown as a top-level popup under a parent control, acting as a drop-down that closes
 * itself by disposing. Creation places it at the parent's screen position, then OnCreateControl
 * moves it just below the parent. Focus loss or Escape disposes it; Enter commits a tagged node
 * through DoubleClick or toggles an untagged one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Filtering
{
    public class TreeDropDown : TreeView
    {
        #region Variables

        Control _parent;
        bool _isPopup;

        #endregion
        #region Constructor

        public TreeDropDown(Control c)
        {
            this._parent = c;
            this._isPopup = true;
            this.SetTopLevel(true);
        }

        #endregion
        #region Properties

        protected override Size DefaultSize
        {
            get
            {
                if (!_isPopup)
                {
                    return Size.Empty;
                }
                else
                {
                    return base.DefaultSize;
                }
            }
        }

        #endregion
        #region Overrides

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Example: a parent at screen (100, 200) that is 24 px tall puts the tree's top-left
            // corner at (100, 224).
            this.Location = _parent.PointToScreen(new Point(0, _parent.Height));
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            base.Dispose();
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                base.Dispose();
            }
            else if (e.KeyCode == Keys.Return)
            {
                // Only nodes with a Tag count as choices; untagged nodes act as categories. Enter
                // never reaches the base handler.
                TreeNode node = SelectedNode;
                if (node != null && node.Tag != null)
                {
                    this.OnDoubleClick(EventArgs.Empty);
                }
                else if (node != null)
                {
                    //Expand/Collapse node
                    node.Toggle();
                }
            }
            else
            {
                base.OnPreviewKeyDown(e);
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (this._isPopup)
            {
                base.SetBoundsCore(x, y, width, height, specified);
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;

                if (this._parent != null && !this.DesignMode)
                {
                    // Unlike ListDropDown, style, position and size are replaced only when a
                    // parent is set outside design mode; otherwise the base parameters stand.
                    cp.Style = (int)(((long)(cp.Style) & 0xffff) | 0x90200000L);
                    cp.Parent = _parent.Handle;
                    Point p = _parent.PointToScreen(Point.Empty);
                    cp.X = p.X;
                    cp.Y = p.Y;
                    cp.Width = base.DefaultSize.Width;
                    cp.Height = base.DefaultSize.Height;
                }
                return cp;
            }
        }

        #endregion
    }
}
