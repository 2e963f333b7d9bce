/*
 * Holds an XML-serializable picture of a database's tables, built by running provider-specific
 * catalog queries and kept in collections keyed by name. Create runs Populate over a session;
 * Refresh, PopulateLocked, ResetTable and Merge take the shared static upgradeable lock, and the
 * lookups GetTableName and GetColumnName reload the schema or one table on a miss before they
 * throw. Merge asks TableSchema for diff scripts against another schema and executes them, while
 * LoadFromStream, LoadFromReader, SaveToFile and WriteXml move schemas to and from XML. The same
 * namespace also holds the schema element types and a keyed collection whose key is each item's
 * SchemaObject name. It further holds a binding list that keeps filtered child views in step with
 * its appends, removals, clears and sorts, an exception logger that queues work on an AsyncInvoker
 * and writes exception reports, and two attributes that each carry a name.
 */
namespace App.Storage.Xml {
    using System.Xml.Serialization;
    using System;
    using DataAccess;
    using Reporting;
    using Sql;
    using Expressions;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// Globální nastavení databázových schémat.
    /// </summary>
    [XmlType("dbschema")]
    [XmlRoot(ElementName="dbschema")]
    [System.Reflection.Obfuscation(ApplyToMembers=false, Feature="ReuseNames")]
    public class DatabaseSchema {
        /// <summary>
        /// Populate and ResetTable set this to null whenever the table list is reloaded.
        /// </summary>
        internal DataTable Table;
        /// <summary>
        /// Keyed by table name through NamedCollection, so Contains, GetByKey and Remove match
        /// names with the comparer from ComparerFactory. Populate adds and prunes entries here, and
        /// ResetTable swaps single entries.
        /// </summary>
        private NamedCollection<TableSchema> tables = new NamedCollection<TableSchema>();
        /// <summary>
        /// Names that Populate's catalog queries classify as objects not to load. Populate clears
        /// it at the start of every call, so it always reflects the last Populate only.
        /// </summary>
        private IList<string> excludedNames = new List<string>();
        /// <summary>
        /// Session used by every catalog query and by TableSchema.Create. Only constructors set it,
        /// so it stays null for instances made by the parameterless constructor, such as those
        /// produced by XML deserialization.
        /// </summary>
        private readonly DbSession source;
        /// <summary>
        /// One lock shared by every DatabaseSchema instance, not one per schema. GetLock exposes it
        /// so outside code can coordinate with PopulateLocked, ResetTable and Merge.
        /// </summary>
        private static readonly System.Threading.ReaderWriterLock schemaLock = new System.Threading.ReaderWriterLock();

        /// <summary>
        /// Uchovává zámek nad informacích o strukturách databáze
        /// </summary>
        public static System.Threading.ReaderWriterLock GetLock() {
            return schemaLock;
        }

        /// <summary>
        /// Current database
        /// </summary>
        public DbSession GetSource() {
            return source;
        }

        /// <summary>
        /// Tables in database
        /// </summary>
        [XmlArray(ElementName="tables")]
        [XmlArrayItem(ElementName="table")]
        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        public NamedCollection<TableSchema> Tables {
            get {
                return tables;
            }
        }

        /// <summary>
        /// Returns the live list, so its contents change on the next Populate.
        /// </summary>
        public IList<string> GetExcludedNames() {
            return excludedNames;
        }

        /// <summary>
        /// XMLSerializable předpokládá parameterless konstruktor
        /// </summary>
        public DatabaseSchema() {
        }

        /// <summary>
        /// Nastavení na konkrétní databázi - načtení celé databáze do struktury
        /// </summary>
        private DatabaseSchema(DbSession session) {
            // source must be assigned first because Populate reads it for every query. Populate
            // then runs with clearExisting true and without taking schemaLock.
            source = session;
            Populate(true);
        }

        /// <summary>
        /// Over a session whose schema queries are not at hand: the tables of a loaded schema.
        /// </summary>
        internal DatabaseSchema(DbSession session, DatabaseSchema loaded) {
            // No catalog query runs here; tables receives the entries of loaded.Tables in their
            // order. Because loaded.Tables is itself a NamedCollection, its names are unique and
            // Add cannot hit a duplicate.
            source = session;
            foreach (TableSchema table in loaded.Tables) {
                tables.Add(table);
            }
        }

