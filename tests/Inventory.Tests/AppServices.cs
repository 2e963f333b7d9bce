using System;
using System.IO;
using App.Bootstrap;
using b;
using DataAccess;
using Sql;
using Xunit;

namespace Inventory.Tests
{
    [CollectionDefinition("App services", DisableParallelization = true)]
    public class AppServicesCollection : ICollectionFixture<AppServicesCollection.Cleanup>
    {
        public sealed class Cleanup : IDisposable
        {
            public void Dispose()
            {
                Directory.Delete(AppServices.Folder, true);
            }
        }
    }

    /// <summary>
    /// The program's services as AppBootstrap registers them (offline mode), with the user's
    /// settings folder and the registry kept in a folder of the test run. The project database is
    /// a test database: the manager's own connection path stops at hidden strings.
    /// </summary>
    public static class AppServices
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "inventory-tests-" + Guid.NewGuid().ToString("N"));

        static AppServices()
        {
            Directory.CreateDirectory(Folder);
        }

        public static void Start(DatabaseManager project)
        {
            // Other tests point the settings folder elsewhere; each start takes this one again.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Singleton<DataStore>.Reset();
            AppBootstrap.RegisterServices();
            AppBootstrap.RunWithMode(true);
            if (project != null)
                Singleton<DatabaseManager>.SetFactory(() => project);
        }
    }
}
