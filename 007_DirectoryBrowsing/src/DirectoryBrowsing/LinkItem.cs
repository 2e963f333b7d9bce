/*
 * Describes one entry of a link list: a clickable label with text, tooltip, icon and enabled
 * state, or a thin separator when the text is null. The setters always store the value, but they
 * push it to the host control only once Initialize has created or adopted one, so values set
 * earlier are applied there. Clicks on the label reach a shared static handler, which finds the
 * item through the control's Tag and raises its LinkClicked event.
 */
namespace DirectoryBrowsing {
    using IconImage = Reporting.ImageSource;
    using ComponentFactory.Krypton.Toolkit;
    using E;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    public class LinkItem {
        
        private string text;

        private string toolTipText;

        /// <summary>
        /// Created only for links, and handed on to the next item when Initialize reuses the
        /// control.
        /// </summary>
        private ToolTip toolTip;

        private IconImage icon;

        private bool enabled;

        /// <summary>
        /// A KryptonLinkLabel for links or a KryptonPanel for separators; the setters act only when
        /// it is a link label.
        /// </summary>
        private Control hostControl;
        
        /// <summary>
        /// No control exists yet, so these setters only store the values until Initialize runs.
        /// </summary>
        public LinkItem(string text, LinkActivatedHandler handler) {
            this.LinkClicked += handler;
            this.Text = text;
            this.Enabled = true;
        }
        
        public event LinkActivatedHandler LinkClicked;
        
        internal Control HostControl {
            get {
                return this.hostControl;
            }
            private set {
                this.hostControl = value;
            }
        }
        
        public string Text {
            get {
                return this.text;
            }
            set {
                this.text = value;
                KryptonLinkLabel label = (this.HostControl as KryptonLinkLabel);
                if ((label != null)) {
                    label.Text = value;
                }
            }
        }
        
        public string ToolTipText {
            get {
                return this.toolTipText;
            }
            set {
                this.toolTipText = value;
                KryptonLinkLabel label = (this.HostControl as KryptonLinkLabel);
                // Before Initialize, or for a separator, the text is only stored.
                if (((this.toolTip != null) 
                            && (label != null))) {
                    this.toolTip.SetToolTip(label, value);
                }
            }
        }
        
        public IconImage Icon {
            get {
                return this.icon;
            }
            set {
                this.icon = value;
                KryptonLinkLabel label = (this.HostControl as KryptonLinkLabel);
                // Only labels created with a placeholder image take the icon, and a null icon puts
                // a blank placeholder back. A separator never gets one.
                if (((label != null) 
                            && (label.Values.Image != null))) {
                    label.Values.Image = ((value != null) ? value.ToBitmap2(16, 16) : new Bitmap(16, 16));
                }
            }
        }
        
        public bool Enabled {
            get {
                return this.enabled;
            }
            set {
                this.enabled = value;
                KryptonLinkLabel label = (this.HostControl as KryptonLinkLabel);
                if ((label != null)) {
                    label.Enabled = value;
                }
            }
        }
        
        /// <summary>
        /// With a previous item of the same kind (link or separator), this adopts its tooltip and
        /// control, and the property setters below then overwrite that control's text, tooltip,
        /// state and icon. Without one, a null text makes a thin horizontal separator instead of a
        /// link.
        /// </summary>
        public void Initialize(LinkItem previous) {
            if (((previous != null) 
                        && ((previous.text == null) == (this.text == null)))) {
                this.toolTip = previous.toolTip;
                this.HostControl = previous.HostControl;
            }
            else if ((this.text != null)) {
                this.toolTip = new ToolTip();
                KryptonLinkLabel label = new KryptonLinkLabel();
                label.Values.Image = new Bitmap(16, 16);
                label.LabelStyle = LabelStyle.NormalControl;
                label.LinkBehavior = KryptonLinkBehavior.HoverUnderline;
                label.AutoSize = true;
                label.Margin = new Padding(10, 2, 0, 2);
                label.TabIndex = 0;
                label.TabStop = true;
                // The handler is static and reads the item from Tag, so a label handed on to a
                // later item reports clicks for that item without rewiring.
                label.LinkClicked += new System.EventHandler(LinkItem.OnLinkLabelClicked);
                this.HostControl = label;
            }
            else {
                KryptonPanel separator = new KryptonPanel();
                separator.Size = new Size(0, 2);
                separator.Anchor = (AnchorStyles.Left 
                            | AnchorStyles.Right);
                separator.PanelBackStyle = PaletteBackStyle.HeaderPrimary;
                separator.Margin = new Padding(3, 5, 3, 5);
                this.HostControl = separator;
            }
            this.Text = this.text;
            this.ToolTipText = this.toolTipText;
            this.Enabled = this.Enabled;
            // Skipped for a null icon, so an adopted label keeps the previous item's image rather
            // than getting a blank one.
            if ((this.icon != null)) {
                this.Icon = this.icon;
            }
            // Points the control back at this item, which the click handler needs; on reuse this
            // moves the control from the previous item to this one.
            this.HostControl.Tag = this;
        }
        
        /// <summary>
        /// The sender is always a label made in Initialize, whose Tag holds the current item.
        /// </summary>
        private static void OnLinkLabelClicked(object sender, EventArgs args) {
            LinkItem item = ((LinkItem)(((KryptonLinkLabel)(sender)).Tag));
            item.LinkClicked(item, EventArgs.Empty);
        }
        
        /// <summary>
        /// Signature used for LinkClicked; the sender passed is the LinkItem, not the label.
        /// </summary>
        public delegate void LinkActivatedHandler(object sender, EventArgs args);
    }
}
