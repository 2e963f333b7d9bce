/*
 * Copies rule-driven data into the record store, either from the master database session
 * (ImportAll) or from a bzip2-compressed tab-separated export file (ImportFile). Both entry points
 * first gather the rules and lookup tables into a RecordSet and mark which rule ids have a range
 * ending at the open end date. They then call RegisterColumns so each mapped property has a target
 * column, and only after that run ImportRows for each importable table. ImportRows groups target
 * columns per NodeKey, converts each row's values and passes them to SaveValues, and FinishRules
 * closes every import by visiting the cached rule Guids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.BZip2;
using App.Bootstrap;
using App.Catalog;
using b;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Mapping;
using Reporting;
using Sql;
using ColumnDefinition = App.Catalog.ColumnDefinition;

namespace App.Import
{
    /// <summary>
    /// Imports rule and range data into the record store.
    /// </summary>
    public class DatabaseImporter
    {
        /// <summary>
        /// Property mapping deserialized from the LISchema.xml resource. RegisterColumns appends
        /// entries to its ListProperty, and ImportRows only maps properties found there, so
        /// registration must run before any rows are imported.
        /// </summary>
        private ListPropertyMapping schema;
        /// <summary>
        /// Cache from rule id to Guid, filled by GetRuleGuid. Its values are the rules FinishRules
        /// visits, and nothing in this class clears it, so it keeps growing across imports on the
        /// same instance.
        /// </summary>
        private Dictionary<int, Guid> ruleGuids = new Dictionary<int, Guid>();

        /// <summary>
        /// Replaces a range's start when WeekBounds reports the feature enabled; the constructor is
        /// the only place that assigns it.
        /// </summary>
        private DateTime clipDate;

        /// <summary>
        /// the database connection
        /// </summary>
        private DbSession connection;

        /// <summary>
        /// the record store
        /// </summary>
        RecordStore recordStore;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseImporter"/> class.
        /// </summary>
        /// <param name="dbconnection">The DB connection.</param>
        public DatabaseImporter(DbSession dbconnection)
        {
            // A null session is refused up front because every write in this class goes through
            // it: RegisterColumns, SaveValues and FinishRules.
            if (dbconnection == null)
            {
                throw new ArgumentNullException("dbconnection");
            }

            XmlSerializer serializer;
            // The mapping schema is read from a resource in this assembly and deserialized, so
            // each importer starts from its own copy that RegisterColumns can extend.
            serializer = DataStore.GetSerializer( typeof( ListPropertyMapping ) );

            StreamReader reader;
            reader = new StreamReader( Singleton<DataStore>.GetInstance().OpenResource( "LISchema.xml", typeof( DatabaseImporter ).Assembly ) );

            this.schema = (ListPropertyMapping)serializer.Deserialize( reader );

            reader.Close();

            this.connection = dbconnection;

            // Rebuilds clipDate from its own year-to-second parts, which drops any fraction of a
            // second.
            this.clipDate = new DateTime(this.clipDate.Year, this.clipDate.Month, this.clipDate.Day, this.clipDate.Hour, this.clipDate.Minute, this.clipDate.Second);

            // Each importer owns its own RecordStore. Its Context supplies the columns, and it
            // performs all saves.
            this.recordStore = new RecordStore();
        }

        /// <summary>
        /// map a rule id onto a guid
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        private Guid GetRuleGuid( int ruleId )
        {
            Guid result;
            // The cache is checked first so that a rule id maps to the same Guid for the life of
            // this importer.
            if( !this.ruleGuids.TryGetValue( ruleId, out result ) )
            {
                // The template Guid only supplies the starting byte array; the loop below writes
                // over all sixteen bytes.
                result = new Guid( StringTable.RuleGuidTemplate() );

                byte[] bytes;
                bytes = result.ToByteArray();

                int remaining;
                remaining = ruleId;
                // Walks from the last byte to the first, storing the low eight bits and then
                // shifting. For ruleId 258 the last byte becomes 2 and the one before it 1. Every
                // earlier byte becomes 0, because a non-negative int reaches 0 after four shifts.
                for( int index = bytes.Length - 1; index >= 0; index-- )
                {
                    bytes[ index ] = (byte)( remaining % 256 );
                    remaining = remaining >> 8;
                }

                result = new Guid( bytes );

                // Add cannot collide here, because TryGetValue has just failed for this id.
                this.ruleGuids.Add( ruleId, result );
            }

            return result;
        }

        /// <summary>
        /// adds a column for each mapped property and records the mapping
        /// </summary>
        /// <param name="dataConnection"></param>
        /// <param name="rules"></param>
        private void RegisterColumns( DbSession dataConnection, RecordSet rules )
        {
            bool changed;
            // Tracks whether any column was added, so the metadata schema is applied once after
            // the loop rather than once per column.
            changed = false;

            foreach( PropertyDefinition property in rules )
            {
                bool created;
                created = false;

                string columnName;
                // The column is named after DisplayName when one is set, and after PropertyName
                // otherwise. The mapping still records PropertyName as LiName, so ImportRows can
                // find it by rule property.
                columnName = property.PropertyName;
                if( !string.IsNullOrEmpty( property.DisplayName ) )
                {
                    columnName = property.DisplayName;
                }

                // Properties whose table is the self-scope table get a Self column. The out flag
                // created is treated as "a column was added" and leads to the schema apply below.
                if( NameComparer.AreEqual( property.TableName, StringTable.SelfScopeTable() ) )
                {
                    ColumnDefinition selfColumn;
                    selfColumn = this.recordStore.Context.GetOrAddEntryCore(dataConnection, SearchScope.Self, columnName, ColumnDataType.StringType, out created);

                    ListItemMapping selfMapping;
                    selfMapping = new ListItemMapping();
                    selfMapping.LiName = property.PropertyName;
                    // RxName takes the name the store gave the column; ImportRows later splits it
                    // on commas to find its targets.
                    selfMapping.RxName = selfColumn.Name;

                    this.schema.ListProperty.Add(selfMapping);
                }

                // This is a separate check, not an else-if. A property matching neither scope
                // table gets no column and no mapping.
                if(NameComparer.AreEqual(property.TableName, StringTable.SubtreeScopeTable()))
                {
                    ColumnDefinition subtreeColumn;
                    subtreeColumn = this.recordStore.Context.GetOrAddEntryCore(dataConnection, SearchScope.Subtree, columnName, ColumnDataType.StringType, out created);

                    ListItemMapping subtreeMapping;
                    subtreeMapping = new ListItemMapping();
                    subtreeMapping.LiName = property.PropertyName;
                    subtreeMapping.RxName = subtreeColumn.Name;

                    this.schema.ListProperty.Add(subtreeMapping);
                }

                // created was reset for this property, so only columns added for it count here.
                if (created)
                {
                    changed = true;
                }
            }

            if (changed)
            {
                // Applied to the session once, and only when at least one column was added.
                Singleton<MetadataSchema>.GetInstance().Apply(dataConnection);
            }
        }

        /// <summary>
        /// converts every row of the reader and stores the values per rule
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="tableName"></param>
        /// <param name="rowCount"></param>
        /// <param name="rules"></param>
        /// <param name="activeRules"></param>
        /// <param name="progress"></param>
        private void ImportRows( IRowValues reader, string tableName, int rowCount, RecordSet rules, Dictionary<int, bool> activeRules, IExpressionNode progress )
        {
            ObjectType objectType;
            // The import object type supplies the column catalog that the mapped target names are
            // resolved against.
            objectType = Singleton<MetadataSchema>.GetInstance().Find( StringTable.ImportObjectType() );

            Dictionary<NodeKey, List<KeyValuePair<string, ColumnDefinition>>> columnsByNode;
            // Groups target columns by the table they belong to. Each NodeKey maps to pairs of
            // source column name and target column, and the grouping is built once per table
            // before any row is read.
            columnsByNode = new Dictionary<NodeKey, List<KeyValuePair<string, ColumnDefinition>>>();

            foreach( Expressions.ColumnDefinition column in reader.GetColumns() )
            {
                foreach( PropertyDefinition property in rules )
                {
                    // A rule property maps a source column only when it has a schema mapping, its
                    // TableName matches this table and its ColumnName matches the reader column.
                    // All names are compared through NameComparer.
                    if( this.schema.ListProperty.Contains( property.PropertyName ) && property.TableName != null && NameComparer.AreEqual( property.TableName, tableName ) && NameComparer.AreEqual( property.ColumnName, column.Name ) )
                    {
                        string targetNames;
                        targetNames = this.schema.ListProperty[ property.PropertyName ].RxName;

                        // RxName may list several target columns separated by commas, so one
                        // source column can feed several targets, possibly in different nodes.
                        foreach( string targetName in targetNames.Split( ',' ) )
                        {
                            ColumnDefinition target;
                            // Target names are resolved against the object type's columns; the
                            // Table of the result decides which node the value goes to.
                            target = objectType.GetColumns().Find( targetName );

                            objectType.GetRelations().Find( target.Table );

                            List<KeyValuePair<string, ColumnDefinition>> entries;
                            entries = null;

                            NodeKey node;
                            node = new NodeKey( target.Table, null, objectType );

                            if( !columnsByNode.TryGetValue( node, out entries ) )
                            {
                                entries = new List<KeyValuePair<string, ColumnDefinition>>();

                                columnsByNode.Add( node, entries );
                            }

                            entries.Add( new KeyValuePair<string, ColumnDefinition>( column.Name, target ) );
                        }
                    }
                }
            }

            bool isMulti;
            // A table counts as multi only when the rule table cache knows it and flags it
            // IsMulti; a table missing from the cache is treated as single.
            isMulti = rules.GetTableCache().HasTable(tableName) && rules.GetTableCache().GetTable(tableName).IsMulti;

            int rowIndex;
            rowIndex = 0;

            // while there are info to get
            while( reader.Advance() )
            {
                // rowIndex is incremented inside the argument list before the format call reads
                // it, so the first row reports 1 of rowCount. rowCount is -1 when ImportFile's
                // table marker gave no count.
                progress.ReportStage( new ProgressStage( rowIndex = rowIndex + 1, rowCount, string.Format(StringTable.RowProgressFormat(), rowIndex, rowCount ) ) );

                // Without mapped columns, rows are only counted for progress.
                if( columnsByNode.Count > 0 )
                {
                    // read all range information
                    DateTime start;
                    start = (DateTime)reader[ StringTable.RangeStartColumn() ];

                    DateTime end;
                    end = (DateTime)reader[ StringTable.RangeEndColumn() ];

                    // Both ends are moved to the start of their week. A range whose start and end
                    // fall in the same week then compares equal and is skipped.
                    start = WeekBounds.StartOfWeek( start );
                    end = WeekBounds.StartOfWeek( end );

                    // With the WeekBounds feature off, any range spanning more than one week is
                    // imported. With it on, only ranges whose end is the open end date pass, and
                    // their start is then replaced by clipDate.
                    if( DateTime.Compare( start, end ) != 0 && ( !WeekBounds.IsFeatureEnabled() || end == RecordStore.OpenEndDate ) )
                    {
                        // do the clipping if we are in limited mode
                        if( WeekBounds.IsFeatureEnabled() )
                        {
                            start = this.clipDate;
                        }

                        int ruleId;
                        // The rule id must be an int in the reader, or the cast throws.
                        ruleId = (int)reader[StringTable.RuleIdColumn()];

                        // Only rules the caller marked active, meaning those with an open-ended
                        // range, are imported. ContainsKey handles ids that are absent from the
                        // map.
                        if( activeRules.ContainsKey( ruleId ) && activeRules[ ruleId ] )
                        {
                            Guid ruleGuid;
                            ruleGuid = GetRuleGuid( ruleId );

                            Dictionary<NodeKey, RowValues> valuesByNode;
                            // Collects this row's values per node, so a child node can look up its
                            // parent's values further down.
                            valuesByNode = new Dictionary<NodeKey, RowValues>();

                            IEnumerable<NodeKey> nodes;
                            if( !isMulti )
                            {
                                nodes = columnsByNode.Keys;
                            }
                            else
                            {
                                // The parent lookup below reads valuesByNode, so in multi tables a
                                // parent must be processed before the nodes that link to it. The
                                // dependency order provides that.
                                nodes = RecordStore.OrderByDependencies( columnsByNode.Keys ).Keys;
                            }

                            // adding all the entries
                            foreach( NodeKey node in nodes )
                            {
                                RowValues values;
                                values = new RowValues();

                                foreach( KeyValuePair<string, ColumnDefinition> entry in columnsByNode[ node ] )
                                {
                                    string sourceName;
                                    sourceName = entry.Key;

                                    ColumnDefinition target;
                                    target = entry.Value;

                                    Expressions.ColumnDefinition sourceColumn;
                                    sourceColumn = reader.GetColumns()[ sourceName ];

                                    object value;
                                    value = reader[ sourceColumn.Name ];

                                    // adjust the data to the stored format
                                    if( NameComparer.AreEqual( target.Name, StringTable.ScanLevelColumn() ) )
                                    {
                                        int level;
                                        level = Convert.ToInt32( value, CultureInfo.InvariantCulture );

                                        switch(level)
                                        {
                                            case 0:
                                            case 1:
                                            case 2:
                                                value = null;
                                                break;

                                            default:
                                                value = string.Format(CultureInfo.InvariantCulture, StringTable.ScanLevelFormat(), level);
                                                break;
                                        }
                                    }
                                    else if( NameComparer.AreEqual( target.Name, StringTable.CredentialMethodColumn() ) )
                                    {
                                        int method;
                                        method = Convert.ToInt32( value, CultureInfo.InvariantCulture );

                                        switch(method)
                                        {
                                            case 0:
                                                value = CredentialMethods.WMI;
                                                break;

                                            case 1:
                                                value = CredentialMethods.Registry;
                                                break;

                                            case 2:
                                                value = CredentialMethods.SNMP;
                                                break;

                                            default:
                                                value = CredentialMethods.None;
                                                break;
                                        }
                                    }
                                    else if( NameComparer.AreEqual( target.Name, StringTable.PrefixedValueColumn() ) )
                                    {
                                        // Converts with the invariant culture and prepends
                                        // ValuePrefix. Convert.ToString turns null into an empty
                                        // string, so a null value becomes just the prefix.
                                        value = StringTable.ValuePrefix() + Convert.ToString( value, CultureInfo.InvariantCulture );
                                    }
                                    else if( NameComparer.AreEqual( target.Name, StringTable.PercentageColumn() ) )
                                    {
                                        try
                                        {
                                            int total;
                                            total = Convert.ToInt32( reader[ rules.Find( StringTable.PercentageTotalProperty() ).ColumnName ] );

                                            int part;
                                            part = Convert.ToInt32( value );

                                            double percentage;

                                            if( total > 0 )
                                            {
                                                percentage = part * 100.0 / total;
                                            }
                                            else
                                            {
                                                percentage = 0;
                                            }

                                            value = percentage;

                                        }
                                        catch
                                        {
                                            value = null;
                                        }
                                    }
                                    else if( NameComparer.AreEqual( target.Name, StringTable.DateValueColumn() ) )
                                    {
                                        DateTime parsed;
                                        // Tries the import format with the invariant culture
                                        // first, then a general parse in the current culture, and
                                        // stores null if neither succeeds. The value must be a
                                        // string or null, or the cast throws.
                                        if( DateTime.TryParseExact( (string)value, StringTable.ImportDateFormat(), CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed ) )
                                        {
                                            value = parsed;
                                        }
                                        else if( DateTime.TryParse( (string)value, out parsed ) )
                                        {
                                            value = parsed;
                                        }
                                        else
                                        {
                                            value = null;
                                        }
                                    }
                                    else if( NameComparer.AreEqual( target.Name, StringTable.QualifiedNameColumn() ) )
                                    {
                                        string domain;
                                        // The domain comes from the column of the rule property
                                        // named by DomainProperty. An empty domain leaves the
                                        // value unqualified.
                                        domain = Helpers.ToNullableString( reader[ rules.Find( StringTable.DomainProperty() ).ColumnName ] );

                                        if( !String.IsNullOrEmpty( domain ) )
                                        {
                                            value = domain + StringTable.DomainSeparator() + value;
                                        }
                                    }
                                    else if( NameComparer.AreEqual( target.Name, StringTable.MajorVersionColumn() ) || NameComparer.AreEqual( target.Name, StringTable.MinorVersionColumn() ) || NameComparer.AreEqual( target.Name, StringTable.BuildVersionColumn() ) )
                                    {
                                        string[] parts;
                                        // Splits on every character of VersionSeparators. With '.'
                                        // among them, "5.2.3790" gives major 5, minor 2 and build
                                        // 3790. Fewer than three parts, or a chosen part that is
                                        // not an integer, stores null.
                                        parts = ((string)value).Split( StringTable.VersionSeparators().ToCharArray() );

                                        value = null;

                                        if( parts.Length >= 3 )
                                        {
                                            string part;
                                            part = null;

                                            if( NameComparer.AreEqual( target.Name, StringTable.MajorVersionColumn() ) )
                                            {
                                                part = parts[ 0 ];
                                            }
                                            else if( NameComparer.AreEqual( target.Name, StringTable.MinorVersionColumn() ) )
                                            {
                                                part = parts[ 1 ];
                                            }
                                            else if( NameComparer.AreEqual( target.Name, StringTable.BuildVersionColumn() ) )
                                            {
                                                part = parts[ 2 ];
                                            }

                                            int number;
                                            if( int.TryParse( part, out number ) )
                                            {
                                                value = number;
                                            }
                                        }
                                    }
                                    else if( NameComparer.AreEqual( target.Name, StringTable.RangeTimeColumn() ) )
                                    {
                                        // use the range time for this table
                                        value = start;

                                        // no patch periods for this column
                                        end = RecordStore.OpenEndDate;

                                        // allows clipping for elements other than just the total..
                                        values.SetId(new KeyValue(System.Guid.NewGuid()));
                                    }

                                    IpAddressList addresses;
                                    if( target.DataType == ColumnDataType.IpAddressType && value != null && !IpAddressList.TryParse( (string)value, out addresses ) )
                                    {
                                        value = addresses.ToString();
                                    }

                                    FieldValue field;
                                    // Every converted value, null included, is wrapped as a
                                    // constant of the target's data type and added to this node's
                                    // values.
                                    field = new FieldValue( target, new ConstantValue( value, target.DataType ) );
                                    values.AddValue( field );
                                }

                                // When the source has a record key column, its int value becomes
                                // the node's id, typed by whether the provider uses a Guid index.
                                // This replaces any id a range-time column set above.
                                if (reader.GetColumns().Contains(StringTable.RecordKeyColumn()))
                                {
                                    values.SetId(KeyValue.Create(node.Provider().HasGuidIndex, (int)reader[StringTable.RecordKeyColumn()]));
                                }

                                // Rows of the ranges table and of single tables fall back to a
                                // default id when none was set; for other multi tables the id may
                                // stay empty.
                                if (NameComparer.AreEqual(tableName, StringTable.RangesTable()) || !rules.GetTableCache().GetTable(tableName).IsMulti)
                                {
                                    // default to integrated for the collection time
                                    if (values.GetId().IsEmpty())
                                    {
                                        values.SetId(KeyValue.CreateDefault(node.Provider().HasGuidIndex));
                                    }
                                }

                                // If the store reports that the id needs refreshing, a fresh key
                                // is created for the provider instead.
                                if( RecordStore.NeedsRefresh( node.Provider(), values.GetId() ) )
                                {
                                    values.SetId(KeyValue.Create(node.Provider().HasGuidIndex));
                                }

                                // Added before the parent link, so later nodes in the same row can
                                // find this one as their parent.
                                valuesByNode.Add(node, values);

                                string parentName;
                                parentName = node.Config().LinksTo;

                                // Only multi tables link a node to its parent. The parent is named
                                // by LinksTo in the node's config and must already be in
                                // valuesByNode for this row.
                                if (isMulti && !String.IsNullOrEmpty(parentName))
                                {
                                    values.SetParent(valuesByNode[new NodeKey(parentName, null, objectType)]);
                                }

                                FieldValue timeField;
                                timeField = default(FieldValue);

                                // When the node has a collection time field, its value is replaced
                                // by the range start, which is clipDate if clipping applied.
                                if (values.ContainsKey(StringTable.CollectionTimeField()))
                                {
                                    timeField = values[StringTable.CollectionTimeField()];
                                    timeField.SetValue(new ConstantValue(start, ColumnDataType.DateType));
                                    values[StringTable.CollectionTimeField()] = timeField;
                                }

                                bool singleSegment;
                                singleSegment = false;

                                // A single segment is saved only for multi tables whose provider
                                // keeps no history; all others go through SaveSplitSegments.
                                singleSegment = !node.Provider().KeepsHistory ? isMulti : false;

                                bool store;
                                store = true;

                                string account;
                                account = null;
                                // Account nodes are keyed by their user, written as domain,
                                // separator and user name, or as the user name alone. A row
                                // without a user name is not stored for this node.
                                if (NameComparer.AreEqual(node.BaseKey(), StringTable.AccountObjectType()))
                                {
                                    string userName;
                                    userName = Helpers.ToNullableString(reader[StringTable.UserNameColumn()]);

                                    if (!string.IsNullOrEmpty(userName))
                                    {
                                        string userDomain;
                                        userDomain = Helpers.ToNullableString(reader[StringTable.UserDomainColumn()]);

                                        account = userName;
                                        if (!string.IsNullOrEmpty(userDomain))
                                        {
                                            account = userDomain  + StringTable.DomainSeparator() +  userName;
                                        }
                                    }
                                    else
                                    {
                                        store = false;
                                    }
                                }

                                // Excluded object types are never stored. This check uses ordinal
                                // == instead of NameComparer.
                                if(node.BaseKey() == StringTable.ExcludedObjectType())
                                {
                                    store = false;
                                }

                                // store the collected values
                                if (store)
                                {
                                    // end is shared by all nodes of the row, so a range-time
                                    // column in this or an earlier node may already have set it to
                                    // the open end date. account stays null for nodes that are not
                                    // accounts.
                                    SaveValues(ruleGuid, new NodeKey(node.BaseKey(), account, objectType), values, start, end, singleSegment);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the record store with the rule and range data of the master database.
        /// </summary>
        /// <param name="progress">the progress sink</param>
        public void ImportAll( IExpressionNode progress )
        {
            // sync to Master's Data Table now
            using( DbSession session = AppBootstrap.OpenSession( StringTable.MasterSessionName() ) )
            {
                // Rules and lookup tables are copied in full into an invariant-culture DataSet,
                // which backs the RecordSet.
                DataSet data;
                data = new DataSet();
                data.Locale = CultureInfo.InvariantCulture;

                // copy down rule Table and range Table in full
                foreach( string tableName in new string[] { StringTable.RulesTable(), StringTable.LookupTable() } )
                {
                    DataTable table;
                    table = session.QueryTable( QueryFactory.CreateSelect( tableName, null ) );
                    table.TableName = tableName;

                    data.Tables.Add( table );
                }

                Dictionary<int, bool> activeRules;
                activeRules = new Dictionary<int, bool>();

                DataTable openRanges;
                // Selects the rule id of every range whose end equals the open end date;
                // ImportRows imports only these rule ids.
                openRanges = session.QueryTable(new SelectStatement(new SelectColumnCollection(new String[] { StringTable.RuleIdColumn() }), new DerivedTable(StringTable.RangesTable()), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.RangeEndColumn()), new ConstantValue(RecordStore.OpenEndDate))));

                foreach (DataRow row in openRanges.Rows)
                {
                    // A rule with several open ranges just sets the same flag again.
                    activeRules[Convert.ToInt32(row[StringTable.RuleIdColumn()])] = true;
                }

                RecordSet rules;
                rules = new RecordSet( data );

                List<string> tableNames;
                tableNames = new List<string>();

                // Tables to import come from the rule table cache, and the ranges table is
                // appended last, so it is processed after every cached table.
                foreach( ListAttribute attribute in rules.GetTableCache() )
                {
                    tableNames.Add( attribute.Table );
                }

                tableNames.Add( StringTable.RangesTable() );

                int step;
                step = 0;

                int stepCount;
                stepCount = tableNames.Count;

                // Columns must be registered before ImportRows runs, because it only maps
                // properties that RegisterColumns added to the schema.
                RegisterColumns( this.connection, rules );

                foreach( string tableName in tableNames )
                {
                    int rowCount;
                    // Rows are counted first so progress can report row n of the total.
                    rowCount = Convert.ToInt32( session.ExecuteScalar2( QueryFactory.CountAll( tableName ) ), CultureInfo.InvariantCulture );

                    IRowValues reader;
                    reader = session.QueryReader( QueryFactory.CreateSelect( tableName, null ) );

                    try
                    {
                        // Each table is one progress step, and step advances only after the table
                        // completes.
                        progress.ApplyStage(new ProgressStage(step, stepCount, tableName, true));

                        // Only tables whose upper-cased name is in ImportableTables are read; the
                        // others still count as a progress step.
                        if( StringTable.ImportableTables().Contains( tableName.ToUpper( CultureInfo.InvariantCulture ) ) )
                        {
                            ImportRows( reader, tableName, rowCount, rules, activeRules, progress );
                        }

                        progress.Root();

                        step++;
                    }
                    finally
                    {
                        // The reader is disposed even when the import throws, and before the next
                        // table opens its own reader.
                        if( reader != null )
                        {
                            reader.Dispose();
                        }
                    }
                }
            }

            // Runs after the master session is closed, because it writes through this.connection
            // rather than the master session.
            FinishRules();
        }

        /// <summary>
        /// Updates the record store with the data of a compressed export file.
        /// </summary>
        /// <param name="fileName">the file to process</param>
        /// <param name="progress">the progress sink</param>
        public void ImportFile( String fileName, IExpressionNode progress )
        {
            DataSet data;
            data = new DataSet();
            data.Locale = CultureInfo.InvariantCulture;

            RecordSet rules;
            rules = null;

            Dictionary<int, bool> activeRules;
            activeRules = new Dictionary<int, bool>();

            // Reads the whole compressed file twice. Pass 1 gathers the rules, the lookup table
            // and the active rules, then builds the RecordSet and registers columns. Pass 2
            // imports rows, which needs rules to be set.
            foreach( int pass in new int[ 2 ] { 1, 2 } )
            {
                StreamReader file;
                // The file is reopened and decompressed from the start on each pass.
                file = new StreamReader(new BZip2InputStream(new FileStream(fileName, FileMode.Open, FileAccess.Read)));

                String line;
                line = file.ReadLine();

                String[] fields;
                fields = line.Split('\t');

                // An empty file or one with another header is refused.
                if (fields.Length < 1 || fields[0] != StringTable.FileHeader())
                {
                    throw new FormattedException2(StringTable.InvalidFileMessage());
                }

                int tableCount;
                tableCount = -1;

                // When the header has no count, progress is given -1 tables.
                if (fields.Length > 1)
                {
                    tableCount = Convert.ToInt32(fields[1]);
                }

                int tableIndex;
                tableIndex = 0;

                progress.ReportStage(new ProgressStage(0, 0, StringTable.EmptyText(), true));

                while (!file.EndOfStream)
                {
                    line = file.ReadLine();

                    // A table starts at a line longer than two characters whose first two
                    // characters equal TableMarker. The rest of the line holds the tab-separated
                    // table name and an optional row count, which is -1 when absent.
                    if (line.Length > 2 && line.Substring(0, 2) == StringTable.TableMarker())
                    {
                        fields = line.Substring(2).Split('\t');

                        string tableName;
                        tableName = fields[ 0 ];

                        // checked makes a table count past int.MaxValue throw OverflowException
                        // instead of wrapping around.
                        tableIndex = checked( tableIndex + 1 );

                        int rowCount;
                        rowCount = -1;

                        if (fields.Length > 1)
                        {
                            rowCount = Convert.ToInt32(fields[1]);
                        }

                        // notify the callee
                        progress.ApplyStage(new ProgressStage(tableIndex, tableCount, tableName, true));

                        TsvRecordReader tableReader;
                        // The table reader shares the StreamReader, so lines it consumes are not
                        // seen by this loop. Lines of tables it does not read are passed over by
                        // this loop until the next marker line.
                        tableReader = new TsvRecordReader(file);

                        if( pass == 1 )
                        {
                            // Pass 1 keeps the rules and lookup tables whole for the RecordSet.
                            if( NameComparer.AreEqual( tableName, StringTable.RulesTable() ) || NameComparer.AreEqual( tableName, StringTable.LookupTable() ) )
                            {
                                DataTable table;
                                table = DbSession.ReadDataTable( tableReader, null );
                                table.TableName = tableName;

                                data.Tables.Add( table );
                            }
                            else if( NameComparer.AreEqual( tableName, StringTable.RangesTable() ) )
                            {
                                DataTable ranges;
                                ranges = DbSession.ReadDataTable( tableReader, null );

                                // A range marks its rule active when its end equals the open end
                                // date. The end column must hold a DateTime and the active column
                                // an int, or the casts throw.
                                foreach( DataRow row in ranges.Rows )
                                {
                                    DateTime end;
                                    end = (DateTime)row[ StringTable.RangeEndColumn() ];

                                    int active;
                                    active = (int)row[ StringTable.ActiveColumn() ];

                                    if( end == RecordStore.OpenEndDate )
                                    {
                                        activeRules[ Convert.ToInt32( row[ StringTable.RuleIdColumn() ] ) ] = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Pass 2 imports only tables whose upper-cased name is in
                            // FileImportableTables, using the rules and active map from pass 1.
                            if (StringTable.FileImportableTables().Contains(tableName.ToUpper(CultureInfo.InvariantCulture)))
                            {
                                this.ImportRows( tableReader, tableName, rowCount, rules, activeRules, progress );
                            }
                        }

                        progress.Root();
                    }
                }

                file.Close();

                // Built once, after the first pass has read the whole file, so the rules and
                // lookup tables may appear anywhere in it.
                if( pass == 1 )
                {
                    rules = new RecordSet( data );

                    RegisterColumns( this.connection, rules );
                }
            }

            // Called once, after both passes.
            FinishRules();
        }

        /// <summary>
        /// Stores the values of one node in the record store.
        /// </summary>
        private void SaveValues( Guid ruleGuid, NodeKey node, RowValues values, DateTime start, DateTime end, bool singleSegment )
        {
            // singleSegment selects SaveSingleSegment; otherwise SaveSplitSegments receives the
            // same range with false as its last argument.
            if( singleSegment )
            {
                this.recordStore.SaveSingleSegment( this.connection, ruleGuid, node, values, start, end );
            }
            else
            {
                this.recordStore.SaveSplitSegments( this.connection, ruleGuid, node, values, start, end, false );
            }
        }

        /// <summary>
        /// Visits every Guid GetRuleGuid has created on this instance and calls EnsureRecordId for
        /// it with an empty Guid, false and DateTime.MinValue. A rule that never reached
        /// GetRuleGuid is not visited.
        /// </summary>
        private void FinishRules()
        {
            foreach( Guid ruleGuid in this.ruleGuids.Values )
            {
                this.recordStore.EnsureRecordId( this.connection, ruleGuid, Guid.Empty, false, DateTime.MinValue );
            }
        }
    }

    /// <summary>
    /// Rule definitions loaded from a data set, with a cache of their tables
    /// </summary>
    public class RecordSet : DataViewCollection< string, PropertyDefinition >
    {
        /// <summary>
        /// Built from the LA_TABLES table of the same data set; ImportAll and ImportRows use it to
        /// list tables and to check IsMulti.
        /// </summary>
        private ListAttributeCollection tableCache;

        /// <summary>
        /// The base view is built from the rules table before this body runs, so a null data set
        /// throws ArgumentNullException from GetRulesTable.
        /// </summary>
        public RecordSet( DataSet dataSet )
            : base( new DataView( GetRulesTable( dataSet ) ) )
        {
            this.tableCache = new ListAttributeCollection( new DataView(dataSet.Tables["LA_TABLES"]));
        }
        
        public ListAttributeCollection GetTableCache()
        {
            return this.tableCache;
        }

        #region statics

        /// <summary>
        /// Gets the rules table.
        /// </summary>
        private static DataTable GetRulesTable(DataSet dataSet)
        {
            if (dataSet == null)
            {
                throw new ArgumentNullException(StringTable.DataSetParameterName());
            }

            // DataTableCollection's string indexer returns null when the set has no table of that
            // name.
            return dataSet.Tables[StringTable.RulesTable()];
        }

        #endregion
    }
}
