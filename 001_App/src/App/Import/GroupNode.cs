/*
 * Models a tree of labelled nodes for import. ItemHolder pairs one INode with a selection flag.
 * GroupNode keeps a list of LabelHolder children, an expanded flag and a link to its parent group.
 * GetText returns the live child list, which callers fill, and GetAllItems walks that list
 * recursively to gather every RuleNode found at any depth.
 */
using System.Collections.Generic;
using App.Bootstrap;
namespace App.Import {
    public class ItemHolder {
        public INode item;
        public bool isSelected;
        public ItemHolder(INode node) {
            item = node;
        }
    }
}
namespace App.Import {
    public class GroupNode : LabelHolder {
        private IList<LabelHolder> children;
        private bool isExpanded;
        private GroupNode parent;
        public GroupNode(GroupNode parentGroup) : this(parentGroup, null) {}
        public GroupNode(GroupNode parentGroup, string text) {
            // The child list is created here and its setter is private, so a GroupNode built by
            // these constructors never returns a null list from GetText.
            SetChildren(new List<LabelHolder>());
            SetParent(parentGroup);
            SetText(text);
        }
        [System.Runtime.CompilerServices.SpecialName]
        public IList<LabelHolder> GetText() {
            return (children);
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetChildren(IList<LabelHolder> value) {
            children = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsExpanded() {
            return (isExpanded);
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void IsExpanded(bool value) {
            isExpanded = value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public GroupNode Parent() {
            return (parent);
        }
        [System.Runtime.CompilerServices.SpecialName]
        private void SetParent(GroupNode value) {
            parent = value;
        }
        /// <summary>
        /// Depth-first, in list order: children [rule A, group G holding rule B, rule C] give A, B,
        /// C. A child that is neither a RuleNode nor a GroupNode is passed over.
        /// </summary>
        private void CollectItems(GroupNode group, IList<RuleNode> result) {
            foreach(LabelHolder child in group.GetText()) {
                RuleNode rule = (child as RuleNode);
                GroupNode subGroup = (child as GroupNode);
                if (rule != null) {
                    result.Add(rule);
                }
                if (subGroup != null) {
                    CollectItems(subGroup, result);
                }
            }
        }
        /// <summary>
        /// Each call builds a fresh list, so adding to or removing from the result leaves the
        /// group's children unchanged.
        /// </summary>
        public IList<RuleNode> GetAllItems() {
            IList<RuleNode> result = new List<RuleNode>();
            CollectItems(this, result);
            return (result);
        }
    }
}
