/*
 * Runs parsed SQL statements over one provider connection owned by a DatabaseManager context. Each
 * statement is rewritten against the context's schema under the schema reader lock. CreateCommands
 * then turns it into parameterized commands, and ExecuteWithRetry runs them, reconnecting once
 * after a dropped connection. Nested transactions share one provider transaction through a level
 * counter, and State moves between Second (idle), Third (in a transaction) and First (disposed).
 * DataTables built by LoadTable, QueryTable or ReadDataTable carry their session and column
 * definitions in ExtendedProperties. SaveTable and SaveChanges read these back to write deletes,
 * updates and inserts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Text;

using App.Storage.Xml;
using Expressions;
using Reporting;
using Sql;
using StorageException = DataAccess.FormattedException;

namespace DataAccess
{
    public class DbSession : IDisposable
    {
        private enum ConnectionMode
        {
            Standard,
            Pooled,
            Isolated,
        }

        private Tracer tracer = new Tracer("DBConnection", false);
        /// <summary>
        /// The provider connection passed to the constructor. It may be opened by OpenConnection,
        /// EnsureConnection or ExecuteWithRetry, and on Jet it is closed by
        /// ReleasePooledConnection, CloseIfIdle or EnsureConnection.
        /// </summary>
        internal IDbConnection connection;
        /// <summary>
        /// Set by MarkForReopen. On Jet, EnsureConnection closes and reopens a flagged open
        /// connection before the next idle operation and clears the flag. ReleaseResources closes
        /// the connection only while the flag is set.
        /// </summary>
        internal bool reopenPending = false;
        private string name;
        private bool isDefault;
        /// <summary>
        /// The single provider transaction shared by all nesting levels. It is created only when
        /// the level goes from 0 to 1, and CreateCommands attaches it to every command built while
        /// it is set.
        /// </summary>
        private IDbTransaction transaction = null;
        /// <summary>
        /// Nesting depth of BeginTransaction calls. Only the outermost Commit or Rollback reaches
        /// the provider. For example, Begin, Begin, Commit leaves the level at 1 with nothing
        /// committed yet, and a following Commit brings it to 0 and commits.
        /// </summary>
        private int transactionLevel = 0;
        private DatabaseManager context;
        /// <summary>
        /// Second after construction and after the outermost commit or rollback, Third while a
        /// transaction is open, First after Dispose. CheckState accepts only Second and Third.
        /// </summary>
        private ItemState state;

        /// <summary>
        /// The connection is only stored here and is not opened. State starts as Second, so
        /// CheckState passes at once, including for the setup statements OpenConnection runs.
        /// </summary>
        internal DbSession(string p_strName, IDbConnection p_connection, DatabaseManager dbLib, bool p_Default)
        {
            connection = p_connection;
            Context = dbLib;
            ConnectionName = p_strName;
            State = ItemState.Second;
            isDefault = p_Default;
        }

        public string ConnectionName
        {
            get { return name; }
            internal set { name = value; }
        }

        public DatabaseManager Context
        {
            get { return context; }
            private set { context = value; }
        }

        public ConnectionSettings Settings
        {
            get { return Context.Options; }
        }

        public DatabaseSchema TableMap
        {
            get { return Context.Schema; }
        }

        /// <summary>
        /// Returns 255 for every ProviderKind, including kinds not listed in the switch.
        /// </summary>
        public int MaxIdentifierLength
        {
            get
            {
                switch (this.ProviderKind)
                {
                    case ProviderKind.RenlazaProvider:
                    case ProviderKind.MsJetProvider:
                    case ProviderKind.MsSqlProvider:
                    case ProviderKind.PostgreSqlProvider:
                    case ProviderKind.MySqlProvider:
                    case ProviderKind.OracleProvider:
                        return 255;
                    default:
                        return 255;
                }
            }
        }

        /// <summary>
        /// ProviderKind reads Settings.SqlDialect, while Dialect below reads Settings.ProviderType.
        /// Provider branches in this class test one or the other, so check which one a branch uses.
        /// </summary>
        public ProviderKind ProviderKind
        {
            get { return this.Settings.SqlDialect; }
        }

        public DatabaseProvider Dialect
        {
            get { return this.Settings.ProviderType; }
        }

        public ItemState State
        {
            get { return state; }
            private set { state = value; }
        }

        /// <summary>
        /// Only sets the flag. The actual close happens later, in EnsureConnection or CloseIfIdle
        /// (on Jet only) or in ReleaseResources.
        /// </summary>
        public void MarkForReopen()
        {
            reopenPending = true;
        }

        /// <summary>
        /// The context's schema-driven rewriter. RewriteStatementWithFilter clones it on each call,
        /// so this shared instance is never used to rewrite directly.
        /// </summary>
        private QueryRewriter Rewriter
        {
            get { return Context.DataSet; }
        }

        /// <summary>
        /// The finalizer passes false, so ReleaseResources does nothing on this path. The
        /// connection and transaction are never touched from the finalizer thread.
        /// </summary>
        ~DbSession()
        {
            this.ReleaseResources(false);
        }

        /// <summary>
        /// Guards every operation that needs a live session. Once Dispose sets State to First,
        /// every later call that passes through here throws a StorageException naming the
        /// connection and its state.
        /// </summary>
        private void CheckState()
        {
            if (this.State != ItemState.Second
                && this.State != ItemState.Third)
            {
                throw new StorageException(StringTable.GetText90(), this.ConnectionName, this.State.ToString());
            }
        }

        /// <summary>
        /// Открыть неявную транзакцию, завершить ее можно с помощью Commit или Rollback
        /// </summary>
        public void BeginTransaction()
        {
            // When Dialect is the enum's zero value, all three transaction methods return at once,
            // so nesting is not counted for that provider either.
            if (this.Dialect == 0) return;

            tracer.Enter(StringTable.GetText91());

            // Runs before the transaction starts, so a Jet connection flagged for reopen is cycled
            // before the new transaction binds to it.
            EnsureConnection();

            // Debug logging throughout this class runs only once a Logger singleton has been
            // created.
            if (Singleton<Logger>.IsCreated)
            {
                Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText92(), this.ConnectionName, transactionLevel);
            }

            try
            {
                // Runs inside ExecuteWithRetry, so a closed connection is opened first at level 0.
                // A DbException from a dropped connection gets one reconnect and retry.
                // transactionLevel rises only after BeginTransaction returns, so a failure leaves
                // the counter unchanged.
                Producer<object> beginTransaction = delegate
                {
                    CheckState();
                    if (transactionLevel == 0)
                    {
                        this.State = ItemState.Third;
                        transaction = connection.BeginTransaction();
                    }
                    transactionLevel++;
                    return null;
                };

                ExecuteWithRetry(beginTransaction);
            }
            catch (Exception e)
            {
                tracer.Exit(StringTable.GetText93());
                throw new StorageException(StringTable.GetText94(), e);
            }
        }

        /// <summary>
        /// Завершить открытую транзакцию.
        /// </summary>
        public void CommitTransaction()
        {
            if (this.Dialect == 0)
                return;

            CheckState();
            if (Singleton<Logger>.IsCreated)
            {
                // Logs the nesting level that will remain after this commit.
                Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText95(), this.ConnectionName, transactionLevel - 1);
            }

            try
            {
                // The counter drops before the commit is tried. If Commit throws at the outermost
                // level, the failed transaction is disposed and the field cleared in the catch.
                transactionLevel--;
                if (transactionLevel == 0)
                {
                    // Only the outermost commit writes to the database. Inner commits only lower
                    // the counter.
                    transaction.Commit();
                    //parallel trasaction can try to abort;
                    transaction.Dispose();
                    transaction = null; //avoid double release from parallelle transaction

                    this.State = ItemState.Second;

                    ReleasePooledConnection();
                }
            }
            catch (Exception e)
            {
                if (transactionLevel == 0 && transaction != null)
                {
                    transaction.Dispose();
                    transaction = null;
                    this.State = ItemState.Second;
                }
                tracer.Exit(StringTable.GetText96());
                throw new StorageException(StringTable.GetText97(), e);
            }
            tracer.Exit(StringTable.GetText98());
        }

        /// <summary>
        /// Выход с текущего уровня транзакции без записи в БД
        /// </summary>
        public void RollbackTransaction()
        {
            if (this.Dialect == 0)
                return;

            CheckState();
            try
            {
                if (Singleton<Logger>.IsCreated)
                {
                    Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText99(), this.ConnectionName);
                }

                transactionLevel--;
                if (transactionLevel == 0)
                {
                    // As with commit, only the outermost rollback reaches the provider. An inner
                    // rollback only lowers the counter, so the work done under it is still
                    // committed if the outer level later commits.
                    transaction.Rollback();
                    //parallel trasaction can try to abort;
                    transaction.Dispose();
                    transaction = null; //avoid double release from parallel transaction

                    this.State = ItemState.Second;
                }
            }
            catch (Exception e)
            {
                tracer.Exit(StringTable.GetText100());
                throw new StorageException(StringTable.GetText101(), e);
            }
            tracer.Exit(StringTable.GetText102());
        }

        /// <summary>
        /// Works only when Dialect is OleDbProvider, where it returns the OLE DB schema rowset for
        /// the given GUID and restrictions. Every other provider gets null. EnsureConnection acts
        /// only on Jet, so other OLE DB sessions need an already open connection.
        /// </summary>
        public DataTable GetSchema(Guid p_schema, object[] p_restrictions)
        {
            CheckState();

            using (tracer.Scope(StringTable.GetText103()))
            {
                if (this.Dialect == DatabaseProvider.OleDbProvider)
                {
                    EnsureConnection();
                    return ((OleDbConnection)connection).GetOleDbSchemaTable(p_schema, p_restrictions);
                }
                return null;
            }
        }

        /// <summary>
        /// Builds parameterized SQL generation options for the session's ProviderKind, adding
        /// CompactSyntax for the compact provider. Each call returns a new object, so the
        /// SqlValueParameters that one ToSql call collects belong only to that call.
        /// </summary>
        private SqlOptions CreateSqlOptions()
        {
            ParseOptions p_SqlGenerationOption = ParseOptions.Default;
            if (this.Dialect == DatabaseProvider.MsSqlCompactProvider)
            {
                p_SqlGenerationOption |=
                    ParseOptions.CompactSyntax;
            }
            return new SqlOptions(this.ProviderKind, p_SqlGenerationOption) { UseParameter = true };
        }

        /// <summary>
        /// Used by the scalar and reader paths, which need exactly one SQL text. A statement whose
        /// SQL splits into several pieces, or into none, throws here.
        /// </summary>
        private IDbCommand CreateCommand(Statement p_SqlRootNode)
        {
            IDbCommand[] cmds = CreateCommands(p_SqlRootNode);
            if (cmds.Length != 1)
            {
                throw new StorageException(StringTable.GetText104());
            }

            return cmds[0];
        }

        /// <summary>
        /// ToSql fills options.SqlValueParameters while it produces the text, and the text may hold
        /// several statements separated by NUL characters. Each piece becomes one command, and
        /// every command receives the full parameter set of the whole statement. An empty piece
        /// leaves a null slot. For example, "A\0\0B" yields three entries with a null in the
        /// middle, which ExecuteNonQuery skips.
        /// </summary>
        private IDbCommand[] CreateCommands(Statement p_SqlRootNode)
        {
            CheckState();

            SqlOptions options = CreateSqlOptions();
            options.UseParameter = true;
            string[] sqls = p_SqlRootNode.ToSql(options).Split('\0');

            List<IDbCommand> cmds = new List<IDbCommand>();
            foreach (string sql in sqls)
            {
                // Builds a log line with the SQL text and up to 21 characters of each parameter
                // value. It runs only when a Logger exists and does not change the commands built
                // below.
                if (Singleton<Logger>.IsCreated)
                {
                    #region Для отладки
                    StringBuilder debugMessage = new StringBuilder();
                    debugMessage.Append(this.ConnectionName).Append(StringTable.GetText105()).Append(sql);
                    if (options.UseParameter && options.SqlValueParameters.Count > 0)
                    {
                        debugMessage.Append(StringTable.GetText106());
                        // Despite its name, isFirst turns true after the first parameter, so the
                        // separator is written before every parameter except the first.
                        bool isFirst = false;
                        foreach (KeyValuePair<string, object> pValue in options.SqlValueParameters)
                        {
                            if (isFirst)
                            {
                                debugMessage.Append(StringTable.GetText17());
                            }
                            else
                            {
                                isFirst = true;
                            }

                            ConstantValue sqlValue = new ConstantValue(pValue.Value, ConstantValue.GetDataType(pValue.Value.GetType()));

                            string sqlValueStr;
                            // Binary values over 256 bytes are replaced by a fixed text, text
                            // values are shown raw, and all other values are rendered as SQL
                            // literals. The result is then cut to 21 characters plus a suffix, so
                            // a 30-character string shows only its first 21.
                            if (sqlValue.Type == ColumnDataType.BinaryType
                                && ((byte[])sqlValue.Value).Length > 256)
                            {
                                sqlValueStr = StringTable.GetText107();
                            }
                            else if (QueryFactory.IsTextType(sqlValue.DataType)
                                && sqlValue.Value != null)
                            {
                                sqlValueStr = (string)sqlValue.Value;
                            }
                            else
                            {
                                sqlValueStr = ((SqlNode)sqlValue).ToSql(SqlOptions.CreateDefault());
                            }
                            if (sqlValueStr.Length > 21)
                            {
                                sqlValueStr = sqlValueStr.Substring(0, 21) + StringTable.GetText108();
                            }
                            debugMessage.Append(StringTable.GetText109()).Append(pValue.Key).Append(StringTable.GetText110()).Append(sqlValueStr);
                        }
                        debugMessage.Append(StringTable.GetText85());
                    }
                    Singleton<Logger>.GetInstance().LogError(debugMessage.ToString());
                    #endregion
                }

                IDbCommand cmd = null;
                // An empty piece, such as one after a trailing separator, creates no command, but
                // a null is still added so positions line up with the pieces.
                if (sql.Length > 0)
                {
                    cmd = connection.CreateCommand();
                    cmd.CommandText = sql;
                    foreach (KeyValuePair<string, object> pValue in options.SqlValueParameters)
                    {
                        string pName = null;
                        // The parameter name depends on Dialect. The providers in the first case
                        // get one prefix, MySqlDatabaseProvider gets another,
                        // OracleDatabaseProvider gets the bare key, and any provider not listed
                        // leaves pName null.
                        switch (this.Dialect)
                        {
                            case DatabaseProvider.VistaDbProvider:
                            case DatabaseProvider.MsSqlCeProvider:
                            case DatabaseProvider.MsSqlCompactProvider:
                            case DatabaseProvider.OleDbProvider:
                            case DatabaseProvider.NpgsqlProvider:
                                pName = StringTable.GetText109() + pValue.Key;
                                break;
                            case DatabaseProvider.MySqlDatabaseProvider:
                                pName = StringTable.GetText111() + pValue.Key;
                                break;
                            case DatabaseProvider.OracleDatabaseProvider:
                                pName = StringTable.GetText112();
                                pName = pValue.Key;
                                break;
                        }

                        IDbDataParameter p = cmd.CreateParameter();
                        p.ParameterName = pName;
                        p.Value = pValue.Value;
                        p.Direction = ParameterDirection.Input;
                        cmd.Parameters.Add(p);
                    }

                    // Commands built while a transaction is open are enlisted in it, so they run
                    // inside the session's current transaction.
                    if (transaction != null)
                    {
                        cmd.Transaction = transaction;
                    }
                }

                cmds.Add(cmd);
            }

            return cmds.ToArray();
        }

        /// <summary>
        /// On Jet only, and only when no transaction is open, closes this connection and asks the
        /// context to close its other connections. It is called after ExecuteScalar2, after
        /// ExecuteNonQuery and after the outermost commit, so Jet connections do not stay open
        /// between operations. The next operation reopens through EnsureConnection.
        /// </summary>
        private void ReleasePooledConnection()
        {
            if (this.Settings.SqlDialect ==
                ProviderKind.MsJetProvider
                && transactionLevel == 0)
            {
                connection.Close();
                Context.CloseOtherConnections(this);
            }
        }

        /// <summary>
        /// Throws if the connection is already open, so each session must be opened only once.
        /// Right after opening, OracleProvider (tested by SqlDialect) and MySqlDatabaseProvider and
        /// NpgsqlProvider (tested by ProviderType) each run a setup statement through
        /// ExecuteNonQuery. That works because State is already Second.
        /// </summary>
        internal void OpenConnection()
        {
            if (connection.State == ConnectionState.Open)
            {
                throw new StorageException(StringTable.GetText113());
            }

            connection.Open();

            if (this.Settings.SqlDialect ==
                ProviderKind.OracleProvider)
            {
                this.ExecuteNonQuery(
                    new TextStatement(StringTable.GetText114()));
            }

            if (this.Settings.ProviderType ==
                DatabaseProvider.MySqlDatabaseProvider)
            {
                this.ExecuteNonQuery(
                    new TextStatement(StringTable.GetText115()));
            }

            if (this.Settings.ProviderType ==
                DatabaseProvider.NpgsqlProvider)
            {
                this.ExecuteNonQuery(
                    new TextStatement(StringTable.GetText116()));
            }
        }

        /// <summary>
        /// Closes a Jet connection that MarkForReopen marked, as long as no transaction is
        /// running.
        /// </summary>
        public void CloseIfIdle()
        {
            // Unlike EnsureConnection, this does not reopen the connection or clear reopenPending.
            // The next EnsureConnection therefore finds the connection closed, clears the flag and
            // opens it.
            if (this.Settings.SqlDialect ==
                ProviderKind.MsJetProvider
                && reopenPending
                && transactionLevel == 0
                && connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Jet only. A connection that MarkForReopen marked is closed and reopened before the next
        /// operation outside a transaction. Reopening also clears reopenPending, so the next call
        /// does not cycle the connection again.
        /// </summary>
        private void EnsureConnection()
        {
            if (this.Settings.SqlDialect ==
                ProviderKind.MsJetProvider)
            {
                if (reopenPending && transactionLevel == 0
                    && connection.State == ConnectionState.Open)
                {
                    connection.Close();
                }

                // This branch also covers a connection that was never opened or was closed by
                // ReleasePooledConnection, so on Jet every operation starts with an open
                // connection. Other providers rely on ExecuteWithRetry to open a closed
                // connection.
                if (connection.State == ConnectionState.Closed)
                {
                    reopenPending = false;
                    connection.Open();
                }
            }
        }

        /// <summary>
        /// Выполняет команды SELECT и возвращает скалярное значение
        /// </summary>
        /// <returns>Результат последней команды</returns>
        public object ExecuteScalar2(SqlNode p_Expression)
        {
            using (tracer.Scope(StringTable.GetText117()))
            {
                EnsureConnection();

                // A single node is wrapped in a one-item block so that single statements and
                // blocks take the same loop.
                StatementBlock expressiones = p_Expression as StatementBlock;
                if (expressiones == null)
                {
                    expressiones = new StatementBlock();
                    expressiones.Append(p_Expression);
                }

                // Each statement runs in turn and only the last result is kept. A block of three
                // SELECTs returns the scalar of the third, and an empty block returns null.
                object result = null;

                foreach (Statement expression in expressiones)
                {
                    // Only SELECT and raw text statements are accepted. A block that mixes in an
                    // UPDATE throws when it reaches that statement, after the earlier SELECTs have
                    // already run.
                    if (!(expression is SelectStatement) && !(expression is TextStatement))
                    {
                        throw new StorageException(StringTable.GetText118());
                    }

                    // The rewrite happens outside the retry delegate. A retry therefore builds a
                    // new command from the same rewritten statement without rewriting it again.
                    Statement statement = this.RewriteStatement(expression);

                    Producer<object> executeScalar = delegate
                    {
                        return CreateCommand(statement).ExecuteScalar();
                    };

                    result = ExecuteWithRetry(executeScalar);
                }

                ReleasePooledConnection();

                return result;
            }
        }

        /// <summary>
        /// Выполняет INSERT UPDATE DELETE запрос к базе данных
        /// </summary>
        /// <param name="p_StrSQL">Строка SQL</param>
        /// <returns>Количество затронутых записей таблиц</returns>
        public int ExecuteNonQuery(string p_StrSQL)
        {
            // Parses the text into a statement block and runs it through the node overload. Parse
            // errors surface before any connection work starts.
            SqlStatementParser parser = new SqlStatementParser();
            parser.Parse(p_StrSQL);
            return ExecuteNonQuery(parser.SqlRootNode);
        }

        /// <summary>
        /// Обновляет кэш схемы после выполнения запроса
        /// </summary>
        private void UpdateSchemaCache(Statement p_Statement)
        {
            // Keeps the cached schema in step with executed statements. Create, FromClause, view
            // and merge nodes repopulate the map, with true passed for FromClause and merge nodes
            // and false for the rest. Independently, a statement that implements ISpecifiedNode
            // resets its table's cached entry, so one statement can trigger both steps.
            SqlCreateNode createNode = p_Statement as SqlCreateNode;
            FromClause fromClause = p_Statement as FromClause;
            ISpecifiedNode specifiedNode = p_Statement as ISpecifiedNode;
            CreateViewStatement createView = p_Statement as CreateViewStatement;
            ViewReference viewReference = p_Statement as ViewReference;
            SqlMergeNode mergeNode = p_Statement as SqlMergeNode;

            if (createNode != null
                || fromClause != null
                || createView != null
                || viewReference != null
                || mergeNode != null)
            {
                if (fromClause != null
                    || mergeNode != null)
                {
                    this.TableMap.PopulateLocked(true);
                }
                else
                {
                    this.TableMap.PopulateLocked(false);
                }
            }

            if (specifiedNode != null)
            {
                this.TableMap.ResetTable(specifiedNode.Table.TableName);
            }
        }

        /// <summary>
        /// Выполняет INSERT UPDATE DELETE запрос к базе данных
        /// </summary>
        /// <returns>Количество обработанных записей</returns>
        public int ExecuteNonQuery(SqlNode p_SqlRootNode)
        {
            using (tracer.Scope(StringTable.GetText119()))
            {
                EnsureConnection();

                StatementBlock expressiones = p_SqlRootNode as StatementBlock;
                if (expressiones == null)
                {
                    expressiones = new StatementBlock();
                    expressiones.Append(p_SqlRootNode);
                }

                // Holds the affected-row count of the last command executed, not a sum. Two
                // updates touching 3 and 5 rows return 5.
                int result = 0;


                foreach (Statement cNode in expressiones)
                {
                    Statement expression = this.RewriteStatement(cNode);
                    // Проверка входных параметров не нужна, проверка происходит в функции создания строки запроса  raw SQL
                    try
                    {
                        // Command creation sits inside the try, so SQL generation errors also get
                        // the literal SQL attached below.
                        IDbCommand[] commands = CreateCommands(expression);

                        for (int i = 0; i < commands.Length; i++)
                        {
                            IDbCommand cmd = commands[i];
                            // Null slots come from empty SQL pieces in CreateCommands.
                            if (cmd == null)
                            {
                                continue;
                            }
                            // The delegate captures the cmd declared inside the loop, so a retry
                            // reruns that same command object.
                            Producer<object> executeNonQuery = delegate
                            {
                                return cmd.ExecuteNonQuery();
                            };
                            result = (int)ExecuteWithRetry(executeNonQuery);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Regenerates the SQL with values inlined as literals, logs it and stores
                        // it in ex.Data under a fixed key. The original exception is then rethrown
                        // with its stack trace intact.
                        SqlOptions options = CreateSqlOptions();
                        options.UseParameter = false;
                        string sql = expression.ToSql(options);
                        if (Singleton<Logger>.IsCreated)
                        {
                            Singleton<Logger>.GetInstance().LogInfo(StringTable.GetText120(), sql);
                        }

                        ex.Data[StringTable.GetText20()] = sql;
                        throw;
                    }

                    // The schema cache is updated only after all commands of this statement
                    // succeed. A failure skips the update for this statement and all later ones.
                    this.UpdateSchemaCache(expression);
                }

                // Not reached when an exception propagates, so after a failed statement a Jet
                // connection is left open until the next EnsureConnection or close.
                ReleasePooledConnection();

                return result;
            }
        }

        /// <summary>
        /// Выполняет команду SELECT по строке
        /// </summary>
        /// <param name="p_StrSQL">Строка SQL</param>
        /// <returns><see cref="IRowValues">IRowValues</see></returns>
        public IRowValues QueryReader(string p_StrSQL)
        {
            SqlStatementParser parser = new SqlStatementParser();
            parser.Parse(p_StrSQL);
            StatementBlock block = parser.SqlRootNode;
            // Accepts exactly one statement, and it must be a SELECT. Raw text statements, which
            // the node overload accepts, are rejected here.
            if (block.Count != 1)
            {
                throw new StorageException(StringTable.GetText121());
            }
            else if (!(block[0] is SelectStatement))
            {
                throw new StorageException(StringTable.GetText122());
            }
            else
            {
                return this.QueryReader(block[0]);
            }
        }

        /// <summary>
        /// Выполняет команду SELECT по выражению
        /// </summary>
        /// <param name="p_SqlRootNode">Выражение</param>
        /// <returns><see cref="IRowValues">IRowValues</see></returns>
        public IRowValues QueryReader(
            Statement p_SqlRootNode)
        {
            IRowValues result = this.QueryReaderCore(p_SqlRootNode, null);
            return result;
        }

        /// <summary>
        /// Выполняет команду SELECT по выражению в xml
        /// </summary>
        /// <param name="p_SqlRootNode">Выражение</param>
        /// <returns><see cref="IRowValues">IRowValues</see></returns>
        public IRowValues QueryReaderCore(Statement p_SqlRootNode, ColumnDefinitionCollection p_OutputColumns)
        {
            // Set by the reader's close callback. It stops the catch below from exiting the tracer
            // a second time.
            bool isClosed = false;
            if (p_SqlRootNode == null)
            {
                throw new ArgumentNullException(StringTable.GetText123());
            }

            // The tracer entered here stays open after a successful return. It is exited when the
            // returned reader closes, or in the catch if setup fails.
            tracer.Enter(StringTable.GetText124());
            try
            {
                EnsureConnection();

                SelectStatement cRawSelect = p_SqlRootNode as SelectStatement;
                if (cRawSelect == null
                    && !(p_SqlRootNode is TextStatement))
                {
                    throw new StorageException(StringTable.GetText125());
                }

                ColumnDefinitionCollection outputColumns = p_OutputColumns;
                // When the caller supplies output columns, the statement runs exactly as given.
                // Otherwise it is rewritten and the rewriter supplies the column definitions the
                // reader needs.
                Statement SqlRootNode = outputColumns != null
                    ? p_SqlRootNode
                    : this.RewriteStatementWithFilter(p_SqlRootNode, out outputColumns);

                // Runs through ExecuteWithRetry, so a dropped idle connection gets one reconnect
                // before the reader opens.
                Producer<object> executeReader = delegate
                {
                    return CreateCommand(SqlRootNode).ExecuteReader();
                };
                IDataReader reader;
                try
                {
                    reader = (IDataReader)ExecuteWithRetry(executeReader);
                }
                catch (Exception ex)
                {
                    // On failure, the SQL with values inlined is attached to ex.Data. The log
                    // lists the original statement, the executed SQL and the error message before
                    // the exception is rethrown.
                    SqlOptions options = CreateSqlOptions();
                    options.UseParameter = false;
                    string sql = SqlRootNode.ToSql(options);
                    ex.Data[StringTable.GetText20()] = sql;
                    if (Singleton<Logger>.IsCreated)
                    {
                        StringBuilder debugMessage = new StringBuilder();
                        debugMessage.Append(StringTable.GetText126()).AppendLine(p_SqlRootNode.ToSql(SqlOptions.CreateDefault()));
                        debugMessage.Append(StringTable.GetText127()).AppendLine(sql);
                        debugMessage.Append(StringTable.GetText128()).AppendLine(ex.Message);
                        Singleton<Logger>.GetInstance().LogInfo(debugMessage.ToString());
                    }

                    throw;
                };

                Callback onClose = delegate
                {
                    isClosed = true;
                    tracer.Exit(StringTable.GetText124());
                };
                // Only a SelectStatement with Transpose set gets a TransposedDataReader, and text
                // statements always get a SmartDataReader. Both receive this session and the
                // onClose callback. The caller owns the reader and must dispose it, as QueryTable
                // does in its finally.
                if (cRawSelect != null
                    && cRawSelect.Transpose)
                {
                    return new TransposedDataReader(reader, outputColumns, this, onClose);
                }
                else
                {
                    return new SmartDataReader(reader, outputColumns, this, onClose);
                }
            }
            catch
            {
                if (!isClosed)
                {
                    tracer.Exit(StringTable.GetText129());
                }
                throw;
            }
        }

        /// <summary>
        /// Создает пустую таблицу по описанию таблицы из схемы
        /// </summary>
        /// <param name="p_strTable">Имя таблицы</param>
        /// <returns>DataTable</returns>
        public DataTable LoadTable(string p_strTable)
        {
            // Builds an empty DataTable shaped after the schema table, with no query. Each
            // definition keeps the schema column in Expression, its data type in Table and the
            // schema table in Operator. SaveChanges later reads Operator to find the target table.
            // Primary-key columns get IsOptional set.
            ColumnDefinitionCollection columns = new ColumnDefinitionCollection();
            TableSchema table = this.TableMap.Tables.Find(
                this.TableMap.GetTableName(p_strTable));

            foreach (App.Storage.Xml.ColumnDefinition schemaColumn in table.Columns)
            {
                Expressions.ColumnDefinition column = new Expressions.ColumnDefinition();
                column.Name = schemaColumn.Name;
                column.Table = schemaColumn.ColumnType;
                column.Expression = schemaColumn;
                column.Operator = table;
                if (table.PrimaryIndex != null)
                {
                    column.IsOptional = table.PrimaryIndex.Columns.Contains(schemaColumn.Name);
                }
                columns.Add(column);
            }

            return CreateDataTable(columns, this);
        }

        /// <summary>
        /// Выполняет команду SELECT по строке  SQL
        /// </summary>
        /// <param name="p_SqlRawSelect">Строка SQL</param>
        /// <returns>DataTable</returns>
        public DataTable QueryTable(string p_SqlRawSelect)
        {
            SqlStatementParser parser = new SqlStatementParser();
            parser.Parse(p_SqlRawSelect);
            return this.QueryTable(parser.SqlRootNode);

        }

        /// <summary>
        /// Выполняет команду SELECT по выражению
        /// </summary>
        /// <param name="p_SqlRootNode">Выражение</param>
        /// <returns>DataTable</returns>
        public DataTable QueryTable(SqlNode p_SqlRootNode)
        {
            using (tracer.Scope(StringTable.GetText130()))
            {
                StatementBlock expressiones = p_SqlRootNode as StatementBlock;
                if (expressiones == null)
                {
                    expressiones = new StatementBlock();
                    expressiones.Append(p_SqlRootNode);
                }

                DataTable datatable = null;
                // Each statement is read into a new table and only the last table is returned, so
                // an empty block returns null. The reader is disposed even when the conversion
                // throws.
                foreach (Statement SqlRootNode in expressiones)
                {    
                    // Проверка входных параметров не нужна, проверка происходит в функции создания строки запроса  raw SQL
                    IRowValues reader = this.QueryReader(SqlRootNode);
                    try
                    {
                        datatable = this.ToDataTable(reader);

                    }
                    finally
                    {
                        if (reader != null)
                        {
                            reader.Dispose();
                        }
                    }

                }
                return datatable;
            }
        }

        /// <summary>
        /// Заполнение таблицы из IRowValues
        /// </summary>
        /// <param name="p_reader">IRowValues</param>
        /// <returns>DataTable</returns>
        public DataTable ToDataTable(IRowValues p_reader)
        {
            return ReadDataTable(p_reader, this);
        }

        #region Query execution
        /// <summary>
        /// Runs the action, opening a closed connection first when no transaction is open. On a
        /// DbException it retries once, and only if the connection is no longer open and no
        /// transaction is active. In that case it closes the connection quietly, reopens it and
        /// loops. Other exception types pass straight through. The reopen at the bottom sits
        /// outside the try, so a failed reconnect escapes with its own exception.
        /// </summary>
        private object ExecuteWithRetry(Producer<object> p_action)
        {
            bool canRetry = true;
            while (true)
            {
                try
                {
                    if (connection.State == ConnectionState.Closed
                        && transactionLevel == 0)
                    {
                        connection.Open();
                    }
                    return p_action();
                }
                catch (DbException _e)
                {
                    Singleton<Logger>.GetInstance().LogInfo(StringTable.GetText131(), this.ConnectionName, _e.ToString());

                    // An open connection means the command itself failed, so retrying would only
                    // repeat the error. Inside a transaction a fresh connection would not carry
                    // that transaction. Both cases rethrow at once.
                    if (connection.State == ConnectionState.Open
                        || transactionLevel != 0)
                    {
                        throw;
                    }

                    if (!canRetry)
                    {
                        throw;
                    }

                    // Cleared before reconnecting, so a second DbException after the reopen is
                    // rethrown rather than looping.
                    canRetry = false;
                    try
                    {
                        if (connection.State != ConnectionState.Closed)
                        {
                            connection.Close();
                        }
                    }
                    catch { }
                    connection.Open();
                }
            }
        }

        /// <summary>
        /// Builds the columns from their definitions, using the invariant culture. The table stores
        /// the session under typeof(DbSession), and each DataColumn stores its definition, and
        /// SaveTable and SaveChanges read both back. The definition's Table holds the data type
        /// that maps to the CLR type. Defaults come from the schema column when Expression is set,
        /// and string columns are capped at 255 characters.
        /// </summary>
        internal static DataTable CreateDataTable(ColumnDefinitionCollection p_columns, DbSession p_connection)
        {
            DataTable dataTable = new DataTable();
            dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;

            if (
                p_connection != null)
            {
                dataTable.ExtendedProperties[typeof(DbSession)] = p_connection;
            }

            foreach (Expressions.ColumnDefinition column in p_columns)
            {
                DataColumn dataColumn = dataTable.Columns.Add(column.Name, ConstantValue.GetClrType(column.Table));
                if (column.Expression != null
                    && column.Expression.DefaultValue != null)
                {
                    dataColumn.DefaultValue = ConstantValue.Convert(column.Expression.DefaultValue, column.Table, null);
                }

                dataColumn.ExtendedProperties.Add(typeof(Expressions.ColumnDefinition), column);
                if (column.Table == ColumnDataType.StringType)
                {
                    dataColumn.MaxLength = 255;
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Заполнение таблицы из IRowValues
        /// </summary>
        /// <param name="p_reader">IRowValues</param>
        /// <param name="p_connection">DbSession</param>
        /// <returns>DataTable</returns>
        public
            static
            DataTable ReadDataTable(IRowValues p_reader, DbSession p_connection)
        {
            // Loads every row with notifications and constraints suspended, then closes the
            // reader. AcceptChanges marks the loaded rows Unchanged, so only later edits show up
            // in GetChanges for SaveChanges. Null values are stored as DBNull.
            DataTable dataTable = CreateDataTable(p_reader.GetColumns(), p_connection);
            dataTable.BeginLoadData();
            while (p_reader.Advance())
            {
                DataRow dataRow = dataTable.NewRow();
                foreach (System.Collections.Generic.KeyValuePair<string, object> i in p_reader)
                {
                    dataRow[i.Key] = i.Value != null ? i.Value : DBNull.Value;
                }
                dataTable.Rows.Add(dataRow);
            }
            p_reader.Close();
            dataTable.AcceptChanges();
            dataTable.EndLoadData();
            return dataTable;
        }

        /// <summary>
        /// Builds an AND chain of column = original value for the primary-key columns, or for every
        /// schema column when the table has no primary index. Key (A, B) gives (A = a0) AND (B =
        /// b0). Original values let a modified key still find its old row, and they are the only
        /// version a deleted row has. A key column missing from the DataTable throws, while a
        /// missing non-key column is skipped.
        /// </summary>
        private static SqlCondition BuildKeyCondition(DataRow dataRow, TableSchema p_dbTable)
        {
            SqlCondition p_SqlWhere = null;
            foreach (App.Storage.Xml.ColumnDefinition i in p_dbTable.Columns)
            {
                string p_strColumnName = i.Name;
                if (!dataRow.Table.Columns.Contains(p_strColumnName))
                {
                    if (p_dbTable.PrimaryIndex == null
                        || p_dbTable.PrimaryIndex.Columns.Contains(p_strColumnName))
                    {
                        throw new StorageException(StringTable.GetText132(), p_strColumnName);
                    }
                    else
                    {
                        continue;
                    }
                }

                if (p_dbTable.PrimaryIndex == null
                    || p_dbTable.PrimaryIndex.Columns.Contains(p_strColumnName))
                {
                    BinaryExpression condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(p_strColumnName),
                        new ConstantValue(dataRow[p_strColumnName, DataRowVersion.Original], i.ColumnType));
                    if (p_SqlWhere == null)
                    {
                        p_SqlWhere = condition;
                    }
                    else
                    {
                        p_SqlWhere = new BinaryCondition(SortOrder.And, p_SqlWhere, condition);
                    }
                }
            }

            return p_SqlWhere;
        }

        /// <summary>
        /// Produces column/value pairs for every DataTable column not in the ignore list. With
        /// p_HasOriginalColumn (updates), only columns whose current value differs from the
        /// original are included, so an edit of one column yields one assignment. For inserts every
        /// column is included. DataTable names are mapped to schema names through GetColumnName,
        /// and that schema name indexes the row and the schema columns.
        /// </summary>
        private ColumnAssignmentList BuildAssignments(DataRow dataRow, TableSchema p_dbTable, bool p_HasOriginalColumn, List<string> p_ColumnToIgnore)
        {
            ColumnAssignmentList result = new ColumnAssignmentList();

            foreach (DataColumn dataColumn in dataRow.Table.Columns)
            {
                if (!p_ColumnToIgnore.Contains(dataColumn.ColumnName))
                {
                    string p_strColumnName = this.TableMap.GetColumnName(p_dbTable.Name, dataColumn.ColumnName);
                    ConstantValue current = new ConstantValue(dataRow[p_strColumnName, DataRowVersion.Current], p_dbTable.Columns.Find(p_strColumnName).ColumnType);
                    ConstantValue column = new ConstantValue(p_dbTable.Columns.Find(p_strColumnName).DefaultValue, p_dbTable.Columns.Find(p_strColumnName).ColumnType);

                    bool isDifferent = false;
                    if (p_HasOriginalColumn)
                    {
                        column = new ConstantValue(dataRow[p_strColumnName, DataRowVersion.Original], p_dbTable.Columns.Find(p_strColumnName).ColumnType);
                        if (!current.ValueEquals(column, false))
                        {
                            isDifferent = true;
                        }
                    }
                    else
                    {
                        isDifferent = true;
                    }

                    if (isDifferent)
                    {
                        result.Add(new ColumnAssignment(p_strColumnName, new ConstantValue(dataRow[p_strColumnName, DataRowVersion.Current], p_dbTable.Columns.Find(p_strColumnName).ColumnType)));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Отобразить изменения DataTable в БД
        /// </summary>
        /// <param name="p_dtable">DataTable</param>
        public
            static
            void SaveTable(DataTable p_dtable)
        {
            // The owning session comes from the table's ExtendedProperties, so the table must have
            // been built by CreateDataTable with a session. Release on the handle runs only after
            // SaveChanges returns normally.
            if (p_dtable == null)
            {
                throw new ArgumentNullException(StringTable.GetText133());
            }

            DbSession dbConnection = (DbSession)p_dtable.ExtendedProperties[typeof(DbSession)];

            using (ScopedHandle dbRecord = new ScopedHandle(dbConnection))
            {
                dbConnection.SaveChanges(p_dtable);
                dbRecord.Release();
            }
        }

        /// <summary>
        /// Отобразить изменения DataTable в БД
        /// </summary>
        /// <param name="p_dtable">DataTable</param>
        public void SaveChanges(DataTable p_dtable)
        {
            // Columns bound to a schema table must all name the same table, and unbound columns
            // are left out of writes. Changes are written as deletes, then updates, then inserts,
            // so a row deleted and re-added with the same key in one batch is removed before the
            // insert. No transaction is opened here. Callers that need all-or-nothing must wrap
            // the call in BeginTransaction and CommitTransaction. The schema reader lock is held
            // throughout and released in finally.
            CheckState();
            using (tracer.Scope(StringTable.GetText134()))
            {
                DatabaseSchema.GetLock().AcquireReaderLock(-1);
                try
                {
                    List<string> ColumnToIgnore = new List<string>();
                    string strTable = null;
                    foreach (DataColumn column in p_dtable.Columns)
                    {
                        Expressions.ColumnDefinition sColumn = (Expressions.ColumnDefinition)column.ExtendedProperties[typeof(Expressions.ColumnDefinition)];

                        // Operator is null for columns not bound to a schema table, such as
                        // computed columns in a query result.
                        if (sColumn.Operator != null)
                        {
                            if (strTable == null)
                            {
                                strTable = sColumn.Operator.Name;
                            }
                            else if (!NameComparer.AreEqual(strTable, sColumn.Operator.Name))
                            {
                                throw new StorageException(
                                    StringTable.GetText135());
                            }
                        }
                        else
                        {
                            ColumnToIgnore.Add(column.ColumnName);
                        }
                    }

                    TableSchema aDBTable = this.TableMap.Tables.Find(strTable);
                    DataTable dataTable = p_dtable.GetChanges(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified);
                    if (dataTable != null)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            if (dataRow.RowState == DataRowState.Deleted)
                            {
                                DeleteStatement cDelete = new DeleteStatement(new TableIdentifier(strTable), BuildKeyCondition(dataRow, aDBTable));
                                this.ExecuteNonQuery(cDelete);
                            }
                        }
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            if (dataRow.RowState == DataRowState.Modified)
                            {
                                UpdateStatement cUpdate = new UpdateStatement(new TableIdentifier(strTable), this.BuildAssignments(dataRow, aDBTable, true, ColumnToIgnore), BuildKeyCondition(dataRow, aDBTable));
                                // Skipped when no column changed, since an UPDATE with an empty
                                // assignment list would be invalid.
                                if (cUpdate.ColumnValueCollection.Count > 0)
                                {
                                    this.ExecuteNonQuery(cUpdate);
                                }
                            }
                        }

                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            if (dataRow.RowState == DataRowState.Added)
                            {
                                InsertStatement cInsert = new InsertStatement(new TableIdentifier(strTable), this.BuildAssignments(dataRow, aDBTable, false, ColumnToIgnore));
                                this.ExecuteNonQuery(cInsert);
                            }
                        }
                        // Accepts changes on the caller's table, not on the copy from GetChanges,
                        // and only after every statement succeeded. A failure leaves the pending
                        // changes in place.
                        p_dtable.AcceptChanges();
                    }
                }
                finally
                {
                    DatabaseSchema.GetLock().ReleaseReaderLock();
                }
            }
        }

        #endregion

        public virtual Statement RewriteStatement(Statement p_SqlRootNode)
        {
            ColumnDefinitionCollection dummy;
            return RewriteStatementWithFilter(p_SqlRootNode, out dummy);
        }

        /// <summary>
        /// Вычислить для таблиц и колнки для  SELECT не указанные с помощью Assign
        /// </summary>
        /// <param name="p_SqlRootNode">Выражение</param>
        /// <param name="p_OutputColumns">Вычисленные колонки</param>
        /// <returns>Выражение</returns>
        public virtual Statement RewriteStatementWithFilter(Statement p_SqlRootNode, out ColumnDefinitionCollection p_OutputColumns)
        {
            if (p_SqlRootNode == null)
            {
                throw new ArgumentNullException(StringTable.GetText136());
            }

            p_OutputColumns = null;
            CheckState();

            if (this.TableMap != null)
            {

                // Both the statement and the rewriter are cloned, so the caller's node is not
                // changed and each call works on its own rewriter instance.
                Statement SqlRootNode = (Statement)p_SqlRootNode.Clone();
                DatabaseSchema.GetLock().AcquireReaderLock(-1);
                try
                {
                    // The lock is released by hand on each path: both returns and the catch. A
                    // null Rewriter makes this method return null instead of a statement.
                    if (Rewriter != null)
                    {
                        p_OutputColumns = ((QueryRewriter)Rewriter.Clone()).Rewrite(SqlRootNode);
                        DatabaseSchema.GetLock().ReleaseReaderLock();
                        return SqlRootNode;

                    }
                    else
                    {
                        DatabaseSchema.GetLock().ReleaseReaderLock();
                        return null;
                    }
                }
                catch (Exception ex)
                {
                    DatabaseSchema.GetLock().ReleaseReaderLock();
                    // Any rewrite failure is wrapped in a SchemaException that carries the
                    // original statement text.
                    throw new SchemaException(string.Format(StringTable.GetText137(), p_SqlRootNode.ToString()), ex);
                }
            }
            else
            {
                // Without a schema map, the statement is returned unrewritten and p_OutputColumns
                // stays null.
                return p_SqlRootNode;
            }
        }

        #region IDisposable pattern

        /// <summary>
        /// Only the disposing path does work. It rolls back any open transaction in one step,
        /// closes the connection only if it was flagged for reopen, and sets State to First so
        /// later calls fail in CheckState. The connection object itself is not disposed here.
        /// </summary>
        protected virtual void ReleaseResources(bool disposing)
        {
            if (disposing)
            {
                if (connection != null)
                {
                    if (Singleton<Logger>.IsCreated)
                    {
                        Singleton<Logger>.GetInstance().LogDebug(StringTable.GetText138(), this.ConnectionName);
                    }

                    // Dispose rolls back an open transaction at every nesting level.
                    if (transaction != null)
                    {
                        transactionLevel = 1;
                        RollbackTransaction();
                    }

                    // The connection is closed here only if MarkForReopen marked it.
                    if (reopenPending)
                    {
                        connection.Close();
                    }

                    this.State = ItemState.First;
                }
            }
        }

        /// <summary>
        /// Suppresses the finalizer after the disposing release.
        /// </summary>
        public void Dispose()
        {
            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
