/*
 * Holds one import rule in the node tree: its provider, name, evaluator flags, path, image, data
 * items, defining XML element and a handler delegate, plus filter and state flags that callers set
 * later. Evaluate hands the node and a tree view to that handler inside a logger scope. Register
 * replaces the image with one looked up by a composite key. FindFirstMatch reads condition
 * elements under the XML element, binds their named placeholders to the first data item, and
 * searches that item's tree for the first matching node.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using App.Bootstrap;
using App.Storage.Xml;
using Expressions;
using Reporting;
using Sql;
namespace App.Import {
    public class RuleNode : LabelHolder {
        private ProviderBase provider;
        private string name;
        private string filter;
        private NodeFlags evaluator;
        private string path;
        private ImageSource condition;
        private IList<INode> items;
        private IList<INode> filteredItems;
        private bool isRequired;
        private XmlElement element;
        private RuleHandler handler;
        private TreeIconKind flags;
        private bool isActive;
        /// <summary>
        /// Filter, filtered items and the required and active flags are not set here, so they stay
        /// null or false; the icon kind starts as Folder.
        /// </summary>
        internal RuleNode(ProviderBase ruleProvider, string ruleName, NodeFlags ruleEvaluator, string text, string rulePath, ImageSource ruleCondition, IList<INode> ruleItems, XmlElement ruleElement, RuleHandler ruleHandler) {
            SetProvider(ruleProvider);
            SetName(ruleName);
            Evaluator(ruleEvaluator);
            base.SetText(text);
            Path(rulePath);
            SetCondition(ruleCondition);
            SetItems(ruleItems);
            SetElement(ruleElement);
            Handler(ruleHandler);
            Flags(TreeIconKind.Folder);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public ProviderBase GetText() {
            return provider;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetProvider(ProviderBase value) {
            provider = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string Name() {
            return name;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetName(string value) {
            name = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string Filter() {
            return (filter);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Filter(string value) {
            filter = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public NodeFlags Evaluator() {
            return (evaluator);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Evaluator(NodeFlags value) {
            evaluator = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string Path() {
            return (path);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Path(string value) {
            path = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public ImageSource Condition() {
            return condition;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetCondition(ImageSource value) {
            condition = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public IList<INode> Items() {
            return (items);
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetItems(IList<INode> value) {
            items = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public IList<INode> FilteredItems() {
            return (filteredItems);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void FilteredItems(IList<INode> value) {
            filteredItems = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsRequired() {
            return (isRequired);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void IsRequired(bool value) {
            isRequired = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public XmlElement Element() {
            return (element);
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetElement(XmlElement value) {
            element = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public RuleHandler Handler() {
            return (handler);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Handler(RuleHandler value) {
            handler = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public TreeIconKind Flags() {
            return (flags);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Flags(TreeIconKind value) {
            flags = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsActive() {
            return (isActive);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void IsActive(bool value) {
            isActive = value;
        }
        /// <summary>
        /// The handler must have been set. The using block closes the logger scope even when the
        /// handler throws, and the result is returned only after the scope has closed.
        /// </summary>
        public bool Evaluate(ITreeView view) {
            bool result;
            using(Singleton<LoggerBase>.GetInstance().BeginScope()) {
                result = Handler().Invoke(this, view);
            }
            return (result);
        }
        /// <summary>
        /// Builds the same base|sub form that NodeKey splits at its first '|': key "A" with subKey
        /// "B" gives "A|B", while a null or empty subKey leaves just "A".
        /// </summary>
        public void Register(string key, string subKey) {
            string fullKey = key;
            if (!string.IsNullOrEmpty(subKey)) {
                fullKey = (fullKey + '|' + subKey);
            }
            // The node's icon is kept in the Condition field the constructor also fills.
            SetCondition(Singleton<ImageStore>.GetInstance().GetImage(fullKey));
        }
        /// <summary>
        /// Signature of the handler that Evaluate invokes; its bool becomes Evaluate's result.
        /// </summary>
        public delegate bool RuleHandler(RuleNode node, ITreeView view);
        /// <summary>
        /// Elements are tried in document order, and the first one that yields a node wins. With
        /// returnFirstItem set, the first data item itself is returned as soon as an element's
        /// conditions all resolve. Data items are cast to DataNode, so any other INode in Items
        /// throws InvalidCastException here.
        /// </summary>
        public INode FindFirstMatch(bool option, bool returnFirstItem) {
            foreach(XmlElement rule in Element().SelectNodes(StringTable.BB())) {
                string conditionText = rule.GetAttribute(StringTable.Bb());
                string scopeText = rule.GetAttribute(StringTable.BC());
                // An element with no condition text ends the whole search with null, even when
                // later elements remain untried.
                if (string.IsNullOrEmpty(conditionText)) {
                    return (null);
                }
                SqlCondition scope = null;
                if (!string.IsNullOrEmpty(scopeText)) {
                    // Only the first parsed condition of the scope text is kept, and when data
                    // items exist its placeholders are filled from the first one.
                    scope = SqlStatementParser.GetConditionList(scopeText)[0];
                    if (Items().Count > 0) {
                        scope = (SqlCondition)((DataNode)Items()[0]).ResolveTemplate(scope, null);
                    }
                }
                List<SqlCondition> conditions = new List<SqlCondition>();
                // Each condition is bound to the first data item. If any named expression in it
                // has no value there, all collected conditions are dropped, so this element yields
                // nothing and the outer loop moves to the next element.
                foreach(SqlCondition current in SqlStatementParser.GetConditionList(conditionText)) {
                    if (Items().Count > 0) {
                        DataNode first = (DataNode)Items()[0];
                        bool resolvable = true;
                        foreach(SqlNode node in ((SqlNode) current).FindDescendants(typeof(SqlNamedExpression))) {
                            SqlNamedExpression namedFilter = (SqlNamedExpression) node;
                            if (first.GetValue(namedFilter.Name) == null) {
                                resolvable = false;
                                break;
                            }
                        }
                        if (!resolvable) {
                            conditions.Clear();
                            break;
                        }
                        conditions.Add((SqlCondition) first.ResolveTemplate(current, null));
                    } else {
                        conditions.Add(current);
                    }
                }
                if (conditions.Count != 0 && Items().Count > 0) {
                    INode start = Items()[0];
                    if (returnFirstItem) {
                        return (start);
                    }
                    // Without a scope the search starts from the root of the first item's tree;
                    // with one it starts at that item, and the scope is passed to the search as
                    // well.
                    if ((object) scope == null) {
                        start = start.Root();
                    }
                    // Only the first match is used; an empty result lets the loop try the next
                    // element.
                    IList<INode> matches = ((DataNode)start).FindAllByCondition(scope, conditions.ToArray());
                    if (matches.Count > 0) {
                        return (matches[0]);
                    }
                }
            }
            return (null);
        }
    }
}
