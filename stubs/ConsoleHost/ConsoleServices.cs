using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectoryBrowsing;
using CB = DirectoryBrowsing.ContainerBrowser;

namespace ConsoleHost
{
	/// <summary>
	/// A scope item of the console's tree: the console's ID for it, the snap-in's cookie, its
	/// state (3 once expanded), images, child flag and its tree node.
	/// </summary>
	public class ScopeItem
	{
		public uint Id;
		public IntPtr Cookie;
		public ScopeItem Parent;
		public readonly List<ScopeItem> Children = new List<ScopeItem>();
		public uint State;
		public int Image;
		public int OpenImage;
		public int ChildCount;
		public bool NameByCallback;
		public string Name;
		public TreeNode Node;
	}

	/// <summary>
	/// The console object the snap-in is given at Initialize. It answers only the calls the
	/// snap-in makes: the main window, the scope image list, the verbs, UpdateAllViews,
	/// SelectScopeItem, Expand and the status text (IConsole2); InsertItem, DeleteItem, SetItem,
	/// GetItem, GetChildItem and GetNextItem (IConsoleNameSpace2); the result list's columns
	/// (IHeaderCtrl2), view style, description text, item count and selection (IResultData); the
	/// verb states (IConsoleVerb); the toolbars (IControlbar). Other members refuse.
	/// </summary>
	public class ConsoleServices : CB.IPropertyHost, CB.IColumnSettings, CB.IColumnHost, CB.IResultViewHost, CB.IVerbHost, CB.IBrowserHost
	{
		private const uint MaskString = 0x2, MaskImage = 0x4, MaskOpenImage = 0x8, MaskState = 0x10, MaskParam = 0x20, MaskChildren = 0x40;
		private const uint MaskFirst = 0x8000000, MaskPrevious = 0x10000000, MaskNext = 0x20000000;
		private readonly ConsoleWindow window;
		private readonly Dictionary<uint, ScopeItem> items = new Dictionary<uint, ScopeItem>();
		private uint lastId;
		public readonly ImageListHost ScopeImages;
		public readonly ImageListHost ResultImages;
		public readonly Dictionary<CB.CommandCodes, int> VerbStates = new Dictionary<CB.CommandCodes, int>();
		public readonly Dictionary<int, uint> ColumnFilters = new Dictionary<int, uint>();

		public ConsoleServices(ConsoleWindow window)
		{
			this.window = window;
			ScopeImages = new ImageListHost(window.ScopeTree.ImageList, null);
			ResultImages = new ImageListHost(window.ResultList.SmallImageList, window.ResultList.LargeImageList);
		}

		public ScopeItem this[uint id]
		{
			get
			{
				ScopeItem item;
				if (!items.TryGetValue(id, out item))
					throw new ArgumentException("unknown scope item " + id);
				return item;
			}
		}

		/// <summary>
		/// The console's own root item: the snap-in's static node, cookie 0.
		/// </summary>
		public ScopeItem AddRoot(string name)
		{
			ScopeItem root = new ScopeItem();
			root.Id = ++lastId;
			root.Name = name;
			root.ChildCount = 1;
			items.Add(root.Id, root);
			window.AddNode(root, null, -1);
			return root;
		}

		// IConsole2

		void CB.IPropertyHost.Configure(ref IntPtr mainWindow)
		{
			mainWindow = window.Handle;
		}

		void CB.IPropertyHost.Configure(out CB.IItemStateHost scopeImageList)
		{
			scopeImageList = ScopeImages;
		}

		void CB.IPropertyHost.Query(out CB.IItemStateHost resultImageList)
		{
			resultImageList = ResultImages;
		}

		void CB.IPropertyHost.Configure(out CB.IVerbHost consoleVerb)
		{
			consoleVerb = this;
		}

		void CB.IPropertyHost.Configure(CB.IDataTransfer dataObject, int data, int hint)
		{
			window.UpdateAllViews(dataObject, data, hint);
		}

		void CB.IPropertyHost.Configure(uint scopeItem)
		{
			window.ScopeTree.SelectedNode = this[scopeItem].Node;
		}

		void CB.IPropertyHost.Configure(uint scopeItem, int expand)
		{
			if (expand != 0)
				this[scopeItem].Node.Expand();
			else
				this[scopeItem].Node.Collapse();
		}

		void CB.IPropertyHost.Configure(string statusText)
		{
			window.StatusText = statusText;
		}

