/*
 * Imports a configuration export, read from a file as XML, into the current database. Import reads
 * the file's sections in a fixed order: counters, a database schema, definitions, a class tree,
 * one skipped section, and then records grouped by class. Each section method takes the shared
 * XmlReader, reads its own part and passes the reader on to the next. Definitions fill
 * importedColumns and the class tree yields a map from source ids to target ids, and the record
 * step needs both. The LoadState mode decides how ids already in the database are handled: the
 * default value clears everything first, Loading replaces existing items, Loaded keeps them and
 * Failed imports copies under new ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Xml;
using App.Bootstrap;
using App.Catalog;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Reporting;
using Sql;
using ColumnDefinition = App.Catalog.ColumnDefinition;

namespace App.Import
{
    /// <summary>
    /// Formats its message with the invariant culture, so placeholders render the same whatever the
    /// thread's culture is; for example, format "{0} of {1}" with 3 and 5 gives "3 of 5".
    /// </summary>
    [Serializable]
    public class ImportException : FieldException
    {
        public ImportException(string format, params object[] args) :
            base(string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }
    }

    /// <summary>
    /// This class parses the Xml file
    /// </summary>
    public partial class ConfigImporter
    {
        #region Nested Types

        /// <summary>
        /// Pairs a source id and a target id as a dictionary key. As a struct it compares equal
        /// when both fields match, so DataSetContext can detect a pair that is already stored in
        /// the StringTable.Cc() table.
        /// </summary>
        private struct RowKey
        {
            public System.Guid sourceId;
            public System.Guid targetId;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set from the current session at the start of each non-count import; counters, class
        /// lookups and record saves all go through it.
        /// </summary>
        private DbSession connection;
        /// <summary>
        /// Created anew per import; its Context registers custom columns during definitions, and
        /// its SaveSingleSegment stores each record row.
        /// </summary>
        private RecordStore recordStore;
        /// <summary>
        /// Replaced during a full reset and disposed in Import's finally block, so the instance
        /// alive at that point is the one released.
        /// </summary>
        private ImportSession session;
        /// <summary>
        /// Maps a table name to its custom columns (column name to definition) registered while
        /// reading definitions. Import recreates it on every call, DataSetContext.FlushElement
        /// fills it and ImportRecordSet reads it, so definitions must be read before records.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, ColumnDefinition>> importedColumns;

        #endregion

        public ConfigImporter()
        {
        }

        /// <summary>
        /// Returns the counters obtained from the session registration, updated by the counters
        /// section. With countOnly set, only the root element and the counters section are read;
        /// otherwise every section is imported. The finally block disposes the session even when
        /// reading fails, including the replacement session created during a full reset.
        /// </summary>
        public ScanCounters Import(string path, LoadState mode, ProgressReporter progress, bool countOnly)
        {
            // The formatters build the top and bottom progress text from the stack of stages that
            // ApplyStage pushes below.
            if (progress != null)
            {
                progress.SetTopFormatter(FormatMainMessage);
                progress.SetBottomFormatter(FormatDetailMessage);
            }

            // Rebuilt on every call, so custom columns from an earlier import can't resolve
            // columns in this one.
            importedColumns = new Dictionary<string, Dictionary<string, ColumnDefinition>>(ComparerFactory.A());

            session = new ImportSession();

            try
            {
                ScanCounters counters = session.GetRegistration();

                // The default mode starts from scratch, so previous counts are discarded before
                // the file's counters are added.
                if (mode == default(LoadState))
                {
                    counters.ResetAll();
                }

                connection = AppBootstrap.CurrentSession();
                recordStore = new RecordStore();

                System.IO.Stream stream = Helpers.OpenPossiblyCompressedFile(path);

                XmlReaderSettings settings = new XmlReaderSettings();
                // CloseInput makes disposing the reader close the file stream as well. Skipping
                // comments and whitespace lets each Read land on the next element or text node
                // that the section readers expect.
                settings.CloseInput = true;
                settings.IgnoreComments = true;
                settings.IgnoreWhitespace = true;

                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    // The root element must match StringTable.bb(); its optional version attribute
                    // is checked against this assembly's version.
                    XmlHelpers.ReadExpectedElement(reader, false, new string[] { StringTable.bb() });

                    if (reader.HasAttributes)
                    {
                        System.String versionText = reader.GetAttribute(StringTable.bc());
                        if (!string.IsNullOrEmpty(versionText))
                        {
                            // System.Version throws on malformed text. A file marked with a newer
                            // version than the assembly (e.g. 3.2 against 3.1) is rejected before
                            // any data is written.
                            System.Version version = new System.Version(versionText);
                            if (version > typeof(AppBootstrap).Assembly.GetName().Version)
                            {
                                throw new System.ApplicationException(AppBootstrap.FormatText(StringTable.CB(), new object[] { version.ToString(), typeof(AppBootstrap).Assembly.GetName().Version }));
                            }
                        }
                    }

                    if (countOnly)
                    {
                        if (progress != null)
                        {
                            progress.ApplyStage(new ProgressStage(0, 100, 100, StringTable.bD(), true));
                        }
                        // Moves from the root element to its first child, where ImportCounters
                        // expects the counters section.
                        reader.Read();
                        ImportCounters(reader, counters, mode);
                        if (progress != null)
                        {
                            progress.Root();
                        }
                    }
                    else
                    {
                        System.Collections.Generic.IDictionary<System.Guid, System.Guid> classMap;
                        // Counters, definitions and the class tree share one scope, and scope.Release()
                        // is only reached on success. Records are imported afterwards, outside
                        // this scope, one class at a time.
                        using (ScopedHandle scope = new ScopedHandle(connection))
                        {
                            if (mode == default(LoadState))
                            {
                                // Full reset: all imported data is cleared first, then the
                                // bootstrap and metadata schema are started again, and the session
                                // opened before the clear is disposed and replaced.
                                ImportSession.ClearAll(connection);

                                AppBootstrap.Start();

                                Singleton<MetadataSchema>.Resolve();
                                session.Dispose();
                                session = new ImportSession();
                            }

                            if (progress != null)
                            {
                                progress.ApplyStage(new ProgressStage(0, 1, 100, StringTable.bD(), true));
                            }

                            reader.Read();
                            ImportCounters(reader, counters, mode);

                            if (progress != null)
                            {
                                progress.Root();
                            }

                            if (progress != null)
                            {
                                progress.ApplyStage(new ProgressStage(2, 4, 100, StringTable.bH(), true));
                            }
                            new DatabaseSchema();
                            // Reads the schema section from the same reader, after the counters
                            // and before the definitions.
                            DatabaseSchema.LoadFromReader(reader);
                            if (progress != null)
                            {
                                progress.Root();
                            }

                            if (progress != null)
                            {
                                progress.ApplyStage(new ProgressStage(5, 9, 100, StringTable.bh(), true));
                            }
                            // The order matters: definitions register custom columns in
                            // importedColumns and the class tree produces classMap, and
                            // ImportRecords needs both. SkipSection then steps over a bK section
                            // if one comes next.
                            ImportDefinitions(reader, scope, progress);
                            classMap = ImportClasses(reader, mode, scope);
                            SkipSection(reader);
                            if (progress != null)
                            {
                                progress.Root();
                            }

                            if (progress != null)
                            {
                                progress.ApplyStage(new ProgressStage(10, 99, 100, StringTable.K(), true));
                            }
                            scope.Release();
                        }

                        // Records are imported outside the outer scope; ImportRecords opens one
                        // scope per class.
                        ImportRecords(reader, classMap, mode, (IExpressionNode)progress);
                        if (progress != null)
                        {
                            progress.Root();
                        }
                    }
                }

                return counters;
            }
            finally
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// Deletes rows from four tables in a fixed order. Table bk is filtered on column o and the
        /// other three on column br. When classId is null, no condition is built, so every row in
        /// all four tables is deleted.
        /// </summary>
        private void DeleteClassRows(Guid? classId, ScopedHandle scope)
        {
            foreach (string table in new string[] { StringTable.bs(), StringTable.bL(), StringTable.bk(), StringTable.bl() })
            {
                SqlCondition condition = null;
                if (classId.HasValue)
                {
                    condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(table == StringTable.bk() ? StringTable.o() : StringTable.br()), new ConstantValue(classId.Value));
                }
                scope.GetInner().ExecuteNonQuery(new DeleteStatement(new TableIdentifier(table), condition));
            }
        }

        /// <summary>
        /// Builds an INSERT from string attribute values. Each value is typed with its column's
        /// type from the table schema in the inner connection's table map, so the text "1" becomes
        /// an integer for an integer column. Every key must name a column of the table.
        /// </summary>
        private void InsertRow(ScopedHandle scope, string table, IDictionary<String, String> values)
        {
            ColumnAssignmentList list = new ColumnAssignmentList();
            TableSchema definition = scope.GetInner().TableMap.Tables.Find(table);
            foreach (KeyValuePair<String, String> pair in values)
            {
                string name = pair.Key;
                string value = pair.Value;
                list.Add(new ColumnAssignment(name, new ConstantValue((object)value, definition.Columns.Find(name).ColumnType)));
            }
            scope.GetInner().ExecuteNonQuery(new InsertStatement(new TableIdentifier(table), list));
        }

        /// <summary>
        /// Acts only when the reader is on a bK element. It then reads the whole section with the
        /// no-op handlers below, so nothing is stored and the reader moves past it. Otherwise the
        /// reader is left where it is.
        /// </summary>
        private void SkipSection(XmlReader reader)
        {
            if (reader.Name == StringTable.bK())
            {
                XmlDataSerializer.ReadRow(reader, StringTable.bK(), new XmlDataSerializer.ElementStartHandler(SkipElementName), new XmlDataSerializer.RowStartHandler(SkipAttributes), new XmlDataSerializer.ValueHandler(SkipAttribute), new XmlDataSerializer.RowEndHandler(SkipFlush), new XmlDataSerializer.ElementEndHandler(SkipClear));
            }
        }

        /// <summary>
        /// Reads the bJ section through callbacks on a DataSetContext, which carries the scope, the
        /// progress reporter and the lookups each element needs. Existing Cc rows are loaded first
        /// so that pairs already present are not added again. Report definitions found while
        /// reading are held until the whole section is read, so a report element can come before
        /// the rule that flags it. Cc changes are written last with SaveChanges.
        /// </summary>
        private void ImportDefinitions(XmlReader reader, ScopedHandle scope, ProgressReporter progress)
        {
            DataSetContext context = new DataSetContext();
            context.target = scope;
            context.progress = progress;
            context.importer = this;
            context.currentElement = null;
            context.elementAttributes = null;

            // Lists the three tables whose custom-column elements are registered, with the search
            // scope used when each column entry is looked up or added. Column elements for any
            // other table are ignored.
            Dictionary<string, SearchScope> optionMap = new Dictionary<string, SearchScope>(ComparerFactory.A());
            optionMap.Add(TableNames.UserDefinedTable, SearchScope.Subtree);
            optionMap.Add(TableNames.ScriptedTable, SearchScope.Self);
            optionMap.Add(TableNames.ScriptedUserTable, SearchScope.Children);
            context.optionMap = optionMap;

            context.dataTable = context.target.GetInner().QueryTable(QueryFactory.CreateSelect(StringTable.Cc(), (SqlCondition)null));
            context.rowKeys = new Dictionary<RowKey, bool>();
            foreach (DataRow row in context.dataTable.Rows)
            {
                // Dictionary.Add throws if the table already holds the same source/target pair
                // twice.
                context.rowKeys.Add(new RowKey { sourceId = (Guid)row[StringTable.CC()], targetId = (Guid)row[StringTable.CD()] }, true);
            }

            context.pendingItems = new List<ReportDefinition>();
            context.pendingNames = new Dictionary<string, bool>(ComparerFactory.A());

            XmlDataSerializer.ReadRow(reader, StringTable.bJ(), new XmlDataSerializer.ElementStartHandler(context.SetElementName), new XmlDataSerializer.RowStartHandler(context.StartAttributes), new XmlDataSerializer.ValueHandler(context.AddAttribute), new XmlDataSerializer.RowEndHandler(context.FlushElement), new XmlDataSerializer.ElementEndHandler(context.ClearElement));

            // A report is saved only if pendingNames holds its name; the other reports are
            // dropped.
            foreach (ReportDefinition report in context.pendingItems)
            {
                if (context.pendingNames.ContainsKey(report.Name))
                {
                    report.SaveToDatabase(context.target.GetInner());
                }
            }

            context.target.GetInner().SaveChanges(context.dataTable);
        }

        /// <summary>
        /// Loads existing ids and names from table K, then reads each bO entry of the bN section by
        /// its name and id attributes. A new id, the default mode or Failed adds one to that name's
        /// count. In Loading, a known id moves one count from its stored name to the incoming name:
        /// stored "A" and incoming "B" give A −1 and B +1, and the same name nets zero. In Loaded,
        /// a known id changes nothing.
        /// </summary>
        private void ImportCounters(XmlReader reader, ScanCounters counters, LoadState mode)
        {
            SelectColumn[] items = new SelectColumn[2];
            items[0] = new SelectColumn(new DateFunctionNode(ExpressionKind.NewId), StringTable.Cd());
            items[1] = new SelectColumn(new ColumnRef(StringTable.bF()), StringTable.CE());
            SelectStatement query = new SelectStatement(new SelectColumnCollection(items), new DerivedTable(StringTable.K()), (SqlCondition)null);

            // Duplicate ids in the query result make Dictionary.Add throw.
            Dictionary<Guid, string> existing = new Dictionary<Guid, string>();
            using (IRowValues rows = connection.QueryReader(query))
            {
                while (rows.Advance())
                {
                    existing.Add((Guid)((IDictionary<string, object>)rows)[StringTable.Cd()], (string)((IDictionary<string, object>)rows)[StringTable.CE()]);
                }
            }

            XmlHelpers.ReadExpectedElement(reader, false, new string[] { StringTable.bN() });

            // A self-closing bN element has no end tag, so one Read steps past it instead of the
            // end handling below.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();
            while (XmlHelpers.ReadExpectedElement(reader, true, new string[] { StringTable.bO() }) != null)
            {
                string name = reader.GetAttribute(StringTable.bp());
                // new Guid throws if the id attribute is missing or malformed, which aborts the
                // import.
                Guid id = new Guid(reader.GetAttribute(StringTable.Bu()));
                bool known = existing.ContainsKey(id);
                if (!known || mode == default(LoadState) || mode == LoadState.Failed)
                {
                    counters.AddCount(name, 1, true);
                }
                else if (mode == LoadState.Loading)
                {
                    counters.AddCount(existing[id], -1, true);
                    counters.AddCount(name, 1, true);
                }
                XmlHelpers.ReadElementText(reader);
            }
            // Consumes the end of the bN section.
            XmlHelpers.ReadElementText(reader);
        }

        /// <summary>
        /// Reads the bQ section, whose bn attribute holds the class count for progress. Each bO
        /// child is one class and is imported in its own scope, which is released only after all of
        /// its sets are read. A failure therefore stops at that class, while classes read earlier
        /// have already released their scopes.
        /// </summary>
        private void ImportRecords(XmlReader reader, IDictionary<Guid, Guid> classMap, LoadState mode, IExpressionNode progress)
        {
            XmlHelpers.ReadExpectedElement(reader, false, new string[] { StringTable.bQ() });
            // Convert.ToInt32 of a missing (null) attribute gives 0.
            int total = Convert.ToInt32(reader.GetAttribute(StringTable.bn()));
            int index = 0;
            reader.Read();

            while (XmlHelpers.ReadExpectedElement(reader, true, new string[] { StringTable.bO() }) != null)
            {
                using (ScopedHandle scope = new ScopedHandle(connection))
                {
                    Guid classId = new Guid(reader.GetAttribute(StringTable.Bd()));

                    SelectColumn[] items = new SelectColumn[1];
                    items[0] = new SelectColumn(new DateFunctionNode(ExpressionKind.NewId));
                    SelectStatement query = new SelectStatement(new SelectColumnCollection(items), new DerivedTable(StringTable.K()), new BinaryExpression(FilterOperator.Equal, new DateFunctionNode(ExpressionKind.NewId), new ConstantValue(classId)));
                    DataTable existing = connection.QueryTable(query);
                    // The mode matters only for an id that already exists. Failed imports the
                    // class under a fresh id. Loaded sets Guid.Empty, so ImportRecordSet saves
                    // none of its rows. Loading clears the existing object first. The default mode
                    // keeps the id unchanged.
                    if (existing.Rows.Count > 0)
                    {
                        if (mode == LoadState.Failed)
                        {
                            classId = Guid.NewGuid();
                        }
                        else if (mode == LoadState.Loaded)
                        {
                            classId = Guid.Empty;
                        }
                        else if (mode == LoadState.Loading)
                        {
                            session.ClearObject(connection, classId, false);
                        }
                    }

                    string className = reader.GetAttribute(StringTable.bq());
                    int setCount = Convert.ToInt32(reader.GetAttribute(StringTable.bj()));
                    int setIndex = 0;
                    if (progress != null)
                    {
                        // index++ passes the number of classes started before this one, e.g. 0 of
                        // total for the first class.
                        progress.ApplyStage(new ProgressStage(index++, total, className, true));
                    }

                    reader.Read();
                    // The optional bR section lists member ids. A self-closing bR has no members
                    // and is just stepped over by the Read after the block.
                    if (reader.Name == StringTable.bR())
                    {
                        if (!reader.IsEmptyElement)
                        {
                            // New rows are added to this class's existing member rows and written
                            // once with SaveChanges after the list is read.
                            DataTable members = scope.GetInner().QueryTable(QueryFactory.CreateSelect(StringTable.bs(), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.bT()), new ConstantValue(classId))));
                            reader.Read();
                            while (XmlHelpers.ReadExpectedElement(reader, true, new string[] { StringTable.bt() }) != null)
                            {
                                string parentText = reader.GetAttribute(StringTable.bU());
                                reader.Read();
                                // Each bt element's text is a source id, and its optional bU
                                // attribute is a source parent id; both are translated through
                                // classMap. A member whose id is not in the map is skipped, and a
                                // parent that is missing from the map leaves the parent column
                                // unset.
                                Guid sourceId = new Guid(reader.ReadContentAsString());
                                Guid targetId;
                                if (classMap.TryGetValue(sourceId, out targetId))
                                {
                                    DataRow row = members.NewRow();
                                    row[StringTable.br()] = targetId;
                                    row[StringTable.bT()] = classId;
                                    Guid parentId;
                                    if (!string.IsNullOrEmpty(parentText) && classMap.TryGetValue(new Guid(parentText), out parentId))
                                    {
                                        row[StringTable.bS()] = parentId;
                                    }
                                    members.Rows.Add(row);
                                }
                                XmlHelpers.ReadElementText(reader);
                            }
                            scope.GetInner().SaveChanges(members);
                        }
                        reader.Read();
                    }

                    // Each Ce child is one record set; ImportRecordSet reads it from its start tag
                    // through its end.
                    while (XmlHelpers.ReadExpectedElement(reader, true, new string[] { StringTable.Ce() }) != null)
                    {
                        string setName = reader.GetAttribute(StringTable.bq());
                        if (progress != null)
                        {
                            progress.ApplyStage(new ProgressStage(setIndex++, setCount, setName, true));
                        }
                        ImportRecordSet(reader, classId, progress);
                        if (progress != null)
                        {
                            progress.Root();
                        }
                    }
                    // Consumes the end of the class element before its scope is released.
                    XmlHelpers.ReadElementText(reader);
                    scope.Release();
                    if (progress != null)
                    {
                        progress.Root();
                    }
                }
            }
            XmlHelpers.ReadElementText(reader);
        }

        /// <summary>
        /// Builds the column lookup for this table from the metadata columns of object type K whose
        /// table matches tableName; entries from importedColumns then replace or add columns of the
        /// same name. Each CG child is one row made of name/value elements, saved through
        /// recordStore under classId with its valid-from/to range and user id.
        /// </summary>
        private void ImportRecordSet(XmlReader reader, Guid classId, IExpressionNode progress)
        {
            XmlHelpers.ReadExpectedElement(reader, false, new string[] { StringTable.Ce() });
            string tableName = reader.GetAttribute(StringTable.bq());
            // A missing row-count attribute gives 0, which only affects progress.
            int total = Convert.ToInt32(reader.GetAttribute(StringTable.CF()));
            int index = 0;

            Dictionary<string, ColumnDefinition> columns = new Dictionary<string, ColumnDefinition>(ComparerFactory.A());
            ObjectType objectType = Singleton<MetadataSchema>.GetInstance().Find(StringTable.K());
            foreach (ColumnDefinition column in objectType.GetColumns())
            {
                if (NameComparer.A(column.Table, tableName))
                {
                    columns.Add(column.Column, column);
                }
            }

            Dictionary<string, ColumnDefinition> imported;
            if (importedColumns.TryGetValue(tableName, out imported))
            {
                foreach (KeyValuePair<string, ColumnDefinition> pair in imported)
                {
                    columns[pair.Key] = pair.Value;
                }
            }

            TableDefinition table = Singleton<MetadataSchema>.GetInstance().GetTables().Find(tableName);

            // A self-closing set has no rows; only the closing ReadElementText below runs.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (XmlHelpers.ReadExpectedElement(reader, true, new string[] { StringTable.CG() }) != null)
                {
                    RowValues values = new RowValues();
                    reader.Read();
                    // objectId stays Guid.Empty until a value element is read, so a row with no
                    // children, or a class mapped to Guid.Empty, is not saved.
                    Guid objectId = Guid.Empty;
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MinValue;
                    string userId = null;

                    while (true)
                    {
                        string name = XmlHelpers.ReadExpectedElement(reader, true, new string[0]);
                        if (name == null)
                        {
                            break;
                        }
                        string value = XmlHelpers.ReadElementText(reader);
                        objectId = classId;

                        // A non-empty object id or CompOf value is dropped, because objectId ties
                        // the row to classId instead. An empty value falls through to the column
                        // lookup below.
                        if ((NameComparer.A(name, RxColumnKeys.ObjectIdKey) || NameComparer.A(name, RxColumnKeys.CompOfKey)) && !string.IsNullOrEmpty(value))
                        {
                            continue;
                        }

                        if (NameComparer.A(name, RxColumnKeys.IndexKey))
                        {
                            // Parses the index as a Guid or an int depending on the table; for an
                            // int-indexed table, "42" becomes 42. If the record store reports that
                            // the key needs refreshing, a new key of the same kind replaces it.
                            values.SetId(new KeyValue(table.HasGuidIndex ? (object)new Guid(value) : int.Parse(value)));
                            if (RecordStore.NeedsRefresh(table, values.GetId()))
                            {
                                values.SetId(KeyValue.Create(table.HasGuidIndex));
                            }
                        }
                        else if (NameComparer.A(name, RxColumnKeys.ValidFromKey))
                        {
                            // DateTime.Parse uses the current culture; both bounds stay
                            // DateTime.MinValue when their elements are absent.
                            validFrom = DateTime.Parse(value);
                        }
                        else if (NameComparer.A(name, RxColumnKeys.ValidToKey))
                        {
                            validTo = DateTime.Parse(value);
                        }
                        else if (NameComparer.A(name, RxColumnKeys.UserIdKey))
                        {
                            userId = value;
                        }
                        else
                        {
                            // For table GetString8, the value of column L is matched by name
                            // against RecordStore.FieldIds. On a match it is replaced by that
                            // field's id formatted with bo; if several keys match, the last one
                            // wins, and a value with no match is kept. The value is then stored
                            // under column GetString9.
                            if (NameComparer.A(tableName, StringTable.GetString8()) && NameComparer.A(name, StringTable.L()))
                            {
                                foreach (KeyValuePair<string, Guid> field in RecordStore.FieldIds)
                                {
                                    if (NameComparer.A(field.Key, value))
                                    {
                                        value = field.Value.ToString(StringTable.bo());
                                    }
                                }
                                name = StringTable.GetString9();
                            }

                            ColumnDefinition column;
                            // An element that names a column unknown for this table aborts the
                            // import with a QueryException.
                            if (!columns.TryGetValue(name, out column))
                            {
                                throw new QueryException(StringTable.Cf(), new object[] { tableName, name });
                            }
                            values.AddValue(new FieldValue(column, new ConstantValue((object)value, column.DataType)));
                        }
                    }

                    XmlHelpers.ReadElementText(reader);
                    if (progress != null)
                    {
                        // Reports the rows finished so far, counting from 1 after the first row.
                        progress.ReportStage(new ProgressStage(++index, total, (string)null));
                    }
                    if (objectId != Guid.Empty)
                    {
                        recordStore.SaveSingleSegment(connection, objectId, new NodeKey(tableName, userId, objectType), values, validFrom, validTo);
                    }
                }
            }
            XmlHelpers.ReadElementText(reader);
        }

        /// <summary>
        /// Builds the top progress line from the outermost stage's label: schema, definitions or
        /// records. For records it adds the current class name from the second stage; a stack of
        /// [K, "Customers"] gives the Ch text filled with "Customers". Any other label gives
        /// StringTable.X().
        /// </summary>
        private static string FormatMainMessage(ProgressStageList source)
        {
            ProgressStage current = source.GetAt(0);
            if (current != null)
            {
                if (current.GetLabel() == StringTable.bH())
                {
                    return AppBootstrap.FormatText(StringTable.Cg(), new object[0]);
                }
                else if (current.GetLabel() == StringTable.bh())
                {
                    return AppBootstrap.FormatText(StringTable.CH(), new object[0]);
                }
                else if (current.GetLabel() == StringTable.K())
                {
                    ProgressStage detail = source.GetAt(1);
                    if (detail != null)
                    {
                        return AppBootstrap.FormatText(StringTable.Ch(), new object[] { detail.GetLabel() });
                    }
                    else
                    {
                        return AppBootstrap.FormatText(StringTable.CI(), new object[0]);
                    }
                }
            }
            return StringTable.X();
        }

        /// <summary>
        /// Takes the stage below the outermost one, but goes one level deeper during records,
        /// because the second stage there is the class and the third is the set. The stage after it
        /// supplies the numbers, whose text (start and weight) is appended only when its weight is
        /// positive.
        /// </summary>
        private static string FormatDetailMessage(ProgressStageList source)
        {
            ProgressStage current = source.GetAt(0);
            if (current != null)
            {
                int level = (current.GetLabel() == StringTable.K()) ? 2 : 1;
                ProgressStage detail = source.GetAt(level);
                ProgressStage count = source.GetAt(level + 1);
                if (detail != null && count != null)
                {
                    string message = AppBootstrap.FormatText(StringTable.by(), new object[] { detail.GetLabel() });
                    if (count.GetWeight() > 0)
                    {
                        message += String.Format(StringTable.bZ(), detail.GetLabel(), count.GetStart(), count.GetWeight());
                    }
                    return message;
                }
            }
            return StringTable.X();
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <param name="pair">The pair.</param>
        /// <returns>Key.</returns>
        private static System.Guid GetKey(KeyValuePair<System.Guid, string> pair)
        {
            return pair.Key;
        }

        /// <summary>
        /// Callbacks for a class-tree section. They collect one element's attributes and, on flush,
        /// insert the element through the owner's importer into the owner's scope. The owner's
        /// guidMap maps each source id to the id actually inserted, so bL and bl rows point at the
        /// new parent. An element whose parent is not in the map is not inserted.
        /// </summary>
        class ElementHandler
        {
            public PairContext owner;
            public string currentElement;
            public Dictionary<string, string> elementAttributes;

            public void SetElementName(string name, int start, int end, string text)
            {
                this.currentElement = name;
            }

            public void StartAttributes(int count, int depth, bool isEmpty)
            {
                // A fresh dictionary per element keeps attributes from the previous element from
                // carrying over; a repeated attribute name makes Add throw.
                this.elementAttributes = new Dictionary<string, string>(ComparerFactory.A());
            }

            public void AddAttribute(string name, string value, bool isDefault)
            {
                this.elementAttributes.Add(name, value);
            }

            public void FlushElement()
            {
                // Loading deletes the stored rows for this id before inserting it again. Loaded
                // returns before the insert and before guidMap is filled, so this element's
                // children find no parent and are skipped too. Failed inserts under a new id, and
                // the default mode keeps the file's id.
                if (NameComparer.A(this.currentElement, StringTable.bk()))
                {
                    Guid sourceId = new Guid(this.elementAttributes[StringTable.o()]);
                    if (this.owner.mode == LoadState.Loading)
                    {
                        this.owner.importer.DeleteClassRows(sourceId, this.owner.target);
                    }
                    else
                    {
                        if (this.owner.mode == LoadState.Loaded)
                        {
                            return;
                        }

                        if (this.owner.mode == LoadState.Failed)
                        {
                            this.elementAttributes[StringTable.o()] = Guid.NewGuid().ToString(StringTable.bo());
                        }
                    }

                    this.owner.importer.InsertRow(this.owner.target, this.currentElement, this.elementAttributes);
                    // Records source id → inserted id; a second element with the same source id
                    // makes Add throw.
                    this.owner.guidMap.Add(sourceId, new Guid(this.elementAttributes[StringTable.o()]));
                }
                else if (NameComparer.A(this.currentElement, StringTable.bL()))
                {
                    // A child row is inserted only when its br parent is already mapped; br is
                    // rewritten to the mapped id, and Failed also gives the row a new id.
                    Guid sourceId = new Guid(this.elementAttributes[StringTable.o()]);
                    Guid parentId = new Guid(this.elementAttributes[StringTable.br()]);
                    Guid mappedParentId;
                    if (this.owner.guidMap.TryGetValue(parentId, out mappedParentId))
                    {
                        this.elementAttributes[StringTable.br()] = mappedParentId.ToString(StringTable.bo());
                        if (this.owner.mode == LoadState.Failed)
                        {
                            this.elementAttributes[StringTable.o()] = Guid.NewGuid().ToString(StringTable.bo());
                        }

                        this.owner.importer.InsertRow(this.owner.target, this.currentElement, this.elementAttributes);
                        this.owner.guidMap.Add(sourceId, new Guid(this.elementAttributes[StringTable.o()]));
                    }
                }
                else if (NameComparer.A(this.currentElement, StringTable.bl()))
                {
                    Guid parentId = new Guid(this.elementAttributes[StringTable.br()]);
                    Guid mappedParentId;
                    if (this.owner.guidMap.TryGetValue(parentId, out mappedParentId))
                    {
                        Guid nameId = new Guid(this.elementAttributes[StringTable.gl()]);
                        // Only rows that carry gM are inserted. Its value is kept in guidNames
                        // under the gl id and removed from the attributes, so InsertRow doesn't
                        // treat it as a column.
                        if (this.elementAttributes.ContainsKey(StringTable.gM()))
                        {
                            this.owner.guidNames[nameId] = this.elementAttributes[StringTable.gM()];
                            this.elementAttributes[StringTable.br()] = mappedParentId.ToString(StringTable.bo());
                            this.elementAttributes.Remove(StringTable.gM());
                            this.owner.importer.InsertRow(this.owner.target, this.currentElement, this.elementAttributes);
                        }
                    }
                }
            }

            public void ClearElement()
            {
                this.currentElement = null;
            }
        }

        /// <summary>
        /// State shared by the ElementHandler callbacks: the id maps, the importer whose insert and
        /// delete helpers run, the mode and the scope that writes go to.
        /// </summary>
        class PairContext
        {
            public Dictionary<Guid, Guid> guidMap;
            public Dictionary<Guid, string> guidNames;
            public ConfigImporter importer;
            public LoadState mode;
            public ScopedHandle target;
        }

        /// <summary>
        /// Callbacks for the definitions section, together with the lookups they share with
        /// ImportDefinitions. Each element pushes a progress stage when it starts and pops it in
        /// ClearElement.
        /// </summary>
        class DataSetContext
        {
            public string currentElement;
            public ConfigImporter importer;
            public ScopedHandle target;
            public Dictionary<string, string> elementAttributes;
            public Dictionary<string, SearchScope> optionMap;
            public DataTable dataTable;
            public Dictionary<string, bool> pendingNames;
            public Dictionary<ConfigImporter.RowKey, bool> rowKeys;
            public List<ReportDefinition> pendingItems;
            public ProgressReporter progress;

            public void SetElementName(string name, int start, int end, string text)
            {
                if (this.progress != null)
                {
                    this.progress.ApplyStage(new ProgressStage(start, end, name, true));
                }

                this.currentElement = name;
            }

            public void StartAttributes(int count, int depth, bool isEmpty)
            {
                this.elementAttributes = new Dictionary<string, string>(ComparerFactory.A());
            }

            public void AddAttribute(string name, string value, bool isDefault)
            {
                this.elementAttributes.Add(name, value);
            }

            public void FlushElement()
            {
                // Registers a custom column only for tables listed in optionMap. The entry is
                // found or added in the record store's context using the mapped scope and the
                // converted data type, then stored in importedColumns under the table and column
                // names; the same column name twice for one table throws.
                if (NameComparer.A(this.currentElement, StringTable.GY()))
                {
                    if (this.elementAttributes.ContainsKey(StringTable.gm()))
                    {
                        string tableName = this.elementAttributes[StringTable.gm()];
                        SearchScope scope;
                        if (this.optionMap.TryGetValue(tableName, out scope))
                        {
                            string entryName = this.elementAttributes[StringTable.dS()];
                            string columnName = this.elementAttributes[StringTable.gN()];
                            ColumnDataType type = (ColumnDataType)TypeDescriptor.GetConverter(typeof(ColumnDataType)).ConvertFrom(this.elementAttributes[StringTable.gn()]);
                            ColumnDefinition column = this.importer.recordStore.Context.GetOrAddEntry(this.importer.connection, scope, entryName, type);
                            Dictionary<string, ColumnDefinition> columns;
                            if (!this.importer.importedColumns.TryGetValue(tableName, out columns))
                            {
                                columns = new Dictionary<string, ColumnDefinition>(ComparerFactory.A());
                                this.importer.importedColumns.Add(tableName, columns);
                            }

                            columns.Add(columnName, column);
                        }
                    }
                }
                else if (NameComparer.A(this.currentElement, StringTable.O()))
                {
                    ListGenRuleService service = new ListGenRuleService();
                    Guid id = new Guid(this.elementAttributes[StringTable.o()]);
                    // ConstantValue converts the P attribute's text to bytes; the stored image is
                    // deleted and then saved again under the same id.
                    byte[] image = (byte[])new ConstantValue((object)this.elementAttributes[StringTable.P()], ColumnDataType.BinaryType).Value;
                    service.DeleteImage(this.target.GetInner(), id);
                    service.SaveImage(this.target.GetInner(), id, image);
                }
                else if (NameComparer.A(this.currentElement, StringTable.gO()))
                {
                    ListGenRuleService service = new ListGenRuleService();
                    Guid id = new Guid(this.elementAttributes[StringTable.o()]);
                    // Deletes the rule first and saves it back only when the go attribute is
                    // present. Names starting with StringTable.n() are flagged in pendingNames so
                    // that matching report definitions are saved later; flagging the same name
                    // twice makes Add throw.
                    service.DeleteListGenRule(this.target.GetInner(), id);
                    if (this.elementAttributes.ContainsKey(StringTable.go()))
                    {
                        string ruleName = this.elementAttributes[StringTable.go()];
                        service.SaveListGenRule(this.target.GetInner(), id, ruleName, this.elementAttributes[StringTable.gP()], this.elementAttributes[StringTable.gp()], this.elementAttributes[StringTable.gQ()], this.elementAttributes[StringTable.gq()], (int)new ConstantValue((object)this.elementAttributes[StringTable.gR()], ColumnDataType.IntegerType).Value);
                        if (ruleName.StartsWith(StringTable.n()))
                        {
                            this.pendingNames.Add(ruleName, true);
                        }
                    }
                }
                else if (NameComparer.A(this.currentElement, StringTable.Cc()))
                {
                    Guid sourceId = new Guid(this.elementAttributes[StringTable.CC()]);
                    Guid targetId = new Guid(this.elementAttributes[StringTable.CD()]);
                    // Pairs already in the table are skipped; new pairs are added to dataTable,
                    // which ImportDefinitions writes after the section.
                    if (!this.rowKeys.ContainsKey(new ConfigImporter.RowKey() { sourceId = sourceId, targetId = targetId }))
                    {
                        DataRow row = this.dataTable.NewRow();
                        row[StringTable.CC()] = sourceId;
                        row[StringTable.CD()] = targetId;
                        this.dataTable.Rows.Add(row);
                    }
                }
                else if (NameComparer.A(this.currentElement, StringTable.Y()))
                {
                    // Copies the attributes that match column names in table Y's schema into a row
                    // of an untyped DataTable; columns without a matching attribute stay unset.
                    // The resulting ReportDefinition waits in pendingItems.
                    TableSchema definition = AppBootstrap.CurrentSession().TableMap.Tables.Find(StringTable.Y());

                    DataTable table = new DataTable();
                    foreach (App.Storage.Xml.ColumnDefinition field in definition.Columns)
                    {
                        table.Columns.Add(field.Name);
                    }

                    DataRow row = table.NewRow();
                    foreach (App.Storage.Xml.ColumnDefinition field in definition.Columns)
                    {
                        if (this.elementAttributes.ContainsKey(field.Name))
                        {
                            row[field.Name] = this.elementAttributes[field.Name];
                        }
                    }

                    ReportDefinition report = ReportDefinition.CreateFromRow(row);
                    this.pendingItems.Add(report);
                }
                else if (NameComparer.A(this.currentElement, StringTable.BY()))
                {
                    DocumentRepository repository = new DocumentRepository(this.importer.connection);
                    repository.LoadWhere(StringTable.cR(), System.Guid.Empty, delegate(String name)
                    {
                        return !NameComparer.A(name, StringTable.P());
                    });

                    // The new document gets a fresh id and is linked through cR. Name, extension
                    // and original path are optional, but the gS link flag is required, since the
                    // indexer throws when it is missing. The data bytes come from P when it is
                    // present.
                    Document document = new Document();
                    document.Id = System.Guid.NewGuid();
                    document.AssociatedId = new System.Guid(this.elementAttributes[StringTable.cR()]);
                    if (this.elementAttributes.ContainsKey(StringTable.be()))
                    {
                        document.Name = this.elementAttributes[StringTable.be()];
                    }
                    if (this.elementAttributes.ContainsKey(StringTable.gr()))
                    {
                        document.Extension = this.elementAttributes[StringTable.gr()];
                    }
                    document.IsLink = Helpers.ToBoolean((object)this.elementAttributes[StringTable.gS()]);
                    if (this.elementAttributes.ContainsKey(StringTable.gs()))
                    {
                        document.OriginalPath = this.elementAttributes[StringTable.gs()];
                    }
                    document.Data = this.elementAttributes.ContainsKey(StringTable.P()) ? (byte[])new ConstantValue((object)this.elementAttributes[StringTable.P()], ColumnDataType.BinaryType).Value : null;

                    repository.Add(document);
                    repository.SaveChanges();
                    // After saving, the document's data is cleared and a garbage collection is
                    // forced before the next element is read.
                    document.ClearData();
                    System.GC.Collect();
                }
            }

            public void ClearElement()
            {
                // Also pops the progress stage pushed in SetElementName.
                this.currentElement = null;
                if (this.progress != null)
                {
                    this.progress.Root();
                }
            }
        }

        /// <summary>
        /// No-op callbacks for SkipSection; they let XmlDataSerializer walk through a section
        /// without storing anything.
        /// </summary>
        private static void SkipAttributes(int count, int depth, bool isEmpty)
        {
        }

        private static void SkipAttribute(string name, string value, bool isDefault)
        {
        }

        private static void SkipFlush()
        {
        }

        private static void SkipElementName(string name, int start, int end, string text)
        {
        }
        private static void SkipClear()
        {
        }
    }
}
