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

    using b;
    using c;
    using d;
    using e;
    using App.Explorer;
    using B;
    using D;
    using F;

    public partial class DeviceTreeCommands : CommandBase
    {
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
        public override string GetDescription()
        {
            return Resources.Cw();
        }

        public override void Initialize()
        {
            base.Initialize();
            Dictionary<string, bool> devicePropertiesInUse = new Dictionary<string, bool>();
            foreach (G.GQ prop in (d.dB<string, G.GQ>)((d.dB<string, G.GS>)ServiceLocator<G.Gs>.a()).A(Resources.Bu()).a())
            {
                if (!string.IsNullOrEmpty(prop.b()))
                {
                    devicePropertiesInUse[prop.b()] = true;
                }
            }
            foreach (G.GR prop in (d.dB<string, G.GR>)((d.dB<string, G.GS>)ServiceLocator<G.Gs>.a()).A(Resources.Bu()).B())
            {
                if (!string.IsNullOrEmpty(prop.B()))
                {
                    devicePropertiesInUse[prop.B()] = true;
                }
            }
            SetEditorForm(ServiceLocator<ConfirmDialog>.a().A(ServiceLocator<C.Ci>.a(), (IEnumerable<string>)devicePropertiesInUse.Keys, 16, 16));

            ServiceLocator<Executor>.a().A().A(Resources.CX(), (object)new CellWrapper(true));
            ServiceLocator<Executor>.a().A().A(Resources.Cx(), (object)new CellWrapper(false));
            {
                int n = (int)ServiceLocator<B.Br>.a().A(Resources.CY(), typeof(int));
                if (n == 0) n = 30;
                ServiceLocator<Executor>.a().A().A(Resources.Cy(), (object)new CellWrapper(n));
            }
        }

        public override CommandContext ConfigureCommand(CommandContext command, bool recursive)
        {
            if (command.D()[0].d() == null)
            {
                command.D()[0].a(false);
            }
            bool isLinked = command.D()[0].A(Resources.CZ()) != null;
            string actionId = command.a().ToLower(CultureInfo.InvariantCulture);
            if (actionId == Resources.Cz())
            {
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
                return null;
            }
            command.A(new CommandContext.CommandCallback(ExecuteCommand));
            return command;
        }

        public bool ExecuteCommand(CommandContext command, ActionContext tree)
        {
            string actionId = command.a();
            if (actionId == Resources.Cz() || actionId == Resources.cA())
            {
                DataRow2 parent = command.D()[0];
                if (parent.d() == null)
                {
                    parent.a(false);
                }
                Guid parentId = (Guid)parent.A(Resources.CZ());
                Guid queryId = ServiceLocator<f.fe>.a().A(parentId, (string)null, command.a() == Resources.cA()
                    ? f.fe.fF.Delete
                    : f.fe.fF.Add, (XmlElement)null, default(Guid?));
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
            if (actionId == Resources.ca() || actionId == Resources.cB())
            {
                DataRow2 parent = command.D()[0];
                if (parent.d() == null)
                {
                    parent.a(false);
                }
                Guid parentId = (Guid)parent.A(Resources.CZ());
                bool isFolder = command.a() == Resources.cB();
                Guid newId = ServiceLocator<f.fe>.a().A(parentId, (string)null, isFolder
                    ? f.fe.fF.Folder
                    : f.fe.fF.Query, (XmlElement)null, default(Guid?));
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
            if (actionId == Resources.cb() || actionId == Resources.cC())
            {
                DataRow2 node = command.D()[0];
                Guid nodeId = (Guid)node.A(Resources.az());
                string newName = (string)node.A(Resources.aA());
                if (!string.IsNullOrEmpty(newName))
                {
                    ServiceLocator<f.fe>.a().A(nodeId, newName);
                }
                return true;
            }
            if (actionId == Resources.cc())
            {
                foreach (DataRow2 node in command.D())
                {
                    Guid? nodeId = (Guid?)node.A(Resources.az());
                    if (nodeId.HasValue)
                    {
                        DataTable references = ResourceHelper.A().B((CellValue)FilterFactory.a(Resources.af(), (FilterClause)new FilterExpression(D.DE.Equal, (CellText)new CellName(Resources.aZ()), (CellValue)new CellWrapper(nodeId.Value))));
                        if (references.Rows.Count > 0)
                        {
                            ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.cT(), new object[] { Executor.A(node, Resources.ct()) }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.OK, DialogIcon.Warning);
                            return false;
                        }
                    }
                }
                if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.cU(), new object[] { (object)command.D().Count }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.No)
                {
                    return false;
                }
                List<Guid> queryIds = new List<Guid>();
                foreach (DataRow2 node in command.D())
                {
                    queryIds.Add((Guid)node.A(Resources.az()));
                }
                ServiceLocator<f.fe>.a().A((IEnumerable<Guid>)queryIds);
                tree.Refresh(command.D()[0].D());
                return true;
            }
            if (actionId == Resources.cD())
            {
                string path;
                if (command.D().Count == 1)
                {
                    path = LicenseState.A(ResourceHelper.A((string)command.D()[0].A(Resources.aA()), new object[0]), '_');
                }
                else
                {
                    path = ResourceHelper.A(Resources.cu(), new object[0]);
                }
                if (ServiceLocator<ConfirmDialog>.a().A(ref path, ResourceHelper.A(Resources.cV(), new object[0]), Resources.cv(), true) == DialogResult.OK)
                {
                    XmlDocument document = new XmlDocument();
                    XmlElement root = document.CreateElement(Resources.cW());
                    root.SetAttribute(Resources.cw(), typeof(DeviceTreeCommands).Assembly.GetName().Version.ToString());
                    root.SetAttribute(Resources.cX(), LicenseState.a(DateTime.Now));
                    ExportNodes(root, (IEnumerable<DataRow2>)command.D());
                    document.AppendChild(root);
                    document.Save(path);
                    return true;
                }
                return false;
            }
            if (actionId == Resources.cd())
            {
                string selectedFile = null;
                if (ServiceLocator<ConfirmDialog>.a().A(ref selectedFile, ResourceHelper.A(Resources.cV(), new object[0]), Resources.cv(), false) == DialogResult.OK)
                {
                    try
                    {
                        XmlDocument document = new XmlDocument();
                        document.XmlResolver = null;
                        document.Load(selectedFile);
                        DataRow2 parent = command.D()[0];
                        Guid parentId = (Guid)parent.A(Resources.az());
                        ServiceLocator<f.fe>.a().A(parentId, document);
                        tree.Refresh(parent);
                    }
                    catch (Exception exception)
                    {
                        ServiceLocator<ConfirmDialog>.a().A(exception, ResourceHelper.A(Resources.cx(), new object[0]));
                    }
                    return true;
                }
                return false;
            }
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
            if (command.d() == null || PasteNodes(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.cY());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.CommandCallback(PasteQueryOrFolderExecute));
                return command;
            }
            return null;
        }

        public bool PasteQueryOrFolderExecute(CommandContext command, ActionContext tree)
        {
            return this.PasteNodes(command, tree, false);
        }

        public bool PasteNodes(CommandContext command, ActionContext tree, bool checkOnly)
        {
            DataRow2 target = command.D()[0];
            if (target.A(Resources.az()) == null || command.d().Count == 0)
            {
                return false;
            }
            DataRow2 firstSource = command.d()[0];
            foreach (DataRow2 source in command.d())
            {
                if (source.A(Resources.az()) == null)
                {
                    return false;
                }
                if (!checkOnly)
                {
                    DataRow2 targetParent = target;
                    if ((string)target.A(Resources.BB()) != Resources.cy())
                    {
                        targetParent = target.D();
                    }
                    ServiceLocator<f.fe>.a().A((Guid)source.A(Resources.az()), GetEffectiveId(targetParent), GetEffectiveId(target), command.E());
                }
            }
            if (checkOnly)
            {
                return true;
            }
            DataRow2 sourceParent = FindNodeByPath(firstSource.D());
            if (sourceParent != null)
            {
                tree.Refresh(sourceParent);
            }

            DataRow2 targetFolder = target;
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

        private Guid GetEffectiveId(DataRow2 node)
        {
            Guid? id = (Guid?)node.A(Resources.CZ());
            if (!id.HasValue)
            {
                id = new Guid?((Guid)node.A(Resources.az()));
            }
            return id.Value;
        }

        private DataRow2 FindNodeByPath(DataRow2 node)
        {
            List<Predicate<DataRow2>> predicates = new List<Predicate<DataRow2>>();
            DataRow2 n;
            for (n = node; (object)n != (object)ServiceLocator<Executor>.a().A(); n = n.D())
            {
                NodeIdMatcher matcher = new NodeIdMatcher();
                matcher.NodeId = (Guid)n.A(Resources.aK());
                predicates.Insert(0, new Predicate<DataRow2>(matcher.MatchesNodeId));
            }
            DataRow2 result = ServiceLocator<Executor>.a().A().a((Predicate<DataRow2>)null, predicates.ToArray());
            return result;
        }

        [CommandAttribute("editreporttree")]
        public CommandContext EditReportTree(CommandContext command, bool recursive)
        {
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
                command.A(new CommandContext.CommandCallback(ToggleSelected));
                return command;
            }
            return null;
        }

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
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0 && selection.SelectedCount == 0)
            {
                ((CommandValue)command).A(Resources.Da());
                command.B(Resources.DB());
                command.A(Resources.bu(), Resources.aD());
                command.A(new CommandContext.CommandCallback(DeleteDeviceExecute));
                return command;
            }
            return null;
        }

        public bool DeleteDeviceExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.Db(), new object[] { selection.Count, selection[0].DeviceName }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.No)
                {
                    return false;
                }
                foreach (SelectionItem<bool> item in selection)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        ServiceLocator<F.FQ>.a().A(session.A(), item.DeviceId, false);
                        session.a();
                    }
                }
                this.RefreshNodesByGuids((IEnumerable<Guid>)selection.GuidList, selection.HasChanges, tree);
                tree.Refresh(selection[0].Node.D());
            }
            return true;
        }

        [CommandAttribute("archivedevice")]
        public CommandContext ArchiveDevice(CommandContext command, bool recursive)
        {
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
                if (active > 0 && archived == 0)
                {
                    ((CommandValue)command).A(Resources.Dc());
                    command.B(Resources.DD());
                    command.A(Resources.Dd(), Resources.t());
                    command.A(new CommandContext.CommandCallback(ArchiveDeviceExecute));
                }
                else if (archived > 0 && active == 0)
                {
                    ((CommandValue)command).A(Resources.DE());
                    command.B(Resources.De());
                    command.A(Resources.Dd(), Resources.aD());
                    command.A(new CommandContext.CommandCallback(UnarchiveDeviceExecute));
                    return command;
                }
                return command;
            }
            return null;
        }

        public bool ArchiveDeviceExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.DF(), new object[] { selection.Count, selection[0].DeviceName }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.No)
                {
                    return false;
                }

                Dictionary<Guid, bool> groups = new Dictionary<Guid, bool>();
                foreach (SelectionItem<bool> item in selection)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        G.GJ store = new G.GJ();
                        store.a(session.A(), item.DeviceId);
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

        public bool UnarchiveDeviceExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.Df(), new object[] { selection.Count, selection[0].DeviceName }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.No)
                {
                    return false;
                }

                Dictionary<Guid, bool> groups = new Dictionary<Guid, bool>();
                foreach (SelectionItem<bool> item in selection)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        G.GJ store = new G.GJ();
                        store.B(session.A(), item.DeviceId);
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
            if (command.d() == null || PasteArchiveNodes(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.DG());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.CommandCallback(PasteArchiveExecute));
                return command;
            }
            return null;
        }

        public bool PasteArchiveExecute(CommandContext command, ActionContext tree)
        {
            return this.PasteArchiveNodes(command, tree, false);
        }

        public bool PasteArchiveNodes(CommandContext command, ActionContext tree, bool checkOnly)
        {
            if (command.E())
            {
                return false;
            }
            DataRow2 target = command.D()[0];
            Guid targetId = (Guid)target.A(Resources.az());
            bool unarchive;
            if (targetId != new Guid(Resources.CV()))
            {
                unarchive = true;
            }
            else if (targetId != new Guid(Resources.Cu()))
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
                if (archived != unarchive)
                {
                    return false;
                }
                if (!checkOnly)
                {
                    G.GJ store = new G.GJ();
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        if (unarchive)
                        {
                            store.B(ResourceHelper.A(), deviceId);
                        }
                        else
                        {
                            store.a(ResourceHelper.A(), deviceId);
                        }
                        session.a();
                    }
                    groups[groupId] = true;
                }
            }
            if (!checkOnly)
            {
                this.RefreshNodesByGuids(groups.Keys, true, tree);
                DataRow2 treenode = command.d()[0].D();
                tree.Refresh(treenode);
            }
            return true;
        }

        [CommandAttribute("deletescan")]
        public CommandContext DeleteScan(CommandContext command, bool recursive)
        {
            SelectionSet<DateTime> selection = new SelectionSet<DateTime>(command, Resources.DH());
            if (selection.Count > 0 && selection.SelectedCount > 0)
            {
                ((CommandValue)command).A(Resources.Dh());
                command.B(Resources.DI());
                command.A(Resources.Di(), Resources.aD());
                command.A(new CommandContext.CommandCallback(DeleteScanExecute));
                return command;
            }
            return null;
        }

        public bool DeleteScanExecute(CommandContext command, ActionContext tree)
        {
            SelectionSet<DateTime> selection = new SelectionSet<DateTime>(command, Resources.DH());
            if (selection.Count > 0)
            {
                bool hasCurrentScan = false;
                int count = 0;
                foreach (SelectionItem<DateTime> item in selection)
                {
                    foreach (DataRow2 scan in item.Nodes)
                    {
                        if ((DateTime)scan.A(Resources.DJ()) == f.fc.XH)
                        {
                            hasCurrentScan = true;
                        }
                        count++;
                    }
                }
                if (hasCurrentScan)
                {
                    if (count > 1)
                    {
                        ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.Dj(), new object[] { selection.SelectedCount }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.OK, DialogIcon.Warning, DialogOptions.DefaultButton1);
                        return false;
                    }
                    if (((ICollection<DataRow2>)command.D()[0].D()).Count > 1)
                    {
                        if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.DK(), new object[] { selection.SelectedCount }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.No)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.Dk(), new object[] { selection.SelectedCount }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.OK, DialogIcon.Warning, DialogOptions.DefaultButton1);
                        return false;
                    }
                }
                else if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.DL(), new object[] { selection.SelectedCount }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.No)
                {
                    return false;
                }
                foreach (SelectionItem<DateTime> item in selection)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        ServiceLocator<F.FQ>.a().A(session.A(), item.DeviceId, (IEnumerable<DateTime>)item.Values);
                        session.a();
                    }
                }
                tree.Refresh(selection[0].Nodes[0].D());
            }
            return true;
        }

        [CommandAttribute("removeuserinfo")]
        public CommandContext RemoveUserInfo(CommandContext command, bool recursive)
        {
            ((CommandValue)command).A(Resources.Dl());
            command.B(Resources.DM());
            command.A(Resources.Dm(), Resources.aD());
            command.A(new CommandContext.CommandCallback(RemoveUserInfoExecute));
            return command;
        }

        public bool RemoveUserInfoExecute(CommandContext command, ActionContext tree)
        {
            string firstUser = (string)command.D()[0].A(Resources.Dn());
            if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.DN(), new object[] { command.D().Count, firstUser }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) != DialogResult.Yes)
            {
                return false;
            }
            using (DataSession2 session = new DataSession2(ResourceHelper.A()))
            {
                foreach (DataRow2 item in command.D())
                {
                    string userName = (string)item.A(Resources.Dn());
                    if (userName != null)
                    {
                        ServiceLocator<F.FQ>.a().A(session.A(), userName);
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
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            if (selection.Count > 0 && selection.SelectedCount == 0)
            {
                ((CommandValue)command).A(Resources.Do());
                command.B(Resources.DP());
                command.A(Resources.Dp(), Resources.t());
                command.A(new CommandContext.CommandCallback(EditUserDefinedPropertyExecute));
                return command;
            }
            return null;
        }

        [CommandAttribute("edituserdefinedproperty")]
        public CommandContext EditUserDefinedProperty(CommandContext command, bool recursive)
        {
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount == 1)
            {
                ((CommandValue)command).A(Resources.DQ());
                command.B(Resources.DQ());
                command.A(Resources.Dp(), Resources.ap());
                command.A(new CommandContext.CommandCallback(EditUserDefinedPropertyExecute));
                return command;
            }
            return null;
        }

        public bool EditUserDefinedPropertyExecute(CommandContext command, ActionContext tree)
        {
            G.GJ store = new G.GJ();
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            IBindable editor = (IBindable)ServiceLocator<ConfirmDialog>.a().A(Resources.Dq());
            editor.Name = selection.JoinedNames();
            if (command.a() == Resources.DR())
            {
                DataRow2 node = selection[0].Nodes[0];
                if (node != null)
                {
                    editor.Key = (string)node.A(Resources.Dr());
                    editor.Payload = node.A(Resources.DS());
                }
            }
            if (ServiceLocator<ConfirmDialog>.a().A((object)editor) == DialogResult.OK)
            {
                using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                {
                    foreach (SelectionItem<string> item in selection)
                    {
                        store.A(session.A(), item.DeviceId, editor.Key, editor.Binding, editor.Payload);
                    }
                    session.a();
                }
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
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount >= 1)
            {
                ((CommandValue)command).A(Resources.Ds());
                command.B(Resources.Ds());
                command.A(new CommandContext.CommandCallback(DeleteUserDefinedPropertyExecute));
                return command;
            }
            return null;
        }

        public bool DeleteUserDefinedPropertyExecute(CommandContext command, ActionContext tree)
        {
            G.GJ store = new G.GJ();
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DO());
            if (selection.Count == 1)
            {
                if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.DT(), new object[] { selection[0].Values.Count, selection[0].DeviceName, selection[0].Values[0] }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.Yes)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        foreach (string propertyName in selection[0].Values)
                        {
                            store.A(ResourceHelper.A(), selection[0].DeviceId, propertyName, ResultKind.None, (object)null);
                        }
                        session.a();
                    }
                }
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
                if (((string)node.A(Resources.N())).StartsWith(Resources.Dt()))
                {
                    ((CommandValue)command).A(Resources.DU());
                    command.B(Resources.DU());
                    command.A(Resources.Dp(), Resources.aD());
                    command.A(new CommandContext.CommandCallback(DropPropertyExecute));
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
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount >= 1 && !selection.IsLocked)
            {
                ((CommandValue)command).A(Resources.DV());
                command.B(Resources.DV());
                command.A(Resources.Dv(), Resources.aD());
                command.A(new CommandContext.CommandCallback(DropPropertyExecute));
                return command;
            }
            return null;
        }

        [CommandAttribute("dropscripteduserproperty")]
        public CommandContext DropScriptedUserProperty(CommandContext command, bool recursive)
        {
            SelectionSet<string> selection = new SelectionSet<string>(command, Resources.DW());
            if (selection.Count == 1 && !selection.HasError && selection.SelectedCount >= 1 && !selection.IsLocked)
            {
                ((CommandValue)command).A(Resources.Dw());
                command.B(Resources.Dw());
                command.A(Resources.Dv(), Resources.aD());
                command.A(new CommandContext.CommandCallback(DropPropertyExecute));
                foreach (DataRow2 node in command.D())
                {
                    if ((string)node.A(Resources.N()) == Resources.DX())
                    {
                        command.A(ItemKind.Disabled);
                    }
                }
                return command;
            }
            return null;
        }

        public bool DropPropertyExecute(CommandContext command, ActionContext tree)
        {
            F.Fo kind;
            string column;
            string actionId = command.a();
            if (actionId == Resources.Dx())
            {
                kind = F.Fo.UserDefined;
                column = Resources.DO();
            }
            else if (actionId == Resources.DY())
            {
                kind = F.Fo.Scripted;
                column = Resources.Du();
            }
            else if (actionId == Resources.Dy())
            {
                kind = F.Fo.ScriptedUser;
                column = Resources.DW();
            }
            else
            {
                throw new Exception(Resources.DZ());
            }
            G.GJ store = new G.GJ();
            SelectionSet<string> selection = new SelectionSet<string>(command, column);
            if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.Dz(), new object[] { command.D().Count }), ResourceHelper.A(Resources.dA(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.No)
            {
                return false;
            }
            foreach (string propertyName in selection[0].Values)
            {
                store.a(ResourceHelper.A(), kind, propertyName);
            }
            tree.Refresh(selection[0].Nodes[0].D());
            return true;
        }

        [CommandAttribute("setdeviceclass")]
        public CommandContext SetDeviceClass(CommandContext command, bool recursive)
        {
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                ((CommandValue)command).A(Resources.da());
                command.B(Resources.da());
                command.A(Resources.dB(), Resources.ap());
                command.A(new CommandContext.CommandCallback(SetDeviceClassExecute));
                return command;
            }
            return null;
        }

        public bool SetDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            G.GJ store = new G.GJ();
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                IIdentifiable picker = (IIdentifiable)ServiceLocator<ConfirmDialog>.a().A(Resources.db());
                picker.Label = selection.JoinedNames();
                picker.Id = selection.FirstGuid;
                DialogResult result = ServiceLocator<ConfirmDialog>.a().A((object)picker);
                if (result == DialogResult.OK)
                {
                    Guid deviceClassGuid = picker.Id;
                    DataRow2 devParent = selection[0].Node.D();
                    if (picker.IsActive)
                    {
                        DataRow2 classFolder = ServiceLocator<Executor>.a().A().A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsClassRootNode), new Predicate<DataRow2>(IsCustomClassFolder) })[0];
                        deviceClassGuid = this.CreateDeviceClass(classFolder, tree).Value;
                    }
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        foreach (SelectionItem<bool> item in selection)
                        {
                            store.A(ResourceHelper.A(), item.DeviceId, deviceClassGuid);
                        }
                        session.a();
                    }
                    if (picker.IsActive)
                    {
                        IList<Guid> guidList = new List<Guid>(selection.GuidList);
                        guidList.Add(deviceClassGuid);
                        this.RefreshNodesByGuids(guidList, false, tree);
                    }
                    else
                    {
                        IList<Guid> deviceClassGuids = new List<Guid>(selection.GuidList);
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
            if (command.d() == null || this.PasteDeviceClassNodes(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.dC());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.CommandCallback(PasteDeviceInClassExecute));
                return command;
            }
            return null;
        }

        public bool PasteDeviceInClassExecute(CommandContext command, ActionContext tree)
        {
            return this.PasteDeviceClassNodes(command, tree, false);
        }

        public bool PasteDeviceClassNodes(CommandContext command, ActionContext tree, bool checkOnly)
        {
            if (command.E())
            {
                return false;
            }
            DataRow2 target = command.D()[0];
            Guid classId;
            if (target.A(Resources.dc()) != null)
            {
                classId = (Guid)target.A(Resources.dc());
            }
            else
            {
                return false;
            }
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
                if (archived != archiveTarget)
                {
                    return false;
                }
                if (!checkOnly)
                {
                    G.GJ store = new G.GJ();
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        store.A(ResourceHelper.A(), deviceId, classId);
                        session.a();
                    }
                    groups[groupId] = true;
                }
            }
            if (!checkOnly)
            {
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
                command.A(new CommandContext.CommandCallback(EditDeviceClassExecute));
                return command;
            }
            return null;
        }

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
            if (command.D().Count == 1)
            {
                ((CommandValue)command).A(Resources.dF());
                command.B(Resources.dF());
                command.A(Resources.dB(), Resources.t());
                command.A(new CommandContext.CommandCallback(NewDeviceClassExecute));
                command.A(ItemKind.Normal);
                return command;
            }
            return null;
        }

        public Guid? CreateDeviceClass(DataRow2 parent, ActionContext tree)
        {
            NewClassIdMatcher matcher = new NewClassIdMatcher();
            matcher.NewClassId = Guid.NewGuid();
            using (DataSession2 session = new DataSession2(ResourceHelper.A()))
            {
                G.GJ store = new G.GJ();
                store.A(session.A(), matcher.NewClassId, Resources.df(), ResourceHelper.A(Resources.dG(), new object[0]), ResourceHelper.A(Resources.dg(), new object[0]), Resources.dH(), Resources.dH(), default(int?));
                session.a();
            }
            RefreshDeviceClasses(tree);
            if (parent != null)
            {
                DataRow2 created = parent.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(matcher.MatchesNewClassId) })[0];
                created.A(Resources.cP(), (object)Resources.de());
                tree.Refresh(created);
            }
            return new Guid?(matcher.NewClassId);
        }

        public static void RefreshDeviceClasses(ActionContext tree)
        {
            List<DataRow2> nodes = new List<DataRow2>();
            CollectNodesById(ServiceLocator<Executor>.a().A(), new Guid(Resources.Cu()), nodes);
            foreach (DataRow2 p in nodes)
            {
                tree.Refresh(p, RefreshMode.Children);
            }
        }

        [CommandAttribute("deletedeviceclass")]
        public CommandContext DeleteDeviceClass(CommandContext command, bool recursive)
        {
            if (command.D().Count == 1 && command.D()[0].A(Resources.dc()) != null)
            {
                DataRow2 o = command.D()[0];
                Guid classId = (Guid)o.A(Resources.dc());
                foreach (KeyValuePair<string, Guid> pair in f.fc.Xh)
                {
                    if (pair.Value == classId)
                    {
                        command.A(ItemKind.Disabled);
                    }
                }
                ((CommandValue)command).A(Resources.dh());
                command.B(Resources.dh());
                command.A(Resources.dB(), Resources.aD());
                command.A(new CommandContext.CommandCallback(DeleteDeviceClassExecute));
                return command;
            }
            return null;
        }

        public bool DeleteDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            if (command.D().Count == 1 && command.D()[0].A(Resources.dc()) != null)
            {
                DataRow2 p = command.D()[0];
                Guid classId = (Guid)p.A(Resources.dc());
                DataSession dataSession = ResourceHelper.A();
                DataTable members = dataSession.B((CellValue)new c.cK(new c.cl(new string[] { Resources.BV() }), new c.cm(Resources.Bu()), (FilterClause)new FilterExpression(D.DE.Equal, (CellText)new CellName(Resources.BU()), (CellValue)new CellWrapper(classId))));
                if (members.Rows.Count > 0)
                {
                    ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.dI(), new object[] { members.Rows.Count }), ResourceHelper.A(Resources.di(), new object[0]), DialogFlags.OK, DialogIcon.Warning);
                    return true;
                }
                if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.dJ(), new object[0]), ResourceHelper.A(Resources.di(), new object[0]), DialogFlags.YesNo, DialogIcon.Question) == DialogResult.No)
                {
                    return false;
                }
                using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                {
                    G.GJ store = new G.GJ();
                    store.A(session.A(), classId);
                    session.a();
                }
                RefreshDeviceClasses(tree);
                tree.Select(p.D());
            }
            return true;
        }

        [CommandAttribute("pastedeviceclass")]
        public CommandContext PasteDeviceClass(CommandContext command, bool recursive)
        {
            if (command.d() == null || this.PasteDeviceClassItems(command, null, true))
            {
                ((CommandValue)command).A(Resources.aI());
                command.B(Resources.dj());
                command.A(Resources.aJ(), Resources.aD());
                command.A(new CommandContext.CommandCallback(PasteDeviceClassExecute));
                return command;
            }
            return null;
        }

        public bool PasteDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            return this.PasteDeviceClassItems(command, tree, false);
        }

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
            G.GJ store = new G.GJ();
            foreach (DataRow2 source in command.d())
            {
                if (source.A(Resources.dc()) == null)
                {
                    return false;
                }
                if (!checkOnly)
                {
                    using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                    {
                        store.a(session.A(), (Guid)source.A(Resources.dc()), parentClassId);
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
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            if (selection.Count > 0)
            {
                ((CommandValue)command).A(Resources.dk());
                command.B(Resources.dk());
                command.A(Resources.dL(), Resources.t());
                command.A(new CommandContext.CommandCallback(SaveJournalEntry));
                return command;
            }
            return null;
        }

        [CommandAttribute("editjournalentry")]
        public CommandContext EditJournalEntry(CommandContext command, bool recursive)
        {
            SelectionSet<Guid> selection = new SelectionSet<Guid>(command, Resources.dl());
            if (selection.Count == 1 && selection.SelectedCount == 1 && !selection.HasError)
            {
                ((CommandValue)command).A(Resources.dM());
                command.B(Resources.dM());
                command.A(Resources.dL(), Resources.ap());
                command.A(new CommandContext.CommandCallback(SaveJournalEntry));
                return command;
            }
            return null;
        }

        public bool SaveJournalEntry(CommandContext command, ActionContext tree)
        {
            bool isEdit = command.a() == Resources.dm();
            G.GJ store = new G.GJ();
            SelectionSet<Guid> arguments = new SelectionSet<Guid>(command, Resources.dl());
            Guid entryId = Guid.Empty;
            IDated editor = (IDated)ServiceLocator<ConfirmDialog>.a().A(Resources.dN());
            foreach (SelectionItem<Guid> item in arguments)
            {
                if (isEdit)
                {
                    if (arguments.Count != 1)
                    {
                        throw new Exception(Resources.dn());
                    }
                    if (item.Values.Count != 1)
                    {
                        throw new Exception(Resources.dO());
                    }
                    entryId = item.Values[0];
                    c.cK query = new c.cK(new c.cl(new string[] { Resources.@do(), Resources.dP(), Resources.dp() }), new c.cm(Resources.Bu()), (FilterClause)new FilterExpression(D.DE.Equal, (CellText)new D.DC(D.Db.Identifier, (CellText)new CellName(Resources.dP())), (CellValue)new CellWrapper(entryId)));
                    DataTable entries = ResourceHelper.A().B((CellValue)query);
                    if (entries.Rows.Count == 0)
                    {
                        return true;
                    }
                    DataRow row = entries.Rows[0];
                    editor.Created = (DateTime)row[Resources.dP()];
                    editor.Note = LicenseState.A(row[Resources.@do()]);
                    editor.Expires = row[Resources.dp()] as DateTime?;
                }
                else
                {
                    editor.Created = DateTime.Now;
                    entryId = Guid.NewGuid();
                }
            }
            editor.Title = arguments.JoinedNames();
            if (ServiceLocator<ConfirmDialog>.a().A((object)editor) == DialogResult.OK)
            {
                foreach (SelectionItem<Guid> item in arguments)
                {
                    store.A(ResourceHelper.A(), item.DeviceId, entryId, editor.Created, editor.Note, editor.Expires);
                }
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
            if (selection.HasError || selection.Count == 0)
            {
                return null;
            }
            ((CommandValue)command).A(Resources.dQ());
            command.B(Resources.dQ());
            command.A(Resources.dL(), Resources.aD());
            command.A(new CommandContext.CommandCallback(DeleteJournalEntryExecute));
            return command;
        }

        public bool DeleteJournalEntryExecute(CommandContext command, ActionContext tree)
        {
            G.GJ store = new G.GJ();
            SelectionSet<Guid> selection = new SelectionSet<Guid>(command, Resources.dl());
            if (selection.Count == 0)
            {
                return true;
            }
            if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.dq(), new object[] { selection.SelectedCount }), ResourceHelper.A(Resources.dR(), new object[0]), DialogFlags.YesNo, DialogIcon.Question) == DialogResult.No)
            {
                return false;
            }
            foreach (SelectionItem<Guid> item in selection)
            {
                foreach (Guid entryId in item.Values)
                {
                    store.B(ResourceHelper.A(), item.DeviceId, entryId);
                }
            }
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
            command.A(new CommandContext.CommandCallback(UpdateUninstalledDevices));
            command.A(command.D()[0].A(Resources.CX()) != null ? ItemKind.Checked : ItemKind.Normal);
            return command;
        }

        public bool UpdateUninstalledDevices(CommandContext command, ActionContext tree)
        {
            bool showing = command.D()[0].A(Resources.CX()) != null;
            foreach (DataRow2 node in command.D())
            {
                string filter = (string)node.A(Resources.dt());
                string caption = (string)node.A(Resources.dU());
                if (filter == null)
                {
                    filter = (string)node.A(Resources.du());
                    caption = (string)node.A(Resources.aA());
                    node.A(Resources.dt(), (object)(filter ?? Resources.Bs()));
                    node.A(Resources.dU(), (object)caption);
                }
                if (!showing)
                {
                    filter = (string.IsNullOrEmpty(filter) ? Resources.T() : filter) + Resources.dV();
                    caption = ResourceHelper.A(caption, new object[0]) + Resources.dv() + ResourceHelper.A(Resources.dW(), new object[0]);
                    node.A(Resources.CX(), (object)new CellWrapper(showing));
                }
                else
                {
                    node.a(Resources.CX());
                }
                node.A(Resources.du(), (object)(string.IsNullOrEmpty(filter) ? null : filter));
                node.A(Resources.aA(), (object)caption);
                tree.Refresh(node, RefreshMode.Children | RefreshMode.Self | RefreshMode.Columns);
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
            command.A(new CommandContext.CommandCallback(UpdateHiddenPackages));
            command.A(command.D()[0].A(Resources.Cx()) != null ? ItemKind.Checked : ItemKind.Normal);
            return command;
        }

        public bool UpdateHiddenPackages(CommandContext command, ActionContext tree)
        {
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
                tree.Refresh(node, RefreshMode.Children | RefreshMode.Self | RefreshMode.Columns);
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
            bool hasVisible = false;
            foreach (DataRow2 node in command.D())
            {
                if (!LicenseState.B((object)node.A(Resources.dZ())))
                {
                    hasVisible = true;
                }
            }
            if (hasVisible)
            {
                ((CommandValue)command).A(Resources.dz());
                command.B(Resources.EA());
                command.A(Resources.dx(), Resources.cJ());
                command.A(new CommandContext.CommandCallback(HidePackageExecute));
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
            bool hasHidden = false;
            foreach (DataRow2 node in command.D())
            {
                if (LicenseState.B((object)node.A(Resources.dZ())))
                {
                    hasHidden = true;
                }
            }
            if (hasHidden)
            {
                ((CommandValue)command).A(Resources.Ea());
                command.B(Resources.EB());
                command.A(Resources.dx(), Resources.cJ());
                command.A(new CommandContext.CommandCallback(UnhidePackageExecute));
                return command;
            }
            return null;
        }

        public bool LinkAssetDocuments(CommandContext command, ActionContext tree, bool add)
        {
            Guid ownerId = (Guid)command.D()[0].A(Resources.v());
            c.cr ids = new c.cr();
            Dictionary<Guid, bool> pending = new Dictionary<Guid, bool>();
            foreach (DataRow2 node in command.D())
            {
                Guid id = (Guid)node.A(Resources.q());
                ((ResultCollection<CellText>)ids).Add((CellText)new CellWrapper(id));
                if (!pending.ContainsKey(id))
                {
                    pending.Add(id, true);
                }
            }
            using (DataSession2 session = new DataSession2(ResourceHelper.A()))
            {
                DataTable table = session.A().B((CellValue)FilterFactory.a(Resources.Eb(), (FilterClause)new D.Df(D.DF.And, (FilterClause)new FilterExpression(D.DE.Equal, (CellText)new CellName(Resources.aZ()), (CellValue)new CellWrapper(ownerId)), (FilterClause)new FilterExpression(D.DE.In, (CellText)new CellName(Resources.EC()), (CellValue)ids))));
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
                session.A().a(table);
                session.a();
            }
            if (command.D().Count == 1)
            {
                tree.Refresh(command.D()[0], RefreshMode.Self);
            }
            SelectionHelper.A<Guid>((IEnumerable<DataRow2>)command.D(), Resources.q(), tree);
            return true;
        }

        [CommandAttribute("newasset")]
        public CommandContext NewAsset(CommandContext command, bool recursive)
        {
            if (command.D().Count != 1)
            {
                return null;
            }
            DataRow2 node = command.D()[0];
            Guid classId = (Guid)node.A(Resources.dc());
            foreach (KeyValuePair<string, Guid> pair in f.fc.Xh)
            {
                if (pair.Value == classId)
                {
                    command.A(ItemKind.Disabled);
                }
            }
            ((CommandValue)command).A(Resources.Ec());
            command.B(Resources.ED());
            command.A(Resources.dH(), Resources.t());
            command.A(new CommandContext.CommandCallback(CreateAssetExecute));
            return command;
        }

        public bool CreateAssetExecute(CommandContext command, ActionContext tree)
        {
            DataRow2 node = command.D()[0];
            Guid classId = (Guid)node.A(Resources.dc());
            F.Fr data = new F.Fr();
            data.A(Resources.bu(), Resources.N(), 1, ResourceHelper.A(Resources.Ec(), new object[0]));
            data.A(Resources.Ed(), Resources.EE(), 1, f.fM.xs);
            data.A(Resources.Ed(), Resources.Ee(), 1, Resources.EF());
            data.A(Resources.Ed(), Resources.Ef(), 1, Resources.EG());
            data.A(Resources.Ed(), Resources.Eg(), 1, DateTime.Now.Date.ToString(Resources.EH()));
            data.A(Resources.Ed(), Resources.Eh(), 1, GetType().Assembly.GetName().Version.ToString());
            data.A(Resources.Ed(), Resources.CJ(), 1, Resources.EI());
            data.A(Resources.Ei(), Resources.EJ(), 1, classId.ToString());
            data.A(Resources.bu(), Resources.CI(), 1, Guid.NewGuid().ToString());
            f.fP import = new f.fP((f.fO)null);
            import.DataSet = data;
            F.Fp result = ServiceLocator<F.FQ>.a().A(import);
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
                command.A(new CommandContext.CommandCallback(EditAssetExecute));
                return command;
            }
            return null;
        }

        public bool EditAssetExecute(CommandContext command, ActionContext tree)
        {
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
                command.A(new CommandContext.CommandCallback(DuplicateAssetExecute));
                return command;
            }
            return null;
        }

        public bool DuplicateAssetExecute(CommandContext command, ActionContext tree)
        {
            AssetIdMatcher matcher = new AssetIdMatcher();
            DataRow2 first = command.D()[0];
            tree.Select(first.D());
            matcher.AssetId = default(Guid?);
            foreach (DataRow2 node in command.D())
            {
                Guid assetId = (Guid)node.A(Resources.aw());
                string name = (string)node.A(Resources.En());
                using (DataSession2 session = new DataSession2(ResourceHelper.A()))
                {
                    Guid copyId = ServiceLocator<F.FQ>.a().A(ResourceHelper.A(), assetId, name + Resources.BT() + ResourceHelper.A(Resources.EO(), new object[0]), DateTime.Now.Date);
                    session.a();
                    if (!matcher.AssetId.HasValue)
                    {
                        matcher.AssetId = new Guid?(copyId);
                    }
                }
            }
            tree.Refresh(first.D());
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
            command.A(new CommandContext.CommandCallback(OpenDocumentExecute));
            return command;
        }

        public bool OpenDocumentExecute(CommandContext command, ActionContext tree)
        {
            DataRow2 node = command.D()[0];
            Guid ownerId = (Guid)node.A(Resources.ah());
            CommandCollection documents = new CommandCollection(ResourceHelper.A());
            ((DataTable2<Guid, CommandItem>)documents).A(Resources.ah(), (object)ownerId, new Predicate<string>(ExcludeContentColumnForOpen));
            ((DataTable2<Guid, CommandItem>)documents).A((Guid)node.A(Resources.CI())).E();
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
            command.A(new CommandContext.CommandCallback(ExportDocumentExecute));
            if (LicenseState.B((object)node.A(Resources.Eq())))
            {
                command.A(ItemKind.Disabled);
            }
            return command;
        }

        public bool ExportDocumentExecute(CommandContext command, ActionContext tree)
        {
            DataRow2 node = command.D()[0];
            Guid ownerId = (Guid)node.A(Resources.ah());
            CommandCollection documents = new CommandCollection(ResourceHelper.A());
            ((DataTable2<Guid, CommandItem>)documents).A(Resources.ah(), (object)ownerId, new Predicate<string>(ExcludeContentColumnForExport));
            CommandItem document = ((DataTable2<Guid, CommandItem>)documents).A((Guid)node.A(Resources.CI()));
            using (ServiceLocator<ConfirmDialog>.a().a())
            {
                document.A(ResourceHelper.A());
            }
            string path = document.B() + document.b();
            if (ServiceLocator<ConfirmDialog>.a().A(ref path, Resources.ER(), (string)null, true) == DialogResult.OK)
            {
                try
                {
                    using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        stream.Write(document.D(), 0, document.D().Length);
                    }
                }
                catch (Exception exception)
                {
                    ServiceLocator<ConfirmDialog>.a().A(exception, Resources.BL());
                }
            }
            document.d();
            return true;
        }

        [CommandAttribute("adddocumentlink")]
        public CommandContext AddDocumentLink(CommandContext command, bool recursive)
        {
            ((CommandValue)command).A(Resources.Er());
            command.B(Resources.ES());
            command.A(Resources.Es(), Resources.t());
            command.A(new CommandContext.CommandCallback(AddDocumentExecute));
            return command;
        }

        [CommandAttribute("adddocument")]
        public CommandContext AddDocument(CommandContext command, bool recursive)
        {
            ((CommandValue)command).A(Resources.ET());
            command.B(Resources.Et());
            command.A(Resources.T(), Resources.t());
            command.A(new CommandContext.CommandCallback(AddDocumentExecute));
            return command;
        }

        public bool AddDocumentExecute(CommandContext command, ActionContext tree)
        {
            CommandCollection documents = new CommandCollection(ResourceHelper.A());
            ((DataTable2<Guid, CommandItem>)documents).A(Resources.ah(), (object)Guid.Empty, new Predicate<string>(ExcludeContentColumnForAdd));
            bool isLink = command.a() == Resources.EU();
            string path = Resources.Bs();
            string link = Resources.Bs();
            DialogResult result;
            if (isLink)
            {
                INamedValue input = (INamedValue)ServiceLocator<ConfirmDialog>.a().A(Resources.Eu());
                result = ServiceLocator<ConfirmDialog>.a().A((object)input);
                link = input.Name;
            }
            else
            {
                result = ServiceLocator<ConfirmDialog>.a().A(ref path, Resources.ER(), (string)null, false);
            }
            if (result == DialogResult.OK)
            {
                DataRow2 firstTarget = null;
                bool missingDocumentsNode = false;
                foreach (DataRow2 node in command.D())
                {
                    DataRow2 documentsNode;
                    DataRow2 owner;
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
                        documentsNode = node;
                        owner = node;
                        missingDocumentsNode = true;
                    }
                    if (firstTarget == null)
                    {
                        firstTarget = documentsNode;
                    }
                    Guid ownerId = (Guid)owner.A(Resources.aK());
                    CommandItem document = CommandItem.A(isLink ? link : path, isLink, ownerId);
                    if (document != null)
                    {
                        ((Collection<CommandItem>)documents).Add(document);
                        ((DataTable2<Guid, CommandItem>)documents).C();
                        document.d();
                        GC.Collect();
                    }
                }
                if (command.D().Count == 1 && !missingDocumentsNode)
                {
                    tree.Refresh(firstTarget);
                    tree.Select(firstTarget);
                }
                else
                {
                    ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(isLink ? Resources.EW() : Resources.Ev(), new object[] { command.D().Count }), ResourceHelper.A(Resources.Ew(), new object[0]), DialogFlags.OK, DialogIcon.Information);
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
            command.A(new CommandContext.CommandCallback(DeleteDocumentExecute));
            return command;
        }

        public bool DeleteDocumentExecute(CommandContext command, ActionContext tree)
        {
            if (command.D().Count > 0)
            {
                if (ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.Ex(), new object[] { command.D().Count }), ResourceHelper.A(Resources.aE(), new object[0]), DialogFlags.YesNo, DialogIcon.Question, DialogOptions.DefaultButton2) == DialogResult.Yes)
                {
                    CommandCollection documents = new CommandCollection(ResourceHelper.A());
                    ((DataTable2<Guid, CommandItem>)documents).A(Resources.ah(), (object)(Guid)command.D()[0].A(Resources.ah()), new Predicate<string>(ExcludeContentColumnForDelete));
                    using (ServiceLocator<ConfirmDialog>.a().a())
                    {
                        foreach (DataRow2 node in command.D())
                        {
                            CommandItem document = ((DataTable2<Guid, CommandItem>)documents).A((Guid)node.A(Resources.CI()));
                            ((Collection<CommandItem>)documents).Remove(document);
                        }
                        ((DataTable2<Guid, CommandItem>)documents).C();
                    }
                }
            }
            tree.Refresh(command.D()[0].D(), RefreshMode.Children);
            return true;
        }

        private static void CollectNodesById(DataRow2 node, Guid id, IList<DataRow2> result)
        {
            foreach (DataRow2 child in (IEnumerable<DataRow2>)node)
            {
                if (child.A() && child.B())
                {
                    CollectNodesById(child, id, result);
                }
            }
            object value = node.A(Resources.az());
            if (value != null && (Guid)value == id)
            {
                result.Add(node);
            }
        }

        public void RefreshNodesByGuids(IEnumerable<Guid> ids, bool includeArchive, ActionContext tree)
        {
            IdListMatcher matcher = new IdListMatcher();
            matcher.IdList = new List<Guid>(ids);
            DataRow2 root = ServiceLocator<Executor>.a().A();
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
                    if (group.A())
                    {
                        if (tree.IsExpandedOnce(group))
                        {
                            IList<DataRow2> matches = group.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(matcher.MatchesIdList) });
                            foreach (DataRow2 match in matches)
                            {
                                tree.Refresh(match, RefreshMode.Children);
                            }
                            SelectionHelper.A<Guid>((IEnumerable<DataRow2>)matches, Resources.dc(), tree);
                        }
                        else
                        {
                            group.F();
                        }
                    }
                }
            }
        }

        public void RefreshExpandedNodes(IEnumerable<Guid> ids, bool refreshArchive, ActionContext tree)
        {
            ClassIdsMatcher matcher = new ClassIdsMatcher();
            matcher.ClassIds = new List<Guid>(ids);
            DataRow2 assetRoot = ServiceLocator<Executor>.a().A().A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsAssetRootNode) })[0];
            DataRow2 devices = assetRoot.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsDeviceGroupNode) })[0];
            DataRow2 archive = assetRoot.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(IsArchiveGroupNode) })[0];
            if (tree.IsExpandedOnce(devices))
            {
                IList<DataRow2> matches = devices.A((Predicate<DataRow2>)null, new Predicate<DataRow2>[] { new Predicate<DataRow2>(matcher.MatchesClassIds) });
                foreach (DataRow2 match in matches)
                {
                    tree.Refresh(match, RefreshMode.Children);
                }
                SelectionHelper.A<Guid>((IEnumerable<DataRow2>)matches, Resources.dc(), tree);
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

        private void ExportNodes(XmlElement parent, IEnumerable<DataRow2> nodes)
        {
            foreach (DataRow2 node in nodes)
            {
                node.a(false);
                string nodeType = (string)node.A(Resources.BB());
                bool hasCustomColumns = false;
                foreach (F.FG column in node.d().B())
                {
                    if (!column.B())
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
                if (nodeType.StartsWith(Resources.cZ()))
                {
                    node.d().A(element);
                    parent.AppendChild(element);
                }
                else
                {
                    element.SetAttribute(Resources.BB(), nodeType);
                }
                parent.AppendChild(element);
                Guid id = (Guid)node.A(Resources.az());
                if (node.A(Resources.CZ()) != null)
                {
                    id = (Guid)node.A(Resources.CZ());
                }
                Connector children = new Connector();
                children.A(Resources.BB(), (object)Resources.Ez());
                children.A(Resources.az(), (object)id);
                children.a(false);
                this.ExportNodes(element, (IEnumerable<DataRow2>)children);
            }
        }

        public override void BuildCustomCommands(XmlElement element, MenuContainer menu, EntryCallback<string, CommandContext> factory)
        {
            ActionList actions = (ActionList)ServiceLocator<B.Br>.a().A(Resources.eA(), typeof(ActionList));
            if (!actions.PresetsLoaded)
            {
                this.AddDefaultCommands(actions);
                actions.PresetsLoaded = true;
                ServiceLocator<B.Br>.a().A(Resources.eA(), (object)actions);
            }
            int index = 0;
            MenuContainer group = null;
            foreach (ActionItem action in actions.Actions)
            {
                CustomCommandInvoker invoker = new CustomCommandInvoker();
                invoker.Owner = this;
                CommandContext command = factory.Invoke(GetDescription() + Resources.ea() + index);
                SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
                if (selection.Count == 0)
                {
                    break;
                }
                ((CommandValue)command).A(action.Label.Trim());
                command.B(((CommandValue)command).A());
                command.A(action.Icon, (string)null);
                invoker.CommandInfo = action;
                command.A(new CommandContext.CommandCallback(invoker.InvokeCustomCommand));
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
            command.A(new CommandContext.CommandCallback(SaveCustomCommands));
            return command;
        }

        public bool SaveCustomCommands(CommandContext command, ActionContext tree)
        {
            IFactoryHost editor = (IFactoryHost)ServiceLocator<ConfirmDialog>.a().A(Resources.eC());
            editor.Factory = command;
            ServiceLocator<ConfirmDialog>.a().A((object)editor);
            tree.UpdateToolbar(command.D());
            return true;
        }

        public static IList<string> ResolveCommandLines(CommandContext command, ActionItem action)
        {
            ColumnCollector collector = new ColumnCollector();
            List<string> output = new List<string>();
            SelectionSet<bool> selection = new SelectionSet<bool>(command, null);
            c.cr deviceIds = new c.cr();
            foreach (SelectionItem<bool> item in selection)
            {
                ((ResultCollection<CellText>)deviceIds).Add((CellText)new CellWrapper(item.DeviceId));
            }
            collector.Columns = new List<string>();
            collector.Columns.Add(Resources.ec());
            string format = action.Arguments;
            if (B.BQ.A(action.Command, Resources.eD()))
            {
                format = Resources.ed();
            }
            LicenseState.A(format, '%', '%', new EntryCallback<string, string>(collector.CollectColumn));
            c.cl columns = new c.cl();
            foreach (string column in collector.Columns)
            {
                string propertyName = column;
                if (devicePropertyMapping.ContainsKey(column))
                {
                    propertyName = devicePropertyMapping[column];
                }
                G.GQ property = null;
                if (((d.dB<string, G.GQ>)((d.dB<string, G.GS>)ServiceLocator<G.Gs>.a()).A(Resources.Bu()).a()).a(propertyName))
                {
                    property = ((d.dB<string, G.GQ>)((d.dB<string, G.GS>)ServiceLocator<G.Gs>.a()).A(Resources.Bu()).a()).A(propertyName);
                    if (property.E() != null && ((d.dB<string, G.GP>)ServiceLocator<G.Gs>.a().d()).A(property.E()).b())
                    {
                        property = null;
                    }
                }
                if (property == null)
                {
                    ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.eE(), new object[] { column }), Resources.ee(), DialogFlags.OK, DialogIcon.Warning);
                    return null;
                }
                bool alreadyAdded = false;
                foreach (c.cL existing in (ResultCollection<c.cL>)columns)
                {
                    if (existing.Alias == column)
                    {
                        alreadyAdded = true;
                    }
                }
                if (!alreadyAdded)
                {
                    ((ResultCollection<c.cL>)columns).Add(new c.cL((CellText)new CellName(propertyName), column));
                }
            }
            FilterClause filter = new FilterExpression(D.DE.In, (CellText)new CellName(Resources.Bt()), (CellValue)deviceIds);
            c.cK query = new c.cK(columns, new c.cm(Resources.Bu()), filter);
            foreach (DataRow row in ResourceHelper.A().B((CellValue)query).Rows)
            {
                ColumnValueResolver resolver = new ColumnValueResolver();
                resolver.ColumnSet = collector;
                resolver.Row = row;
                string rowFormat = action.Arguments;
                if (B.BQ.A(action.Command, Resources.eD()))
                {
                    rowFormat = Resources.ed();
                }
                string result = LicenseState.A(rowFormat, '%', '%', new EntryCallback<string, string>(resolver.ResolveColumnValue));
                output.Add(result);
            }
            return output;
        }

        public static void RunCustomCommands(ActionItem action, IList<string> commandLines)
        {
            int number = 0;
            foreach (string text in commandLines)
            {
                if (B.BQ.A(action.Command, Resources.eD()))
                {
                    string[] parts = text.Split(Resources.dv().ToCharArray());
                    try
                    {
                        if (parts.Length == 2 && parts[0].Length > 0 && parts[1].Length > 0)
                        {
                            G.GT.A(d.df.A(parts[1]), G.GT.A(parts[0]));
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
                    if (B.BQ.A(action.Command, Resources.eF()))
                    {
                        startInfo = new ProcessStartInfo();
                        startInfo.FileName = text.ToString();
                        startInfo.Verb = Resources.ef();
                    }
                    else
                    {
                        startInfo = new ProcessStartInfo(B.Br.c(action.Command), text.ToString());
                    }
                    Process.Start(startInfo);
                }
                catch (Exception exception)
                {
                    string content = string.Concat(new string[] { action.Command, Resources.dv(), text, Environment.NewLine, Environment.NewLine, exception.Message });
                    ServiceLocator<ConfirmDialog>.a().A(content, Resources.ee(), DialogFlags.OK, DialogIcon.Warning);
                }
            }
            if (B.BQ.A(action.Command, Resources.eD()))
            {
                ServiceLocator<ConfirmDialog>.a().A(ResourceHelper.A(Resources.eG(), new object[] { number }), Resources.eg(), DialogFlags.OK, DialogIcon.Information);
            }
        }

        private bool RunCustomCommand(CommandContext command, ActionContext tree, ActionItem action)
        {
            IList<string> commandLines = ResolveCommandLines(command, action);
            if (commandLines != null)
            {
                RunCustomCommands(action, commandLines);
            }
            return true;
        }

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

        private bool NewDeviceClassExecute(CommandContext command, ActionContext tree)
        {
            if (command.D().Count == 1)
            {
                return this.CreateDeviceClass(command.D()[0], tree).HasValue;
            }
            return false;
        }

        private static bool IsJournalNode(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.eS();
        }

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

        private static bool ExcludeContentColumnForOpen(string column)
        {
            return !B.BQ.A(column, Resources.Ba());
        }

        private static bool ExcludeContentColumnForExport(string column)
        {
            return !B.BQ.A(column, Resources.Ba());
        }

        private static bool ExcludeContentColumnForAdd(string column)
        {
            return !B.BQ.A(column, Resources.Ba());
        }

        private static bool IsDocumentNode(DataRow2 node)
        {
            return (string)node.A(Resources.BB()) == Resources.EV();
        }

        private static bool ExcludeContentColumnForDelete(string column)
        {
            return !B.BQ.A(column, Resources.Ba());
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

        private partial class SelectionSet<T0> : KeySelector<Guid, SelectionItem<T0>>
        {
            public bool HasError;
            public int SelectedCount;
            public Guid FirstGuid;
            public bool IsLocked;
            public bool HasChanges;
            public IList<Guid> GuidList;

            public string JoinedNames()
            {
                string joined = null;
                string first = null;
                string last = null;
                foreach (SelectionItem<T0> item in this)
                {
                    string name = (string)item.Node.A(Resources.aA());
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

            public string CollectColumn(string column)
            {
                bool known = false;
                foreach (string existing in Columns)
                {
                    if (B.BQ.A(existing, column))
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

            public string ResolveColumnValue(string column)
            {
                if (Convert.IsDBNull(Row[column]))
                {
                    return Resources.Bs();
                }
                d.dG values;
                if (B.BQ.A(column, Resources.eu()))
                {
                    values = (d.dG)Row[Resources.eu()];
                    if (((Collection<d.df>)values).Count > 0)
                    {
                        return ((object)((Collection<d.df>)values)[0].C()).ToString();
                    }
                    return Resources.Bs();
                }
                object value = Row[column];
                values = value as d.dG;
                if (values != null && ((Collection<d.df>)values).Count > 0)
                {
                    return ((object)((Collection<d.df>)values)[0]).ToString();
                }
                return Row[column].ToString();
            }
        }
    }
}
