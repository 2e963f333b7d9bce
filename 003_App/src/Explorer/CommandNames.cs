using System.Collections.Generic;
using System.Xml;
using App.Bootstrap;
using App.Import;

namespace App.Explorer
{
    /// <summary>
    /// The names the 003 handlers call the 001 command classes' members by: a command is a
    /// RuleNode, its label a LabelHolder, a menu a GroupNode, a row an INode and a row's column a
    /// SortColumn. Each forwards to the member it stands for.
    /// </summary>
    internal static class CommandNames
    {
        public static string a(this RuleNode command) { return command.Name(); }
        public static void a(this RuleNode command, string text) { command.Filter(text); }
        public static void B(this RuleNode command, string text) { command.Path(text); }
        public static IList<INode> D(this RuleNode command) { return command.Items(); }
        public static IList<INode> d(this RuleNode command) { return command.FilteredItems(); }
        public static INode A(this RuleNode command, bool option, bool returnFirstItem) { return command.FindFirstMatch(option, returnFirstItem); }
        public static void A(this RuleNode command, string key, string subKey) { command.Register(key, subKey); }
        public static void A(this RuleNode command, RuleNode.RuleHandler handler) { command.Handler(handler); }
        public static TreeIconKind b(this RuleNode command) { return command.Flags(); }
        public static void A(this RuleNode command, TreeIconKind state) { command.Flags(state); }
        public static bool E(this RuleNode command) { return command.IsActive(); }
        public static XmlElement e(this RuleNode command) { return command.Element(); }

        public static IList<LabelHolder> A(this GroupNode menu) { return menu.GetText(); }

        public static string A(this LabelHolder label) { return label.GetText(); }
        public static void A(this LabelHolder label, string text) { label.SetText(text); }

        public static object A(this INode row, string name) { return row.GetValue(name); }
        public static void A(this INode row, string name, object value) { row.SetValue(name, value); }
        public static INode D(this INode row) { return row.Parent(); }
        public static SortableColumnList E(this INode row) { return row.Details(); }

        public static string a(this SortColumn column) { return column.DisplayText(); }
        public static string A(this SortColumn column) { return column.Key(); }
    }
}
