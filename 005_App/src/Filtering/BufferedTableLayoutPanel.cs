/*
 * TableLayoutPanel that enables double buffering on construction to reduce painting flicker.
 */
using System.Windows.Forms;

namespace App.Filtering {
    public class BufferedTableLayoutPanel : TableLayoutPanel {
        public BufferedTableLayoutPanel() {
            DoubleBuffered = true;
        }
    }
}