		void CB.IPropertyHost.Configure(ref CB.IColumnHost header) { throw new NotSupportedException(); }
		void CB.IPropertyHost.Configure(ref object toolbar) { throw new NotSupportedException(); }
		void CB.IPropertyHost.Query(out object resultView) { throw new NotSupportedException(); }
		void CB.IPropertyHost.Configure(string text, string title, uint style, ref int result) { throw new NotSupportedException(); }
		void CB.IPropertyHost.Configure(uint scopeItem, uint options) { throw new NotSupportedException(); }
		void CB.IPropertyHost.Configure() { throw new NotSupportedException(); }

		// IConsoleNameSpace2

		/// <summary>
		/// InsertItem: under the parent (Format), or after (SDI_PREVIOUS) / before (SDI_NEXT) the
		/// item in Format, or first (SDI_FIRST); the new ID goes back in Reserved.
		/// </summary>
		void CB.IColumnSettings.GetColumn(ref CB.ColumnInfo data)
		{
			ScopeItem relative = this[data.Format];
			ScopeItem parent;
			int index;
			if ((data.Flags & MaskPrevious) != 0)
			{
				parent = relative.Parent;
				index = parent.Children.IndexOf(relative) + 1;
			}
			else if ((data.Flags & MaskNext) != 0)
			{
				parent = relative.Parent;
				index = parent.Children.IndexOf(relative);
			}
			else
			{
				parent = relative;
				index = (data.Flags & MaskFirst) != 0 ? 0 : parent.Children.Count;
			}
			ScopeItem item = new ScopeItem();
			item.Id = ++lastId;
			item.Parent = parent;
			Apply(item, ref data);
			items.Add(item.Id, item);
			parent.Children.Insert(index, item);
			data.Reserved = item.Id;
			window.AddNode(item, parent, index);
		}

		private void Apply(ScopeItem item, ref CB.ColumnInfo data)
		{
			if ((data.Flags & MaskString) != 0)
			{
				item.NameByCallback = data.Handle == (IntPtr)(-1);
				item.Name = item.NameByCallback ? null : Marshal.PtrToStringAuto(data.Handle);
			}
			if ((data.Flags & MaskImage) != 0)
				item.Image = data.Width;
			if ((data.Flags & MaskOpenImage) != 0)
				item.OpenImage = data.Height;
			if ((data.Flags & MaskState) != 0)
				item.State = data.Style;
			if ((data.Flags & MaskParam) != 0)
				item.Cookie = data.Cookie;
			if ((data.Flags & MaskChildren) != 0)
				item.ChildCount = data.Order;
		}

		/// <summary>
		/// DeleteItem: the item's children, and the item itself when deleteThis is 1.
		/// </summary>
		void CB.IColumnSettings.SetColumnOrder(uint id, int deleteThis)
		{
			ScopeItem item = this[id];
			foreach (ScopeItem child in new List<ScopeItem>(item.Children))
				Remove(child);
			if (deleteThis == 1)
				Remove(item);
		}

		private void Remove(ScopeItem item)
		{
			foreach (ScopeItem child in new List<ScopeItem>(item.Children))
				Remove(child);
			items.Remove(item.Id);
			if (item.Parent != null)
				item.Parent.Children.Remove(item);
			window.RemoveNode(item);
		}

		void CB.IColumnSettings.SetColumn(ref CB.ColumnInfo data)
		{
			ScopeItem item = this[data.Reserved];
			Apply(item, ref data);
			window.UpdateNode(item);
		}

		void CB.IColumnSettings.GetColumnInfo(ref CB.ColumnInfo data)
		{
			ScopeItem item = this[data.Reserved];
			if ((data.Flags & MaskState) != 0)
				data.Style = item.State;
			if ((data.Flags & MaskParam) != 0)
				data.Cookie = item.Cookie;
			if ((data.Flags & MaskImage) != 0)
				data.Width = item.Image;
			if ((data.Flags & MaskOpenImage) != 0)
				data.Height = item.OpenImage;
			if ((data.Flags & MaskChildren) != 0)
				data.Order = item.ChildCount;
		}

		void CB.IColumnSettings.QueryColumns(uint id, ref uint child, ref int cookie)
		{
			ScopeItem item = this[id];
			Set(item.Children.Count > 0 ? item.Children[0] : null, ref child, ref cookie);
		}

		void CB.IColumnSettings.EnumColumns(uint id, ref uint next, ref int cookie)
		{
			ScopeItem item = this[id];
			List<ScopeItem> siblings = item.Parent.Children;
			int index = siblings.IndexOf(item) + 1;
			Set(index < siblings.Count ? siblings[index] : null, ref next, ref cookie);
		}

		private static void Set(ScopeItem item, ref uint id, ref int cookie)
		{
			id = item == null ? 0 : item.Id;
			cookie = item == null ? 0 : (int)item.Cookie;
		}

