using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using b;
using Configuration;
using DataAccess;
using Expressions;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    [CollectionDefinition("Configuration tool", DisableParallelization = true)]
    public class ConfigurationToolCollection
    {
    }

    /// <summary>
    /// The Configuration tool through Program.Main, the way the command line runs it (option names
    /// are the hidden accessors' names). Main sets the program's services up for itself, so these
    /// run alone; the settings are kept in a folder of their own.
    /// </summary>
    [Collection("Configuration tool")]
    public class ConfigurationToolTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ConfigurationToolTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            Singleton<DataStore>.Reset();
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static string[] Run(params string[] args)
        {
            TextWriter output = Console.Out, error = Console.Error;
            StringWriter printed = new StringWriter(), errors = new StringWriter();
            Console.SetOut(printed);
            Console.SetError(errors);
            try
            {
                typeof(ScriptLoader).Assembly.GetType("Configuration.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
            }
            return new[] { printed.ToString(), errors.ToString() };
        }

        /// <summary>
        /// Runs Main and, once its window is up, hands the window to the action and closes it.
        /// </summary>
        private static string[] RunWithWindow<T>(Action<T> action, params string[] args) where T : Form
        {
            Exception failure = null;
            EventHandler idle = null;
            idle = delegate
            {
                T window = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (window == null)
                    return;
                Application.Idle -= idle;
                try { action(window); }
                catch (Exception e) { failure = e; }
                if (window.DialogResult == DialogResult.None)
                    window.Close();
            };
            Application.Idle += idle;
            string[] result = Run(args);
            Assert.Null(failure);
            return result;
        }

        private static Control Find(Control window, string name)
        {
            return window.Controls.Find(name, true).Single();
        }

        [Fact]
        public void NoOrUnreadableArguments_PrintTheUsage()
        {
            Assert.StartsWith("StringValue004\n\nStringValue035\n", Run()[0].Replace("\r", ""));
            string[] repeated = Run("-StringValue062", "-StringValue062");
            Assert.StartsWith("-StringValue062", repeated[0]);
            Assert.Contains("StringValue045", repeated[0]);
        }

        [Fact]
        public void SettingsDialog_StoresTheEditedConnectionSettings()
        {
            RunWithWindow<E.ConnectionSettingsForm>(window =>
            {
                ((ConnectionSettings)window.Controls.OfType<PropertyGrid>().Single().SelectedObject).DataSource = "db.example";
                window.DialogResult = DialogResult.OK;
            }, "-StringValue052");

            ConnectionSettings stored = (ConnectionSettings)Singleton<DataStore>.GetInstance().GetSetting("StringValue053", typeof(ConnectionSettings));
            Assert.Equal("db.example", stored.DataSource);
        }

        [Fact]
        public void SignFileAndValue_WriteRsaSha1SignaturesWithTheXmlKey()
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024);
            string key = Path.Combine(folder, "key.xml"), file = Path.Combine(folder, "data.bin");
            File.WriteAllText(key, rsa.ToXmlString(true));
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });

            Run("-StringValue060", file, key);
            string value = Run("-StringValue062", "wert", key)[0].Trim();

            Assert.True(rsa.VerifyData(new byte[] { 1, 2, 3 }, new SHA1CryptoServiceProvider(), Convert.FromBase64String(File.ReadAllText(file + "StringValue061"))));
            Assert.True(rsa.VerifyData(Encoding.UTF8.GetBytes("wert"), new SHA1CryptoServiceProvider(), Convert.FromBase64String(value)));
        }

        [Fact]
        public void ExportRecords_WritesEachTextOfTheMessageFile()
        {
            NamedItemCollection messages = new NamedItemCollection();
            ResourceGroup hello = new ResourceGroup("«Hello»"), name = new ResourceGroup("«Name»");
            hello.Values.Add(new ResourceValue { Culture = "de", Text = "Hallo" });
            name.Values.Add(new ResourceValue { Culture = "de", Text = "Name" });
            name.Values.Add(new ResourceValue { Culture = "de", Filter = "[n] > 1", Text = "Namen" });
            messages.Add(hello);
            messages.Add(name);
            string source = Path.Combine(folder, "Messages.de.xml"), text = Path.Combine(folder, "texts.txt");
            StringLocalizer.SaveStrings(source, "de", messages);

            Run("-StringValue057", source, text);

            Assert.Equal(new[] { "Hallo", "Name", "Namen" }, File.ReadAllLines(text));
        }

        [Fact]
        public void MergeRecords_KeepsTranslationsMarksNewAndDroppedTextsAndAppendsTheRest()
        {
            NamedItemCollection scanned = new NamedItemCollection(), existing = new NamedItemCollection(), merged = new NamedItemCollection();
            ResourceGroup a = new ResourceGroup("«A»"), b = new ResourceGroup("«B»"), oldA = new ResourceGroup("«A»"), oldC = new ResourceGroup("«C»");
            a.Values.Add(new ResourceValue { Text = "A" });
            a.Values.Add(new ResourceValue { Filter = "k", Text = "A k" });
            b.Values.Add(new ResourceValue { Text = "B" });
            oldA.Values.Add(new ResourceValue { Culture = "de", Text = "A de" });
            oldA.Values.Add(new ResourceValue { Culture = "de", Filter = "old", Text = "weg" });
            oldC.Values.Add(new ResourceValue { Culture = "de", Text = "C de" });
            scanned.Add(a);
            scanned.Add(b);
            existing.Add(oldA);
            existing.Add(oldC);

            ScriptLoader.MergeRecords(scanned, existing, merged, "de");

            Assert.Equal(new[] { "«A»", "«B»", "StringValue161", "«C»" }, merged.Select(g => g.Key));
            Assert.Equal(new[] { "A de", "StringValue158A k", "StringValue160weg" }, merged["«A»"].Values.Select(v => v.Text));
            Assert.Equal(new[] { null, "k", "old" }, merged["«A»"].Values.Select(v => v.Filter));
            Assert.Equal("de", merged["«B»"].Values[0].Culture);
            Assert.Equal(new[] { "«C»" }, existing.Select(g => g.Key));
        }

        [Fact]
        public void ScanAndMerge_StopAtSavingTextsWithHiddenCultureNames()
        {
            string scanned = Path.Combine(folder, "scanned.xml"), source = Path.Combine(folder, "source.xml"), target = Path.Combine(folder, "merged.xml");
            NamedItemCollection messages = new NamedItemCollection();
            messages.Add(new ResourceGroup("«A»"));
            messages["«A»"].Values.Add(new ResourceValue { Culture = "de", Text = "A" });
            StringLocalizer.SaveStrings(source, "de", messages);

            // The scanned texts' culture is StringValue004; the merge's separator record is not
            // named as a comment (GetText941...) and has no culture.
            Assert.Contains("StringValue004", Run("-StringValue054", folder, scanned)[1]);
            Assert.NotEqual("", Run("-StringValue055", source, "StringValue056", target, "de")[1]);

            Assert.False(File.Exists(scanned));
            Assert.DoesNotContain("StringValue162", File.ReadAllText(target));
        }

        [Fact]
        public void SqlParserTestForm_ParsesRendersAndRunsTheTypedSql()
        {
            using (TestDatabase db = new TestDatabase())
            {
                db.Session.ExecuteNonQuery(new TextStatement("INSERT INTO \"Device\" VALUES (1, 'pc-1')"));
                Singleton<DatabaseManager>.Reset();
                Singleton<DatabaseManager>.SetFactory(() => db.Manager);
                Singleton<DatabaseManager>.GetInstance();
                // Released, so the session the form opens takes over its connection.
                db.Session.Dispose();
                string rendered = null;
                DataGridView grid = null;

                RunWithWindow<SqlParserTestForm>(window =>
                {
                    Find(window, "StringValue124").Text = "PLAINSQL '!select \"Name\" from \"Device\"'";
                    rendered = Find(window, "StringValue127").Text;
                    ((Button)Find(window, "StringValue121")).PerformClick();
                    grid = (DataGridView)Find(window, "StringValue128");
                }, "-StringValue065");

                Assert.Equal("!select \"Name\" from \"Device\"", rendered);
                Assert.Equal("pc-1", ((System.Data.DataTable)grid.DataSource).Rows[0]["Name"]);
            }
        }

        [Fact]
        public void DatabaseCommands_StopAtOpeningTheDatabase_ReportsAndProcessAtHiddenNames()
        {
            string guid = Guid.NewGuid().ToString(), file = Path.Combine(folder, "backup.xml");
            DataStore.Register();
            Singleton<DataStore>.GetInstance().SetSetting("J", new ConnectionSettings { SqlDialect = ProviderKind.PostgreSqlProvider, ProviderType = DatabaseProvider.NpgsqlProvider, DataSource = "127.0.0.1" });
            string[][] commands =
            {
                new[] { "-StringValue059" }, new[] { "-StringValue070", guid }, new[] { "-StringValue073", guid, "n", "v" },
                new[] { "-StringValue075", "n" }, new[] { "-StringValue078", file }, new[] { "-StringValue081", file },
                new[] { "-StringValue088" }, new[] { "-StringValue093" }, new[] { "-StringValue094", file },
                new[] { "-StringValue096", "-StringValue097", "2" }, new[] { "-StringValue103" },
            };

            // DatabaseManager stops at loading the Npgsql connection type (hidden names).
            foreach (string[] command in commands)
                Assert.Equal("GetText177", Run(command)[1].Trim());
            // The reports stop at the data model's root: its container is named under one hidden
            // name and read under another, so it has no first child.
            Assert.Contains("Parameter name: index", Run("-StringValue068", "x", Path.Combine(folder, "report.pdf"))[1]);
            // The process to start is a hidden program name.
            Assert.NotEqual("", Run("-StringValue046", typeof(ScriptLoader).Assembly.Location)[1]);
        }
    }
}
