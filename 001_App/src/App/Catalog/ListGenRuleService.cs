namespace App.Catalog {
    using System;
    
    
    public class ListGenRuleService {
        public ColumnDefinition GetOrAddEntry(DataAccess.DbSession connection, App.Import.SearchScope scope, string displayName) {
            return this.GetOrAddEntry(connection, scope, displayName, default(Expressions.ColumnDataType));
        }
        
        public ColumnDefinition GetOrAddEntry(DataAccess.DbSession connection, App.Import.SearchScope scope, string displayName, Expressions.ColumnDataType type) {
            bool created = false;
            ColumnDefinition result = this.GetOrAddEntryCore(connection, scope, displayName, type, out created);
            if (created) {
                Sql.Singleton<MetadataSchema>.GetInstance().Apply(connection);
            }
            return result;
        }
        
        public ColumnDefinition GetOrAddEntryCore(DataAccess.DbSession connection, App.Import.SearchScope scope, string displayName, Expressions.ColumnDataType type, out bool created) {
            created = false;
            string group = null;
            string table = null;
            string image = null;
            switch (scope) {
                case App.Import.SearchScope.Self:
                    group = StringTable.CU();
                    table = TableNames.ScriptedTable;
                    image = StringTable.Gd();
                    break;
                case App.Import.SearchScope.Children:
                    group = StringTable.Cs();
                    table = TableNames.ScriptedUserTable;
                    image = StringTable.Gd();
                    break;
                case App.Import.SearchScope.Subtree:
                    group = StringTable.GE();
                    table = TableNames.UserDefinedTable;
                    image = StringTable.GE();
                    break;
            }
            if ((displayName.Length > 255)) {
                displayName = displayName.Substring(0, 255);
            }
            int attempt = 0;
            for (; (attempt < 2); attempt = checked((attempt + 1))) {
                foreach (ColumnDefinition existing in this.GetEntries(scope)) {
                    if (DataAccess.NameComparer.A(existing.DisplayName, displayName)) {
                        if (((existing.DataType != type) 
                                    && (type != default(Expressions.ColumnDataType)))) {
                            throw new App.Import.FieldException(StringTable.Ge(), new object[] {
                                        displayName,
                                        group.ToLower(System.Globalization.CultureInfo.InvariantCulture)});
                        }
                        return existing;
                    }
                }
                if (((System.DateTime.Now - Sql.Singleton<MetadataSchema>.GetInstance().LoadedAt).TotalSeconds < 10)) {
                    break;
                }
                if ((attempt == 0)) {
                    Sql.Singleton<DataAccess.DatabaseManager>.GetInstance().RefreshSchema();
                    Sql.Singleton<MetadataSchema>.Reset();
                }
            }
            ObjectType objectType = Sql.Singleton<MetadataSchema>.GetInstance().Find(StringTable.K());
            string name = (group + (StringTable.q() + displayName));
            if ((type == default(Expressions.ColumnDataType))) {
                return null;
            }
            string baseColumn = StringTable.bz();
            bool first = true;
            foreach (char character in displayName) {
                char upper = char.ToUpper(character);
                if ((((upper >= 'A') 
                            && (upper <= 'Z')) 
                            || ((character == '_') 
                            || ((first == false) 
                            && ((upper >= '0') 
                            && (upper <= '9')))))) {
                    baseColumn = (baseColumn + upper);
                }
                if ((baseColumn.Length > 20)) {
                    break;
                }
                first = false;
            }
            int suffix = 1;
            string column;
            bool unique;
            do {
                unique = true;
                if ((suffix > 1)) {
                    column = (baseColumn + suffix.ToString());
                }
                else {
                    column = baseColumn;
                }
                foreach (ColumnDefinition existing in this.GetEntries(scope)) {
                    if (DataAccess.NameComparer.A(existing.Column, column)) {
                        unique = false;
                    }
                }
                suffix = checked((suffix + 1));
            }
            while ((unique == false));
            ColumnDefinition definition = new ColumnDefinition();
            definition.VTable = StringTable.K();
            definition.Column = column;
            definition.DataType = type;
            definition.DisplayImage = image;
            definition.DisplayName = displayName;
            definition.Name = name;
            definition.PropertyOrder = 0;
            definition.PropertyGroup = group;
            definition.Table = table;
            objectType.GetColumns().Add(definition);
            objectType.GetColumns().SaveTo(connection);
            created = true;
            return Sql.Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns().Find(name);
        }
        
        public void SetEntryValue(DataAccess.DbSession connection, System.Guid id, string displayName, Expressions.ColumnDataType type, object value) {
            ColumnDefinition definition = this.GetOrAddEntry(connection, App.Import.SearchScope.Subtree, displayName, type);
            this.SetValue(connection, id, definition.Name, value);
        }
        
        public bool RemoveEntry(DataAccess.DbSession connection, App.Import.SearchScope scope, string displayName) {
            ColumnDefinition definition = this.GetOrAddEntry(connection, scope, displayName);
            ObjectType objectType = Sql.Singleton<MetadataSchema>.GetInstance().Find(StringTable.K());
            if ((definition == null)) {
                return false;
            }
            else {
                objectType.GetColumns().Remove(definition);
                objectType.GetColumns().Save();
                Sql.Singleton<MetadataSchema>.GetInstance().Apply(connection);
                return true;
            }
        }
        
        public System.Collections.Generic.IList<ColumnDefinition> GetEntries(App.Import.SearchScope scope) {
            string table = null;
            switch (scope) {
                case App.Import.SearchScope.Self:
                    table = TableNames.ScriptedTable;
                    break;
                case App.Import.SearchScope.Children:
                    table = TableNames.ScriptedUserTable;
                    break;
                case App.Import.SearchScope.Subtree:
                    table = TableNames.UserDefinedTable;
                    break;
            }
            ObjectType objectType = Sql.Singleton<MetadataSchema>.GetInstance().Find(StringTable.K());
            System.Collections.Generic.List<ColumnDefinition> result = new System.Collections.Generic.List<ColumnDefinition>();
            foreach (ColumnDefinition definition in objectType.GetColumns()) {
                if (DataAccess.NameComparer.A(definition.Table, table)) {
                    result.Add(definition);
                }
            }
            return result;
        }
        
        private void SetValue(DataAccess.DbSession connection, System.Guid id, string name, object value) {
            DataAccess.DbSession targetConnection = connection;
            System.Guid targetId = id;
            System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
            values.Add(name, value);
            this.SetValues(targetConnection, targetId, values, false);
        }
        
        private void SetValues(DataAccess.DbSession connection, System.Guid id, System.Collections.Generic.IDictionary<string, object> values, bool split) {
            using (DataAccess.ScopedHandle scope = new DataAccess.ScopedHandle(connection)) {
                ObjectType objectType = Sql.Singleton<MetadataSchema>.GetInstance().Find(StringTable.K());
                Reporting.RecordStore store = new Reporting.RecordStore();
                Reporting.RowValues row = new Reporting.RowValues();
                string table = null;
                foreach (System.Collections.Generic.KeyValuePair<string, object> entry in values) {
                    if ((entry.Key == RxColumnKeys.IndexKey)) {
                        row.SetId(new App.Import.KeyValue(entry.Value));
                    }
                    else {
                        ColumnDefinition definition = Sql.Singleton<MetadataSchema>.GetInstance().Find(StringTable.K()).GetColumns().Find(entry.Key);
                        if (Sql.Singleton<MetadataSchema>.GetInstance().GetTables().Find(definition.Table).HoldsUserData) {
                            throw new App.Import.FieldException(StringTable.GF());
                        }
                        if (string.IsNullOrEmpty(table)) {
                            if ((values.ContainsKey(RxColumnKeys.IndexKey) == false)) {
                                row.SetId(App.Import.KeyValue.CreateDefault(Sql.Singleton<MetadataSchema>.GetInstance().GetTables().Find(definition.Table).HasGuidIndex));
                            }
                            table = definition.Table;
                        }
                        else {
                            if ((table != definition.Table)) {
                                throw new App.Import.FieldException(StringTable.Gf());
                            }
                        }
                        Reporting.FieldValue field = new Reporting.FieldValue(definition, new Sql.ConstantValue(entry.Value, definition.DataType));
                        row.AddValue(field);
                    }
                }
                Reporting.NodeKey key = new Reporting.NodeKey(table, (string)null, objectType);
                System.DateTime validFrom = System.DateTime.Parse(StringTable.Dz());
                store.SaveSplitSegments(connection, id, key, row, validFrom, Reporting.RecordStore.OpenEndDate, split);
                scope.Release();
            }
        }
        
        public void SetEntryType(DataAccess.DbSession connection, System.Guid id, System.Guid classId) {
            this.SetValue(connection, id, StringTable.k(), ((object)(classId)));
        }
        
        public void SaveListGenRule(DataAccess.DbSession connection, System.Guid id, string listGenRuleId, string singularName, string pluralName, string singularImage, string pluralImage, System.Nullable<int> order) {
            using (DataAccess.ScopedHandle scope = new DataAccess.ScopedHandle(connection)) {
                DeviceClassRepository repository = new DeviceClassRepository(scope.GetInner());
                ClassOrderRecord record;
                if ((repository.ContainsKey(id) == false)) {
                    int maxOrder = 0;
                    foreach (ClassOrderRecord existing in repository) {
                        maxOrder = System.Math.Max(maxOrder, existing.Order);
                    }
                    maxOrder = checked((maxOrder + 1));
                    record = new ClassOrderRecord();
                    record.Id = id;
                    record.Order = maxOrder;
                    repository.Add(record);
                }
                else {
                    record = repository.GetItem(id);
                    if ((singularImage.StartsWith(StringTable.Fg()) 
                                && record.SingularImage.StartsWith(StringTable.n()))) {
                        this.DeleteImage(scope.GetInner(), new System.Guid(record.SingularImage));
                    }
                    if ((pluralImage.StartsWith(StringTable.Fg()) 
                                && record.PluralImage.StartsWith(StringTable.n()))) {
                        this.DeleteImage(scope.GetInner(), new System.Guid(record.PluralImage));
                    }
                }
                record.ListGenRuleId = listGenRuleId;
                record.SingularName = singularName;
                record.PluralName = pluralName;
                if (singularImage.StartsWith(StringTable.Fg())) {
                    System.Guid imageId = this.SaveImage(scope.GetInner(), System.Guid.NewGuid(), System.Convert.FromBase64CharArray(singularImage.ToCharArray(), 1, checked((singularImage.Length - 1))));
                    singularImage = imageId.ToString(StringTable.bo());
                }
                if (pluralImage.StartsWith(StringTable.Fg())) {
                    pluralImage = this.SaveImage(scope.GetInner(), System.Guid.NewGuid(), System.Convert.FromBase64CharArray(pluralImage.ToCharArray(), 1, checked((pluralImage.Length - 1)))).ToString(StringTable.bo());
                }
                record.SingularImage = singularImage;
                record.PluralImage = pluralImage;
                if (order.HasValue) {
                    record.Order = order.Value;
                }
                repository.SaveChanges();
                scope.Release();
            }
        }
        
        public void DeleteListGenRule(DataAccess.DbSession connection, System.Guid id) {
            using (DataAccess.ScopedHandle scope = new DataAccess.ScopedHandle(connection)) {
                DeviceClassRepository repository = new DeviceClassRepository(scope.GetInner());
                if (repository.ContainsKey(id)) {
                    ClassOrderRecord record = repository.GetItem(id);
                    if (record.SingularImage.StartsWith(StringTable.n())) {
                        this.DeleteImage(scope.GetInner(), new System.Guid(record.SingularImage));
                    }
                    if (record.PluralImage.StartsWith(StringTable.n())) {
                        this.DeleteImage(scope.GetInner(), new System.Guid(record.PluralImage));
                    }
                    repository.Remove(record);
                    DataAccess.DbSession scopeConnection = scope.GetInner();
                    Sql.TableIdentifier table = new Sql.TableIdentifier(StringTable.E());
                    Expressions.ColumnAssignment[] values = new Expressions.ColumnAssignment[] {
                            new Expressions.ColumnAssignment(StringTable.e(), new Sql.ConstantValue(new System.Guid(StringTable.GG())))};
                    scopeConnection.ExecuteNonQuery(new Expressions.UpdateStatement(table, new Expressions.ColumnAssignmentList(values), new Expressions.BinaryExpression(Expressions.FilterOperator.Equal, new Sql.ColumnRef(StringTable.e()), new Sql.ConstantValue(id))));
                    repository.SaveChanges();
                }
                scope.GetInner().ExecuteNonQuery(new Expressions.DeleteStatement(new Sql.TableIdentifier(StringTable.Y()), new Expressions.BinaryExpression(Expressions.FilterOperator.Equal, new Sql.ColumnRef(StringTable.y()), new Sql.ConstantValue(id.ToString(StringTable.bo())))));
                scope.Release();
            }
        }
        
        public void MoveClassOrder(DataAccess.DbSession connection, System.Guid id, System.Guid afterId) {
            DeviceClassRepository repository = new DeviceClassRepository(connection);
            if ((repository.ContainsKey(id) == false)) {
                return;
            }
            ClassOrderRecord moved = repository.GetItem(id);
            System.Collections.Generic.List<ClassOrderRecord> records = new System.Collections.Generic.List<ClassOrderRecord>(repository);
            records.Sort(ListGenRuleService.CompareByOrder);
            moved.Order = 0;
            int order = 1;
            foreach (ClassOrderRecord record in records) {
                if ((record.Id == afterId)) {
                    moved.Order = order++;
                }
                if ((record.Id != id)) {
                    record.Order = order++;
                }
            }
            if ((moved.Order == 0)) {
                moved.Order = order;
            }
            repository.SaveChanges();
        }
        
        public void SetModifiedDate(DataAccess.DbSession connection, System.Guid id) {
            this.SetValue(connection, id, StringTable.Gg(), System.DateTime.Now);
        }
        
        public void ClearModifiedDate(DataAccess.DbSession connection, System.Guid id) {
            this.SetValue(connection, id, StringTable.Gg(), null);
        }
        
        public System.Guid SaveImage(DataAccess.DbSession connection, System.Guid id, byte[] data) {
            using (DataAccess.ScopedHandle scope = new DataAccess.ScopedHandle(connection)) {
                Sql.TableIdentifier table = new Sql.TableIdentifier(StringTable.O());
                Expressions.ColumnAssignment[] values = new Expressions.ColumnAssignment[] {
                        new Expressions.ColumnAssignment(StringTable.o(), new Sql.ConstantValue(id)),
                        new Expressions.ColumnAssignment(StringTable.P(), new Sql.ConstantValue(data))};
                scope.GetInner().ExecuteNonQuery(new Expressions.InsertStatement(table, new Expressions.ColumnAssignmentList(values)));
                scope.Release();
            }
            return id;
        }
        
        public void DeleteImage(DataAccess.DbSession connection, System.Guid id) {
            using (DataAccess.ScopedHandle scope = new DataAccess.ScopedHandle(connection)) {
                scope.GetInner().ExecuteNonQuery(new Expressions.DeleteStatement(new Sql.TableIdentifier(StringTable.O()), new Expressions.BinaryExpression(Expressions.FilterOperator.Equal, new Sql.ColumnRef(StringTable.o()), new Sql.ConstantValue(id))));
                scope.Release();
            }
        }
        
        public void SaveRecordHeader(DataAccess.DbSession connection, System.Guid id, System.Guid index, System.DateTime timestamp, string comment, System.Nullable<System.DateTime> endDate) {
            System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
            values.Add(RxColumnKeys.IndexKey, index);
            values.Add(StringTable.DP(), timestamp);
            values.Add(StringTable.GH(), comment);
            if ((endDate.HasValue == true)) {
                values.Add(StringTable.Gh(), endDate.Value);
            }
            else {
                values.Add(StringTable.Gh(), null);
            }
            values.Add(StringTable.GI(), Sql.Singleton<App.Storage.Xml.LoggerBase>.GetInstance().GetName());
            values.Add(StringTable.Gi(), Sql.Singleton<App.Storage.Xml.LoggerBase>.GetInstance().GetDescription());
            this.SetValues(connection, id, values, false);
        }

        public void SetRecordIndex(DataAccess.DbSession connection, System.Guid id, System.Guid index) {
            System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
            values.Add(RxColumnKeys.IndexKey, index);
            values.Add(StringTable.DP(), null);
            System.Collections.Generic.Dictionary<string, object> recordValues = values;
            this.SetValues(connection, id, recordValues, true);
        }
        
        private static int CompareByOrder(ClassOrderRecord first, ClassOrderRecord second) {
            return first.Order.CompareTo(second.Order);
        }
    }
    
    public class ClassOrderRecord {
        [Expressions.ColumnMap("ID", true)]
        public System.Guid Id;
        
        private string listGenRuleId;
        
        private string singularName;
        
        private string pluralName;
        
        private string singularImage;
        
        private string pluralImage;
        
        private int order;
        
        public ClassOrderRecord() {
            Id = System.Guid.Empty;
        }
        
        [Expressions.ColumnMap("LISTGENRULEID")]
        public string ListGenRuleId {
            get {
                return this.listGenRuleId;
            }
            set {
                this.listGenRuleId = value;
            }
        }
        
        [Expressions.ColumnMap("NAMESINGULAR")]
        public string SingularName {
            get {
                return this.singularName;
            }
            set {
                this.singularName = value;
            }
        }
        
        [Expressions.ColumnMap("NAMEPLURAL")]
        public string PluralName {
            get {
                return this.pluralName;
            }
            set {
                this.pluralName = value;
            }
        }
        
        [Expressions.ColumnMap("IMAGESINGULAR")]
        public string SingularImage {
            get {
                return this.singularImage;
            }
            set {
                this.singularImage = value;
            }
        }
        
        [Expressions.ColumnMap("IMAGEPLURAL")]
        public string PluralImage {
            get {
                return this.pluralImage;
            }
            set {
                this.pluralImage = value;
            }
        }
        
        [Expressions.ColumnMap("CLASSORDER")]
        public int Order {
            get {
                return this.order;
            }
            set {
                this.order = value;
            }
        }
    }
    
    internal class QueryTable {
        public RelationRow tableInfo;
        
        public Sql.JoinTable tableRef;
        
        public string key;
        
        public string alias;
        
        public QueryTable() {}
        
        public string TableName() {
            if ((tableInfo != null)) {
                return tableInfo.Name;
            }
            return ((Sql.TableIdentifier)(tableRef.TableRef.Table)).TableName;
        }
    }
    
    internal class QueryTableCollection : System.Collections.ObjectModel.KeyedCollection<string, QueryTable> {
        public QueryTableCollection() : 
                base(DataAccess.ComparerFactory.A()) {
        }
        
        public QueryTable GetOrAddByName(string name, string alias, ObjectType objectType) {
            string key = (StringTable.GJ() + name);
            if ((string.IsNullOrEmpty(alias) == false)) {
                key = (key + (StringTable.Gj() + alias));
            }
            if (this.Contains(key)) {
                return this[key];
            }
            QueryTable table = new QueryTable();
            table.tableInfo = objectType.GetRelations().Find(name);
            table.key = key;
            table.alias = alias;
            QueryTable result = table;
            this.Add(result);
            return result;
        }
        
        public QueryTable GetOrAddByRef(Sql.JoinTable reference, ObjectType objectType) {
            Sql.TableIdentifier tableName = (reference.TableRef.Table as Sql.TableIdentifier);
            if (((objectType != null) 
                        && (DataAccess.NameComparer.A(tableName.TableName, objectType.ObjectKey) == false))) {
                throw new Reporting.QueryException(StringTable.GK(), new object[] {
                            objectType.ObjectKey,
                            tableName.TableName});
            }
            string key = (reference.TableRef.Alias ?? tableName.TableName);
            if (this.Contains(key)) {
                return this[key];
            }
            QueryTable table = new QueryTable();
            table.tableRef = reference;
            table.key = key;
            QueryTable result = table;
            this.Add(result);
            return result;
        }
        
        protected override string GetKeyForItem(QueryTable item) {
            return item.key;
        }
    }
    
    public static class RxColumnKeys {
        public static readonly string ObjectIdKey = "RX_OBJID";
        
        public static readonly string ValidFromKey = "RX_VALIDFROM";
        
        public static readonly string ValidToKey = "RX_VALIDTO";
        
        public static readonly string IndexKey = "RX_INDEX";
        
        public static readonly string CompOfKey = "RX_COMPOF";
        
        public static readonly string UserIdKey = "RX_USERID";
    }
}
