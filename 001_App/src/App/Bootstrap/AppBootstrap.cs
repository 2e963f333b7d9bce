using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using b;
using App.Import;
using Reporting;
using D;
using App.Catalog;
using c;
using C;
using B;
using System.IO;
using System.Xml;
using System.Data;
using System.Reflection;
using System.Globalization;
using System.Threading;

namespace App.Bootstrap
{
	public static partial class AppBootstrap
	{
		private static CultureInfo defaultCulture = Thread.CurrentThread.CurrentCulture;

		private static Action<ProjectContext> projectContextInitializer; private static Action<ScanGroupRegistry> scanGroupInitializer; private static Action<TemplateProcessor> templateInitializer;

		private static RecordPredicate<string, byte[]> iconDataResolver;

		public static DataConnection CurrentSession()
		{
			return ServiceLocator<ProjectContext>.a().b();
		}

		public static DataConnection OpenSession(string name)
		{
			return ServiceLocator<ProjectContext>.a().A(name);
		}

		public static string FormatText(string format, params object[] args)
		{
			return ServiceLocator<CultureContext>.a().A(format, args);
		}

		public static void InvokeDelegate(System.Delegate method, params object[] args)
		{
			ServiceLocator<ErrorLogger>.a().A(method, args);
		}

		public static void ShutdownServices()
		{
			ServiceLocator<ErrorLogger>.a().B();
			if (ServiceLocator<ScanManager>.A())
			{
				ServiceLocator<ScanManager>.a().Shutdown();
				ServiceLocator<ScanManager>.b();
			}
			if (ServiceLocator<ImportSession>.A())
			{
				ServiceLocator<ImportSession>.b();
			}
		}

		public static void RegisterServices()
		{
			ServiceLocator<TemplateProcessor>.b();
			ServiceLocator<NodeService>.b();
			ServiceLocator<ScheduleRegistry>.b();
			ServiceLocator<ScanManager>.b();
			ServiceLocator<ImportSession>.b();
			ServiceLocator<ScriptRegistry>.b();
			ServiceLocator<ScanGroupRegistry>.b();
			ServiceLocator<IconSource>.b();
			RegisterCoreServices();
		}

		public static void RegisterCoreServices()
		{
			ServiceLocator<MetadataSchema>.b();
			ServiceLocator<ProjectContext>.b();
		}

		public static void Start()
		{
			UpgradeDatabase();
		}

		public static void RunWithMode(bool offline)
		{
			RunWithMode(offline, !offline, null);
		}

