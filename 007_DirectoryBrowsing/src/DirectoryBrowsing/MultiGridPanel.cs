/*
 * Shows several grids of data nodes in one control, keeps only one grid's selection at a time, and
 * lists the actions for the current item and the selected records as links in the second pane of a
 * split container. A caller attaches a host and an item, registers grids through AddGroup and may
 * pass a splitter to SetSplitContainer. After that, a selection change in any grid clears the
 * other grids and rebuilds the host toolbar and the link sections. SelectItem starts a timer that
 * runs the OnItemsChanged hook on each tick. Resizes go through the thread pool and back onto the
 * UI thread.
 */
namespace DirectoryBrowsing;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using App.Import;
using Sql;
using ActionKind = App.Import.TreeIconKind;
using DataNodeManager = App.Bootstrap.TemplateProcessor;
using GridContext = App.Import.ITreeView;
using IAction = App.Import.RuleNode;
using IActionGroup = App.Import.GroupNode;
using IActionNode = App.Import.LabelHolder;
using IDataNode = App.Bootstrap.INode;

public class MultiGridPanel : UserControl
{
    /// <summary>
    /// Takes the value of InstanceCounter at construction, so the first panel created gets 0 and
    /// the second gets 1.
    /// </summary>
    public int InstanceIndex;
    public static int InstanceCounter;
    private KryptonSplitterPanel layoutHost;
    private LayoutRowCollection currentLayout;
    protected IDataNode SelectedItem;
    /// <summary>
    /// Set while Group_SelectionChanged clears the other grids, so the SelectionChanged events
    /// raised by those clears are ignored and the sync does not run again.
    /// </summary>
    private bool syncingSelection;
    private IContainer components;
    /// <summary>
    /// Its Interval is never set here, so while enabled it ticks at the Windows Forms default of
    /// 100 ms.
    /// </summary>
    private System.Windows.Forms.Timer refreshTimer;
    /// <summary>
    /// Null until Attach. AddGroup copies the value it holds at that moment into each grid's
    /// ActionContext, so a grid added before Attach gets null.
    /// </summary>
    private GridContext host;
    /// <summary>
    /// Grids in the order they were registered. GetFocusedGroup returns the first focused grid in
    /// this order.
    /// </summary>
    protected IList<ObjectGridView> Groups = new List<ObjectGridView>();

    public MultiGridPanel()
    {
        InstanceIndex = InstanceCounter++;
        InitializeComponent();
        // When the window handle is destroyed, the OnSelectionUpdated hook runs. It does nothing
        // unless a subclass overrides it.
        HandleDestroyed += new EventHandler(MultiGridPanel_HandleDestroyed);
    }

    public GridContext GetHost()
    {
        return host;
    }

    private void SetHost(GridContext value)
    {
        host = value;
    }

    /// <summary>
    /// When no grid has focus, a new empty list is returned instead of null.
    /// </summary>
    public IList<IDataNode> GetSelectedItems()
    {
        ObjectGridView group = GetFocusedGroup();
        if (group != null)
        {
            return group.SelectedRecords;
        }
        return new List<IDataNode>();
    }

    protected ObjectGridView GetFocusedGroup()
    {
        foreach (ObjectGridView group in Groups)
        {
            if (group.Focused)
            {
                return group;
            }
        }
        return null;
    }

    private void MultiGridPanel_HandleDestroyed(object sender, EventArgs args)
    {
        OnSelectionUpdated();
    }

    /// <summary>
    /// The host is stored before OnAttached runs, so an override can already call GetHost.
    /// </summary>
    public void Attach(GridContext context, IDataNode item)
    {
        SetHost(context);
        SelectedItem = item;
        OnAttached();
    }

    public virtual void OnAttached()
    {
    }

    public void SelectItem(IDataNode item)
    {
        SelectedItem = item;
        StartRefresh();
    }

    public virtual void StartRefresh()
    {
        RefreshGroups();
        refreshTimer.Enabled = true;
    }

    public virtual void StopRefresh()
    {
        refreshTimer.Enabled = false;
    }

    public virtual void OnSelectionUpdated()
    {
    }

    public virtual void SetItemSelection(IDataNode item, bool selected)
    {
        foreach (ObjectGridView group in Groups)
        {
            group.SelectRecord(item, selected);
        }
    }

    /// <summary>
    /// A null container is ignored. layoutHost then stays null, and UpdateToolbars updates only the
    /// host toolbar and builds no link sections.
    /// </summary>
    protected void SetSplitContainer(KryptonSplitContainer container)
    {
        if (container != null)
        {
            ConfigureSplitter(container);
        }
    }

