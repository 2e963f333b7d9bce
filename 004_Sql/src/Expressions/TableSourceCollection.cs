/*
 * Holds table sources keyed by TypedParameter.Name with the comparer from
 * DataAccess.ComparerFactory.A(), so QueryRewriter alias lookups use that comparer, and a
 * duplicate name throws.
 */
namespace Expressions {
    public class TableSourceCollection : System.Collections.ObjectModel.KeyedCollection<string, TypedParameter> {
        #region Methods

        #region Constructors

        public TableSourceCollection() : base(DataAccess.ComparerFactory.A()) {
        }

        #endregion

        #region Protected Methods

        protected override string GetKeyForItem(TypedParameter item) {
            return item.Name;
        }

        #endregion //Protected Methods

        #endregion //Methods
    }
}
