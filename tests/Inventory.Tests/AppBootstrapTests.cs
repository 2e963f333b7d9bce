using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Bootstrap;
using App.Storage.Xml;
using DataAccess;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using Renlaza.FXWF;
using Reporting;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    [Collection("App services")]
    public class AppBootstrapTests
    {
        /// <summary>
        /// On a first start the project is a local database file: its path is filled in and saved,
        /// and the file is made from an embedded blank database whose resource name is hidden, so
        /// the project context stops there (OLE DB would not run under Mono anyway).
        /// </summary>
        [Fact]
        public void Start_RegistersTheServicesAndShutsThemDown()
        {
            AppServices.Start(null);
            Assert.IsType<DejaVuFontResolver>(GlobalFontSettings.FontResolver);

            Assert.Throws<NullReferenceException>(() => Singleton<DatabaseManager>.GetInstance());
            ConnectionSettings saved = (ConnectionSettings)Singleton<b.DataStore>.GetInstance().GetSetting("J", typeof(ConnectionSettings));
            Assert.Equal(Path.Combine(AppServices.Folder, "config", "bb", "gg", "j"), saved.DataSource);
            Assert.False(Singleton<DatabaseManager>.IsCreated);

            Singleton<ImportSession>.GetInstance();
            Singleton<ScanManager>.GetInstance();
            AppBootstrap.ShutdownServices();
            Assert.False(Singleton<ImportSession>.IsCreated);
            Assert.False(Singleton<ScanManager>.IsCreated);
        }

        private sealed class Probe { public volatile bool Ready; }

        /// <summary>
        /// A service's after-built action (the project database's upgrade) asks for the service
        /// again on its own thread and gets it; another thread waits until the action is done.
        /// </summary>
        [Fact]
        public void Singleton_OtherThreadsWaitForTheAfterBuiltAction()
        {
            ManualResetEventSlim entered = new ManualResetEventSlim(), release = new ManualResetEventSlim();
            Singleton<Probe>.SetFactory(() => new Probe(), probe =>
            {
                Assert.Same(probe, Singleton<Probe>.GetInstance());
                entered.Set();
                release.Wait(5000);
                probe.Ready = true;
            });
            Task<Probe> builder = Task.Run(() => Singleton<Probe>.GetInstance());
            Assert.True(entered.Wait(5000));
            Task<bool> other = Task.Run(() => Singleton<Probe>.GetInstance().Ready);
            Thread.Sleep(200);
            release.Set();
            Assert.True(other.Result);
            Assert.True(builder.Result.Ready);
        }
    
        /// <summary>
        /// Without the version table the database needs the upgrade, which first reads the schema
        /// model from an embedded resource under a hidden name, so it stops there. With it, the
        /// check reads the table with SELECT *, whose wildcard is a hidden name the query rewriter
        /// does not know, so a database from a newer build is not reached either.
        /// </summary>
        [Fact]
        public void Start_ChecksTheDatabaseVersionBeforeUpgrading()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                Assert.Contains("DatabaseSchema.LoadFromStream", Assert.Throws<NullReferenceException>(() => AppBootstrap.Start()).StackTrace);

                db.AddTables("<table name=\"f\"><column name=\"G\" type=\"string\"/></table>");
                Assert.IsType<QueryException>(Assert.Throws<SchemaException>(() => AppBootstrap.Start()).InnerException);
            }
        }
    }
}