        /// <summary>
        /// Přehodnocení celé struktury pro databázi, ze které jsou data načtena.
        /// Bere v potaz pouze BASE TABLE
        /// </summary>
        public void Refresh() {
            // Goes through PopulateLocked with true, so every TableSchema is recreated from the
            // catalog rather than kept.
            PopulateLocked(true);
        }

        /// <summary>
        /// Najde všechny tabulky (pouze fyzické) v databázi
        /// </summary>
        public static System.Collections.Generic.IEnumerable<string> ListObjectNames(DbSession session) {
            // Unlike Populate, this returns names straight from one catalog query per provider
            // kind, with no filtering, no exclusion list and no lock. The MsSql compact dialect,
            // and every provider kind other than MsSql, PostgreSql and MySql, ends in
            // NotImplementedException.
            List<string> result = new List<string>();

            if (session.ProviderKind == ProviderKind.MsSqlProvider && session.Dialect != DatabaseProvider.MsSqlCompactProvider) {
                DataTable data = session.QueryTable(new TextStatement(StringTable.GetText209()));
                foreach (global::System.Data.DataRow row in data.Rows) {
                    result.Add((string)row[StringTable.GetText196()]);
                }
            }
            else if (session.ProviderKind == ProviderKind.PostgreSqlProvider) {
                DataTable data = session.QueryTable(new TextStatement(StringTable.GetText210()));
                foreach (global::System.Data.DataRow row in data.Rows) {
                    result.Add((string)row[StringTable.GetText211()]);
                }
            }
            else if (session.ProviderKind == ProviderKind.MySqlProvider) {
                DataTable data = session.QueryTable(new TextStatement(StringTable.GetText212()));
                foreach (global::System.Data.DataRow row in data.Rows) {
                    result.Add((string)row[StringTable.GetText213()]);
                }
            }
            else {
                throw new System.NotImplementedException(StringTable.GetText214());
            }

            return result;
        }

        /// <summary>
        /// Vytvoří nový objekt dbSchema pro specifikovanou databázi.
        /// </summary>
        public static DatabaseSchema Create(DbSession session) {
                return new DatabaseSchema(session);
        }

