/*
 * Supplies the context-menu commands for a tree of queries, folders, devices, device classes,
 * journal entries, documents and user-defined external commands. Each command has a resolve
 * method, either tagged with CommandAttribute or reached through Resolve by action id. The resolve
 * method returns null to leave the command out, or configures the command and attaches an execute
 * method as its CommandContext.RuleHandler. The execute method later gets the same command plus
 * the tree, writes through NodeService, ListGenRuleService or ImportSession (usually inside a
 * DataSession2 scope), then refreshes and reselects tree nodes. Each Paste command runs one worker
 * twice: with checkOnly true and a null tree while resolving, and with checkOnly false when
 * executed. Process, CustomCommandInvoker, ResolveCommandLines and RunCustomCommands turn the
 * stored ActionList into menu entries that build and launch one command line per selected device.
 */
namespace App.DeviceTree
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Xml;

    using System.Windows.Forms;
    using App.Bootstrap;
    using App.Catalog;
    using App.Explorer;
    using App.Import;
    using App.Storage.Xml;
    using b;
    using DataAccess;
    using Expressions;
    using Mapping;
    using Reporting;
    using Sql;
    using ActionContext = App.Import.ITreeView;
    using ColumnDefinition = App.Catalog.ColumnDefinition;
    using CellName = Sql.ColumnRef;
    using CellText = Sql.SqlDataSource;
    using CellValue = Sql.SqlNode;
    using CellWrapper = Sql.ConstantValue;
    using CommandAttribute = App.Bootstrap.HandlerAttribute;
    using CommandBase = App.Import.ProviderBase;
    using CommandCollection = App.Import.DocumentRepository;
    using CommandContext = App.Import.RuleNode;
    using CommandItem = App.Import.Document;
    using CommandValue = App.Import.LabelHolder;
    using ConfirmDialog = b.ErrorReporter;
    using Connector = App.Bootstrap.DataNode;
    using DataRow2 = App.Bootstrap.INode;
    using DataSession = DataAccess.DbSession;
    using DataSession2 = DataAccess.ScopedHandle;
    using Executor = App.Bootstrap.TemplateProcessor;
    using FilterClause = Sql.SqlCondition;
    using FilterExpression = Expressions.BinaryExpression;
    using FilterFactory = Expressions.QueryFactory;
    using ItemKind = App.Import.TreeIconKind;
    using LicenseState = App.Storage.Xml.Helpers;
    using MenuContainer = App.Import.GroupNode;
    using RefreshMode = App.Import.RefreshOptions;
    using ResourceHelper = App.Bootstrap.AppBootstrap;
    using ResultKind = Expressions.ColumnDataType;

    public partial class DeviceTreeCommands : CommandBase
    {
        /// <summary>
        /// Maps the lowercase token names that ResolveCommandLines finds between '%' signs to
        /// column names of the object type looked up with Resources.Bu(). A token that is not a key
        /// passes through unchanged and must then be a column name itself. The query keeps the
        /// token as the column alias, so token "ipaddress" is selected from
        /// NETWORKADAPTER1_IPADDRESS but read back from the row as "ipaddress".
        /// </summary>
        private static Dictionary<string, string> devicePropertyMapping = new Dictionary<string, string> {
            { "deviceid", "DEVICE_ID" },
            { "computername", "DEVICE_NAME" },
            { "targetname", "SCANINFO_TARGETNAME" },
            { "devicetype", "DEVICE_TYPE" },
            { "ipaddress", "NETWORKADAPTER1_IPADDRESS" },
            { "macaddress", "NETWORKADAPTER1_MACADDRESS" },
            { "subnetmask", "NETWORKADAPTER1_SUBNETMASK" },
            { "network", "NETWORKADAPTER1_NETWORK" },
            { "defaultgateway", "NETWORKADAPTER1_DEFAULTGATEWAY" },
            { "broadcast", "NETWORKADAPTER1_NETWORK" }
        };

        /// <summary>
        /// Static, so it is shared by every DeviceTreeCommands instance. It holds whatever
        /// ConfirmDialog.A returned in the last Initialize call, and it stays null until Initialize
        /// has run once.
        /// </summary>
        static object editorForm;

        [SpecialName]
        static void SetEditorForm(object s)
        {
            editorForm = s;
        }

        [SpecialName]
        public static object GetSharedState()
        {
            return editorForm;
        }

        [SpecialName]
        public override string GetName()
        {
            return Resources.Cw();
        }

        /// <summary>
        /// Calls the base setup first. It then gathers the image keys for the object type found
        /// with Resources.Bu(), hands them on together with the ImageStore, and registers three
        /// values with the Executor: two fixed booleans and one integer setting.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Used only as a set. A DisplayImage key shared by a column and a group, or by two
            // columns, ends up in the key list once.
            Dictionary<string, bool> devicePropertiesInUse = new Dictionary<string, bool>();
            foreach (ColumnDefinition prop in (DataViewCollection<string, ColumnDefinition>)((DataViewCollection<string, ObjectType>)Singleton<MetadataSchema>.GetInstance()).Find(Resources.Bu()).GetColumns())
            {
                // Columns and groups with a null or empty DisplayImage add nothing to the set.
                if (!string.IsNullOrEmpty(prop.DisplayImage))
                {
                    devicePropertiesInUse[prop.DisplayImage] = true;
                }
            }
            foreach (GroupDefinition prop in (DataViewCollection<string, GroupDefinition>)((DataViewCollection<string, ObjectType>)Singleton<MetadataSchema>.GetInstance()).Find(Resources.Bu()).GetGroups())
            {
                if (!string.IsNullOrEmpty(prop.DisplayImage))
                {
                    devicePropertiesInUse[prop.DisplayImage] = true;
                }
            }
            // All distinct keys go out in one call, with the sizes 16 and 16 passed alongside
            // them; the return value becomes the shared editorForm.
            SetEditorForm(Singleton<ConfirmDialog>.GetInstance().A(Singleton<ImageStore>.GetInstance(), (IEnumerable<string>)devicePropertiesInUse.Keys, 16, 16));

            // The value for Resources.CX() is registered as a true CellWrapper, and the value for
            // Resources.Cx() on the next line as a false one.
            Singleton<Executor>.GetInstance().A().A(Resources.CX(), (object)new CellWrapper(true));
            Singleton<Executor>.GetInstance().A().A(Resources.Cx(), (object)new CellWrapper(false));
            {
                // The stored value is unboxed to int. A value of 0 is treated as unset and
                // replaced by 30, so a stored 0 registers 30 and a stored 45 registers 45.
                int n = (int)Singleton<DataStore>.GetInstance().GetSetting(Resources.CY(), typeof(int));
                if (n == 0) n = 30;
                Singleton<Executor>.GetInstance().A().A(Resources.Cy(), (object)new CellWrapper(n));
            }
        }

        /// <summary>
        /// Decides whether this provider offers a tree action and prepares it. The lowercased
        /// action id picks a branch. Each branch checks its node-count and link preconditions,
        /// returns null when they fail, and otherwise configures the command. ExecuteCommand is
        /// attached only after a branch has accepted the command.
        /// </summary>
        public override CommandContext Resolve(CommandContext command, bool recursive)
        {
            // When the first node's Report() is null, a(false) is called on that node before its
            // Resources.CZ() value is read. ExecuteCommand repeats this step in the same case
            // before it reads that value.
            if (command.D()[0].Report() == null)
            {
                command.D()[0].a(false);
            }
            // The first four action branches require this value on the first node. ExecuteCommand
            // later unboxes the same value as the parent Guid.
            bool isLinked = command.D()[0].A(Resources.CZ()) != null;
            // The invariant culture makes the lowercasing give the same result under any UI
            // culture. Without it, an id containing 'I' could fail to match under cultures with
            // special casing rules.
            string actionId = command.a().ToLower(CultureInfo.InvariantCulture);
            if (actionId == Resources.Cz())
            {
                // This action creates something under exactly one node, so a multi-node selection
                // or a node without the Resources.CZ() value hides it.
                if (!isLinked || command.D().Count != 1)
                {
                    return null;
                }
                ((CommandValue)command).A(Resources.ce());
                command.B(Resources.cF());
                command.A(Resources.cf(), Resources.bl());
            }
            else if (actionId == Resources.cA())
            {
                if (!isLinked || command.D().Count != 1)
                {
                    return null;
                }
                ((CommandValue)command).A(Resources.cG());
                command.B(Resources.cg());
                command.A(Resources.cH(), Resources.bl());
            }
            else if (actionId == Resources.ca())
            {
                if (!isLinked || command.D().Count != 1)
                {
                    return null;
                }
                ((CommandValue)command).A(Resources.S());
                command.B(Resources.ch());
                command.A(Resources.T(), Resources.bl());
            }
            else if (actionId == Resources.cB())
            {
                if (!isLinked || command.D().Count != 1)
                {
                    return null;
                }
                ((CommandValue)command).A(Resources.cI());
                command.B(Resources.ci());
                command.A(Resources.T(), Resources.cJ());
            }
            else if (actionId == Resources.cb())
            {
                ((CommandValue)command).A(Resources.cj());
                command.B(Resources.cK());
            }
            else if (actionId == Resources.cC())
            {
                ((CommandValue)command).A(Resources.ck());
                command.B(Resources.cL());
            }
            else if (actionId == Resources.cc())
            {
                ((CommandValue)command).A(Resources.bM());
                command.B(Resources.cl());
            }
            else if (actionId == Resources.cD())
            {
                // Any count of one or more nodes is allowed here, because ExecuteCommand exports
                // every node of command.D() into a single file.
                if (command.D().Count < 1)
                {
                    return null;
                }
                ((CommandValue)command).A(Resources.cM());
                command.B(Resources.cm());
                command.A(Resources.cN(), (string)null);
            }
            else if (actionId == Resources.cd())
            {
                ((CommandValue)command).A(Resources.cn());
                command.B(Resources.cO());
                command.A(Resources.co(), (string)null);
            }
            else if (actionId == Resources.cE())
            {
                // The toggle action works on exactly one node. Its labelling depends on whether
                // that node already has a Resources.cP() value, and the ItemKind.Checked branch
                // reflects the "on" state.
                if (command.D().Count != 1)
                {
                    return null;
                }
                if (command.D()[0].A(Resources.cP()) == null)
                {
                    ((CommandValue)command).A(Resources.cp());
                    command.B(Resources.cQ());
                }
                else
                {
                    command.A(ItemKind.Checked);
                    ((CommandValue)command).A(Resources.cq());
                    command.B(Resources.cR());
                }
                command.A(Resources.cr(), (string)null);
            }
            else
            {
                // Any id not listed above is not handled by this provider, so null keeps it out of
                // the menu.
                return null;
            }
            command.A(new CommandContext.RuleHandler(ExecuteCommand));
            return command;
        }

        public bool ExecuteCommand(CommandContext command, ActionContext tree)
        {
            // Unlike Resolve, this compares command.a() directly, without lowercasing it first.
            string actionId = command.a();
            // Creates a node under the Guid stored in the first node's Resources.CZ() value, as
            // NodeKind.Group for Resources.cA() and NodeKind.Labeled otherwise. The parent is
            // refreshed before the child loop so that the new node is among its children. The new
            // child then gets Resources.cS() under Resources.cP(), is selected and enters rename
            // mode. If no child matches, nothing is selected and true is still returned.
            if (actionId == Resources.Cz() || actionId == Resources.cA())
            {
                DataRow2 parent = command.D()[0];
                if (parent.Report() == null)
                {
                    parent.a(false);
                }
                Guid parentId = (Guid)parent.A(Resources.CZ());
                Guid queryId = Singleton<NodeService>.GetInstance().CreateNode(parentId, (string)null, command.a() == Resources.cA()
                    ? NodeService.NodeKind.Group
                    : NodeService.NodeKind.Labeled, (XmlElement)null, default(Guid?));
                tree.Refresh(parent);
                foreach (DataRow2 child in (IEnumerable<DataRow2>)parent)
                {
                    if ((Guid)child.A(Resources.az()) == queryId)
                    {
                        child.A(Resources.cP(), (object)Resources.cS());
                        tree.Select(child);
                        tree.PutInRenameMode();
                        break;
                    }
                }
                return true;
            }
            // Same flow as the branch above, but with NodeKind.Single for Resources.cB() and
            // NodeKind.Plain for Resources.ca(). Only the Resources.cB() case writes
            // Resources.cS() under Resources.cP() on the new child before it is selected for
            // renaming.
            if (actionId == Resources.ca() || actionId == Resources.cB())
            {
                DataRow2 parent = command.D()[0];
                if (parent.Report() == null)
                {
                    parent.a(false);
                }
                Guid parentId = (Guid)parent.A(Resources.CZ());
                bool isFolder = command.a() == Resources.cB();
                Guid newId = Singleton<NodeService>.GetInstance().CreateNode(parentId, (string)null, isFolder
                    ? NodeService.NodeKind.Single
                    : NodeService.NodeKind.Plain, (XmlElement)null, default(Guid?));
                tree.Refresh(parent);
                foreach (DataRow2 child in (IEnumerable<DataRow2>)parent)
                {
                    if ((Guid)child.A(Resources.az()) == newId)
                    {
                        if (command.a() == Resources.cB())
                        {
                            child.A(Resources.cP(), (object)Resources.cs());
                        }
                        tree.Select(child);
                        tree.PutInRenameMode();
                        break;
                    }
                }
                return true;
            }
            // Stores a new name: the first node's Resources.aA() text is sent to RenameNode under
            // its Resources.az() id. A null or empty text skips the call, but the action still
            // reports success.
            if (actionId == Resources.cb() || actionId == Resources.cC())
            {
                DataRow2 node = command.D()[0];
                Guid nodeId = (Guid)node.A(Resources.az());
                string newName = (string)node.A(Resources.aA());
                if (!string.IsNullOrEmpty(newName))
                {
                    Singleton<NodeService>.GetInstance().RenameNode(nodeId, newName);
                }
                return true;
            }
            // Deletion runs in two passes. The first pass queries table Resources.af() for rows
            // whose Resources.aZ() column equals each node's id. A single referencing row stops
            // everything with a warning naming that node, before any confirmation. For example,
            // with three nodes where only the second is referenced, a warning for the second
            // appears and none of the three is removed.
            if (actionId == Resources.cc())
            {
                foreach (DataRow2 node in command.D())
                {
                    Guid? nodeId = (Guid?)node.A(Resources.az());
                    // Nodes without a Resources.az() value skip the reference check.
                    if (nodeId.HasValue)
                    {
                        DataTable references = ResourceHelper.CurrentSession().QueryTable((CellValue)FilterFactory.CreateSelect(Resources.af(), (FilterClause)new FilterExpression(FilterOperator.Equal, (CellText)new CellName(Resources.aZ()), (CellValue)new CellWrapper(nodeId.Value))));
                        if (references.Rows.Count > 0)
                        {
                            Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(Resources.cT(), new object[] { Executor.FormatNode(node, Resources.ct()) }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
                // Button2 is the default, so pressing Enter answers No. The message receives the
                // number of nodes about to be removed.
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.cU(), new object[] { (object)command.D().Count }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }
                List<Guid> queryIds = new List<Guid>();
                foreach (DataRow2 node in command.D())
                {
                    queryIds.Add((Guid)node.A(Resources.az()));
                }
                // All collected ids are removed in one call. Only command.D()[0].D() is then
                // refreshed.
                Singleton<NodeService>.GetInstance().RemoveNodes((IEnumerable<Guid>)queryIds);
                tree.Refresh(command.D()[0].D());
                return true;
            }
            // Exports the nodes to an XML file chosen through the ConfirmDialog A overload that
            // takes a ref path.
            if (actionId == Resources.cD())
            {
                string path;
                // With one node, the suggested file name is that node's formatted Resources.aA()
                // text, passed through ReplaceInvalidFileNameChars with '_'. With several nodes,
                // it is the formatted Resources.cu() text.
                if (command.D().Count == 1)
                {
                    path = LicenseState.ReplaceInvalidFileNameChars(ResourceHelper.FormatText((string)command.D()[0].A(Resources.aA()), new object[0]), '_');
                }
                else
                {
                    path = ResourceHelper.FormatText(Resources.cu(), new object[0]);
                }
                // The path is passed by ref with the flag true, so the dialog can replace the
                // suggestion. Only DialogResult.OK writes the file; any other result returns
                // false.
                if (Singleton<ConfirmDialog>.GetInstance().A(ref path, ResourceHelper.FormatText(Resources.cV(), new object[0]), Resources.cv(), true) == DialogResult.OK)
                {
                    XmlDocument document = new XmlDocument();
                    XmlElement root = document.CreateElement(Resources.cW());
                    // The root records the running assembly version and, on the next line, the
                    // current local time formatted by FormatDateTimeLong.
                    root.SetAttribute(Resources.cw(), typeof(DeviceTreeCommands).Assembly.GetName().Version.ToString());
                    root.SetAttribute(Resources.cX(), LicenseState.FormatDateTimeLong(DateTime.Now));
                    // The whole subtree is built under the root before the root is attached to the
                    // document. Save then writes to the chosen path.
                    ExportNodes(root, (IEnumerable<DataRow2>)command.D());
                    document.AppendChild(root);
                    document.Save(path);
                    return true;
                }
                return false;
            }
            // Imports nodes from an XML file opened through the same dialog overload, this time
            // with the flag false and no suggested name.
            if (actionId == Resources.cd())
            {
                string selectedFile = null;
                if (Singleton<ConfirmDialog>.GetInstance().A(ref selectedFile, ResourceHelper.FormatText(Resources.cV(), new object[0]), Resources.cv(), false) == DialogResult.OK)
                {
                    try
                    {
                        XmlDocument document = new XmlDocument();
                        // With a null XmlResolver, XmlDocument.Load does not fetch external DTDs
                        // or entities referenced by the chosen file.
                        document.XmlResolver = null;
                        document.Load(selectedFile);
                        DataRow2 parent = command.D()[0];
                        // The import parent is the first node's Resources.az() id, whereas the
                        // create branches use the Resources.CZ() value.
                        Guid parentId = (Guid)parent.A(Resources.az());
                        Singleton<NodeService>.GetInstance().ImportNodes(parentId, document);
                        tree.Refresh(parent);
                    }
                    catch (Exception exception)
                    {
                        // Any exception from loading or importing is reported, and the method
                        // still returns true. It returns false only when the file dialog is not
                        // confirmed.
                        Singleton<ConfirmDialog>.GetInstance().A(exception, ResourceHelper.FormatText(Resources.cx(), new object[0]));
                    }
                    return true;
                }
                return false;
            }
            // Toggles the Resources.cP() mark on the first node: it is set to Resources.cS() when
            // absent and passed to node.a otherwise. The node is selected in both cases.
            if (actionId == Resources.cE())
            {
                DataRow2 node = command.D()[0];
                if (node.A(Resources.cP()) == null)
                {
                    node.A(Resources.cP(), (object)Resources.cS());
                }
                else
                {
                    node.a(Resources.cP());
                }
                tree.Select(node);
                return true;
            }
            return false;
        }

        [CommandAttribute("pastequeryorfolder")]
        public CommandContext PasteQueryOrFolder(CommandContext command, bool recursive)
        {
            // With a null command.d() the command is offered without a check. Otherwise PasteNodes
            // does a dry run with a null tree, which is never touched when checkOnly is true.
            if (command.d() == null || PasteNodes(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.cY());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.RuleHandler(PasteQueryOrFolderExecute));
                return command;
            }
            return null;
        }

        public bool PasteQueryOrFolderExecute(CommandContext command, ActionContext tree)
        {
            // Performs the real move with the same checks the dry run passed.
            return this.PasteNodes(command, tree, false);
        }

        /// <summary>
        /// Validates the paste target and each source and, unless checkOnly is set, moves each
        /// source node under the target through NodeService.MoveNode. The target and every source
        /// need a Resources.az() value. In execute mode, the validation and the moves happen in the
        /// same loop. After the moves, the source's former container and the target folder are
        /// found again from the Executor root and refreshed.
        /// </summary>
        public bool PasteNodes(CommandContext command, ActionContext tree, bool checkOnly)
        {
            DataRow2 target = command.D()[0];
            // An empty command.d() is refused, so a paste is never offered with nothing to paste.
            if (target.A(Resources.az()) == null || command.d().Count == 0)
            {
                return false;
            }
            DataRow2 firstSource = command.d()[0];
            foreach (DataRow2 source in command.d())
            {
                if (source.A(Resources.az()) == null)
                {
                    // One source without a Resources.az() value rejects the whole paste.
                    return false;
                }
                if (!checkOnly)
                {
                    DataRow2 targetParent = target;
                    // When the target's Resources.BB() text is not Resources.cy(), the node one
                    // level up via target.D() becomes the new container. The target itself is
                    // still passed as the second id.
                    if ((string)target.A(Resources.BB()) != Resources.cy())
                    {
                        targetParent = target.D();
                    }
                    Singleton<NodeService>.GetInstance().MoveNode((Guid)source.A(Resources.az()), GetEffectiveId(targetParent), GetEffectiveId(target), command.E());
                }
            }
            if (checkOnly)
            {
                return true;
            }
            // The container of the first source is looked up again by its chain of Resources.aK()
            // ids from the Executor root, rather than used as firstSource.D() directly. If the
            // lookup fails, that refresh is skipped.
            DataRow2 sourceParent = FindNodeByPath(firstSource.D());
            if (sourceParent != null)
            {
                tree.Refresh(sourceParent);
            }

            DataRow2 targetFolder = target;
            // A target whose Resources.BB() text starts with Resources.cZ() is replaced by
            // target.D() before the lookup, refresh and selection.
            if (((string)targetFolder.A(Resources.BB())).StartsWith(Resources.cZ()))
            {
                targetFolder = targetFolder.D();
            }
            DataRow2 item = FindNodeByPath(targetFolder);
            if (item != null)
            {
                tree.Refresh(item);
                tree.Select(item);
            }
            return true;
        }

        /// <summary>
        /// Prefers the Resources.CZ() Guid and falls back to Resources.az() when that is absent.
        /// Both paste ids pass through here.
        /// </summary>
        private Guid GetEffectiveId(DataRow2 node)
        {
            Guid? id = (Guid?)node.A(Resources.CZ());
            if (!id.HasValue)
            {
                id = new Guid?((Guid)node.A(Resources.az()));
            }
            return id.Value;
        }

        /// <summary>
        /// Re-finds a node by walking from it up to the Executor root through D(). A predicate for
        /// each level's Resources.aK() id is inserted at the front, so the array runs from the top
        /// level down. For C under B under A under the root, the predicates are [A, B, C], and
        /// root.a uses them to locate C.
        /// </summary>
        private DataRow2 FindNodeByPath(DataRow2 node)
        {
            List<Predicate<DataRow2>> predicates = new List<Predicate<DataRow2>>();
            DataRow2 n;
            // The comparison casts to object so that it tests for the same instance. The walk
            // stops exactly at the Executor's A() node.
            for (n = node; (object)n != (object)Singleton<Executor>.GetInstance().A(); n = n.D())
            {
                // One matcher per level, because each predicate needs its own captured id.
                NodeIdMatcher matcher = new NodeIdMatcher();
                matcher.NodeId = (Guid)n.A(Resources.aK());
                predicates.Insert(0, new Predicate<DataRow2>(matcher.MatchesNodeId));
            }
            DataRow2 result = Singleton<Executor>.GetInstance().A().a((Predicate<DataRow2>)null, predicates.ToArray());
            return result;
        }

        [CommandAttribute("editreporttree")]
        public CommandContext EditReportTree(CommandContext command, bool recursive)
        {
            // Offered only for a single node. The label and ItemKind depend on whether the node
            // already has a Resources.cP() value, as in the toggle branch of Resolve.
            if (command.D().Count == 1)
            {
                if (command.D()[0].A(Resources.cP()) == null)
                {
                    ((CommandValue)command).A(Resources.cz());
                    command.B(Resources.DA());
                }
                else
                {
                    command.A(ItemKind.Checked);
                    ((CommandValue)command).A(Resources.cq());
                    command.B(Resources.cR());
                }
                command.A(Resources.cr(), (string)null);
                command.A(new CommandContext.RuleHandler(ToggleSelected));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Toggles the mark on the first node just like the Resources.cE() branch of
        /// ExecuteCommand, but writes Resources.cs() rather than Resources.cS().
        /// </summary>
        public bool ToggleSelected(CommandContext command, ActionContext tree)
        {
            DataRow2 p = command.D()[0];
            if (p.A(Resources.cP()) == null)
            {
                p.A(Resources.cP(), (object)Resources.cs());
            }
            else
            {
                p.a(Resources.cP());
            }
            tree.Select(p);
            return true;
        }

        [CommandAttribute("deletedevice")]
        public CommandContext DeleteDevice(CommandContext command, bool recursive)
        {
            // SelectionSet is keyed by DeviceId, so Count is the number of distinct devices. With
            // a null column argument, the command is offered only when Count is above zero and
            // SelectedCount is zero.
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0 && selection.SelectedCount == 0)
            {
                ((CommandValue)command).A(Resources.Da());
                command.B(Resources.DB());
                command.A(Resources.bu(), Resources.aD());
                command.A(new CommandContext.RuleHandler(DeleteDeviceExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Removes each device after one confirmation naming the count and the first device, then
        /// refreshes.
        /// </summary>
        public bool DeleteDeviceExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                // The message receives the number of devices and the DeviceName of the first one.
                // Button2, the default, answers No.
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.Db(), new object[] { selection.Count, selection[0].DeviceName }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }
                foreach (SelectionItem<bool> item in selection)
                {
                    // Each device gets its own DataSession2 scope, with session.a() called before
                    // the scope ends.
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        Singleton<ImportSession>.GetInstance().ClearObject(session.A(), item.DeviceId, false);
                        session.a();
                    }
                }
                // HasChanges decides whether RefreshNodesByGuids also searches the group whose id
                // is Resources.CV().
                this.RefreshNodesByGuids((IEnumerable<Guid>)selection.GuidList, selection.HasChanges, tree);
                tree.Refresh(selection[0].Node.D());
            }
            return true;
        }

        [CommandAttribute("archivedevice")]
        public CommandContext ArchiveDevice(CommandContext command, bool recursive)
        {
            // Counts devices with and without a Resources.DC() value to choose between two
            // actions.
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0 && selection.SelectedCount == 0)
            {
                int archived = 0;
                int active = 0;
                object value;
                foreach (SelectionItem<bool> item in selection)
                {
                    value = item.Node.A(Resources.DC());
                    if (value != null)
                    {
                        archived++;
                    }
                    else
                    {
                        active++;
                    }
                }
                // Only uniform selections get a handler: all without the value leads to
                // ArchiveDeviceExecute, all with it leads to UnarchiveDeviceExecute. For example,
                // two devices without it and one with it attach neither handler.
                if (active > 0 && archived == 0)
                {
                    ((CommandValue)command).A(Resources.Dc());
                    command.B(Resources.DD());
                    command.A(Resources.Dd(), Resources.t());
                    command.A(new CommandContext.RuleHandler(ArchiveDeviceExecute));
                }
                else if (archived > 0 && active == 0)
                {
                    ((CommandValue)command).A(Resources.DE());
                    command.B(Resources.De());
                    command.A(Resources.Dd(), Resources.aD());
                    command.A(new CommandContext.RuleHandler(UnarchiveDeviceExecute));
                    return command;
                }
                return command;
            }
            return null;
        }

        /// <summary>
        /// Calls SetModifiedDate for each device after confirmation and refreshes the tree nodes of
        /// both the Resources.Cu() and Resources.CV() groups.
        /// </summary>
        public bool ArchiveDeviceExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.DF(), new object[] { selection.Count, selection[0].DeviceName }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }

                // Used as a set of NodeGuid values, so devices sharing a NodeGuid refresh it once.
                Dictionary<Guid, bool> groups = new Dictionary<Guid, bool>();
                foreach (SelectionItem<bool> item in selection)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        ListGenRuleService store = new ListGenRuleService();
                        store.SetModifiedDate(session.A(), item.DeviceId);
                        session.a();
                    }
                    groups[item.NodeGuid] = true;
                }
                // Passing true includes the Resources.CV() group as well, since the devices change
                // which group shows them.
                RefreshNodesByGuids(groups.Keys, true, tree);
                DataRow2 treenode = selection[0].Node.D();
                tree.Refresh(treenode);
            }
            return true;
        }

        /// <summary>
        /// Mirror of ArchiveDeviceExecute: calls ClearModifiedDate instead of SetModifiedDate, with
        /// the same confirmation, grouping and refresh.
        /// </summary>
        public bool UnarchiveDeviceExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.Df(), new object[] { selection.Count, selection[0].DeviceName }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }

                Dictionary<Guid, bool> groups = new Dictionary<Guid, bool>();
                foreach (SelectionItem<bool> item in selection)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        ListGenRuleService store = new ListGenRuleService();
                        store.ClearModifiedDate(session.A(), item.DeviceId);
                        session.a();
                    }
                    groups[item.NodeGuid] = true;
                }
                RefreshNodesByGuids(groups.Keys, true, tree);
                DataRow2 treenode = selection[0].Node.D();
                tree.Refresh(treenode);
            }
            return true;
        }

        [CommandAttribute("pastearchive")]
        public CommandContext PasteArchive(CommandContext command, bool recursive)
        {
            // Same pattern as PasteQueryOrFolder: with a null command.d() the command is offered
            // unchecked; otherwise it depends on a checkOnly run of PasteArchiveNodes.
            if (command.d() == null || PasteArchiveNodes(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.DG());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.RuleHandler(PasteArchiveExecute));
                return command;
            }
            return null;
        }

        public bool PasteArchiveExecute(CommandContext command, ActionContext tree)
        {
            return this.PasteArchiveNodes(command, tree, false);
        }

        /// <summary>
        /// Accepts a paste only onto the group node whose id is Resources.Cu() or Resources.CV(),
        /// and only of devices whose Resources.DC() state fits that group. Unless checkOnly is set,
        /// it calls ClearModifiedDate or SetModifiedDate for each device.
        /// </summary>
        public bool PasteArchiveNodes(CommandContext command, ActionContext tree, bool checkOnly)
        {
            // When command.E() is true, the paste is refused in both modes.
            if (command.E())
            {
                return false;
            }
            DataRow2 target = command.D()[0];
            Guid targetId = (Guid)target.A(Resources.az());
            bool unarchive;
            // Dropping onto the Resources.Cu() node sets unarchive true; dropping onto the
            // Resources.CV() node sets it false. Any other target refuses the paste.
            if (targetId == new Guid(Resources.Cu()))
            {
                unarchive = true;
            }
            else if (targetId == new Guid(Resources.CV()))
            {
                unarchive = false;
            }
            else
            {
                return false;
            }
            Dictionary<Guid, bool> groups = new Dictionary<Guid, bool>();
            foreach (DataRow2 source in command.d())
            {
                if (source.A(Resources.Dg()) == null)
                {
                    return false;
                }
                Guid deviceId = (Guid)source.A(Resources.aw());
                Guid groupId = (Guid)source.A(Resources.Dg());
                bool archived = source.A(Resources.DC()) != null;
                // A source is accepted only if having a Resources.DC() value equals unarchive. A
                // device with the value dropped on the Resources.Cu() node passes (true equals
                // true) and is cleared; the same device dropped on the Resources.CV() node is
                // refused.
                if (archived != unarchive)
                {
                    return false;
                }
                if (!checkOnly)
                {
                    ListGenRuleService store = new ListGenRuleService();
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        if (unarchive)
                        {
                            store.ClearModifiedDate(ResourceHelper.CurrentSession(), deviceId);
                        }
                        else
                        {
                            store.SetModifiedDate(ResourceHelper.CurrentSession(), deviceId);
                        }
                        session.a();
                    }
                    // Collects each source's Resources.Dg() Guid once, so the refresh below
                    // touches each affected group once.
                    groups[groupId] = true;
                }
            }
            if (!checkOnly)
            {
                // Refreshes with the Resources.CV() group included, then refreshes the container
                // of the first pasted node.
                this.RefreshNodesByGuids(groups.Keys, true, tree);
                DataRow2 treenode = command.d()[0].D();
                tree.Refresh(treenode);
            }
            return true;
        }

        [CommandAttribute("deletescan")]
        public CommandContext DeleteScan(CommandContext command, bool recursive)
        {
            // Column Resources.DH() makes each item's Values hold DateTime values. The command
            // needs at least one selected value.
            SelectionSet<DateTime> selection = new SelectionSet<DateTime>(command, Resources.DH());
            if (selection.Count > 0 && selection.SelectedCount > 0)
            {
                ((CommandValue)command).A(Resources.Dh());
                command.B(Resources.DI());
                command.A(Resources.Di(), Resources.aD());
                command.A(new CommandContext.RuleHandler(DeleteScanExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Removes the chosen scan dates per device, with extra rules when any chosen scan has the
        /// open end date.
        /// </summary>
        public bool DeleteScanExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<DateTime> selection = new SelectionSet<DateTime>(command, Resources.DH());
            if (selection.Count > 0)
            {
                bool hasCurrentScan = false;
                int count = 0;
                // count is the total of scan nodes across all devices. hasCurrentScan becomes true
                // if any of them has RecordStore.OpenEndDate under Resources.DJ().
                foreach (SelectionItem<DateTime> item in selection)
                {
                    foreach (DataRow2 scan in item.Nodes)
                    {
                        if ((DateTime)scan.A(Resources.DJ()) == RecordStore.OpenEndDate)
                        {
                            hasCurrentScan = true;
                        }
                        count++;
                    }
                }
                // When the open-ended scan is involved, the rules are as follows. With two or more
                // scans chosen, the delete is refused. With only that scan chosen, the user is
                // asked to confirm when command.D()[0].D() has more than one child, and the delete
                // is refused otherwise. For example, choosing only the open scan of a device with
                // three scans leads to a Yes/No question.
                if (hasCurrentScan)
                {
                    if (count > 1)
                    {
                        Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.Dj(), new object[] { selection.SelectedCount }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                    if (((ICollection<DataRow2>)command.D()[0].D()).Count > 1)
                    {
                        if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.DK(), new object[] { selection.SelectedCount }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.Dk(), new object[] { selection.SelectedCount }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return false;
                    }
                }
                else if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.DL(), new object[] { selection.SelectedCount }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }
                foreach (SelectionItem<DateTime> item in selection)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        // Each device's chosen dates go to DeleteScans in that device's own
                        // DataSession2 scope.
                        Singleton<ImportSession>.GetInstance().DeleteScans(session.A(), item.DeviceId, (IEnumerable<DateTime>)item.Values);
                        session.a();
                    }
                }
                // Refreshes the container of the first scan node of the first device.
                tree.Refresh(selection[0].Nodes[0].D());
            }
            return true;
        }

        /// <summary>
        /// Offered with no precondition; the execute step copes with nodes that lack a user name.
        /// </summary>
        [CommandAttribute("removeuserinfo")]
        public CommandContext RemoveUserInfo(CommandContext command, bool recursive)
        {
            ((CommandValue)command).A(Resources.Dl());
            command.B(Resources.DM());
            command.A(Resources.Dm(), Resources.aD());
            command.A(new CommandContext.RuleHandler(RemoveUserInfoExecute));
            return command;
        }

        public bool RemoveUserInfoExecute(CommandContext command, ActionContext tree)
        {
            string firstUser = (string)command.D()[0].A(Resources.Dn());
            // Anything but DialogResult.Yes aborts, so closing the dialog counts as a refusal. The
            // message receives the node count and the first node's Resources.Dn() text.
            if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.DN(), new object[] { command.D().Count, firstUser }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return false;
            }
            // One scope covers all nodes. Nodes whose Resources.Dn() value is null are skipped.
            using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
            {
                foreach (DataRow2 item in command.D())
                {
                    string userName = (string)item.A(Resources.Dn());
                    if (userName != null)
                    {
                        Singleton<ImportSession>.GetInstance().ClearUser(session.A(), userName);
                    }
                }
                session.a();
            }
            tree.Refresh(command.D()[0].D());
            return true;
        }

        [CommandAttribute("adduserdefinedproperty")]
        public CommandContext AddUserDefinedProperty(CommandContext command, bool recursive)
        {
            // Column Resources.DO() makes Values hold strings. The add command needs devices and
            // no selected value, unlike the edit command below.
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            if (selection.Count > 0 && selection.SelectedCount == 0)
            {
                ((CommandValue)command).A(Resources.Do());
                command.B(Resources.DP());
                command.A(Resources.Dp(), Resources.t());
                command.A(new CommandContext.RuleHandler(EditUserDefinedPropertyExecute));
                return command;
            }
            return null;
        }

        [CommandAttribute("edituserdefinedproperty")]
        public CommandContext EditUserDefinedProperty(CommandContext command, bool recursive)
        {
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            // Editing needs exactly one device with exactly one selected value, and HasError must
            // be false.
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount == 1)
            {
                ((CommandValue)command).A(Resources.DQ());
                command.B(Resources.DQ());
                command.A(Resources.Dp(), Resources.ap());
                command.A(new CommandContext.RuleHandler(EditUserDefinedPropertyExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Serves both the add and the edit command. The editor object comes from the ConfirmDialog
        /// A call with Resources.Dq() and is pre-filled only when command.a() equals
        /// Resources.DR(). On OK, the editor's Key, Binding and Payload are written to every device
        /// in one scope.
        /// </summary>
        public bool EditUserDefinedPropertyExecute(CommandContext command, ActionContext tree)
        {
            ListGenRuleService store = new ListGenRuleService();
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            IBindable editor = (IBindable)Singleton<ConfirmDialog>.GetInstance().A(Resources.Dq());
            // The caption text comes from JoinedNames, which shortens lists of more than three
            // names.
            editor.Name = selection.JoinedNames();
            if (command.a() == Resources.DR())
            {
                // In edit mode, the Key and Payload come from the first node of the first device's
                // Nodes list.
                DataRow2 node = selection[0].Nodes[0];
                if (node != null)
                {
                    editor.Key = (string)node.A(Resources.Dr());
                    editor.Payload = node.A(Resources.DS());
                }
            }
            if (Singleton<ConfirmDialog>.GetInstance().A((object)editor) == DialogResult.OK)
            {
                using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                {
                    foreach (SelectionItem<string> item in selection)
                    {
                        store.SetEntryValue(session.A(), item.DeviceId, editor.Key, editor.Binding, editor.Payload);
                    }
                    session.a();
                }
                // With one device, the first descendant accepted by IsUserPropertyNode is
                // refreshed, or the device node itself if there is none. With several devices,
                // their shared container is refreshed.
                if (selection.Count == 1)
                {
                    IList<DataRow2> matches = selection[0].Node.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsUserPropertyNode) });
                    if (matches.Count > 0)
                    {
                        tree.Refresh(matches[0]);
                    }
                    else
                    {
                        tree.Refresh(selection[0].Node);
                    }
                }
                else
                {
                    tree.Refresh(selection[0].Node.D());
                }
            }
            return true;
        }

        [CommandAttribute("deleteuserdefinedproperty")]
        public CommandContext DeleteUserDefinedProperty(CommandContext command, bool recursive)
        {
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            // Deleting needs exactly one device with at least one selected value, and no HasError.
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount >= 1)
            {
                ((CommandValue)command).A(Resources.Ds());
                command.B(Resources.Ds());
                command.A(new CommandContext.RuleHandler(DeleteUserDefinedPropertyExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Clears every selected property name of the single device by writing ResultKind.NoneType
        /// with a null payload.
        /// </summary>
        public bool DeleteUserDefinedPropertyExecute(CommandContext command, ActionContext tree)
        {
            ListGenRuleService store = new ListGenRuleService();
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            if (selection.Count == 1)
            {
                // The message receives the number of names, the device name and the first name.
                // Only DialogResult.Yes performs the writes.
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.DT(), new object[] { selection[0].Values.Count, selection[0].DeviceName, selection[0].Values[0] }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        foreach (string propertyName in selection[0].Values)
                        {
                            store.SetEntryValue(ResourceHelper.CurrentSession(), selection[0].DeviceId, propertyName, ResultKind.NoneType, (object)null);
                        }
                        session.a();
                    }
                }
                // This refresh sits outside the Yes check, so it also runs when the user declines.
                tree.Refresh(command.D()[0].D());
            }
            return true;
        }

        [CommandAttribute("dropuserdefinedproperty")]
        public CommandContext DropUserDefinedProperty(CommandContext command, bool recursive)
        {
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount >= 1)
            {
                DataRow2 node = command.D()[0];
                // Besides the delete rules, the first node's Resources.N() text must start with
                // Resources.Dt().
                if (((string)node.A(Resources.N())).StartsWith(Resources.Dt()))
                {
                    ((CommandValue)command).A(Resources.DU());
                    command.B(Resources.DU());
                    command.A(Resources.Dp(), Resources.aD());
                    command.A(new CommandContext.RuleHandler(DropPropertyExecute));
                    return command;
                }
                return null;
            }
            return null;
        }

        [CommandAttribute("dropscriptedproperty")]
        public CommandContext DropScriptedProperty(CommandContext command, bool recursive)
        {
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.Du());
            // Scripted properties use column Resources.Du(), and IsLocked must be false.
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount >= 1 && !selection.IsLocked)
            {
                ((CommandValue)command).A(Resources.DV());
                command.B(Resources.DV());
                command.A(Resources.Dv(), Resources.aD());
                command.A(new CommandContext.RuleHandler(DropPropertyExecute));
                return command;
            }
            return null;
        }

        [CommandAttribute("dropscripteduserproperty")]
        public CommandContext DropScriptedUserProperty(CommandContext command, bool recursive)
        {
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DW());
            // Same rules with column Resources.DW(). The command is still returned when disabled.
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount >= 1 && !selection.IsLocked)
            {
                ((CommandValue)command).A(Resources.Dw());
                command.B(Resources.Dw());
                command.A(Resources.Dv(), Resources.aD());
                command.A(new CommandContext.RuleHandler(DropPropertyExecute));
                foreach (DataRow2 node in command.D())
                {
                    // Any node whose Resources.N() text equals Resources.DX() marks the whole
                    // command ItemKind.Disabled.
                    if ((string)node.A(Resources.N()) == Resources.DX())
                    {
                        command.A(ItemKind.Disabled);
                    }
                }
                return command;
            }
            return null;
        }

        /// <summary>
        /// Shared handler of the three drop commands. The action id selects both the SearchScope
        /// passed to RemoveEntry and the column used to rebuild the selection, so the two always
        /// stay paired.
        /// </summary>
        public bool DropPropertyExecute(CommandContext command, ActionContext tree)
        {
            SearchScope kind;
            string column;
            string actionId = command.a();
            // The pairs are Resources.Dx() with SearchScope.Subtree and Resources.DO(),
            // Resources.DY() with SearchScope.Self and Resources.Du(), and Resources.Dy() with
            // SearchScope.Children and Resources.DW().
            if (actionId == Resources.Dx())
            {
                kind = SearchScope.Subtree;
                column = Resources.DO();
            }
            else if (actionId == Resources.DY())
            {
                kind = SearchScope.Self;
                column = Resources.Du();
            }
            else if (actionId == Resources.Dy())
            {
                kind = SearchScope.Children;
                column = Resources.DW();
            }
            else
            {
                // Any other id is a wiring error, not a user choice, so it throws.
                throw new Exception(Resources.DZ());
            }
            ListGenRuleService store = new ListGenRuleService();
            SelectionSet<string> selection = new SelectionSet<string>(command, column);
            if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.Dz(), new object[] { command.D().Count }), ResourceHelper.FormatText(Resources.dA(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return false;
            }
            // Only the first device's Values are removed, matching the resolve rules that allow a
            // single device.
            foreach (string propertyName in selection[0].Values)
            {
                store.RemoveEntry(ResourceHelper.CurrentSession(), kind, propertyName);
            }
            tree.Refresh(selection[0].Nodes[0].D());
            return true;
        }

        [CommandAttribute("setdeviceclass")]
        public CommandContext SetDeviceClass(CommandContext command, bool recursive)
        {
            // Offered for any device selection, with no value column.
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                ((CommandValue)command).A(Resources.da());
                command.B(Resources.da());
                command.A(Resources.dB(), Resources.ap());
                command.A(new CommandContext.RuleHandler(SetDeviceClassExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Assigns one device class to every device in the selection. The class comes from a picker
        /// pre-set to FirstGuid and, when the picker's IsActive is true, is created on the spot.
        /// </summary>
        public bool SetDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            ListGenRuleService store = new ListGenRuleService();
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                IIdentifiable picker = (IIdentifiable)Singleton<ConfirmDialog>.GetInstance().A(Resources.db());
                picker.Label = selection.JoinedNames();
                picker.Id = selection.FirstGuid;
                DialogResult result = Singleton<ConfirmDialog>.GetInstance().A((object)picker);
                if (result == DialogResult.OK)
                {
                    Guid deviceClassGuid = picker.Id;
                    // devParent is taken before anything changes, and it is the node refreshed in
                    // the existing-class path.
                    DataRow2 devParent = selection[0].Node.D();
                    if (picker.IsActive)
                    {
                        // The new class goes under the node accepted by IsCustomClassFolder,
                        // searched below the node accepted by IsClassRootNode from the Executor
                        // root. The first match is used.
                        DataRow2 classFolder = Singleton<Executor>.GetInstance().A().A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsClassRootNode), new Predicate<DataRow2>(IsCustomClassFolder) })[0];
                        deviceClassGuid = this.CreateDeviceClass(classFolder, tree).Value;
                    }
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        // All devices get SetEntryType with the same class id inside one scope.
                        foreach (SelectionItem<bool> item in selection)
                        {
                            store.SetEntryType(ResourceHelper.CurrentSession(), item.DeviceId, deviceClassGuid);
                        }
                        session.a();
                    }
                    if (picker.IsActive)
                    {
                        // RefreshNodesByGuids matches these ids against each node's Resources.dc()
                        // value, so the newly created class is added to the list in order to
                        // refresh it as well.
                        IList<Guid> guidList = new List<Guid>(selection.GuidList);
                        guidList.Add(deviceClassGuid);
                        this.RefreshNodesByGuids(guidList, false, tree);
                    }
                    else
                    {
                        IList<Guid> deviceClassGuids = new List<Guid>(selection.GuidList);
                        // The chosen class is added only if it is not already in the list, so it
                        // appears in the id list once.
                        if (!deviceClassGuids.Contains(picker.Id))
                        {
                            deviceClassGuids.Add(picker.Id);
                        }
                        this.RefreshNodesByGuids(deviceClassGuids, false, tree);
                        tree.Refresh(devParent);
                    }
                }
            }
            return true;
        }

        [CommandAttribute("pastedeviceinclass")]
        public CommandContext PasteDeviceInClass(CommandContext command, bool recursive)
        {
            // Offered unchecked when command.d() is null; otherwise offered only if the dry run of
            // PasteDeviceClassNodes succeeds.
            if (command.d() == null || this.PasteDeviceClassNodes(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.dC());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.RuleHandler(PasteDeviceInClassExecute));
                return command;
            }
            return null;
        }

        public bool PasteDeviceInClassExecute(CommandContext command, ActionContext tree)
        {
            return this.PasteDeviceClassNodes(command, tree, false);
        }

        /// <summary>
        /// Moves pasted devices into the class of the target node by calling SetEntryType for each
        /// device. This applies only when every device's Resources.DC() state matches the group the
        /// target class sits under.
        /// </summary>
        public bool PasteDeviceClassNodes(CommandContext command, ActionContext tree, bool checkOnly)
        {
            if (command.E())
            {
                return false;
            }
            DataRow2 target = command.D()[0];
            Guid classId;
            // The target must carry a class id under Resources.dc(); any other node refuses the
            // paste.
            if (target.A(Resources.dc()) != null)
            {
                classId = (Guid)target.A(Resources.dc());
            }
            else
            {
                return false;
            }
            // archiveTarget is true only when target.D() exists and its Resources.dD() Guid equals
            // Resources.CV().
            bool archiveTarget = target.D() != null && (Guid)target.D().A(Resources.dD()) == new Guid(Resources.CV());
            Dictionary<Guid, bool> groups = new Dictionary<Guid, bool>();
            foreach (DataRow2 source in command.d())
            {
                if (source.A(Resources.aw()) == null)
                {
                    return false;
                }
                Guid deviceId = (Guid)source.A(Resources.aw());
                Guid groupId = (Guid)source.A(Resources.Dg());
                bool archived = source.A(Resources.DC()) != null;
                // A device having a Resources.DC() value must land under the Resources.CV() group
                // and a device without it elsewhere. For example, a device with the value pasted
                // into a class whose target.D() has a different Resources.dD() Guid is refused.
                if (archived != archiveTarget)
                {
                    return false;
                }
                if (!checkOnly)
                {
                    ListGenRuleService store = new ListGenRuleService();
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        store.SetEntryType(ResourceHelper.CurrentSession(), deviceId, classId);
                        session.a();
                    }
                    groups[groupId] = true;
                }
            }
            if (!checkOnly)
            {
                // The target class id is added to the source groups, so the old and new locations
                // are both refreshed. The Resources.CV() group is included only for archive
                // targets.
                groups[classId] = true;
                this.RefreshNodesByGuids(groups.Keys, archiveTarget, tree);
                DataRow2 treenode = command.d()[0].D();
                tree.Refresh(treenode);
            }
            return true;
        }

        [CommandAttribute("editdeviceclass")]
        public CommandContext EditDeviceClass(CommandContext command, bool recursive)
        {
            // Offered for one node that carries a class id. The label and ItemKind follow the
            // node's Resources.cP() mark, as in the other toggle commands.
            if (command.D().Count == 1 && command.D()[0].A(Resources.dc()) != null)
            {
                DataRow2 o = command.D()[0];
                if (o.A(Resources.cP()) == null)
                {
                    ((CommandValue)command).A(Resources.dd());
                    command.B(Resources.dE());
                }
                else
                {
                    command.A(ItemKind.Checked);
                    ((CommandValue)command).A(Resources.cq());
                    command.B(Resources.cR());
                }
                command.A(Resources.cr(), (string)null);
                command.A(new CommandContext.RuleHandler(EditDeviceClassExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Toggles the mark with Resources.de(). It returns true even when the precondition no
        /// longer holds.
        /// </summary>
        public bool EditDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            if (command.D().Count == 1 && command.D()[0].A(Resources.dc()) != null)
            {
                DataRow2 p = command.D()[0];
                if (p.A(Resources.cP()) == null)
                {
                    p.A(Resources.cP(), (object)Resources.de());
                }
                else
                {
                    p.a(Resources.cP());
                }
                tree.Select(p);
                return true;
            }
            return true;
        }

        [CommandAttribute("newdeviceclass")]
        public CommandContext NewDeviceClass(CommandContext command, bool recursive)
        {
            // Exactly one node is required, since it becomes the parent that NewDeviceClassExecute
            // passes to CreateDeviceClass.
            if (command.D().Count == 1)
            {
                ((CommandValue)command).A(Resources.dF());
                command.B(Resources.dF());
                command.A(Resources.dB(), Resources.t());
                command.A(new CommandContext.RuleHandler(NewDeviceClassExecute));
                command.A(ItemKind.Normal);
                return command;
            }
            return null;
        }

        /// <summary>
        /// Creates a class with a fresh Guid through SaveListGenRule and refreshes every expanded
        /// class list. When a parent is given, it then marks and refreshes the new class node under
        /// that parent. The returned Guid always has a value.
        /// </summary>
        public Guid? CreateDeviceClass(DataRow2 parent, ActionContext tree)
        {
            // The matcher holds the new id so that its instance method can serve as the Predicate
            // that finds the created node.
            NewClassIdMatcher matcher = new NewClassIdMatcher();
            matcher.NewClassId = Guid.NewGuid();
            using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
            {
                ListGenRuleService store = new ListGenRuleService();
                store.SaveListGenRule(session.A(), matcher.NewClassId, Resources.df(), ResourceHelper.FormatText(Resources.dG(), new object[0]), ResourceHelper.FormatText(Resources.dg(), new object[0]), Resources.dH(), Resources.dH(), default(int?));
                session.a();
            }
            // The class lists must be refreshed before the lookup below, because the new node
            // appears only after that refresh.
            RefreshDeviceClasses(tree);
            if (parent != null)
            {
                // The first node below the parent whose Resources.dc() equals the new id gets
                // Resources.de() under Resources.cP().
                DataRow2 created = parent.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(matcher.MatchesNewClassId) })[0];
                created.A(Resources.cP(), (object)Resources.de());
                tree.Refresh(created);
            }
            return new Guid?(matcher.NewClassId);
        }

        /// <summary>
        /// Refreshes the children of every node with id Resources.Cu() that CollectNodesById can
        /// reach from the Executor root.
        /// </summary>
        public static void RefreshDeviceClasses(ActionContext tree)
        {
            List<DataRow2> nodes = new List<DataRow2>();
            CollectNodesById(Singleton<Executor>.GetInstance().A(), new Guid(Resources.Cu()), nodes);
            foreach (DataRow2 p in nodes)
            {
                tree.Refresh(p, RefreshMode.Children);
            }
        }

        [CommandAttribute("deletedeviceclass")]
        public CommandContext DeleteDeviceClass(CommandContext command, bool recursive)
        {
            // Offered for one class node. A class whose id is a value in RecordStore.FieldIds is
            // marked ItemKind.Disabled but still returned.
            if (command.D().Count == 1 && command.D()[0].A(Resources.dc()) != null)
            {
                DataRow2 o = command.D()[0];
                Guid classId = (Guid)o.A(Resources.dc());
                foreach (KeyValuePair<string, Guid> pair in RecordStore.FieldIds)
                {
                    if (pair.Value == classId)
                    {
                        command.A(ItemKind.Disabled);
                    }
                }
                ((CommandValue)command).A(Resources.dh());
                command.B(Resources.dh());
                command.A(Resources.dB(), Resources.aD());
                command.A(new CommandContext.RuleHandler(DeleteDeviceClassExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Deletes a class only when no row of the Resources.Bu() object type refers to it. The
        /// check counts rows whose Resources.BU() column equals the class id.
        /// </summary>
        public bool DeleteDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            if (command.D().Count == 1 && command.D()[0].A(Resources.dc()) != null)
            {
                DataRow2 p = command.D()[0];
                Guid classId = (Guid)p.A(Resources.dc());
                DataSession dataSession = ResourceHelper.CurrentSession();
                DataTable members = dataSession.QueryTable((CellValue)new SelectStatement(new SelectColumnCollection(new string[] { Resources.BV() }), new DerivedTable(Resources.Bu()), (FilterClause)new FilterExpression(FilterOperator.Equal, (CellText)new CellName(Resources.BU()), (CellValue)new CellWrapper(classId))));
                // With members present, the warning shows the member count and the method returns
                // true without deleting.
                if (members.Rows.Count > 0)
                {
                    Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(Resources.dI(), new object[] { members.Rows.Count }), ResourceHelper.FormatText(Resources.di(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return true;
                }
                // This Yes/No question uses the ConfirmDialog A overload without a default button,
                // and only No aborts.
                if (Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(Resources.dJ(), new object[0]), ResourceHelper.FormatText(Resources.di(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return false;
                }
                using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                {
                    ListGenRuleService store = new ListGenRuleService();
                    store.DeleteListGenRule(session.A(), classId);
                    session.a();
                }
                RefreshDeviceClasses(tree);
                // After deletion, the node above the deleted class, p.D(), is selected.
                tree.Select(p.D());
            }
            return true;
        }

        [CommandAttribute("pastedeviceclass")]
        public CommandContext PasteDeviceClass(CommandContext command, bool recursive)
        {
            // Offered unchecked when command.d() is null; otherwise offered only if the dry run of
            // PasteDeviceClassItems succeeds.
            if (command.d() == null || this.PasteDeviceClassItems(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.dj());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.RuleHandler(PasteDeviceClassExecute));
                return command;
            }
            return null;
        }

        public bool PasteDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            return this.PasteDeviceClassItems(command, tree, false);
        }

        /// <summary>
        /// Re-parents classes through MoveClassOrder, either under the target class or at the top
        /// level when the target node's Resources.BB() is Resources.dK(). At the top level the
        /// parent id is Guid.Empty.
        /// </summary>
        public bool PasteDeviceClassItems(CommandContext command, ActionContext tree, bool checkOnly)
        {
            if (command.E())
            {
                return false;
            }
            DataRow2 target = command.D()[0];
            Guid parentClassId;
            DataRow2 selectAfter;
            if (target.A(Resources.dc()) != null)
            {
                parentClassId = (Guid)target.A(Resources.dc());
                // Dropping onto a class later selects target.D(); dropping onto the top-level node
                // selects the target itself.
                selectAfter = target.D();
            }
            else if ((string)target.A(Resources.BB()) == Resources.dK())
            {
                parentClassId = Guid.Empty;
                selectAfter = target;
            }
            else
            {
                return false;
            }
            ListGenRuleService store = new ListGenRuleService();
            foreach (DataRow2 source in command.d())
            {
                // Every source must itself be a class node carrying a Resources.dc() value.
                if (source.A(Resources.dc()) == null)
                {
                    return false;
                }
                if (!checkOnly)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                    {
                        store.MoveClassOrder(session.A(), (Guid)source.A(Resources.dc()), parentClassId);
                        session.a();
                    }
                }
            }
            if (checkOnly)
            {
                return true;
            }
            RefreshDeviceClasses(tree);
            tree.Select(selectAfter);
            return true;
        }

        [CommandAttribute("newjournalentry")]
        public CommandContext NewJournalEntry(CommandContext command, bool recursive)
        {
            // Any device selection can receive a new journal entry.
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                ((CommandValue)command).A(Resources.dk());
                command.B(Resources.dk());
                command.A(Resources.dL(), Resources.t());
                command.A(new CommandContext.RuleHandler(SaveJournalEntry));
                return command;
            }
            return null;
        }

        [CommandAttribute("editjournalentry")]
        public CommandContext EditJournalEntry(CommandContext command, bool recursive)
        {
            // Column Resources.dl() makes Values hold entry Guids. Editing requires one device
            // with one selected entry and no HasError.
            SelectionSet<Guid> selection = new SelectionSet<Guid>(command, Resources.dl());
            if (selection.Count == 1 && selection.SelectedCount == 1 && !selection.HasError)
            {
                ((CommandValue)command).A(Resources.dM());
                command.B(Resources.dM());
                command.A(Resources.dL(), Resources.ap());
                command.A(new CommandContext.RuleHandler(SaveJournalEntry));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Serves both the new and the edit journal command, told apart by comparing the action id
        /// with Resources.dm(). Edit mode loads the existing row into the editor and new mode
        /// stamps the current time. On OK, SaveRecordHeader writes the same entryId for every
        /// device.
        /// </summary>
        public bool SaveJournalEntry(CommandContext command, ActionContext tree)
        {
            bool isEdit = command.a() == Resources.dm();
            ListGenRuleService store = new ListGenRuleService();
            SelectionSet<Guid> arguments = new SelectionSet<Guid>(command, Resources.dl());
            Guid entryId = Guid.Empty;
            IDated editor = (IDated)Singleton<ConfirmDialog>.GetInstance().A(Resources.dN());
            foreach (SelectionItem<Guid> item in arguments)
            {
                if (isEdit)
                {
                    // Edit mode throws unless there is exactly one device with exactly one value,
                    // since a single row must be loaded.
                    if (arguments.Count != 1)
                    {
                        throw new Exception(Resources.dn());
                    }
                    if (item.Values.Count != 1)
                    {
                        throw new Exception(Resources.dO());
                    }
                    entryId = item.Values[0];
                    // Reads the Resources.@do(), Resources.dP() and Resources.dp() columns of the
                    // row whose Resources.dP() value, wrapped in a ColumnIndex DateFunctionNode,
                    // equals the entry id.
                    SelectStatement query = new SelectStatement(new SelectColumnCollection(new string[] { Resources.@do(), Resources.dP(), Resources.dp() }), new DerivedTable(Resources.Bu()), (FilterClause)new FilterExpression(FilterOperator.Equal, (CellText)new DateFunctionNode(ExpressionKind.ColumnIndex, (CellText)new CellName(Resources.dP())), (CellValue)new CellWrapper(entryId)));
                    DataTable entries = ResourceHelper.CurrentSession().QueryTable((CellValue)query);
                    if (entries.Rows.Count == 0)
                    {
                        // If the entry is not found, the method returns without opening the
                        // editor.
                        return true;
                    }
                    DataRow row = entries.Rows[0];
                    editor.Created = (DateTime)row[Resources.dP()];
                    editor.Note = LicenseState.ToNullableString(row[Resources.@do()]);
                    // The as DateTime? conversion turns a DBNull value into null instead of
                    // throwing.
                    editor.Expires = row[Resources.dp()] as DateTime?;
                }
                else
                {
                    editor.Created = DateTime.Now;
                    // New mode creates an id on each pass, so after the loop entryId holds the
                    // last one. Every device then gets that same id in SaveRecordHeader.
                    entryId = Guid.NewGuid();
                }
            }
            editor.Title = arguments.JoinedNames();
            if (Singleton<ConfirmDialog>.GetInstance().A((object)editor) == DialogResult.OK)
            {
                foreach (SelectionItem<Guid> item in arguments)
                {
                    store.SaveRecordHeader(ResourceHelper.CurrentSession(), item.DeviceId, entryId, editor.Created, editor.Note, editor.Expires);
                }
                // Only a single-device save refreshes, targeting the first descendant accepted by
                // IsJournalNode or else the device's container.
                if (arguments.Count == 1)
                {
                    IList<DataRow2> journalNodes = arguments[0].Node.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsJournalNode) });
                    if (journalNodes.Count > 0)
                    {
                        tree.Refresh(journalNodes[0]);
                    }
                    else
                    {
                        tree.Refresh(arguments[0].Node.D());
                    }
                }
            }
            return true;
        }

        [CommandAttribute("deletejournalentry")]
        public CommandContext DeleteJournalEntry(CommandContext command, bool recursive)
        {
            SelectionSet<Guid> selection = new SelectionSet<Guid>(command, Resources.dl());
            // Hidden when the selection has an error or no device.
            if (selection.HasError || selection.Count == 0)
            {
                return null;
            }
            ((CommandValue)command).A(Resources.dQ());
            command.B(Resources.dQ());
            command.A(Resources.dL(), Resources.aD());
            command.A(new CommandContext.RuleHandler(DeleteJournalEntryExecute));
            return command;
        }

        /// <summary>
        /// Calls SetRecordIndex for every selected entry id of every device after one confirmation,
        /// then refreshes.
        /// </summary>
        public bool DeleteJournalEntryExecute(CommandContext command, ActionContext tree)
        {
            ListGenRuleService store = new ListGenRuleService();
            SelectionSet<Guid> selection = new SelectionSet<Guid>(command, Resources.dl());
            if (selection.Count == 0)
            {
                return true;
            }
            // The message receives SelectedCount. Only DialogResult.No aborts.
            if (Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(Resources.dq(), new object[] { selection.SelectedCount }), ResourceHelper.FormatText(Resources.dR(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return false;
            }
            foreach (SelectionItem<Guid> item in selection)
            {
                foreach (Guid entryId in item.Values)
                {
                    store.SetRecordIndex(ResourceHelper.CurrentSession(), item.DeviceId, entryId);
                }
            }
            // With one device, the refresh targets the first descendant accepted by
            // IsJournalListNode if there is one. Otherwise, and for several devices, it targets
            // the container of the first device node.
            if (selection.Count == 1)
            {
                IList<DataRow2> journalNodes = selection[0].Node.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsJournalListNode) });
                if (journalNodes.Count > 0)
                {
                    tree.Refresh(journalNodes[0]);
                }
                else
                {
                    tree.Refresh(selection[0].Node.D());
                }
            }
            else
            {
                tree.Refresh(selection[0].Node.D());
            }
            return true;
        }

        [CommandAttribute("showdeviceswherenotinstalled")]
        public CommandContext ShowUninstalledDevices(CommandContext command, bool recursive)
        {
            if (command.D().Count < 1)
            {
                return null;
            }
            ((CommandValue)command).A(Resources.dr());
            command.B(Resources.dS());
            command.A(Resources.ds(), Resources.dT());
            command.A(new CommandContext.RuleHandler(UpdateUninstalledDevices));
            // The command shows as ItemKind.Checked when the first node already carries a
            // Resources.CX() value.
            command.A(command.D()[0].A(Resources.CX()) != null ? ItemKind.Checked : ItemKind.Normal);
            return command;
        }

        /// <summary>
        /// Switches every node of command.D() together, based on the state of the first node only.
        /// </summary>
        public bool UpdateUninstalledDevices(CommandContext command, ActionContext tree)
        {
            bool showing = command.D()[0].A(Resources.CX()) != null;
            foreach (DataRow2 node in command.D())
            {
                string filter = (string)node.A(Resources.dt());
                string caption = (string)node.A(Resources.dU());
                // On the first use, the node's original filter (Resources.du(), or Resources.Bs()
                // if null) and caption (Resources.aA()) are saved under Resources.dt() and
                // Resources.dU(). Every later toggle rebuilds from these saved values instead of
                // appending again.
                if (filter == null)
                {
                    filter = (string)node.A(Resources.du());
                    caption = (string)node.A(Resources.aA());
                    node.A(Resources.dt(), (object)(filter ?? Resources.Bs()));
                    node.A(Resources.dU(), (object)caption);
                }
                // Turning on appends Resources.dV() to the saved filter, or to Resources.T() when
                // it is empty, and adds Resources.dv() plus the formatted Resources.dW() to the
                // caption. Turning off keeps the saved originals and removes the Resources.CX()
                // mark.
                if (!showing)
                {
                    filter = (string.IsNullOrEmpty(filter) ? Resources.T() : filter) + Resources.dV();
                    caption = ResourceHelper.FormatText(caption, new object[0]) + Resources.dv() + ResourceHelper.FormatText(Resources.dW(), new object[0]);
                    node.A(Resources.CX(), (object)new CellWrapper(showing));
                }
                else
                {
                    node.a(Resources.CX());
                }
                // An empty filter is stored as null instead of an empty string.
                node.A(Resources.du(), (object)(string.IsNullOrEmpty(filter) ? null : filter));
                node.A(Resources.aA(), (object)caption);
                tree.Refresh(node, RefreshMode.Children | RefreshMode.Siblings | RefreshMode.Details);
            }
            tree.Select(command.D()[0]);
            return true;
        }

        [CommandAttribute("showhiddenpackages")]
        public CommandContext ShowHiddenPackages(CommandContext command, bool recursive)
        {
            if (command.D().Count < 1)
            {
                return null;
            }
            ((CommandValue)command).A(Resources.dw());
            command.B(Resources.dX());
            command.A(Resources.dx(), Resources.dY());
            command.A(new CommandContext.RuleHandler(UpdateHiddenPackages));
            command.A(command.D()[0].A(Resources.Cx()) != null ? ItemKind.Checked : ItemKind.Normal);
            return command;
        }

        public bool UpdateHiddenPackages(CommandContext command, ActionContext tree)
        {
            // Works like UpdateUninstalledDevices with the Resources.Cx() mark and the
            // Resources.dy() suffix. It leaves the caption unchanged and selects nothing
            // afterwards.
            bool showing = command.D()[0].A(Resources.Cx()) != null;
            foreach (DataRow2 node in command.D())
            {
                string filter = (string)node.A(Resources.dt());
                if (filter == null)
                {
                    filter = (string)node.A(Resources.du());
                    node.A(Resources.dt(), (object)(filter ?? Resources.Bs()));
                }
                if (!showing)
                {
                    filter = (string.IsNullOrEmpty(filter) ? Resources.T() : filter) + Resources.dy();
                    node.A(Resources.Cx(), (object)new CellWrapper(true));
                }
                else
                {
                    node.a(Resources.Cx());
                }
                node.A(Resources.du(), (object)(string.IsNullOrEmpty(filter) ? null : filter));
                tree.Refresh(node, RefreshMode.Children | RefreshMode.Siblings | RefreshMode.Details);
            }
            return true;
        }

        [CommandAttribute("hidepackage")]
        public CommandContext HidePackage(CommandContext command, bool recursive)
        {
            if (command.D().Count < 1)
            {
                return null;
            }
            // Offered when at least one node has a Resources.dZ() value that ToBoolean reads as
            // false.
            bool hasVisible = false;
            foreach (DataRow2 node in command.D())
            {
                if (!LicenseState.ToBoolean((object)node.A(Resources.dZ())))
                {
                    hasVisible = true;
                }
            }
            if (hasVisible)
            {
                ((CommandValue)command).A(Resources.dz());
                command.B(Resources.EA());
                command.A(Resources.dx(), Resources.cJ());
                command.A(new CommandContext.RuleHandler(HidePackageExecute));
                return command;
            }
            return null;
        }

        [CommandAttribute("unhidepackage")]
        public CommandContext UnhidePackage(CommandContext command, bool recursive)
        {
            if (command.D().Count < 1)
            {
                return null;
            }
            // Offered when at least one node's Resources.dZ() value reads as true, the reverse of
            // HidePackage.
            bool hasHidden = false;
            foreach (DataRow2 node in command.D())
            {
                if (LicenseState.ToBoolean((object)node.A(Resources.dZ())))
                {
                    hasHidden = true;
                }
            }
            if (hasHidden)
            {
                ((CommandValue)command).A(Resources.Ea());
                command.B(Resources.EB());
                command.A(Resources.dx(), Resources.cJ());
                command.A(new CommandContext.RuleHandler(UnhidePackageExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Adds or removes rows linking the Resources.q() Guid of each node to one owner Guid,
        /// taken from the first node's Resources.v(). Existing rows are fetched, changed and saved
        /// in one DataSession2 scope.
        /// </summary>
        public bool LinkAssetDocuments(CommandContext command, ActionContext tree, bool add)
        {
            Guid ownerId = (Guid)command.D()[0].A(Resources.v());
            ExpressionList ids = new ExpressionList();
            Dictionary<Guid, bool> pending = new Dictionary<Guid, bool>();
            foreach (DataRow2 node in command.D())
            {
                Guid id = (Guid)node.A(Resources.q());
                ((StatementCollection<CellText>)ids).Add((CellText)new CellWrapper(id));
                // pending also serves as a set, so a Guid shared by two nodes yields only one new
                // row.
                if (!pending.ContainsKey(id))
                {
                    pending.Add(id, true);
                }
            }
            using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
            {
                // Reads the rows of Resources.Eb() whose Resources.aZ() equals the owner and whose
                // Resources.EC() is among the collected Guids.
                DataTable table = session.A().QueryTable((CellValue)FilterFactory.CreateSelect(Resources.Eb(), (FilterClause)new BinaryCondition(Expressions.SortOrder.And, (FilterClause)new FilterExpression(FilterOperator.Equal, (CellText)new CellName(Resources.aZ()), (CellValue)new CellWrapper(ownerId)), (FilterClause)new FilterExpression(FilterOperator.In, (CellText)new CellName(Resources.EC()), (CellValue)ids))));
                // When adding, Guids that already have a row are dropped from pending, so only
                // missing links are inserted. For example, nodes with Guids X and Y and an
                // existing row for X add one row, for Y. When removing, every row found is
                // deleted.
                if (add)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        pending.Remove((Guid)row[Resources.EC()]);
                    }
                    foreach (Guid id in pending.Keys)
                    {
                        DataRow newRow = table.NewRow();
                        newRow[Resources.EC()] = (object)id;
                        newRow[Resources.aZ()] = (object)ownerId;
                        table.Rows.Add(newRow);
                    }
                }
                else
                {
                    foreach (DataRow row in table.Rows)
                    {
                        row.Delete();
                    }
                }
                session.A().SaveChanges(table);
                session.a();
            }
            if (command.D().Count == 1)
            {
                // With a single node its siblings are refreshed. Then every node is reselected by
                // its Resources.q() Guid.
                tree.Refresh(command.D()[0], RefreshMode.Siblings);
            }
            SelectionHelper.Reselect<Guid>((IEnumerable<DataRow2>)command.D(), Resources.q(), tree);
            return true;
        }

        [CommandAttribute("newasset")]
        public CommandContext NewAsset(CommandContext command, bool recursive)
        {
            // Exactly one class node is required. A class found among RecordStore.FieldIds values
            // disables the command but still returns it.
            if (command.D().Count != 1)
            {
                return null;
            }
            DataRow2 node = command.D()[0];
            Guid classId = (Guid)node.A(Resources.dc());
            foreach (KeyValuePair<string, Guid> pair in RecordStore.FieldIds)
            {
                if (pair.Value == classId)
                {
                    command.A(ItemKind.Disabled);
                }
            }
            ((CommandValue)command).A(Resources.Ec());
            command.B(Resources.ED());
            command.A(Resources.dH(), Resources.t());
            command.A(new CommandContext.RuleHandler(CreateAssetExecute));
            return command;
        }

        /// <summary>
        /// Creates a new asset in the chosen class by importing a one-row ResultDataSet through
        /// ImportSession.Insert. It then refreshes the class node and marks and selects the new
        /// child.
        /// </summary>
        public bool CreateAssetExecute(CommandContext command, ActionContext tree)
        {
            DataRow2 node = command.D()[0];
            Guid classId = (Guid)node.A(Resources.dc());
            ResultDataSet data = new ResultDataSet();
            // Every cell goes to row 1. The cells hold the formatted name, several fixed values,
            // today's date formatted with Resources.EH(), the assembly version, the class id and a
            // new Guid.
            data.WriteCell(Resources.bu(), Resources.N(), 1, ResourceHelper.FormatText(Resources.Ec(), new object[0]));
            data.WriteCell(Resources.Ed(), Resources.EE(), 1, CredentialMethods.UserEditable);
            data.WriteCell(Resources.Ed(), Resources.Ee(), 1, Resources.EF());
            data.WriteCell(Resources.Ed(), Resources.Ef(), 1, Resources.EG());
            data.WriteCell(Resources.Ed(), Resources.Eg(), 1, DateTime.Now.Date.ToString(Resources.EH()));
            data.WriteCell(Resources.Ed(), Resources.Eh(), 1, GetType().Assembly.GetName().Version.ToString());
            data.WriteCell(Resources.Ed(), Resources.CJ(), 1, Resources.EI());
            data.WriteCell(Resources.Ei(), Resources.EJ(), 1, classId.ToString());
            data.WriteCell(Resources.bu(), Resources.CI(), 1, Guid.NewGuid().ToString());
            ScanResult2 import = new ScanResult2((ScanJob)null);
            import.DataSet = data;
            ScanCompletion result = Singleton<ImportSession>.GetInstance().Insert(import);
            // The class node is refreshed first so that the inserted asset is among its children.
            // The child whose Resources.aw() equals result.A() then gets the Resources.Ej() mark.
            tree.Refresh(node);
            foreach (DataRow2 child in (IEnumerable<DataRow2>)node)
            {
                if ((Guid)child.A(Resources.aw()) == result.A())
                {
                    child.A(Resources.cP(), (object)Resources.Ej());
                    tree.Select(child);
                    break;
                }
            }
            return true;
        }

        [CommandAttribute("editasset")]
        public CommandContext EditAsset(CommandContext command, bool recursive)
        {
            if (command.D().Count != 1)
            {
                return null;
            }
            DataRow2 node = command.D()[0];
            // When the node lacks a Resources.aw() value, its D() node is used instead; it must
            // then have Resources.BB() equal to Resources.EK().
            if (node.A(Resources.aw()) == null)
            {
                node = node.D();
            }
            if ((string)node.A(Resources.BB()) == Resources.EK())
            {
                if (node.A(Resources.cP()) == null)
                {
                    ((CommandValue)command).A(Resources.Ek());
                    command.B(Resources.EL());
                }
                else
                {
                    command.A(ItemKind.Checked);
                    ((CommandValue)command).A(Resources.cq());
                    command.B(Resources.cR());
                }
                command.A(Resources.cr(), (string)null);
                command.A(new CommandContext.RuleHandler(EditAssetExecute));
                return command;
            }
            return null;
        }

        public bool EditAssetExecute(CommandContext command, ActionContext tree)
        {
            // Uses the same node substitution as EditAsset, then toggles Resources.Ej() under
            // Resources.cP() and selects the node.
            DataRow2 node = command.D()[0];
            if (node.A(Resources.aw()) == null)
            {
                node = node.D();
            }
            if (node.A(Resources.cP()) == null)
            {
                node.A(Resources.cP(), (object)Resources.Ej());
            }
            else
            {
                node.a(Resources.cP());
            }
            tree.Select(node);
            return true;
        }

        [CommandAttribute("duplicateasset")]
        public CommandContext DuplicateAsset(CommandContext command, bool recursive)
        {
            bool allAssets = true;
            // allAssets is cleared by any node whose Resources.BB() differs from Resources.EK(),
            // so one non-matching node hides the command.
            foreach (DataRow2 node in command.D())
            {
                if ((string)node.A(Resources.BB()) != Resources.EK())
                {
                    allAssets = false;
                }
            }
            if (allAssets)
            {
                ((CommandValue)command).A(Resources.El());
                command.B(Resources.EM());
                command.A(Resources.Em(), Resources.EN());
                command.A(new CommandContext.RuleHandler(DuplicateAssetExecute));
                return command;
            }
            return null;
        }

        /// <summary>
        /// Copies every chosen asset and then marks and selects the first copy.
        /// </summary>
        public bool DuplicateAssetExecute(CommandContext command, ActionContext tree)
        {
            AssetIdMatcher matcher = new AssetIdMatcher();
            DataRow2 first = command.D()[0];
            // The container of the first node is selected before any copy is made.
            tree.Select(first.D());
            matcher.AssetId = default(Guid?);
            foreach (DataRow2 node in command.D())
            {
                Guid assetId = (Guid)node.A(Resources.aw());
                string name = (string)node.A(Resources.En());
                using (DataSession2 session = new DataSession2(ResourceHelper.CurrentSession()))
                {
                    // Each copy is named from the original's Resources.En() text, Resources.BT()
                    // and the formatted Resources.EO(), and is dated today.
                    Guid copyId = Singleton<ImportSession>.GetInstance().CopyObject(ResourceHelper.CurrentSession(), assetId, name + Resources.BT() + ResourceHelper.FormatText(Resources.EO(), new object[0]), DateTime.Now.Date);
                    session.a();
                    // Only the first copy id is kept; it is the one found and selected after the
                    // refresh.
                    if (!matcher.AssetId.HasValue)
                    {
                        matcher.AssetId = new Guid?(copyId);
                    }
                }
            }
            tree.Refresh(first.D());
            // The container is refreshed first, then searched for the node whose Resources.aw()
            // equals the stored copy id.
            DataRow2 copy = first.D().a((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(matcher.MatchesAssetId) });
            if (copy.A(Resources.cP()) == null)
            {
                copy.A(Resources.cP(), (object)Resources.Ej());
            }
            tree.Select(copy);
            return true;
        }

        [CommandAttribute("opendocument")]
        public CommandContext OpenDocument(CommandContext command, bool recursive)
        {
            if (command.D().Count != 1)
            {
                return null;
            }
            ((CommandValue)command).A(Resources.Eo());
            command.B(Resources.EP());
            command.A(Resources.T(), (string)null);
            command.A(new CommandContext.RuleHandler(OpenDocumentExecute));
            return command;
        }

        /// <summary>
        /// Loads the documents of the owner in Resources.ah() with the Resources.Ba() column
        /// excluded, then opens the one whose key is the node's Resources.CI() Guid.
        /// </summary>
        public bool OpenDocumentExecute(CommandContext command, ActionContext tree)
        {
            DataRow2 node = command.D()[0];
            Guid ownerId = (Guid)node.A(Resources.ah());
            CommandCollection documents = new CommandCollection(ResourceHelper.CurrentSession());
            ((MappedCollection<Guid, CommandItem>)documents).LoadWhere(Resources.ah(), (object)ownerId, new Predicate<string>(ExcludeContentColumnForOpen));
            ((MappedCollection<Guid, CommandItem>)documents).A((Guid)node.A(Resources.CI())).Open();
            return true;
        }

        [CommandAttribute("exportdocument")]
        public CommandContext ExportDocument(CommandContext command, bool recursive)
        {
            if (command.D().Count != 1)
            {
                return null;
            }
            DataRow2 node = command.D()[0];
            ((CommandValue)command).A(Resources.Ep());
            command.B(Resources.EQ());
            command.A(Resources.T(), (string)null);
            command.A(new CommandContext.RuleHandler(ExportDocumentExecute));
            // When ToBoolean reads Resources.Eq() as true, the command is disabled but still
            // returned.
            if (LicenseState.ToBoolean((object)node.A(Resources.Eq())))
            {
                command.A(ItemKind.Disabled);
            }
            return command;
        }

        /// <summary>
        /// Loads the document without its content column, then fetches the bytes separately inside
        /// the disposable from ConfirmDialog.a() and lets the user save them to a file.
        /// </summary>
        public bool ExportDocumentExecute(CommandContext command, ActionContext tree)
        {
            DataRow2 node = command.D()[0];
            Guid ownerId = (Guid)node.A(Resources.ah());
            CommandCollection documents = new CommandCollection(ResourceHelper.CurrentSession());
            ((MappedCollection<Guid, CommandItem>)documents).LoadWhere(Resources.ah(), (object)ownerId, new Predicate<string>(ExcludeContentColumnForExport));
            CommandItem document = ((MappedCollection<Guid, CommandItem>)documents).A((Guid)node.A(Resources.CI()));
            using (Singleton<ConfirmDialog>.GetInstance().a())
            {
                document.LoadData(ResourceHelper.CurrentSession());
            }
            // The suggested file name is the document name followed by its extension.
            string path = document.Name + document.Extension;
            if (Singleton<ConfirmDialog>.GetInstance().A(ref path, Resources.ER(), (string)null, true) == DialogResult.OK)
            {
                try
                {
                    // FileMode.Create overwrites an existing file, and FileShare.None blocks other
                    // access while writing. An exception is reported instead of propagated.
                    using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        stream.Write(document.Data, 0, document.Data.Length);
                    }
                }
                catch (Exception exception)
                {
                    Singleton<ConfirmDialog>.GetInstance().A(exception, Resources.BL());
                }
            }
            // ClearData runs whether the user saved, cancelled or hit an error.
            document.ClearData();
            return true;
        }

        [CommandAttribute("adddocumentlink")]
        public CommandContext AddDocumentLink(CommandContext command, bool recursive)
        {
            ((CommandValue)command).A(Resources.Er());
            command.B(Resources.ES());
            command.A(Resources.Es(), Resources.t());
            command.A(new CommandContext.RuleHandler(AddDocumentExecute));
            return command;
        }

        [CommandAttribute("adddocument")]
        public CommandContext AddDocument(CommandContext command, bool recursive)
        {
            ((CommandValue)command).A(Resources.ET());
            command.B(Resources.Et());
            command.A(Resources.T(), Resources.t());
            // Both add commands share this handler. AddDocumentExecute tells them apart by
            // comparing command.a() with Resources.EU().
            command.A(new CommandContext.RuleHandler(AddDocumentExecute));
            return command;
        }

        /// <summary>
        /// Adds one link or one file, chosen once, to every node of command.D(). Each node resolves
        /// its own owner for the new document.
        /// </summary>
        public bool AddDocumentExecute(CommandContext command, ActionContext tree)
        {
            CommandCollection documents = new CommandCollection(ResourceHelper.CurrentSession());
            ((MappedCollection<Guid, CommandItem>)documents).LoadWhere(Resources.ah(), (object)Guid.Empty, new Predicate<string>(ExcludeContentColumnForAdd));
            bool isLink = command.a() == Resources.EU();
            string path = Resources.Bs();
            string link = Resources.Bs();
            DialogResult result;
            // A link takes its text from an input dialog. A file takes its path from the file
            // dialog with the flag false.
            if (isLink)
            {
                INamedValue input = (INamedValue)Singleton<ConfirmDialog>.GetInstance().A(Resources.Eu());
                result = Singleton<ConfirmDialog>.GetInstance().A((object)input);
                link = input.Name;
            }
            else
            {
                result = Singleton<ConfirmDialog>.GetInstance().A(ref path, Resources.ER(), (string)null, false);
            }
            if (result == DialogResult.OK)
            {
                DataRow2 firstTarget = null;
                bool missingDocumentsNode = false;
                foreach (DataRow2 node in command.D())
                {
                    DataRow2 documentsNode;
                    DataRow2 owner;
                    // A node whose Resources.BB() is Resources.EV() is used directly. Otherwise
                    // its first descendant accepted by IsDocumentNode is used, and that node's D()
                    // becomes the owner.
                    if ((string)node.A(Resources.BB()) == Resources.EV())
                    {
                        documentsNode = node;
                    }
                    else
                    {
                        documentsNode = node.a((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsDocumentNode) });
                    }
                    if (documentsNode != null)
                    {
                        owner = documentsNode.D();
                    }
                    else
                    {
                        // Without such a node, the node itself serves as both container and owner,
                        // and the missingDocumentsNode flag changes the final feedback.
                        documentsNode = node;
                        owner = node;
                        missingDocumentsNode = true;
                    }
                    if (firstTarget == null)
                    {
                        firstTarget = documentsNode;
                    }
                    Guid ownerId = (Guid)owner.A(Resources.aK());
                    CommandItem document = CommandItem.Create(isLink ? link : path, isLink, ownerId);
                    // A null result from CommandItem.Create skips that node. Otherwise the
                    // document is added, the collection's C() is called, and the loaded data is
                    // released with ClearData and GC.Collect before the next node.
                    if (document != null)
                    {
                        ((Collection<CommandItem>)documents).Add(document);
                        ((MappedCollection<Guid, CommandItem>)documents).C();
                        document.ClearData();
                        GC.Collect();
                    }
                }
                // Only a single node with a found container is refreshed and selected. Every other
                // case gets a message with the node count instead.
                if (command.D().Count == 1 && !missingDocumentsNode)
                {
                    tree.Refresh(firstTarget);
                    tree.Select(firstTarget);
                }
                else
                {
                    Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(isLink ? Resources.EW() : Resources.Ev(), new object[] { command.D().Count }), ResourceHelper.FormatText(Resources.Ew(), new object[0]), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            return true;
        }

        [CommandAttribute("deletedocument")]
        public CommandContext DeleteDocument(CommandContext command, bool recursive)
        {
            if (command.D().Count == 0)
            {
                return null;
            }
            ((CommandValue)command).A(Resources.EX());
            command.B(Resources.Et());
            command.A(Resources.T(), Resources.aD());
            command.A(new CommandContext.RuleHandler(DeleteDocumentExecute));
            return command;
        }

        /// <summary>
        /// Removes the chosen documents after confirmation, then refreshes the children of the
        /// first node's D().
        /// </summary>
        public bool DeleteDocumentExecute(CommandContext command, ActionContext tree)
        {
            if (command.D().Count > 0)
            {
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.Ex(), new object[] { command.D().Count }), ResourceHelper.FormatText(Resources.aE(), new object[0]), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // The collection is loaded only for the Resources.ah() owner of the first
                    // node. Each node's Resources.CI() Guid is then looked up in that collection.
                    CommandCollection documents = new CommandCollection(ResourceHelper.CurrentSession());
                    ((MappedCollection<Guid, CommandItem>)documents).LoadWhere(Resources.ah(), (object)(Guid)command.D()[0].A(Resources.ah()), new Predicate<string>(ExcludeContentColumnForDelete));
                    using (Singleton<ConfirmDialog>.GetInstance().a())
                    {
                        foreach (DataRow2 node in command.D())
                        {
                            CommandItem document = ((MappedCollection<Guid, CommandItem>)documents).A((Guid)node.A(Resources.CI()));
                            ((Collection<CommandItem>)documents).Remove(document);
                        }
                        ((MappedCollection<Guid, CommandItem>)documents).C();
                    }
                }
            }
            // This refresh runs even when the user answered No.
            tree.Refresh(command.D()[0].D(), RefreshMode.Children);
            return true;
        }

        /// <summary>
        /// Collects nodes whose Resources.az() Guid equals the id, starting at the given node. It
        /// descends only into children that have children and are expanded, so a leaf or collapsed
        /// child is never itself tested. Children are handled before the node itself, so deeper
        /// matches come first.
        /// </summary>
        private static void CollectNodesById(DataRow2 node, Guid id, IList<DataRow2> result)
        {
            foreach (DataRow2 child in (IEnumerable<DataRow2>)node)
            {
                if (child.HasChildren() && child.IsExpanded())
                {
                    CollectNodesById(child, id, result);
                }
            }
            // The start node is always tested, and a null value is skipped before the unboxing.
            object value = node.A(Resources.az());
            if (value != null && (Guid)value == id)
            {
                result.Add(node);
            }
        }

        /// <summary>
        /// Refreshes the tree nodes whose Resources.dc() Guid is in ids, inside every group node
        /// with id Resources.Cu(), and inside Resources.CV() nodes when includeArchive is true.
        /// </summary>
        public void RefreshNodesByGuids(IEnumerable<Guid> ids, bool includeArchive, ActionContext tree)
        {
            IdListMatcher matcher = new IdListMatcher();
            // The ids are copied into a list, which can be enumerated repeatedly by the matcher.
            matcher.IdList = new List<Guid>(ids);
            DataRow2 root = Singleton<Executor>.GetInstance().A();
            List<Guid> groupIds = new List<Guid>();
            groupIds.Add(new Guid(Resources.Cu()));
            if (includeArchive)
            {
                groupIds.Add(new Guid(Resources.CV()));
            }
            foreach (Guid groupId in groupIds)
            {
                List<DataRow2> groups = new List<DataRow2>();
                CollectNodesById(root, groupId, groups);
                foreach (DataRow2 group in groups)
                {
                    if (group.HasChildren())
                    {
                        // A group already expanded once has each matching node's children
                        // refreshed, after which those nodes are reselected by Resources.dc(). A
                        // group never expanded just gets F().
                        if (tree.IsExpandedOnce(group))
                        {
                            IList<DataRow2> matches = group.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(matcher.MatchesIdList) });
                            foreach (DataRow2 match in matches)
                            {
                                tree.Refresh(match, RefreshMode.Children);
                            }
                            SelectionHelper.Reselect<Guid>((IEnumerable<DataRow2>)matches, Resources.dc(), tree);
                        }
                        else
                        {
                            group.F();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first node accepted by IsAssetRootNode below the Executor root, then its
        /// device and archive children. Device nodes whose Resources.dc() is in ids are refreshed.
        /// The archive node is refreshed as a whole only when refreshArchive is true.
        /// </summary>
        public void RefreshExpandedNodes(IEnumerable<Guid> ids, bool refreshArchive, ActionContext tree)
        {
            ClassIdsMatcher matcher = new ClassIdsMatcher();
            matcher.ClassIds = new List<Guid>(ids);
            DataRow2 assetRoot = Singleton<Executor>.GetInstance().A().A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsAssetRootNode) })[0];
            DataRow2 devices = assetRoot.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsDeviceGroupNode) })[0];
            DataRow2 archive = assetRoot.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsArchiveGroupNode) })[0];
            if (tree.IsExpandedOnce(devices))
            {
                IList<DataRow2> matches = devices.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(matcher.MatchesClassIds) });
                foreach (DataRow2 match in matches)
                {
                    tree.Refresh(match, RefreshMode.Children);
                }
                SelectionHelper.Reselect<Guid>((IEnumerable<DataRow2>)matches, Resources.dc(), tree);
            }
            else
            {
                devices.F();
            }
            if (refreshArchive)
            {
                tree.Refresh(archive, RefreshMode.Children);
            }
        }

        /// <summary>
        /// Writes one XML element per node under parent and recurses into each node's children. The
        /// children come from a new Connector keyed by the node's Guid, not from the node itself.
        /// </summary>
        private void ExportNodes(XmlElement parent, IEnumerable<DataRow2> nodes)
        {
            foreach (DataRow2 node in nodes)
            {
                node.a(false);
                string nodeType = (string)node.A(Resources.BB());
                bool hasCustomColumns = false;
                // One Report section whose GetIsAnd() is false is enough to switch the element
                // name to Resources.EY().
                foreach (FilterCriteria column in node.Report().Sections)
                {
                    if (!column.GetIsAnd())
                    {
                        hasCustomColumns = true;
                    }
                }
                string elementName;
                if (hasCustomColumns)
                {
                    elementName = Resources.EY();
                }
                else if (nodeType == Resources.cy())
                {
                    elementName = Resources.Ey();
                }
                else
                {
                    elementName = Resources.EZ();
                }
                XmlElement element = parent.OwnerDocument.CreateElement(elementName);
                element.SetAttribute(Resources.aA(), (string)node.A(Resources.aA()));
                element.SetAttribute(Resources.du(), (string)node.A(Resources.du()));
                // Nodes whose Resources.BB() starts with Resources.cZ() embed their Report content
                // XML. Other nodes record their Resources.BB() text as an attribute instead.
                if (nodeType.StartsWith(Resources.cZ()))
                {
                    node.Report().AppendContentXml(element);
                    parent.AppendChild(element);
                }
                else
                {
                    element.SetAttribute(Resources.BB(), nodeType);
                }
                parent.AppendChild(element);
                Guid id = (Guid)node.A(Resources.az());
                // The child lookup prefers the Resources.CZ() Guid over the Resources.az() one, as
                // GetEffectiveId does.
                if (node.A(Resources.CZ()) != null)
                {
                    id = (Guid)node.A(Resources.CZ());
                }
                // The temporary Connector gets Resources.Ez() as its type and the chosen Guid, and
                // a(false) is called on it before enumeration. The recursion ends when it yields
                // no children.
                Connector children = new Connector();
                children.A(Resources.BB(), (object)Resources.Ez());
                children.A(Resources.az(), (object)id);
                children.a(false);
                this.ExportNodes(element, (IEnumerable<DataRow2>)children);
            }
        }

        /// <summary>
        /// Builds the custom command entries of the menu from the ActionList setting. Each
        /// ActionItem gets its own command and CustomCommandInvoker. A separator item starts a new
        /// group that holds it and every following item.
        /// </summary>
        public override void Process(XmlElement element, MenuContainer menu, App.Storage.Xml.Converter<string, CommandContext> factory)
        {
            ActionList actions = (ActionList)Singleton<DataStore>.GetInstance().GetSetting(Resources.eA(), typeof(ActionList));
            // The default actions are added only once. Setting PresetsLoaded and saving the list
            // prevents them from being added again when the user has edited or deleted them.
            if (!actions.PresetsLoaded)
            {
                this.AddDefaultCommands(actions);
                actions.PresetsLoaded = true;
                Singleton<DataStore>.GetInstance().SetSetting(Resources.eA(), (object)actions);
            }
            int index = 0;
            MenuContainer group = null;
            foreach (ActionItem action in actions.Actions)
            {
                CustomCommandInvoker invoker = new CustomCommandInvoker();
                invoker.Owner = this;
                CommandContext command = factory.Invoke(GetName() + Resources.ea() + index);
                SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
                // The command is built before the check, but nothing is added when it yields no
                // device, and the loop stops at once.
                if (selection.Count == 0)
                {
                    break;
                }
                ((CommandValue)command).A(action.Label.Trim());
                command.B(((CommandValue)command).A());
                command.A(action.Icon, (string)null);
                invoker.CommandInfo = action;
                command.A(new CommandContext.RuleHandler(invoker.InvokeCustomCommand));
                // For items a, b (separator) and c: a goes straight into the menu, group G is
                // added to the menu, and b and c go into G.
                if (action.IsSeparator)
                {
                    group = new MenuContainer(menu);
                    menu.A().Add((CommandValue)group);
                }
                if (group != null)
                {
                    group.A().Add((CommandValue)command);
                }
                else
                {
                    menu.A().Add((CommandValue)command);
                }
                // index counts only added commands, which keeps the command ids consecutive.
                index++;
            }
        }

        [CommandAttribute("editcustomcommands")]
        public CommandContext EditCustomCommands(CommandContext command, bool recursive)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count == 0)
            {
                return null;
            }
            ((CommandValue)command).A(Resources.eB());
            command.B(Resources.eB());
            command.A(Resources.eb(), Resources.ap());
            command.A(new CommandContext.RuleHandler(SaveCustomCommands));
            return command;
        }

        /// <summary>
        /// Shows the custom command editor with this command as its Factory, then updates the
        /// toolbar for command.D() whatever the dialog returned.
        /// </summary>
        public bool SaveCustomCommands(CommandContext command, ActionContext tree)
        {
            IFactoryHost editor = (IFactoryHost)Singleton<ConfirmDialog>.GetInstance().A(Resources.eC());
            editor.Factory = command;
            Singleton<ConfirmDialog>.GetInstance().A((object)editor);
            tree.UpdateToolbar(command.D());
            return true;
        }

        /// <summary>
        /// Builds one command line per selected device. A first token pass over the argument
        /// template collects the needed columns. One query then reads those columns for all
        /// devices, and a second pass fills each row into the template. Null means a token could
        /// not be resolved.
        /// </summary>
        public static IList<string> ResolveCommandLines(CommandContext command, ActionItem action)
        {
            ColumnCollector collector = new ColumnCollector();
            List<string> output = new List<string>();
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            ExpressionList deviceIds = new ExpressionList();
            foreach (SelectionItem<bool> item in selection)
            {
                ((StatementCollection<CellText>)deviceIds).Add((CellText)new CellWrapper(item.DeviceId));
            }
            collector.Columns = new List<string>();
            // Resources.ec() is always queried, even when the template never names it.
            collector.Columns.Add(Resources.ec());
            string format = action.Arguments;
            // When the command equals Resources.eD() (by NameComparer), the fixed template
            // Resources.ed() replaces the user's Arguments.
            if (NameComparer.A(action.Command, Resources.eD()))
            {
                format = Resources.ed();
            }
            // This pass only records token names; CollectColumn returns Resources.Bs() for each
            // token, and the text this call returns is not used.
            LicenseState.ReplaceDelimitedTokens(format, '%', '%', new App.Storage.Xml.Converter<string, string>(collector.CollectColumn));
            SelectColumnCollection columns = new SelectColumnCollection();
            foreach (string column in collector.Columns)
            {
                string propertyName = column;
                // Token "ipaddress" becomes NETWORKADAPTER1_IPADDRESS, while a token without a
                // mapping is looked up under its own name.
                if (devicePropertyMapping.ContainsKey(column))
                {
                    propertyName = devicePropertyMapping[column];
                }
                ColumnDefinition property = null;
                if (((DataViewCollection<string, ColumnDefinition>)((DataViewCollection<string, ObjectType>)Singleton<MetadataSchema>.GetInstance()).Find(Resources.Bu()).GetColumns()).ContainsKey(propertyName))
                {
                    property = ((DataViewCollection<string, ColumnDefinition>)((DataViewCollection<string, ObjectType>)Singleton<MetadataSchema>.GetInstance()).Find(Resources.Bu()).GetColumns()).Find(propertyName);
                    // A column whose table IsNotSingle() is rejected, as are names missing from
                    // the object type.
                    if (property.Table != null && ((DataViewCollection<string, TableDefinition>)Singleton<MetadataSchema>.GetInstance().GetTables()).Find(property.Table).IsNotSingle())
                    {
                        property = null;
                    }
                }
                if (property == null)
                {
                    // An unresolved token shows a warning naming it, and null tells
                    // RunCustomCommand to launch nothing.
                    Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(Resources.eE(), new object[] { column }), Resources.ee(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
                bool alreadyAdded = false;
                foreach (SelectColumn existing in (StatementCollection<SelectColumn>)columns)
                {
                    // The alias is the token itself, so two tokens mapping to one column are both
                    // selected. Only a repeated token is skipped.
                    if (existing.Alias == column)
                    {
                        alreadyAdded = true;
                    }
                }
                if (!alreadyAdded)
                {
                    ((StatementCollection<SelectColumn>)columns).Add(new SelectColumn((CellText)new CellName(propertyName), column));
                }
            }
            // Restricts the query to rows whose Resources.Bt() column is among the selected device
            // ids.
            FilterClause filter = new FilterExpression(FilterOperator.In, (CellText)new CellName(Resources.Bt()), (CellValue)deviceIds);
            SelectStatement query = new SelectStatement(columns, new DerivedTable(Resources.Bu()), filter);
            // Each result row yields one line, in the order the query returns them. A device
            // without a row yields no line.
            foreach (DataRow row in ResourceHelper.CurrentSession().QueryTable((CellValue)query).Rows)
            {
                ColumnValueResolver resolver = new ColumnValueResolver();
                resolver.ColumnSet = collector;
                resolver.Row = row;
                string rowFormat = action.Arguments;
                if (NameComparer.A(action.Command, Resources.eD()))
                {
                    rowFormat = Resources.ed();
                }
                string result = LicenseState.ReplaceDelimitedTokens(rowFormat, '%', '%', new App.Storage.Xml.Converter<string, string>(resolver.ResolveColumnValue));
                output.Add(result);
            }
            return output;
        }

        /// <summary>
        /// Either sends a magic packet for each line, when the command equals Resources.eD(), or
        /// starts a process for each line. A failing line does not stop the rest.
        /// </summary>
        public static void RunCustomCommands(ActionItem action, IList<string> commandLines)
        {
            int number = 0;
            foreach (string text in commandLines)
            {
                if (NameComparer.A(action.Command, Resources.eD()))
                {
                    // Each line is split on the characters of Resources.dv(). It needs exactly two
                    // non-empty parts: a MAC address first, then an address for
                    // PrefixedIpAddress.Parse.
                    string[] parts = text.Split(Resources.dv().ToCharArray());
                    try
                    {
                        if (parts.Length == 2 && parts[0].Length > 0 && parts[1].Length > 0)
                        {
                            WakeOnLan.SendMagicPacket(PrefixedIpAddress.Parse(parts[1]), WakeOnLan.ParseMacAddress(parts[0]));
                            // number counts only packets sent without an exception. Bad lines and
                            // parse errors are skipped silently, and continue prevents a process
                            // start.
                            number++;
                        }
                        continue;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                try
                {
                    ProcessStartInfo startInfo;
                    // For Resources.eF() the line itself is the file to start, with Resources.ef()
                    // as the shell verb. Any other command is expanded by DataStore.ExpandPath and
                    // gets the line as its arguments.
                    if (NameComparer.A(action.Command, Resources.eF()))
                    {
                        startInfo = new ProcessStartInfo();
                        startInfo.FileName = text.ToString();
                        startInfo.Verb = Resources.ef();
                    }
                    else
                    {
                        startInfo = new ProcessStartInfo(DataStore.ExpandPath(action.Command), text.ToString());
                    }
                    System.Diagnostics.Process.Start(startInfo);
                }
                catch (Exception exception)
                {
                    // The warning shows the command, the separator, the line and the exception
                    // message, and the loop then moves on to the next line.
                    string content = string.Concat(new string[] { action.Command, Resources.dv(), text, Environment.NewLine, Environment.NewLine, exception.Message });
                    Singleton<ConfirmDialog>.GetInstance().A(content, Resources.ee(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            // The final message reports how many packets were sent, for example 2 when three lines
            // were given and one failed to parse.
            if (NameComparer.A(action.Command, Resources.eD()))
            {
                Singleton<ConfirmDialog>.GetInstance().A(ResourceHelper.FormatText(Resources.eG(), new object[] { number }), Resources.eg(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Connects the menu handler to the two static steps. A null from ResolveCommandLines
        /// launches nothing, yet the handler still returns true.
        /// </summary>
        private bool RunCustomCommand(CommandContext command, ActionContext tree, ActionItem action)
        {
            IList<string> commandLines = ResolveCommandLines(command, action);
            if (commandLines != null)
            {
                RunCustomCommands(action, commandLines);
            }
            return true;
        }

        /// <summary>
        /// Seeds five preset actions in a fixed order. The third has no Arguments, since its
        /// Resources.eD() command makes ResolveCommandLines use the Resources.ed() template.
        /// </summary>
        private void AddDefaultCommands(ActionList actions)
        {
            ActionItem first = new ActionItem();
            first.Label = Resources.eH();
            first.Command = Resources.eh();
            first.Arguments = Resources.eI();
            first.Icon = Resources.ei();
            first.Preset = Resources.eJ();
            actions.Actions.Add(first);
            ActionItem second = new ActionItem();
            second.Label = Resources.ej();
            second.Command = Resources.eK();
            second.Arguments = Resources.ek();
            second.Icon = Resources.eL();
            second.Preset = Resources.el();
            actions.Actions.Add(second);
            ActionItem third = new ActionItem();
            third.Label = Resources.eM();
            third.Command = Resources.eD();
            third.Icon = Resources.em();
            third.Preset = Resources.eN();
            actions.Actions.Add(third);
            ActionItem fourth = new ActionItem();
            fourth.Label = Resources.en();
            fourth.Command = Resources.eO();
            fourth.Arguments = Resources.eo();
            fourth.Icon = Resources.eP();
            fourth.Preset = Resources.ep();
            actions.Actions.Add(fourth);
            ActionItem fifth = new ActionItem();
            fifth.Label = Resources.eQ();
            fifth.Command = Resources.eF();
            fifth.Arguments = Resources.eq();
            fifth.Icon = Resources.Es();
            fifth.Preset = Resources.eR();
            actions.Actions.Add(fifth);
        }

        private static bool IsUserPropertyNode(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.er();
        }

        private static bool IsClassRootNode(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.CT());
        }

        private static bool IsCustomClassFolder(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.Ct());
        }

        /// <summary>
        /// Creates a class under the single node. CreateDeviceClass always returns a Guid with a
        /// value, so the result is true whenever exactly one node is given.
        /// </summary>
        private bool NewDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            if (command.D().Count == 1)
            {
                return this.CreateDeviceClass(command.D()[0], tree).HasValue;
            }
            return false;
        }

        /// <summary>
        /// Used when refreshing after a journal save. It compares Resources.BB() with
        /// Resources.eS().
        /// </summary>
        private static bool IsJournalNode(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.eS();
        }

        /// <summary>
        /// Used when refreshing after a journal delete, with the same Resources.eS() test.
        /// </summary>
        private static bool IsJournalListNode(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.eS();
        }

        private bool HidePackageExecute(CommandContext command, ActionContext tree)
        {
            return this.LinkAssetDocuments(command, tree, true);
        }

        private bool UnhidePackageExecute(CommandContext command, ActionContext tree)
        {
            return this.LinkAssetDocuments(command, tree, false);
        }

        /// <summary>
        /// Returning false for the Resources.Ba() column keeps that column out of LoadWhere. The
        /// other three ExcludeContentColumn predicates apply the same test.
        /// </summary>
        private static bool ExcludeContentColumnForOpen(string column)
        {
            return !NameComparer.A(column, Resources.Ba());
        }

        private static bool ExcludeContentColumnForExport(string column)
        {
            return !NameComparer.A(column, Resources.Ba());
        }

        private static bool ExcludeContentColumnForAdd(string column)
        {
            return !NameComparer.A(column, Resources.Ba());
        }

        private static bool IsDocumentNode(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.EV();
        }

        private static bool ExcludeContentColumnForDelete(string column)
        {
            return !NameComparer.A(column, Resources.Ba());
        }

        private static bool IsAssetRootNode(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.CU());
        }

        private static bool IsDeviceGroupNode(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.Cu());
        }

        private static bool IsArchiveGroupNode(DataRow2 node)
        {
            return (Guid)node.A(Resources.az()) == new Guid(Resources.CV());
        }

        /// <summary>
        /// Per-device entry of a SelectionSet: the device id that serves as its key, its tree node
        /// and name, a group Guid, the matching tree nodes and the selected values of type T.
        /// </summary>
        private class SelectionItem<T>
        {
            public Guid DeviceId;
            public DataRow2 Node;
            public string DeviceName;
            public Guid NodeGuid;
            public bool IsMarked;
            public List<DataRow2> Nodes = new List<DataRow2>();
            public List<T> Values = new List<T>();

            public SelectionItem()
            {
            }
        }

        private partial class SelectionSet<T0> : CloneableKeyedCollection<Guid, SelectionItem<T0>>
        {
            public bool HasError;
            public int SelectedCount;
            public Guid FirstGuid;
            public bool IsLocked;
            public bool HasChanges;
            public IList<Guid> GuidList;

            /// <summary>
            /// Joins the node names with Resources.es(). With more than three items, only the first
            /// non-empty name, Resources.eT() and the last name remain. For A, B, C the result is
            /// A, B and C joined by Resources.es(); for A, B, C, D it is A, Resources.eT() and D.
            /// An empty set gives null.
            /// </summary>
            public string JoinedNames()
            {
                string joined = null;
                string first = null;
                string last = null;
                foreach (SelectionItem<T0> item in this)
                {
                    string name = (string)item.Node.A(Resources.aA());
                    // No separator is added while the joined text is still empty, so a leading
                    // empty name does not produce a leading separator.
                    if (!string.IsNullOrEmpty(joined))
                    {
                        joined += Resources.es();
                    }
                    joined += name;
                    if (string.IsNullOrEmpty(first))
                    {
                        first = name;
                    }
                    last = name;
                }
                if (Count > 3)
                {
                    joined = first + Resources.eT() + last;
                }
                return joined;
            }

            private static Guid GetKey(SelectionItem<T0> item)
            {
                return item.DeviceId;
            }
        }

        /// <summary>
        /// Holds one level's Guid so that its instance method can be used as a Predicate in
        /// FindNodeByPath.
        /// </summary>
        private sealed class NodeIdMatcher
        {
            public Guid NodeId;

            public NodeIdMatcher()
            {
            }

            public bool MatchesNodeId(DataRow2 node)
            {
                return (Guid)node.A(Resources.aK()) == NodeId;
            }
        }

        private sealed class AssetIdMatcher
        {
            public Guid? AssetId;

            public AssetIdMatcher()
            {
            }

            public bool MatchesAssetId(DataRow2 node)
            {
                // object.Equals makes a node without a Resources.aw() value a non-match instead of
                // a failed unboxing.
                return object.Equals(node.A(Resources.aw()), (object)AssetId.Value);
            }
        }

        private sealed class NewClassIdMatcher
        {
            public Guid NewClassId;

            public NewClassIdMatcher()
            {
            }

            public bool MatchesNewClassId(DataRow2 node)
            {
                // Unboxes the node's Resources.dc() value, so it is meant for nodes that carry a
                // class id.
                return (Guid)node.A(Resources.dc()) == NewClassId;
            }
        }

        private sealed class ClassIdsMatcher
        {
            public List<Guid> ClassIds;

            public ClassIdsMatcher()
            {
            }

            public bool MatchesClassIds(DataRow2 node)
            {
                // Unboxes Resources.dc(), like IdListMatcher, and tests membership with
                // List.Contains.
                return ClassIds.Contains((Guid)node.A(Resources.dc()));
            }
        }

        private sealed class IdListMatcher
        {
            public List<Guid> IdList;

            public IdListMatcher()
            {
            }

            public bool MatchesIdList(DataRow2 node)
            {
                return IdList.Contains((Guid)node.A(Resources.dc()));
            }
        }

        private sealed class ColumnCollector
        {
            public List<string> Columns;

            public ColumnCollector()
            {
            }

            /// <summary>
            /// Records each token once, using NameComparer for the comparison, and returns
            /// Resources.Bs() so that the text built in the first pass is not used.
            /// </summary>
            public string CollectColumn(string column)
            {
                bool known = false;
                foreach (string existing in Columns)
                {
                    if (NameComparer.A(existing, column))
                    {
                        known = true;
                    }
                }
                if (!known)
                {
                    Columns.Add(column);
                }
                return Resources.Bs();
            }
        }

        /// <summary>
        /// Binds one ActionItem to a RuleHandler-compatible method, so each menu entry runs its own
        /// action with Owner's RunCustomCommand.
        /// </summary>
        private sealed class CustomCommandInvoker
        {
            public ActionItem CommandInfo;
            public DeviceTreeCommands Owner;

            public CustomCommandInvoker()
            {
            }

            public bool InvokeCustomCommand(CommandContext command, ActionContext tree)
            {
                return Owner.RunCustomCommand(command, tree, CommandInfo);
            }
        }

        private sealed class ColumnValueResolver
        {
            public ColumnCollector ColumnSet;
            public DataRow Row;

            public ColumnValueResolver()
            {
            }

            /// <summary>
            /// Turns one row value into text. DBNull gives Resources.Bs(). The Resources.eu()
            /// column gives the Broadcast() of its first address. Any other IpAddressList gives its
            /// first entry, and every other value uses ToString. An empty address list for
            /// Resources.eu() also gives Resources.Bs().
            /// </summary>
            public string ResolveColumnValue(string column)
            {
                if (Convert.IsDBNull(Row[column]))
                {
                    return Resources.Bs();
                }
                IpAddressList values;
                if (NameComparer.A(column, Resources.eu()))
                {
                    values = (IpAddressList)Row[Resources.eu()];
                    if (values.Count > 0)
                    {
                        return ((object)values[0].Broadcast()).ToString();
                    }
                    return Resources.Bs();
                }
                object value = Row[column];
                values = value as IpAddressList;
                if (values != null && values.Count > 0)
                {
                    return ((object)values[0]).ToString();
                }
                return Row[column].ToString();
            }
        }
    }
}
