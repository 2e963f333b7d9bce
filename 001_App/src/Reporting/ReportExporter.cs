using System.Collections.Generic;
using System.Linq;
using App.Bootstrap;

namespace Reporting
{
	/// <summary>
	/// Base for report printers; keeps arbitrary per-node values keyed by node and string key,
	/// created on first SetData.
	/// </summary>
	public abstract class ReportExporter
	{
		private Dictionary<INode, Dictionary<string, object>> data = new Dictionary<INode, Dictionary<string, object>>();

		public abstract void Print(IList<INode> items, string role, string alias);

		protected ReportExporter()
		{
		}

		/// <summary>
		/// Returns one entry per distinct Parent value, in first-seen order; each key node
		/// stores its grouped items under a fixed key so GetGroupedChildren can read them back.
		/// </summary>
		protected IList<INode> GroupByParent(IList<INode> items)
		{
			List<INode> list = new List<INode>();
			Dictionary<INode, IList<INode>> dictionary = new Dictionary<INode, IList<INode>>();
            IList<INode> refList;
			foreach (INode item in items)
			{
				// Parent is called twice per new key, so it must return the same node both
				// times for the lookup and add to agree.
				if (!dictionary.TryGetValue(item.Parent(), out refList))
				{
					refList = new List<INode>();
					dictionary.Add(item.Parent(), refList);
				}
				refList.Add(item);
			}
			foreach (KeyValuePair<INode, IList<INode>> item2 in dictionary)
			{
				INode key = item2.Key;
				IList<INode> value = item2.Value;
				SetData(key, StringTable.dy(), value);
				list.Add(key);
			}
			return list;
		}

		protected IList<INode> CollectNodes(INode root, bool removeContainers)
		{
			List<INode> list = new List<INode>();
			Collect(root, list);
			if (removeContainers)
			{
				INode previous = null;
				// Iterates a copy because the list is trimmed while walking; removal is judged
				// against the original order.
				List<INode> snapshot = new List<INode>(list);
				foreach (INode item in snapshot)
				{
					// A hidden expanded node directly followed by an expanded node it contains is
					// dropped, leaving the child in its place.
					if (previous != null && previous.IsExpanded() && previous.Contains(item) && !previous.IsVisible() && item.IsExpanded())
					{
						list.Remove(previous);
					}
					previous = item;
				}
			}
			return list;
		}

		protected IEnumerable<INode> GetGroupedChildren(INode node)
		{
			// Items stored by GroupByParent are filtered again so only those whose Parent is
			// this node are yielded.
			IList<INode> grouped = GetData(node, StringTable.dy()) as IList<INode>;
			if (grouped != null)
			{
				foreach (INode item in grouped)
				{
					if (item.Parent() == node)
					{
						yield return item;
					}
				}
			}
			else
			{
				foreach (INode child in node)
				{
					yield return child;
				}
			}
		}

		/// <summary>
		/// Adds only nodes with an icon, but still descends into every child whose flagged value is
		/// not set.
		/// </summary>
		private void Collect(INode node, IList<INode> list)
		{
			if (!node.HasChildren())
			{
				node.IsValid(false);
			}
			if (node.Report() != null)
			{
				list.Add(node);
			}
			foreach (INode item in node)
			{
				if (!global::App.Storage.Xml.Helpers.ToBoolean(item.GetValue(StringTable.dZ())))
				{
					Collect(item, list);
				}
			}
		}

		public void SetData(INode node, string key, object value)
		{
            Dictionary<string, object> refDictionary;
			if (!data.TryGetValue(node, out refDictionary))
			{
				refDictionary = new Dictionary<string, object>();
				data[node] = refDictionary;
			}
			refDictionary[key] = value;
		}

		public object GetData(INode node, string key)
		{
            Dictionary<string, object> refDictionary;
            object refObject;
			if (data.TryGetValue(node, out refDictionary) && refDictionary.TryGetValue(key, out refObject))
			{
				return refObject;
			}
			return null;
		}
	}
}
