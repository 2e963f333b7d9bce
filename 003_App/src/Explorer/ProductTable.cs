/*
 * Binds four storage tables to keyed in-memory collections and defines the row type of each. Each
 * table class passes a session and a table name to MappedCollection. Its first type argument
 * matches the row property whose Column attribute carries true: a Guid Id for products and license
 * packs, and a two-Guid struct for software rules and assigned licenses. Row classes are plain
 * property bags, and each property is tied to a column name by its attribute. LicensePackTable
 * also processes the documents linked to a pack's Id before the pack leaves the collection.
 */
using System;
using System.Collections.Generic;
using App.Import;
using App.Storage.Xml;
using DataAccess;
using Mapping;
using Column = Expressions.ColumnMapAttribute;
using CommandCollection = App.Import.DocumentRepository;
using CommandItem = App.Import.Document;
using DataSession = DataAccess.DbSession;

namespace App.Explorer
{
    /// <summary>
    /// Keyed by Guid to match Product.Id, the property whose Column attribute carries true.
    /// </summary>
    public class ProductTable : MappedCollection<Guid,
                                           Product>
    {
        /// <summary>
        /// Passes only the session and table name on; this class adds no behaviour of its own.
        /// </summary>
        public ProductTable(DataSession session) : base(session, "RL_PRODUCTS")
        {
        }
    }

    /// <summary>
    /// A products row. The storage column name comes from each attribute string, not from the
    /// property name.
    /// </summary>
    public class Product
    {
        private Guid id;
        private Guid licenseRoot;
        private string name;
        private bool isFolder;
        private Guid parentId;

        public Product()
        {
        }

        /// <summary>
        /// The true argument marks the key property. Its Guid type must agree with ProductTable's
        /// first type argument.
        /// </summary>
        [Column("ID",
                true)]
        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [Column("LICENSEROOT")]
        public Guid LicenseRoot
        {
            get
            {
                return this.licenseRoot;
            }
            set
            {
                this.licenseRoot = value;
            }
        }

        [Column("NAME")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        [Column("ISFOLDER")]
        public bool IsFolder
        {
            get
            {
                return this.isFolder;
            }
            set
            {
                this.isFolder = value;
            }
        }

        /// <summary>
        /// A non-nullable Guid, so an unset parent reads as Guid.Empty rather than null.
        /// </summary>
        [Column("PARENTID")]
        public Guid ParentId
        {
            get
            {
                return this.parentId;
            }
            set
            {
                this.parentId = value;
            }
        }
    }

    /// <summary>
    /// Besides the table name, overrides RemoveItem so that documents tied to a pack are handled on
    /// removal.
    /// </summary>
    public class LicensePackTable : MappedCollection<Guid,
                                               LicensePack>
    {
        public LicensePackTable(DataSession session) : base(session, "RL_LICENSEPACKS")
        {
        }

        /// <summary>
        /// The pack is read before base.RemoveItem, so its Id is still known. Calling the base
        /// first would shift the list, and this[index] would then read the next pack or run past
        /// the end.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            LicensePack data = this[index];
            // A new repository on this collection's inherited connection, created again on every
            // removal.
            CommandCollection licensePackRules = new CommandCollection(this.connection);

            // Loads the documents that match the resource condition, with the pack's Id as its
            // value and null as the third argument.
            licensePackRules.LoadWhere(Resources.ah(),
                               data.Id,
                               null);

            ProductCommands.ClearList<CommandItem>(licensePackRules);

            // Saved before the pack is removed. If base.RemoveItem then throws, the document
            // changes are already written.
            licensePackRules.SaveChanges();

            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// A license packs row. Dates and money amounts are nullable, so an unset purchase date or
    /// price is null. The per-license flags and the maintenance interval are plain values that
    /// start at false and 0.
    /// </summary>
    public class LicensePack
    {
        /// <summary>
        /// These selectors map lookup pairs to their keys; each one returns the pair's Key
        /// unchanged. The four lookup collections (SeedCatalog reads them) are created with their
        /// key helpers and stay empty.
        /// </summary>
        public static CloneableKeyedCollection<Guid,
                                  KeyValuePair<Guid,
                                               string>> IdKeySelector = new CloneableKeyedCollection<Guid, KeyValuePair<Guid, string>>(SelectIdKey);

        public static CloneableKeyedCollection<Guid,
                                  KeyValuePair<Guid,
                                               string>> ProductKeySelector = new CloneableKeyedCollection<Guid, KeyValuePair<Guid, string>>(SelectProductKey);

        public static CloneableKeyedCollection<Guid,
                                  KeyValuePair<Guid,
                                               string>> TypeKeySelector = new CloneableKeyedCollection<Guid, KeyValuePair<Guid, string>>(SelectTypeKey);

        /// <summary>
        /// The only lookup collection keyed by int rather than Guid, which matches the int type of
        /// the Amount column.
        /// </summary>
        public static CloneableKeyedCollection<int,
                                  KeyValuePair<int,
                                               string>> AmountKeySelector = new CloneableKeyedCollection<int, KeyValuePair<int, string>>(SelectAmountKey);

        private Guid id;
        private Guid productId;
        private Guid type;
        private Guid mode;
        private int amount;
        private DateTime? purchaseDate;
        private DateTime? validUntil;
        private decimal? priceTotal;
        private bool pricePerLicense;
        private Guid maintenanceType;
        private DateTime? maintenanceValidUntil;
        private decimal? maintenancePriceTotal;
        private bool maintenancePricePerLicense;
        /// <summary>
        /// A plain int with no range check; the setter accepts any value, including negatives.
        /// </summary>
        private int maintenanceInterval;
        private string comment;
        private string customField1;
        private string customField2;
        private string customField3;
        private string customField4;
        private string customField5;
        private string customField6;

        public LicensePack()
        {
        }

        [Column("ID",
                true)]
        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [Column("PRODUCTID")]
        public Guid ProductId
        {
            get
            {
                return this.productId;
            }
            set
            {
                this.productId = value;
            }
        }

        [Column("TYPE")]
        public Guid Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        [Column("MODE")]
        public Guid Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        [Column("AMOUNT")]
        public int Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
            }
        }

