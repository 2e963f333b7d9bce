/*
 * Shows a modal dialog with six text boxes for custom field labels, which it reads from and writes
 * to a CustomFieldStore opened with one string-table name. OnLoad fills each box from the store,
 * using a key made of a prefix, the field number and a suffix. The OK handler takes its key
 * characters from a different string-table value, writes each trimmed box back under the matching
 * key, and removes the key when the box is blank. The constructor relabels the six rows after the
 * designer layout is built. Both button handlers finish by setting DialogResult, which closes the
 * modal form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;
using App.Bootstrap;
using App.Filtering;
using Expressions;
using Services;
using Sql;

namespace App.Devices
{
    [Renlaza.FXWF.RegisteredName("LMCustomFieldRenameDialog")]
    public class CustomFieldRenameDialog : Form
    {
        #region Variables
        private KryptonButton _button_ok;
        private KryptonButton _button_cancel;
        private KryptonLabel _label1;
        private KryptonLabel _label2;
        private KryptonLabel _label3;
        private KryptonLabel _label4;
        private KryptonLabel _label5;
        private KryptonLabel _label6;
        private KryptonLabel _label7;
        private BufferedTableLayoutPanel _tableLayoutPanel;
        private BufferedTableLayoutPanel _tableLayoutPanel_dialogAction;
        private BufferedTableLayoutPanel _tableLayoutPanel1;
        private IContainer _components;
        private KryptonPanel _panel1;
        private KryptonPanel _panel2;
        private KryptonPanel _panel3;
        private TextBox _customFieldText;
        private TextBox _customFieldText2;
        private TextBox _customFieldText3;
        private TextBox _customFieldText4;
        private TextBox _customFieldText5;
        private TextBox _customFieldText6;
        #endregion

        #region Properties
        private string _oldName;
        public string OldName { get { return _oldName; } set { _oldName = value; } }
        private string _newName;
        public string NewName { get { return _newName; } set { _newName = value; } }
        private ColumnDataType _fieldInfo;
        public ColumnDataType FieldInfo { get { return _fieldInfo; } set { _fieldInfo = value; } }
        private object _tag;
        /// <summary>
        /// Hides Control.Tag with new, so values set through a reference typed as this dialog go to
        /// _tag, while code holding it as a Control still reads the base Tag.
        /// </summary>
        public new object Tag { get { return _tag; } set { _tag = value; } }
        #endregion

        #region Constructors
        public CustomFieldRenameDialog()
        {
            InitializeComponent();

            ((Renlaza.FXWF.GuiAbstractionWF)Singleton<b.ErrorReporter>.GetInstance()).LocalizeComponent(this);

            // Overwrites the label text the designer assigned. Each caption is wrapped in the
            // localizer's open and close markers before FormatText, with no format arguments.
            _label2.Values.Text = AppBootstrap.FormatText(StringLocalizer.OpenMarker + "~Custom Field 1:" + StringLocalizer.CloseMarker, new object[0]);
            _label3.Values.Text = AppBootstrap.FormatText(StringLocalizer.OpenMarker + "~Custom Field 2:" + StringLocalizer.CloseMarker, new object[0]);
            _label4.Values.Text = AppBootstrap.FormatText(StringLocalizer.OpenMarker + "~Custom Field 3:" + StringLocalizer.CloseMarker, new object[0]);
            _label5.Values.Text = AppBootstrap.FormatText(StringLocalizer.OpenMarker + "~Custom Field 4:" + StringLocalizer.CloseMarker, new object[0]);
            _label6.Values.Text = AppBootstrap.FormatText(StringLocalizer.OpenMarker + "~Custom Field 5:" + StringLocalizer.CloseMarker, new object[0]);
            _label7.Values.Text = AppBootstrap.FormatText(StringLocalizer.OpenMarker + "~Custom Field 6:" + StringLocalizer.CloseMarker, new object[0]);
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // load all properties
            CustomFieldStore cwc = new CustomFieldStore(StringTable.GetString271());
            // Index runs from 1 to 6, so the text appended to both the store key and the control
            // name is "1" through "6". For example, index 3 reads prefix + "3" + suffix into the
            // control named by the other prefix plus "3".
            for (int index = 1; index < 7; index++)
            {
                string count = index.ToString();
                string getValue = cwc.GetValue(StringTable.GetString272() + count + StringTable.GetString273(), (string)null);

                // Find searches nested controls, and the first match is used, so a control with
                // that name must exist or the [0] index throws.
                if (getValue != null)  // display default text if not assigned
                    Controls.Find(StringTable.GetString274() + count, true)[0].Text = getValue;
            }
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            CustomFieldStore cwc = new CustomFieldStore(StringTable.GetString271());
            // Each character of this string stands in for the field number, forming both the store
            // key and the text box name in one step.
            string chars = StringTable.GetString275();
            for (int index = 0; index < chars.Length; index++)
            {
                char aa = chars[index];
                string xref = StringTable.GetString272() + aa + StringTable.GetString273();
                string value = Controls.Find(StringTable.GetString274() + aa, true)[0].Text.Trim();

                // Whitespace-only input trims to empty and removes the stored key, so the next
                // OnLoad leaves that box as the designer left it.
                if (!string.IsNullOrEmpty(value))
                    cwc.SetValue(xref, value);
                else
                    cwc.RemoveValue(xref);
            }
            // Cancel never touches the store, so only this path persists changes.
            DialogResult = DialogResult.OK;
        }

        private void _button_cancel_Click(object sender, EventArgs e)
        {
            // This handler also runs on Escape, because _button_cancel is the form's CancelButton.
            DialogResult = DialogResult.Cancel;
        }

        #region Release managed and unmanaged resources
        protected override void Dispose(bool disposing)
        {
            // Container components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && (_components != null))
                _components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _button_ok = new KryptonButton();
            _button_cancel = new KryptonButton();
            _tableLayoutPanel_dialogAction = new BufferedTableLayoutPanel();
            _panel1 = new KryptonPanel();
            _tableLayoutPanel = new BufferedTableLayoutPanel();
            _customFieldText3 = new TextBox();
            _customFieldText2 = new TextBox();
            _label1 = new KryptonLabel();
            _label2 = new KryptonLabel();
            _label3 = new KryptonLabel();
            _label4 = new KryptonLabel();
            _customFieldText = new TextBox();
            _panel2 = new KryptonPanel();
            _panel3 = new KryptonPanel();
            _tableLayoutPanel1 = new BufferedTableLayoutPanel();
            _label5 = new KryptonLabel();
            _label6 = new KryptonLabel();
            _label7 = new KryptonLabel();
            _customFieldText4 = new TextBox();
            _customFieldText5 = new TextBox();
            _customFieldText6 = new TextBox();
            _tableLayoutPanel_dialogAction.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_panel1)).BeginInit();
            _panel1.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_panel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_panel3)).BeginInit();
            _panel3.SuspendLayout();
            _tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _button_ok
            // 
            _button_ok.AutoSize = true;
            _button_ok.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _button_ok.Location = new System.Drawing.Point(121, 3);
            _button_ok.MinimumSize = new System.Drawing.Size(80, 24);
            _button_ok.Name = StringTable.GetString78();
            _button_ok.Size = new System.Drawing.Size(80, 24);
            _button_ok.TabIndex = 0;
            _button_ok.Values.Text = StringTable.GetString23();
            _button_ok.Click += _button_ok_Click;
            // 
            // _button_cancel
            // 
            _button_cancel.DialogResult = DialogResult.Cancel;
            _button_cancel.Location = new System.Drawing.Point(207, 3);
            _button_cancel.MinimumSize = new System.Drawing.Size(80, 24);
            _button_cancel.Name = StringTable.GetString79();
            _button_cancel.Size = new System.Drawing.Size(80, 24);
            _button_cancel.TabIndex = 1;
            _button_cancel.Values.Text = StringTable.GetString80();
            _button_cancel.Click += _button_cancel_Click;
            // 
            // _tableLayoutPanel_dialogAction
            // 
            _tableLayoutPanel_dialogAction.AutoSize = true;
            _tableLayoutPanel_dialogAction.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _tableLayoutPanel_dialogAction.BackColor = System.Drawing.Color.Transparent;
            _tableLayoutPanel_dialogAction.ColumnCount = 1;
            _tableLayoutPanel_dialogAction.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel_dialogAction.Controls.Add(_panel1, 0, 0);
            _tableLayoutPanel_dialogAction.Controls.Add(_panel2, 0, 1);
            _tableLayoutPanel_dialogAction.Controls.Add(_panel3, 0, 2);
            _tableLayoutPanel_dialogAction.Dock = DockStyle.Fill;
            _tableLayoutPanel_dialogAction.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanel_dialogAction.Name = StringTable.GetString70();
            _tableLayoutPanel_dialogAction.RowCount = 3;
            _tableLayoutPanel_dialogAction.RowStyles.Add(new RowStyle());
            _tableLayoutPanel_dialogAction.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
            _tableLayoutPanel_dialogAction.RowStyles.Add(new RowStyle());
            _tableLayoutPanel_dialogAction.Size = new System.Drawing.Size(310, 349);
            _tableLayoutPanel_dialogAction.TabIndex = 3;
            // 
            // _panel1
            // 
            _panel1.AutoSize = true;
            _panel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _panel1.Controls.Add(_tableLayoutPanel);
            _panel1.Dock = DockStyle.Fill;
            _panel1.Location = new System.Drawing.Point(0, 0);
            _panel1.Margin = new System.Windows.Forms.Padding(0);
            _panel1.Name = StringTable.GetString71();
            _panel1.Padding = new System.Windows.Forms.Padding(10);
            _panel1.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelCustom3;
            _panel1.Size = new System.Drawing.Size(310, 298);
            _panel1.TabIndex = 1;
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.AutoSize = true;
            _tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            _tableLayoutPanel.ColumnCount = 2;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Controls.Add(_label1, 0, 0);
            _tableLayoutPanel.Controls.Add(_label2, 0, 2);
            _tableLayoutPanel.Controls.Add(_label3, 0, 3);
            _tableLayoutPanel.Controls.Add(_label4, 0, 4);
            _tableLayoutPanel.Controls.Add(_label5, 0, 5);
            _tableLayoutPanel.Controls.Add(_label6, 0, 6);
            _tableLayoutPanel.Controls.Add(_label7, 0, 7);
            _tableLayoutPanel.Controls.Add(_customFieldText, 1, 2);
            _tableLayoutPanel.Controls.Add(_customFieldText2, 1, 3);
            _tableLayoutPanel.Controls.Add(_customFieldText3, 1, 4);
            _tableLayoutPanel.Controls.Add(_customFieldText4, 1, 5);
            _tableLayoutPanel.Controls.Add(_customFieldText5, 1, 6);
            _tableLayoutPanel.Controls.Add(_customFieldText6, 1, 7);
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Location = new System.Drawing.Point(10, 10);
            _tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            _tableLayoutPanel.Name = StringTable.GetString49();
            _tableLayoutPanel.RowCount = 8;
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.Size = new System.Drawing.Size(290, 278);
            _tableLayoutPanel.TabIndex = 2;
            // 
            // _customFieldText3
            // 
            _customFieldText3.Location = new System.Drawing.Point(24, 142);
            _customFieldText3.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _customFieldText3.Name = StringTable.GetString276();
            _customFieldText3.Size = new System.Drawing.Size(160, 20);
            _customFieldText3.TabIndex = 7;
            // 
            // _customFieldText2
            // 
            _customFieldText2.Location = new System.Drawing.Point(24, 106);
            _customFieldText2.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _customFieldText2.Name = StringTable.GetString277();
            _customFieldText2.Size = new System.Drawing.Size(160, 20);
            _customFieldText2.TabIndex = 5;
            // 
            // _label1
            // 
            _tableLayoutPanel.SetColumnSpan(_label1, 2);
            _label1.Location = new System.Drawing.Point(3, 3);
            _label1.Name = StringTable.GetString72();
            _label1.Size = new System.Drawing.Size(164, 36);
            _label1.TabIndex = 1;
            _label1.Values.Text = StringTable.GetString278();
            // 
            // _label2
            // 
            _label2.Location = new System.Drawing.Point(3, 70);
            _label2.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _label2.Name = StringTable.GetString279();
            _label2.Size = new System.Drawing.Size(15, 20);
            _label2.TabIndex = 2;
            _label2.Values.Text = StringTable.GetString280();
            // 
            // _label3
            // 
            _label3.Location = new System.Drawing.Point(3, 106);
            _label3.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _label3.Name = StringTable.GetString281();
            _label3.Size = new System.Drawing.Size(15, 20);
            _label3.TabIndex = 4;
            _label3.Values.Text = StringTable.GetString280();
            // 
            // _label4
            // 
            _label4.Location = new System.Drawing.Point(3, 142);
            _label4.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _label4.Name = StringTable.GetString282();
            _label4.Size = new System.Drawing.Size(15, 20);
            _label4.TabIndex = 6;
            _label4.Values.Text = StringTable.GetString280();
            // 
            // _customFieldText
            // 
            _customFieldText.Location = new System.Drawing.Point(24, 70);
            _customFieldText.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _customFieldText.Name = StringTable.GetString283();
            _customFieldText.Size = new System.Drawing.Size(160, 20);
            _customFieldText.TabIndex = 3;
            // 
            // _panel2
            // 
            _panel2.AutoSize = true;
            _panel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _panel2.Dock = DockStyle.Fill;
            _panel2.Location = new System.Drawing.Point(0, 298);
            _panel2.Margin = new System.Windows.Forms.Padding(0);
            _panel2.Name = StringTable.GetString75();
            _panel2.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.FormStrip;
            _panel2.Size = new System.Drawing.Size(310, 2);
            _panel2.TabIndex = 2;
            // 
            // _panel3
            // 
            _panel3.AutoSize = true;
            _panel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _panel3.Controls.Add(_tableLayoutPanel1);
            _panel3.Dock = DockStyle.Fill;
            _panel3.Location = new System.Drawing.Point(0, 300);
            _panel3.Margin = new System.Windows.Forms.Padding(0);
            _panel3.Name = StringTable.GetString76();
            _panel3.Padding = new System.Windows.Forms.Padding(10);
            _panel3.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.InputControlLow;
            _panel3.Size = new System.Drawing.Size(310, 50);
            _panel3.TabIndex = 3;
            // 
            // _tableLayoutPanel1
            // 
            _tableLayoutPanel1.AutoSize = true;
            _tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _tableLayoutPanel1.ColumnCount = 3;
            _tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel1.Controls.Add(_button_ok, 1, 0);
            _tableLayoutPanel1.Controls.Add(_button_cancel, 2, 0);
            _tableLayoutPanel1.Dock = DockStyle.Fill;
            _tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            _tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            _tableLayoutPanel1.Name = StringTable.GetString77();
            _tableLayoutPanel1.RowCount = 1;
            _tableLayoutPanel1.RowStyles.Add(new RowStyle());
            _tableLayoutPanel1.Size = new System.Drawing.Size(290, 30);
            _tableLayoutPanel1.TabIndex = 5;
            // 
            // _label5
            // 
            _label5.Location = new System.Drawing.Point(3, 178);
            _label5.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _label5.Name = StringTable.GetString284();
            _label5.Size = new System.Drawing.Size(15, 20);
            _label5.TabIndex = 8;
            _label5.Values.Text = StringTable.GetString280();
            // 
            // _label6
            // 
            _label6.Location = new System.Drawing.Point(3, 214);
            _label6.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _label6.Name = StringTable.GetString285();
            _label6.Size = new System.Drawing.Size(15, 20);
            _label6.TabIndex = 9;
            _label6.Values.Text = StringTable.GetString280();
            // 
            // _label7
            // 
            _label7.Location = new System.Drawing.Point(3, 250);
            _label7.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _label7.Name = StringTable.GetString286();
            _label7.Size = new System.Drawing.Size(15, 20);
            _label7.TabIndex = 10;
            _label7.Values.Text = StringTable.GetString280();
            // 
            // _customFieldText4
            // 
            _customFieldText4.Location = new System.Drawing.Point(24, 178);
            _customFieldText4.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _customFieldText4.Name = StringTable.GetString287();
            _customFieldText4.Size = new System.Drawing.Size(160, 20);
            _customFieldText4.TabIndex = 11;
            // 
            // _customFieldText5
            // 
            _customFieldText5.Location = new System.Drawing.Point(24, 214);
            _customFieldText5.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _customFieldText5.Name = StringTable.GetString288();
            _customFieldText5.Size = new System.Drawing.Size(160, 20);
            _customFieldText5.TabIndex = 12;
            // 
            // _customFieldText6
            // 
            _customFieldText6.Location = new System.Drawing.Point(24, 250);
            _customFieldText6.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            _customFieldText6.Name = StringTable.GetString289();
            _customFieldText6.Size = new System.Drawing.Size(160, 20);
            _customFieldText6.TabIndex = 13;
            // 
            // CustomFieldRenameDialog
            // 
            AcceptButton = _button_ok;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            CancelButton = _button_cancel;
            ClientSize = new System.Drawing.Size(310, 349);
            Controls.Add(_tableLayoutPanel_dialogAction);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.GetString290();
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable.GetString291();
            _tableLayoutPanel_dialogAction.ResumeLayout(false);
            _tableLayoutPanel_dialogAction.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_panel1)).EndInit();
            _panel1.ResumeLayout(false);
            _panel1.PerformLayout();
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_panel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_panel3)).EndInit();
            _panel3.ResumeLayout(false);
            _panel3.PerformLayout();
            _tableLayoutPanel1.ResumeLayout(false);
            _tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