		/// <summary>
		/// Brings the project database up to the current schema in one scope. Returns early when
		/// the stored version needs no upgrade; otherwise it applies the schema, runs the
		/// version-gated data updates, rewrites the version row and commits.
		/// </summary>
		private static void UpgradeDatabase()
		{
			using (DataScope scope = new DataScope(ServiceLocator<ProjectContext>.a().b()))
			{
				// The out version is 0.0 when there is no version table or it has no rows, so
				// every version-gated step below runs on a new database.
				if (!IsUpgradeRequired(scope.A(), out System.Version version))
				{
					return;
				}
				// The schema model is read from the data store and applied before the XML stream
				// and data updates, because those write to tables it creates.
				using (Stream stream = ServiceLocator<DataStore>.a().b(StringTable.GetString1()))
				{
					bD schema = bD.A(stream);
					scope.A().b().A(schema);
				}
				using (Stream stream = ServiceLocator<DataStore>.a().b(StringTable.GetString2()))
				{
					XmlReaderSettings settings = new XmlReaderSettings
					{
						CloseInput = true,
						IgnoreComments = true,
						IgnoreWhitespace = true
					};
					using (XmlReader xmlReader = XmlReader.Create(stream, settings))
					{
						Bx.A(xmlReader, scope.A(), StringTable.GetString3(), (IProgressSink)null);
					}
				}
				if (version < new System.Version(3, 7, 6, 0) && scope.A().b().B().Contains(StringTable.GetString4()))
				{
					DataConnection connection = scope.A();
					TableName table = new TableName(StringTable.GetString4());
					D.ColumnValue[] values = new D.ColumnValue[1] { new D.ColumnValue(StringTable.GetString5(), new c.ColumnValue(StringTable.GetString6())) };
					connection.a(new ProjectCommand(table, new ColumnValueList(values), new BinaryExpression(FilterOperator.Equal, new ColumnReference(StringTable.GetString5()), new c.ColumnValue(StringTable.GetString7()))));
				}
				// Runs only for databases stored before 3.7.31. It sets the type column to one
				// well-known id on rows that match another id and whose key appears in the
				// subquery result.
				if (version < new System.Version(3, 7, 31) && scope.A().b().B().Contains(StringTable.GetString8()) && scope.A().b().B().Contains(StringTable.GetString8()))
				{
					TableName table = new TableName(StringTable.GetString8());
					D.ColumnValue[] values = new D.ColumnValue[1] { new D.ColumnValue(StringTable.GetString9(), new c.ColumnValue(WellKnownIds.wZ)) };
					ColumnValueList valueList = new ColumnValueList(values);
					CompositeOperator andOperator = CompositeOperator.And;
					BinaryExpression typeCondition = new BinaryExpression(FilterOperator.Equal, new ColumnReference(StringTable.GetString9()), new c.ColumnValue(WellKnownIds.wy));
					FilterOperator inOperator = FilterOperator.In;
					ColumnReference keyColumn = new ColumnReference(RxColumnKeys.CompOfKey);
					string[] keyNames = new string[1] { RxColumnKeys.CompOfKey };
					ColumnList columnList = new ColumnList(keyNames);
					cn source = new cn(new cN(new ColumnList2(StringTable.F())));
					ColumnExpression[] selected = new ColumnExpression[1] { new ColumnReference(RxColumnKeys.CompOfKey) };
					ProjectCommand command = new ProjectCommand(table, valueList, new CompositeFilter(andOperator, typeCondition, new BinaryExpression(inOperator, keyColumn, new DataQuery(columnList, source, null, new SelectList(selected), null, null))));
					scope.A().a(command);
				}
				WriteVersionInfo(scope.A(), new System.Version(3, 8, 12, 0));
				// Commits the scope. Everything above is discarded if an exception escapes before
				// this line.
				scope.a();
				// Drops any registered metadata schema so it is loaded again against the upgraded
				// tables.
				if (ServiceLocator<MetadataSchema>.A())
				{
					ServiceLocator<MetadataSchema>.b();
				}
			}
		}

		/// <summary>
		/// Returns true when there is no version table, the table is empty, or the running assembly
		/// is newer than the stored version. Returns false when the versions are equal or the
		/// database is newer but still within its recorded minimum.
		/// </summary>
		private static bool IsUpgradeRequired(DataConnection connection, out System.Version storedVersion)
		{
			storedVersion = new System.Version(0, 0);
			if (connection.b().B().Contains(StringTable.f()))
			{
				DataTable table = connection.B((ExpressionNode)ExpressionBuilder.a(StringTable.f(), null));
				if (table.Rows.Count > 0)
				{
					System.Version version = typeof(AppBootstrap).Assembly.GetName().Version;
					storedVersion = new System.Version((string)table.Rows[0][StringTable.G()]);
					System.Version minimumVersion = new System.Version((string)table.Rows[0][StringTable.g()]);
					// The last two columns are read only for their casts, so a row with the wrong
					// type or a null fails here instead of later.
					_ = (string)table.Rows[0][StringTable.H()];
					_ = (System.DateTime)table.Rows[0][StringTable.h()];
					if (version > storedVersion)
					{
						return true;
					}
					// Throws when the database was written by a build whose recorded minimum is
					// newer than this assembly. This stops an older build from opening a newer
					// schema.
					if (version < minimumVersion)
					{
						string format = StringTable.I();
						object[] args = new object[3]
						{
							Queries.A(storedVersion, true),
							Queries.A(version, true),
							Queries.A(minimumVersion, true)
						};
						throw new eU(FormatText(format, args));
					}
					return false;
				}
			}
			return true;
		}

