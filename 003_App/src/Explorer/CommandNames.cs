using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Xml;
using App.Bootstrap;
using App.Import;
using App.Storage.Xml;
using DataAccess;
using Mapping;
using Reporting;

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
        public static INode D(this INode row) { return row.Root(); }
        public static SortableColumnList E(this INode row) { return row.Details(); }

        /// <summary>
        /// Queues a scan target: the node under its network, with the target name when one is
        /// given (ScanManager.TrackAll takes the map).
        /// </summary>
        public static void A(this Dictionary<Guid, Dictionary<Guid, IList<string>>> targets, Guid network, Guid node, string name)
        {
            Dictionary<Guid, IList<string>> nodes;
            if (!targets.TryGetValue(network, out nodes))
            {
                nodes = new Dictionary<Guid, IList<string>>();
                targets.Add(network, nodes);
            }
            IList<string> names;
            if (!nodes.TryGetValue(node, out names))
            {
                names = new List<string>();
                nodes.Add(node, names);
            }
            if (name != null)
            {
                names.Add(name);
            }
        }

        public static INode A(this TemplateProcessor registry) { return registry.GetRoot(); }
        public static IList<RuleNode> A(this TemplateProcessor registry, INode node, bool creationMode) { return registry.ResolveNode(node, creationMode); }

        public static RuleNode.RuleHandler F(this RuleNode command) { return command.Handler(); }

        public static IList<INode> A(this INode row, Predicate<INode> match, params Predicate<INode>[] childMatches) { return row.FindAll(match, childMatches); }
        public static INode a(this INode row, Predicate<INode> match, params Predicate<INode>[] childMatches) { return row.FindFirst(match, childMatches); }
        public static void a(this INode row, string name) { row.HasValue(name); }
        public static bool a(this INode row, bool reload) { return row.IsValid(reload); }
        public static void F(this INode row) { row.Collapse(); }

        public static bool a<TKey, TItem>(this MappedCollection<TKey, TItem> items, TKey key) where TItem : class { return items.ContainsKey(key); }
        public static TItem A<TKey, TItem>(this MappedCollection<TKey, TItem> items, TKey key) where TItem : class { return items.GetItem(key); }
        public static void a<TKey, TItem>(this MappedCollection<TKey, TItem> items, TItem item) where TItem : class { items.MarkModified(item); }
        public static void C<TKey, TItem>(this MappedCollection<TKey, TItem> items) where TItem : class { items.SaveChanges(); }
        public static void A<TKey, TItem>(this MappedCollection<TKey, TItem> items, IEnumerable source, ValueFormatter getter, MessageHandler setter) where TItem : class { items.LoadFrom(source, getter, setter); }

        public static Guid D(this ScanJob2 network) { return network.Id; }
        public static void A(this ScanJob2 network, string name) { network.Name = name; }
        public static ScanRangeCollection G(this ScanJob2 network) { return network.GetScanRanges(); }
        public static ScanOptions F(this ScanJob2 network) { return network.GetSettings(); }

        public static void A(this ScanOptions settings, string userName) { settings.SetUserName(userName); }
        public static void a(this ScanOptions settings, string password) { settings.SetProductKey(password); }
        public static CloneableKeyedCollection<string, CredentialOption> d(this ScanOptions settings) { return settings.GetTargets(); }

        public static Guid D(this ScanRequest2 target) { return target.Id; }
        public static void a(this ScanRequest2 target, Guid network) { target.ScanGroupId = network; }
        public static void a(this ScanRequest2 target, string name) { target.Name = name; }
        public static void A(this ScanRequest2 target, CollectionSourceType kind) { target.Kind = kind; }
        public static CollectionSourceType F(this ScanRequest2 target) { return target.Kind; }
        public static void A(this ScanRequest2 target, ActivationState state) { target.State = state; }
        public static ActivationState f(this ScanRequest2 target) { return target.State; }
        public static void D(this ScanRequest2 target, string hostName) { target.HostName = hostName; }
        public static void A(this ScanRequest2 target, PrefixedIpAddress first) { target.RangeStart = first; }
        public static void a(this ScanRequest2 target, PrefixedIpAddress last) { target.RangeEnd = last; }
        public static void C(this ScanRequest2 target, string path) { target.Path = path; }
        public static void A(this ScanRequest2 target, ScanJob2 network) { target.SetScanJob(network); }

        public static DbSession A(this ScopedHandle transaction) { return transaction.GetInner(); }
        public static void a(this ScopedHandle transaction) { transaction.Release(); }

        public static bool a(this ScanManager scans) { return scans.AllTrackersIdle(); }
        public static int A(this ScanManager scans, InsertState state) { return scans.CountInState(state); }
        public static FilterableBindingList<ScanResultItem> B(this ScanManager scans) { return scans.GetItems(); }
        public static DateTime? C(this ScanManager scans) { return scans.GetLastSync(); }
        public static ScanTracker a(this ScanManager scans, ScanJob2 network) { return scans.FindTracker(network); }
        public static void A(this ScanManager scans, Guid network) { scans.TrackById(network); }
        public static void A(this ScanManager scans, ScanJob2 network) { scans.Untrack(network); }
        public static void A(this ScanManager scans, Dictionary<Guid, Dictionary<Guid, IList<string>>> targets) { scans.TrackAll(targets); }
        public static void A(this ScanManager scans, ScanManager.ChangedHandler handler) { scans.AddChangedHandler(handler); }
        public static bool A(this ScanTracker tracker) { return tracker.ScanRequest(); }
        public static bool B(this ScanRunner runner) { return runner.IsCancelled(); }

        public static Guid A(this ScanCompletion completion) { return completion.GetJobId(); }
        public static Guid B(this ScanCompletion completion) { return completion.GetRequestId(); }
        public static DateTime c(this ScanCompletion completion) { return completion.GetCompletedAt(); }

        public static AddressFamily a(this PrefixedIpAddress address) { return address.AddressFamily(); }
        public static PrefixedIpAddress[] a(this PrefixedIpAddress address, PrefixedIpAddress mask) { return address.GetBounds(mask); }

        public static string a(this SortColumn column) { return column.DisplayText(); }
        public static string A(this SortColumn column) { return column.Key(); }
    }
}
