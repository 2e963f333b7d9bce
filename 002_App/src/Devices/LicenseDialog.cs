/*
 * Keeps the licence table behind a licence dialog and shows it in a grid, reading and writing all
 * licence rows through the current session. LoadLicences parses each stored licence text and binds
 * the resulting list to the grid. Adding, by the file dialog or by dropping files, validates a
 * licence file, appends rows whose upgrade code is not already stored, saves, and reloads.
 * Removing deletes the rows matching the selected licence's upgrade code, saves, and reloads. The
 * bound list is rebuilt on each reload, so CellFormatting always indexes the list that is
 * currently bound.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ComponentFactory.Krypton.Toolkit;
using App.Bootstrap;
using App.Filtering;
using b;
using Expressions;
using Renlaza.FXWF;
using Sql;

namespace App.Devices
{
    /// <summary>
    /// Modal form listing stored licences, with buttons to add and remove them.
    /// </summary>
    [RegisteredName("RxLicenseDialog")]
    public class LicenseDialog : Form
    {
        #region Fields



#pragma warning disable 0169
#pragma warning disable 0414

        /// <summary>
        /// The components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The rx licence data grid view.
        /// </summary>
        private RowDragGrid rxLicenceDataGridView;

        /// <summary>
        /// The rx licence TableLayoutPanel.
        /// </summary>
        private BufferedTableLayoutPanel rxLicenceTableLayoutPanel;

        /// <summary>
        /// Context menu attached to the grid; its one item runs the same removal as the remove
        /// button.
        /// </summary>
        private ContextMenuStrip contextMenuStrip;

        /// <summary>
        /// The remove license tool strip menu item.
        /// </summary>
        private ToolStripMenuItem removeLicenseToolStripMenuItem;

        /// <summary>
        /// The open file dialog.
        /// </summary>
        private OpenFileDialog openFileDialog;

        /// <summary>
        /// The rx licence panel.
        /// </summary>
        private KryptonPanel rxLicencePanel;

        /// <summary>
        /// The rx licence grid panel.
        /// </summary>
        private KryptonPanel rxLicenceGridPanel;

        /// <summary>
        /// The rx licence remove button.
        /// </summary>
        private KryptonButton rxLicenceRemoveButton;

        /// <summary>
        /// The rx licence cancel button.
        /// </summary>
        private KryptonButton rxLicenceCancelButton;

        /// <summary>
        /// The rx licence ok button.
        /// </summary>
        private KryptonButton rxLicenceOkButton;

        /// <summary>
        /// The rx licence button panel rx table layout panel.
        /// </summary>
        private BufferedTableLayoutPanel rxLicenceButtonPanelRxTableLayoutPanel;

        /// <summary>
        /// The rx licence spacer panel.
        /// </summary>
        private KryptonPanel rxLicenceSpacerPanel;

        /// <summary>
        /// The image column.
        /// </summary>
        private DataGridViewImageColumn imageColumn;

        /// <summary>
        /// The application column.
        /// </summary>
        private DataGridViewTextBoxColumn appColumn;

        /// <summary>
        /// The customer column.
        /// </summary>
        private DataGridViewTextBoxColumn customerColumn;

        /// <summary>
        /// Fourth grid column (index 3); CellFormatting fills it with the expiry date or the
        /// "never" text and turns it red once expired.
        /// </summary>
        private DataGridViewTextBoxColumn expirationColumn;

        /// <summary>
        /// Last grid column, sized to fill the remaining width; CellFormatting does not set its
        /// value.
        /// </summary>
        private DataGridViewTextBoxColumn licenseTypeColumn;

        /// <summary>
        /// Group box whose panel hosts the licence grid.
        /// </summary>
        private KryptonGroup krypton;

        #pragma warning restore 0169
        #pragma warning restore 0414
        /// <summary>
        /// The licences.
        /// </summary>
        private LicenseList licences = new LicenseList();

        #endregion Fields 

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDialog"/> class.
        /// </summary>
        public LicenseDialog()
        {
            // Controls must exist before they can be localized, and the grid must be configured
            // before LoadLicences binds data to it.
            this.InitializeComponent();
            ((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
            ((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(openFileDialog);
            // With auto-generation off, binding the licence list keeps only the five designer
            // columns instead of adding one per public property.
            rxLicenceDataGridView.AutoGenerateColumns = false;
            rxLicenceDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            LoadLicences();
        }

        #endregion Constructors 

        #region Methods

        // Private Methods (11) 

        /// <summary>
        /// Read the licence table into a data table.
        /// </summary>
        /// <returns>
        /// The read licence table.
        /// </returns>
        private DataTable ReadLicenceTable()
        {
            // Reads a fresh copy of the licence table on every call, so loading, adding and
            // removing each work on their own DataTable before saving it.
            return AppBootstrap.CurrentSession().QueryTable(QueryFactory.CreateFilteredSelect(StringTable.GetLicenceTableName(), (SqlCondition)null));
        }

        /// <summary>
        /// Load the licences from the database.
        /// </summary>
        private void LoadLicences()
        {
            // A new list is bound on each load, which resets the grid rather than appending to the
            // rows already shown.
            licences = new LicenseList();

            DataTable licenceTable = this.ReadLicenceTable();
            foreach (DataRow licenceRow in licenceTable.Rows)
            {
                // Each row stores the product upgrade code next to the raw licence text; both
                // casts throw if the column holds a different type or DBNull.
                Guid productUpgradeCode = (Guid)licenceRow[StringTable.GetProductUpgradeCodeColumn()];
                string licenceRaw = (string)licenceRow[StringTable.GetLicenseTextColumn()];
                // The stored text is re-encoded as UTF-8 so the License constructor can parse it
                // from a stream.
                MemoryStream mem = new MemoryStream(Encoding.UTF8.GetBytes(licenceRaw));
                try
                {
                    License l = new License(mem);
                    // A licence is listed only when its own upgrade code matches the code stored
                    // in the row; a row whose text fails to parse is skipped silently by the empty
                    // catch.
                    if (l.GetUpgradeCode() == productUpgradeCode)
                    {
                        licences.Add(l);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Closed in finally so the stream is released whether parsing succeeded,
                    // threw, or the licence was skipped.
                    mem.Close();
                }
            }

            // Reset the binding.
            this.rxLicenceDataGridView.DataSource = licences;
            // Rebinding may not raise SelectionChanged, so the handler is called directly to set
            // the remove button and menu item from the new selection.
            this.rxLicenceDataGridView_SelectionChanged(this.rxLicenceDataGridView, System.EventArgs.Empty);
        }

        /// <summary>
        /// Triggered when a form is loaded.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Clearing after the base load leaves no row selected when the dialog first appears.
            base.OnLoad(e);

            // Clear the selection, so it doesn't have one selected by default.
            this.rxLicenceDataGridView.ClearSelection();
        }

        /// <summary>
        /// Extra formatting for the data grid view.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void rxLicenceDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Guards against rows beyond the bound list, such as a row index equal to the list
            // count.
            if (e.RowIndex < this.licences.Count)
            {
                License l = this.licences[e.RowIndex];
                // Column indexes follow the designer order: 0 image, 1 app, 2 customer, 3
                // expiration, 4 licence type; 0 and 4 are not changed here.
                if (e.ColumnIndex == 1)
                {
                    // It is the app column, so set it to the Product Name.
                    e.Value = l.GetProductName();
                }
                else if (e.ColumnIndex == 2)
                {
                    // It is the customer column, so if it starts with the allowed prefix then
                    // remove it and show the customer name. Otherwise use our fall back customer name.
                    if (l.GetCustomerName().StartsWith(StringTable.GetLicenceCustomerNamePrefix()))
                    {
                        // Shows the customer name without its first five characters; for example a
                        // ten-character name shows only its last five.
                        e.Value = l.GetCustomerName().Substring(5);
                    }
                    else
                    {
                        e.Value = AppBootstrap.FormatText(StringTable.GetLicenceCustomerNameFallBack());
                    }
                }
                else if (e.ColumnIndex == 3)
                {
                    // Check if the licence doesn't expire or has no date set, in which case it
                    // doesn't expire, so set it to never.
                    if (l.GetExpirationDate() != null && l.GetExpirationDate().Value.Year < 2100)
                    {
                        // A date in 2099 is shown in the current culture's short date pattern; a
                        // null date, or any year of 2100 or later, falls through to the "never"
                        // text.
                        e.Value = l.GetExpirationDate().Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
                    }
                    else
                    {
                        e.Value = AppBootstrap.FormatText(StringTable.GetLicenceExpiryNever());
                    }

                    // Check if the licence is expired and if so colour the cell red.
                    if (DateTime.Now > (l.GetExpirationDate() + new TimeSpan(24, 0, 0)))
                    {
                        // The expiry gets one day of grace: a licence expiring at midnight on the
                        // 1st turns red only after midnight on the 2nd; a null date yields a null
                        // sum, the comparison is false, and the cell stays uncoloured.
                        e.CellStyle.ForeColor = Color.Red;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the licence from the given file path.
        /// </summary>
        /// <param name="path">The path.</param>
        private void LoadLicenceFromFile(string path)
        {
            // This local list shadows the field, so the licences read from the file are never
            // bound to the grid directly.
            LicenseList licences = new LicenseList();
            try
            {
                // The whole file is rejected when reading fails or any single licence fails its
                // signature check; the error box is shown and nothing is written to the database.
                if (!licences.ReadFromFile(path))
                {
                    throw new InvalidDataException();
                }

                // Check that all licence are valid
                foreach (License l in licences)
                {
                    if (!l.VerifyFileSignature())
                    {
                        throw new InvalidDataException();
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(AppBootstrap.FormatText(StringTable.GetLicenceAddException(), path), AppBootstrap.FormatText(StringTable.GetLicenceDialogText()), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Read licences into the database.
            DataTable licenceTable = this.ReadLicenceTable();

            // Make sure we don't add the same licence twice.
            int addedLicences = 0;
            // Duplicates are judged by upgrade code only, so a file licence whose code is already
            // stored is skipped even if its text differs.
            foreach (License l in licences)
            {
                bool alreadyExists = false;
                foreach (DataRow row in licenceTable.Rows)
                {
                    if ((Guid)row[StringTable.GetProductUpgradeCodeColumn()] == l.GetUpgradeCode())
                    {
                        alreadyExists = true;
                    }
                }

                // If it doesn't already exist in the database we should add it.
                if (!alreadyExists)
                {
                    // Create a new DataRow using DataTable.NewRow
                    DataRow newRow = licenceTable.NewRow();
                    // The row stores the upgrade code plus the licence re-serialized as indented
                    // XML, which is the text LoadLicences later parses back.
                    newRow[StringTable.GetProductUpgradeCodeColumn()] = l.GetUpgradeCode();
                    MemoryStream stream = new MemoryStream();
                    XmlTextWriter w = new XmlTextWriter(stream, Encoding.UTF8);
                    w.Formatting = Formatting.Indented;
                    l.WriteLicenceNode(w);
                    // Flushing before rewinding makes sure all buffered XML is in the stream
                    // before the reader reads it as text.
                    w.Flush();
                    stream.Seek(0, SeekOrigin.Begin);
                    StreamReader sr = new StreamReader(stream);
                    newRow[StringTable.GetLicenseTextColumn()] = sr.ReadToEnd();
                    licenceTable.Rows.Add(newRow);
                    addedLicences++;
                }
            }

            // Write the data back to the database.
            AppBootstrap.CurrentSession().SaveChanges(licenceTable);

            // Reloading rebinds the grid from the database, so newly added licences appear only if
            // they pass the upgrade code check in LoadLicences.
            this.LoadLicences();

            // Warns only when the file held licences but every one was already stored; an empty
            // valid file shows nothing.
            if (licences.Count > 0 && addedLicences == 0)
            {
                MessageBox.Show(this, AppBootstrap.FormatText(StringTable.GetLicenceDuplicateText()), AppBootstrap.FormatText(StringTable.GetLicenceDialogText()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The rx licence add button_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void rxLicenceAddButton_Click(object sender, System.EventArgs e)
        {
            // The add button is wired to this handler; a cancelled file dialog does nothing.
            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
            {
                this.LoadLicenceFromFile(this.openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Handles the remove license event.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event arguments</param>
        private void removeLicenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Deleted rows are only marked as deleted in this copy of the table until SaveChanges
            // writes them back.
            DataTable licenceTable = this.ReadLicenceTable();

            // For each of the selected rows, find them in the database and remove them.
            foreach (DataGridViewRow row in this.rxLicenceDataGridView.SelectedRows)
            {
                // Each selected grid row is bound to a License from the list, and every table row
                // with that upgrade code is deleted, including duplicates.
                License l = (License)row.DataBoundItem;
                foreach (DataRow licenceRow in licenceTable.Rows)
                {
                    if ((Guid)licenceRow[StringTable.GetProductUpgradeCodeColumn()] == l.GetUpgradeCode())
                    {
                        licenceRow.Delete();
                    }
                }
            }

            // Now write the table back to the database.
            AppBootstrap.CurrentSession().SaveChanges(licenceTable);

            // Force a reload of the licence data, this should refresh the data grid.
            this.LoadLicences();
        }

        /// <summary>
        /// Handles the rxLicenceDataGridView_SelectionChanged event.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event arguments</param>
        private void rxLicenceDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Removal is enabled only while a row is selected; the grid allows at most one
            // selected row.
            this.rxLicenceRemoveButton.Enabled = this.rxLicenceDataGridView.SelectedRows.Count > 0;
            removeLicenseToolStripMenuItem.Enabled = this.rxLicenceRemoveButton.Enabled;
        }

        /// <summary>
        /// The dag drop enter.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event.
        /// </param>
        private void DagDropEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted; any other dragged data shows the no-drop cursor.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// The sg drop drop.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event.
        /// </param>
        private void DragDropDragDrop(object sender, DragEventArgs e)
        {
            // Each dropped file is loaded on its own, so every file gets its own validation
            // message, duplicate warning, save and reload.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string i in files)
            {
                this.LoadLicenceFromFile(i);
            }
        }

        private void rxLicenceDataGridView_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete runs the same removal as the button; with no selection the loop deletes
            // nothing, but the table is still saved and reloaded.
            if(e.KeyCode == Keys.Delete)
            {
                this.removeLicenseToolStripMenuItem_Click(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the context menu, so disposing it releases that menu
            // with the form.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Called last so the base form can still dispose its own controls after the components
            // container.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code 

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle imageColumnStyle = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDialog));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeLicenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rxLicenceTableLayoutPanel = new BufferedTableLayoutPanel();
            this.rxLicencePanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.krypton = new ComponentFactory.Krypton.Toolkit.KryptonGroup();
            this.rxLicenceDataGridView = new RowDragGrid();
            this.imageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.appColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.customerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.expirationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.licenseTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.rxLicenceGridPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.rxLicenceSpacerPanel = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.rxLicenceButtonPanelRxTableLayoutPanel = new BufferedTableLayoutPanel();
            this.rxLicenceRemoveButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.rxLicenceCancelButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.rxLicenceOkButton = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.contextMenuStrip.SuspendLayout();
            this.rxLicenceTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rxLicencePanel)).BeginInit();
            this.rxLicencePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.krypton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.krypton.Panel)).BeginInit();
            this.krypton.Panel.SuspendLayout();
            this.krypton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rxLicenceDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rxLicenceGridPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rxLicenceSpacerPanel)).BeginInit();
            this.rxLicenceSpacerPanel.SuspendLayout();
            this.rxLicenceButtonPanelRxTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeLicenseToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new System.Drawing.Size(130, 26);
            // 
            // removeLicenseToolStripMenuItem
            // 
            this.removeLicenseToolStripMenuItem.Name = "removeLicenseToolStripMenuItem";
            this.removeLicenseToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
            this.removeLicenseToolStripMenuItem.Text = "套间除锁定";
            this.removeLicenseToolStripMenuItem.Click += new System.EventHandler(this.removeLicenseToolStripMenuItem_Click);
            // 
            // rxLicenceTableLayoutPanel
            // 
            this.rxLicenceTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.rxLicenceTableLayoutPanel.ColumnCount = 1;
            this.rxLicenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rxLicenceTableLayoutPanel.Controls.Add(this.rxLicencePanel, 0, 0);
            this.rxLicenceTableLayoutPanel.Controls.Add(this.rxLicenceGridPanel, 0, 1);
            this.rxLicenceTableLayoutPanel.Controls.Add(this.rxLicenceSpacerPanel, 0, 2);
            this.rxLicenceTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rxLicenceTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.rxLicenceTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.rxLicenceTableLayoutPanel.Name = "rxLicenceTableLayoutPanel";
            this.rxLicenceTableLayoutPanel.RowCount = 2;
            this.rxLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rxLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.rxLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.rxLicenceTableLayoutPanel.Size = new System.Drawing.Size(464, 275);
            this.rxLicenceTableLayoutPanel.TabIndex = 28;
            // 
            // rxLicencePanel
            // 
            this.rxLicencePanel.AutoSize = true;
            this.rxLicencePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rxLicencePanel.Controls.Add(this.krypton);
            this.rxLicencePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rxLicencePanel.Location = new System.Drawing.Point(0, 0);
            this.rxLicencePanel.Margin = new System.Windows.Forms.Padding(0);
            this.rxLicencePanel.Name = "rxLicencePanel";
            this.rxLicencePanel.Padding = new System.Windows.Forms.Padding(13);
            this.rxLicencePanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            this.rxLicencePanel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.PanelClient;
            this.rxLicencePanel.Size = new System.Drawing.Size(464, 223);
            this.rxLicencePanel.TabIndex = 7;
            // 
            // krypton
            // 
            this.krypton.AutoSize = true;
            this.krypton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowOnly;
            this.krypton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.krypton.GroupBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.ControlGroupBox;
            this.krypton.GroupBorderStyle = ComponentFactory.Krypton.Toolkit.PaletteBorderStyle.ControlGroupBox;
            this.krypton.Location = new System.Drawing.Point(13, 13);
            this.krypton.Name = "krypton";
            this.krypton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            // 
            // krypton.Panel
            // 
            this.krypton.Panel.Controls.Add(this.rxLicenceDataGridView);
            this.krypton.Size = new System.Drawing.Size(438, 197);
            this.krypton.TabIndex = 4;
            // 
            // rxLicenceDataGridView
            // 
            this.rxLicenceDataGridView.AllowDrop = true;
            this.rxLicenceDataGridView.AllowUserToResizeRows = false;
            this.rxLicenceDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.rxLicenceDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.imageColumn,
            this.appColumn,
            this.customerColumn,
            this.expirationColumn,
            this.licenseTypeColumn});
            this.rxLicenceDataGridView.ContextMenuStrip = this.contextMenuStrip;
            this.rxLicenceDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rxLicenceDataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.rxLicenceDataGridView.GridStyles.Style = ComponentFactory.Krypton.Toolkit.DataGridViewStyle.List;
            this.rxLicenceDataGridView.GridStyles.StyleBackground = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.GridBackgroundList;
            this.rxLicenceDataGridView.GridStyles.StyleColumn = ComponentFactory.Krypton.Toolkit.GridStyle.List;
            this.rxLicenceDataGridView.GridStyles.StyleDataCells = ComponentFactory.Krypton.Toolkit.GridStyle.List;
            this.rxLicenceDataGridView.GridStyles.StyleRow = ComponentFactory.Krypton.Toolkit.GridStyle.List;
            this.rxLicenceDataGridView.HideOuterBorders = true;
            this.rxLicenceDataGridView.Location = new System.Drawing.Point(0, 0);
            this.rxLicenceDataGridView.Margin = new System.Windows.Forms.Padding(0);
            this.rxLicenceDataGridView.MultiSelect = false;
            this.rxLicenceDataGridView.Name = "rxLicenceDataGridView";
            this.rxLicenceDataGridView.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            this.rxLicenceDataGridView.RowHeadersVisible = false;
            this.rxLicenceDataGridView.SetRowContextMenu(null);
            this.rxLicenceDataGridView.StateCommon.BackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.GridBackgroundList;
            this.rxLicenceDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.rxLicenceDataGridView.Size = new System.Drawing.Size(436, 195);
            this.rxLicenceDataGridView.TabIndex = 0;
            this.rxLicenceDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.rxLicenceDataGridView_CellFormatting);
            this.rxLicenceDataGridView.DragEnter += new System.Windows.Forms.DragEventHandler(this.DagDropEnter);
            this.rxLicenceDataGridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rxLicenceDataGridView_KeyDown);
            this.rxLicenceDataGridView.SelectionChanged += new System.EventHandler(this.rxLicenceDataGridView_SelectionChanged);
            this.rxLicenceDataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.DragDropDragDrop);
            // 
            // imageColumn
            // 
            imageColumnStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            imageColumnStyle.NullValue = resources.GetObject("imageColumn.DefaultCellStyle");
            this.imageColumn.DefaultCellStyle = imageColumnStyle;
            this.imageColumn.HeaderText = "";
            this.imageColumn.Image = ((System.Drawing.Image)(resources.GetObject("imageColumn.Image")));
            this.imageColumn.Name = "imageColumn";
            this.imageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.imageColumn.Width = 35;
            // 
            // appColumn
            // 
            this.appColumn.HeaderText = "名称";
            this.appColumn.Name = "appColumn";
            this.appColumn.Width = 180;
            // 
            // customerColumn
            // 
            this.customerColumn.HeaderText = "客户";
            this.customerColumn.Name = "customerColumn";
            // 
            // expirationColumn
            // 
            this.expirationColumn.HeaderText = "有效日期";
            this.expirationColumn.Name = "expirationColumn";
            // 
            // licenseTypeColumn
            // 
            this.licenseTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.licenseTypeColumn.HeaderText = "";
            this.licenseTypeColumn.Name = "licenseTypeColumn";
            // 
            // rxLicenceGridPanel
            // 
            this.rxLicenceGridPanel.AutoSize = true;
            this.rxLicenceGridPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rxLicenceGridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rxLicenceGridPanel.Location = new System.Drawing.Point(0, 223);
            this.rxLicenceGridPanel.Margin = new System.Windows.Forms.Padding(0);
            this.rxLicenceGridPanel.Name = "rxLicenceGridPanel";
            this.rxLicenceGridPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            this.rxLicenceGridPanel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.SeparatorLowProfile;
            this.rxLicenceGridPanel.Size = new System.Drawing.Size(464, 2);
            this.rxLicenceGridPanel.TabIndex = 4;
            // 
            // rxLicenceSpacerPanel
            // 
            this.rxLicenceSpacerPanel.AutoSize = true;
            this.rxLicenceSpacerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rxLicenceSpacerPanel.Controls.Add(this.rxLicenceButtonPanelRxTableLayoutPanel);
            this.rxLicenceSpacerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rxLicenceSpacerPanel.Location = new System.Drawing.Point(0, 225);
            this.rxLicenceSpacerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.rxLicenceSpacerPanel.Name = "rxLicenceSpacerPanel";
            this.rxLicenceSpacerPanel.Padding = new System.Windows.Forms.Padding(10);
            this.rxLicenceSpacerPanel.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            this.rxLicenceSpacerPanel.PanelBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.InputControlRibbon;
            this.rxLicenceSpacerPanel.Size = new System.Drawing.Size(464, 50);
            this.rxLicenceSpacerPanel.TabIndex = 29;
            // 
            // rxLicenceButtonPanelRxTableLayoutPanel
            // 
            this.rxLicenceButtonPanelRxTableLayoutPanel.AutoSize = true;
            this.rxLicenceButtonPanelRxTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rxLicenceButtonPanelRxTableLayoutPanel.ColumnCount = 4;
            this.rxLicenceButtonPanelRxTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rxLicenceButtonPanelRxTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rxLicenceButtonPanelRxTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rxLicenceButtonPanelRxTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.rxLicenceButtonPanelRxTableLayoutPanel.Controls.Add(this.rxLicenceRemoveButton, 2, 0);
            this.rxLicenceButtonPanelRxTableLayoutPanel.Controls.Add(this.rxLicenceCancelButton, 3, 0);
            this.rxLicenceButtonPanelRxTableLayoutPanel.Controls.Add(this.rxLicenceOkButton, 1, 0);
            this.rxLicenceButtonPanelRxTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rxLicenceButtonPanelRxTableLayoutPanel.Location = new System.Drawing.Point(10, 10);
            this.rxLicenceButtonPanelRxTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.rxLicenceButtonPanelRxTableLayoutPanel.Name = "rxLicenceButtonPanelRxTableLayoutPanel";
            this.rxLicenceButtonPanelRxTableLayoutPanel.RowCount = 1;
            this.rxLicenceButtonPanelRxTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.rxLicenceButtonPanelRxTableLayoutPanel.Size = new System.Drawing.Size(444, 30);
            this.rxLicenceButtonPanelRxTableLayoutPanel.TabIndex = 4;
            // 
            // rxLicenceRemoveButton
            // 
            this.rxLicenceRemoveButton.AutoSize = true;
            this.rxLicenceRemoveButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rxLicenceRemoveButton.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            this.rxLicenceRemoveButton.Location = new System.Drawing.Point(275, 3);
            this.rxLicenceRemoveButton.MinimumSize = new System.Drawing.Size(80, 24);
            this.rxLicenceRemoveButton.Name = "rxLicenceRemoveButton";
            this.rxLicenceRemoveButton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            this.rxLicenceRemoveButton.Size = new System.Drawing.Size(80, 24);
            this.rxLicenceRemoveButton.TabIndex = 2;
            this.rxLicenceRemoveButton.Text = "套间除锁定";
            this.rxLicenceRemoveButton.Values.ExtraText = "";
            this.rxLicenceRemoveButton.Values.Image = null;
            this.rxLicenceRemoveButton.Values.ImageStates.ImageCheckedNormal = null;
            this.rxLicenceRemoveButton.Values.ImageStates.ImageCheckedPressed = null;
            this.rxLicenceRemoveButton.Values.ImageStates.ImageCheckedTracking = null;
            this.rxLicenceRemoveButton.Values.Text = "套间除锁定";
            this.rxLicenceRemoveButton.Click += new System.EventHandler(this.removeLicenseToolStripMenuItem_Click);
            // 
            // rxLicenceCancelButton
            // 
            this.rxLicenceCancelButton.AutoSize = true;
            this.rxLicenceCancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rxLicenceCancelButton.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            this.rxLicenceCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.rxLicenceCancelButton.Location = new System.Drawing.Point(361, 3);
            this.rxLicenceCancelButton.MinimumSize = new System.Drawing.Size(80, 24);
            this.rxLicenceCancelButton.Name = "rxLicenceCancelButton";
            this.rxLicenceCancelButton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            this.rxLicenceCancelButton.Size = new System.Drawing.Size(80, 24);
            this.rxLicenceCancelButton.TabIndex = 3;
            this.rxLicenceCancelButton.Text = "取消";
            this.rxLicenceCancelButton.Values.ExtraText = "";
            this.rxLicenceCancelButton.Values.Image = null;
            this.rxLicenceCancelButton.Values.ImageStates.ImageCheckedNormal = null;
            this.rxLicenceCancelButton.Values.ImageStates.ImageCheckedPressed = null;
            this.rxLicenceCancelButton.Values.ImageStates.ImageCheckedTracking = null;
            this.rxLicenceCancelButton.Values.Text = "取消";
            // 
            // rxLicenceOkButton
            // 
            this.rxLicenceOkButton.AutoSize = true;
            this.rxLicenceOkButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rxLicenceOkButton.ButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            this.rxLicenceOkButton.Location = new System.Drawing.Point(189, 3);
            this.rxLicenceOkButton.MinimumSize = new System.Drawing.Size(80, 24);
            this.rxLicenceOkButton.Name = "rxLicenceOkButton";
            this.rxLicenceOkButton.PaletteMode = ComponentFactory.Krypton.Toolkit.PaletteMode.Inherit;
            this.rxLicenceOkButton.Size = new System.Drawing.Size(80, 24);
            this.rxLicenceOkButton.TabIndex = 1;
            this.rxLicenceOkButton.Text = "添加锁定";
            this.rxLicenceOkButton.Values.ExtraText = "";
            this.rxLicenceOkButton.Values.Image = null;
            this.rxLicenceOkButton.Values.ImageStates.ImageCheckedNormal = null;
            this.rxLicenceOkButton.Values.ImageStates.ImageCheckedPressed = null;
            this.rxLicenceOkButton.Values.ImageStates.ImageCheckedTracking = null;
            this.rxLicenceOkButton.Values.Text = "添加锁定";
            this.rxLicenceOkButton.Click += new System.EventHandler(this.rxLicenceAddButton_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "lic";
            this.openFileDialog.Filter = "PlantSight许可证 (*.lic)|*.lic|所有文件 (*.*)|*.*";
            // 
            // LicenseDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.rxLicenceCancelButton;
            this.ClientSize = new System.Drawing.Size(464, 275);
            this.Controls.Add(this.rxLicenceTableLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RxLicenceDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "RxBatching锁定";
            this.contextMenuStrip.ResumeLayout(false);
            this.rxLicenceTableLayoutPanel.ResumeLayout(false);
            this.rxLicenceTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rxLicencePanel)).EndInit();
            this.rxLicencePanel.ResumeLayout(false);
            this.rxLicencePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.krypton.Panel)).EndInit();
            this.krypton.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.krypton)).EndInit();
            this.krypton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rxLicenceDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rxLicenceGridPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rxLicenceSpacerPanel)).EndInit();
            this.rxLicenceSpacerPanel.ResumeLayout(false);
            this.rxLicenceSpacerPanel.PerformLayout();
            this.rxLicenceButtonPanelRxTableLayoutPanel.ResumeLayout(false);
            this.rxLicenceButtonPanelRxTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Windows Form Designer generated code 

        #endregion Methods 



    }
}
