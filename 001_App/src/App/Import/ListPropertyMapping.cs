using System.Collections.ObjectModel;

namespace App.Import
{
    /// <summary>
    /// The mapping of the properties of the master database onto the columns of the record store,
    /// as read from LISchema.xml and extended by the importer.
    /// </summary>
    public class ListPropertyMapping
    {
        public ListItemCollection ListProperty = new ListItemCollection();
    }

    /// <summary>
    /// The mapped properties, keyed by their name in the master database.
    /// </summary>
    public class ListItemCollection : KeyedCollection<string, ListItemMapping>
    {
        protected override string GetKeyForItem(ListItemMapping item)
        {
            return item.LiName;
        }
    }

    /// <summary>
    /// One property of the master database and the column names (comma-separated) it fills.
    /// </summary>
    public class ListItemMapping
    {
        public string LiName;
        public string RxName;
    }
}
