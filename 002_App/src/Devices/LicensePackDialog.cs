using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using App.Bootstrap;
using App.Explorer;
using App.Filtering;
using App.Storage.Xml;
using b;
using ComponentFactory.Krypton.Toolkit;
using DataAccess;
using Expressions;
using Renlaza.FXWF;
using Sql;
using FilterOperator = Expressions.FilterOperator;

namespace App.Devices
{
    [RegisteredName("LMLicensePackDialog")]
    public class LicensePackDialog : Form, IOptionsHost
    {
        private KryptonTextBox spareTextBox;
        private KryptonCheckSet sectionCheckSet;
        
        private KryptonCheckButton generalButton;
        private KryptonCheckButton maintenanceButton;
        private KryptonCheckButton customFieldsButton;
        private KryptonCheckButton filesButton;
        private KryptonCheckButton notesButton;

        private KryptonButton okButton;
        private KryptonButton cancelButton;

        private BufferedTableLayoutPanel mainLayout;
        private KryptonPanel contentPanel;
        private BufferedTableLayoutPanel contentLayout;
        private DoubleBufferedFlowPanel sectionButtonPanel;
        private KryptonPanel separatorPanel;
        private KryptonPanel buttonPanel;
        private BufferedTableLayoutPanel generalLayout;

        private KryptonLabel productLabel;

        private BufferedTableLayoutPanel maintenanceLayout;

        private BufferedTableLayoutPanel buttonLayout;

        private KryptonLabel customFieldLabel1;
        private KryptonLabel customFieldLabel2;
        private KryptonLabel customFieldLabel3;
        private LinkLabel renameFieldsLink;

        private KryptonLabel quantityLabel;

        private KryptonLabel customFieldLabel4;
        private KryptonLabel customFieldLabel5;
        private KryptonLabel customFieldLabel6;

        private KryptonDateTimePicker purchaseDatePicker;

        private KryptonLabel purchaseDateLabel;

        private KryptonDateTimePicker expirationDatePicker;

        private KryptonLabel maintenanceExpirationLabel;

        private KryptonDateTimePicker maintenanceExpirationPicker;

        private KryptonLabel licenseTypeLabel;

        private KryptonLabel costLabel;

        private KryptonNumericUpDown quantityUpDown;

        private TableLayoutPanel costLayout;

        private KryptonComboBox customFieldComboBox1;
        private KryptonComboBox customFieldComboBox2;
        private KryptonComboBox customFieldComboBox3;
        private KryptonComboBox customFieldComboBox4;
        private KryptonComboBox customFieldComboBox5;
        private KryptonComboBox customFieldComboBox6;

        private KryptonComboBox maintenanceTypeComboBox;
        private KryptonComboBox productComboBox;
        private KryptonComboBox licenseTypeComboBox;

        private KryptonLabel expirationLabel;

        private KryptonLabel maintenanceTypeLabel;

        private KryptonTextBox unitCostTextBox;

        private KryptonTextBox totalCostTextBox;

        private KryptonRadioButton totalCostRadio;

        private KryptonRadioButton unitCostRadio;

        private KryptonLabel maintenanceCostLabel;

        private KryptonLabel maintenancePeriodLabel;

        private KryptonRadioButton maintenanceUnitCostRadio;
        private KryptonTextBox maintenanceUnitCostTextBox;
        private KryptonTextBox maintenanceTotalCostTextBox;
        private KryptonRadioButton maintenanceTotalCostRadio;

        private TableLayoutPanel expirationPanel;

        private TableLayoutPanel maintenanceCostLayout;

        private KryptonComboBox maintenancePeriodComboBox;

        private TableLayoutPanel maintenanceExpirationPanel;
        
        private BufferedTableLayoutPanel notesLayout;
        private KryptonTextBox notesTextBox;

        private TabPage maintenanceTab;

        private BufferedTableLayoutPanel filesLayout;
        private FileListControl fileList;

        private TabPage customFieldsTab;

        private TableLayoutPanel customFieldsLayout;

        private TabPage filesTab;

        private TabPage notesTab;

        private KryptonGroup sectionGroup;

        private FlickerFreeTabControl sectionTabs;

        private TabPage generalTab;

        private bool customFieldsRenamed;
        private IContainer components;
        private LicensePack data;

