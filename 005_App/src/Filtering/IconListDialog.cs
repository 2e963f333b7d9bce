using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace App.Filtering
{
    /// <summary>
    /// Plain stand-in for the shell32 icon picker (PickIconDlg), which exists on Windows only: a
    /// file name box with a browse button and the list of the icons of that file. Outside Windows
    /// a file holds one icon here, at index 0: an icon file its own, any other file the icon the
    /// system associates with it.
    /// </summary>
    internal class IconListDialog : Form
    {
        private readonly TextBox pathBox = new TextBox();
        private readonly ListView iconList = new ListView();
        private readonly ImageList images = new ImageList();

        public IconListDialog(string path, int iconIndex)
        {
            Text = Application.ProductName;
            ClientSize = new Size(360, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            images.ImageSize = new Size(32, 32);
            images.ColorDepth = ColorDepth.Depth32Bit;
            iconList.LargeImageList = images;
            iconList.MultiSelect = false;
            iconList.HideSelection = false;
            iconList.SetBounds(8, 38, 344, 178);
            iconList.DoubleClick += delegate { if (iconList.SelectedIndices.Count > 0) DialogResult = DialogResult.OK; };
            pathBox.SetBounds(8, 8, 300, 23);
            pathBox.Text = path;
            pathBox.Leave += delegate { FillList(0); };
            Button browse = new Button { Text = "...", Bounds = new Rectangle(314, 7, 38, 25) };
            browse.Click += OnBrowse;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(196, 226, 75, 25) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(277, 226, 75, 25) };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { pathBox, browse, iconList, ok, cancel });
            FillList(iconIndex);
        }

        public string SelectedPath
        {
            get { return pathBox.Text; }
        }

        /// <summary>
        /// The index of the chosen icon, or -1 when none is chosen.
        /// </summary>
        public int SelectedIconIndex
        {
            get { return iconList.SelectedIndices.Count > 0 ? iconList.SelectedIndices[0] : -1; }
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.FileName = pathBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    pathBox.Text = dialog.FileName;
                    FillList(0);
                }
            }
        }

        private void FillList(int selectedIndex)
        {
            iconList.Items.Clear();
            images.Images.Clear();
            string path = Environment.ExpandEnvironmentVariables(pathBox.Text ?? string.Empty);
            if (!File.Exists(path))
                return;
            Icon icon;
            try
            {
                icon = string.Equals(Path.GetExtension(path), ".ico", StringComparison.OrdinalIgnoreCase) ? new Icon(path, 32, 32) : Icon.ExtractAssociatedIcon(path);
            }
            catch (Exception)
            {
                return;
            }
            if (icon == null)
                return;
            images.Images.Add(icon.ToBitmap());
            iconList.Items.Add(new ListViewItem(Path.GetFileName(path), 0));
            if (selectedIndex >= 0 && selectedIndex < iconList.Items.Count)
                iconList.Items[selectedIndex].Selected = true;
        }
    }
}
