using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DirectoryBrowsing;
using Renlaza.Inventory;
using CB = DirectoryBrowsing.ContainerBrowser;

namespace ConsoleHost
{
	/// <summary>
	/// The stand-in console's window: the scope tree on the left; on the right the description bar
	/// and the result view (the list, or the control of a window view); the verbs and the
	/// snap-in's toolbars on top, the status text below. It drives the snap-in as the management
	/// console does.
	/// </summary>
	public class ConsoleWindow : Form
	{
		private const uint ScopeObject = 0x8000, ResultObject = 0x8001;
		private const uint Delete = 0x8009, Expand = 0x800B, Rename = 0x8014, Select = 0x8015, Show = 0x8016, ViewChange = 0x8017, AddImages = 0x8002, InitControl = 0x801A, ButtonClick = 0x8003;
		private static readonly CB.CommandCodes[] verbs = { CB.CommandCodes.Base, CB.CommandCodes.Open, CB.CommandCodes.Save, CB.CommandCodes.Close, CB.CommandCodes.Undo, CB.CommandCodes.Redo, CB.CommandCodes.Copy };
		private static readonly string[] verbNames = { "Open", "Copy", "Paste", "Delete", "Rename", "Refresh", "Cut" };

		public readonly TreeView ScopeTree = new TreeView();
		public readonly ListView ResultList = new ListView();
		public readonly Panel ControlPane = new Panel();
		private readonly Label descriptionBar = new Label();
		private readonly ToolStrip verbBar = new ToolStrip();
		public readonly ToolStrip SnapInBar = new ToolStrip();
		private readonly StatusStrip statusStrip = new StatusStrip();
		private readonly ToolStripStatusLabel status = new ToolStripStatusLabel();
		private readonly List<ToolbarHost> toolbars = new List<ToolbarHost>();
		private readonly SplitContainer split = new SplitContainer();

		public ConsoleServices Services { get; private set; }
		public RxInventoryComponentData Data { get; private set; }
		public CB.IResultViewProvider Component { get; private set; }
		public ScopeItem Root { get; private set; }
		private ScopeItem shownItem;

		public ConsoleWindow()
		{
			Text = "Stand-in management console";
			ClientSize = new Size(900, 600);
			ScopeTree.Dock = DockStyle.Fill;
			ScopeTree.HideSelection = false;
			ScopeTree.ImageList = new ImageList();
			ScopeTree.ImageList.ColorDepth = ColorDepth.Depth32Bit;
			ScopeTree.BeforeExpand += OnBeforeExpand;
			ScopeTree.AfterSelect += OnScopeSelected;
			ScopeTree.AfterLabelEdit += OnAfterLabelEdit;
			ScopeTree.NodeMouseClick += OnNodeMouseClick;
			ResultList.Dock = DockStyle.Fill;
			ResultList.View = View.Details;
			ResultList.VirtualMode = true;
			ResultList.FullRowSelect = true;
			ResultList.SmallImageList = new ImageList();
			ResultList.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
			ResultList.LargeImageList = new ImageList();
			ResultList.LargeImageList.ColorDepth = ColorDepth.Depth32Bit;
			ResultList.LargeImageList.ImageSize = new Size(32, 32);
			ResultList.RetrieveVirtualItem += OnRetrieveItem;
			ResultList.SelectedIndexChanged += OnResultSelected;
			ResultList.MouseUp += OnResultMouseUp;
			ControlPane.Dock = DockStyle.Fill;
			ControlPane.Visible = false;
			descriptionBar.Dock = DockStyle.Top;
			descriptionBar.Height = 20;
			split.Dock = DockStyle.Fill;
			split.Panel1.Controls.Add(ScopeTree);
			split.Panel2.Controls.Add(ResultList);
			split.Panel2.Controls.Add(ControlPane);
			split.Panel2.Controls.Add(descriptionBar);
			for (int i = 0; i < verbs.Length; i++)
			{
				ToolStripButton button = new ToolStripButton(verbNames[i]);
				button.Tag = verbs[i];
				button.Visible = false;
				button.Click += OnVerbClick;
				verbBar.Items.Add(button);
			}
			statusStrip.Items.Add(status);
			Controls.Add(split);
			Controls.Add(SnapInBar);
			Controls.Add(verbBar);
			Controls.Add(statusStrip);
			Services = new ConsoleServices(this);
		}

