using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using App.Catalog;
using DataAccess;
using Sql;
using WebUI;
using Xunit;

namespace Inventory.Tests
{
    /// <summary>
    /// The web interface under ASP.NET on Mono: web/host runs nginx and the FastCGI server on
    /// 127.0.0.1 with the WebInterface build, in a folder of the test's own.
    /// </summary>
    public class WebInterfaceTests
    {
        [Fact]
        public void Handler_ServesTheIndexAndSendsToLoginWithoutTheAccessCookie()
        {
            string dir = Path.Combine(Path.GetTempPath(), "inventory-web-" + Guid.NewGuid().ToString("N"));
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port % 30000 + 20000;
            listener.Stop();
            Host(dir, "start " + port);
            try
            {
                Host(dir, "password s3cret");
                string body, location;
                Assert.Equal(HttpStatusCode.OK, Get(port, "/", null, out body, out location));
                Assert.Contains("Resource/Inventory.png", body);

                Assert.Equal(HttpStatusCode.Found, Get(port, "/Servers", null, out body, out location));
                Assert.Contains("%2fServers", location);

                // With the cookie CsrfGuard makes for the password, the request passes the gate.
                string cookie = Host(dir, "cookie s3cret").Trim();
                Assert.StartsWith("Cookie: ", cookie);
                Assert.NotEqual(HttpStatusCode.Found, Get(port, "/Servers", cookie.Substring(8), out body, out location));
            }
            finally
            {
                Host(dir, "stop");
                Directory.Delete(dir, true);
            }
        }

        private static string Host(string dir, string arguments)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "web", "host")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(root, "web", "host") + " " + arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = arguments.StartsWith("cookie");
            start.EnvironmentVariables["INVENTORY_WEB_DIR"] = dir;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(dir, "config");
            using (Process process = Process.Start(start))
            {
                string output = start.RedirectStandardOutput ? process.StandardOutput.ReadToEnd() : null;
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// Waits while nginx answers 502 (the FastCGI server is still starting).
        /// </summary>
        private static HttpStatusCode Get(int port, string path, string cookie, out string body, out string location)
        {
            for (int attempt = 0; ; attempt++)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + path);
                request.AllowAutoRedirect = false;
                request.Timeout = 120000;
                if (cookie != null)
                    request.Headers["Cookie"] = cookie;
                HttpWebResponse response;
                try
                {
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    response = (HttpWebResponse)ex.Response;
                }
                using (response)
                {
                    body = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    location = response.Headers["Location"];
                    if (response.StatusCode != HttpStatusCode.BadGateway || attempt == 60)
                        return response.StatusCode;
                }
                Thread.Sleep(1000);
            }
        }
    }

    [Collection("App services")]
    public class CsrfGuardTests
    {
        /// <summary>
        /// Each request starts with CsrfGuard.Initialize: the project database manager stays, the
        /// metadata schema is made anew over it.
        /// </summary>
        [Fact]
        public void Initialize_KeepsTheDatabaseManagerForTheNextRequest()
        {
            using (TestDatabase db = new TestDatabase())
            {
                AppServices.Start(db.Manager);
                Singleton<DatabaseManager>.GetInstance();
                // The site's folder, as the ASP.NET host gives it to the application's domain.
                AppDomain.CurrentDomain.SetData(".appPath", AppServices.Folder);
                HttpContext.Current = new HttpContext(new SimpleWorkerRequest("/", AppServices.Folder, "Servers", "", TextWriter.Null));
                try
                {
                    CsrfGuard.Initialize();
                    Assert.True(Singleton<DatabaseManager>.IsCreated);
                    Assert.False(Singleton<MetadataSchema>.IsCreated);
                }
                finally
                {
                    HttpContext.Current = null;
                }
            }
        }
    }
}