        /// <summary>
        /// Registers the new dialog with the GUI host right after the controls are built.
        /// </summary>
        public LicensePackDialog()
        {
            InitializeComponent();
            ((GuiAbstractionWF) Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
        }

        public LicensePack Data
        {
            get => data;
            set => data = value;
        }

        LicensePack IOptionsHost.Options
        {
            get => Data;
            set => Data = value;
        }

        /// <summary>
        /// Fills the controls from Data. Costs are stored as totals. In unit mode, the unit figure
        /// shown is the total divided by the quantity: a total of 300 for 4 seats shows 75. A
        /// quantity of zero shows the placeholder text instead of dividing.
        /// </summary>
        private void OnDialogLoad(object sender, EventArgs e)
        {
            BindComboBox(productComboBox, LicensePack.IdKeySelector, Data.Type);
            BindComboBox(licenseTypeComboBox, LicensePack.ProductKeySelector, Data.Mode);
            quantityUpDown.Value = Data.Amount;
            SetDate(purchaseDatePicker, Data.PurchaseDate);
            SetDate(expirationDatePicker, Data.ValidUntil);
            if (Data.PricePerLicense)
            {
                unitCostRadio.Checked = true;
                unitCostTextBox.Text = Data.Amount == 0
                    ? StringTable.dg()
                    : FormatAmount(Data.PriceTotal / Data.Amount);
            }
            else
            {
                totalCostRadio.Checked = true;
                totalCostTextBox.Text = FormatAmount(Data.PriceTotal);
            }
            if (Data.MaintenancePricePerLicense)
            {
                maintenanceUnitCostRadio.Checked = true;
                maintenanceUnitCostTextBox.Text = Data.Amount == 0
                    ? StringTable.dg()
                    : FormatAmount(Data.MaintenancePriceTotal / Data.Amount);
            }
            else
            {
                maintenanceTotalCostRadio.Checked = true;
                maintenanceTotalCostTextBox.Text = FormatAmount(Data.MaintenancePriceTotal);
            }
            customFieldComboBox1.Text = Data.CustomField1;
            customFieldComboBox2.Text = Data.CustomField2;
            customFieldComboBox3.Text = Data.CustomField3;
            customFieldComboBox4.Text = Data.CustomField4;
            customFieldComboBox5.Text = Data.CustomField5;
            customFieldComboBox6.Text = Data.CustomField6;

            BindComboBox(maintenanceTypeComboBox, LicensePack.TypeKeySelector, Data.MaintenanceType);
            SetDate(maintenanceExpirationPicker, Data.MaintenanceValidUntil);
            BindComboBox(maintenancePeriodComboBox, LicensePack.AmountKeySelector, Data.MaintenanceInterval);
            notesTextBox.Text = Data.Comment;

            fileList.SetStoreId(Data.Id);
        }

        /// <summary>
        /// After the custom fields were renamed, Cancel still reports OK so the caller can tell the
        /// labels changed. Data is not written on this path.
        /// </summary>
        private void OnCancelClick(object sender, EventArgs e)
        {
            if (customFieldsRenamed)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Copies the controls into Data. Any FormatException shows a warning and returns without
        /// setting DialogResult, so the dialog stays open with the user's input intact. Fields
        /// written before the failure stay written.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            try
            {
                Data.Type = (Guid) productComboBox.SelectedValue;
                Data.Mode = (Guid) licenseTypeComboBox.SelectedValue;
                Data.Amount = (int) quantityUpDown.Value;
                Data.PurchaseDate = GetDate(purchaseDatePicker);
                Data.ValidUntil = GetDate(expirationDatePicker);
                // Only the total is stored, together with the flag that says which mode was
                // chosen. The unit figure is always derived from it.
                Data.PricePerLicense = unitCostRadio.Checked;
                Data.PriceTotal = ParseAmount(totalCostTextBox.Text);
                Data.MaintenanceType = (Guid) maintenanceTypeComboBox.SelectedValue;

                // One maintenance type, identified by a fixed GUID, carries no maintenance
                // details. For that type, the expiry, the unit flag and the cost are cleared
                // rather than read from the disabled controls.
                if (Data.MaintenanceType != new Guid(StringTable.dH()))
                {
                    Data.MaintenanceValidUntil = GetDate(maintenanceExpirationPicker);
                    Data.MaintenancePricePerLicense = maintenanceUnitCostRadio.Checked;
                    Data.MaintenancePriceTotal = ParseAmount(maintenanceTotalCostTextBox.Text);
                }
                else
                {
                    Data.MaintenanceValidUntil = default(DateTime?);
                    Data.MaintenancePricePerLicense = false;
                    Data.MaintenancePriceTotal = default(decimal?);
                }
                Data.MaintenanceInterval = (int)maintenancePeriodComboBox.SelectedValue;

                Data.Comment = NormalizeText(notesTextBox.Text);
                // With a quantity of zero, no unit cost can be derived. A stored cost, or a
                // maintenance cost in unit mode, is therefore rejected.
                if (Data.Amount == 0)
                {
                    if (Data.PriceTotal.HasValue || Data.MaintenancePriceTotal.HasValue && Data.MaintenancePricePerLicense)
                        throw new FormatException(AppBootstrap.FormatText(StringTable.dh()));
                }

                Data.CustomField1 = NormalizeText(customFieldComboBox1.Text);
                Data.CustomField2 = NormalizeText(customFieldComboBox2.Text);
                Data.CustomField3 = NormalizeText(customFieldComboBox3.Text);
                Data.CustomField4 = NormalizeText(customFieldComboBox4.Text);
                Data.CustomField5 = NormalizeText(customFieldComboBox5.Text);
                Data.CustomField6 = NormalizeText(customFieldComboBox6.Text);

            }
            catch (FormatException f)
            {
                MessageBox.Show(f.Message, AppBootstrap.FormatText(StringTable.dI()), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Trims the text. A blank result becomes null, so an empty field is stored as no value
        /// rather than an empty string.
        /// </summary>
        private string NormalizeText(string text)
        {
            if (text != null)
            {
                text = text.Trim();
                if (text.Length == 0)
                {
                    return null;
                }
            }
            return text;
        }

        private void OnCostModeChanged(object sender, EventArgs e)
        {
            var flag = ReferenceEquals(sender, unitCostRadio);
            unitCostTextBox.Enabled = flag;
            totalCostTextBox.Enabled = !flag;
        }

        private void OnUnitCostChanged(object sender, EventArgs e)
        {
            UpdateCounterpart(unitCostRadio, unitCostTextBox, totalCostTextBox, false);
        }

        private void OnTotalCostChanged(object sender, EventArgs e)
        {
            UpdateCounterpart(totalCostRadio, totalCostTextBox, unitCostTextBox, true);
        }

        private void OnMaintenanceUnitCostChanged(object sender, EventArgs e)
        {
            UpdateCounterpart(maintenanceUnitCostRadio, maintenanceUnitCostTextBox, maintenanceTotalCostTextBox, false);
        }

        private void OnMaintenanceTotalCostChanged(object sender, EventArgs e)
        {
            UpdateCounterpart(maintenanceTotalCostRadio, maintenanceTotalCostTextBox, maintenanceUnitCostTextBox, true);
        }

        /// <summary>
        /// Keeps the other cost box in step with the one being typed in. It acts only when the
        /// source box's radio is checked, so writing into the counterpart does not feed back into
        /// the source. With divide set, the total becomes a unit cost: 300 / 4 = 75. Otherwise, the
        /// unit becomes a total: 75 * 4 = 300. Input that does not parse yet shows the placeholder
        /// text.
        /// </summary>
        private void UpdateCounterpart(KryptonRadioButton radio, KryptonTextBox source, KryptonTextBox target, bool divide)
        {
            if (radio.Checked)
            {
                var text = StringTable.dg();
                // Division is skipped at quantity zero, so the result falls back to the
                // placeholder instead of throwing.
                var nullable = divide && quantityUpDown.Value == 0 ? null : ParseAmount(source.Text, true);
                if (nullable != null)
                {
                    text = nullable == null
                        ? StringTable.GetString16()
                        : FormatAmount(divide ? nullable/quantityUpDown.Value : nullable*quantityUpDown.Value);
                }
                target.Text = text;
            }
        }

        private void OnMaintenanceCostModeChanged(object sender, EventArgs e)
        {
            var flag = ReferenceEquals(sender, maintenanceUnitCostRadio);
            maintenanceUnitCostTextBox.Enabled = flag;
            maintenanceTotalCostTextBox.Enabled = !flag;
        }

        /// <summary>
        /// Reformats a parsable amount when focus leaves the box. Unparsable text is left as typed,
        /// so the user can correct it.
        /// </summary>
        private void OnAmountLeave(object sender, EventArgs e)
        {
            var kryptonTextBox = (KryptonTextBox) sender;
            var nullable = ParseAmount(kryptonTextBox.Text, true);
            if (nullable != null)
            {
                kryptonTextBox.Text = FormatAmount(nullable);
            }
        }

        /// <summary>
        /// A quantity change recomputes whichever box is derived. The handler matching the checked
        /// radio is called, for both licence and maintenance cost.
        /// </summary>
        private void OnQuantityChanged(object sender, EventArgs e)
        {
            if (unitCostRadio.Checked)
            {
                OnUnitCostChanged(unitCostTextBox, EventArgs.Empty);
            }
            else
            {
                OnTotalCostChanged(totalCostTextBox, EventArgs.Empty);
            }
            if (maintenanceUnitCostRadio.Checked)
            {
                OnMaintenanceUnitCostChanged(maintenanceUnitCostTextBox, EventArgs.Empty);
                return;
            }
            OnMaintenanceTotalCostChanged(maintenanceTotalCostTextBox, EventArgs.Empty);
        }

        /// <summary>
        /// Every control on the maintenance page except the type label and combo box follows the
        /// type. The page is disabled for the type that carries no maintenance.
        /// </summary>
        private void OnMaintenanceTypeChanged(object sender, EventArgs e)
        {
            var flag = (Guid)maintenanceTypeComboBox.SelectedValue != new Guid(StringTable.dH());
            foreach (Control control in maintenanceLayout.Controls)
            {
                if (!ReferenceEquals(control, maintenanceTypeLabel) && 
                    !ReferenceEquals(control, maintenanceTypeComboBox))
                {
                    control.Enabled = flag;
                }
            }
        }

        /// <summary>
        /// DisplayMember and ValueMember are set before DataSource so binding uses them.
        /// SelectedValue is set last, so it can match a bound item.
        /// </summary>
        private void BindComboBox<T>(KryptonComboBox comboBox, CloneableKeyedCollection<T, KeyValuePair<T, string>> items, T value)
        {
            comboBox.DisplayMember = StringTable.di();
            comboBox.ValueMember = StringTable.dJ();
            comboBox.FormattingEnabled = true;
            comboBox.Format += OnComboFormat<T>;
            comboBox.DataSource = items;
            comboBox.SelectedValue = value;
        }

        /// <summary>
        /// A missing date leaves the picker unchecked, and it shows today only as a starting point.
        /// </summary>
        private void SetDate(KryptonDateTimePicker picker, DateTime? date)
        {
            if (date != null)
            {
                picker.Value = date.Value;
                picker.Checked = true;
                return;
            }
            picker.Value = DateTime.Now;
            picker.Checked = false;
        }

        /// <summary>
        /// An unchecked picker means no date and returns null. Only the date part is kept, so the
        /// stored value has no time of day.
        /// </summary>
        private DateTime? GetDate(KryptonDateTimePicker picker)
        {
            DateTime? result = null;
            if (picker.Checked)
            {
                result = picker.Value.Date;
            }
            return result;
        }

        private string FormatAmount(decimal? amount)
        {
            if (amount == null)
            {
                return StringTable.GetString16();
            }
            return amount.Value.ToString(StringTable.dj());
        }

        /// <summary>
        /// An empty or whitespace-only entry yields null, meaning no amount. NumberStyles.Currency
        /// accepts currency symbols, thousands separators and parentheses for negatives. With quiet
        /// set, bad input gives null; this is for live typing. Otherwise it throws a
        /// FormatException that OnOkClick turns into a message box.
        /// </summary>
        private decimal? ParseAmount(string text, bool quiet = false)
        {
            decimal? result;
            try
            {
                result = null;
                text = text.Trim();
                if (text.Length > 0)
                {
                    result = decimal.Parse(text, System.Globalization.NumberStyles.Currency);
                }
            }
            catch (Exception)
            {
                if (quiet)
                {
                    return null;
                }
                throw new FormatException(AppBootstrap.FormatText(StringTable.dK(), text));
            }
            return result;
        }

        /// <summary>
        /// Shown red only when a date is set and lies before today. An unchecked picker is never
        /// highlighted.
        /// </summary>
        private void OnExpirationChanged(object sender, EventArgs e)
        {
            var color = Color.Transparent;
            if (expirationDatePicker.Checked && expirationDatePicker.Value < DateTime.Today)
                color = Color.Red;
            expirationPanel.BackColor = color;
        }

        private void OnMaintenanceExpirationChanged(object sender, EventArgs e)
        {
            var color = Color.Transparent;
            if (maintenanceExpirationPicker.Checked && maintenanceExpirationPicker.Value < DateTime.Today)
                color = Color.Red;
            maintenanceExpirationPanel.BackColor = color;
        }

        /// <summary>
        /// The CheckedIndex of the section buttons selects the tab at the same index. Buttons and
        /// tab pages must therefore be added in the same order.
        /// </summary>
        private void OnSectionChanged(object sender, EventArgs e)
        {
            sectionTabs.SelectedTab = sectionTabs.TabPages[((KryptonCheckSet)sender).CheckedIndex];
        }

        /// <summary>
        /// Multiline text boxes do not select all on Ctrl+A by themselves, so the key is handled
        /// here.
        /// </summary>
        private void OnNotesKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.A && (ModifierKeys & Keys.Control) == Keys.Control)
                notesTextBox.SelectAll();
        }

        /// <summary>
        /// Suggests values already stored for this custom field. First the parent record is looked
        /// up for Data.ProductId; if none is found, no suggestions are added. The column name takes the
        /// last character of the combo box name, so the names must end in the field number.
        /// Distinct values are listed in order, and nulls are skipped.
        /// </summary>
        private void OnCustomFieldDropDown(object sender, EventArgs e)
        {
            var parentQuery = new SelectStatement(new SelectColumnCollection(new[] {StringTable.GetString348()}),
                           new DerivedTable(StringTable.dk()),
                           new BinaryExpression(FilterOperator.Equal,
                                  new ColumnRef(StringTable.GetString33()),
                                  new ConstantValue(Data.ProductId)));
            Guid parentId;
            using (var record = Singleton<DatabaseManager>.GetInstance().Primary.QueryReader(parentQuery))
            {
                if (!record.Advance())
                {
                    return;
                }
                parentId = (Guid)record[StringTable.GetString348()];
            }
            var comboBox = (KryptonComboBox)sender;
            var column = StringTable.dL() + comboBox.Name.Substring(comboBox.Name.Length - 1);
            var columns = new SelectColumnCollection(new[] {column});
            var from = new JoinTableCollection(new JoinTable(new JoinTable(new DerivedTable(StringTable.GetString293(), StringTable.dl())), XmlValueKind.Inner, new DerivedTable(StringTable.dk(), StringTable.dM()), new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(StringTable.dM()), StringTable.GetString33()), new ColumnRef(new TableIdentifier(StringTable.dl()), StringTable.GetString294()))));
            var where = new BinaryExpression(FilterOperator.Equal, new ColumnRef(new TableIdentifier(StringTable.dM()), StringTable.GetString348()), new ConstantValue(parentId));
            var orderBy = new OrderByList(new[] {new OrderByItem(new ColumnRef(column))});
            var query = new SelectStatement(columns, from, where, null, orderBy, null) {Distinct = true};
            var data = AppBootstrap.CurrentSession().QueryTable(query);
            foreach (DataRow dataRow in data.Rows)
            {
                if (!Convert.IsDBNull(dataRow[column]))
                {
                    var value = (string) dataRow[column];
                    comboBox.Items.Add(value);
                }
            }
        }