		public string StatusText
		{
			get { return status.Text; }
			set { status.Text = value; }
		}

		public string DescriptionText
		{
			get { return descriptionBar.Text; }
			set { descriptionBar.Text = value; }
		}

		/// <summary>
		/// What the console does when it opens a console file holding the snap-in.
		/// </summary>
		public void LoadSnapIn()
		{
			CreateControl();
			Data = new RxInventoryComponentData();
			Data.Initialize(Services);
			CB.IResultViewProvider component;
			Data.CreateComponent(out component);
			Component = component;
			component.Initialize(Services);
			((CB.IControlbarHost)component).SetControlbar(Services);
			object[] product = typeof(RxInventoryComponentData).Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
			Root = Services.AddRoot(((AssemblyProductAttribute)product[0]).Product);
		}

		/// <summary>
		/// A data object of the snap-in as the pointer the console passes on; null for none.
		/// </summary>
		private static IntPtr Pointer(CB.IDataTransfer dataObject)
		{
			return dataObject == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(dataObject);
		}

		private static void Release(IntPtr pointer)
		{
			if (pointer != IntPtr.Zero)
				Marshal.Release(pointer);
		}

		private IntPtr ScopeDataObject(ScopeItem item)
		{
			CB.IDataTransfer dataObject;
			Data.QueryDataObject((int)item.Cookie, ScopeObject, out dataObject);
			return Pointer(dataObject);
		}

		private IntPtr ResultDataObject()
		{
			if (ResultList.SelectedIndices.Count == 0)
				return IntPtr.Zero;
			CB.IDataTransfer dataObject;
			Component.QueryDataObject(ResultList.SelectedIndices.Count > 1 ? -2 : ResultList.SelectedIndices[0], ResultObject, out dataObject);
			return Pointer(dataObject);
		}

		// scope tree

		internal void AddNode(ScopeItem item, ScopeItem parent, int index)
		{
			TreeNode node = new TreeNode();
			node.Tag = item;
			item.Node = node;
			UpdateNode(item);
			TreeNodeCollection nodes = parent == null ? ScopeTree.Nodes : parent.Node.Nodes;
			if (parent != null && parent.Node.Nodes.Count == 1 && parent.Node.Nodes[0].Tag == null)
				parent.Node.Nodes.Clear();
			nodes.Insert(index < 0 ? nodes.Count : index, node);
		}

		internal void RemoveNode(ScopeItem item)
		{
			if (item.Node != null)
				item.Node.Remove();
		}

		/// <summary>
		/// Name (asked from the snap-in when it is a callback), images and the expander.
		/// </summary>
		internal void UpdateNode(ScopeItem item)
		{
			TreeNode node = item.Node;
			string name = item.Name;
			if (item.NameByCallback)
			{
				CB.ColumnInfo data = new CB.ColumnInfo();
				data.Flags = 0x2;
				data.Cookie = item.Cookie;
				data.Reserved = item.Id;
				Data.GetDisplayInfo(ref data);
				name = data.Handle == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAuto(data.Handle);
			}
			node.Text = name;
			node.ImageIndex = Math.Max(Services.ScopeImages[item.Image], 0);
			node.SelectedImageIndex = Math.Max(Services.ScopeImages[item.OpenImage], node.ImageIndex);
			if (item.ChildCount > 0 && item.State == 0 && node.Nodes.Count == 0)
				node.Nodes.Add(new TreeNode());
		}

