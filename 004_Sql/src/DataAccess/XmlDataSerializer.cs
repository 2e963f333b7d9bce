using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using App.Storage.Xml;
using Expressions;
using Reporting;
using Sql;
using ColumnDefinition = App.Storage.Xml.ColumnDefinition;

namespace DataAccess
{
    /// <summary>
    /// This class offers methods for exporting data from tables into xml and importing the xml data
    /// into a table
    /// </summary>
    public static class XmlDataSerializer
    {

        /// <summary>
        /// Constructs a select statement given a schema definition and filter.
        /// </summary>
        /// <param name="session">
        /// The database session.
        /// </param>
        /// <param name="schema">
        /// Schema definition of the table.
        /// </param>
        /// <param name="filter">
        /// Optional filter.
        /// </param>
        /// <returns>
        /// A select statement.
        /// </returns>
        public static SelectStatement BuildQuery(DbSession session, TableSchema schema, SqlCondition filter)
        {
            // Builds a select of every schema column, deduplicated, ordered by key columns first
            // so exports come out in a stable order.
            SelectColumnCollection columns = new SelectColumnCollection();
            OrderByList ordering = new OrderByList();
            // A dictionary to avoid duplicate fields. We'll use a dictionary
            // to keep track of fields
            Dictionary<string, string> addedColumns = new Dictionary<string, string>(ComparerFactory.Create());
            bool isDistinct = false;

            // A unique primary index already identifies each row, so no other columns are needed
            // in the ordering.
            if (schema.PrimaryIndex != null)
            {
                foreach (IndexColumn listField in schema.PrimaryIndex.Columns)
                {
                    addedColumns.Add(listField.Name, listField.Name);
                    ordering.Add(new OrderByItem(new ColumnRef(listField.Name)));
                }
                isDistinct = schema.PrimaryIndex.IsUnique;
            }

            if (schema.Indexes != null && isDistinct == false)
            {
                foreach (UniqueKey index in schema.Indexes)
                {
                    // Columns are added until the first unique index is reached. The break stops
                    // ordering by the rest of that index's columns once a unique key is known.
                    foreach (IndexColumn listField in index.Columns)
                    {
                        if (addedColumns.ContainsKey(listField.Name) == false)
                        {
                            addedColumns.Add(listField.Name, listField.Name);
                            ordering.Add(new OrderByItem(new ColumnRef(listField.Name)));
                        }

                        if (index.IsUnique == true)
                        {
                            isDistinct = true;
                            break;
                        }
                    }
                }
            }

            foreach (ColumnDefinition entity in schema.Columns)
            {
                if (addedColumns.ContainsKey(entity.Name) == false)
                {
                    addedColumns.Add(entity.Name, entity.Name);
                    // Non-key columns are used for ordering only when no unique key exists, so
                    // rows stay deterministic even when there is no key.
                    if (isDistinct == false)
                    {
                        ordering.Add(new OrderByItem(new ColumnRef(entity.Name)));
                    }
                }
            }

            // Builds the select list in the dictionary's enumeration order, meaning key columns
            // first and then the remaining columns.
            foreach (KeyValuePair<string, string> column in addedColumns)
            {
                columns.Add(new SelectColumn(new ColumnRef(column.Key)));
            }

            return new SelectStatement(columns, new DerivedTable(schema.Name), filter, null, ordering, null);
        }

        /// <summary>
        /// Serializes the data retrieved by the specified session into the specified XmlWriter.
        /// </summary>
        /// <param name="writer">
        /// The XmlWriter to which the data will be serialized.
        /// </param>
        /// <param name="session">
        /// The session providing access to the database to be serialized.
        /// </param>
        /// <param name="schema">
        /// The schema definition specifying the format of the data to generate.
        /// </param>
        /// <param name="filter">
        /// An optional filter.
        /// </param>
        public static void WriteTable(XmlWriter writer, DbSession session, TableSchema schema, SqlCondition filter, IExpressionNode progress)
        {
            // The filter is cloned or passed as null, so building the query never changes the
            // caller's condition object.
            DataTable data = session.QueryTable(BuildQuery(session, schema, (SqlCondition)QueryFactory.CloneOrNull(filter)));
            data.TableName = schema.Name;

            WriteRows(writer, data, null, progress);
        }

