using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using App.Bootstrap;
using App.Import;
using App.Storage.Xml;
using Expressions;
using Microsoft.Win32;
using Npgsql;
using Reporting;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// A plugin provider: TemplateProcessor creates every exported ProviderBase of the assemblies
    /// in its plugin folder, so this test assembly is copied there.
    /// </summary>
    public class TemplateProvider : ProviderBase
    {
        // Template elements are found by a hidden XPath that the stand-in names after itself, and
        // each is handed to the provider named like the element.
        public override string GetName()
        {
            return "OptionDetail";
        }

        public override RuleNode Resolve(RuleNode node, bool creationMode)
        {
            node.SetText("Resolved " + node.Name());
            return node;
        }

        [Handler("serial")]
        public RuleNode Serial(RuleNode node, bool creationMode)
        {
            node.SetText("Serial number");
            return node;
        }
    }

    [Collection("App services")]
    public class OptionTreeTests
    {
        /// <summary>
        /// The plugin folder is read from the registry under hidden key names, its files are found
        /// by a hidden pattern, and their icons go to the icon store. Initialize finds no root node:
        /// the root's report name is set under one hidden key and read under another.
        /// </summary>
        [Fact]
        public void Templates_BecomeRuleTreesThroughThePluginProviders()
        {
            AppServices.Start(null);
            string plugins = Path.Combine(AppServices.Folder, "install", "InstallationDirectoryValueName");
            Directory.CreateDirectory(plugins);
            File.Copy(typeof(TemplateProvider).Assembly.Location, Path.Combine(plugins, "PluginPatternSearch"), true);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("InstallationDirectoryKeyName"))
                key.SetValue("InstallationDirectoryValueName", Path.GetDirectoryName(plugins));
            TemplateProcessor processor = new TemplateProcessor();
            // All providers are added; then the library's own ExplorerHandler fails to initialize
            // without the tree root that Initialize sets.
            Assert.Throws<NullReferenceException>(() => processor.DiscoverPlugins());

            IList<RuleNode> rules = processor.ResolveNode(Record("<OptionDetail OptionsAttributeName='serial' OptionVisibility='OptionVisible'/><Other/>"
                + "<OptionDetail OptionsAttributeName='owner' OptionVisibility='OptionReadOnly'/>"), false);
            Assert.Equal(new[] { "Serial number", "Resolved owner" }, rules.Select(rule => ((LabelHolder)rule).GetText()));
            Assert.Equal(new[] { TreeIconKind.Unknown, TreeIconKind.User }, rules.Select(rule => rule.Flags()).ToArray());

            Assert.Throws<TemplateProcessor.ProcessingException>(() => processor.ResolveNode(Record("<OptionDetail OptionsAttributeName='serial'/>"), false));
            Assert.Throws<ArgumentOutOfRangeException>(() => processor.Initialize());
            Registry.LocalMachine.DeleteSubKeyTree("InstallationDirectoryKeyName");
        }

        private static DataNode Record(string options)
        {
            XmlDocument template = new XmlDocument();
            template.LoadXml("<options>" + options + "</options>");
            DataNode record = new DataNode();
            record.SetValue("GXmlRootName", template);
            return record;
        }

        /// <summary>
        /// A node fills its query's $name$ placeholders, as values or as conditions, from its
        /// values, dropping a condition it has no value for (a condition given as text is parsed
        /// behind a hidden query prefix, so it is given as a node here). Its rows come from the
        /// query sections of its report definition, read from a table with a hidden name (not in
        /// the schema, and the schema refresh query is hidden too).
        /// </summary>
        [Fact]
        public void DataNode_FillsItsQueryFromItsValuesAndLoadsItsReportForRows()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                DataNode node = new DataNode();
                node.SetValue("name", "x");
                node.SetValue("filter", SqlStatementParser.ParseAsNode("SELECT id FROM device WHERE id = 1").Where);
                SqlNode query = node.ResolveTemplate(SqlStatementParser.ParseAsNode("SELECT id FROM device WHERE name = $name$ AND $filter$ AND $missing$"), null);
                Assert.Equal(SqlStatementParser.ParseAsNode("SELECT id FROM device WHERE name = 'x' AND id = 1").ToSql(SqlOptions.CreateDefault()), query.ToSql(SqlOptions.CreateDefault()));

                node.SetValue("V", "Devices");
                SchemaException stop = Assert.Throws<SchemaException>(() => node.Count);
                Assert.IsType<PostgresException>(stop.InnerException);
            }
        }

        /// <summary>
        /// The node table's store (RX_STRUCT) is not in the schema, whose model is a hidden
        /// resource; renaming, removing and refreshing the report views read tables with hidden
        /// names first.
        /// </summary>
        [Fact]
        public void NodeServiceAndViews_StopAtTheirFirstTable()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                NodeService nodes = new NodeService();
                Assert.Throws<KeyNotFoundException>(() => nodes.CreateNode(Guid.NewGuid(), "Servers", NodeService.NodeKind.Plain, null, null));
                Assert.Throws<KeyNotFoundException>(() => nodes.MoveNode(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), false));
                Assert.Throws<SchemaException>(() => nodes.RenameNode(Guid.NewGuid(), "Servers"));
                Assert.Throws<SchemaException>(() => nodes.RemoveNodes(new[] { Guid.NewGuid() }));
                Assert.Throws<SchemaException>(() => ReportDefinition.RefreshViews(db.Session, false));
            }
        }
    }
}
