/*
 * Link cell that, in never-underline mode, keeps the grid's user-set cursor on mouse move.
 */
using System.Windows.Forms;

namespace App.LinkGrid
{
    class NeverUnderlineLinkCell : DataGridViewLinkCell
    {
        public NeverUnderlineLinkCell()
        {

        }
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e)
        {
            // The base mouse-move handler runs only for other link behaviors, so its cursor
            // handling is skipped here.
            if (LinkBehavior == LinkBehavior.NeverUnderline)
                this.DataGridView.Cursor = this.DataGridView.UserSetCursor;

            else
                base.OnMouseMove(e);
        }
    }
}
