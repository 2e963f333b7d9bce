/*
 * Writes the whole database as one XML document to the given path, optionally BZip2-compressed.
 * Export starts a worker thread that copies everything written into an in-memory pipe to a
 * temporary file. It then writes the document in phases: the object list, the schema, three groups
 * of tables chosen by name, and each object's own rows. Every private writer reads the session
 * through the connection field, which Export sets, so they only work during an export. Progress
 * goes to an optional reporter, whose texts come from two static formatters, and the temporary
 * file replaces the target only when both writer and worker succeed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using App.Bootstrap;
using App.Catalog;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Reporting;
using Sql;
using ColumnDefinition = App.Catalog.ColumnDefinition;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.BZip2;
namespace App.Import
{
	public class DatabaseExporter
	{
		/// <summary>
		/// Set by Export to the open session and read by every writer method; after Export returns
		/// it still refers to the disposed session.
		/// </summary>
		private DbSession connection;
		/// <summary>
		/// Both formatters are created on the first Export and then shared by all instances; the
		/// top one names the current phase, the bottom one the current table or object.
		/// </summary>
		private static Formatter stageTextHandler;
		private static Formatter detailTextHandler;
		/// <summary>
		/// The three filters are cached the same way; each decides from a table name whether the
		/// table belongs to one group.
		/// </summary>
		private static Predicate<string> schemaFilter;
		private static Predicate<string> dataFilter;
		private static Predicate<string> extraFilter;
		public DatabaseExporter()
		{
		}
		/// <summary>
		/// The document is first written to path with StringTable.bB() appended. A null reporter
		/// skips every progress call. On any failure the partial temporary file is deleted and the
		/// exception propagates, so an existing file at path stays untouched.
		/// </summary>
		public void Export(string path, bool compress, ProgressReporter reporter)
		{
			var settings = new CompressionSettings();
			settings.CompressEnabled = compress;
			if (((stageTextHandler == null)))
			{
				stageTextHandler = new Formatter(GetStageText);
			}
			if (((detailTextHandler == null)))
			{
				detailTextHandler = new Formatter(GetDetailText);
			}
			if (((reporter != null)))
			{
				reporter.SetTopFormatter(stageTextHandler);
				reporter.SetBottomFormatter(detailTextHandler);
			}
			var session = AppBootstrap.OpenSession(StringTable.ba());
			try
			{
				// Must be set before any writer method runs, because they all query through this
				// field.
				connection = session;
				var holder = new OutputFileHolder();
				// FileMode.Create truncates any temporary file left from an earlier run.
				holder.Stream = new FileStream(path + StringTable.bB(), FileMode.Create, FileAccess.Write);
				try
				{
					var worker = new CompressionWorker();
					worker.holder = holder;
					worker.settings = settings;
					// The pipe is created with 1024 * 1024 bytes (1 MiB); this thread writes into
					// it while the worker thread reads from it, so copying and compression overlap
					// with the database queries.
					worker.pipe = new BufferedPipeStream(1024 * 1024);
					try
					{
						// The worker starts before anything is written, since it is the only
						// reader of the pipe.
						var thread = new Thread(worker.CompressAndCopy);
						thread.Start();
						// Records whether the writer side threw, so the finally block can tell
						// which error to surface.
						bool failed = false;
						try
						{
							try
							{
								var writerSettings = new XmlWriterSettings();
								writerSettings.Indent = true;
								// CloseOutput is false so disposing the writer flushes it but
								// leaves the pipe open; the end of the data is signalled only by
								// CloseWriting in the finally block.
								writerSettings.CloseOutput = false;
								writerSettings.Encoding = Encoding.UTF8;
								using (XmlWriter writer = XmlWriter.Create(worker.pipe, writerSettings))
								{
									writer.WriteStartElement(StringTable.bb());
									// The export time is DateTime.Now, the local time.
									writer.WriteAttributeString(StringTable.bC(), Helpers.FormatDateTimeLong(Convert.ToDateTime(DateTime.Now, CultureInfo.InvariantCulture)));
									writer.WriteAttributeString(StringTable.bc(), typeof(AppBootstrap).Assembly.GetName().Version.ToString());
									if (((reporter != null)))
									{
										reporter.ApplyStage(new ProgressStage(0, 1, 100, StringTable.bD(), true));
									}
									// Reads four columns of the StringTable.K() source under the
									// aliases that later code indexes rows by, ordered by the
									// StringTable.be() column; this one table feeds both
									// WriteObjectList and WriteObjectData, so both list objects in
									// the same order.
									var columns = new SelectColumnCollection();
									columns.Add(new SelectColumn(new ColumnRef(StringTable.bd()), StringTable.o()));
									columns.Add(new SelectColumn(new ColumnRef(StringTable.bE()), StringTable.be()));
									columns.Add(new SelectColumn(new ColumnRef(StringTable.bF()), StringTable.bf()));
									columns.Add(new SelectColumn(new ColumnRef(StringTable.bG()), StringTable.bg()));
									var order = new OrderByList();
									order.Add(new OrderByItem(new ColumnRef(StringTable.be())));
									var query = new SelectStatement(columns, new DerivedTable(StringTable.K()), null, null, order, null);
									DataTable objects = connection.QueryTable(query);
									if (((reporter != null)))
									{
										reporter.Root();
									}
									WriteObjectList(writer, objects);
									if (((reporter != null)))
									{
										reporter.ApplyStage(new ProgressStage(2, 4, 100, StringTable.bH(), true));
									}
									// The schema is written by the session's table map with its
									// own filter; here the predicate gets the names as the map
									// passes them, not upper-cased by SelectTables.
									DatabaseSchema schema = session.TableMap;
									XmlWriter schemaWriter = writer;
									if (((schemaFilter == null)))
									{
										schemaFilter = new Predicate<string>(IsSchemaTable);
									}
									schema.WriteXml(schemaWriter, schemaFilter);
									if (((reporter != null)))
									{
										reporter.Root();
									}
									if (((reporter != null)))
									{
										reporter.ApplyStage(new ProgressStage(5, 7, 100, StringTable.bh(), true));
									}
									// Each phase runs between an ApplyStage and a Root call on the
									// reporter, and the order of the calls fixes the order of the
									// sections in the document.
									WriteDataTables(writer, reporter);
									if (((reporter != null)))
									{
										reporter.Root();
									}
									if (((reporter != null)))
									{
										reporter.ApplyStage(new ProgressStage(8, 9, 100, StringTable.bI(), true));
									}
									WriteSystemTables(writer, reporter);
									if (((reporter != null)))
									{
										reporter.Root();
									}
									if (((reporter != null)))
									{
										reporter.ApplyStage(new ProgressStage(8, 9, 100, StringTable.bi(), true));
									}
									WriteExtraTables(writer, reporter);
									if (((reporter != null)))
									{
										reporter.Root();
									}
									if (((reporter != null)))
									{
										reporter.ApplyStage(new ProgressStage(10, 99, 100, StringTable.K(), true));
									}
									// Object data is written last, reusing the object table
									// queried at the start.
									WriteObjectData(writer, objects, reporter);
									if (((reporter != null)))
									{
										reporter.Root();
									}
									writer.WriteEndElement();
								}
							}
							catch
							{
								failed = true;
								throw;
							}
						}
						finally
						{
							// The writing side is closed before Join, since the worker copies from
							// the pipe until the pipe ends; Join then makes worker.error safe to
							// read.
							worker.pipe.CloseWriting(true);
							thread.Join();
							// An error the worker met after the writer had finished, such as a
							// failed final flush, fails the export too.
							Exception workerError = failed ? null : worker.error;
							failed = failed || workerError != null;
							if (failed)
							{
								try
								{
									// Deleting the partial file is best effort; an error here is
									// swallowed so it cannot replace the exception that caused the
									// failure.
									File.Delete(path + StringTable.bB());
								}
								catch
								{
								}
							}
							if (((workerError != null)))
							{
								// Reached only when the writer side succeeded.
								throw workerError;
							}
						}
					}
					finally
					{
						// The pipe is disposed only after the worker has been joined, so the
						// worker never reads from a disposed pipe.
						if (((worker.pipe != null)))
						{
							worker.pipe.Dispose();
						}
					}
				}
				finally
				{
					// Closed last among the streams; disposing a FileStream that the compressor
					// may already have closed has no effect.
					if (((holder.Stream != null)))
					{
						holder.Stream.Dispose();
					}
				}
			}
			finally
			{
				if (((session != null)))
				{
					session.Dispose();
				}
			}
			// Reached only on success, after every stream is closed. The old file is removed first
			// because File.Move fails when the destination exists; File.Delete does nothing when
			// path does not exist.
			File.Delete(path);
			File.Move(path + StringTable.bB(), path);
		}
		/// <summary>
		/// Returns tables in the order of the session's table map, passing each name upper-cased
		/// with the invariant culture to the filter; a null filter selects every table.
		/// </summary>
		private IList<TableSchema> SelectTables(Predicate<string> filter)
		{
			var tables = new List<TableSchema>();
			foreach (TableSchema table in connection.TableMap.Tables)
			{
				if ((((filter == null)) || filter(table.Name.ToUpper(CultureInfo.InvariantCulture))))
				{
					tables.Add(table);
				}
			}
			return tables;
		}
		/// <summary>
		/// Writes one element for the tables IsDataTable accepts, with the table count as an
		/// attribute before the tables. With a sink, each table gets its own nested stage, numbered
		/// by position and closed by Root.
		/// </summary>
		private void WriteDataTables(XmlWriter writer, IExpressionNode sink)
		{
			if (((dataFilter == null)))
			{
				dataFilter = new Predicate<string>(IsDataTable);
			}
			IList<TableSchema> tables = SelectTables(dataFilter);
			writer.WriteStartElement(StringTable.bJ());
			writer.WriteAttributeString(StringTable.bj(), Convert.ToString(tables.Count, CultureInfo.InvariantCulture));
			int index = 0;
			foreach (TableSchema table in tables)
			{
				if (((sink != null)))
				{
					sink.ApplyStage(new ProgressStage(index, tables.Count, table.Name, true));
					index = index + 1;
				}
				XmlDataSerializer.WriteTable(writer, connection, table, null, sink);
				if (((sink != null)))
				{
					sink.Root();
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Same shape as WriteDataTables, but for the tables IsExtraTable accepts and under its own
		/// element name.
		/// </summary>
		private void WriteExtraTables(XmlWriter writer, IExpressionNode sink)
		{
			if (((extraFilter == null)))
			{
				extraFilter = new Predicate<string>(IsExtraTable);
			}
			IList<TableSchema> tables = SelectTables(extraFilter);
			writer.WriteStartElement(StringTable.bK());
			writer.WriteAttributeString(StringTable.bj(), Convert.ToString(tables.Count, CultureInfo.InvariantCulture));
			int index = 0;
			foreach (TableSchema table in tables)
			{
				if (((sink != null)))
				{
					sink.ApplyStage(new ProgressStage(index, tables.Count, table.Name, true));
					index = index + 1;
				}
				XmlDataSerializer.WriteTable(writer, connection, table, null, sink);
				if (((sink != null)))
				{
					sink.Root();
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes three tables named explicitly rather than chosen by filter, so the array fixes
		/// their order.
		/// </summary>
		private void WriteSystemTables(XmlWriter writer, IExpressionNode sink)
		{
			IList<TableSchema> tables = new List<TableSchema>();
			foreach (string name in new string[] {StringTable.bk(), StringTable.bL(), StringTable.bl()})
			{
				tables.Add(connection.TableMap.Tables.Find(name));
			}
			writer.WriteStartElement(StringTable.bM());
			writer.WriteAttributeString(StringTable.bj(), Convert.ToString(tables.Count, CultureInfo.InvariantCulture));
			int index = 0;
			foreach (TableSchema table in tables)
			{
				if (((sink != null)))
				{
					sink.ApplyStage(new ProgressStage(index, tables.Count, table.Name, true));
					index = index + 1;
				}
				// For the table StringTable.bl() the rows come from the query StringTable.bm()
				// instead of the table itself, and the result is given that table's name before it
				// is written.
				if (NameComparer.A(table.Name, StringTable.bl()))
				{
					DataTable data = connection.QueryTable(StringTable.bm());
					data.TableName = StringTable.bl();
					XmlDataSerializer.WriteRows(writer, data, (Predicate<DataRow>)null, sink);
				}
				else
				{
					XmlDataSerializer.WriteTable(writer, connection, table, null, sink);
				}
				if (((sink != null)))
				{
					sink.Root();
				}
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes one child element per object row in query order: the id formatted with
		/// StringTable.bo(), the date column through Helpers.FormatDateTimeLong, a third column as
		/// invariant text, and the StringTable.be() column as the element text. The Guid cast
		/// throws if an id is null.
		/// </summary>
		private void WriteObjectList(XmlWriter writer, DataTable objects)
		{
			writer.WriteStartElement(StringTable.bN());
			writer.WriteAttributeString(StringTable.bn(), objects.Rows.Count.ToString());
			foreach (DataRow row in objects.Rows)
			{
				writer.WriteStartElement(StringTable.bO());
				writer.WriteAttributeString(StringTable.Bu(), ((Guid)row[StringTable.o()]).ToString(StringTable.bo()));
				writer.WriteAttributeString(StringTable.bP(), Helpers.FormatDateTimeLong(Convert.ToDateTime(row[StringTable.bg()], CultureInfo.InvariantCulture)));
				writer.WriteAttributeString(StringTable.bp(), Convert.ToString(row[StringTable.bf()], CultureInfo.InvariantCulture));
				writer.WriteString(Helpers.ToNullableString(row[StringTable.be()]));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Writes each object's rows from every table that the StringTable.K() metadata columns
		/// point into. A query for a table covers the current object and the following objects, up
		/// to tableNames.Count objects in all. Results are kept in the cache data set, and a
		/// RowMatcher picks the current object's rows out of each cached table.
		/// </summary>
		private void WriteObjectData(XmlWriter writer, DataTable objects, IExpressionNode sink)
		{
			IList<string> tableNames = new List<string>();
			string tableName;
			// Collects the distinct, non-empty table names in column order; their count is written
			// on each object element and also sets the batch size below.
			foreach (ColumnDefinition column in Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns())
			{
				if (!string.IsNullOrEmpty(column.Table))
				{
					tableName = column.Table;
					if (!tableNames.Contains(tableName))
					{
						tableNames.Add(tableName);
					}
				}
			}
			writer.WriteStartElement(StringTable.bQ());
			writer.WriteAttributeString(StringTable.bn(), objects.Rows.Count.ToString());
			// cachedIds lists the objects whose rows are in the current cache, and a new cache
			// starts only for an id not in it. With three tables and ten objects, object 0 fills a
			// new cache with rows for objects 0 to 2, objects 1 and 2 reuse it without queries,
			// and object 3 starts a new cache.
			DataSet cache = new DataSet();
			List<Guid> cachedIds = new List<Guid>();
			// Keeps the stage built for the last query, so objects served from the cache report
			// under that same stage.
			ProgressStage progress = null;
			for (int rowIndex = 0; rowIndex < objects.Rows.Count; rowIndex++)
			{
				var matcher = new RowMatcher();
				DataRow row = objects.Rows[rowIndex];
				matcher.RowId = (Guid)row[StringTable.o()];
				string objectName = Helpers.ToNullableString(row[StringTable.be()]);
				if (!cachedIds.Contains(matcher.RowId))
				{
					cache = new DataSet();
				}
				writer.WriteStartElement(StringTable.bO());
				writer.WriteAttributeString(StringTable.bj(), Convert.ToString(tableNames.Count, CultureInfo.InvariantCulture));
				writer.WriteAttributeString(StringTable.Bd(), Convert.ToString(matcher.RowId.ToString(StringTable.bo()), CultureInfo.InvariantCulture));
				writer.WriteAttributeString(StringTable.bq(), Convert.ToString(objectName, CultureInfo.InvariantCulture));
				writer.WriteStartElement(StringTable.bR());
				// Writes the object's link rows: each StringTable.br() id as text, with the
				// StringTable.bS() id as an attribute only when that column is not null.
				DataTable links = connection.QueryTable(new SelectStatement(new SelectColumnCollection(new string[]{StringTable.br(), StringTable.bS()}), new DerivedTable(StringTable.bs()), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.bT()), new ConstantValue(matcher.RowId))));
				foreach (DataRow link in links.Rows)
				{
					writer.WriteStartElement(StringTable.bt());
					if (!Convert.IsDBNull(link[StringTable.bS()]))
					{
						writer.WriteAttributeString(StringTable.bU(), ((Guid)link[StringTable.bS()]).ToString(StringTable.bo()));
					}
					writer.WriteValue(((Guid)link[StringTable.br()]).ToString(StringTable.bo()));
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				int position = 0;
				foreach (string name in tableNames)
				{
					connection.TableMap.Tables.Find(name);
					// Queries a table only when the current cache lacks it, selecting the metadata
					// columns of this table except StringTable.bu().
					if (!cache.Tables.Contains(name))
					{
						ColumnDefinition keyColumn = null;
						SelectColumnCollection columns = new SelectColumnCollection();
						foreach (ColumnDefinition definition in Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns())
						{
							// keyColumn becomes the first column of this table with an empty
							// Function; without one, keyColumn.Table below throws a
							// NullReferenceException.
							if ((((definition.Table == name)) && ((definition.Name != StringTable.bu()))))
							{
								columns.Add(new SelectColumn(new ColumnRef(definition.Name), definition.Column));
								if (((((keyColumn == null)) && string.IsNullOrEmpty(definition.Function))))
								{
									keyColumn = definition;
								}
							}
						}
						TableDefinition table = Singleton<MetadataSchema>.GetInstance().GetTables().Find(keyColumn.Table);
						OrderByList order = new OrderByList();
						SqlDataSource expression;
						// Extra columns are inserted at position 0, so the last insert ends up
						// first. For a table with history for which IsNotSingle holds and
						// HoldsUserData is set, the columns start with the id pair, then
						// ValidFrom, ValidTo, the index and the user id, followed by the table's
						// own columns. Its ORDER BY becomes ValidFrom, index, user id.
						if (table.HoldsUserData)
						{
							expression = new DateFunctionNode(ExpressionKind.CurrentUser, new ColumnRef(keyColumn.Name));
							columns.Insert(0, new SelectColumn((SqlDataSource)expression.Clone(), RxColumnKeys.UserIdKey));
							order.Insert(0, new OrderByItem((SqlDataSource)expression.Clone()));
						}
						if (table.IsNotSingle())
						{
							expression = new DateFunctionNode(ExpressionKind.ColumnIndex, new ColumnRef(keyColumn.Name));
							columns.Insert(0, new SelectColumn((SqlDataSource)expression.Clone(), RxColumnKeys.IndexKey));
							order.Insert(0, new OrderByItem((SqlDataSource)expression.Clone()));
						}
						if (table.KeepsHistory)
						{
							expression = new DateFunctionNode(ExpressionKind.CurrentTime);
							columns.Insert(0, new SelectColumn(expression, RxColumnKeys.ValidToKey));
						}
						if (table.KeepsHistory)
						{
							expression = new DateFunctionNode(ExpressionKind.CurrentDate);
							columns.Insert(0, new SelectColumn(expression, RxColumnKeys.ValidFromKey));
							order.Insert(0, new OrderByItem((SqlDataSource)expression.Clone()));
						}
						// HasObjId decides which id alias gets the NewId expression and which gets
						// a null uniqueidentifier constant; RowMatcher tests both aliases, so it
						// finds the object's rows either way.
						columns.Insert(0, new SelectColumn(new DateFunctionNode(ExpressionKind.NewId), table.HasObjId ? RxColumnKeys.ObjectIdKey : RxColumnKeys.CompOfKey));
						columns.Insert(0, new SelectColumn(new ConstantValue(null, ColumnDataType.UniqueIdType), table.HasObjId ? RxColumnKeys.CompOfKey : RxColumnKeys.ObjectIdKey));
						SqlCondition filter = null;
						// ORs together id matches for up to tableNames.Count objects from rowIndex
						// on, stopping at the last row. Ids are added to cachedIds only while the
						// cache is still empty, which is during the first query for this cache.
						for (int batchIndex = rowIndex; (((batchIndex - rowIndex) < tableNames.Count) && (batchIndex < objects.Rows.Count)); batchIndex++)
						{
							Guid id = (Guid)objects.Rows[batchIndex][StringTable.o()];
							SqlCondition match = new BinaryExpression(FilterOperator.Equal, new DateFunctionNode(ExpressionKind.NewId), new ConstantValue(id));
							if (((filter == null)))
							{
								filter = match;
							}
							else
							{
								filter = new BinaryCondition(Expressions.SortOrder.Or, filter, match);
							}
							if (((cache.Tables.Count == 0)))
							{
								cachedIds.Add((Guid)objects.Rows[batchIndex][StringTable.o()]);
							}
						}
						if (((sink != null)))
						{
							// Reports the object at rowIndex plus the table's position, clamped to
							// the last row; for 10 rows, rowIndex 9 and position 2 report row 9.
							int current = rowIndex + position;
							if ((current >= objects.Rows.Count))
							{
								current = objects.Rows.Count - 1;
							}
							progress = new ProgressStage(current, objects.Rows.Count, Helpers.ToNullableString(objects.Rows[current][StringTable.be()]), true);
							sink.ReportStage(progress);
						}
						if (table.KeepsHistory)
						{
							filter = QueryFactory.AndConditions(filter, new SqlDateExpression(LineStyle.Column, new ColumnRef(keyColumn.Name), null, null));
						}
						SelectStatement query = new SelectStatement(columns, new DerivedTable(StringTable.K()), filter, null, order, null);
						DataTable data = connection.QueryTable(query);
						// Naming the result after the table lets cache.Tables.Contains(name) find
						// it for the later objects of the batch.
						data.TableName = name;
						cache.Tables.Add(data);
					}
					if (((sink != null)))
					{
						sink.ApplyStage(progress);
					}
					// Writes only the cached rows whose ObjectIdKey or CompOfKey equals the
					// current object's id; no sink is passed, so progress stays with the stage
					// applied above.
					XmlDataSerializer.WriteRows(writer, cache.Tables[name], new Predicate<DataRow>(matcher.MatchesRow), null);
					if (((sink != null)))
					{
						sink.Root();
					}
					position = position + 1;
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		/// <summary>
		/// Maps the label of the outermost stage to a phase text, comparing it with the labels
		/// Export passes to ApplyStage. In the object phase the second stage's start and weight go
		/// into the text. Any other case yields StringTable.X().
		/// </summary>
		private static string GetStageText(ProgressStageList source)
		{
			ProgressStage stage = source.GetAt(0);
			if (((stage != null)))
			{
				if ((stage.GetLabel() == StringTable.bD()))
				{
					return AppBootstrap.FormatText(StringTable.bV(), new object[0]);
				}
				if ((stage.GetLabel() == StringTable.bH()))
				{
					return AppBootstrap.FormatText(StringTable.bv(), new object[0]);
				}
				if ((stage.GetLabel() == StringTable.bh()))
				{
					return AppBootstrap.FormatText(StringTable.bW(), new object[0]);
				}
				if ((stage.GetLabel() == StringTable.bI()))
				{
					return AppBootstrap.FormatText(StringTable.bw(), new object[0]);
				}
				if ((stage.GetLabel() == StringTable.bi()))
				{
					return AppBootstrap.FormatText(StringTable.bX(), new object[0]);
				}
				if ((stage.GetLabel() == StringTable.K()))
				{
					ProgressStage step = source.GetAt(1);
					if (((step != null)))
					{
						return AppBootstrap.FormatText(StringTable.bx(), new object[] { step.GetStart(), step.GetWeight() });
					}
					return AppBootstrap.FormatText(StringTable.bY(), new object[0]);
				}
			}
			return StringTable.X();
		}
		/// <summary>
		/// Names the current table or object, which sits two levels down in the object phase and
		/// one level down elsewhere. When the next level has a positive weight, its start and
		/// weight are appended.
		/// </summary>
		private static string GetDetailText(ProgressStageList source)
		{
			ProgressStage stage = source.GetAt(0);
			if (((stage != null)))
			{
				int level = ((stage.GetLabel() == StringTable.K())) ? 2 : 1;
				ProgressStage item = source.GetAt(level);
				ProgressStage step = source.GetAt(level + 1);
				if (((item != null)))
				{
					string text = AppBootstrap.FormatText(StringTable.by(), new object[] { item.GetLabel() });
					if ((((step != null)) && (step.GetWeight() > 0)))
					{
						text = text + String.Format(StringTable.bZ(), item.GetLabel(), step.GetStart(), step.GetWeight());
					}
					return text;
				}
			}
			return StringTable.X();
		}
		/// <summary>
		/// &amp;&amp; binds tighter than ||, so a name passes when it starts with StringTable.bz(),
		/// or when it starts with StringTable.CA() and is not StringTable.M().
		/// </summary>
		private static bool IsSchemaTable(string name)
		{
			return name.StartsWith(StringTable.bz()) || name.StartsWith(StringTable.CA()) && name != StringTable.M();
		}
		/// <summary>
		/// Accepts exactly the second half of IsSchemaTable, so the schema of every data table is
		/// written as well.
		/// </summary>
		private static bool IsDataTable(string name)
		{
			return name.StartsWith(StringTable.CA()) && name != StringTable.M();
		}
		private static bool IsExtraTable(string name)
		{
			return name.StartsWith(StringTable.Ca());
		}
		private sealed class OutputFileHolder
		{
			public FileStream Stream;
		}
		private sealed class CompressionSettings
		{
			public bool CompressEnabled;
		}
		/// <summary>
		/// Serves as the row filter in WriteObjectData; the static Equals compares the boxed
		/// values, so a DBNull in either column does not match.
		/// </summary>
		private sealed class RowMatcher
		{
			public Guid RowId;
			public bool MatchesRow(DataRow row)
			{
				return Equals(row[RxColumnKeys.ObjectIdKey], RowId) || Equals(row[RxColumnKeys.CompOfKey], RowId);
			}
		}
		/// <summary>
		/// Runs on its own thread. holder, settings and pipe must be set before it starts, and
		/// Export reads error only after Join.
		/// </summary>
		private sealed class CompressionWorker
		{
			public OutputFileHolder holder;
			public CompressionSettings settings;
			public BufferedPipeStream pipe;
			public Exception error;
			public void CompressAndCopy()
			{
				try
				{
					if (settings.CompressEnabled)
					{
						// With compression the data passes through a BZip2 stream with block size
						// 9, the largest; disposing it writes the end of the compressed stream.
						using (var output = new BZip2OutputStream(holder.Stream, 9))
						{
							Helpers.CopyStream(pipe, output);
						}
					}
					else
					{
						Helpers.CopyStream(pipe, holder.Stream);
					}
				}
				catch (Exception error)
				{
					// The error is handed to the pipe instead of escaping the thread. This keeps
					// an unhandled exception from ending the process and leaves the writer side to
					// see the failure; Export checks it after the worker has ended.
					this.error = error;
					pipe.SetError(error);
				}
			}
		}
	}
}
