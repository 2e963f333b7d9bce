using System;
using System.Collections.Generic;
using System.Data;
using App.Bootstrap;
using App.Catalog;
using App.Import;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Sql;

namespace Reporting
{
    /// <summary>
    /// The import service: it holds the licence counters of the stored objects, empties the
    /// database or one object before a restore, and inserts scan results one at a time in the
    /// background. The conversion of a scan result into stored records is not in the recovered
    /// code, so that part is a stand-in: every insert ends with the result's own error, or with
    /// NotSupportedException.
    /// </summary>
    public class ImportSession : IDisposable
    {
        private ScanCounters counters;
        private Func<ScanResultItem, ScanCompletion> insert;

        public ImportSession()
        {
            insert = Insert;
        }

        /// <summary>
        /// The counters start from the stored objects, one count per object under its collection
        /// method.
        /// </summary>
        public ScanCounters GetRegistration()
        {
            if (counters == null)
            {
                ScanCounters loaded = new ScanCounters();
                SelectStatement query = new SelectStatement(new SelectColumnCollection(new SelectColumn(new ColumnRef(StringTable.bF()), StringTable.CE())), new DerivedTable(StringTable.K()), null);
                using (IRowValues rows = AppBootstrap.CurrentSession().QueryReader(query))
                {
                    while (rows.Advance())
                    {
                        loaded.AddCount((string)rows[StringTable.CE()], 1, false);
                    }
                }
                counters = loaded;
            }
            return counters;
        }

        /// <summary>
        /// Deletes the rows of every table except the licence table, so that the bootstrap builds
        /// the database again.
        /// </summary>
        public static void ClearAll(DbSession connection)
        {
            foreach (TableSchema table in connection.TableMap.Tables)
            {
                if (!NameComparer.A(table.Name, StringTable.M()))
                {
                    connection.ExecuteNonQuery(new DeleteStatement(new TableIdentifier(table.Name), null));
                }
            }
        }

        /// <summary>
        /// Deletes the stored records of one object from every catalog table; with historyOnly,
        /// only from the tables that keep history.
        /// </summary>
        public void ClearObject(DbSession connection, Guid objectId, bool historyOnly)
        {
            foreach (TableDefinition table in Singleton<MetadataSchema>.GetInstance().GetTables())
            {
                if (!historyOnly || table.KeepsHistory)
                {
                    connection.ExecuteNonQuery(new DeleteStatement(new TableIdentifier(table.Name), IsObject(table, objectId)));
                }
            }
        }

        /// <summary>
        /// Deletes the scans of one object that began at the given dates: from every catalog table
        /// that keeps history, the object's records whose period starts at one of the dates. (003
        /// deletes the selected scans of a device with it, 006 purges old scans; both call it A.)
        /// </summary>
        public void DeleteScans(DbSession connection, Guid objectId, IEnumerable<DateTime> dates)
        {
            foreach (DateTime date in dates)
            {
                foreach (TableDefinition table in Singleton<MetadataSchema>.GetInstance().GetTables())
                {
                    if (table.KeepsHistory)
                    {
                        SqlCondition condition = QueryFactory.AndConditions(IsObject(table, objectId), new BinaryExpression(FilterOperator.Equal, new ColumnRef(RxColumnKeys.ValidFromKey), new ConstantValue(date)));
                        connection.ExecuteNonQuery(new DeleteStatement(new TableIdentifier(table.Name), condition));
                    }
                }
            }
        }

        /// <summary>
        /// The rows of one object in a catalog table: by object id, or by the owning object's id
        /// where the table has none.
        /// </summary>
        private static SqlCondition IsObject(TableDefinition table, Guid objectId)
        {
            string keyColumn = table.HasObjId ? RxColumnKeys.ObjectIdKey : RxColumnKeys.CompOfKey;
            return new BinaryExpression(FilterOperator.Equal, new ColumnRef(keyColumn), new ConstantValue(objectId));
        }

        /// <summary>
        /// Deletes the records kept for one user account: the rows of every catalog table that
        /// holds user data, by their user id. (003's removeuserinfo calls it.)
        /// </summary>
        public void ClearUser(DbSession connection, string userName)
        {
            foreach (TableDefinition table in Singleton<MetadataSchema>.GetInstance().GetTables())
            {
                if (table.HoldsUserData)
                {
                    connection.ExecuteNonQuery(new DeleteStatement(new TableIdentifier(table.Name), new BinaryExpression(FilterOperator.Equal, new ColumnRef(RxColumnKeys.UserIdKey), new ConstantValue(userName))));
                }
            }
        }

        /// <summary>
        /// The catalog property of a device's name, as 003's custom commands map "computername".
        /// </summary>
        private const string DeviceNameProperty = "DEVICE_NAME";

