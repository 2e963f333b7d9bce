/*
 * Generic list of SQL nodes that is itself a SqlNode and keeps each member registered as its
 * child: every method that adds or removes an element calls AddChild or RemoveChild as well as
 * changing the list. ToSql joins the members' SQL with a separator, IsEqualTo compares members
 * pairwise in order, Clone copies by cloning every member, and ReplaceChild searches members and
 * their descendants by reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;

namespace Sql
{
    #region StatementCollection

    /// <summary>
    /// Implements a standard collection class intended for derivation.
    /// </summary>
    public class StatementCollection<T0> : SqlNode, System.Collections.Generic.ICollection<T0>, System.Collections.Generic.IList<T0>
        where T0 : SqlNode
    {
        /// <summary>
        /// Backing list; enumeration, Contains, CopyTo and IsReadOnly are answered by it directly.
        /// </summary>
        private readonly System.Collections.Generic.IList<T0> items = new System.Collections.Generic.List<T0>();

        public StatementCollection()
        {
        }

        #region IEnumerable<T> Members

        public System.Collections.Generic.IEnumerator<T0> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        #region IList<T> Members

        public int IndexOf(T0 item)
        {
            return items.IndexOf(item);
        }

        /// <summary>
        /// Insert calls AddChild, like Add and the indexer.
        /// </summary>
        public void Insert(int index, T0 item)
        {
            SqlNode node = item as SqlNode;
            if (node != null)
            {
                AddChild(node);
            }
            items.Insert(index, item);
        }

        /// <summary>
        /// The child link is dropped before the element leaves the list; an out-of-range index
        /// throws at the read, before anything changes.
        /// </summary>
        public void RemoveAt(int index)
        {
            T0 item = items[index];
            SqlNode node = item as SqlNode;
            if (node != null)
            {
                RemoveChild(node);
            }
            items.RemoveAt(index);
        }

        public T0 this[int index]
        {
            get
            {
                return items[index];
            }
            set
            {
                // Assigning detaches the old element and attaches the new one; assigning null
                // leaves a slot that renders as an empty string.
                T0 old = items[index];
                SqlNode oldNode = old as SqlNode;
                if (oldNode != null)
                {
                    RemoveChild(oldNode);
                }
                if (value != null)
                {
                    SqlNode valueNode = value as SqlNode;
                    if (valueNode != null)
                    {
                        AddChild(valueNode);
                    }
                }
                items[index] = value;
            }
        }

        #endregion

        #region ICollection<T> Members

        public virtual void Add(T0 item)
        {
            SqlNode node = item as SqlNode;
            if (node != null)
            {
                AddChild(node);
            }
            items.Add(item);
        }

        public void Clear()
        {
            // Detaches every element before emptying the list.
            foreach (T0 item in items)
            {
                SqlNode node = item as SqlNode;
                if (node != null) RemoveChild(node);
            }
            items.Clear();
        }

        public bool Contains(T0 item)
        {
            return items.Contains(item);
        }

        public void CopyTo(T0[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        public bool Remove(T0 item)
        {
            SqlNode node = item as SqlNode;
            if (node != null)
            {
                RemoveChild(node);
            }
            return items.Remove(item);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return items.IsReadOnly; }
        }

        #endregion

        public override string ToSql ( SqlOptions format )
        {
            return RenderWithSeparator( format, StringTable.GetText17());
        }

        /// <summary>
        /// A separator is added only once output is non-empty, so members rendering empty text at
        /// the front add none. Example: members rendering "", "a", "b" with separator "," give
        /// "a,b".
        /// </summary>
        public string RenderWithSeparator ( SqlOptions format, string separator )
        {
            StringBuilder sb = new StringBuilder();
            foreach (T0 item in items)
            {
                if (sb.Length > 0)
                {
                    sb.Append(separator);
                }
                SqlNode node = item as SqlNode;
                if (node != null)
                {
                    sb.Append(node.ToSql ( format ));
                }
                else
                {
                    sb.Append(Convert.ToString(item, CultureInfo.InvariantCulture));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Needs the same count and, position by position, the other collection's member reporting
        /// IsEqualTo this one's; the same members in another order are unequal.
        /// </summary>
        public override bool IsEqualTo ( SqlNode value )
        {
            StatementCollection<T0> equalsTo = value as StatementCollection<T0>;
            if (equalsTo == null)
            {
                return false;
            }
            if (equalsTo.Count != Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                T0 item = equalsTo[i];
                if (!item.IsEqualTo ( this[i] ))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each member is cloned and added through Add, so the copies become children of the target
        /// collection.
        /// </summary>
        protected void CopyFrom(StatementCollection<T0> source)
        {
            foreach (T0 sourceItem in source)
            {
                Add((T0)sourceItem.Clone());
            }
        }

        /// <summary>
        /// Always yields a plain StatementCollection; derived types such as StatementBlock override
        /// Clone to keep their own type.
        /// </summary>
        public override object Clone()
        {
            StatementCollection<T0> clone = new StatementCollection<T0>();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// The base class is tried first. Members are then matched by reference and replaced
        /// through the indexer so child links are updated, or else searched recursively. Only the
        /// first match is replaced, and replacementItem must be a T0 or the cast throws.
        /// </summary>
        public override bool ReplaceChild ( SqlNode item, SqlNode replacementItem )
        {
            if (base.ReplaceChild ( item, replacementItem ))
            {
                return true;
            }
            for (int i = 0; i < Count; i++)
            {
                SqlNode currentItem = this[i] as SqlNode;
                if (currentItem != null)
                {
                    if (ReferenceEquals(currentItem, item))
                    {
                        this[i] = (T0)replacementItem;
                        return true;
                    }
                    else if (currentItem.ReplaceChild ( item, replacementItem ))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    #endregion
}