        [Column("DATEOFPURCHASE")]
        public DateTime? PurchaseDate
        {
            get
            {
                return this.purchaseDate;
            }
            set
            {
                this.purchaseDate = value;
            }
        }

        [Column("VALIDUNTIL")]
        public DateTime? ValidUntil
        {
            get
            {
                return this.validUntil;
            }
            set
            {
                this.validUntil = value;
            }
        }

        [Column("PRICETOTAL")]
        public decimal? PriceTotal
        {
            get
            {
                return this.priceTotal;
            }
            set
            {
                this.priceTotal = value;
            }
        }

        [Column("PRICEISPERLICENSE")]
        public bool PricePerLicense
        {
            get
            {
                return this.pricePerLicense;
            }
            set
            {
                this.pricePerLicense = value;
            }
        }

        [Column("MAINT_TYPE")]
        public Guid MaintenanceType
        {
            get
            {
                return this.maintenanceType;
            }
            set
            {
                this.maintenanceType = value;
            }
        }

        [Column("MAINT_VALIDUNTIL")]
        public DateTime? MaintenanceValidUntil
        {
            get
            {
                return this.maintenanceValidUntil;
            }
            set
            {
                this.maintenanceValidUntil = value;
            }
        }

        [Column("MAINT_PRICETOTAL")]
        public decimal? MaintenancePriceTotal
        {
            get
            {
                return this.maintenancePriceTotal;
            }
            set
            {
                this.maintenancePriceTotal = value;
            }
        }

        [Column("MAINT_PRICEISPERLICENSE")]
        public bool MaintenancePricePerLicense
        {
            get
            {
                return this.maintenancePricePerLicense;
            }
            set
            {
                this.maintenancePricePerLicense = value;
            }
        }

        [Column("MAINT_INTERVAL")]
        public int MaintenanceInterval
        {
            get
            {
                return this.maintenanceInterval;
            }
            set
            {
                this.maintenanceInterval = value;
            }
        }

        [Column("COMMENT")]
        public string Comment
        {
            get
            {
                return this.comment;
            }
            set
            {
                this.comment = value;
            }
        }

        [Column("CUSTOMFIELD1")]
        public string CustomField1
        {
            get
            {
                return this.customField1;
            }
            set
            {
                this.customField1 = value;
            }
        }

        [Column("CUSTOMFIELD2")]
        public string CustomField2
        {
            get
            {
                return this.customField2;
            }
            set
            {
                this.customField2 = value;
            }
        }

        [Column("CUSTOMFIELD3")]
        public string CustomField3
        {
            get
            {
                return this.customField3;
            }
            set
            {
                this.customField3 = value;
            }
        }

        [Column("CUSTOMFIELD4")]
        public string CustomField4
        {
            get
            {
                return this.customField4;
            }
            set
            {
                this.customField4 = value;
            }
        }

        [Column("CUSTOMFIELD5")]
        public string CustomField5
        {
            get
            {
                return this.customField5;
            }
            set
            {
                this.customField5 = value;
            }
        }

        [Column("CUSTOMFIELD6")]
        public string CustomField6
        {
            get
            {
                return this.customField6;
            }
            set
            {
                this.customField6 = value;
            }
        }

        /// <summary>
        /// The three Guid helpers have identical bodies. Each is passed to one collection's
        /// constructor, so a pair with Key g yields g.
        /// </summary>
        private static Guid SelectIdKey(KeyValuePair<Guid,
                                                     string> item)
        {
            return item.Key;
        }

