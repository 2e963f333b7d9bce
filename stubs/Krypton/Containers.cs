// Stand-in for the ComponentFactory Krypton toolkit (not available here): plain Windows Forms controls with only the members this program uses.
//
// Containers: panel, group, header, header group and split container.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonPanel : Panel, ISupportInitialize
    {
        public PaletteMode PaletteMode { get; set; }

        public PaletteBackStyle PanelBackStyle { get; set; } = PaletteBackStyle.PanelClient;

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>One side of a <see cref="KryptonSplitContainer"/>.</summary>
    public class KryptonSplitterPanel : KryptonPanel
    {
        private readonly StateValues stateCommon;

        public KryptonSplitterPanel()
        {
            stateCommon = new StateValues(this);
        }

        /// <summary>StateCommon.Color1 sets the background colour.</summary>
        public StateValues StateCommon
        {
            get { return stateCommon; }
        }
    }

    /// <summary>
    /// A split container whose Panel1 and Panel2 are <see cref="KryptonSplitterPanel"/>s, each
    /// filling the matching panel of the Windows Forms split container.
    /// </summary>
    public class KryptonSplitContainer : SplitContainer
    {
        private readonly KryptonSplitterPanel panel1 = new KryptonSplitterPanel();
        private readonly KryptonSplitterPanel panel2 = new KryptonSplitterPanel();

        public KryptonSplitContainer()
        {
            panel1.Dock = DockStyle.Fill;
            panel2.Dock = DockStyle.Fill;
            base.Panel1.Controls.Add(panel1);
            base.Panel2.Controls.Add(panel2);
        }

        public new KryptonSplitterPanel Panel1
        {
            get { return panel1; }
        }

        public new KryptonSplitterPanel Panel2
        {
            get { return panel2; }
        }

        public SeparatorStyle SeparatorStyle { get; set; } = SeparatorStyle.HighProfile;
    }

    /// <summary>A container with a thin border; its content goes into <see cref="Panel"/>.</summary>
    public class KryptonGroup : Panel, ISupportInitialize
    {
        private readonly KryptonPanel panel = new KryptonPanel();

        public KryptonGroup()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            Padding = new Padding(1);
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
        }

        /// <summary>The inner panel holding the group's controls.</summary>
        public KryptonPanel Panel
        {
            get { return panel; }
        }

        public PaletteMode PaletteMode { get; set; }

        public PaletteBackStyle GroupBackStyle { get; set; } = PaletteBackStyle.ControlClient;

        public PaletteBorderStyle GroupBorderStyle { get; set; } = PaletteBorderStyle.ControlClient;

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            if (r.Width > 0 && r.Height > 0)
                ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }

    /// <summary>
    /// A header bar: image, heading (Text, in bold) and description, with button specs shown as
    /// small buttons at the right.
    /// </summary>
    public class KryptonHeader : Label
    {
        private readonly HeaderValues values;
        private readonly StateValues stateCommon;
        private readonly ButtonSpecCollection<ButtonSpecAny> buttonSpecs;

        public KryptonHeader()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.StandardDoubleClick, true);
            AutoSize = false;
            values = new HeaderValues(this);
            stateCommon = new StateValues(this);
            buttonSpecs = ButtonSpecHost.Create<ButtonSpecAny>(this);
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 31); }
        }

        /// <summary>Heading, Description and Image; Heading is the same as Text.</summary>
        public HeaderValues Values
        {
            get { return values; }
        }

        /// <summary>StateCommon.Content.LongText.Font is used for the description.</summary>
        public StateValues StateCommon
        {
            get { return stateCommon; }
        }

        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs
        {
            get { return buttonSpecs; }
        }

        /// <summary>Kept only.</summary>
        public HeaderStyle HeaderStyle { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            if (r.Width <= 0 || r.Height <= 0)
                return;
            Graphics g = e.Graphics;
            using (LinearGradientBrush back = new LinearGradientBrush(r, SystemColors.ControlLightLight, SystemColors.Control, LinearGradientMode.Vertical))
                g.FillRectangle(back, r);
            using (Pen line = new Pen(SystemColors.ControlDark))
                g.DrawLine(line, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);

            int right = r.Right - Padding.Right;
            foreach (Control child in Controls)
                if (child.Visible)
                    right = Math.Min(right, child.Left);
            int x = r.Left + Padding.Left + 4;

            Image image = values.Image;
            if (image != null)
            {
                g.DrawImage(image, x, r.Top + (r.Height - image.Height) / 2, image.Width, image.Height);
                x += image.Width + 4;
            }

            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            if (!string.IsNullOrEmpty(Text) && x < right)
            {
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    Rectangle textRect = new Rectangle(x, r.Top, right - x, r.Height);
                    TextRenderer.DrawText(g, Text, bold, textRect, ForeColor, flags);
                    x += TextRenderer.MeasureText(g, Text, bold, textRect.Size, flags).Width + 8;
                }
            }
            if (!string.IsNullOrEmpty(values.Description) && x < right)
            {
                Font font = stateCommon.Content.LongText.Font ?? Font;
                TextRenderer.DrawText(g, values.Description, font, new Rectangle(x, r.Top, right - x, r.Height), ForeColor, flags);
            }
        }
    }

    /// <summary>
    /// A container with a primary header on top (ValuesPrimary; Text is its heading), an optional
    /// secondary header at the bottom (ValuesSecondary) and an inner <see cref="Panel"/> for the
    /// content. Button specs appear on the primary header; an arrow spec collapses the group to
    /// its primary header. Double-clicking the header raises the group's DoubleClick.
    /// </summary>
    public class KryptonHeaderGroup : Panel, ISupportInitialize
    {
        private readonly KryptonHeader primary = new KryptonHeader();
        private readonly KryptonHeader secondary = new KryptonHeader();
        private readonly KryptonPanel panel = new KryptonPanel();
        private readonly ButtonSpecCollection<ButtonSpecHeaderGroup> buttonSpecs;
        private bool headerVisibleSecondary = true;
        private bool collapsed;
        private int expandedHeight;

        public KryptonHeaderGroup()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            Padding = new Padding(1);
            primary.Dock = DockStyle.Top;
            primary.Height = 26;
            primary.DoubleClick += OnHeaderDoubleClick;
            secondary.Dock = DockStyle.Bottom;
            secondary.Height = 22;
            panel.Dock = DockStyle.Fill;
            // Docking goes from the last control added to the first, so the headers take their
            // strips before the panel fills the rest.
            Controls.Add(panel);
            Controls.Add(secondary);
            Controls.Add(primary);
            buttonSpecs = ButtonSpecHost.Create<ButtonSpecHeaderGroup>(primary, OnSpecAdded, OnSpecRemoved);
        }

        /// <summary>The inner panel holding the group's controls.</summary>
        public KryptonPanel Panel
        {
            get { return panel; }
        }

        /// <summary>Same as ValuesPrimary.Heading.</summary>
        public override string Text
        {
            get { return primary.Text; }
            set { primary.Text = value; }
        }

        public HeaderValues ValuesPrimary
        {
            get { return primary.Values; }
        }

        public HeaderValues ValuesSecondary
        {
            get { return secondary.Values; }
        }

        public bool HeaderVisibleSecondary
        {
            get { return headerVisibleSecondary; }
            set
            {
                headerVisibleSecondary = value;
                secondary.Visible = value && !collapsed;
            }
        }

        /// <summary>True shows only the primary header.</summary>
        public bool Collapsed
        {
            get { return collapsed; }
            set
            {
                if (collapsed == value)
                    return;
                collapsed = value;
                SuspendLayout();
                if (value)
                {
                    expandedHeight = Height;
                    panel.Visible = false;
                    secondary.Visible = false;
                    Height = primary.Height + Padding.Vertical;
                }
                else
                {
                    panel.Visible = true;
                    secondary.Visible = headerVisibleSecondary;
                    if (expandedHeight > 0)
                        Height = expandedHeight;
                }
                ResumeLayout(true);
                foreach (ButtonSpecHeaderGroup spec in buttonSpecs)
                    spec.GroupCollapsed = value;
            }
        }

        public ButtonSpecCollection<ButtonSpecHeaderGroup> ButtonSpecs
        {
            get { return buttonSpecs; }
        }

        public bool AllowButtonSpecToolTips { get; set; }

        public HeaderGroupCollapsedTarget CollapseTarget { get; set; }

        public HeaderStyle HeaderStylePrimary { get; set; }

        public HeaderStyle HeaderStyleSecondary { get; set; } = HeaderStyle.Secondary;

        public PaletteMode PaletteMode { get; set; }

        public PaletteBackStyle GroupBackStyle { get; set; } = PaletteBackStyle.ControlClient;

        public PaletteBorderStyle GroupBorderStyle { get; set; } = PaletteBorderStyle.ControlClient;

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        private void OnSpecAdded(ButtonSpecHeaderGroup spec)
        {
            spec.GroupCollapsed = collapsed;
            spec.Clicked += OnSpecClicked;
        }

        private void OnSpecRemoved(ButtonSpecHeaderGroup spec)
        {
            spec.Clicked -= OnSpecClicked;
        }

        private void OnSpecClicked(object sender, EventArgs e)
        {
            if (((ButtonSpecHeaderGroup)sender).Type == PaletteButtonSpecStyle.ArrowUp)
                Collapsed = !Collapsed;
        }

        private void OnHeaderDoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            if (r.Width > 0 && r.Height > 0)
                ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
