/*
 * Static entry points reach shared services through Singleton<T> instances: database sessions,
 * string translation, delegate posting and logging. RegisterServices and RegisterCoreServices
 * reset the cached singletons. ShutdownServices flushes the logger and tears down the scan manager
 * and import session if they exist. The upgrade compares the assembly version with the one stored
 * in a version table, merges a bundled schema, loads bundled table data, runs version-gated row
 * updates and rewrites the version row. The private Create methods each construct one service,
 * some filling it from settings, embedded resources or database rows, and ServiceFactory builds
 * the logging and data store services according to its offline flag and endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using b;
using App.Import;
using Reporting;
using Expressions;
using App.Catalog;
using Sql;
using DataAccess;
using App.Storage.Xml;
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
		/// <summary>
		/// Captured from the current thread when the type initializes; CreateCultureContext puts it
		/// back on the thread when no culture setting is stored.
		/// </summary>
		private static CultureInfo defaultCulture = Thread.CurrentThread.CurrentCulture;

		private static Action<DatabaseManager> projectContextInitializer; private static Action<ScanGroupRegistry> scanGroupInitializer; private static Action<TemplateProcessor> templateInitializer;

		/// <summary>
		/// Created on the first CreateIconSource call and then shared by every ImageStore built
		/// afterwards.
		/// </summary>
		private static App.Storage.Xml.Converter<string, byte[]> iconDataResolver;

		public static DbSession CurrentSession()
		{
			return Singleton<DatabaseManager>.GetInstance().Primary;
		}

		public static DbSession OpenSession(string name)
		{
			return Singleton<DatabaseManager>.GetInstance().GetConnection(name);
		}

		/// <summary>
		/// Translation uses the culture the shared StringLocalizer was built with;
		/// SortColumn.DisplayText and the version mismatch message both go through here.
		/// </summary>
		public static string FormatText(string format, params object[] args)
		{
			return Singleton<StringLocalizer>.GetInstance().Translate(format, args);
		}

		/// <summary>
		/// The delegate is handed to the shared logger's PostDelegate rather than being invoked on
		/// this thread.
		/// </summary>
		public static void InvokeDelegate(System.Delegate method, params object[] args)
		{
			Singleton<LoggerBase>.GetInstance().PostDelegate(method, args);
		}

		/// <summary>
		/// The logger is flushed first; the scan manager and import session are touched only when
		/// IsCreated reports an existing instance, so shutting down never creates them.
		/// </summary>
		public static void ShutdownServices()
		{
			Singleton<LoggerBase>.GetInstance().Flush();
			if (Singleton<ScanManager>.IsCreated)
			{
				Singleton<ScanManager>.GetInstance().Shutdown();
				Singleton<ScanManager>.Reset();
			}
			if (Singleton<ImportSession>.IsCreated)
			{
				Singleton<ImportSession>.Reset();
			}
		}

		/// <summary>
		/// The application-level singletons are reset first, then RegisterCoreServices resets the
		/// metadata schema and database manager.
		/// </summary>
		public static void RegisterServices()
		{
			Singleton<TemplateProcessor>.Reset();
			Singleton<NodeService>.Reset();
			Singleton<LicenseList>.Reset();
			Singleton<ScanManager>.Reset();
			Singleton<ImportSession>.Reset();
			Singleton<ScriptRegistry>.Reset();
			Singleton<ScanGroupRegistry>.Reset();
			Singleton<ImageStore>.Reset();
			RegisterCoreServices();
		}

		public static void RegisterCoreServices()
		{
			Singleton<MetadataSchema>.Reset();
			Singleton<DatabaseManager>.Reset();
		}

		public static void Start()
		{
			UpgradeDatabase();
		}

		/// <summary>
		/// The second flag is the inverse of the first, so RunWithMode(true) becomes
		/// RunWithMode(true, false, null).
		/// </summary>
		public static void RunWithMode(bool offline)
		{
			RunWithMode(offline, !offline, null);
		}

		/// <summary>
		/// All work runs in a ScopedHandle on the primary session, and scope.Release is reached
		/// only after every step, including the version write, has finished without throwing.
		/// </summary>
		private static void UpgradeDatabase()
		{
			using (ScopedHandle scope = new ScopedHandle(Singleton<DatabaseManager>.GetInstance().Primary))
			{
				// version receives the stored version, or 0.0 when the version table is missing or
				// empty, so every version-gated step below also runs on a new database.
				if (!IsUpgradeRequired(scope.GetInner(), out System.Version version))
				{
					return;
				}
				// The bundled schema is merged into the session's table map before the bundled
				// rows are read into it.
				using (Stream stream = Singleton<DataStore>.GetInstance().GetResourceStream(StringTable.GetString1()))
				{
					DatabaseSchema schema = DatabaseSchema.LoadFromStream(stream);
					scope.GetInner().TableMap.Merge(schema);
				}
				using (Stream stream = Singleton<DataStore>.GetInstance().GetResourceStream(StringTable.GetString2()))
				{
					// CloseInput hands the stream to the reader, and skipping comments and
					// whitespace leaves only content nodes for ReadTable.
					XmlReaderSettings settings = new XmlReaderSettings
					{
						CloseInput = true,
						IgnoreComments = true,
						IgnoreWhitespace = true
					};
					using (XmlReader xmlReader = XmlReader.Create(stream, settings))
					{
						XmlDataSerializer.ReadTable(xmlReader, scope.GetInner(), StringTable.GetString3(), (IExpressionNode)null);
					}
				}
				if (version < new System.Version(3, 7, 6, 0) && scope.GetInner().TableMap.Tables.Contains(StringTable.GetString4()))
				{
					DbSession connection = scope.GetInner();
					TableIdentifier table = new TableIdentifier(StringTable.GetString4());
					ColumnAssignment[] values = new ColumnAssignment[1] { new ColumnAssignment(StringTable.GetString5(), new ConstantValue(StringTable.GetString6())) };
					connection.ExecuteNonQuery(new UpdateStatement(table, new ColumnAssignmentList(values), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.GetString5()), new ConstantValue(StringTable.GetString7()))));
				}
				if (version < new System.Version(3, 7, 31) && scope.GetInner().TableMap.Tables.Contains(StringTable.GetString8()) && scope.GetInner().TableMap.Tables.Contains(StringTable.GetString8()))
				{
					TableIdentifier table = new TableIdentifier(StringTable.GetString8());
					ColumnAssignment[] values = new ColumnAssignment[1] { new ColumnAssignment(StringTable.GetString9(), new ConstantValue(RecordStore.FieldIds[DeviceTypes.NetworkSwitch])) };
					ColumnAssignmentList valueList = new ColumnAssignmentList(values);
					SortOrder andOperator = SortOrder.And;
					BinaryExpression typeCondition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.GetString9()), new ConstantValue(RecordStore.FieldIds[DeviceTypes.NetworkDevice]));
					FilterOperator inOperator = FilterOperator.In;
					ColumnRef keyColumn = new ColumnRef(RxColumnKeys.CompOfKey);
					string[] keyNames = new string[1] { RxColumnKeys.CompOfKey };
					SelectColumnCollection columnList = new SelectColumnCollection(keyNames);
					JoinTableCollection source = new JoinTableCollection(new JoinTable(new DerivedTable(StringTable.F())));
					SqlDataSource[] selected = new SqlDataSource[1] { new ColumnRef(RxColumnKeys.CompOfKey) };
					UpdateStatement command = new UpdateStatement(table, valueList, new BinaryCondition(andOperator, typeCondition, new BinaryExpression(inOperator, keyColumn, new SelectStatement(columnList, source, null, new ExpressionList(selected), null, null))));
					scope.GetInner().ExecuteNonQuery(command);
				}
				WriteVersionInfo(scope.GetInner(), new System.Version(3, 8, 12, 0));
				scope.Release();
				// A MetadataSchema instance created before the upgrade reflects the old tables, so
				// it is reset if one exists.
				if (Singleton<MetadataSchema>.IsCreated)
				{
					Singleton<MetadataSchema>.Reset();
				}
			}
		}

		private static bool IsUpgradeRequired(DbSession connection, out System.Version storedVersion)
		{
			storedVersion = new System.Version(0, 0);
			if (connection.TableMap.Tables.Contains(StringTable.f()))
			{
				DataTable table = connection.QueryTable((SqlNode)QueryFactory.CreateSelect(StringTable.f(), null));
				if (table.Rows.Count > 0)
				{
					System.Version version = typeof(AppBootstrap).Assembly.GetName().Version;
					storedVersion = new System.Version((string)table.Rows[0][StringTable.G()]);
					System.Version minimumVersion = new System.Version((string)table.Rows[0][StringTable.g()]);
					// The machine name and timestamp are read and discarded, but the casts still
					// fail if those cells hold values of another type.
					_ = (string)table.Rows[0][StringTable.H()];
					_ = (System.DateTime)table.Rows[0][StringTable.h()];
					if (version > storedVersion)
					{
						return true;
					}
					if (version < minimumVersion)
					{
						string format = StringTable.I();
						object[] args = new object[3]
						{
							Helpers.FormatVersion(storedVersion, true),
							Helpers.FormatVersion(version, true),
							Helpers.FormatVersion(minimumVersion, true)
						};
						throw new InvariantFormatException(FormatText(format, args));
					}
					return false;
				}
			}
			return true;
		}

		private static void NoOp()
		{
		}

		private static void WriteVersionInfo(DbSession connection, System.Version minimumVersion)
		{
			System.Version version = typeof(AppBootstrap).Assembly.GetName().Version;
			DataTable table = connection.QueryTable((SqlNode)QueryFactory.CreateSelect(StringTable.f(), null));
			System.Version storedVersion = null;
			if (table.Rows.Count > 0)
			{
				storedVersion = new System.Version((string)table.Rows[0][StringTable.G()]);
			}
			// DataRow.Delete only marks loaded rows as deleted, so they stay in the collection
			// during this loop and SaveTable can remove them from the database.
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
			DbSession.SaveTable(table);
		}

		/// <summary>
		/// A stored culture name becomes the localizer's culture, and its specific form becomes the
		/// thread's formatting culture; for example, a neutral "de" yields "de-DE". With no stored
		/// name, the thread culture reverts to the one captured at startup. An invalid name raises
		/// ArgumentException, which is swallowed, leaving whatever culture had been assigned before
		/// the throw.
		/// </summary>
		private static StringLocalizer CreateCultureContext()
		{
			CultureInfo cultureInfo = CultureInfo.CurrentUICulture;
			string text = (string)Singleton<DataStore>.GetInstance().GetSetting(StringTable.i(), typeof(string));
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
			return new StringLocalizer(cultureInfo);
		}

		/// <summary>
		/// Only for the OleDb provider with an empty data source, the settings are pointed at the
		/// data file path and saved back. If that file does not exist yet, the manager is created
		/// with the first-time-use flag set. Any other configuration passes through unchanged with
		/// the flag false.
		/// </summary>
		private static DatabaseManager CreateProjectContext()
		{
			ConnectionSettings settings = (ConnectionSettings)Singleton<DataStore>.GetInstance().GetSetting(StringTable.J(), typeof(ConnectionSettings));
			bool isFirstTimeUse = false;
			if (settings.ProviderType == DatabaseProvider.OleDbProvider && string.IsNullOrEmpty(settings.DataSource))
			{
				string text = Singleton<DataStore>.GetInstance().GetPath(DataStore.MessageKind.DataFile, StringTable.j());
				if (!File.Exists(text))
				{
					isFirstTimeUse = true;
				}
				settings.DataSource = text;
				Singleton<DataStore>.GetInstance().SetSetting(StringTable.J(), settings);
			}
			return new DatabaseManager(settings, true, isFirstTimeUse);
		}

		/// <summary>
		/// UpgradeDatabase reaches the database through the DatabaseManager singleton, not through
		/// the context argument.
		/// </summary>
		private static void InitializeProjectContext(DatabaseManager context)
		{
			UpgradeDatabase();
		}

		/// <summary>
		/// The metadata schema is loaded and applied in one scope. If a metadata table has a
		/// certain column and the report table still has a particular column, a migration runs
		/// first. It refreshes views, merges the report table definition, and for each
		/// RecordStore.FieldIds entry sets the type column to the entry's Guid. After the scope
		/// closes, a RowFilterRewriter is installed, and views are refreshed again only if the
		/// migration ran.
		/// </summary>
		private static MetadataSchema CreateMetadataSchema()
		{
			bool reportsMigrated = false;
			MetadataSchema schema;
			using (ScopedHandle scope = new ScopedHandle(Singleton<DatabaseManager>.GetInstance().Primary))
			{
				schema = MetadataSchema.Load(scope.GetInner());
				if (schema.Find(StringTable.K()).GetColumns().ContainsKey(StringTable.k()) && scope.GetInner().TableMap.Tables
					.Contains(StringTable.GetString8()))
				{
					TableSchema existingTable = scope.GetInner().TableMap.Tables.Find(StringTable.GetString8());
					if (existingTable.Columns.Contains(StringTable.L()))
					{
						ReportDefinition.RefreshViews(Singleton<DatabaseManager>.GetInstance().Primary, true);
						DatabaseSchema update = new DatabaseSchema();
						// The model's table definition is extended with the existing column, so
						// the merged definition still contains it for the row updates below, which
						// filter on it.
						TableSchema table = schema.BuildSchemaModel().Tables.Find(StringTable.GetString8());
						table.Columns.Add(existingTable.Columns.Find(StringTable.L()));
						update.Tables.Add(table);
						scope.GetInner().TableMap.Merge(update);
						foreach (KeyValuePair<string, Guid> item in RecordStore.FieldIds)
						{
							ColumnAssignmentList values = new ColumnAssignmentList();
							values.Add(new ColumnAssignment(StringTable.GetString9(), new ConstantValue(item.Value)));
							// A null or empty key matches rows where the column is null; any other
							// key matches by equality.
							BinaryExpression condition = (!string.IsNullOrEmpty(item.Key)) ? new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.L()), new ConstantValue(item.Key)) : new BinaryExpression(FilterOperator.IsNull, new ColumnRef(StringTable.L()));
							scope.GetInner().ExecuteNonQuery(new UpdateStatement(new TableIdentifier(StringTable.GetString8()), values, condition));
						}
						reportsMigrated = true;
					}
				}
				schema.Apply(scope.GetInner());
				scope.Release();
			}
			Singleton<DatabaseManager>.GetInstance().DataSet = new RowFilterRewriter(Singleton<DatabaseManager>.GetInstance().Schema, schema);
			if (reportsMigrated)
			{
				ReportDefinition.RefreshViews(Singleton<DatabaseManager>.GetInstance().Primary, false);
			}
			return schema;
		}

		/// <summary>
		/// The bundled icon archive is loaded into a new ImageStore. The shared LoadIconData
		/// resolver is then added, so the store can also answer keys from the database.
		/// </summary>
		private static ImageStore CreateIconSource()
		{
			ImageStore iconSource = new ImageStore();
			using (Stream stream = Singleton<DataStore>.GetInstance().GetResourceStream(StringTable.l()))
			{
				iconSource.LoadTar(stream);
			}
			ImageStore source = iconSource;
			if (iconDataResolver == null)
			{
				iconDataResolver = new App.Storage.Xml.Converter<string, byte[]>(LoadIconData);
			}
			source.AddResolver(iconDataResolver);
			return iconSource;
		}

		private static ScanGroupRegistry CreateScanGroupRegistry()
		{
			ScanGroupRegistry registry = new ScanGroupRegistry();
			registry.Reload();
			return registry;
		}

		private static void InitializeScanGroupRegistry(ScanGroupRegistry registry)
		{
		}

		private static ScriptRegistry CreateScriptRegistry()
		{
			ScriptRegistry registry = new ScriptRegistry();
			registry.Reload();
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
		/// Each row's text column is UTF-8 encoded and parsed as a License, which is added only
		/// when its upgrade code equals the row's Guid. Rows that fail to parse are skipped by the
		/// catch, and the finally block disposes the stream either way.
		/// </summary>
		private static LicenseList CreateScheduleRegistry()
		{
			LicenseList registry = new LicenseList();
			DataTable table = CurrentSession().QueryTable((SqlNode)QueryFactory.CreateSelect(StringTable.M(), null));
			foreach (DataRow row in table.Rows)
			{
				System.Guid guid = (System.Guid)row[StringTable.m()];
				string value = (string)row[StringTable.N()];
				MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(value));
				try
				{
					License entry = new License(memoryStream);
					if (entry.GetUpgradeCode() == guid)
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

		/// <summary>
		/// Initialize runs before DiscoverPlugins.
		/// </summary>
		private static void InitializeTemplateProcessor(TemplateProcessor processor)
		{
			processor.Initialize();
			processor.DiscoverPlugins();
		}

		/// <summary>
		/// Only keys starting with a certain prefix are parsed as a Guid and looked up. The loop
		/// returns the data column of the first matching row. Null comes back when the prefix
		/// differs or no row matches, and a prefixed key that is not a valid Guid throws
		/// FormatException.
		/// </summary>
		private static byte[] LoadIconData(string key)
		{
			if (key.StartsWith(StringTable.n()))
			{
				System.Guid guid = new System.Guid(key);
				SelectStatement query = QueryFactory.CreateSelect(StringTable.O(), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.o()), new ConstantValue(guid)));
				using (IRowValues reader = Singleton<DatabaseManager>.GetInstance().Primary.QueryReader(query))
				{
					while (reader.Advance())
					{
						return (byte[])((IDictionary<string, object>)reader)[StringTable.P()];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Holds the offline flag and an optional endpoint that the member methods read when they
		/// build logging, the data store and node data.
		/// </summary>
		private sealed class ServiceFactory
		{
			public bool IsOffline;

			public string EndpointOverride;

            public ServiceFactory()
            {
            }
            /// <summary>
            /// Offline mode gets an in-process ExceptionLogger; online mode gets a logger created
            /// through DataStore.CreateInstance from three table strings.
            /// </summary>
            public LoggerBase CreateErrorLogger()
            {
                if (IsOffline)
                {
                    return new ExceptionLogger();
                }
                return (LoggerBase)DataStore.CreateInstance(StringTable.gF(), StringTable.gf(), StringTable.gG());
            }

            public DataStore CreateDataStore()
            {
                // A null EndpointOverride falls back to a fixed table string.
                return new DataStore(StringTable.bb(), EndpointOverride ?? StringTable.gg());
            }

            /// <summary>
            /// The log file name depends on IsOffline, and the default level is Error. The first
            /// setting, or the second if the first is null, replaces the level when it parses as an
            /// integer: "2" gives (LogLevel)2, while "x" keeps Error. Any exception while reading
            /// settings is swallowed, keeping Error.
            /// </summary>
            public Logger CreateErrorLog()
            {
                Logger log = new Logger();
                log.SetAutoFlush(true);
                log.SetCloseAfterWrite(true);
                log.Open(Singleton<DataStore>.GetInstance().GetPath(DataStore.MessageKind.LogFile, IsOffline ? StringTable.gh() : StringTable.gH()));
                log.SetLevel(LogLevel.Error);
                try
                {
                    string text = (string)Singleton<DataStore>.GetInstance().GetSetting(StringTable.gI(), typeof(string));
                    if (text == null)
                    {
                        text = (string)Singleton<DataStore>.GetInstance().GetSetting(StringTable.gi(), typeof(string));
                    }
                    if (text != null && int.TryParse(text, out int result))
                    {
                        log.SetLevel((LogLevel)result);
                    }
                }
                catch
                {
                }
                return log;
            }

            /// <summary>
            /// Nothing happens offline. Online, a boolean column is set to true wherever it is null
            /// and committed by Release, then nodes from a bundled XML resource are imported under
            /// a fixed Guid.
            /// </summary>
            public void InitializeNodeService(NodeService nodeService)
            {
                if (!IsOffline)
                {
                    using (ScopedHandle scope = new ScopedHandle(Singleton<DatabaseManager>.GetInstance().Primary))
                    {
                        DbSession connection = scope.GetInner();
                        TableIdentifier table = new TableIdentifier(StringTable.ds());
                        ColumnAssignment[] values = new ColumnAssignment[1]
                        {
                    new ColumnAssignment(StringTable.gJ(), new ConstantValue(true))
                        };
                        connection.ExecuteNonQuery(new UpdateStatement(table, new ColumnAssignmentList(values), new BinaryExpression(FilterOperator.IsNull, new ColumnRef(StringTable.gJ()))));
                        scope.Release();
                    }
                    XmlDocument xmlDocument = new XmlDocument();
                    // A null XmlResolver stops the document from resolving external DTDs or
                    // entities while loading.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(Singleton<DataStore>.GetInstance().GetResourceStream(StringTable.gj()));
                    nodeService.ImportNodes(new System.Guid(StringTable.gK()), xmlDocument);
                }
            }
		}
	}
}
