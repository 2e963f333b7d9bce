/*
 * Owns the sessions, schema and query rewriter for one set of connection settings. GetConnection
 * keeps a locked list of DbSession objects. It either moves a listed connection whose session
 * state is ItemState.First into a new wrapper, or builds a provider-specific connection and opens
 * it. The constructors get the primary session this way, then read or create the schema and build
 * a QueryRewriter on it. CopyTables copies selected schema objects and their rows from one
 * manager's primary session to another's, reporting through ProgressReporter formatters. Dispose
 * disposes each listed session's underlying connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;

using App.Storage.Xml;
using Sql;
using Reporting;
using Expressions;
using ColumnDefinition = Expressions.ColumnDefinition;

namespace DataAccess
{
    public class DatabaseManager : IDisposable
    {
        #region Girişer - Instance Fields
        private ConnectionSettings  settings;
        private DbSession           primaryConnection;
        /// <summary>
        /// Every session this manager hands out or adopts. GetConnection, AddIdleConnection and
        /// CloseOtherConnections lock on this list, and a reused session is replaced in it by a new
        /// wrapper.
        /// </summary>
        private List<DbSession>     connections = new List<DbSession>();
        private DatabaseSchema      schema;
        /// <summary>
        /// The constructors and RefreshSchema rebuild this right after setting Schema.
        /// </summary>
        private QueryRewriter       dataSet;
        #endregion

        #region Biçimlendiriciler - Formatters
        /// <summary>
        /// Created on the first CopyTables call and reused by later calls.
        /// </summary>
        private static Formatter stageLabelFormatter;
        private static Formatter stageDetailFormatter;
        #endregion

        #region Kurucular - Constructors
        public DatabaseManager(ConnectionSettings parEntSettings)
            : this(parEntSettings, true, false)
        {
        }
        /// <summary>Veritabanı ile ilgili kütüphanemizi çalışır hâle getirir</summary>
        /// <param name="parAsDbWorksDesigner">true ise veritabanı şeması ana bağlantı üzerinden okunur, aksi halde boş bir şema ile başlanır.</param>
        public DatabaseManager(ConnectionSettings parEntSettings, bool parAsDbWorksDesigner, bool parCreateOleDbIfNotExists)
        {
            // Options must be set first, because GetConnection reads ProviderType, DataSource and
            // the other settings from it.
            Options = parEntSettings;

            // The primary session goes through the same reuse-or-create path as any other, flagged
            // as primary. parCreateOleDbIfNotExists lets the Compact and OleDb cases create a
            // missing database file.
            primaryConnection = GetConnection("Primary for DBSchema", true, parCreateOleDbIfNotExists);

            if (parAsDbWorksDesigner)
                Schema = DatabaseSchema.Create(primaryConnection);
            else
                Schema = new DatabaseSchema();

            // Built only after Schema is chosen, since the rewriter takes the schema in its
            // constructor.
            DataSet = new QueryRewriter(Schema);
        }

        /// <summary>
        /// Over a connection opened outside: the providers' type names, connection-string formats
        /// and session setup statements are hidden strings. The schema is not read from the server
        /// (its queries are hidden strings too) but taken from a loaded one, with the primary
        /// session as its source.
        /// </summary>
        internal DatabaseManager(ConnectionSettings parEntSettings, IDbConnection parOpenConnection, DatabaseSchema parLoadedSchema)
        {
            Options = parEntSettings;
            // The outside connection is wrapped and listed directly, so GetConnection can later
            // find it like any other session.
            primaryConnection = new DbSession("Primary for DBSchema", parOpenConnection, this, true);
            connections.Add(primaryConnection);
            Schema = new DatabaseSchema(primaryConnection, parLoadedSchema);
            DataSet = new QueryRewriter(Schema);
        }

        /// <summary>
        /// Adds a connection opened outside as a closed session, which GetConnection hands out
        /// again under the name it is asked for.
        /// </summary>
        internal void AddIdleConnection(IDbConnection parOpenConnection)
        {
            DbSession idle = new DbSession("Idle", parOpenConnection, this, false);
            idle.Dispose();
            lock (connections)
                connections.Add(idle);
        }
        #endregion

        #region Özellikler
        /// <summary>
        /// Veritabanı tip açıklaması nesnesine ulaşırız
        /// </summary>
        public QueryRewriter DataSet
        {
            get { return dataSet; }
            set { dataSet = value; }
        }
        /// <summary>
        /// Kütüphanenin çalışması için gereken ayar kontrolünü içerir, bunu kullanıcının doldurması gerekmektedir.
        /// </summary>
        public ConnectionSettings Options
        {
            get { return settings; }
            private set { settings = value; }
        }
        /// <summary>
        /// Veritabanı şemasını içerir
        /// </summary>
        public DatabaseSchema Schema
        {
            get { return schema; }
            private set { schema = value; }
        }
        /// <summary>
        /// Kütüphanenin kullandığı ana veritabanı bağlantı nesnesine ulaşılır
        /// </summary>
        public DbSession Primary
        {
            get { return primaryConnection; }
        }
        #endregion

        #region Finaliers
        /// <summary>
        /// Passes false, so finalization disposes no connections; only Dispose releases them.
        /// </summary>
        ~DatabaseManager()
        {
            ReleaseResources(false);
        }
        #endregion

        #region Metodlar - Methods

        /// <summary>
        /// Veritabanı bağlantı nesnesi oluşturur ve bunu geriye döndürür.
        /// </summary>
        public DbSession GetConnection(string parId)
        {
            return GetConnection(parId, false, false);
        }

        /// <summary>
        /// Veri tabanı şemasını yeniden okur
        /// <para>Veritabanı şemasını yeniden okur. Veritabanı şemasında değişiklik olduğu zaman çalıştırılmalıdır. Aksi durumda kütüphane veri tabanındaki son duruma göre çalışmaz.</para>
        /// </summary>
        public void RefreshSchema()
        {
            // Both are replaced together. Code that kept the previous Schema or DataSet object
            // still sees the old schema.
            Schema = DatabaseSchema.Create(primaryConnection);
            DataSet = new QueryRewriter(Schema);
        }

        /// <summary>
        /// Belirtilen ID'li bağlantı nesnesi yoksa, oluşturur ve bunu geriye döndürür, veya 
        /// belirtilen ID'li bağlantı nesnesi varsa, varolan bunu geriye döndürür
        /// </summary>
        private DbSession GetConnection(string parId, bool parPrimary, bool parCreateIfNotExists)
        {
            lock (connections)
            {
                DbSession cSQLConn = null;
                // Only sessions whose State is ItemState.First are candidates. The first one found
                // is kept as a fallback; one whose ConnectionName equals parId replaces it and
                // ends the search. For example, with free sessions A and B, asking for B returns B
                // and asking for C returns A.
                foreach (DbSession cSQLConn2 in connections)
                {
                    if (cSQLConn2.State == ItemState.First)
                    {
                        if (cSQLConn == null)
                            cSQLConn = cSQLConn2;
                        if (cSQLConn2.ConnectionName == parId)
                        {
                            cSQLConn = cSQLConn2;
                            break;
                        }
                    }
                }

                if (cSQLConn != null)
                {
                    // The chosen session is closed if idle. Its underlying connection is then
                    // moved into a fresh DbSession with the requested name and primary flag, and
                    // the old wrapper leaves the list, so the connection is listed once.
                    cSQLConn.CloseIfIdle();
                    // Under the MsJet dialect the old wrapper is renamed first, so the debug log
                    // below shows parId in both slots.
                    if (this.Options.SqlDialect == ProviderKind.MsJetProvider)
                        cSQLConn.ConnectionName = parId;

                    if (Singleton<Logger>.IsCreated)
                        Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText153(), cSQLConn.ConnectionName, parId);

                    connections.Remove(cSQLConn);
                    DbSession cSQLConnRet = new DbSession(parId, cSQLConn.connection, this, parPrimary);
                    connections.Add(cSQLConnRet);
                    return cSQLConnRet;
                }

                // No free session was found; the log reports the count the list will have once the
                // new session is added.
                if (Singleton<Logger>.IsCreated)
                    Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText154(), parId, connections.Count + 1);

                string connectionString = null;

                IDbConnection dbConnRet;

                // Each case only fills connectionString and dbConnRet. An unlisted provider throws
                // NotSupportedException before any connection is made.
                switch (Options.ProviderType)
                {
                    case DatabaseProvider.MsSqlCeProvider:
                        // IntegratedSecurity picks one of two texts for the second format slot;
                        // catalog, password and user id fill the remaining slots.
                        connectionString = string.Format(CultureInfo.InvariantCulture, StringTable.GetText155(), Options.DataSource,
                                                         Options.IntegratedSecurity ? StringTable.GetText157() : StringTable.GetText156(), Options.Catalog, Options.Password,
                                                         Options.UserId);
                        dbConnRet = new SqlConnection(connectionString);
                        break;
                    case DatabaseProvider.MsSqlCompactProvider:
                        connectionString = string.Format(CultureInfo.InvariantCulture, StringTable.GetText158(), Options.DataSource);
                        // The file is created only on request and only when DataSource names no
                        // existing file. The creating object comes from
                        // PathResolver.CreateInstance, its method is invoked by reflection, and
                        // the object is disposed before the connection is built.
                        if(parCreateIfNotExists && !File.Exists(Options.DataSource))
                            using(IDisposable createDbFile = (IDisposable)PathResolver.CreateInstance(StringTable.GetText159(), StringTable.GetText160(), StringTable.GetText161(), connectionString))
                                createDbFile.GetType().GetMethod(StringTable.GetText162()).Invoke(createDbFile, null);

                        // Built the same way and cast to IDbConnection; an object of another type
                        // fails the cast.
                        dbConnRet = (IDbConnection)PathResolver.CreateInstance(StringTable.GetText159(), StringTable.GetText163(), StringTable.GetText164(), connectionString);
                        break;
                    case DatabaseProvider.OleDbProvider:
                        connectionString = string.Format(CultureInfo.InvariantCulture, StringTable.GetText165(), Options.DataSource);
                        // A missing file is filled from a resource stream. Because of the
                        // File.Exists check, FileMode.Create only ever writes a new file here.
                        if (parCreateIfNotExists && !File.Exists(Options.DataSource))
                            using (FileStream fileStream = new FileStream(Options.DataSource, FileMode.Create, FileAccess.Write))
                                using (Stream resourceStream = Singleton<PathResolver>.GetInstance().GetResourceStream(StringTable.GetText166()))
                                    Helpers.CopyStream(resourceStream, fileStream);

                        dbConnRet = new OleDbConnection(connectionString);
                        break;
                    case DatabaseProvider.MySqlDatabaseProvider:
                        string database  = StringTable.GetText167();
                        string dataSource = Options.DataSource;
                        // DataSource is split on the characters of StringTable.GetText112 into at
                        // most two parts. With two parts, the first becomes the data source and
                        // the second replaces the default database; with one part, the whole
                        // DataSource is the data source.
                        string[] dataSourceDB = Options.DataSource.Split(StringTable.GetText112().ToCharArray(), 2);
                        if (dataSourceDB.Length > 1)
                        {
                            dataSource = dataSourceDB[0];
                            database   = dataSourceDB[1];
                        }
                        connectionString = string.Format(CultureInfo.InvariantCulture, StringTable.GetText168(), dataSource, Options.Catalog, Options.UserId, Options.Password, database);
                        dbConnRet = (IDbConnection)PathResolver.CreateInstance(StringTable.GetText169(), StringTable.GetText170(), StringTable.GetText171(), connectionString);
                        break;
                    case DatabaseProvider.NpgsqlProvider:
                        string schemaName  = StringTable.GetText172();
                        string dataSource2 = Options.DataSource;
                        // The Catalog setting fills the second format slot, with
                        // StringTable.GetText173 used when it is null or empty; Options.UserId
                        // comes third.
                        string userId      = Options.Catalog;
                        if (string.IsNullOrEmpty(userId))
                            userId = StringTable.GetText173();

                        // Uses the same split as the MySQL case, with the second part replacing
                        // the default schema name.
                        string[] dataSourceSchema = Options.DataSource.Split(StringTable.GetText112().ToCharArray(), 2);
                        if (dataSourceSchema.Length > 1)
                        {
                            dataSource2 = dataSourceSchema[0];
                            schemaName  = dataSourceSchema[1];
                        }
                        connectionString = string.Format(CultureInfo.InvariantCulture, StringTable.GetText174(), 
                            dataSource2, userId, Options.UserId, Options.Password, schemaName);
                        dbConnRet = (IDbConnection)PathResolver.CreateInstance(StringTable.GetText175(), StringTable.GetText176(), StringTable.GetText177(), connectionString);
                        break;
                   case DatabaseProvider.OracleDatabaseProvider:
                        connectionString = string.Format(CultureInfo.InvariantCulture,
                                                         StringTable.GetText178(), Options.DataSource, Options.UserId, Options.Password);
                        dbConnRet = (IDbConnection)PathResolver.CreateInstance(StringTable.GetText179(), StringTable.GetText180(), StringTable.GetText181(), connectionString);
                        break;
                    default:
                        throw new NotSupportedException();
                }

                // The session is opened before it is added, so a connection that fails to open
                // throws out of the lock and is never listed.
                DbSession cSQLConnRet2 = new DbSession(parId, dbConnRet, this, parPrimary);

                cSQLConnRet2.OpenConnection();
                connections.Add(cSQLConnRet2);
                return cSQLConnRet2;
            }
        }

        /// <summary>
        /// Belirtilen veritabanına belirtilen veri tabanından şema ve datayı aktarır
        /// </summary>
        /// <param name="parSource">Kaynak ağ nesnesi</param>
        /// <param name="parDest">Hedef ağ nesnesi</param>
        /// <param name="parStatusControl">Aktarım durumunun denetlediği arayüz</param>
        public static void CopyTables(DatabaseManager parSource, DatabaseManager parDest, ProgressReporter parStatusControl)
        {
            /// durum arayüzünde hangi işlemin düzenlendiğini hesaplayan delege 
            if (stageLabelFormatter == null)
                stageLabelFormatter = FormatStageLabel;
            // The formatters reach the reporter only when one is given. Every report call below is
            // guarded the same way, so a null reporter copies without progress output.
            if (parStatusControl != null)
                parStatusControl.SetTopFormatter(stageLabelFormatter);

            /// durum arayüzüne her nesne geçirildiğinde 
            if (stageDetailFormatter == null)
                stageDetailFormatter = FormatStageDetail;
            if (parStatusControl != null)
                parStatusControl.SetBottomFormatter(stageDetailFormatter);

            // Collects only the selected objects. They are the source's own TableSchema objects,
            // so the index renaming below also shows in parSource.Schema.
            DatabaseSchema cDbSchemaX = new DatabaseSchema();

            using (ScopedHandle aEventListener = new ScopedHandle(parDest.Primary))
            {
                /// structure level
                foreach (TableSchema cObjProps in parSource.Schema.Tables)
                {
                    // An object is kept once, at the first matching prefix. Names matching none of
                    // the five prefixes are not copied.
                    foreach (string val in new string[] { StringTable.GetText182(), StringTable.GetText183(), StringTable.GetText184(), StringTable.GetText185(), StringTable.GetText186() })
                        if (cObjProps.Name.ToUpper(CultureInfo.InvariantCulture).StartsWith(val))
                        {
                            cDbSchemaX.Tables.Add(cObjProps); /// tabloları, view'ları, sp'leri, ve trigger'ları getir
                            break;
                        }
                }

                /// 1st level structure report
                if (parStatusControl != null)
                    parStatusControl.ApplyStage(new ProgressStage(0, 0, cDbSchemaX.Tables.Count, StringTable.GetText187(), true));


                /// sql table user correction
                foreach (TableSchema cObjProps in cDbSchemaX.Tables)
                    if (NameComparer.AreEqual(cObjProps.PrimaryIndex.Name, StringTable.GetText188()))
                        cObjProps.PrimaryIndex.Name = StringTable.GetText189() + cObjProps.Name;

                // Merging comes after the renaming. A primary index named StringTable.GetText188
                // reaches the destination as StringTable.GetText189 plus the table name, which
                // keeps such names distinct per table.
                parDest.Schema.Merge(cDbSchemaX); /// şemayı hedef'e aktar

                /// 1st level structure report
                if (parStatusControl != null)
                    parStatusControl.Root();

                /// data level
                {
                    /// create structures
                    int NoOfObjectRead = 0;
                    // Objects are handled in schema order. Those starting with the fifth prefix
                    // are skipped, so they get structure but no rows and do not advance
                    // NoOfObjectRead.
                    foreach (TableSchema cObjProps in cDbSchemaX.Tables)
                    {
                        if (cObjProps.Name.ToUpper(CultureInfo.InvariantCulture).StartsWith(StringTable.GetText186()))
                            continue; /// trigger'ların verisi aktarılmaz

                        if (parStatusControl != null)
                            parStatusControl.ApplyStage(new ProgressStage(NoOfObjectRead++, cDbSchemaX.Tables.Count, cObjProps.Name, true));

                        // The first row's StringTable.GetText190 column is cast to int and used
                        // only as the total in per-row progress stages. Rows[0] needs this query
                        // to return at least one row.
                        DataTable dt = parSource.Primary.QueryTable(QueryFactory.CreateSelect(cObjProps.Name, null));
                        int NoOfRecord = (int)dt.Rows[0][StringTable.GetText190()];
                        // Rows are streamed through a reader and each is sent as its own
                        // InsertStatement. The reader is disposed when the object is done or an
                        // insert throws.
                        using(IRowValues cBuffTable = parSource.Primary.QueryReader(QueryFactory.CreateFilteredSelect(cObjProps.Name, null)))
                        {
                            int NoOfRecordRead = 0;
                            while (cBuffTable.Advance())
                            {
                                if (parStatusControl != null)
                                    parStatusControl.ReportStage(new ProgressStage(NoOfRecordRead, NoOfRecord, null));
                                ColumnAssignmentList t_dbFields = new ColumnAssignmentList();
                                foreach (ColumnDefinition cDbField in cBuffTable.GetColumns())
                                {
                                    // A null in a column that is not nullable but has a default is
                                    // replaced by that default. Nullable columns and columns
                                    // without a default keep the null.
                                    ConstantValue cVal = new ConstantValue(cBuffTable[cDbField.Name], cDbField.Table);
                                    if (cVal.Value == null && !cDbField.Expression.IsNullable &&
                                        cDbField.Expression.DefaultValue != null)
                                        cVal = new ConstantValue(cDbField.Expression.DefaultValue, cDbField.Table);

                                    t_dbFields.Add(new ColumnAssignment(cDbField.Name, cVal));
                                }
                                parDest.Primary.ExecuteNonQuery(new InsertStatement(new TableIdentifier(cObjProps.Name), t_dbFields));
                                NoOfRecordRead++;
                            } /// while end
                        } /// using end
                        // Waits 200 ms after each copied object, so copying 10 tables adds at
                        // least 2 seconds.
                        System.Threading.Thread.Sleep(200);

                        if (parStatusControl != null)
                            parStatusControl.Root();
                    } /// foreach end
                    // Release runs only when every object copied without an exception. On an
                    // exception, the using block disposes the handle without it.
                    aEventListener.Release();
                }
            } /// using end
        }

        /// <summary>
        /// Every session except parExcept is marked so that its Jet connection is closed and
        /// reopened before its next operation. The loop runs under the same lock as GetConnection.
        /// </summary>
        internal void CloseOtherConnections(DbSession parExcept)
        {
            lock (connections)
                foreach (DbSession cSQLConn in connections)
                    if (cSQLConn != parExcept)
                        cSQLConn.MarkForReopen();
        }

        protected virtual void ReleaseResources(bool parDisposing)
        {
            // The primary session is in the list too, so its connection is disposed along with the
            // rest.
            if (parDisposing)
                foreach (DbSession cSQLConn in connections)
                  cSQLConn.connection.Dispose();
        }

        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Kopyalama durumunu denetleyen toolstrip'te yapılması gereken güncellemeyi hesaplar
        /// </summary>
        private static string FormatStageLabel(ProgressStageList cCopyStatusManager)
        {
            // Index 0 is read as the current stage and index 1 as the one before. The structure
            // stage gets a fixed text; otherwise a missing previous stage picks the first template
            // and a present one picks the second.
            ProgressStage cArgs      = cCopyStatusManager.GetAt(0);
            ProgressStage cArgsPrev = cCopyStatusManager.GetAt(1);

            if (cArgs.GetLabel() == StringTable.GetText187())
                return Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetText191());

            if (cArgsPrev == null)
                return Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetText192(), cArgs.GetLabel());

            return Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetText193(), cArgs.GetLabel());
        }
        /// <summary>
        /// Kopyalama durumunu denetleyen toolstrip'te yapılması gereken güncellemeyi hesaplar
        /// </summary>
        private static string FormatStageDetail(ProgressStageList cCopyStatusManager)
        {
            // Without a stage at index 1 the text is StringTable.GetText7; otherwise GetStart and
            // GetWeight of that stage fill the template.
            ProgressStage cArgsPrev = cCopyStatusManager.GetAt(1);
            if (cArgsPrev == null)
                return StringTable.GetText7();
            return Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetText194(), cArgsPrev.GetStart(), cArgsPrev.GetWeight());
        }
        #endregion
    }
}
