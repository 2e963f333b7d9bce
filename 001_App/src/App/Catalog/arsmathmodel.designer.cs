namespace App.Catalog {
    using System;
    
    
    public class ListGenRuleService {
        public ColumnDefinition GetOrAddEntry(B.DataConnection connection, App.Import.SearchScope scope, string displayName) {
            return this.GetOrAddEntry(connection, scope, displayName, default(D.ColumnType));
        }
        
        public ColumnDefinition GetOrAddEntry(B.DataConnection connection, App.Import.SearchScope scope, string displayName, D.ColumnType type) {
            bool created = false;
            ColumnDefinition result = this.GetOrAddEntryCore(connection, scope, displayName, type, out created);
            if (created) {
                Services.ServiceLocator<MetadataSchema>.a().Apply(connection);
            }
            return result;
        }
        
        public ColumnDefinition GetOrAddEntryCore(B.DataConnection connection, App.Import.SearchScope scope, string displayName, D.ColumnType type, out bool created) {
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
                    if (B.AccountNames.A(existing.DisplayName, displayName)) {
                        if (((existing.DataType != type) 
                                    && (type != default(D.ColumnType)))) {
                            throw new App.Import.FieldException(StringTable.Ge(), new object[] {
                                        displayName,
                                        group.ToLower(System.Globalization.CultureInfo.InvariantCulture)});
                        }
                        return existing;
                    }
                }
                if (((System.DateTime.Now - Services.ServiceLocator<MetadataSchema>.a().LoadedAt).TotalSeconds < 10)) {
                    break;
                }
                if ((attempt == 0)) {
                    Services.ServiceLocator<B.ProjectContext>.a().C();
                    Services.ServiceLocator<MetadataSchema>.b();
                }
            }
            ObjectType objectType = Services.ServiceLocator<MetadataSchema>.a().A(StringTable.K());
            string name = (group + (StringTable.q() + displayName));
            if ((type == default(D.ColumnType))) {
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
                    if (B.AccountNames.A(existing.Column, column)) {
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
            objectType.GetColumns().A(connection);
            created = true;
            return Services.ServiceLocator<MetadataSchema>.a().A(StringTable.K()).GetColumns().A(name);
        }
        
        public void SetEntryValue(B.DataConnection connection, System.Guid id, string displayName, D.ColumnType type, object value) {
            ColumnDefinition definition = this.GetOrAddEntry(connection, App.Import.SearchScope.Subtree, displayName, type);
            this.SetValue(connection, id, definition.Name, value);
        }
        
        public bool RemoveEntry(B.DataConnection connection, App.Import.SearchScope scope, string displayName) {
            ColumnDefinition definition = this.GetOrAddEntry(connection, scope, displayName);
            ObjectType objectType = Services.ServiceLocator<MetadataSchema>.a().A(StringTable.K());
            if ((definition == null)) {
                return false;
            }
            else {
                objectType.GetColumns().Remove(definition);
                objectType.GetColumns().b();
                Services.ServiceLocator<MetadataSchema>.a().Apply(connection);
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
            ObjectType objectType = Services.ServiceLocator<MetadataSchema>.a().A(StringTable.K());
            System.Collections.Generic.List<ColumnDefinition> result = new System.Collections.Generic.List<ColumnDefinition>();
            foreach (ColumnDefinition definition in objectType.GetColumns()) {
                if (B.AccountNames.A(definition.Table, table)) {
                    result.Add(definition);
                }
            }
            return result;
        }
        
        private void SetValue(B.DataConnection connection, System.Guid id, string name, object value) {
            B.DataConnection targetConnection = connection;
            System.Guid targetId = id;
            System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();
            values.Add(name, value);
            this.SetValues(targetConnection, targetId, values, false);
        }
        
        private void SetValues(B.DataConnection connection, System.Guid id, System.Collections.Generic.IDictionary<string, object> values, bool split) {
            using (B.DataScope scope = new B.DataScope(App.Bootstrap.AppBootstrap.CurrentSession())) {
                ObjectType objectType = Services.ServiceLocator<MetadataSchema>.a().A(StringTable.K());
                Reporting.RecordStore store = new Reporting.RecordStore();
                Reporting.RowValues row = new Reporting.RowValues();
                string table = null;
                foreach (System.Collections.Generic.KeyValuePair<string, object> entry in values) {
                    if ((entry.Key == RxColumnKeys.IndexKey)) {
                        row.SetId(new App.Import.KeyValue(entry.Value));
                    }
                    else {
                        ColumnDefinition definition = Services.ServiceLocator<MetadataSchema>.a().A(StringTable.K()).GetColumns().A(entry.Key);
                        if (Services.ServiceLocator<MetadataSchema>.a().GetTables().A(definition.Table).aOC) {
                            throw new App.Import.FieldException(StringTable.GF());
                        }
                        if (string.IsNullOrEmpty(table)) {
                            if ((values.ContainsKey(RxColumnKeys.IndexKey) == false)) {
                                row.SetId(App.Import.KeyValue.a(Services.ServiceLocator<MetadataSchema>.a().GetTables().A(definition.Table).aOb));
                            }
                            table = definition.Table;
                        }
                        else {
                            if ((table != definition.Table)) {
                                throw new App.Import.FieldException(StringTable.Gf());
                            }
                        }
                        Reporting.FieldValue field = new Reporting.FieldValue(definition, new Services.ColumnValue(entry.Value, definition.DataType));
                        row.AddValue(field);
                    }
                }
                Reporting.NodeKey key = new Reporting.NodeKey(table, (string)null, objectType);
                System.DateTime validFrom = System.DateTime.Parse(StringTable.Dz());
                store.SaveSplitSegments(connection, id, key, row, validFrom, Reporting.RecordStore.OpenEndDate, split);
                scope.a();
            }
        }
        
        public void SetEntryType(B.DataConnection connection, System.Guid id, System.Guid classId) {
            this.SetValue(connection, id, StringTable.k(), ((object)(classId)));
        }
        
        public void SaveListGenRule(B.DataConnection connection, System.Guid id, string listGenRuleId, string singularName, string pluralName, string singularImage, string pluralImage, System.Nullable<int> order) {
            using (B.DataScope scope = new B.DataScope(connection)) {
                DeviceClassRepository repository = new DeviceClassRepository(scope.A());
                ClassOrderRecord record;
                if ((repository.a(id) == false)) {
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
                    record = repository.A(id);
                    if ((singularImage.StartsWith(StringTable.Fg()) 
                                && record.SingularImage.StartsWith(StringTable.n()))) {
                        this.DeleteImage(scope.A(), new System.Guid(record.SingularImage));
                    }
                    if ((pluralImage.StartsWith(StringTable.Fg()) 
                                && record.PluralImage.StartsWith(StringTable.n()))) {
                        this.DeleteImage(scope.A(), new System.Guid(record.PluralImage));
                    }
                }
                record.ListGenRuleId = listGenRuleId;
                record.SingularName = singularName;
                record.PluralName = pluralName;
                if (singularImage.StartsWith(StringTable.Fg())) {
                    System.Guid imageId = this.SaveImage(scope.A(), System.Guid.NewGuid(), System.Convert.FromBase64CharArray(singularImage.ToCharArray(), 1, checked((singularImage.Length - 1))));
                    singularImage = imageId.ToString(StringTable.bo());
                }
                if (pluralImage.StartsWith(StringTable.Fg())) {
                    pluralImage = this.SaveImage(scope.A(), System.Guid.NewGuid(), System.Convert.FromBase64CharArray(pluralImage.ToCharArray(), 1, checked((pluralImage.Length - 1)))).ToString(StringTable.bo());
                }
                record.SingularImage = singularImage;
                record.PluralImage = pluralImage;
                if (order.HasValue) {
                    record.Order = order.Value;
                }
                repository.b();
                scope.a();
            }
        }
        
        public void DeleteListGenRule(B.DataConnection connection, System.Guid id) {
            using (B.DataScope scope = new B.DataScope(connection)) {
                DeviceClassRepository repository = new DeviceClassRepository(scope.A());
                if (repository.a(id)) {
                    ClassOrderRecord record = repository.A(id);
                    if (record.SingularImage.StartsWith(StringTable.n())) {
                        this.DeleteImage(scope.A(), new System.Guid(record.SingularImage));
                    }
                    if (record.PluralImage.StartsWith(StringTable.n())) {
                        this.DeleteImage(scope.A(), new System.Guid(record.PluralImage));
                    }
                    repository.Remove(record);
                    B.DataConnection scopeConnection = scope.A();
                    Services.TableName table = new Services.TableName(StringTable.E());
                    D.ColumnValue[] values = new D.ColumnValue[] {
                            new D.ColumnValue(StringTable.e(), new Services.ColumnValue(new System.Guid(StringTable.GG())))};
                    scopeConnection.a(new D.ProjectCommand(table, new D.ColumnValueList(values), new D.BinaryExpression(D.FilterOperator.Equal, new Services.ColumnReference(StringTable.e()), new Services.ColumnValue(id))));
                    repository.b();
                }
                scope.A().a(new D.UpdateCommand(new Services.TableName(StringTable.Y()), new D.BinaryExpression(D.FilterOperator.Equal, new Services.ColumnReference(StringTable.y()), new Services.ColumnValue(id.ToString(StringTable.bo())))));
                scope.a();
            }
        }
        
        public void MoveClassOrder(B.DataConnection connection, System.Guid id, System.Guid afterId) {
            DeviceClassRepository repository = new DeviceClassRepository(connection);
            if ((repository.a(id) == false)) {
                return;
            }
            ClassOrderRecord moved = repository.A(id);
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
            repository.b();
        }
        
        public void SetModifiedDate(B.DataConnection connection, System.Guid id) {
            this.SetValue(connection, id, StringTable.Gg(), System.DateTime.Now);
        }
        
        public void ClearModifiedDate(B.DataConnection connection, System.Guid id) {
            this.SetValue(connection, id, StringTable.Gg(), null);
        }
        
        public System.Guid SaveImage(B.DataConnection connection, System.Guid id, byte[] data) {
            using (B.DataScope scope = new B.DataScope(connection)) {
                Services.TableName table = new Services.TableName(StringTable.O());
                D.ColumnValue[] values = new D.ColumnValue[] {
                        new D.ColumnValue(StringTable.o(), new Services.ColumnValue(id)),
                        new D.ColumnValue(StringTable.P(), new Services.ColumnValue(data))};
                scope.A().a(new D.InsertCommand(table, new D.ColumnValueList(values)));
                scope.a();
            }
            return id;
        }
        
        public void DeleteImage(B.DataConnection connection, System.Guid id) {
            using (B.DataScope scope = new B.DataScope(connection)) {
                scope.A().a(new D.UpdateCommand(new Services.TableName(StringTable.O()), new D.BinaryExpression(D.FilterOperator.Equal, new Services.ColumnReference(StringTable.o()), new Services.ColumnValue(id))));
                scope.a();
            }
        }
        
        public void SaveRecordHeader(B.DataConnection connection, System.Guid id, System.Guid index, System.DateTime timestamp, string comment, System.Nullable<System.DateTime> endDate) {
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
            values.Add(StringTable.GI(), Services.ServiceLocator<b.ErrorLogger>.a().C());
            values.Add(StringTable.Gi(), Services.ServiceLocator<b.ErrorLogger>.a().c());
            this.SetValues(connection, id, values, false);
        }

        public void SetRecordIndex(B.DataConnection connection, System.Guid id, System.Guid index) {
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
        [D.ColumnAttribute("ID", true)]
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
        
        [D.ColumnAttribute("LISTGENRULEID")]
        public string ListGenRuleId {
            get {
                return this.listGenRuleId;
            }
            set {
                this.listGenRuleId = value;
            }
        }
        
        [D.ColumnAttribute("NAMESINGULAR")]
        public string SingularName {
            get {
                return this.singularName;
            }
            set {
                this.singularName = value;
            }
        }
        
        [D.ColumnAttribute("NAMEPLURAL")]
        public string PluralName {
            get {
                return this.pluralName;
            }
            set {
                this.pluralName = value;
            }
        }
        
        [D.ColumnAttribute("IMAGESINGULAR")]
        public string SingularImage {
            get {
                return this.singularImage;
            }
            set {
                this.singularImage = value;
            }
        }
        
        [D.ColumnAttribute("IMAGEPLURAL")]
        public string PluralImage {
            get {
                return this.pluralImage;
            }
            set {
                this.pluralImage = value;
            }
        }
        
        [D.ColumnAttribute("CLASSORDER")]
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
        
        public Services.cN tableRef;
        
        public string key;
        
        public string alias;
        
        public QueryTable() {}
        
        public string TableName() {
            if ((tableInfo != null)) {
                return tableInfo.Name;
            }
            return ((Services.TableName)(tableRef.TableRef.Table)).TableName;
        }
    }
    
    internal class QueryTableCollection : System.Collections.ObjectModel.KeyedCollection<string, QueryTable> {
        public QueryTableCollection() : 
                base(B.KeyComparer.A()) {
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
            table.tableInfo = objectType.GetRelations().A(name);
            table.key = key;
            table.alias = alias;
            QueryTable result = table;
            this.Add(result);
            return result;
        }
        
        public QueryTable GetOrAddByRef(Services.cN reference, ObjectType objectType) {
            Services.TableName tableName = (reference.TableRef.Table as Services.TableName);
            if (((objectType != null) 
                        && (B.AccountNames.A(tableName.TableName, objectType.ObjectKey) == false))) {
                throw new PolicyException(StringTable.GK(), new object[] {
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
