/*
 * Copies fresh property values onto tree nodes and asks the view to redraw them. The given nodes
 * are grouped by parent, and each parent is cloned with IsValid(false) called on the clone. When
 * the clone's child count differs from the parent's, the view reloads the parent's children and
 * nothing is copied. Otherwise each child of the clone is paired with the given nodes by their
 * keyName value, its properties are copied across, and the parent's details are refreshed. All the
 * work runs inside one logger scope.
 */
using System;
using System.Collections.Generic;
using App.Bootstrap;
using App.Storage.Xml;
using Sql;

namespace App.Import
{
    /// <summary>
    /// Updates tree nodes after a refresh, grouping the given nodes by the owner returned from
    /// Parent.
    /// </summary>
    public static class EntitySynchronizer
    {
        public static void Synchronize<TKey>(IEnumerable<INode> nodes, string keyName, ITreeView view)
        {
            using (IDisposable scope = Singleton<LoggerBase>.GetInstance().BeginScope())
            {
                Dictionary<INode, IList<INode>> groups = new Dictionary<INode, IList<INode>>();
                INode owner;
                IList<INode> members;

                foreach (INode node in nodes)
                {
                    owner = node.Parent();
                    // Nodes that share one parent are handled together; a null parent makes the
                    // dictionary throw ArgumentNullException.
                    if (!groups.TryGetValue(owner, out members))
                    {
                        members = new List<INode>();
                        groups.Add(owner, members);
                    }
                    members.Add(node);
                }

                foreach (KeyValuePair<INode, IList<INode>> entry in groups)
                {
                    INode original = entry.Key;
                    INode copy = (INode)original.Clone();
                    copy.IsValid(false);

                    // When the counts differ, no values are copied; the parent's children are
                    // refreshed as a whole instead.
                    if (copy.Count != original.Count)
                    {
                        view.Refresh(original, RefreshOptions.Children);
                    }
                    else
                    {
                        Dictionary<TKey, IList<INode>> byKey = new Dictionary<TKey, IList<INode>>();
                        IList<INode> matches;

                        // The key index covers only this group's nodes, so nodes under other
                        // owners are not updated from this copy. Every
                        // node must hold a value of type TKey, or the cast throws.
                        foreach (INode node in entry.Value)
                        {
                            TKey key = (TKey)node.GetValue(keyName);
                            // Several given nodes may share a key, and each of them then receives
                            // the same fresh values.
                            if (!byKey.TryGetValue(key, out matches))
                            {
                                matches = new List<INode>();
                                byKey.Add(key, matches);
                            }
                            matches.Add(node);
                        }

                        foreach (INode fresh in copy)
                        {
                            TKey key = (TKey)fresh.GetValue(keyName);
                            // Fresh children whose key matches none of the given nodes are
                            // ignored.
                            if (byKey.TryGetValue(key, out matches))
                            {
                                foreach (INode target in matches)
                                {
                                    // The display name is compared before copying, because copying
                                    // overwrites it. A changed name triggers a recursive refresh
                                    // of that node.
                                    bool changed = !object.Equals(target.GetValue(Res.EasyViewNameColumn), fresh.GetValue(Res.EasyViewNameColumn));
                                    // Names are the union of the fresh and target property names.
                                    // Target-only names equal to StringTable.BA() or
                                    // StringTable.Ba() are skipped.
                                    List<string> names = new List<string>(fresh.GetPropertyNames());

                                    foreach (string name in target.GetPropertyNames())
                                    {
                                        if (!names.Contains(name) && name != StringTable.BA() && name != StringTable.Ba())
                                        {
                                            names.Add(name);
                                        }
                                    }

                                    foreach (string name in names)
                                    {
                                        // For example, if the target has Name and Note but the
                                        // fresh node has only Name, both are set, and Note gets
                                        // whatever the fresh node returns for a name it lacks.
                                        target.SetValue(name, fresh.GetValue(name));
                                    }

                                    if (changed)
                                    {
                                        view.Refresh(target, RefreshOptions.Recursive);
                                    }
                                }
                            }
                        }

                        // The parent's details are refreshed once, after all its nodes are
                        // updated.
                        view.Refresh(original, RefreshOptions.Details);
                    }
                }
            }
        }
    }
}
