/*
 * Acts as the per-view side of a console extension. It answers the console's notifications for a
 * scope node, either fills the result-pane list (columns, item text and icons, find,
 * multi-selection) or hosts a window view, and turns the actions the templates produce for the
 * selected nodes into context menus, toolbars and console verbs. Initialize must run first,
 * because every console call goes through the objects it stores. A SHOW notification sets
 * CurrentDataNode, and the list callbacks then address that node's children by index. Selections
 * pass through GetSelectedNodesFromDataObject into GetActions or GetActionGroup, which feed
 * UpdateConsoleVerbs, AddMenuItems, Command and UpdateToolbar. Those methods share a short-lived
 * action cache and the isScopeAndNotResultActive flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using App.Bootstrap;
using App.Import;
using App.Storage.Xml;
using DirectoryBrowsing;
using E;
using Expressions;
using Renlaza.Inventory.Native;
using Sql;
using c;
using ActionKind = App.Import.TreeIconKind;
using ConnectionStore = b.DataStore;
using DataNodeManager = App.Bootstrap.TemplateProcessor;
using DataTypeKind = Expressions.ColumnDataType;
using DataValue = Sql.ConstantValue;
using GridContext = App.Import.ITreeView;
using IAction = App.Import.RuleNode;
using IActionGroup = App.Import.GroupNode;
using IActionNode = App.Import.LabelHolder;
using IDataColumn = App.Bootstrap.SortColumn;
using IDataNode = App.Bootstrap.INode;
using RefreshMode = App.Import.RefreshOptions;
using ResourceStrings = App.Bootstrap.AppBootstrap;
using SchemaService = Expressions.StringLocalizer;

namespace Renlaza.Inventory {

  /// <summary>
  /// This class is responsible for most of the ("per view") snapin functionality.
  /// 
  /// It's complemented by the other component class (per console functionality), the
  /// RxInventoryComponentData class.
  /// </summary>
  public class RxInventoryComponent : GridContext, ContainerBrowser.IExtendedResultView, ContainerBrowser.IResultViewProvider, ContainerBrowser.IControlbarHost, ContainerBrowser.IMenuExtension, ContainerBrowser.ISortableList {

    /// <summary>
    /// Function that dumps a list with dataNodes to the debug output, used for debugging only
    /// </summary>
    /// <param name="txt"></param>
    /// <param name="dataNodes"></param>
    public static void _debugprint(string txt, IEnumerable<IDataNode> dataNodes) {
      string line = "";
      foreach (IDataNode dn in dataNodes) {
        if (line.Length>0)
          line += " , ";
        line += dn.ToString();
      }
    }

    /// <summary>
    /// Per-console partner that this view asks for data objects, command ids, verb mappings, icons
    /// and namespace refreshes; Destroy removes this view from it.
    /// </summary>
    private RxInventoryComponentData componentData = null;

    /// <summary>
    /// Nodes of the current result-pane multi-selection. QueryDataObject with cookie -2 fills it
    /// from the list, and a SHOW notification clears it.
    /// </summary>
    private IList<IDataNode> multiSelectedNodes = new List<IDataNode>();
    /// <summary>
    /// The console object passed to Initialize; it is cast to the other console interfaces wherever
    /// they are needed, so nothing that uses it may run before Initialize.
    /// </summary>
    internal ContainerBrowser.IPropertyHost Console { get; private set; }
    /// <summary>
    /// The same console object as Console, seen through the interface used to read and set scope
    /// item data (icons, expanded state).
    /// </summary>
    private ContainerBrowser.IColumnSettings consoleNameSpace;
    /// <summary>
    /// The scope node the result pane currently shows; it is set only by the SHOW notification, and
    /// most result-pane callbacks treat its children as the list rows by index.
    /// </summary>
    internal IDataNode CurrentDataNode { get; private set; }

    /// <summary>
    /// Frame window located from componentData.Init when the view is built.
    /// </summary>
    internal IntPtr ChildFrame { get; private set; }

    /// <summary>
    /// Window hooks created in the constructor; the list and header hooks are created later, on the
    /// first Show.
    /// </summary>
    internal ChildFrameNotifyHook ViewWindow { get; private set; }
    internal ListViewPaintHook TreeWindow { get; private set; }
    internal SortHeaderHook HeaderWindow { get; private set; }
    internal ColumnSortHook ListWindow { get; private set; }
    /// <summary>
    /// Set by SetControlbar (null is ignored) and cleared by Destroy; UpdateToolbar does nothing
    /// while it is null.
    /// </summary>
    private ContainerBrowser.IBrowserHost controlBar = null;
    /// <summary>
    /// Taken from the low word of the selection argument in Notify and ControlbarNotify; when true,
    /// UpdateToolbar builds for CurrentDataNode instead of the selected result items.
    /// </summary>
    private bool isScopeAndNotResultActive;
    /// <summary>
    /// Toolbars, bitmaps and GDI handles from the last UpdateToolbar; they are kept so the images
    /// stay alive while the toolbars are shown, and freed at the start of the next update.
    /// </summary>
    private List<ContainerBrowser.IBindingHost> toolBars = new List<ContainerBrowser.IBindingHost>();
    private List<IntPtr> bitmapHandlesForToolBars = new List<IntPtr>();
    private List<System.Drawing.Bitmap> bitmapsForToolBars = new List<System.Drawing.Bitmap>();
    /// <summary>
    /// Icon names already added to resultItemImagelist, used by componentData.GetItemImageIndex;
    /// both are reset together when the console hands over a new image list.
    /// </summary>
    private List<string> resultItemIconList = new List<string>();
    private ContainerBrowser.IItemStateHost resultItemImagelist=null;

    /// <summary>
    /// Browser control received by the INITOCX notification; Destroy releases it.
    /// </summary>
    private object webBrowser2 = null;

    /// <summary>
    /// Cache for UpdateConsoleVerbs: the node list, the actions computed for it and when; a hit
    /// needs the same nodes in the same order within five seconds.
    /// </summary>
    private IList<IDataNode> dataNodesOfLastConsoleVerbsUpdate = null;
    private IList<IAction> lastActions = null;
    private DateTime lastGetActionsTimeStamp;

    /// <summary>
    /// Finds the frame window from componentData.Init and hooks it and the tree window.
    /// </summary>
    public RxInventoryComponent(RxInventoryComponentData componentData) {
      this.componentData = componentData;
      this.ChildFrame = NativeHandles.FindFrame(componentData.Init);
      ViewWindow = new ChildFrameNotifyHook(this);
      TreeWindow = new ListViewPaintHook(this);
    }

    /// <summary>
    /// Lays out the result list for CurrentDataNode: view mode and icon, then one header column per
    /// detail column with width, sort prefix, filter text and alignment format, then the item
    /// count. ShowCurrent calls it for a full refresh of a list node.
    /// </summary>
    private void Show() {
      // The list and header hooks are created once, on the first Show, and only when the view hook
      // exists.
      if (ListWindow == null && ViewWindow != null) {
        ListWindow = new ColumnSortHook(this);
        HeaderWindow = new SortHeaderHook(this);
      }

      NativeInput.SetWindowPos(HeaderWindow.Handle, 0, 0, 0, 0, true);

      // what kind of view should it be?
      ContainerBrowser.IColumnHost headerCtrl = Console as ContainerBrowser.IColumnHost;
      ContainerBrowser.IResultViewHost resultData = Console as ContainerBrowser.IResultViewHost;

      string iconId;

      // A visible node gets report or icon mode chosen by its "Report" value plus the icon named
      // by the "listview-icon" template; other nodes get a plain configuration.
      if (CurrentDataNode.IsVisible()) {
        if (Helpers.ToBoolean(CurrentDataNode.GetValue("Report"))) {
          resultData.Configure(4, 0);
        } else {
          resultData.Configure(0, 4);
        }
        resultData.Configure(4);

        iconId = ResourceStrings.FormatText("listview-icon", DataNodeManager.GetIconName(CurrentDataNode));

        Console.Configure(iconId);

        resultData.Configure(Resources.I() + iconId + Resources.i());
      } else {
        resultData.Configure(4, 0);
        resultData.Configure(0);
      }

      headerCtrl.Configure(604800000u);

      // Reused for every column's filter text; only its Handle changes per column.
      ContainerBrowser.ImageListEntry filterData = new ContainerBrowser.ImageListEntry();
      filterData.Index = 1024;

      resultData.Configure(0, 3u);

      if (HeaderWindow != null) {
        HeaderWindow.SetUpdating(true);
      }

      NativeInput.HeaderItem lvColumn = new NativeInput.HeaderItem();

      int hresult = 0;
      int col = 0;

      //header columns
      foreach (IDataColumn column in CurrentDataNode.Details()) {
        // 001's SortColumn has no data type, so the type tests below find none.
        string columnType = null;
        // Clamps the stored position to 0..600 for the width, e.g. -5 gives 0 and 900 gives 600.
        int width = Math.Min(Math.Max(column.Position(), 0), 600);
        string text = column.DisplayText();
        // Sort columns get their 1-based place in Columns() as a prefix: with Columns() = [B, A],
        // column A is headed "2.A". Columns not in that list keep -1 and no prefix.
        int listcolumnsIndex = -1;
        if (CurrentDataNode.Details().Columns().Contains(column)) {
          listcolumnsIndex = 1;
          foreach (IDataColumn x in CurrentDataNode.Details().Columns()) {
            if (x == column) {
              break;
            }
            listcolumnsIndex += 1;
          }
          text = listcolumnsIndex + "." + text;
        }
        if (HeaderWindow.PaintAttempts() < 6 && !String.IsNullOrEmpty(columnType) &&
            listcolumnsIndex > 0 && StringMatcher.IsValueMatching(columnType, "int,currency")) {
          text += "*";
        }

        // When the host reports a column at index col, its width and text are updated; otherwise
        // the column is inserted.
        if (headerCtrl.Configure(col, out hresult) == 0) {
          headerCtrl.Configure(col, width);
          headerCtrl.Configure(col, text);
        } else {
          headerCtrl.Configure(col, text, 0, width);
        }

        // The label string is copied into task memory only for the duration of the call and freed
        // straight after it; a null or empty label is sent as an empty string.
        if (CurrentDataNode.IsVisible()) {
          filterData.Handle = Marshal.StringToCoTaskMemAuto(
            String.IsNullOrEmpty(column.Label()) ? "" : column.Label());

          headerCtrl.Configure((uint)col, 0u, ref filterData);

          Marshal.FreeCoTaskMem(filterData.Handle);
        }

        // Each column's format is rebuilt from scratch here; sort columns get one of two flags
        // depending on IsDescending, and the type flags below depend on columnType.
        lvColumn.Mask = 4;
        lvColumn.Format = 16384;

        if (CurrentDataNode.Details().Columns().Contains(column)) {
          lvColumn.Format |= (!column.IsDescending() ? 512 : 1024);
        }

        if (!String.IsNullOrEmpty(columnType)) {
          if (StringMatcher.IsValueMatching(columnType, "int,currency")) {
            lvColumn.Format |= 1;
          } else if (StringMatcher.IsValueMatching(columnType, "data,datetime")) {
            lvColumn.Format |= 2;
          }
        }
        NativeInput.InsertColumn(HeaderWindow.Handle, col, ref lvColumn);

        col += 1;
      }

      // Called repeatedly at the same index col, one past the last column set above, until the
      // host returns non-zero.
      while (headerCtrl.Configure(col) == 0) {
        // do nothing	
      }

      if (HeaderWindow != null) {
        HeaderWindow.SetUpdating(false);
      }

      // The item count alone tells the list how many rows to ask for; the row text and icons come
      // later through GetDisplayInfo.
      resultData.Configure(CurrentDataNode.Count, 3u);
    }

    /// <summary>
    /// Works out which nodes an action applies to. A data object from this snap-in yields its own
    /// node, or the view's multiSelectedNodes when it carries a multi-selection. Otherwise a window
    /// node yields the container control's active items, a list node yields multiSelectedNodes, and
    /// without a current node the result is an empty list.
    /// </summary>
    private IList<IDataNode> GetSelectedNodesFromDataObject(IntPtr lpDataObject) {
      IDataNode node;
      RxInventoryDataObject data;
      if (componentData.GetObject(lpDataObject, out node, out data)) {
        return data.MultiSelectedNodes == null ? new List<IDataNode> { node } : multiSelectedNodes;
      }

      if (CurrentDataNode != null) {
        if (CurrentDataNode.GetValue("item") != null) {
          return ContainerControl.GetActiveItems();
        }
        return multiSelectedNodes;
      } else {
        return new List<IDataNode>();
      }
    }

    private RxInventoryDataObject GetDataObject(IntPtr lpDataObject) {
      IDataNode node;
      RxInventoryDataObject data;
      componentData.GetObject(lpDataObject, out node, out data);
      return data;
    }

    /// <summary>
    /// isCurrentNode is true only for a one-element list holding CurrentDataNode, so the templates
    /// can tell the shown scope node from a result item.
    /// </summary>
    private IActionGroup GetActionGroup(IList<IDataNode> dataNodeList) {
      /* Get the actions by inserting the nodes into the actions templates */
      bool isCurrentNode = dataNodeList.Count == 1 && dataNodeList[0] == CurrentDataNode;
      return Singleton<DataNodeManager>.GetInstance().BuildGroup(dataNodeList, null, isCurrentNode);
    }

    private IList<IAction> GetActions(IList<IDataNode> dataNodeList) {
      return GetActions(dataNodeList, null);
    }

    /// <summary>
    /// pasteSourceNodes is handed to the template resolver as-is; the overload above passes null.
    /// </summary>
    private IList<IAction> GetActions(IList<IDataNode> dataNodeList, IList<IDataNode> pasteSourceNodes) {
      /* Get the actions by inserting the nodes into the actions templates */
      bool isCurrentNode = dataNodeList.Count == 1 && dataNodeList[0] == CurrentDataNode;
      return Singleton<DataNodeManager>.GetInstance().ResolveNodes(dataNodeList, pasteSourceNodes, isCurrentNode);
    }

    private IList<IAction> GetActions(IDataNode dataNode) {
      bool isCurrentNode = dataNode == CurrentDataNode;
      return Singleton<DataNodeManager>.GetInstance().ResolveNode(dataNode, isCurrentNode);
    }


    /// <summary>
    /// Enables the console verbs that match the actions of dataNodes. All seven verbs are first
    /// cleared, then each action that maps to a verb is switched on, enabled or not according to
    /// bit 1 of its Evaluator. Actions come from the cache when the same nodes were asked for less
    /// than five seconds ago.
    /// </summary>
    private void UpdateConsoleVerbs(IList<IDataNode> dataNodes) {
      // we already have this list (and it's recent) ==> cache
      bool dataNodesAreSame = false;
      // Nodes are compared by reference in order, so the same nodes in another order count as a
      // miss.
      if (dataNodesOfLastConsoleVerbsUpdate != null && lastActions != null
          && dataNodes.Count == dataNodesOfLastConsoleVerbsUpdate.Count
          && DateTime.Now - lastGetActionsTimeStamp < new TimeSpan(0, 0, 5)) {

        dataNodesAreSame = true;
        for (int i = 0; i < dataNodes.Count; i++) {
          if (dataNodes[i] != dataNodesOfLastConsoleVerbsUpdate[i]) {
            dataNodesAreSame = false;
          }
        }
      }

      // The timestamp is refreshed on a hit too, so repeated calls keep the cache alive as long as
      // they come within five seconds of each other.
      IList<IAction> actions = (dataNodesAreSame ? lastActions : GetActions(dataNodes));

      // cache
      dataNodesOfLastConsoleVerbsUpdate = dataNodes;
      lastActions = actions;
      lastGetActionsTimeStamp = DateTime.Now;


      ContainerBrowser.IVerbHost consoleVerb;
      // The verb interface may come back null, in which case no verbs are touched.
      Console.Configure(out consoleVerb);

      if (consoleVerb != null) {
        // Resetting these verbs first means a verb stays off unless one of the current actions
        // maps to it.
        foreach (ContainerBrowser.CommandCodes v in new ContainerBrowser.CommandCodes[] { 
                    ContainerBrowser.CommandCodes.Open, ContainerBrowser.CommandCodes.Copy, 
                    ContainerBrowser.CommandCodes.Save, ContainerBrowser.CommandCodes.Close,
                    ContainerBrowser.CommandCodes.Base, ContainerBrowser.CommandCodes.Redo,
                    ContainerBrowser.CommandCodes.Undo }) {
          consoleVerb.Perform(v, ContainerBrowser.MessageFlags.Tertiary, 0);
          consoleVerb.Perform(v, ContainerBrowser.MessageFlags.Primary, 0);
        }

        // Actions whose kind has no verb mapping (0) are skipped here; insertDataNodeActionGroup
        // turns those into toolbar buttons.
        foreach (IAction action in actions) {
          ContainerBrowser.CommandCodes verb = componentData.GetMMCConsoleVerb(action.Flags());
          if (verb != 0) {
            consoleVerb.Perform(verb, ContainerBrowser.MessageFlags.Tertiary, 0);
            consoleVerb.Perform(verb, (ContainerBrowser.MessageFlags)1, (((int)action.Evaluator() & 1) == 0) ? 0 : 1);
          }
        }
        // The verb interface comes out of a COM call, so it is released here rather than left for
        // the finalizer. (A console written in managed code hands out a managed object, which
        // ReleaseComObject refuses.)
        if (Marshal.IsComObject(consoleVerb))
          Marshal.ReleaseComObject(consoleVerb);
      }
    }

    /// <summary>
    /// Resets only the column widths from each detail column's Position, in column order, without
    /// rebuilding the header as Show does.
    /// </summary>
    internal void UpdateHeader() {
      if (HeaderWindow != null) {
        HeaderWindow.SetUpdating(true);
      }
      int i = 0;
      ContainerBrowser.IColumnHost headerCtrl = Console as ContainerBrowser.IColumnHost;
      foreach (IDataColumn column in CurrentDataNode.Details()) {
        headerCtrl.Configure(i++, column.Position());
      }
      if (HeaderWindow != null) {
        HeaderWindow.SetUpdating(false);
      }
    }

    /// <summary>
    /// Runs the first action of kind Computer for the given nodes and returns its result; false
    /// when there is none.
    /// </summary>
    internal bool Copy(IList<IDataNode> dataNodeList) {
      IList<IAction> actions = GetActions(dataNodeList);

      foreach (IAction action in actions) {
        if (action.Flags() == ActionKind.Computer) {
          return action.Evaluate(this);
        }
      }
      return false;
    }

    /// <summary>
    /// Opens the localized help file with the shell. The language is "no" when the UI culture's
    /// two-letter code matches "no nb nn", and "en" otherwise.
    /// </summary>
    private void openHelpFile() {
      string helpFileIsoLang = StringMatcher.IsValueMatching(Singleton<SchemaService>.GetInstance().Culture.TwoLetterISOLanguageName, "no nb nn") ? "no" : "en";

      // A missing file gives an error box; a failing start gives a warning through the error
      // reporter rather than an exception.
      string cod = Singleton<ConnectionStore>.GetInstance().GetPath(b.DataStore.MessageKind.DataFile, helpFileIsoLang);

      if (!File.Exists(cod)) {
        MessageBox.Show(
          ResourceStrings.FormatText("No_help_file_for_inventory_console_extension"),
          ResourceStrings.FormatText("Inventory Console"),
          MessageBoxButtons.OK,
          MessageBoxIcon.Error
        );
      } else {
        try {
          // Disposing the Process object right after Start does not end the started program; it
          // only drops this handle to it.
          using (Process process = new Process()) {
            process.StartInfo = new ProcessStartInfo(cod);
            process.StartInfo.UseShellExecute = true;
            process.Start();
          }

        } catch (Exception) {
          Singleton<b.ErrorReporter>.GetInstance().ShowMessage(
              ResourceStrings.FormatText("Cand_start_help_file"),
              ResourceStrings.FormatText("Inventory Console"),
              MessageBoxButtons.OK,
              MessageBoxIcon.Warning);
        }
      }
    }

    #region IComponent implementation
    /// <summary>
    /// Must come before any other call, since Console and consoleNameSpace are only set here.
    /// </summary>
    public void Initialize(object lpConsole) {
      Console = (ContainerBrowser.IPropertyHost)lpConsole;
      consoleNameSpace = (ContainerBrowser.IColumnSettings)lpConsole;
    }

    /// <summary>
    /// The console's notifications for this view. ADD_IMAGES hands over the result pane's image
    /// list; INITOCX the control the console made for a window view (the container control, or a
    /// browser); SHOW (arg non-zero) shows a selected scope node: a list node gets its columns and
    /// item count, a window node its window; SELECT sets the verbs for the selection; VIEW_CHANGE
    /// (from UpdateAllViews, param 1 for a full refresh) redraws the shown node; the help events
    /// open the help file. Other events are left to the console (1).
    /// </summary>
    public int Notify(IntPtr lpDataObject, uint aevent, IntPtr arg, IntPtr param) {
      // Any exception is shown through the error reporter, with the flag set for database
      // exceptions, and the notification still returns 0 as handled.
      try {
        switch ((ContainerBrowser.ControlCommands)aevent) {
          case ContainerBrowser.ControlCommands.Item2:
            // A new image list invalidates the names recorded for the old one, so the list is
            // cleared with it.
            resultItemImagelist = (ContainerBrowser.IItemStateHost)Marshal.GetObjectForIUnknown(arg);
            resultItemIconList.Clear();
            break;
          case ContainerBrowser.ControlCommands.Item26:
            // Only two control types are kept: the container control, which gets this view back,
            // and a browser; any other control is ignored.
            object control = Marshal.GetObjectForIUnknown(param);
            if (control is ContainerControl) {
              ContainerControl = (ContainerControl)control;
              ContainerControl.View = this;
            } else if (control is SHDocVw.IWebBrowser2) {
              webBrowser2 = control;
            }
            break;
          case ContainerBrowser.ControlCommands.Item22:
            // Only the show notification (arg non-zero) changes the current node; hiding leaves
            // CurrentDataNode as it was.
            if (arg != IntPtr.Zero) {
              IDataNode shown;
              RxInventoryDataObject shownData;
              componentData.GetObject(lpDataObject, out shown, out shownData);
              CurrentDataNode = shown;
              multiSelectedNodes.Clear();
              ShowCurrent(true);
            }
            break;
          case ContainerBrowser.ControlCommands.Item21:
            // The high word of arg must be non-zero and the low word gives the scope flag: arg
            // 0x00010001 gives true, 0x00010000 gives false, and 0x00000001 is ignored.
            if (((int)arg >> 16 & 0xFFFF) != 0) {
              isScopeAndNotResultActive = ((short)(int)arg != 0);
              UpdateConsoleVerbs(GetSelectedNodesFromDataObject(lpDataObject));
            }
            break;
          case ContainerBrowser.ControlCommands.Item23:
            RxInventoryDataObject changed = GetDataObject(lpDataObject);
            // Only a change to the node this view shows is redrawn; param 1 asks for a full Show,
            // anything else only updates the column widths.
            if (CurrentDataNode != null && changed != null && changed.DataNode == CurrentDataNode) {
              ShowCurrent((int)param == 1);
            }
            break;
          case ContainerBrowser.ControlCommands.Item24:
          case ContainerBrowser.ControlCommands.Item25:
            openHelpFile();
            break;
          default:
            return 1;
        }
      } catch (Exception e) {
        Singleton<b.ErrorReporter>.GetInstance().ShowErrorDetails(e, typeof(System.Data.Common.DbException).IsAssignableFrom(e.GetType()));
      }
      return 0;
    }

    /// <summary>
    /// A list node gets its header and item count anew (full), or its column widths only; a window
    /// node shows its window in the container control.
    /// </summary>
    private void ShowCurrent(bool full) {
      if (CurrentDataNode.GetValue("item") != null) {
        if (ContainerControl != null) {
          ContainerControl.UpdateActiveControl(CurrentDataNode, false);
        }
      } else if (full) {
        Show();
      } else {
        UpdateHeader();
      }
    }

    /// <summary>
    /// Leaves the component registered until the end, so componentData.RemoveComponent is the last
    /// step.
    /// </summary>
    public void Destroy(int cookie) {
      controlBar = null;

      if (webBrowser2 != null) {
        Marshal.ReleaseComObject(webBrowser2);
      }
      componentData.RemoveComponent(this);
    }

    /// <summary>
    /// Builds the data object for a result item. Cookie -2 means the multi-selection, -1 and -3
    /// mean the first child, and any other cookie is a child index of CurrentDataNode.
    /// </summary>
    public void QueryDataObject(int cookie, uint type, out ContainerBrowser.IDataTransfer ppDataObject) {
      if (cookie == -2) {
        multiSelectedNodes.Clear();
        ContainerBrowser.IResultViewHost resultData = Console as ContainerBrowser.IResultViewHost;

        ContainerBrowser.DisplayInfoData resultDataItem = new ContainerBrowser.DisplayInfoData();
        resultDataItem.Flags = 2;
        resultDataItem.Width = -1;
        resultDataItem.Mask = 40;

        // Each call returns the next selected row in Width, starting after -1, until -1 comes
        // back; e.g. rows 2 and 5 selected add children 2 and 5.
        while (true) {
          resultData.UpdateItem(ref resultDataItem);

          if (resultDataItem.Width == -1)
            break;

          multiSelectedNodes.Add(CurrentDataNode[resultDataItem.Width]);
        }

        // The multi-selection object wraps the root node and carries the list, which
        // GetSelectedNodesFromDataObject recognizes.
        RxInventoryDataObject dataObject = new RxInventoryDataObject(Singleton<DataNodeManager>.GetInstance().GetRoot(), this);
        dataObject.MultiSelectedNodes = multiSelectedNodes;
        ppDataObject = dataObject;
      } else {
        ppDataObject = new RxInventoryDataObject((cookie == -1 || cookie == -3) ? CurrentDataNode[0] : CurrentDataNode[cookie], this);
      }
    }

    /// <summary>
    /// Picks the view for a scope cookie (0 is the root, other values are handles resolved through
    /// ComObjectHandle). A node with a "default-view-extension" value gets that view, with
    /// Resources.s() replaced by this assembly's path; a node with an "item" value gets the fixed
    /// view identifier; any other node gets the default list.
    /// </summary>
    public int GetResultViewType(int cookie, out IntPtr ppViewType, out int pViewOptions) {
      IDataNode dataNode;

      if (cookie == 0) {// root
        dataNode = Singleton<DataNodeManager>.GetInstance().GetRoot();
      } else {
        dataNode = ComObjectHandle.FromHandle(cookie).Target();
      }
      // A node without a report is marked invalid first so that it is loaded fresh before its
      // values are read.
      if (dataNode.Report() == null) {
        dataNode.IsValid(false);
      }

      string viewExCLSID = (string)dataNode.GetValue("default-view-extension");
      string isWebView = (string)dataNode.GetValue("item");

      if (viewExCLSID != null) {
        pViewOptions = 1;

        // The string is handed to the caller in task memory and is not freed here.
        ppViewType = Marshal.StringToCoTaskMemAuto(viewExCLSID.Replace(Resources.s(), typeof(RxInventoryComponent).Assembly.Location));
      } else if (isWebView != null) {
        pViewOptions = 1;
        ppViewType = Marshal.StringToCoTaskMemAuto("{e0b52ae3-7f90-11d2-98ca-00C04F8EF9E9}");
      } else {
        pViewOptions = 15;
        ppViewType = IntPtr.Zero; // <-- use default listview
      }
      return 0;
    }

    /// <summary>
    /// Supplies text or icon for one list cell: Width holds the row index into CurrentDataNode and
    /// Height the column index into the parent's detail columns. Out-of-range rows or columns and
    /// null nodes leave the request unchanged.
    /// </summary>
    public void GetDisplayInfo(ref ContainerBrowser.DisplayInfoData resultdataitem) {
      if (CurrentDataNode == null || CurrentDataNode.Count <= resultdataitem.Width) {
        return;
      }
      IDataNode node = CurrentDataNode[resultdataitem.Width];
      if (node == null) {
        return;
      }
      if ((resultdataitem.Mask & 2) > 0) {
        if (resultdataitem.Height >= node.Parent().Details().Count) {
          return;
        }
        // The column Key selects the node value; it is formatted with a non-breaking space, which
        // FormatValue receives as its second argument.
        object nodeVal = node.GetValue(node.Parent().Details()[resultdataitem.Height].Key());
        string s = DataNodeManager.FormatValue(nodeVal, "\xa0");
        resultdataitem.Handle = Marshal.StringToCoTaskMemAuto(s);
      }
      if ((resultdataitem.Mask & 4) > 0) {
        // Visible nodes use 16-pixel icons, other nodes 32-pixel ones.
        int size = CurrentDataNode.IsVisible() ? 16 : 32;
        resultdataitem.Index = componentData.GetItemImageIndex(
            DataNodeManager.GetIconName(node),
            resultItemIconList,
            resultItemImagelist,
            size);
        // Index 0 means the node's own icon was not found; the fallback is the divider icon for
        // nodes with a "divider" value and the default node icon otherwise.
        if (resultdataitem.Index == 0) {
          resultdataitem.Index = componentData.GetItemImageIndex(
              node.GetValue("divider") != null ? "_default_divider" : "_default_datanode_icon",
              resultItemIconList,
              resultItemImagelist,
              size);
        }
      }
    }

    /// <summary>
    /// Returns a fixed negative HRESULT, so the console gets a failure code instead of a
    /// comparison.
    /// </summary>
    public int CompareObjects(ContainerBrowser.IDataTransfer lpDataObjectA, ContainerBrowser.IDataTransfer lpDataObjectB) {
      return unchecked((int)0x80004001);
    }

    public int QueryDispatch(IntPtr cookie, uint type, out IntPtr ppDispatch) {
      ppDispatch = IntPtr.Zero;
      return unchecked((int)0x80004001);
    }
    #endregion


    #region IResultView implementation

    /// <summary>
    /// Same node lookup as GetResultViewType, but a node with a "default-view-extension" value
    /// throws NotSupportedException instead of being shown.
    /// </summary>
    public int GetResultViewType2(IntPtr cookie, ref ContainerBrowser.ResultViewInfo pResultViewType) {
      IDataNode dataNode;
      if (cookie == IntPtr.Zero) {// root
        dataNode = Singleton<DataNodeManager>.GetInstance().GetRoot();
      } else {
        dataNode = ComObjectHandle.FromHandle((int)cookie).Target();
      }
      if (dataNode.Report() == null) {
        dataNode.IsValid(false);
      }

      string viewExCLSID = (string)dataNode.GetValue("default-view-extension");
      string isWebView = (string)dataNode.GetValue("item");

      if (viewExCLSID != null) {
        throw new NotSupportedException();
      }
      if (isWebView != null) {
        pResultViewType.Pointer = Marshal.StringToCoTaskMemAuto("list view title");
        pResultViewType.Kind = ContainerBrowser.ViewKind.Extended;
        pResultViewType.FirstFlags = ContainerBrowser.ResultViewInfo.ViewFlags.Icon;
        pResultViewType.SecondFlags = ContainerBrowser.ResultViewInfo.ViewFlags.None;
        ContainerControl containerControl = ContainerControl;
        // Before the INITOCX notification has delivered a container control, a new one is created
        // just to supply the IUnknown.
        if (containerControl == null) {
          containerControl = new ContainerControl();
        }

        pResultViewType.Cookie = Marshal.GetIUnknownForObject(containerControl);

      } else {
        pResultViewType.Pointer = Marshal.StringToCoTaskMemAuto("list view title");
        pResultViewType.Kind = ContainerBrowser.ViewKind.Normal;
        pResultViewType.FirstFlags = ContainerBrowser.ResultViewInfo.ViewFlags.Icon;
        pResultViewType.SecondFlags = (ContainerBrowser.ResultViewInfo.ViewFlags)270;
      }
      return 0;
    }

    /// <summary>
    /// Returns 1, so no saved view is restored.
    /// </summary>
    public int RestoreResultView(IntPtr cookie, ref ContainerBrowser.ResultViewInfo pResultViewType) {
      return 1;
    }
    #endregion

    #region IResultDataCompare Members

    /// <summary>
    /// Searches the first detail column's values, starting at FindInfo.Index, for the first row
    /// whose text contains the search string, ignoring case. For the search "ab" from 0 over ["x",
    /// "Cab"] it returns 0 with index 1; no hit returns 1 with the index at Count.
    /// </summary>
    public int FindItem(ref ContainerBrowser.FindItemKey FindInfo, out int pnFoundIndex) {
      string key = CurrentDataNode.Details()[0].Key();
      string search = Marshal.PtrToStringAuto(FindInfo.Handle);
      pnFoundIndex = FindInfo.Index;
      // Rows whose value in that column is null or not text never match; a non-string value makes
      // the cast throw.
      while (pnFoundIndex < CurrentDataNode.Count) {
        string test = (string)CurrentDataNode[pnFoundIndex].GetValue(key);
        if (test != null && test.IndexOf(search, StringComparison.InvariantCultureIgnoreCase) > -1) {
          return 0;
        }
        pnFoundIndex += 1;
      }
      return 1;
    }

    /// <summary>
    /// Always accepts the hint without preloading anything.
    /// </summary>
    public int CacheHint(int nStartIndex, int nEndIndex) {
      return 0;
    }

    /// <summary>
    /// Left empty, so the list order is never changed here.
    /// </summary>
    public void SortItems(int nColumn, uint dwSortOptions, int lUserParam) {
    }
    #endregion

    #region IExtendContextMenu Members
    /// <summary>
    /// Adds the menu entries for one action group under insertionPointID. Only actions of kind
    /// Folder become items. A collapsed subgroup becomes a submenu whose entries go under its id,
    /// while an expanded one is placed inline between two separators.
    /// </summary>
    private void fillMenuRecursively(IActionGroup actionGroup, ContainerBrowser.IStatusBarHost piCallback,
        uint insertionPointID, bool isSubMenu, ref int subMenuIdCounter) {
      foreach (IActionNode action in actionGroup.GetText()) {
        IAction singleAction = action as IAction;
        IActionGroup subActionGroup = action as IActionGroup;
        ContainerBrowser.MenuItemInfo contextMenuItem = new ContainerBrowser.MenuItemInfo();
        contextMenuItem.Type = insertionPointID;

        if (singleAction != null) {
          if (singleAction.Flags() == ActionKind.Folder) {
            string name = ((IActionNode)singleAction).GetText();
            if (isSubMenu && !String.IsNullOrEmpty(singleAction.Path())) {
              name = singleAction.Path();
            }
            contextMenuItem.Name = name;
            contextMenuItem.Text = singleAction.Filter();
            contextMenuItem.Id = componentData.GetCommandIdByAction(singleAction);

            // Menu state follows the action's Evaluator: None, Exclusive|Shared, and everything
            // else each get their own state value.
            if (singleAction.Evaluator() == NodeFlags.None) {
              contextMenuItem.State = 3;
            } else if (singleAction.Evaluator() == (NodeFlags.Exclusive | NodeFlags.Shared)) {
              contextMenuItem.State = 8;
            } else {
              contextMenuItem.State = 0;
            }
            piCallback.SetStatusInfo(ref contextMenuItem);
          }
        } else if (subActionGroup != null) {
          if (!subActionGroup.IsExpanded()) {
            contextMenuItem.Name = ((IActionNode)subActionGroup).GetText();
            contextMenuItem.State = 16;
            // The counter is shared by reference across the whole recursion, so submenu ids never
            // repeat: the first submenu gets 240, the next 241, and so on.
            contextMenuItem.Id = subMenuIdCounter + 240;
            piCallback.SetStatusInfo(ref contextMenuItem);
            subMenuIdCounter += 1;
            fillMenuRecursively(subActionGroup, piCallback, (uint)contextMenuItem.Id, false, ref subMenuIdCounter);
          } else {
            contextMenuItem.State = 2048; // separator
            piCallback.SetStatusInfo(ref contextMenuItem);
            fillMenuRecursively(subActionGroup, piCallback, insertionPointID, false, ref subMenuIdCounter);
            contextMenuItem = new ContainerBrowser.MenuItemInfo(); // separator
            contextMenuItem.Type = insertionPointID;
            contextMenuItem.State = 2048;
            piCallback.SetStatusInfo(ref contextMenuItem);
          }
        }
      }
    }

    /// <summary>
    /// Menu items are added only when bit 1 of pInsertionAllowed is set, all under the fixed
    /// top-level insertion point.
    /// </summary>
    public void AddMenuItems(IntPtr lpDataObject, ContainerBrowser.IStatusBarHost piCallback, ref int pInsertionAllowed) {
      if ((pInsertionAllowed & 1) > 0) {

        IList<IDataNode> dataNodeList = GetSelectedNodesFromDataObject(lpDataObject);

        IActionGroup actionGroup = Singleton<DataNodeManager>.GetInstance().BuildGroup(dataNodeList, null, false);

        // Submenu numbering restarts from zero for every menu that is built.
        int subMenuIdCounter = 0;

        fillMenuRecursively(actionGroup, piCallback,
            0xA0000000u,
            false, ref subMenuIdCounter);
      }
    }

    /// <summary>
    /// Runs every action of the current selection whose command id equals lCommandID; errors are
    /// shown through the error reporter and do not reach the console.
    /// </summary>
    public void Command(int lCommandID, IntPtr lpDataObject) {
      try {
        foreach (IAction action in GetActions(GetSelectedNodesFromDataObject(lpDataObject))) {
          if (componentData.GetCommandIdByAction(action) == lCommandID) { // actions are unique
            action.Evaluate(this);
          }
        }
      } catch (Exception e) {
        Singleton<b.ErrorReporter>.GetInstance().ShowErrorDetails(e, true);
      }
    }
    #endregion

    #region IExtendControlbar Members

    /// <summary>
    /// A null control bar is ignored, so an existing one is kept.
    /// </summary>
    public void SetControlbar(ContainerBrowser.IBrowserHost pControlBar) {
      if (pControlBar != null) {
        controlBar = pControlBar;
      }
    }

    /// <summary>
    /// Handles toolbar button clicks, which run Command with the button id from param and the data
    /// object from arg, and selection changes, which rebuild the toolbars. Other events return 1.
    /// </summary>
    public int ControlbarNotify(uint aevent, IntPtr arg, IntPtr param) {
      try {
        // The first control bar event clears the Init flag that the constructor passed to
        // NativeHandles.FindFrame.
        if (componentData.Init) {
          componentData.Init = false;
        }
        switch ((ContainerBrowser.ControlCommands)aevent) {
          case ContainerBrowser.ControlCommands.Item3:
            Command((int)param, arg);
            break;
          case ContainerBrowser.ControlCommands.Item21:
            // Same word layout as the selection notification in Notify: low word for scope, high
            // word for a result selection.
            bool isScopeSelected = ((short)(int)arg != 0);
            bool isResultSelected = ((int)arg >> 16 & 0xFFFF) != 0;
            if (isResultSelected) {
              IList<IDataNode> dataNodes = GetSelectedNodesFromDataObject(param);

              isScopeAndNotResultActive = isScopeSelected;

              // Clearing the verb cache before and after makes UpdateToolbar's verb update compute
              // fresh actions, and stops that result from being reused by the next
              // UpdateConsoleVerbs.
              dataNodesOfLastConsoleVerbsUpdate = null;
              lastActions = null;
              UpdateToolbar(dataNodes);

              dataNodesOfLastConsoleVerbsUpdate = null;
              lastActions = null;
            }
            break;
          default:
            return 1;
        }
      } catch (Exception e) {
        Singleton<b.ErrorReporter>.GetInstance().ShowErrorDetails(e, true);
      }
      return 0;
    }

    /// <summary>
    /// Once a page has loaded, installs componentData as the UI handler of the document, provided
    /// the document supports that interface.
    /// </summary>
    private void DWebBrowserEvents2_NavigateComplete2(object pDisp, ref object URL) {
      SHDocVw.IWebBrowser2 webBrowser = pDisp as SHDocVw.IWebBrowser2;
      if (webBrowser != null) {
        if (webBrowser.Document != null) {
          ContainerBrowser.IUiHandlerHost doc = webBrowser.Document as ContainerBrowser.IUiHandlerHost;
          ContainerBrowser.IContextMenuHost cd = componentData;
          if (doc != null && cd != null) {
            doc.SetUIHandler(cd);
          }
        }
      }
    }

    /// <summary>
    /// Rebuilds the toolbars for the given nodes. The previous toolbars go back through
    /// controlBar.Attach and are forgotten, the images of the previous build are freed, one toolbar
    /// per action group is built, and the console verbs are updated last.
    /// </summary>
    public void UpdateToolbar(IList<IDataNode> dataNodeList) {
      if (controlBar == null) {
        return;
      }

      foreach (ContainerBrowser.IBindingHost toolBar in toolBars) {
        controlBar.Attach((object)toolBar);
      }
      toolBars.Clear();

      // When a scope node is active, the toolbars follow CurrentDataNode alone; with no current
      // node, nothing is built after the old toolbars are removed.
      if (isScopeAndNotResultActive) {
        if (CurrentDataNode != null) {
          dataNodeList = new List<IDataNode> { CurrentDataNode };
        } else {
          return;
        }
      }

      // GDI handles and bitmaps from the previous build are released only now, because the old
      // toolbars used them up to this point.
      foreach (IntPtr bitmapHandle in bitmapHandlesForToolBars) {
        NativeInput.DeleteObject(bitmapHandle);
      }
      bitmapHandlesForToolBars.Clear();

      foreach (System.Drawing.Bitmap bitmap in bitmapsForToolBars) {
        bitmap.Dispose();
      }
      bitmapsForToolBars.Clear();


      insertDataNodeActionGroup(GetActionGroup(dataNodeList));

      // and last, but not least, the consoleverbs
      UpdateConsoleVerbs(dataNodeList);
    }

    /// <summary>
    /// Creates one toolbar for the actions directly in this group, then recurses, so every nested
    /// group gets a toolbar of its own.
    /// </summary>
    private void insertDataNodeActionGroup(IActionGroup dataNodeActionGroup) {
      // add buttons to tool bar
      object unknown;
      controlBar.Attach(ContainerBrowser.ObjectKind.Unknown, 
          (ContainerBrowser.IControlbarHost)this, out unknown);
      ContainerBrowser.IBindingHost toolBar = (ContainerBrowser.IBindingHost)unknown;

      ToolBarImageBuilder iconMaker = new ToolBarImageBuilder();

      IList<ContainerBrowser.ContainerFilter> toolbarButtons = new List<ContainerBrowser.ContainerFilter>();

      // Only actions without a console verb mapping become buttons; the verbs are handled by
      // UpdateConsoleVerbs.
      foreach (IActionNode actionitem in dataNodeActionGroup.GetText()) {
        IAction action = actionitem as IAction;
        if (action != null) {

          ContainerBrowser.CommandCodes v = componentData.GetMMCConsoleVerb(action.Flags());
          if (v == 0) { // is not a console verb

            ContainerBrowser.ContainerFilter mmcButton = new ContainerBrowser.ContainerFilter();
            mmcButton.Order = componentData.GetCommandIdByAction(action);
            mmcButton.SecondKind = 0;
            // Button state follows the action's Evaluator in the same three cases as the menu
            // state in fillMenuRecursively.
            if (action.Evaluator() == NodeFlags.None) {
              mmcButton.FirstKind = 0;
            } else if (action.Evaluator() == (NodeFlags.Exclusive | NodeFlags.Shared)) {
              mmcButton.FirstKind = 5;
            } else {
              mmcButton.FirstKind = 4;
            }
            mmcButton.Title = ((IActionNode)action).GetText();
            mmcButton.Caption = action.Filter() ?? "";
            // AddIcon returns the button's image index in the strip; the flag asks for the
            // disabled look when Evaluator is None.
            mmcButton.Id = iconMaker.AddIcon(action.Condition(),
              action.Evaluator() == NodeFlags.None);

            toolbarButtons.Add(mmcButton);
          }
        }
      }

      // if any buttons added, add images for them into imageList on the toolbar.
      try {
        // A group without buttons gets no bitmap, and its toolbar is neither kept nor attached.
        if (toolbarButtons.Count > 0) {
          System.Drawing.Bitmap image = iconMaker.CreateBitmap(16, 16, componentData.IconBitcount);
          bitmapsForToolBars.Add(image);
          IntPtr bitmapHandle = NativeInput.BitmapToIntPtr(image);
          bitmapHandlesForToolBars.Add(bitmapHandle);

          // The strip is made of 16x16 images side by side, so its width divided by 16 gives the
          // image count, e.g. 48 pixels for three buttons.
          toolBar.Create(image.Width / 16, 
              bitmapHandle, 16, 16, 
              System.Drawing.Color.Black.ToArgb());
          for (int i = 0; i < toolbarButtons.Count; i++) {
            ContainerBrowser.ContainerFilter button = toolbarButtons[i];
            toolBar.SetInfo(1, ref button);
          }
          toolBars.Add(toolBar);
          controlBar.Attach(ContainerBrowser.ObjectKind.Unknown, (object)toolBar);
        }
      } catch (COMException) {
        // ignore	
      }

      // Subgroups are handled after this group's toolbar, in the order they appear.
      foreach (IActionNode action in dataNodeActionGroup.GetText()) {
        IActionGroup subAction = action as IActionGroup;
        if (subAction != null) {
          insertDataNodeActionGroup(subAction);
        }
      }
    }

    public void ReloadAnimatedItems() {
      componentData.ReloadAnimatedItems();
    }

    #endregion

    #region Misc And Utility
    private IDataNode expandNode(IDataNode dataNode, bool expandSelf) {
      IDataNode masterDataNode = null;
      // Walks up the parent chain to the nearest node with a scope ID and expands that ancestor. A
      // node with no such ancestor in its chain would recurse into a null parent.
      // The scope ID is kept under Resources.ConsoleItemTag() (Notify, RefreshNameSpace,
      // TotalRestart).
      if (dataNode.GetValue(Resources.ConsoleItemTag()) == null) {
        masterDataNode = expandNode(dataNode.Parent(), true);
      }
      if (dataNode.GetValue(Resources.ConsoleItemTag()) != null) {
        if (expandSelf) {
          Console.Configure((uint)dataNode.GetValue(Resources.ConsoleItemTag()), 1);
        }
        return dataNode;
      }

      // A node below a scope item whose ancestor has a report: if any of that ancestor's columns
      // has a label, all labels are cleared and the ancestor is expanded and refreshed. If that
      // gives the node a scope ID, the node itself is returned; otherwise the ancestor is
      // returned.
      if (masterDataNode != null && masterDataNode.Report() != null) {
        bool changed = false;
        foreach (IDataColumn column in masterDataNode.Details()) {
          if (!String.IsNullOrEmpty(column.Label())) {
            column.SetLabel(null);
            changed = true;
          }
        }
        if (changed) {
          masterDataNode.Expand();
          componentData.RefreshNameSpace(masterDataNode);
          if (dataNode.GetValue(Resources.ConsoleItemTag()) != null) {
            return dataNode;
          }
        }
      }
      return masterDataNode;
    }

    public IDataNode Select(IDataNode dataNode) {
      return Select(dataNode, true);
    }

    // this private-overload function is used to not show scopelevel as selected.
    private IDataNode Select(IDataNode dataNode, bool expand) {
      // Activates the tree window, then expands the path; expand=false skips expanding the scope
      // item that is found.
      NativeInput.SetActiveWindow(TreeWindow.Handle);
      IDataNode current = expandNode(dataNode, expand);

      // A different node is always selected. For the node already shown, it is selected again only
      // when the presence of an "item" value disagrees with whether the container's active control
      // is visible.
      if (CurrentDataNode != dataNode) {
        Console.Configure((uint)current.GetValue(Resources.ConsoleItemTag()));
      } else {
        bool isList = !(CurrentDataNode.GetValue("item") == null);
        bool isResultPaneShown = (ContainerControl.GetActiveControl() != null && ContainerControl.GetActiveControl().Visible);

        if (isList != isResultPaneShown) {
          Console.Configure((uint)current.GetValue(Resources.ConsoleItemTag()));
        }
      }
      return current;
    }

    /// <summary>
    /// Moves the container control's active item to the node, in rename mode when asked.
    /// </summary>
    public void SelectResultViewNode(IDataNode dataNode, bool putInRenameMode) {
      ContainerControl.UpdateActiveControl(dataNode, putInRenameMode);

    }

    /// <summary>
    /// Posts a key message to the tree window instead of sending it, so it is handled after the
    /// current call returns.
    /// </summary>
    public void PutInRenameMode() {
      NativeInput.PostMessage(
          TreeWindow.Handle,
          256,
          (IntPtr)113,
          IntPtr.Zero
          );
    }

    /// <summary>
    /// The default refresh reselects the node and reloads its children.
    /// </summary>
    public void Refresh(IDataNode dataNode) {
      Refresh(dataNode, RefreshMode.Children | RefreshMode.Siblings);
    }

    /// <summary>
    /// Each flag is applied on its own and in this order: Siblings selects the node without
    /// expanding it; Children invalidates, collapses and fully refreshes every view; Details
    /// updates only the scope icon; Recursive redraws the list and tree windows.
    /// </summary>
    public void Refresh(IDataNode dataNode, RefreshMode refreshMode) {
      // select node in tree
      if ((refreshMode & RefreshMode.Siblings) != 0) {
        Select(dataNode, false);
      }
      // force data refetch in every view 
      if ((refreshMode & RefreshMode.Children) != 0) {
        dataNode.IsValid(false);
        dataNode.Collapse();
        UpdateAllViews(dataNode, 1);
      }
      // update only scope icon
      if ((refreshMode & RefreshMode.Details) != 0) {
        // Nodes without a scope ID have no scope item, so their icon update is skipped.
        object nodeId = dataNode.GetValue(Resources.ConsoleItemTag());
        if (nodeId != null) {
          ContainerBrowser.ColumnInfo item = new ContainerBrowser.ColumnInfo();
          item.Flags = 12;
          item.Reserved = (uint)nodeId;
          componentData.SetScopeItemImage(DataNodeManager.GetIconName(dataNode), ref item);
          consoleNameSpace.SetColumn(ref item);
        }
      }
      if ((refreshMode & RefreshMode.Recursive) != 0) {
        if (ListWindow != null) {
          NativeInput.RedrawWindow(ListWindow.Handle, IntPtr.Zero, IntPtr.Zero, 1);
        }
        NativeInput.RedrawWindow(TreeWindow.Handle, IntPtr.Zero, IntPtr.Zero, 1);
      }
    }

    /// <summary>
    /// Nodes without a scope ID count as never expanded; otherwise the answer comes from the low
    /// two bits of the scope item's Style.
    /// </summary>
    public bool IsExpandedOnce(IDataNode node) {
      object nodeId = node.GetValue(Resources.ConsoleItemTag());
      if (nodeId == null) {
        return false;
      }
      ContainerBrowser.ColumnInfo item = new ContainerBrowser.ColumnInfo();
      item.Flags = 16;
      item.Reserved = (uint)nodeId;
      consoleNameSpace.GetColumnInfo(ref item);
      return (item.Style & 3) != 0;
    }

    /// <summary>
    /// Clears the container's cache, restarts the component data for this view, and then gives the
    /// providers this view again.
    /// </summary>
    public void TotalRestart() {
      ContainerControl.ClearCache();
      componentData.TotalRestart(this);
      // The providers are given the view again, as at the start (CreateComponent).
      Singleton<DataNodeManager>.GetInstance().ApplyToProviders(this, null);
    }

    public bool ShowSelectDatabaseDialog() {
      return RxInventoryComponentData.SelectDatabaseDialog();
    }
    #endregion

    #region Properties

    /// <summary>
    /// fullrefresh 1 refreshes the namespace below the node before every view is told about the
    /// change; any other value only sends the notification, with the value passed as the hint.
    /// </summary>
    internal void UpdateAllViews(IDataNode datanode, int fullrefresh) {
      if (fullrefresh == 1) {
        componentData.RefreshNameSpace(datanode);
      }
      RxInventoryDataObject dataObject = new RxInventoryDataObject(datanode, this);
      Console.Configure(dataObject, 0, Convert.ToInt32(fullrefresh));
    }

    /// <summary>
    /// Set by the INITOCX notification; several members use it without a null check.
    /// </summary>
    public ContainerControl ContainerControl { get; private set; }
    #endregion

    /// <summary>
    /// Orders list entries by key when the first key is comparable and neither key is a string,
    /// e.g. keys 3 and 10 give 3 first, where the strings would put "10" first. A failing CompareTo
    /// counts as equal; all other pairs compare by display text.
    /// </summary>
    private static int CompareEntries(KeyValuePair<object, string> first, KeyValuePair<object, string> second) {
      IComparable comparable = first.Key as IComparable;
      if (comparable != null && !(first.Key is string) && !(second.Key is string)) {
        try {
          return comparable.CompareTo(second.Key);
        } catch {
          return 0;
        }
      }
      return first.Value.CompareTo(second.Value);
    }

    /// <summary>
    /// Holds what CopySelectedValues needs: the list box to read, its backing entries in the same
    /// order, the column whose label is set, and the view to refresh.
    /// </summary>
    private sealed class ListCopyHandler {
      public IDataColumn column;
      public ListBox listBox;
      public List<KeyValuePair<object, string>> list;
      public RxInventoryComponent owner;

      /// <summary>
      /// Joins the selected entries into a filter and stores it as the column's label. Every
      /// selected index must be valid in list. After the loop the list box is disposed and the
      /// current node is expanded and fully refreshed in every view.
      /// </summary>
      public void CopySelectedValues(object sender, EventArgs e) {
        string filter = null;
        foreach (int index in listBox.SelectedIndices) {
          KeyValuePair<object, string> entry = list[index];
          if (entry.Key != null) {
            string term;
            DataTypeKind kind = DataValue.A(entry.Key.GetType());
            // String keys are wrapped in resource text; other keys become a DataValue, and an
            // empty text value gets its own fixed term.
            if (kind == DataTypeKind.StringType) {
              term = Resources.aS() + entry.Key.ToString() + Resources.@as();
            } else {
              DataValue value = new DataValue(entry.Key, kind);
              if (QueryFactory.IsTextType(kind) && string.IsNullOrEmpty((string)value.Value)) {
                term = Resources.aT();
              } else {
                term = Resources.at() + value.ToString();
              }
            }
            // The filter is capped at 500 characters including 4 for the separator: at length 490,
            // a 7-character term gives 501 and stops the loop. The message is shown on the UI
            // thread, and the terms gathered so far are kept.
            if (filter != null && filter.Length + term.Length + 4 > 500) {
              Singleton<b.ErrorReporter>.GetInstance().InvokeOnUi(new MethodInvoker(() => {
                MessageBox.Show(
                    ResourceStrings.FormatText(Resources.au()),
                    ResourceStrings.FormatText(Resources.aV()),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
              }), new object[0]);
              break;
            }
            if (!string.IsNullOrEmpty(filter)) {
              filter += Resources.aU();
            }
            filter += term;
          } else {
            // A null key cancels the whole filter, so the label below is set to null and the
            // column is left unfiltered.
            filter = null;
            break;
          }
        }
        listBox.Dispose();
        // Runs even when nothing was selected, in which case the label is set to null.
        column.SetLabel(filter);
        owner.CurrentDataNode.Expand();
        owner.UpdateAllViews(owner.CurrentDataNode, 1);
      }
    }
  }
}
