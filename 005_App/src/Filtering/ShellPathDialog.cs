using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace App.Filtering
{
    /// <summary>
    /// Wraps the shell icon picker, returning a file path and an icon index within it.
    /// </summary>
    public class ShellPathDialog : CommonDialog
    {
        #region DLL Imports

        /// <summary>
        /// The picker is exported only by ordinal 62, so it is imported by number rather than by
        /// name.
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
            // The buffer holds MaxPath characters, so a starting path longer than that throws
            // here.
            StringBuilder sb = new StringBuilder(_path, MaxPath);
            int val;
            bool result = PickIconDlg(hwndOwner, sb, MaxPath, out val);

            if (result)
            {
                // The shell may return paths with environment variables, which are expanded here.
                _path = Environment.ExpandEnvironmentVariables(sb.ToString());
                // The path and index change only when the user confirms; cancelling keeps the
                // earlier values.
                _iconIndex = val;
            }

            return result;
        }

        public override void Reset()
        {
            _path = null;
            _iconIndex = 0;
        }
    }
}
