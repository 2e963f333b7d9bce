/*
 * Adds entries to the explorer tree and runs them. Resolve decides which context-menu actions
 * appear for the selected nodes and whether they are enabled, then attaches ExecuteMenuAction,
 * which carries them out against the fW singleton, the fS singleton and the tree context. Most
 * enabled states come from GetAutoDiscoveryStates, which inspects the data center behind each
 * node. ExecuteMenuAction subscribes once per fS instance to its change callback and to the list
 * changes of fS's B(); these feed RefreshAll and the m_ScanResultsAdded list. GetPairs gives the
 * tree up to three per-node converters, and Apply creates a default data center when fW holds
 * none.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.IO;

using System.Net;
using System.Windows.Forms;
using App.Bootstrap;
using App.DeviceTree;
using App.Import;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Mapping;
using Reporting;
using Sql;
using ActionContext = App.Import.ITreeView;
using BQ = DataAccess.NameComparer;
using Br = b.DataStore;
using BX = DataAccess.DatabaseManager;
using CB = Reporting.Callback;
using CellName = Sql.ColumnRef;
using CellWrapper = Sql.ConstantValue;
using CommandBase = App.Import.ProviderBase;
using CommandContext = App.Import.RuleNode;
using CommandValue = App.Import.LabelHolder;
using ConfirmDialog = b.ErrorReporter;
using DataRow2 = App.Bootstrap.INode;
using DataSession2 = DataAccess.ScopedHandle;
using DE = Expressions.FilterOperator;
using df = Mapping.PrefixedIpAddress;
using dC = Mapping.ValueFormatter;
using dc = Mapping.MessageHandler;
using Executor = App.Bootstrap.TemplateProcessor;
using Fd = App.Import.ItemHolder;
using FilterExpression = Expressions.BinaryExpression;
using GA = System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.IList<string>>>;
using fm = Reporting.CredentialOption;
using fn = Reporting.ScanOptions;
using fO = Reporting.ScanJob;
using fP = Reporting.ScanResult2;
using fq = Reporting.ScanQuery;
using FQ = Reporting.ImportSession;
using fr = Reporting.InsertState;
using fS = Reporting.ScanManager;
using fT = Reporting.ScanRunner;
using ft = Reporting.ScanTracker;
using fU = Reporting.ScanResultItem;
using fu = ScanGroups.ScanResultModel;
using fV = Reporting.ActivationState;
using fv = Reporting.CollectionSourceType;
using fW = Reporting.ScanGroupRegistry;
using fX = Reporting.ScanJob2;
using fz = Reporting.ScanRequest2;
using ItemKind = App.Import.TreeIconKind;
using ResourceHelper = App.Bootstrap.AppBootstrap;
using SettingEntry = Expressions.StringLocalizer;
using cK = Sql.SelectStatement;
using cl = Sql.SelectColumnCollection;
using cm = Sql.DerivedTable;
using cr = Sql.ExpressionList;

namespace App.Explorer
{
    /// <summary>
    /// Extends CommandBase and keeps per-instance state: the last flag seen, the newly inserted
    /// results and the fS instance it subscribed to. Every handler attached in Resolve points back
    /// to this instance, so all menu actions share that state.
    /// </summary>
    public class ExplorerHandler : CommandBase
    {
        /// <summary>
        /// Last observed value of fS's a(). RefreshAll compares against it so the prompt appears
        /// only when the flag goes from false to true. It starts true, so no prompt can fire before
        /// a false value has been observed.
        /// </summary>
        private bool m_AutoDiscoveryState = true;
        /// <summary>
        /// Results recorded while their InsertState is Inserted. OnScanResultsChanged maintains
        /// this list and GetAddedScanResultNode reads it to mark matching tree nodes. A Reset
        /// notification rebuilds it from scratch.
        /// </summary>
        private List<fU> m_ScanResultsAdded = new List<fU>();
        /// <summary>
        /// The fS instance whose events ExecuteMenuAction has already subscribed to. It is compared
        /// by reference, so a replaced singleton gets subscribed again while the same instance is
        /// never subscribed twice.
        /// </summary>
        private fS m_AutoDiscoveryStatesForDataCenter;

        #region Properties

        /// <summary>
        /// Display name of the handler. Apply matches command texts against the same Resources.b()
        /// value to find this handler's own command.
        /// </summary>
        public String A
        {
            get { return Resources.b(); }
        }
        
        /// <summary>
        /// Returns A, so the name Apply matches on and the name shown to the user stay identical.
        /// </summary>
        public override string GetName()
        {
            return A;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Connects fW to the first tree node for which IsScannerNodeToBind holds, passing
        /// GetNodeValue and SetNodeValue as accessors. Nothing is bound when the tree holds no
        /// matching node.
        /// </summary>
        static public void BindNodes()
        {
            IList<DataRow2> scannerNodes = Singleton<Executor>.GetInstance().A().A(null, new Predicate<DataRow2>(IsScannerNode));

            // IsScannerNodeToBind applies the same test as IsScannerNode, so a non-zero count here
            // guarantees that the [0] on the next lookup exists.
            if (scannerNodes.Count > 0)
            {
                DataRow2 scannerNode = Singleton<Executor>.GetInstance().A().A(null, new Predicate<DataRow2>(IsScannerNodeToBind))[0];

                Singleton<fW>.GetInstance().A(scannerNode, new dC(GetNodeValue), new dc(SetNodeValue));
            }
        }

        /// <summary>
        /// Base initialisation runs before binding, so whatever base.Initialize sets up is in place
        /// when BindNodes queries the tree.
        /// </summary>
        override public void Initialize()
        {
            base.Initialize();
            BindNodes();
        }

        /// <summary>
        /// Maps a tree node to its fX. It reads the node's X() property as a Guid and returns fW's
        /// A() for it only when fW's a() accepts that id. A missing property or an unknown id gives
        /// null, and a non-Guid value would throw InvalidCastException at the cast.
        /// </summary>
        private fX GetDataCenter(DataRow2 node)
        {
            object dataCenterId = node.A(Resources.X());

            if (dataCenterId != null)
            {
                Guid dataCenterGuid = (Guid)dataCenterId;

                // Checked first so that A() is only called for ids that a() accepts.
                if (Singleton<fW>.GetInstance().a(dataCenterGuid))
                {
                    return Singleton<fW>.GetInstance().A(dataCenterGuid);
                }
            }

            return null;
        }

        /// <summary>
        /// Change callback registered in ExecuteMenuAction. It reloads animated items every time,
        /// then offers to jump to the new results only on a transition: the stored flag was false,
        /// fS's a() is now true and A(fr.Inserted) is positive. Example: stored false, a() true and
        /// 3 inserted gives the prompt; stored true gives none, even with inserts.
        /// </summary>
        private void RefreshAll(ActionContext context)
        {
            context.ReloadAnimatedItems();

            if (!m_AutoDiscoveryState && Singleton<fS>.GetInstance().a() && Singleton<fS>.GetInstance().A(fr.Inserted) > 0)
            {
                // Stored before the prompt is queued, so a later callback in the same state finds
                // true and does not queue a second prompt.
                m_AutoDiscoveryState = Singleton<fS>.GetInstance().a();
                ResourceHelper.InvokeDelegate(new CB(delegate
                {
                    SelectIfChanged(context);
                }), new object[0]);
                return;
            }

            // Updated on every path, so the next callback compares against the latest value.
            m_AutoDiscoveryState = Singleton<fS>.GetInstance().a();
        }

        /// <summary>
        /// On Yes, refreshes from the tree root returned by Executor's A() and selects the node
        /// chosen by FindLatestNode. Any other answer changes nothing.
        /// </summary>
        private void SelectIfChanged(ActionContext context)
        {
            if (Singleton<ConfirmDialog>.GetInstance().A(Resources.et(), Resources.eU(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                context.Refresh(Singleton<Executor>.GetInstance().A());
                context.Select(FindLatestNode());
            }
        }

        /// <summary>
        /// Picks the tree node to show after new results arrive. Per parent id (InsertResult.B()),
        /// it counts the results whose InsertResult time c() is at or after fS's C(); results
        /// without an InsertResult are ignored. With one distinct parent it returns the first match
        /// under the group subtree, else under the list subtree. With zero or several parents it
        /// returns the first group child matching any parent, else the group node itself.
        /// </summary>
        public DataRow2 FindLatestNode()
        {
            Dictionary<Guid, int> childCounts = new Dictionary<Guid, int>();
            Guid firstParentId = Guid.Empty;

            foreach (fU scanResult in Singleton<fS>.GetInstance().B())
            {
                // Read for each result. When it has no value, no result is counted, childCounts
                // stays empty and the method ends by returning resultsGroupNode.
                DateTime? lastScanTime = Singleton<fS>.GetInstance().C();

                if ((scanResult.InsertResult != null) && lastScanTime.HasValue && (scanResult.InsertResult.c() >= lastScanTime.Value))
                {
                    Guid parentId = scanResult.InsertResult.B();
                    int count;

                    if (!childCounts.TryGetValue(parentId, out count))
                    {
                        count = 0;
                        childCounts.Add(parentId, count);
                        // Overwritten each time a new parent id appears. It is used only when
                        // exactly one parent was seen, and then it holds the A() of the first
                        // qualifying result.
                        firstParentId = scanResult.InsertResult.A();
                    }

                    // Example: qualifying results with parents P, P and Q give {P:2, Q:1}, which
                    // sends the search to the multi-parent branch.
                    childCounts[parentId] = count + 1;
                }
            }

            // Locates the results-root node by its az() type id, then, inside it, the group-type
            // and list-type nodes that the searches below start from.
            DataRow2 resultsRootNode = Singleton<Executor>.GetInstance().A().A(null, new Predicate<DataRow2>(IsResultsRootType))[0];
            DataRow2 resultsGroupNode = resultsRootNode.A(null, new Predicate<DataRow2>(IsResultsGroupType))[0];
            DataRow2 resultsListNode = resultsRootNode.A(null, new Predicate<DataRow2>(IsResultsListType))[0];

            // Single-parent case. Both subtrees are searched with the same two predicates: the
            // first matches the node's dc() id against the counted parent, the second matches its
            // aw() id against firstParentId. The group subtree wins when it has a match.
            if (childCounts.Count == 1)
            {
                IList<DataRow2> groupMatches = resultsGroupNode.A(null,
                    delegate(DataRow2 node)
                    {
                        return childCounts.ContainsKey((Guid)node.A(Resources.dc()));
                    },
                    delegate(DataRow2 node)
                    {
                        return (Guid)node.A(Resources.aw()) == firstParentId;
                    });

                IList<DataRow2> listMatches = resultsListNode.A(null,
                    delegate(DataRow2 node)
                    {
                        return childCounts.ContainsKey((Guid)node.A(Resources.dc()));
                    },
                    delegate(DataRow2 node)
                    {
                        return (Guid)node.A(Resources.aw()) == firstParentId;
                    });

                if (groupMatches.Count > 0)
                {
                    return groupMatches[0];
                }

                return listMatches[0];
            }

            // Several parents, or none. Only the group subtree is searched, with one predicate,
            // and the first node whose dc() id is any counted parent is returned.
            IList<DataRow2> matches = resultsGroupNode.A(null, delegate(DataRow2 node)
            {
                return childCounts.ContainsKey((Guid)node.A(Resources.dc()));
            });

            if (matches.Count > 0)
            {
                return matches[0];
            }

            // Fallback when nothing matched, including the case where no result qualified at all.
            return resultsGroupNode;
        }

        #endregion

        #region IScannerExtension Members

        /// <summary>
        /// Handles one named invocation, Resources.C(), whose first argument is a node name. It
        /// looks up that name in the Bu table, finds the top-level data-center node whose dc() id
        /// equals the row's BU value, and inside it selects the node whose Bt() id equals the row's
        /// Bt value. A name with no table row shows a warning with the name formatted in. Other
        /// invocation names do nothing, and the return value is always null.
        /// </summary>
        override public object Invoke(ActionContext context, String name, params object[] arguments)
        {
            if (name == Resources.C())
            {
                string nodeName = (string)arguments[0];

                // Only the first row is used when several rows carry the name; the filter compares
                // BV with the name exactly as passed.
                DataTable dataCenterData = ResourceHelper.CurrentSession().QueryTable(new cK(new cl(new string[] { Resources.Bt(), Resources.BU() }),
                                                                       new cm(Resources.Bu()),
                                                                       new FilterExpression(DE.Equal, new CellName(Resources.BV()), new CellWrapper(nodeName))));

                if (dataCenterData.Rows.Count > 0)
                {
                    DataRow row = dataCenterData.Rows[0];
                    Guid nodeId = (Guid)row[Resources.BU()];
                    Guid parentNodeId = (Guid)row[Resources.Bt()];

                    // Three predicates are passed to the tree lookup in this order: top-level
                    // type, data-center type, then the dc() id match.
                    IList<DataRow2> dcNodes = Singleton<Executor>.GetInstance().A().A(null,
                        new Predicate<DataRow2>(IsTopLevelType),
                        new Predicate<DataRow2>(IsDataCenterType),
                        delegate(DataRow2 node)
                        {
                            return (Guid)node.A(Resources.dc()) == nodeId;
                        });

                    // When either lookup comes back empty, nothing is selected and no message is
                    // shown; the warning below is only for a name with no table row.
                    if (dcNodes.Count > 0)
                    {
                        DataRow2 dcNode = dcNodes[0];

                        dcNodes = dcNode.A(null, delegate(DataRow2 node)
                        {
                            return (Guid)node.A(Resources.Bt()) == parentNodeId;
                        });

                        if (dcNodes.Count > 0)
                        {
                            context.Select(dcNodes[0]);
                        }
                    }
                }
                else
                {
                    Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(Resources.Bv(), new object[] { nodeName }),
                                                        Resources.BW(),
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Warning);
                }
            }
            return null;
        }

        /// <summary>
        /// Computes two enable flags over the given nodes. pingState starts true and turns false
        /// when a node has no data center in fW, when the ft returned by fS's a() is non-null with
        /// A() false, or, with bAllTypeAreNetwork set, when no entry had f() equal to fV.Enabled.
        /// wmiState starts false and turns true when some ft is non-null and both its A() and fT
        /// B() are false. An empty list yields true/false, or false/false with bAllTypeAreNetwork.
        /// </summary>
        private void GetAutoDiscoveryStates(IList<DataRow2> nodes, Boolean bAllTypeAreNetwork, out Boolean pingState, out Boolean wmiState)
        {
            pingState = true;
            wmiState = false;
            Boolean networkNodesFound = false;

            foreach (DataRow2 node in nodes)
            {
                fX dataCenter = GetDataCenter(node);

                if (dataCenter != null)
                {
                    ft dataCenterScannerResult = Singleton<fS>.GetInstance().a(dataCenter);

                    if ((dataCenterScannerResult != null) && (!dataCenterScannerResult.A()))
                    {
                        // Example: a node whose ft has A() false and B() false ends with pingState
                        // false and wmiState true.
                        pingState = false;
                    }

                    foreach (fz nodeResult in dataCenter.G())
                    {
                        if (nodeResult.f() == fV.Enabled)
                        {
                            networkNodesFound = true;
                        }
                    }

                    // The cast to fT throws InvalidCastException if the object returned by fS's
                    // a() is of any other type.
                    if ((dataCenterScannerResult != null) && (!dataCenterScannerResult.A()) && (!((fT)dataCenterScannerResult).B()))
                    {
                        wmiState = true;
                    }
                }
                else
                {
                    pingState = false;
                }
            }

            if ((bAllTypeAreNetwork) && (!networkNodesFound))
            {
                pingState = false;
            }
        }

        /// <summary>
        /// Builds one context-menu entry. The lower-cased action name selects a branch that
        /// configures the entry and its enabled state. A branch may return null to drop the entry,
        /// and so does any unknown name. Entries that survive get ExecuteMenuAction as their
        /// handler. The Resources values are compared as they are, so they must be lower case for a
        /// branch to match here.
        /// </summary>
        override public CommandContext Resolve(CommandContext menuActions, Boolean isStatic)
        {
            Boolean pingState;
            Boolean wmiState;
            // Invariant culture keeps the lower-casing independent of the user's locale, for
            // example of the Turkish dotted and dotless i.
            string actionName = menuActions.a().ToLower(CultureInfo.InvariantCulture);

            if (actionName == Resources.Bw())
            {
                ((CommandValue)menuActions).A(Resources.bG());
                menuActions.B(Resources.bg());

                // Here D()[0] is itself passed as the node list, so the states are computed over
                // the children of the first selected node, with the enabled-entry requirement
                // switched on.
                GetAutoDiscoveryStates(menuActions.D()[0], true, out pingState, out wmiState);

                menuActions.A(pingState ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.bH(), Resources.bh());
            }
            else if (actionName == Resources.BX())
            {
                ((CommandValue)menuActions).A(Resources.bI());
                menuActions.B(Resources.bi());

                // The same child-based evaluation, but the enabled state follows wmiState instead
                // of pingState.
                GetAutoDiscoveryStates(menuActions.D()[0], false, out pingState, out wmiState);

                menuActions.A(wmiState ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.bH(), Resources.bJ());
            }
            else if (actionName == Resources.Bx())
            {
                ((CommandValue)menuActions).A(Resources.bj());
                menuActions.B(Resources.bK());
                menuActions.a(Resources.bk());

                menuActions.A(Resources.bL(), Resources.bl());
            }
            else if (actionName == Resources.BY())
            {
                ((CommandValue)menuActions).A(Resources.bM());
                menuActions.B(Resources.bm());

                // Evaluated over the selected nodes themselves; the entry is enabled only while
                // pingState holds for all of them.
                GetAutoDiscoveryStates(menuActions.D(), false, out pingState, out wmiState);

                menuActions.A(pingState ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.bN(), null);
            }
            else if (actionName == Resources.By())
            {
                ((CommandValue)menuActions).A(Resources.bn());
                menuActions.B(Resources.bO());

                // Enabled only for exactly one selected node, because ExecuteMenuAction reads
                // D()[0] for this action.
                menuActions.A(menuActions.D().Count == 1 ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.z(), null);
            }
            else if (actionName == Resources.BZ())
            {
                ((CommandValue)menuActions).A(Resources.bo());
                menuActions.B(Resources.bP());

                menuActions.A(menuActions.D().Count == 1 ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.T(), null);
            }
            else if (actionName == Resources.Bz())
            {
                ((CommandValue)menuActions).A(Resources.bp());
                menuActions.B(Resources.bQ());

                GetAutoDiscoveryStates(menuActions.D(), true, out pingState, out wmiState);

                menuActions.A(pingState ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.bL(), Resources.bh());
            }
            else if (actionName == Resources.bA())
            {
                ((CommandValue)menuActions).A(Resources.bq());
                menuActions.B(Resources.bR());

                GetAutoDiscoveryStates(menuActions.D(), false, out pingState, out wmiState);

                menuActions.A(wmiState ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.bL(), Resources.bJ());
            }
            #region Results
            else if (actionName == Resources.ba())
            {
                ((CommandValue)menuActions).A(Resources.br());
                menuActions.a(Resources.bS());
                menuActions.B(Resources.bs());

                GetAutoDiscoveryStates(menuActions.D(), false, out pingState, out wmiState);

                // Requires both pingState and a single selection, because ExecuteMenuAction adds
                // the new entry only to the data center of D()[0].
                menuActions.A(pingState && menuActions.D().Count == 1 ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.Bu(), Resources.t());
            }
            else if (actionName == Resources.bB())
            {
                ((CommandValue)menuActions).A(Resources.bT());
                menuActions.a(Resources.bt());
                menuActions.B(Resources.bU());

                GetAutoDiscoveryStates(menuActions.D(), false, out pingState, out wmiState);

                menuActions.A(pingState && menuActions.D().Count == 1 ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.bu(), Resources.t());
            }
            else if (actionName == Resources.bb())
            {
                ((CommandValue)menuActions).A(Resources.bV());
                menuActions.a(Resources.bv());
                menuActions.B(Resources.bW());

                GetAutoDiscoveryStates(menuActions.D(), false, out pingState, out wmiState);

                menuActions.A(pingState && menuActions.D().Count == 1 ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.bw(), Resources.t());
            }
            else if (actionName == Resources.bC())
            {
                ((CommandValue)menuActions).A(Resources.bX());
                menuActions.a(Resources.bx());
                menuActions.B(Resources.bY());

                GetAutoDiscoveryStates(menuActions.D(), false, out pingState, out wmiState);

                menuActions.A(pingState && menuActions.D().Count == 1 ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.by(), Resources.t());
            }
            else if (actionName == Resources.bc())
            {
                // Evaluated against the parent of the first selected node, which is the data
                // center that ExecuteMenuAction removes entries from.
                DataRow2 parentNode = menuActions.D()[0].D();

                ((CommandValue)menuActions).A(Resources.bZ());
                menuActions.B(Resources.bz());

                List<DataRow2> parentNodes = new List<DataRow2>();
                parentNodes.Add(parentNode);

                GetAutoDiscoveryStates(parentNodes, false, out pingState, out wmiState);

                menuActions.A(pingState ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.Bu(), Resources.aD());
            }
            else if (actionName == Resources.bD())
            {
                ((CommandValue)menuActions).A(Resources.CA());
                menuActions.B(Resources.Ca());

                menuActions.A(Resources.Bu(), Resources.ap());
                menuActions.A(menuActions.D().Count == 1 ? ItemKind.Enabled : ItemKind.Disabled);
            }
            else if (actionName == Resources.bd())
            {
                ((CommandValue)menuActions).A(Resources.CB());
                menuActions.B(Resources.Cb());

                // Enabled only while fS's a() is true and GetScanTargets can build a non-empty
                // target set for the selection. The optional CC attribute of e() chooses how
                // targets are gathered, matching what ExecuteMenuAction passes later.
                menuActions.A(Singleton<fS>.GetInstance().a() ? ItemKind.Enabled : ItemKind.Disabled);
                if (menuActions.b() == ItemKind.Enabled)
                {
                    string settingsName = null;
                    if (menuActions.e().Attributes[Resources.CC()] != null)
                    {
                        settingsName = menuActions.e().Attributes[Resources.CC()].Value;
                    }
                    if (GetScanTargets(menuActions.D(), settingsName) == null)
                    {
                        menuActions.A(ItemKind.Disabled);
                    }
                }

                menuActions.A(Resources.bu(), Resources.bh());
            }
            else if (actionName == Resources.bE())
            {
                ((CommandValue)menuActions).A(Resources.Cc());
                menuActions.B(Resources.CD());

                // Collects the distinct parents of the selected nodes so each data center is
                // evaluated once; Contains keeps duplicates out when several children of one
                // parent are selected.
                List<DataRow2> dataCenters = new List<DataRow2>();

                foreach (DataRow2 node in menuActions.D())
                {
                    if (!dataCenters.Contains(node.D()))
                    {
                        dataCenters.Add(node.D());
                    }
                }

                GetAutoDiscoveryStates(dataCenters, false, out pingState, out wmiState);

                menuActions.A(pingState ? ItemKind.Enabled : ItemKind.Disabled);
                menuActions.A(Resources.Bu(), Resources.bh());
            }
            else if (actionName == Resources.be())
            {
                ((CommandValue)menuActions).A(Resources.Cd());
                menuActions.B(Resources.CE());

                menuActions.A(Resources.T(), null);

                // The entry is dropped unless exactly one node is selected and its L() value is
                // 10; in that case the setup above is discarded.
                if (!((menuActions.D().Count == 1) && ((int)menuActions.D()[0].A(Resources.L()) == 10)))
                {
                    return null;
                }
            }
            else if (actionName == Resources.bF())
            {
                // Dropped for anything but a single selection, because the handler builds its
                // source from D()[0].
                if (menuActions.D().Count != 1)
                {
                    return null;
                }

                ((CommandValue)menuActions).A(Resources.Ce());
                menuActions.B(Resources.CF());

                menuActions.A(Resources.bu(), Resources.ap());
            }
            else if (actionName == Resources.bf())
            {
                // Dropped when nothing is selected.
                if (menuActions.D().Count == 0)
                {
                    return null;
                }

                ((CommandValue)menuActions).A(Resources.Cf());
            }
            #endregion
            else
            {
                return null;
            }

            // Reached only by branches that did not return null. The same handler serves every
            // action and dispatches on a() again.
            menuActions.A(new CommandContext.RuleHandler(ExecuteMenuAction));
            return menuActions;
        }

        /// <summary>
        /// Runs the action chosen in Resolve. It returns false when a confirmation was refused or
        /// the name is unknown, and true otherwise. Before dispatching, it makes sure this instance
        /// listens to the current fS instance. Each block compares a() against the same Resources
        /// values that Resolve used.
        /// </summary>
        public Boolean ExecuteMenuAction(CommandContext menuActions, ActionContext context)
        {
            // Subscription happens at most once per fS instance. The delegate captures the context
            // of the call that subscribed, so RefreshAll keeps working against that context
            // afterwards.
            if ((m_AutoDiscoveryStatesForDataCenter == null) || (Singleton<fS>.GetInstance() != m_AutoDiscoveryStatesForDataCenter))
            {
                Singleton<fS>.GetInstance().A(new fS.ChangedHandler(delegate
                {
                    RefreshAll(context);
                }));

                // Feeds OnScanResultsChanged, which keeps m_ScanResultsAdded in step with fS's B()
                // list.
                Singleton<fS>.GetInstance().B().ListChanged += new ListChangedEventHandler(OnScanResultsChanged);

                m_AutoDiscoveryStatesForDataCenter = Singleton<fS>.GetInstance();
            }

            string actionName = menuActions.a();

            #region IP-Scan

            if ((actionName == Resources.Bw()) || (actionName == Resources.BX()) || (actionName == Resources.Bz()) || (actionName == Resources.bA()))
            {
                IList<DataRow2> menuActionResponse = menuActions.D();

                // Names ending in Resources.CG() act on the children of the first selected node
                // instead of on the selection, mirroring how Resolve evaluated them.
                if (menuActions.a().EndsWith(Resources.CG()))
                {
                    menuActionResponse = menuActions.D()[0];
                }

                // For these two actions, the parent of the first affected node is selected before
                // starting; an empty list skips the selection.
                if ((menuActions.a() == Resources.Bw()) || (menuActions.a() == Resources.Bz()))
                {
                    if (menuActionResponse.Count > 0)
                    {
                        context.Select(menuActionResponse[0].D());
                    }
                }
                // Nodes whose X() id fW does not accept are skipped without a message. Two of the
                // actions pass the data center's D() id to fS's A(); the other two pass the fX
                // itself.
                foreach (DataRow2 seletedItem in menuActionResponse)
                {
                    Guid uinstanceGuid = (Guid)seletedItem.A(Resources.X());

                    if (Singleton<fW>.GetInstance().a(uinstanceGuid))
                    {
                        fX dataCenter = Singleton<fW>.GetInstance().A(uinstanceGuid);
                        string currentAction = menuActions.a();

                        if ((currentAction == Resources.Bw()) || (currentAction == Resources.Bz()))
                        {
                            Singleton<fS>.GetInstance().A(dataCenter.D());
                        }
                        else if ((currentAction == Resources.BX()) || (currentAction == Resources.bA()))
                        {
                            Singleton<fS>.GetInstance().A(dataCenter);
                        }
                    }
                }
                return true;
            }

            // Recomputes the targets at execution time with the same CC attribute that Resolve
            // used. A null result starts nothing, yet true is still returned.
            if (actionName == Resources.bd())
            {
                string settingsName = null;

                if (menuActions.e().Attributes[Resources.CC()] != null)
                {
                    settingsName = menuActions.e().Attributes[Resources.CC()].Value;
                }

                GA scannerResult = GetScanTargets(menuActions.D(), settingsName);

                if (scannerResult != null)
                {
                    Singleton<fS>.GetInstance().A(scannerResult);
                }

                return true;
            }

            // Uses the data center of the first node's parent for every selected node, after
            // selecting that parent's parent in the tree. Each node's X() id is passed to GA's A
            // together with the data center's D() id and a null string.
            if (actionName == Resources.bE())
            {
                if (menuActions.D().Count > 0)
                {
                    DataRow2 menuNode = menuActions.D()[0];

                    fX dataCenter = GetDataCenter(menuNode.D());

                    context.Select(menuNode.D().D());

                    GA nodeGuidsCollection = new GA();

                    foreach (DataRow2 node in menuActions.D())
                    {
                        nodeGuidsCollection.A(dataCenter.D(), (Guid)node.A(Resources.X()), null);
                    }

                    Singleton<fS>.GetInstance().A(nodeGuidsCollection);
                }
                return true;
            }

            #endregion

            #region Results

            // Does nothing unless exactly one node is selected. Otherwise it creates a data center
            // named from the bj() format and saves fW with C(). It then refreshes the node and
            // finds the new child by its D() id, so it can be selected and put into rename mode.
            if (actionName == Resources.Bx())
            {
                if (menuActions.D().Count == 1)
                {
                    DataRow2 node = menuActions.D()[0];
                   
                    fX dataCenter = new fX();
                    dataCenter.A(ResourceHelper.FormatText(Resources.bj(), new object[0]));
                    Singleton<fW>.GetInstance().Add(dataCenter);
                    Singleton<fW>.GetInstance().C();
                    context.Refresh(node);
                   
                    foreach (DataRow2 resultNode in node)
                    {
                        if ((Guid)resultNode.A(Resources.X()) == dataCenter.D())
                        {
                            context.Select(resultNode);
                            context.PutInRenameMode();
                            break;
                        }
                    }
                }
                return true;
            }

            // Removal asks first, with the second button (No) as the default and the number of
            // selected nodes formatted into the question. The parent is selected before the nodes
            // are removed; fW is then saved once and the parent refreshed.
            if (actionName == Resources.BY())
            {
                fW scannerDataCenters = Singleton<fW>.GetInstance();
                DataRow2 parentNode = menuActions.D()[0].D();
                
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.Cg(), new object[] { menuActions.D().Count }),
                                                        ResourceHelper.FormatText(Resources.aE(), new object[0]),
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    // A refusal returns false, unlike the other paths, which return true.
                    return false;
                }

                context.Select(parentNode);

                foreach (DataRow2 node2 in menuActions.D())
                {
                    Guid dataCenterGuid = (Guid)node2.A(Resources.X());

                    if (scannerDataCenters.a(dataCenterGuid))
                    {
                        fX dataCenter = scannerDataCenters.A(dataCenterGuid);

                        scannerDataCenters.Remove(dataCenter);
                    }
                }

                scannerDataCenters.C();
                context.Refresh(parentNode);

                return true;
            }

            if (actionName == Resources.By())
            {
                // The rename takes the aA() value already on the tree node, writes it into the fX,
                // then updates the fX through fW's a() and saves with C().
                fX changedDataCenter = Singleton<fW>.GetInstance().A((Guid)menuActions.D()[0].A(Resources.X()));

                changedDataCenter.A((String)menuActions.D()[0].A(Resources.aA()));
                
                Singleton<fW>.GetInstance().a(changedDataCenter);
                Singleton<fW>.GetInstance().C();
                context.Refresh(menuActions.D()[0]);
                return true;
            }

            if (actionName == Resources.BZ())
            {
                if (menuActions.D().Count > 0)
                {
                    DataRow2 node = menuActions.D()[0];
                    
                    context.Select(node);
                }
                return true;
            }

            // Adds a new fz to the data center of the first selected node. The kind follows the
            // action: bB gives Host, bb gives ADQuery, bC gives Directory and ba, the remaining
            // case, gives IpRange. The fz starts as fV.Enabled with the data center's X() id. It
            // is added and saved only when EditNode returns true; then the new tree child is found
            // by D() id and shown in the result view.
            if ((actionName == Resources.ba()) || (actionName == Resources.bB()) || (actionName == Resources.bb()) || (actionName == Resources.bC()))
            {
                DataRow2 rootDataCenterNode = menuActions.D()[0];
                Guid uinstanceId = (Guid)rootDataCenterNode.A(Resources.X());

                fX scannerDataCenter = Singleton<fW>.GetInstance().A(uinstanceId);

                fz scannerDataCenterHostNode = new fz();
                scannerDataCenterHostNode.A(scannerDataCenter);

                if (menuActions.a() == Resources.bB())
                {
                    scannerDataCenterHostNode.A(fv.Host);
                }
                else if (menuActions.a() == Resources.bb())
                {
                    scannerDataCenterHostNode.A(fv.ADQuery);
                }
                else if (menuActions.a() == Resources.bC())
                {
                    scannerDataCenterHostNode.A(fv.Directory);
                }
                else
                {
                    scannerDataCenterHostNode.A(fv.IpRange);
                }
                scannerDataCenterHostNode.A(fV.Enabled);
                scannerDataCenterHostNode.a(uinstanceId);

                // Cancelling the dialog leaves the data center untouched, because the fz was never
                // added to G().
                if (EditNode(scannerDataCenterHostNode, context))
                {
                    scannerDataCenter.G().Add(scannerDataCenterHostNode);
                    scannerDataCenter.G().C();

                    context.Refresh(rootDataCenterNode);

                    foreach (DataRow2 node in rootDataCenterNode)
                    {
                        if ((Guid)node.A(Resources.X()) == scannerDataCenterHostNode.D())
                        {
                            context.SelectResultViewNode(node, false);
                        }
                    }
                }
                return true;
            }

            // Removes fz items from the parent data center of the first selected node after a
            // confirmation that defaults to No. Ids not present in its G() list are skipped, and
            // the list is saved once after the loop.
            if (actionName == Resources.bc())
            {
                DataRow2 rootDataCenterNode1 = menuActions.D()[0].D();
                fX scannerDataCenter1 = Singleton<fW>.GetInstance().A((Guid)rootDataCenterNode1.A(Resources.X()));

                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.CH(), new object[] { menuActions.D().Count }),
                                                        ResourceHelper.FormatText(Resources.aE(), new object[0]),
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Question,
                                                        MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }

                foreach (DataRow2 node in menuActions.D())
                {
                    Guid nodeGuid = (Guid)node.A(Resources.X());

                    if (scannerDataCenter1.G().a(nodeGuid))
                    {
                        scannerDataCenter1.G().Remove(scannerDataCenter1.G().A(nodeGuid));
                    }
                }

                scannerDataCenter1.G().C();
                context.Refresh(rootDataCenterNode1);
                return true;
            }

            // Takes the existing fz from the parent data center's G() list and passes it to
            // EditNode. On OK it is updated in G() with a() and saved, and the tree node with the
            // matching D() id is shown. The tree is not refreshed before that search.
            if (actionName == Resources.bD())
            {
                DataRow2 node = menuActions.D()[0].D();

                fX scannerDataCenter1 = Singleton<fW>.GetInstance().A((Guid)node.A(Resources.X()));

                Guid nodeGuid = (Guid)menuActions.D()[0].A(Resources.X());
                fz dataCenterNode = scannerDataCenter1.G().A(nodeGuid);

                if (EditNode(dataCenterNode, context))
                {
                    scannerDataCenter1.G().a(dataCenterNode);
                    scannerDataCenter1.G().C();

                    foreach (DataRow2 node1 in node)
                    {
                        if ((Guid)node1.A(Resources.X()) == dataCenterNode.D())
                        {
                            context.SelectResultViewNode(node1, false);
                        }
                    }
                }
                return true;
            }

            // Starts the Ba() value through the shell with UseShellExecute, so the operating
            // system picks the handler for that string. Any exception is reported through
            // ConfirmDialog instead of propagating.
            if (actionName == Resources.be())
            {
                DataRow2 selectedResultNode = menuActions.D()[0];

                String urlAddress = (String)selectedResultNode.A(Resources.Ba());

                try
                {
                    Process browserProcess = new Process();
                    ProcessStartInfo startInfo = new ProcessStartInfo(urlAddress);
                    startInfo.UseShellExecute = true;
                    browserProcess.StartInfo = startInfo;
                    browserProcess.Start();
                }
                catch(Exception exc)
                {
                    Singleton<ConfirmDialog>.GetInstance().A(exc, Resources.bx());
                }
                return true;
            }

            if (actionName == Resources.bF())
            {
                // Gets the window named by Ch() from ConfirmDialog and casts it to IItemSource. It
                // then gives the window an fu built on the single selected node and reloads it.
                IItemSource jobManagerWindow = (IItemSource)Singleton<ConfirmDialog>.GetInstance().A(Resources.Ch());
                jobManagerWindow.Source = new fu(menuActions.D()[0]);
                jobManagerWindow.Reload();
                return true;
            }

            // Collects each selected node's CI() id and deletes them all in one FQ.DeleteEntries
            // call on the current session, then refreshes the parent of the first node.
            if (actionName == Resources.bf())
            {
                if (menuActions.D().Count > 0)
                {
                    List<Guid> nodeGuids = new List<Guid>();

                    foreach (DataRow2 node in menuActions.D())
                    {
                        nodeGuids.Add((Guid)node.A(Resources.CI()));
                    }
                    FQ.DeleteEntries(ResourceHelper.CurrentSession(), nodeGuids);
                    context.Refresh(menuActions.D()[0].D());
                }
                return true;
            }

            #endregion

            // Unknown names fall through to false.
            return false;
        }

        /// <summary>
        /// Builds the GA nested dictionary of targets, or returns null when any input is unusable.
        /// When moveBehavior equals Resources.Ci(), each node must carry CJ(), bL() and Cj()
        /// values, and these go straight into the map. Otherwise each node's aw() id feeds an IN
        /// filter on the Bu table. Each returned row must have CK, Ck and CL set and a CK id that
        /// fW accepts. Rows whose fz is absent from that data center, or is of kind Directory, are
        /// skipped. An empty map is also returned as null.
        /// </summary>
        static private GA GetScanTargets(IEnumerable<DataRow2> nodes, string moveBehavior)
        {
            GA scannerResult = new GA();

            if (moveBehavior == Resources.Ci())
            {
                foreach (DataRow2 node in nodes)
                {
                    if ((node.A(Resources.CJ()) == null) || (node.A(Resources.bL()) == null) || (node.A(Resources.Cj()) == null))
                    {
                        // One incomplete node rejects the whole selection rather than being
                        // skipped.
                        return null;
                    }

                    scannerResult.A((Guid)node.A(Resources.bL()), (Guid)node.A(Resources.Cj()), (String)node.A(Resources.CJ()));
                }
            }
            else
            {
                cr expresion = new cr();

                foreach (DataRow2 node in nodes)
                {
                    if (node.A(Resources.aw()) != null)
                    {
                        expresion.Add(new CellWrapper((Guid)node.A(Resources.aw())));
                    }
                    else
                    {
                        // The same all-or-nothing rule: a single node without aw() cancels the
                        // query.
                        return null;
                    }
                }

                DataTable scannResult = ResourceHelper.CurrentSession().QueryTable(new cK(new cl(new string[] { Resources.CK(),
                                                                                          Resources.Ck(),
                                                                                          Resources.BV(),
                                                                                          Resources.CL() }),
                                                                    new cm(Resources.Bu()),
                                                                    new FilterExpression(DE.In,
                                                                                         new CellName(Resources.Bt()),
                                                                                         expresion)));

                foreach (DataRow row in scannResult.Rows)
                {
                    // A row with a null key column, or with a data center id that fW does not
                    // accept, rejects everything. A missing fz or a Directory fz only skips that
                    // row.
                    if ((!Convert.IsDBNull(row[Resources.CK()])) &&
                        (!Convert.IsDBNull(row[Resources.Ck()])) &&
                        (!Convert.IsDBNull(row[Resources.CL()])))
                    {
                        Guid dataCenterGuid = (Guid)row[Resources.CK()];
                        Guid nodeId = (Guid)row[Resources.Ck()];

                        if (Singleton<fW>.GetInstance().a(dataCenterGuid))
                        {
                            fX dataCenter = Singleton<fW>.GetInstance().A(dataCenterGuid);

                            if (dataCenter.G().a(nodeId))
                            {
                                fz dataCenterNode = dataCenter.G().A(nodeId);

                                if (dataCenterNode.F() != fv.Directory)
                                {
                                    scannerResult.A(dataCenterGuid, nodeId, (String)row[Resources.CL()]);
                                }
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            // Example: three nodes whose rows all point at Directory entries leave the map empty,
            // so null is returned and Resolve disables the menu entry.
            if (scannerResult.Count > 0)
            {
                return scannerResult;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Shows the dialog named by Cl() with the fz as its Value and reports whether it closed
        /// with OK; any other result counts as cancelled.
        /// </summary>
        private Boolean EditNode(fz menuAction, ActionContext context)
        {
            IColumnValue information = (IColumnValue)Singleton<ConfirmDialog>.GetInstance().A(Resources.Cl());
            information.Value = menuAction;

            if (Singleton<ConfirmDialog>.GetInstance().A(information) == DialogResult.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Offers the three node converters only while fS's a() is false; when it is true the list
        /// is empty.
        /// </summary>
        public override IList<App.Storage.Xml.Converter<DataRow2, Fd>> GetPairs()
        {
            IList<App.Storage.Xml.Converter<DataRow2, Fd>> menuActions = new List<App.Storage.Xml.Converter<DataRow2, Fd>>();
            
            if (!Singleton<fS>.GetInstance().a())
            {
                menuActions.Add(new App.Storage.Xml.Converter<DataRow2, Fd>(GetScannerNodeState));
                menuActions.Add(new App.Storage.Xml.Converter<DataRow2, Fd>(GetAutoDiscoveryNodeState));
                menuActions.Add(new App.Storage.Xml.Converter<DataRow2, Fd>(GetAddedScanResultNode));
            }

            return menuActions;
        }

        /// <summary>
        /// Creates the default data center if fW holds none, and only in that case continues, first
        /// asking a question. When a scanner node exists, it is reset with a(false) and F() and
        /// rebound, whatever the answer. On Yes, the settings window is shown and its Title, and
        /// its Tooltip when visible, are copied into the new data center's F(). fW is then saved
        /// and this handler's own Bw command is invoked on the scanner node.
        /// </summary>
        public override void Apply(ActionContext context, string[] names)
        {
            Guid virtualNetworkGuid = CreateDefaultDataCenter();

            if (virtualNetworkGuid != Guid.Empty)
            {
                DialogResult answer = Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.CM(), new object[0]),
                                                                          Resources.Cm(),
                                                                          MessageBoxButtons.YesNo,
                                                                          MessageBoxIcon.Question,
                                                                          MessageBoxDefaultButton.Button1);

                // The question has already been asked, so when no node matches, the answer is
                // discarded and the method returns.
                IList<DataRow2> scannerNodes = Singleton<Executor>.GetInstance().A().A(null, new Predicate<DataRow2>(IsScannerNodeToRefresh));

                if (scannerNodes.Count == 0)
                {
                    return;
                }

                DataRow2 scannerNode = scannerNodes[0];
                scannerNode.a(false);
                scannerNode.F();
                // Rebinding after the reset keeps fW attached to the scanner node found by the
                // lookup.
                BindNodes();

                if (answer == DialogResult.Yes)
                {
                    context.Refresh(scannerNode);

                    IToolbarEntry settingsWindow = (IToolbarEntry)Singleton<ConfirmDialog>.GetInstance().A(Resources.CN());
                    Singleton<ConfirmDialog>.GetInstance().A(settingsWindow);

                    fX virtualNetwork = Singleton<fW>.GetInstance().A(virtualNetworkGuid);
                    // A null Title also clears the stored tooltip; a non-null Title with a hidden
                    // window leaves the tooltip as it was.
                    virtualNetwork.F().A(settingsWindow.Title);

                    if ((settingsWindow.Title != null) && settingsWindow.IsVisible)
                    {
                        virtualNetwork.F().a(settingsWindow.Tooltip);
                    }
                    else if (settingsWindow.Title == null)
                    {
                        virtualNetwork.F().a(null);
                    }

                    Singleton<fW>.GetInstance().a(virtualNetwork);
                    Singleton<fW>.GetInstance().C();

                    IList<CommandContext> commands = Singleton<Executor>.GetInstance().A(scannerNode, true);

                    foreach (CommandContext command in commands)
                    {
                        // Matches commands by this handler's name (the same Resources.b() that A
                        // returns) and by the Bw action, then calls the handler returned by their
                        // F() directly.
                        if (BQ.A(command.GetText().GetName(), Resources.b()) && (command.a() == Resources.Bw()))
                        {
                            command.F().Invoke(command, context);
                        }
                    }
                }
            }
        }

        #region SCAN - Start/Stop Auto-discovery

        /// <summary>
        /// Creates a default data center when none exists yet.
        /// </summary>
        /// <returns>The id of the created data center, or Guid.Empty.</returns>
        static private Guid CreateDefaultDataCenter()
        {
            // The whole creation runs inside a DataSession2 on BX's Primary. a() is called on it
            // only after every step has completed, and the using block disposes it on any exit.
            // The new data center gets a Host fz for this machine, which may become an IpRange
            // from the query results, and a Directory fz for a folder under the common application
            // data path.
            Guid virtualNetworkGuid = Guid.Empty;
            
            if (Singleton<fW>.GetInstance().Count == 0)
            {
                using (DataSession2 remotingLock = new DataSession2(Singleton<BX>.GetInstance().Primary))
                {
                    fX virtualNetwork = new fX();
                    virtualNetwork.A(Singleton<SettingEntry>.GetInstance().Translate(Resources.Cn(), new object[0]));

                    Singleton<fW>.GetInstance().Add(virtualNetwork);

                    fz virtualMachine = new fz();
                    virtualMachine.a(virtualNetwork.D());
                    virtualMachine.a(Singleton<SettingEntry>.GetInstance().Translate(Resources.CO(), new object[0]));
                    virtualMachine.A(fv.Host);
                    virtualMachine.D(Environment.MachineName);

                    fn tag = new fn();
                    tag.d().Add(new fm(Resources.Co(), Resources.CP(), false));

                    fO config = new fO(null, null, tag);

                    fq dataProvider = new fq();

                    // The query result is used only when ErrorNumber equals -1 cast to ScanResult
                    // and the Cp table with the CQ, Cq and CR columns is present. Otherwise the fz
                    // keeps the Host kind and the machine name.
                    fP responce = dataProvider.Query(config, null, typeof(fP), null);

                    if ((responce.ErrorNumber == (ScanResult)(-1)) &&
                        (responce.DataSet.Tables.Contains(Resources.Cp())))
                    {
                        DataTable dataTable = responce.DataSet.Tables[Resources.Cp()];

                        if (dataTable.Columns.Contains(Resources.CQ()) &&
                            dataTable.Columns.Contains(Resources.Cq()) &&
                            dataTable.Columns.Contains(Resources.CR()))
                        {

                            df virtualNetworkIp = null;
                            df virtualMachineIp = null;
                            df virtualMachineGatewayIp = null;

                            // Each column keeps only the text before its first space. A row
                            // qualifies when its CQ value parses as an IPv4 value and its Cq value
                            // parses. The first qualifying row turns the fz into IpRange from the
                            // two values returned by a(). Later rows replace it only if they have
                            // a parsable gateway, and a row with a gateway ends the loop. Example:
                            // rows without, without and with a gateway give the first row's
                            // values, then the third's.
                            foreach (DataRow row in dataTable.Rows)
                            {
                                String mask = ((String)row[Resources.CQ()]).Split(' ')[0];
                                String virtualIpMachine = ((String)row[Resources.Cq()]).Split(' ')[0];
                                String virtualMachineGateway = ((String)row[Resources.CR()]).Split(' ')[0];
                                
                                virtualNetworkIp = null;
                                virtualMachineIp = null;
                                virtualMachineGatewayIp = null;

                                df.TryParse(mask, out virtualNetworkIp);
                                df.TryParse(virtualIpMachine, out virtualMachineIp);
                                df.TryParse(virtualMachineGateway, out virtualMachineGatewayIp);

                                if ((virtualNetworkIp != null) && (virtualNetworkIp.a() == AddressFamily.InterNetwork) && (virtualMachineIp != null))
                                {
                                    if ((virtualMachineGatewayIp != null) || (virtualMachine.F() != fv.IpRange))
                                    {
                                        df[] ipNetworkContitions = virtualNetworkIp.a(virtualMachineIp);

                                        virtualMachine.A(fv.IpRange);
                                        virtualMachine.A(ipNetworkContitions[0]);
                                        virtualMachine.a(ipNetworkContitions[1]);

                                        if (virtualMachineGatewayIp != null)
                                        {
                                            break;
                                        }

                                    }
                                }
                            }
                        }
                    }

                    virtualNetwork.G().Add(virtualMachine);

                    // CreateDirectory does not fail when the folder already exists, so repeated
                    // runs reuse the same folder.
                    String CScripts = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Resources.Cr());
                    Directory.CreateDirectory(CScripts);

                    fz ipGatewayvirtualMachine = new fz();
                    ipGatewayvirtualMachine.a(virtualNetwork.D());
                    ipGatewayvirtualMachine.a(Singleton<SettingEntry>.GetInstance().Translate(Resources.CS(), new object[0]));
                    ipGatewayvirtualMachine.A(fv.Directory);
                    ipGatewayvirtualMachine.C(CScripts);

                    virtualNetwork.G().Add(ipGatewayvirtualMachine);

                    virtualNetworkGuid = virtualNetwork.D();

                    // Both fW and the G() list are saved before a() is called on the session.
                    Singleton<fW>.GetInstance().C();
                    virtualNetwork.G().C();

                    remotingLock.a();
                }
            }

            return virtualNetworkGuid;
        }
        #endregion

        #region Expresions

        /// <summary>
        /// Matches nodes whose BB() string equals Cs(). IsScannerNodeToBind and
        /// IsScannerNodeToRefresh apply the identical test.
        /// </summary>
        static private bool IsScannerNode(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.Cs();
        }

        static private bool IsScannerNodeToBind(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.Cs();
        }

        /// <summary>
        /// Accessors handed to fW in BindNodes. Both cast the object to DataRow2, so fW must pass
        /// tree nodes.
        /// </summary>
        static private object GetNodeValue(object node, String propertyName)
        {
            return ((DataRow2)node).A(propertyName);
        }

        static private void SetNodeValue(object node, String propertyName, object value)
        {
            ((DataRow2)node).A(propertyName, value);
        }

        /// <summary>
        /// Each type predicate parses its Guid from a resource string on every call; a string that
        /// is not a Guid would throw FormatException.
        /// </summary>
        static private Boolean IsTopLevelType(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.CT());
        }

        static private Boolean IsDataCenterType(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.Ct());
        }

        static private Boolean IsResultsRootType(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.CU());
        }

        static private Boolean IsResultsGroupType(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.Cu());
        }

        static private Boolean IsResultsListType(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.CV());
        }

        #endregion
        #region Events

        /// <summary>
        /// Keeps m_ScanResultsAdded in step with fS's B() list. For an index inside the list, an
        /// added item in state Inserted is recorded, and a changed item in any other state is
        /// removed. A Reset rebuilds the list from every item that is Completed (read through fP)
        /// or Inserted. Other change types and out-of-range indexes leave the list alone.
        /// </summary>
        private void OnScanResultsChanged(object ITEM, ListChangedEventArgs e)
        {
            IList<fU> sender = (IList<fU>)ITEM;

            // NewIndex is checked because some notifications, such as Reset, can carry an index
            // outside the list.
            if ((e.NewIndex >= 0) && (e.NewIndex < sender.Count))
            {
                fU selectedResult = ((IList<fU>)ITEM)[e.NewIndex];

                if ((selectedResult.InsertState == fr.Inserted) ||
                    (selectedResult.InsertState == fr.Inserted) ||
                    (selectedResult.InsertState == fr.Inserted))
                {
                    if (e.ListChangedType == ListChangedType.ItemAdded)
                    {
                        m_ScanResultsAdded.Add(selectedResult);
                    }
                }
                else
                {
                    // An item that changes to a state other than Inserted drops out; List.Remove
                    // does nothing if the item was never recorded.
                    if (e.ListChangedType == ListChangedType.ItemChanged)
                    {
                        m_ScanResultsAdded.Remove(selectedResult);
                    }
                }
            }
            
            if (e.ListChangedType == ListChangedType.Reset)
            {
                m_ScanResultsAdded.Clear();

                foreach (fU result in sender)
                {
                    if ((((fP)result).ScanResultState == ProcessingStage.Completed) || (result.InsertState == fr.Inserted))
                    {
                        m_ScanResultsAdded.Add(result);
                    }
                }
            }
        }

        /// <summary>
        /// Decorates the children of the scanner node. When the node's data center has a non-null
        /// ft with A() false, it returns an Fd whose isSelected is the fT B() value. Otherwise it
        /// returns null and the node stays undecorated.
        /// </summary>
        private Fd GetScannerNodeState(DataRow2 menuNode)
        {
            Fd result = null;

            if ((menuNode.D() != null) && ((string)menuNode.D().A(Resources.BB()) == Resources.Cs()))
            {
                fX dataCenter = GetDataCenter(menuNode);

                if (dataCenter != null)
                {
                    ft dataCenterScannerResult = Singleton<fS>.GetInstance().a(dataCenter);

                    if ((dataCenterScannerResult != null) && (!dataCenterScannerResult.A()))
                    {
                        result = new Fd(menuNode);
                        result.isSelected = ((fT)dataCenterScannerResult).B();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Decorates the scanner node itself while fS's a() is false. isSelected is true when any
        /// data center in fW has a non-null ft with A() false and B() true. GetPairs already gates
        /// on the same a() check.
        /// </summary>
        private static Fd GetAutoDiscoveryNodeState(DataRow2 menuNode)
        {
            if (((string)menuNode.A(Resources.BB()) == Resources.Cs()) && (!Singleton<fS>.GetInstance().a()))
            {
                Boolean autoDiscoveryState = false;
                foreach (fX dataCenter in Singleton<fW>.GetInstance())
                {
                    ft dataCenterScannerResult = Singleton<fS>.GetInstance().a(dataCenter);

                    if ((dataCenterScannerResult != null) && (!dataCenterScannerResult.A()) && (((fT)dataCenterScannerResult).B()))
                    {
                        autoDiscoveryState = true;
                    }
                }

                Fd nodeStructure = new Fd(menuNode);
                nodeStructure.isSelected = autoDiscoveryState;

                return nodeStructure;
            }
            return null;
        }

        /// <summary>
        /// Marks nodes that carry an aw() value when the Name of any recorded result matches,
        /// through BQ.A, either the node's aA() or its CW() string. The first match stops the
        /// search.
        /// </summary>
        private Fd GetAddedScanResultNode(DataRow2 node)
        {
            Fd result = null;

            if (node.A(Resources.aw()) != null)
            {
                string nodeName = (string)node.A(Resources.aA());
                string nodeHost = (string)node.A(Resources.CW());

                // The foreach casts each recorded fU to fP, so an element of any other type would
                // throw InvalidCastException.
                foreach (fP fp in m_ScanResultsAdded)
                {
                    if (BQ.A(fp.Name, nodeName) || BQ.A(fp.Name, nodeHost))
                    {
                        result = new Fd(node);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Apply uses this to find the node to reset; the test is the same one IsScannerNode
        /// applies.
        /// </summary>
        private static bool IsScannerNodeToRefresh(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.Cs();
        }

        #endregion
    }
}