        /// <summary>
        /// Načtení schemaTables + mergování s existujícími záznamy v Tables.
        /// </summary>
        private void Populate(bool clearExisting) {
            DbSession session = this.source;

            // Populate leaves the lock to its callers. PopulateLocked and ResetTable take the
            // upgradeable lock (Refresh goes through PopulateLocked), while the constructor calls it without the lock.
            this.Table = null;
            this.excludedNames.Clear();

            // refTabNames collects the names to keep. Its comparer comes from the same
            // ComparerFactory method that NamedCollection uses, so the pruning step below matches
            // names as the table collection does. Add throws on a duplicate key, so a catalog
            // result that repeats a name under that comparer makes the whole Populate fail.
            Dictionary<string, string> refTabNames = new Dictionary<string, string>(ComparerFactory.GetStringComparer());

            refTabNames.Clear();

            // Branch order matters: the dialect tests for Oracle and MsSql compact run before the
            // provider-kind tests. A session whose dialect is MsSql compact therefore never
            // reaches the MsSql branch below, even if its provider kind is MsSql.
            if (session.Dialect == DatabaseProvider.OracleDatabaseProvider) {
                DataTable schemaTables = session.QueryTable(new TextStatement(StringTable.GetText215()));
                // Rows are read through a view sorted on a named column, so names enter
                // refTabNames, and later tables, in that column's order.
                DataView vw = new DataView(schemaTables);
                vw.Sort = StringTable.GetText196();

                foreach (DataRowView vRow in vw) {
                    // Only this branch trims names; every other branch takes the column value as
                    // it stands.
                    string tableName = ((string)(vRow[StringTable.GetText216()])).Trim();
                    refTabNames.Add(tableName, tableName);
                }
            }
            else if (session.Dialect == DatabaseProvider.MsSqlCompactProvider) {
                DataTable schemaTables = session.QueryTable(new TextStatement(StringTable.GetText217()));
                foreach (global::System.Data.DataRow vRow in schemaTables.Rows) {
                    string tableName = (string)(vRow[StringTable.GetText218()]);
                    refTabNames.Add(tableName, tableName);
                }
            }
            else if (session.Dialect == DatabaseProvider.OleDbProvider || session.ProviderKind == ProviderKind.MsSqlProvider) {
                DataTable schemaTables;

                if (session.ProviderKind == ProviderKind.MsSqlProvider) {
                    schemaTables = session.QueryTable(new TextStatement(StringTable.GetText219()));
                }
                else {
                    // For OLE DB the names come from the provider's tables schema rowset. The
                    // four-element restriction array is all nulls, so catalog, schema, table name
                    // and table type are not restricted.
                    schemaTables = session.GetSchema(OleDbSchemaGuid.Tables, new object[4]);
                }

                DataView vw = new DataView(schemaTables);
                vw.Sort = StringTable.GetText218();
                foreach (DataRowView vRow in vw) {
                    string tableName = (string)(vRow[StringTable.GetText218()]);
                    string tableType = (string)(vRow[StringTable.GetText220()]);
                    // The owner column is read only for MsSql; for OLE DB the owner stays null.
                    string owner = session.ProviderKind == ProviderKind.MsSqlProvider ? (string)(vRow[StringTable.GetText221()]) : null;

                    // A row is loaded only when its type equals one expected value, its name
                    // differs from one reserved name and it does not start with a given prefix.
                    // Any other row is dropped unless the test below adds it to excludedNames.
                    if (tableType == StringTable.GetText222() && tableName != StringTable.GetText223() && !tableName.StartsWith(StringTable.GetText224())) {
                        refTabNames.Add(tableName, tableName);
                    }
                    else {
                        // A row of a second type goes to excludedNames unless
                        // NameComparer.AreEqual matches its owner to either of two names.
                        if (tableType == StringTable.GetText225() && !NameComparer.AreEqual(owner, StringTable.GetText226()) && !NameComparer.AreEqual(owner, StringTable.GetText227())) {
                            this.excludedNames.Add(tableName);
                        }
                    }
                }
            }
            else if (session.ProviderKind == ProviderKind.MySqlProvider) {
                DataTable schemaTables = session.QueryTable(new TextStatement(StringTable.GetText228()));
                DataView vw = new DataView(schemaTables);
                vw.Sort = StringTable.GetText216();
                foreach (DataRowView vRow in vw) {
                    string tableName = (string)(vRow[StringTable.GetText216()]);
                    // A non-null value in this column marks a table to load; rows holding DBNull
                    // there are only excluded.
                    if (!System.Convert.IsDBNull(vRow[StringTable.GetText229()])) {
                        refTabNames.Add(tableName, tableName);
                    }
                    else {
                        this.excludedNames.Add(tableName);
                    }
                }
            }
            else if (session.ProviderKind == ProviderKind.PostgreSqlProvider) {
                DataTable schemaTables = session.QueryTable(new TextStatement(StringTable.GetText230()));
                foreach (global::System.Data.DataRow vRow in schemaTables.Rows) {
                    string tableName = (string)(vRow[StringTable.GetText216()]);
                    // Rows whose type column equals one value are excluded, and all other rows are
                    // loaded.
                    if ((string)(vRow[StringTable.GetText231()]) == StringTable.GetText232()) {
                        this.excludedNames.Add(tableName);
                    }
                    else {
                        refTabNames.Add(tableName, tableName);
                    }
                }
            }
            else if (session.ProviderKind == ProviderKind.OracleProvider) {
                DataTable schemaTables = session.QueryTable(new TextStatement(StringTable.GetText233()));
                foreach (global::System.Data.DataRow vRow in schemaTables.Rows) {
                    string tableName = (string)(vRow[StringTable.GetText216()]);
                    refTabNames.Add(tableName, tableName);
                }
                // A second query supplies names that are only excluded and never loaded.
                DataTable viewTables = session.QueryTable(new TextStatement(StringTable.GetText234()));
                foreach (global::System.Data.DataRow vRow in viewTables.Rows) {
                    string tableName = (string)(vRow[StringTable.GetText216()]);
                    this.excludedNames.Add(tableName);
                }
            }
            else {
                // Any other provider kind throws here, before tables is touched, although
                // excludedNames and Table have already been reset above.
                throw new SchemaException(StringTable.GetText235(), session.ProviderKind.ToString());
            }

            // With true, every TableSchema is recreated below. With false, entries whose names are
            // still in the catalog are kept as they are, and only new names call
            // TableSchema.Create.
            if (clearExisting)
                this.tables.Clear();

            // For example, if tables holds A and B and the catalog returns B and C, the false path
            // creates C, leaves B untouched, and the block below removes A.
            foreach (KeyValuePair<string, string> refTabName in refTabNames) {
                if (!this.tables.Contains(refTabName.Value)) {
                    this.tables.Add(TableSchema.Create(refTabName.Value, session));
                }
            }

            // Odstranění zastaralých schemat.
            {
                // Names are gathered first and removed in a second loop, because removing from
                // tables while enumerating it would invalidate the enumerator.
                List<string> delTableDefs = new List<string>();
                foreach (TableSchema table in this.tables) {
                    if (!refTabNames.ContainsKey(table.Name))
                        delTableDefs.Add(table.Name);
                }

                foreach (string tableName in delTableDefs) {
                    this.tables.Remove(tableName);
                }
            }
        }

