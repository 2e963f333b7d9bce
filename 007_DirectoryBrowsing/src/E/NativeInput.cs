using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace E
{
	/// <summary>
	/// The window, image-list and clipboard calls of the snap-in (user32, comctl32, gdi32, ole32,
	/// uxtheme in the original), written with the Windows Forms calls that do the same work on the
	/// console's controls, which live in this process. The clipboard stream and the clipboard
	/// lock have no managed counterpart: those two are plain stand-ins and say so below.
	/// </summary>
	public static class NativeInput
	{
		/// <summary>
		/// Tree-view item (TVITEM): which fields are set, the item and its two images.
		/// </summary>
		public struct ItemInfo
		{
			public uint Mask;
			public IntPtr Item;
			public int Image;
			public int SelectedImage;
		}

		/// <summary>
		/// Header item (HDITEM): which fields are set and the format bits (1 right, 2 centre).
		/// </summary>
		public struct HeaderItem
		{
			public uint Mask;
			public int Format;
		}

		private const int TreeGetImageList = 0x1108;
		private const int KeyDown = 0x100;
		private const int KeyF2 = 113;

		/// <summary>
		/// Image lists handed out by GetImageFor, numbered from 1.
		/// </summary>
		private static readonly List<ImageList> imageLists = new List<ImageList>();

		public static bool IsXpThemingActive()
		{
			return Application.RenderWithVisualStyles;
		}

		public static void SafeSetForegroundWindow(IntPtr window)
		{
			Form form = Control.FromHandle(window) as Form;
			if (form != null)
				form.Activate();
		}

		public static void SetActiveWindow(IntPtr window)
		{
			Control control = Control.FromHandle(window);
			if (control != null)
				control.Focus();
		}

		/// <summary>
		/// Answers the tree's image-list request with a number PutImageFor takes; 0 when the
		/// window is no tree view or the message is another.
		/// </summary>
		public static int GetImageFor(IntPtr window, int message, int wParam, int lParam)
		{
			TreeView tree = Control.FromHandle(window) as TreeView;
			if (tree == null || message != TreeGetImageList)
				return 0;
			if (tree.ImageList == null)
				tree.ImageList = new ImageList();
			lock (imageLists)
			{
				int index = imageLists.IndexOf(tree.ImageList);
				if (index < 0)
				{
					imageLists.Add(tree.ImageList);
					index = imageLists.Count - 1;
				}
				return index + 1;
			}
		}

		/// <summary>
		/// Puts the icon into the list at the index, or adds it when the index is -1; returns its
		/// index, -1 when the list or icon is unknown. The icon comes as a 32-bit handle: in a
		/// 64-bit process that is only part of the icon's handle, so there it is unknown too.
		/// </summary>
		public static int PutImageFor(int imageList, int index, int icon)
		{
			ImageList list;
			lock (imageLists)
			{
				if (imageList < 1 || imageList > imageLists.Count || icon == 0 || IntPtr.Size > 4)
					return -1;
				list = imageLists[imageList - 1];
			}
			Bitmap image = Icon.FromHandle((IntPtr)icon).ToBitmap();
			if (index < 0 || index >= list.Images.Count)
			{
				list.Images.Add(image);
				return list.Images.Count - 1;
			}
			list.Images[index] = image;
			return index;
		}

		/// <summary>
		/// Sets the images of a tree item (mask 2 image, 32 selected image); the item is the
		/// tree node's handle.
		/// </summary>
		public static void UpdateTree(IntPtr tree, ref ItemInfo item)
		{
			TreeView view = Control.FromHandle(tree) as TreeView;
			if (view == null)
				return;
			TreeNode node = FindNode(view.Nodes, item.Item);
			if (node == null)
				return;
			if ((item.Mask & 2) != 0)
				node.ImageIndex = item.Image;
			if ((item.Mask & 32) != 0)
				node.SelectedImageIndex = item.SelectedImage;
		}

		private static TreeNode FindNode(TreeNodeCollection nodes, IntPtr handle)
		{
			foreach (TreeNode node in nodes)
			{
				if (node.Handle == handle)
					return node;
				TreeNode found = FindNode(node.Nodes, handle);
				if (found != null)
					return found;
			}
			return null;
		}

		public static void RedrawWindow(IntPtr window, IntPtr rect, IntPtr region, int flags)
		{
			Control control = Control.FromHandle(window);
			if (control != null)
				control.Invalidate(true);
		}

		/// <summary>
		/// The snap-in moves the header to make it redraw its frame; here it is redrawn.
		/// </summary>
		public static void SetWindowPos(IntPtr window, int x, int y, int width, int height, bool frameChanged)
		{
			RedrawWindow(window, IntPtr.Zero, IntPtr.Zero, 1);
		}

		/// <summary>
		/// Sets a header column's format; Windows Forms list columns keep the alignment (the
		/// sort-arrow bits have no counterpart there).
		/// </summary>
		public static void InsertColumn(IntPtr header, int column, ref HeaderItem item)
		{
			ListView list = Control.FromHandle(header) as ListView;
			if (list == null || column >= list.Columns.Count)
				return;
			switch (item.Format & 3)
			{
				case 1:
					list.Columns[column].TextAlign = HorizontalAlignment.Right;
					break;
				case 2:
					list.Columns[column].TextAlign = HorizontalAlignment.Center;
					break;
				default:
					list.Columns[column].TextAlign = HorizontalAlignment.Left;
					break;
			}
		}

		/// <summary>
		/// Posts a key press to the window: F2 puts the selected tree item into edit mode.
		/// </summary>
		public static void PostMessage(IntPtr window, int message, IntPtr wParam, IntPtr lParam)
		{
			TreeView tree = Control.FromHandle(window) as TreeView;
			if (tree == null || message != KeyDown || (int)wParam != KeyF2 || tree.SelectedNode == null)
				return;
			TreeNode node = tree.SelectedNode;
			tree.BeginInvoke((MethodInvoker)delegate
			{
				tree.LabelEdit = true;
				node.BeginEdit();
			});
		}

		public static IntPtr BitmapToIntPtr(Bitmap bitmap)
		{
			return bitmap.GetHbitmap();
		}

		[DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
		private static extern bool DeleteGdiObject(IntPtr handle);

		/// <summary>
		/// Frees a bitmap handle made by BitmapToIntPtr; gdi32 on Windows only (elsewhere the
		/// handle is a copy the runtime frees with the process).
		/// </summary>
		public static void DeleteObject(IntPtr handle)
		{
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				DeleteGdiObject(handle);
		}

		/// <summary>
		/// Registers a clipboard format by name and returns its number.
		/// </summary>
		public static ushort A(string format)
		{
			return (ushort)DataFormats.GetFormat(format).Id;
		}

		/// <summary>
		/// Stand-in: a COM stream over a global memory block (CreateStreamOnHGlobal) has no managed
		/// counterpart; it refuses.
		/// </summary>
		public static void A(IntPtr hGlobal, int deleteOnRelease, out IStream stream)
		{
			stream = null;
			throw new PlatformNotSupportedException();
		}

		/// <summary>
		/// Stand-in for taking the clipboard lock (OpenClipboard): the managed clipboard has no
		/// lock, so it reports the clipboard as held by the caller and the copy goes ahead.
		/// </summary>
		public static bool c(IntPtr owner)
		{
			return false;
		}

		/// <summary>
		/// Stand-in for releasing the clipboard lock (CloseClipboard); nothing is held.
		/// </summary>
		public static void A()
		{
		}
	}
}
