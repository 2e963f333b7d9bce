using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using App.Bootstrap;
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
            catch (SystemException)
            {
                // The list changed while it was read (another UI thread opened or closed a form).
                return;
            }
            foreach (Form form in forms)
            {
                lock (closing)
                {
                    if (form is ConsoleWindow || form is SplashForm || !form.IsHandleCreated || !form.Visible || !closing.Add(form))
                        continue;
                }
                try
                {
                    form.BeginInvoke((MethodInvoker)delegate
                    {
                        lock (Dialogs)
                            Dialogs.Add(form.GetType().Name + ":" + form.Text);
                        form.DialogResult = DialogResult.Cancel;
                        form.Close();
                    });
                }
                catch (InvalidOperationException)
                {
                    // Closed between the check and the call: an exception left on this timer
                    // thread would end the test process.
                }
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
    /// The snap-in in the stand-in console under the X display. The database connection and the
    /// data model's root are reached through hidden strings, so start-up
    /// reports the failed connection and the tree holds the console's root item only. The other
    /// jobs run on nodes given to the console as the snap-in gives them (a cookie each).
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

        /// <summary>
        /// A scope item of the console holding a node, with a cookie as the snap-in makes them:
        /// the data model's nodes come from the database (see the class summary).
        /// </summary>
        private ScopeItem AddItem(DataNode node)
        {
            ScopeItem item = null;
            host.Run(w =>
            {
                item = w.Services.AddRoot("node");
                item.Cookie = (IntPtr)ComObjectHandle.ToHandle(new ComObjectHandle(node));
            });
            return item;
        }

        [Fact]
        public void ScopeTree_TheViewSelectsAnExpandedNodeThroughItsScopeItem()
        {
            DataNode node = new DataNode();
            ScopeItem item = AddItem(node);
            host.Run(w => item.Node.Expand());
            Assert.Equal(3u, item.State);

            // The snap-in kept the scope item's ID on the node (EXPAND); the view finds it there.
            host.Run(w =>
            {
                Assert.True(((ITreeView)w.Component).IsExpandedOnce(node));
                Assert.Same(node, ((ITreeView)w.Component).Select(node));
            });
            Assert.Same(item.Node, host.Window.ScopeTree.SelectedNode);
        }

        [Fact]
        public void ResultView_ANodesWindowIsThe002PanelOfThatNameShowingTheNode()
        {
            DataNode product = new DataNode();
            product.SetValue("item", "LicenseManagement.LMProduct");
            DataNode report = new DataNode();
            report.SetValue("item", "Tree.ReportTree");

            // The window view: the console hosts the snap-in's control (INITOCX), the control
            // makes the panel by its registered name and shows the node in it. Loading the
            // panel's data stops at the product's items (from the database): an error is shown.
            host.Run(w => w.ShowScopeItem(AddItem(product)));
            Renlaza.Inventory.ContainerControl pane = ((RxInventoryComponent)host.Window.Component).ContainerControl;
            A.DesignerFormBase panel = null;
            host.Run(w => panel = Assert.IsType<App.Devices.LicenseProductPanel>(pane.GetActiveControl()));
            Assert.True(host.Window.ControlPane.Contains(panel));
            Assert.Same(product, panel.C);
            Assert.Same(host.Window.Component, panel.D());

            // Another node's window replaces it.
            host.Run(w => w.ShowScopeItem(AddItem(report)));
            host.Run(w =>
            {
                Assert.IsType<App.Devices.ReportTreeForm>(pane.GetActiveControl());
                Assert.False(panel.Visible);
            });
            Assert.Same(report, ((A.DesignerFormBase)pane.GetActiveControl()).C);
        }
    }
}
