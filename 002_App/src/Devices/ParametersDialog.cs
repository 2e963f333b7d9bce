using System;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using Renlaza.FXWF;
using Services;
using Sql;

namespace App.Devices
{
    /// <summary>
    /// Written anew (the home page opens it; the class is not in the recovered code): edits the
    /// remote access settings, whether remote access is on and the users named for it, one a line.
    /// OK stores them as the user setting the home page reads.
    /// </summary>
    public class ParametersDialog : Form
    {
        private readonly KryptonCheckBox enabledCheck = new KryptonCheckBox();
        private readonly KryptonTextBox usersTextBox = new KryptonTextBox();
        private readonly KryptonButton okButton = new KryptonButton();
        private readonly KryptonButton cancelButton = new KryptonButton();

        public ParametersDialog()
        {
            FlowLayoutPanel layout = new FlowLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.FlowDirection = FlowDirection.TopDown;
            enabledCheck.Text = StringTable.RemoteAccessEnabledText();
            enabledCheck.AutoSize = true;
            usersTextBox.Multiline = true;
            usersTextBox.Size = new System.Drawing.Size(300, 120);
            okButton.Text = StringTable.GetString23();
            okButton.Click += OnOkClick;
            cancelButton.Text = StringTable.GetString80();
            cancelButton.DialogResult = DialogResult.Cancel;
            layout.Controls.AddRange(new Control[] { enabledCheck, usersTextBox, okButton, cancelButton });
            Controls.Add(layout);
            Text = StringTable.RemoteAccessCaption();
            ClientSize = new System.Drawing.Size(320, 240);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            StartPosition = FormStartPosition.CenterParent;
            ((GuiAbstractionWF)Singleton<b.ErrorReporter>.GetInstance()).LocalizeComponent(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            AccessSettings settings = (AccessSettings)Singleton<b.DataStore>.GetInstance().GetProperty(StringTable.GetString718(), typeof(AccessSettings));
            enabledCheck.Checked = settings.Enabled;
            usersTextBox.Lines = settings.Users.ToArray();
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            AccessSettings settings = new AccessSettings();
            settings.Enabled = enabledCheck.Checked;
            foreach (string line in usersTextBox.Lines)
            {
                if (line.Trim().Length > 0)
                    settings.Users.Add(line.Trim());
            }
            Singleton<b.DataStore>.GetInstance().SetProperty(StringTable.GetString718(), settings);
            DialogResult = DialogResult.OK;
        }
    }
}
