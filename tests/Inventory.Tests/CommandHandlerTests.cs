using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using App.Bootstrap;
using App.Explorer;
using App.Import;
using App.Storage.Xml;
using Expressions;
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
            Singleton<LoggerBase>.SetFactory(() => new ExceptionLogger());
            // The icon table is missing art: every icon name resolves to one blank icon.
            Singleton<Reporting.ImageStore>.SetFactory(() => { Reporting.ImageStore icons = new Reporting.ImageStore(); icons.AddResolver(name => BlankIcon()); return icons; });
            Singleton<DataAccess.PathResolver>.SetFactory(() => new DataAccess.PathResolver());
            Singleton<StringLocalizer>.SetFactory(() => new StringLocalizer(System.Globalization.CultureInfo.InvariantCulture));
            Singleton<b.DataStore>.SetFactory(() => new b.DataStore("InventoryTests", "Settings"));
            // Every handler is registered before any is initialized; an Initialize that needs the
            // tree root or the database (hidden strings stop both here) ends the start-up there,
            // with the handlers already registered.
            Record.Exception(() => registry.DiscoverPlugins());
        }

        private static byte[] BlankIcon()
        {
            using (Bitmap bitmap = new Bitmap(16, 16))
            using (Icon icon = Icon.FromHandle(bitmap.GetHicon()))
            using (MemoryStream data = new MemoryStream())
            {
                icon.Save(data);
                return data.ToArray();
            }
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

        private static List<string> Names(GroupNode menu)
        {
            List<string> names = new List<string>();
            foreach (LabelHolder entry in menu.GetText())
                names.Add(((RuleNode)entry).Name());
            return names;
        }

        private class Tree : ITreeView
        {
            public readonly List<INode> Refreshed = new List<INode>();

            public void UpdateToolbar(IList<INode> nodes) { }
            public void ReloadAnimatedItems() { }
            public INode Select(INode node) { return node; }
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
