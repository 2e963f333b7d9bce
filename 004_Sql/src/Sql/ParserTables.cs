using System.Collections.Generic;

namespace Sql
{
    /// <summary>
    /// One parser state: the action for each lookahead token (primaryMap), the goto state for
    /// each nonterminal (secondaryMap), or a single default action taken without reading a token.
    /// </summary>
    public class IntMappingTable
    {
        public Dictionary<int, int> primaryMap;
        public Dictionary<int, int> secondaryMap = new Dictionary<int, int>();
        public int singleValue;
        public int slotCount;

        public IntMappingTable(int singleValue)
        {
            this.singleValue = singleValue;
        }

        public IntMappingTable(int[] actions) : this(actions, new int[0])
        {
        }

        public IntMappingTable(int[] actions, int[] gotos)
        {
            primaryMap = ToMap(actions);
            secondaryMap = ToMap(gotos);
        }

        private static Dictionary<int, int> ToMap(int[] pairs)
        {
            Dictionary<int, int> map = new Dictionary<int, int>(pairs.Length / 2);
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (!map.ContainsKey(pairs[i]))
                    map.Add(pairs[i], pairs[i + 1]);
            }
            return map;
        }
    }

    /// <summary>
    /// One grammar rule: the nonterminal it produces (index) and the symbols of its right-hand
    /// side (values).
    /// </summary>
    public class IndexedIntArray
    {
        public int index;
        public int[] values;

        public IndexedIntArray(int index, int[] values)
        {
            this.index = index;
            this.values = values;
        }
    }

    /// <summary>
    /// Array-backed stack whose items can be read by position; Top is the number of items, so
    /// Items[Top - 1] is the top.
    /// </summary>
    public class SimpleStack<T>
    {
        public T[] items = new T[32];
        public int count;

        public T[] Items
        {
            get { return items; }
        }

        public int Top
        {
            get { return count; }
        }

        public void Push(T item)
        {
            if (count == items.Length)
                System.Array.Resize(ref items, items.Length * 2);
            items[count++] = item;
        }

        public T Pop()
        {
            T item = items[--count];
            items[count] = default(T);
            return item;
        }

        public T Peek()
        {
            return items[count - 1];
        }

        public bool IsEmpty()
        {
            return count == 0;
        }
    }
}