        /// <summary>
        /// Copies one object to a new object of the given name (003's duplicate asset): the
        /// object's rows in every catalog table, of the tables that keep history the rows still
        /// valid, are inserted again under a new id, valid from the given date; the name goes to
        /// the column of the device name property. Returns the new id.
        /// </summary>
        public Guid CopyObject(DbSession connection, Guid objectId, string name, DateTime date)
        {
            Guid copyId = Guid.NewGuid();
            ColumnView properties = Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns();
            App.Catalog.ColumnDefinition nameProperty = properties.ContainsKey(DeviceNameProperty) ? properties.Find(DeviceNameProperty) : null;
            foreach (TableDefinition table in Singleton<MetadataSchema>.GetInstance().GetTables())
            {
                string keyColumn = table.HasObjId ? RxColumnKeys.ObjectIdKey : RxColumnKeys.CompOfKey;
                SqlCondition condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(keyColumn), new ConstantValue(objectId));
                if (table.KeepsHistory)
                {
                    condition = QueryFactory.AndConditions(condition, new BinaryExpression(FilterOperator.Equal, new ColumnRef(RxColumnKeys.ValidToKey), new ConstantValue(RecordStore.OpenEndDate)));
                }
                DataTable rows = connection.QueryTable(QueryFactory.CreateSelect(table.Name, condition));
                DataTable copies = connection.LoadTable(table.Name);
                foreach (DataRow row in rows.Rows)
                {
                    DataRow copy = copies.NewRow();
                    foreach (DataColumn column in rows.Columns)
                    {
                        if (copies.Columns.Contains(column.ColumnName))
                        {
                            copy[column.ColumnName] = row[column];
                        }
                    }
                    copy[keyColumn] = copyId;
                    if (table.KeepsHistory)
                    {
                        copy[RxColumnKeys.ValidFromKey] = date;
                    }
                    if (nameProperty != null && NameComparer.A(nameProperty.Table, table.Name))
                    {
                        copy[nameProperty.Column] = name;
                    }
                    copies.Rows.Add(copy);
                }
                connection.SaveChanges(copies);
            }
            return copyId;
        }

        /// <summary>
        /// Stand-in: a job of the import service over the whole database, reporting progress, that
        /// is not in the recovered code (its only caller, the Configuration tool's StringValue103
        /// option, names it A). It refuses.
        /// </summary>
        public void A(DbSession connection, ProgressReporter progress)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Inserts one result at once, outside the queue (003 creates an asset from a data set of
        /// its own through it). Like the queued insert, a stand-in: it ends with the result's own
        /// error, or with NotSupportedException.
        /// </summary>
        public ScanCompletion Insert(ScanResult2 result)
        {
            return new ScanCompletion(Guid.Empty, false, Guid.Empty, result.Exception ?? new NotSupportedException(), result);
        }

        public IAsyncResult BeginInsert(ScanResultItem item, AsyncCallback callback, object state)
        {
            return insert.BeginInvoke(item, callback, state);
        }

        public ScanCompletion EndInsert(IAsyncResult result)
        {
            return insert.EndInvoke(result);
        }

        /// <summary>
        /// Inserts a result whose data set was edited by hand (002 AssetEditor) and runs the
        /// caller's two steps (clearing the object's history, writing its entries) in the same
        /// session. Results cannot be turned into records (see Insert), so it ends with the same
        /// error before either step runs.
        /// </summary>
        public ScanCompletion Submit(ScanResultItem item, Action<DbSession> commit, Action<DbSession> write)
        {
            return Insert(item);
        }

        /// <summary>
        /// The journal table of the scans is not known from the recovered code, so the entry goes
        /// to the log.
        /// </summary>
        public static void LogEntry(DbSession connection, DateTime time, SelectionMode mode, string target, Guid scanGroupId, Guid requestId, string source, string message, string details)
        {
            if (Singleton<Logger>.IsCreated)
            {
                Singleton<Logger>.GetInstance().LogError(message + Environment.NewLine + details);
            }
        }

        /// <summary>
        /// Deletes journal entries of the scans by id. The journal table is not known from the
        /// recovered code (LogEntry writes to the log instead), so there is nothing to delete.
        /// </summary>
        public static void DeleteEntries(DbSession connection, IList<Guid> ids)
        {
        }

        public void Dispose()
        {
            counters = null;
        }

        private ScanCompletion Insert(ScanResultItem item)
        {
            Guid scanGroupId = item.ScanGroupInfo != null ? item.ScanGroupInfo.ScanRequest().Id : Guid.Empty;
            return new ScanCompletion(scanGroupId, false, Guid.Empty, item.Exception ?? new NotSupportedException(), item);
        }
    }
}
