using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Forms;
using E;
using IRuleResult = App.Import.ItemHolder;

namespace Renlaza.Inventory.Native
{
	/// <summary>
	/// The console's scope tree in the component's view. It also keeps the tree items that show
	/// the busy animation (their rule result and their own two images) and the animation thread.
	/// The original subclassed the tree window; here the tree is the view's TreeView control.
	/// </summary>
	public class ListViewPaintHook
	{
		/// <summary>
		/// A tree item with a busy animation: Key is the item, ParentHandle its tree,
		/// PrimaryValue and SecondaryValue the item's own images.
		/// </summary>
		public class HookEntry
		{
			public IntPtr Key;
			public IntPtr ParentHandle;
			public IRuleResult Mode;
			public int PrimaryValue;
			public int SecondaryValue;
		}

		public class HookEntryCollection : KeyedCollection<IntPtr, HookEntry>
		{
			protected override IntPtr GetKeyForItem(HookEntry item)
			{
				return item.Key;
			}
		}

		private static readonly HookEntryCollection entries = new HookEntryCollection();
		private static Thread worker;
		private readonly TreeView tree;

		public ListViewPaintHook(RxInventoryComponent component)
		{
			tree = NativeHandles.FindControl<TreeView>(component.ChildFrame);
		}

		public IntPtr Handle
		{
			get { return tree == null ? IntPtr.Zero : tree.Handle; }
		}

		public static Thread Worker()
		{
			return worker;
		}

		public static void SetWorker(Thread thread)
		{
			worker = thread;
		}

		public static HookEntryCollection Entries()
		{
			return entries;
		}

		public static void Attach(HookEntry entry, IRuleResult mode)
		{
			entry.Mode = mode;
		}

		/// <summary>
		/// Starts the animation of a tree item, keeping its own images to put back on Detach.
		/// </summary>
		public static void Attach(IntPtr item, IntPtr tree, IRuleResult mode)
		{
			HookEntry entry = new HookEntry();
			entry.Key = item;
			entry.ParentHandle = tree;
			entry.Mode = mode;
			TreeView view = Control.FromHandle(tree) as TreeView;
			TreeNode node = view == null ? null : TreeNode.FromHandle(view, item);
			if (node != null)
			{
				entry.PrimaryValue = node.ImageIndex;
				entry.SecondaryValue = node.SelectedImageIndex;
			}
			entries.Add(entry);
		}

		public static void Detach(HookEntry entry)
		{
			NativeInput.ItemInfo item = new NativeInput.ItemInfo();
			item.Mask = 34;
			item.Item = entry.Key;
			item.Image = entry.PrimaryValue;
			item.SelectedImage = entry.SecondaryValue;
			NativeInput.UpdateTree(entry.ParentHandle, ref item);
			entries.Remove(entry);
		}
	}

	/// <summary>
	/// The view's child frame. The original subclassed it to see which tree item the console was
	/// about to draw (lastNotifyHandle in lastNotifyParent) before asking for its display
	/// information; Windows Forms trees send no such notification, so both stay zero and no busy
	/// animation is attached while items are drawn (queryAnimatedItems still refreshes the
	/// attached ones).
	/// </summary>
	public class ChildFrameNotifyHook
	{
		public static IntPtr lastNotifyHandle;
		public static IntPtr lastNotifyParent;
		private readonly IntPtr frame;

		public ChildFrameNotifyHook(RxInventoryComponent component)
		{
			frame = component.ChildFrame;
		}

		public IntPtr Handle
		{
			get { return frame; }
		}
	}

	/// <summary>
	/// The result list of the component's view: the view's ListView control.
	/// </summary>
	public class ColumnSortHook
	{
		private readonly ListView list;

		public ColumnSortHook(RxInventoryComponent component)
		{
			list = NativeHandles.FindControl<ListView>(component.ChildFrame);
		}

		public IntPtr Handle
		{
			get { return list == null ? IntPtr.Zero : list.Handle; }
		}
	}

	/// <summary>
	/// The header of the result list. A Windows Forms list view keeps its header inside, so the
	/// handle is the list's; updating suspends the list's drawing. The original counted the
	/// header's paint messages; Windows Forms lists raise no paint event, so none are counted.
	/// </summary>
	public class SortHeaderHook
	{
		private readonly ListView list;

		public SortHeaderHook(RxInventoryComponent component)
		{
			list = NativeHandles.FindControl<ListView>(component.ChildFrame);
		}

		public IntPtr Handle
		{
			get { return list == null ? IntPtr.Zero : list.Handle; }
		}

		public void SetUpdating(bool updating)
		{
			if (list == null)
				return;
			if (updating)
				list.BeginUpdate();
			else
				list.EndUpdate();
		}

		public int PaintAttempts()
		{
			return 0;
		}
	}
}