		void CB.IColumnSettings.CountColumns(uint id, ref uint parent, ref int cookie) { throw new NotSupportedException(); }
		void CB.IColumnSettings.RemoveColumn(uint id) { throw new NotSupportedException(); }
		void CB.IColumnSettings.InsertColumn(CB.DataBlob extension, ref CB.ColumnInfo data) { throw new NotSupportedException(); }

		// IHeaderCtrl2

		void CB.IColumnHost.Configure(int column, string title, int format, int width)
		{
			ColumnHeader header = new ColumnHeader();
			header.Text = title;
			header.Width = width;
			window.ResultList.Columns.Insert(Math.Min(column, window.ResultList.Columns.Count), header);
			header.TextAlign = format == 1 ? HorizontalAlignment.Right : format == 2 ? HorizontalAlignment.Center : HorizontalAlignment.Left;
		}

		int CB.IColumnHost.Configure(int column)
		{
			if (column >= window.ResultList.Columns.Count)
				return 1;
			window.ResultList.Columns.RemoveAt(column);
			return 0;
		}

		void CB.IColumnHost.Configure(int column, string title)
		{
			window.ResultList.Columns[column].Text = title;
		}

		void CB.IColumnHost.Configure(int column, out IntPtr title)
		{
			title = Marshal.StringToCoTaskMemAuto(window.ResultList.Columns[column].Text);
		}

		void CB.IColumnHost.Configure(int column, int width)
		{
			window.ResultList.Columns[column].Width = width;
		}

		int CB.IColumnHost.Configure(int column, out int width)
		{
			width = 0;
			if (column >= window.ResultList.Columns.Count)
				return 1;
			width = window.ResultList.Columns[column].Width;
			return 0;
		}

		void CB.IColumnHost.Configure(uint timeout)
		{
		}

		int CB.IColumnHost.Configure(uint column, uint type, ref CB.ImageListEntry filter)
		{
			ColumnFilters[(int)column] = type;
			return 0;
		}

		int CB.IColumnHost.Configure(uint column, ref uint type, ref CB.ImageListEntry filter)
		{
			return 1;
		}

		// IResultData

		void CB.IResultViewHost.Configure(int add, int remove)
		{
		}

		void CB.IResultViewHost.Configure(int mode)
		{
			window.SetViewMode(mode);
		}

		void CB.IResultViewHost.Configure(string text)
		{
			window.DescriptionText = text;
		}

		void CB.IResultViewHost.Configure(int count, uint options)
		{
			window.SetItemCount(count);
		}

		/// <summary>
		/// GetNextItem: the next selected row after Width (nIndex), -1 at the end.
		/// </summary>
		void CB.IResultViewHost.UpdateItem(ref CB.DisplayInfoData item)
		{
			int next = -1;
			foreach (int index in window.ResultList.SelectedIndices)
			{
				if (index > item.Width && (next == -1 || index < next))
					next = index;
			}
			item.Width = next;
		}

		void CB.IResultViewHost.Configure(ref CB.DisplayInfoData item) { throw new NotSupportedException(); }
		void CB.IResultViewHost.Configure(uint id, int column) { throw new NotSupportedException(); }
		void CB.IResultViewHost.Configure(int param, out uint id) { throw new NotSupportedException(); }
		void CB.IResultViewHost.Configure() { throw new NotSupportedException(); }
		void CB.IResultViewHost.ReadItem(ref CB.DisplayInfoData item) { throw new NotSupportedException(); }
		void CB.IResultViewHost.WriteItem(ref CB.DisplayInfoData item) { throw new NotSupportedException(); }
		void CB.IResultViewHost.Configure(int index, uint id, uint add, uint remove) { throw new NotSupportedException(); }
		void CB.IResultViewHost.Configure(out int mode) { throw new NotSupportedException(); }
		void CB.IResultViewHost.Configure(uint id) { throw new NotSupportedException(); }
		int CB.IResultViewHost.Configure(int column, uint options, int param) { return 1; }

		// IConsoleVerb: SetVerbState keeps the state bits (1 enabled, 4 hidden).

		void CB.IVerbHost.Perform(CB.CommandCodes verb, CB.MessageFlags state, int set)
		{
			int bits;
			VerbStates.TryGetValue(verb, out bits);
			VerbStates[verb] = set != 0 ? bits | (int)state : bits & ~(int)state;
			window.UpdateVerbs();
		}

		void CB.IVerbHost.Perform(CB.CommandCodes verb, CB.MessageFlags state, ref int set) { throw new NotSupportedException(); }
		void CB.IVerbHost.Perform(CB.CommandCodes verb) { }
		void CB.IVerbHost.Perform(ref CB.CommandCodes verb) { throw new NotSupportedException(); }

