/*
 * Collects scan credentials in a modal dialog: either the inventory (logged-on) user option or a
 * local user name and password. The caller sets TargetName and IsSecure before showing the dialog.
 * OnLoad uses them to preselect a radio button and fill the fields, and the radio handler enables
 * the credential fields only for the local option. OK validates the fields and writes the results
 * back to TargetName, PreviousTarget (the password encrypted by Helpers.EncryptText) and
 * TextDefaulted, which the IToolbarEntry members also expose.
 */
namespace App.LinkGrid
{
	using App.Bootstrap;
	using App.DeviceTree;
	using App.Storage.Xml;
	using b;
	using ComponentFactory.Krypton.Toolkit;
	using Renlaza.FXWF;
	using Reporting;
	using Sql;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	[RegisteredName("ScanGroupControlUserDialog")]
	public class ScanGroupControlUserDialog : Form, IToolbarEntry
	{
		public ScanGroupControlUserDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScanGroupControlUserDialog));
			this.kLongUserNameLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.flowLayoutPanelUserName = new System.Windows.Forms.Panel();
			this.kInventoryUserRadioButton = new ComponentFactory.Krypton.Toolkit.KryptonRadioButton();
			this.kLocalUserRadioButton = new ComponentFactory.Krypton.Toolkit.KryptonRadioButton();
			this.kPassIDLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.tableLayoutPanelLocalUser = new App.Filtering.BufferedTableLayoutPanel();
			this.kUserNameLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.kUserNameTextBox = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			this.kPasswordLabel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
			this.kPasswordTextBox = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
			this.kOkButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.kCancelButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
			this.kPanelUserNameAndPassword = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.tableLayoutPanelUserNameAndPassword = new App.Filtering.BufferedTableLayoutPanel();
			this.tableLayoutPanel1 = new App.Filtering.BufferedTableLayoutPanel();
			this.panel1 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.panel2 = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
			this.tableLayoutPanel2 = new App.Filtering.BufferedTableLayoutPanel();
			this.flowLayoutPanelUserName.SuspendLayout();
			this.tableLayoutPanelLocalUser.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.kPanelUserNameAndPassword)).BeginInit();
			this.kPanelUserNameAndPassword.SuspendLayout();
			this.tableLayoutPanelUserNameAndPassword.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panel2)).BeginInit();
			this.panel2.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// kLongUserNameLabel
			// 
			this.kLongUserNameLabel.Location = new System.Drawing.Point(3, 3);
			this.kLongUserNameLabel.Name = StringTable.GetString163();
			this.kLongUserNameLabel.Size = new System.Drawing.Size(410, 52);
			this.kLongUserNameLabel.TabIndex = 26;
			this.kLongUserNameLabel.Values.Text = resources.GetString(StringTable.Fw());
			// 
			// flowLayoutPanelUserName
			// 
			this.flowLayoutPanelUserName.AutoSize = true;
			this.flowLayoutPanelUserName.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanelUserName.Controls.Add(this.kInventoryUserRadioButton);
			this.flowLayoutPanelUserName.Controls.Add(this.kLocalUserRadioButton);
			this.flowLayoutPanelUserName.Controls.Add(this.kPassIDLabel);
			this.flowLayoutPanelUserName.Controls.Add(this.tableLayoutPanelLocalUser);
			this.flowLayoutPanelUserName.Location = new System.Drawing.Point(0, 58);
			this.flowLayoutPanelUserName.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanelUserName.Name = StringTable.hR();
			this.flowLayoutPanelUserName.Size = new System.Drawing.Size(416, 107);
			this.flowLayoutPanelUserName.TabIndex = 26;
			// 
			// kInventoryUserRadioButton
			// 
			this.kInventoryUserRadioButton.Location = new System.Drawing.Point(19, 3);
			this.kInventoryUserRadioButton.Name = StringTable.KI();
			this.kInventoryUserRadioButton.Size = new System.Drawing.Size(141, 20);
			this.kInventoryUserRadioButton.TabIndex = 26;
			this.kInventoryUserRadioButton.Values.Text = StringTable.Ki();
			this.kInventoryUserRadioButton.CheckedChanged += new System.EventHandler(this.UserNameOption_CheckedChanged);
			// 
			// kLocalUserRadioButton
			// 
			this.kLocalUserRadioButton.Location = new System.Drawing.Point(19, 23);
			this.kLocalUserRadioButton.Name = StringTable.KJ();
			this.kLocalUserRadioButton.Size = new System.Drawing.Size(107, 20);
			this.kLocalUserRadioButton.TabIndex = 26;
			this.kLocalUserRadioButton.Values.Text = StringTable.Kj();
			this.kLocalUserRadioButton.CheckedChanged += new System.EventHandler(this.UserNameOption_CheckedChanged);
			// 
			// kPassIDLabel
			// 
			this.kPassIDLabel.Location = new System.Drawing.Point(240, 52);
			this.kPassIDLabel.Name = StringTable.Fx();
			this.kPassIDLabel.Size = new System.Drawing.Size(181, 20);
			this.kPassIDLabel.TabIndex = 26;
			this.kPassIDLabel.Values.Text = StringTable.KK();
			// 
			// tableLayoutPanelLocalUser
			// 
			this.tableLayoutPanelLocalUser.ColumnCount = 2;
			this.tableLayoutPanelLocalUser.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelLocalUser.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelLocalUser.Controls.Add(this.kUserNameLabel, 0, 0);
			this.tableLayoutPanelLocalUser.Controls.Add(this.kUserNameTextBox, 1, 0);
			this.tableLayoutPanelLocalUser.Controls.Add(this.kPasswordLabel, 0, 1);
			this.tableLayoutPanelLocalUser.Controls.Add(this.kPasswordTextBox, 1, 1);
			this.tableLayoutPanelLocalUser.Location = new System.Drawing.Point(29, 49);
			this.tableLayoutPanelLocalUser.Name = StringTable.FX();
			this.tableLayoutPanelLocalUser.RowCount = 2;
			this.tableLayoutPanelLocalUser.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelLocalUser.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelLocalUser.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelLocalUser.Size = new System.Drawing.Size(208, 55);
			this.tableLayoutPanelLocalUser.TabIndex = 25;
			// 
			// kUserNameLabel
			// 
			this.kUserNameLabel.Location = new System.Drawing.Point(3, 3);
			this.kUserNameLabel.Name = StringTable.Fy();
			this.kUserNameLabel.Size = new System.Drawing.Size(84, 20);
			this.kUserNameLabel.TabIndex = 26;
			this.kUserNameLabel.Values.Text = StringTable.FZ();
			// 
			// kUserNameTextBox
			// 
			this.kUserNameTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kUserNameTextBox.Location = new System.Drawing.Point(93, 3);
			this.kUserNameTextBox.Name = StringTable.Fz();
			this.kUserNameTextBox.Size = new System.Drawing.Size(112, 20);
			this.kUserNameTextBox.TabIndex = 26;
			// 
			// kPasswordLabel
			// 
			this.kPasswordLabel.Location = new System.Drawing.Point(3, 29);
			this.kPasswordLabel.Name = StringTable.fA();
			this.kPasswordLabel.Size = new System.Drawing.Size(77, 20);
			this.kPasswordLabel.TabIndex = 26;
			this.kPasswordLabel.Values.Text = StringTable.fa();
			// 
			// kPasswordTextBox
			// 
			this.kPasswordTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kPasswordTextBox.Location = new System.Drawing.Point(93, 29);
			this.kPasswordTextBox.Name = StringTable.fB();
			this.kPasswordTextBox.PasswordChar = '●';
			this.kPasswordTextBox.Size = new System.Drawing.Size(112, 20);
			this.kPasswordTextBox.TabIndex = 26;
			this.kPasswordTextBox.UseSystemPasswordChar = true;
			this.kPasswordTextBox.Enter += new System.EventHandler(this.PasswordTextBox_Enter);
			// 
			// kOkButton
			// 
			this.kOkButton.AutoSize = true;
			this.kOkButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.kOkButton.Location = new System.Drawing.Point(247, 3);
			this.kOkButton.MinimumSize = new System.Drawing.Size(80, 24);
			this.kOkButton.Name = StringTable.GetString78();
			this.kOkButton.Size = new System.Drawing.Size(80, 24);
			this.kOkButton.TabIndex = 27;
			this.kOkButton.Values.Text = StringTable.GetString23();
			this.kOkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// kCancelButton
			// 
			this.kCancelButton.AutoSize = true;
			this.kCancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.kCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.kCancelButton.Location = new System.Drawing.Point(333, 3);
			this.kCancelButton.MinimumSize = new System.Drawing.Size(80, 24);
			this.kCancelButton.Name = StringTable.GetString79();
			this.kCancelButton.Size = new System.Drawing.Size(80, 24);
			this.kCancelButton.TabIndex = 26;
			this.kCancelButton.Values.Text = StringTable.GetString80();
			this.kCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// kPanelUserNameAndPassword
			// 
			this.kPanelUserNameAndPassword.AutoSize = true;
			this.kPanelUserNameAndPassword.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.kPanelUserNameAndPassword.Controls.Add(this.tableLayoutPanelUserNameAndPassword);
			this.kPanelUserNameAndPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.kPanelUserNameAndPassword.Location = new System.Drawing.Point(0, 0);
			this.kPanelUserNameAndPassword.Margin = new System.Windows.Forms.Padding(0);
			this.kPanelUserNameAndPassword.Name = StringTable.GetString71();
			this.kPanelUserNameAndPassword.Padding = new System.Windows.Forms.Padding(10);
			this.kPanelUserNameAndPassword.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ControlClient;
			this.kPanelUserNameAndPassword.Size = new System.Drawing.Size(436, 185);
			this.kPanelUserNameAndPassword.TabIndex = 26;
			// 
			// tableLayoutPanelUserNameAndPassword
			// 
			this.tableLayoutPanelUserNameAndPassword.AutoSize = true;
			this.tableLayoutPanelUserNameAndPassword.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelUserNameAndPassword.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanelUserNameAndPassword.ColumnCount = 1;
			this.tableLayoutPanelUserNameAndPassword.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelUserNameAndPassword.Controls.Add(this.kLongUserNameLabel, 0, 0);
			this.tableLayoutPanelUserNameAndPassword.Controls.Add(this.flowLayoutPanelUserName, 0, 1);
			this.tableLayoutPanelUserNameAndPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelUserNameAndPassword.Location = new System.Drawing.Point(10, 10);
			this.tableLayoutPanelUserNameAndPassword.Name = StringTable.GetString182();
			this.tableLayoutPanelUserNameAndPassword.RowCount = 2;
			this.tableLayoutPanelUserNameAndPassword.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelUserNameAndPassword.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelUserNameAndPassword.Size = new System.Drawing.Size(416, 165);
			this.tableLayoutPanelUserNameAndPassword.TabIndex = 27;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.kPanelUserNameAndPassword, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = StringTable.GetString70();
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(436, 253);
			this.tableLayoutPanel1.TabIndex = 27;
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 185);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = StringTable.GetString76();
			this.panel1.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.SeparatorLowProfile;
			this.panel1.Size = new System.Drawing.Size(436, 2);
			this.panel1.TabIndex = 28;
			// 
			// panel2
			// 
			this.panel2.AutoSize = true;
			this.panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panel2.Controls.Add(this.tableLayoutPanel2);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 187);
			this.panel2.Margin = new System.Windows.Forms.Padding(0);
			this.panel2.Name = StringTable.GetString103();
			this.panel2.Padding = new System.Windows.Forms.Padding(10);
			this.panel2.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelAlternate;
			this.panel2.Size = new System.Drawing.Size(436, 66);
			this.panel2.TabIndex = 27;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel2.Controls.Add(this.kCancelButton, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this.kOkButton, 1, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(10, 10);
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel2.Name = StringTable.GetString77();
			this.tableLayoutPanel2.RowCount = 1;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(416, 46);
			this.tableLayoutPanel2.TabIndex = 27;
			// 
			// ScanGroupControlUserDialog
			// 
			this.AcceptButton = this.kOkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.kCancelButton;
			this.ClientSize = new System.Drawing.Size(436, 253);
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringTable.Kk();
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StringTable.KL();
			this.flowLayoutPanelUserName.ResumeLayout(false);
			this.flowLayoutPanelUserName.PerformLayout();
			this.tableLayoutPanelLocalUser.ResumeLayout(false);
			this.tableLayoutPanelLocalUser.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.kPanelUserNameAndPassword)).EndInit();
			this.kPanelUserNameAndPassword.ResumeLayout(false);
			this.kPanelUserNameAndPassword.PerformLayout();
			this.tableLayoutPanelUserNameAndPassword.ResumeLayout(false);
			this.tableLayoutPanelUserNameAndPassword.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.panel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panel2)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private KryptonLabel kLongUserNameLabel;
		private System.Windows.Forms.Panel flowLayoutPanelUserName;
		private ComponentFactory.Krypton.Toolkit.KryptonRadioButton kLocalUserRadioButton;
		private ComponentFactory.Krypton.Toolkit.KryptonRadioButton kInventoryUserRadioButton;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel kPassIDLabel;
		private App.Filtering.BufferedTableLayoutPanel tableLayoutPanelLocalUser;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel kUserNameLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonTextBox kUserNameTextBox;
		private ComponentFactory.Krypton.Toolkit.KryptonLabel kPasswordLabel;
		private ComponentFactory.Krypton.Toolkit.KryptonTextBox kPasswordTextBox;
		private ComponentFactory.Krypton.Toolkit.KryptonButton kOkButton;
		private ComponentFactory.Krypton.Toolkit.KryptonButton kCancelButton;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel kPanelUserNameAndPassword;
		private App.Filtering.BufferedTableLayoutPanel tableLayoutPanelUserNameAndPassword;
		private App.Filtering.BufferedTableLayoutPanel tableLayoutPanel1;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel panel1;
		private ComponentFactory.Krypton.Toolkit.KryptonPanel panel2;
		private App.Filtering.BufferedTableLayoutPanel tableLayoutPanel2;

		private const string PasswordReplacement = "!@@??@@!";
		private string passedInUserName;
		private string userNameToStoreInXml;
		private bool storePasswordInXml;
		private bool isPasswordUnchanged;

		public string TargetName
		{
			get { return passedInUserName; }
			set { passedInUserName = value; }
		}

		public string PreviousTarget
		{
			get { return userNameToStoreInXml; }
			private set { userNameToStoreInXml = value; }
		}

		public bool IsSecure
		{
			get { return storePasswordInXml; }
			set { storePasswordInXml = value; }
		}

		public bool TextDefaulted
		{
			get { return isPasswordUnchanged; }
			private set { isPasswordUnchanged = value; }
		}

		string IToolbarEntry.Title
		{
			get { return TargetName; }
			set { TargetName = value; }
		}

		string IToolbarEntry.Tooltip
		{
			get { return PreviousTarget; }
		}

		bool IToolbarEntry.IsVisible
		{
			get { return TextDefaulted; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// A null or empty name, or the ScanOptions.LoggedOnUserMarker value, selects the
			// inventory option; any other name is loaded as a local user.
			if (string.IsNullOrEmpty(TargetName) || TargetName == ScanOptions.LoggedOnUserMarker)
			{
				kInventoryUserRadioButton.Select();
			}
			else
			{
				kLocalUserRadioButton.Select();
				kUserNameTextBox.Text = TargetName;
				// The stored password is never put back in the box; when IsSecure is true the box
				// shows the StringTable.FT() value, which OkButton_Click compares against to
				// detect an untouched password.
				kPasswordTextBox.Text = IsSecure ? StringTable.FT() : StringTable.GetString16();
				// Clearing the flag makes the first focus on the password box wipe the loaded text
				// in PasswordTextBox_Enter.
				TextDefaulted = false;
			}

			((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent((Component)this);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			if (kLocalUserRadioButton.Checked)
			{
				string errorMessageForEmptyFields = null;

				if (kUserNameTextBox.Text.Length == 0)
				{
					errorMessageForEmptyFields = StringTable.Kh();
				}

				// Both checks run in order, so when both fields are empty the password message
				// overwrites the user name message and only that one is shown.
				if (kPasswordTextBox.Text.Length == 0)
				{
					errorMessageForEmptyFields = StringTable.FU();
				}

				if (errorMessageForEmptyFields != null)
				{
					MessageBox.Show(AppBootstrap.FormatText(errorMessageForEmptyFields, new object[0]), StringTable.GetString16(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

					// Returning without setting DialogResult keeps the dialog open so the user can
					// fill in the field.
					return;
				}

				TargetName = kUserNameTextBox.Text;

				// Text still equal to the FT() value leaves PreviousTarget and TextDefaulted as
				// they were; any other text is encrypted with ScanCredentialKey and the flag is
				// set.
				if (kPasswordTextBox.Text != StringTable.FT())
				{
					TextDefaulted = true;
					PreviousTarget = Helpers.EncryptText(kPasswordTextBox.Text, StringTable.ScanCredentialKey());
				}
			}
			else
			{
				// Choosing the inventory option clears both the name and the encrypted password.
				TargetName = null;
				PreviousTarget = null;
			}

			// Setting DialogResult closes the dialog when it is shown modally; the Enter key
			// reaches this handler through AcceptButton.
			DialogResult = DialogResult.OK;
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void PasswordTextBox_Enter(object sender, EventArgs e)
		{
			// Only the first entry after a local-user load clears the box, so later entries keep
			// what the user typed.
			if (!TextDefaulted)
			{
				kPasswordTextBox.Text = StringTable.GetString16();
				TextDefaulted = true;
			}
		}

		private void UserNameOption_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio buttons share this handler, so it reads the state of the local option
			// rather than relying on the sender.
			bool enabled = kLocalUserRadioButton.Checked;

			kUserNameLabel.Enabled = enabled;
			kUserNameTextBox.Enabled = enabled;
			kPasswordLabel.Enabled = enabled;
			kPasswordTextBox.Enabled = enabled;
		}

		protected override void Dispose(bool disposing)
		{
			// Only managed resources held by the components container are released, and only on an
			// explicit Dispose call.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
