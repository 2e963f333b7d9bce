/*
 * Describes a tree node that is also the list of its own child nodes, since it extends
 * IList<INode>. It adds parent and root navigation, expand and collapse state, named values read
 * and written by string, validation, filtering and search by predicate or SQL condition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Import;
using Sql;

namespace App.Bootstrap
{
    public interface INode : IEnumerable<INode>, ICollection<INode>, IList<INode>, IEnumerable, ICloneable
    {
        bool HasChildren();
        int ChildCount();
        bool IsExpanded();
        bool IsVisible();
        bool IsLeaf();
        INode Root();
        void SetRoot(INode node);
        INode Parent();
        void SetParent(INode node);
        ReportDefinition Report();
        SortableColumnList Details();
        IEnumerable<string> GetPropertyNames();
        IEnumerator<INode> EnumerateDescendants(bool recursive);
        object GetValue(string name);
        void SetValue(string name, object value);
        bool HasValue(string name);
        /// <summary>
        /// Callers that leave out deep get false.
        /// </summary>
        bool IsValid(bool deep = false);
        void Collapse();
        void Expand();
        void ApplyFilter(Predicate<INode> filter);
        IList<INode> FindAll(Predicate<INode> predicate, params Predicate<INode>[] childPredicates);
        INode FindFirst(Predicate<INode> predicate, params Predicate<INode>[] childPredicates);
        IList<INode> FindAllByCondition(SqlCondition condition, params SqlCondition[] childConditions);
    }

    /// <summary>
    /// Exclusive and Shared are separate bits, so both can be set at once as 3, while None (0)
    /// means neither.
    /// </summary>
    [Flags]
    public enum NodeFlags
    {
        None = 0,
        Exclusive = 1,
        Shared = 2
    }
}
