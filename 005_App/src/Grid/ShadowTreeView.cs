using System.Windows.Forms;

namespace App.Grid
{
    /// <summary>
    /// The tree of a TreeColumn editor: a pop-up window with a drop shadow, placed in screen
    /// coordinates over the grid while a cell is edited.
    /// </summary>
    internal class ShadowTreeView : TreeView
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_POPUP in place of WS_CHILD, and the CS_DROPSHADOW class style.
                cp.Style = (int)(((long)cp.Style & ~0x40000000L) | 0x80000000L);
                cp.ClassStyle |= 0x20000;
                return cp;
            }
        }

        /// <summary>
        /// Copies the nodes with their children, tags and image keys.
        /// </summary>
        public static void CopyNodes(TreeNodeCollection source, TreeNodeCollection target)
        {
            foreach (TreeNode node in source)
            {
                target.Add((TreeNode)node.Clone());
            }
        }
    }
}
