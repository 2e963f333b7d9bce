/*
 * Holds one row of the node table, with each property bound to a column through ColumnMap and
 * NodeId as the only column given an extra true flag. Clone makes a copy of all twelve fields,
 * which NodeService and NodeStore then alter to form new rows.
 */
using System;
using Expressions;
namespace Reporting {
    public class TreeNodeRecord : ICloneable {
        private Guid nodeId;
        private Guid parentNodeId;
        private int nodeOrder;
        private string displayName;
        private string displayImage;
        private bool hasChildren;
        private bool visible;
        private string genRuleId;
        private string dataRestrict;
        private string dataAntiRestrict;
        private string structRestrict;
        private string actions;
        /// <summary>
        /// A new record starts with empty Guids, order 0, null strings and false flags.
        /// </summary>
        public TreeNodeRecord() { }
        [ColumnMap("NODEID", true)]
        public Guid NodeId {
            get {
                return nodeId;
            }
            set {
                nodeId = value;
            }
        }
        /// <summary>
        /// Parent links form the tree: siblings are found by filtering on this value, and
        /// MoveNode's ancestor walk stops at a record whose parent id is not in the store.
        /// </summary>
        [ColumnMap("PARENTNODEID")]
        public Guid ParentNodeId {
            get {
                return parentNodeId;
            }
            set {
                parentNodeId = value;
            }
        }
        /// <summary>
        /// Position among siblings. MoveNode and CloneTemplate assign numbers from 1 upward, and
        /// MoveNode uses 0 as a temporary not-yet-placed value.
        /// </summary>
        [ColumnMap("NODEORDER")]
        public int NodeOrder {
            get {
                return nodeOrder;
            }
            set {
                nodeOrder = value;
            }
        }
        [ColumnMap("DISPLAYNAME")]
        public string DisplayName {
            get {
                return displayName;
            }
            set {
                displayName = value;
            }
        }
        [ColumnMap("DISPLAYIMAGE")]
        public string DisplayImage {
            get {
                return displayImage;
            }
            set {
                displayImage = value;
            }
        }
        [ColumnMap("HASCHILDREN")]
        public bool HasChildren {
            get {
                return hasChildren;
            }
            set {
                hasChildren = value;
            }
        }
        [ColumnMap("VISIBLE")]
        public bool Visible {
            get {
                return visible;
            }
            set {
                visible = value;
            }
        }
        /// <summary>
        /// Names the report tied to the node. Copies either share it or receive their own node id
        /// as text in its place.
        /// </summary>
        [ColumnMap("GENRULEID")]
        public string GenRuleId {
            get {
                return genRuleId;
            }
            set {
                genRuleId = value;
            }
        }
        [ColumnMap("DATARESTRICT")]
        public string DataRestrict {
            get {
                return dataRestrict;
            }
            set {
                dataRestrict = value;
            }
        }
        [ColumnMap("DATAANTIRESTRICT")]
        public string DataAntiRestrict {
            get {
                return dataAntiRestrict;
            }
            set {
                dataAntiRestrict = value;
            }
        }
        [ColumnMap("STRUCTRESTRICT")]
        public string StructRestrict {
            get {
                return structRestrict;
            }
            set {
                structRestrict = value;
            }
        }
        /// <summary>
        /// CloneTemplate overwrites this with text wrapped around a select statement on the
        /// template's id.
        /// </summary>
        [ColumnMap("ACTIONS")]
        public string Actions {
            get {
                return actions;
            }
            set {
                actions = value;
            }
        }
        /// <summary>
        /// Every field is a value type or a string, so the field-by-field copy shares nothing
        /// mutable with the original. NodeId is copied too, and the callers shown replace it before
        /// storing the copy as a new row.
        /// </summary>
        public object Clone() {
            TreeNodeRecord copy = new TreeNodeRecord();
            copy.NodeId = NodeId;
            copy.ParentNodeId = ParentNodeId;
            copy.NodeOrder = NodeOrder;
            copy.DisplayName = DisplayName;
            copy.DisplayImage = DisplayImage;
            copy.HasChildren = HasChildren;
            copy.Visible = Visible;
            copy.GenRuleId = GenRuleId;
            copy.DataRestrict = DataRestrict;
            copy.DataAntiRestrict = DataAntiRestrict;
            copy.StructRestrict = StructRestrict;
            copy.Actions = Actions;
            return (copy);
        }
    }
}
