using System;
using System.Collections.ObjectModel;

namespace Reporting
{
    /// <summary>
    /// List that grows on access by index: missing items are filled with new instances of the item
    /// type given to the constructor, or with null when none is given.
    /// </summary>
    public class ItemCollection<T> : Collection<T>
    {
        private Type itemType;

        public ItemCollection()
        {
        }

        public ItemCollection(Type itemType)
        {
            this.itemType = itemType;
        }

        public new T this[int index]
        {
            get
            {
                Grow(index);
                return base[index];
            }
            set
            {
                Grow(index);
                base[index] = value;
            }
        }

        private void Grow(int index)
        {
            while (Count <= index)
                Add((itemType == null) ? default(T) : (T)Activator.CreateInstance(itemType));
        }
    }
}