        private static Guid SelectProductKey(KeyValuePair<Guid,
                                                          string> item)
        {
            return item.Key;
        }

        private static Guid SelectTypeKey(KeyValuePair<Guid,
                                                       string> item)
        {
            return item.Key;
        }

        /// <summary>
        /// The int counterpart used by AmountKeySelector: a pair whose Key is 5 yields 5.
        /// </summary>
        private static int SelectAmountKey(KeyValuePair<int,
                                                        string> item)
        {
            return item.Key;
        }
    }

    /// <summary>
    /// A software rules row, identified by the pair of SoftwareIndex and ProductId rather than by a
    /// single Id.
    /// </summary>
    public class SoftwareRule
    {
        private Guid softwareIndex;
        private Guid productId;
        private int existRule;
        private int notExistRule;

        public SoftwareRule()
        {
        }

        /// <summary>
        /// A null column name with true marks this computed property as the key. Each read builds a
        /// new struct from the current fields, so changing SoftwareIndex or ProductId changes the
        /// key; there is no setter.
        /// </summary>
        [Column(null,
                true)]
        public SoftwareRuleKey Key
        {
            get
            {
                return new SoftwareRuleKey()
                       {
                           SoftwareIndex = this.SoftwareIndex,
                           ProductId = this.ProductId
                       };
            }
        }

        [Column("SOFTWAREINDEX")]
        public Guid SoftwareIndex
        {
            get
            {
                return this.softwareIndex;
            }
            set
            {
                this.softwareIndex = value;
            }
        }

        [Column("PRODUCTID")]
        public Guid ProductId
        {
            get
            {
                return this.productId;
            }
            set
            {
                this.productId = value;
            }
        }

        /// <summary>
        /// ExistRule and NotExistRule are plain ints, and nothing here limits their values.
        /// </summary>
        [Column("EXISTRULE")]
        public int ExistRule
        {
            get
            {
                return this.existRule;
            }
            set
            {
                this.existRule = value;
            }
        }

        [Column("NOTEXISTRULE")]
        public int NotExistRule
        {
            get
            {
                return this.notExistRule;
            }
            set
            {
                this.notExistRule = value;
            }
        }

        /// <summary>
        /// A value type with two public fields. Under default struct equality, two rules with the
        /// same index and product give equal keys.
        /// </summary>
        public struct SoftwareRuleKey
        {
            public Guid SoftwareIndex;
            public Guid ProductId;
        }
    }


    /// <summary>
    /// An assigned licenses row, identified by product and device.
    /// </summary>
    public class AssignedLicense
    {
        private Guid productId;
        private Guid? licensePackId;
        private Guid deviceId;

        public AssignedLicense()
        {
        }

        /// <summary>
        /// The key holds only ProductId and DeviceId. Rows that differ only in LicensePackId share
        /// a key, and changing the pack leaves the key unchanged.
        /// </summary>
        [Column(null,
                true)]
        public AssignmentKey Key
        {
            get
            {
                return new AssignmentKey()
                       {
                           ProductId = this.ProductId,
                           DeviceId = this.DeviceId,
                       };
            }
        }

        [Column("PRODUCTID")]
        public Guid ProductId
        {
            get
            {
                return this.productId;
            }
            set
            {
                this.productId = value;
            }
        }

        /// <summary>
        /// Nullable, so an assignment can exist without a pack. Null is a separate state from
        /// Guid.Empty.
        /// </summary>
        [Column("LICENSEPACKID")]
        public Guid? LicensePackId
        {
            get
            {
                return this.licensePackId;
            }
            set
            {
                this.licensePackId = value;
            }
        }

        [Column("DEVICEID")]
        public Guid DeviceId
        {
            get
            {
                return this.deviceId;
            }
            set
            {
                this.deviceId = value;
            }
        }

        /// <summary>
        /// Compared field by field under default struct equality; two assignments with the same
        /// product and device have equal keys.
        /// </summary>
        public struct AssignmentKey
        {
            public Guid ProductId;
            public Guid DeviceId;
        }
    }

    /// <summary>
    /// Keyed by the nested struct, which matches the type of SoftwareRule.Key.
    /// </summary>
    public class SoftwareRuleTable : MappedCollection<SoftwareRule.SoftwareRuleKey,
                                                SoftwareRule>
    {
        public SoftwareRuleTable(DataSession session) : base(session, "RL_SOFTWARERULES")
        {
        }
    }

    /// <summary>
    /// Keyed by AssignmentKey, which matches AssignedLicense.Key, so LicensePackId plays no part in
    /// lookups.
    /// </summary>
    public class AssignedLicenseTable : MappedCollection<AssignedLicense.AssignmentKey,
                                                   AssignedLicense>
    {
        public AssignedLicenseTable(DataSession session) : base(session, "RL_ASSIGNEDLICENSES")
        {
        }
    }
}