    /// <summary>
    /// A grid already in Groups is not added or subscribed a second time, but its data source is
    /// replaced on every call. The cast throws InvalidCastException when items does not implement
    /// ICollection&lt;IDataNode&gt;. With an empty source, the toolbars and link sections are
    /// rebuilt at once.
    /// </summary>
    protected void AddGroup(ObjectGridView group, IDataNode items)
    {
        if (!Groups.Contains(group))
        {
            Groups.Add(group);
            group.ActionContext = GetHost();
            group.SelectionChanged += new EventHandler(Group_SelectionChanged);
            group.RefreshRequested += new EventHandler(Group_RefreshRequested);
        }
        group.DataSource = items;
        if (((ICollection<IDataNode>)items).Count == 0)
        {
            UpdateToolbars();
        }
    }

    /// <summary>
    /// Collapses the root of the grid's data source, then the source itself, then asks the host to
    /// select SelectedItem again.
    /// </summary>
    private void Group_RefreshRequested(object sender, EventArgs args)
    {
        ObjectGridView group = (ObjectGridView)sender;
        group.DataSource.Root().Collapse();
        group.DataSource.Collapse();
        GetHost().Select(SelectedItem);
    }

    protected void RefreshGroups()
    {
        foreach (ObjectGridView group in Groups)
        {
            group.RefreshRows();
        }
    }

    /// <summary>
    /// Sections for SelectedItem, built with flag true, come before sections for the focused grid's
    /// records, built with flag false. The new rows are synced into layoutHost against
    /// currentLayout and then kept as the layout to compare against on the next call.
    /// </summary>
    protected void UpdateToolbars()
    {
        GetHost().UpdateToolbar(GetSelectedItems());
        if (layoutHost != null)
        {
            LayoutRowCollection rows = new LayoutRowCollection();
            BuildTree(new List<IDataNode>() { SelectedItem }, true, rows);
            BuildTree(GetSelectedItems(), false, rows);
            rows.SyncLayout(layoutHost, currentLayout);
            currentLayout = rows;
        }
    }

    protected void ConfigureSplitter(KryptonSplitContainer container)
    {
        // Uses a fixed distance of 500 pixels. Panel2 receives the link sections.
        container.SplitterDistance = 500;
        layoutHost = container.Panel2;
    }

    /// <summary>
    /// An action whose name starts with the StringValue01 prefix starts a rename. If the action's
    /// first item is SelectedItem, the host selects it and enters rename mode. Otherwise the first
    /// grid with any selected records starts editing its selected row. Any other action is
    /// evaluated against the host. The link stays enabled only when bit 0 of Evaluator() is set: 3
    /// &amp; 1 = 1 keeps it enabled, 2 &amp; 1 = 0 disables it.
    /// </summary>
    private LinkItem CreateLink(IAction action)
    {
        LinkItem link = new LinkItem(((IActionNode)action).GetText(), new LinkItem.LinkActivatedHandler(delegate(object sender, EventArgs args)
        {
            if (action.Name().StartsWith(Resources.StringValue01()))
            {
                if (action.Items()[0] == SelectedItem)
                {
                    GetHost().Select(action.Items()[0]);
                    GetHost().PutInRenameMode();
                    return;
                }
                foreach (ObjectGridView group in Groups)
                {
                    if (group.SelectedRecords.Count > 0)
                    {
                        group.BeginEditSelectedRow();
                        break;
                    }
                }
            }
            else
            {
                action.Evaluate(GetHost());
            }
        }));
        link.Icon = action.Condition();
        link.ToolTipText = action.Filter();
        if (((int)action.Evaluator() & 1) == 0)
        {
            link.Enabled = false;
        }
        return link;
    }