        /// <summary>
        /// Aktualizuje informace o schématu vybrané tabulky.
        /// <param name="tableName">Jméno tabulky z jejího SQL označení. V tomto bodě není brán v potaz
        /// escape string.</param>
        /// </summary>
        public void ResetTable(string tableName) {
            // Only a table already in the collection is reloaded; an unknown name leaves tables
            // unchanged and raises no error. The entry is removed and then added again, so it
            // moves to the end of the collection.
            LockToken vLock = Helpers.AcquireUpgradeableLock(schemaLock);
            try {
                this.Table = null;

                // aktualizujeme všechny sloupce tabulky
                if (this.Tables.Contains(tableName) ) {
                    this.Tables.Remove(tableName);
                    this.Tables.Add(TableSchema.Create(tableName, this.source));
                }
            }
            finally {
                Helpers.ReleaseUpgradeableLock(schemaLock, vLock);
            }
        }

        /// <summary>
        /// Aktualni vsechny informace v this objektu standardni nactenim z DB.
        /// </summary>
        public void PopulateLocked(bool applyReferences) {
            // The argument is passed on as Populate's clearExisting: true rebuilds every table,
            // while false only adds new names and drops vanished ones.
            LockToken vLock = Helpers.AcquireUpgradeableLock(schemaLock);
            try {
                this.Populate(applyReferences);
            }
            finally {
                Helpers.ReleaseUpgradeableLock(schemaLock, vLock);
            }
        }

        /// <summary>
        /// Metoda projde danou strukturu, pokud v ní nenalezne tabulku s daným jménem,
        /// vyvolá refresh pro tuto strukturu. Pokud nenalezena, vrací exception.
        /// </summary>
        public string GetTableName(string id) {
            // A miss triggers a non-clearing reload, so tables already known keep their
            // TableSchema objects, and a second miss throws SchemaException with the id. The
            // method returns the stored Name, which can differ from id in letter case if the
            // collection's comparer ignores case.
            if (!this.Tables.Contains(id)) {
                this.PopulateLocked(false);
                if (!this.Tables.Contains(id)) {
                    throw new SchemaException(StringTable.GetText236(), id);
                }
            }
            return this.Tables.GetByKey(id).Name;
        }

        /// <summary>
        /// Metoda projde danou strukturu, zda může nalézt definici sloupce s daným jménem.
        /// Pokud sloupec nenalezne, vyvolá refresh tabulky a teprve poté vrací
        /// exception v případě nenalezení struktury.
        /// </summary>
        public string GetColumnName(string tableName, string columnName) {
            // The table is first resolved through GetTableName, which reloads the schema or throws
            // on an unknown table. A missing column then triggers ResetTable, which rebuilds only
            // that table, and a second miss throws SchemaException naming the column and the
            // table. The return value is the stored column Name.
            if (!this.Tables.GetByKey(this.GetTableName(tableName)).Columns.Contains(columnName)) {
                this.ResetTable(tableName);
                if (!this.Tables.GetByKey(tableName).Columns.Contains(columnName)) {
                    throw new SchemaException(StringTable.GetText237(), columnName, tableName);
                }
            }
            return this.Tables.GetByKey(tableName).Columns.GetByKey(columnName).Name;
        }