		private static void NoOp()
		{
		}

		/// <summary>
		/// Replaces every row of the version table with a single row. The stored version never goes
		/// down: a newer stored version is kept, and a null or older one becomes the assembly
		/// version.
		/// </summary>
		private static void WriteVersionInfo(DataConnection connection, System.Version minimumVersion)
		{
			System.Version version = typeof(AppBootstrap).Assembly.GetName().Version;
			DataTable table = connection.B((ExpressionNode)ExpressionBuilder.a(StringTable.f(), null));
			System.Version storedVersion = null;
			if (table.Rows.Count > 0)
			{
				storedVersion = new System.Version((string)table.Rows[0][StringTable.G()]);
			}
			foreach (DataRow row in table.Rows)
			{
				row.Delete();
			}
			DataRow dataRow = table.NewRow();
			dataRow[StringTable.G()] = ((!(storedVersion == null) && !(storedVersion < version)) ? storedVersion.ToString() : version.ToString());
			dataRow[StringTable.g()] = minimumVersion.ToString();
			dataRow[StringTable.H()] = Environment.MachineName;
			dataRow[StringTable.h()] = System.DateTime.Now;
			table.Rows.Add(dataRow);
			// The rows are only marked deleted and added in memory, so nothing reaches the
			// database until the table is saved here.
			DataConnection.A(table);
		}

		/// <summary>
		/// Applies the saved language to the thread's formatting culture. An empty setting restores
		/// the culture captured at type load.
		/// </summary>
		private static CultureContext CreateCultureContext()
		{
			CultureInfo cultureInfo = CultureInfo.CurrentUICulture;
			string text = (string)ServiceLocator<DataStore>.a().A(StringTable.i(), typeof(string));
			try
			{
				if (!string.IsNullOrEmpty(text))
				{
					cultureInfo = new CultureInfo(text);
					Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(cultureInfo.Name);
				}
				else
				{
					Thread.CurrentThread.CurrentCulture = defaultCulture;
				}
			}
			catch (ArgumentException)
			{
			}
			return new CultureContext(cultureInfo);
		}

		private static ProjectContext CreateProjectContext()
		{
			Bw settings = (Bw)ServiceLocator<DataStore>.a().A(StringTable.J(), typeof(Bw));
			bool isFirstTimeUse = false;
			// For a local file project with no path set, a default data file path is filled in and
			// saved. First-time use is flagged only when that file is missing.
			if (settings.D() == cE.LocalFile && string.IsNullOrEmpty(settings.a()))
			{
				string text = ServiceLocator<DataStore>.a().A(DataStore.MessageKind.DataFile, StringTable.j());
				if (!File.Exists(text))
				{
					isFirstTimeUse = true;
				}
				settings.A(text);
				ServiceLocator<DataStore>.a().A(StringTable.J(), settings);
			}
			return new ProjectContext(settings, true, isFirstTimeUse);
		}

		private static void InitializeProjectContext(ProjectContext context)
		{
			UpgradeDatabase();
		}

