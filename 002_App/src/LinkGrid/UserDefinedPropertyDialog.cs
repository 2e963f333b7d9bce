/*
 * A modal dialog for choosing a property definition by name, a value kind (text, number or date)
 * and a value. The caller fills LockedDefinitionName, PropertyName, SelectedKind and CurrentValue,
 * directly or through IBindable, and shows the form. OnLoad lists the known definitions and
 * presets the editors. Typing a name passes it to the service; when a definition comes back, its
 * data type fixes the kind radio and the radios are disabled. Opening the value list queries the
 * distinct values stored for that definition. OnOk checks the input, writes name, value and kind
 * back and closes with OK; a rejected input leaves the dialog open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using ComponentFactory.Krypton.Toolkit;

namespace App.LinkGrid
{
    /// <summary>
    /// Registered under a fixed name and exposes its four values through IBindable as well as
    /// through public properties.
    /// </summary>
    [Renlaza.FXWF.RegisteredName("UserDefinedPropertyDialog")]
    public class UserDefinedPropertyDialog : System.Windows.Forms.Form, App.DeviceTree.IBindable
    {
        /// <summary>
        /// Used by OnLoad to list definitions, and by OnNameChanged and OnDropDown to resolve the
        /// typed name.
        /// </summary>
        private App.Catalog.ListGenRuleService _UserDefinedClassProperties;

        private System.ComponentModel.IContainer components = null;

        private App.Filtering.BufferedTableLayoutPanel   _LayoutPanelMain;
        private KryptonButton         _KryptonButtonOk;
        private KryptonButton         _KryptonButtonCancel;
        private KryptonLabel          _KryptonLabelHeader;
        private KryptonLabel          _KryptonLabelName;
        private KryptonLabel          _KryptonLabelValue;
        private KryptonLabel          _KryptonLabelType;
        private App.Filtering.BufferedTableLayoutPanel   _LayoutPanelType;
        private KryptonRadioButton    _KryptonRadioButtonString;
        private KryptonRadioButton    _KryptonRadioButtonNumber;
        private KryptonRadioButton    _KryptonRadioButtonDateTime;
        private KryptonComboBox       _KryptonComboBoxName;
        private KryptonComboBox       _KryptonComboBoxValue;
        private KryptonLabel          _KryptonLabelAttribute;
        private App.Filtering.BufferedTableLayoutPanel   _LayoutPanelOuter;
        private KryptonPanel          _KryptonPanelButtons;
        private KryptonPanel          _KryptonPanelContent;
        private App.Filtering.BufferedTableLayoutPanel   _LayoutPanelButtons;
        private KryptonPanel          _KryptonPanelSeparator;
        private App.Filtering.BufferedTableLayoutPanel   _LayoutPanelValue;
        private KryptonDateTimePicker _KryptonDateTimePickerValue;

        public UserDefinedPropertyDialog()
        {
            InitializeComponent();

            // The value list starts with one empty entry. OnNameChanged clears the list, and
            // OnDropDown replaces it with queried values.
            this._KryptonComboBoxValue.Items.Add(string.Empty);

            ((Renlaza.FXWF.GuiAbstractionWF)(object)Sql.Singleton<b.ErrorReporter>.GetInstance()).LocalizeComponent(this);

            this._UserDefinedClassProperties = new App.Catalog.ListGenRuleService();
        }

        private string _View;

        /// <summary>
        /// When non-null at load, this name is put into the name box and the box is disabled. OnOk
        /// overwrites it with the box text before it validates the value.
        /// </summary>
        public string LockedDefinitionName
        {
            get { return this._View; }
            set { this._View = value; }
        }

        private string _Attribute;

        /// <summary>
        /// Shown in the attribute label when the form loads.
        /// </summary>
        public string PropertyName
        {
            get { return this._Attribute; }
            set { this._Attribute = value; }
        }

        private Expressions.ColumnDataType _Type;

        /// <summary>
        /// Written by OnOk as DateType, NumberType or StringType, matching the checked radio
        /// button.
        /// </summary>
        public Expressions.ColumnDataType SelectedKind
        {
            get { return this._Type; }
            set { this._Type = value; }
        }

        private object _Value;

        /// <summary>
        /// After a successful OK this holds a DateTime, a decimal or a string, matching
        /// SelectedKind.
        /// </summary>
        public object CurrentValue
        {
            get { return this._Value; }
            set { this._Value = value; }
        }

        /// <summary>
        /// The IBindable members only forward to the public properties, so both views share the
        /// same four fields.
        /// </summary>
        string App.DeviceTree.IBindable.Name
        {
            get { return this.PropertyName; }
            set { this.PropertyName = value; }
        }

        string App.DeviceTree.IBindable.Key
        {
            get { return this.LockedDefinitionName; }
            set { this.LockedDefinitionName = value; }
        }

        Expressions.ColumnDataType App.DeviceTree.IBindable.Binding
        {
            get { return this.SelectedKind; }
            set { this.SelectedKind = value; }
        }

        object App.DeviceTree.IBindable.Payload
        {
            get { return this.CurrentValue; }
            set { this.CurrentValue = value; }
        }

        /// <summary>
        /// The order matters here. The string radio is checked and OnChanged is called before the
        /// locked name is set. Setting the name text raises TextChanged, which runs OnNameChanged,
        /// and that can switch the radio to the definition's type and disable all three radios.
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            this._KryptonLabelAttribute.Text = this.PropertyName;

            // The name box lists the display names of the entries the service returns for a
            // subtree search.
            foreach (App.Catalog.ColumnDefinition uddp in this._UserDefinedClassProperties.GetEntries(App.Import.SearchScope.Subtree))
            {
                this._KryptonComboBoxName.Items.Add((object)uddp.DisplayName);
            }

            this._KryptonRadioButtonString.Checked = true;

            // Called directly so that sizing and editor visibility are applied even if
            // CheckedChanged does not fire.
            this.OnChanged(this._KryptonRadioButtonString, EventArgs.Empty);

            if (this.LockedDefinitionName != null)
            {
                this._KryptonComboBoxName.Text    = this.LockedDefinitionName;
                this._KryptonComboBoxName.Enabled = false;
            }

            // A DateTime goes into the date picker and any other value goes in as text. Which
            // editor is visible still follows the checked radio.
            if (this.CurrentValue != null)
            {
                if (this.CurrentValue is System.DateTime)
                {
                    this._KryptonDateTimePickerValue.Value = (System.DateTime)this.CurrentValue;
                }
                else
                {
                    this._KryptonComboBoxValue.Text = this.CurrentValue.ToString();
                }
            }

            return;
        }

        /// <summary>
        /// Runs on every change to the name text. For example, a name resolving to IntegerType
        /// checks Number and locks the radios. A name with no definition re-enables them so the
        /// user can choose.
        /// </summary>
        private void OnNameChanged(object sender, System.EventArgs e)
        {
            App.Catalog.ColumnDefinition uddp = this._UserDefinedClassProperties.GetOrAddEntry(App.Bootstrap.AppBootstrap.CurrentSession(), App.Import.SearchScope.Subtree, this._KryptonComboBoxName.Text);

            bool enabled = true;

            if (uddp != null)
            {
                enabled = false;

                switch (uddp.DataType)
                {
                    // Boolean and multi-valued kinds have no editor of their own, so they are
                    // edited through the text or number editor. ColumnDataType has no
                    // multi-valued kinds: the other text kinds and integer are read in their place.
                    case Expressions.ColumnDataType.StringType: case Expressions.ColumnDataType.BooleanType: case Expressions.ColumnDataType.ShortStringType: case Expressions.ColumnDataType.TextType:
                        this._KryptonRadioButtonString.Checked = true;
                        break;
                    case Expressions.ColumnDataType.NumberType: case Expressions.ColumnDataType.IntegerType:
                        this._KryptonRadioButtonNumber.Checked = true;
                        break;
                    case Expressions.ColumnDataType.DateType:
                        this._KryptonRadioButtonDateTime.Checked = true;
                        break;
                    // Any data type not listed above throws, so a definition of an unexpected type
                    // cannot be edited here.
                    default:
                        throw new System.Exception(string.Format(StringTable.GetString1189(), uddp.DataType));
                }
            }

            this._KryptonRadioButtonDateTime.Enabled     = enabled;
            this._KryptonRadioButtonNumber.Enabled       = enabled;
            this._KryptonRadioButtonString.Enabled       = enabled;

            // The old list holds values of the previous definition's column, so it is dropped and
            // rebuilt on the next drop-down.
            this._KryptonComboBoxValue.Items.Clear();

            return;
        }

        /// <summary>
        /// Attached to CheckedChanged of all three radios, so one switch runs it twice: once for
        /// the radio losing its check and once for the one gaining it.
        /// </summary>
        private void OnChanged(object sender, System.EventArgs e)
        {
            this.SuspendLayout();

            // Both editors are brought to the larger size of the two. For example, a 160x21 combo
            // and a 170x20 picker both become 170x21, and the combo can no longer shrink below
            // 160x21.
            int width  = System.Math.Max(this._KryptonComboBoxValue.Width, this._KryptonDateTimePickerValue.Width);
            int height = System.Math.Max(this._KryptonComboBoxValue.Height, this._KryptonDateTimePickerValue.Height);

            this._KryptonComboBoxValue.MinimumSize     = this._KryptonComboBoxValue.Size;
            this._KryptonComboBoxValue.Size            = new System.Drawing.Size(width, height);

            this._KryptonDateTimePickerValue.MinimumSize = this._KryptonComboBoxValue.Size;
            this._KryptonDateTimePickerValue.Size        = this._KryptonComboBoxValue.Size;

            // Text and number share the combo box; only the date kind shows the picker.
            if ((this._KryptonRadioButtonString.Checked) || (this._KryptonRadioButtonNumber.Checked))
            {
                this._KryptonComboBoxValue.Visible           = true;
                this._KryptonDateTimePickerValue.Visible     = false;
            }
            else
            {
                this._KryptonDateTimePickerValue.Visible     = true;
                this._KryptonComboBoxValue.Visible           = false;
            }

            this.ResumeLayout();

            return;
        }

        /// <summary>
        /// Wired to the OK button, which is also the AcceptButton, so Enter runs it too.
        /// DialogResult is set only at the end, so every warning path keeps the dialog open.
        /// </summary>
        private void OnOk(object sender, EventArgs e)
        {
            if (this._KryptonComboBoxName.Text.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show(this, App.Bootstrap.AppBootstrap.FormatText(StringTable.GetString1190(), new object[0]), App.Bootstrap.AppBootstrap.FormatText(StringTable.GetString1191(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                this.LockedDefinitionName = this._KryptonComboBoxName.Text;

                if (this._KryptonRadioButtonDateTime.Checked)
                {
                    // The picker value is written out with a format string and parsed back with
                    // DateTime.Parse. Only what that format keeps survives, read in the current
                    // culture.
                    System.DateTime dateTime = System.DateTime.Parse(this._KryptonDateTimePickerValue.Value.ToString(StringTable.GetString1192()));

                    this.CurrentValue = dateTime;
                    this.SelectedKind = Expressions.ColumnDataType.DateType;
                }
                else if (this._KryptonRadioButtonNumber.Checked)
                {
                    decimal value;

                    // Parsed as decimal in the current culture. Text that fails, empty text
                    // included, shows a warning that repeats the text.
                    if (decimal.TryParse(this._KryptonComboBoxValue.Text, out value) == false)
                    {
                        System.Windows.Forms.MessageBox.Show(this, App.Bootstrap.AppBootstrap.FormatText(StringTable.GetString1193(), new object[] { this._KryptonComboBoxValue.Text }), App.Bootstrap.AppBootstrap.FormatText(StringTable.GetString1191(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return;
                    }

                    this.CurrentValue = value;
                    this.SelectedKind = Expressions.ColumnDataType.NumberType;
                }
                else
                {
                    // Text of up to 255 characters is accepted. For example, 256 characters gives
                    // a warning that shows the length 256.
                    if (this._KryptonComboBoxValue.Text.Length > 255)
                    {
                        System.Windows.Forms.MessageBox.Show(this, App.Bootstrap.AppBootstrap.FormatText(StringTable.GetString1194(), new object[] { this._KryptonComboBoxValue.Text.Length }), App.Bootstrap.AppBootstrap.FormatText(StringTable.GetString1191(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return;
                    }

                    this.CurrentValue = this._KryptonComboBoxValue.Text;
                    this.SelectedKind = Expressions.ColumnDataType.StringType;
                }

                this.DialogResult = DialogResult.OK;
            }

            return;
        }

        /// <summary>
        /// The Cancel button also carries DialogResult.Cancel and is the form's CancelButton, so
        /// Esc closes the dialog the same way.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;

            return;
        }

        /// <summary>
        /// Builds SELECT DISTINCT column FROM table ORDER BY column from the resolved definition
        /// and runs it on the current session. The result rows replace the value list, holding raw
        /// cell values. When the name resolves to nothing, the list is left unchanged.
        /// </summary>
        private void OnDropDown(object sender, EventArgs e)
        {
            App.Catalog.ColumnDefinition uddp;

            // The busy cursor shows during resolution and the query, and is disposed even if
            // either one throws.
            using (var bis = Sql.Singleton<b.ErrorReporter>.GetInstance().CreateBusyCursor())
            {
                uddp = this._UserDefinedClassProperties.GetOrAddEntry(App.Bootstrap.AppBootstrap.CurrentSession(), App.Import.SearchScope.Subtree, this._KryptonComboBoxName.Text);

                if (uddp != null)
                {
                    Sql.SelectColumnCollection select = new Sql.SelectColumnCollection(new string[] { uddp.Column });
                    Sql.JoinTableCollection   from   = new Sql.JoinTableCollection(new Sql.JoinTable(new Sql.DerivedTable(uddp.Table)));
                    Sql.OrderByList          sort   = new Sql.OrderByList();

                    ((System.Collections.Generic.ICollection<Sql.OrderByItem>)sort).Add(new Sql.OrderByItem(new Sql.ColumnRef(uddp.Column)));

                    Sql.SelectStatement dql2 = new Sql.SelectStatement(select, from, null, null, sort, null);

                    dql2.Distinct = true;

                    this._KryptonComboBoxValue.Items.Clear();

                    foreach (DataRow dataRow in App.Bootstrap.AppBootstrap.CurrentSession().QueryTable(dql2).Rows)
                    {
                        this._KryptonComboBoxValue.Items.Add(dataRow[uddp.Column]);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Disposes the designer's component container, then the form's controls through the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and connects the handlers. Name TextChanged goes to OnNameChanged,
        /// each radio's CheckedChanged to OnChanged, the value combo's DropDown to OnDropDown, and
        /// the buttons' Click events to OnOk and OnCancel.
        /// </summary>
        private void InitializeComponent()
        {
            this._LayoutPanelMain            = new App.Filtering.BufferedTableLayoutPanel();
            this._KryptonLabelAttribute      = new KryptonLabel();
            this._KryptonLabelHeader         = new KryptonLabel();
            this._KryptonLabelName           = new KryptonLabel();
            this._KryptonComboBoxName        = new KryptonComboBox();
            this._KryptonLabelType           = new KryptonLabel();
            this._LayoutPanelType            = new App.Filtering.BufferedTableLayoutPanel();
            this._KryptonRadioButtonString   = new KryptonRadioButton();
            this._KryptonRadioButtonNumber   = new KryptonRadioButton();
            this._KryptonRadioButtonDateTime = new KryptonRadioButton();
            this._KryptonLabelValue          = new KryptonLabel();
            this._LayoutPanelValue           = new App.Filtering.BufferedTableLayoutPanel();
            this._KryptonComboBoxValue       = new KryptonComboBox();
            this._KryptonDateTimePickerValue = new KryptonDateTimePicker();
            this._KryptonButtonOk            = new KryptonButton();
            this._KryptonButtonCancel        = new KryptonButton();
            this._LayoutPanelOuter           = new App.Filtering.BufferedTableLayoutPanel();
            this._KryptonPanelContent        = new KryptonPanel();
            this._KryptonPanelSeparator      = new KryptonPanel();
            this._KryptonPanelButtons        = new KryptonPanel();
            this._LayoutPanelButtons         = new App.Filtering.BufferedTableLayoutPanel();
            this._LayoutPanelMain.SuspendLayout();
            this._LayoutPanelType.SuspendLayout();
            this._LayoutPanelValue.SuspendLayout();
            this._LayoutPanelOuter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this._KryptonPanelContent).BeginInit();
            this._KryptonPanelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this._KryptonPanelSeparator).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._KryptonPanelButtons).BeginInit();
            this._KryptonPanelButtons.SuspendLayout();
            this._LayoutPanelButtons.SuspendLayout();
            this.SuspendLayout();
            //
            // _LayoutPanelMain
            //
            this._LayoutPanelMain.AutoSize     = true;
            this._LayoutPanelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._LayoutPanelMain.BackColor    = System.Drawing.Color.Transparent;
            this._LayoutPanelMain.ColumnCount  = 2;
            this._LayoutPanelMain.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._LayoutPanelMain.Controls.Add(this._KryptonLabelHeader, 0, 0);
            this._LayoutPanelMain.Controls.Add(this._KryptonLabelAttribute, 0, 1);
            this._LayoutPanelMain.Controls.Add(this._KryptonLabelName, 0, 2);
            this._LayoutPanelMain.Controls.Add(this._KryptonComboBoxName, 1, 2);
            this._LayoutPanelMain.Controls.Add(this._KryptonLabelType, 0, 3);
            this._LayoutPanelMain.Controls.Add(this._LayoutPanelType, 1, 3);
            this._LayoutPanelMain.Controls.Add(this._KryptonLabelValue, 0, 4);
            this._LayoutPanelMain.Controls.Add(this._LayoutPanelValue, 1, 4);
            this._LayoutPanelMain.Dock     = DockStyle.Fill;
            this._LayoutPanelMain.Location = new System.Drawing.Point(10, 10);
            this._LayoutPanelMain.Margin   = new Padding(0);
            this._LayoutPanelMain.Name     = StringTable.GetString49();
            this._LayoutPanelMain.RowCount = 5;
            this._LayoutPanelMain.RowStyles.Add(new RowStyle());
            this._LayoutPanelMain.RowStyles.Add(new RowStyle());
            this._LayoutPanelMain.RowStyles.Add(new RowStyle());
            this._LayoutPanelMain.RowStyles.Add(new RowStyle());
            this._LayoutPanelMain.RowStyles.Add(new RowStyle());
            this._LayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._LayoutPanelMain.Size     = new System.Drawing.Size(433, 163);
            this._LayoutPanelMain.TabIndex = 2;
            //
            // _KryptonLabelAttribute
            //
            this._KryptonLabelAttribute.Anchor = AnchorStyles.Top;
            this._LayoutPanelMain.SetColumnSpan(this._KryptonLabelAttribute, 2);
            this._KryptonLabelAttribute.LabelStyle       = LabelStyle.ItalicPanel;
            this._KryptonLabelAttribute.Location         = new System.Drawing.Point(193, 29);
            this._KryptonLabelAttribute.Name             = StringTable.GetString589();
            this._KryptonLabelAttribute.PaletteMode      = PaletteMode.Global;
            this._KryptonLabelAttribute.Size             = new System.Drawing.Size(47, 26);
            this._KryptonLabelAttribute.TabIndex         = 2;
            this._KryptonLabelAttribute.Text             = StringTable.GetString590();
            this._KryptonLabelAttribute.Values.ExtraText = StringTable.GetString16();
            this._KryptonLabelAttribute.Values.Image     = null;
            this._KryptonLabelAttribute.Values.Text      = StringTable.GetString590();
            //
            // _KryptonLabelHeader
            //
            this._LayoutPanelMain.SetColumnSpan(this._KryptonLabelHeader, 2);
            this._KryptonLabelHeader.LabelStyle       = LabelStyle.NormalControl;
            this._KryptonLabelHeader.Location         = new System.Drawing.Point(3, 3);
            this._KryptonLabelHeader.Name             = StringTable.GetString72();
            this._KryptonLabelHeader.PaletteMode      = PaletteMode.Global;
            this._KryptonLabelHeader.Size             = new System.Drawing.Size(185, 20);
            this._KryptonLabelHeader.TabIndex         = 1;
            this._KryptonLabelHeader.Text             = StringTable.GetString1195();
            this._KryptonLabelHeader.Values.ExtraText = StringTable.GetString16();
            this._KryptonLabelHeader.Values.Image     = null;
            this._KryptonLabelHeader.Values.Text      = StringTable.GetString1195();
            //
            // _KryptonLabelName
            //
            this._KryptonLabelName.LabelStyle       = LabelStyle.NormalControl;
            this._KryptonLabelName.Location         = new System.Drawing.Point(3, 61);
            this._KryptonLabelName.Margin           = new Padding(3, 3, 3, 8);
            this._KryptonLabelName.Name             = StringTable.GetString1196();
            this._KryptonLabelName.PaletteMode      = PaletteMode.Global;
            this._KryptonLabelName.Size             = new System.Drawing.Size(58, 20);
            this._KryptonLabelName.TabIndex         = 3;
            this._KryptonLabelName.Text             = StringTable.GetString1197();
            this._KryptonLabelName.Values.ExtraText = StringTable.GetString16();
            this._KryptonLabelName.Values.Image     = null;
            this._KryptonLabelName.Values.Text      = StringTable.GetString1197();
            //
            // _KryptonComboBoxName
            //
            this._KryptonComboBoxName.DropBackStyle     = PaletteBackStyle.ControlClient;
            this._KryptonComboBoxName.DropButtonStyle   = ButtonStyle.InputControl;
            this._KryptonComboBoxName.DropDownWidth     = 160;
            this._KryptonComboBoxName.InputControlStyle = InputControlStyle.Standalone;
            this._KryptonComboBoxName.ItemStyle         = ButtonStyle.ListItem;
            this._KryptonComboBoxName.Location          = new System.Drawing.Point(107, 61);
            this._KryptonComboBoxName.Margin            = new Padding(3, 3, 3, 8);
            this._KryptonComboBoxName.Name              = StringTable.GetString1198();
            this._KryptonComboBoxName.PaletteMode       = PaletteMode.Global;
            this._KryptonComboBoxName.Size              = new System.Drawing.Size(160, 21);
            this._KryptonComboBoxName.TabIndex          = 4;
            this._KryptonComboBoxName.TextChanged      += new System.EventHandler(this.OnNameChanged);
            //
            // _KryptonLabelType
            //
            this._KryptonLabelType.LabelStyle       = LabelStyle.NormalControl;
            this._KryptonLabelType.Location         = new System.Drawing.Point(3, 98);
            this._KryptonLabelType.Margin           = new Padding(3, 8, 3, 8);
            this._KryptonLabelType.Name             = StringTable.GetString1199();
            this._KryptonLabelType.PaletteMode      = PaletteMode.Global;
            this._KryptonLabelType.Size             = new System.Drawing.Size(98, 20);
            this._KryptonLabelType.TabIndex         = 5;
            this._KryptonLabelType.Text             = StringTable.GetString1200();
            this._KryptonLabelType.Values.ExtraText = StringTable.GetString16();
            this._KryptonLabelType.Values.Image     = null;
            this._KryptonLabelType.Values.Text      = StringTable.GetString1200();
            //
            // _LayoutPanelType
            //
            this._LayoutPanelType.AutoSize     = true;
            this._LayoutPanelType.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._LayoutPanelType.ColumnCount  = 3;
            this._LayoutPanelType.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelType.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelType.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelType.Controls.Add(this._KryptonRadioButtonString, 0, 0);
            this._LayoutPanelType.Controls.Add(this._KryptonRadioButtonNumber, 1, 0);
            this._LayoutPanelType.Controls.Add(this._KryptonRadioButtonDateTime, 2, 0);
            this._LayoutPanelType.Location = new System.Drawing.Point(104, 90);
            this._LayoutPanelType.Margin   = new Padding(0);
            this._LayoutPanelType.Name     = StringTable.GetString1201();
            this._LayoutPanelType.RowCount = 1;
            this._LayoutPanelType.RowStyles.Add(new RowStyle());
            this._LayoutPanelType.Size     = new System.Drawing.Size(217, 36);
            this._LayoutPanelType.TabIndex = 6;
            //
            // _KryptonRadioButtonString
            //
            this._KryptonRadioButtonString.LabelStyle       = LabelStyle.NormalControl;
            this._KryptonRadioButtonString.Location         = new System.Drawing.Point(3, 8);
            this._KryptonRadioButtonString.Margin           = new Padding(3, 8, 3, 8);
            this._KryptonRadioButtonString.Name             = StringTable.GetString1202();
            this._KryptonRadioButtonString.PaletteMode      = PaletteMode.Global;
            this._KryptonRadioButtonString.Size             = new System.Drawing.Size(58, 20);
            this._KryptonRadioButtonString.TabIndex         = 0;
            this._KryptonRadioButtonString.Text             = StringTable.GetString1203();
            this._KryptonRadioButtonString.Values.ExtraText = StringTable.GetString16();
            this._KryptonRadioButtonString.Values.Image     = null;
            this._KryptonRadioButtonString.Values.Text      = StringTable.GetString1203();
            this._KryptonRadioButtonString.CheckedChanged  += new System.EventHandler(this.OnChanged);
            //
            // _KryptonRadioButtonNumber
            //
            this._KryptonRadioButtonNumber.LabelStyle       = LabelStyle.NormalControl;
            this._KryptonRadioButtonNumber.Location         = new System.Drawing.Point(67, 8);
            this._KryptonRadioButtonNumber.Margin           = new Padding(3, 8, 3, 8);
            this._KryptonRadioButtonNumber.Name             = StringTable.GetString1204();
            this._KryptonRadioButtonNumber.PaletteMode      = PaletteMode.Global;
            this._KryptonRadioButtonNumber.Size             = new System.Drawing.Size(80, 20);
            this._KryptonRadioButtonNumber.TabIndex         = 1;
            this._KryptonRadioButtonNumber.Text             = StringTable.GetString1205();
            this._KryptonRadioButtonNumber.Values.ExtraText = StringTable.GetString16();
            this._KryptonRadioButtonNumber.Values.Image     = null;
            this._KryptonRadioButtonNumber.Values.Text      = StringTable.GetString1205();
            this._KryptonRadioButtonNumber.CheckedChanged  += new System.EventHandler(this.OnChanged);
            //
            // _KryptonRadioButtonDateTime
            //
            this._KryptonRadioButtonDateTime.LabelStyle       = LabelStyle.NormalControl;
            this._KryptonRadioButtonDateTime.Location         = new System.Drawing.Point(153, 8);
            this._KryptonRadioButtonDateTime.Margin           = new Padding(3, 8, 3, 8);
            this._KryptonRadioButtonDateTime.Name             = StringTable.GetString1206();
            this._KryptonRadioButtonDateTime.PaletteMode      = PaletteMode.Global;
            this._KryptonRadioButtonDateTime.Size             = new System.Drawing.Size(61, 20);
            this._KryptonRadioButtonDateTime.TabIndex         = 2;
            this._KryptonRadioButtonDateTime.Text             = StringTable.GetString1207();
            this._KryptonRadioButtonDateTime.Values.ExtraText = StringTable.GetString16();
            this._KryptonRadioButtonDateTime.Values.Image     = null;
            this._KryptonRadioButtonDateTime.Values.Text      = StringTable.GetString1207();
            this._KryptonRadioButtonDateTime.CheckedChanged  += new System.EventHandler(this.OnChanged);
            //
            // _KryptonLabelValue
            //
            this._KryptonLabelValue.LabelStyle       = LabelStyle.NormalControl;
            this._KryptonLabelValue.Location         = new System.Drawing.Point(3, 134);
            this._KryptonLabelValue.Margin           = new Padding(3, 8, 3, 8);
            this._KryptonLabelValue.Name             = StringTable.GetString1183();
            this._KryptonLabelValue.PaletteMode      = PaletteMode.Global;
            this._KryptonLabelValue.Size             = new System.Drawing.Size(56, 20);
            this._KryptonLabelValue.TabIndex         = 7;
            this._KryptonLabelValue.Text             = StringTable.GetString1208();
            this._KryptonLabelValue.Values.ExtraText = StringTable.GetString16();
            this._KryptonLabelValue.Values.Image     = null;
            this._KryptonLabelValue.Values.Text      = StringTable.GetString1208();
            //
            // _LayoutPanelValue
            //
            this._LayoutPanelValue.AutoSize     = true;
            this._LayoutPanelValue.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._LayoutPanelValue.ColumnCount  = 2;
            this._LayoutPanelValue.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelValue.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelValue.Controls.Add(this._KryptonComboBoxValue, 0, 0);
            this._LayoutPanelValue.Controls.Add(this._KryptonDateTimePickerValue, 1, 0);
            this._LayoutPanelValue.Dock     = DockStyle.Fill;
            this._LayoutPanelValue.Location = new System.Drawing.Point(107, 134);
            this._LayoutPanelValue.Margin   = new Padding(3, 8, 3, 8);
            this._LayoutPanelValue.Name     = StringTable.GetString182();
            this._LayoutPanelValue.RowCount = 1;
            this._LayoutPanelValue.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._LayoutPanelValue.Size     = new System.Drawing.Size(323, 21);
            this._LayoutPanelValue.TabIndex = 8;
            //
            // _KryptonComboBoxValue
            //
            this._KryptonComboBoxValue.DropBackStyle     = PaletteBackStyle.ControlClient;
            this._KryptonComboBoxValue.DropButtonStyle   = ButtonStyle.InputControl;
            this._KryptonComboBoxValue.DropDownWidth     = 160;
            this._KryptonComboBoxValue.InputControlStyle = InputControlStyle.Standalone;
            this._KryptonComboBoxValue.ItemStyle         = ButtonStyle.ListItem;
            this._KryptonComboBoxValue.Location          = new System.Drawing.Point(0, 0);
            this._KryptonComboBoxValue.Margin            = new Padding(0);
            this._KryptonComboBoxValue.Name              = StringTable.GetString1209();
            this._KryptonComboBoxValue.PaletteMode       = PaletteMode.Global;
            this._KryptonComboBoxValue.Size              = new System.Drawing.Size(160, 21);
            this._KryptonComboBoxValue.TabIndex          = 3;
            this._KryptonComboBoxValue.DropDown         += new System.EventHandler(this.OnDropDown);
            //
            // _KryptonDateTimePickerValue
            //
            this._KryptonDateTimePickerValue.CalendarDayOfWeekStyle = ButtonStyle.CalendarDay;
            this._KryptonDateTimePickerValue.CalendarDayStyle       = ButtonStyle.CalendarDay;
            this._KryptonDateTimePickerValue.CalendarHeaderStyle    = HeaderStyle.Calendar;
            this._KryptonDateTimePickerValue.CalendarTodayDate      = new System.DateTime(2009, 3, 31, 0, 0, 0, 0);
            this._KryptonDateTimePickerValue.CalendarTodayText      = StringTable.GetString422();
            this._KryptonDateTimePickerValue.DropButtonStyle        = ButtonStyle.InputControl;
            this._KryptonDateTimePickerValue.InputControlStyle      = InputControlStyle.Standalone;
            this._KryptonDateTimePickerValue.Location               = new System.Drawing.Point(160, 0);
            this._KryptonDateTimePickerValue.Margin                 = new Padding(0);
            this._KryptonDateTimePickerValue.Name                   = StringTable.GetString1210();
            this._KryptonDateTimePickerValue.Size                   = new System.Drawing.Size(160, 21);
            this._KryptonDateTimePickerValue.TabIndex               = 4;
            this._KryptonDateTimePickerValue.UpDownButtonStyle      = ButtonStyle.InputControl;
            //
            // _KryptonButtonOk
            //
            this._KryptonButtonOk.AutoSize     = true;
            this._KryptonButtonOk.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._KryptonButtonOk.ButtonStyle  = ButtonStyle.Standalone;
            this._KryptonButtonOk.Location     = new System.Drawing.Point(264, 3);
            this._KryptonButtonOk.MinimumSize  = new System.Drawing.Size(80, 24);
            this._KryptonButtonOk.Name         = StringTable.GetString78();
            this._KryptonButtonOk.PaletteMode  = PaletteMode.Global;
            this._KryptonButtonOk.Size         = new System.Drawing.Size(80, 24);
            this._KryptonButtonOk.TabIndex     = 0;
            this._KryptonButtonOk.Text         = StringTable.GetString23();
            this._KryptonButtonOk.Values.ExtraText                        = StringTable.GetString16();
            this._KryptonButtonOk.Values.Image                            = null;
            this._KryptonButtonOk.Values.ImageStates.ImageCheckedNormal   = null;
            this._KryptonButtonOk.Values.ImageStates.ImageCheckedPressed  = null;
            this._KryptonButtonOk.Values.ImageStates.ImageCheckedTracking = null;
            this._KryptonButtonOk.Values.Text                             = StringTable.GetString23();
            this._KryptonButtonOk.Click += new System.EventHandler(this.OnOk);
            //
            // _KryptonButtonCancel
            //
            this._KryptonButtonCancel.ButtonStyle  = ButtonStyle.Standalone;
            this._KryptonButtonCancel.DialogResult = DialogResult.Cancel;
            this._KryptonButtonCancel.Location     = new System.Drawing.Point(350, 3);
            this._KryptonButtonCancel.MinimumSize  = new System.Drawing.Size(80, 24);
            this._KryptonButtonCancel.Name         = StringTable.GetString79();
            this._KryptonButtonCancel.PaletteMode  = PaletteMode.Global;
            this._KryptonButtonCancel.Size         = new System.Drawing.Size(80, 24);
            this._KryptonButtonCancel.TabIndex     = 1;
            this._KryptonButtonCancel.Text         = StringTable.GetString80();
            this._KryptonButtonCancel.Values.ExtraText                        = StringTable.GetString16();
            this._KryptonButtonCancel.Values.Image                            = null;
            this._KryptonButtonCancel.Values.ImageStates.ImageCheckedNormal   = null;
            this._KryptonButtonCancel.Values.ImageStates.ImageCheckedPressed  = null;
            this._KryptonButtonCancel.Values.ImageStates.ImageCheckedTracking = null;
            this._KryptonButtonCancel.Values.Text                             = StringTable.GetString80();
            this._KryptonButtonCancel.Click += new System.EventHandler(this.OnCancel);
            //
            // _LayoutPanelOuter
            //
            this._LayoutPanelOuter.AutoSize     = true;
            this._LayoutPanelOuter.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._LayoutPanelOuter.BackColor    = System.Drawing.Color.Transparent;
            this._LayoutPanelOuter.ColumnCount  = 1;
            this._LayoutPanelOuter.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._LayoutPanelOuter.Controls.Add(this._KryptonPanelContent, 0, 0);
            this._LayoutPanelOuter.Controls.Add(this._KryptonPanelSeparator, 0, 1);
            this._LayoutPanelOuter.Controls.Add(this._KryptonPanelButtons, 0, 2);
            this._LayoutPanelOuter.Dock     = DockStyle.Fill;
            this._LayoutPanelOuter.Location = new System.Drawing.Point(0, 0);
            this._LayoutPanelOuter.Name     = StringTable.GetString70();
            this._LayoutPanelOuter.RowCount = 3;
            this._LayoutPanelOuter.RowStyles.Add(new RowStyle());
            this._LayoutPanelOuter.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
            this._LayoutPanelOuter.RowStyles.Add(new RowStyle());
            this._LayoutPanelOuter.Size     = new System.Drawing.Size(453, 233);
            this._LayoutPanelOuter.TabIndex = 3;
            //
            // _KryptonPanelContent
            //
            this._KryptonPanelContent.AutoSize     = true;
            this._KryptonPanelContent.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._KryptonPanelContent.Controls.Add(this._LayoutPanelMain);
            this._KryptonPanelContent.Dock           = DockStyle.Fill;
            this._KryptonPanelContent.Location       = new System.Drawing.Point(0, 0);
            this._KryptonPanelContent.Margin         = new Padding(0);
            this._KryptonPanelContent.Name           = StringTable.GetString71();
            this._KryptonPanelContent.Padding        = new Padding(10);
            this._KryptonPanelContent.PaletteMode    = PaletteMode.Global;
            this._KryptonPanelContent.PanelBackStyle = PaletteBackStyle.ControlRibbon;
            this._KryptonPanelContent.Size           = new System.Drawing.Size(453, 183);
            this._KryptonPanelContent.TabIndex       = 1;
            //
            // _KryptonPanelSeparator
            //
            this._KryptonPanelSeparator.AutoSize       = true;
            this._KryptonPanelSeparator.AutoSizeMode   = AutoSizeMode.GrowAndShrink;
            this._KryptonPanelSeparator.Dock           = DockStyle.Fill;
            this._KryptonPanelSeparator.Location       = new System.Drawing.Point(0, 183);
            this._KryptonPanelSeparator.Margin         = new Padding(0);
            this._KryptonPanelSeparator.Name           = StringTable.GetString75();
            this._KryptonPanelSeparator.PaletteMode    = PaletteMode.Global;
            this._KryptonPanelSeparator.PanelBackStyle = PaletteBackStyle.SeparatorHighProfile;
            this._KryptonPanelSeparator.Size           = new System.Drawing.Size(453, 2);
            this._KryptonPanelSeparator.TabIndex       = 2;
            //
            // _KryptonPanelButtons
            //
            this._KryptonPanelButtons.AutoSize     = true;
            this._KryptonPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._KryptonPanelButtons.Controls.Add(this._LayoutPanelButtons);
            this._KryptonPanelButtons.Dock           = DockStyle.Fill;
            this._KryptonPanelButtons.Location       = new System.Drawing.Point(0, 185);
            this._KryptonPanelButtons.Margin         = new Padding(0);
            this._KryptonPanelButtons.Name           = StringTable.GetString76();
            this._KryptonPanelButtons.Padding        = new Padding(10);
            this._KryptonPanelButtons.PaletteMode    = PaletteMode.Global;
            this._KryptonPanelButtons.PanelBackStyle = PaletteBackStyle.PanelAlternate;
            this._KryptonPanelButtons.Size           = new System.Drawing.Size(453, 50);
            this._KryptonPanelButtons.TabIndex       = 3;
            //
            // _LayoutPanelButtons
            //
            this._LayoutPanelButtons.AutoSize     = true;
            this._LayoutPanelButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._LayoutPanelButtons.ColumnCount  = 3;
            this._LayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._LayoutPanelButtons.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelButtons.ColumnStyles.Add(new ColumnStyle());
            this._LayoutPanelButtons.Controls.Add(this._KryptonButtonOk, 1, 0);
            this._LayoutPanelButtons.Controls.Add(this._KryptonButtonCancel, 2, 0);
            this._LayoutPanelButtons.Dock     = DockStyle.Fill;
            this._LayoutPanelButtons.Location = new System.Drawing.Point(10, 10);
            this._LayoutPanelButtons.Margin   = new Padding(0);
            this._LayoutPanelButtons.Name     = StringTable.GetString77();
            this._LayoutPanelButtons.RowCount = 1;
            this._LayoutPanelButtons.RowStyles.Add(new RowStyle());
            this._LayoutPanelButtons.Size     = new System.Drawing.Size(433, 30);
            this._LayoutPanelButtons.TabIndex = 5;
            //
            // UserDefinedPropertyDialog
            //
            this.AcceptButton        = this._KryptonButtonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode       = AutoScaleMode.Font;
            this.AutoSize            = true;
            this.AutoSizeMode        = AutoSizeMode.GrowAndShrink;
            this.CancelButton        = this._KryptonButtonCancel;
            this.ClientSize          = new System.Drawing.Size(453, 233);
            this.Controls.Add(this._LayoutPanelOuter);
            this.FormBorderStyle     = FormBorderStyle.FixedSingle;
            this.MaximizeBox         = false;
            this.MinimizeBox         = false;
            this.Name                = StringTable.GetString1211();
            this.ShowIcon            = false;
            this.ShowInTaskbar       = false;
            this.SizeGripStyle       = SizeGripStyle.Hide;
            this.StartPosition       = FormStartPosition.CenterParent;
            this.Text                = StringTable.GetString1191();
            this._LayoutPanelMain.ResumeLayout(false);
            this._LayoutPanelMain.PerformLayout();
            this._LayoutPanelType.ResumeLayout(false);
            this._LayoutPanelType.PerformLayout();
            this._LayoutPanelValue.ResumeLayout(false);
            this._LayoutPanelOuter.ResumeLayout(false);
            this._LayoutPanelOuter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this._KryptonPanelContent).EndInit();
            this._KryptonPanelContent.ResumeLayout(false);
            this._KryptonPanelContent.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this._KryptonPanelSeparator).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._KryptonPanelButtons).EndInit();
            this._KryptonPanelButtons.ResumeLayout(false);
            this._KryptonPanelButtons.PerformLayout();
            this._LayoutPanelButtons.ResumeLayout(false);
            this._LayoutPanelButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