        /// <summary>
        /// Aplikuje definice z dbSchema objeku na danou část databáze.
        /// Nevyužívá aktualizaci ze serveru.
        /// </summary>
        public void Merge(DatabaseSchema dbSchema) {
            // For every table in dbSchema, TableSchema.BuildDiffScript compares it with this
            // schema, and all scripts are joined into one batch that runs on the source session
            // inside a ScopedHandle, under the upgradeable lock.
            LockToken vLock = Helpers.AcquireUpgradeableLock(schemaLock);
            try {
                using(new ScopedHandle(this.source)) {
                    StatementBlock sqlTrans = null;
                    int iteration = 0;
                    do {
                        sqlTrans = new StatementBlock();
                        foreach (TableSchema table in dbSchema.Tables) {
                            StatementBlock addSql = TableSchema.BuildDiffScript(this, table, this.source);
                            sqlTrans.Append(addSql);
                        }
                        this.source.ExecuteNonQuery(sqlTrans);
                        iteration++;

                    } while(sqlTrans.Count > 0 && iteration < 2);
                }
            }
            finally {
                Helpers.ReleaseUpgradeableLock(schemaLock, vLock);
            }
        }

        /// <summary>
        /// Ze streamu načte podobu databáze, kterou lze aplikovat metodou Merge(DatabaseSchema dbSchema)
        /// Dále metodami, které zajistí uložení této informace.
        /// </summary>
        public static DatabaseSchema LoadFromStream(Stream inputStream) {
            using (XmlTextReader reader = new XmlTextReader(inputStream)) {
                // With a null XmlResolver the reader resolves no external resources that the
                // document references, such as external DTDs or entities.
                reader.XmlResolver = null;
                return LoadFromReader(reader);
            }
        }

        /// <summary>
        /// Ze streamu načte podobu databáze, kterou lze aplikovat metodou Merge(DatabaseSchema dbSchema)
        /// Dále metodami, které zajistí uložení této informace.
        /// </summary>
        public static DatabaseSchema LoadFromReader(XmlReader reader) {
            // The serializer builds the result through the parameterless constructor, so its
            // source is null and it only carries tables. The internal constructor that takes a
            // session and a loaded schema copies such tables into an instance bound to a session.
            XmlSerializer serializer = PathResolver.GetSerializer(typeof(DatabaseSchema));
            DatabaseSchema result = (DatabaseSchema)serializer.Deserialize(reader);
            return result;
        }

        /// <summary>
        /// Uloží schema struktury definované v aktuálním objektu na disk.
        /// Pokud je <paramref name="selectFilter"/> null, nefiltruje se schema.
        /// </summary>
        public void SaveToFile(string filename, System.Predicate<string> selectFilter) {
            // Writes indented UTF-8 XML to the named file and replaces any file that already
            // exists there.
            XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
            writer.Formatting = System.Xml.Formatting.Indented;
            this.WriteXml(writer, selectFilter);
            writer.Close();
        }

        /// <summary>
        /// Uloží schema struktury definované v aktuálním objektu na disk. Pokud je <paramref name="selectFilter"/> null, nefiltruje se schema.
        /// </summary>
        public void WriteXml(XmlWriter wr, System.Predicate<string> selectFilter) {
            // Writes two wrapper elements by hand and serializes each selected table on its own
            // under a fixed root name, rather than serializing the DatabaseSchema object. The
            // filter sees each name upper-cased with the invariant culture, so a table named
            // Orders is tested as ORDERS.
            XmlSerializer tableSerializer = new XmlSerializer(typeof(TableSchema), new XmlRootAttribute(StringTable.GetText238()));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Passing this XmlSerializerNamespaces makes the serializer use it instead of its
            // default namespace declarations on each table element.
            ns.Add(StringTable.GetText7(), StringTable.GetText7());
            wr.WriteStartElement(StringTable.GetText239());
            wr.WriteStartElement(StringTable.GetText240());
            foreach (TableSchema table in this.Tables) {
                if (selectFilter == null || selectFilter(table.Name.ToUpper(CultureInfo.InvariantCulture))) {
                    tableSerializer.Serialize(wr, table, ns);
                }
            }
            wr.WriteEndElement();
            wr.WriteEndElement();
        }
    }

    /// <summary>
    /// A named key with a uniqueness flag and its columns, serialized as one attribute and repeated
    /// column elements.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers=false, Feature="ReuseNames")]
    public class UniqueKey : SchemaObject {
        [XmlAttribute(AttributeName="unique")]
        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        public bool IsUnique;

        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        [XmlElement(ElementName="column")]
        public NamedCollection<IndexColumn> Columns = new NamedCollection<IndexColumn>();

        public UniqueKey() {
        }

        public UniqueKey(string name) : base(name) {
        }

