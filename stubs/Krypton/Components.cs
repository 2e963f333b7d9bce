// Stand-in for the ComponentFactory Krypton toolkit (not available here): plain Windows Forms controls with only the members this program uses.
//
// Non-visual parts: button specs (small buttons shown inside a header or text box), the check
// set that makes a group of check buttons behave like radio buttons, the command object, and
// the palette classes (kept only; the look of the controls does not change).

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>Common settings of a button spec.</summary>
    public abstract class ButtonSpec : Component
    {
        private string text = "";
        private string extraText = "";
        private Image image;
        private bool visible = true;

        internal event EventHandler Changed;

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; OnChanged(); }
        }

        /// <summary>Kept only; not shown.</summary>
        public string ExtraText
        {
            get { return extraText; }
            set { extraText = value ?? ""; }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; OnChanged(); }
        }

        public PaletteRelativeEdgeAlign Edge { get; set; }

        public PaletteButtonOrientation Orientation { get; set; }

        public string UniqueName { get; set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        /// <summary>Text shown on the button.</summary>
        internal virtual string DisplayText
        {
            get { return text; }
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        internal virtual string ToolTipText
        {
            get { return ""; }
        }

        internal virtual void PerformClick()
        {
        }

        protected void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>A button spec for headers and text boxes; shown as a small button that raises Click.</summary>
    public class ButtonSpecAny : ButtonSpec
    {
        private ButtonEnabled enabled = ButtonEnabled.Container;
        private string toolTipBody = "";

        /// <summary>Raised with the button spec as sender.</summary>
        public event EventHandler Click;

        public ButtonEnabled Enabled
        {
            get { return enabled; }
            set { enabled = value; OnChanged(); }
        }

        public PaletteButtonStyle Style { get; set; }

        public object Tag { get; set; }

        public string ToolTipBody
        {
            get { return toolTipBody; }
            set { toolTipBody = value ?? ""; OnChanged(); }
        }

        internal override bool IsEnabled
        {
            get { return enabled != ButtonEnabled.False; }
        }

        internal override string ToolTipText
        {
            get { return toolTipBody; }
        }

        internal override void PerformClick()
        {
            EventHandler handler = Click;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A button spec of a header group, shown on its primary header. An ArrowUp spec without
    /// text or image shows an arrow and collapses or expands the group.
    /// </summary>
    public class ButtonSpecHeaderGroup : ButtonSpec
    {
        private PaletteButtonSpecStyle type;
        private bool groupCollapsed;

        internal event EventHandler Clicked;

        public PaletteButtonSpecStyle Type
        {
            get { return type; }
            set { type = value; OnChanged(); }
        }

        internal bool GroupCollapsed
        {
            get { return groupCollapsed; }
            set { groupCollapsed = value; OnChanged(); }
        }

        internal override string DisplayText
        {
            get
            {
                if (Text.Length == 0 && Image == null && type == PaletteButtonSpecStyle.ArrowUp)
                    return groupCollapsed ? "\u25BC" : "\u25B2";
                return Text;
            }
        }

        internal override void PerformClick()
        {
            EventHandler handler = Clicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>The button specs of a control.</summary>
    public class ButtonSpecCollection<T> : Collection<T> where T : ButtonSpec
    {
        private readonly Action<T> added;
        private readonly Action<T> removed;

        internal ButtonSpecCollection(Action<T> added, Action<T> removed)
        {
            this.added = added;
            this.removed = removed;
        }

        public void AddRange(T[] specs)
        {
            foreach (T spec in specs)
                Add(spec);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (added != null)
                added(item);
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            if (removed != null)
                removed(old);
            if (added != null)
                added(item);
        }

        protected override void RemoveItem(int index)
        {
            T old = this[index];
            base.RemoveItem(index);
            if (removed != null)
                removed(old);
        }

        protected override void ClearItems()
        {
            List<T> old = new List<T>(this);
            base.ClearItems();
            if (removed != null)
                foreach (T spec in old)
                    removed(spec);
        }
    }

    /// <summary>Shows each button spec of a collection as a flat button docked right in a control.</summary>
    internal static class ButtonSpecHost
    {
        internal static ButtonSpecCollection<T> Create<T>(Control parent, Action<T> added = null, Action<T> removed = null) where T : ButtonSpec
        {
            Dictionary<T, SpecButton> shown = new Dictionary<T, SpecButton>();
            return new ButtonSpecCollection<T>(
                delegate (T spec)
                {
                    if (shown.ContainsKey(spec))
                        return;
                    SpecButton button = new SpecButton(spec);
                    shown.Add(spec, button);
                    parent.Controls.Add(button);
                    if (added != null)
                        added(spec);
                },
                delegate (T spec)
                {
                    SpecButton button;
                    if (!shown.TryGetValue(spec, out button))
                        return;
                    shown.Remove(spec);
                    parent.Controls.Remove(button);
                    button.Dispose();
                    if (removed != null)
                        removed(spec);
                });
        }

        private sealed class SpecButton : Button
        {
            private readonly ButtonSpec spec;
            private ToolTip toolTip;

            internal SpecButton(ButtonSpec spec)
            {
                this.spec = spec;
                TabStop = false;
                FlatStyle = FlatStyle.Flat;
                FlatAppearance.BorderSize = 0;
                BackColor = Color.Transparent;
                Cursor = Cursors.Default;
                Dock = DockStyle.Right;
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                TextImageRelation = TextImageRelation.ImageBeforeText;
                Padding = new Padding(0);
                spec.Changed += OnSpecChanged;
                Sync();
            }

            private void OnSpecChanged(object sender, EventArgs e)
            {
                Sync();
            }

            private void Sync()
            {
                Text = spec.DisplayText;
                Image = spec.Image;
                Enabled = spec.IsEnabled;
                Visible = spec.Visible;
                string tip = spec.ToolTipText;
                if (!string.IsNullOrEmpty(tip) || toolTip != null)
                {
                    if (toolTip == null)
                        toolTip = new ToolTip();
                    toolTip.SetToolTip(this, tip);
                }
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                spec.PerformClick();
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    spec.Changed -= OnSpecChanged;
                    if (toolTip != null)
                        toolTip.Dispose();
                    toolTip = null;
                }
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>The check buttons of a <see cref="KryptonCheckSet"/>.</summary>
    public class CheckButtonCollection : Collection<KryptonCheckButton>
    {
        private readonly KryptonCheckSet owner;

        internal CheckButtonCollection(KryptonCheckSet owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, KryptonCheckButton item)
        {
            base.InsertItem(index, item);
            owner.Attach(item);
        }

        protected override void SetItem(int index, KryptonCheckButton item)
        {
            owner.Detach(this[index]);
            base.SetItem(index, item);
            owner.Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            owner.Detach(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (KryptonCheckButton button in this)
                owner.Detach(button);
            base.ClearItems();
        }
    }

    /// <summary>Keeps exactly one of its check buttons checked, like a group of radio buttons.</summary>
    public class KryptonCheckSet : Component, ISupportInitialize
    {
        private readonly CheckButtonCollection checkButtons;
        private KryptonCheckButton checkedButton;
        private bool updating;

        public KryptonCheckSet()
        {
            checkButtons = new CheckButtonCollection(this);
        }

        public KryptonCheckSet(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        public event EventHandler CheckedButtonChanged;

        public CheckButtonCollection CheckButtons
        {
            get { return checkButtons; }
        }

        public KryptonCheckButton CheckedButton
        {
            get { return checkedButton; }
            set { SetCheckedButton(value); }
        }

        /// <summary>Position of the checked button in CheckButtons, or -1.</summary>
        public int CheckedIndex
        {
            get { return checkedButton == null ? -1 : checkButtons.IndexOf(checkedButton); }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        internal void Attach(KryptonCheckButton button)
        {
            button.CheckedChanged += OnButtonCheckedChanged;
            if (button.Checked)
                SetCheckedButton(button);
        }

        internal void Detach(KryptonCheckButton button)
        {
            button.CheckedChanged -= OnButtonCheckedChanged;
            if (button == checkedButton)
                SetCheckedButton(null);
        }

        private void OnButtonCheckedChanged(object sender, EventArgs e)
        {
            if (updating)
                return;
            KryptonCheckButton button = (KryptonCheckButton)sender;
            if (button.Checked)
            {
                SetCheckedButton(button);
            }
            else if (button == checkedButton)
            {
                // Clicking the checked button again leaves it checked.
                updating = true;
                try { button.Checked = true; }
                finally { updating = false; }
            }
        }

        private void SetCheckedButton(KryptonCheckButton button)
        {
            if (button != null && !checkButtons.Contains(button))
                throw new ArgumentException("The button is not part of this check set.");
            updating = true;
            try
            {
                foreach (KryptonCheckButton other in checkButtons)
                    other.Checked = other == button;
            }
            finally
            {
                updating = false;
            }
            if (button == checkedButton)
                return;
            checkedButton = button;
            EventHandler handler = CheckedButtonChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (KryptonCheckButton button in checkButtons)
                    button.CheckedChanged -= OnButtonCheckedChanged;
            base.Dispose(disposing);
        }
    }

    /// <summary>A command's texts and images; kept only.</summary>
    public class KryptonCommand : Component
    {
        public KryptonCommand()
        {
        }

        public KryptonCommand(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        public string Text { get; set; }
        public string ExtraText { get; set; }
        public string TextLine1 { get; set; }
        public string TextLine2 { get; set; }
        public Image ImageLarge { get; set; }
        public Image ImageSmall { get; set; }
    }

    /// <summary>A palette that can be made global through <see cref="KryptonManager"/>.</summary>
    public interface IPalette
    {
    }

    /// <summary>A named set of colours and fonts; its settings are kept only.</summary>
    public class KryptonPalette : Component, IPalette
    {
        private readonly PaletteCommonValues common = new PaletteCommonValues();

        public PaletteMode BasePaletteMode { get; set; }

        public PaletteCommonValues Common
        {
            get { return common; }
        }
    }

    /// <summary>Settings shared by all controls using a palette; kept only.</summary>
    public class PaletteCommonValues
    {
        private readonly StateValues stateCommon = new StateValues(null, false);

        public StateValues StateCommon
        {
            get { return stateCommon; }
        }
    }

    /// <summary>Holds the global palette; setting it changes nothing on screen here.</summary>
    public class KryptonManager : Component
    {
        public KryptonManager()
        {
        }

        public KryptonManager(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        public IPalette GlobalPalette { get; set; }
    }
}
