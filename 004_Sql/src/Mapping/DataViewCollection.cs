/*
 * Keeps a list of T1 objects, keyed by T0, in step with the rows of a DataView. Fill reads rows
 * into objects by reflection over ColumnMapAttribute members, and UpdateRow writes members back
 * into rows. The rows dictionary pairs each object with its DataRow, and Add, Insert, Remove and
 * Clear change the objects, the pairing and the table together. Refresh rebuilds the view from a
 * stored select through the session. When T1 has a type-column member, that column's value picks
 * which subclass to create, by its MappedNameAttribute name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Sql;

namespace Mapping
{
  public abstract class DataViewCollection<T0, T1> : ICollection, IList, IDataSource, ICollection<T1>, IEnumerable<T1>, IList<T1> where T1 : class
  {
    private DataView view;
    private DbSession session;
    private SelectStatement query;
    private string typeColumn;
    private CloneableKeyedCollection<T0, T1> items;
    private CloneableKeyedCollection<T0, T1>.KeyExtractor keyExtractor;
    /// <summary>
    /// Passed to Activator.CreateInstance for each new object, so every created type needs a
    /// constructor that matches these arguments.
    /// </summary>
    private object[] itemConstructorParameters;

    protected DataViewCollection(DataView items) : this(items, null, new object[0])
    {
    }

    /// <summary>
    /// Subclasses of T1 looked up by their MappedNameAttribute name; this is filled only when a
    /// type column is found. Dictionary.Add throws if two subclasses carry the same name.
    /// </summary>
    private Dictionary<string, Type> typesByKey = new Dictionary<string, Type>(ComparerFactory.A());
    /// <summary>
    /// Pairs each object with its backing DataRow. UpdateRow and Remove index this dictionary
    /// directly, so an object missing from it throws KeyNotFoundException there.
    /// </summary>
    private Dictionary<T1, DataRow> rows = new Dictionary<T1, DataRow>();

    protected DataViewCollection(DataView items, DbSession db, params object[] itemConstructorParameters)
    {
      // Must run before Fill, so the type column and the subclass table exist when rows are read.
      Initialize(db, itemConstructorParameters);

      this.view = items;
      this.Fill();
    }

    /// <summary>
    /// Builds a select on sourceTable, with an equality filter when sourceFilterColumn is given,
    /// and loads it through Refresh. The filter constant takes the column's type from the session's
    /// table map, so both the table and the column must be found there.
    /// </summary>
    protected DataViewCollection(DbSession db, string sourceTable, string sourceFilterColumn, object filterValue)
    {
      Initialize(db, new object[] { });

      SqlCondition sourceFilter = null;
      if (sourceFilterColumn != null)
      {
        ColumnDataType type = db.TableMap.Tables.Find(sourceTable).Columns.Find(sourceFilterColumn).ColumnType;
        sourceFilter = new BinaryExpression(FilterOperator.Equal, new ColumnRef(sourceFilterColumn), new ConstantValue(filterValue, type));
      }
      this.query = QueryFactory.CreateFilteredSelect(sourceTable, sourceFilter);

      this.Refresh();
    }

    protected DataViewCollection(DbSession db, string sourceTable) : this(db, sourceTable, null, null)
    {
    }

    /// <summary>
    /// Scans only T1's own assembly and accepts direct and indirect subclasses. A subclass without
    /// MappedNameAttribute gets no entry and can't be created from a row.
    /// </summary>
    private void LoadSubclasses()
    {
      foreach (Type type in typeof(T1).Assembly.GetTypes())
        if (type.IsSubclassOf(typeof(T1)))
        {
          MappedNameAttribute attribute = (MappedNameAttribute)Attribute.GetCustomAttribute(type, typeof(MappedNameAttribute), false);
          if (attribute != null) this.typesByKey.Add(attribute.GetName(), type);
        }
    }

    /// <summary>
    /// Looks at public members only. A second member marked IsTypeColumn throws MappingException,
    /// so subclasses are loaded once, at the first match.
    /// </summary>
    private void FindTypeColumn()
    {
      foreach (MemberInfo memberInfo in typeof(T1).GetMembers())
      {
        ColumnMapAttribute attribute = (ColumnMapAttribute)Attribute.GetCustomAttribute(memberInfo, typeof(ColumnMapAttribute), false);
        if (attribute != null && attribute.IsTypeColumn)
        {
          if (typeColumn != null) throw new MappingException(StringTable.JL(), typeColumn);
          typeColumn = attribute.GetColumnName();
          LoadSubclasses();
        }
      }
    }

    /// <summary>
    /// Reconciles items with the current view. Rows whose key is already held re-read the existing
    /// object in place, so references callers hold stay current. New keys create new objects.
    /// Objects whose key no longer appears are removed at the end. The key extractor is rebuilt on
    /// each call, but items is created only once.
    /// </summary>
    private void Fill()
    {
      var st = this.FindKeyMember(out string key);
      var subF = st as FieldInfo;
      var subP = st as PropertyInfo;

      this.keyExtractor = subF != null ? (CloneableKeyedCollection<T0, T1>.KeyExtractor)(r => (T0)subF.GetValue(r)) : r => (T0)subP.GetValue(r, new object[] { });
      if (this.items == null) this.items = new CloneableKeyedCollection<T0, T1>(this.keyExtractor, new KeyComparer<T0>());

      this.rows.Clear();
      foreach (DataRowView rowView in this.view)
      {
        var row = rowView.Row;
        T1 item = default(T1);
        // The key value is unboxed straight to T0, so the stored type must match T0 exactly; for
        // example, a boxed int won't unbox to long.
        var id = (T0)row[key];
        if (!this.items.Contains(id))
        {
          if (this.typeColumn != null)
          {
            // A type-column value with no registered subclass throws MappingException, naming that
            // value and the column.
            var classKey = (string)row[this.typeColumn];
            if (!this.typesByKey.TryGetValue(classKey, out Type t))
              throw new MappingException(StringTable.Jl(), classKey, this.typeColumn);
            item = (T1)Activator.CreateInstance(t, this.itemConstructorParameters);
          }
          else
          {
            item = (T1)Activator.CreateInstance(typeof(T1), this.itemConstructorParameters);
          }
          this.ReadItem(item, row);
          this.items.Add(item);
        }
        else
        {
          item = this.items[id];
          this.ReadItem(item, row);
        }
        // когда инициализируем дату - всегда добавляем запись в список
        if (!this.rows.ContainsKey(item)) this.rows.Add(item, row);
      }
      // пробегаемся по всему хэшу, смотрим, что какие-то записи отсутствуют и удаляем их
      var subItems = new List<T1>();

      // подсчитываем кол-во отсутствующих записей в items
      foreach (T1 item in this.items)
      {
        // Every object with a row is counted in rows, so once rows plus the missing objects found
        // reach items.Count, no missing object is left. Example: with 5 items and 3 rows, the scan
        // stops after the second missing object.
        if (!this.rows.ContainsKey(item))
          subItems.Add(item);
        if (this.rows.Count + subItems.Count >= this.items.Count)
          break;
      }
      // удаляем из основного списка записи, которых нет в источнике
      foreach (T1 item in subItems)
        this.items.Remove(item);
    }

    private void Initialize(DbSession db, params object[] itemConstructorParameters)
    {
      session = db;
      FindTypeColumn();
      this.itemConstructorParameters = itemConstructorParameters;
    }

    private struct MemberEntry
    {
      public MemberInfo member;
      public ColumnMapAttribute attribute;

      public MemberEntry(MemberInfo memberInfo, ColumnMapAttribute attr)
      {
        member = memberInfo;
        attribute = attr;
      }
    }

    /// <summary>
    /// Walks from the type up through its base types and keeps a member only at the level that
    /// declares it. An inherited member is therefore listed once, and private members of base
    /// classes are included; GetMembers on the derived type alone would not return them.
    /// </summary>
    private static MemberEntry[] GetMappedMembers(Type type)
    {
      var res = new List<MemberEntry>();
      for (Type tp = type; tp != null; tp = tp.BaseType)
      {
        MemberInfo[] memberInfos = tp.GetMembers(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        foreach (var item in memberInfos)
        {
          var din = (ColumnMapAttribute)Attribute.GetCustomAttribute(item, typeof(ColumnMapAttribute), false);
          if (din != null && item.DeclaringType == tp) res.Add(new MemberEntry(item, din));
        }
      }
      return res.ToArray();
    }

    /// <summary>
    /// The key is the single mapped member whose attribute reports GetIsRequired. Finding none, or
    /// more than one, throws MappingException naming T1.
    /// </summary>
    private MemberInfo FindKeyMember(out string column)
    {
      column = null;
      MemberInfo result = null;
      foreach (var entry in GetMappedMembers(typeof(T1)))
      {
        var item = entry.member;
        var attr = entry.attribute;
        if (attr.GetIsRequired())
        {
          if (result != null)
            throw new MappingException(StringTable.JM(), typeof(T1).ToString());
          result = item;
          column = entry.attribute.GetColumnName();
        }
      }
      if (result == null) throw new MappingException(StringTable.Jm(), typeof(T1).ToString());
      return result;
    }

    private void ReadItem(T1 item, DataRow dataRow)
    {
      // Uses the runtime type, so members declared on a subclass are read too. The type column,
      // members without a column name, and columns missing from the row's table are left
      // untouched.
      foreach (var entry in GetMappedMembers(item.GetType()))
      {
        var subItem = entry.member;
        var attr = entry.attribute;

        var subF = subItem as FieldInfo;
        var subP = subItem as PropertyInfo;

        Type dataType = null;
        if (subF != null)
        {
          dataType = subF.FieldType;
        }
        else if (subP != null)
        {
          dataType = subP.PropertyType;
        }

        if (!attr.IsTypeColumn && !String.IsNullOrEmpty(attr.GetColumnName()))
        {
          var columnName = attr.GetColumnName();
          if (dataRow.Table.Columns.Contains(columnName))
          {
            var value = dataRow[columnName];
            // DBNull becomes null; an enum's text goes through its type converter and a number
            // becomes the member with that value; other values go through ConstantValue conversion.
            if (value == DBNull.Value)
            {
              value = null;
            }
            else if (dataType.IsEnum)
            {
              // Example: a stored 2 for an int-based enum becomes the member with value 2, even
              // when no enum member is defined for that value.
              value = value is string ? TypeDescriptor.GetConverter(dataType).ConvertFrom(value)
                : Enum.ToObject(dataType, Convert.ChangeType(value, Enum.GetUnderlyingType(dataType)));
            }
            else
            {
              value = new ConstantValue(value, ConstantValue.A(dataType)).Value;
            }
            if (subF != null)
              subF.SetValue(item, value);
            if (subP != null)
              subP.SetValue(item, value, null);
          }
        }
      }
    }

    /// <summary>
    /// Writes each mapped member of item into its row. Null becomes DBNull, and an enum is
    /// converted to the column's type. BeginEdit is opened only at the first changed value, so an
    /// unchanged object leaves the row untouched. The required member's value is kept as the key,
    /// and a null key throws MappingException.
    /// </summary>
    public void UpdateRow(T1 item)
    {
      DataRow row = this.rows[item];
      T0 key = default(T0);
      bool isUpdating = false;

      foreach (var entry in GetMappedMembers(item.GetType()))
      {
        var subItem = entry.member;
        var attr = entry.attribute;

        var subF = subItem as FieldInfo;
        var subP = subItem as PropertyInfo;

        object value = null;
        if (subF != null)
        {
          value = subF.GetValue(item);
        }
        if (subP != null)
        {
          value = subP.GetValue(item, null);
        }
        if (value == null)
        {
          value = DBNull.Value;
        }
        else if (value.GetType().IsEnum)
        {
          value = TypeDescriptor.GetConverter(value).ConvertTo(value, row.Table.Columns[attr.GetColumnName()].DataType);
        }
        if (!String.IsNullOrEmpty(attr.GetColumnName()))
        {
          object curVal = row[attr.GetColumnName()];
          // Only a differing value is assigned. DBNull.Value equals itself, so a null member over
          // a null column is not counted as a change.
          if ((value != null) && (curVal != null) && !(value.Equals(curVal)))
          {
            if (!isUpdating) row.BeginEdit();
            isUpdating = true;

            row[attr.GetColumnName()] = value;
          }
        }
        if (attr.GetIsRequired())
          key = (T0)value;
      }

      if (key == null) { throw new MappingException(StringTable.JN()); }

      if (isUpdating) row.EndEdit();
    }

    /// <summary>
    /// Сохраняет данную коллекцию в связанный с нею источник.
    /// </summary>
    public void Save()
    {
      // Every tracked object is pushed into its row before the table is saved, so changes made on
      // the objects reach the store.
      foreach (var pair in this.rows)
        UpdateRow(pair.Key);

      DbSession.SaveTable(this.view.Table);
    }
    /// <summary>
    /// Works like Save, but hands the table to the given session's SaveChanges instead of the
    /// static DbSession.SaveTable.
    /// </summary>
    public void SaveTo(DbSession db)
    {
      foreach (var pair in this.rows)
        UpdateRow(pair.Key);

      db.SaveChanges(this.view.Table);
    }

    /// <summary>
    /// Перезагружает данные согласно фильтру и читает в коллекцию.
    /// </summary>
    public void Refresh()
    {
      // перечитать все данные
      view = session.QueryTable((SelectStatement)query.Clone()).DefaultView;
      Fill();
    }

    public T1 FindByKey(T0 key)
    {
      return this.items[key];
    }

    public bool ContainsKey(T0 key)
    {
      return this.items.Contains(key);
    }

    /// <summary>
    /// Like FindByKey, but returns null for a key that is not there.
    /// </summary>
    public T1 Find(T0 key)
    {
      // Checks Contains before using the indexer, unlike FindByKey, which indexes directly.
      return this.items.Contains(key) ? this.items[key] : null;
    }

    public void Add(T1 item)
    {
      // The object is registered in rows before UpdateRow, because UpdateRow looks its row up
      // there. Adding an object already present makes rows.Add throw before the table or items
      // change. The row is filled, then added to the table, and the object is appended to items
      // last.
      DataRow row = view.Table.NewRow();
      rows.Add(item, row);
      this.UpdateRow(item);
      // add data row
      view.Table.Rows.Add(row);
      // add class to collection
      items.Add(item);
    }

    public void Clear()
    {
      // view.Count drops on each Delete because the default view hides deleted rows. Rows already
      // stored are only marked deleted, so a later Save can remove them from the store.
      while (view.Count > 0)
        view.Delete(0);
      rows.Clear();
      items.Clear();
    }

    public bool Contains(T1 item)
    {
      return this.items.Contains(item);
    }


    /// <summary>
    /// Copies in items order starting at arrayIndex, and stops without error when the array is
    /// full.
    /// </summary>
    public void CopyTo(T1[] array, int arrayIndex)
    {
      int index = arrayIndex;
      foreach (var item in this)
      {
        if (index >= array.Length)
          break;
        array[index] = item;
        index++;
      }
    }

    public int Count
    {
      get { return this.items.Count; }
    }
    public bool IsReadOnly
    {
      get { return false; }
    }

    public bool Remove(T1 item)
    {
      // Marks the backing row deleted, then drops the object from rows and from items. The result
      // is whether items held it.
      DataRow row = rows[item];
      row.Delete();
      this.rows.Remove(item);
      return this.items.Remove(item);
    }

    public IEnumerator<T1> GetEnumerator()
    {
      foreach (var item in this.items)
      {
        yield return item;
      }
    }

    public int IndexOf(T1 item)
    {
      return this.items.IndexOf(item);
    }
    /// <summary>
    /// Same steps as Add, except the object is placed at index in items instead of at the end.
    /// </summary>
    public void Insert(int index, T1 item)
    {
      DataRow row = view.Table.NewRow();
      rows.Add(item, row);
      this.UpdateRow(item);
      view.Table.Rows.Add(row);
      items.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
      T1 item = items[index];
      this.Remove(item);
    }

    public T1 this[int index]
    {
      get { return items[index]; }
      set { items[index] = value; }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      foreach (var item in items)
        yield return item;
    }

    public void CopyTo(Array array, int index)
    {
      this.CopyTo((T1[])array, index);
    }

    public bool IsSynchronized
    {
      get { return false; }
    }
    public object SyncRoot
    {
      get { return null; }
    }

    public int Add(object value)
    {
      this.Add((T1)value);
      // Returns the position the object holds after being appended.
      return this.IndexOf((T1)value);
    }

    public bool Contains(object value)
    {
      return this.Contains((T1)value);
    }

    public int IndexOf(object value)
    {
      return this.IndexOf((T1)value);
    }

    public void Insert(int index, object value)
    {
      this.Insert(index, (T1)value);
    }

    public bool IsFixedSize
    {
      get { return false; }
    }

    public void Remove(object value)
    {
      this.Remove((T1)value);
    }

    object IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index] = (T1)value;
      }
    }

    /// <summary>
    /// The session given at construction; Refresh queries it.
    /// </summary>
    DbSession IDataSource.Current
    {
      get
      {
        return session;
      }
    }
  }
}