		private void OnBeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			ScopeItem item = (ScopeItem)e.Node.Tag;
			if (item.State == 3)
				return;
			item.State = 3;
			if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null)
				e.Node.Nodes.Clear();
			IntPtr dataObject = ScopeDataObject(item);
			try
			{
				Data.Notify(dataObject, Expand, (IntPtr)1, (IntPtr)item.Id);
			}
			finally
			{
				Release(dataObject);
			}
		}

		private void OnScopeSelected(object sender, TreeViewEventArgs e)
		{
			ShowScopeItem((ScopeItem)e.Node.Tag);
		}

		/// <summary>
		/// Selecting a scope item: the view type, then the list (images, SHOW) or the window
		/// (INITOCX, SHOW), then SELECT to the component and its control bar.
		/// </summary>
		public void ShowScopeItem(ScopeItem item)
		{
			IntPtr dataObject = ScopeDataObject(item);
			try
			{
				if (shownItem != null)
					Component.Notify(dataObject, Show, IntPtr.Zero, (IntPtr)shownItem.Id);
				shownItem = item;
				ResultList.VirtualListSize = 0;
				CB.ResultViewInfo view = new CB.ResultViewInfo();
				bool isControl = false;
				try
				{
					((CB.IExtendedResultView)Component).GetResultViewType2(item.Cookie, ref view);
					isControl = view.Kind == CB.ViewKind.Extended;
				}
				catch (NotSupportedException)
				{
					IntPtr viewType;
					int options;
					Component.GetResultViewType((int)item.Cookie, out viewType, out options);
					DescriptionText = viewType == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAuto(viewType);
				}
				ControlPane.Visible = isControl;
				ResultList.Visible = !isControl;
				if (isControl)
				{
					Control control = Marshal.GetObjectForIUnknown(view.Cookie) as Control;
					ControlPane.Controls.Clear();
					if (control != null)
					{
						control.Dock = DockStyle.Fill;
						ControlPane.Controls.Add(control);
					}
					Component.Notify(dataObject, InitControl, IntPtr.Zero, view.Cookie);
				}
				else
				{
					IntPtr images = Marshal.GetIUnknownForObject(Services.ResultImages);
					Component.Notify(dataObject, AddImages, images, (IntPtr)item.Id);
					Marshal.Release(images);
				}
				Component.Notify(dataObject, Show, (IntPtr)1, (IntPtr)item.Id);
				IntPtr selection = (IntPtr)(1 | (1 << 16));
				Component.Notify(dataObject, Select, selection, dataObject);
				((CB.IControlbarHost)Component).ControlbarNotify(Select, selection, dataObject);
			}
			finally
			{
				Release(dataObject);
			}
		}

		private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			ScopeTree.LabelEdit = false;
			if (e.Label == null)
				return;
			ScopeItem item = (ScopeItem)e.Node.Tag;
			IntPtr dataObject = ScopeDataObject(item);
			IntPtr name = Marshal.StringToCoTaskMemAuto(e.Label);
			try
			{
				e.CancelEdit = Data.Notify(dataObject, Rename, (IntPtr)1, name) != 0;
			}
			finally
			{
				Marshal.FreeCoTaskMem(name);
				Release(dataObject);
			}
			if (!e.CancelEdit)
				BeginInvoke((MethodInvoker)delegate { UpdateNode(item); });
		}

		private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;
			ScopeTree.SelectedNode = e.Node;
			ShowMenu(ScopeTree, e.Location, ScopeDataObject((ScopeItem)e.Node.Tag), true);
		}

		private void OnResultMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				ShowMenu(ResultList, e.Location, ResultDataObject(), false);
		}

		/// <summary>
		/// The context menu: the snap-in adds its items through the callback; a click goes back
		/// through Command.
		/// </summary>
		public ContextMenuStrip BuildMenu(IntPtr dataObject, bool scope)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			CB.IMenuExtension extension = scope ? (CB.IMenuExtension)Data : (CB.IMenuExtension)Component;
			MenuCallback callback = new MenuCallback(menu, delegate(int id) { extension.Command(id, dataObject); });
			int allowed = 1;
			extension.AddMenuItems(dataObject, callback, ref allowed);
			return menu;
		}

		private void ShowMenu(Control control, Point location, IntPtr dataObject, bool scope)
		{
			ContextMenuStrip menu = BuildMenu(dataObject, scope);
			menu.Closed += delegate { BeginInvoke((MethodInvoker)delegate { Release(dataObject); }); };
			menu.Show(control, location);
		}

		// result view

		internal void SetViewMode(int mode)
		{
			ResultList.View = mode == 0 ? View.LargeIcon : mode == 2 ? View.SmallIcon : mode == 3 ? View.List : View.Details;
		}

		internal void SetItemCount(int count)
		{
			ResultList.VirtualListSize = count;
			ResultList.Invalidate();
		}

		private void OnRetrieveItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			ListViewItem row = new ListViewItem();
			int columns = Math.Max(ResultList.Columns.Count, 1);
			for (int column = 0; column < columns; column++)
			{
				CB.DisplayInfoData data = new CB.DisplayInfoData();
				data.Mask = column == 0 ? 0x2u | 0x4u : 0x2u;
				data.Width = e.ItemIndex;
				data.Height = column;
				Component.GetDisplayInfo(ref data);
				string text = data.Handle == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAuto(data.Handle);
				if (data.Handle != IntPtr.Zero)
					Marshal.FreeCoTaskMem(data.Handle);
				if (column == 0)
				{
					row.Text = text;
					row.ImageIndex = Services.ResultImages[data.Index];
				}
				else
					row.SubItems.Add(text);
			}
			e.Item = row;
		}

		private void OnResultSelected(object sender, EventArgs e)
		{
			IntPtr dataObject = ResultDataObject();
			if (dataObject == IntPtr.Zero)
				return;
			try
			{
				IntPtr selection = (IntPtr)(1 << 16);
				Component.Notify(dataObject, Select, selection, dataObject);
				((CB.IControlbarHost)Component).ControlbarNotify(Select, selection, dataObject);
			}
			finally
			{
				Release(dataObject);
			}
		}

		internal void UpdateAllViews(CB.IDataTransfer dataObject, int data, int hint)
		{
			IntPtr pointer = Pointer(dataObject);
			try
			{
				Component.Notify(pointer, ViewChange, (IntPtr)data, (IntPtr)hint);
			}
			finally
			{
				Release(pointer);
			}
		}

		// verbs and toolbars

		internal void UpdateVerbs()
		{
			foreach (ToolStripItem button in verbBar.Items)
			{
				int state;
				Services.VerbStates.TryGetValue((CB.CommandCodes)button.Tag, out state);
				button.Visible = (state & 4) == 0 && (state & 1) != 0;
			}
		}

		/// <summary>
		/// The enabled verbs, by their console names.
		/// </summary>
		public IList<string> EnabledVerbs()
		{
			List<string> names = new List<string>();
			for (int i = 0; i < verbs.Length; i++)
			{
				int state;
				Services.VerbStates.TryGetValue(verbs[i], out state);
				if ((state & 1) != 0 && (state & 4) == 0)
					names.Add(verbNames[i]);
			}
			return names;
		}

		private void OnVerbClick(object sender, EventArgs e)
		{
			CB.CommandCodes verb = (CB.CommandCodes)((ToolStripItem)sender).Tag;
			ScopeItem item = ScopeTree.SelectedNode == null ? null : (ScopeItem)ScopeTree.SelectedNode.Tag;
			if (item == null)
				return;
			if (verb == CB.CommandCodes.Undo)
			{
				ScopeTree.LabelEdit = true;
				ScopeTree.SelectedNode.BeginEdit();
			}
			else if (verb == CB.CommandCodes.Close)
			{
				IntPtr dataObject = ScopeDataObject(item);
				try
				{
					Data.Notify(dataObject, Delete, IntPtr.Zero, IntPtr.Zero);
				}
				finally
				{
					Release(dataObject);
				}
			}
		}

		internal void AttachToolbar(ToolbarHost toolbar)
		{
			toolbars.Add(toolbar);
			foreach (ToolStripButton button in toolbar.Buttons)
				SnapInBar.Items.Add(button);
		}

		internal void DetachToolbar(ToolbarHost toolbar)
		{
			toolbars.Remove(toolbar);
			foreach (ToolStripButton button in toolbar.Buttons)
				SnapInBar.Items.Remove(button);
		}

		internal void ToolbarClick(int command)
		{
			IntPtr dataObject = ResultList.Visible && ResultList.SelectedIndices.Count > 0 ? ResultDataObject() : ScopeDataObject((ScopeItem)ScopeTree.SelectedNode.Tag);
			try
			{
				((CB.IControlbarHost)Component).ControlbarNotify(ButtonClick, dataObject, (IntPtr)command);
			}
			finally
			{
				Release(dataObject);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			split.SplitterDistance = 280;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// The console goes on closing whatever the snap-in answers.
			try
			{
				if (Component != null)
					Component.Destroy(0);
				if (Data != null)
					Data.Destroy();
			}
			catch (Exception)
			{
			}
			base.OnFormClosed(e);
		}
	}
}
