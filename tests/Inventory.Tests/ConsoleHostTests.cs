using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using App.Import;
using ConsoleHost;
using Renlaza.Inventory;
using Xunit;

namespace Inventory.Tests
{
    [CollectionDefinition("Snap-in", DisableParallelization = true)]
    public class SnapInCollection : ICollectionFixture<SnapInHost>
    {
    }

    /// <summary>
    /// The snap-in started once through the stand-in console's start on a UI thread of its own,
    /// with its settings in a folder of its own. Every window the snap-in opens besides the
    /// console and the splash is recorded by type and caption, then closed (as a user would
    /// press Cancel), so start-up and the calls below run to their end.
    /// </summary>
    public class SnapInHost : IDisposable
    {
        private readonly Thread thread;
        private readonly System.Threading.Timer closer;
        private readonly HashSet<Form> closing = new HashSet<Form>();
        private readonly string settings = Path.Combine(Path.GetTempPath(), "inventory-snapin-" + Guid.NewGuid().ToString("N"));
        private readonly string previousSettings = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        public readonly List<string> Dialogs = new List<string>();
        public readonly List<string> StartDialogs = new List<string>();
        public ConsoleWindow Window;

        public SnapInHost()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", settings);
            ManualResetEvent started = new ManualResetEvent(false);
            closer = new System.Threading.Timer(delegate { CloseDialogs(); }, null, 100, 100);
            thread = new Thread(() =>
            {
                try
                {
                    Window = Program.Start();
                    StartDialogs.AddRange(Dialogs);
                }
                finally
                {
                    started.Set();
                }
                Application.Run(Window);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            started.WaitOne(TimeSpan.FromMinutes(2));
        }

        /// <summary>
        /// Runs on a timer thread: each dialog is closed on its own thread, once.
        /// </summary>
        private void CloseDialogs()
        {
            List<Form> forms = new List<Form>();
            try
            {
                foreach (Form form in Application.OpenForms)
                    forms.Add(form);
            }
            catch (InvalidOperationException)
            {
                return;
            }
            foreach (Form form in forms)
            {
                lock (closing)
                {
                    if (form is ConsoleWindow || form is SplashForm || !form.IsHandleCreated || !form.Visible || !closing.Add(form))
                        continue;
                }
                form.BeginInvoke((MethodInvoker)delegate
                {
                    lock (Dialogs)
                        Dialogs.Add(form.GetType().Name + ":" + form.Text);
                    form.DialogResult = DialogResult.Cancel;
                    form.Close();
                });
            }
        }

        /// <summary>
        /// Runs the action on the console's UI thread and returns the windows it opened.
        /// </summary>
        public List<string> Run(Action<ConsoleWindow> action)
        {
            int before;
            lock (Dialogs)
                before = Dialogs.Count;
            Window.Invoke((MethodInvoker)delegate { action(Window); });
            lock (Dialogs)
                return Dialogs.GetRange(before, Dialogs.Count - before);
        }

        public void Dispose()
        {
            if (Window != null)
                Window.Invoke((MethodInvoker)Window.Close);
            thread.Join(TimeSpan.FromMinutes(1));
            closer.Dispose();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousSettings);
            if (Directory.Exists(settings))
                Directory.Delete(settings, true);
        }
    }

    /// <summary>
    /// The snap-in in the stand-in console under the X display. The database connection, the
    /// data model's root and the icon archive are reached through hidden strings, so start-up
    /// reports the failed connection and the tree holds the console's root item only.
    /// </summary>
    [Collection("Snap-in")]
    public class ConsoleHostTests
    {
        private readonly SnapInHost host;

        public ConsoleHostTests(SnapInHost host)
        {
            this.host = host;
        }

        [Fact]
        public void StartUp_ReportsTheFailedConnectionAndOffersTheDatabaseDialog()
        {
            // The console has created the snap-in and its view; the failed connection was shown.
            Assert.NotNull(host.Window.Data);
            Assert.NotNull(host.Window.Component);
            Assert.Contains(host.StartDialogs, d => d.StartsWith("MessageBoxForm"));
            Assert.Equal("Inventory", host.Window.ScopeTree.Nodes[0].Text);

            // The select-database dialog, as a panel asks for it through the view; cancelled.
            bool chosen = true;
            List<string> opened = host.Run(w => chosen = ((ITreeView)w.Component).ShowSelectDatabaseDialog());
            Assert.False(chosen);
            Assert.Equal(new[] { "ConnectionDialog:ConnectionDialog" }, opened);
        }

        [Fact]
        public void ScopeTree_ExpandingTheRootNotifiesTheSnapIn()
        {
            List<string> opened = host.Run(w => w.ScopeTree.Nodes[0].Expand());

            // The snap-in was asked (EXPAND) and reports that it has no data model's root.
            Assert.Equal(3u, host.Window.Root.State);
            Assert.Contains(opened, d => d.StartsWith("MessageBoxForm"));
            Assert.Empty(host.Window.Root.Children);
        }
    }
}