        /// <summary>
        /// Builds a key that has exactly one column.
        /// </summary>
        public UniqueKey(string name, IndexColumn columnForeignKeyRef) : base(name) {
            Columns.Add(columnForeignKeyRef);
        }
    }

    /// <summary>
    /// Definice (struktura sloupce v DB) sloupce konkrétního sloupce v DB.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers=false, Feature="ReuseNames")]
    public class ColumnDefinition : SchemaObject {
        [XmlAttribute(AttributeName="type")]
        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        public ColumnDataType ColumnType;

        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        [XmlAttribute(AttributeName="nullable")]
        public bool IsNullable;
        /// <summary>
        /// Null when the column has no default; XmlSerializer then leaves the attribute out.
        /// </summary>
        [XmlAttribute(AttributeName="default")]
        [System.Reflection.Obfuscation(Feature="ReuseNames")]
        public string DefaultValue;

        public ColumnDefinition() {
        }

        public ColumnDefinition(string name) : base(name) {
        }

        public ColumnDefinition(string name, ColumnDataType type, bool nullable) : base(name) {
            ColumnType = type;
            IsNullable = nullable;
        }
    }

    /// <summary>
    /// Carries only the name inherited from SchemaObject, which also serves as its key inside a
    /// NamedCollection.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers=false, Feature="ReuseNames")]
    public class IndexColumn : SchemaObject {
        public IndexColumn() {
        }

        public IndexColumn(string name) : base(name) {
        }
    }

