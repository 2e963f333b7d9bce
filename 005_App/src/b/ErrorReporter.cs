using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Reporting;

namespace b
{
    /// <summary>
    /// The UI service: message boxes, error dialogs, file dialogs, busy cursor, progress dialogs,
    /// windows created by registered name, UI-thread calls and the clipboard. Registered through
    /// Sql.Singleton&lt;ErrorReporter&gt;; Renlaza.FXWF.GuiAbstractionWF is the Windows Forms
    /// implementation. Other parts call it b.ErrorLogger (001), GuiHost (002), ConfirmDialog (003)
    /// and LayoutRow.ErrorReporter (007); the one-letter members are the names they call it by.
    /// </summary>
    public abstract class ErrorReporter
    {
        public abstract IDialogHost CreateProgress();

        public abstract void ShowError(Exception exception, string source);

        public abstract void ShowErrorDetails(Exception exception, bool fatal);

        /// <summary>
        /// Creates the window whose type carries the given registered name.
        /// </summary>
        public abstract object CreateWindow(string name);

        public abstract DialogResult ShowFormDialog(object window);

        public abstract void InvokeOnUi(Delegate method, params object[] args);

        public abstract void Shutdown();

        public abstract object CreateImageList(ImageStore options, IEnumerable<string> keys, int width, int height);

        public abstract DialogResult ShowFileDialog(ref string fileName, string filter, string defaultExtension, bool save);

        public abstract IDisposable CreateBusyCursor();

        public abstract DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        public abstract DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton options);

        public abstract void SetClipboardText(string text);

        public abstract Keys GetModifierKeys();

        public abstract void SetUnhandledErrorHandler(Action<Exception> handler);

        public abstract string GetAppName();

        public abstract string GetCompanyName();

        public IDisposable a()
        {
            return CreateBusyCursor();
        }

        public void a(string text)
        {
            SetClipboardText(text);
        }

        public Keys b()
        {
            return GetModifierKeys();
        }

        public void A(Exception exception, string source)
        {
            ShowError(exception, source);
        }

        public void A(Exception exception, bool fatal)
        {
            ShowErrorDetails(exception, fatal);
        }

        public object A(string name)
        {
            return CreateWindow(name);
        }

        public DialogResult A(object window)
        {
            return ShowFormDialog(window);
        }

        public void A(Delegate method, params object[] args)
        {
            InvokeOnUi(method, args);
        }

        public object A(ImageStore options, IEnumerable<string> keys, int width, int height)
        {
            return CreateImageList(options, keys, width, height);
        }

        public DialogResult A(ref string fileName, string filter, string defaultExtension, bool save)
        {
            return ShowFileDialog(ref fileName, filter, defaultExtension, save);
        }

        public DialogResult A(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowMessage(text, caption, buttons, icon);
        }

        public void B()
        {
            Shutdown();
        }

        public string C()
        {
            return GetAppName();
        }

        public string c()
        {
            return GetCompanyName();
        }
    }
}
