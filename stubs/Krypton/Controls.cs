// Stand-in for the ComponentFactory Krypton toolkit (not available here): plain Windows Forms controls with only the members this program uses.
//
// Simple controls: each one is the Windows Forms control of the same kind with the few extra
// Krypton properties the program sets. Palette and style settings are kept and otherwise ignored.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    public class KryptonButton : Button
    {
        private readonly ButtonValues values;
        private readonly StateValues stateCommon;

        public KryptonButton()
        {
            values = new ButtonValues(this);
            stateCommon = new StateValues(this);
        }

        public PaletteMode PaletteMode { get; set; }

        public ButtonStyle ButtonStyle { get; set; } = ButtonStyle.Standalone;

        public ButtonValues Values
        {
            get { return values; }
        }

        public StateValues StateCommon
        {
            get { return stateCommon; }
        }
    }

    /// <summary>A check box drawn as a push button.</summary>
    public class KryptonCheckButton : CheckBox
    {
        private readonly ButtonValues values;
        private readonly StateValues stateCommon;

        public KryptonCheckButton()
        {
            Appearance = Appearance.Button;
            TextAlign = ContentAlignment.MiddleCenter;
            values = new ButtonValues(this);
            stateCommon = new StateValues(this);
        }

        public ButtonStyle ButtonStyle { get; set; } = ButtonStyle.Standalone;

        public AutoSizeMode AutoSizeMode
        {
            get { return GetAutoSizeMode(); }
            set { SetAutoSizeMode(value); }
        }

        public ButtonValues Values
        {
            get { return values; }
        }

        public StateValues StateCommon
        {
            get { return stateCommon; }
        }
    }

    public class KryptonCheckBox : CheckBox
    {
        private readonly LabelValues values;

        public KryptonCheckBox()
        {
            AutoSize = true;
            values = new LabelValues(this, delegate (Image i) { Image = i; });
        }

        public PaletteMode PaletteMode { get; set; }

        public LabelStyle LabelStyle { get; set; } = LabelStyle.NormalControl;

        public LabelValues Values
        {
            get { return values; }
        }
    }

    public class KryptonRadioButton : RadioButton
    {
        private readonly LabelValues values;

        public KryptonRadioButton()
        {
            AutoSize = true;
            values = new LabelValues(this, delegate (Image i) { Image = i; });
        }

        public PaletteMode PaletteMode { get; set; }

        public LabelStyle LabelStyle { get; set; } = LabelStyle.NormalControl;

        public LabelValues Values
        {
            get { return values; }
        }
    }

    public class KryptonLabel : Label
    {
        private readonly LabelValues values;
        private readonly StateValues stateCommon;
        private readonly StateValues stateNormal;

        public KryptonLabel()
        {
            AutoSize = true;
            values = new LabelValues(this, ShowImage);
            stateCommon = new StateValues(this);
            stateNormal = new StateValues(this);
        }

        public PaletteMode PaletteMode { get; set; }

        public LabelStyle LabelStyle { get; set; } = LabelStyle.NormalControl;

        public LabelValues Values
        {
            get { return values; }
        }

        public StateValues StateCommon
        {
            get { return stateCommon; }
        }

        public StateValues StateNormal
        {
            get { return stateNormal; }
        }

        private void ShowImage(Image image)
        {
            Image = image;
            ImageAlign = ContentAlignment.MiddleLeft;
        }
    }

    /// <summary>
    /// A link label whose LinkClicked is a plain EventHandler and whose LinkBehavior uses
    /// <see cref="KryptonLinkBehavior"/>.
    /// </summary>
    public class KryptonLinkLabel : LinkLabel
    {
        private readonly LabelValues values;
        private KryptonLinkBehavior linkBehavior;
        private EventHandler linkClicked;

        public KryptonLinkLabel()
        {
            AutoSize = true;
            values = new LabelValues(this, delegate (Image i) { Image = i; ImageAlign = ContentAlignment.MiddleLeft; });
        }

        /// <summary>Raised when the link is clicked.</summary>
        public new event EventHandler LinkClicked
        {
            add { linkClicked += value; }
            remove { linkClicked -= value; }
        }

        public new KryptonLinkBehavior LinkBehavior
        {
            get { return linkBehavior; }
            set
            {
                linkBehavior = value;
                switch (value)
                {
                    case KryptonLinkBehavior.AlwaysUnderline:
                        base.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
                        break;
                    case KryptonLinkBehavior.HoverUnderline:
                        base.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
                        break;
                    default:
                        base.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
                        break;
                }
            }
        }

        public PaletteMode PaletteMode { get; set; }

        public LabelStyle LabelStyle { get; set; } = LabelStyle.NormalControl;

        public LabelValues Values
        {
            get { return values; }
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            EventHandler handler = linkClicked;
            if (handler != null)
                handler(this, e);
        }
    }

    public class KryptonComboBox : ComboBox, ISupportInitialize
    {
        private readonly ComboStateValues stateCommon;

        public KryptonComboBox()
        {
            stateCommon = new ComboStateValues(this);
        }

        /// <summary>StateCommon.ComboBox fonts and colours are applied; StateCommon.Item is kept only.</summary>
        public ComboStateValues StateCommon
        {
            get { return stateCommon; }
        }

        public PaletteMode PaletteMode { get; set; }

        public PaletteBackStyle DropBackStyle { get; set; }

        public ButtonStyle DropButtonStyle { get; set; } = ButtonStyle.InputControl;

        public InputControlStyle InputControlStyle { get; set; } = InputControlStyle.Standalone;

        public ButtonStyle ItemStyle { get; set; } = ButtonStyle.ListItem;

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    public class KryptonNumericUpDown : NumericUpDown
    {
        public bool AlwaysActive { get; set; } = true;

        public InputControlStyle InputControlStyle { get; set; } = InputControlStyle.Standalone;
    }

    public class KryptonDateTimePicker : DateTimePicker
    {
        private string calendarTodayText = "Today:";

        public ButtonStyle CalendarDayOfWeekStyle { get; set; } = ButtonStyle.CalendarDay;

        public ButtonStyle CalendarDayStyle { get; set; } = ButtonStyle.CalendarDay;

        public HeaderStyle CalendarHeaderStyle { get; set; } = HeaderStyle.Calendar;

        public DateTime CalendarTodayDate { get; set; } = DateTime.Today;

        public string CalendarTodayText
        {
            get { return calendarTodayText; }
            set { calendarTodayText = value ?? ""; }
        }

        public ButtonStyle DropButtonStyle { get; set; } = ButtonStyle.InputControl;

        public ButtonStyle UpDownButtonStyle { get; set; } = ButtonStyle.InputControl;

        public InputControlStyle InputControlStyle { get; set; } = InputControlStyle.Standalone;

        /// <summary>
        /// The value as an object: null when the check box is shown and cleared, otherwise the
        /// DateTime. Setting null clears the check box (when shown); a DateTime is kept within
        /// MinDate..MaxDate.
        /// </summary>
        public object ValueNullable
        {
            get { return ShowCheckBox && !Checked ? null : (object)Value; }
            set
            {
                if (value == null || value is DBNull)
                {
                    if (ShowCheckBox)
                        Checked = false;
                    return;
                }
                DateTime date = Convert.ToDateTime(value);
                if (date < MinDate)
                    date = MinDate;
                if (date > MaxDate)
                    date = MaxDate;
                Value = date;
                if (ShowCheckBox)
                    Checked = true;
            }
        }
    }

    /// <summary>A text box; button specs appear as small buttons at its right end.</summary>
    public class KryptonTextBox : TextBox
    {
        private const int EM_SETMARGINS = 0xD3;
        private const int EC_RIGHTMARGIN = 2;

        private readonly ButtonSpecCollection<ButtonSpecAny> buttonSpecs;

        public KryptonTextBox()
        {
            buttonSpecs = ButtonSpecHost.Create<ButtonSpecAny>(this);
        }

        public PaletteMode PaletteMode { get; set; }

        public bool AlwaysActive { get; set; } = true;

        public InputControlStyle InputControlStyle { get; set; } = InputControlStyle.Standalone;

        public ButtonSpecCollection<ButtonSpecAny> ButtonSpecs
        {
            get { return buttonSpecs; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateRightMargin();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            UpdateRightMargin();
        }

        /// <summary>Keeps the typed text clear of the buttons.</summary>
        private void UpdateRightMargin()
        {
            if (!IsHandleCreated)
                return;
            int width = 0;
            foreach (Control child in Controls)
                if (child.Visible)
                    width += child.Width;
            SendMessage(Handle, EM_SETMARGINS, (IntPtr)EC_RIGHTMARGIN, (IntPtr)(width << 16));
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }

    public class KryptonRichTextBox : RichTextBox
    {
    }

    /// <summary>A date picker used as the editing control of a grid cell.</summary>
    public class KryptonDataGridViewDateTimePickerEditingControl : KryptonDateTimePicker, IDataGridViewEditingControl
    {
        private DataGridView dataGridView;
        private int rowIndex;
        private bool valueChanged;

        public KryptonDataGridViewDateTimePickerEditingControl()
        {
            TabStop = false;
        }

        public DataGridView EditingControlDataGridView
        {
            get { return dataGridView; }
            set { dataGridView = value; }
        }

        public object EditingControlFormattedValue
        {
            get { return GetEditingControlFormattedValue(DataGridViewDataErrorContexts.Formatting); }
            set
            {
                DateTime date;
                if (value is DateTime)
                    ValueNullable = value;
                else if (value is string && DateTime.TryParse((string)value, out date))
                    ValueNullable = date;
            }
        }

        public int EditingControlRowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return ShowCheckBox && !Checked ? string.Empty : Text;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
            CalendarForeColor = dataGridViewCellStyle.ForeColor;
            CalendarMonthBackground = dataGridViewCellStyle.BackColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                case Keys.Space:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            base.OnValueChanged(eventargs);
            valueChanged = true;
            if (dataGridView != null)
                dataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