    /// <summary>
    /// Rozšíření Dictionary. Objekt dovoluje vkládat prvky daného typu s klíčem
    /// odpovídajícím fieldu definujícího identifikátor daného typu.
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers=false, Feature="ReuseNames")]
    public
    class NamedCollection<T0> : System.Collections.ObjectModel.KeyedCollection<string, T0> {
        /// <summary>
        /// Uses ComparerFactory's string comparer, so lookups, Contains and duplicate detection on
        /// Add all follow it. Adding a second item with an equal name throws ArgumentException.
        /// </summary>
        public NamedCollection() : base(ComparerFactory.GetStringComparer()) { }

        /// <summary>
        /// Items must be SchemaObject instances, since for any other T0 the cast yields null and
        /// reading Name throws. The key is captured when an item is added, so renaming an item
        /// later leaves it stored under its old key.
        /// </summary>
        protected override string GetKeyForItem(T0 item) {
            SchemaObject o = item as SchemaObject;
            return o.Name;
        }

        /// <summary>
        /// For an unknown key this throws KeyNotFoundException instead of returning a default, and
        /// Find behaves the same way.
        /// </summary>
        public T0 GetByKey(string key) {
            return base[key];
        }

        public T0 Find(string key) {
            return GetByKey(key);
        }
    }

    /// <summary>
    /// A binding list that pushes its own appends, removals and clears into every view made by
    /// CreateFilteredView.
    /// </summary>
    public class FilterableBindingList<T0> : System.ComponentModel.BindingList<T0> {
        /// <summary>
        /// Registered views together with their predicates; each view keeps receiving updates until
        /// RemoveFilteredView detaches it.
        /// </summary>
        private List<FilterableBindingList<T0>.FilterView> views = new List<FilterableBindingList<T0>.FilterView>();

        public FilterableBindingList() {}

        /// <summary>
        /// Creates List aligned to DataSource by the delegate predicate.
        /// </summary>
        public BindingList<T0> CreateFilteredView(System.Predicate<T0> predicate) {
            // The view starts as a snapshot of the current items that pass the predicate, or of
            // all items when the predicate is null. After that only this list's overrides update
            // it, and edits made directly on the view do not flow back.
            BindingList<T0> result = new BindingList<T0>();

            foreach (T0 item in this) {
                if (predicate == null || predicate(item)) {
                    result.Add(item);
                }
            }

            views.Add(new FilterView(result, predicate));
            return result;
        }

        /// <summary>
        /// Deattaches list from Datasource.
        /// </summary>
        public void RemoveFilteredView(BindingList<T0> items) {
            // Matches views by reference and removes only the first registration found. The break
            // after Remove stops the enumeration of the list that was just changed. A detached
            // view keeps its items but gets no further updates.
            if (items != null) {
                foreach (FilterView item in this.views) {
                    if (item.View == items) {
                        this.views.Remove(item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Provede seřazeni podle daného fieldName. Pořadí nelze měnit standardním způsobem, za účelem zachování
        /// bindLock na objektovou instanci.
        /// </summary>
        public void Sort(string fieldName, bool descending) {
            // Sorts a copy, then rebuilds this list in the new order while change events are off
            // on the list and on its views, and ends with one reset notification each. Clear also
            // empties every view, and each re-add goes through InsertItem at the end, so views
            // refill in sorted order with their filters applied again.
            List<T0> sortedDt = new List<T0>(this);
            {
                bool vl = descending;
                // The getter reads the named property, whose values must implement IComparable.
                // With descending set, each comparison is negated, so values 1, 3, 2 end up as 3,
                // 2, 1.
                Converter<T0, object> getter = Helpers.CreatePropertyGetter<T0>(fieldName);

                sortedDt.Sort(delegate(T0 item1, T0 item2) {
                    IComparable c1 = getter(item1) as IComparable;
                    int cmp = c1.CompareTo(getter(item2));

                    if (!vl)
                        return cmp;
                    else
                        return -cmp;
                });
            }

            RaiseListChangedEvents = false;
            this.Clear();

            foreach (FilterView item in this.views) {
                item.View.RaiseListChangedEvents = false;
            }

            foreach (T0 row in sortedDt) {
                base.Add(row);
            }

            foreach (FilterView item in this.views) {
                item.View.RaiseListChangedEvents = true;
                item.View.ResetBindings();
            }

            RaiseListChangedEvents = true;
            ResetBindings();
        }

        /// <summary>
        /// Empties every registered view, whatever its filter, before clearing the list itself.
        /// </summary>
        protected override void ClearItems() {
            foreach (FilterView item in this.views) {
                item.View.Clear();
            }
            base.ClearItems();
        }

        /// <summary>
        /// Only appends are allowed: any position other than Count throws, so Add works but Insert
        /// in the middle is rejected. The item reaches each view whose filter accepts it before it
        /// joins this list.
        /// </summary>
        protected override void InsertItem(int i, T0 dataRow) {
            if (i != this.Count) {
                throw new System.NotImplementedException(StringTable.GetText337());
            }

            foreach (FilterView item in this.views) {
                if (item.Filter == null || item.Filter(dataRow)) {
                    item.View.Add(dataRow);
                }
            }

            base.InsertItem(i, dataRow);
        }

        protected override void RemoveItem(int index) {
            // Views are chosen by running each filter again on the item at removal time, not by
            // checking the view's contents.
            T0 dataRow = base[index];
            foreach (FilterView item in this.views) {
                if (item.Filter == null || item.Filter(dataRow)) {
                    item.View.Remove(dataRow);
                }
            }

            base.RemoveItem(index);
        }

        /// <summary>
        /// Pairs a view with the predicate that decides which later items reach it; a null Filter
        /// accepts everything.
        /// </summary>
        private class FilterView {
            public BindingList<T0> View;
            public Predicate<T0> Filter;

            public FilterView(BindingList<T0> view, Predicate<T0> filter) {
                this.View = view;
                this.Filter = filter;
            }
        }
    }

    public partial class ExceptionLogger : LoggerBase {
        /// <summary>
        /// Stores the wrapper that SetUnhandledHandler attaches, so that the same delegate instance
        /// can later be detached from AppDomain.UnhandledException.
        /// </summary>
        private System.UnhandledExceptionEventHandler unhandledHandler;
        private AsyncInvoker invoker;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ExceptionLogger() {
            // Each logger gets its own AsyncInvoker at construction, and PostDelegate and Flush
            // both use it.
            SetContext(new AsyncInvoker());
        }

        public AsyncInvoker Context() {
            return invoker;
        }

        private void SetContext(AsyncInvoker value) {
            invoker = value;
        }

        /// <summary>
        /// Předání zpracování neošetřených exception.
        /// </summary>
        [System.Security.Permissions.EnvironmentPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand,Unrestricted=true)]
        public override void SetUnhandledHandler(System.Action<Exception> exceptionHandler) {
            // The previous wrapper is detached first, so at most one handler from this logger is
            // attached at a time, and passing null only removes it.
            if (this.unhandledHandler != null) {
                AppDomain.CurrentDomain.UnhandledException -= this.unhandledHandler;
                this.unhandledHandler = null;
            }
            if (exceptionHandler != null) {
                this.unhandledHandler = delegate (object sender, UnhandledExceptionEventArgs args) {
                    exceptionHandler((Exception)args.ExceptionObject);
                };

                AppDomain.CurrentDomain.UnhandledException += this.unhandledHandler;
            }
        }

        /// <summary>
        /// Both logging overloads ignore their second argument. They write the report as an info
        /// entry only when the Logger singleton already exists; otherwise nothing is recorded.
        /// </summary>
        public override void LogException(Exception ex, string file) {
            if (Singleton<Logger>.IsCreated) {
                Singleton<Logger>.GetInstance().LogInfo(ExceptionReport.BuildReport(ex));
            }
        }

        public override void LogExceptionFlag(Exception ex, bool tracePresence) {
            if (Singleton<Logger>.IsCreated) {
                Singleton<Logger>.GetInstance().LogInfo(ExceptionReport.BuildReport(ex));
            }
        }

        /// <summary>
        /// Returns null; a using statement over the result is still valid, because using skips
        /// disposal of null.
        /// </summary>
        public override System.IDisposable BeginScope() {
            return null;
        }

        /// <summary>
        /// Queues a wrapper on the AsyncInvoker, passing 5 as EnqueueAction's first argument, and
        /// returns at once. The target is called later through DynamicInvoke with the captured
        /// args.
        /// </summary>
        public override void PostDelegate(Delegate method, params object[] args) {
            if (this.Context() != null) {
                this.Context().EnqueueAction(5, delegate () { method.DynamicInvoke(args); });
                return;
            }
            throw new InvalidOperationException();
        }

        public override void Flush() {
            this.Context().Stop(true);
        }

        public override MemoryFlags GetMode() {
            return MemoryFlags.None;
        }

        /// <summary>
        /// Ignores all of its arguments and returns null.
        /// </summary>
        public override object Execute(ImageStore unitOfWork, System.Collections.Generic.IEnumerable<string> parameterValues, int parameterTimeout, int timeout) {
            return (object)null;
        }
    }

    /// <summary>
    /// Abstract contract for loggers, covering unhandled-exception hooks, exception logging,
    /// sessions, deferred calls, flushing, configuration values and naming; ExceptionLogger
    /// implements part of it.
    /// </summary>
    public
    abstract class LoggerBase {
        /// <summary>
        /// Registrace pro zpracování neošetřených exceptions.
        /// </summary>
        public
        abstract void SetUnhandledHandler(System.Action<Exception> exceptionHandler);

        public
        abstract IWorker GetSink();

        public
        abstract void LogException(Exception error, string file);

        public
        abstract void LogExceptionFlag(Exception error, bool tracePresence);

        public
        abstract IDisposable BeginScope();

        public
        abstract ProcessState OpenSession(string entityName, string data, ShareMode direction, LoadPriority uidProcess);

        public
        abstract ProcessState OpenSessionWith(string entityName, string data, ShareMode direction, LoadPriority uidProcess, AccessMode sessionId);

        public
        abstract void PostDelegate(Delegate method, params object[] args);

        public
        abstract void Flush();

        public
        abstract object GetValue(string confArg);

        public
        abstract ProcessState Resolve(object result);

        public
        abstract void Cancel(string applyOnUidProcess);

        public
        abstract object Execute(ImageStore unitOfWork, IEnumerable<string> parameterValues, int parameterTimeout, int timeout);

        /// <summary>
        /// Errors are reported back through the ref errorMsg parameter as well as through the
        /// returned state.
        /// </summary>
        public
        abstract ProcessState Connect(ref string errorMsg, string method, string args, bool allowedForFailure);

        public
        abstract MemoryFlags GetMode();
        public abstract string GetName();
        public abstract string GetDescription();
    }

    /// <summary>
    /// Holds one name, set once in the constructor through a private setter and read only with
    /// GetName. Because no AttributeUsage is declared, it may go on any target, once per target,
    /// and is inherited.
    /// </summary>
    public class KeyNameAttribute : System.Attribute {
        private string name;

        public KeyNameAttribute(string name) {
            this.SetName(name);
        }

        public string GetName() {
            return name;
        }

        private void SetName(string value) {
            this.name = value;
        }
    }

    /// <summary>
    /// Same shape as KeyNameAttribute: one name fixed at construction and read with GetName.
    /// </summary>
    public class TableNameAttribute : System.Attribute {
        private string name;

        public TableNameAttribute(string name) {
            this.SetName(name);
        }

        public string GetName() {
            return name;
        }

        private void SetName(string value) {
            this.name = value;
        }
    }

}
