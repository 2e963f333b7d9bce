/*
 * Edits one SSH login for a scan group as a modal dialog: the caller sets the combined user spec
 * and saved-password flag, shows the form, and on OK reads back the spec and the encrypted
 * password. OnLoad splits the spec into a username and an optional private key path and fills the
 * fields. OkButton_Click validates them, joins them again and encrypts the password, adding the
 * passphrase when a key is used. The isLoading and placeholderShown flags coordinate the text
 * boxes so a saved password shows as a marker and is cleared the first time the user edits it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.Bootstrap;
using App.DeviceTree;
using App.Storage.Xml;
using b;
using ComponentFactory.Krypton.Toolkit;
using Expressions;
using Renlaza.FXWF;
using Sql;

namespace App.Devices
{
	[RegisteredName("ScanGroupControlSshUserDialog")]
	public class ScanGroupSshUserDialog : Form, IMenuEntry
	{
		private const string PATH_FILENAME_SEPARATOR_STRING = "!@@??@@!";

		/// <summary>
		/// True only while OnLoad fills the password and passphrase boxes, so their TextChanged
		/// handlers do not clear each other during loading.
		/// </summary>
		private bool isLoading;

		private IContainer components;

		private App.Filtering.BufferedTableLayoutPanel fieldsLayout;

		private KryptonPanel contentPanel;

		private KryptonButton okButton;

		private KryptonButton cancelButton;

		private KryptonTextBox usernameTextBox;

		private KryptonTextBox passwordTextBox;

		private KryptonLabel usernameLabel;

		private KryptonLabel descriptionLabel;

		private KryptonLabel passwordLabel;

		private App.Filtering.BufferedTableLayoutPanel mainLayout;

		private KryptonPanel buttonPanel;

		private App.Filtering.BufferedTableLayoutPanel buttonLayout;

		private KryptonPanel spacerPanel;

		private App.Filtering.BufferedTableLayoutPanel contentLayout;

		private KryptonLabel usernameNoteLabel;

		private KryptonCheckBox usePrivateKeyCheckBox;

		private KryptonTextBox privateKeyTextBox;

		private ButtonSpecAny selectPrivateKeyButtonSpec;

		private KryptonLabel privateKeyLabel;

		private KryptonTextBox passphraseTextBox;

		private KryptonLabel passphraseLabel;

		private OpenFileDialog openFileDialog;

		private KryptonLabel passwordNoteLabel;

		/// <summary>
		/// Username, optionally followed by the GetString557 separator and a private key path;
		/// split in OnLoad and rebuilt in OkButton_Click.
		/// </summary>
		private string userSpec;

		/// <summary>
		/// Result of Helpers.EncryptText over the password (and passphrase); replaced only when OK
		/// is pressed with a changed password.
		/// </summary>
		private string encryptedPassword;

		private bool passwordSaved;

		/// <summary>
		/// Reset to false in OnLoad; PasswordTextBox_Enter sets it after clearing the box once, so
		/// later focus changes keep typed text.
		/// </summary>
		private bool placeholderShown;

		public ScanGroupSshUserDialog()
		{
			InitializeComponent();
		}

		public string GetUserSpec()
		{
			return userSpec;
		}

		public void SetUserSpec(string value)
		{
			userSpec = value;
		}

		public string GetEncryptedPassword()
		{
			return encryptedPassword;
		}

		private void SetEncryptedPassword(string value)
		{
			encryptedPassword = value;
		}

		public bool GetPasswordSaved()
		{
			return passwordSaved;
		}

		public void SetPasswordSaved(bool value)
		{
			passwordSaved = value;
		}

		public bool GetPlaceholderShown()
		{
			return placeholderShown;
		}

		private void SetPlaceholderShown(bool value)
		{
			placeholderShown = value;
		}

		/// <summary>
		/// Caption, Hint and IsEnabled forward to the user spec, the encrypted password and
		/// placeholderShown.
		/// </summary>
		string IMenuEntry.Caption
		{
			get { return GetUserSpec(); }
			set { SetUserSpec(value); }
		}

		string IMenuEntry.Hint
		{
			get { return GetEncryptedPassword(); }
		}

		bool IMenuEntry.IsEnabled
		{
			get { return GetPlaceholderShown(); }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// A null spec yields a single null element, so no key is assumed; a spec with more
			// than one separator uses only its first two parts.
			string[] array = (GetUserSpec() == null) ? new string[1] : GetUserSpec().Split(new string[1] { StringTable.GetString557() }, StringSplitOptions.None);
			string text = array[0];
			string text2 = null;
			if (array.Length > 1)
			{
				text2 = array[1];
				usePrivateKeyCheckBox.Checked = true;
				privateKeyTextBox.Text = text2;
			}
			else
			{
				usePrivateKeyCheckBox.Checked = false;
			}
			usernameTextBox.Text = text;
			isLoading = true;
			// When a password is saved, both boxes show the GetString558 marker rather than the
			// secret; OkButton_Click recognises that marker and keeps the stored ciphertext.
			passwordTextBox.Text = GetPasswordSaved() ? StringTable.GetString558() : StringTable.GetString16();
			if (text2 != null)
			{
				passphraseTextBox.Text = passwordTextBox.Text;
			}
			isLoading = false;
			SetPlaceholderShown(false);
			((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
			// Called directly so the key fields' enabled state matches the check box even when
			// setting Checked raised no event.
			UsePrivateKeyCheckBox_CheckedChanged(usePrivateKeyCheckBox, EventArgs.Empty);
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			string text = usernameTextBox.Text;
			string text2 = passwordTextBox.Text;
			string text3 = null;
			string text4 = null;
			string text5 = null;
			if (usePrivateKeyCheckBox.Checked)
			{
				text3 = privateKeyTextBox.Text;
				text4 = text3 + StringTable.GetString559();
				text5 = passphraseTextBox.Text;
			}
			string text6 = null;
			// Checks run in order and only the first failure is reported: a username with an empty
			// password and no key, then a missing key file, then a missing companion file named
			// the key path plus the GetString559 suffix.
			if (text.Length > 0 && text2.Length == 0 && text3 == null)
			{
				text6 = StringTable.GetString560();
			}
			else if (text3 != null && !File.Exists(text3))
			{
				string format = StringTable.GetString561();
				object[] args = new object[1] { text3 };
				text6 = AppBootstrap.FormatText(format, args);
			}
			else if (text4 != null && !File.Exists(text4))
			{
				string format2 = StringTable.GetString562();
				object[] args2 = new object[1] { text4 };
				text6 = AppBootstrap.FormatText(format2, args2);
			}
			if (text6 != null)
			{
				MessageBox.Show(AppBootstrap.FormatText(text6, new object[0]), StringTable.GetString16(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				// Returns without setting DialogResult, so the dialog stays open for correction.
				return;
			}
			SetUserSpec(text);
			if (text3 != null)
			{
				// For username root and key C:\k the spec becomes root, then the separator, then
				// C:\k.
				SetUserSpec(GetUserSpec() + StringTable.GetString557() + text3);
			}
			// An unchanged marker keeps the saved ciphertext; editing the passphrase clears this
			// box (see PassphraseTextBox_TextChanged), which forces both secrets to be encrypted
			// again together.
			if (text2 != StringTable.GetString558())
			{
				if (text5 != null)
				{
					text2 = text2 + StringTable.GetString557() + text5;
				}
				SetPasswordSaved(true);
				SetEncryptedPassword(Helpers.EncryptText(text2, StringTable.ScanCredentialKey()));
			}
			base.DialogResult = DialogResult.OK;
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
		}

		private void PasswordTextBox_Enter(object sender, EventArgs e)
		{
			if (!GetPlaceholderShown())
			{
				passwordTextBox.Text = StringTable.GetString16();
				SetPlaceholderShown(true);
			}
		}

		private void UsePrivateKeyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			bool enabled = usePrivateKeyCheckBox.Checked;
			privateKeyLabel.Enabled = enabled;
			privateKeyTextBox.Enabled = enabled;
			passphraseLabel.Enabled = enabled;
			passphraseTextBox.Enabled = enabled;
			passwordNoteLabel.Visible = enabled;
		}

		private void PasswordTextBox_TextChanged(object sender, EventArgs e)
		{
			// Editing one secret while the other still shows the marker clears that marker, since
			// both are stored in one encrypted value.
			if (!isLoading && usePrivateKeyCheckBox.Enabled && passphraseTextBox.Text == StringTable.GetString558())
			{
				passphraseTextBox.Text = StringTable.GetString16();
			}
		}

		private void PassphraseTextBox_TextChanged(object sender, EventArgs e)
		{
			if (!isLoading && usePrivateKeyCheckBox.Enabled && passwordTextBox.Text == StringTable.GetString558())
			{
				passwordTextBox.Text = StringTable.GetString16();
			}
		}

		private void SelectPrivateKeyButton_Click(object sender, EventArgs e)
		{
			openFileDialog.FileName = StringTable.GetString16();
			// Opens in the typed directory, or in the folder of the typed file; with nothing
			// typed, a default file name from GetString563 is proposed.
			if (privateKeyTextBox.Text.Length > 0)
			{
				if (Directory.Exists(privateKeyTextBox.Text))
				{
					openFileDialog.InitialDirectory = privateKeyTextBox.Text;
				}
				else
				{
					openFileDialog.InitialDirectory = Path.GetDirectoryName(privateKeyTextBox.Text);
				}
			}
			else
			{
				openFileDialog.FileName = StringTable.GetString563();
			}
			openFileDialog.Filter = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString84(), new object[0]);
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				privateKeyTextBox.Text = openFileDialog.FileName;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// fieldsLayout rows hold username, password, the key check box, key path and passphrase,
		/// with notes in the third column; OK is the accept button and Cancel the cancel button.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ScanGroupSshUserDialog));
			okButton = new KryptonButton();
			cancelButton = new KryptonButton();
			mainLayout = new App.Filtering.BufferedTableLayoutPanel();
			contentPanel = new KryptonPanel();
			contentLayout = new App.Filtering.BufferedTableLayoutPanel();
			descriptionLabel = new KryptonLabel();
			fieldsLayout = new App.Filtering.BufferedTableLayoutPanel();
			usernameNoteLabel = new KryptonLabel();
			usernameLabel = new KryptonLabel();
			usernameTextBox = new KryptonTextBox();
			passwordLabel = new KryptonLabel();
			passwordTextBox = new KryptonTextBox();
			spacerPanel = new KryptonPanel();
			buttonPanel = new KryptonPanel();
			buttonLayout = new App.Filtering.BufferedTableLayoutPanel();
			usePrivateKeyCheckBox = new KryptonCheckBox();
			privateKeyTextBox = new KryptonTextBox();
			selectPrivateKeyButtonSpec = new ButtonSpecAny();
			privateKeyLabel = new KryptonLabel();
			passphraseLabel = new KryptonLabel();
			passphraseTextBox = new KryptonTextBox();
			openFileDialog = new OpenFileDialog();
			passwordNoteLabel = new KryptonLabel();
			mainLayout.SuspendLayout();
			((ISupportInitialize)contentPanel).BeginInit();
			contentPanel.SuspendLayout();
			contentLayout.SuspendLayout();
			fieldsLayout.SuspendLayout();
			((ISupportInitialize)spacerPanel).BeginInit();
			((ISupportInitialize)buttonPanel).BeginInit();
			buttonPanel.SuspendLayout();
			buttonLayout.SuspendLayout();
			SuspendLayout();
			okButton.AutoSize = true;
			okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			okButton.ButtonStyle = ButtonStyle.Standalone;
			okButton.Location = new Point(311, 3);
			okButton.MinimumSize = new Size(80, 24);
			okButton.Name = StringTable.GetString78();
			okButton.PaletteMode = PaletteMode.Global;
			okButton.Size = new Size(80, 24);
			okButton.TabIndex = 27;
			okButton.Text = StringTable.GetString23();
			okButton.Values.ExtraText = StringTable.GetString16();
			okButton.Values.Image = null;
			okButton.Values.ImageStates.ImageCheckedNormal = null;
			okButton.Values.ImageStates.ImageCheckedPressed = null;
			okButton.Values.ImageStates.ImageCheckedTracking = null;
			okButton.Values.Text = StringTable.GetString23();
			okButton.Click += OkButton_Click;
			cancelButton.AutoSize = true;
			cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			cancelButton.ButtonStyle = ButtonStyle.Standalone;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(397, 3);
			cancelButton.MinimumSize = new Size(80, 24);
			cancelButton.Name = StringTable.GetString79();
			cancelButton.PaletteMode = PaletteMode.Global;
			cancelButton.Size = new Size(80, 24);
			cancelButton.TabIndex = 26;
			cancelButton.Text = StringTable.GetString80();
			cancelButton.Values.ExtraText = StringTable.GetString16();
			cancelButton.Values.Image = null;
			cancelButton.Values.ImageStates.ImageCheckedNormal = null;
			cancelButton.Values.ImageStates.ImageCheckedPressed = null;
			cancelButton.Values.ImageStates.ImageCheckedTracking = null;
			cancelButton.Values.Text = StringTable.GetString80();
			cancelButton.Click += CancelButton_Click;
			mainLayout.AutoSize = true;
			mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			mainLayout.ColumnCount = 1;
			mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			mainLayout.Controls.Add(contentPanel, 0, 0);
			mainLayout.Controls.Add(spacerPanel, 0, 1);
			mainLayout.Controls.Add(buttonPanel, 0, 2);
			mainLayout.Dock = DockStyle.Fill;
			mainLayout.Location = new Point(0, 0);
			mainLayout.Name = StringTable.GetString70();
			mainLayout.RowCount = 3;
			mainLayout.RowStyles.Add(new RowStyle());
			mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 2f));
			mainLayout.RowStyles.Add(new RowStyle());
			mainLayout.Size = new Size(500, 306);
			mainLayout.TabIndex = 27;
			contentPanel.AutoSize = true;
			contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			contentPanel.Controls.Add(contentLayout);
			contentPanel.Dock = DockStyle.Fill;
			contentPanel.Location = new Point(0, 0);
			contentPanel.Margin = new Padding(0);
			contentPanel.Name = StringTable.GetString71();
			contentPanel.Padding = new Padding(10);
			contentPanel.PaletteMode = PaletteMode.Global;
			contentPanel.PanelBackStyle = PaletteBackStyle.InputControlStandalone;
			contentPanel.Size = new Size(500, 239);
			contentPanel.TabIndex = 26;
			contentLayout.AutoSize = true;
			contentLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			contentLayout.BackColor = Color.Transparent;
			contentLayout.ColumnCount = 1;
			contentLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			contentLayout.Controls.Add(descriptionLabel, 0, 0);
			contentLayout.Controls.Add(fieldsLayout, 0, 1);
			contentLayout.Dock = DockStyle.Fill;
			contentLayout.Location = new Point(10, 10);
			contentLayout.Name = StringTable.GetString182();
			contentLayout.RowCount = 2;
			contentLayout.RowStyles.Add(new RowStyle());
			contentLayout.RowStyles.Add(new RowStyle());
			contentLayout.Size = new Size(480, 219);
			contentLayout.TabIndex = 27;
			descriptionLabel.LabelStyle = LabelStyle.NormalControl;
			descriptionLabel.Location = new Point(3, 3);
			descriptionLabel.Name = StringTable.GetString163();
			descriptionLabel.PaletteMode = PaletteMode.Global;
			descriptionLabel.Size = new Size(416, 68);
			descriptionLabel.TabIndex = 26;
			descriptionLabel.Text = componentResourceManager.GetString(StringTable.GetString564());
			descriptionLabel.Values.ExtraText = StringTable.GetString16();
			descriptionLabel.Values.Image = null;
			descriptionLabel.Values.Text = componentResourceManager.GetString(StringTable.GetString565());
			fieldsLayout.AutoSize = true;
			fieldsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			fieldsLayout.ColumnCount = 3;
			fieldsLayout.ColumnStyles.Add(new ColumnStyle());
			fieldsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			fieldsLayout.ColumnStyles.Add(new ColumnStyle());
			fieldsLayout.Controls.Add(passphraseTextBox, 1, 4);
			fieldsLayout.Controls.Add(passphraseLabel, 0, 4);
			fieldsLayout.Controls.Add(usernameNoteLabel, 2, 0);
			fieldsLayout.Controls.Add(usernameLabel, 0, 0);
			fieldsLayout.Controls.Add(usernameTextBox, 1, 0);
			fieldsLayout.Controls.Add(passwordLabel, 0, 1);
			fieldsLayout.Controls.Add(passwordTextBox, 1, 1);
			fieldsLayout.Controls.Add(usePrivateKeyCheckBox, 0, 2);
			fieldsLayout.Controls.Add(privateKeyTextBox, 1, 3);
			fieldsLayout.Controls.Add(privateKeyLabel, 0, 3);
			fieldsLayout.Controls.Add(passwordNoteLabel, 2, 1);
			fieldsLayout.Dock = DockStyle.Fill;
			fieldsLayout.Location = new Point(3, 77);
			fieldsLayout.Name = StringTable.GetString566();
			fieldsLayout.RowCount = 5;
			fieldsLayout.RowStyles.Add(new RowStyle());
			fieldsLayout.RowStyles.Add(new RowStyle());
			fieldsLayout.RowStyles.Add(new RowStyle());
			fieldsLayout.RowStyles.Add(new RowStyle());
			fieldsLayout.RowStyles.Add(new RowStyle());
			fieldsLayout.Size = new Size(474, 139);
			fieldsLayout.TabIndex = 25;
			usernameNoteLabel.LabelStyle = LabelStyle.NormalControl;
			usernameNoteLabel.Location = new Point(297, 3);
			usernameNoteLabel.Name = StringTable.GetString567();
			usernameNoteLabel.PaletteMode = PaletteMode.Global;
			usernameNoteLabel.Size = new Size(174, 20);
			usernameNoteLabel.TabIndex = 3;
			usernameNoteLabel.Text = StringTable.GetString568();
			usernameNoteLabel.Values.ExtraText = StringTable.GetString16();
			usernameNoteLabel.Values.Image = null;
			usernameNoteLabel.Values.Text = StringTable.GetString568();
			usernameLabel.LabelStyle = LabelStyle.NormalControl;
			usernameLabel.Location = new Point(3, 3);
			usernameLabel.Name = StringTable.GetString569();
			usernameLabel.PaletteMode = PaletteMode.Global;
			usernameLabel.Size = new Size(84, 20);
			usernameLabel.TabIndex = 1;
			usernameLabel.Text = StringTable.GetString570();
			usernameLabel.Values.ExtraText = StringTable.GetString16();
			usernameLabel.Values.Image = null;
			usernameLabel.Values.Text = StringTable.GetString570();
			usernameTextBox.Dock = DockStyle.Fill;
			usernameTextBox.InputControlStyle = InputControlStyle.Standalone;
			usernameTextBox.Location = new Point(113, 3);
			usernameTextBox.Name = StringTable.GetString571();
			usernameTextBox.PaletteMode = PaletteMode.Global;
			usernameTextBox.Size = new Size(178, 20);
			usernameTextBox.TabIndex = 2;
			passwordLabel.LabelStyle = LabelStyle.NormalControl;
			passwordLabel.Location = new Point(3, 29);
			passwordLabel.Name = StringTable.GetString572();
			passwordLabel.PaletteMode = PaletteMode.Global;
			passwordLabel.Size = new Size(77, 20);
			passwordLabel.TabIndex = 4;
			passwordLabel.Text = StringTable.GetString573();
			passwordLabel.Values.ExtraText = StringTable.GetString16();
			passwordLabel.Values.Image = null;
			passwordLabel.Values.Text = StringTable.GetString573();
			passwordTextBox.Dock = DockStyle.Fill;
			passwordTextBox.InputControlStyle = InputControlStyle.Standalone;
			passwordTextBox.Location = new Point(113, 29);
			passwordTextBox.Name = StringTable.GetString574();
			passwordTextBox.PaletteMode = PaletteMode.Global;
			passwordTextBox.PasswordChar = '●';
			passwordTextBox.Size = new Size(178, 20);
			passwordTextBox.TabIndex = 5;
			passwordTextBox.UseSystemPasswordChar = true;
			passwordTextBox.Enter += PasswordTextBox_Enter;
			passwordTextBox.TextChanged += PasswordTextBox_TextChanged;
			spacerPanel.AutoSize = true;
			spacerPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			spacerPanel.Dock = DockStyle.Fill;
			spacerPanel.Location = new Point(0, 239);
			spacerPanel.Margin = new Padding(0);
			spacerPanel.Name = StringTable.GetString76();
			spacerPanel.PaletteMode = PaletteMode.Global;
			spacerPanel.PanelBackStyle = PaletteBackStyle.SeparatorHighInternalProfile;
			spacerPanel.Size = new Size(500, 2);
			spacerPanel.TabIndex = 28;
			buttonPanel.AutoSize = true;
			buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonPanel.Controls.Add(buttonLayout);
			buttonPanel.Dock = DockStyle.Fill;
			buttonPanel.Location = new Point(0, 241);
			buttonPanel.Margin = new Padding(0);
			buttonPanel.Name = StringTable.GetString103();
			buttonPanel.Padding = new Padding(10);
			buttonPanel.PaletteMode = PaletteMode.Global;
			buttonPanel.PanelBackStyle = PaletteBackStyle.PanelAlternate;
			buttonPanel.Size = new Size(500, 65);
			buttonPanel.TabIndex = 27;
			buttonLayout.AutoSize = true;
			buttonLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			buttonLayout.BackColor = Color.Transparent;
			buttonLayout.ColumnCount = 3;
			buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			buttonLayout.ColumnStyles.Add(new ColumnStyle());
			buttonLayout.ColumnStyles.Add(new ColumnStyle());
			buttonLayout.Controls.Add(cancelButton, 2, 0);
			buttonLayout.Controls.Add(okButton, 1, 0);
			buttonLayout.Dock = DockStyle.Fill;
			buttonLayout.Location = new Point(10, 10);
			buttonLayout.Margin = new Padding(0);
			buttonLayout.Name = StringTable.GetString77();
			buttonLayout.RowCount = 1;
			buttonLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			buttonLayout.Size = new Size(480, 45);
			buttonLayout.TabIndex = 27;
			fieldsLayout.SetColumnSpan(usePrivateKeyCheckBox, 2);
			usePrivateKeyCheckBox.LabelStyle = LabelStyle.NormalControl;
			usePrivateKeyCheckBox.Location = new Point(6, 64);
			usePrivateKeyCheckBox.Margin = new Padding(6, 12, 3, 3);
			usePrivateKeyCheckBox.Name = StringTable.GetString575();
			usePrivateKeyCheckBox.PaletteMode = PaletteMode.Global;
			usePrivateKeyCheckBox.Size = new Size(197, 20);
			usePrivateKeyCheckBox.TabIndex = 6;
			usePrivateKeyCheckBox.Text = StringTable.GetString576();
			usePrivateKeyCheckBox.Values.ExtraText = StringTable.GetString16();
			usePrivateKeyCheckBox.Values.Image = null;
			usePrivateKeyCheckBox.Values.Text = StringTable.GetString576();
			usePrivateKeyCheckBox.CheckedChanged += UsePrivateKeyCheckBox_CheckedChanged;
			privateKeyTextBox.ButtonSpecs.AddRange(new ButtonSpecAny[1] { selectPrivateKeyButtonSpec });
			privateKeyTextBox.Dock = DockStyle.Top;
			privateKeyTextBox.InputControlStyle = InputControlStyle.Standalone;
			privateKeyTextBox.Location = new Point(113, 90);
			privateKeyTextBox.Name = StringTable.GetString577();
			privateKeyTextBox.PaletteMode = PaletteMode.Global;
			privateKeyTextBox.Size = new Size(178, 20);
			privateKeyTextBox.TabIndex = 8;
			selectPrivateKeyButtonSpec.Edge = PaletteRelativeEdgeAlign.Inherit;
			selectPrivateKeyButtonSpec.ExtraText = StringTable.GetString16();
			selectPrivateKeyButtonSpec.Image = (Image)componentResourceManager.GetObject(StringTable.GetString578());
			selectPrivateKeyButtonSpec.Orientation = PaletteButtonOrientation.Inherit;
			selectPrivateKeyButtonSpec.Style = PaletteButtonStyle.Standalone;
			selectPrivateKeyButtonSpec.Text = StringTable.GetString16();
			selectPrivateKeyButtonSpec.UniqueName = StringTable.GetString111();
			selectPrivateKeyButtonSpec.Click += SelectPrivateKeyButton_Click;
			privateKeyLabel.LabelStyle = LabelStyle.NormalControl;
			privateKeyLabel.Location = new Point(3, 90);
			privateKeyLabel.Name = StringTable.GetString579();
			privateKeyLabel.PaletteMode = PaletteMode.Global;
			privateKeyLabel.Size = new Size(104, 20);
			privateKeyLabel.TabIndex = 7;
			privateKeyLabel.Text = StringTable.GetString580();
			privateKeyLabel.Values.ExtraText = StringTable.GetString16();
			privateKeyLabel.Values.Image = null;
			privateKeyLabel.Values.Text = StringTable.GetString580();
			passphraseLabel.LabelStyle = LabelStyle.NormalControl;
			passphraseLabel.Location = new Point(3, 116);
			passphraseLabel.Name = StringTable.GetString581();
			passphraseLabel.PaletteMode = PaletteMode.Global;
			passphraseLabel.Size = new Size(100, 20);
			passphraseLabel.TabIndex = 9;
			passphraseLabel.Text = StringTable.GetString582();
			passphraseLabel.Values.ExtraText = StringTable.GetString16();
			passphraseLabel.Values.Image = null;
			passphraseLabel.Values.Text = StringTable.GetString582();
			passphraseTextBox.Dock = DockStyle.Fill;
			passphraseTextBox.InputControlStyle = InputControlStyle.Standalone;
			passphraseTextBox.Location = new Point(113, 116);
			passphraseTextBox.Name = StringTable.GetString583();
			passphraseTextBox.PaletteMode = PaletteMode.Global;
			passphraseTextBox.PasswordChar = '●';
			passphraseTextBox.Size = new Size(178, 20);
			passphraseTextBox.TabIndex = 10;
			passphraseTextBox.UseSystemPasswordChar = true;
			passphraseTextBox.TextChanged += PassphraseTextBox_TextChanged;
			openFileDialog.FileName = StringTable.GetString121();
			passwordNoteLabel.LabelStyle = LabelStyle.NormalControl;
			passwordNoteLabel.Location = new Point(297, 29);
			passwordNoteLabel.Name = StringTable.GetString584();
			passwordNoteLabel.PaletteMode = PaletteMode.Global;
			passwordNoteLabel.Size = new Size(78, 20);
			passwordNoteLabel.TabIndex = 11;
			passwordNoteLabel.Text = StringTable.GetString585();
			passwordNoteLabel.Values.ExtraText = StringTable.GetString16();
			passwordNoteLabel.Values.Image = null;
			passwordNoteLabel.Values.Text = StringTable.GetString585();
			base.AcceptButton = okButton;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.AutoSize = true;
			base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			BackColor = SystemColors.Control;
			base.CancelButton = cancelButton;
			base.ClientSize = new Size(500, 306);
			base.Controls.Add(mainLayout);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = StringTable.GetString586();
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			Text = StringTable.GetString587();
			mainLayout.ResumeLayout(false);
			mainLayout.PerformLayout();
			((ISupportInitialize)contentPanel).EndInit();
			contentPanel.ResumeLayout(false);
			contentPanel.PerformLayout();
			contentLayout.ResumeLayout(false);
			contentLayout.PerformLayout();
			fieldsLayout.ResumeLayout(false);
			fieldsLayout.PerformLayout();
			((ISupportInitialize)spacerPanel).EndInit();
			((ISupportInitialize)buttonPanel).EndInit();
			buttonPanel.ResumeLayout(false);
			buttonPanel.PerformLayout();
			buttonLayout.ResumeLayout(false);
			buttonLayout.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
