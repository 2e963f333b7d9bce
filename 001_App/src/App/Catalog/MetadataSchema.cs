/*
 * Loads a metadata catalog from a database session into one DataSet and turns it into a schema
 * model of tables, columns and indexes. Load queries five tables, and the resulting collection
 * maps RX_PROPERTIES rows to ObjectType items. Each ObjectType keeps the whole DataSet and lazily
 * builds views of the column, group and relation rows for its own key. BuildSchemaModel first
 * makes every catalog table with its fixed key columns, then adds the columns of one object type,
 * and Apply merges that model into a session's table map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Xml.Serialization;
using App.Bootstrap;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Mapping;
using Sql;

namespace App.Catalog
{
    /// <summary>
    /// Describes how one catalog table is keyed; in BuildSchemaModel each flag adds columns and
    /// primary key parts.
    /// </summary>
    public class TableDefinition
    {
        private string m_sTable;
        private bool m_bHasObjId;
        private CardinalityKind m_nType;
        private bool m_bHasGuidIndex;
        private bool m_bKeepsHistory;
        private bool m_bHoldsUserData;
        [ColumnMap("NAME", true)] public string Name { get { return m_sTable; } set { m_sTable = value; } }
        [ColumnMap("HASOBJID")] public bool HasObjId { get { return m_bHasObjId; } set { m_bHasObjId = value; } }
        /// <summary>
        /// Mapped from the TYPE column but private, so callers see the cardinality only through the
        /// three predicates below.
        /// </summary>
        [ColumnMap("TYPE")] private CardinalityKind Type { get { return m_nType; } set { m_nType = value; } }
        /// <summary>
        /// True for Multiple, MultipleOrdered and MultipleFixedFirst; BuildSchemaModel gives such a
        /// table an index column in its primary key.
        /// </summary>
        public bool IsNotSingle() { return Type != CardinalityKind.Single; }
        public bool IsMultipleOrdered() { return Type == CardinalityKind.MultipleOrdered; }
        public bool IsMultipleFixedFirst() { return Type == CardinalityKind.MultipleFixedFirst; }
        [ColumnMap("HASGUIDINDEX")] public bool HasGuidIndex { get { return m_bHasGuidIndex; } set { m_bHasGuidIndex = value; } }
        [ColumnMap("KEEPSHISTORY")] public bool KeepsHistory { get { return m_bKeepsHistory; } set { m_bKeepsHistory = value; } }
        [ColumnMap("HOLDSUSERDATA")] public bool HoldsUserData { get { return m_bHoldsUserData; } set { m_bHoldsUserData = value; } }
    }
    public class TableView : DataViewCollection<string, TableDefinition>
    {
        public TableView(DataView data) : base(data) { }
    }
    /// <summary>
    /// The XmlEnum names set the lowercase text each value has in XML.
    /// </summary>
    public enum CardinalityKind
    {
        [XmlEnum(Name = "single")] Single = 0,
        [XmlEnum(Name = "multiple")] Multiple = 1,
        [XmlEnum(Name = "multipleordered")] MultipleOrdered = 2,
        [XmlEnum(Name = "multiplefixedfirst")] MultipleFixedFirst = 3
    }
    /// <summary>
    /// Adds a lookup by table and column name on top of the name-keyed collection, with a cache of
    /// earlier hits.
    /// </summary>
    public class ColumnView : DataViewCollection<string, ColumnDefinition>
    {
        /// <summary>
        /// Keys join the table name, a StringTable value and the column name. Misses are never
        /// stored, so a lookup that finds nothing scans the whole view every time.
        /// </summary>
        private Dictionary<string, ColumnDefinition> _Cache = new Dictionary<string, ColumnDefinition>();
        public ColumnView(DataView data) : base(data) { }

        public ColumnDefinition FindColumn(string Table, string Column)
        {
            string sKey = Table + StringTable.av() + Column;
            ColumnDefinition pItem;
            // A cached definition is used only if the collection still returns that same instance
            // for its Name. Otherwise the entry is dropped and the scan below runs, so a
            // definition no longer in the view is not handed back from the cache.
            if (_Cache.TryGetValue(sKey, out pItem))
            {
                if (base.Find(pItem.Name) == pItem) return pItem;
                _Cache.Remove(sKey);
            }
            // Linear scan in view order: the first match wins and is cached, and null is returned
            // when nothing matches.
            foreach (ColumnDefinition pScan in this)
            {
                if (NameComparer.A(pScan.Table, Table) && NameComparer.A(pScan.Column, Column))
                {
                    _Cache[sKey] = pScan;
                    return pScan;
                }
            }
            return null;
        }
    }
    public class ColumnDefinition
    {
        private string m_Name;
        private string m_DisplayName;
        private string m_DisplayImage;
        private int m_Order;
        private string m_Group;
        private ColumnDataType m_dType;
        private string m_Function;
        private string m_Table;
        private string m_Column;
        private bool m_IsIndexed;
        private string m_VTable;
        private string m_Default;
        [ColumnMap("NAME", true)]
        public string Name { get { return m_Name; } set { m_Name = value; } }
        [ColumnMap("VTABLE")]
        public string VTable { get { return m_VTable; } set { m_VTable = value; } }
        [ColumnMap("DISPLAYNAME")]
        public string DisplayName { get { return m_DisplayName; } set { m_DisplayName = value; } }
        [ColumnMap("DISPLAYIMAGE")]
        public string DisplayImage { get { return m_DisplayImage; } set { m_DisplayImage = value; } }
        [ColumnMap("PROPERTYORDER")]
        public int PropertyOrder { get { return m_Order; } set { m_Order = value; } }
        [ColumnMap("PROPERTYGROUP")]
        public string PropertyGroup { get { return m_Group; } set { m_Group = value; } }
        [ColumnMap("DATATYPE")]
        public ColumnDataType DataType { get { return m_dType; } set { m_dType = value; } }
        [ColumnMap("FUNCTION")]
        public string Function { get { return m_Function; } set { m_Function = value; } }
        [ColumnMap("TABLE")]
        public string Table { get { return m_Table; } set { m_Table = value; } }
        [ColumnMap("COLUMN")]
        public string Column { get { return m_Column; } set { m_Column = value; } }
        [ColumnMap("ISINDEXED")]
        public bool IsIndexed { get { return m_IsIndexed; } set { m_IsIndexed = value; } }
        [ColumnMap("DEFAULT")]
        public string DefaultValue { get { return m_Default; } set { m_Default = value; } }
        /// <summary>
        /// Both NamePrefix and NameSuffix call Helpers.SplitAtFirst on Name with '_' again on each
        /// read. The prefix is its return value and the suffix is its out value.
        /// </summary>
        public string NamePrefix { get { string sSuffix; return Helpers.SplitAtFirst(Name, '_', out sSuffix); } }
        public string NameSuffix { get { string sSuffix; Helpers.SplitAtFirst(Name, '_', out sSuffix); return sSuffix; } }
    }
    public class GroupView : DataViewCollection<string, GroupDefinition>
    {
        public GroupView(DataView data) : base(data) { }
    }
    public class GroupDefinition
    {
        private string m_Name;
        private string m_DisplayName;
        private string m_DisplayImage;
        [ColumnMap("NAME", true)]
        public string Name { get { return m_Name; } set { m_Name = value; } }
        [ColumnMap("DISPLAYNAME")]
        public string DisplayName { get { return m_DisplayName; } set { m_DisplayName = value; } }
        [ColumnMap("DISPLAYIMAGE")]
        public string DisplayImage { get { return m_DisplayImage; } set { m_DisplayImage = value; } }
    }
    //------------------------------------
    public class MetadataSchema : DataViewCollection<string, ObjectType>
    {
        /// <summary>
        /// View over RX_TABLES, built once in the constructor; BuildSchemaModel makes one
        /// TableSchema per item in it.
        /// </summary>
        private TableView _Tables;
        /// <summary>
        /// Set by the field initializer when the instance is constructed, which is at the end of
        /// Load.
        /// </summary>
        public DateTime LoadedAt = DateTime.Now;

        /// <summary>
        /// Private, so instances come only from Load. Items are read from RX_PROPERTIES, and the
        /// DataSet goes in the extra argument array. ObjectType's only constructor takes a DataSet,
        /// which its lazy views read later.
        /// </summary>
        private MetadataSchema(DataSet data)
            : base(new DataView(data.Tables["RX_PROPERTIES"]), AppBootstrap.CurrentSession(), new object[] { data })
        {
            _Tables = new TableView(new DataView(data.Tables["RX_TABLES"]));
        }
        public TableView GetTables() { return _Tables; }
        /// <summary>
        /// Reads the five catalog tables into one DataSet; a null source throws
        /// ArgumentNullException.
        /// </summary>
        public static MetadataSchema Load(DbSession pSource)
        {
            if (pSource == null) throw new ArgumentNullException(StringTable.gA());
            DataSet data = new DataSet();
            // The invariant culture keeps the DataSet's string comparison and filter expression
            // handling independent of the machine's locale. This covers the row filters ObjectType
            // formats later.
            data.Locale = CultureInfo.InvariantCulture;
            // Each table is selected without a condition, so it holds every row. It is renamed
            // after the query so that later lookups by name in data.Tables find it.
            DataTable pRx_Properties = pSource.QueryTable(QueryFactory.CreateSelect(StringTable.ga(), (SqlCondition)null));
            pRx_Properties.TableName = StringTable.ga();
            data.Tables.Add(pRx_Properties);
            DataTable pRx_Relations = pSource.QueryTable(QueryFactory.CreateSelect(StringTable.Gz(), (SqlCondition)null));
            pRx_Relations.TableName = StringTable.Gz();
            data.Tables.Add(pRx_Relations);
            DataTable pRx_Tables = pSource.QueryTable(QueryFactory.CreateSelect("RX_TABLES", (SqlCondition)null));
            pRx_Tables.TableName = "RX_TABLES";
            data.Tables.Add(pRx_Tables);

            DataTable pRx_Columns, pRx_Groups;
            // Column rows are ordered by two columns and group rows by one, so the rows enter
            // their tables in that order.
            OrderByItem[] pColumnOrder = new OrderByItem[]
            {
                new OrderByItem(new ColumnRef(StringTable.gB())),
                new OrderByItem(new ColumnRef(StringTable.dS()))
            };
            pRx_Columns = pSource.QueryTable(QueryFactory.CreateSelect(StringTable.GY(), (SqlCondition)null, new OrderByList(pColumnOrder)));
            pRx_Columns.TableName = StringTable.GY();
            data.Tables.Add(pRx_Columns);
            OrderByItem[] pGroupOrder = new OrderByItem[]
            {
                new OrderByItem(new ColumnRef(StringTable.gb()))
            };
            pRx_Groups = pSource.QueryTable(QueryFactory.CreateSelect(StringTable.GZ(), (SqlCondition)null, new OrderByList(pGroupOrder)));
            pRx_Groups.TableName = StringTable.GZ();
            data.Tables.Add(pRx_Groups);
            return new MetadataSchema(data);
        }

        /// <summary>
        /// The output session is changed only through Merge of a freshly built model.
        /// </summary>
        public void Apply(DbSession output)
        {
            DatabaseSchema pPatch = BuildSchemaModel();
            output.TableMap.Merge(pPatch);
        }

        /// <summary>
        /// Works in two passes, and the first must finish before the second. The first turns every
        /// table definition into a TableSchema whose primary key name is formatted from a
        /// StringTable template and the table name. The second adds columns to those tables and
        /// throws for a column whose table the first pass did not create.
        /// </summary>
        public DatabaseSchema BuildSchemaModel()
        {
            MetadataSchema pSchema = this;
            DatabaseSchema pPatch = new DatabaseSchema();
            foreach (TableDefinition pItem in pSchema.GetTables())
            {
                TableSchema table = new TableSchema(pItem.Name);
                table.PrimaryIndex = (new UniqueKey(string.Format(CultureInfo.InvariantCulture, StringTable.gC(), pItem.Name)));
                // Every table gets both id columns; HasObjId decides which one is the non-null key
                // column and which one is the nullable extra column.
                if (pItem.HasObjId)
                {
                    table.PrimaryIndex.Columns.Add(new IndexColumn(RxColumnKeys.ObjectIdKey));
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.ObjectIdKey, ColumnDataType.UniqueIdType, false));
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.CompOfKey, ColumnDataType.UniqueIdType, true));
                }
                else
                {
                    table.PrimaryIndex.Columns.Add(new IndexColumn(RxColumnKeys.CompOfKey));
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.CompOfKey, ColumnDataType.UniqueIdType, false));
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.ObjectIdKey, ColumnDataType.UniqueIdType, true));
                }
                // Key parts follow the order of these checks. For example, a table with HasObjId
                // false, KeepsHistory true and Type Multiple gets the key CompOfKey, ValidFromKey,
                // IndexKey.
                if (pItem.KeepsHistory)
                {
                    // Both history dates are non-null, but only ValidFromKey joins the key, so the
                    // versions of one row differ by their start date.
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.ValidFromKey, ColumnDataType.DateType, false));
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.ValidToKey, ColumnDataType.DateType, false));
                    table.PrimaryIndex.Columns.Add(new IndexColumn(RxColumnKeys.ValidFromKey));
                }
                if (pItem.HoldsUserData)
                {
                    // The user id holds account names (domain and user), as the record store writes them,
                    // so the column is text.
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.UserIdKey, ColumnDataType.StringType, false));
                    table.PrimaryIndex.Columns.Add(new IndexColumn(RxColumnKeys.UserIdKey));
                }
                if (pItem.IsNotSingle())
                {
                    // HasGuidIndex chooses a unique-id index column over an integer one; either
                    // way the column is non-null and becomes part of the key.
                    table.Columns.Add(new App.Storage.Xml.ColumnDefinition(RxColumnKeys.IndexKey, pItem.HasGuidIndex ? ColumnDataType.UniqueIdType : ColumnDataType.IntegerType, false));
                    table.PrimaryIndex.Columns.Add(new IndexColumn(RxColumnKeys.IndexKey));
                }
                pPatch.Tables.Add(table);
            }
            foreach (ObjectType pType in pSchema)
            {
                // Only the object type whose key equals StringTable.K() contributes columns; every
                // other type is skipped.
                if (pType.ObjectKey == StringTable.K())
                {
                    foreach (ColumnDefinition pDefinition in pType.GetColumns())
                    {
                        // Definitions that have a Function, or that lack either a table or a
                        // column, get no physical column.
                        if (!string.IsNullOrEmpty(pDefinition.Table) && !string.IsNullOrEmpty(pDefinition.Column) && string.IsNullOrEmpty(pDefinition.Function))
                        {
                            // The table must come from the first pass; otherwise a
                            // SerializableException carries the table and the definition name.
                            if (!pPatch.Tables.Contains(pDefinition.Table))
                            {
                                throw new SerializableException(StringTable.gc(), new object[] { pDefinition.Table, pDefinition.Name });
                            }
                            TableSchema pTable = pPatch.Tables.Find(pDefinition.Table);
                            // When several definitions name the same table and column, the first
                            // one seen sets the type, default and index, and later ones are
                            // ignored.
                            if (!pTable.Columns.Contains(pDefinition.Column))
                            {
                                ColumnDataType dDataType = pDefinition.DataType;
                                App.Storage.Xml.ColumnDefinition pNewColumn = new App.Storage.Xml.ColumnDefinition(pDefinition.Column, dDataType, true);
                                // A non-empty default makes the new column non-null; without one
                                // it stays nullable.
                                if (!string.IsNullOrEmpty(pDefinition.DefaultValue))
                                {
                                    pNewColumn.DefaultValue = pDefinition.DefaultValue;
                                    pNewColumn.IsNullable = false;
                                }
                                pTable.Columns.Add(pNewColumn);
                                // Each indexed column gets its own single-column unique key, named
                                // by joining StringTable.gD(), the table name, StringTable.q() and
                                // the column name.
                                if (pDefinition.IsIndexed)
                                {
                                    string sIndexName = StringTable.gD() + pDefinition.Table + StringTable.q() + pDefinition.Column;
                                    pTable.Indexes.Add(new UniqueKey(sIndexName, new IndexColumn(pDefinition.Column)));
                                }
                            }
                        }
                    }
                }
            }
            return pPatch;
        }
    }
    /// <summary>
    /// One catalog object type, keyed by the mapped VTABLE value. It holds lazily built views of
    /// its own rows in the column, group and relation tables of the shared DataSet.
    /// </summary>
    public class ObjectType
    {
        private DataSet _Data;
        private string m_ObjectKey;
        private ColumnView _Columns;
        private GroupView _Groups;
        private RelationView _Relations;

        public ObjectType(DataSet data)
        {
            _Data = data;
        }
        [ColumnMap("VTABLE", true)]
        public string ObjectKey { get { return m_ObjectKey; } set { m_ObjectKey = value; } }
        /// <summary>
        /// Built on the first call and reused after that. The filter is a StringTable template
        /// formatted with ObjectKey, so a later change to ObjectKey does not refilter a view
        /// already built. OriginalRows leaves out rows added to the table later and shows modified
        /// rows with their original values.
        /// </summary>
        public ColumnView GetColumns()
        {
            {
                if (_Columns == null)
                {
                    DataTable pTable = _Data.Tables[StringTable.GY()];
                    string sFilter = string.Format(CultureInfo.InvariantCulture, StringTable.Gy(), ObjectKey);
                    _Columns = new ColumnView(new DataView(pTable, sFilter, null, DataViewRowState.OriginalRows));
                }
                return _Columns;
            }
        }
        /// <summary>
        /// Same lazy pattern and filter template as GetColumns, over the group table.
        /// </summary>
        public GroupView GetGroups()
        {
            {
                if (_Groups == null)
                {
                    DataTable pTable = _Data.Tables[StringTable.GZ()];
                    string sFilter = string.Format(CultureInfo.InvariantCulture, StringTable.Gy(), ObjectKey);
                    _Groups = new GroupView(new DataView(pTable, sFilter, null, DataViewRowState.OriginalRows));
                }
                return _Groups;
            }
        }
        /// <summary>
        /// Same lazy pattern and filter template again, over the relation table, giving RelationRow
        /// items.
        /// </summary>
        public RelationView GetRelations()
        {
            {
                if (_Relations == null)
                {
                    DataTable pTable = _Data.Tables[StringTable.Gz()];
                    string sFilter = string.Format(CultureInfo.InvariantCulture, StringTable.Gy(), ObjectKey);
                    _Relations = new RelationView(new DataView(pTable, sFilter, null, DataViewRowState.OriginalRows));
                }
                return _Relations;
            }
        }
    }
}
