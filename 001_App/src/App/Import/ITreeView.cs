using System;
using System.Collections.Generic;
using App.Bootstrap;

namespace App.Import
{
    /// <summary>
    /// Values are bit flags (1, 2, 16, 32) and can be combined.
    /// </summary>
    public enum RefreshOptions
    {
        Children = 1,
        Siblings = 2,
        Details = 16,
        Recursive = 32
    }

    public enum SelectionMode
    {
        Single = 1,
        Additive = 2,
        /// <summary>
        /// A selection mode, not a flag, so the values are not combined (3 is not Single|Additive).
        /// </summary>
        Range = 3
    }

    public enum TreeIconKind
    {
        Folder = 0,
        Database = 1,
        Computer = 2,
        Device = 3,
        Group = 4,
        User = 5,
        Script = 6,
        Unknown = 7,
        // The menu states as the 003 command handlers name them. Which value each name stood for
        // is not recorded; they are matched to the template's visibility cases in
        // TemplateProcessor.ParseNodes by role, Normal being the state a RuleNode starts in.
        Normal = Folder,
        Single = Database,
        Multiple = Computer,
        None = Device,
        Checked = Group,
        Disabled = User,
        Enabled = Unknown,
        // The kinds the 007 task pane (MultiGridPanel) gives no link; no template rule is given
        // one of them.
        Internal = 8,
        Hidden = 9,
        Separator = 10
    }

    /// <summary>
    /// UI contract for the tree; Refresh with options narrows what gets reloaded.
    /// </summary>
    public interface ITreeView
    {
        void UpdateToolbar(IList<INode> nodes);
        void ReloadAnimatedItems();
        INode Select(INode node);
        void SelectResultViewNode(INode node, bool focus);
        void PutInRenameMode();
        void Refresh(INode node);
        void Refresh(INode node, RefreshOptions options);
        bool IsExpandedOnce(INode node);
        void TotalRestart();
        bool ShowSelectDatabaseDialog();
    }

    public enum LoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public enum SearchScope
    {
        Self = 0,
        Children = 1,
        Subtree = 2
    }
}
