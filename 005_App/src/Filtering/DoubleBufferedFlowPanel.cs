/*
 * A flow layout panel that is double buffered from construction to cut repaint flicker.
 */
using System.Windows.Forms;

namespace App.Filtering
{
    public class DoubleBufferedFlowPanel : FlowLayoutPanel
    {
        public DoubleBufferedFlowPanel()
            : base()
        {
            this.DoubleBuffered = true;
        }
    }
}
