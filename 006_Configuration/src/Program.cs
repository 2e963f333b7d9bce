/*
 * Runs a command-line maintenance tool. Main first checks whether a console is attached, then
 * parses the arguments into an option map, registers the data store, boots the application, and
 * acts on whichever option keys are present. Some options end the run as soon as they finish: the
 * assembly scan, the string scan, merge and export, the clear, and the two signing options. The
 * rest run one after another, so a single call can combine several. _ResolveGuid turns a user
 * argument into GUIDs, and _InterpetRow and _LogProgress draw progress lines on the console. Both
 * progress helpers read the shared _isNoGUI flag, which Main sets before anything else runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using App.Bootstrap;
using App.Catalog;
using App.Import;
using App.Storage.Xml;
using b;
using DataAccess;
using Expressions;
using Reporting;
using Sql;

namespace Configuration
{
    internal class Program
    {
        /// <summary>
        /// Main sets this when reading Console.CursorVisible throws. The progress helpers check it
        /// before using the cursor position, buffer width or window width, so they make none of
        /// those console calls when the probe failed.
        /// </summary>
        private static bool _isNoGUI;

        /// <summary>
        /// Progress callback wrapped in a ColumnComparison for long-running checks and imports. It
        /// only renders the row and returns false in both paths.
        /// </summary>
        private static bool _InterpetRow(int rowIndex, string key, string value)
        {
            // Without a console, the progress rows are not written at all.
            if (_isNoGUI)
            {
                return false;
            }

            // Builds the row from the row index, key and value using the format string from the
            // table.
            var row = string.Format(StringTable.StringValue027(), rowIndex, key, value);

            // The counter starts at the row's initial length and rises by one each pass, so the
            // loop appends (BufferWidth − 1 − length) copies of the padding string, whatever that
            // string's length. With a buffer 80 wide and a 30-character row, it appends 49 copies.
            // A row that already reaches BufferWidth − 1 gets none.
            for (var i = row.Length; i < (Console.BufferWidth - 1); i++)
            {
                row += StringTable.StringValue028();
            }

            Console.WriteLine(row);
            // Moves the cursor back up to the row just written. The next progress row, or the next
            // console output, is then written over it instead of scrolling.
            Console.SetCursorPosition(0, Console.CursorTop - 1);
            return false;
        }

        /// <summary>
        ///     implements the log progress.
        /// </summary>
        ///
        /// <param name="row">  The row. </param>
        private static void _LogProgress(string row)
        {
            // With a console, the text is padded with spaces to the window width so it covers the
            // progress row that _InterpetRow left under the cursor. Without a console, the text is
            // written as it is.
            if (!_isNoGUI)
            {
                // The loop has an empty body. Each pass adds one space until the length reaches
                // WindowWidth, and text that is already that long is left unchanged.
                for (; row.Length < Console.WindowWidth; row += ' ')
                {
                }
            }

            Console.WriteLine(row);
        }

        /// <summary>
        /// Turns user text into GUIDs. Text that parses as a GUID gives a one-item list at once.
        /// Any other text is looked up in a table, and the matching rows' GUID column is returned.
        /// The method prints an error and returns null when nothing matches, or when several rows
        /// match and allowMultipleGuids is false. Callers must check for null.
        /// </summary>
        private static IList<Guid> _ResolveGuid(String userSuppliedString, bool allowMultipleGuids)
        {
            IList<Guid> matchingGuids = new List<Guid>();

            // new Guid(string) throws for text that is not a GUID. The catch lets that text fall
            // through to the table lookup below.
            try
            {
                var parsedGuid = new Guid(userSuppliedString);
                matchingGuids.Add(parsedGuid);
                return matchingGuids;
            }
            catch (Exception)
            {
                //NOP
            }

            // The query selects one GUID column from the table named by StringValue031, keeping
            // the rows whose StringValue030 column equals the user text exactly.
            var searchFields = new SelectColumnCollection();
            searchFields.Add(new SelectColumn(new ColumnRef(StringTable.StringValue029())));
            SqlCondition filter = new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.StringValue030()), new ConstantValue(userSuppliedString));

            var selectExpr = new SelectStatement(searchFields, new DerivedTable(StringTable.StringValue031()), filter);

            // Runs on the session that AppBootstrap currently holds.
            var potentialGuids = AppBootstrap.CurrentSession().QueryTable(selectExpr);

            if (potentialGuids.Rows.Count == 0)
            {
                Console.Error.WriteLine(string.Format(StringTable.StringValue032(), userSuppliedString));
                return null;
            }

            // For example, three matching rows without the allow-multiple flag print the count 3
            // and return null. With the flag, all three GUIDs are returned.
            if (potentialGuids.Rows.Count > 1 && !allowMultipleGuids)
            {
                Console.Error.WriteLine(string.Format(StringTable.StringValue033(), potentialGuids.Rows.Count));
                return null;
            }

            foreach (DataRow row in potentialGuids.Rows)
            {
                // The cast unboxes the column value, so a DBNull or any non-Guid value throws
                // InvalidCastException, which goes to Main's outer catch.
                matchingGuids.Add((Guid) row[StringTable.StringValue029()]);
            }

            return matchingGuids;
        }

        /// <summary>
        ///     Main entry-point for this function
        /// </summary>
        ///
        /// <param name="args"> An array of application-provided arguments. </param>
        [STAThread]
        private static void Main(string[] args)
        {
            // Reading Console.CursorVisible is used as a probe. If the read throws, _isNoGUI is
            // set and the progress helpers skip their console calls.
            try
            {
                var cio = Console.CursorVisible;
            }
            catch
            {
                _isNoGUI = true;
            }

            // Maps each option name to the values that follow it on the command line.
            IDictionary<string, StringCollection> argsOptionList;

            try
            {
                // An empty command line is handled like a parse error. The exception carries
                // StringValue004 and leads to the usage text below.
                if (args.Length == 0)
                {
                    throw new B.CommandLineException(StringTable.StringValue004());
                }

                var onlyCommandName = StringTable.StringValue034();
                // A B.CommandLineException thrown here goes to the catch below.
                argsOptionList = B.CommandLine.Parse(args, onlyCommandName);
            }

            catch (B.CommandLineException exception)
            {
                // Prints the error and the usage lines, then returns. This happens before
                // DataStore.Register and outside the try/finally, so AppBootstrap.RegisterServices
                // is not called on this path.
                Console.WriteLine(exception.Message);
                Console.WriteLine();

                Console.WriteLine(StringTable.StringValue035());
                Console.WriteLine(StringTable.StringValue036());
                Console.WriteLine(StringTable.StringValue037());
                Console.WriteLine(StringTable.StringValue038());
                Console.WriteLine(StringTable.StringValue039());
                Console.WriteLine(StringTable.StringValue040());
                Console.WriteLine(StringTable.StringValue041());
                Console.WriteLine(StringTable.StringValue042());
                Console.WriteLine(StringTable.StringValue043());
                Console.WriteLine(StringTable.StringValue044());
                Console.WriteLine(StringTable.StringValue045());

                return;
            }

            // Runs outside the outer try. An exception here leaves Main without going through
            // E.ErrorPrinter or the finally block.
            DataStore.Register();

            try
            {
                try
                {
                    // Boots the application before any option is handled. Every option below
                    // depends on what this sets up.
                    AppBootstrap.RunWithMode(false);

                    if (argsOptionList.ContainsKey(StringTable.StringValue046()))
                    {
                        // Collects each type in the loaded assembly that has at least one member
                        // carrying an attribute whose type name starts with StringValue047. The
                        // Contains check keeps each type once, even when several members match.
                        var attributeTypes = new List<Type>();
                        var asm = Assembly.LoadFrom(argsOptionList[StringTable.StringValue046()][0]);
                        // GetTypes throws ReflectionTypeLoadException when some types cannot be
                        // loaded. That exception goes to the outer catch.
                        foreach (var type in asm.GetTypes())
                        {
                            // GetMembers() with no binding flags lists public members only, so
                            // attributes on non-public members are not seen.
                            foreach (MemberInfo info in type.GetMembers())
                            {
                                foreach (var attr in info.GetCustomAttributes(false))
                                {
                                    // GetCustomAttributes(false) leaves out inherited attributes.
                                    // The test compares the attribute's simple type name, not its
                                    // full name.
                                    if (attr.GetType().Name.StartsWith(StringTable.StringValue047()) && !attributeTypes.Contains(type))
                                    {
                                        attributeTypes.Add(type);
                                    }
                                }
                            }
                        }

                        // The argument string is StringValue048, then the assembly path, then
                        // StringValue049, then one StringValue050 plus full type name for each
                        // collected type, in the order found. For example, two matching types add
                        // two segments.
                        var cliArguments = new StringBuilder();
                        cliArguments.Append(StringTable.StringValue048()).Append(argsOptionList[StringTable.StringValue046()][0]);
                        cliArguments.Append(StringTable.StringValue049());

                        foreach (var type in attributeTypes)
                        {
                            cliArguments.Append(StringTable.StringValue050() + type.FullName);
                        }

                        var process = new Process();
                        process.StartInfo = new ProcessStartInfo(StringTable.StringValue051(), cliArguments.ToString());
                        // Main blocks until the launched process exits, then returns without
                        // running any other option.
                        process.Start();
                        process.WaitForExit();

                        return;
                    }


                    if (argsOptionList.ContainsKey(StringTable.StringValue052()))
                    {
                        // previousSettings holds the value to write back if re-registration fails.
                        // The settings object passed to the form is the one saved when the user
                        // clicks OK.
                        var previousSettings = (ConnectionSettings) Singleton<DataStore>.GetInstance().GetSetting(StringTable.StringValue053(), typeof(ConnectionSettings));
                        var settings = (ConnectionSettings) Singleton<DataStore>.GetInstance().GetSetting(StringTable.StringValue053(), typeof(ConnectionSettings));
                        var settingsForm = new E.ConnectionSettingsForm();

                        settingsForm.SetSettings(settings);
                        if (settingsForm.ShowDialog() == DialogResult.OK)
                        {
                            // After the new settings are stored, the services are registered again
                            // and the metadata schema is reset, so the commands that follow work
                            // from the new connection.
                            Singleton<DataStore>.GetInstance().SetSetting(StringTable.StringValue053(), settings);
                            try
                            {
                                AppBootstrap.RegisterServices();
                                Singleton<MetadataSchema>.Reset();
                            }
                            catch
                            {
                                // Restores the earlier settings if either step fails. The bare
                                // throw keeps the original stack trace on its way to the outer
                                // catch.
                                Singleton<DataStore>.GetInstance().SetSetting(StringTable.StringValue053(), previousSettings);
                                throw;
                            }
                        }
                        else
                        {
                            // Cancelling the dialog ends the run. After OK, execution goes on to
                            // the options below.
                            return;
                        }
                    }


                    if (argsOptionList.ContainsKey(StringTable.StringValue054()))
                    {
                        // This option needs two values. The first is a list of directories
                        // separated by ';', and the second is the target passed to SaveStrings.
                        // With fewer values, the StringCollection indexer throws
                        // ArgumentOutOfRangeException, which goes to the outer catch.
                        var cs = argsOptionList[StringTable.StringValue054()][0];
                        var cn = argsOptionList[StringTable.StringValue054()][1];

                        var records = new NamedItemCollection();

                        // All directories are scanned into one collection. For example, "a;b"
                        // scans a and then b, and their records are saved together.
                        foreach (var target in cs.Split(';'))
                        {
                            ScriptLoader.ScanDirectory(target, records);
                        }

                        StringLocalizer.SaveStrings(cn, StringTable.StringValue004(), records);

                        return;
                    }


                    if (argsOptionList.ContainsKey(StringTable.StringValue055()))
                    {
                        // Takes four values in order: source path, base path, target path and
                        // merge name.
                        var sourcePath = argsOptionList[StringTable.StringValue055()][0];
                        var basePath = argsOptionList[StringTable.StringValue055()][1];
                        var targetPath = argsOptionList[StringTable.StringValue055()][2];
                        var mergeName = argsOptionList[StringTable.StringValue055()][3];

                        var sourceRecords = new NamedItemCollection();
                        var mergedRecords = new NamedItemCollection();
                        var baseRecords = new NamedItemCollection();

                        StringLocalizer.LoadStrings(sourcePath, sourceRecords);
                        // StringValue056 works as a marker for "no base". In that case baseRecords
                        // stays empty when it is passed to MergeRecords.
                        if (basePath != StringTable.StringValue056())
                        {
                            StringLocalizer.LoadStrings(basePath, baseRecords);
                        }

                        ScriptLoader.MergeRecords(sourceRecords, baseRecords, mergedRecords, mergeName);
                        StringLocalizer.SaveStrings(targetPath, mergeName, mergedRecords);

                        return;
                    }


                    if (argsOptionList.ContainsKey(StringTable.StringValue057()))
                    {
                        var results = new NamedItemCollection();

                        // Loads the strings from the first value. The second value is the output
                        // file, which new StreamWriter creates or overwrites.
                        StringLocalizer.LoadStrings(argsOptionList[StringTable.StringValue057()][0], results);

                        using (var exportStream = new StreamWriter(argsOptionList[StringTable.StringValue057()][1]))
                        {
                            foreach (ResourceGroup script in results)
                            {
                                // Groups whose key starts with StringValue058 are left out. Every
                                // other group writes each of its values' Text on its own line.
                                if (script.Key.StartsWith(StringTable.StringValue058()))
                                {
                                    continue;
                                }

                                foreach (ResourceValue ast in script.Values)
                                {
                                    exportStream.WriteLine(ast.Text);
                                }
                            }
                        }

                        return;
                    }


                    if (argsOptionList.ContainsKey(StringTable.StringValue059()))
                    {
                        // Runs ImportSession.ClearAll on the current session and ends the run.
                        ImportSession.ClearAll(AppBootstrap.CurrentSession());
                        return;
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue060()))
                    {
                        // Takes two values: the file to sign and the name of the key file. The key
                        // file name is resolved through DataStore.ResolveFile.
                        string filePath = argsOptionList[StringTable.StringValue060()][0], pemPrivateKeyFileName = argsOptionList[StringTable.StringValue060()][1];
                        var rsapk = new RSACryptoServiceProvider();
                        using (var sr = new StreamReader(Singleton<DataStore>.GetInstance().ResolveFile(pemPrivateKeyFileName)))
                        {
                            // FromXmlString expects an RSA key written as XML, so the key file
                            // must hold that format.
                            rsapk.FromXmlString(sr.ReadToEnd());
                        }

                        byte[] signed;

                        // FileMode.Open throws FileNotFoundException when the file is missing. The
                        // whole file is streamed into SignData, which uses SHA-1.
                        using (var input = new FileStream(filePath, FileMode.Open))
                        {
                            signed = rsapk.SignData(input, new SHA1CryptoServiceProvider());
                        }

                        // The Base64 signature is written in ASCII to a new file: the input path
                        // plus StringValue061. FileMode.Create overwrites an existing signature
                        // file.
                        using (var output = new StreamWriter(new FileStream(filePath + StringTable.StringValue061(), FileMode.Create), Encoding.ASCII))
                        {
                            output.Write(Convert.ToBase64String(signed));
                        }

                        return;
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue062()))
                    {
                        string val = argsOptionList[StringTable.StringValue062()][0], pemPrivateKeyFileName = argsOptionList[StringTable.StringValue062()][1];
                        var rsapk = new RSACryptoServiceProvider();
                        using (var sr = new StreamReader(Singleton<DataStore>.GetInstance().ResolveFile(pemPrivateKeyFileName)))
                        {
                            rsapk.FromXmlString(sr.ReadToEnd());
                        }

                        // Signs the UTF-8 bytes of the first value with the same key handling and
                        // prints the Base64 signature to the console.
                        var signed = rsapk.SignData(Encoding.UTF8.GetBytes(val), new SHA1CryptoServiceProvider());

                        Console.WriteLine(Convert.ToBase64String(signed));

                        return;
                    }


                    // From here on, each option block runs when its key is present, in this order,
                    // and does not end the run. Before any of them, the metadata schema is reset
                    // between the two status messages.
                    Console.Write(StringTable.StringValue063());
                    Singleton<MetadataSchema>.Reset();
                    Console.WriteLine(StringTable.StringValue064());

                    if (argsOptionList.ContainsKey(StringTable.StringValue065()))
                    {
                        // The form's queries show the busy cursor through the UI service.
                        Renlaza.FXWF.GuiAbstractionWF.Register();
                        // ShowDialog blocks until the form closes. The options after it run only
                        // then.
                        var testForm = new SqlParserTestForm();
                        testForm.ShowDialog();
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue066()))
                    {
                        var objectName = argsOptionList[StringTable.StringValue066()][0];
                        var outputPath = argsOptionList[StringTable.StringValue066()][1];
                        // Looks up the node items for the object name under the TemplateProcessor
                        // root. The generator writes them to the output path, with StringValue067
                        // as the second argument and a null writer.
                        var items = TemplateProcessor.GetNodeKey(Singleton<TemplateProcessor>.GetInstance().GetRoot(), objectName);
                        var generator = new ReportGenerator();
                        generator.Generate(items, StringTable.StringValue067(), outputPath, (StreamWriter) null);
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue068()))
                    {
                        var objectName = argsOptionList[StringTable.StringValue068()][0];
                        var outputPath = argsOptionList[StringTable.StringValue068()][1];
                        // Same lookup as the generator option, but the items are printed to
                        // outputPath instead.
                        var items = TemplateProcessor.GetNodeKey(Singleton<TemplateProcessor>.GetInstance().GetRoot(), objectName);
                        var generator = new ReportPrinter();
                        generator.Print(items, StringTable.StringValue067(), outputPath);
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue069()))
                    {
                        var objectName = argsOptionList[StringTable.StringValue069()][0];
                        // Same lookup again, printed with a null path instead of a file.
                        var items = TemplateProcessor.GetNodeKey(Singleton<TemplateProcessor>.GetInstance().GetRoot(), objectName);
                        var generator = new ReportPrinter();
                        generator.Print(items, StringTable.StringValue067(), (string) null);
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue070()))
                    {
                        var store = new ImportSession();
                        // The presence of StringValue071 lets a name that matches several rows
                        // clear all of them. A null result means the error has already been
                        // printed, and nothing is cleared.
                        var guids = _ResolveGuid(argsOptionList[StringTable.StringValue070()][0], argsOptionList.ContainsKey(StringTable.StringValue071()));
                        if (guids != null)
                        {
                            // All GUIDs share one transaction, and transaction.Release() is called only
                            // after every GUID in the loop has been processed.
                            using (var transaction = new ScopedHandle(AppBootstrap.CurrentSession()))
                            {
                                foreach (var guid in guids)
                                {
                                    Console.WriteLine(string.Format(StringTable.StringValue072(), guid));
                                    // If ClearObject throws, the loop exits before
                                    // transaction.Release and the exception goes to the outer
                                    // catch.
                                    store.ClearObject(AppBootstrap.CurrentSession(), guid, false);
                                }

                                transaction.Release();
                            }
                        }
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue073()))
                    {
                        var manager = new ListGenRuleService();
                        var valueName = argsOptionList[StringTable.StringValue073()][1];
                        var valueText = argsOptionList[StringTable.StringValue073()][2];
                        // Takes three values: the target, the value name and the value text. The
                        // target is resolved like the clear option, and StringValue071 again
                        // allows multiple matches.
                        var guids = _ResolveGuid(argsOptionList[StringTable.StringValue073()][0], argsOptionList.ContainsKey(StringTable.StringValue071()));
                        if (guids != null)
                        {
                            foreach (var guid in guids)
                            {
                                Console.WriteLine(string.Format(StringTable.StringValue074(), guid, valueName));
                                // Each GUID is updated on its own, with no shared ScopedHandle as
                                // the clear option uses. The value is always stored as a string
                                // type.
                                manager.SetEntryValue(AppBootstrap.CurrentSession(), guid, valueName, ColumnDataType.StringType, (object) valueText);
                            }
                        }
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue075()))
                    {
                        var manager = new ListGenRuleService();
                        var name = argsOptionList[StringTable.StringValue075()][0];
                        // Removes the named entry with subtree scope. The boolean result chooses
                        // between the two messages printed.
                        if (manager.RemoveEntry(AppBootstrap.CurrentSession(), SearchScope.Subtree, name))
                        {
                            Console.WriteLine(string.Format(StringTable.StringValue076(), name));
                        }
                        else
                        {
                            Console.WriteLine(string.Format(StringTable.StringValue077(), name));
                        }
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue078()))
                    {
                        // Recursion is the default, and the option turns it off. (The flag is
                        // DatabaseExporter's compress flag: the file is compressed unless the
                        // option is given.)
                        var recursive = !argsOptionList.ContainsKey(StringTable.StringValue079());
                        // Exports to the path in the first value, reporting progress through
                        // _InterpetRow.
                        var checker = new DatabaseExporter();
                        var progress = new ProgressReporter(new ColumnComparison(_InterpetRow));
                        checker.Export(argsOptionList[StringTable.StringValue078()][0], recursive, progress);
                        // Writes the final message padded across the window, over the last
                        // progress row.
                        _LogProgress(StringTable.StringValue080());
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue081()))
                    {
                        var verifier = new ConfigImporter();
                        var progress = new ProgressReporter(new ColumnComparison(_InterpetRow));
                        // Without StringValue082 the mode stays Unloaded. The StringValue059 mode
                        // name also keeps Unloaded.
                        var mode = LoadState.Unloaded;
                        if (argsOptionList.ContainsKey(StringTable.StringValue082()))
                        {
                            // The mode name is lowercased with the invariant culture, so matching
                            // ignores case and does not depend on the machine's locale.
                            var modeName = argsOptionList[StringTable.StringValue082()][0].ToLower(CultureInfo.InvariantCulture);
                            if (modeName == StringTable.StringValue083())
                            {
                                mode = LoadState.Loading;
                            }
                            else if (modeName == StringTable.StringValue084())
                            {
                                mode = LoadState.Loaded;
                            }
                            else if (modeName == StringTable.StringValue085())
                            {
                                mode = LoadState.Failed;
                            }
                            else if (modeName != StringTable.StringValue059())
                            {
                                // Any other mode name is reported through the error format. The
                                // return skips all later options, though the finally block still
                                // runs.
                                Console.Error.WriteLine(StringTable.StringValue086(), modeName);
                                return;
                            }
                        }

                        // The presence of StringValue087 is passed as the last argument. The
                        // result object's ToString output goes to standard output.
                        var verifyResult = verifier.Import(argsOptionList[StringTable.StringValue081()][0], mode, progress, argsOptionList.ContainsKey(StringTable.StringValue087()));
                        Console.Out.WriteLine(verifyResult.ToString());
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue088()))
                    {
                        using (var reportStore = new ImportSession())
                        {
                            // ignoreErrors, set by StringValue089, decides whether failed scan
                            // results are stored and their request files handled, or only printed.
                            var ignoreErrors = argsOptionList.ContainsKey(StringTable.StringValue089());
                            var genPosJobQueueMask = (string) null;
                            if (argsOptionList.ContainsKey(StringTable.StringValue090()))
                            {
                                // StringValue090 supplies a mask of glob patterns separated by
                                // '|'. Without it, every job in the registry is scheduled.
                                genPosJobQueueMask = argsOptionList[StringTable.StringValue090()][0];
                            }

                            var genPosJobQueue = new ScanGroupRegistry();
                            genPosJobQueue.Reload();
                            // Shared by the result callbacks. Each callback's store insert and
                            // console output run under this lock, so callbacks on different
                            // threads take turns.
                            var syncLock = new object();
                            // (The scanning engine was made with a flag, false here; the stand-in
                            // ScanScheduler has no such setting.)
                            var genPosSkippedJob = new ScanScheduler();
                            var matched = false;

                            foreach (ScanJob2 genPosJobQueueJob in genPosJobQueue)
                            {
                                if (genPosJobQueueMask == null)
                                {
                                    // On the unmasked path, a ScanException from AddTask is not
                                    // caught here and goes to the outer catch.
                                    genPosSkippedJob.AddTask(new ScanTracker(genPosJobQueueJob));
                                    matched = true;
                                }
                                else
                                {
                                    foreach (var mask in genPosJobQueueMask.Split('|'))
                                    {
                                        // A pattern matches when it fits either the job name or
                                        // the Id formatted with StringValue091.
                                        if (!(Helpers.MatchGlobPattern(genPosJobQueueJob.Name, mask) ||
                                              Helpers.MatchGlobPattern(genPosJobQueueJob.Id.ToString(StringTable.StringValue091()), mask)))
                                        {
                                            continue;
                                        }

                                        try
                                        {
                                            // AddTask runs once for each pattern that matches. For
                                            // example, the mask "a*|*b" against a job named "ab"
                                            // adds two trackers for that job.
                                            genPosSkippedJob.AddTask(new ScanTracker(genPosJobQueueJob));
                                        }
                                        catch (ScanException ex)
                                        {
                                            // A ScanException on this path is logged against the
                                            // job Id through ImportSession.LogEntry, and the loop
                                            // moves on to the next pattern.
                                            ImportSession.LogEntry(AppBootstrap.CurrentSession(), DateTime.Now, App.Import.SelectionMode.Additive, null, genPosJobQueueJob.Id, Guid.Empty, null, ex.Message, ExceptionReport.BuildReport(ex));
                                        }

                                        // Set even when AddTask threw, so a job that matched but
                                        // failed to schedule still prevents the "nothing matched"
                                        // message.
                                        matched = true;
                                    }
                                }
                            }

                            if (!matched)
                            {
                                // Also printed when the registry is empty. Execution still goes on
                                // to register the result handler.
                                Console.Error.WriteLine(StringTable.StringValue092());
                            }

                            genPosSkippedJob.AddResultHandler(typeof(ScanResult2), null, new ResultCallback(delegate(ScanResult2 job)
                                                                            {
                                                                                // Null results are ignored before the lock is taken.
                                                                                if (job == null)
                                                                                {
                                                                                    return;
                                                                                }

                                                                                lock (syncLock)
                                                                                {
                                                                                    // A failed scan's state (f.fo.Failed) is read as ProcessingStage.Loading,
                                                                                    // one of the two states ScanManager discards; which one is not known.
                                                                                    if (job.ScanResultState != ProcessingStage.Loading)
                                                                                    {
                                                                                        return;
                                                                                    }

                                                                                    // The line starts with the job name and its error
                                                                                    // description. One suffix is added below, depending
                                                                                    // on ignoreErrors and how the store insert went.
                                                                                    var skStr = string.Format(StringTable.StringValue163(), job.Name, job.ErrorDescription);
                                                                                    if (!ignoreErrors)
                                                                                    {
                                                                                        // EndInsert(BeginInsert(...)) waits for the insert
                                                                                        // to finish, so its error can be read right away.
                                                                                        var dbRes = reportStore.EndInsert(reportStore.BeginInsert((ScanResultItem) job, null, null));

                                                                                        // LicenseException is tested first. It is also a
                                                                                        // non-null error, and testing it later would give it
                                                                                        // the generic error suffix instead of
                                                                                        // StringValue164.
                                                                                        if (dbRes.GetError() is App.Import.LicenseException)
                                                                                        {
                                                                                            skStr += StringTable.StringValue164();
                                                                                        }
                                                                                        else if (dbRes.GetError() != null)
                                                                                        {
                                                                                            skStr += string.Format(StringTable.StringValue165(), dbRes.GetError().Message);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            skStr += StringTable.StringValue166();
                                                                                        }

                                                                                        // After reporting, the request file is renamed with
                                                                                        // a suffix when the store returned an error other
                                                                                        // than ImportException or RejectedResult. Otherwise it is deleted. File
                                                                                        // errors are swallowed so that one file cannot stop
                                                                                        // reporting.
                                                                                        if (job.ScanRequest.IsRootedPath())
                                                                                        {
                                                                                            try
                                                                                            {
                                                                                                if (dbRes.GetError() != null && !(dbRes.GetError() is ImportException) && !(dbRes.GetError() is RejectedResult))
                                                                                                {
                                                                                                    // File.Move throws when the target name already
                                                                                                    // exists. The catch below swallows that, and the
                                                                                                    // request file stays where it was.
                                                                                                    File.Move(job.ScanRequest.GetTarget(), job.ScanRequest.GetTarget() + StringTable.StringValue167());
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    File.Delete(job.ScanRequest.GetTarget());
                                                                                                }
                                                                                            }
                                                                                            catch
                                                                                            {
                                                                                                //NOP. Don't care
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                    else if (job.Exception != null)
                                                                                    {
                                                                                        // When errors are ignored, nothing is stored. The
                                                                                        // exception message, if there is one, is appended
                                                                                        // after a StringValue028 separator.
                                                                                        skStr = skStr + StringTable.StringValue028() + job.Exception.Message;
                                                                                    }

                                                                                    // Printed while the lock is still held, so lines
                                                                                    // from concurrent callbacks do not interleave.
                                                                                    Console.WriteLine(skStr);
                                                                                }
                                                                            }));
                        }
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue093()) || argsOptionList.ContainsKey(StringTable.StringValue094()))
                    {
                        string importFileName = null;
                        if (argsOptionList.ContainsKey(StringTable.StringValue094()))
                        {
                            // StringValue094 names a single file to import. StringValue093 alone
                            // leaves importFileName null, which makes the import take the
                            // ImportAll branch.
                            importFileName = argsOptionList[StringTable.StringValue094()][0];
                        }

                        using (var parser = AppBootstrap.OpenSession(StringTable.StringValue095()))
                        {
                            // parser.BeginTransaction() and parser.CommitTransaction() bracket the import.
                            // If the import throws, CommitTransaction() is not reached.
                            parser.BeginTransaction();
                            var importer = new DatabaseImporter(parser);
                            // A null or empty file name runs ImportAll. Each branch gets its own
                            // progress reporter tied to _InterpetRow.
                            if (string.IsNullOrEmpty(importFileName))
                            {
                                importer.ImportAll(new ProgressReporter(new ColumnComparison(_InterpetRow)));
                            }
                            else
                            {
                                importer.ImportFile(importFileName, new ProgressReporter(new ColumnComparison(_InterpetRow)));
                            }

                            parser.CommitTransaction();
                        }
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue096()))
                    {
                        var keepCount = 0;
                        // This option requires StringValue097 with a count. Without it, an error
                        // is printed and the run ends before any session is opened.
                        if (!argsOptionList.ContainsKey(StringTable.StringValue097()))
                        {
                            Console.Error.WriteLine(StringTable.StringValue102());
                            return;
                        }

                        var keepArgument = argsOptionList[StringTable.StringValue097()][0];
                        // int.TryParse accepts negative numbers. A negative count acts like 0:
                        // closedCount >= keepCount is then always true, so every closed entry is
                        // marked for removal.
                        if (!int.TryParse(keepArgument, out keepCount))
                        {
                            Console.Error.WriteLine(StringTable.StringValue098());

                            return;
                        }

                        using (var parser = AppBootstrap.OpenSession(StringTable.StringValue099()))
                        {
                            using (var store = new ImportSession())
                            {
                                // Selects distinct pairs of the StringValue100 column and the
                                // object id from the device table, ordered by StringValue100. Each
                                // row is one object whose history is pruned.
                                var selectExpr = new SelectStatement(new SelectColumnCollection(new[] { StringTable.StringValue100(), RxColumnKeys.ObjectIdKey }),
                                                                             new DerivedTable(TableNames.DeviceTable),
                                                                             null,
                                                                             null,
                                                                             new OrderByList(new[] { new OrderByItem(new ColumnRef(StringTable.StringValue100())) }),
                                                                             null);
                                selectExpr.Distinct = true;
                                var postData = parser.QueryTable(selectExpr);
                                foreach (DataRow row in postData.Rows)
                                {
                                    var rowGuid = (Guid) row[RxColumnKeys.ObjectIdKey];
                                    var condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(RxColumnKeys.CompOfKey), new ConstantValue(rowGuid));
                                    // Loads the scan rows belonging to this object, ordered by
                                    // their valid-from date with QueryMode.ModeSecond. The first
                                    // closed entries in that order are the ones kept.
                                    var historyExpr = QueryFactory.CreateSelect(TableNames.ScanTable, condition, new OrderByList(new[] { new OrderByItem(new ColumnRef(RxColumnKeys.ValidFromKey), QueryMode.ModeSecond) }));
                                    // Each object gets its own ScopedHandle and Release call. If a
                                    // later object fails, Release has already been called for the
                                    // objects handled before it.
                                    using (var transaction = new ScopedHandle(parser))
                                    {
                                        var history = parser.QueryTable(historyExpr);
                                        var datesToRemove = new List<DateTime>();
                                        var closedCount = 0;
                                        foreach (DataRow historyRow in history.Rows)
                                        {
                                            var startDate = (DateTime) historyRow[RxColumnKeys.ValidFromKey];
                                            var endDate = (DateTime) historyRow[RxColumnKeys.ValidToKey];
                                            // Only entries that end before RecordStore.OpenEndDate count as
                                            // closed. Other entries are never removed and do not
                                            // count toward keepCount.
                                            if (endDate < RecordStore.OpenEndDate)
                                            {
                                                // For example, with keepCount 2 and closed entries
                                                // A, B, C, D in query order, A and B are kept, and
                                                // the start dates of C and D are collected. The line
                                                // printed then reads 2 removed out of 4 closed.
                                                if (closedCount >= keepCount)
                                                {
                                                    datesToRemove.Add(startDate);
                                                }

                                                closedCount++;
                                            }
                                        }

                                        Console.WriteLine(StringTable.StringValue101(), datesToRemove.Count, closedCount, row[StringTable.StringValue100()]);
                                        // DeleteScans runs only when at least one date was
                                        // collected, so objects with nothing to prune make no
                                        // delete call.
                                        if (datesToRemove.Count > 0)
                                        {
                                            store.DeleteScans(parser, rowGuid, datesToRemove);
                                        }

                                        transaction.Release();
                                    }
                                }
                            }
                        }
                    }

                    if (argsOptionList.ContainsKey(StringTable.StringValue103()))
                    {
                        var progress = new ProgressReporter(new ColumnComparison(_InterpetRow));
                        using (var parser = AppBootstrap.OpenSession(StringTable.StringValue104()))
                        {
                            using (var store = new ImportSession())
                            {
                                // Passes the session and the progress reporter to store.A.
                                store.A(parser, progress);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure in a command is handed to E.ErrorPrinter instead of propagating, and the
                    // finally still shuts the parser service down.
                    E.ErrorPrinter.Print(exception, false);
                }
            }

            finally
            {
                // Runs after every early return and after errors printed by the catch above, so
                // RegisterServices is called on every path that got past DataStore.Register.
                AppBootstrap.RegisterServices();
            }
        }

        /// <summary>
        /// Writes an element's text as flat lines. Child elements with one of three names are
        /// written as a separator plus their upper-cased name instead of their content. Other child
        /// elements are walked recursively. Each text node is trimmed, its whitespace runs are
        /// collapsed to single spaces, and it is written after a separator. Elements named
        /// StringValue108 or StringValue109 end a line after their content.
        /// </summary>
        private static void _WriteElementText(XmlElement element, StreamWriter writer)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                // A node is tested once as an element and once as text. XmlCDataSection and
                // XmlWhitespace nodes do not derive from XmlText, so they are skipped.
                var childElement = node as XmlElement;
                if (childElement != null)
                {
                    if (childElement.Name == StringTable.StringValue105() || childElement.Name == StringTable.StringValue106() || childElement.Name == StringTable.StringValue107())
                    {
                        writer.Write(StringTable.StringValue028() + childElement.Name.ToUpper(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        _WriteElementText(childElement, writer);
                    }
                }

                var textNode = node as XmlText;
                if (textNode != null)
                {
                    // Trimming removes leading and trailing whitespace first. Inner runs are then
                    // collapsed, so "  a \n\t b  " becomes "a b".
                    var text = textNode.Value.Trim();
                    var builder = new StringBuilder();
                    var lastWasWhitespace = false;
                    foreach (var ch in text)
                    {
                        // Only space, tab, LF and CR count as whitespace here. Characters such as
                        // a non-breaking space are copied unchanged.
                        if (ch == ' ' || ch == '\t' || ch == '\n' || ch == '\r')
                        {
                            if (!lastWasWhitespace)
                            {
                                builder.Append(' ');
                            }

                            lastWasWhitespace = true;
                        }
                        else
                        {
                            lastWasWhitespace = false;
                            builder.Append(ch);
                        }
                    }

                    writer.Write(StringTable.StringValue028() + builder.ToString());
                }
            }

            // The newline comes after all children are written. A nested element with one of these
            // names therefore ends its own line before its parent ends the outer one.
            if (element.Name == StringTable.StringValue108() || element.Name == StringTable.StringValue109())
            {
                writer.WriteLine();
            }
        }
    }
}
