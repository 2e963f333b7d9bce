/*
 * A form for editing a product's software rules. Load binds the left grid to Rules through
 * mAddRuleBS and fills mAvailableSoftware and mPackageStringLookup from a session query that feeds
 * the right grid. The add and subtract buttons turn the selected software into SoftwareRule rows,
 * and Remove takes them out again; both go through the same binding source, so Rules itself
 * changes. FindRule keys every lookup by software index plus OwnerId, so the caller must set Rules
 * and OwnerId, directly or through IEntityRecord, before the form loads. OkButton_Click renumbers
 * ExistRule and NotExistRule in place and sets DialogResult.OK only if renumbering finishes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ComponentFactory.Krypton.Toolkit;
using App.Bootstrap;
using App.Explorer;
using App.Filtering;
using App.Storage.Xml;
using Renlaza.FXWF;
using b;
using Sql;

namespace App.Devices
{
    [RegisteredName("LMSoftwareRulesDialog")]
    public partial class SoftwareRulesDialog : Form, IEntityRecord
    {
        /// <summary>
        /// Wraps Rules for the rules grid. Adds and removes made through it change Rules, and its
        /// Count bounds the rows that Rules_CellValueNeeded answers.
        /// </summary>
        private BindingSource mAddRuleBS;
        /// <summary>
        /// Software rows from the query, keyed by SoftwareIndex through GetSoftwareIndex, so each
        /// index appears at most once.
        /// </summary>
        private CloneableKeyedCollection<Guid, DeviceInfo> mAvailableSoftware;
        /// <summary>
        /// Maps a software index to its display name so the rules grid can show a name instead of a
        /// Guid.
        /// </summary>
        private Dictionary<Guid, string> mPackageStringLookup;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mPage;
        private KryptonCommand kryptonCommand1;
        private DataGridViewTextBoxColumn mNameColumn;
        private KryptonPanel mLowerHalf;
        private TableLayoutPanel mMainTLP;
        private KryptonLabel mFootnoteLabel;
        private RowDragGrid mNewSRLDGV;
        private KryptonDataGridView mAvailableSoftwareDGV;
        private TableLayoutPanel mSearchTLP;
        private TableLayoutPanel mCommandsTLP;
        private KryptonButton mAddButton;
        private KryptonButton mAddAltButton;
        private KryptonButton mSubtractButton;
        private KryptonButton mSubtractAltButton;
        private KryptonButton mRemoveButton;
        private KryptonLabel mSearchLabel;
        private KryptonTextBox mSearchBox;
        private KryptonPanel mSeparatorPanel;
        private KryptonPanel mButtonPanel;
        private BufferedTableLayoutPanel mButtonTLP;
        private KryptonButton mOkButton;
        private KryptonButton mCancelButton;
        private TableLayoutPanel mRuleExplanationTLP;
        private KryptonLabel mDescribedLabelHigh2;
        private KryptonLabel mDescribedLabelLow2;
        private KryptonLabel mDescribedLabelLow3;
        private KryptonLabel mDescribedLabelLow1;
        private KryptonLabel mDescribedLabelLow;
        private KryptonLabel mDescribedLabelHigh;
        private PictureBox mExplanationIconBox1;
        private PictureBox mExplanationIconBox2;
        private PictureBox mDescribedIconBoxHigh;
        private PictureBox mDescribedIconBoxLow;
        private KryptonGroup mNewPackagesGroup;
        private KryptonGroup mRulesGroup;
        private KryptonGroup mExplanationGroup;
        private DataGridViewImageColumn mRuleIconColumn;
        private DataGridViewTextBoxColumn mRuleNameColumn;
        private DataGridViewImageColumn mSoftwareIconColumn;
        private DataGridViewTextBoxColumn mDeviceCountColumn;
        private DataGridViewTextBoxColumn mSoftwareNameColumn;
        private SoftwareRuleTable mRules;
        /// <summary>
        /// Product side of every rule key. FindRule and AddRules read it, so it must be set before
        /// Load.
        /// </summary>
        private Guid mOwnerId;
        private DataNode mContext;

        public SoftwareRulesDialog()
        {
            // The grids and buttons must exist before localization and the image setup below touch
            // them.
            this.InitializeComponent();
            this.mAvailableSoftwareDGV.AutoGenerateColumns = false;
            this.mNewSRLDGV.AutoGenerateColumns = false;
            ((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
            string imageKey;
            // Puts each command button's text on the near side and its image on the far side. Four
            // buttons get a 24x24 image from the image store; the remove button's key is null, so
            // it keeps no image.
            foreach (KryptonButton button in new[] { mAddButton, mAddAltButton, mSubtractButton, mSubtractAltButton, mRemoveButton })
            {
                button.StateCommon.Content.ShortText.TextH = PaletteRelativeAlign.Near;
                button.StateCommon.Content.Image.ImageH = PaletteRelativeAlign.Far;
                if (button == mAddButton)
                    imageKey = "SOFTWARERULE|ADDOVL";
                else if (button == mAddAltButton)
                    imageKey = "SOFTWARERULE|ADDOVL|ALTADDOVL";
                else if (button == mSubtractButton)
                    imageKey = "SOFTWARERULE|SUBOVL";
                else if (button == mSubtractAltButton)
                    imageKey = "SOFTWARERULE|SUBOVL|ALTSUBOVL";
                else
                    imageKey = null;
                if (imageKey != null)
                    button.Values.Image = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(imageKey).ToBitmap2(24, 24);
            }
        }

        /// <summary>
        /// Bound to the rules grid in Load, so it must be non-null by then; OkButton_Click rewrites
        /// its items.
        /// </summary>
        public SoftwareRuleTable Rules
        {
            get { return mRules; }
            set { mRules = value; }
        }

        public Guid OwnerId
        {
            get { return mOwnerId; }
            set { mOwnerId = value; }
        }

        public DataNode Context
        {
            get { return mContext; }
            set { mContext = value; }
        }

        /// <summary>
        /// The explicit interface members only forward to the public properties, so both routes
        /// read and write the same three fields.
        /// </summary>
        SoftwareRuleTable IEntityRecord.Document
        {
            get { return Rules; }
            set { Rules = value; }
        }

        Guid IEntityRecord.Identifier
        {
            get { return OwnerId; }
            set { OwnerId = value; }
        }

        DataNode IEntityRecord.Profile
        {
            get { return Context; }
            set { Context = value; }
        }

        /// <summary>
        /// Written anew (the loading code was lost): lists the software found in the inventory
        /// with the number of devices it is on, keyed by software index, for the software grid and
        /// the rule names; binds the rules grid to the product's rules. The software query is a
        /// hidden string; its result columns are the names DeviceInfo's MemberKey attributes give.
        /// </summary>
        private void SoftwareRulesDialog_Load(object sender, EventArgs e)
        {
            // Recreated on every Load, so the lists never carry rows from an earlier load.
            mAvailableSoftware = new CloneableKeyedCollection<Guid, DeviceInfo>(GetSoftwareIndex);
            mPackageStringLookup = new Dictionary<Guid, string>();
            // The rules are bound before the software is listed, so they show even where the
            // software query stops.
            mAddRuleBS = new BindingSource();
            // Binding happens before the query runs, so Rules is visible even if no software rows
            // come back.
            mAddRuleBS.DataSource = this.Rules;
            this.mNewSRLDGV.DataSource = mAddRuleBS;
            using (new WaitCursorScope())
            {
                System.Data.DataTable software = AppBootstrap.CurrentSession().QueryTable(StringTable.AvailableSoftwareQuery());
                foreach (System.Data.DataRow row in software.Rows)
                {
                    DeviceInfo item = new DeviceInfo();
                    // Copies each query column into the DeviceInfo property whose MemberKey names
                    // it. Missing columns and DBNull values leave the property at its default, and
                    // Convert.ChangeType converts the cell to the property's type.
                    foreach (System.Reflection.PropertyInfo property in typeof(DeviceInfo).GetProperties())
                    {
                        MemberKeyAttribute key = (MemberKeyAttribute)Attribute.GetCustomAttribute(property, typeof(MemberKeyAttribute));
                        if (key != null && software.Columns.Contains(key.GetKey()) && !Convert.IsDBNull(row[key.GetKey()]))
                            property.SetValue(item, Convert.ChangeType(row[key.GetKey()], property.PropertyType), null);
                    }
                    // Duplicate software indexes are dropped, so the first row returned for an
                    // index supplies both the grid row and the name.
                    if (!mAvailableSoftware.Contains(item.SoftwareIndex))
                    {
                        mAvailableSoftware.Add(item);
                        mPackageStringLookup[item.SoftwareIndex] = item.Name;
                    }
                }
            }
            // A null filter shows every entry.
            this.ApplyFilter(null);
            // Clearing both selections leaves nothing selected, so the button handlers see an
            // empty selection at start.
            this.mAvailableSoftwareDGV.ClearSelection();
            this.mNewSRLDGV.ClearSelection();
        }

        private void ApplyFilter(Func<string, bool> filter)
        {
            // Builds a fresh list on every call and replaces the grid's data source with it;
            // mAvailableSoftware itself is never filtered.
            List<DeviceInfo> visible = new List<DeviceInfo>();
            foreach (DeviceInfo item in mAvailableSoftware)
            {
                if (filter == null || filter(item.Name))
                    visible.Add(item);
            }
            this.mAvailableSoftwareDGV.DataSource = visible;
        }

        private void AvailableSoftware_SelectionChanged(object sender, EventArgs e)
        {
            // The four add and subtract buttons are enabled when at least one selected entry has
            // no rule yet for OwnerId. With an empty selection they stay disabled.
            bool bCanExecute = false;
            DeviceInfo item;
            foreach (DataGridViewRow row in this.mAvailableSoftwareDGV.SelectedRows)
            {
                item = (DeviceInfo)row.DataBoundItem;

                if (this.FindRule(item.SoftwareIndex) == null)
                    bCanExecute = true;
            }
            this.mAddButton.Enabled = bCanExecute;
            this.mAddAltButton.Enabled = bCanExecute;
            this.mSubtractButton.Enabled = bCanExecute;
            this.mSubtractAltButton.Enabled = bCanExecute;
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            this.AddRules(true, false);
        }

        private void AddAltButton_Click(object sender, EventArgs e)
        {
            this.AddRules(true, true);
        }

        private void SubtractButton_Click(object sender, EventArgs e)
        {
            this.AddRules(false, false);
        }

        private void SubtractAltButton_Click(object sender, EventArgs e)
        {
            this.AddRules(false, true);
        }

        /// <summary>
        /// add picks which field gets the value: ExistRule for add, NotExistRule for subtract, with
        /// the other set to 0. alternate picks the value: 1 for alternate, 65536 otherwise. For
        /// example, the alternate add button gives ExistRule = 1 and NotExistRule = 0.
        /// </summary>
        private void AddRules(bool add, bool alternate)
        {
            foreach (DataGridViewRow row in this.mAvailableSoftwareDGV.SelectedRows)
            {
                Guid id = ((DeviceInfo)row.DataBoundItem).SoftwareIndex;

                int shiftLength = alternate ? 1 : 65536;

                int addLH = add ? shiftLength : 0;
                int addMY = !add ? shiftLength : 0;

                // An existing rule for the same software and owner is overwritten rather than
                // duplicated.
                SoftwareRule rule = this.FindRule(id);
                if (rule == null)
                    rule = new SoftwareRule();
                rule.SoftwareIndex = id;
                rule.ProductId = OwnerId;
                rule.ExistRule = addLH;
                rule.NotExistRule = addMY;
                // A rule that is still not found is new and goes through the binding source into
                // Rules. Otherwise ResetItem makes the grid redraw the changed row.
                if (FindRule(id) == null)
                    mAddRuleBS.Add(rule);
                else
                    mAddRuleBS.ResetItem(mAddRuleBS.IndexOf(rule));
            }
            // Refresh re-runs CellFormatting, so the rows that just got rules turn grey.
            mAvailableSoftwareDGV.ClearSelection();
            mAvailableSoftwareDGV.Refresh();
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            // The selected items are copied out first, because removing them from the binding
            // source changes SelectedRows while it is being read.
            List<SoftwareRule> toRemove = new List<SoftwareRule>();
            foreach (DataGridViewRow row in mNewSRLDGV.SelectedRows)
                toRemove.Add((SoftwareRule)row.DataBoundItem);
            foreach (SoftwareRule rule in toRemove)
            {
                mAddRuleBS.Remove(rule);
            }
            // The removed rules' software rows lose their grey text once CellFormatting runs
            // again.
            this.mAvailableSoftwareDGV.Refresh();
        }

        /// <summary>
        /// Looks up a rule by the pair (software index, OwnerId); a rule for the same software
        /// under another owner is not found. Returns null when there is no match.
        /// </summary>
        private SoftwareRule FindRule(Guid packageID)
        {
            SoftwareRule.SoftwareRuleKey key = new SoftwareRule.SoftwareRuleKey
            {
                SoftwareIndex = packageID,
                ProductId = OwnerId
            };
            if (this.Rules.ContainsKey(key))
                return this.Rules.GetItem(key);
            return null;
        }

        private void Rules_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Requests for header cells or for rows past the binding source's count get no value.
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || e.RowIndex >= mAddRuleBS.Count)
                return;

            DataGridViewColumn column = this.mNewSRLDGV.Columns[e.ColumnIndex];
            SoftwareRule rule = (SoftwareRule)mNewSRLDGV.Rows[e.RowIndex].DataBoundItem;

            if (Helpers.MatchGlobPattern(column.DataPropertyName, StringTable.GetString193()))
            {
                Guid packageID = rule.SoftwareIndex;

                string packageName;
                // Software no longer in the query result still shows, as its Guid text.
                if (mPackageStringLookup.ContainsKey(packageID))
                    packageName = mPackageStringLookup[packageID];
                else
                    packageName = packageID.ToString();

                e.Value = packageName;
            }
            else if (Helpers.MatchGlobPattern(column.DataPropertyName, StringTable.GetString190()))
            {
                // The icon key is a base key plus at most one suffix. ExistRule is tested before
                // NotExistRule, and the exact value 65536 before any other positive value; a rule
                // with both fields at 0 gets the base key alone.
                string imageKey = StringTable.ew();

                if (rule.ExistRule == 65536)
                {
                    imageKey += StringTable.eX();
                }
                else if (rule.ExistRule > 0)
                {
                    imageKey += StringTable.ex();
                }
                else if (rule.NotExistRule == 65536)
                {
                    imageKey += StringTable.eY();
                }
                else if (rule.NotExistRule > 0)
                {
                    imageKey += StringTable.ey();
                }
                e.Value = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(imageKey).ToBitmap2(16, 16);
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Runs once for ExistRule (true) and once for NotExistRule (false). Values of 0 and
            // 65536 are left alone. Every other value is renumbered in list order to 1, 2, 4 and
            // so on.
            foreach (bool describedDirection in new[] { true, false })
            {
                SoftwareRule previousRule = null;
                int newHighestShift = 0;
                // Starts with the low 16 bits set. Each assigned bit is cleared from it, and
                // whatever is left is given to the last renumbered rule.
                int unusedBits = 65535;

                foreach (SoftwareRule rule in this.Rules)
                {
                    int index;
                    if (!describedDirection)
                        index = rule.NotExistRule;
                    else
                        index = rule.ExistRule;

                    if (index <= 0 || index >= 65536)
                        continue;
                    // A seventeenth renumbered rule would need bit 16, so the message is shown and
                    // DialogResult is never set, which keeps the form open.
                    if (newHighestShift > 15)
                    {
                        string message = StringTable.eZ();
                        MessageBox.Show(AppBootstrap.FormatText(message, new object[] { StringTable.ez() }));
                        return;
                    }

                    index = 1 << newHighestShift;

                    if (describedDirection)
                        rule.ExistRule = index;
                    else
                        rule.NotExistRule = index;

                    previousRule = rule;
                    unusedBits &= ~(index);

                    this.Rules.MarkModified(rule);
                    ++newHighestShift;
                }
                if (previousRule == null)
                    continue;

                // Example: three rules with ExistRule 1 become 1, 2 and 4. unusedBits is then
                // 65535 & ~7 = 65528, so the last rule ends up with 4 | 65528 = 65532.
                if (describedDirection)
                    previousRule.ExistRule = previousRule.ExistRule | unusedBits;
                else
                    previousRule.NotExistRule = previousRule.NotExistRule | unusedBits;
                this.Rules.MarkModified(previousRule);
            }

            this.DialogResult = DialogResult.OK;
        }

        private void Rules_SelectionChanged(object sender, EventArgs e)
        {
           // Remove is enabled only while the rules grid has at least one selected row.
           this.mRemoveButton.Enabled = this.mNewSRLDGV.SelectedRows.Count > 0;
        }

        private void SearchBox_TextChanged(object sender, EventArgs e)
        {
            // Each change of the text filters the full list again from the start, using
            // MatchesSearch.
            this.ApplyFilter(new Func<string, bool>(this.MatchesSearch));
        }

        private void AvailableSoftware_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Header cells have a negative row index and are left to the grid.
            if (e.RowIndex < 0)
                return;
            DeviceInfo p = (DeviceInfo)this.mAvailableSoftwareDGV.Rows[e.RowIndex].DataBoundItem;
            bool exists = this.FindRule(p.SoftwareIndex) != null;

            System.Windows.Forms.DataGridViewColumn column = this.mAvailableSoftwareDGV.Columns[e.ColumnIndex];
            if (column.DataPropertyName == StringTable.FA())
            {
                e.Value = p.DeviceCount;
            }
            else if (column.DataPropertyName == StringTable.GetString193())
            {
                e.Value = p.Name;
            }
            else if (column.DataPropertyName == StringTable.GetString190())
            {
                e.Value = Sql.Singleton<Reporting.ImageStore>.GetInstance().GetImage(StringTable.Fa()).ToBitmap5(16, 16, exists);
            }
            // Software that already has a rule for OwnerId shows in grey text in every column, and
            // its icon is drawn with the exists flag.
            if (exists)
                e.CellStyle.ForeColor = System.Drawing.SystemColors.GrayText;
        }

        /// <summary>
        /// Entering one grid clears the other's selection, so only one grid's selection drives the
        /// buttons at a time.
        /// </summary>
        private void Rules_Enter(object sender, EventArgs e)
        {
            this.mAvailableSoftwareDGV.ClearSelection();
        }

        private void AvailableSoftware_Enter(object sender, EventArgs e)
        {
            this.mNewSRLDGV.ClearSelection();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a three-column table: the rules grid on the left above the explanation group,
        /// the command buttons in the middle, and the software grid on the right under the search
        /// box. The rules grid runs in virtual mode with CellValueNeeded, has dragging turned off
        /// and is read-only. Cancel closes the form through its DialogResult; OK has no
        /// DialogResult and relies on OkButton_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.mPage = new TableLayoutPanel();
            this.mLowerHalf = new KryptonPanel();
            this.mMainTLP = new TableLayoutPanel();
            this.mExplanationGroup = new KryptonGroup();
            this.mRuleExplanationTLP = new TableLayoutPanel();
            this.mExplanationIconBox1 = new PictureBox();
            this.mExplanationIconBox2 = new PictureBox();
            this.mDescribedIconBoxHigh = new PictureBox();
            this.mDescribedLabelHigh = new KryptonLabel();
            this.mDescribedLabelHigh2 = new KryptonLabel();
            this.mDescribedLabelLow2 = new KryptonLabel();
            this.mDescribedLabelLow3 = new KryptonLabel();
            this.mDescribedLabelLow1 = new KryptonLabel();
            this.mDescribedLabelLow = new KryptonLabel();
            this.mDescribedIconBoxLow = new PictureBox();
            this.mNewPackagesGroup = new KryptonGroup();
            this.mAvailableSoftwareDGV = new KryptonDataGridView();
            this.mRulesGroup = new KryptonGroup();
            this.mNewSRLDGV = new RowDragGrid();
            this.mRuleIconColumn = new DataGridViewImageColumn();
            this.mRuleNameColumn = new DataGridViewTextBoxColumn();
            this.mCommandsTLP = new TableLayoutPanel();
            this.mAddButton = new KryptonButton();
            this.mAddAltButton = new KryptonButton();
            this.mSubtractButton = new KryptonButton();
            this.mSubtractAltButton = new KryptonButton();
            this.mRemoveButton = new KryptonButton();
            this.mFootnoteLabel = new KryptonLabel();
            this.mSearchTLP = new TableLayoutPanel();
            this.mSearchLabel = new KryptonLabel();
            this.mSearchBox = new KryptonTextBox();
            this.mSeparatorPanel = new KryptonPanel();
            this.mButtonPanel = new KryptonPanel();
            this.mButtonTLP = new BufferedTableLayoutPanel();
            this.mOkButton = new KryptonButton();
            this.mCancelButton = new KryptonButton();
            this.kryptonCommand1 = new KryptonCommand();
            this.mNameColumn = new DataGridViewTextBoxColumn();
            this.mSoftwareIconColumn = new DataGridViewImageColumn();
            this.mDeviceCountColumn = new DataGridViewTextBoxColumn();
            this.mSoftwareNameColumn = new DataGridViewTextBoxColumn();
            this.mPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mLowerHalf)).BeginInit();
            this.mLowerHalf.SuspendLayout();
            this.mMainTLP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationGroup.Panel)).BeginInit();
            this.mExplanationGroup.Panel.SuspendLayout();
            this.mExplanationGroup.SuspendLayout();
            this.mRuleExplanationTLP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationIconBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationIconBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mDescribedIconBoxHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mDescribedIconBoxLow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mNewPackagesGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mNewPackagesGroup.Panel)).BeginInit();
            this.mNewPackagesGroup.Panel.SuspendLayout();
            this.mNewPackagesGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mAvailableSoftwareDGV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mRulesGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mRulesGroup.Panel)).BeginInit();
            this.mRulesGroup.Panel.SuspendLayout();
            this.mRulesGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mNewSRLDGV)).BeginInit();
            this.mCommandsTLP.SuspendLayout();
            this.mSearchTLP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mSeparatorPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mButtonPanel)).BeginInit();
            this.mButtonPanel.SuspendLayout();
            this.mButtonTLP.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPage
            // 
            this.mPage.ColumnCount = 1;
            this.mPage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mPage.Controls.Add(this.mLowerHalf, 0, 0);
            this.mPage.Controls.Add(this.mSeparatorPanel, 0, 1);
            this.mPage.Controls.Add(this.mButtonPanel, 0, 2);
            this.mPage.Dock = DockStyle.Fill;
            this.mPage.Location = new global::System.Drawing.Point(0, 0);
            this.mPage.Name = StringTable.FB();
            this.mPage.RowCount = 3;
            this.mPage.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mPage.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
            this.mPage.RowStyles.Add(new RowStyle());
            this.mPage.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mPage.Size = new global::System.Drawing.Size(833, 549);
            this.mPage.TabIndex = 2;
            // 
            // mLowerHalf
            // 
            this.mLowerHalf.AutoSize = true;
            this.mLowerHalf.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mLowerHalf.Controls.Add(this.mMainTLP);
            this.mLowerHalf.Dock = DockStyle.Fill;
            this.mLowerHalf.Location = new global::System.Drawing.Point(0, 0);
            this.mLowerHalf.Margin = new Padding(0);
            this.mLowerHalf.Name = StringTable.dV();
            this.mLowerHalf.PaletteMode = PaletteMode.Global;
            this.mLowerHalf.PanelBackStyle = PaletteBackStyle.ControlRibbon;
            this.mLowerHalf.Size = new global::System.Drawing.Size(833, 497);
            this.mLowerHalf.TabIndex = 8;
            // 
            // mMainTLP
            // 
            this.mMainTLP.BackColor = global::System.Drawing.Color.Transparent;
            this.mMainTLP.ColumnCount = 3;
            this.mMainTLP.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mMainTLP.ColumnStyles.Add(new ColumnStyle());
            this.mMainTLP.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.mMainTLP.Controls.Add(this.mExplanationGroup, 0, 2);
            this.mMainTLP.Controls.Add(this.mNewPackagesGroup, 2, 1);
            this.mMainTLP.Controls.Add(this.mRulesGroup, 0, 1);
            this.mMainTLP.Controls.Add(this.mCommandsTLP, 1, 1);
            this.mMainTLP.Controls.Add(this.mFootnoteLabel, 0, 3);
            this.mMainTLP.Controls.Add(this.mSearchTLP, 2, 0);
            this.mMainTLP.Dock = DockStyle.Fill;
            this.mMainTLP.Location = new global::System.Drawing.Point(0, 0);
            this.mMainTLP.Name = StringTable.GetString49();
            this.mMainTLP.RowCount = 4;
            this.mMainTLP.RowStyles.Add(new RowStyle());
            this.mMainTLP.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mMainTLP.RowStyles.Add(new RowStyle());
            this.mMainTLP.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mMainTLP.Size = new global::System.Drawing.Size(833, 497);
            this.mMainTLP.TabIndex = 0;
            // 
            // mExplanationGroup
            // 
            this.mExplanationGroup.AutoSize = true;
            this.mExplanationGroup.Dock = DockStyle.Top;
            this.mExplanationGroup.GroupBackStyle = PaletteBackStyle.ControlClient;
            this.mExplanationGroup.GroupBorderStyle = PaletteBorderStyle.ControlGroupBox;
            this.mExplanationGroup.Location = new global::System.Drawing.Point(3, 306);
            this.mExplanationGroup.Name = StringTable.Fb();
            this.mExplanationGroup.PaletteMode = PaletteMode.Global;
            // 
            // mExplanationGroup.Panel
            // 
            this.mExplanationGroup.Panel.Controls.Add(this.mRuleExplanationTLP);
            this.mExplanationGroup.Size = new global::System.Drawing.Size(345, 168);
            this.mExplanationGroup.TabIndex = 11;
            // 
            // mRuleExplanationTLP
            // 
            this.mRuleExplanationTLP.AutoSize = true;
            this.mRuleExplanationTLP.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mRuleExplanationTLP.BackColor = global::System.Drawing.Color.Transparent;
            this.mRuleExplanationTLP.ColumnCount = 2;
            this.mRuleExplanationTLP.ColumnStyles.Add(new ColumnStyle());
            this.mRuleExplanationTLP.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mRuleExplanationTLP.Controls.Add(this.mExplanationIconBox1, 0, 4);
            this.mRuleExplanationTLP.Controls.Add(this.mExplanationIconBox2, 0, 5);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedIconBoxHigh, 0, 2);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedLabelHigh, 0, 3);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedLabelHigh2, 1, 1);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedLabelLow2, 1, 2);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedLabelLow3, 1, 5);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedLabelLow1, 1, 4);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedLabelLow, 0, 0);
            this.mRuleExplanationTLP.Controls.Add(this.mDescribedIconBoxLow, 0, 1);
            this.mRuleExplanationTLP.Location = new global::System.Drawing.Point(0, 0);
            this.mRuleExplanationTLP.Name = StringTable.EN();
            this.mRuleExplanationTLP.RowCount = 6;
            this.mRuleExplanationTLP.RowStyles.Add(new RowStyle());
            this.mRuleExplanationTLP.RowStyles.Add(new RowStyle());
            this.mRuleExplanationTLP.RowStyles.Add(new RowStyle());
            this.mRuleExplanationTLP.RowStyles.Add(new RowStyle());
            this.mRuleExplanationTLP.RowStyles.Add(new RowStyle());
            this.mRuleExplanationTLP.RowStyles.Add(new RowStyle());
            this.mRuleExplanationTLP.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mRuleExplanationTLP.Size = new global::System.Drawing.Size(264, 163);
            this.mRuleExplanationTLP.TabIndex = 8;
            // 
            // mExplanationIconBox1
            // 
            this.mExplanationIconBox1.Anchor = AnchorStyles.Left;
            this.mExplanationIconBox1.Location = new global::System.Drawing.Point(3, 116);
            this.mExplanationIconBox1.Name = StringTable.FC();
            this.mExplanationIconBox1.Size = new global::System.Drawing.Size(16, 16);
            this.mExplanationIconBox1.TabIndex = 12;
            this.mExplanationIconBox1.TabStop = false;
            // 
            // mExplanationIconBox2
            // 
            this.mExplanationIconBox2.Anchor = AnchorStyles.Left;
            this.mExplanationIconBox2.Location = new global::System.Drawing.Point(3, 142);
            this.mExplanationIconBox2.Name = StringTable.Fc();
            this.mExplanationIconBox2.Size = new global::System.Drawing.Size(16, 16);
            this.mExplanationIconBox2.TabIndex = 11;
            this.mExplanationIconBox2.TabStop = false;
            // 
            // mDescribedIconBoxHigh
            // 
            this.mDescribedIconBoxHigh.Anchor = AnchorStyles.Left;
            this.mDescribedIconBoxHigh.Location = new global::System.Drawing.Point(3, 57);
            this.mDescribedIconBoxHigh.Name = StringTable.FD();
            this.mDescribedIconBoxHigh.Size = new global::System.Drawing.Size(16, 16);
            this.mDescribedIconBoxHigh.TabIndex = 10;
            this.mDescribedIconBoxHigh.TabStop = false;
            // 
            // mDescribedLabelHigh
            // 
            this.mRuleExplanationTLP.SetColumnSpan(this.mDescribedLabelHigh, 2);
            this.mDescribedLabelHigh.LabelStyle = LabelStyle.NormalControl;
            this.mDescribedLabelHigh.Location = new global::System.Drawing.Point(3, 88);
            this.mDescribedLabelHigh.Margin = new Padding(3, 10, 3, 3);
            this.mDescribedLabelHigh.Name = StringTable.GetString127();
            this.mDescribedLabelHigh.PaletteMode = PaletteMode.Global;
            this.mDescribedLabelHigh.Size = new global::System.Drawing.Size(258, 20);
            this.mDescribedLabelHigh.TabIndex = 8;
            this.mDescribedLabelHigh.Text = StringTable.Fd();
            this.mDescribedLabelHigh.Values.ExtraText = StringTable.GetString16();
            this.mDescribedLabelHigh.Values.Image = null;
            this.mDescribedLabelHigh.Values.Text = StringTable.Fd();
            // 
            // mDescribedLabelHigh2
            // 
            this.mDescribedLabelHigh2.LabelStyle = LabelStyle.NormalControl;
            this.mDescribedLabelHigh2.Location = new global::System.Drawing.Point(25, 29);
            this.mDescribedLabelHigh2.Name = StringTable.GetString165();
            this.mDescribedLabelHigh2.PaletteMode = PaletteMode.Global;
            this.mDescribedLabelHigh2.Size = new global::System.Drawing.Size(210, 20);
            this.mDescribedLabelHigh2.TabIndex = 2;
            this.mDescribedLabelHigh2.Text = StringTable.FE();
            this.mDescribedLabelHigh2.Values.ExtraText = StringTable.GetString16();
            this.mDescribedLabelHigh2.Values.Image = null;
            this.mDescribedLabelHigh2.Values.Text = StringTable.FE();
            // 
            // mDescribedLabelLow2
            // 
            this.mDescribedLabelLow2.LabelStyle = LabelStyle.NormalControl;
            this.mDescribedLabelLow2.Location = new global::System.Drawing.Point(25, 55);
            this.mDescribedLabelLow2.Name = StringTable.GetString116();
            this.mDescribedLabelLow2.PaletteMode = PaletteMode.Global;
            this.mDescribedLabelLow2.Size = new global::System.Drawing.Size(203, 20);
            this.mDescribedLabelLow2.TabIndex = 4;
            this.mDescribedLabelLow2.Text = StringTable.Fe();
            this.mDescribedLabelLow2.Values.ExtraText = StringTable.GetString16();
            this.mDescribedLabelLow2.Values.Image = null;
            this.mDescribedLabelLow2.Values.Text = StringTable.Fe();
            // 
            // mDescribedLabelLow3
            // 
            this.mDescribedLabelLow3.LabelStyle = LabelStyle.NormalControl;
            this.mDescribedLabelLow3.Location = new global::System.Drawing.Point(25, 140);
            this.mDescribedLabelLow3.Name = StringTable.GetString163();
            this.mDescribedLabelLow3.PaletteMode = PaletteMode.Global;
            this.mDescribedLabelLow3.Size = new global::System.Drawing.Size(210, 20);
            this.mDescribedLabelLow3.TabIndex = 5;
            this.mDescribedLabelLow3.Text = StringTable.FE();
            this.mDescribedLabelLow3.Values.ExtraText = StringTable.GetString16();
            this.mDescribedLabelLow3.Values.Image = null;
            this.mDescribedLabelLow3.Values.Text = StringTable.FE();
            // 
            // mDescribedLabelLow1
            // 
            this.mDescribedLabelLow1.LabelStyle = LabelStyle.NormalControl;
            this.mDescribedLabelLow1.Location = new global::System.Drawing.Point(25, 114);
            this.mDescribedLabelLow1.Name = StringTable.GetString114();
            this.mDescribedLabelLow1.PaletteMode = PaletteMode.Global;
            this.mDescribedLabelLow1.Size = new global::System.Drawing.Size(203, 20);
            this.mDescribedLabelLow1.TabIndex = 6;
            this.mDescribedLabelLow1.Text = StringTable.Fe();
            this.mDescribedLabelLow1.Values.ExtraText = StringTable.GetString16();
            this.mDescribedLabelLow1.Values.Image = null;
            this.mDescribedLabelLow1.Values.Text = StringTable.Fe();
            // 
            // mDescribedLabelLow
            // 
            this.mRuleExplanationTLP.SetColumnSpan(this.mDescribedLabelLow, 2);
            this.mDescribedLabelLow.LabelStyle = LabelStyle.NormalControl;
            this.mDescribedLabelLow.Location = new global::System.Drawing.Point(3, 3);
            this.mDescribedLabelLow.Name = StringTable.GetString119();
            this.mDescribedLabelLow.PaletteMode = PaletteMode.Global;
            this.mDescribedLabelLow.Size = new global::System.Drawing.Size(236, 20);
            this.mDescribedLabelLow.TabIndex = 7;
            this.mDescribedLabelLow.Text = StringTable.FF();
            this.mDescribedLabelLow.Values.ExtraText = StringTable.GetString16();
            this.mDescribedLabelLow.Values.Image = null;
            this.mDescribedLabelLow.Values.Text = StringTable.FF();
            // 
            // mDescribedIconBoxLow
            // 
            this.mDescribedIconBoxLow.Anchor = AnchorStyles.Left;
            this.mDescribedIconBoxLow.Location = new global::System.Drawing.Point(3, 31);
            this.mDescribedIconBoxLow.Name = StringTable.Ff();
            this.mDescribedIconBoxLow.Size = new global::System.Drawing.Size(16, 16);
            this.mDescribedIconBoxLow.TabIndex = 9;
            this.mDescribedIconBoxLow.TabStop = false;
            // 
            // mNewPackagesGroup
            // 
            this.mNewPackagesGroup.Dock = DockStyle.Fill;
            this.mNewPackagesGroup.GroupBackStyle = PaletteBackStyle.ControlClient;
            this.mNewPackagesGroup.GroupBorderStyle = PaletteBorderStyle.ControlGroupBox;
            this.mNewPackagesGroup.Location = new global::System.Drawing.Point(484, 39);
            this.mNewPackagesGroup.Name = StringTable.GetString369();
            this.mNewPackagesGroup.PaletteMode = PaletteMode.Global;
            // 
            // mNewPackagesGroup.Panel
            // 
            this.mNewPackagesGroup.Panel.Controls.Add(this.mAvailableSoftwareDGV);
            this.mMainTLP.SetRowSpan(this.mNewPackagesGroup, 2);
            this.mNewPackagesGroup.Size = new global::System.Drawing.Size(346, 435);
            this.mNewPackagesGroup.TabIndex = 10;
            // 
            // mAvailableSoftwareDGV
            // 
            this.mAvailableSoftwareDGV.AllowUserToAddRows = false;
            this.mAvailableSoftwareDGV.AllowUserToDeleteRows = false;
            this.mAvailableSoftwareDGV.AllowUserToResizeColumns = false;
            this.mAvailableSoftwareDGV.AllowUserToResizeRows = false;
            this.mAvailableSoftwareDGV.Columns.AddRange(new DataGridViewColumn[] {
            this.mSoftwareIconColumn,
            this.mDeviceCountColumn,
            this.mSoftwareNameColumn});
            this.mAvailableSoftwareDGV.Dock = DockStyle.Fill;
            this.mAvailableSoftwareDGV.GridStyles.Style = DataGridViewStyle.List;
            this.mAvailableSoftwareDGV.GridStyles.StyleBackground = PaletteBackStyle.GridBackgroundList;
            this.mAvailableSoftwareDGV.GridStyles.StyleColumn = GridStyle.List;
            this.mAvailableSoftwareDGV.GridStyles.StyleDataCells = GridStyle.List;
            this.mAvailableSoftwareDGV.GridStyles.StyleRow = GridStyle.List;
            this.mAvailableSoftwareDGV.HideOuterBorders = true;
            this.mAvailableSoftwareDGV.Location = new global::System.Drawing.Point(0, 0);
            this.mAvailableSoftwareDGV.Name = StringTable.FG();
            this.mAvailableSoftwareDGV.PaletteMode = PaletteMode.Global;
            this.mAvailableSoftwareDGV.RowHeadersVisible = false;
            this.mAvailableSoftwareDGV.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.mAvailableSoftwareDGV.Size = new global::System.Drawing.Size(344, 433);
            this.mAvailableSoftwareDGV.StateCommon.BackStyle = PaletteBackStyle.GridBackgroundList;
            this.mAvailableSoftwareDGV.TabIndex = 1;
            this.mAvailableSoftwareDGV.Enter += new global::System.EventHandler(this.AvailableSoftware_Enter);
            this.mAvailableSoftwareDGV.CellFormatting += new DataGridViewCellFormattingEventHandler(this.AvailableSoftware_CellFormatting);
            this.mAvailableSoftwareDGV.SelectionChanged += new global::System.EventHandler(this.AvailableSoftware_SelectionChanged);
            // 
            // mRulesGroup
            // 
            this.mRulesGroup.Dock = DockStyle.Fill;
            this.mRulesGroup.GroupBackStyle = PaletteBackStyle.ControlClient;
            this.mRulesGroup.GroupBorderStyle = PaletteBorderStyle.ControlGroupBox;
            this.mRulesGroup.Location = new global::System.Drawing.Point(3, 39);
            this.mRulesGroup.Name = StringTable.GetString188();
            this.mRulesGroup.PaletteMode = PaletteMode.Global;
            // 
            // mRulesGroup.Panel
            // 
            this.mRulesGroup.Panel.Controls.Add(this.mNewSRLDGV);
            this.mRulesGroup.Size = new global::System.Drawing.Size(345, 261);
            this.mRulesGroup.TabIndex = 9;
            // 
            // mNewSRLDGV
            // 
            this.mNewSRLDGV.AllowUserToAddRows = false;
            this.mNewSRLDGV.AllowUserToDeleteRows = false;
            this.mNewSRLDGV.AllowUserToResizeColumns = false;
            this.mNewSRLDGV.AllowUserToResizeRows = false;
            this.mNewSRLDGV.Columns.AddRange(new DataGridViewColumn[] {
            this.mRuleIconColumn,
            this.mRuleNameColumn});
            this.mNewSRLDGV.Dock = DockStyle.Fill;
            this.mNewSRLDGV.GridStyles.Style = DataGridViewStyle.List;
            this.mNewSRLDGV.GridStyles.StyleBackground = PaletteBackStyle.GridBackgroundList;
            this.mNewSRLDGV.GridStyles.StyleColumn = GridStyle.List;
            this.mNewSRLDGV.GridStyles.StyleDataCells = GridStyle.List;
            this.mNewSRLDGV.GridStyles.StyleRow = GridStyle.List;
            this.mNewSRLDGV.HideOuterBorders = true;
            this.mNewSRLDGV.Location = new global::System.Drawing.Point(0, 0);
            this.mNewSRLDGV.Name = StringTable.ep();
            this.mNewSRLDGV.PaletteMode = PaletteMode.Global;
            this.mNewSRLDGV.ReadOnly = true;
            this.mNewSRLDGV.RowHeadersVisible = false;
            this.mNewSRLDGV.SetDragEnabled(false);
            this.mNewSRLDGV.SetRowContextMenu((ContextMenuStrip)null);
            this.mNewSRLDGV.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.mNewSRLDGV.ShowEditingIcon = false;
            this.mNewSRLDGV.Size = new global::System.Drawing.Size(343, 259);
            this.mNewSRLDGV.StateCommon.BackStyle = PaletteBackStyle.GridBackgroundList;
            this.mNewSRLDGV.TabIndex = 0;
            this.mNewSRLDGV.VirtualMode = true;
            this.mNewSRLDGV.Enter += new global::System.EventHandler(this.Rules_Enter);
            this.mNewSRLDGV.CellValueNeeded += new DataGridViewCellValueEventHandler(this.Rules_CellValueNeeded);
            this.mNewSRLDGV.SelectionChanged += new global::System.EventHandler(this.Rules_SelectionChanged);
            // 
            // mRuleIconColumn
            // 
            this.mRuleIconColumn.DataPropertyName = StringTable.GetString190();
            this.mRuleIconColumn.HeaderText = StringTable.GetString16();
            this.mRuleIconColumn.Name = StringTable.Fg();
            this.mRuleIconColumn.ReadOnly = true;
            this.mRuleIconColumn.Resizable = DataGridViewTriState.True;
            this.mRuleIconColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.mRuleIconColumn.Width = 23;
            // 
            // mRuleNameColumn
            // 
            this.mRuleNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.mRuleNameColumn.DataPropertyName = StringTable.GetString193();
            this.mRuleNameColumn.HeaderText = StringTable.GetString194();
            this.mRuleNameColumn.Name = StringTable.FH();
            this.mRuleNameColumn.ReadOnly = true;
            // 
            // mCommandsTLP
            // 
            this.mCommandsTLP.AutoSize = true;
            this.mCommandsTLP.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mCommandsTLP.ColumnCount = 1;
            this.mCommandsTLP.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mCommandsTLP.Controls.Add(this.mAddButton, 0, 0);
            this.mCommandsTLP.Controls.Add(this.mAddAltButton, 0, 1);
            this.mCommandsTLP.Controls.Add(this.mSubtractButton, 0, 6);
            this.mCommandsTLP.Controls.Add(this.mSubtractAltButton, 0, 5);
            this.mCommandsTLP.Controls.Add(this.mRemoveButton, 0, 3);
            this.mCommandsTLP.Location = new global::System.Drawing.Point(354, 39);
            this.mCommandsTLP.Name = StringTable.Fh();
            this.mCommandsTLP.RowCount = 7;
            this.mCommandsTLP.RowStyles.Add(new RowStyle());
            this.mCommandsTLP.RowStyles.Add(new RowStyle());
            this.mCommandsTLP.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mCommandsTLP.RowStyles.Add(new RowStyle());
            this.mCommandsTLP.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mCommandsTLP.RowStyles.Add(new RowStyle());
            this.mCommandsTLP.RowStyles.Add(new RowStyle());
            this.mCommandsTLP.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mCommandsTLP.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mCommandsTLP.Size = new global::System.Drawing.Size(124, 190);
            this.mCommandsTLP.TabIndex = 7;
            // 
            // mAddButton
            // 
            this.mAddButton.AutoSize = true;
            this.mAddButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mAddButton.ButtonStyle = ButtonStyle.Standalone;
            this.mAddButton.Dock = DockStyle.Fill;
            this.mAddButton.Location = new global::System.Drawing.Point(3, 3);
            this.mAddButton.Name = StringTable.FI();
            this.mAddButton.PaletteMode = PaletteMode.Global;
            this.mAddButton.Size = new global::System.Drawing.Size(118, 24);
            this.mAddButton.TabIndex = 0;
            this.mAddButton.Text = StringTable.Fi();
            this.mAddButton.Values.ExtraText = StringTable.GetString16();
            this.mAddButton.Values.Image = null;
            this.mAddButton.Values.ImageStates.ImageCheckedNormal = null;
            this.mAddButton.Values.ImageStates.ImageCheckedPressed = null;
            this.mAddButton.Values.ImageStates.ImageCheckedTracking = null;
            this.mAddButton.Values.Text = StringTable.Fi();
            this.mAddButton.Click += new global::System.EventHandler(this.AddButton_Click);
            // 
            // mAddAltButton
            // 
            this.mAddAltButton.AutoSize = true;
            this.mAddAltButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mAddAltButton.ButtonStyle = ButtonStyle.Standalone;
            this.mAddAltButton.Dock = DockStyle.Fill;
            this.mAddAltButton.Location = new global::System.Drawing.Point(3, 33);
            this.mAddAltButton.Name = StringTable.FJ();
            this.mAddAltButton.PaletteMode = PaletteMode.Global;
            this.mAddAltButton.Size = new global::System.Drawing.Size(118, 24);
            this.mAddAltButton.TabIndex = 1;
            this.mAddAltButton.Text = StringTable.Fj();
            this.mAddAltButton.Values.ExtraText = StringTable.GetString16();
            this.mAddAltButton.Values.Image = null;
            this.mAddAltButton.Values.ImageStates.ImageCheckedNormal = null;
            this.mAddAltButton.Values.ImageStates.ImageCheckedPressed = null;
            this.mAddAltButton.Values.ImageStates.ImageCheckedTracking = null;
            this.mAddAltButton.Values.Text = StringTable.Fj();
            this.mAddAltButton.Click += new global::System.EventHandler(this.AddAltButton_Click);
            // 
            // mSubtractButton
            // 
            this.mSubtractButton.AutoSize = true;
            this.mSubtractButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mSubtractButton.ButtonStyle = ButtonStyle.Standalone;
            this.mSubtractButton.Dock = DockStyle.Fill;
            this.mSubtractButton.Location = new global::System.Drawing.Point(3, 163);
            this.mSubtractButton.Name = StringTable.FK();
            this.mSubtractButton.PaletteMode = PaletteMode.Global;
            this.mSubtractButton.Size = new global::System.Drawing.Size(118, 24);
            this.mSubtractButton.TabIndex = 2;
            this.mSubtractButton.Text = StringTable.Fk();
            this.mSubtractButton.Values.ExtraText = StringTable.GetString16();
            this.mSubtractButton.Values.Image = null;
            this.mSubtractButton.Values.ImageStates.ImageCheckedNormal = null;
            this.mSubtractButton.Values.ImageStates.ImageCheckedPressed = null;
            this.mSubtractButton.Values.ImageStates.ImageCheckedTracking = null;
            this.mSubtractButton.Values.Text = StringTable.Fk();
            this.mSubtractButton.Click += new global::System.EventHandler(this.SubtractButton_Click);
            // 
            // mSubtractAltButton
            // 
            this.mSubtractAltButton.AutoSize = true;
            this.mSubtractAltButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mSubtractAltButton.ButtonStyle = ButtonStyle.Standalone;
            this.mSubtractAltButton.Dock = DockStyle.Fill;
            this.mSubtractAltButton.Location = new global::System.Drawing.Point(3, 133);
            this.mSubtractAltButton.Name = StringTable.FL();
            this.mSubtractAltButton.PaletteMode = PaletteMode.Global;
            this.mSubtractAltButton.Size = new global::System.Drawing.Size(118, 24);
            this.mSubtractAltButton.TabIndex = 3;
            this.mSubtractAltButton.Text = StringTable.Fl();
            this.mSubtractAltButton.Values.ExtraText = StringTable.GetString16();
            this.mSubtractAltButton.Values.Image = null;
            this.mSubtractAltButton.Values.ImageStates.ImageCheckedNormal = null;
            this.mSubtractAltButton.Values.ImageStates.ImageCheckedPressed = null;
            this.mSubtractAltButton.Values.ImageStates.ImageCheckedTracking = null;
            this.mSubtractAltButton.Values.Text = StringTable.Fl();
            this.mSubtractAltButton.Click += new global::System.EventHandler(this.SubtractAltButton_Click);
            // 
            // mRemoveButton
            // 
            this.mRemoveButton.AutoSize = true;
            this.mRemoveButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mRemoveButton.ButtonStyle = ButtonStyle.Standalone;
            this.mRemoveButton.Dock = DockStyle.Fill;
            this.mRemoveButton.Location = new global::System.Drawing.Point(3, 83);
            this.mRemoveButton.Name = StringTable.GetString199();
            this.mRemoveButton.PaletteMode = PaletteMode.Global;
            this.mRemoveButton.Size = new global::System.Drawing.Size(118, 24);
            this.mRemoveButton.TabIndex = 4;
            this.mRemoveButton.Text = StringTable.FM();
            this.mRemoveButton.Values.ExtraText = StringTable.GetString16();
            this.mRemoveButton.Values.Image = null;
            this.mRemoveButton.Values.ImageStates.ImageCheckedNormal = null;
            this.mRemoveButton.Values.ImageStates.ImageCheckedPressed = null;
            this.mRemoveButton.Values.ImageStates.ImageCheckedTracking = null;
            this.mRemoveButton.Values.Text = StringTable.FM();
            this.mRemoveButton.Click += new global::System.EventHandler(this.RemoveButton_Click);
            // 
            // mFootnoteLabel
            // 
            this.mFootnoteLabel.LabelStyle = LabelStyle.NormalControl;
            this.mFootnoteLabel.Location = new global::System.Drawing.Point(3, 480);
            this.mFootnoteLabel.Name = StringTable.Fm();
            this.mFootnoteLabel.PaletteMode = PaletteMode.Global;
            this.mFootnoteLabel.Size = new global::System.Drawing.Size(106, 14);
            this.mFootnoteLabel.TabIndex = 6;
            this.mFootnoteLabel.Text = StringTable.eo();
            this.mFootnoteLabel.Values.ExtraText = StringTable.GetString16();
            this.mFootnoteLabel.Values.Image = null;
            this.mFootnoteLabel.Values.Text = StringTable.eo();
            // 
            // mSearchTLP
            // 
            this.mSearchTLP.AutoSize = true;
            this.mSearchTLP.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mSearchTLP.ColumnCount = 2;
            this.mSearchTLP.ColumnStyles.Add(new ColumnStyle());
            this.mSearchTLP.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mSearchTLP.Controls.Add(this.mSearchLabel, 0, 0);
            this.mSearchTLP.Controls.Add(this.mSearchBox, 1, 0);
            this.mSearchTLP.Dock = DockStyle.Top;
            this.mSearchTLP.Location = new global::System.Drawing.Point(481, 5);
            this.mSearchTLP.Margin = new Padding(0, 5, 0, 5);
            this.mSearchTLP.Name = StringTable.FN();
            this.mSearchTLP.RowCount = 1;
            this.mSearchTLP.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mSearchTLP.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
            this.mSearchTLP.Size = new global::System.Drawing.Size(352, 26);
            this.mSearchTLP.TabIndex = 5;
            // 
            // mSearchLabel
            // 
            this.mSearchLabel.LabelStyle = LabelStyle.NormalControl;
            this.mSearchLabel.Location = new global::System.Drawing.Point(3, 3);
            this.mSearchLabel.Name = StringTable.GetString366();
            this.mSearchLabel.PaletteMode = PaletteMode.Global;
            this.mSearchLabel.Size = new global::System.Drawing.Size(53, 20);
            this.mSearchLabel.TabIndex = 0;
            this.mSearchLabel.Text = StringTable.Fn();
            this.mSearchLabel.Values.ExtraText = StringTable.GetString16();
            this.mSearchLabel.Values.Image = null;
            this.mSearchLabel.Values.Text = StringTable.Fn();
            // 
            // mSearchBox
            // 
            this.mSearchBox.Dock = DockStyle.Fill;
            this.mSearchBox.InputControlStyle = InputControlStyle.Standalone;
            this.mSearchBox.Location = new global::System.Drawing.Point(62, 3);
            this.mSearchBox.Name = StringTable.FO();
            this.mSearchBox.PaletteMode = PaletteMode.Global;
            this.mSearchBox.Size = new global::System.Drawing.Size(287, 20);
            this.mSearchBox.TabIndex = 1;
            this.mSearchBox.TextChanged += new global::System.EventHandler(this.SearchBox_TextChanged);
            // 
            // mSeparatorPanel
            // 
            this.mSeparatorPanel.AutoSize = true;
            this.mSeparatorPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mSeparatorPanel.Dock = DockStyle.Fill;
            this.mSeparatorPanel.Location = new global::System.Drawing.Point(0, 497);
            this.mSeparatorPanel.Margin = new Padding(0);
            this.mSeparatorPanel.Name = StringTable.eC();
            this.mSeparatorPanel.PaletteMode = PaletteMode.Global;
            this.mSeparatorPanel.PanelBackStyle = PaletteBackStyle.SeparatorHighInternalProfile;
            this.mSeparatorPanel.Size = new global::System.Drawing.Size(833, 2);
            this.mSeparatorPanel.TabIndex = 9;
            // 
            // mButtonPanel
            // 
            this.mButtonPanel.AutoSize = true;
            this.mButtonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mButtonPanel.Controls.Add(this.mButtonTLP);
            this.mButtonPanel.Dock = DockStyle.Fill;
            this.mButtonPanel.Location = new global::System.Drawing.Point(0, 499);
            this.mButtonPanel.Margin = new Padding(0);
            this.mButtonPanel.Name = StringTable.ec();
            this.mButtonPanel.Padding = new Padding(10);
            this.mButtonPanel.PaletteMode = PaletteMode.Global;
            this.mButtonPanel.PanelBackStyle = PaletteBackStyle.PanelAlternate;
            this.mButtonPanel.Size = new global::System.Drawing.Size(833, 50);
            this.mButtonPanel.TabIndex = 3;
            // 
            // mButtonTLP
            // 
            this.mButtonTLP.AutoSize = true;
            this.mButtonTLP.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mButtonTLP.BackColor = global::System.Drawing.Color.Transparent;
            this.mButtonTLP.ColumnCount = 3;
            this.mButtonTLP.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mButtonTLP.ColumnStyles.Add(new ColumnStyle());
            this.mButtonTLP.ColumnStyles.Add(new ColumnStyle());
            this.mButtonTLP.Controls.Add(this.mOkButton, 1, 0);
            this.mButtonTLP.Controls.Add(this.mCancelButton, 2, 0);
            this.mButtonTLP.Dock = DockStyle.Fill;
            this.mButtonTLP.Location = new global::System.Drawing.Point(10, 10);
            this.mButtonTLP.Margin = new Padding(0);
            this.mButtonTLP.Name = StringTable.GetString77();
            this.mButtonTLP.RowCount = 1;
            this.mButtonTLP.RowStyles.Add(new RowStyle());
            this.mButtonTLP.Size = new global::System.Drawing.Size(813, 30);
            this.mButtonTLP.TabIndex = 0;
            // 
            // mOkButton
            // 
            this.mOkButton.AutoSize = true;
            this.mOkButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mOkButton.ButtonStyle = ButtonStyle.Standalone;
            this.mOkButton.Location = new global::System.Drawing.Point(644, 3);
            this.mOkButton.MinimumSize = new global::System.Drawing.Size(80, 24);
            this.mOkButton.Name = StringTable.GetString78();
            this.mOkButton.PaletteMode = PaletteMode.Global;
            this.mOkButton.Size = new global::System.Drawing.Size(80, 24);
            this.mOkButton.TabIndex = 0;
            this.mOkButton.Text = StringTable.GetString23();
            this.mOkButton.Values.ExtraText = StringTable.GetString16();
            this.mOkButton.Values.Image = null;
            this.mOkButton.Values.ImageStates.ImageCheckedNormal = null;
            this.mOkButton.Values.ImageStates.ImageCheckedPressed = null;
            this.mOkButton.Values.ImageStates.ImageCheckedTracking = null;
            this.mOkButton.Values.Text = StringTable.GetString23();
            this.mOkButton.Click += new global::System.EventHandler(this.OkButton_Click);
            // 
            // mCancelButton
            // 
            this.mCancelButton.ButtonStyle = ButtonStyle.Standalone;
            this.mCancelButton.DialogResult = DialogResult.Cancel;
            this.mCancelButton.Location = new global::System.Drawing.Point(730, 3);
            this.mCancelButton.MinimumSize = new global::System.Drawing.Size(80, 24);
            this.mCancelButton.Name = StringTable.GetString79();
            this.mCancelButton.PaletteMode = PaletteMode.Global;
            this.mCancelButton.Size = new global::System.Drawing.Size(80, 24);
            this.mCancelButton.TabIndex = 1;
            this.mCancelButton.Text = StringTable.GetString80();
            this.mCancelButton.Values.ExtraText = StringTable.GetString16();
            this.mCancelButton.Values.Image = null;
            this.mCancelButton.Values.ImageStates.ImageCheckedNormal = null;
            this.mCancelButton.Values.ImageStates.ImageCheckedPressed = null;
            this.mCancelButton.Values.ImageStates.ImageCheckedTracking = null;
            this.mCancelButton.Values.Text = StringTable.GetString80();
            // 
            // kryptonCommand1
            // 
            this.kryptonCommand1.ExtraText = StringTable.GetString16();
            this.kryptonCommand1.ImageLarge = null;
            this.kryptonCommand1.ImageSmall = null;
            this.kryptonCommand1.Text = StringTable.Fo();
            this.kryptonCommand1.TextLine1 = StringTable.GetString16();
            this.kryptonCommand1.TextLine2 = StringTable.GetString16();
            // 
            // mNameColumn
            // 
            this.mNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.mNameColumn.DataPropertyName = StringTable.GetString193();
            this.mNameColumn.HeaderText = StringTable.GetString193();
            this.mNameColumn.Name = StringTable.FP();
            this.mNameColumn.Resizable = DataGridViewTriState.True;
            this.mNameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // mSoftwareIconColumn
            // 
            this.mSoftwareIconColumn.DataPropertyName = StringTable.GetString190();
            this.mSoftwareIconColumn.HeaderText = StringTable.GetString16();
            this.mSoftwareIconColumn.Name = StringTable.Fp();
            this.mSoftwareIconColumn.ReadOnly = true;
            this.mSoftwareIconColumn.Width = 23;
            // 
            // mDeviceCountColumn
            // 
            this.mDeviceCountColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.mDeviceCountColumn.DataPropertyName = StringTable.FA();
            this.mDeviceCountColumn.HeaderText = StringTable.FQ();
            this.mDeviceCountColumn.Name = StringTable.Fq();
            this.mDeviceCountColumn.ReadOnly = true;
            this.mDeviceCountColumn.Width = 5;
            // 
            // mSoftwareNameColumn
            // 
            this.mSoftwareNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.mSoftwareNameColumn.DataPropertyName = StringTable.GetString193();
            this.mSoftwareNameColumn.HeaderText = StringTable.GetString194();
            this.mSoftwareNameColumn.Name = StringTable.FR();
            this.mSoftwareNameColumn.ReadOnly = true;
            this.mSoftwareNameColumn.Resizable = DataGridViewTriState.True;
            this.mSoftwareNameColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // SoftwareRulesDialog
            // 
            this.AcceptButton = this.mOkButton;
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.mCancelButton;
            this.ClientSize = new global::System.Drawing.Size(833, 549);
            this.Controls.Add(this.mPage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.Fr();
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringTable.FS();
            this.Load += new global::System.EventHandler(this.SoftwareRulesDialog_Load);
            this.mPage.ResumeLayout(false);
            this.mPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mLowerHalf)).EndInit();
            this.mLowerHalf.ResumeLayout(false);
            this.mMainTLP.ResumeLayout(false);
            this.mMainTLP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationGroup.Panel)).EndInit();
            this.mExplanationGroup.Panel.ResumeLayout(false);
            this.mExplanationGroup.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationGroup)).EndInit();
            this.mExplanationGroup.ResumeLayout(false);
            this.mRuleExplanationTLP.ResumeLayout(false);
            this.mRuleExplanationTLP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationIconBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mExplanationIconBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mDescribedIconBoxHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mDescribedIconBoxLow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mNewPackagesGroup.Panel)).EndInit();
            this.mNewPackagesGroup.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mNewPackagesGroup)).EndInit();
            this.mNewPackagesGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mAvailableSoftwareDGV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mRulesGroup.Panel)).EndInit();
            this.mRulesGroup.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mRulesGroup)).EndInit();
            this.mRulesGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mNewSRLDGV)).EndInit();
            this.mCommandsTLP.ResumeLayout(false);
            this.mCommandsTLP.PerformLayout();
            this.mSearchTLP.ResumeLayout(false);
            this.mSearchTLP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mSeparatorPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mButtonPanel)).EndInit();
            this.mButtonPanel.ResumeLayout(false);
            this.mButtonPanel.PerformLayout();
            this.mButtonTLP.ResumeLayout(false);
            this.mButtonTLP.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Key selector for mAvailableSoftware.
        /// </summary>
        private static Guid GetSoftwareIndex(DeviceInfo item)
        {
            return item.SoftwareIndex;
        }

        /// <summary>
        /// Case-insensitive substring test under the current culture. An empty search box matches
        /// every name, because IndexOf of an empty string returns 0.
        /// </summary>
        private bool MatchesSearch(string text)
        {
            int location = text.IndexOf(mSearchBox.Text, StringComparison.CurrentCultureIgnoreCase);
            return (location >= 0);
        }
    }
}
