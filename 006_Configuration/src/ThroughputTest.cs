/*
 * Holds two manual test routines. RunImportBatches saves three one-record segments for one fixed
 * GUID, using 2000 date ranges in the order Jan 10–20, Jan 25–30, then Jan 20–25, so the third
 * batch fills the gap between the first two. RunLoadTest merges three schema files and loads two
 * XML data files under one ScopedHandle, saves the merged table map, and runs a setup statement.
 * It then inserts rows in an endless loop while a monitor thread polls a row count and prints the
 * insert rate. The loop and the monitor share a lock on the ThroughputTest type.
 */
using System;
using System.IO;
using System.Xml;
using App.Bootstrap;
using App.Catalog;
using App.Storage.Xml;
using b;
using DataAccess;
using Expressions;
using Mapping;
using Reporting;
using Sql;
using ColumnDefinition = App.Catalog.ColumnDefinition;

namespace Configuration
{
	internal class ThroughputTest
	{
		public static void RunImportBatches()
		{
			using (DbSession parser = AppBootstrap.OpenSession(StringTable.StringValue131()))
			{
                RecordStore importer = new RecordStore();

                // new Guid throws FormatException if the table string is not a valid GUID.
                var batchGuid = new Guid(StringTable.StringValue132());

				// Looks up the object type by StringValue031, the same table name _ResolveGuid
				// queries. The StringValue030 column set below is the one that lookup filters on.
				ObjectType definition = ((DataViewCollection<string, ObjectType>)Singleton<MetadataSchema>.GetInstance()).Find(StringTable.StringValue031());

				var key = StringTable.StringValue133();
                
                foreach (var batch in new[] {1, 2, 3})
                {

                    var records = new IndexedCollection();

                    var record = new RowValues();
					records.Add(record);

					var startDate = DateTime.MinValue;

					var endDate = DateTime.MinValue;

					if (batch == 1)
					{
                        // All three batches give the same column the same constant. Only the date
                        // ranges differ between them.
                        record.AddValue(new FieldValue(((DataViewCollection<string, ColumnDefinition>)definition.GetColumns()).Find(StringTable.StringValue030()), new ConstantValue(StringTable.StringValue134(), ColumnDataType.StringType)));
                        startDate = new DateTime(2000, 1, 10);

						endDate = new DateTime(2000, 1, 20);
					}

					if (batch == 2)
					{
                        record.AddValue(new FieldValue(((DataViewCollection<string, ColumnDefinition>)definition.GetColumns()).Find(StringTable.StringValue030()), new ConstantValue(StringTable.StringValue134(), ColumnDataType.StringType)));
                        startDate = new DateTime(2000, 1, 25);

						endDate = new DateTime(2000, 1, 30);
					}

					if (batch == 3)
					{
                        record.AddValue(new FieldValue(((DataViewCollection<string, ColumnDefinition>)definition.GetColumns()).Find(StringTable.StringValue030()), new ConstantValue(StringTable.StringValue134(), ColumnDataType.StringType)));

                        startDate = new DateTime(2000, 1, 20);

						endDate = new DateTime(2000, 1, 25);
					}

                    // Each batch saves its single record as a segment for the same GUID and key,
                    // covering startDate to endDate.
                    importer.SaveSegments(parser, batchGuid, new NodeKey(key, null, definition), records, startDate, endDate);
                }
            }
		}
		public static void RunLoadTest()
		{
			// The setup statements and the two XML loads share one transaction, committed by
			// transaction.Release() at the end.
			using (var transaction = new ScopedHandle(AppBootstrap.OpenSession(StringTable.StringValue135())))
			{
				var parser = AppBootstrap.CurrentSession();
                parser.TableMap.Merge(DatabaseSchema.LoadFromStream(File.OpenRead(Singleton<DataStore>.GetInstance().ResolveFile(StringTable.StringValue136()))));

				transaction.GetInner().TableMap.Merge(DatabaseSchema.LoadFromStream(File.OpenRead(Singleton<DataStore>.GetInstance().ResolveFile(StringTable.StringValue137()))));

				// CloseInput makes disposing the reader also close the underlying file.
				using (var reader = XmlReader.Create(Singleton<DataStore>.GetInstance().ResolveFile(StringTable.StringValue138()), new XmlReaderSettings() {CloseInput = true, IgnoreComments = true, IgnoreWhitespace = true}))
				{
                    XmlDataSerializer.ReadTable(reader, transaction.GetInner(), StringTable.StringValue139(), null);
				}

                transaction.GetInner().TableMap.Merge(DatabaseSchema.LoadFromStream(File.OpenRead(Singleton<DataStore>.GetInstance().ResolveFile(StringTable.StringValue140()))));

				using (var jView = XmlReader.Create(Singleton<DataStore>.GetInstance().ResolveFile(StringTable.StringValue141()), new XmlReaderSettings() {CloseInput = true, IgnoreComments = true, IgnoreWhitespace = true}))
				{
                    XmlDataSerializer.ReadTable(jView, transaction.GetInner(), StringTable.StringValue139(), null);
				}

                // Saved after both XML loads, so the map written includes all three schema merges.
                transaction.GetInner().TableMap.SaveToFile(StringTable.StringValue142(), null);
				transaction.Release();
			}

            // Runs on the current session after the ScopedHandle block has ended.
            AppBootstrap.CurrentSession().ExecuteNonQuery(StringTable.StringValue143());

			var startTime = DateTime.Now;

			var Count = 0;

			// Opens a new session on every pass and prints when Count differs from the table's row
			// count. The rate is Count divided by the elapsed milliseconds, times 1000: for
			// example, 5000 inserts after 2500 ms prints 2000.
			var monitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate
			{
				while (true)
				{
					using (DbSession monitorParser = AppBootstrap.OpenSession(StringTable.StringValue168()))
					{
						// Takes the same lock as the insert loop, so the count is never read
						// between an increment and its insert.
						lock (typeof(ThroughputTest))
						{
							var dtable = monitorParser.QueryTable(StringTable.StringValue169());

                            var rowCount = System.Convert.ToInt32(dtable.Rows[0][StringTable.StringValue170()]);

							if (Count != rowCount)
							{
                                System.Console.WriteLine(StringTable.StringValue171(), Count, rowCount, (Count / (DateTime.Now - startTime).TotalMilliseconds * 1000));
							}
						}
					}
				}
			}));

            // A new Thread is a foreground thread by default, so it keeps the process running.
            monitorThread.Start();

			// Each pass increments Count and inserts one row keyed by a new GUID formatted with
			// StringValue091, both under the shared lock.
			while (true)
			{
				lock (typeof(ThroughputTest))
				{
					++Count;
                    AppBootstrap.CurrentSession().ExecuteNonQuery(string.Format(StringTable.StringValue144(), Guid.NewGuid().ToString(StringTable.StringValue091())));
				}
			}
		}
	}
}