		/// <summary>
		/// Loads the metadata schema. If the report table still has the old column, it temporarily
		/// switches report handling on, copies the column into the new model and maps each known
		/// field key to its id. An empty key matches rows where the column is null.
		/// </summary>
		private static MetadataSchema CreateMetadataSchema()
		{
			bool reportsMigrated = false;
			MetadataSchema schema;
			using (DataScope scope = new DataScope(ServiceLocator<ProjectContext>.a().b()))
			{
				schema = MetadataSchema.Load(scope.A());
				if (schema.A(StringTable.K()).a().a(StringTable.k()) && scope.A().b().B()
					.Contains(StringTable.GetString8()))
				{
					bd existingTable = scope.A().b().B().A(StringTable.GetString8());
					if (existingTable.A().Contains(StringTable.L()))
					{
						ReportDefinition.A(ServiceLocator<ProjectContext>.a().b(), true);
						bD update = new bD();
						bd table = schema.BuildSchemaModel().B().A(StringTable.GetString8());
						table.A().Add(existingTable.A().A(StringTable.L()));
						update.B().Add(table);
						scope.A().b().A(update);
						foreach (KeyValuePair<string, Guid> item in RecordStore.FieldIds)
						{
							ColumnValueList values = new ColumnValueList();
							values.Add(new D.ColumnValue(StringTable.GetString9(), new c.ColumnValue(item.Value)));
							BinaryExpression condition = (!string.IsNullOrEmpty(item.Key)) ? new BinaryExpression(FilterOperator.Equal, new ColumnReference(StringTable.L()), new c.ColumnValue(item.Key)) : new BinaryExpression(FilterOperator.IsNull, new ColumnReference(StringTable.L()));
							scope.A().a(new ProjectCommand(new TableName(StringTable.GetString8()), values, condition));
						}
						reportsMigrated = true;
					}
				}
				schema.Apply(scope.A());
				scope.a();
			}
			// The row filter rewriter is installed after the commit, so it wraps the schema that
			// was just applied.
			ServiceLocator<ProjectContext>.a().A(new RowFilterRewriter(ServiceLocator<ProjectContext>.a().B(), schema));
			// Switches report handling off again only when the migration above turned it on.
			if (reportsMigrated)
			{
				ReportDefinition.A(ServiceLocator<ProjectContext>.a().b(), false);
			}
			return schema;
		}

		private static IconSource CreateIconSource()
		{
			IconSource iconSource = new IconSource();
			using (Stream stream = ServiceLocator<DataStore>.a().b(StringTable.l()))
			{
				iconSource.A(stream);
			}
			IconSource source = iconSource;
			// The resolver delegate is created once and reused on every later icon source.
			if (iconDataResolver == null)
			{
				iconDataResolver = new RecordPredicate<string, byte[]>(LoadIconData);
			}
			source.A(iconDataResolver);
			return iconSource;
		}

		private static ScanGroupRegistry CreateScanGroupRegistry()
		{
			ScanGroupRegistry registry = new ScanGroupRegistry();
			registry.B();
			return registry;
		}

		private static void InitializeScanGroupRegistry(ScanGroupRegistry registry)
		{
		}

		private static ScriptRegistry CreateScriptRegistry()
		{
			ScriptRegistry registry = new ScriptRegistry();
			registry.B();
			return registry;
		}

		private static ScanManager CreateScanManager()
		{
			return new ScanManager();
		}

		private static ImportSession CreateImportSession()
		{
			return new ImportSession();
		}

		/// <summary>
		/// Loads saved schedules. A row is skipped when its XML fails to parse or its embedded id
		/// differs from the row's id column, so one bad row never stops start-up.
		/// </summary>
		private static ScheduleRegistry CreateScheduleRegistry()
		{
			ScheduleRegistry registry = new ScheduleRegistry();
			DataTable table = CurrentSession().B((ExpressionNode)ExpressionBuilder.a(StringTable.M(), null));
			foreach (DataRow row in table.Rows)
			{
				System.Guid guid = (System.Guid)row[StringTable.m()];
				string value = (string)row[StringTable.N()];
				MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(value));
				try
				{
					ScheduleEntry entry = new ScheduleEntry(memoryStream);
					if (entry.A() == guid)
					{
						registry.Add(entry);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					memoryStream.Dispose();
				}
			}
			return registry;
		}

		private static NodeService CreateNodeService()
		{
			return new NodeService();
		}

