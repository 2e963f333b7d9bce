/*
 * A CommonDialog that lets the user pick an icon from a file and returns the file path and icon
 * index. On Win32NT it calls the shell icon picker imported by ordinal; elsewhere it shows
 * IconListDialog. SelectedPath seeds the dialog and receives the result, and both results change
 * only when the user confirms.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace App.Filtering
{
    public class ShellPathDialog : CommonDialog
    {
        #region DLL Imports

        /// <summary>
        /// The buffer holds the starting path on entry and the chosen path on return; buffersize
        /// gives its capacity in characters.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "#62", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool PickIconDlg(IntPtr parent, StringBuilder buffer, int buffersize, out int i);

        #endregion Imports

        private const int
            MaxPath = 260;

        private string _path;
        private int _iconIndex;

        public ShellPathDialog()
        {
        }

        [System.ComponentModel.DefaultValue(null)]
        public string SelectedPath
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }

        [System.ComponentModel.DefaultValue(0)]
        public int SelectedIconIndex
        {
            get
            {
                return _iconIndex;
            }
            set
            {
                _iconIndex = value;
            }
        }

        protected override bool RunDialog(IntPtr hwndOwner)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return RunIconList(hwndOwner);
            // A null _path gives an empty starting buffer; the capacity MaxPath matches the size
            // passed to the dialog.
            StringBuilder sb = new StringBuilder(_path, MaxPath);
            int val;
            bool result = PickIconDlg(hwndOwner, sb, MaxPath, out val);

            if (result)
            {
                // The returned path can hold variables such as %SystemRoot%; expanding them gives
                // callers a direct file path.
                _path = Environment.ExpandEnvironmentVariables(sb.ToString());
                _iconIndex = val;
            }

            return result;
        }

        /// <summary>
        /// Outside Windows there is no shell32: a plain list of the file's icons stands in.
        /// </summary>
        private bool RunIconList(IntPtr hwndOwner)
        {
            using (IconListDialog dialog = new IconListDialog(_path, _iconIndex))
            {
                if (dialog.ShowDialog(Control.FromHandle(hwndOwner)) != DialogResult.OK || dialog.SelectedIconIndex < 0)
                    return false;
                _path = Environment.ExpandEnvironmentVariables(dialog.SelectedPath);
                _iconIndex = dialog.SelectedIconIndex;
                return true;
            }
        }

        /// <summary>
        /// Restores the defaults declared by the DefaultValue attributes: no path and icon index 0.
        /// </summary>
        public override void Reset()
        {
            _path = null;
            _iconIndex = 0;
        }
    }
}
