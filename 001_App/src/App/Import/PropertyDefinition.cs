using System.Data;
using Expressions;
using Mapping;

namespace App.Import
{
    /// <summary>
    /// One rule property of the master database: its name, its display name, and the table and
    /// column it is read from. The column names of the rules table are not known from the
    /// recovered code; these follow the property names.
    /// </summary>
    public class PropertyDefinition
    {
        [ColumnMap("PROPERTYNAME", true)]
        public string PropertyName;

        [ColumnMap("DISPLAYNAME")]
        public string DisplayName;

        [ColumnMap("TABLENAME")]
        public string TableName;

        [ColumnMap("COLUMNNAME")]
        public string ColumnName;
    }

    /// <summary>
    /// One table of the master database and whether it holds several rows per rule. The column
    /// names are not known from the recovered code; these follow the property names.
    /// </summary>
    public class ListAttribute
    {
        [ColumnMap("TABLENAME", true)]
        public string Table;

        [ColumnMap("ISMULTI")]
        public bool IsMulti;
    }

    /// <summary>
    /// The tables of the master database, keyed by name.
    /// </summary>
    public class ListAttributeCollection : DataViewCollection<string, ListAttribute>
    {
        public ListAttributeCollection(DataView view)
            : base(view)
        {
        }

        public bool HasTable(string name)
        {
            return ContainsKey(name);
        }

        public ListAttribute GetTable(string name)
        {
            return FindByKey(name);
        }
    }
}
