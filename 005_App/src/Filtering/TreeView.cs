/*
 * An owner-drawn tree whose nodes can carry CheckNodeData in Tag to control a drawn check glyph.
 * Each node is drawn as an optional check image, a node image from the ImageStore singleton, then
 * its text, each image slot 18 px wide. A click in the first 18 px of a node toggles Checked under
 * the same rules that decide whether the glyph is drawn. Painting goes through an off-screen
 * bitmap, and background erasing is suppressed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App.Filtering
{
    public class CheckableTreeView : TreeView
    {
        #region Constructor

        public CheckableTreeView()
        {
            // OwnerDrawText leaves lines and expanders to the native control and hands only the
            // node body to OnDrawNode; an item height of 18 gives the 16 px images a 1 px margin
            // above and below.
            this.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.ItemHeight = 18;
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, false); //Gives me bugs on Sample (number no checkbox) with Win 2000 classic theme
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        }

        #endregion
        #region Overrides

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            Rectangle bounds = e.Bounds;

            // A node starting left of the client area is not drawn at all, base drawing included.
            if (bounds.X < 0) return;

            CheckNodeData n = e.Node.Tag as CheckNodeData;
            e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);

            string s = e.Node.Text;
            Font font = e.Node.NodeFont ?? this.Font;
            SizeF sizeF = e.Graphics.MeasureString(s, font);
            int n2 = e.Bounds.X;

            // The conditional binds looser than &&, so the glyph is drawn unless the data's
            // checked state is explicitly false: no data, a null state or true all show it.
            if (n != null && n.GetCheckedState() != null ? n.GetCheckedState().Value : true)
            {
                // The image key is one of two table strings chosen by Checked, with a third
                // appended when the data asks for a checkbox.
                string s1 = e.Node.Checked ? StringTable.GetString279() : StringTable.GetString278();
                if (n != null && n.GetShowCheckBox()) s1 += StringTable.GetString280();
                Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(s1).Draw(e.Graphics, n2, e.Bounds.Y + (this.ItemHeight - 16) / 2, 16, 16);
                n2 += 18;
            }

            string s2 = e.Node.ImageKey ?? StringTable.GetString281();
            Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(s2).Draw(e.Graphics, n2, e.Bounds.Y + (this.ItemHeight - 16) / 2, 16, 16);
            n2 += 18;

            Point point = new Point(n2, e.Bounds.Y + (int)((this.ItemHeight - sizeF.Height) / 2));

            if (e.Node.IsSelected)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, point.X, e.Bounds.Y, sizeF.Width, e.Bounds.Height);
            }

            e.Graphics.DrawString(
                s,
                font,
                e.Node.IsSelected ? SystemBrushes.HighlightText : SystemBrushes.WindowText,
                point);
            ((Renlaza.FXWF.GuiAbstractionWF)Sql.Singleton<b.ErrorReporter>.GetInstance()).ViewState.GetCurrentPalette();

            base.OnDrawNode(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeViewHitTestInfo testInfo = this.HitTest(e.Location);

            if (testInfo.Node != null)
            {
                CheckNodeData n = testInfo.Node.Tag as CheckNodeData;
                // Toggling needs no data, or an unlocked node whose state is null or true; a
                // locked node still shows its glyph but ignores clicks.
                if (n == null || (!n.GetIsLocked() && (!n.GetCheckedState().HasValue || n.GetCheckedState().Value == true)))
                {
                    // Example: a node starting at x 40 toggles on a click at x 50 (offset 10),
                    // while x 60 (offset 20) goes to the base handler; a toggle returns early and
                    // skips base handling.
                    int num = e.X - testInfo.Node.Bounds.X;

                    if ((num >= 0) && (num <= 18))
                    {
                        testInfo.Node.Checked = !testInfo.Node.Checked;
                        this.OnAfterCheck(new TreeViewEventArgs(testInfo.Node, TreeViewAction.ByMouse));
                        return;
                    }
                }
            }

            base.OnMouseDown(e);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0xf: //WM_PAINT
                    {
                        App.Grid.NativeMethods.EY clipInfo = new App.Grid.NativeMethods.EY();
                        IntPtr hPaintRegion = App.Grid.NativeMethods.A(this.Handle, ref clipInfo);
                        // With both sf and sG zero no bitmap can be sized, so the closing native
                        // call runs and the message goes to the base handler unchanged.
                        if (clipInfo.TC.sf == 0 && clipInfo.TC.sG == 0)
                        {
                            //No valid clipping info update
                            App.Grid.NativeMethods.a(this.Handle, ref clipInfo);
                            base.WndProc(ref m);
                            return;
                        }
                        Bitmap bmp = new Bitmap(clipInfo.TC.sf, clipInfo.TC.sG, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                        Graphics bmpGraphics = Graphics.FromImage(bmp);
                        // The client is drawn into the bitmap through WM_PRINTCLIENT, then copied
                        // in one call; the DC is released only after that copy because m.WParam
                        // still refers to it.
                        m.Msg = 0x0318;  //WM_PRINTCLIENT
                        m.WParam = bmpGraphics.GetHdc();
                        base.WndProc(ref m);
                        App.Grid.NativeMethods.A(hPaintRegion, 0, 0, clipInfo.TC.sf, clipInfo.TC.sG, m.WParam, 0, 0, 0x00CC0020);
                        bmpGraphics.ReleaseHdc();
                        bmpGraphics.Dispose();
                        bmp.Dispose();
                        App.Grid.NativeMethods.a(this.Handle, ref clipInfo);

                        m.Result = IntPtr.Zero;
                    }
                    break;
                case 0x14: //WM_ERASEBACKGROUND 
                    // Reporting the background as erased leaves all drawing to the bitmap copy in
                    // WM_PAINT.
                    m.Result = (IntPtr)1;
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        #endregion
    }

    /// <summary>
    /// Per-node options read by CheckableTreeView: a false checked state hides the glyph and blocks
    /// toggling, null and true behave alike, the lock blocks clicks only, and the checkbox flag
    /// only changes the glyph's image key.
    /// </summary>
    public class CheckNodeData
    {
        #region Constructor

        public CheckNodeData()
        {
        }

        public CheckNodeData(object v)
        {
            this.SetValue(v);
        }

        #endregion
        #region Properties

        private object _value;

        public object GetValue()
        {
            return _value;
        }
        public void SetValue(object value)
        {
            this._value = value;
        }

        private bool _showCheckBox;

        public bool GetShowCheckBox()
        {
            return _showCheckBox;
        }
        public void SetShowCheckBox(bool value)
        {
            this._showCheckBox = value;
        }

        private bool _isLocked;

        public bool GetIsLocked()
        {
            return _isLocked;
        }
        public void SetIsLocked(bool value)
        {
            this._isLocked = value;
        }

        private bool? _checkedState;

        public bool? GetCheckedState()
        {
            return _checkedState;
        }
        public void SetCheckedState(bool? value)
        {
            this._checkedState = value;
        }

        #endregion
    }

}
