/*
 * Loads provider objects from this library and from plugin assemblies, then turns XML templates
 * stored on nodes into a tree of groups and rule nodes. Until DiscoverPlugins has run, the
 * provider collection is empty, so ParseNodes skips every non-group element. BuildGroup clones the
 * first document's template and expands include elements through database queries. It then prunes
 * the clone against each document's template with MergeElements and hands the result to
 * ParseNodes. ParseNodes recurses through groups and lets each provider, or a method tagged with
 * HandlerAttribute, finish every rule node. Static helpers format values and node labels for
 * display and walk slash-separated node paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using App.Import;
using b;
using App.Storage.Xml;
using Sql;
using DataAccess;
using Expressions;
using Reporting;

namespace App.Bootstrap
{
    public class TemplateProcessor
    {
        /// <summary>
        /// Providers are keyed by their GetName value. ParseNodes and ResolveWithHandler look them
        /// up by XML element name, so a provider's name must equal the element name it handles.
        /// </summary>
        private CloneableKeyedCollection<string, ProviderBase> providers;

        /// <summary>
        /// Creates the provider collection, keyed by GetProviderKey.
        /// </summary>
        public TemplateProcessor()
        {
            providers = new CloneableKeyedCollection<string, ProviderBase>(GetProviderKey);
        }

        private ImageSource condition;

        /// <summary>
        /// Set by Initialize and read through GetRoot; it stays null until Initialize has run.
        /// </summary>
        private INode root;

        public INode GetRoot()
        {
            return root;
        }
        private void SetRoot(INode value)
        {
            root = value;
        }

        /// <summary>
        /// Holds the result of the registration's GetDueNotice call, stored by Initialize. A
        /// non-null value makes Initialize set the application-changing value on the root.
        /// </summary>
        private LicenseException options;

        public LicenseException GetOptions()
        {
            return options;
        }
        private void SetOptions(LicenseException value)
        {
            options = value;
        }

        /// <summary>
        /// Registers icons for the provider assembly, then builds a single node under a new
        /// container, makes the node its own root and stores it as the root; the
        /// application-changing flag is set on the root only when options are returned.
        /// </summary>
        public void Initialize()
        {
            // Icons from the provider assembly are registered before any node is built, under the
            // context assembly name and culture.
            Singleton<ImageStore>.GetInstance().LoadResources(typeof(ProviderBase).Assembly, Res.ContextAssemblyName, Res.ContextCultureInfo);

            DataNode container = new DataNode();
            container.SetValue(Res.ContextDirectoryPath, Res.DefaultString);

            // Reads the container's first child by index, so the container must hold at least one
            // node after the SetValue call above.
            INode node = container[0];
            // The node is made its own root before the options check below works through
            // node.Root().
            node.SetRoot(node);

            this.SetOptions(Singleton<ImportSession>.GetInstance().GetRegistration().GetDueNotice());

            if (this.GetOptions() != null)
            {
                node.Root().SetValue(Res.IsApplicationChangingAttrColumn, true);
            }
            else
            {
                node.Root().HasValue(Res.IsApplicationChangingAttrColumn);
            }

            this.SetRoot(node.Root());

        }

        public void DiscoverPlugins()
        {
            string directory;

            // A null directory sends control to the else branch, where only the providers built
            // into this library are loaded.
            directory = DataStore.GetRegistryValue(Singleton<DataStore>.GetInstance().OpenRegistryKey(Res.InstallationDirectoryKeyName), Res.InstallationDirectoryValueName);

            if (directory != null)
            {
                // The registry value name also serves as the name of the subfolder that holds the
                // plugin assemblies.
                directory = Path.Combine(directory, Res.InstallationDirectoryValueName);
                DirectoryInfo folder = new DirectoryInfo(directory);
                // GetFiles throws DirectoryNotFoundException when the folder does not exist.
                FileInfo[] files = folder.GetFiles(Res.PluginPatternSearch);
                // Case-insensitive name order fixes the plugin load order, and so the provider
                // order, across runs; for example, Alpha.dll loads before beta.dll.
                Array.Sort(files, TemplateProcessor.CompareFileNames);
                LoadPlugins(files);
            }
            else
            {
                // Without the installation directory the providers built into this library are
                // still loaded.
                LoadPlugins(new FileInfo[0]);
            }
        }

        /// <summary>
        /// Fills the provider collection in three steps. First come the concrete exported provider
        /// types of this library, then the exported provider types of each given plugin assembly in
        /// order. Last, Initialize is called on every provider, so no provider is initialised
        /// before all of them are registered.
        /// </summary>
        private void LoadPlugins(IEnumerable<FileInfo> files)
        {
            Assembly assembly;
            ProviderBase provider;

            // The command handlers (003) shipped as a plugin assembly of their own and are built
            // into this library now, so its own concrete providers are added first.
            foreach (Type type in typeof(ProviderBase).Assembly.GetExportedTypes())
            {
                if (typeof(ProviderBase).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    // Activator.CreateInstance needs a public parameterless constructor on each
                    // such type.
                    providers.Add((ProviderBase)Activator.CreateInstance(type));
                }
            }

            foreach (FileInfo file in files)
            {
                assembly = Assembly.LoadFrom(file.FullName);
                // The plugin's icons are registered under its assembly name in upper invariant
                // case; for example, Plugin.Rules becomes PLUGIN.RULES.
                Singleton<ImageStore>.GetInstance().LoadResources(assembly, assembly.GetName().Name.ToUpper(CultureInfo.InvariantCulture), StringTable.aL());

                // Files whose name contains the script plugin name still have their icons
                // registered but contribute no providers.
                if (!file.Name.Contains(Res.PluginScriptName))
                {
                    foreach (Type type in assembly.GetExportedTypes())
                    {
                        if (typeof(ProviderBase).IsAssignableFrom(type))
                        {
                            provider = (ProviderBase)Activator.CreateInstance(type);
                            providers.Add(provider);
                        }
                    }
                }
            }

            // Runs over built-in and plugin providers alike, in registration order.
            foreach (ProviderBase item in providers)
            {
                item.Initialize();
            }
        }

        /// <summary>
        /// Wraps one node as a single-item list with no complements and resolves it in the given
        /// mode.
        /// </summary>
        public IList<RuleNode> ResolveNode(INode node, bool creationMode)
        {
            List<INode> nodes = new List<INode>();
            nodes.Add(node);
            return this.ResolveNodes(nodes, null, creationMode);
        }

        /// <summary>
        /// Returns GetAllItems of the unnamed top-level group that BuildGroup builds from the
        /// nodes' merged template.
        /// </summary>
        public IList<RuleNode> ResolveNodes(IList<INode> nodes, IList<INode> complements, bool creationMode)
        {
            GroupNode group;

            group = this.BuildGroup(nodes, complements, creationMode);

            return group.GetAllItems();
        }

        /// <summary>
        /// Walks template elements in document order and adds groups and rule nodes to parent.
        /// Group elements recurse first, so their content is known before the code decides whether
        /// to keep them. Other elements are handled only when a provider is registered under the
        /// element name. Unknown elements and non-element nodes are skipped.
        /// </summary>
        private void ParseNodes(XmlNodeList nodes, GroupNode parent, IList<INode> documents, IList<INode> complements, bool creationMode)
        {
            string groupName;
            GroupNode group;
            bool hasContent;

            foreach (XmlNode node in nodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null)
                {
                    if (element.Name == Res.Group)
                    {
                        // A group without the name attribute keeps a null name; a name that is
                        // present goes through FormatText.
                        groupName = null;
                        if (element.Attributes[Res.GroupNameAttribute] != null)
                        {
                            groupName = AppBootstrap.FormatText(element.Attributes[Res.GroupNameAttribute].Value);
                        }

                        group = new GroupNode(parent, groupName);
                        group.IsExpanded(Helpers.ToBoolean(element.GetAttribute(Res.IsGroupDisplayed)));
                        // Children are parsed into the new group before the completion check
                        // below, which inspects the items they added.
                        this.ParseNodes(element.ChildNodes, group, documents, complements, creationMode);

                        // With the completed flag set, the group is kept only if at least one item
                        // in group.GetText() has non-empty text. For example, a group whose rule
                        // nodes were all hidden has no items and is dropped. Without the flag, the
                        // group is kept even when empty.
                        if (Helpers.ToBoolean(element.GetAttribute(Res.IsGroupCompleted)))
                        {
                            hasContent = false;
                            foreach (LabelHolder item in group.GetText())
                            {
                                if (!string.IsNullOrEmpty(item.GetText()))
                                {
                                    hasContent = true;
                                }
                            }
                        }
                        else
                        {
                            hasContent = true;
                        }

                        if (hasContent)
                        {
                            parent.GetText().Add(group);
                        }
                    }
                    else
                    {
                        string providerName = element.Name;

                        if (providers.Contains(providerName))
                        {
                            // Provider elements must carry the options attribute; when it is
                            // absent, the attribute indexer returns null and reading Value throws
                            // NullReferenceException.
                            string option = element.Attributes[Res.OptionsAttributeName].Value;

                            // In detail mode the provider adds nodes to parent itself, using the
                            // factory to turn each text into an exclusive RuleNode tied to this
                            // element and the documents.
                            if (option == Res.OptionDetail)
                            {
                                ProviderBase provider = providers[providerName];

                                provider.Process(element, parent, new App.Storage.Xml.Converter<string, RuleNode>(text => new RuleNode(providers[providerName], text, NodeFlags.Exclusive, null, null, condition, documents, element, null)));
                            }
                            else
                            {
                                // An option starting with the OptionHideOnCreateCase text hides
                                // the element when creationMode is false. One starting with
                                // OptionHideOnUpdateCase hides it when creationMode is true.
                                bool hidden = false;

                                if (option.StartsWith(Res.OptionHideOnCreateCase) && !creationMode)
                                {
                                    hidden = true;
                                }

                                if (option.StartsWith(Res.OptionHideOnUpdateCase))
                                {
                                    if (creationMode)
                                    {
                                        hidden = true;
                                    }
                                }

                                if (!hidden)
                                {
                                    // The option string goes into the same constructor slot that
                                    // the detail-mode factory fills with provider text.
                                    RuleNode ruleNode = new RuleNode(providers[providerName], option, NodeFlags.Exclusive, null, null, this.condition, documents, element, null);

                                    ruleNode.FilteredItems(complements);

                                    // When filtered items exist, the node is required unless
                                    // resolving them yields a child with Script flags and an
                                    // Exclusive evaluator. For example, a complement rule whose
                                    // visibility is OptionHidden gets Script flags and clears the
                                    // requirement.
                                    if (ruleNode.FilteredItems() != null)
                                    {
                                        ruleNode.IsRequired(true);

                                        // Complements are resolved in update mode with no
                                        // complements of their own.
                                        foreach (RuleNode child in this.ResolveNodes(ruleNode.FilteredItems(), null, false))
                                        {
                                            if (child.Flags() == TreeIconKind.Script && child.Evaluator() == NodeFlags.Exclusive)
                                            {
                                                ruleNode.IsRequired(false);
                                            }
                                        }
                                    }

                                    // A handler method or the provider's Resolve may return a
                                    // different node or null; null keeps the element out of the
                                    // tree.
                                    ruleNode = this.ResolveWithHandler(providerName, ruleNode, creationMode);

                                    if (ruleNode != null)
                                    {
                                        // A resolved node must have text; empty or null text
                                        // throws, with the option value in the message.
                                        if (string.IsNullOrEmpty(((LabelHolder)ruleNode).GetText()))
                                        {
                                            throw new DataNodeException(Res.NameCannotBeNull, option);
                                        }

                                        // Text, filter and path are replaced by their formatted
                                        // form only when they are localization keys; other values
                                        // stay as they are.
                                        if (StringLocalizer.IsLocalizationKey(((LabelHolder)ruleNode).GetText()))
                                        {
                                            ((LabelHolder)ruleNode).SetText(AppBootstrap.FormatText(((LabelHolder)ruleNode).GetText()));
                                        }

                                        if (StringLocalizer.IsLocalizationKey(ruleNode.Filter()))
                                        {
                                            ruleNode.Filter(AppBootstrap.FormatText(ruleNode.Filter()));
                                        }

                                        if (StringLocalizer.IsLocalizationKey(ruleNode.Path()))
                                        {
                                            ruleNode.Path(AppBootstrap.FormatText(ruleNode.Path()));
                                        }

                                        if (Helpers.ToBoolean(element.GetAttribute(Res.HasColon)))
                                        {
                                            ruleNode.IsActive(true);
                                        }

                                        // The visibility attribute picks the node's icon kind.
                                        // OptionInvisible leaves the flags as they are, and any
                                        // unlisted value throws ProcessingException naming that
                                        // value.
                                        string iconKind = element.GetAttribute(Res.OptionVisibility);

                                        switch (iconKind)
                                        {
                                            case Res.OptionHideOnCreateCase:
                                                ruleNode.Flags(TreeIconKind.Database);
                                                break;
                                            case Res.OptionHideOnUpdateCase:
                                                ruleNode.Flags(TreeIconKind.Computer);
                                                break;
                                            case Res.OptionHideOnCreateUpdateCase:
                                                ruleNode.Flags(TreeIconKind.Device);
                                                break;
                                            case Res.OptionEditable:
                                                ruleNode.Flags(TreeIconKind.Group);
                                                break;
                                            case Res.OptionReadOnly:
                                                ruleNode.Flags(TreeIconKind.User);
                                                break;
                                            case Res.OptionHidden:
                                                ruleNode.Flags(TreeIconKind.Script);
                                                break;
                                            case Res.OptionVisible:
                                                ruleNode.Flags(TreeIconKind.Unknown);
                                                break;
                                            case Res.OptionInvisible:
                                                break;
                                            default:
                                                throw new ProcessingException(Res.OptionAttributeValueNotFoundCase, iconKind);
                                        }

                                        // Only nodes that survived hiding and resolution reach the
                                        // parent.
                                        parent.GetText().Add(ruleNode);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches the provider's runtime type for a public method tagged with a HandlerAttribute
        /// whose name equals node.Name(), comparing ordinally and case-sensitively. The first match
        /// in reflection order is invoked with node and creationMode and must return a RuleNode.
        /// Without a match, the provider's Resolve decides.
        /// </summary>
        internal RuleNode ResolveWithHandler(string providerName, RuleNode node, bool creationMode)
        {
            object entry;
            ProviderBase provider;

            entry = providers[providerName];

            provider = (ProviderBase)entry;

            foreach (MethodInfo method in entry.GetType().GetMethods())
            {
                // With inherit set to true, attributes on overridden base methods are found too,
                // and AllowMultiple lets one method serve several names.
                foreach (HandlerAttribute attribute in method.GetCustomAttributes(typeof(HandlerAttribute), true))
                {
                    if (attribute.GetName() == node.Name())
                    {
                        // The method must take exactly a RuleNode and a bool. Exceptions it throws
                        // reach the caller wrapped in TargetInvocationException.
                        return (RuleNode)method.Invoke(provider, new object[] { node, creationMode });
                    }
                }
            }
            return provider.Resolve(node, creationMode);
        }

        /// <summary>
        /// Prunes head in place so that only children with a counterpart in complement remain,
        /// recursing into each matched pair. Two elements match when they have the same name, the
        /// same attribute count, equal values for every attribute and equal trimmed inner text.
        /// When a matched child's own merge returns false, it is removed under the template root or
        /// a group element; elsewhere the result becomes false.
        /// </summary>
        private bool MergeElements(XmlElement head, XmlElement complement)
        {
            bool allMatched = true;

            // Children are copied to a list first, because removing them from the live ChildNodes
            // list while enumerating it would disturb the loop.
            List<XmlNode> children = new List<XmlNode>();
            foreach (XmlNode child in head.ChildNodes)
            {
                children.Add(child);
            }

            XmlElement element;
            XmlElement match;
            XmlAttribute attribute;

            foreach (XmlNode child in children)
            {
                element = child as XmlElement;
                if (element != null)
                {
                    match = null;
                    foreach (XmlNode candidate in complement.ChildNodes)
                    {
                        match = candidate as XmlElement;
                        // For example, an element with a=1 matches another with a=1, but not one
                        // with a=1 and b=2, because the attribute counts differ.
                        if (match != null && match.Name == element.Name && match.Attributes.Count == element.Attributes.Count)
                        {
                            foreach (XmlAttribute source in element.Attributes)
                            {
                                attribute = match.Attributes[source.Name];
                                if (attribute == null || attribute.Value != source.Value)
                                {
                                    match = null;
                                    break;
                                }
                            }
                            // Inner text spans all descendant text, so matched elements must also
                            // agree on nested text.
                            if (match == null || element.InnerText.Trim() != match.InnerText.Trim())
                            {
                                match = null;
                            }
                        }
                        else
                        {
                            match = null;
                        }

                        // The first matching candidate wins; later siblings are not tried.
                        if (match != null)
                        {
                            break;
                        }
                    }
                    if (match != null)
                    {
                        if (!this.MergeElements(element, match))
                        {
                            if (head.Name == Res.GXmlRootName || head.Name == Res.Group)
                            {
                                element.ParentNode.RemoveChild(element);
                            }
                            else
                            {
                                allMatched = false;
                            }
                        }
                    }
                    else
                    {
                        // A head child with no counterpart is removed. BuildGroup repeats this for
                        // each document, so whatever survives has a counterpart in each one.
                        element.ParentNode.RemoveChild(element);
                    }
                }
            }
            return allMatched;
        }

        /// <summary>
        /// Single-document form of BuildGroup.
        /// </summary>
        public GroupNode ResolveGroup(INode document, IList<INode> complements, bool creationMode)
        {
            List<INode> documents = new List<INode>();
            documents.Add(document);

            return BuildGroup(documents, complements, creationMode);
        }

        /// <summary>
        /// Returns an empty unnamed group when there are no nodes or the first node holds no
        /// template. Otherwise every node must hold an XmlDocument under the template name, or the
        /// cast throws.
        /// </summary>
        public GroupNode BuildGroup(IList<INode> nodes, IList<INode> complements, bool creationMode)
        {
            IList<INode> documents = new List<INode>(nodes);
            GroupNode group = new GroupNode((GroupNode)null);

            if (documents.Count > 0 && documents[0].GetValue(Res.GXmlRootName) != null)
            {
                //Head XML
                XmlDocument head = (XmlDocument)((XmlDocument)documents[0].GetValue(Res.GXmlRootName)).CloneNode(true);
                // One resolver serves the head and every complement, so its cache runs each
                // distinct include query at most once per build.
                IncludeResolver resolver = new IncludeResolver();
                resolver.ResolveIncludes(head);

                XmlDocument complement;
                // Complement attributes on Head
                foreach (INode document in documents)
                {
                    // Each stored template is cloned, so only head is changed by the merge.
                    complement = (XmlDocument)((XmlDocument)document.GetValue(Res.GXmlRootName)).CloneNode(true);
                    resolver.ResolveIncludes(complement);
                    this.MergeElements(head.DocumentElement, complement.DocumentElement);
                }

                // The same Res.OptionDetail string serves here as the XPath that selects the
                // elements to parse under the document element.
                this.ParseNodes(head.DocumentElement.SelectNodes(Res.OptionDetail), group, documents, complements, creationMode);
            }
            return group;
        }

        /// <summary>
        /// Retourne la liste de toutes les actions définies sur le plugin.
        /// </summary>
        /// <returns></returns>
        public IList<App.Storage.Xml.Converter<INode, ItemHolder>> GetProviderPairs()
        {
            List<App.Storage.Xml.Converter<INode, ItemHolder>> result = new List<App.Storage.Xml.Converter<INode, ItemHolder>>();

            IList<App.Storage.Xml.Converter<INode, ItemHolder>> pairs;

            foreach (ProviderBase provider in providers)
            {
                pairs = provider.GetPairs();

                // Providers returning null, the ProviderBase default, add nothing.
                if (pairs != null)
                {
                    result.AddRange(pairs);
                }
            }
            return result;
        }

        /// <summary>
        /// Every provider receives the same view and arguments, in registration order.
        /// </summary>
        public void ApplyToProviders(ITreeView view, string[] arguments)
        {
            foreach (ProviderBase provider in providers)
            {
                provider.Apply(view, arguments);
            }
        }

        /// <summary>
        /// Calls Invoke on the first provider, in registration order, for which NameComparer.A with
        /// its name and providerName is true, and returns that result. Returns null when no
        /// provider qualifies.
        /// </summary>
        public object CallProvider(ITreeView view, string providerName, string method, params object[] arguments)
        {
            foreach (ProviderBase provider in providers)
            {
                if (NameComparer.A(provider.GetName(), providerName))
                {
                    return provider.Invoke(view, method, arguments);
                }
            }
            return null;
        }

        /// <summary>
        /// For example, name Orders and short name " ORD " give Orders, the separator, then ORD. A
        /// null or blank short name leaves the name unchanged. A null name with a short name gives
        /// the separator and the short name, because concatenation treats null as empty.
        /// </summary>
        public static string GetDisplayName(INode node)
        {
            string result = (string)node.GetValue(Res.EasyViewNameColumn);
            string shortName = (string)node.GetValue(Res.ShortTableNameColumn);

            if (shortName != null && shortName.Trim().Length > 0)
            {
                result += Res.ListDisplayNameSeparator + shortName.Trim();
            }

            return result;
        }

        /// <summary>
        /// Uses FormatValueWithOptions with useCulture false, so text goes through FormatText
        /// rather than StripMarkers.
        /// </summary>
        public static string FormatValue(object value, string defaultText)
        {
            return TemplateProcessor.FormatValueWithOptions(value, defaultText, false);
        }

        /// <summary>
        /// Chooses by runtime type. Null gives defaultText, and a bool gives the true or false
        /// resource text. A DateTime gives the zero-date text for RecordStore.OpenEndDate, a short
        /// date at midnight, or the full date and time otherwise. A decimal uses
        /// DecimalDisplayFormat, and anything else uses ToString. For bool and other values,
        /// useCulture picks StripMarkers over FormatText.
        /// </summary>
        public static string FormatValueWithOptions(object value, string defaultText, bool useCulture)
        {
            string result;

            if (value == null)
            {
                result = defaultText;
            }
            else if (value is bool)
            {
                result = (bool)value ? Res.MsAccessBooleanTrue : Res.MsAccessBooleanFalse;
                if (useCulture)
                {
                    result = StringLocalizer.StripMarkers(result);
                }
                else
                {
                    result = AppBootstrap.FormatText(result);
                }
            }
            else if (value is DateTime)
            {
                DateTime date = (DateTime)value;

                if (date == RecordStore.OpenEndDate)
                {
                    result = AppBootstrap.FormatText(Res.ZeroDate);
                }
                else
                {
                    // Milliseconds are not checked, so a value at 00:00:00.5 still shows as a
                    // short date.
                    if (date.Hour == 0 && date.Minute == 0 && date.Second == 0)
                    {
                        result = date.ToShortDateString();
                    }
                    else
                    {
                        result = date.ToString();
                    }
                }
            }

            else if (value is decimal)
            {
                result = ((decimal)value).ToString(Res.DecimalDisplayFormat);
            }
            else if (useCulture)
            {
                result = StringLocalizer.StripMarkers(value.ToString());
            }
            else
            {
                result = AppBootstrap.FormatText(value.ToString());
            }

            return result;
        }

        /// <summary>
        /// Formats the version value with defaultText. When the node has a designation, it is
        /// appended between Res.DesignationDynamicAboveValue and Res.DesignationDynamicBelowValue.
        /// </summary>
        public static string FormatNode(INode node, string defaultText)
        {
            object version = node.GetValue(Res.VersionColumn);
            string result = TemplateProcessor.FormatValue(version, defaultText);
            object designation = node.GetValue(Res.DesignationValue);
            if (designation != null)
            {
                result = result + Res.DesignationDynamicAboveValue + TemplateProcessor.FormatValue(designation, StringTable.X()) + Res.DesignationDynamicBelowValue;
            }
            return result;
        }

        /// <summary>
        /// Resolves a slash-separated path one segment at a time. A segment found in the node's
        /// reference dictionary follows that reference; otherwise every child whose key matches the
        /// segment as a glob pattern is followed, so results can branch. For example, A/B* takes
        /// the reference or the children matching A, then each of their children matching B*. An
        /// empty path returns the node itself.
        /// </summary>
        public static IList<INode> GetNodeKey(INode node, string path)
        {
            List<INode> result;
            string head;
            string rest;
            int separator;
            IDictionary<string, INode> references;
            INode reference;
            string key;

            if (string.IsNullOrEmpty(path))
            {
                List<INode> single = new List<INode>();
                single.Add(node);
                return single;
            }

            result = new List<INode>();

            head = path;
            rest = null;

            // Only the first slash splits the path, so rest may hold more segments for the
            // recursive call. A trailing slash, as in A/, leaves an empty rest that returns each
            // matched node.
            separator = path.IndexOf('/');
            if (separator >= 0)
            {
                head = path.Substring(0, separator);
                rest = path.Substring(separator + 1);
            }


            references = node.GetValue(Res.ReferenceAccessor) as IDictionary<string, INode>;

            reference = null;
            // A reference hit skips the children entirely, even when some child's key would also
            // match.
            if (references != null && references.TryGetValue(head, out reference))
            {
                if (rest != null)
                {
                    result.AddRange(TemplateProcessor.GetNodeKey(reference, rest));
                }
                else
                {
                    result.Add(reference);
                }
            }
            else
            {
                foreach (INode child in node)
                {
                    // Each child's key value must be a string or null, or the cast throws.
                    key = (string)child.GetValue(Res.KeyColumnName);

                    if (Helpers.MatchGlobPattern(key, head))
                    {
                        if (rest != null)
                        {
                            result.AddRange(TemplateProcessor.GetNodeKey(child, rest));
                        }
                        else
                        {
                            result.Add(child);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The name of the node's icon: its display image value, or null when it has none.
        /// </summary>
        public static string GetIconName(INode node)
        {
            return node.GetValue(StringTable.gX()) as string;
        }

        private static string GetProviderKey(ProviderBase provider)
        {
            return provider.GetName();
        }

        /// <summary>
        /// Case-insensitive comparison under the current culture, used to order plugin files.
        /// </summary>
        private static int CompareFileNames(FileInfo first, FileInfo second)
        {
            return string.Compare(first.Name, second.Name, true);
        }

        /// <summary>
        /// Thrown by ParseNodes for an unknown visibility value. The args overload runs
        /// string.Format, so braces in the message must be valid placeholders.
        /// </summary>
        public class ProcessingException
            : Exception
        {
            public ProcessingException(string message)
                : base(message)
            {
            }
            public ProcessingException(string message, params object[] args)
                : this(string.Format(message, args))
            {
            }
        }

        /// <summary>
        /// Replaces each include element selected by Res.XmlTemplateNode with the child nodes of an
        /// XML document read from the database. The element's trimmed text is parsed as a SQL
        /// select. The query must return exactly one row whose first column holds the XML;
        /// otherwise the element is just removed. Results, including misses, are cached per
        /// expression for the resolver's lifetime.
        /// </summary>
        public class IncludeResolver
        {
            private Dictionary<string, XmlDocument> cache = new Dictionary<string, XmlDocument>();

            public void ResolveIncludes(XmlDocument document)
            {
                foreach (XmlElement elem in document.SelectNodes(Res.XmlTemplateNode))
                {
                    // The trimmed text is the cache key, so expressions that differ only in
                    // surrounding whitespace share one query.
                    string expression = elem.InnerText.Trim();

                    SelectStatement query;
                    DataTable dt;
                    XmlDocument xd;

                    if (!cache.TryGetValue(expression, out xd))
                    {
                        // Load
                        query = SqlStatementParser.ParseAsNode(expression);

                        dt = AppBootstrap.CurrentSession().QueryTable((SqlNode)query);

                        // Zero rows and several rows both count as no document.
                        if (dt.Rows.Count == 1)
                        {
                            // Document
                            xd = new XmlDocument();
                            xd.LoadXml((string)dt.Rows[0][0]);
                        }
                        else
                        {
                            xd = null;
                        }

                        // Misses are cached as null too, so such an expression is queried only
                        // once per resolver.
                        cache.Add(expression, xd);
                    }

                    if (xd != null)
                    {
                        // Replacement
                        XmlNode refNode = elem;

                        // For each child of incoming document, insert after reference node a copy of child node
                        foreach (XmlNode childOfIncomingDocument in xd.DocumentElement.ChildNodes)
                        {
                            // Each insert returns the new node, which becomes the anchor for the
                            // next one, so the imported children keep their source order.
                            // ImportNode with deep set to true copies each child into the head
                            // document.
                            refNode = elem.ParentNode.InsertAfter(elem.OwnerDocument.ImportNode(childOfIncomingDocument, true), refNode);
                        }
                    }
                    // Remove the include element
                    elem.ParentNode.RemoveChild(elem);
                }
            }
        }
    }
}
