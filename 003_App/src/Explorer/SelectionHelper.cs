using System.Collections.Generic;
using App.Bootstrap;
using App.Import;

namespace App.Explorer
{
    /// <summary>
    /// Selects rows again after their parents were reloaded: a save may rebuild the child nodes,
    /// so the rows are found again among the reloaded children by their key values.
    /// </summary>
    internal static class SelectionHelper
    {
        /// <summary>
        /// Refreshes each distinct parent of the rows once, then selects in the result view every
        /// reloaded child whose key column holds one of the rows' keys.
        /// </summary>
        public static void Reselect<T>(IEnumerable<INode> rows, string keyColumn, ITreeView view)
        {
            Dictionary<INode, List<T>> keysByParent = new Dictionary<INode, List<T>>();
            foreach (INode row in rows)
            {
                List<T> keys;
                if (!keysByParent.TryGetValue(row.Root(), out keys))
                {
                    keys = new List<T>();
                    keysByParent.Add(row.Root(), keys);
                }
                keys.Add((T)row.GetValue(keyColumn));
            }
            foreach (KeyValuePair<INode, List<T>> parent in keysByParent)
            {
                view.Refresh(parent.Key);
                foreach (INode child in parent.Key)
                {
                    if (parent.Value.Contains((T)child.GetValue(keyColumn)))
                    {
                        view.SelectResultViewNode(child, false);
                    }
                }
            }
        }
    }
}
