/*
 * Serves an ASP.NET inventory web interface. Each request is routed by its path relative to the
 * application root. ProcessRequest runs every request under one type-wide lock. On first use it
 * installs AppDomain hooks and a watchdog thread, then hands the request to
 * ProcessRequestAssumeLock. That method serves embedded resources, stored item blobs, the index
 * page, stylesheets, device lookups and the login page, and otherwise renders template nodes as
 * XML, PDF, CSV or XLSX. The watchdog and requests share a static counter: the thread raises it
 * each second and requests reset it, so the domain unloads after roughly 60 seconds without
 * request activity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.Xsl;

using App.Bootstrap;
using App.Import;
using App.Storage.Xml;
using b;
using DataAccess;
using Expressions;
using Reporting;
using Sql;
using WebUI;

namespace Renlaza.Inventory.WebInterface
{
    /// <summary>
    /// Holds no instance fields, so all shared state lives in the static fields below and is
    /// guarded by the lock in ProcessRequest.
    /// </summary>
    public class Handler : IHttpHandler
    {
        /// <summary>
        /// Static and set only inside the lock, so the AppDomain hooks and the watchdog thread are
        /// installed once per AppDomain, however many handler instances exist.
        /// </summary>
        private static bool _unloadReset = false;
        private static ThreadStart _unloadThread;
        /// <summary>
        /// Seconds counted by the watchdog since the last reset. The watchdog thread changes it
        /// outside the lock, and requests set it to 0 inside the lock.
        /// </summary>
        private static int _testUnloadCounter = 0;

        /// <summary>
        /// True lets ASP.NET hand one instance to many requests; the instance carries no
        /// per-request state.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Locking on the type serializes every request across all instances, which the static
            // fields and ProcessRequestAssumeLock depend on.
            lock (typeof(Handler))
            {
                if (Handler._unloadReset == false)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += delegate(object sender, ResolveEventArgs args)
                    {
                        String partialAssemblyName = args.Name;
                        String partialName = partialAssemblyName.Split(',')[0].Trim() + ".dll";
                        string assemblyPath = Path.Combine(Path.Combine(context.Request.PhysicalApplicationPath, "bin"), partialName);
                        if (File.Exists(assemblyPath))
                        {
                            return Assembly.LoadFile(assemblyPath);
                        }
                        return null;
                    };

                    // Stores a named flag in the AppDomain's data table, where code can read it by
                    // that name.
                    AppDomain.CurrentDomain.SetData("XMLEnableEntitybodyParsing", true);

                    // On domain unload, shared services are shut down; any exception is swallowed
                    // so it cannot disturb the unload.
                    AppDomain.CurrentDomain.DomainUnload += new EventHandler(
                        delegate(Object sender, EventArgs e)
                        {
                            try
                            {
                                AppBootstrap.ShutdownServices();
                            }
                            catch
                            {
                            }
                        }
                        );

                    Handler._unloadReset = true;

                    // Watchdog body: it sleeps one second per pass and increments the counter, and
                    // once the counter reaches 60 it unloads the AppDomain. The thread is started
                    // only once, so after that unload no new watchdog runs in this domain.
                    Handler._unloadThread = delegate
                    {
                        while (Handler._testUnloadCounter < 60)
                        {
                            Thread.Sleep(1000);
                            Handler._testUnloadCounter++;
                            Console.WriteLine("Seconds until app unloading is to begin: {0}", Handler._testUnloadCounter);
                        }
                        HttpRuntime.UnloadAppDomain();
                    };

                    Thread testPlugInUnload = new Thread(Handler._unloadThread);
                    testPlugInUnload.Start();
                }

                try
                {
                    // Resetting before and after the call restarts the 60-second count at both
                    // ends of a request.
                    _testUnloadCounter = 0;

                    ProcessRequestAssumeLock(context);

                    _testUnloadCounter = 0;
                }
                catch (Exception ex)
                {
                    // Every exception is logged. A ThreadAbortException is not rethrown here, but
                    // the runtime raises it again at the end of the catch block anyway. Any other
                    // exception unloads the AppDomain and is rethrown so ASP.NET still reports it.
                    Console.WriteLine(describeException(ex));
                    if (!(ex is ThreadAbortException))
                    {
                        HttpRuntime.UnloadAppDomain();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// NoInlining keeps this call a distinct frame in stack traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string describeException(Exception ex)
        {
            return ExceptionReport.BuildReport(ex);
        }

        /// <summary>
        /// Must be called with the Handler type lock held. Each branch below writes a complete
        /// response and returns, so the first path test that matches decides the request.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ProcessRequestAssumeLock(HttpContext context)
        {
            //
            // make sure MONO can generate well-formed input:
            //
            PropertyInfo mApplicationRuntime = context.GetType().GetProperty("ApplicationRuntime", BindingFlags.NonPublic | BindingFlags.Instance);
            // Reaches the context's non-public ApplicationRuntime and sets its ResponseEncoding to
            // UTF-8. If either property is absent on the running platform, the step is skipped.
            if (mApplicationRuntime != null)
            {
                object applicationRuntime = mApplicationRuntime.GetValue(context, null);
                PropertyInfo mResponseEncoding = applicationRuntime.GetType().GetProperty("ResponseEncoding", BindingFlags.NonPublic | BindingFlags.Instance);
                if (mResponseEncoding != null)
                {
                    mResponseEncoding.SetValue(applicationRuntime, Encoding.UTF8, null);
                }
            }

            Console.WriteLine(context.Request.Url);

            // Runs on every request, before any CsrfGuard.ValidateRequest call below.
            CsrfGuard.Initialize();

            string exchangeURI = UrlUtil.NormalizeUrlPath(context.Request.Path);

            // check that we are on the correct portion of our web site.
            if (context.Request.ApplicationPath != "/")
            {
                // A trailing slash is added to both sides so that "/inv2/x" is not taken as inside
                // "/inv". For example, with application path "/inv", "/inv/Resource/a.png" becomes
                // "/Resource/a.png". A path outside the application throws, and the catch in
                // ProcessRequest then unloads the domain.
                if (UrlUtil.EnsureTrailingSlash(exchangeURI).StartsWith(UrlUtil.EnsureTrailingSlash(context.Request.ApplicationPath)))
                {
                    exchangeURI = UrlUtil.NormalizeUrlPath(exchangeURI.Substring(context.Request.ApplicationPath.Length));
                }
                else
                {
                    throw new Exception(String.Format("exchangeUri ('{0}') is not relative to application path ('{1}')", exchangeURI, context.Request.ApplicationPath));
                }
            }

            // Resource responses are marked publicly cacheable for 24 hours.
            if (exchangeURI.StartsWith("/Resource/"))
            {
                context.Response.Cache.SetExpires(DateTime.Now.AddHours(24));
                context.Response.Cache.SetCacheability(HttpCacheability.Public);

                // The name follows the 10-character prefix.
                string source = exchangeURI.Substring(10);
                // Slashes become backslashes before URL-decoding, so "/Resource/Icons/a%20b.png"
                // yields "Icons\a b.png".
                source = HttpUtility.UrlDecode(source.Replace("/", "\\"));

                using (Stream resourceStream = Singleton<DataStore>.GetInstance().OpenResource(source, GetType().Assembly))
                {
                    string extension;

                    // The content type is always "image/" followed by the lowercased return value
                    // of SplitAtLast on the name at its last dot.
                    context.Response.ContentType = "image/" + Helpers.SplitAtLast(source, '.', out extension).ToLower(CultureInfo.InvariantCulture);
                    // If the data store has no such resource, ReportOptions.WriteResource writes
                    // it into memory instead. The stream is rewound before copying because writing
                    // leaves the position at the end.
                    if (resourceStream == null)
                    {
                        MemoryStream ms = new MemoryStream();
                        ReportGenerator.ReportOptions.WriteResource(source, ms);
                        ms.Seek(0, SeekOrigin.Begin);

                        Helpers.CopyStream(ms, context.Response.OutputStream);
                    }
                    else
                    {
                        Helpers.CopyStream(resourceStream, context.Response.OutputStream);
                    }
                }
                return;
            }
            if (exchangeURI.StartsWith("/GetItem/"))
            {
                // If validation fails, nothing more is written here; the response is whatever
                // ValidateRequest left.
                if (!CsrfGuard.ValidateRequest(context))
                {
                    return;
                }

                context.Response.Cache.SetCacheability(HttpCacheability.Private);

                context.Response.ContentType = "application/x-inventory-item";

                // A missing GUID parameter gives Guid.Empty. A malformed one makes the Guid
                // constructor throw, which reaches the catch in ProcessRequest.
                Guid itemGuid = context.Request.QueryString.Get("GUID") != null ? new Guid(context.Request.QueryString.Get("GUID")) : Guid.Empty;

                DocumentRepository uploadDownloadData = new DocumentRepository(AppBootstrap.CurrentSession());
                // Loads documents whose PARENT equals the requested GUID, then looks that same
                // GUID up as a key among them.
                uploadDownloadData.LoadWhere("PARENT", itemGuid, null);
                if (uploadDownloadData.ContainsKey(itemGuid))
                {
                    Document itemData = uploadDownloadData.GetItem(itemGuid);
                    itemData.LoadData(AppBootstrap.CurrentSession());

                    using (MemoryStream blobStream = new MemoryStream(itemData.Data))
                    {
                        blobStream.Seek(0, SeekOrigin.Begin);
                        Helpers.CopyStream(blobStream, context.Response.OutputStream);
                    }

                    // Drops the loaded blob once it has been copied to the response.
                    itemData.ClearData();
                }
                else
                {
                    // Sets a custom reason phrase together with status 404.
                    context.Response.Status = "Object does not exist";
                    context.Response.StatusCode = 404;
                }
                return;
            }
            // An empty path and "/Index.aspx" are both served as the index page, cacheable for 24
            // hours.
            if (exchangeURI == "" || exchangeURI == "/Index.aspx")
            {
                context.Response.ContentType = "text/html";
                context.Response.Cache.SetExpires(DateTime.Now.AddHours(24));
                context.Response.Cache.SetCacheability(HttpCacheability.Public);

                // A physical file at the request path takes precedence over the embedded resource.
                if ( File.Exists(context.Request.PhysicalPath) )
                {
                    context.Response.WriteFile(context.Request.PhysicalPath);
                    return;
                }

                if (exchangeURI == "")
                {
                    exchangeURI = "/Index.aspx";
                }

                // The embedded resource name is the path without its leading slash, for example
                // "Index.aspx".
                string source = exchangeURI.Substring(1);

                using (Stream resourceStream = Singleton<DataStore>.GetInstance().OpenResource(source, GetType().Assembly))
                {
                    Helpers.CopyStream(resourceStream, context.Response.OutputStream);
                }
                return;
            }
            if (exchangeURI.StartsWith("/Transform/"))
            {
                XmlDocument styleSheetXml = new XmlDocument();

                // The name follows the 11-character prefix.
                string styleSheetResource = exchangeURI.Substring(11);
                // With no resolver, external references in the stylesheet are not fetched while
                // loading.
                styleSheetXml.XmlResolver = null;
                using (Stream xsltStream = Singleton<DataStore>.GetInstance().OpenResource(UrlUtil.CombineUrl("WebInterface/Style/", styleSheetResource), GetType().Assembly))
                {
                    styleSheetXml.Load(xsltStream);

                    // If the stylesheet does not compile, Load throws, and the exception reaches
                    // the catch in ProcessRequest before anything is saved.
                    XslTransform transform = new XslTransform();
                    // The transform is loaded against the request context. The stylesheet document
                    // itself is then written out as the response.
                    // Loading the stylesheet checks that it compiles.
                    transform.Load(styleSheetXml);

                    styleSheetXml.Save(context.Response.OutputStream);
                }
                return;
            }
            // Looks up a Device by Name and, when the value looks like a hardware address, also by
            // MacAddress. It then redirects to the matching node in the template tree, or to the
            // root when there is no match.
            if (exchangeURI.StartsWith("/ViewItem/"))
            {
                // The value follows the 10-character prefix.
                string searchValue = exchangeURI.Substring(10);

                // This session is disposed in the finally block on every exit path, including
                // exceptions.
                DbSession viewTable = AppBootstrap.OpenSession("VueCategory");
                try
                {
                    UrlResolver output = new UrlResolver();
                    output.BaseName = UrlUtil.EnsureTrailingSlash(context.Request.ApplicationPath);
                    output.IncludeAll = true;
                    output.BasePath = output.BaseName;
                    output.RootNode = Singleton<TemplateProcessor>.GetInstance().GetRoot();

                    SqlCondition condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef("Name"), new ConstantValue(searchValue));

                    // Colons and hyphens are stripped. If exactly 12 hex digits remain, the value
                    // is rebuilt with a hyphen before every even index after 0, so
                    // "00:1a:2B:3c:4D:5e" becomes "00-1a-2B-3c-4D-5e". Letter case is kept as
                    // given.
                    string hardwareAddress = searchValue.Replace(":", "").Replace("-", "");
                    if (hardwareAddress.Length == 12 && Regex.Match(hardwareAddress, "^[0-9A-Fa-f]{12}$").Success)
                    {
                        StringBuilder formattedAddress = new StringBuilder();
                        for (int index = 0; index < 12; index++)
                        {
                            if (index > 0 && index % 2 == 0)
                            {
                                formattedAddress.Append("-");
                            }
                            formattedAddress.Append(hardwareAddress[index]);
                        }
                        // The Name test and the MacAddress test are joined with SortOrder.Or, so a
                        // row matching either one qualifies.
                        condition = new BinaryCondition(SortOrder.Or, condition, new BinaryExpression(FilterOperator.Equal, new ColumnRef("MacAddress"), new ConstantValue(formattedAddress.ToString())));
                    }

                    // Selects GUID, ParentGUID and DriveGUID from Device under the built
                    // condition.
                    SelectStatement select = new SelectStatement(
                        new SelectColumnCollection(new string[] { "GUID", "ParentGUID", "DriveGUID" }),
                        new DerivedTable("Device"),
                        condition);

                    DataTable result = viewTable.QueryTable((SqlNode)select);
                    // Only the first returned row is used.
                    if (result.Rows.Count > 0)
                    {
                        DataRow row = result.Rows[0];
                        Guid itemGuid = (Guid)row["GUID"];
                        Guid parentGuid = (Guid)row["ParentGUID"];
                        // A null DriveGUID chooses the container found by test2. Otherwise the
                        // container must satisfy test3 and have a PARENT equal to the row's
                        // ParentGUID.
                        bool withoutDrive = Convert.IsDBNull(row["DriveGUID"]);

                        // The search narrows in three steps: the device view node matching test,
                        // then the container inside it, then the node whose GUID equals the row's
                        // GUID. Each step calls FindFirst on the previous result.
                        INode deviceEntry = output.RootNode.FindFirst(null, new Predicate<INode>[] { test });
                        INode containerEntry;
                        if (withoutDrive)
                        {
                            containerEntry = deviceEntry.FindFirst(null, new Predicate<INode>[] { test2 });
                        }
                        else
                        {
                            containerEntry = deviceEntry.FindFirst(null, new Predicate<INode>[]
                            {
                                test3,
                                delegate(INode entry)
                                {
                                    return (Guid)entry.GetValue("PARENT") == parentGuid;
                                }
                            });
                        }
                        INode destinationNode = containerEntry.FindFirst(null, new Predicate<INode>[]
                        {
                            delegate(INode entry)
                            {
                                return (Guid)entry.GetValue("GUID") == itemGuid;
                            }
                        });

                        string redirectLocation = output.GetNodeUrl(destinationNode);
                        // The redirect is sent by setting the status line and RedirectLocation
                        // directly, without calling Response.Redirect.
                        context.Response.Status = "302 Temporarily Moved";
                        context.Response.RedirectLocation = redirectLocation;
                    }
                    else
                    {
                        context.Response.Status = "302 Temporarily Moved";
                        context.Response.RedirectLocation = output.GetNodeUrl(output.RootNode);
                    }
                }
                finally
                {
                    if (viewTable != null)
                    {
                        viewTable.Dispose();
                    }
                }
                return;
            }
            // The login page CsrfGuard redirects to: PageRequestHandler fills in the embedded form
            // and, for the right password, sets the access cookie and redirects back.
            if (exchangeURI == UrlUtil.CombineUrl(String.Empty, StringTable.Fragment97(), StringTable.Fragment98()))
            {
                context.Response.ContentType = "text/html";
                // The login page is never cached.
                context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                XmlDocument loginPage = new XmlDocument();
                // No resolver is set, so loading the page fetches no external DTDs or entities.
                loginPage.XmlResolver = null;
                using (Stream pageStream = Singleton<DataStore>.GetInstance().OpenResource("WebInterface/Login.xhtml", GetType().Assembly))
                {
                    loginPage.Load(pageStream);
                }
                // The password field is named as PageRequestHandler reads it.
                ((XmlElement)loginPage.GetElementsByTagName("input")[0]).SetAttribute("name", StringTable.Fragment87());
                // The page is written only when ProcessPage returns true; otherwise ProcessPage
                // has already produced the response.
                if (new PageRequestHandler().ProcessPage(context, loginPage))
                {
                    loginPage.Save(context.Response.Output);
                }
                return;
            }
            // Every remaining path requires a valid CSRF check. If it fails, nothing is written
            // here.
            if (CsrfGuard.ValidateRequest(context))
            {
                context.Response.ContentEncoding = Encoding.UTF8;

                // Set up content type.
                context.Response.ContentType = "application/xml";

                // Set the formatting
                XmlTextWriter xmlWriter = new XmlTextWriter(context.Response.Output);
                // The XML output is indented, and the writer wraps the response's text output.
                xmlWriter.Formatting = Formatting.Indented;

                // URLs for nodes are built relative to the application path with a trailing slash,
                // the same way as in the ViewItem branch.
                UrlResolver output = new UrlResolver();
                output.BaseName = UrlUtil.EnsureTrailingSlash(context.Request.ApplicationPath);
                output.IncludeAll = true;
                output.BasePath = output.BaseName;
                output.RootNode = Singleton<TemplateProcessor>.GetInstance().GetRoot();
                // The path without its leading slash selects the node key from the template root.
                IList<INode> sourceItems = TemplateProcessor.GetNodeKey(output.RootNode, exchangeURI.Length > 0 ? exchangeURI.Substring(1) : null);

                string itemUniqueSetting = context.Request.QueryString.Get("UID");
                string portalViewId = context.Request.QueryString.Get("ViewID");
                string renderFormat = context.Request.QueryString.Get("render");
                // The sort key comes from the renderType parameter, and Helpers.ToBoolean reads
                // the descending flag from gradiantAlpha.
                output.SortKey = context.Request.QueryString.Get("renderType");
                output.SortDescending = Helpers.ToBoolean(context.Request.QueryString.Get("gradiantAlpha"));

                // The export name is the last URL segment with invalid file-name characters
                // replaced by '_'. An empty result falls back to "Inventory".
                string importName = Helpers.ReplaceInvalidFileNameChars(context.Request.Url.Segments.Length > 0 ? context.Request.Url.Segments[context.Request.Url.Segments.Length - 1] : "Inventory", '_');

                if (String.IsNullOrEmpty(importName))
                {
                    importName = "Inventory";
                }

                // Three modes, in this order: a render parameter exports a file; UID together with
                // ViewID redirects and evaluates a rule; otherwise the nodes are written as XML.
                if (!String.IsNullOrEmpty(renderFormat))
                {
                    // ViewGUIDs is split on commas. For each id in turn, children of the first
                    // source node whose ViewGUID string equals it are added once each, compared
                    // ordinally. The filtered list replaces sourceItems, so CSV and XLSX then use
                    // its first child, and an empty result leaves the list empty.
                    string availableViewIds = context.Request.QueryString.Get("ViewGUIDs");
                    if (!String.IsNullOrEmpty(availableViewIds))
                    {
                        List<INode> filteredItems = new List<INode>();
                        string[] searchedViews = availableViewIds.Split(',');
                        foreach (string searchedView in searchedViews)
                        {
                            foreach (INode inventoryEntry in sourceItems[0])
                            {
                                String inventoryViewId = inventoryEntry.GetValue("ViewGUID") as String;
                                if (String.Equals(inventoryViewId, searchedView) && !filteredItems.Contains(inventoryEntry))
                                {
                                    filteredItems.Add(inventoryEntry);
                                }
                            }
                        }
                        sourceItems = filteredItems;
                    }

                    // NameComparer.A is checked against "pdf", "csv" and "xlsx" in turn. Any other
                    // format throws ArgumentException.
                    if (NameComparer.A(renderFormat, "pdf"))
                    {
                        context.Response.Cache.SetCacheability(HttpCacheability.Private);
                        context.Response.ContentType = "application/pdf";

                        ReportPrinter output_services = new ReportPrinter();
                        using (MemoryStream ms = new MemoryStream())
                        {
                            string reportScale = context.Request.QueryString.Get("reportScale");
                            // The scale defaults to 10. A failed TryParse sets it to 0, which then
                            // fails the 6 to 24 range check: "12" passes, while "abc" and "30"
                            // throw.
                            double pscale = 10;
                            if (!String.IsNullOrEmpty(reportScale))
                            {
                                double.TryParse(reportScale, out pscale);
                            }
                            if (pscale > 24 || pscale < 6)
                            {
                                throw new ArgumentOutOfRangeException("Property 'pscale' has to be between 6pt and 24pt");
                            }
                            output_services.PrintToStream(sourceItems, importName, pscale, ms);
                            // The memory stream is rewound so the copy starts at the beginning of
                            // the generated PDF.
                            ms.Position = 0;
                            Helpers.CopyStream(ms, context.Response.OutputStream);
                        }
                    }
                    else if (NameComparer.A(renderFormat, "csv"))
                    {
                        context.Response.AddHeader("Content-Disposition", "attachment; filename=" + importName + ".csv");
                        context.Response.Cache.SetCacheability(HttpCacheability.Private);
                        context.Response.ContentType = "text/csv";

                        // Without a listSeparator parameter, the current culture's list separator
                        // is used, for example "," under en-US.
                        string listSeparator = context.Request.QueryString.Get("listSeparator");
                        if (String.IsNullOrEmpty(listSeparator))
                        {
                            listSeparator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                        }
                        CsvWriter csvWriter = new CsvWriter( sourceItems[0] );
                        csvWriter.SetSeparator( listSeparator );
                        // Disposing the StreamWriter flushes the CSV and also closes the response
                        // output stream.
                        using (StreamWriter responseWriter = new StreamWriter(context.Response.OutputStream, Encoding.Default))
                        {
                            csvWriter.WriteCsv( responseWriter );
                        }
                    }
                    else if (NameComparer.A(renderFormat, "xlsx"))
                    {
                        context.Response.AddHeader("Content-Disposition", "attachment; filename=" + importName + ".xlsx");
                        context.Response.Cache.SetCacheability(HttpCacheability.Private);
                        context.Response.ContentType = "application/xlsx";

                        // Rebuilds the same sanitized name as importName, and passes it with an
                        // ".xlsx" suffix as the generated file's name.
                        StringBuilder importNamePathSafe = new StringBuilder(Helpers.ReplaceInvalidFileNameChars(context.Request.Url.Segments.Length > 0 ? context.Request.Url.Segments[context.Request.Url.Segments.Length - 1] : "Inventory", '_'));
                        if (importNamePathSafe.Length == 0)
                        {
                            importNamePathSafe.Append("Inventory");
                        }
                        ReportGenerator excelSevices = new ReportGenerator();
                        // As with CSV, disposing this writer flushes it and closes the response
                        // output stream.
                        using (StreamWriter outputstream = new StreamWriter(context.Response.OutputStream, Encoding.Default))
                        {
                            excelSevices.Generate(new INode[] { sourceItems[0] }, importName, importNamePathSafe.ToString() + ".xlsx", outputstream);
                        }
                    }
                    else
                    {
                        throw new ArgumentException(String.Format("Unsupported render format : {0}", renderFormat), "render");
                    }
                }
                else if (!String.IsNullOrEmpty(itemUniqueSetting) && !String.IsNullOrEmpty(portalViewId))
                {
                    // If no node matches the path, nothing is written in this mode.
                    if (sourceItems.Count > 0)
                    {
                        INode selectedEntry = sourceItems[0];

                        // The redirect header is set first, but the matching rules are still
                        // evaluated and may write through xmlWriter into the same response.
                        context.Response.Status = "302 Temporarily Moved";
                        context.Response.AddHeader("Location", output.GetNodeUrl(selectedEntry));

                        foreach (LabelHolder entry in Singleton<TemplateProcessor>.GetInstance().ResolveNode(selectedEntry, false))
                        {
                            RuleNode table = entry as RuleNode;
                            if (table != null)
                            {
                                NavigationView httpCallBack = new NavigationView(xmlWriter, context, output);

                                // A rule is evaluated only when both its text's name matches
                                // ViewID and its own name matches UID.
                                if (NameComparer.A(table.GetText().GetName(), portalViewId)
                                    && NameComparer.A(table.Name(), itemUniqueSetting))
                                {
                                    table.Evaluate(httpCallBack);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Create all of the items in the plain vanila way ...
                    ReportGenerator services = new ReportGenerator();
                    // Default mode: ReportGenerator writes all selected nodes as one XML document
                    // through the indented writer.
                    services.WriteDocument(xmlWriter, sourceItems, output);
                }
            }
        }

        private static bool test(INode table)
        {
            // Matches the device view node used in the ViewItem branch. The unboxing cast requires
            // ViewGUID to hold a Guid.
            return (Guid)table.GetValue("ViewGUID") == new Guid(@"E6F49A57-6017-48AC-B97C-F1618A0AD16B");
        }

        private static bool test2(INode table)
        {
            // Selects the container view used for devices whose DriveGUID is null.
            return (Guid)table.GetValue("ViewGUID") == new Guid(@"0213E823-5A45-4D17-B08E-8F7AF01ED4CD");
        }

        private static bool test3(INode table)
        {
            // Selects the container view used for devices that have a drive; the ViewItem branch
            // pairs it with a PARENT check.
            return (Guid)table.GetValue("ViewGUID") == new Guid(@"02902909-69BF-4CA3-B453-46456609DA53");
        }
    }
}
