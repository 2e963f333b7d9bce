/*
 * A designer control for a report's main-section SELECT statement, with tabs for columns, WHERE,
 * HAVING, time window and a field alias, above a grid of results. LoadData loads the report and
 * calls ReadQuery. ReadQuery takes the generated columns, time condition and helper conditions
 * back out of the stored statement and sets the tab controls from them. Edits raise
 * OnQueryChanged, which marks the form dirty and rebuilds the item lists of the filter grids.
 * OnApplyClick builds a statement from the column tree and filter grids and hands it to
 * ApplyQuery. ApplyQuery checks the columns, adds the time condition and generated columns,
 * rebuilds the column settings, saves the report and refreshes. The isDirty flag, shared by these
 * handlers, decides whether ConfirmSave asks to apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using A;
using App.Bootstrap;
using App.Catalog;
using App.DeviceTree;
using App.Filtering;
using App.Import;
using App.Storage.Xml;
using b;
using ComponentFactory.Krypton.Toolkit;
using Expressions;
using Renlaza.FXWF;
using Sql;
using FilterOperator = Expressions.FilterOperator;
using SortOrder = Expressions.SortOrder;

namespace App.Devices
{
    /// <summary>
    /// The registered name is the key under which this designer is registered. The statement lives
    /// as SQL text in columnTree.Filter and is parsed again on every apply, so the text is the
    /// working copy between loads.
    /// </summary>
    [RegisteredName("Tree.QueryDesigner")]
    public class QueryDesignerForm : DesignerFormBase
    {
        /// <summary>
        /// Set by OnQueryChanged, OnAddFieldCheckedChanged and OnFieldAliasChanged. Cleared by
        /// LoadData, ApplyQuery and ConfirmSave. OnQueryChanged leaves it false when the only
        /// select column carries the alias StringTable.fp().
        /// </summary>
        private bool isDirty;
        private IContainer components;
        /// <summary>
        /// Occupies the lower split panel. Its items-changed event calls OnResultGridChanged, which
        /// saves the query again with the grid's current ordering.
        /// </summary>
        private BoundEntryGrid resultGrid;
        private KryptonSplitContainer splitContainer;
        private BufferedTableLayoutPanel mainLayout;
        private FlickerFreeTabControl tabControl;
        private TabPage selectTabPage;
        /// <summary>
        /// Its Filter property holds the SQL text of the statement being edited, and its Table
        /// tells whether aggregates are present. ContentChanged is wired to OnQueryChanged.
        /// </summary>
        private DataTableGridControl columnTree;
        private TabPage timeTabPage;
        private KryptonButton applyButton;
        private KryptonButton revertButton;
        private KryptonButton selectButton;
        private BufferedTableLayoutPanel rangeLayout;
        private BufferedTableLayoutPanel timeLayout;
        /// <summary>
        /// Starts hidden and mirrors columnTree.Filter. ProcessCmdKey toggles its visibility.
        /// </summary>
        private KryptonTextBox sqlTextBox;
        private KryptonRadioButton allTimeRadio;
        private KryptonRadioButton lastNRadio;
        /// <summary>
        /// The range is -36500 to 36500. ApplyQuery stores the negated value as the first time
        /// expression.
        /// </summary>
        private NumericInputBox lastNUpDown;
        private KryptonRadioButton sinceDateRadio;
        private KryptonRadioButton latestRadio;
        private KryptonRadioButton rangeRadio;
        private KryptonLabel fromLabel;
        private KryptonLabel toLabel;
        private KryptonLabel timeLabel;
        private DoubleBufferedFlowPanel buttonPanel;
        private DoubleBufferedFlowPanel modePanel;
        private KryptonCheckButton selectModeButton;
        private KryptonCheckButton timeModeButton;
        /// <summary>
        /// CheckedIndex is used directly as a tab index. The buttons must therefore be added in the
        /// same order as the tab pages: select, where, having, time, field.
        /// </summary>
        private KryptonCheckSet modeCheckSet;
        private KryptonHeader header;
        private KryptonDateTimePicker fromPicker;
        private KryptonDateTimePicker toPicker;
        private KryptonDateTimePicker sincePicker;
        private KryptonRadioButton lastNDaysRadio;
        private NumericInputBox lastNDaysUpDown;
        private KryptonLabel lastNDaysUnitLabel;
        private TableLayoutPanel lastNDaysLayout;
        private TableLayoutPanel lastNLayout;
        private KryptonLabel lastNUnitLabel;
        private KryptonCheckButton fieldModeButton;
        private TabPage fieldTabPage;
        private BufferedTableLayoutPanel fieldLayout;
        private KryptonCheckBox addFieldCheckBox;
        private BufferedTableLayoutPanel fieldAliasLayout;
        private KryptonLabel fieldAliasLabel;
        private KryptonTextBox fieldAliasTextBox;
        private KryptonGroup tabGroup;
        private KryptonCheckButton whereModeButton;
        private TabPage whereTabPage;
        private FilterGrid whereSelector;
        private KryptonCheckButton havingModeButton;
        private TabPage havingTabPage;
        private FilterGrid havingSelector;
        /// <summary>
        /// Reflects whether the main section has the unqualified distinct binding condition on the
        /// column StringTable.GetString335(). ReadQuery reads that condition into this box and
        /// ApplyQuery writes it back.
        /// </summary>
        private KryptonCheckBox ingestTimeCheckBox;

        /// <summary>
        /// Builds the controls, then passes the whole control to the ErrorReporter singleton for
        /// localization. Because of that order, every child exists before localization runs.
        /// </summary>
        public QueryDesignerForm()
        {
            this.InitializeComponent();
            ((Renlaza.FXWF.GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
        }

        /// <summary>
        /// Runs after InitializeComponent. It turns on AdvancedColumns, which the designer code
        /// left off. It then attaches the result-grid handler and the value lookups for the filter
        /// grids; both lookups query distinct values from the column tree's source table.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            columnTree.AdvancedColumns = true;

            resultGrid.AddItemsChanged(new EventHandler(this.OnResultGridChanged));
            whereSelector.AddValueLookupHandler(new FilterGrid.ValueLookupHandler(this.GetWhereValues));
            havingSelector.AddValueLookupHandler(new FilterGrid.ValueLookupHandler(this.GetHavingValues));
        }

        /// <summary>
        /// Parses the current SQL text and drops its ORDER BY. Details().ApplyOrdering then
        /// supplies the ordering taken from the grid, and ApplyQuery validates and saves the
        /// statement. A reorder in the grid therefore saves immediately without going through
        /// isDirty.
        /// </summary>
        private void OnResultGridChanged(object i, EventArgs j)
        {
            SelectStatement k = SqlStatementParser.ParseAsNode(columnTree.Filter);
            k.OrderBy = null;
            base.C.Details().ApplyOrdering(k);
            this.ApplyQuery(k);
        }

        /// <summary>
        /// Enables only the inputs that belong to the checked radio; allTimeRadio and latestRadio
        /// have no inputs. The OnQueryChanged call makes a time change mark the form dirty. It is
        /// skipped while Filter is still null, as on the first load, because the handler parses
        /// that text.
        /// </summary>
        private void UpdateTimeControls()
        {
            this.lastNLayout.Enabled = this.lastNRadio.Checked;
            this.lastNDaysLayout.Enabled = this.lastNDaysRadio.Checked;
            this.sincePicker.Enabled = this.sinceDateRadio.Checked;
            this.fromLabel.Enabled = this.rangeRadio.Checked;
            this.toLabel.Enabled = this.rangeRadio.Checked;
            this.fromPicker.Enabled = this.rangeRadio.Checked;
            this.toPicker.Enabled = this.rangeRadio.Checked;
            if (this.columnTree.Filter != null)
            {
                this.OnQueryChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds the layout. The split container holds mainLayout (header, mode buttons, tab
        /// group, hidden SQL box, buttons) above resultGrid. The mode buttons and tab pages are
        /// added in the same order so that OnModeChanged can map indexes directly. The range
        /// pickers start at fixed early and late dates. Every time input is wired to
        /// OnTimeOptionChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.splitContainer = new KryptonSplitContainer();
            this.mainLayout = new BufferedTableLayoutPanel();
            this.header = new KryptonHeader();
            this.modePanel = new DoubleBufferedFlowPanel();
            this.selectModeButton = new KryptonCheckButton();
            this.whereModeButton = new KryptonCheckButton();
            this.havingModeButton = new KryptonCheckButton();
            this.timeModeButton = new KryptonCheckButton();
            this.fieldModeButton = new KryptonCheckButton();
            this.tabGroup = new KryptonGroup();
            this.tabControl = new FlickerFreeTabControl(this.components);
            this.selectTabPage = new TabPage();
            this.columnTree = new DataTableGridControl();
            this.whereTabPage = new TabPage();
            this.whereSelector = new FilterGrid();
            this.havingTabPage = new TabPage();
            this.havingSelector = new FilterGrid();
            this.timeTabPage = new TabPage();
            this.timeLayout = new BufferedTableLayoutPanel();
            this.timeLabel = new KryptonLabel();
            this.allTimeRadio = new KryptonRadioButton();
            this.lastNRadio = new KryptonRadioButton();
            this.sinceDateRadio = new KryptonRadioButton();
            this.latestRadio = new KryptonRadioButton();
            this.rangeLayout = new BufferedTableLayoutPanel();
            this.fromLabel = new KryptonLabel();
            this.fromPicker = new KryptonDateTimePicker();
            this.toLabel = new KryptonLabel();
            this.toPicker = new KryptonDateTimePicker();
            this.sincePicker = new KryptonDateTimePicker();
            this.rangeRadio = new KryptonRadioButton();
            this.lastNDaysRadio = new KryptonRadioButton();
            this.lastNDaysLayout = new TableLayoutPanel();
            this.lastNDaysUpDown = new NumericInputBox();
            this.lastNDaysUnitLabel = new KryptonLabel();
            this.lastNLayout = new TableLayoutPanel();
            this.lastNUnitLabel = new KryptonLabel();
            this.lastNUpDown = new NumericInputBox();
            this.fieldTabPage = new TabPage();
            this.fieldLayout = new BufferedTableLayoutPanel();
            this.addFieldCheckBox = new KryptonCheckBox();
            this.fieldAliasLayout = new BufferedTableLayoutPanel();
            this.fieldAliasLabel = new KryptonLabel();
            this.fieldAliasTextBox = new KryptonTextBox();
            this.sqlTextBox = new KryptonTextBox();
            this.buttonPanel = new DoubleBufferedFlowPanel();
            this.applyButton = new KryptonButton();
            this.revertButton = new KryptonButton();
            this.selectButton = new KryptonButton();
            this.resultGrid = new BoundEntryGrid();
            this.modeCheckSet = new KryptonCheckSet(this.components);
            this.ingestTimeCheckBox = new KryptonCheckBox();
            ((ISupportInitialize)this.splitContainer).BeginInit();
            ((ISupportInitialize)this.splitContainer.Panel1).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            ((ISupportInitialize)this.splitContainer.Panel2).BeginInit();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.mainLayout.SuspendLayout();
            this.modePanel.SuspendLayout();
            ((ISupportInitialize)this.tabGroup).BeginInit();
            ((ISupportInitialize)this.tabGroup.Panel).BeginInit();
            this.tabGroup.Panel.SuspendLayout();
            this.tabGroup.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.selectTabPage.SuspendLayout();
            this.whereTabPage.SuspendLayout();
            this.havingTabPage.SuspendLayout();
            this.timeTabPage.SuspendLayout();
            this.timeLayout.SuspendLayout();
            this.rangeLayout.SuspendLayout();
            this.lastNDaysLayout.SuspendLayout();
            this.lastNLayout.SuspendLayout();
            this.fieldTabPage.SuspendLayout();
            this.fieldLayout.SuspendLayout();
            this.fieldAliasLayout.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            ((ISupportInitialize)this.resultGrid).BeginInit();
            ((ISupportInitialize)this.modeCheckSet).BeginInit();
            this.SuspendLayout();
            this.splitContainer.Cursor = Cursors.Default;
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Location = new Point(0, 0);
            this.splitContainer.Name = StringTable.GetString245();
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.mainLayout);
            this.splitContainer.Panel2.Controls.Add(this.resultGrid);
            this.splitContainer.SeparatorStyle = SeparatorStyle.HighProfile;
            this.splitContainer.Size = new Size(748, 753);
            this.splitContainer.SplitterDistance = 483;
            this.splitContainer.TabIndex = 1;
            this.splitContainer.MouseLeave += new EventHandler(this.OnSplitMouseLeave);
            this.mainLayout.AutoSize = true;
            this.mainLayout.BackColor = SystemColors.Window;
            this.mainLayout.ColumnCount = 1;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.header, 0, 0);
            this.mainLayout.Controls.Add(this.modePanel, 0, 1);
            this.mainLayout.Controls.Add(this.tabGroup, 0, 2);
            this.mainLayout.Controls.Add(this.sqlTextBox, 0, 3);
            this.mainLayout.Controls.Add(this.buttonPanel, 0, 4);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Location = new Point(0, 0);
            this.mainLayout.Name = StringTable.GetString49();
            this.mainLayout.RowCount = 5;
            this.mainLayout.RowStyles.Add(new RowStyle());
            this.mainLayout.RowStyles.Add(new RowStyle());
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new RowStyle());
            this.mainLayout.RowStyles.Add(new RowStyle());
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.mainLayout.Size = new Size(748, 483);
            this.mainLayout.TabIndex = 1;
            this.header.Dock = DockStyle.Fill;
            this.header.Location = new Point(0, 0);
            this.header.Margin = new Padding(0);
            this.header.Name = StringTable.GD();
            this.header.Size = new Size(748, 31);
            this.header.TabIndex = 32;
            this.header.Values.Description = StringTable.GetString16();
            this.header.Values.Heading = StringTable.Gd();
            this.header.Values.Image = null;
            this.modePanel.AutoSize = true;
            this.modePanel.Controls.Add(this.selectModeButton);
            this.modePanel.Controls.Add(this.whereModeButton);
            this.modePanel.Controls.Add(this.havingModeButton);
            this.modePanel.Controls.Add(this.timeModeButton);
            this.modePanel.Controls.Add(this.fieldModeButton);
            this.modePanel.Location = new Point(3, 54);
            this.modePanel.Margin = new Padding(3, 23, 3, 0);
            this.modePanel.Name = StringTable.GetString177();
            this.modePanel.Size = new Size(308, 21);
            this.modePanel.TabIndex = 31;
            this.selectModeButton.AutoSize = true;
            this.selectModeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.selectModeButton.ButtonStyle = ButtonStyle.ListItem;
            this.selectModeButton.Checked = true;
            this.selectModeButton.Location = new Point(1, 0);
            this.selectModeButton.Margin = new Padding(1, 0, 0, 0);
            this.selectModeButton.Name = StringTable.GE();
            this.selectModeButton.Size = new Size(69, 21);
            this.selectModeButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            this.selectModeButton.StateCommon.Border.Rounding = 0;
            this.selectModeButton.TabIndex = 0;
            this.selectModeButton.Tag = StringTable.GetString25();
            this.selectModeButton.Values.Text = StringTable.Ge();
            this.whereModeButton.AutoSize = true;
            this.whereModeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.whereModeButton.ButtonStyle = ButtonStyle.ListItem;
            this.whereModeButton.Location = new Point(71, 0);
            this.whereModeButton.Margin = new Padding(1, 0, 0, 0);
            this.whereModeButton.Name = StringTable.GF();
            this.whereModeButton.Size = new Size(48, 21);
            this.whereModeButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            this.whereModeButton.StateCommon.Border.Rounding = 0;
            this.whereModeButton.TabIndex = 1;
            this.whereModeButton.Tag = StringTable.dp();
            this.whereModeButton.Values.Text = StringTable.Gf();
            this.havingModeButton.AutoSize = true;
            this.havingModeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.havingModeButton.ButtonStyle = ButtonStyle.ListItem;
            this.havingModeButton.Location = new Point(120, 0);
            this.havingModeButton.Margin = new Padding(1, 0, 0, 0);
            this.havingModeButton.Name = StringTable.GG();
            this.havingModeButton.Size = new Size(59, 21);
            this.havingModeButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            this.havingModeButton.StateCommon.Border.Rounding = 0;
            this.havingModeButton.TabIndex = 2;
            this.havingModeButton.Tag = StringTable.dR();
            this.havingModeButton.Values.Text = StringTable.Gg();
            this.timeModeButton.AutoSize = true;
            this.timeModeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.timeModeButton.ButtonStyle = ButtonStyle.ListItem;
            this.timeModeButton.Location = new Point(180, 0);
            this.timeModeButton.Margin = new Padding(1, 0, 0, 0);
            this.timeModeButton.Name = StringTable.GH();
            this.timeModeButton.Size = new Size(60, 21);
            this.timeModeButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            this.timeModeButton.StateCommon.Border.Rounding = 0;
            this.timeModeButton.TabIndex = 3;
            this.timeModeButton.Tag = StringTable.dS();
            this.timeModeButton.Values.Text = StringTable.Gh();
            this.fieldModeButton.AutoSize = true;
            this.fieldModeButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.fieldModeButton.ButtonStyle = ButtonStyle.ListItem;
            this.fieldModeButton.Location = new Point(241, 0);
            this.fieldModeButton.Margin = new Padding(1, 0, 0, 0);
            this.fieldModeButton.Name = StringTable.GI();
            this.fieldModeButton.Size = new Size(67, 21);
            this.fieldModeButton.StateCommon.Border.DrawBorders = PaletteDrawBorders.TopLeftRight;
            this.fieldModeButton.StateCommon.Border.Rounding = 0;
            this.fieldModeButton.TabIndex = 4;
            this.fieldModeButton.Tag = StringTable.dt();
            this.fieldModeButton.Values.Text = StringTable.Gi();
            this.tabGroup.Dock = DockStyle.Fill;
            this.tabGroup.GroupBorderStyle = PaletteBorderStyle.HeaderPrimary;
            this.tabGroup.Location = new Point(3, 75);
            this.tabGroup.Margin = new Padding(3, 0, 3, 3);
            this.tabGroup.Name = StringTable.GetString188();
            this.tabGroup.Panel.Controls.Add(this.tabControl);
            this.tabGroup.Size = new Size(742, 324);
            this.tabGroup.TabIndex = 2;
            this.tabControl.Controls.Add(this.selectTabPage);
            this.tabControl.Controls.Add(this.whereTabPage);
            this.tabControl.Controls.Add(this.havingTabPage);
            this.tabControl.Controls.Add(this.timeTabPage);
            this.tabControl.Controls.Add(this.fieldTabPage);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(0, 0);
            this.tabControl.Margin = new Padding(3, 0, 3, 3);
            this.tabControl.Multiline = true;
            this.tabControl.Name = StringTable.GetString364();
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(740, 322);
            this.tabControl.TabIndex = 2;
            this.selectTabPage.BackColor = SystemColors.Window;
            this.selectTabPage.Controls.Add(this.columnTree);
            this.selectTabPage.Location = new Point(4, 22);
            this.selectTabPage.Margin = new Padding(0);
            this.selectTabPage.Name = StringTable.GJ();
            this.selectTabPage.Size = new Size(732, 296);
            this.selectTabPage.TabIndex = 0;
            this.selectTabPage.Text = StringTable.Ge();
            this.selectTabPage.UseVisualStyleBackColor = true;
            this.columnTree.AutoSize = true;
            this.columnTree.Dock = DockStyle.Fill;
            this.columnTree.Icons = null;
            this.columnTree.Location = new Point(0, 0);
            this.columnTree.Margin = new Padding(0);
            this.columnTree.Name = StringTable.GetString242();
            this.columnTree.Preferences = null;
            this.columnTree.Padding = new Padding(15);
            this.columnTree.Size = new Size(732, 296);
            this.columnTree.Filter = null;
            this.columnTree.TabIndex = 1;
            this.columnTree.AdvancedColumns = false;
            this.columnTree.ContentChanged += new EventHandler(this.OnQueryChanged);
            this.whereTabPage.BackColor = SystemColors.Window;
            this.whereTabPage.Controls.Add(this.whereSelector);
            this.whereTabPage.Location = new Point(4, 22);
            this.whereTabPage.Margin = new Padding(10);
            this.whereTabPage.Name = StringTable.Gj();
            this.whereTabPage.Size = new Size(732, 296);
            this.whereTabPage.TabIndex = 3;
            this.whereTabPage.Text = StringTable.Gf();
            this.whereTabPage.UseVisualStyleBackColor = true;
            this.whereSelector.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.whereSelector.Dock = DockStyle.Fill;
            this.whereSelector.IconList = null;
            this.whereSelector.Location = new Point(0, 0);
            this.whereSelector.Name = StringTable.GK();
            this.whereSelector.IconSource = null;
            this.whereSelector.Padding = new Padding(15);
            this.whereSelector.Size = new Size(732, 296);
            this.whereSelector.SetDataSource(null);
            this.whereSelector.TabIndex = 0;
            this.whereSelector.AddChangedHandler(new EventHandler(this.OnQueryChanged));
            this.havingTabPage.BackColor = SystemColors.Window;
            this.havingTabPage.Controls.Add(this.havingSelector);
            this.havingTabPage.Location = new Point(4, 22);
            this.havingTabPage.Margin = new Padding(10);
            this.havingTabPage.Name = StringTable.Gk();
            this.havingTabPage.Size = new Size(732, 296);
            this.havingTabPage.TabIndex = 4;
            this.havingTabPage.Text = StringTable.Gg();
            this.havingTabPage.UseVisualStyleBackColor = true;
            this.havingSelector.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.havingSelector.Dock = DockStyle.Fill;
            this.havingSelector.IconList = null;
            this.havingSelector.Location = new Point(0, 0);
            this.havingSelector.Name = StringTable.GL();
            this.havingSelector.IconSource = null;
            this.havingSelector.Padding = new Padding(15);
            this.havingSelector.Size = new Size(732, 296);
            this.havingSelector.SetDataSource(null);
            this.havingSelector.TabIndex = 1;
            this.havingSelector.AddChangedHandler(new EventHandler(this.OnQueryChanged));
            this.timeTabPage.BackColor = SystemColors.Window;
            this.timeTabPage.Controls.Add(this.timeLayout);
            this.timeTabPage.Location = new Point(4, 22);
            this.timeTabPage.Margin = new Padding(10);
            this.timeTabPage.Name = StringTable.Gl();
            this.timeTabPage.Size = new Size(732, 296);
            this.timeTabPage.TabIndex = 1;
            this.timeTabPage.Text = StringTable.Gh();
            this.timeTabPage.UseVisualStyleBackColor = true;
            this.timeLayout.AutoSize = true;
            this.timeLayout.ColumnCount = 3;
            this.timeLayout.ColumnStyles.Add(new ColumnStyle());
            this.timeLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.timeLayout.ColumnStyles.Add(new ColumnStyle());
            this.timeLayout.Controls.Add(this.timeLabel, 0, 0);
            this.timeLayout.Controls.Add(this.allTimeRadio, 0, 1);
            this.timeLayout.Controls.Add(this.lastNRadio, 0, 2);
            this.timeLayout.Controls.Add(this.sinceDateRadio, 0, 4);
            this.timeLayout.Controls.Add(this.latestRadio, 2, 1);
            this.timeLayout.Controls.Add(this.rangeLayout, 2, 5);
            this.timeLayout.Controls.Add(this.sincePicker, 0, 5);
            this.timeLayout.Controls.Add(this.rangeRadio, 2, 4);
            this.timeLayout.Controls.Add(this.lastNDaysRadio, 2, 2);
            this.timeLayout.Controls.Add(this.lastNDaysLayout, 2, 3);
            this.timeLayout.Controls.Add(this.lastNLayout, 0, 3);
            this.timeLayout.Controls.Add(this.ingestTimeCheckBox, 2, 0);
            this.timeLayout.Dock = DockStyle.Fill;
            this.timeLayout.Location = new Point(0, 0);
            this.timeLayout.Margin = new Padding(0);
            this.timeLayout.Name = StringTable.GM();
            this.timeLayout.Padding = new Padding(10);
            this.timeLayout.RowCount = 8;
            this.timeLayout.RowStyles.Add(new RowStyle());
            this.timeLayout.RowStyles.Add(new RowStyle());
            this.timeLayout.RowStyles.Add(new RowStyle());
            this.timeLayout.RowStyles.Add(new RowStyle());
            this.timeLayout.RowStyles.Add(new RowStyle());
            this.timeLayout.RowStyles.Add(new RowStyle());
            this.timeLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 44F));
            this.timeLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            this.timeLayout.Size = new Size(732, 296);
            this.timeLayout.TabIndex = 11;
            this.timeLabel.Location = new Point(13, 13);
            this.timeLabel.Margin = new Padding(3, 3, 3, 13);
            this.timeLabel.Name = StringTable.GetString163();
            this.timeLabel.Size = new Size(158, 20);
            this.timeLabel.TabIndex = 14;
            this.timeLabel.Values.Text = StringTable.Gm();
            this.allTimeRadio.Location = new Point(13, 49);
            this.allTimeRadio.Name = StringTable.GN();
            this.allTimeRadio.Size = new Size(76, 20);
            this.allTimeRadio.TabIndex = 0;
            this.allTimeRadio.Values.Text = StringTable.Gn();
            this.allTimeRadio.CheckedChanged += new EventHandler(this.OnTimeOptionChanged);
            this.lastNRadio.Location = new Point(13, 75);
            this.lastNRadio.Name = StringTable.GO();
            this.lastNRadio.Size = new Size(88, 20);
            this.lastNRadio.TabIndex = 1;
            this.lastNRadio.Values.Text = StringTable.Go();
            this.lastNRadio.CheckedChanged += new EventHandler(this.OnTimeOptionChanged);
            this.sinceDateRadio.Location = new Point(13, 129);
            this.sinceDateRadio.Name = StringTable.GP();
            this.sinceDateRadio.Size = new Size(100, 20);
            this.sinceDateRadio.TabIndex = 2;
            this.sinceDateRadio.Values.Text = StringTable.Gp();
            this.sinceDateRadio.CheckedChanged += new EventHandler(this.OnTimeOptionChanged);
            this.latestRadio.Location = new Point(214, 49);
            this.latestRadio.Name = StringTable.GQ();
            this.latestRadio.Size = new Size(130, 20);
            this.latestRadio.TabIndex = 3;
            this.latestRadio.Values.Text = StringTable.Gq();
            this.latestRadio.CheckedChanged += new EventHandler(this.OnTimeOptionChanged);
            this.rangeLayout.AutoSize = true;
            this.rangeLayout.ColumnCount = 2;
            this.rangeLayout.ColumnStyles.Add(new ColumnStyle());
            this.rangeLayout.ColumnStyles.Add(new ColumnStyle());
            this.rangeLayout.Controls.Add(this.fromLabel, 0, 0);
            this.rangeLayout.Controls.Add(this.fromPicker, 1, 0);
            this.rangeLayout.Controls.Add(this.toLabel, 0, 1);
            this.rangeLayout.Controls.Add(this.toPicker, 1, 1);
            this.rangeLayout.Location = new Point(223, 152);
            this.rangeLayout.Margin = new Padding(12, 0, 0, 0);
            this.rangeLayout.Name = StringTable.FX();
            this.rangeLayout.RowCount = 2;
            this.timeLayout.SetRowSpan(this.rangeLayout, 2);
            this.rangeLayout.RowStyles.Add(new RowStyle());
            this.rangeLayout.RowStyles.Add(new RowStyle());
            this.rangeLayout.Size = new Size(224, 54);
            this.rangeLayout.TabIndex = 12;
            this.fromLabel.Location = new Point(3, 3);
            this.fromLabel.Name = StringTable.GR();
            this.fromLabel.Size = new Size(54, 20);
            this.fromLabel.TabIndex = 21;
            this.fromLabel.Values.Text = StringTable.Gr();
            this.fromPicker.CalendarTodayDate = new DateTime(2009, 3, 31, 0, 0, 0, 0);
            this.fromPicker.Location = new Point(63, 3);
            this.fromPicker.Name = StringTable.GS();
            this.fromPicker.ShowUpDown = true;
            this.fromPicker.Size = new Size(158, 21);
            this.fromPicker.TabIndex = 0;
            this.fromPicker.ValueNullable = new DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.fromPicker.ValueChanged += new EventHandler(this.OnTimeOptionChanged);
            this.toLabel.Location = new Point(3, 30);
            this.toLabel.Name = StringTable.Gs();
            this.toLabel.Size = new Size(39, 20);
            this.toLabel.TabIndex = 21;
            this.toLabel.Values.Text = StringTable.GT();
            this.toPicker.CalendarTodayDate = new DateTime(2009, 3, 31, 0, 0, 0, 0);
            this.toPicker.Location = new Point(63, 30);
            this.toPicker.Name = StringTable.Gt();
            this.toPicker.ShowUpDown = true;
            this.toPicker.Size = new Size(158, 21);
            this.toPicker.TabIndex = 1;
            this.toPicker.ValueNullable = new DateTime(2100, 1, 1, 0, 0, 0, 0);
            this.toPicker.ValueChanged += new EventHandler(this.OnTimeOptionChanged);
            this.sincePicker.CalendarTodayDate = new DateTime(2009, 3, 31, 0, 0, 0, 0);
            this.sincePicker.Location = new Point(30, 155);
            this.sincePicker.Margin = new Padding(20, 3, 3, 3);
            this.sincePicker.Name = StringTable.GU();
            this.sincePicker.ShowUpDown = true;
            this.sincePicker.Size = new Size(158, 21);
            this.sincePicker.TabIndex = 0;
            this.sincePicker.ValueChanged += new EventHandler(this.OnTimeOptionChanged);
            this.rangeRadio.Location = new Point(214, 129);
            this.rangeRadio.Name = StringTable.Gu();
            this.rangeRadio.Size = new Size(115, 20);
            this.rangeRadio.TabIndex = 4;
            this.rangeRadio.Values.Text = StringTable.GV();
            this.rangeRadio.CheckedChanged += new EventHandler(this.OnTimeOptionChanged);
            this.lastNDaysRadio.Location = new Point(214, 75);
            this.lastNDaysRadio.Name = StringTable.Gv();
            this.lastNDaysRadio.Size = new Size(169, 20);
            this.lastNDaysRadio.TabIndex = 15;
            this.lastNDaysRadio.Values.Text = StringTable.GW();
            this.lastNDaysRadio.CheckedChanged += new EventHandler(this.OnTimeOptionChanged);
            this.lastNDaysLayout.AutoSize = true;
            this.lastNDaysLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lastNDaysLayout.ColumnCount = 2;
            this.lastNDaysLayout.ColumnStyles.Add(new ColumnStyle());
            this.lastNDaysLayout.ColumnStyles.Add(new ColumnStyle());
            this.lastNDaysLayout.Controls.Add(this.lastNDaysUpDown, 0, 0);
            this.lastNDaysLayout.Controls.Add(this.lastNDaysUnitLabel, 1, 0);
            this.lastNDaysLayout.Location = new Point(231, 98);
            this.lastNDaysLayout.Margin = new Padding(20, 0, 0, 0);
            this.lastNDaysLayout.Name = StringTable.Gw();
            this.lastNDaysLayout.RowCount = 1;
            this.lastNDaysLayout.RowStyles.Add(new RowStyle());
            this.lastNDaysLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this.lastNDaysLayout.Size = new Size(111, 28);
            this.lastNDaysLayout.TabIndex = 18;
            this.lastNDaysUpDown.AlwaysActive = false;
            this.lastNDaysUpDown.InputControlStyle = InputControlStyle.Ribbon;
            this.lastNDaysUpDown.Location = new Point(0, 3);
            this.lastNDaysUpDown.Margin = new Padding(0, 3, 3, 3);
            this.lastNDaysUpDown.Maximum = 36500;
            this.lastNDaysUpDown.Minimum = -36500;
            this.lastNDaysUpDown.Name = StringTable.GX();
            this.lastNDaysUpDown.Size = new Size(54, 22);
            this.lastNDaysUpDown.TabIndex = 16;
            this.lastNDaysUpDown.ValueChanged += new EventHandler(this.OnTimeOptionChanged);
            this.lastNDaysUnitLabel.Anchor = AnchorStyles.Left;
            this.lastNDaysUnitLabel.Location = new Point(60, 4);
            this.lastNDaysUnitLabel.Name = StringTable.Gx();
            this.lastNDaysUnitLabel.Size = new Size(48, 20);
            this.lastNDaysUnitLabel.TabIndex = 17;
            this.lastNDaysUnitLabel.Values.Text = StringTable.GY();
            this.lastNLayout.AutoSize = true;
            this.lastNLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.lastNLayout.ColumnCount = 2;
            this.lastNLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.lastNLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.lastNLayout.Controls.Add(this.lastNUnitLabel, 1, 0);
            this.lastNLayout.Controls.Add(this.lastNUpDown, 0, 0);
            this.lastNLayout.Location = new Point(30, 98);
            this.lastNLayout.Margin = new Padding(20, 0, 0, 0);
            this.lastNLayout.Name = StringTable.Gy();
            this.lastNLayout.RowCount = 1;
            this.lastNLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.lastNLayout.Size = new Size(114, 28);
            this.lastNLayout.TabIndex = 19;
            this.lastNUnitLabel.Anchor = AnchorStyles.Left;
            this.lastNUnitLabel.Location = new Point(60, 4);
            this.lastNUnitLabel.Name = StringTable.GetString165();
            this.lastNUnitLabel.Size = new Size(48, 20);
            this.lastNUnitLabel.TabIndex = 18;
            this.lastNUnitLabel.Values.Text = StringTable.GY();
            this.lastNUpDown.AlwaysActive = false;
            this.lastNUpDown.InputControlStyle = InputControlStyle.Ribbon;
            this.lastNUpDown.Location = new Point(0, 3);
            this.lastNUpDown.Margin = new Padding(0, 3, 3, 3);
            this.lastNUpDown.Maximum = 36500;
            this.lastNUpDown.Minimum = -36500;
            this.lastNUpDown.Name = StringTable.GZ();
            this.lastNUpDown.Size = new Size(54, 22);
            this.lastNUpDown.TabIndex = 0;
            this.lastNUpDown.ValueChanged += new EventHandler(this.OnTimeOptionChanged);
            this.fieldTabPage.BackColor = SystemColors.Window;
            this.fieldTabPage.Controls.Add(this.fieldLayout);
            this.fieldTabPage.Location = new Point(4, 22);
            this.fieldTabPage.Margin = new Padding(10);
            this.fieldTabPage.Name = StringTable.Gz();
            this.fieldTabPage.Size = new Size(732, 296);
            this.fieldTabPage.TabIndex = 2;
            this.fieldTabPage.Text = StringTable.Gi();
            this.fieldTabPage.UseVisualStyleBackColor = true;
            this.fieldLayout.AutoSize = true;
            this.fieldLayout.ColumnCount = 3;
            this.fieldLayout.ColumnStyles.Add(new ColumnStyle());
            this.fieldLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.fieldLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.fieldLayout.Controls.Add(this.addFieldCheckBox, 0, 0);
            this.fieldLayout.Controls.Add(this.fieldAliasLayout, 0, 2);
            this.fieldLayout.Dock = DockStyle.Fill;
            this.fieldLayout.Location = new Point(0, 0);
            this.fieldLayout.Margin = new Padding(0);
            this.fieldLayout.Name = StringTable.GetString70();
            this.fieldLayout.Padding = new Padding(10);
            this.fieldLayout.RowCount = 4;
            this.fieldLayout.RowStyles.Add(new RowStyle());
            this.fieldLayout.RowStyles.Add(new RowStyle());
            this.fieldLayout.RowStyles.Add(new RowStyle());
            this.fieldLayout.RowStyles.Add(new RowStyle());
            this.fieldLayout.Size = new Size(732, 296);
            this.fieldLayout.TabIndex = 11;
            this.addFieldCheckBox.Location = new Point(16, 13);
            this.addFieldCheckBox.Margin = new Padding(6, 3, 3, 3);
            this.addFieldCheckBox.Name = StringTable.gA();
            this.addFieldCheckBox.Size = new Size(197, 20);
            this.addFieldCheckBox.TabIndex = 1;
            this.addFieldCheckBox.Values.Text = StringTable.ga();
            this.addFieldCheckBox.CheckedChanged += new EventHandler(this.OnAddFieldCheckedChanged);
            this.fieldAliasLayout.AutoSize = true;
            this.fieldAliasLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.fieldAliasLayout.ColumnCount = 3;
            this.fieldLayout.SetColumnSpan(this.fieldAliasLayout, 3);
            this.fieldAliasLayout.ColumnStyles.Add(new ColumnStyle());
            this.fieldAliasLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180F));
            this.fieldAliasLayout.ColumnStyles.Add(new ColumnStyle());
            this.fieldAliasLayout.Controls.Add(this.fieldAliasLabel, 0, 0);
            this.fieldAliasLayout.Controls.Add(this.fieldAliasTextBox, 1, 0);
            this.fieldAliasLayout.Dock = DockStyle.Fill;
            this.fieldAliasLayout.Location = new Point(10, 36);
            this.fieldAliasLayout.Margin = new Padding(0);
            this.fieldAliasLayout.Name = StringTable.gB();
            this.fieldAliasLayout.RowCount = 1;
            this.fieldAliasLayout.RowStyles.Add(new RowStyle());
            this.fieldAliasLayout.Size = new Size(712, 26);
            this.fieldAliasLayout.TabIndex = 2;
            this.fieldAliasLabel.Location = new Point(20, 3);
            this.fieldAliasLabel.Margin = new Padding(20, 3, 3, 3);
            this.fieldAliasLabel.Name = StringTable.gb();
            this.fieldAliasLabel.Size = new Size(88, 20);
            this.fieldAliasLabel.TabIndex = 1;
            this.fieldAliasLabel.Values.Text = StringTable.gC();
            this.fieldAliasTextBox.AlwaysActive = false;
            this.fieldAliasTextBox.Dock = DockStyle.Fill;
            this.fieldAliasTextBox.InputControlStyle = InputControlStyle.Ribbon;
            this.fieldAliasTextBox.Location = new Point(114, 3);
            this.fieldAliasTextBox.Name = StringTable.gc();
            this.fieldAliasTextBox.Size = new Size(174, 20);
            this.fieldAliasTextBox.TabIndex = 2;
            this.fieldAliasTextBox.TextChanged += new EventHandler(this.OnFieldAliasChanged);
            this.sqlTextBox.AlwaysActive = false;
            this.sqlTextBox.Dock = DockStyle.Fill;
            this.sqlTextBox.InputControlStyle = InputControlStyle.Ribbon;
            this.sqlTextBox.Location = new Point(3, 405);
            this.sqlTextBox.Name = StringTable.GetString374();
            this.sqlTextBox.Size = new Size(742, 20);
            this.sqlTextBox.TabIndex = 12;
            this.sqlTextBox.Visible = false;
            this.buttonPanel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonPanel.AutoSize = true;
            this.buttonPanel.Controls.Add(this.applyButton);
            this.buttonPanel.Controls.Add(this.revertButton);
            this.buttonPanel.Controls.Add(this.selectButton);
            this.buttonPanel.Location = new Point(490, 438);
            this.buttonPanel.Margin = new Padding(10, 10, 0, 15);
            this.buttonPanel.Name = StringTable.GetString62();
            this.buttonPanel.Size = new Size(258, 30);
            this.buttonPanel.TabIndex = 2;
            this.buttonPanel.WrapContents = false;
            this.applyButton.AutoSize = true;
            this.applyButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.applyButton.Location = new Point(3, 3);
            this.applyButton.MinimumSize = new Size(80, 24);
            this.applyButton.Name = StringTable.GetString63();
            this.applyButton.Size = new Size(80, 24);
            this.applyButton.TabIndex = 0;
            this.applyButton.Values.Text = StringTable.GetString64();
            this.applyButton.Click += new EventHandler(this.OnApplyClick);
            this.revertButton.AutoSize = true;
            this.revertButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.revertButton.Location = new Point(89, 3);
            this.revertButton.MinimumSize = new Size(80, 24);
            this.revertButton.Name = StringTable.GetString65();
            this.revertButton.Size = new Size(80, 24);
            this.revertButton.TabIndex = 1;
            this.revertButton.Values.Text = StringTable.GetString66();
            this.revertButton.Click += new EventHandler(this.OnRevertClick);
            this.selectButton.AutoSize = true;
            this.selectButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.selectButton.Location = new Point(175, 3);
            this.selectButton.MinimumSize = new Size(80, 24);
            this.selectButton.Name = StringTable.GetString67();
            this.selectButton.Size = new Size(80, 24);
            this.selectButton.TabIndex = 2;
            this.selectButton.Values.Text = StringTable.GetString68();
            this.selectButton.Click += new EventHandler(this.OnSelectClick);
            this.resultGrid.AllowUserToAddRows = false;
            this.resultGrid.AllowUserToDeleteRows = false;
            this.resultGrid.AllowUserToResizeRows = false;
            this.resultGrid.Dock = DockStyle.Fill;
            this.resultGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.resultGrid.SetParentItem(null);
            this.resultGrid.Location = new Point(0, 0);
            this.resultGrid.Margin = new Padding(0);
            this.resultGrid.Name = StringTable.GetString244();
            this.resultGrid.RowHeadersVisible = false;
            this.resultGrid.SetEditable(false);
            this.resultGrid.SetContextMenuBuilder(null);
            this.resultGrid.SetContextMenu(null);
            this.resultGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.resultGrid.Size = new Size(748, 265);
            this.resultGrid.TabIndex = 3;
            this.resultGrid.VirtualMode = true;
            this.modeCheckSet.CheckButtons.Add(this.selectModeButton);
            this.modeCheckSet.CheckButtons.Add(this.whereModeButton);
            this.modeCheckSet.CheckButtons.Add(this.havingModeButton);
            this.modeCheckSet.CheckButtons.Add(this.timeModeButton);
            this.modeCheckSet.CheckButtons.Add(this.fieldModeButton);
            this.modeCheckSet.CheckedButton = this.selectModeButton;
            this.modeCheckSet.CheckedButtonChanged += new EventHandler(this.OnModeChanged);
            this.ingestTimeCheckBox.Location = new Point(214, 13);
            this.ingestTimeCheckBox.Name = StringTable.gD();
            this.ingestTimeCheckBox.Size = new Size(169, 20);
            this.ingestTimeCheckBox.TabIndex = 22;
            this.ingestTimeCheckBox.Values.Text = StringTable.gd();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Name = StringTable.gE();
            this.Size = new Size(748, 753);
            ((ISupportInitialize)this.splitContainer.Panel1).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            ((ISupportInitialize)this.splitContainer.Panel2).EndInit();
            this.splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.modePanel.ResumeLayout(false);
            this.modePanel.PerformLayout();
            ((ISupportInitialize)this.tabGroup.Panel).EndInit();
            this.tabGroup.Panel.ResumeLayout(false);
            ((ISupportInitialize)this.tabGroup).EndInit();
            this.tabGroup.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.selectTabPage.ResumeLayout(false);
            this.selectTabPage.PerformLayout();
            this.whereTabPage.ResumeLayout(false);
            this.havingTabPage.ResumeLayout(false);
            this.timeTabPage.ResumeLayout(false);
            this.timeTabPage.PerformLayout();
            this.timeLayout.ResumeLayout(false);
            this.timeLayout.PerformLayout();
            this.rangeLayout.ResumeLayout(false);
            this.rangeLayout.PerformLayout();
            this.lastNDaysLayout.ResumeLayout(false);
            this.lastNDaysLayout.PerformLayout();
            this.lastNLayout.ResumeLayout(false);
            this.lastNLayout.PerformLayout();
            this.fieldTabPage.ResumeLayout(false);
            this.fieldTabPage.PerformLayout();
            this.fieldLayout.ResumeLayout(false);
            this.fieldLayout.PerformLayout();
            this.fieldAliasLayout.ResumeLayout(false);
            this.fieldAliasLayout.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            ((ISupportInitialize)this.resultGrid).EndInit();
            ((ISupportInitialize)this.modeCheckSet).EndInit();
            this.ResumeLayout(false);
        }

        public override void LoadData()
        {
            // The header description is formatted from StringTable.GetString332() with one value
            // read through base.C.
            this.header.Values.Description = AppBootstrap.FormatText(StringTable.GetString332(), new object[] { base.C.GetValue(StringTable.GetString17()) });
            this.columnTree.Icons = (ImageList) DeviceTreeCommands.GetSharedState();
            this.columnTree.Preferences = Singleton<Reporting.ImageStore>.GetInstance();
            this.whereSelector.IconList = (ImageList) DeviceTreeCommands.GetSharedState();
            this.whereSelector.IconSource = Singleton<Reporting.ImageStore>.GetInstance();
            this.havingSelector.IconList = (ImageList) DeviceTreeCommands.GetSharedState();
            this.havingSelector.IconSource = Singleton<Reporting.ImageStore>.GetInstance();
            // The report must be opened and loaded from the current session before its main
            // section's statement is read by the next line and by ReadQuery.
            base.C.Report().OpenDesigner();
            base.C.Report().LoadFromDatabase(AppBootstrap.CurrentSession());
            // These column-tree items come from the catalog groups only (k is false), and
            // aggregate columns are excluded.
            this.columnTree.RootItems = BuildReportItems(base.C.Report().GetMainSection().GetValueType(), false, false);
            this.ReadQuery();
            // ReadQuery sets radios, pickers and the field checkbox, and it calls
            // OnAddFieldCheckedChanged directly. Those handlers set isDirty, so the flag is
            // cleared only after loading is done.
            this.isDirty = false;

            // Revert stays disabled until OnQueryChanged sees an edit.
            this.revertButton.Enabled = false;
            base.A(this.resultGrid, base.C);
            base.LoadData();
        }

        public override void ConfirmSave()
        {
            // Answering Yes applies the pending edits through the same path as the Apply button.
            // isDirty is cleared whatever the answer, so No discards the edits without asking
            // again.
            base.C.HasValue(StringTable.GetString11());
            if (this.isDirty)
            {
                if (
                    MessageBox.Show(AppBootstrap.FormatText(StringTable.GetString333(), new object[0]), AppBootstrap.FormatText(StringTable.GetString334(), new object[0]), MessageBoxButtons.YesNo) ==
                    DialogResult.Yes)
                {
                    this.OnApplyClick(this, EventArgs.Empty);
                }
            }
            this.isDirty = false;

            base.ConfirmSave();
        }

        private void ReadQuery()
        {
            // Works on a clone, so removing generated parts here leaves the report's stored
            // statement untouched until ApplyQuery replaces it.
            SelectStatement n = (SelectStatement) base.C.Report().GetMainSection().GetValueType().Clone();
            base.C.Details().RestoreSorting(n);
            // Set as the default first. The switch below overrides it when a time condition is
            // found.
            this.allTimeRadio.Checked = true;

            // Iterates over a copy because columns are removed from the live list. Columns whose
            // alias starts with StringTable.fn() are the prefix CopyColumnSettings treats as
            // generated. GROUP BY entries whose SQL text equals such a column's SQL are removed as
            // well, because AddSelectColumn adds them when aggregates exist.
            foreach (SelectColumn si in new List<SelectColumn>(n.SelectColumnList))
            {
                if (si.Alias != null && si.Alias.StartsWith(StringTable.fn()))
                {
                    n.SelectColumnList.Remove(si);
                    if (n.GroupBy != null)
                    {
                        foreach (SqlDataSource j in new List<SqlDataSource>(n.GroupBy))
                        {
                            if (j.ToSql(SqlOptions.CreateDefault()) == si.Node.ToSql(SqlOptions.CreateDefault()))
                            {
                                n.GroupBy.Remove(j);
                            }
                        }
                    }
                }
            }

            // Removes the single date expression from WHERE and returns it. When WHERE is null or
            // holds none, it returns a Thisday expression, which maps to allTimeRadio.
            SqlDateExpression k = this.FindTimeCondition(n.Where);
            switch (k.Function)
            {
                case LineStyle.Thisday:
                    this.allTimeRadio.Checked = true;
                    break;
                // Today with a numeric first expression means last N, stored negated. A stored -7
                // shows as 7. A non-numeric first expression is a date and selects the since-date
                // option.
                case LineStyle.Today:
                    if (QueryFactory.IsNumericType(k.TimeExpression1.DataType))
                    {
                        this.lastNRadio.Checked = true;
                        this.lastNUpDown.Value = -Convert.ToDecimal(((ConstantValue) k.TimeExpression1).Value);
                    }
                    else
                    {
                        this.sinceDateRadio.Checked = true;
                        this.sincePicker.Value = (DateTime) ((ConstantValue) k.TimeExpression1).Value;
                    }
                    break;
                case LineStyle.Column:
                    this.latestRadio.Checked = true;
                    break;
                // Range with numeric bounds is the last-N-days form. ApplyQuery always writes 0 as
                // its second bound, so any other value throws instead of being shown. Non-numeric
                // bounds are dates and fill the from/to pickers.
                case LineStyle.Range:
                    if (QueryFactory.IsNumericType(k.TimeExpression1.DataType))
                    {
                        this.lastNDaysRadio.Checked = true;
                        this.lastNDaysUpDown.Value = -Convert.ToDecimal(((ConstantValue) k.TimeExpression1).Value);
                        if (Convert.ToDecimal(((ConstantValue) k.TimeExpression2).Value) != 0)
                        {
                            throw new Exception(StringTable.fO());
                        }
                    }
                    else
                    {
                        this.rangeRadio.Checked = true;
                        this.fromPicker.Value = (DateTime) ((ConstantValue) k.TimeExpression1).Value;
                        this.toPicker.Value = (DateTime) ((ConstantValue) k.TimeExpression2).Value;
                    }
                    break;
                default:
                    // Any other function, including Intodays, cannot be shown by the radios and
                    // raises an exception.
                    throw new Exception(StringTable.fo());
            }

            // Reverses ExpandTimeConditions. Each `NewId IN (subquery)` has its subquery's date
            // expression detached; the FindTimeCondition result is not used. If the subquery
            // selects only NewId and its WHERE is an Or BinaryCondition, the IN node is replaced
            // by a clone of that condition's right side.
            if (n.Where != null)
            {
                foreach (SqlNode gVar in n.Where.FindDescendants(typeof (BinaryExpression), true))
                {
                    BinaryExpression df = (BinaryExpression) gVar;
                    if (df.Type == FilterOperator.In)
                    {
                        DateFunctionNode dc = df.LeftArgument as DateFunctionNode;
                        if (dc != null && dc.Function == ExpressionKind.NewId)
                        {
                            SelectStatement nj = (SelectStatement) df.RightArgument;
                            this.FindTimeCondition(nj.Where);
                            if (nj.SelectColumnList.Count == 1)
                            {
                                dc = nj.SelectColumnList[0].Node as DateFunctionNode;
                                if (dc != null && dc.Function == ExpressionKind.NewId)
                                {
                                    BinaryCondition dg = nj.Where as BinaryCondition;
                                    if (dg != null && dg.OPType == SortOrder.Or)
                                    {
                                        df.ParentNode.ReplaceChild(df, (SqlNode) ((SqlNode) dg.RightCondition).Clone());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // ApplyQuery builds the same comparison for the same test. Comparing the SQL text of
            // DistinctOn makes the match independent of node identity.
            BinaryExpression condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.GetString335()));
            this.ingestTimeCheckBox.Checked = false;
            foreach (BindingCondition feed in base.C.Report().GetMainSection().GetChildren())
            {
                if (feed.Distinct && !feed.Qualified && feed.DistinctOn.ToSql(SqlOptions.CreateDefault()) == condition.ToSql(SqlOptions.CreateDefault()))
                {
                    this.ingestTimeCheckBox.Checked = true;
                }
            }

            // Detaches every SqlIdentifier from WHERE, which includes the StringTable.fT() marker
            // that ApplyQuery ANDs into queries on the main table.
            if (n.Where != null)
            {
                foreach (SqlNode parameter in n.Where.FindDescendants(typeof (SqlIdentifier), true))
                {
                    RowFilterRewriter.DetachCondition((SqlIdentifier) parameter, false);
                }
            }
            // Drops ORDER BY items that use the Now or Date functions. ApplyQuery appends a Now
            // ordering for the range and latest options.
            if (n.OrderBy != null)
            {
                foreach (OrderByItem item in new List<OrderByItem>(n.OrderBy))
                {
                    DateFunctionNode function = item.Column as DateFunctionNode;
                    if (function != null && (function.Function == ExpressionKind.Now || function.Function == ExpressionKind.Date))
                    {
                        n.OrderBy.Remove(item);
                    }
                }
            }
            // Runs after the radios are set, so the enabled states match them. Filter still holds
            // the previous text at this point, or null on the first load.
            this.UpdateTimeControls();

            // The time tab is shown only for the table StringTable.GetString0(), the only table
            // for which ApplyQuery adds a time condition.
            string tableName = ((TableIdentifier) n.SelectTableList.FindDescendants(typeof (TableIdentifier))[0]).TableName;
            this.timeModeButton.Visible = tableName == StringTable.GetString0();
            // The cleaned statement becomes the editable text. Generated columns, the time
            // condition and helper conditions are all absent from it.
            this.columnTree.Filter = n.ToSql(SqlOptions.CreateDefault());
            this.sqlTextBox.Text = this.columnTree.Filter;
            if (n.Where != null)
            {
                this.whereSelector.SetDataSource(n.Where.ToSql(SqlOptions.CreateDefault()));
            }
            else
            {
                this.whereSelector.SetDataSource((string) null);
            }
            // Both grids list the statement's current select columns before the catalog groups.
            // Only the HAVING list includes aggregate columns.
            this.whereSelector.SetRootNode(BuildReportItems(n, false, true));
            this.havingSelector.SetRootNode(BuildReportItems(n, true, true));
            if (n.Having != null)
            {
                this.havingSelector.SetDataSource(n.Having.ToSql(SqlOptions.CreateDefault()));
            }
            else
            {
                this.havingSelector.SetDataSource((string) null);
            }
            // HAVING is only edited when the statement has aggregates. OnApplyClick likewise only
            // replaces HAVING in that case.
            this.havingModeButton.Enabled = this.columnTree.Table.HasAggregates();
            // For the provider kind compared here, the field alias is turned off and locked. For
            // any other provider it is enabled when Settings.SqlView holds text, and that text is
            // shown.
            if (AppBootstrap.CurrentSession().ProviderKind != ProviderKind.RenlazaProvider)
            {
                if (!string.IsNullOrEmpty(base.C.Report().Settings.SqlView))
                {
                    this.addFieldCheckBox.Checked = true;
                    this.fieldAliasTextBox.Text = base.C.Report().Settings.SqlView;
                }
                else
                {
                    this.addFieldCheckBox.Checked = false;
                    this.fieldAliasTextBox.Text = StringTable.GetString16();
                }
            }
            else
            {
                this.addFieldCheckBox.Checked = false;
                this.addFieldCheckBox.Enabled = false;
            }
            // Called directly so that fieldAliasLayout's enabled state follows the checkbox even
            // when Checked did not change. This also sets isDirty, which LoadData clears
            // afterwards.
            this.OnAddFieldCheckedChanged(this.addFieldCheckBox, EventArgs.Empty);
        }

        private SqlDateExpression FindTimeCondition(SqlCondition i)
        {
            // The default result is Thisday, meaning no time condition.
            SqlDateExpression j = new SqlDateExpression(LineStyle.Thisday);
            if (i == null)
            {
                return j;
            }
            SqlNode[] hVarArray = i.FindDescendants(typeof (SqlDateExpression));
            if (hVarArray.Length > 1)
            {
                // More than one date expression cannot be mapped onto the single set of radios, so
                // this case throws.
                throw new Exception(StringTable.fP());
            }
            if (hVarArray.Length == 1)
            {
                j = (SqlDateExpression) hVarArray[0];
                // This changes the condition passed in: the expression is taken out of its tree,
                // and only the returned node keeps it.
                RowFilterRewriter.DetachCondition(j, false);
            }
            return j;
        }

        /// <summary>
        /// j allows aggregate (SqlFunctionCall) select columns as items, which the having list needs. k adds the
        /// current select columns before the catalog groups.
        /// </summary>
        private static TreeItemCollection BuildReportItems(SelectStatement i, bool j, bool k = true)
        {
            // Assumes the first FROM entry is a plain table. Its name selects the catalog entry
            // for every lookup below.
            string l = ((TableIdentifier) i.SelectTableList[0].TableRef.Table).TableName;
            TreeItemCollection m = new TreeItemCollection();
            // Each select column becomes an item keyed by its original SQL, unless its alias is
            // StringTable.fp(). Only the first ColumnRef in a clone is renamed to its display
            // name, so an expression shows its display form while the key stays unchanged. Columns
            // not found in the catalog are left out.
            if (k)
            {
                foreach (SelectColumn si in i.SelectColumnList)
                {
                    if (si.Alias != StringTable.fp())
                    {
                        string key = si.Node.ToSql(SqlOptions.CreateDefault());
                        SqlFunctionCall db = si.Node as SqlFunctionCall;
                        if (db == null || j)
                        {
                            SqlDataSource nti = (SqlDataSource) si.Node.Clone();
                            SqlNode[] daArray = nti.FindDescendants(typeof (ColumnRef), true);
                            if (daArray.Length > 0)
                            {
                                ColumnRef nda = (ColumnRef) daArray[0];
                                if (Singleton<MetadataSchema>.GetInstance().Find(l).GetColumns().ContainsKey(nda.ColumnName))
                                {
                                    App.Catalog.ColumnDefinition nfq = Singleton<MetadataSchema>.GetInstance().Find(l).GetColumns().Find(nda.ColumnName);
                                    nda.ColumnName = AppBootstrap.FormatText(nfq.DisplayName, new object[0]);
                                    // Aggregates take the function's data type; anything else
                                    // takes the catalog column's type. A plain column is labelled
                                    // with its display name, and an expression with its renamed
                                    // SQL.
                                    m.Add(new TreeItem(key, (db != null) ? db.DataType : nfq.DataType,
                                                 (nti is ColumnRef)
                                                     ? AppBootstrap.FormatText(nfq.DisplayName, new object[0])
                                                     : nti.ToSql(SqlOptions.CreateDefault()), nfq.DisplayImage,
                                                 nfq.DisplayImage));
                                }
                            }
                        }
                    }
                }
            }
            // Every catalog group except StringTable.GetString100() becomes a parent item. The
            // columns of that one group go straight into the root collection. Each column is keyed
            // by its ColumnRef SQL and is skipped when FindItem already finds that key in the
            // target collection, such as a select column added above.
            foreach (GroupDefinition hcVar2 in Singleton<MetadataSchema>.GetInstance().Find(l).GetGroups())
            {
                TreeItemCollection v;
                if (hcVar2.Name != StringTable.GetString100())
                {
                    TreeItem item = new TreeItem(null, ColumnDataType.NoneType, AppBootstrap.FormatText(hcVar2.DisplayName, new object[0]), hcVar2.DisplayImage, hcVar2.DisplayImage);
                    m.Add(item);
                    v = item.Children;
                }
                else
                {
                    v = m;
                }
                foreach (App.Catalog.ColumnDefinition hcVar3 in Singleton<MetadataSchema>.GetInstance().Find(l).GetColumns())
                {
                    if (hcVar3.PropertyGroup == hcVar2.Name)
                    {
                        string str3 = new ColumnRef(hcVar3.Name).ToSql(SqlOptions.CreateDefault());
                        if (v.FindItem(str3) == null)
                        {
                            TreeItem eHVar3 = new TreeItem(str3, hcVar3.DataType, AppBootstrap.FormatText(hcVar3.DisplayName, new object[0]), hcVar3.DisplayImage,
                                               hcVar3.DisplayImage);
                            v.Add(eHVar3);
                        }
                    }
                }
            }
            return m;
        }

        private void OnQueryChanged(object i, EventArgs j)
        {
            // Parses the new text on every change. A Filter that cannot be parsed therefore fails
            // here rather than on apply.
            this.sqlTextBox.Text = this.columnTree.Filter;
            SelectStatement nqj = SqlStatementParser.ParseAsNode(this.columnTree.Filter);
            if (nqj.SelectColumnList.Count == 1 && nqj.SelectColumnList[0].Alias == StringTable.fp())
            {
                this.isDirty = false;
            }
            else
            {
                this.isDirty = true;
            }
            // The item lists of both filter grids follow the current select list.
            // RemoveUnmatchedRows is called on the HAVING grid after its items are replaced.
            this.whereSelector.SetRootNode(BuildReportItems(nqj, false, true));
            this.havingSelector.SetRootNode(BuildReportItems(nqj, true, true));
            this.havingSelector.RemoveUnmatchedRows();
            this.havingModeButton.Enabled = this.columnTree.Table.HasAggregates();
            this.revertButton.Enabled = true;
        }

        /// <summary>
        /// Reads distinct values from the fixed table StringTable.GetString0().
        /// </summary>
        internal static IEnumerable<ConstantValue> GetColumnValues(string i)
        {
            return QueryDistinctValues(StringTable.GetString0(), i);
        }

        /// <summary>
        /// Runs `SELECT j FROM i ORDER BY j` on the current session and returns each distinct value
        /// once, in sorted order. Text values are keyed by their raw string and rebuilt with the
        /// single-argument constructor. Other values are keyed by their SQL literal. Rows "a", "a",
        /// "b" give two constants. The column definition is read from the result column's
        /// ExtendedProperties.
        /// </summary>
        internal static IEnumerable<ConstantValue> QueryDistinctValues(string i, string j)
        {
            SelectColumnCollection wVar = new SelectColumnCollection(new string[] {j});
            DerivedTable wVar2 = new DerivedTable(i);
            SelectStatement k = new SelectStatement(wVar, wVar2, null, null, new OrderByList(new OrderByItem[] {new OrderByItem(new ColumnRef(j))}), null);

            DataTable dataTable = AppBootstrap.CurrentSession().QueryTable(k);
            List<ConstantValue> list = new List<ConstantValue>();
            Expressions.ColumnDefinition dr = (Expressions.ColumnDefinition) dataTable.Columns[j].ExtendedProperties[typeof (Expressions.ColumnDefinition)];
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                ConstantValue nvrp = new ConstantValue(dataRow[j], dr.Table);
                string str;
                if (nvrp.DataType == ColumnDataType.TextType && nvrp.Value is string)
                {
                    str = (string) nvrp.Value;
                    nvrp = new ConstantValue(str);
                }
                else
                {
                    str = nvrp.ToSql(SqlOptions.CreateDefault());
                }
                if (!dictionary.ContainsKey(str))
                {
                    list.Add(nvrp);
                    dictionary.Add(str, false);
                }
            }
            return list;
        }

        private void OnApplyClick(object i, EventArgs j)
        {
            // Starts from the column tree's text, which has no generated parts. ApplyQuery adds
            // those again on every apply.
            SelectStatement k = SqlStatementParser.ParseAsNode(this.columnTree.Filter);

            string str3 = this.whereSelector.GetSourceName();
            // A null, empty or whitespace-only source from the WHERE grid clears WHERE. Without
            // aggregates, HAVING keeps whatever the parsed text held.
            k.Where = ((str3 != null) && ((str3.Trim().Length > 0)))
                          ? SqlStatementParser.CloneWhereClause(this.whereSelector.GetSourceName())
                          : null;

            if (this.columnTree.Table.HasAggregates())
            {
                string str2 = this.havingSelector.GetSourceName();
                k.Having = ((str2 != null) && ((str2.Trim().Length > 0)))
                               ? SqlStatementParser.CloneWhereClause(this.havingSelector.GetSourceName())
                               : null;
            }

            this.ApplyQuery(k);
        }

        private void ApplyQuery(SelectStatement i)
        {
            string str = ((TableIdentifier) i.SelectTableList[0].TableRef.Table).TableName;
            // Every ColumnRef must exist in the table's catalog before anything is changed. On the
            // first unknown name a warning is shown and the method returns, leaving the report and
            // its column settings intact.
            foreach (SqlNode gVar in i.FindDescendants(typeof (ColumnRef)))
            {
                ColumnRef dda = (ColumnRef) gVar;
                if (!Singleton<MetadataSchema>.GetInstance().Find(str).GetColumns().ContainsKey(dda.ColumnName))
                {
                    Singleton<ErrorReporter>.GetInstance().ShowMessage(StringTable.fQ(), StringTable.GetString334(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }

            // The old sort columns are copied before clearing so that CopyColumnSettings can carry
            // their widths over by key.
            var fsList = new List<SortColumn>(base.C.Details());
            base.C.Details().Clear();
            base.C.Details().Columns().Clear();
            if (str == StringTable.GetString0())
            {
                ColumnRef nda = null;
                // For the range, latest and last-N-days options, the column defaults to
                // StringTable.fq(). The first selected ColumnRef not matching the fR()/fr()
                // patterns is used instead, but only if its catalog table keeps history. The loop
                // stops at that first column either way.
                if (this.rangeRadio.Checked || this.latestRadio.Checked || this.lastNDaysRadio.Checked)
                {
                    nda = new ColumnRef(StringTable.fq());
                    foreach (SelectColumn nse in i.SelectColumnList)
                    {
                        ColumnRef nda2 = nse.Node as ColumnRef;
                        if (nda2 != null && !Helpers.MatchGlobPattern(nda2.ColumnName, StringTable.fR()) &&
                            !Helpers.MatchGlobPattern(nda2.ColumnName, StringTable.fr()))
                        {
                            App.Catalog.ColumnDefinition nfq2 = Singleton<MetadataSchema>.GetInstance().Find(str).GetColumns().Find(nda2.ColumnName);
                            if (string.IsNullOrEmpty(nfq2.Table) || !Singleton<MetadataSchema>.GetInstance().GetTables().Find(nfq2.Table).KeepsHistory)
                            {
                                break;
                            }
                            nda = nda2;
                            break;
                        }
                    }
                }
                // allTimeRadio leaves this as Thisday. It is still ANDed into WHERE, and ReadQuery
                // maps it back to all-time.
                SqlDateExpression pqm = new SqlDateExpression(LineStyle.Thisday);
                if (this.rangeRadio.Checked)
                {
                    pqm.Function = LineStyle.Range;
                    pqm.ColRef = (ColumnRef) nda.Clone();
                    pqm.TimeExpression1 = new ConstantValue(this.fromPicker.Value);
                    pqm.TimeExpression2 = new ConstantValue(this.toPicker.Value);
                }
                else if (this.latestRadio.Checked)
                {
                    pqm.Function = LineStyle.Column;
                    pqm.ColRef = (ColumnRef) nda.Clone();
                }
                else if (this.sinceDateRadio.Checked)
                {
                    pqm.Function = LineStyle.Today;
                    pqm.TimeExpression1 = new ConstantValue(this.sincePicker.Value);
                }
                else if (this.lastNRadio.Checked)
                {
                    pqm.Function = LineStyle.Today;
                    decimal count = this.lastNUpDown.Value;
                    // Stored negated: 30 in the box becomes -30, and ReadQuery negates it back to
                    // 30.
                    pqm.TimeExpression1 = new ConstantValue(-count);
                    this.lastNUpDown.Value = count < this.lastNUpDown.Maximum ? count + 1 : count - 1;
                    this.lastNUpDown.Value = count;
                }
                else if (this.lastNDaysRadio.Checked)
                {
                    pqm.Function = LineStyle.Range;
                    pqm.ColRef = (ColumnRef) nda.Clone();
                    decimal times = this.lastNDaysUpDown.Value;
                    pqm.TimeExpression1 = new ConstantValue(-times);
                    pqm.TimeExpression2 = new ConstantValue(0);
                    // Same nudge as for the last-N box: step one away and back so the up-down
                    // raises ValueChanged and the dependent controls refresh.
                    this.lastNDaysUpDown.Value = times < this.lastNDaysUpDown.Maximum ? times + 1 : times - 1;
                    this.lastNDaysUpDown.Value = times;
                }
                SqlCondition where = i.Where;
                i.Where = null;
                i.Where = QueryFactory.AndConditions(where, pqm);
                // For these functions the select list must contain columns matching the fR() and
                // fr() patterns. Any that are missing are added at the front as fs() and fS(). The
                // column-tree text is then cleared because it no longer matches the statement.
                if (pqm.Function == LineStyle.Column || pqm.Function == LineStyle.Range || pqm.Function == LineStyle.Intodays)
                {
                    bool en = true;
                    bool flag = true;
                    foreach (SelectColumn nse in i.SelectColumnList)
                    {
                        ColumnRef column = nse.Node as ColumnRef;
                        if (column != null)
                        {
                            if (Helpers.MatchGlobPattern(column.ColumnName, StringTable.fR()))
                            {
                                en = false;
                            }
                            if (Helpers.MatchGlobPattern(column.ColumnName, StringTable.fr()))
                            {
                                flag = false;
                            }
                        }
                    }
                    if (flag)
                    {
                        this.AddSelectColumn(i, null, new ColumnRef(StringTable.fS()), true);
                    }
                    if (en)
                    {
                        this.AddSelectColumn(i, null, new ColumnRef(StringTable.fs()), true);
                    }
                    if (en | flag)
                    {
                        this.columnTree.Filter = null;
                    }
                }
                SqlCondition nch13 = i.Where;
                i.Where = null;
                // This marker identifier is what ReadQuery detaches when it finds SqlIdentifier
                // nodes.
                i.Where = QueryFactory.AndConditions(nch13, new SqlIdentifier(StringTable.fT()));
                // Only the first catalog column other than fs() and fS() sets pqr and the first
                // three flags, because flag5 switches off after it. GetString37() or GetString35()
                // makes pqr the column ft() and enables the extra columns. Group fU() sets pqs.
                // Another group with a display image makes pqr that image as a constant. flag7 is
                // set by any column in group GetString100() or GetString32().
                SqlDataSource pqr = new ConstantValue(StringTable.GetString359());
                bool flag3 = false;
                bool hnx = false;
                bool flag5 = true;
                bool pqs = false;
                bool flag7 = false;
                foreach (SelectColumn nse in i.SelectColumnList)
                {
                    ColumnRef column = nse.Node as ColumnRef;
                    if (column != null &&
                        Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0()).GetColumns().ContainsKey(column.ColumnName))
                    {
                        App.Catalog.ColumnDefinition nfq2 = Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0()).GetColumns().Find(column.ColumnName);
                        if (flag5 && ((nfq2.Name != StringTable.fs()) && (nfq2.Name != StringTable.fS())))
                        {
                            flag5 = false;
                            if (((nfq2.Name == StringTable.GetString37()) || (nfq2.Name == StringTable.GetString35())))
                            {
                                flag3 = true;
                                pqr = new ColumnRef(StringTable.ft());
                                hnx = true;
                            }
                            else if (nfq2.PropertyGroup == StringTable.fU())
                            {
                                pqs = true;
                            }
                            else if (!string.IsNullOrEmpty(nfq2.PropertyGroup))
                            {
                                GroupDefinition hcVar26 = Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0()).GetGroups().Find(nfq2.PropertyGroup);
                                if (!string.IsNullOrEmpty(hcVar26.DisplayImage))
                                {
                                    pqr = new ConstantValue(hcVar26.DisplayImage);
                                }
                            }
                        }
                        if (nfq2.PropertyGroup == StringTable.GetString100() || nfq2.PropertyGroup == StringTable.GetString32())
                        {
                            flag7 = true;
                        }
                    }
                }
                // The fU() case adds an index column aliased fu() and points pqr at fv(). A column
                // from group GetString100() or GetString32() also triggers the three extra
                // columns.
                if (pqs)
                {
                    if (flag7)
                    {
                        hnx = true;
                    }
                    this.AddSelectColumn(i, StringTable.fu(), new DateFunctionNode(ExpressionKind.ColumnIndex, new ColumnRef(StringTable.fV())), true);
                    pqr = new ColumnRef(StringTable.fv());
                }
                // Every generated column is inserted at position 0, so the last one inserted comes
                // first. With all cases taken, the list starts fX(), fw(), GetString1(),
                // GetString10(), fu(), fs(), fS(), followed by the user's columns.
                if (hnx)
                {
                    this.AddSelectColumn(i, StringTable.GetString10(), new ColumnRef(StringTable.GetString35()), true);
                    this.AddSelectColumn(i, StringTable.GetString1(), new ColumnRef(StringTable.fW()), true);
                    this.AddSelectColumn(i, StringTable.fw(), new ColumnRef(StringTable.GetString37()), true);
                }
                this.AddSelectColumn(i, StringTable.fX(), pqr, true);
                // Only the GetString37()/GetString35() case rewrites comparisons on non-single
                // tables into IN subqueries.
                if (flag3)
                {
                    this.ExpandTimeConditions(i, pqm);
                }
                // ReadQuery strips this ordering, so it never reaches the column-tree text.
                if (this.rangeRadio.Checked || this.latestRadio.Checked)
                {
                    if (i.OrderBy == null)
                    {
                        i.OrderBy = new OrderByList();
                    }
                    i.OrderBy.Add(new OrderByItem(new DateFunctionNode(ExpressionKind.Now), QueryMode.ModeSecond));
                }

                bool ingestTime = false;
                ingestTime = this.ingestTimeCheckBox.Checked;
                BinaryExpression condition = new BinaryExpression(FilterOperator.Equal, new ColumnRef(StringTable.GetString335()));
                // Iterates over a copy while removing every matching binding condition. At most
                // one is then added back, which keeps the condition unique on the main section.
                foreach (BindingCondition feed in new List<BindingCondition>(base.C.Report().GetMainSection().GetChildren()))
                {
                    if (feed.Distinct && !feed.Qualified && feed.DistinctOn.ToSql(SqlOptions.CreateDefault()) == condition.ToSql(SqlOptions.CreateDefault()))
                    {
                        base.C.Report().GetMainSection().GetChildren().Remove(feed);
                    }
                }
                if (ingestTime)
                {
                    base.C.Report().GetMainSection().GetChildren().Add(new BindingCondition(false, true, condition));
                }
            }
            else if (str == StringTable.fx())
            {
                // The other table that gets special handling receives a constant under alias fX()
                // and a column aliased fy(), both at the front. A Greater comparison between a
                // named expression and a column is ANDed into WHERE.
                this.AddSelectColumn(i, StringTable.fX(), new ConstantValue(StringTable.fY()), true);
                this.AddSelectColumn(i, StringTable.fy(), new ColumnRef(StringTable.fZ()), true);
                SqlCondition formerWhere = i.Where;
                i.Where = null;
                i.Where = QueryFactory.AndConditions(formerWhere, new BinaryExpression(FilterOperator.Greater, new SqlNamedExpression(StringTable.fz()), new ColumnRef(StringTable.GA())));
            }
            // Runs after all generated columns are in place, so the settings cover the final
            // select list.
            CopyColumnSettings(base.C.Details(), i, fsList, false);
            base.C.Report().Fields.ApplyOrdering(i);
            base.C.Report().GetMainSection().SetValueType(i);
            // The previous SqlView is kept in SqlViewText before being replaced. An unchecked
            // field box stores null.
            base.C.Report().Settings.SqlViewText = base.C.Report().Settings.SqlView;
            base.C.Report().Settings.SqlView = this.addFieldCheckBox.Checked ? this.fieldAliasTextBox.Text : null;
            base.C.Report().SaveToDatabase(AppBootstrap.CurrentSession());
            // Cleared once the report is saved, so a failing refresh below does not leave the
            // saved state marked dirty.
            this.isDirty = false;
            this.revertButton.Enabled = false;
            try
            {
                using (Singleton<ErrorReporter>.GetInstance().CreateBusyCursor())
                {
                    base.D().Refresh(base.C);
                }
            }
            catch (Exception e)
            {
                // Database errors get the source-aware dialog. Any other exception goes to the
                // fatal-error dialog; both are shown rather than rethrown.
                if (typeof (DbException).IsAssignableFrom(e.GetType()))
                {
                    ErrorDialog.ShowErrorWithSource(e, AppBootstrap.FormatText(StringTable.GetString334(), new object[0]), this);
                }
                else
                {
                    ErrorDialog.ShowFatalError(e, false, this);
                }
            }
        }

        internal static void CopyColumnSettings(SortableColumnList i, SelectStatement eqVar, List<SortColumn> olds, bool isIngestTime)
        {
            ColumnDefinitionCollection pqh;
            // The session rewrites the statement and returns its result column definitions. index
            // walks pqh and eqVar.SelectColumnList together, so both must have the same count and
            // order.
            SelectStatement nde = (SelectStatement) AppBootstrap.CurrentSession().RewriteStatementWithFilter(eqVar, out pqh);
            int index = 0;
            foreach (Expressions.ColumnDefinition pqj in pqh)
            {
                // Columns with the generated prefix are skipped, except Ga() and GB(), which get
                // fixed headers and a width of 130. index still advances for skipped columns so
                // that the two lists stay aligned.
                if (!pqj.Name.StartsWith(StringTable.fn()) || pqj.Name == StringTable.Ga() || pqj.Name == StringTable.GB())
                {
                    int width = 100;
                    string headerText = StringTable.GetString216();
                    SelectColumn rlObj = eqVar.SelectColumnList[index];
                    ColumnRef rdaObj = eqVar.SelectColumnList[index].Node as ColumnRef;
                    if (pqj.Name == StringTable.Ga())
                    {
                        headerText = StringTable.Gb();
                        width = 130;
                    }
                    else if (pqj.Name == StringTable.GB())
                    {
                        headerText = StringTable.GC();
                        width = 130;
                    }
                    else if (!string.IsNullOrEmpty(rlObj.Alias) || rdaObj == null || rdaObj.ColumnName != nde.SelectColumnList[index].Alias)
                    {
                        headerText = nde.SelectColumnList[index].Alias;
                    }
                    // Width defaults to 100. An old sort column with the same key supplies its
                    // stored position instead.
                    foreach (SortColumn old in olds)
                    {
                        if (old.Key() == pqj.Name)
                        {
                            width = old.Position();
                            break;
                        }
                    }
                    string str3 = null;
                    // Numeric columns get StringTable.Gc() as their tooltip; all others get null.
                    if (QueryFactory.IsNumericType(pqj.Table))
                    {
                        str3 = StringTable.Gc();
                    }
                    // With isIngestTime the key is taken from the plain column name. This assumes
                    // every shown entry is a bare ColumnRef.
                    SortColumn column = new SortColumn(isIngestTime ? rdaObj.ColumnName : pqj.Name);
                    column.SetExpression(headerText);
                    column.SetPosition(width);
                    column.SetTooltip(str3);
                    i.Add(column);
                }
                index++;
            }
        }

        /// <summary>
        /// When k refers to a column and the select list already contains an aggregate, a clone of
        /// k is also added to GROUP BY, creating the list if needed. Without this the new column
        /// would sit ungrouped beside the aggregates. isIndex puts the column first rather than
        /// last.
        /// </summary>
        private void AddSelectColumn(SelectStatement i, string j, SqlDataSource k, bool isIndex)
        {
            SelectColumn node = new SelectColumn(k, j);
            if (k.FindDescendants(typeof (ColumnRef), true).Length > 0 && i.SelectColumnList.FindDescendants(typeof (SqlFunctionCall), true).Length > 0)
            {
                if (i.GroupBy == null)
                {
                    i.GroupBy = new ExpressionList(new SqlDataSource[0]);
                }
                i.GroupBy.Add((SqlDataSource) k.Clone());
            }

            if (isIndex)
            {
                i.SelectColumnList.Insert(0, node);
            }
            else
            {
                i.SelectColumnList.Add(node);
            }
        }

        private void ExpandTimeConditions(SelectStatement i, SqlDateExpression pqcObj)
        {
            // Maps each catalog table to its ColumnRefs, clause by clause. Only a table whose
            // columns appear in WHERE and in no other clause is rewritten.
            var dictionary = this.CollectTimeColumns((SqlNode) i.Where);
            var list = this.CollectTimeColumns((SqlNode) i.SelectColumnList);
            var enumerator = this.CollectTimeColumns((SqlNode) i.GroupBy);
            var enumerator2 = this.CollectTimeColumns((SqlNode) i.OrderBy);
            var enumerator3 = this.CollectTimeColumns((SqlNode) i.Having);
            foreach (KeyValuePair<string, IList<ColumnRef>> keyValuePair in dictionary)
            {
                string key = keyValuePair.Key;
                if (!list.ContainsKey(key) && !enumerator.ContainsKey(key) && !enumerator2.ContainsKey(key) &&
                    !enumerator3.ContainsKey(key))
                {
                    IList<ColumnRef> value = keyValuePair.Value;
                    bool flag = true;
                    foreach (ColumnRef obj in value)
                    {
                        BinaryExpression de = obj.ParentNode as BinaryExpression;
                        // A use qualifies only as the left side of a >=, < or = comparison whose
                        // right side is absent or contains no column. A single other use of the
                        // table's columns leaves all of its comparisons unchanged.
                        if (de != null && (object) de.LeftArgument == obj && (de.RightArgument == null ||
                                                                     de.RightArgument.FindDescendants(typeof (ColumnRef)).Length <= 0))
                        {
                            List<FilterOperator> list2 = new List<FilterOperator>();
                            list2.Add(FilterOperator.GreaterOrEqual);
                            list2.Add(FilterOperator.Less);
                            list2.Add(FilterOperator.Equal);
                            if (list2.Contains(de.Type))
                            {
                                continue;
                            }
                        }
                        flag = false;
                    }
                    if (flag)
                    {
                        foreach (ColumnRef obj2 in value)
                        {
                            // Each comparison becomes `NewId IN (SELECT NewId FROM GetString0
                            // WHERE Or(comparison) AND date condition)`, so the time window also
                            // applies inside the subquery. ReadQuery undoes this shape on load.
                            SqlCondition df = new BinaryCondition(SortOrder.Or, (SqlCondition) obj2.ParentNode.Clone());
                            df = QueryFactory.AndConditions(df, (SqlCondition) pqcObj.Clone());
                            BinaryExpression arg = new BinaryExpression(FilterOperator.In, new DateFunctionNode(ExpressionKind.NewId), new SelectStatement(new SelectColumnCollection(new[]
                                                                                            {
                                                                                                new SelectColumn(
                                                                                                    new DateFunctionNode(ExpressionKind.NewId))
                                                                                            }),
                                                                                  new DerivedTable(StringTable.GetString0()),
                                                                                  df));
                            obj2.ParentNode.ParentNode.ReplaceChild(obj2.ParentNode, arg);
                        }
                    }
                }
            }
        }

        private Dictionary<string, IList<ColumnRef>> CollectTimeColumns(SqlNode i)
        {
            // A null clause yields an empty map. Only columns of table StringTable.GetString0()
            // whose catalog definition names a table that IsNotSingle are collected, grouped under
            // that table's name.
            Dictionary<string, IList<ColumnRef>> dictionary = new Dictionary<string, IList<ColumnRef>>();
            if (i != null)
            {
                foreach (SqlNode node in i.FindDescendants(typeof (ColumnRef), true))
                {
                    ColumnRef nda = (ColumnRef) node;
                    if (Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0()).GetColumns().ContainsKey(nda.ColumnName))
                    {
                        App.Catalog.ColumnDefinition nfq2 = Singleton<MetadataSchema>.GetInstance().Find(StringTable.GetString0()).GetColumns().Find(nda.ColumnName);
                        if (!string.IsNullOrEmpty(nfq2.Table) && Singleton<MetadataSchema>.GetInstance().GetTables().Find(nfq2.Table).IsNotSingle())
                        {
                            IList<ColumnRef> list;
                            if (!dictionary.TryGetValue(nfq2.Table, out list))
                            {
                                list = new List<ColumnRef>();
                                dictionary.Add(nfq2.Table, list);
                            }
                            list.Add(nda);
                        }
                    }
                }
            }
            return dictionary;
        }

        private void OnRevertClick(object i, EventArgs j)
        {
            // The rows are cleared before the refresh. ReadQuery reruns only when the refresh
            // throws, after the error has been shown.
            this.columnTree.ClearRows();
            try
            {
                base.D().Refresh(base.C);
            }
            catch (Exception e)
            {
                if (typeof (DbException).IsAssignableFrom(e.GetType()))
                {
                    ErrorDialog.ShowErrorWithSource(e, AppBootstrap.FormatText(StringTable.GetString334(), new object[0]), this);
                }
                else
                {
                    ErrorDialog.ShowFatalError(e, false, this);
                }
                this.ReadQuery();
            }
        }

        private void OnTimeOptionChanged(object i, EventArgs j)
        {
            this.UpdateTimeControls();
        }

        private void OnSelectClick(object i, EventArgs j)
        {
            base.C.HasValue(StringTable.GetString11());
            base.D().Select(base.C);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only this exact key combination toggles the hidden SQL box. The key is still passed
            // to the base class, so normal handling continues.
            if (keyData == (Keys.LButton | Keys.ShiftKey | Keys.F17 | Keys.Shift | Keys.Control))
            {
                this.sqlTextBox.Visible = !this.sqlTextBox.Visible;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OnSplitMouseLeave(object i, EventArgs j)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void OnAddFieldCheckedChanged(object i, EventArgs j)
        {
            // Also sets isDirty when called directly from ReadQuery, which is why LoadData clears
            // the flag afterwards.
            this.fieldAliasLayout.Enabled = this.addFieldCheckBox.Checked;
            this.isDirty = true;
        }

        private void OnModeChanged(object i, EventArgs j)
        {
            // Relies on the check buttons and tab pages sharing the same order.
            this.tabControl.SelectedTab = this.tabControl.TabPages[((KryptonCheckSet) i).CheckedIndex];
        }

        private void OnFieldAliasChanged(object i, EventArgs j)
        {
            this.isDirty = true;
        }

        protected override void Dispose(bool disposing)
        {
            // The component container owns the tab control and the check set, so disposing it
            // frees those as well.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The WHERE grid's value list comes from the column tree's source table. The HAVING lookup
        /// below does the same.
        /// </summary>
        private IEnumerable<ConstantValue> GetWhereValues(string i)
        {
            return QueryDistinctValues(this.columnTree.Table.GetSourceTableName(), i);
        }

        private IEnumerable<ConstantValue> GetHavingValues(string i)
        {
            return QueryDistinctValues(this.columnTree.Table.GetSourceTableName(), i);
        }
    }
}
