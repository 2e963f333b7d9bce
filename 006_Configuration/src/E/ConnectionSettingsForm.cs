using System.Windows.Forms;
using DataAccess;

namespace E
{
    /// <summary>
    /// The dialog that edits the database connection settings in place: every setting in a
    /// property grid, with OK and Cancel. (Program calls it E.EJ.)
    /// </summary>
    public class ConnectionSettingsForm : Form
    {
        private PropertyGrid grid;

        public ConnectionSettingsForm()
        {
            grid = new PropertyGrid();
            grid.Dock = DockStyle.Fill;
            grid.ToolbarVisible = false;
            Button ok = new Button();
            ok.Text = DialogResult.OK.ToString();
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = DialogResult.Cancel.ToString();
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Text = typeof(ConnectionSettings).Name;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(420, 320);
        }

        public void SetSettings(ConnectionSettings settings)
        {
            grid.SelectedObject = settings;
        }
    }
}
