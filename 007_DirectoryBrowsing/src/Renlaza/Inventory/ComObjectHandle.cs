using System.Collections.Generic;
using IDataNode = App.Bootstrap.INode;

namespace Renlaza.Inventory
{
	/// <summary>
	/// Holds a data node for the console, which keeps only a number (the cookie of a scope item):
	/// ToHandle hands out a number for the holder, FromHandle finds the holder again, and
	/// ReleaseHandle forgets it. Numbers start at 1, since 0 stands for the root.
	/// </summary>
	public class ComObjectHandle
	{
		private static readonly Dictionary<int, ComObjectHandle> handles = new Dictionary<int, ComObjectHandle>();
		private static int lastHandle;
		private IDataNode target;

		public ComObjectHandle(IDataNode target)
		{
			this.target = target;
		}

		public IDataNode Target()
		{
			return target;
		}

		public void SetTarget(IDataNode value)
		{
			target = value;
		}

		public static int ToHandle(ComObjectHandle holder)
		{
			lock (handles)
			{
				lastHandle++;
				handles.Add(lastHandle, holder);
				return lastHandle;
			}
		}

		public static ComObjectHandle FromHandle(int handle)
		{
			lock (handles)
			{
				return handles[handle];
			}
		}

		public static void ReleaseHandle(int handle)
		{
			lock (handles)
			{
				handles.Remove(handle);
			}
		}
	}
}
