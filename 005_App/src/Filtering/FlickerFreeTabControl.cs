/*
 * A multiline, double-buffered tab control that keeps native painting and, outside design mode,
 * answers the adjust-rectangle message itself instead of passing it to the base control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;


namespace App.Filtering
{
    /// <summary>
    /// 限制表头上方奇怪的画边线问题
    /// </summary>
    [ToolboxBitmap(typeof(TabControl))]
    public class FlickerFreeTabControl : TabControl
    {
        public FlickerFreeTabControl()
            : base()
        {
            Initialize();
        }

        public FlickerFreeTabControl(IContainer container)
        {
            container.Add(this);
            Initialize();
        }

        private void Initialize()
        {
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Multiline = true;
        }

        protected override void WndProc(ref Message m)
        {
            // Returning 1 without calling base.WndProc stops the native control from adjusting the
            // display rectangle; in the designer the message is handled normally.
            const int TCM_ADJUSTRECT = 0x1328;
            //Hide tabs by trapping the TCM_ADJUSTRECT message
            if (m.Msg == TCM_ADJUSTRECT && !DesignMode)
            {
                m.Result = (IntPtr)1;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
