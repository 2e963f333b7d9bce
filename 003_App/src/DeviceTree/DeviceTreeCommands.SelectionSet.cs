namespace App.DeviceTree
{
    using System;
    using System.Collections.Generic;
    using App.Explorer;
    using App.Storage.Xml;
    using CommandContext = App.Import.RuleNode;
    using DataRow2 = App.Bootstrap.INode;

    public partial class DeviceTreeCommands
    {
        /// <summary>
        /// The missing half of the selection set: its constructor, written from the commands that
        /// read it.
        /// </summary>
        private partial class SelectionSet<T0>
        {
            /// <summary>
            /// Groups the command's rows by device. A row carrying a device id (aw) is the device
            /// itself; any other row (a scan, a property, a journal entry) stands for the nearest
            /// device above it, and its value in the given column is collected with it. Count is
            /// the number of devices; SelectedCount the number of rows holding a value; HasError
            /// marks a row under no device or, with a column given, a row without a value.
            /// NodeGuid is a device's class (Dg), GuidList the devices' classes and FirstGuid the
            /// first one's; IsMarked marks an archived device (DC), HasChanges a selection holding
            /// one, so that the archive is refreshed too.
            /// </summary>
            public SelectionSet(CommandContext command, string column)
                : base(GetKey)
            {
                GuidList = new List<Guid>();
                foreach (DataRow2 row in command.D())
                {
                    DataRow2 node = row;
                    while (node != null && node.A(Resources.aw()) == null)
                    {
                        node = node.D();
                    }
                    if (node == null)
                    {
                        HasError = true;
                        continue;
                    }
                    Guid deviceId = (Guid)node.A(Resources.aw());
                    SelectionItem<T0> item;
                    if (Contains(deviceId))
                    {
                        item = this[deviceId];
                    }
                    else
                    {
                        item = new SelectionItem<T0>();
                        item.DeviceId = deviceId;
                        item.Node = node;
                        item.DeviceName = (string)node.A(Resources.aA());
                        object classId = node.A(Resources.Dg());
                        item.NodeGuid = classId != null ? (Guid)classId : Guid.Empty;
                        item.IsMarked = node.A(Resources.DC()) != null;
                        if (Count == 0)
                        {
                            FirstGuid = item.NodeGuid;
                        }
                        if (!GuidList.Contains(item.NodeGuid))
                        {
                            GuidList.Add(item.NodeGuid);
                        }
                        HasChanges |= item.IsMarked;
                        Add(item);
                    }
                    if (column != null)
                    {
                        object value = row.A(column);
                        if (value == null)
                        {
                            HasError = true;
                        }
                        else
                        {
                            item.Nodes.Add(row);
                            item.Values.Add((T0)value);
                            SelectedCount++;
                        }
                    }
                }
            }
        }
    }
}