		// IControlbar: Create, Attach, Detach.

		void CB.IBrowserHost.Attach(CB.ObjectKind kind, CB.IControlbarHost owner, out object toolbar)
		{
			toolbar = new ToolbarHost(window);
		}

		void CB.IBrowserHost.Attach(CB.ObjectKind kind, object toolbar)
		{
			window.AttachToolbar((ToolbarHost)toolbar);
		}

		void CB.IBrowserHost.Attach(object toolbar)
		{
			window.DetachToolbar((ToolbarHost)toolbar);
		}
	}

	/// <summary>
	/// A console image list (IImageList): the snap-in puts an icon at its own index (from 1);
	/// the console keeps where it put it.
	/// </summary>
	public class ImageListHost : CB.IItemStateHost
	{
		private readonly ImageList small;
		private readonly ImageList large;
		private readonly Dictionary<int, int> positions = new Dictionary<int, int>();

		public ImageListHost(ImageList small, ImageList large)
		{
			this.small = small;
			this.large = large;
		}

		public int this[int index]
		{
			get
			{
				int position;
				return positions.TryGetValue(index, out position) ? position : -1;
			}
		}

		public void SetState(IntPtr icon, int index)
		{
			Bitmap image = Icon.FromHandle(icon).ToBitmap();
			positions[index] = small.Images.Count;
			small.Images.Add(image);
			if (large != null)
				large.Images.Add(image);
		}

		public void SetState(int strip, int mask, int start, int color)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// A snap-in toolbar (IToolbar): AddBitmap cuts the strip into button images, AddButtons adds
	/// buttons; a click goes back to the component as BTN_CLICK with the button's command id.
	/// </summary>
	public class ToolbarHost : CB.IBindingHost
	{
		private readonly ConsoleWindow window;
		private readonly List<Image> images = new List<Image>();
		public readonly List<ToolStripButton> Buttons = new List<ToolStripButton>();

		public ToolbarHost(ConsoleWindow window)
		{
			this.window = window;
		}

		public void Create(int count, IntPtr bitmap, int width, int height, int mask)
		{
			using (Bitmap strip = Image.FromHbitmap(bitmap))
			{
				for (int i = 0; i < count; i++)
					images.Add(strip.Clone(new Rectangle(i * width, 0, width, height), strip.PixelFormat));
			}
		}

		public void SetInfo(int count, ref CB.ContainerFilter button)
		{
			ToolStripButton item = new ToolStripButton(button.Title);
			item.ToolTipText = button.Caption;
			if (button.Id >= 0 && button.Id < images.Count)
				item.Image = images[button.Id];
			item.Enabled = (button.FirstKind & 4) != 0;
			item.Checked = (button.FirstKind & 1) != 0;
			item.Visible = (button.FirstKind & 8) == 0;
			int command = button.Order;
			item.Click += delegate { window.ToolbarClick(command); };
			Buttons.Add(item);
		}

		public void GetInfo(int index, ref CB.ContainerFilter button) { throw new NotSupportedException(); }
		public void Remove(int index) { throw new NotSupportedException(); }
		public void Lookup(int command, CB.MessageFlags state, out int set) { throw new NotSupportedException(); }
		public void Store(int command, CB.MessageFlags state, int set) { throw new NotSupportedException(); }
	}

	/// <summary>
	/// The context-menu callback (IContextMenuCallback.AddItem): items go under their insertion
	/// point, the top (0xA0000000) or a submenu's id.
	/// </summary>
	public class MenuCallback : CB.IStatusBarHost
	{
		private const uint TopInsertionPoint = 0xA0000000;
		private readonly Dictionary<uint, ToolStripItemCollection> points = new Dictionary<uint, ToolStripItemCollection>();
		private readonly Action<int> command;

		public MenuCallback(ContextMenuStrip menu, Action<int> command)
		{
			points[TopInsertionPoint] = menu.Items;
			this.command = command;
		}

		public void SetStatusInfo(ref CB.MenuItemInfo info)
		{
			ToolStripItemCollection target;
			if (!points.TryGetValue(info.Type, out target))
				return;
			if ((info.State & 0x800) != 0)
			{
				target.Add(new ToolStripSeparator());
				return;
			}
			ToolStripMenuItem item = new ToolStripMenuItem(info.Name);
			item.ToolTipText = info.Text;
			item.Enabled = (info.State & 3) == 0;
			item.Checked = (info.State & 8) != 0;
			if ((info.State & 0x10) != 0)
				points[(uint)info.Id] = item.DropDownItems;
			else
			{
				int id = info.Id;
				item.Click += delegate { command(id); };
			}
			target.Add(item);
		}
	}
}
