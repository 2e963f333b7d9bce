/*
 * Holds ResourceGroup objects keyed by their Key with the default string comparer, so lookups need
 * the exact spelling and adding a second group with the same key throws ArgumentException.
 */
namespace Expressions {
    using System.Data.Common;
    /// <summary>
    /// 表示按键索引的 ResourceGroup 对象的集合
    /// </summary>
    public class NamedItemCollection : System.Collections.ObjectModel.KeyedCollection<string, ResourceGroup> {
        #region Methods

        #region Constructors

        public NamedItemCollection()
            : base() {
        }

        #endregion

        #region Protected Methods

        protected override string GetKeyForItem(ResourceGroup item) {
            return item.Key;
        }

        #endregion //Protected Methods

        #endregion //Methods
    }
}