    /// <summary>
    /// Actions of kind Internal, Hidden or Separator are skipped. At depth 0, all actions share one
    /// general section, which is created and added to rows at the first such action. Each depth-0
    /// subgroup gets its own section. Deeper subgroups are merged into the caller's section and
    /// wrapped in separators, which are links with null text. A separator is added only when the
    /// last link has text, so two separators never follow each other.
    /// </summary>
    private void AddActionRows(IActionGroup group, bool flag, SectionPanel section, LayoutRowCollection rows)
    {
        SectionPanel generalSection = null;
        int depth = 0;
        // Counts parent hops up to the root. For root > A > B this gives 0 for root, 1 for A and 2
        // for B.
        for (IActionGroup parent = group; parent.Parent() != null; parent = parent.Parent())
        {
            depth++;
        }

        foreach (IActionNode node in group.GetText())
        {
            IActionGroup subGroup = node as IActionGroup;
            IAction action = node as IAction;
            if (action != null && action.Flags() != ActionKind.Internal && action.Flags() != ActionKind.Hidden && action.Flags() != ActionKind.Separator)
            {
                LinkItem link = CreateLink(action);
                if (depth == 0)
                {
                    if (generalSection == null)
                    {
                        generalSection = new SectionPanel(Resources.StringValue02());
                        rows.Add(generalSection);
                    }
                    generalSection.GetChildren().Add(link);
                }
                else
                {
                    section.GetChildren().Add(link);
                }
            }
            else if (subGroup != null)
            {
                if (depth == 0)
                {
                    SectionPanel childSection = new SectionPanel(((IActionNode)subGroup).GetText());
                    AddActionRows(subGroup, flag, childSection, rows);
                    LinkItemCollection childLinks = childSection.GetChildren();
                    // A separator left after the last nested subgroup would end the section, so it
                    // is removed.
                    if (childLinks.Count > 0 && childLinks[childLinks.Count - 1].Text == null)
                    {
                        childLinks.RemoveAt(childLinks.Count - 1);
                    }
                    rows.Add(childSection);
                }
                else
                {
                    LinkItemCollection links = section.GetChildren();
                    if (links.Count > 0 && links[links.Count - 1].Text != null)
                    {
                        links.Add(new LinkItem(null, null));
                    }
                    AddActionRows(subGroup, flag, section, rows);
                    if (links.Count > 0 && links[links.Count - 1].Text != null)
                    {
                        links.Add(new LinkItem(null, null));
                    }
                }
            }
        }
    }

    protected void BuildTree(IList<IDataNode> items, bool flag, LayoutRowCollection rows)
    {
        // The flag goes to BuildGroup and is also passed unchanged through the recursion.
        IActionGroup root = Singleton<DataNodeManager>.GetInstance().BuildGroup(items, null, flag);
        AddActionRows(root, flag, null, rows);
    }

    protected virtual void OnItemsChanged()
    {
    }

    protected virtual void OnLayoutRefresh()
    {
    }

    /// <summary>
    /// Runs on every tick from StartRefresh until StopRefresh disables the timer.
    /// </summary>
    private void refreshTimer_Tick(object sender, EventArgs args)
    {
        OnItemsChanged();
    }

    /// <summary>
    /// Runs on the UI thread through Invoke. The base resize logic is skipped while the control has
    /// no child controls.
    /// </summary>
    private void ApplyResize()
    {
        if (Controls.Count > 0)
        {
            base.OnResize(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Does not call the base directly. It queues work to a pool thread, which marshals ApplyResize
    /// back onto the UI thread, so the base resize runs after this call returns. A resize that
    /// happens before the handle exists is dropped.
    /// </summary>
    protected override void OnResize(EventArgs args)
    {
        if (IsHandleCreated)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(DeferResize));
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The timer is created inside components, so Dispose releases it along with the container.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        refreshTimer = new System.Windows.Forms.Timer(components);
        SuspendLayout();
        refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Margin = new Padding(0, 0, 0, 0);
        Name = Resources.StringValue03();
        Size = new Size(277, 185);
        ResumeLayout(false);
    }

    /// <summary>
    /// Clearing the other grids raises their own SelectionChanged, which re-enters this handler.
    /// The flag makes those calls return at once, so only the sender keeps a selection and the
    /// toolbars are rebuilt once per change.
    /// </summary>
    private void Group_SelectionChanged(object sender, EventArgs args)
    {
        if (!syncingSelection)
        {
            syncingSelection = true;
            ObjectGridView source = (ObjectGridView)sender;
            foreach (ObjectGridView group in Groups)
            {
                if (source != group)
                {
                    group.ClearSelection();
                }
            }
            UpdateToolbars();
            syncingSelection = false;
        }
    }

    /// <summary>
    /// The handle can be destroyed between the check and Invoke. Any exception from Invoke or
    /// ApplyResize is discarded, so nothing escapes on the pool thread, where an unhandled
    /// exception would end the process.
    /// </summary>
    private void DeferResize(object state)
    {
        try
        {
            if (IsHandleCreated)
            {
                Invoke(new MethodInvoker(ApplyResize));
            }
        }
        catch
        {
        }
    }

    public delegate object ValueFactory<T>(T value);
}
