/*
 * A KeyedCollection whose key for each item comes from a delegate the caller supplies, and which
 * Clone can copy. The copy reuses the same delegate and comparer. Items that implement ICloneable
 * are cloned, and all other items are added by reference, so for those the copy is shallow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace App.Storage.Xml
{
    public class CloneableKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>, ICloneable
    {
        /// <summary>
        /// The delegate that GetKeyForItem calls on every add and lookup. Clone passes it unchanged
        /// to the copy, so both collections derive keys the same way.
        /// </summary>
        private KeyExtractor keyExtractor;

        public CloneableKeyedCollection(KeyExtractor keyExtractor)
            : this(keyExtractor, null)
        {
        }

        public CloneableKeyedCollection(KeyExtractor keyExtractor, IEqualityComparer<TKey> comparer)
            : this(keyExtractor, comparer, 0)
        {
        }

        /// <summary>
        /// A null comparer makes the base class use the default equality comparer for TKey. A
        /// threshold of 0 makes it build its lookup dictionary on the first add.
        /// </summary>
        public CloneableKeyedCollection(KeyExtractor keyExtractor, IEqualityComparer<TKey> comparer, int dictionaryCreationThreshold)
            : base(comparer, dictionaryCreationThreshold)
        {
            this.keyExtractor = keyExtractor;
        }

        protected override TKey GetKeyForItem(TItem item)
        {
            return keyExtractor(item);
        }

        public object Clone()
        {
            CloneableKeyedCollection<TKey, TItem> copy = new CloneableKeyedCollection<TKey, TItem>(keyExtractor, Comparer);
            foreach (TItem item in this)
            {
                GetKeyForItem(item);
                ICloneable cloneable = item as ICloneable;
                if (cloneable != null)
                {
                    copy.Add((TItem)cloneable.Clone());
                }
                else
                {
                    copy.Add(item);
                }
            }
            return copy;
        }

        public delegate TKey KeyExtractor(TItem item);
    }
}
