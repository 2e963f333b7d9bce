/*
 * Keeps an in-memory list of objects mapped to rows of one table and tracks inserts, updates and
 * deletes until they are written back. The constructor reflects over the item type's members
 * marked with ColumnMapAttribute and builds a ColumnMapping for each, with emitted getter and
 * setter delegates; the one required member becomes the key. LoadWhere and LoadFrom refill the
 * list from a query reader or an external sequence through GetOrCreateAt, and TrimTo drops any
 * leftovers. The Collection overrides record user edits in addedItems, removedItems and
 * modifiedItems, kept in step with the itemsByKey index. SaveChanges turns those lists into
 * DELETE, UPDATE and INSERT statements and then clears them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using System;
using System.Runtime.CompilerServices;

using App.Storage.Xml;
using Sql;
using DataAccess;
using Expressions;
using ColumnDefinition = App.Storage.Xml.ColumnDefinition;

namespace Mapping
{
    /// <summary>
    /// T0 is the key type and T1 the mapped item type; a subclass supplies the session and table
    /// name. Every key lookup goes through keyMapping, so the item type must mark one member as
    /// required for the list to be usable.
    /// </summary>
    [DefaultMember("Item")]
    public abstract class MappedCollection<T0, T1> : Collection<T1> where T1 : class
    {
        #region Fields (10) 

        /// <summary>
        /// Looked up in the session's table map for the schema and primary index, and used as the
        /// target of every generated statement.
        /// </summary>
        private string tableName;

        /// <summary>
        /// Set by LoadFrom; it reads a named column from an external entry and is handed to each
        /// loaded ExpressionBase item.
        /// </summary>
        private ValueFormatter valueFormatter;

        /// <summary>
        /// Set by LoadFrom; when non-null, MarkModified pushes every mapped value of a tagged item
        /// back through it.
        /// </summary>
        private MessageHandler messageHandler;

        /// <summary>
        /// Holds one entry per mapped field or property, in reflection order from the most derived
        /// type up through its bases; loads and statements walk it in this order.
        /// </summary>
        private IList<ColumnMapping> mappings;

        /// <summary>
        /// Mapping of the single member whose attribute reports required; BuildMappings throws if a
        /// second one appears.
        /// </summary>
        private ColumnMapping keyMapping = null;

        /// <summary>
        /// Maps each key to its item and is updated by every insert, remove, replace, load and
        /// trim, so GetItem and ContainsKey need no scan.
        /// </summary>
        private Dictionary<T0, T1> itemsByKey = null;

        /// <summary>
        /// Supplies the table map and query readers, and is wrapped by ScopedHandle when saving;
        /// subclasses can reach it.
        /// </summary>
        protected DbSession connection;

        /// <summary>
        /// Items inserted since the last load or save; SaveChanges emits an INSERT for each.
        /// </summary>
        private List<T1> addedItems = new List<T1>();

        /// <summary>
        /// Items removed that were not pending insert; each gets a DELETE by key on save.
        /// </summary>
        private List<T1> removedItems = new List<T1>();

        /// <summary>
        /// Items to be written with an UPDATE; MarkModified keeps at most one entry per key.
        /// </summary>
        private List<T1> modifiedItems = new List<T1>();

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// The session is stored before BuildMappings runs, because the mappings read the table
        /// schema from it.
        /// </summary>
        protected MappedCollection(DbSession session, string tableName)
        {
            connection = session;
            this.tableName = tableName;
            BuildMappings();

            if (itemsByKey == null)
            {
                // Keys are compared with KeyComparer rather than the default comparer of T0.
                itemsByKey = new Dictionary<T0, T1>(new KeyComparer<T0>());
            }
        }

        #endregion Constructors 

        #region Delegates and Events (2) 

        // Delegates (2) 

        private delegate void SetValueHandler(T1 item, object value);

        /// <summary>
        /// The emitted DynamicMethods are bound to these signatures: the item is passed typed as
        /// T1, and values travel as object, so value types are boxed and unboxed inside the IL.
        /// </summary>
        private delegate object GetValueHandler(T1 item);

        #endregion Delegates and Events 

        #region Methods (22) 

        /// <summary>
        /// Walks the item type and then each base type, collecting members (public and non-public)
        /// that carry ColumnMapAttribute.
        /// </summary>
        private void BuildMappings()
        {
            TableSchema schema = connection.TableMap.Tables.Find(tableName);
            Type itemType = typeof(T1);
            mappings = new List<ColumnMapping>();

            for (Type type = itemType; type != null; type = type.BaseType)
            {
                MemberInfo[] members = type.GetMembers(BindingFlags.Instance |
                    BindingFlags.Public | BindingFlags.NonPublic);

                foreach (MemberInfo member in members)
                {
                    // The attribute is read with inherit set to false, so an overriding member
                    // does not pick up its base member's mapping.
                    ColumnMapAttribute column = (ColumnMapAttribute)Attribute.GetCustomAttribute(member, typeof(ColumnMapAttribute), false);
                    var field = member as FieldInfo;
                    var property = member as PropertyInfo;

                    if (column != null)
                    {
                        if (field != null || property != null)
                        {
                            // GetMembers also returns members inherited from bases; this check
                            // maps each member only once, at the level that declares it.
                            if (member.DeclaringType == type)
                            {
                                if (column.IsTypeColumn)
                                {
                                    // Type discriminator columns are rejected outright.
                                    throw new NotImplementedException(StringTable.GetTypeColumnText());
                                }

                                ColumnMapping created = new ColumnMapping()
                                {
                                    Member = member,
                                    ColumnAttribute = column
                                };

                                var mapping = created;

                                if (field != null) { mapping.MemberType = field.FieldType; }
                                else { mapping.MemberType = property.PropertyType; }

                                // A mapping with an empty column name keeps Column null; most
                                // later uses check the name and skip such mappings.
                                if (!string.IsNullOrEmpty(column.GetColumnName()))
                                {
                                    mapping.Column = schema.Columns.Find(column.GetColumnName());
                                }

                                // Create the getter delegate.
                                var getter = new DynamicMethod(StringTable.GetText361(), typeof(object),
                                    new Type[] { typeof(T1) }, member.DeclaringType, false);
                                // The IL loads the item, then either calls the getter (non-public
                                // allowed) or reads the field. Owning the DynamicMethod with the
                                // declaring type lets it reach that type's private members.
                                ILGenerator getterIL = getter.GetILGenerator();
                                getterIL.Emit(OpCodes.Ldarg_0);

                                if (property != null)
                                {
                                    getterIL.EmitCall(OpCodes.Callvirt, property.GetGetMethod(true), null);
                                }
                                else
                                {
                                    getterIL.Emit(OpCodes.Ldfld, field);
                                }

                                // Without Box, a value-type member such as an int key would be
                                // returned raw where object is expected.
                                if (mapping.MemberType.IsValueType) { getterIL.Emit(OpCodes.Box, mapping.MemberType); }

                                getterIL.Emit(OpCodes.Ret);
                                mapping.Getter = (GetValueHandler)getter.CreateDelegate(typeof(GetValueHandler));


                                // Create the setter delegate.
                                if (property == null || property.GetSetMethod(true) != null)
                                {
                                    // Fields always get a setter; a property gets one only if it
                                    // has any set accessor, otherwise Setter stays null.
                                    var setter = new DynamicMethod(StringTable.GetSetterName(), typeof(void),
                                        new Type[] { typeof(T1), typeof(object) },
                                        member.DeclaringType, false);
                                    ILGenerator setterIL = setter.GetILGenerator();
                                    setterIL.Emit(OpCodes.Ldarg_0);
                                    setterIL.Emit(OpCodes.Ldarg_1);

                                    if (mapping.MemberType.IsValueType)
                                    {
                                        // Unbox_Any needs a boxed value of exactly the member
                                        // type, so incoming values are converted first (see
                                        // FromDbValue); reference types are checked with Castclass
                                        // instead.
                                        setterIL.Emit(OpCodes.Unbox_Any, mapping.MemberType);
                                    }
                                    else
                                    {
                                        setterIL.Emit(OpCodes.Castclass, mapping.MemberType);
                                    }


                                    if (property != null)
                                    {
                                        setterIL.EmitCall(OpCodes.Callvirt, property.GetSetMethod(true), null);
                                    }
                                    else
                                    {
                                        setterIL.Emit(OpCodes.Stfld, field);
                                    }

                                    setterIL.Emit(OpCodes.Ret);
                                    mapping.Setter = (SetValueHandler)setter.CreateDelegate(typeof(SetValueHandler));
                                }

                                mappings.Add(mapping);

                                // The required member becomes the key; a second required member
                                // anywhere in the hierarchy throws MappingException.
                                if (column.GetIsRequired())
                                {
                                    if (keyMapping == null) { keyMapping = mapping; }
                                    else
                                    {
                                        throw new MappingException(StringTable.GetDuplicateKeyText(), typeof(T1).ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Activator.CreateInstance with null arguments uses the public parameterless constructor,
        /// so T1 needs one.
        /// </summary>
        private T1 CreateItem()
        {
            return (T1)Activator.CreateInstance(typeof(T1), null);
        }

        /// <summary>
        /// DBNull becomes null. An enum's text goes through its TypeConverter, so names can be
        /// converted, and a number becomes the member with that value. Everything else is
        /// converted via the column type derived from the member type.
        /// </summary>
        private object FromDbValue(Type type, object value)
        {
            if (value == DBNull.Value)
            {
                value = null;
            }
            else if (type.IsEnum)
            {
                // For an enum whose underlying type is int, a stored 2L is first changed to int 2
                // and then to the enum member with value 2. A string such as "Red" goes through
                // the enum's TypeConverter instead.
                value = value is string ? TypeDescriptor.GetConverter(type).ConvertFrom(value)
                    : Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            }
            else
            {
                // Everything else goes through ConstantValue, using the column type that
                // ConstantValue.GetColumnType picks for the member type.
                value = ConstantValue.ConvertValue(value, ConstantValue.GetColumnType(type), null);
            }

            return value;
        }

        /// <summary>
        /// Used only for values sent to messageHandler. An enum value whose runtime type differs
        /// from the member type is converted to the member type by its converter; all other values
        /// pass through unchanged.
        /// </summary>
        private object ToExternalValue(Type type, object value)
        {
            if (value != null && value.GetType().IsEnum && value.GetType() != type)
            {
                value = TypeDescriptor.GetConverter(value).ConvertTo(value, type);
            }

            return value;
        }

        /// <summary>
        /// Re-adding an item whose key is pending delete cancels the delete and queues an UPDATE
        /// instead of a new INSERT; otherwise the item is queued for insert. itemsByKey.Add throws
        /// on a duplicate key before the base list changes.
        /// </summary>
        protected override void InsertItem(int index, T1 item)
        {
            T0 key = GetKey(item);
            T1 removed = TakeByKey(removedItems, key);

            if (removed != null)
            {
                MarkModified(item);
            }
            else
            {
                addedItems.Add(item);
            }

            itemsByKey.Add(key, item);
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            T1 item = base[index];
            T0 key = GetKey(item);

            // An item removed before it was saved drops out of the pending inserts and updates.
            // Only an item that was not pending insert goes to removedItems, so a DELETE is issued
            // for its key on save.
            bool wasAdded = false;

            // Only the first item with that key is removed; the break also ends iteration right
            // after the list changes, which the enumerator requires.
            foreach (T1 added in addedItems)
            {
                if (object.Equals(GetKey(added), key))
                {
                    addedItems.Remove(added);
                    wasAdded = true;
                    break;
                }
            }

            foreach (T1 modified in modifiedItems)
            {
                if (object.Equals(GetKey(modified), key))
                {
                    modifiedItems.Remove(modified);
                    break;
                }
            }

            itemsByKey.Remove(key);
            // An item still pending insert never reached the table, so it needs no DELETE.
            if (!wasAdded) { removedItems.Add(item); }
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T1 item)
        {
            T1 oldItem = base[index];
            // Replacing an element is tracked as a delete of the old item (unless it was still
            // pending insert) plus an insert of the new one, even when both share the same key.
            T0 oldKey = (T0)keyMapping.Getter(oldItem);
            itemsByKey.Remove(oldKey);
            if (!addedItems.Remove(oldItem)) { removedItems.Add(oldItem); }
            T0 newKey = (T0)keyMapping.Getter(item);
            // Add throws if the new key already belongs to another element.
            itemsByKey.Add(newKey, item);
            addedItems.Add(item);

            base.SetItem(index, item);
        }

        /// <summary>
        /// Searches linearly by key and removes and returns the first match, or null if there is
        /// none; InsertItem uses this to tell a re-added item apart.
        /// </summary>
        private T1 TakeByKey(IList<T1> items, T0 key)
        {
            for (int i = 0; i < items.Count; i++)
            {
                T1 item = items[i];

                if (object.Equals(GetKey(item), key))
                {
                    items.RemoveAt(i);
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Puts the item for key at position index and writes through Items, so no changes are
        /// tracked. For example, with [A(1), B(2)] and key 2 at index 0, B is moved from its place
        /// to index 0, giving [B, A]. With key 1 at index 0, A is reused in place. A key not in the
        /// index gets a new item, and one past the end is appended.
        /// </summary>
        private T1 GetOrCreateAt(int index, T0 key)
        {
            T1 result;

            if (Count > index)
            {
                T1 current = base[index];
                T0 currentKey = (T0)keyMapping.Getter(current);

                if (!object.Equals(key, currentKey))
                {
                    if (itemsByKey.ContainsKey(key))
                    {
                        result = itemsByKey[key];
                        Items.Remove(result);
                    }
                    else
                    {
                        result = CreateItem();
                        itemsByKey.Add(key, result);
                    }

                    Items.Insert(index, result);
                }
                else
                {
                    result = current;
                }
            }
            else
            {
                result = CreateItem();
                itemsByKey.Add(key, result);
                Items.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Unboxes the getter result to T0; for value types the member type must be T0 exactly, so
        /// an int member cannot serve a long key.
        /// </summary>
        private T0 GetKey(T1 item)
        {
            return (T0)keyMapping.Getter(item);
        }

        /// <summary>
        /// Removes elements from position count onward, from both the list and the index, without
        /// recording deletes; rows missing from the source are dropped from memory rather than
        /// deleted.
        /// </summary>
        private void TrimTo(int count)
        {
            while (Items.Count > count)
            {
                T1 item = Items[count];
                T0 key = (T0)keyMapping.Getter(item);
                itemsByKey.Remove(key);

                Items.RemoveAt(count);
            }
        }

        /// <summary>
        /// Only ExpressionBase items are wired. Each receives the session, the source entry, the
        /// formatter and the handler through its setters, and Initialize runs after all of them are
        /// set.
        /// </summary>
        private void AttachItem(T1 item, object source)
        {
            ExpressionBase node = item as ExpressionBase;

            if (node != null)
            {
                node.SetParentNode(connection);
                node.SetTag(source);
                node.SetNodeKind(valueFormatter);
                node.SetAlias(messageHandler);
                node.Initialize();
            }
        }

        /// <summary>
        /// Clears the list and index through Items, so nothing is tracked as removed, and discards
        /// all pending changes. valueFormatter and messageHandler keep their values.
        /// </summary>
        private void ResetState()
        {
            Items.Clear();
            itemsByKey.Clear();
            removedItems.Clear();
            addedItems.Clear();
            modifiedItems.Clear();
        }

        /// <summary>
        /// With a named key column, the condition is a single key = value. Otherwise it ANDs one
        /// equality per primary-index column, matching each column to a mapping with NameComparer.
        /// For example, index columns A and B give (A = a) AND (B = b), starting from null for the
        /// first column.
        /// </summary>
        private SqlCondition BuildKeyCondition(T1 item)
        {
            if (!string.IsNullOrEmpty(keyMapping.ColumnAttribute.GetColumnName()))
            {
                return new BinaryExpression(FilterOperator.Equal,
                    new ColumnRef(keyMapping.ColumnAttribute.GetColumnName()), new ConstantValue(keyMapping.Getter(item), keyMapping.Column.ColumnType));
            }
            else
            {
                SqlCondition condition = null;

                foreach (IndexColumn indexColumn in connection.TableMap.Tables.Find(tableName).PrimaryIndex.Columns)
                {
                    ColumnMapping found = null;

                    foreach (ColumnMapping mapping in mappings)
                    {
                        if (NameComparer.AreEqual(mapping.ColumnAttribute.GetColumnName(), indexColumn.Name))
                        {
                            found = mapping;
                            break;
                        }
                    }

                    condition = QueryFactory.AndConditions(condition,
                        new BinaryExpression(FilterOperator.Equal, new ColumnRef(found.ColumnAttribute.GetColumnName()),
                            new ConstantValue(found.Getter(item), found.Column.ColumnType)));
                }

                return condition;
            }
        }

        /// <summary>
        /// With skipKey true (for UPDATE), the required key member is left out because it appears
        /// in the WHERE clause; with false (for INSERT), it is included. Mappings without a column
        /// name are skipped.
        /// </summary>
        private ColumnAssignmentList BuildAssignments(T1 item, bool skipKey)
        {
            ColumnAssignmentList assignments = new ColumnAssignmentList();

            foreach (ColumnMapping mapping in mappings)
            {
                if (!mapping.ColumnAttribute.GetIsRequired() || !skipKey)
                {
                    if (!string.IsNullOrEmpty(mapping.ColumnAttribute.GetColumnName()))
                    {
                        assignments.Add(new ColumnAssignment(mapping.ColumnAttribute.GetColumnName(),
                            new ConstantValue(mapping.Getter(item), mapping.Column.ColumnType)));
                    }
                }
            }

            return assignments;
        }

        /// <summary>
        /// Replaces the contents with table rows, filtered by columnName = value when columnName is
        /// non-null, and reads only the columns columnFilter accepts. Pending changes are discarded
        /// first, and loaded items are not queued for insert.
        /// </summary>
        public void LoadWhere(string columnName, object value, Predicate<string> columnFilter = null)
        {
            ResetState();
            SelectColumnCollection columns = new SelectColumnCollection();

            foreach (ColumnMapping mapping in mappings)
            {
                if (mapping.ColumnAttribute.GetColumnName() != null)
                {
                    if (columnFilter == null || columnFilter(mapping.ColumnAttribute.GetColumnName()))
                    {
                        columns.Add(new SelectColumn(new ColumnRef(mapping.ColumnAttribute.GetColumnName())));
                    }
                }
            }

            SelectStatement select;
            {
                SqlCondition condition = null;
                ColumnDataType columnType;

                if (columnName != null)
                {
                     // The constant takes its column type from the schema, so the value is typed
                     // like the column it is compared against.
                     columnType = connection.TableMap.Tables.Find(tableName).Columns.Find(columnName).ColumnType;
                     condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(columnName), new ConstantValue(value, columnType));
                }

                select = new SelectStatement(columns, new DerivedTable(tableName), condition);
            }

            int count = 0;

            using (IRowValues reader = (IRowValues)connection.QueryReader(select))
            {
                var type = reader.GetType();
                type.GetProperty(StringTable.GetItemPropertyName(), typeof(object), new Type[] { typeof(string) });
                var props = reader.GetType().GetProperties();
                var members = reader.GetType().GetMembers();

                while (reader.Advance())
                {
                    T0 key;

                    // With a named key column, the raw reader value is cast straight to T0, so it
                    // must already be a T0. Otherwise a scratch item is filled and its key is read
                    // back through the getter.
                    if (!string.IsNullOrEmpty(keyMapping.ColumnAttribute.GetColumnName()))
                    {
                        key = (T0)reader[keyMapping.ColumnAttribute.GetColumnName()];
                    }
                    else
                    {
                        T1 keyItem = CreateItem();

                        foreach (ColumnMapping mapping in mappings)
                        {
                            if (!string.IsNullOrEmpty(mapping.ColumnAttribute.GetColumnName()) &&
                                (columnFilter == null || columnFilter(mapping.ColumnAttribute.GetColumnName())))
                            {
                                mapping.Setter(keyItem, FromDbValue(mapping.MemberType, reader[mapping.ColumnAttribute.GetColumnName()]));
                            }
                        }

                        key = GetKey(keyItem);
                    }

                    // The item for row number count goes to position count, so the list follows
                    // the reader's row order.
                    T1 item = GetOrCreateAt(count, key);
                    AttachItem(item, null);

                    foreach (ColumnMapping mapping in mappings)
                    {
                        if (!string.IsNullOrEmpty(mapping.ColumnAttribute.GetColumnName()))
                        {
                            if (columnFilter == null || columnFilter(mapping.ColumnAttribute.GetColumnName()))
                            {
                                mapping.Setter(item, FromDbValue(mapping.MemberType, reader[mapping.ColumnAttribute.GetColumnName()]));
                            }
                        }
                    }

                    count++;
                }
            }

            // Items beyond the last row read are removed.
            TrimTo(count);
        }

        /// <summary>
        /// With no condition and no filter, this reads all rows and all mapped columns.
        /// </summary>
        public void Reload()
        {
            LoadWhere(null, null);
        }

        /// <summary>
        /// Deletes run first, then updates, then inserts, all through the handle. The pending lists
        /// are cleared only after every statement has run, so if a statement throws, the lists keep
        /// their entries.
        /// </summary>
        public void SaveChanges()
        {
            using (ScopedHandle handle = new ScopedHandle(connection))
            {
                foreach (T1 removed in removedItems)
                {
                    DeleteStatement delete = new DeleteStatement(new TableIdentifier(tableName), BuildKeyCondition(removed));
                    handle.GetInner().ExecuteNonQuery(delete);

                    ExpressionBase node = removed as ExpressionBase;

                    if (node != null)
                    {
                        // Removed ExpressionBase items are released after their DELETE has run.
                        node.Release();
                    }
                }

                foreach (T1 modified in modifiedItems)
                {
                    UpdateStatement update = new UpdateStatement(new TableIdentifier(tableName),
                        BuildAssignments(modified, true), BuildKeyCondition(modified));
                    handle.GetInner().ExecuteNonQuery(update);
                }

                foreach (T1 added in addedItems)
                {
                    InsertStatement insert = new InsertStatement(new TableIdentifier(tableName),
                        BuildAssignments(added, false));
                    handle.GetInner().ExecuteNonQuery(insert);
                }

                removedItems.Clear();
                modifiedItems.Clear();
                addedItems.Clear();

                handle.Release();
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown key; ContainsKey can
        /// be checked first.
        /// </summary>
        public T1 GetItem(T0 key)
        {
            return itemsByKey[key];
        }

        /// <summary>
        /// Fills the list from an external sequence, reading each column with formatter(entry,
        /// columnName), and stores the formatter and handler for AttachItem and MarkModified.
        /// </summary>
        public void LoadFrom(IEnumerable source, ValueFormatter formatter, MessageHandler handler)
        {
            ResetState();
            valueFormatter = formatter;
            messageHandler = handler;

            int count = 0;

            foreach (object entry in source)
            {
                T0 key;
                T1 item;

                if (!string.IsNullOrEmpty(keyMapping.ColumnAttribute.GetColumnName()))
                {
                    key = (T0)formatter(entry, keyMapping.ColumnAttribute.GetColumnName());
                    item = GetOrCreateAt(count, key);
                }
                else
                {
                    // Without a named key column, the key is known only after the members are
                    // filled, so the item is created here and indexed below.
                    item = CreateItem();
                }

                AttachItem(item, entry);

                foreach (ColumnMapping mapping in mappings)
                {
                    if (!string.IsNullOrEmpty(mapping.ColumnAttribute.GetColumnName()))
                    {
                        mapping.Setter(item, FromDbValue(mapping.MemberType, formatter(entry, mapping.ColumnAttribute.GetColumnName())));
                    }
                }

                if (string.IsNullOrEmpty(keyMapping.ColumnAttribute.GetColumnName()))
                {
                    // The key comes from the getter of the filled item; a duplicate key makes Add
                    // throw before the item joins the list.
                    itemsByKey.Add((T0)keyMapping.Getter(item), item);
                    Items.Add(item);
                }

                count++;
            }

            TrimTo(count);
        }

        /// <summary>
        /// When a handler is set and the item is an ExpressionBase with a tag, each mapped value is
        /// sent back to that tag, one call per mapping. The item is then queued for UPDATE unless
        /// an item with the same key is already queued.
        /// </summary>
        public void MarkModified(T1 item)
        {
            if (messageHandler != null)
            {
                foreach (ColumnMapping mapping in mappings)
                {
                    ExpressionBase node = item as ExpressionBase;

                    if (node != null && node.Tag() != null)
                    {
                        messageHandler(node.Tag(), mapping.ColumnAttribute.GetColumnName(), ToExternalValue(mapping.MemberType, mapping.Getter(item)));
                    }
                }
            }

            T0 key = GetKey(item);
            {
                foreach (T1 modified in modifiedItems)
                {
                    if (object.Equals(GetKey(modified), key)) { return; }
                }
            }

            modifiedItems.Add(item);
        }

        public bool ContainsKey(T0 key)
        {
            return itemsByKey.ContainsKey(key);
        }

        #endregion Methods 

        #region Private Classes (1) 

        /// <summary>
        /// One per mapped member. Column is null when the attribute names no column, and Setter is
        /// null for a property without a set accessor.
        /// </summary>
        private class ColumnMapping
        {
            #region Fields (6) 

            public MemberInfo Member;

            public ColumnMapAttribute ColumnAttribute;

            public ColumnDefinition Column;

            public Type MemberType;

            public GetValueHandler Getter;

            public SetValueHandler Setter;

            #endregion Fields 
        }

        #endregion Private Classes 
    }
}