        /// <summary>
        /// Serializes the specified table into the specified xml writer.
        /// </summary>
        /// <param name="writer">
        /// The xml writer into which to serialize the output.
        /// </param>
        /// <param name="table">
        /// The table containing the data to serialize.
        /// </param>
        /// <param name="predicate">
        /// A predicate that can be used to filter the specific rows within the specified table
        /// that will be serialized. predicate can be null, and in such case all of the rows
        /// will be serialized.
        /// </param>
        public static void WriteRows(XmlWriter writer, DataTable table, Predicate<DataRow> predicate, IExpressionNode progress)
        {
            if (progress != null)
            {
                progress.ReportStage(new ProgressStage(0, 0, StringTable.GetText7(), false));
            }

            writer.WriteStartElement(StringTable.GetText195());
            writer.WriteAttributeString(StringTable.GetText196(), table.TableName);
            // The first pass counts matching rows so the row-count attribute can be written before
            // any row element, and so progress has a total.
            int totalRows = 0;
            foreach (DataRow row in table.Rows)
            {
                if ((predicate) == null || predicate(row) == true)
                {
                    totalRows++;
                }
            }
            writer.WriteAttributeString(StringTable.GetText197(), Convert.ToString(totalRows, CultureInfo.InvariantCulture));

            int rowCount = 0;
            foreach (DataRow row in table.Rows)
            {
                if ((predicate) == null || predicate(row) == true)
                {
                    writer.WriteStartElement(StringTable.GetText198());

                    foreach (DataColumn column in table.Columns)
                    {
                        object columnValue = row[column];

                        string serializedValue = null;
                        // Null and DBNull values write no element at all, and the reader treats a
                        // missing element as a column to fill with its default.
                        if (!(columnValue is DBNull) && columnValue != null)
                        {
                            // Serialize the current column
                            ColumnDataType t = ConstantValue.GetDataType(column.DataType);
                            switch (t)
                            {
                                case ColumnDataType.IntegerType:
                                    serializedValue = Convert.ToString(columnValue, CultureInfo.InvariantCulture);
                                    break;

                                case ColumnDataType.NumberType:
                                    decimal value = Convert.ToDecimal(columnValue, CultureInfo.InvariantCulture);
                                    // Whole decimals are written without a fractional part, so
                                    // 12.000 becomes "12". The cast to long overflows for whole
                                    // values beyond the long range.
                                    if (decimal.Truncate(value) == value)
                                    {
                                        serializedValue = Convert.ToString((long)value, CultureInfo.InvariantCulture);
                                    }
                                    else
                                    {
                                        serializedValue = Convert.ToString(value, CultureInfo.InvariantCulture);
                                    }
                                    break;

                                case ColumnDataType.StringType:
                                case ColumnDataType.ShortStringType:
                                case ColumnDataType.TextType:
                                    serializedValue = XmlHelpers.SanitizeXmlString(Convert.ToString(columnValue, CultureInfo.InvariantCulture));
                                    break;

                                case ColumnDataType.DateType:
                                    serializedValue = Helpers.FormatDateTimeLong(Convert.ToDateTime(columnValue, CultureInfo.InvariantCulture));
                                    break;

                                case ColumnDataType.BooleanType:
                                    // Booleans use the fixed true and false tokens from the string
                                    // table, not the culture's text.
                                    serializedValue = Convert.ToBoolean(columnValue, CultureInfo.InvariantCulture) ? StringTable.GetText157() : StringTable.GetText156();
                                    break;

                                case ColumnDataType.UniqueIdType:
                                    Guid guid = new Guid(Convert.ToString(columnValue, CultureInfo.InvariantCulture));
                                    serializedValue = guid.ToString(StringTable.GetText199());
                                    break;

                                case ColumnDataType.BinaryType:
                                    StringBuilder newBlob = new StringBuilder();
                                    newBlob.Append(StringTable.GetText200());
                                    // Binary data is written as a prefix followed by one formatted
                                    // token per byte. An empty array yields only the prefix.
                                    byte[] serializedBlob = (byte[])columnValue;
                                    foreach (byte blob in serializedBlob)
                                    {
                                        newBlob.Append(blob.ToString(StringTable.GetText201(), CultureInfo.InvariantCulture));
                                    } //foreach
                                    serializedValue = newBlob.ToString();
                                    break;

                                case ColumnDataType.IpAddressType:
                                    serializedValue = columnValue.ToString();
                                    break;

                                default:
                                    throw new SchemaException(StringTable.GetText202(), new object[] { t });
                            } //switch

                            // Write the element out
                            if (serializedValue != null)
                            {
                                if (t == ColumnDataType.TextType)
                                {
                                    // Text columns are written with explicit start and end calls,
                                    // while other types use WriteElementString. Element names are
                                    // always the lower-cased column name.
                                    writer.WriteStartElement(column.ColumnName.ToLower(CultureInfo.InvariantCulture));
                                    writer.WriteString(serializedValue);
                                    writer.WriteEndElement();
                                }
                                else
                                {
                                    writer.WriteElementString(column.ColumnName.ToLower(CultureInfo.InvariantCulture), serializedValue);
                                }
                            } //if
                        }
                    } //foreach column
                    writer.WriteEndElement();
                    rowCount++;

                    if (progress != null)
                    {
                        progress.ReportStage(new ProgressStage(rowCount, totalRows, null, false));
                    }
                } //if
            } //foreach row
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads tabular data from the specified xml reader into the specified session.
        /// </summary>
        /// <param name="xmlReader">
        /// The xml reader from which to read the data.
        /// </param>
        /// <param name="session">
        /// The database session into which to load the data
        /// </param>
        /// <param name="rowName">
        /// The name of the root element
        /// </param>
        public static void ReadTable(XmlReader xmlReader, DbSession session, string rowName, IExpressionNode progressRows)
        {
            ImportContext config = new ImportContext();
            config.dataSource = session;
            config.progress = progressRows;
            // Imported rows are saved in batches. The Jet provider uses a smaller batch size,
            // presumably so each generated OR filter stays within its query limits.
            config.batchSize = 100;

            if (config.dataSource.ProviderKind == ProviderKind.MsJetProvider)
            {
                config.batchSize = 16;
            }
            config.currentRow = null;
            config.currentDefinition = null;
            config.batch = null;
            config.orderColumn = null;
            config.totalCount = 0;
            config.rowIndex = 0;
            ReadRow(xmlReader, rowName, new ElementStartHandler(config.BeginTable), new RowStartHandler(config.BeginRow), new ValueHandler(config.SetValue), new RowEndHandler(config.EndRow), new ElementEndHandler(config.Finish));
        }

        /// <summary>
        /// Reads the rows of one table from the XML source via the specified XmlReader with callbacks.
        /// </summary>
        /// <param name="xmlReader">The XML source.</param>
        /// <param name="rowStart">The callback to call when a row starts.</param>
        /// <param name="callback">The callback to call when reading a value.</param>
        /// <param name="rowEnd">The callback to call when a row ends.</param>
        public static void ReadRows(XmlReader xmlReader, RowStartHandler rowStart, ValueHandler callback, RowEndHandler rowEnd)
        {
            // Read the first element
            XmlHelpers.ReadExpectedElement(xmlReader, false, new string[] { StringTable.GetText195() });

            // The row count is only a progress total. Reading stops at the end of the elements,
            // not when this count is reached.
            int actualRows = Convert.ToInt32(xmlReader.GetAttribute(StringTable.GetText197()));
            int currRow = 0;

            if (xmlReader.IsEmptyElement == false)
            {
                // Read the first actual element
                xmlReader.Read();

                while (XmlHelpers.ReadExpectedElement(xmlReader, true, new string[] { StringTable.GetText198() }) != null)
                {
                    // An attribute on each row marks it for deletion instead of upsert.
                    bool rowFlag = Helpers.ToBoolean(xmlReader.GetAttribute(StringTable.GetText203()));
                    rowStart(currRow, actualRows, rowFlag);
                    currRow++;
                    xmlReader.Read();

                    //-----------------------------------------------------
                    // We now get to read the reminder until we find another
                    // element belonging to this row
                    //-----------------------------------------------------
                    while (true)
                    {
                        string elementName = XmlHelpers.ReadExpectedElement(xmlReader, true, new string[0]);
                        if (elementName == null)
                        {
                            break;
                        }

                        // The per-element attribute read here is passed on as preserveExisting,
                        // meaning the value is applied only to newly inserted rows.
                        bool elementWasNull = Helpers.ToBoolean(xmlReader.GetAttribute(StringTable.GetText204()));
                        string elementValue = XmlHelpers.ReadElementText(xmlReader);

                        callback(elementName, elementValue, elementWasNull);
                    }
                    // Consumes the row's end element so the next ReadExpectedElement call sees the
                    // following row.
                    XmlHelpers.ReadElementText(xmlReader);
                    rowEnd();
                }
            }

            // Consumes the table's end element, or the empty element itself when the table has no
            // rows.
            XmlHelpers.ReadElementText(xmlReader);
        }

        /// <summary>
        /// Reads all tables from the XML source via the specified XmlReader with callbacks.
        /// </summary>
        /// <param name="xmlReader">The XML source.</param>
        /// <param name="rowName">The name of the root element</param>
        public static void ReadRow(XmlReader xmlReader, string rowName, ElementStartHandler element, RowStartHandler rowStart, ValueHandler callback, RowEndHandler rowEnd, ElementEndHandler endelement)
        {
            // Read the first element
            XmlHelpers.ReadExpectedElement(xmlReader, false, new string[] { rowName });

            int actualTables = Convert.ToInt32(xmlReader.GetAttribute(StringTable.GetText205()));
            int currTable = 0;

            xmlReader.Read();
            while (XmlHelpers.ReadExpectedElement(xmlReader, true, new string[] { StringTable.GetText195() }) != null)
            {
                string tableName = xmlReader.GetAttribute(StringTable.GetText196());
                string orderColumn = xmlReader.GetAttribute(StringTable.GetText206());
                element(tableName, currTable, actualTables, orderColumn);
                ReadRows(xmlReader, rowStart, callback, rowEnd);
                // Flushes the table's last partial batch before the next table's definition
                // replaces the current one.
                endelement();
            }

            XmlHelpers.ReadElementText(xmlReader);
        }

        /// <summary>
        /// A dictionary mapping column names to column values
        /// </summary>
        private class ColumnValueMap : Dictionary<string, ColumnValue>
        {
            /// <summary>
            /// Holds the schema definition of the record
            /// </summary>
            private TableSchema schemaKind;

            /// <summary>
            /// Marks the record for removal from the database.
            /// </summary>
            private bool flagged;

            /// <summary>
            /// Default constructors takes a schema
            /// </summary>
            /// <param name="schemaKind">
            /// The schema containing the fields/columns of this record value
            /// </param>
            public ColumnValueMap(TableSchema schemaKind) : base(ComparerFactory.Create())
            {
                this.schemaKind = schemaKind;
            }

            public bool IsFlagged()
            {
                return this.flagged;
            }

            public void SetFlagged(bool value)
            {
                this.flagged = value;
            }

            /// <summary>
            /// Adds the provided column/value mapping to the dictionary.
            /// </summary>
            /// <param name="columnName">
            /// The name of the column to add
            /// </param>
            /// <param name="value">
            /// The column value
            /// </param>
            /// <param name="preserveExisting">
            /// True if an existing value in the row must not be overwritten
            /// </param>
            public void AddValue(string columnName, object value, bool preserveExisting)
            {
                // Add throws when a column appears twice within one row element.
                this.Add(columnName, new ColumnValue(schemaKind.Columns.Find(columnName), value, preserveExisting));
            }

            /// <summary>
            /// Copies the values in this record to the specified data row.
            /// </summary>
            /// <param name="row">
            /// The DataRow to write to.
            /// </param>
            public void ApplyToRow(DataRow row)
            {
                ColumnValue value;
                foreach (DataColumn column in row.Table.Columns)
                {
                    if (TryGetValue(column.ColumnName, out value) == true)
                    {
                        // Values marked preserveExisting only fill rows that are still detached,
                        // meaning new rows. Existing rows keep their stored value.
                        if ((value.preserveExisting == false) || (row.RowState == DataRowState.Detached))
                        {
                            row[column] = value.value.ValueWithDBNull;
                        }
                    }
                } //foreach
            }
        }

        /// <summary>
        /// Holds a value of a field/column with its column definition.
        /// </summary>
        private struct ColumnValue
        {
            /// <summary>
            /// Holds the schema definition of the column
            /// </summary>
            public ColumnDefinition column;

            /// <summary>
            /// The actual value of this column
            /// </summary>
            public ConstantValue value;

            /// <summary>
            /// True if an existing value in the row must not be overwritten
            /// </summary>
            public bool preserveExisting;

            public ColumnValue(ColumnDefinition column, object strValue, bool preserveExisting)
            {
                this.column = column;
                this.value = new ConstantValue(strValue, this.column.ColumnType);
                this.preserveExisting = preserveExisting;
            }
        }

        /// <summary>
        /// A list of records waiting to be saved.
        /// </summary>
        private class RowBatch : List<ColumnValueMap>
        {
            /// <summary>
            /// Definition of the table that holds the fields/columns
            /// </summary>
            private TableSchema schemaKind;

            /// <summary>
            /// The session with which all future operations should be conducted
            /// </summary>
            private DbSession session;

            /// <summary>
            /// Constructs a new list of records
            /// </summary>
            public RowBatch(TableSchema schemaKind, DbSession session)
            {
                this.schemaKind = schemaKind;
                this.session = session;
            }

            /// <summary>
            /// Saves the records in this list, updating, deleting or inserting rows as needed
            /// </summary>
            public void SaveRows(string orderColumn)
            {
                // Exit Quickly if there is nothing to do
                if (this.Count == 0)
                    return;

                Dictionary<RowKey, ColumnValueMap> updatable = new Dictionary<RowKey, ColumnValueMap>();
                SqlCondition updateFilter = null;

                foreach (ColumnValueMap values in this)
                {
                    // The key holds the primary index values, or every column when there is no
                    // primary index. In that case absent columns are matched as null, so a changed
                    // row never matches and is inserted as new.
                    RowKey query = new RowKey();
                    SqlCondition filter = null;

                    // If we're given a primary index, then we must build the key from its columns, otherwise
                    // we use all of the columns that we have.
                    if (schemaKind.PrimaryIndex != null)
                    {
                        foreach (IndexColumn field in schemaKind.PrimaryIndex.Columns)
                        {
                            // Every record must supply all primary key columns, otherwise the
                            // whole batch fails.
                            if (!values.ContainsKey(field.Name))
                            {
                                throw new SchemaException(StringTable.GetText207(), new object[] { field.Name, schemaKind.Name });
                            }
                            // Build up the filter by chaining the existing one using an AND clause
                            filter = QueryFactory.AndConditions(filter, new BinaryExpression(FilterOperator.Equal,
                                new ColumnRef(new TableIdentifier(schemaKind.Name), field.Name),
                                (ConstantValue)values[field.Name].value.Clone()));
                            query.Add(values[field.Name].value);
                        }
                    }
                    else
                    {
                        foreach (ColumnDefinition field in schemaKind.Columns)
                        {
                            ConstantValue value = null;
                            if (!values.ContainsKey(field.Name))
                            {
                                value = new ConstantValue(null, field.ColumnType);
                            }
                            else
                            {
                                value = (ConstantValue)values[field.Name].value.Clone();
                            }
                            // Build up the filter by chaining the existing one using an AND clause
                            filter = QueryFactory.AndConditions(filter, new BinaryExpression(FilterOperator.Equal,
                                new ColumnRef(new TableIdentifier(schemaKind.Name), field.Name), value));
                            query.Add(value);
                        }
                    }
                    // Chain this filter to any existing filter using OR condition
                    updateFilter = QueryFactory.OrConditions(updateFilter, filter);
                    // Add this record to the list of items
                    updatable.Add(query, values);
                }

                DataTable table = session.QueryTable(QueryFactory.CreateFilteredSelect(schemaKind.Name, updateFilter));

                List<DataRow> toDelete = new List<DataRow>();

                // Go over all of the rows of the table to find items to update
                foreach (DataRow row in table.Rows)
                {
                    // Build a key from this row. We'll use it to look up the imported values
                    RowKey queryCandidate = new RowKey();

                    if (schemaKind.PrimaryIndex != null)
                    {
                        foreach (IndexColumn field in schemaKind.PrimaryIndex.Columns)
                        {
                            // The key is built with the schema column types so it compares equal
                            // to the keys built from the imported text.
                            queryCandidate.Add(new ConstantValue(row[field.Name], this.schemaKind.Columns.Find(field.Name).ColumnType));
                        }
                    }
                    else
                    {
                        foreach (ColumnDefinition field in schemaKind.Columns)
                        {
                            queryCandidate.Add(new ConstantValue(row[field.Name], this.schemaKind.Columns.Find(field.Name).ColumnType));
                        }
                    }
                    ColumnValueMap values = null;

                    if (updatable.TryGetValue(queryCandidate, out values) == true)
                    {
                        if (values.IsFlagged())
                        {
                            toDelete.Add(row);
                        }
                        else
                        {
                            bool update = true;
                            if (!string.IsNullOrEmpty(orderColumn))
                            {
                                // This sentinel order column means existing rows are never
                                // overwritten, only missing rows are inserted.
                                if (orderColumn == StringTable.GetText208())
                                {
                                    update = false;
                                }
                                else
                                {
                                    int importedOrder = 0;
                                    int existingOrder = 0;
                                    if (row[orderColumn] != DBNull.Value)
                                    {
                                        existingOrder = (int)row[orderColumn];
                                    }
                                    ColumnValue value;
                                    if (values.TryGetValue(orderColumn, out value))
                                    {
                                        importedOrder = (int)value.value.Value;
                                    }
                                    // Updates only when the imported order is newer. A negative
                                    // imported order forces the update. A missing value counts as
                                    // 0, so an import without the column never overwrites an
                                    // existing row with a positive order.
                                    update = existingOrder < importedOrder || importedOrder < 0;
                                }
                            }
                            if (update)
                            {
                                values.ApplyToRow(row);
                            }
                        }

                        // This item was handled - remove it from the dictionary
                        updatable.Remove(queryCandidate);
                    }
                }

                // Deletions are applied after enumeration so the table's row collection is not
                // changed while it is being iterated.
                foreach (DataRow deletedRow in toDelete)
                {
                    deletedRow.Delete();
                }

                foreach (KeyValuePair<RowKey, ColumnValueMap> updateddRecord in updatable)
                {
                    // Skip any items flagged for removal.
                    if (!updateddRecord.Value.IsFlagged())
                    {
                        DataRow row = table.NewRow();
                        updateddRecord.Value.ApplyToRow(row);
                        table.Rows.Add(row);
                    }//if
                }//foreach

                DbSession.SaveTable(table);
                // Empties the batch after saving so the next table or batch starts fresh.
                Clear();
            }
        }

        /// <summary>
        /// Holds the state of an import and receives the reader callbacks.
        /// </summary>
        private sealed class ImportContext
        {
            public int batchSize;
            public ColumnValueMap currentRow;
            public TableSchema currentDefinition;
            public RowBatch batch;
            public string orderColumn;
            public int totalCount;
            public int rowIndex;
            public DbSession dataSource;
            public IExpressionNode progress;

            public void BeginTable(string tableName, int index, int count, string orderColumn)
            {
                if (progress != null)
                {
                    progress.ApplyStage(new ProgressStage(index, count, tableName, true));
                }
                currentDefinition = dataSource.TableMap.Tables.Find(tableName);
                batch = new RowBatch(currentDefinition, dataSource);
                this.orderColumn = orderColumn;
            }

            public void BeginRow(int index, int total, bool flagged)
            {
                rowIndex = index;
                totalCount = total;
                currentRow = new ColumnValueMap(currentDefinition);
                currentRow.SetFlagged(flagged);
            }

            public void SetValue(string columnName, string value, bool preserveExisting)
            {
                if (!currentDefinition.Columns.Contains(columnName))
                {
                    throw new SchemaException(StringTable.GetText1000(), new object[] { currentDefinition.Name, columnName });
                }
                currentRow.AddValue(columnName, value, preserveExisting);
            }

            public void EndRow()
            {
                // Rows with no elements are never batched, so they are not imported.
                if (currentRow.Count > 0)
                {
                    batch.Add(currentRow);
                }
                // Defaults are filled in after the row is added to the batch. The map is the same
                // object, so defaults still reach the database, and with preserveExisting false
                // they overwrite existing values on update.
                foreach (ColumnDefinition column in currentDefinition.Columns)
                {
                    if (!currentRow.ContainsKey(column.Name))
                    {
                        currentRow.AddValue(column.Name, column.DefaultValue, false);
                    }
                }
                // The test is strictly greater than, so a batch is saved once it holds batchSize
                // plus one records, for example 101 when the size is 100.
                if (batch.Count > batchSize)
                {
                    batch.SaveRows(orderColumn);
                }
                if (progress != null)
                {
                    // The pre-increment reports the one-based number of rows finished.
                    progress.ReportStage(new ProgressStage(++rowIndex, totalCount, null));
                }
            }

            public void Finish()
            {
                // Saves the remaining rows of the table; an empty batch returns at once.
                batch.SaveRows(orderColumn);
                if (progress != null)
                {
                    progress.Root();
                }
            }
        }

        public delegate void ElementStartHandler(string tableName, int index, int count, string orderColumn);

        public delegate void RowStartHandler(int index, int total, bool flagged);

        public delegate void RowEndHandler();

        public delegate void ValueHandler(string name, string value, bool preserveExisting);

        public delegate void ElementEndHandler();
    }
}