		private static TemplateProcessor CreateTemplateProcessor()
		{
			TemplateProcessor processor = new TemplateProcessor();
			return processor;
		}

		private static void InitializeTemplateProcessor(TemplateProcessor processor)
		{
			processor.Initialize();
			processor.DiscoverPlugins();
		}

		/// <summary>
		/// Only keys with the expected prefix are looked up, and they must parse as a Guid or the
		/// constructor throws. The first matching row's bytes are returned; no match or another
		/// prefix returns null.
		/// </summary>
		private static byte[] LoadIconData(string key)
		{
			if (key.StartsWith(StringTable.n()))
			{
				System.Guid guid = new System.Guid(key);
				DataQuery query = ExpressionBuilder.a(StringTable.O(), new BinaryExpression(FilterOperator.Equal, new ColumnReference(StringTable.o()), new c.ColumnValue(guid)));
				using (DataReader reader = ServiceLocator<ProjectContext>.a().b().b(query))
				{
					while (reader.a())
					{
						return (byte[])((IDictionary<string, object>)reader)[StringTable.P()];
					}
				}
			}
			return null;
		}

		private sealed class ServiceFactory
		{
			public bool IsOffline;

			public string EndpointOverride;

            public ServiceFactory()
            {
            }
            public ErrorLogger CreateErrorLogger()
            {
                if (IsOffline)
                {
                    return new bh();
                }
                // In offline mode a local logger is used instead of the one built from the data
                // store.
                return (ErrorLogger)DataStore.A(StringTable.gF(), StringTable.gf(), StringTable.gG());
            }

            public DataStore CreateDataStore()
            {
                return new DataStore(StringTable.bb(), EndpointOverride ?? StringTable.gg());
            }

            public ErrorLog CreateErrorLog()
            {
                ErrorLog log = new ErrorLog();
                log.A(true);
                log.a(true);
                // The offline and online modes write to separate log files.
                log.A(ServiceLocator<DataStore>.a().A(DataStore.MessageKind.LogFile, IsOffline ? StringTable.gh() : StringTable.gH()));
                // The level defaults to Error. The first setting is tried, then the fallback, and
                // a value that does not parse keeps the default.
                log.A(Cg.Error);
                try
                {
                    string text = (string)ServiceLocator<DataStore>.a().A(StringTable.gI(), typeof(string));
                    if (text == null)
                    {
                        text = (string)ServiceLocator<DataStore>.a().A(StringTable.gi(), typeof(string));
                    }
                    if (text != null && int.TryParse(text, out int result))
                    {
                        log.A((Cg)result);
                    }
                }
                catch
                {
                }
                return log;
            }

            public void InitializeNodeService(NodeService nodeService)
            {
                // The node setup touches the database and imports nodes, so in offline mode it is
                // skipped completely.
                if (!IsOffline)
                {
                    using (DataScope scope = new DataScope(ServiceLocator<ProjectContext>.a().b()))
                    {
                        DataConnection connection = scope.A();
                        TableName table = new TableName(StringTable.ds());
                        D.ColumnValue[] values = new D.ColumnValue[1]
                        {
                    new D.ColumnValue(StringTable.gJ(), new c.ColumnValue(true))
                        };
                        // Rows where the flag column is null are set to true. Rows that already
                        // have a value are left as they are.
                        connection.a(new ProjectCommand(table, new ColumnValueList(values), new BinaryExpression(FilterOperator.IsNull, new ColumnReference(StringTable.gJ()))));
                        scope.a();
                    }
                    XmlDocument xmlDocument = new XmlDocument();
                    // With a null resolver, external entities and DTDs referenced by the XML are
                    // not fetched while it loads.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(ServiceLocator<DataStore>.a().b(StringTable.gj()));
                    nodeService.ImportNodes(new System.Guid(StringTable.gK()), xmlDocument);
                }
            }
		}
	}
}
