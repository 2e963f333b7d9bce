/*
 * Provides the tree commands for products, product folders, license packs, software rules and
 * device-to-product license assignments. Most commands come as a pair of methods. The method
 * marked with a Command attribute looks at the selected items and may return null to hide the
 * command; otherwise it sets the command's text, description, icon and handler and returns it. The
 * handler makes the change when the command runs. Handlers load entity tables either from tree
 * nodes (LoadFrom with getter/setter delegates) or from the session by field queries, edit them,
 * call SaveChanges, and then refresh or reselect nodes through the action context. Initialize
 * registers lookup case expressions on the executor root and then loads per-letter settings; the
 * static predicate and delegate fields are created lazily and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using App.Bootstrap;
using App.Import;
using App.Storage.Xml;
using DataAccess;
using Expressions;
using Mapping;
using Reporting;
using Sql;
using ActionContext = App.Import.ITreeView;
using CellName = Sql.ColumnRef;
using CellOwner = Sql.TableIdentifier;
using CellText = Sql.SqlDataSource;
using CellValue = Sql.SqlNode;
using CellWrapper = Sql.ConstantValue;
using CommandAttribute = App.Bootstrap.HandlerAttribute;
using CommandBase = App.Import.ProviderBase;
using CommandCollection = App.Import.DocumentRepository;
using CommandContext = App.Import.RuleNode;
using CommandItem = App.Import.Document;
using ConfirmDialog = b.ErrorReporter;
using Connector = App.Bootstrap.DataNode;
using DataRow2 = App.Bootstrap.INode;
using DataSession = DataAccess.DbSession;
using DataSession2 = DataAccess.ScopedHandle;
using Executor = App.Bootstrap.TemplateProcessor;
using FilterExpression = Expressions.BinaryExpression;
using FilterFactory = Expressions.QueryFactory;
using ItemKind = App.Import.TreeIconKind;
using LicenseState = App.Storage.Xml.Helpers;
using RefreshMode = App.Import.RefreshOptions;
using ResourceHelper = App.Bootstrap.AppBootstrap;
using ResultKind = Expressions.ColumnDataType;
using ResultRow = Expressions.WhenThenClause;
using ResultTableEntry = Expressions.CaseExpression;
using ResultView = Expressions.PredicateGroup;
using SaveAction = Reporting.Callback;
using SettingEntry = Expressions.StringLocalizer;
using SettingsReader = App.Import.ProfileSettings;
using TextMatcher = App.Storage.Xml.Helpers;
using ValueGetter = Mapping.ValueFormatter;
using ValueSetter = Mapping.MessageHandler;

namespace App.Explorer {
    public class ProductCommands : CommandBase {
        /// <summary>
        /// Cached node predicates, each created the first time a helper or handler needs it and
        /// reused afterwards. These are static, so all instances share them.
        /// </summary>
        private static Predicate<DataRow2> productMarkerPredicate;
        private static Predicate<DataRow2> productsRootPredicate;
        private static Predicate<string> includedCommandPredicate;
        private static Predicate<DataRow2> packOwnerPredicate;
        private static Predicate<DataRow2> licensePacksPredicate;
        private static Predicate<DataRow2> ruleOwnerPredicate;
        private static Predicate<DataRow2> softwareRulesPredicate;
        private static Predicate<DataRow2> productNodePredicate;
        /// <summary>
        /// Cached field accessors that the Load* helpers pass to LoadFrom. Each is created on first
        /// use and shared by all instances.
        /// </summary>
        private static ValueGetter ruleGetter;
        private static ValueSetter ruleSetter;
        private static ValueGetter productGetter;
        private static ValueSetter productSetter;
        private static ValueGetter packGetter;
        private static ValueSetter packSetter;

        /// <summary>
        /// Localized title, which GetName also returns as the command provider's name.
        /// </summary>
        public string DisplayName {
            get { return Resources.ProductsTitle(); }
        }

        public override string GetName() {
            return this.DisplayName;
        }

        /// <summary>
        /// Runs the base initialization first. It then builds four lookup case expressions and
        /// stores each on the executor root under LookupKeyPrefix + lookup name + NameKey.
        /// LoadSettings runs last.
        /// </summary>
        public override void Initialize() {
            base.Initialize();
            ResultView view;
            ResultTableEntry entry;
            string[] names = new string[] {
                Resources.ProductLookupName(),
                Resources.IdLookupName(),
                Resources.TypeLookupName(),
                Resources.AmountLookupName()
            };
            // Each pass builds a fresh PredicateGroup of WhenThenClause pairs, mapping a stored
            // key to its display text. Calling Initialize again overwrites the same root keys.
            foreach (string name in names) {
                view = new ResultView();
                // The amount lookup is the only one keyed by int. The other three use Guid keys,
                // so they need a separate loop over a differently typed sequence.
                if (name == Resources.AmountLookupName()) {
                    foreach (KeyValuePair<int, string> keyValuePair in LicensePack.AmountKeySelector)
                        ((StatementCollection<ResultRow>)view).Add(new ResultRow((CellValue)new CellWrapper(keyValuePair.Key), (CellText)new CellWrapper(keyValuePair.Value)));
                }
                else {
                    // Any name that is neither the product nor the id lookup gets the type
                    // selector. In this array that is only the type lookup name.
                    IEnumerable<KeyValuePair<Guid, string>> lookup = name == Resources.ProductLookupName() ? LicensePack.ProductKeySelector : (name == Resources.IdLookupName() ? LicensePack.IdKeySelector : LicensePack.TypeKeySelector);
                    foreach (KeyValuePair<Guid, string> keyValuePair in lookup)
                        ((StatementCollection<ResultRow>)view).Add(new ResultRow((CellValue)new CellWrapper(keyValuePair.Key), (CellText)new CellWrapper(keyValuePair.Value)));
                }
                // The case expression reads the column named after the lookup. Its else-value is a
                // null constant typed NullType, so a key missing from the lookup produces null.
                entry = new ResultTableEntry((CellText)new CellName((CellOwner)null, name), view, (CellText)new CellWrapper((object)null, ResultKind.NullType));
                Singleton<Executor>.GetInstance().GetRoot().SetValue(Resources.LookupKeyPrefix() + name + Resources.NameKey(), (object)entry);
            }
            // Settings are loaded after all lookups have been registered on the root.
            LoadSettings();
        }

        /// <summary>
        /// Static, so it can run without an instance. For each character in SettingLetters it reads
        /// one setting and writes two string entries. Example for letter 'A' with stored value "x":
        /// entry SettingEntryPrefix+"A" becomes "x", and entry
        /// SettingEntryPrefix+"A"+SettingVariantSuffix becomes "x"+SettingVariantSuffix.
        /// </summary>
        public static void LoadSettings() {
            SettingsReader reader = new SettingsReader(Resources.SettingsSection());
            foreach (char letter in Resources.SettingLetters()) {
                // A null default means a missing setting comes through as null, not as an empty
                // string.
                string value = reader.GetValue(Resources.SettingKeyPrefix() + letter + Resources.SettingKeySuffix(), null);
                Singleton<SettingEntry>.GetInstance().SetStringValue(Resources.SettingEntryPrefix() + letter, value);
                // The suffix is appended only to a non-empty value. A null or empty value is
                // copied into the variant entry unchanged.
                Singleton<SettingEntry>.GetInstance().SetStringValue(Resources.SettingEntryPrefix() + letter + Resources.SettingVariantSuffix(), !string.IsNullOrEmpty(value) ? value + Resources.SettingVariantSuffix() : value);
            }
        }

        /// <summary>
        /// This provider supplies no command through Resolve. Its commands come from the
        /// Command-attributed methods.
        /// </summary>
        public override CommandContext Resolve(CommandContext command, bool checkOnly) {
            return null;
        }

        /// <summary>
        /// Both command names are routed here and told apart by command.Name(). The first selected
        /// item is read before any count check, so at least one item must be selected.
        /// </summary>
        [Command("newproduct")]
        [Command("newproductfolder")]
        public CommandContext NewProduct(CommandContext command, bool checkOnly) {
            Guid? softwareId = (Guid?)command.Items()[0].GetValue(Resources.SoftwareIdColumn());
            bool isFolder = LicenseState.ToBoolean(command.Items()[0].GetValue(Resources.IsFolderColumn()));
            // Folder branch: the command is shown only when exactly one item is selected and that
            // item is a folder. Its text and icon are set before the checks, but when null is
            // returned they are not used.
            if (command.Name() == Resources.NewFolderCommand()) {
                command.SetText(Resources.NewFolderText());
                command.Path(Resources.NewFolderDescription());
                command.Register(Resources.FolderIcon(), Resources.AddOverlay());
                if (command.Items().Count != 1)
                    return null;
                if (!LicenseState.ToBoolean(command.Items()[0].GetValue(Resources.IsFolderColumn())))
                    return null;
            }
            else {
                // Product branch: the command is hidden only when the selection is not exactly one
                // folder and the first item has no software id. Example: a single folder shows it;
                // one non-folder product row with no software id hides it; any row carrying a
                // software id shows it.
                if (!isFolder || command.Items().Count != 1) {
                    if (!softwareId.HasValue)
                        return null;
                }
                command.SetText(Resources.NewProductText());
                command.Path(Resources.NewProductDescription());
                command.Register(Resources.ProductIcon(), Resources.AddOverlay());
            }
            command.Handler(new CommandContext.RuleHandler(this.CreateProduct));
            return command;
        }

        /// <summary>
        /// Creates a product or folder from the first selected item, stores it, and for products
        /// adds one software rule per selected software row. It then refreshes the parent node and
        /// puts the new node into rename mode. An empty selection does nothing and still returns
        /// true.
        /// </summary>
        public bool CreateProduct(CommandContext command, ActionContext actions) {
            if (command.Items().Count >= 1) {
                Product product = new Product();
                product.Id = Guid.NewGuid();
                product.LicenseRoot = (Guid)command.Items()[0].GetValue(Resources.LicenseRootColumn());
                product.Name = Resources.DefaultProductName();
                // A missing parent id becomes Guid.Empty, so the new product is stored with an
                // empty parent.
                Guid? parentId = (Guid?)command.Items()[0].GetValue(Resources.ParentIdColumn());
                product.ParentId = parentId.HasValue ? parentId.Value : Guid.Empty;
                DataRow2 parentNode = command.Items()[0];
                // When the first item is a software row (it has a software id), it is not the
                // product's parent node. FindAll searches from it for a node with a product marker
                // along a path that matches the products root, and the first match is taken. At
                // least one match is expected.
                if (command.Items()[0].GetValue(Resources.SoftwareIdColumn()) != null) {
                    DataRow2 ancestor = command.Items()[0];
                    if (productMarkerPredicate == null)
                        productMarkerPredicate = new Predicate<DataRow2>(HasProductMarker);
                    if (productsRootPredicate == null)
                        productsRootPredicate = new Predicate<DataRow2>(IsProductsRoot);
                    parentNode = ancestor.FindAll(productMarkerPredicate, new Predicate<DataRow2>[] { productsRootPredicate })[0];
                }
                // Whether a folder is created depends on the command name, not on the selected
                // item.
                product.IsFolder = command.Name() == Resources.NewFolderCommand();
                if (product.IsFolder)
                    product.Name = ResourceHelper.FormatText(Resources.NewFolderText());
                // The product table and the rule table share the scoped handle's inner session.
                // Release is called only after both have been saved.
                using (DataSession2 transaction = new DataSession2(ResourceHelper.CurrentSession())) {
                    ProductTable products = new ProductTable(transaction.GetInner());
                    ((Collection<Product>)products).Add(product);
                    products.SaveChanges();
                    // Folders get no software rules. Among the selected rows, only those with a
                    // software id add a rule, each linked to the new product id with ExistRule set
                    // to 65536.
                    if (!product.IsFolder) {
                        SoftwareRuleTable rules = new SoftwareRuleTable(transaction.GetInner());
                        foreach (DataRow2 row in command.Items()) {
                            Guid? softwareId = (Guid?)row.GetValue(Resources.SoftwareIdColumn());
                            if (softwareId.HasValue) {
                                ((Collection<SoftwareRule>)rules).Add(new SoftwareRule() {
                                    ProductId = product.Id,
                                    SoftwareIndex = softwareId.Value,
                                    ExistRule = 65536
                                });
                            }
                        }
                        rules.SaveChanges();
                    }
                    transaction.Release();
                }
                // The parent is refreshed before its children are scanned so the new product is
                // among them. The loop stops at the first child whose id matches. If none matches,
                // nothing is selected.
                actions.Refresh(parentNode);
                foreach (DataRow2 child in (IEnumerable<DataRow2>)parentNode) {
                    if ((Guid)child.GetValue(Resources.IdColumn()) == product.Id) {
                        actions.Select(child);
                        actions.PutInRenameMode();
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The folder or product wording is chosen from the first item only. Flags is passed Single
        /// for exactly one item and None otherwise, and the handler itself does nothing unless the
        /// count is one.
        /// </summary>
        [Command("renameproductorfolder")]
        public CommandContext RenameProduct(CommandContext command, bool checkOnly) {
            if (LicenseState.ToBoolean(command.Items()[0].GetValue(Resources.IsFolderColumn()))) {
                command.SetText(Resources.RenameFolderText());
                command.Path(Resources.RenameFolderDescription());
            }
            else {
                command.SetText(Resources.RenameProductText());
                command.Path(Resources.RenameProductDescription());
            }
            command.Register(Resources.RenameIcon(), (string)null);
            command.Handler(new CommandContext.RuleHandler(this.ApplyRename));
            command.Flags(command.Items().Count == 1 ? ItemKind.Single : ItemKind.None);
            return command;
        }

        /// <summary>
        /// The products table is loaded from the row's Root() node, and the product is found by the
        /// row's id. Its new name comes from the edited-name column.
        /// </summary>
        public bool ApplyRename(CommandContext command, ActionContext actions) {
            if (command.Items().Count == 1) {
                DataRow2 row = command.Items()[0];
                ProductTable products = this.LoadProducts(row.Root(), ResourceHelper.CurrentSession());
                Product product = products.GetItem((Guid)row.GetValue(Resources.IdColumn()));
                product.Name = (string)row.GetValue(Resources.EditedNameColumn());
                products.MarkModified(product);
                products.SaveChanges();
                // After saving, the name is written back to the row's name column so the tree
                // shows the stored name.
                row.SetValue(Resources.NameColumn(), (object)product.Name);
            }
            return true;
        }

        /// <summary>
        /// Hidden when the selection mixes folders and products: every item must have the same
        /// folder flag as the first. Example: [folder, folder] shows the delete-folder text;
        /// [folder, product] returns null.
        /// </summary>
        [Command("deleteproductorfolder")]
        public CommandContext DeleteProduct(CommandContext command, bool checkOnly) {
            bool isFolder = LicenseState.ToBoolean(command.Items()[0].GetValue(Resources.IsFolderColumn()));
            foreach (DataRow2 row in command.Items()) {
                if (LicenseState.ToBoolean(row.GetValue(Resources.IsFolderColumn())) != isFolder)
                    return null;
            }
            if (isFolder) {
                command.SetText(Resources.DeleteFolderText());
                command.Path(Resources.DeleteFolderDescription());
            }
            else {
                command.SetText(Resources.DeleteProductText());
                command.Path(Resources.DeleteProductDescription());
            }
            command.Register(Resources.ProductIcon(), Resources.DeleteOverlay());
            command.Handler(new CommandContext.RuleHandler(this.RemoveProduct));
            return command;
        }

        /// <summary>
        /// Asks for confirmation, showing the item count and the first item's name, with No as the
        /// default button. Answering No returns false with nothing changed. Products are loaded
        /// from the first item's Root() node, so all selected items are expected to share that
        /// parent.
        /// </summary>
        public bool RemoveProduct(CommandContext command, ActionContext actions) {
            if (command.Items().Count > 0) {
                DataRow2 first = command.Items()[0];
                bool isFolder = LicenseState.ToBoolean(first.GetValue(Resources.IsFolderColumn()));
                if (isFolder) {
                    if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.ConfirmDeleteFolders(), (object)command.Items().Count, first.GetValue(Resources.NameKey())), ResourceHelper.FormatText(Resources.ConfirmCaption()), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        return false;
                }
                else if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.ConfirmDeleteProducts(), (object)command.Items().Count, first.GetValue(Resources.NameKey())), ResourceHelper.FormatText(Resources.ConfirmCaption()), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    return false;
                // A separately named session is opened for the delete. The assignment, command and
                // emptiness queries run on it.
                using (DataSession2 transaction = new DataSession2(ResourceHelper.OpenSession(Resources.DeleteSessionName()))) {
                    ProductTable products = this.LoadProducts(first.Root(), transaction.GetInner());
                    List<SaveAction> pendingSaves = new List<SaveAction>();
                    foreach (DataRow2 row in command.Items()) {
                        Product product = products.GetItem((Guid)row.GetValue(Resources.IdColumn()));
                        // A folder counts as non-empty when any product row in the database has it
                        // as ParentId. The warning returns before the pending saves, the product
                        // save and Release run, so none of those happen for this delete.
                        if (isFolder && transaction.GetInner().QueryTable((CellValue)FilterFactory.CreateSelect(Resources.ProductTableName(), new FilterExpression(FilterOperator.Equal, new CellName(Resources.ParentIdField()), new CellWrapper(product.Id)))).Rows.Count > 0) {
                            Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.FolderNotEmptyMessage(), (object)product.Name), ResourceHelper.FormatText(Resources.ConfirmCaption()), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            return true;
                        }
                        ((Collection<Product>)products).Remove(product);
                        if (!isFolder) {
                            // Assignments are queried by product id on the delete session. License
                            // packs and software rules are loaded from the row's tree nodes
                            // through helpers that use CurrentSession.
                            AssignedLicenseTable assignments = new AssignedLicenseTable(transaction.GetInner());
                            assignments.LoadWhere(Resources.ProductIdField(), (object)product.Id, (Predicate<string>)null);
                            ClearList<AssignedLicense>(assignments);
                            // Each lambda captures a local declared inside this iteration, so
                            // every pending save targets its own row's table rather than the last
                            // one.
                            pendingSaves.Add(new SaveAction(() => assignments.SaveChanges()));
                            LicensePackTable packs = this.LoadLicensePacks(this.FindLicensePacksNode(row));
                            ClearList<LicensePack>(packs);
                            pendingSaves.Add(new SaveAction(() => packs.SaveChanges()));
                            SoftwareRuleTable rules = this.LoadSoftwareRules(this.FindSoftwareRulesNode(row));
                            ClearList<SoftwareRule>(rules);
                            pendingSaves.Add(new SaveAction(() => rules.SaveChanges()));
                            CommandCollection commands = new CommandCollection(transaction.GetInner());
                            // Command documents for the product are loaded with a name filter that
                            // skips names matching ExcludedCommandPattern. Unlike the other
                            // tables, they are cleared and saved immediately.
                            if (includedCommandPredicate == null)
                                includedCommandPredicate = new Predicate<string>(IsIncludedCommand);
                            ((MappedCollection<Guid, CommandItem>)commands).LoadWhere(Resources.CommandProductField(), (object)product.Id, includedCommandPredicate);
                            ClearList<CommandItem>(commands);
                            ((MappedCollection<Guid, CommandItem>)commands).SaveChanges();
                        }
                    }
                    // Deferred saves run in the order they were added: assignments, packs, then
                    // rules for each row in turn. The products themselves are saved only after
                    // that.
                    foreach (SaveAction save in pendingSaves)
                        save();
                    products.SaveChanges();
                    transaction.Release();
                }
                // Only the first item's parent node is refreshed, because all selected items are
                // taken to share it.
                actions.Refresh(first.Root());
            }
            return true;
        }

        /// <summary>
        /// Empties the list by repeatedly removing index 0, so every element passes through
        /// RemoveAt one at a time. An empty list is left as is.
        /// </summary>
        internal static void ClearList<T>(IList<T> items) {
            while (items.Count > 0)
                items.RemoveAt(0);
        }

        /// <summary>
        /// When FilteredItems is present, PasteItems runs in check-only mode and the command is
        /// hidden if it reports false. When FilteredItems is null, the command is shown without any
        /// check.
        /// </summary>
        [Command("pasteproductorfolder")]
        public CommandContext PasteProduct(CommandContext command, bool checkOnly) {
            if (command.FilteredItems() != null && !this.PasteItems(command, null, true))
                return null;
            command.SetText(Resources.PasteText());
            command.Path(Resources.PasteDescription());
            command.Register(Resources.PasteIcon(), Resources.DeleteOverlay());
            command.Handler(new CommandContext.RuleHandler(this.PasteProductAction));
            return command;
        }

        /// <summary>
        /// Runs the same routine as the check, but with the action context and checkOnly false, so
        /// the move is actually performed.
        /// </summary>
        public bool PasteProductAction(CommandContext command, ActionContext actions) {
            return this.PasteItems(command, actions, false);
        }

        /// <summary>
        /// Moves each item in FilteredItems under the first selected item, which must be a folder.
        /// The routine returns false if the command is active or the target is not a folder. In
        /// check-only mode it stops after those checks and returns true.
        /// </summary>
        public bool PasteItems(CommandContext command, ActionContext actions, bool checkOnly) {
            if (command.IsActive())
                return false;
            DataRow2 target = command.Items()[0];
            Guid targetId = (Guid)target.GetValue(Resources.TargetIdColumn());
            if (!LicenseState.ToBoolean(target.GetValue(Resources.IsFolderColumn())))
                return false;
            if (checkOnly)
                return true;
            bool changed = false;
            // A products table is loaded once per source parent node and reused for every item
            // under that parent. The table's key also serves later as the node to refresh.
            Dictionary<DataRow2, ProductTable> tables = new Dictionary<DataRow2, ProductTable>();
            using (DataSession2 transaction = new DataSession2(ResourceHelper.CurrentSession())) {
                foreach (DataRow2 row in command.FilteredItems()) {
                    bool isDescendant = false;
                    ProductTable products;
                    if (!tables.TryGetValue(row.Root(), out products)) {
                        products = this.LoadProducts(row.Root(), transaction.GetInner());
                        tables.Add(row.Root(), products);
                    }
                    Product product = products.GetItem((Guid)row.GetValue(Resources.IdColumn()));
                    // An item is never reparented onto itself.
                    if (!(product.Id == targetId)) {
                        // This walk only looks for the target among the item's descendants; the
                        // callback always returns false, so nothing is marked modified. Example:
                        // pasting folder A into its own child B finds B's id under A, so A is
                        // skipped.
                        this.UpdateDescendants(product.Id, transaction.GetInner(), item => {
                            if (item.Id == targetId)
                                isDescendant = true;
                            return false;
                        });
                        if (!isDescendant) {
                            changed = true;
                            product.ParentId = targetId;
                            // When the target belongs to a different license root, the moved item
                            // takes the target's root. Descendants are updated too, but only those
                            // whose root differs; the callback returns true only for those, so
                            // only changed rows are saved as modified.
                            Guid licenseRoot = (Guid)target.GetValue(Resources.LicenseRootColumn());
                            if (product.LicenseRoot != licenseRoot) {
                                product.LicenseRoot = licenseRoot;
                                this.UpdateDescendants(product.Id, transaction.GetInner(), item => {
                                    if (item.LicenseRoot == licenseRoot)
                                        return false;
                                    item.LicenseRoot = licenseRoot;
                                    return true;
                                });
                            }
                            products.MarkModified(product);
                            products.SaveChanges();
                        }
                    }
                }
                transaction.Release();
            }
            // Refreshes happen only if at least one item moved. Each source parent and the target
            // are looked up again by key path from the root, not through the stored node objects,
            // and a node that cannot be found is skipped.
            if (changed) {
                foreach (KeyValuePair<DataRow2, ProductTable> keyValuePair in tables) {
                    DataRow2 node = this.ResolveNode(keyValuePair.Key);
                    if (node != null)
                        actions.Refresh(node);
                }
                DataRow2 targetNode = this.ResolveNode(target);
                if (targetNode != null) {
                    actions.Refresh(targetNode);
                    actions.Select(targetNode);
                }
            }
            return true;
        }

        /// <summary>
        /// Loads the direct children of parentId from the session and works depth-first: a folder
        /// child's subtree is handled before the callback runs on that child. Each level saves its
        /// own table after its loop. Example with A → B (folder) → C: C is updated and saved, then
        /// B.
        /// </summary>
        private void UpdateDescendants(Guid parentId, DataSession session, App.Storage.Xml.Converter<Product, bool> update) {
            ProductTable products = new ProductTable(session);
            products.LoadWhere(Resources.ParentIdField(), (object)parentId, (Predicate<string>)null);
            foreach (Product product in (Collection<Product>)products) {
                if (product.IsFolder)
                    this.UpdateDescendants(product.Id, session, update);
                if (update(product))
                    products.MarkModified(product);
            }
            products.SaveChanges();
        }

        /// <summary>
        /// Builds the key path from the node up to the executor root. Inserting at index 0 puts the
        /// path in root-to-node order, and each lambda captures its own loop-local key. Example: C
        /// under B under A gives [A, B, C]. FindFirst then walks that path from the root.
        /// </summary>
        private DataRow2 ResolveNode(DataRow2 node) {
            List<Predicate<DataRow2>> path = new List<Predicate<DataRow2>>();
            for (DataRow2 ancestor = node; ancestor != Singleton<Executor>.GetInstance().GetRoot(); ancestor = ancestor.Root()) {
                Guid key = (Guid)ancestor.GetValue(Resources.NodeKeyColumn());
                path.Insert(0, row => (Guid)row.GetValue(Resources.NodeKeyColumn()) == key);
            }
            DataRow2 root = Singleton<Executor>.GetInstance().GetRoot();
            return root.FindFirst((Predicate<DataRow2>)null, path.ToArray());
        }

        /// <summary>
        /// Shown only for exactly one selected item that is not a folder.
        /// </summary>
        [Command("newlicensepack")]
        public CommandContext NewLicensePack(CommandContext command, bool checkOnly) {
            if (command.Items().Count != 1)
                return null;
            if (LicenseState.ToBoolean(command.Items()[0].GetValue(Resources.IsFolderColumn())))
                return null;
            command.SetText(Resources.NewLicensePackText());
            command.Path(Resources.NewLicensePackDescription());
            command.Register(Resources.LicensePackIcon(), Resources.AddOverlay());
            command.Handler(new CommandContext.RuleHandler(this.CreateLicensePack));
            return command;
        }

        /// <summary>
        /// Builds a pack with a new id, the product id from the license packs node, default type,
        /// mode and maintenance type parsed from resource strings as Guids, and an amount of 0. It
        /// is added and saved only if the dialog closes with OK; on cancel nothing is stored.
        /// </summary>
        public bool CreateLicensePack(CommandContext command, ActionContext actions) {
            if (command.Items().Count == 1) {
                DataRow2 packsNode = this.FindLicensePacksNode(command.Items()[0]);
                LicensePackTable packs = this.LoadLicensePacks(packsNode);
                LicensePack pack = new LicensePack();
                pack.Id = Guid.NewGuid();
                pack.ProductId = (Guid)packsNode.GetValue(Resources.ProductIdColumn());
                pack.Type = new Guid(Resources.DefaultPackType());
                pack.Mode = new Guid(Resources.DefaultPackMode());
                pack.MaintenanceType = new Guid(Resources.DefaultMaintenanceType());
                pack.Amount = 0;
                IOptionsHost dialog = (IOptionsHost)Singleton<ConfirmDialog>.GetInstance().CreateWindow(Resources.LicensePackDialog());
                dialog.Options = pack;
                if (Singleton<ConfirmDialog>.GetInstance().ShowFormDialog(dialog) == DialogResult.OK) {
                    ((Collection<LicensePack>)packs).Add(pack);
                    packs.SaveChanges();
                    // After the save, the product node is refreshed. The packs node is then looked
                    // up again under it so the scan sees the current children, and the new pack is
                    // selected in the result view.
                    DataRow2 productNode = this.FindProductNode(command.Items()[0]);
                    actions.Refresh(productNode);
                    this.RefreshProductNode(productNode, actions);
                    foreach (DataRow2 row in (IEnumerable<DataRow2>)this.FindLicensePacksNode(productNode)) {
                        if ((Guid)row.GetValue(Resources.IdColumn()) == pack.Id) {
                            actions.SelectResultViewNode(row, false);
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Always returned, never hidden. Flags gets Single for exactly one item, and the handler
        /// acts only on a single item.
        /// </summary>
        [Command("editlicensepack")]
        public CommandContext EditLicensePack(CommandContext command, bool checkOnly) {
            command.SetText(Resources.EditLicensePackText());
            command.Path(Resources.EditLicensePackDescription());
            command.Register(Resources.LicensePackIcon(), Resources.EditOverlay());
            command.Handler(new CommandContext.RuleHandler(this.ApplyLicensePack));
            command.Flags(command.Items().Count == 1 ? ItemKind.Single : ItemKind.None);
            return command;
        }

        /// <summary>
        /// The row's Root() node is the license packs node. Rows whose id is not in the loaded
        /// table are ignored. The pack is marked modified and saved only when the dialog closes
        /// with OK.
        /// </summary>
        public bool ApplyLicensePack(CommandContext command, ActionContext actions) {
            if (command.Items().Count == 1) {
                DataRow2 row = command.Items()[0];
                LicensePackTable packs = this.LoadLicensePacks(row.Root());
                if (packs.ContainsKey((Guid)row.GetValue(Resources.IdColumn()))) {
                    LicensePack pack = packs.GetItem((Guid)row.GetValue(Resources.IdColumn()));
                    IOptionsHost dialog = (IOptionsHost)Singleton<ConfirmDialog>.GetInstance().CreateWindow(Resources.LicensePackDialog());
                    dialog.Options = pack;
                    if (Singleton<ConfirmDialog>.GetInstance().ShowFormDialog(dialog) == DialogResult.OK) {
                        packs.MarkModified(pack);
                        packs.SaveChanges();
                        DataRow2 productNode = this.FindProductNode(row);
                        actions.Refresh(productNode);
                        foreach (DataRow2 child in (IEnumerable<DataRow2>)this.FindLicensePacksNode(productNode)) {
                            if ((Guid)child.GetValue(Resources.IdColumn()) == pack.Id) {
                                actions.SelectResultViewNode(child, false);
                                break;
                            }
                        }
                        this.RefreshProductNode(productNode, actions);
                    }
                }
            }
            return true;
        }

        [Command("deletelicensepack")]
        public CommandContext DeleteLicensePack(CommandContext command, bool checkOnly) {
            command.SetText(Resources.DeleteLicensePackText());
            command.Path(Resources.DeleteLicensePackDescription());
            command.Register(Resources.LicensePackIcon(), Resources.DeleteOverlay());
            command.Handler(new CommandContext.RuleHandler(this.RemoveLicensePack));
            return command;
        }

        /// <summary>
        /// Asks for confirmation with the item count; No returns false. All selected packs are
        /// removed from the table loaded from the first item's parent and saved with a single
        /// SaveChanges call.
        /// </summary>
        public bool RemoveLicensePack(CommandContext command, ActionContext actions) {
            if (command.Items().Count > 0) {
                DataRow2 first = command.Items()[0];
                if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(ResourceHelper.FormatText(Resources.ConfirmDeleteLicensePacks(), (object)command.Items().Count), ResourceHelper.FormatText(Resources.ConfirmCaption()), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    return false;
                LicensePackTable packs = this.LoadLicensePacks(first.Root());
                foreach (DataRow2 row in command.Items()) {
                    LicensePack pack = packs.GetItem((Guid)row.GetValue(Resources.IdColumn()));
                    ((Collection<LicensePack>)packs).Remove(pack);
                }
                packs.SaveChanges();
                actions.Refresh(this.FindProductNode(first));
                this.RefreshProductNode(this.FindProductNode(first), actions);
            }
            return true;
        }

        /// <summary>
        /// Shown only for exactly one selected item that is not a folder. This guarantees the
        /// handler's first-item access.
        /// </summary>
        [Command("editsoftwarerules")]
        public CommandContext EditSoftwareRules(CommandContext command, bool checkOnly) {
            if (command.Items().Count != 1 || LicenseState.ToBoolean(command.Items()[0].GetValue(Resources.IsFolderColumn())))
                return null;
            command.SetText(Resources.EditSoftwareRulesText());
            command.Path(Resources.EditSoftwareRulesDescription());
            command.Register(Resources.SoftwareRulesIcon(), Resources.EditOverlay());
            command.Handler(new CommandContext.RuleHandler(this.ApplySoftwareRules));
            return command;
        }

        /// <summary>
        /// The editor receives the rules table, the product id and the product node. The node is
        /// cast to DataNode, so the product node must be of that type. The rules are saved and the
        /// product node refreshed only when the dialog closes with OK.
        /// </summary>
        public bool ApplySoftwareRules(CommandContext command, ActionContext actions) {
            DataRow2 rulesNode = this.FindSoftwareRulesNode(command.Items()[0]);
            SoftwareRuleTable rules = this.LoadSoftwareRules(rulesNode);
            DataRow2 productNode = this.FindProductNode(command.Items()[0]);
            IEntityRecord editor = (IEntityRecord)Singleton<ConfirmDialog>.GetInstance().CreateWindow(Resources.SoftwareRulesDialog());
            editor.Document = rules;
            editor.Identifier = (Guid)productNode.GetValue(Resources.IdColumn());
            editor.Profile = (Connector)productNode;
            if (Singleton<ConfirmDialog>.GetInstance().ShowFormDialog(editor) == DialogResult.OK) {
                rules.SaveChanges();
                this.RefreshProductNode(productNode, actions);
            }
            return true;
        }

        /// <summary>
        /// Collects the distinct product ids of the selected device rows. The command is shown only
        /// when there is exactly one, so an empty selection (count 0) and mixed products both hide
        /// it.
        /// </summary>
        [Command("assigndevicetoproduct")]
        public CommandContext AssignDevice(CommandContext command, bool checkOnly) {
            List<Guid> products = new List<Guid>();
            foreach (DataRow2 row in command.Items()) {
                Guid productId = (Guid)row.GetValue(Resources.DeviceProductColumn());
                if (!products.Contains(productId))
                    products.Add(productId);
            }
            if (products.Count != 1)
                return null;
            command.SetText(Resources.AssignDeviceText());
            command.Path(Resources.AssignDeviceDescription());
            command.Register(Resources.LicensePackIcon(), Resources.AddOverlay());
            command.Handler(new CommandContext.RuleHandler(this.AssignDeviceAction));
            return command;
        }

        /// <summary>
        /// Shown when at least one selected row is currently assigned. Rows that are not assigned
        /// may be included, and the handler skips any that have no assignment.
        /// </summary>
        [Command("unassigndevicefromproduct")]
        public CommandContext UnassignDevice(CommandContext command, bool checkOnly) {
            int assigned = 0;
            foreach (DataRow2 row in command.Items()) {
                if (LicenseState.ToBoolean(row.GetValue(Resources.IsAssignedColumn())))
                    ++assigned;
            }
            if (assigned <= 0)
                return null;
            command.SetText(Resources.UnassignDeviceText());
            command.Path(Resources.UnassignDeviceDescription());
            command.Register(Resources.LicensePackIcon(), Resources.DeleteOverlay());
            command.Handler(new CommandContext.RuleHandler(this.UnassignDeviceAction));
            return command;
        }

        public bool AssignDeviceAction(CommandContext command, ActionContext actions) {
            return this.ApplyDeviceAssignment(command, actions, false);
        }

        public bool UnassignDeviceAction(CommandContext command, ActionContext actions) {
            return this.ApplyDeviceAssignment(command, actions, true);
        }

        /// <summary>
        /// Shared by assign and unassign. Rows are processed in order, and each row's table is
        /// saved before moving on. For example, an exception on the third row leaves the first two
        /// rows already saved.
        /// </summary>
        public bool ApplyDeviceAssignment(CommandContext command, ActionContext actions, bool unassign) {
            Dictionary<Guid, AssignedLicenseTable> tables = new Dictionary<Guid, AssignedLicenseTable>();
            Guid? currentProduct = null;
            Guid? licensePackId = null;

            foreach (DataRow2 row in command.Items()) {
                Guid productId = (Guid)row.GetValue(Resources.DeviceProductColumn());
                Guid deviceId = (Guid)row.GetValue(Resources.DeviceIdColumn());
                if (!unassign) {
                    // Only the first row asks whether to attach a license pack. Yes opens the
                    // picker keyed by that product, and cancelling the picker aborts with false
                    // before anything is saved. No leaves licensePackId null, so assignments get
                    // no pack. The chosen pack applies to every row.
                    if (!currentProduct.HasValue) {
                        if (Singleton<ConfirmDialog>.GetInstance().ShowMessage(Resources.AssignLicenseQuestion(), Resources.AssignLicenseCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
                            IGuidHolder picker = (IGuidHolder)Singleton<ConfirmDialog>.GetInstance().CreateWindow(Resources.LicensePackPickerDialog());
                            picker.Key = productId;
                            if (Singleton<ConfirmDialog>.GetInstance().ShowFormDialog(picker) != DialogResult.OK)
                                return false;
                            licensePackId = picker.OptionalKey;
                        }
                    }
                    else if (currentProduct.Value != productId)
                        throw new Exception(Resources.MixedProductsMessage());
                }
                // Set after the check so the question is asked once. Only assignment compares it;
                // unassign accepts rows from several products, each with its own table.
                currentProduct = productId;
                AssignedLicenseTable assignments;
                // Assignment tables are loaded once per product from CurrentSession and cached for
                // later rows of the same product.
                if (!tables.TryGetValue(productId, out assignments)) {
                    assignments = new AssignedLicenseTable(ResourceHelper.CurrentSession());
                    assignments.LoadWhere(Resources.ProductIdField(), (object)productId, (Predicate<string>)null);
                    tables.Add(productId, assignments);
                }
                // An assignment is identified by the pair of device id and product id.
                AssignedLicense.AssignmentKey key = new AssignedLicense.AssignmentKey() {
                    DeviceId = deviceId,
                    ProductId = productId
                };
                if (unassign) {
                    if (assignments.ContainsKey(key))
                        ((Collection<AssignedLicense>)assignments).Remove(assignments.GetItem(key));
                }
                else {
                    AssignedLicense assignment;
                    // An existing assignment is updated in place and marked modified. A missing
                    // one is created. Either way it receives the licensePackId chosen above, which
                    // may be null.
                    if (assignments.ContainsKey(key)) {
                        assignment = assignments.GetItem(key);
                        assignments.MarkModified(assignment);
                    }
                    else {
                        assignment = new AssignedLicense();
                        assignment.DeviceId = deviceId;
                        assignment.ProductId = productId;
                        ((Collection<AssignedLicense>)assignments).Add(assignment);
                    }
                    assignment.LicensePackId = licensePackId;
                }
                assignments.SaveChanges();
            }
            // Reselects the processed rows by node key and updates the toolbar for them so that
            // the assign and unassign commands reflect the new state.
            SelectionHelper.Reselect<Guid>(command.Items(), Resources.NodeKeyColumn(), actions);
            actions.UpdateToolbar(command.Items());
            return true;
        }

        /// <summary>
        /// FindAll starts from the node and uses the product-kind predicate with a path predicate
        /// for the license packs kind. The first result is taken, and at least one is expected.
        /// </summary>
        private DataRow2 FindLicensePacksNode(DataRow2 node) {
            if (packOwnerPredicate == null)
                packOwnerPredicate = new Predicate<DataRow2>(IsPackOwnerNode);
            if (licensePacksPredicate == null)
                licensePacksPredicate = new Predicate<DataRow2>(IsLicensePacksNode);
            return node.FindAll(packOwnerPredicate, new Predicate<DataRow2>[] { licensePacksPredicate })[0];
        }

        /// <summary>
        /// Same search as the packs lookup, but with the software rules kind as the path step. The
        /// first result is taken.
        /// </summary>
        private DataRow2 FindSoftwareRulesNode(DataRow2 node) {
            if (ruleOwnerPredicate == null)
                ruleOwnerPredicate = new Predicate<DataRow2>(IsRuleOwnerNode);
            if (softwareRulesPredicate == null)
                softwareRulesPredicate = new Predicate<DataRow2>(IsSoftwareRulesNode);
            return node.FindAll(ruleOwnerPredicate, new Predicate<DataRow2>[] { softwareRulesPredicate })[0];
        }

        private DataRow2 FindProductNode(DataRow2 node) {
            if (productNodePredicate == null)
                productNodePredicate = new Predicate<DataRow2>(IsProductNode);
            // With an empty path array, the result is the first node that FindAll finds with the
            // product kind.
            return node.FindAll(productNodePredicate, new Predicate<DataRow2>[0])[0];
        }

        /// <summary>
        /// Reselects the node by its id column. The refresh target is found again under the node's
        /// parent by matching id, and is then refreshed recursively.
        /// </summary>
        private void RefreshProductNode(DataRow2 node, ActionContext actions) {
            Guid nodeId = (Guid)node.GetValue(Resources.IdColumn());
            List<DataRow2> nodes = new List<DataRow2>();
            nodes.Add(node);
            SelectionHelper.Reselect<Guid>(nodes, Resources.IdColumn(), actions);
            actions.Refresh(node.Root().FindFirst((Predicate<DataRow2>)null, new Predicate<DataRow2>[] {
                row => object.Equals(row.GetValue(Resources.IdColumn()), (object)nodeId)
            }), RefreshMode.Recursive);
        }

        /// <summary>
        /// Builds the rules table on CurrentSession and fills it from the tree node through the
        /// shared getter and setter.
        /// </summary>
        private SoftwareRuleTable LoadSoftwareRules(DataRow2 node) {
            SoftwareRuleTable rules = new SoftwareRuleTable(ResourceHelper.CurrentSession());
            if (ruleGetter == null)
                ruleGetter = new ValueGetter(GetRuleValue);
            if (ruleSetter == null)
                ruleSetter = new ValueSetter(SetRuleValue);
            rules.LoadFrom(node, ruleGetter, ruleSetter);
            return rules;
        }

        /// <summary>
        /// Unlike the other two loaders, this one takes the session explicitly, so callers can load
        /// products within a transaction's inner session.
        /// </summary>
        private ProductTable LoadProducts(DataRow2 node, DataSession session) {
            ProductTable products = new ProductTable(session);
            if (productGetter == null)
                productGetter = new ValueGetter(GetProductValue);
            if (productSetter == null)
                productSetter = new ValueSetter(SetProductValue);
            products.LoadFrom(node, productGetter, productSetter);
            return products;
        }

        /// <summary>
        /// Builds the packs table on CurrentSession and fills it from the tree node through the
        /// shared getter and setter.
        /// </summary>
        private LicensePackTable LoadLicensePacks(DataRow2 node) {
            LicensePackTable packs = new LicensePackTable(ResourceHelper.CurrentSession());
            if (packGetter == null)
                packGetter = new ValueGetter(GetPackValue);
            if (packSetter == null)
                packSetter = new ValueSetter(SetPackValue);
            packs.LoadFrom(node, packGetter, packSetter);
            return packs;
        }

        /// <summary>
        /// Matches any node whose product marker column holds a non-null value.
        /// </summary>
        private static bool HasProductMarker(DataRow2 row) {
            return row.GetValue(Resources.ProductMarkerColumn()) != null;
        }

        /// <summary>
        /// Unboxes the node type column as a Guid and compares it with the parsed ProductsRootType.
        /// </summary>
        private static bool IsProductsRoot(DataRow2 row) {
            return (Guid)row.GetValue(Resources.NodeTypeColumn()) == new Guid(Resources.ProductsRootType());
        }

        /// <summary>
        /// Keeps a command document name unless it matches the ExcludedCommandPattern glob.
        /// </summary>
        private static bool IsIncludedCommand(string name) {
            return !TextMatcher.MatchGlobPattern(name, Resources.ExcludedCommandPattern());
        }

        /// <summary>
        /// Same test as the rule-owner and product-node predicates: the node kind equals
        /// ProductNodeKind.
        /// </summary>
        private static bool IsPackOwnerNode(DataRow2 row) {
            return (string)row.GetValue(Resources.NodeKindColumn()) == Resources.ProductNodeKind();
        }

        private static bool IsLicensePacksNode(DataRow2 row) {
            return (string)row.GetValue(Resources.NodeKindColumn()) == Resources.LicensePacksNodeKind();
        }

        private static bool IsRuleOwnerNode(DataRow2 row) {
            return (string)row.GetValue(Resources.NodeKindColumn()) == Resources.ProductNodeKind();
        }

        private static bool IsSoftwareRulesNode(DataRow2 row) {
            return (string)row.GetValue(Resources.NodeKindColumn()) == Resources.SoftwareRulesNodeKind();
        }

        private static bool IsProductNode(DataRow2 row) {
            return (string)row.GetValue(Resources.NodeKindColumn()) == Resources.ProductNodeKind();
        }

        /// <summary>
        /// The three getter and setter pairs are identical. Each casts the item to the node type
        /// and reads or writes the named field, so LoadFrom must pass node items.
        /// </summary>
        private static object GetRuleValue(object item, string field) {
            return ((DataRow2)item).GetValue(field);
        }

        private static void SetRuleValue(object item, string field, object value) {
            ((DataRow2)item).SetValue(field, value);
        }

        private static object GetProductValue(object item, string field) {
            return ((DataRow2)item).GetValue(field);
        }

        private static void SetProductValue(object item, string field, object value) {
            ((DataRow2)item).SetValue(field, value);
        }

        private static object GetPackValue(object item, string field) {
            return ((DataRow2)item).GetValue(field);
        }

        private static void SetPackValue(object item, string field, object value) {
            ((DataRow2)item).SetValue(field, value);
        }
    }
}