        /// <summary>
        /// When the rename dialog returns its accepting result, each custom field label is reloaded
        /// with its new localized name. Controls.Find must return a control for every key,
        /// otherwise indexing [0] throws.
        /// </summary>
        private void OnRenameFieldsClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var renameDialog = (CustomFieldRenameDialog) Singleton<ErrorReporter>.GetInstance().CreateWindow(StringTable.GetString290());
            if (Singleton<ErrorReporter>.GetInstance().ShowFormDialog(renameDialog) == DialogResult.OK)
            {
                Singleton<StringLocalizer>.Reset();
                foreach (var fieldKey in StringTable.GetString275())
                {
                    Controls.Find(StringTable.dm() + fieldKey, true)[0].Text =
                        AppBootstrap.FormatText(StringLocalizer.OpenMarker + StringTable.dN() + fieldKey + StringTable.dn() + StringLocalizer.CloseMarker);
                }
                customFieldsRenamed = true;
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            spareTextBox = new KryptonTextBox();
            sectionCheckSet = new KryptonCheckSet(components);
            generalButton = new KryptonCheckButton();
            maintenanceButton = new KryptonCheckButton();
            customFieldsButton = new KryptonCheckButton();
            filesButton = new KryptonCheckButton();
            notesButton = new KryptonCheckButton();
            okButton = new KryptonButton();
            cancelButton = new KryptonButton();
            mainLayout = new BufferedTableLayoutPanel();
            contentPanel = new KryptonPanel();
            contentLayout = new BufferedTableLayoutPanel();
            sectionButtonPanel = new DoubleBufferedFlowPanel();
            sectionGroup = new KryptonGroup();
            sectionTabs = new FlickerFreeTabControl(components);
            generalTab = new TabPage();
            generalLayout = new BufferedTableLayoutPanel();
            licenseTypeComboBox = new KryptonComboBox();
            licenseTypeLabel = new KryptonLabel();
            purchaseDateLabel = new KryptonLabel();
            expirationLabel = new KryptonLabel();
            productComboBox = new KryptonComboBox();
            quantityLabel = new KryptonLabel();
            productLabel = new KryptonLabel();
            quantityUpDown = new KryptonNumericUpDown();
            purchaseDatePicker = new KryptonDateTimePicker();
            costLabel = new KryptonLabel();
            costLayout = new TableLayoutPanel();
            totalCostTextBox = new KryptonTextBox();
            totalCostRadio = new KryptonRadioButton();
            unitCostRadio = new KryptonRadioButton();
            unitCostTextBox = new KryptonTextBox();
            expirationPanel = new TableLayoutPanel();
            expirationDatePicker = new KryptonDateTimePicker();
            maintenanceTab = new TabPage();
            maintenanceLayout = new BufferedTableLayoutPanel();
            maintenanceCostLabel = new KryptonLabel();
            maintenanceTypeComboBox = new KryptonComboBox();
            maintenanceTypeLabel = new KryptonLabel();
            maintenanceExpirationLabel = new KryptonLabel();
            maintenanceCostLayout = new TableLayoutPanel();
            maintenancePeriodLabel = new KryptonLabel();
            maintenanceUnitCostRadio = new KryptonRadioButton();
            maintenanceUnitCostTextBox = new KryptonTextBox();
            maintenanceTotalCostTextBox = new KryptonTextBox();
            maintenanceTotalCostRadio = new KryptonRadioButton();
            maintenancePeriodComboBox = new KryptonComboBox();
            maintenanceExpirationPanel = new TableLayoutPanel();
            maintenanceExpirationPicker = new KryptonDateTimePicker();
            customFieldsTab = new TabPage();
            customFieldsLayout = new TableLayoutPanel();
            customFieldLabel1 = new KryptonLabel();
            customFieldLabel2 = new KryptonLabel();
            customFieldLabel3 = new KryptonLabel();
            customFieldLabel4 = new KryptonLabel();
            customFieldLabel5 = new KryptonLabel();
            customFieldLabel6 = new KryptonLabel();
            customFieldComboBox1 = new KryptonComboBox();
            customFieldComboBox2 = new KryptonComboBox();
            customFieldComboBox3 = new KryptonComboBox();
            customFieldComboBox4 = new KryptonComboBox();
            customFieldComboBox5 = new KryptonComboBox();
            customFieldComboBox6 = new KryptonComboBox();
            renameFieldsLink = new LinkLabel();
            filesTab = new TabPage();
            filesLayout = new BufferedTableLayoutPanel();
            notesTab = new TabPage();
            notesLayout = new BufferedTableLayoutPanel();
            notesTextBox = new KryptonTextBox();
            separatorPanel = new KryptonPanel();
            buttonPanel = new KryptonPanel();
            buttonLayout = new BufferedTableLayoutPanel();
            fileList = new FileListControl();
            ((ISupportInitialize) sectionCheckSet).BeginInit();
            mainLayout.SuspendLayout();
            ((ISupportInitialize) contentPanel).BeginInit();
            contentPanel.SuspendLayout();
            contentLayout.SuspendLayout();
            sectionButtonPanel.SuspendLayout();
            ((ISupportInitialize) sectionGroup).BeginInit();
            ((ISupportInitialize) sectionGroup.Panel).BeginInit();
            sectionGroup.Panel.SuspendLayout();
            sectionGroup.SuspendLayout();
            sectionTabs.SuspendLayout();
            generalTab.SuspendLayout();
            generalLayout.SuspendLayout();
            ((ISupportInitialize) licenseTypeComboBox).BeginInit();
            ((ISupportInitialize) productComboBox).BeginInit();
            costLayout.SuspendLayout();
            expirationPanel.SuspendLayout();
            maintenanceTab.SuspendLayout();
            maintenanceLayout.SuspendLayout();
            ((ISupportInitialize) maintenanceTypeComboBox).BeginInit();
            maintenanceCostLayout.SuspendLayout();
            ((ISupportInitialize) maintenancePeriodComboBox).BeginInit();
            maintenanceExpirationPanel.SuspendLayout();
            customFieldsTab.SuspendLayout();
            customFieldsLayout.SuspendLayout();
            ((ISupportInitialize) customFieldComboBox1).BeginInit();
            ((ISupportInitialize) customFieldComboBox2).BeginInit();
            ((ISupportInitialize) customFieldComboBox3).BeginInit();
            ((ISupportInitialize) customFieldComboBox4).BeginInit();
            ((ISupportInitialize) customFieldComboBox5).BeginInit();
            ((ISupportInitialize) customFieldComboBox6).BeginInit();
            filesTab.SuspendLayout();
            filesLayout.SuspendLayout();
            notesTab.SuspendLayout();
            notesLayout.SuspendLayout();
            ((ISupportInitialize) separatorPanel).BeginInit();
            ((ISupportInitialize) buttonPanel).BeginInit();
            buttonPanel.SuspendLayout();
            buttonLayout.SuspendLayout();
            SuspendLayout();
            // 
            // spareTextBox
            // 
            spareTextBox.AcceptsReturn = true;
            spareTextBox.AcceptsTab = true;
            spareTextBox.Dock = DockStyle.Fill;
            spareTextBox.Location = new System.Drawing.Point(15, 15);
            spareTextBox.Margin = new Padding(10);
            spareTextBox.Multiline = true;
            spareTextBox.Name = StringTable.GetString113();
            spareTextBox.ScrollBars = ScrollBars.Vertical;
            spareTextBox.Size = new System.Drawing.Size(671, 80);
            spareTextBox.TabIndex = 0;
            // 
            // sectionCheckSet
            // 
            sectionCheckSet.CheckButtons.Add(generalButton);
            sectionCheckSet.CheckButtons.Add(maintenanceButton);
            sectionCheckSet.CheckButtons.Add(customFieldsButton);
            sectionCheckSet.CheckButtons.Add(filesButton);
            sectionCheckSet.CheckButtons.Add(notesButton);
            sectionCheckSet.CheckedButton = generalButton;
            sectionCheckSet.CheckedButtonChanged += OnSectionChanged;            
            // 
            // generalButton
            // 
            generalButton.AutoSize = true;
            generalButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            generalButton.ButtonStyle = ButtonStyle.NavigatorStack;
            generalButton.Checked = true;
            generalButton.Location = new System.Drawing.Point(1, 0);
            generalButton.Margin = new Padding(1, 0, 0, 0);
            generalButton.Name = StringTable.dO();
            generalButton.Size = new System.Drawing.Size(63, 21);
            generalButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            generalButton.StateCommon.Border.Rounding = 0;
            generalButton.TabIndex = 0;
            generalButton.Tag = StringTable.GetString25();
            generalButton.Values.Text = StringTable.@do();
            //
            // maintenanceButton
            //
            maintenanceButton.AutoSize = true;
            maintenanceButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            maintenanceButton.ButtonStyle = ButtonStyle.NavigatorStack;
            maintenanceButton.Location = new System.Drawing.Point(65, 0);
            maintenanceButton.Margin = new Padding(1, 0, 0, 0);
            maintenanceButton.Name = StringTable.dP();
            maintenanceButton.Size = new System.Drawing.Size(91, 21);
            maintenanceButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            maintenanceButton.StateCommon.Border.Rounding = 0;
            maintenanceButton.TabIndex = 1;
            maintenanceButton.Tag = StringTable.dp();
            maintenanceButton.Values.Text = StringTable.dQ();            
            // 
            // customFieldsButton
            // 
            customFieldsButton.AutoSize = true;
            customFieldsButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            customFieldsButton.ButtonStyle = ButtonStyle.NavigatorStack;
            customFieldsButton.Location = new System.Drawing.Point(157, 0);
            customFieldsButton.Margin = new Padding(1, 0, 0, 0);
            customFieldsButton.Name = StringTable.dq();
            customFieldsButton.Size = new System.Drawing.Size(97, 21);
            customFieldsButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            customFieldsButton.StateCommon.Border.Rounding = 0;
            customFieldsButton.TabIndex = 3;
            customFieldsButton.Tag = StringTable.dR();
            customFieldsButton.Values.Text = StringTable.GetString291();            
            //
            // filesButton
            //
            filesButton.AutoSize = true;
            filesButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            filesButton.ButtonStyle = ButtonStyle.NavigatorStack;
            filesButton.Location = new System.Drawing.Point(255, 0);
            filesButton.Margin = new Padding(1, 0, 0, 0);
            filesButton.Name = StringTable.dr();
            filesButton.Size = new System.Drawing.Size(83, 21);
            filesButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            filesButton.StateCommon.Border.Rounding = 0;
            filesButton.TabIndex = 2;
            filesButton.Tag = StringTable.dS();
            filesButton.Values.Text = StringTable.ds();            
            //
            // notesButton
            //
            notesButton.AutoSize = true;
            notesButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            notesButton.ButtonStyle = ButtonStyle.NavigatorStack;
            notesButton.Location = new System.Drawing.Point(339, 0);
            notesButton.Margin = new Padding(1, 0, 0, 0);
            notesButton.Name = StringTable.dT();
            notesButton.Size = new System.Drawing.Size(80, 21);
            notesButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            notesButton.StateCommon.Border.Rounding = 0;
            notesButton.TabIndex = 3;
            notesButton.Tag = StringTable.dt();
            notesButton.Values.Text = StringTable.dU();
            // 
            // okButton
            // 
            okButton.AutoSize = true;
            okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            okButton.Location = new System.Drawing.Point(258, 3);
            okButton.MinimumSize = new System.Drawing.Size(80, 24);
            okButton.Name = StringTable.GetString78();
            okButton.Size = new System.Drawing.Size(80, 24);
            okButton.TabIndex = 0;
            okButton.Values.Text = StringTable.GetString23();
            okButton.Click += OnOkClick;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(344, 3);
            cancelButton.MinimumSize = new System.Drawing.Size(80, 24);
            cancelButton.Name = StringTable.GetString79();
            cancelButton.Size = new System.Drawing.Size(80, 24);
            cancelButton.TabIndex = 1;
            cancelButton.Values.Text = StringTable.GetString80();
            cancelButton.Click += OnCancelClick;
            // 
            // mainLayout
            // 
            mainLayout.AutoSize = true;
            mainLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            mainLayout.BackColor = Color.Transparent;
            mainLayout.ColumnCount = 1;
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            mainLayout.Controls.Add(contentPanel, 0, 0);
            mainLayout.Controls.Add(separatorPanel, 0, 1);
            mainLayout.Controls.Add(buttonPanel, 0, 2);
            mainLayout.Dock = DockStyle.Fill;
            mainLayout.Location = new System.Drawing.Point(0, 0);
            mainLayout.Name = StringTable.du();
            mainLayout.RowCount = 3;
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 2f));
            mainLayout.RowStyles.Add(new RowStyle());
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            mainLayout.Size = new System.Drawing.Size(447, 370);
            mainLayout.TabIndex = 6;
            // 
            // contentPanel
            // 
            contentPanel.AutoSize = true;
            contentPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            contentPanel.Controls.Add(contentLayout);
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Location = new System.Drawing.Point(0, 0);
            contentPanel.Margin = new Padding(0);
            contentPanel.Name = StringTable.dV();
            contentPanel.Padding = new Padding(10);
            contentPanel.PanelBackStyle = PaletteBackStyle.ControlAlternate;
            contentPanel.Size = new System.Drawing.Size(447, 318);
            contentPanel.TabIndex = 0;
            // 
            // contentLayout
            // 
            contentLayout.AutoSize = true;
            contentLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            contentLayout.BackColor = Color.Transparent;
            contentLayout.ColumnCount = 2;
            contentLayout.ColumnStyles.Add(new ColumnStyle());
            contentLayout.ColumnStyles.Add(new ColumnStyle());
            contentLayout.Controls.Add(sectionButtonPanel, 0, 0);
            contentLayout.Controls.Add(sectionGroup, 0, 1);
            contentLayout.Dock = DockStyle.Fill;
            contentLayout.Location = new System.Drawing.Point(10, 10);
            contentLayout.Margin = new Padding(0);
            contentLayout.Name = StringTable.GetString223();
            contentLayout.RowCount = 2;
            contentLayout.RowStyles.Add(new RowStyle());
            contentLayout.RowStyles.Add(new RowStyle());
            contentLayout.Size = new System.Drawing.Size(427, 298);
            contentLayout.TabIndex = 1;
            //
            // sectionButtonPanel
            //
            sectionButtonPanel.AutoSize = true;
            sectionButtonPanel.Controls.Add(generalButton);
            sectionButtonPanel.Controls.Add(maintenanceButton);
            sectionButtonPanel.Controls.Add(customFieldsButton);
            sectionButtonPanel.Controls.Add(filesButton);
            sectionButtonPanel.Controls.Add(notesButton);
            sectionButtonPanel.Location = new System.Drawing.Point(3, 3);
            sectionButtonPanel.Margin = new Padding(3, 3, 3, 0);
            sectionButtonPanel.Name = StringTable.GetString177();
            sectionButtonPanel.Size = new System.Drawing.Size(419, 21);
            sectionButtonPanel.TabIndex = 32;
            // 
            // sectionGroup
            //         
            sectionGroup.Dock = DockStyle.Fill;
            sectionGroup.GroupBorderStyle = PaletteBorderStyle.ControlGroupBox;
            sectionGroup.Location = new System.Drawing.Point(3, 24);
            sectionGroup.Margin = new Padding(3, 0, 3, 3);
            sectionGroup.Name = StringTable.GetString188();
            sectionGroup.Panel.Controls.Add(sectionTabs);
            sectionGroup.Size = new System.Drawing.Size(419, 271);
            sectionGroup.TabIndex = 4;
            // 
            // sectionTabs
            // 
            sectionTabs.Controls.Add(generalTab);
            sectionTabs.Controls.Add(maintenanceTab);
            sectionTabs.Controls.Add(customFieldsTab);
            sectionTabs.Controls.Add(filesTab);
            sectionTabs.Controls.Add(notesTab);
            sectionTabs.Dock = DockStyle.Fill;
            sectionTabs.Location = new System.Drawing.Point(0, 0);
            sectionTabs.Margin = new Padding(3, 0, 3, 3);
            sectionTabs.Multiline = true;
            sectionTabs.Name = StringTable.GetString364();
            sectionTabs.SelectedIndex = 0;
            sectionTabs.Size = new System.Drawing.Size(417, 269);
            sectionTabs.TabIndex = 2;
            // 
            // generalTab
            // 
            generalTab.BackColor = SystemColors.Window;
            generalTab.Controls.Add(generalLayout);
            generalTab.Location = new System.Drawing.Point(4, 22);
            generalTab.Margin = new Padding(10);
            generalTab.Name = StringTable.dv();
            generalTab.Size = new System.Drawing.Size(409, 243);
            generalTab.TabIndex = 0;
            generalTab.Text = StringTable.@do();
            generalTab.UseVisualStyleBackColor = true;
            // 
            // generalLayout
            // 
            generalLayout.AutoSize = true;
            generalLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            generalLayout.BackColor = Color.Transparent;
            generalLayout.ColumnCount = 2;
            generalLayout.ColumnStyles.Add(new ColumnStyle());
            generalLayout.ColumnStyles.Add(new ColumnStyle());
            generalLayout.Controls.Add(licenseTypeComboBox, 1, 1);
            generalLayout.Controls.Add(licenseTypeLabel, 0, 1);
            generalLayout.Controls.Add(purchaseDateLabel, 0, 3);
            generalLayout.Controls.Add(expirationLabel, 0, 4);
            generalLayout.Controls.Add(productComboBox, 1, 0);
            generalLayout.Controls.Add(quantityLabel, 0, 2);
            generalLayout.Controls.Add(productLabel, 0, 0);
            generalLayout.Controls.Add(quantityUpDown, 1, 2);
            generalLayout.Controls.Add(purchaseDatePicker, 1, 3);
            generalLayout.Controls.Add(costLabel, 0, 5);
            generalLayout.Controls.Add(costLayout, 1, 5);
            generalLayout.Controls.Add(expirationPanel, 1, 4);
            generalLayout.Location = new System.Drawing.Point(0, 0);
            generalLayout.Margin = new Padding(0);
            generalLayout.Name = StringTable.dW();
            generalLayout.Padding = new Padding(5);
            generalLayout.RowCount = 6;
            generalLayout.RowStyles.Add(new RowStyle());
            generalLayout.RowStyles.Add(new RowStyle());
            generalLayout.RowStyles.Add(new RowStyle());
            generalLayout.RowStyles.Add(new RowStyle());
            generalLayout.RowStyles.Add(new RowStyle());
            generalLayout.RowStyles.Add(new RowStyle());
            generalLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            generalLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            generalLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            generalLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            generalLayout.Size = new System.Drawing.Size(340, 250);
            generalLayout.TabIndex = 3;
            // 
            // licenseTypeComboBox
            // 
            licenseTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            licenseTypeComboBox.DropDownWidth = 106;
            licenseTypeComboBox.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            licenseTypeComboBox.Location = new System.Drawing.Point(132, 38);
            licenseTypeComboBox.Name = StringTable.dw();
            licenseTypeComboBox.Size = new System.Drawing.Size(200, 21);
            licenseTypeComboBox.TabIndex = 3;
            // 
            // licenseTypeLabel
            // 
            licenseTypeLabel.Location = new System.Drawing.Point(8, 40);
            licenseTypeLabel.Margin = new Padding(3, 5, 3, 5);
            licenseTypeLabel.Name = StringTable.dX();
            licenseTypeLabel.Size = new System.Drawing.Size(101, 20);
            licenseTypeLabel.TabIndex = 2;
            licenseTypeLabel.Values.Text = StringTable.dx();
            // 
            // purchaseDateLabel
            // 
            purchaseDateLabel.Location = new System.Drawing.Point(8, 102);
            purchaseDateLabel.Margin = new Padding(3, 5, 3, 5);
            purchaseDateLabel.Name = StringTable.dY();
            purchaseDateLabel.Size = new System.Drawing.Size(118, 20);
            purchaseDateLabel.TabIndex = 6;
            purchaseDateLabel.Values.Text = StringTable.dy();
            // 
            // expirationLabel
            // 
            expirationLabel.Location = new System.Drawing.Point(8, 133);
            expirationLabel.Margin = new Padding(3, 5, 3, 5);
            expirationLabel.Name = StringTable.dZ();
            expirationLabel.Size = new System.Drawing.Size(82, 20);
            expirationLabel.TabIndex = 8;
            expirationLabel.Values.Text = StringTable.dz();
            // 
            // productComboBox
            // 
            productComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            productComboBox.DropDownWidth = 106;
            productComboBox.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            productComboBox.Location = new System.Drawing.Point(132, 8);
            productComboBox.Name = StringTable.EA();
            productComboBox.Size = new System.Drawing.Size(200, 21);
            productComboBox.TabIndex = 1;
            // 
            // quantityLabel
            // 
            quantityLabel.Location = new System.Drawing.Point(8, 70);
            quantityLabel.Margin = new Padding(3, 5, 3, 5);
            quantityLabel.Name = StringTable.Ea();
            quantityLabel.Size = new System.Drawing.Size(102, 20);
            quantityLabel.TabIndex = 4;
            quantityLabel.Values.Text = StringTable.EB();
            // 
            // productLabel
            // 
            productLabel.Location = new System.Drawing.Point(8, 10);
            productLabel.Margin = new Padding(3, 5, 3, 5);
            productLabel.Name = StringTable.Eb();
            productLabel.Size = new System.Drawing.Size(95, 20);
            productLabel.TabIndex = 0;
            productLabel.Values.Text = StringTable.EC();
            // 
            // quantityUpDown
            // 
            quantityUpDown.Location = new System.Drawing.Point(132, 70);
            quantityUpDown.Margin = new Padding(3, 5, 3, 5);
            quantityUpDown.Maximum = new decimal(new[]
                                     {
                                         1000000000,
                                         0,
                                         0,
                                         0
                                     });
            quantityUpDown.Minimum = new decimal(new[]
                                     {
                                         1000000000,
                                         0,
                                         0,
                                         -2147483648
                                     });
            quantityUpDown.Name = StringTable.Ec();
            quantityUpDown.Size = new System.Drawing.Size(57, 22);
            quantityUpDown.TabIndex = 5;
            quantityUpDown.TextAlign = HorizontalAlignment.Right;
            quantityUpDown.ValueChanged += OnQuantityChanged;
            // 
            // purchaseDatePicker
            // 
            purchaseDatePicker.Anchor = AnchorStyles.Left;
            purchaseDatePicker.CalendarTodayDate = new DateTime(2009, 3, 31, 0, 0, 0, 0);
            purchaseDatePicker.CalendarTodayText = StringTable.ED();
            purchaseDatePicker.Location = new System.Drawing.Point(132, 102);
            purchaseDatePicker.Margin = new Padding(3, 5, 3, 5);
            purchaseDatePicker.Name = StringTable.Ed();
            purchaseDatePicker.ShowCheckBox = true;
            purchaseDatePicker.Size = new System.Drawing.Size(200, 21);
            purchaseDatePicker.TabIndex = 7;
            // 
            // costLabel
            // 
            costLabel.Location = new System.Drawing.Point(8, 164);
            costLabel.Margin = new Padding(3, 5, 3, 5);
            costLabel.Name = StringTable.EE();
            costLabel.Size = new System.Drawing.Size(52, 20);
            costLabel.TabIndex = 10;
            costLabel.Values.Text = StringTable.Ee();
            // 
            // costLayout
            // 
            costLayout.AutoSize = true;
            costLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            costLayout.ColumnCount = 2;
            costLayout.ColumnStyles.Add(new ColumnStyle());
            costLayout.ColumnStyles.Add(new ColumnStyle());
            costLayout.Controls.Add(totalCostTextBox, 1, 1);
            costLayout.Controls.Add(totalCostRadio, 0, 1);
            costLayout.Controls.Add(unitCostRadio, 0, 0);
            costLayout.Controls.Add(unitCostTextBox, 1, 0);
            costLayout.Dock = DockStyle.Fill;
            costLayout.Location = new System.Drawing.Point(132, 162);
            costLayout.Name = StringTable.EF();
            costLayout.RowCount = 3;
            costLayout.RowStyles.Add(new RowStyle());
            costLayout.RowStyles.Add(new RowStyle());
            costLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            costLayout.Size = new System.Drawing.Size(200, 80);
            costLayout.TabIndex = 11;
            // 
            // totalCostTextBox
            // 
            totalCostTextBox.Location = new System.Drawing.Point(107, 35);
            totalCostTextBox.Margin = new Padding(3, 5, 3, 5);
            totalCostTextBox.Name = StringTable.Ef();
            totalCostTextBox.Size = new System.Drawing.Size(85, 20);
            totalCostTextBox.TabIndex = 3;
            totalCostTextBox.TextAlign = HorizontalAlignment.Right;
            totalCostTextBox.TextChanged += OnTotalCostChanged;
            totalCostTextBox.Leave += OnAmountLeave;
            // 
            // totalCostRadio
            // 
            totalCostRadio.Location = new System.Drawing.Point(3, 33);
            totalCostRadio.Name = StringTable.EG();
            totalCostRadio.Size = new System.Drawing.Size(65, 20);
            totalCostRadio.TabIndex = 2;
            totalCostRadio.Values.Text = StringTable.Eg();
            totalCostRadio.CheckedChanged += OnCostModeChanged;
            // 
            // unitCostRadio
            // 
            unitCostRadio.Location = new System.Drawing.Point(3, 3);
            unitCostRadio.Name = StringTable.EH();
            unitCostRadio.Size = new System.Drawing.Size(98, 20);
            unitCostRadio.TabIndex = 0;
            unitCostRadio.Values.Text = StringTable.Eh();
            unitCostRadio.CheckedChanged += OnCostModeChanged;
            // 
            // unitCostTextBox
            // 
            unitCostTextBox.Location = new System.Drawing.Point(107, 5);
            unitCostTextBox.Margin = new Padding(3, 5, 3, 5);
            unitCostTextBox.Name = StringTable.EI();
            unitCostTextBox.Size = new System.Drawing.Size(85, 20);
            unitCostTextBox.TabIndex = 1;
            unitCostTextBox.TextAlign = HorizontalAlignment.Right;
            unitCostTextBox.TextChanged += OnUnitCostChanged;
            unitCostTextBox.Leave += OnAmountLeave;
            // 
            // expirationPanel
            // 
            expirationPanel.AutoSize = true;
            expirationPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            expirationPanel.BackColor = Color.Transparent;
            expirationPanel.ColumnCount = 1;
            expirationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            expirationPanel.Controls.Add(expirationDatePicker, 0, 0);
            expirationPanel.Location = new System.Drawing.Point(129, 130);
            expirationPanel.Margin = new Padding(0, 2, 0, 2);
            expirationPanel.Name = StringTable.Ei();
            expirationPanel.RowCount = 1;
            expirationPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            expirationPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 27f));
            expirationPanel.Size = new System.Drawing.Size(206, 27);
            expirationPanel.TabIndex = 9;
            // 
            // expirationDatePicker
            // 
            expirationDatePicker.Anchor = AnchorStyles.Left;
            expirationDatePicker.CalendarTodayDate = new DateTime(2009, 3, 31, 0, 0, 0, 0);
            expirationDatePicker.CalendarTodayText = StringTable.ED();
            expirationDatePicker.Location = new System.Drawing.Point(3, 3);
            expirationDatePicker.Name = StringTable.EJ();
            expirationDatePicker.ShowCheckBox = true;
            expirationDatePicker.Size = new System.Drawing.Size(200, 21);
            expirationDatePicker.TabIndex = 9;
            expirationDatePicker.ValueChanged += OnExpirationChanged;
            //
            // maintenanceTab
            //
            maintenanceTab.BackColor = SystemColors.Window;
            maintenanceTab.Controls.Add(maintenanceLayout);
            maintenanceTab.Location = new System.Drawing.Point(4, 22);
            maintenanceTab.Margin = new Padding(10);
            maintenanceTab.Name = StringTable.Ej();
            maintenanceTab.Size = new System.Drawing.Size(409, 243);
            maintenanceTab.TabIndex = 3;
            maintenanceTab.Text = StringTable.dQ();
            maintenanceTab.UseVisualStyleBackColor = true;
            // 
            // maintenanceLayout
            // 
            maintenanceLayout.AutoSize = true;
            maintenanceLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            maintenanceLayout.BackColor = Color.Transparent;
            maintenanceLayout.ColumnCount = 2;
            maintenanceLayout.ColumnStyles.Add(new ColumnStyle());
            maintenanceLayout.ColumnStyles.Add(new ColumnStyle());
            maintenanceLayout.Controls.Add(maintenanceCostLabel, 0, 2);
            maintenanceLayout.Controls.Add(maintenanceTypeComboBox, 1, 0);
            maintenanceLayout.Controls.Add(maintenanceTypeLabel, 0, 0);
            maintenanceLayout.Controls.Add(maintenanceExpirationLabel, 0, 1);
            maintenanceLayout.Controls.Add(maintenanceCostLayout, 1, 2);
            maintenanceLayout.Controls.Add(maintenanceExpirationPanel, 1, 1);
            maintenanceLayout.Location = new System.Drawing.Point(0, 0);
            maintenanceLayout.Margin = new Padding(0);
            maintenanceLayout.Name = StringTable.EK();
            maintenanceLayout.Padding = new Padding(5);
            maintenanceLayout.RowCount = 4;
            maintenanceLayout.RowStyles.Add(new RowStyle());
            maintenanceLayout.RowStyles.Add(new RowStyle());
            maintenanceLayout.RowStyles.Add(new RowStyle());
            maintenanceLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            maintenanceLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            maintenanceLayout.Size = new System.Drawing.Size(348, 189);
            maintenanceLayout.TabIndex = 5;
            // 
            // maintenanceCostLabel
            // 
            maintenanceCostLabel.Location = new System.Drawing.Point(8, 72);
            maintenanceCostLabel.Margin = new Padding(3, 5, 3, 5);
            maintenanceCostLabel.Name = StringTable.GetString163();
            maintenanceCostLabel.Size = new System.Drawing.Size(126, 20);
            maintenanceCostLabel.TabIndex = 4;
            maintenanceCostLabel.Values.Text = StringTable.Ek();
            // 
            // maintenanceTypeComboBox
            // 
            maintenanceTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            maintenanceTypeComboBox.DropDownWidth = 106;
            maintenanceTypeComboBox.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            maintenanceTypeComboBox.Location = new System.Drawing.Point(140, 10);
            maintenanceTypeComboBox.Margin = new Padding(3, 5, 3, 5);
            maintenanceTypeComboBox.Name = StringTable.EL();
            maintenanceTypeComboBox.Size = new System.Drawing.Size(200, 21);
            maintenanceTypeComboBox.TabIndex = 1;
            maintenanceTypeComboBox.SelectedIndexChanged += OnMaintenanceTypeChanged;
            // 
            // maintenanceTypeLabel
            // 
            maintenanceTypeLabel.Location = new System.Drawing.Point(8, 10);
            maintenanceTypeLabel.Margin = new Padding(3, 5, 3, 5);
            maintenanceTypeLabel.Name = StringTable.El();
            maintenanceTypeLabel.Size = new System.Drawing.Size(126, 20);
            maintenanceTypeLabel.TabIndex = 0;
            maintenanceTypeLabel.Values.Text = StringTable.EM();
            // 
            // maintenanceExpirationLabel
            // 
            maintenanceExpirationLabel.Location = new System.Drawing.Point(8, 41);
            maintenanceExpirationLabel.Margin = new Padding(3, 5, 3, 5);
            maintenanceExpirationLabel.Name = StringTable.Em();
            maintenanceExpirationLabel.Size = new System.Drawing.Size(82, 20);
            maintenanceExpirationLabel.TabIndex = 2;
            maintenanceExpirationLabel.Values.Text = StringTable.dz();
            // 
            // maintenanceCostLayout
            // 
            maintenanceCostLayout.AutoSize = true;
            maintenanceCostLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            maintenanceCostLayout.ColumnCount = 3;
            maintenanceCostLayout.ColumnStyles.Add(new ColumnStyle());
            maintenanceCostLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            maintenanceCostLayout.ColumnStyles.Add(new ColumnStyle());
            maintenanceCostLayout.Controls.Add(maintenancePeriodLabel, 0, 2);
            maintenanceCostLayout.Controls.Add(maintenanceUnitCostRadio, 0, 0);
            maintenanceCostLayout.Controls.Add(maintenanceUnitCostTextBox, 2, 0);
            maintenanceCostLayout.Controls.Add(maintenanceTotalCostTextBox, 2, 1);
            maintenanceCostLayout.Controls.Add(maintenanceTotalCostRadio, 0, 1);
            maintenanceCostLayout.Controls.Add(maintenancePeriodComboBox, 2, 2);
            maintenanceCostLayout.Dock = DockStyle.Fill;
            maintenanceCostLayout.Location = new System.Drawing.Point(140, 70);
            maintenanceCostLayout.Name = StringTable.EN();
            maintenanceCostLayout.RowCount = 3;
            maintenanceCostLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            maintenanceCostLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            maintenanceCostLayout.RowStyles.Add(new RowStyle());
            maintenanceCostLayout.Size = new System.Drawing.Size(200, 91);
            maintenanceCostLayout.TabIndex = 5;
            // 
            // maintenancePeriodLabel
            // 
            maintenancePeriodLabel.Dock = DockStyle.Right;
            maintenancePeriodLabel.Location = new System.Drawing.Point(60, 65);
            maintenancePeriodLabel.Margin = new Padding(3, 5, 3, 5);
            maintenancePeriodLabel.Name = StringTable.En();
            maintenancePeriodLabel.Size = new System.Drawing.Size(41, 21);
            maintenancePeriodLabel.TabIndex = 4;
            maintenancePeriodLabel.Values.Text = StringTable.EO();
            // 
            // maintenanceUnitCostRadio
            // 
            maintenanceUnitCostRadio.Location = new System.Drawing.Point(3, 3);
            maintenanceUnitCostRadio.Name = StringTable.Eo();
            maintenanceUnitCostRadio.Size = new System.Drawing.Size(98, 20);
            maintenanceUnitCostRadio.TabIndex = 0;
            maintenanceUnitCostRadio.Values.Text = StringTable.Eh();
            maintenanceUnitCostRadio.CheckedChanged += OnMaintenanceCostModeChanged;
            //
            // maintenanceUnitCostTextBox
            //
            maintenanceUnitCostTextBox.Location = new System.Drawing.Point(112, 5);
            maintenanceUnitCostTextBox.Margin = new Padding(3, 5, 3, 5);
            maintenanceUnitCostTextBox.Name = StringTable.EP();
            maintenanceUnitCostTextBox.Size = new System.Drawing.Size(85, 20);
            maintenanceUnitCostTextBox.TabIndex = 1;
            maintenanceUnitCostTextBox.TextAlign = HorizontalAlignment.Right;
            maintenanceUnitCostTextBox.TextChanged += OnMaintenanceUnitCostChanged;
            maintenanceUnitCostTextBox.Leave += OnAmountLeave;
            // 
            // maintenanceTotalCostTextBox
            // 
            maintenanceTotalCostTextBox.Location = new System.Drawing.Point(112, 35);
            maintenanceTotalCostTextBox.Margin = new Padding(3, 5, 3, 5);
            maintenanceTotalCostTextBox.Name = StringTable.Ep();
            maintenanceTotalCostTextBox.Size = new System.Drawing.Size(85, 20);
            maintenanceTotalCostTextBox.TabIndex = 3;
            maintenanceTotalCostTextBox.TextAlign = HorizontalAlignment.Right;
            maintenanceTotalCostTextBox.TextChanged += OnMaintenanceTotalCostChanged;
            maintenanceTotalCostTextBox.Leave += OnAmountLeave;
            // 
            // maintenanceTotalCostRadio
            // 
            maintenanceTotalCostRadio.Location = new System.Drawing.Point(3, 33);
            maintenanceTotalCostRadio.Name = StringTable.EQ();
            maintenanceTotalCostRadio.Size = new System.Drawing.Size(62, 20);
            maintenanceTotalCostRadio.TabIndex = 2;
            maintenanceTotalCostRadio.Values.Text = StringTable.Eq();
            maintenanceTotalCostRadio.CheckedChanged += OnMaintenanceCostModeChanged;
            // 
            // maintenancePeriodComboBox
            // 
            maintenancePeriodComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            maintenancePeriodComboBox.DropDownWidth = 106;
            maintenancePeriodComboBox.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            maintenancePeriodComboBox.Location = new System.Drawing.Point(112, 65);
            maintenancePeriodComboBox.Margin = new Padding(3, 5, 3, 5);
            maintenancePeriodComboBox.Name = StringTable.ER();
            maintenancePeriodComboBox.Size = new System.Drawing.Size(85, 21);
            maintenancePeriodComboBox.TabIndex = 5;
            // 
            // maintenanceExpirationPanel
            // 
            maintenanceExpirationPanel.AutoSize = true;
            maintenanceExpirationPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            maintenanceExpirationPanel.ColumnCount = 1;
            maintenanceExpirationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            maintenanceExpirationPanel.Controls.Add(maintenanceExpirationPicker, 0, 0);
            maintenanceExpirationPanel.Location = new System.Drawing.Point(137, 38);
            maintenanceExpirationPanel.Margin = new Padding(0, 2, 0, 2);
            maintenanceExpirationPanel.Name = StringTable.Er();
            maintenanceExpirationPanel.RowCount = 1;
            maintenanceExpirationPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            maintenanceExpirationPanel.Size = new System.Drawing.Size(206, 27);
            maintenanceExpirationPanel.TabIndex = 3;
            //
            // maintenanceExpirationPicker
            //
            maintenanceExpirationPicker.Anchor = AnchorStyles.Left;
            maintenanceExpirationPicker.CalendarTodayDate = new DateTime(2009, 3, 31, 0, 0, 0, 0);
            maintenanceExpirationPicker.CalendarTodayText = StringTable.ED();
            maintenanceExpirationPicker.Location = new System.Drawing.Point(3, 3);
            maintenanceExpirationPicker.Name = StringTable.ES();
            maintenanceExpirationPicker.ShowCheckBox = true;
            maintenanceExpirationPicker.Size = new System.Drawing.Size(200, 21);
            maintenanceExpirationPicker.TabIndex = 3;
            maintenanceExpirationPicker.ValueChanged += OnMaintenanceExpirationChanged;
            // 
            // customFieldsTab
            //
            customFieldsTab.BackColor = SystemColors.Window;
            customFieldsTab.Controls.Add(customFieldsLayout);
            customFieldsTab.Location = new System.Drawing.Point(4, 22);
            customFieldsTab.Margin = new Padding(10);
            customFieldsTab.Name = StringTable.Es();
            customFieldsTab.Size = new System.Drawing.Size(409, 243);
            customFieldsTab.TabIndex = 5;
            customFieldsTab.Text = StringTable.GetString291();
            customFieldsTab.UseVisualStyleBackColor = true;
            // 
            // customFieldsLayout
            // 
            customFieldsLayout.AutoSize = true;
            customFieldsLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            customFieldsLayout.ColumnCount = 2;
            customFieldsLayout.ColumnStyles.Add(new ColumnStyle());
            customFieldsLayout.ColumnStyles.Add(new ColumnStyle());
            customFieldsLayout.Controls.Add(customFieldLabel1, 0, 0);
            customFieldsLayout.Controls.Add(customFieldLabel2, 0, 1);
            customFieldsLayout.Controls.Add(customFieldLabel3, 0, 2);
            customFieldsLayout.Controls.Add(customFieldLabel4, 0, 3);
            customFieldsLayout.Controls.Add(customFieldLabel5, 0, 4);
            customFieldsLayout.Controls.Add(customFieldLabel6, 0, 5);
            customFieldsLayout.Controls.Add(customFieldComboBox1, 1, 0);
            customFieldsLayout.Controls.Add(customFieldComboBox2, 1, 1);
            customFieldsLayout.Controls.Add(customFieldComboBox3, 1, 2);
            customFieldsLayout.Controls.Add(customFieldComboBox4, 1, 3);
            customFieldsLayout.Controls.Add(customFieldComboBox5, 1, 4);
            customFieldsLayout.Controls.Add(customFieldComboBox6, 1, 5);
            customFieldsLayout.Controls.Add(renameFieldsLink, 0, 6);
            customFieldsLayout.Location = new System.Drawing.Point(0, 0);
            customFieldsLayout.Name = StringTable.ET();
            customFieldsLayout.Padding = new Padding(5);
            customFieldsLayout.RowCount = 7;
            customFieldsLayout.RowStyles.Add(new RowStyle());
            customFieldsLayout.RowStyles.Add(new RowStyle());
            customFieldsLayout.RowStyles.Add(new RowStyle());
            customFieldsLayout.RowStyles.Add(new RowStyle());
            customFieldsLayout.RowStyles.Add(new RowStyle());
            customFieldsLayout.RowStyles.Add(new RowStyle());
            customFieldsLayout.RowStyles.Add(new RowStyle());
            customFieldsLayout.Size = new System.Drawing.Size(329, 218);
            customFieldsLayout.TabIndex = 0;
            // 
            // customFieldLabel1
            // 
            customFieldLabel1.Location = new System.Drawing.Point(8, 10);
            customFieldLabel1.Margin = new Padding(3, 5, 3, 5);
            customFieldLabel1.Name = StringTable.GetString279();
            customFieldLabel1.Size = new System.Drawing.Size(107, 20);
            customFieldLabel1.TabIndex = 16;
            customFieldLabel1.Values.Text = StringTable.Et();
            // 
            // customFieldLabel2
            // 
            customFieldLabel2.Location = new System.Drawing.Point(8, 40);
            customFieldLabel2.Margin = new Padding(3, 5, 3, 5);
            customFieldLabel2.Name = StringTable.GetString281();
            customFieldLabel2.Size = new System.Drawing.Size(107, 20);
            customFieldLabel2.TabIndex = 17;
            customFieldLabel2.Values.Text = StringTable.EU();
            // 
            // customFieldLabel3
            // 
            customFieldLabel3.Location = new System.Drawing.Point(8, 71);
            customFieldLabel3.Margin = new Padding(3, 5, 3, 5);
            customFieldLabel3.Name = StringTable.GetString282();
            customFieldLabel3.Size = new System.Drawing.Size(107, 20);
            customFieldLabel3.TabIndex = 18;
            customFieldLabel3.Values.Text = StringTable.Eu();
            // 
            // customFieldLabel4
            // 
            customFieldLabel4.Location = new System.Drawing.Point(8, 102);
            customFieldLabel4.Margin = new Padding(3, 5, 3, 5);
            customFieldLabel4.Name = StringTable.GetString284();
            customFieldLabel4.Size = new System.Drawing.Size(107, 20);
            customFieldLabel4.TabIndex = 23;
            customFieldLabel4.Values.Text = StringTable.EV();
            // 
            // customFieldLabel5
            // 
            customFieldLabel5.Location = new System.Drawing.Point(8, 133);
            customFieldLabel5.Margin = new Padding(3, 5, 3, 5);
            customFieldLabel5.Name = StringTable.GetString285();
            customFieldLabel5.Size = new System.Drawing.Size(107, 20);
            customFieldLabel5.TabIndex = 24;
            customFieldLabel5.Values.Text = StringTable.Ev();
            // 
            // customFieldLabel6
            // 
            customFieldLabel6.Location = new System.Drawing.Point(8, 164);
            customFieldLabel6.Margin = new Padding(3, 5, 3, 5);
            customFieldLabel6.Name = StringTable.GetString286();
            customFieldLabel6.Size = new System.Drawing.Size(107, 20);
            customFieldLabel6.TabIndex = 25;
            customFieldLabel6.Values.Text = StringTable.EW();
            // 
            // customFieldComboBox1
            // 
            customFieldComboBox1.AllowDrop = true;
            customFieldComboBox1.DropDownWidth = 106;
            customFieldComboBox1.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            customFieldComboBox1.Location = new System.Drawing.Point(121, 8);
            customFieldComboBox1.Name = StringTable.Ew();
            customFieldComboBox1.Size = new System.Drawing.Size(200, 21);
            customFieldComboBox1.TabIndex = 19;
            customFieldComboBox1.DropDown += OnCustomFieldDropDown;            
            // 
            // customFieldComboBox2
            // 
            customFieldComboBox2.AllowDrop = true;
            customFieldComboBox2.DropDownWidth = 106;
            customFieldComboBox2.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            customFieldComboBox2.Location = new System.Drawing.Point(121, 40);
            customFieldComboBox2.Margin = new Padding(3, 5, 3, 5);
            customFieldComboBox2.Name = StringTable.EX();
            customFieldComboBox2.Size = new System.Drawing.Size(200, 21);
            customFieldComboBox2.TabIndex = 20;
            customFieldComboBox2.DropDown += OnCustomFieldDropDown;            
            // 
            // customFieldComboBox3
            // 
            customFieldComboBox3.AllowDrop = true;
            customFieldComboBox3.DropDownWidth = 106;
            customFieldComboBox3.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            customFieldComboBox3.Location = new System.Drawing.Point(121, 71);
            customFieldComboBox3.Margin = new Padding(3, 5, 3, 5);
            customFieldComboBox3.Name = StringTable.Ex();
            customFieldComboBox3.Size = new System.Drawing.Size(200, 21);
            customFieldComboBox3.TabIndex = 21;
            customFieldComboBox3.DropDown += OnCustomFieldDropDown;
            // 
            // customFieldComboBox4
            // 
            customFieldComboBox4.AllowDrop = true;
            customFieldComboBox4.DropDownWidth = 106;
            customFieldComboBox4.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            customFieldComboBox4.Location = new System.Drawing.Point(121, 102);
            customFieldComboBox4.Margin = new Padding(3, 5, 3, 5);
            customFieldComboBox4.Name = StringTable.EY();
            customFieldComboBox4.Size = new System.Drawing.Size(200, 21);
            customFieldComboBox4.TabIndex = 26;
            customFieldComboBox4.DropDown += OnCustomFieldDropDown;
            // 
            // customFieldComboBox5
            // 
            customFieldComboBox5.AllowDrop = true;
            customFieldComboBox5.DropDownWidth = 106;
            customFieldComboBox5.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            customFieldComboBox5.Location = new System.Drawing.Point(121, 133);
            customFieldComboBox5.Margin = new Padding(3, 5, 3, 5);
            customFieldComboBox5.Name = StringTable.Ey();
            customFieldComboBox5.Size = new System.Drawing.Size(200, 21);
            customFieldComboBox5.TabIndex = 27;
            customFieldComboBox5.DropDown += OnCustomFieldDropDown;
            // 
            // customFieldComboBox6
            // 
            customFieldComboBox6.AllowDrop = true;
            customFieldComboBox6.DropDownWidth = 106;
            customFieldComboBox6.Items.AddRange(new object[]
                                   {
                                       StringTable.GetString16()});
            customFieldComboBox6.Location = new System.Drawing.Point(121, 164);
            customFieldComboBox6.Margin = new Padding(3, 5, 3, 5);
            customFieldComboBox6.Name = StringTable.EZ();
            customFieldComboBox6.Size = new System.Drawing.Size(200, 21);
            customFieldComboBox6.TabIndex = 28;
            customFieldComboBox6.DropDown += OnCustomFieldDropDown;
            // 
            // renameFieldsLink
            // 
            renameFieldsLink.AutoSize = true;
            customFieldsLayout.SetColumnSpan(renameFieldsLink, 2);
            renameFieldsLink.Location = new System.Drawing.Point(10, 195);
            renameFieldsLink.Margin = new Padding(5, 5, 3, 5);
            renameFieldsLink.Name = StringTable.Ez();
            renameFieldsLink.Size = new System.Drawing.Size(115, 13);
            renameFieldsLink.TabIndex = 22;
            renameFieldsLink.TabStop = true;
            renameFieldsLink.Text = StringTable.eA();
            renameFieldsLink.LinkClicked += OnRenameFieldsClicked;
            // 
            // filesTab
            // 
            filesTab.BackColor = SystemColors.Window;
            filesTab.Controls.Add(filesLayout);
            filesTab.Location = new System.Drawing.Point(4, 22);
            filesTab.Margin = new Padding(10);
            filesTab.Name = StringTable.ea();
            filesTab.Size = new System.Drawing.Size(409, 243);
            filesTab.TabIndex = 4;
            filesTab.Text = StringTable.ds();
            filesTab.UseVisualStyleBackColor = true;
            // 
            // filesLayout
            // 
            filesLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            filesLayout.BackColor = Color.Transparent;
            filesLayout.ColumnCount = 1;
            filesLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            filesLayout.Controls.Add(fileList, 0, 0);
            filesLayout.Dock = DockStyle.Top;
            filesLayout.Location = new System.Drawing.Point(0, 0);
            filesLayout.Margin = new Padding(0);
            filesLayout.Name = StringTable.GetString182();
            filesLayout.Padding = new Padding(5);
            filesLayout.RowCount = 1;
            filesLayout.RowStyles.Add(new RowStyle());
            filesLayout.Size = new System.Drawing.Size(409, 243);
            filesLayout.TabIndex = 5;
            // 
            // notesTab
            // 
            notesTab.BackColor = SystemColors.Window;
            notesTab.Controls.Add(notesLayout);
            notesTab.Location = new System.Drawing.Point(4, 22);
            notesTab.Margin = new Padding(10);
            notesTab.Name = StringTable.eB();
            notesTab.Size = new System.Drawing.Size(409, 243);
            notesTab.TabIndex = 1;
            notesTab.Text = StringTable.GetString326();
            notesTab.UseVisualStyleBackColor = true;
            // 
            // notesLayout
            // 
            notesLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            notesLayout.BackColor = Color.Transparent;
            notesLayout.ColumnCount = 1;
            notesLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            notesLayout.Controls.Add(notesTextBox, 0, 0);
            notesLayout.Dock = DockStyle.Fill;
            notesLayout.Location = new System.Drawing.Point(0, 0);
            notesLayout.Margin = new Padding(0);
            notesLayout.Name = StringTable.GetString70();
            notesLayout.Padding = new Padding(5);
            notesLayout.RowCount = 1;
            notesLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 286f));
            notesLayout.Size = new System.Drawing.Size(409, 243);
            notesLayout.TabIndex = 5;
            // 
            // notesTextBox
            // 
            notesTextBox.AcceptsReturn = true;
            notesTextBox.AcceptsTab = true;
            notesTextBox.Dock = DockStyle.Top;
            notesTextBox.Location = new System.Drawing.Point(15, 15);
            notesTextBox.Margin = new Padding(10);
            notesTextBox.Multiline = true;
            notesTextBox.Name = StringTable.eb();
            notesTextBox.ScrollBars = ScrollBars.Vertical;
            notesTextBox.Size = new System.Drawing.Size(379, 218);
            notesTextBox.TabIndex = 0;
            notesTextBox.KeyDown += OnNotesKeyDown;
            // 
            // separatorPanel
            // 
            separatorPanel.AutoSize = true;
            separatorPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            separatorPanel.Dock = DockStyle.Fill;
            separatorPanel.Location = new System.Drawing.Point(0, 318);
            separatorPanel.Margin = new Padding(0);
            separatorPanel.Name = StringTable.eC();
            separatorPanel.PanelBackStyle = PaletteBackStyle.PanelStandalone;
            separatorPanel.Size = new System.Drawing.Size(447, 2);
            separatorPanel.TabIndex = 1;
            // 
            // buttonPanel
            // 
            buttonPanel.AutoSize = true;
            buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonPanel.Controls.Add(buttonLayout);
            buttonPanel.Dock = DockStyle.Fill;
            buttonPanel.Location = new System.Drawing.Point(0, 320);
            buttonPanel.Margin = new Padding(0);
            buttonPanel.Name = StringTable.ec();
            buttonPanel.Padding = new Padding(10);
            buttonPanel.PanelBackStyle = PaletteBackStyle.PanelClient;
            buttonPanel.Size = new System.Drawing.Size(447, 50);
            buttonPanel.TabIndex = 2;
            // 
            // buttonLayout
            // 
            buttonLayout.AutoSize = true;
            buttonLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            buttonLayout.BackColor = Color.Transparent;
            buttonLayout.ColumnCount = 3;
            buttonLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            buttonLayout.ColumnStyles.Add(new ColumnStyle());
            buttonLayout.ColumnStyles.Add(new ColumnStyle());
            buttonLayout.Controls.Add(okButton, 1, 0);
            buttonLayout.Controls.Add(cancelButton, 2, 0);
            buttonLayout.Dock = DockStyle.Fill;
            buttonLayout.Location = new System.Drawing.Point(10, 10);
            buttonLayout.Margin = new Padding(0);
            buttonLayout.Name = StringTable.GetString77();
            buttonLayout.RowCount = 1;
            buttonLayout.RowStyles.Add(new RowStyle());
            buttonLayout.Size = new System.Drawing.Size(427, 30);
            buttonLayout.TabIndex = 0;
            //
            // fileList
            // 
            fileList.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            fileList.Dock = DockStyle.Top;
            fileList.Location = new System.Drawing.Point(5, 5);
            fileList.Margin = new Padding(0);
            fileList.Name = StringTable.eD();
            fileList.Size = new System.Drawing.Size(399, 274);
            fileList.TabIndex = 0;
            //
            // LicensePackDialog
            //
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(447, 370);            
            Controls.Add(mainLayout);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.ed();
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable.dI();
            Load += OnDialogLoad;            
            ((ISupportInitialize) sectionCheckSet).EndInit();
            mainLayout.ResumeLayout(false);
            mainLayout.PerformLayout();
            ((ISupportInitialize) contentPanel).EndInit();
            contentPanel.ResumeLayout(false);
            contentPanel.PerformLayout();
            contentLayout.ResumeLayout(false);
            contentLayout.PerformLayout();
            sectionButtonPanel.ResumeLayout(false);
            sectionButtonPanel.PerformLayout();
            ((ISupportInitialize) sectionGroup.Panel).EndInit();
            sectionGroup.Panel.ResumeLayout(false);
            ((ISupportInitialize) sectionGroup).EndInit();
            sectionGroup.ResumeLayout(false);
            sectionTabs.ResumeLayout(false);
            generalTab.ResumeLayout(false);
            generalTab.PerformLayout();
            generalLayout.ResumeLayout(false);
            generalLayout.PerformLayout();
            ((ISupportInitialize) licenseTypeComboBox).EndInit();
            ((ISupportInitialize) productComboBox).EndInit();
            costLayout.ResumeLayout(false);
            costLayout.PerformLayout();
            expirationPanel.ResumeLayout(false);
            maintenanceTab.ResumeLayout(false);
            maintenanceTab.PerformLayout();
            maintenanceLayout.ResumeLayout(false);
            maintenanceLayout.PerformLayout();
            ((ISupportInitialize) maintenanceTypeComboBox).EndInit();
            maintenanceCostLayout.ResumeLayout(false);
            maintenanceCostLayout.PerformLayout();
            ((ISupportInitialize) maintenancePeriodComboBox).EndInit();
            maintenanceExpirationPanel.ResumeLayout(false);
            customFieldsTab.ResumeLayout(false);
            customFieldsTab.PerformLayout();
            customFieldsLayout.ResumeLayout(false);
            customFieldsLayout.PerformLayout();
            ((ISupportInitialize) customFieldComboBox1).EndInit();
            ((ISupportInitialize) customFieldComboBox2).EndInit();
            ((ISupportInitialize) customFieldComboBox3).EndInit();
            ((ISupportInitialize) customFieldComboBox4).EndInit();
            ((ISupportInitialize) customFieldComboBox5).EndInit();
            ((ISupportInitialize) customFieldComboBox6).EndInit();
            filesTab.ResumeLayout(false);
            filesLayout.ResumeLayout(false);
            notesTab.ResumeLayout(false);
            notesLayout.ResumeLayout(false);
            notesLayout.PerformLayout();
            ((ISupportInitialize) separatorPanel).EndInit();
            ((ISupportInitialize) buttonPanel).EndInit();
            buttonPanel.ResumeLayout(false);
            buttonPanel.PerformLayout();
            buttonLayout.ResumeLayout(false);
            buttonLayout.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Localizes each item's display text as the combo box formats it.
        /// </summary>
        private static void OnComboFormat<T>(object sender, ListControlConvertEventArgs e)
        {
            e.Value = AppBootstrap.FormatText((string) e.Value);
        }
    }
}
