using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using App.Bootstrap;
using App.DeviceTree;
using App.Explorer;
using App.Import;
using App.Storage.Xml;
using Expressions;
using Reporting;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The 003 command handlers as the snap-in reaches them: TemplateProcessor finds them, a menu
    /// entry (a RuleNode named after the template's command) is resolved by the handler whose name
    /// the template element carries, and its callback then runs against the tree. Texts read
    /// through hidden accessors are the accessors' own names.
    /// </summary>
    [Collection("App services")]
    public class CommandHandlerTests
    {
        private readonly TemplateProcessor registry = new TemplateProcessor();
        private readonly Tree tree = new Tree();

        public CommandHandlerTests()
        {
            AppServices.Start(null);
            Singleton<LoggerBase>.SetFactory(() => new ExceptionLogger());
            Singleton<DataAccess.PathResolver>.SetFactory(() => new DataAccess.PathResolver());
            Singleton<StringLocalizer>.SetFactory(() => new StringLocalizer(System.Globalization.CultureInfo.InvariantCulture));
            Singleton<b.DataStore>.SetFactory(() => new b.DataStore("InventoryTests", "Settings"));
            // Every handler is registered before any is initialized; an Initialize that needs the
            // tree root or the database (hidden strings stop both here) ends the start-up there,
            // with the handlers already registered.
            Record.Exception(() => registry.DiscoverPlugins());
        }

        private static RuleNode Command(string name, params INode[] rows)
        {
            return new RuleNode(null, name, NodeFlags.Exclusive, null, null, null, rows, new XmlDocument().CreateElement("command"), null);
        }

        [Fact]
        public void LicenseHandler_ResolvesRefreshAndRefreshesTheFirstSelectedRow()
        {
            DataNode row = new DataNode();

            // Provider "A" (LicenseHandler.GetName) has no [Handler] methods: its Resolve decides.
            RuleNode item = registry.ResolveWithHandler("A", Command("c", row, new DataNode()), false);
            Assert.Equal("e", ((LabelHolder)item).GetText());
            Assert.True(item.Evaluate(tree));
            Assert.Equal(new INode[] { row }, tree.Refreshed);

            Assert.Null(registry.ResolveWithHandler("A", Command("unknown", row), false));
        }

        [Fact]
        public void DocumentExportPlugin_AddsItsFourEntriesToTheMenu()
        {
            GroupNode menu = new GroupNode(null);
            ProviderBase plugin = new DocumentExportPlugin();
            INode[] rows = { new DataNode() };
            // In detail mode the template reader hands the provider this factory.
            plugin.Process(null, menu, name => Command(name, rows));

            Assert.Equal(new[] { "BDBd", "BDBf", "BDBH", "BDBi" }, Names(menu));
            RuleNode save = (RuleNode)menu.GetText()[3];
            Assert.Equal("BJBe", ((LabelHolder)save).GetText());
            Assert.Equal(TreeIconKind.Single, save.Flags());
            Assert.NotNull(save.Handler());
        }

        /// <summary>
        /// The export and print commands group the selected rows by their parent; rows without a
        /// parent each make a group of their own.
        /// </summary>
        [Fact]
        public void DocumentExportPlugin_GroupsSelectedRowsWithoutAParent()
        {
            INode first = new DataNode(), second = new DataNode();
            IDictionary<INode, IList<INode>> groups = (IDictionary<INode, IList<INode>>)typeof(DocumentExportPlugin)
                .GetMethod("GroupByParent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { new List<INode> { first, second } });
            Assert.Same(first, Assert.Single(groups[first]));
            Assert.Same(second, Assert.Single(groups[second]));
        }

        [Fact]
        public void DeviceTreeCommands_OffersTheStoredCustomCommandsForSelectedDevices()
        {
            // No commands stored yet: the five presets are stored, then offered for the devices.
            Singleton<b.DataStore>.Reset();
            Singleton<b.DataStore>.SetFactory(() => new b.DataStore(AppServices.Folder, Path.GetRandomFileName()));
            DataNode device = new DataNode();
            device.SetValue("aw", System.Guid.NewGuid());
            GroupNode menu = new GroupNode(null);
            new DeviceTreeCommands().Process(null, menu, name => Command(name, device));

            Assert.Equal(new[] { "Cwea0", "Cwea1", "Cwea2", "Cwea3", "Cwea4" }, Names(menu));
            Assert.Equal("eM", ((LabelHolder)menu.GetText()[2]).GetText());
            Assert.True(((ActionList)Singleton<b.DataStore>.GetInstance().GetSetting("eA", typeof(ActionList))).PresetsLoaded);

            // A row of no device gets no commands.
            GroupNode none = new GroupNode(null);
            new DeviceTreeCommands().Process(null, none, name => Command(name, new DataNode()));
            Assert.Empty(none.GetText());
        }

        [Fact]
        public void DeviceTreeCommands_EditReportTreeTogglesTheNodesEditMode()
        {
            DataNode query = new DataNode();
            RuleNode item = registry.ResolveWithHandler("Cw", Command("editreporttree", query), false);
            Assert.Equal("cz", ((LabelHolder)item).GetText());
            Assert.True(item.Evaluate(tree));
            Assert.Equal("cs", query.GetValue("cP"));
            Assert.Equal(new INode[] { query }, tree.Selected);

            // In edit mode the entry is checked, and leaves it.
            item = registry.ResolveWithHandler("Cw", Command("editreporttree", query), false);
            Assert.Equal(TreeIconKind.Checked, item.Flags());
            Assert.True(item.Evaluate(tree));
            Assert.Null(query.GetValue("cP"));
        }

        [Fact]
        public void DeviceTreeCommands_ExportsTheSelectedQueryWithItsReportAsXml()
        {
            Ui ui = new Ui { File = Path.Combine(AppServices.Folder, Path.GetRandomFileName()) };
            Singleton<b.ErrorReporter>.Reset();
            Singleton<b.ErrorReporter>.SetFactory(() => ui);
            // A query as the tree holds it once its report definition is loaded (from a table
            // with a hidden name, so it is given here).
            Row query = new Row { Definition = new ReportDefinition() };
            query.SetValue("BB", "cZ");
            query.SetValue("aA", "Servers");
            query.SetValue("az", Guid.NewGuid());

            // Resolve lowers the name, so "cD" is offered under the import's text (cd); the
            // callback, which does not lower it, runs the export.
            RuleNode item = registry.ResolveWithHandler("Cw", Command("cD", query), false);
            Assert.Equal("cn", ((LabelHolder)item).GetText());
            Assert.True(item.Evaluate(tree));

            XmlDocument file = new XmlDocument();
            file.Load(ui.File);
            Assert.Equal("cW", file.DocumentElement.Name);
            XmlElement exported = (XmlElement)file.DocumentElement.SelectSingleNode("EZ");
            Assert.Equal("Servers", exported.GetAttribute("aA"));
            Assert.Equal(new ReportDefinition().ToXml().DocumentElement.Name, exported.LastChild.Name);
        }

        [Fact]
        public void DeviceTreeCommands_CustomCommandRunsItsProgramOncePerLine()
        {
            Ui ui = new Ui();
            Singleton<b.ErrorReporter>.Reset();
            Singleton<b.ErrorReporter>.SetFactory(() => ui);
            string made = Path.Combine(AppServices.Folder, Path.GetRandomFileName());

            // The lines come from the selected devices' values (a query on the device table,
            // whose name is hidden); running them is the step after.
            DeviceTreeCommands.RunCustomCommands(new ActionItem { Command = "/usr/bin/touch" }, new[] { made });
            for (int wait = 0; wait < 50 && !File.Exists(made); wait++)
                System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(made));
            Assert.Empty(ui.Messages);

            // A program that cannot be started is reported with its line.
            DeviceTreeCommands.RunCustomCommands(new ActionItem { Command = "/nonexistent/program" }, new[] { "x" });
            Assert.StartsWith("/nonexistent/program", Assert.Single(ui.Messages));
        }

        [Fact]
        public void ProductCommands_OfferEachCommandForTheSelectionItFits()
        {
            DataNode folder = Product(true, Guid.NewGuid()), product = Product(false, Guid.NewGuid());

            // Paste (the move with its cycle check) needs something cut and a folder to drop it on.
            RuleNode paste = Command("pasteproductorfolder", folder);
            paste.FilteredItems(new INode[] { product });
            Assert.Equal("PasteText", ((LabelHolder)registry.ResolveWithHandler("ProductsTitle", paste, false)).GetText());
            paste = Command("pasteproductorfolder", product);
            paste.FilteredItems(new INode[] { folder });
            Assert.Null(registry.ResolveWithHandler("ProductsTitle", paste, false));

            RuleNode rename = registry.ResolveWithHandler("ProductsTitle", Command("renameproductorfolder", folder), false);
            Assert.Equal("RenameFolderText", ((LabelHolder)rename).GetText());
            Assert.Equal(TreeIconKind.Single, rename.Flags());
            // Folders and products are not deleted together; devices are assigned to one product.
            Assert.Null(registry.ResolveWithHandler("ProductsTitle", Command("deleteproductorfolder", folder, product), false));
            Assert.Null(registry.ResolveWithHandler("ProductsTitle", Command("assigndevicetoproduct", folder, product), false));
            Assert.NotNull(registry.ResolveWithHandler("ProductsTitle", Command("assigndevicetoproduct", product, Product(false, (Guid)product.GetValue("DeviceProductColumn"))), false));
        }

        private static DataNode Product(bool isFolder, Guid id)
        {
            DataNode row = new DataNode();
            row.SetValue("IsFolderColumn", isFolder);
            row.SetValue("TargetIdColumn", id);
            row.SetValue("DeviceProductColumn", id);
            return row;
        }

        [Fact]
        public void ExplorerHandler_ScansTheSelectedTargetsThroughTheScanner()
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.AddTables("<table name=\"RS_SCANGROUPS\"><column name=\"ID\" type=\"uniqueid\"/><column name=\"NAME\" type=\"string\"/>"
                    + "<column name=\"DESCRIPTION\" type=\"string\"/><column name=\"ARGUMENTS\" type=\"text\"/></table>");
                Singleton<DataAccess.DatabaseManager>.Reset();
                Singleton<DataAccess.DatabaseManager>.SetFactory(() => db.Manager);
                Singleton<ScanGroupRegistry>.Reset();
                Singleton<ScanGroupRegistry>.SetFactory(() => new ScanGroupRegistry());
                Singleton<ScanManager>.Reset();
                Singleton<ScanManager>.SetFactory(() => new ScanManager());
                ScanJob2 network = new ScanJob2();
                Singleton<ScanGroupRegistry>.GetInstance().Add(network);
                Row target = new Row();
                target.SetValue("bL", network.Id);
                target.SetValue("Cj", Guid.NewGuid());

                // The menu element's setting "Ci" takes the targets from the rows: a row without
                // its target name disables the entry.
                RuleNode item = Command("bd", target);
                item.Element().SetAttribute("CC", "Ci");
                Assert.Equal(TreeIconKind.Disabled, registry.ResolveWithHandler("b", item, false).Flags());

                target.SetValue("CJ", "host1");
                item = registry.ResolveWithHandler("b", item, false);
                Assert.Equal(TreeIconKind.Enabled, item.Flags());
                Assert.True(item.Evaluate(tree));
                Assert.NotNull(Singleton<ScanManager>.GetInstance().FindTracker(network));
                Assert.Equal(1, tree.Reloads);
            }
        }

        private static List<string> Names(GroupNode menu)
        {
            List<string> names = new List<string>();
            foreach (LabelHolder entry in menu.GetText())
                names.Add(((RuleNode)entry).Name());
            return names;
        }

        /// <summary>
        /// A row that tells its column names apart by case: a DataNode does not, and the stand-in
        /// names of two columns the explorer reads from one row (CJ, Cj) differ only in case.
        /// </summary>
        private class Row : DataNode, INode
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public ReportDefinition Definition;

            public new ReportDefinition Report() { return Definition; }

            public new object GetValue(string name) { object value; values.TryGetValue(name, out value); return value; }
            public new void SetValue(string name, object value) { values[name] = value; }
        }

        /// <summary>
        /// The UI service with the user's answers given: the file chosen in a file dialog, and
        /// messages recorded instead of shown.
        /// </summary>
        private class Ui : Renlaza.FXWF.GuiAbstractionWF
        {
            public string File;
            public readonly List<string> Messages = new List<string>();

            public override System.Windows.Forms.DialogResult ShowFileDialog(ref string fileName, string filter, string defaultExtension, bool save) { fileName = File; return System.Windows.Forms.DialogResult.OK; }
            public override System.Windows.Forms.DialogResult ShowMessage(string text, string caption, System.Windows.Forms.MessageBoxButtons buttons, System.Windows.Forms.MessageBoxIcon icon) { Messages.Add(text); return System.Windows.Forms.DialogResult.OK; }
        }

        private class Tree : ITreeView
        {
            public readonly List<INode> Refreshed = new List<INode>();
            public readonly List<INode> Selected = new List<INode>();

            public void UpdateToolbar(IList<INode> nodes) { }
            public int Reloads;

            public void ReloadAnimatedItems() { Reloads++; }
            public INode Select(INode node) { Selected.Add(node); return node; }
            public void SelectResultViewNode(INode node, bool focus) { }
            public void PutInRenameMode() { }
            public void Refresh(INode node) { Refreshed.Add(node); }
            public void Refresh(INode node, RefreshOptions options) { Refreshed.Add(node); }
            public bool IsExpandedOnce(INode node) { return false; }
            public void TotalRestart() { }
            public bool ShowSelectDatabaseDialog() { return false; }
        }
    }
}
