/*
 * Edits a stored tree of node records, each a TreeNodeRecord held in a NodeStore that maps the
 * "RX_STRUCT" table by node id. New nodes are cloned from template records chosen by kind, and
 * three of the four kinds are also given a report definition. Other operations rename a node,
 * delete nodes with all their descendants, move or copy a node before a given sibling with
 * renumbered order, and import nested XML elements by creating or removing nodes. Each operation
 * wraps its work in a ScopedHandle on a session and calls Release only at the end of its
 * successful path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using App.Bootstrap;
using App.Import;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Mapping;
using Sql;
namespace Reporting {
    public class NodeService {
        /// <summary>
        /// Taken from the current session once, at construction; RemoveNodes and MoveNode ask for
        /// the current session again instead of using this field.
        /// </summary>
        private DbSession connection;
        public NodeService() {
            connection = AppBootstrap.CurrentSession();
        }
        /// <summary>
        /// Each kind picks a template record, and every kind but Single also gets a template rule
        /// id. Any other kind throws NotImplementedException before anything is written.
        /// </summary>
        public Guid CreateNode(Guid parentId, string name, NodeKind kind, XmlElement element, Guid? nodeId) {
            TreeNodeRecord record;
            using(ScopedHandle scope = new ScopedHandle(connection)) {
                NodeStore store = new NodeStore(connection);
                store.Reload();
                Guid templateId;
                string templateRuleId = null;
                if (kind == NodeKind.Single) {
                    templateId = new Guid(StringTable.dO());
                } else if (kind == NodeKind.Labeled) {
                    templateId = new Guid(StringTable.@do());
                    templateRuleId = StringTable.dP();
                } else if (kind == NodeKind.Plain) {
                    templateId = new Guid(StringTable.dp());
                    templateRuleId = StringTable.dQ();
                } else if (kind == NodeKind.Group) {
                    templateId = new Guid(StringTable.dq());
                    templateRuleId = StringTable.dR();
                } else {
                    throw new NotImplementedException();
                }
                record = CloneTemplate(store, parentId, templateId);
                ReportDefinition report = null;
                // With no XML element, a report is copied by name from the template rule id; with
                // an element, the report is read from that XML. Either way it is bound to the
                // clone's GenRuleId.
                if (templateRuleId != null) {
                    if (element == null && !(string.IsNullOrEmpty(templateRuleId))) {
                        report = ReportDefinition.CreateNamed(templateRuleId, record.GenRuleId, scope.GetInner());
                    } else if (element != null) {
                        report = ReportDefinition.FromXml(element, record.GenRuleId);
                    }
                    report.SaveToDatabase(scope.GetInner());
                }
                // An empty name keeps the template's display name, and a supplied nodeId replaces
                // the fresh id, which lets imports keep the ids given in their XML.
                if (!(string.IsNullOrEmpty(name))) {
                    record.DisplayName = name;
                }
                if (nodeId.HasValue) {
                    record.NodeId = nodeId.Value;
                }
                store.Add(record);
                store.SaveChanges();
                scope.Release();
            }
            return (record.NodeId);
        }
        public void RenameNode(Guid nodeId, string name) {
            using(ScopedHandle scope = new ScopedHandle(connection)) {
                // Reads the id and name columns of the row whose id matches. When no row matches,
                // nothing is changed, but the table is still saved.
                DataTable table = scope.GetInner().QueryTable(new SelectStatement(new SelectColumnCollection(new string[] { StringTable.dr(), StringTable.dS() }), new DerivedTable(StringTable.ds()), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.dr()), new ConstantValue(nodeId))));
                if (table.Rows.Count > 0) {
                    table.Rows[0][StringTable.dS()] = name;
                }
                DbSession.SaveTable(table);
                scope.Release();
            }
        }
        /// <summary>
        /// Gathers each given id followed by its descendants, depth-first, and then issues two
        /// deletes: one on the node table matching Guid values, and one on a second table matching
        /// the ids as formatted strings.
        /// </summary>
        public void RemoveNodes(IEnumerable<Guid> nodeIds) {
            using(ScopedHandle scope = new ScopedHandle(AppBootstrap.CurrentSession())) {
                List<Guid> ids = new List<Guid>();
                foreach(Guid nodeId in nodeIds) {
                    ids.Add(nodeId);
                    CollectDescendants(scope.GetInner(), nodeId, delegate (Guid childId) {
                        ids.Add(childId);
                    });
                }
                ExpressionList idValues = new ExpressionList();
                ExpressionList idTexts = new ExpressionList();
                foreach(Guid id in ids) {
                    idValues.Add(new ConstantValue(id));
                    idTexts.Add(new ConstantValue(id.ToString(StringTable.bo())));
                }
                scope.GetInner().ExecuteNonQuery(new DeleteStatement(new TableIdentifier(StringTable.ds()), new BinaryExpression(FilterOperator.In, new ColumnRef(StringTable.dr()), idValues)));
                scope.GetInner().ExecuteNonQuery(new DeleteStatement(new TableIdentifier(StringTable.Y()), new BinaryExpression(FilterOperator.In, new ColumnRef(StringTable.y()), idTexts)));
                scope.Release();
            }
        }
        /// <summary>
        /// Returns false without changes when the node or the sibling is absent. For a move it also
        /// returns false when the node is the sibling or one of the sibling's ancestors, since the
        /// node would end up under itself. A copy goes through CloneUnder, which first duplicates
        /// the whole subtree under the parent.
        /// </summary>
        public bool MoveNode(Guid nodeId, Guid parentId, Guid siblingId, bool copy) {
            using(ScopedHandle scope = new ScopedHandle(AppBootstrap.CurrentSession())) {
                NodeStore store = new NodeStore(scope.GetInner());
                store.Reload();
                if (!store.ContainsKey(nodeId) || !store.ContainsKey(siblingId)) {
                    return (false);
                }
                TreeNodeRecord node = store.GetItem(nodeId);
                TreeNodeRecord sibling = store.GetItem(siblingId);
                TreeNodeRecord parent = store.GetItem(parentId);
                if (copy) {
                    node = store.CloneUnder(node, parent);
                } else {
                    TreeNodeRecord ancestor;
                    for (ancestor = sibling; store.ContainsKey(ancestor.ParentNodeId); ancestor = store.GetItem(ancestor.ParentNodeId)) {
                        if (node == ancestor) {
                            return (false);
                        }
                    }
                    // The loop stops at the topmost ancestor before comparing it.
                    if (node == ancestor) {
                        return (false);
                    }
                }
                // Renumbers the parent's children from 1 in their current order and puts the node
                // just before the sibling. For X(1), S(2), Y(3) with sibling S, X keeps 1, the
                // node gets 2, S becomes 3 and Y becomes 4. The node's own old slot is skipped,
                // and only rows whose number changed are marked modified. If the sibling is not
                // under this parent, the node stays at 0 and is then given the next number, so it
                // goes last.
                int order = 1;
                List<TreeNodeRecord> siblings = Helpers.FilterList(store, (TreeNodeRecord record) => record.ParentNodeId == parent.NodeId);
                siblings.Sort(delegate (TreeNodeRecord left, TreeNodeRecord right) {
                    return (left.NodeOrder.CompareTo(right.NodeOrder));
                });
                node.NodeOrder = 0;
                foreach(TreeNodeRecord current in siblings) {
                    if (current == sibling) {
                        node.NodeOrder = order;
                        order++;
                    }
                    if (current != node) {
                        if (current.NodeOrder != order) {
                            current.NodeOrder = order;
                            store.MarkModified(current);
                        }
                        order++;
                    }
                }
                if (node.NodeOrder == 0) {
                    node.NodeOrder = order;
                }
                // When the node comes from another parent, it is absent from the sibling list
                // above, because its parent link changes only here.
                node.ParentNodeId = parent.NodeId;
                store.MarkModified(node);
                store.SaveChanges();
                scope.Release();
                return (true);
            }
        }
        public void ImportNodes(Guid parentId, XmlDocument document) {
            XmlNodeList elements = document.SelectNodes(StringTable.dT());
            using(ScopedHandle scope = new ScopedHandle(connection)) {
                NodeStore store = new NodeStore(connection);
                store.Reload();
                ImportElements(scope.GetInner(), store, elements, parentId);
                scope.Release();
            }
        }
        /// <summary>
        /// For each element, the id attribute (or a new Guid when it is empty) decides the case. An
        /// existing node flagged for removal is deleted with its subtree. An unknown id that is not
        /// flagged is created from the element name, and non-Plain kinds recurse into their child
        /// elements under the new node. Existing unflagged ids, unknown flagged ids and
        /// unrecognised element names are skipped. A malformed id makes the Guid constructor throw
        /// FormatException.
        /// </summary>
        private Guid ImportElements(DbSession dataConnection, NodeStore store, XmlNodeList elements, Guid parentId) {
            foreach(XmlElement element in elements) {
                string name = element.GetAttribute(StringTable.s());
                string idText = element.GetAttribute(StringTable.Bu());
                bool remove = Helpers.ToBoolean(element.GetAttribute(StringTable.dt()));
                Guid id = Guid.NewGuid();
                if (!string.IsNullOrEmpty(idText)) {
                    id = new Guid(idText);
                }
                TreeNodeRecord existing = null;
                if (store.ContainsKey(id)) {
                    existing = store.GetItem(id);
                }
                if (!((existing == null) || (remove == false))) {
                    List<Guid> ids = new List<Guid>();
                    ids.Add(id);
                    RemoveNodes(ids);
                } else if (!((remove) || (existing != null))) {
                    NodeKind kind;
                    if (element.Name == StringTable.Bi()) {
                        kind = NodeKind.Plain;
                    } else if (element.Name == StringTable.dU()) {
                        kind = NodeKind.Group;
                    } else if (element.Name == StringTable.du()) {
                        kind = NodeKind.Single;
                    } else if (element.Name == StringTable.dV()) {
                        kind = NodeKind.Labeled;
                    } else {
                        continue;
                    }
                    Guid createdId = CreateNode(parentId, name, kind, element, new Guid?(id));
                    if (kind != NodeKind.Plain) {
                        ImportElements(dataConnection, store, element.SelectNodes(StringTable.ao()), createdId);
                    }
                }
            }
            return (parentId);
        }
        public enum NodeKind {
            Plain, Group, Single, Labeled
        }
        /// <summary>
        /// Places the copy after its future siblings: existing orders 1, 4 and 2 give 5, and no
        /// children give 1. Both the template and the parent must already be in the store, or an
        /// exception names the absent id. The copy gets a fresh id, the new parent, an Actions text
        /// built around a select on the template's id, and, when the template's trimmed GenRuleId
        /// matches a fixed value, its own id as GenRuleId.
        /// </summary>
        private TreeNodeRecord CloneTemplate(NodeStore store, Guid parentId, Guid templateId) {
            int maxOrder = 0;
            foreach(TreeNodeRecord child in Helpers.FilterList(store, (TreeNodeRecord record) => record.ParentNodeId == parentId)) {
                maxOrder = Math.Max(child.NodeOrder, maxOrder);
            }
            if (!store.ContainsKey(templateId)) {
                throw new Exception(string.Format(StringTable.dv(), templateId.ToString(StringTable.bo())));
            }
            TreeNodeRecord template = store.GetItem(templateId);
            if (!(store.ContainsKey(parentId))) {
                throw new Exception(string.Format(StringTable.dW(), parentId.ToString(StringTable.bo())));
            }
            store.GetItem(parentId);
            TreeNodeRecord clone = ((TreeNodeRecord) template.Clone());
            SelectStatement query = new SelectStatement(new SelectColumnCollection(new string[] { StringTable.v() }), new DerivedTable(StringTable.ds()), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.dr()), new ConstantValue(template.NodeId)));
            clone.Actions = (StringTable.dw() + query + StringTable.dX());
            clone.NodeId = Guid.NewGuid();
            clone.NodeOrder = (maxOrder + 1);
            clone.ParentNodeId = parentId;
            if (NameComparer.A(template.GenRuleId.Trim(), StringTable.dx())) {
                clone.GenRuleId = clone.NodeId.ToString(StringTable.bo());
            }
            return clone;
        }
        /// <summary>
        /// Reports each child before that child's own children, issuing one query per visited node.
        /// </summary>
        private void CollectDescendants(DbSession dataConnection, Guid parentId, Action<Guid> collect) {
            DataTable table = dataConnection.QueryTable(new SelectStatement(new SelectColumnCollection(new string[] { StringTable.dr() }), new DerivedTable(StringTable.ds()), new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.dY()), new ConstantValue(parentId))));
            foreach(DataRow row in table.Rows) {
                Guid childId = (Guid) row[StringTable.dr()];
                collect(childId);
                CollectDescendants(dataConnection, childId, collect);
            }
        }
    }
    public class NodeStore : MappedCollection<Guid, TreeNodeRecord> {
        public NodeStore(DbSession dataConnection) : base(dataConnection, "RX_STRUCT") {}
        /// <summary>
        /// Copies source and all its descendants under parent, giving each copy a new id. A rule id
        /// with the given prefix is replaced by the copy's id, and its report is copied under that
        /// name; any other rule id is shared. The child scan runs over a snapshot because the
        /// recursive calls add to this collection. Each child's copy is added and saved before the
        /// copy of its parent.
        /// </summary>
        public TreeNodeRecord CloneUnder(TreeNodeRecord source, TreeNodeRecord parent) {
            TreeNodeRecord clone = (TreeNodeRecord) source.Clone();
            clone.NodeId = Guid.NewGuid();
            clone.ParentNodeId = parent.NodeId;
            if (source.GenRuleId.StartsWith(StringTable.n())) {
                clone.GenRuleId = clone.NodeId.ToString(StringTable.bo());
                ReportDefinition report = ReportDefinition.CreateNamed(source.GenRuleId, clone.GenRuleId, connection);
                report.SaveToDatabase(connection);
            } else {
                clone.GenRuleId = source.GenRuleId;
            }
            foreach(TreeNodeRecord child in new List<TreeNodeRecord>(this)) {
                if (child.ParentNodeId == source.NodeId) {
                    CloneUnder(child, clone);
                }
            }
            Add(clone);
            SaveChanges();
            return (clone);
        }
    }
}
