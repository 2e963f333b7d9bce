using System;
using System.Windows.Forms;
using DataAccess;

namespace Renlaza.FXWF
{
    /// <summary>
    /// Shows an error to the user: its message under the caption of where it arose, or, for an
    /// unexpected error, the full report with versions and stack traces. (007 calls it
    /// E.ErrorReporter.ShowError, 002 ErrorReporter.Report.)
    /// </summary>
    public static class ErrorDialog
    {
        public static void ShowErrorWithSource(Exception exception, string source, IWin32Window owner)
        {
            MessageBox.Show(owner, exception.Message, source, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowFatalError(Exception exception, bool fatal, IWin32Window owner)
        {
            string text = fatal ? ExceptionReport.BuildReport(exception) : exception.Message;
            MessageBox.Show(owner, text, Application.ProductName, MessageBoxButtons.OK, fatal ? MessageBoxIcon.Stop : MessageBoxIcon.Error);
        }

        /// <summary>
        /// An error already told as text (002's scan result details).
        /// </summary>
        public static void ShowErrorText(string text, IWin32Window owner)
        {
            MessageBox.Show(owner, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
