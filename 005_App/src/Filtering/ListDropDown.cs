/*
 * A multi-select list box that runs as a top-level popup anchored to a parent control and closes
 * itself by disposing. Its window parameters place it at the parent's top-left screen corner with
 * the base default size. Losing focus or pressing Escape ends it, so an instance is shown once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Filtering
{
    public class ListDropDown : ListBox
    {
        #region Variables

        Control _parent;
        bool _isPopup;

        #endregion
        #region Constructor

        /// <summary>
        /// CreateParams reads _parent, so the parent is stored before the control is made
        /// top-level.
        /// </summary>
        public ListDropDown(Control c)
        {
            this.SelectionMode = SelectionMode.MultiExtended;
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
        }

        /// <summary>
        /// After disposing on focus loss the instance cannot be shown again; the owner must build a
        /// new list.
        /// </summary>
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
            else
            {
                base.OnPreviewKeyDown(e);
            }
        }

        /// <summary>
        /// Return raises DoubleClick and skips the base key handling, so a keyboard choice reaches
        /// the same handler as a mouse double-click.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                base.Dispose();
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                this.OnDoubleClick(EventArgs.Empty);
                return;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int
                                              height, BoundsSpecified specified)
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
                // Keeps the low 16 bits of the base style and replaces the upper bits with a fixed
                // set; the size comes from base.DefaultSize, not the overridden DefaultSize
                // property.
                cp.Style = (int)(((long)(cp.Style) & 0xffff) | 0x90200000L);
                cp.Width = base.DefaultSize.Width;
                cp.Height = base.DefaultSize.Height;

                if (this._parent != null && !this.DesignMode)
                {
                    cp.Parent = this._parent.Handle;
                    Point p = _parent.PointToScreen(Point.Empty);
                    cp.X = p.X;
                    cp.Y = p.Y;
                }

                cp.ClassStyle |= 0x800;
                return cp;
            }
        }

        #endregion
    }
}
