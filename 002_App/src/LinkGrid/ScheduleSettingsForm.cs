/*
 * Edits a ScheduleSettings object in a modal dialog. The caller assigns Schedule, and Form_Load
 * copies its days, time, ad hoc flag and scan group ids into the controls. OK_Button_Click writes
 * the control state back into the same object and returns DialogResult.OK, while Cancel leaves it
 * untouched. Scan groups come from the ScanGroupRegistry singleton and are shown through sgList. A
 * Guid.Empty entry in ScanGroupIds stands for all scan groups rather than for one listed group.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using b;
using Sql;
using App.Filtering;
using App.Storage.Xml;
using ComponentFactory.Krypton.Toolkit;
using Renlaza.FXWF;
using Reporting;
using ScanGroups;

namespace App.LinkGrid
{
    public class ScheduleSettingsForm : Form
    {
        /// <summary>
        /// Holds one item per registered scan group. The grid binds to this list, so checkbox edits
        /// land in each item's Enabled flag, which OK reads back.
        /// </summary>
        private List<ScanGroupItem> sgList;
        /// <summary>
        /// Indexed by the numeric DayOfWeek value, from Sunday = 0 to Saturday = 6. Sunday comes
        /// first here even though the panel shows Monday first, because Load and OK cast the index
        /// straight to DayOfWeek.
        /// </summary>
        private KryptonCheckBox[] daysOfWeek;
        /// <summary>
        /// Must be assigned before the form loads, because Form_Load and OK_Button_Click read and
        /// change this object in place.
        /// </summary>
        public ScheduleSettings Schedule { get; set; }
        #region Designer Generated

        private System.ComponentModel.IContainer components = null;
        internal KryptonCheckBox weekdaySunday { get; set; }
        internal KryptonCheckBox weekdaySaturday { get; set; }
        internal KryptonCheckBox weekdayFriday { get; set; }
        internal KryptonCheckBox weekdayThursday { get; set; }
        internal KryptonCheckBox weekdayWednesday { get; set; }
        internal KryptonCheckBox weekdayTuesday { get; set; }
        internal KryptonCheckBox weekdayMonday { get; set; }
        internal KryptonLabel Label1 { get; set; }
        internal KryptonLabel Label2 { get; set; }
        internal KryptonPanel KryptonPanel1 { get; set; }
        internal KryptonPanel KryptonPanel2 { get; set; }
        internal BufferedTableLayoutPanel tlpMain { get; set; }
        internal KryptonButton btnOk { get; set; }
        internal KryptonButton btnCancel { get; set; }
        internal BufferedTableLayoutPanel tlpCentral { get; set; }
        internal KryptonHeaderGroup hgStatusCheck { get; set; }
        internal ButtonSpecHeaderGroup btnCollapseStatusCheck { get; set; }
        internal BufferedTableLayoutPanel tlpStatusCheck { get; set; }
        internal KryptonHeaderGroup hgSchedule { get; set; }
        internal ButtonSpecHeaderGroup btnCollapseSchedule { get; set; }
        internal BufferedTableLayoutPanel tlpSchedule { get; set; }
        internal DoubleBufferedFlowPanel tlpDaysOfWeek { get; set; }
        internal KryptonCheckBox chkTime { get; set; }
        internal KryptonLabel lblTime { get; set; }
        internal KryptonPanel pnlBottom { get; set; }
        internal BufferedTableLayoutPanel tlpButtons { get; set; }
        internal KryptonHeaderGroup hgScanGroups { get; set; }
        internal ButtonSpecHeaderGroup btnCollapseScanGroups { get; set; }
        internal BufferedTableLayoutPanel tlpScanGroups { get; set; }
        internal KryptonRadioButton chkAllScanGroups { get; set; }
        internal KryptonRadioButton chkOnlySelected { get; set; }
        internal KryptonDataGridView dgSGroups { get; set; }
        internal KryptonDataGridViewCheckBoxColumn colSelected { get; set; }
        internal KryptonDataGridViewTextBoxColumn colCheckNow { get; set; }
        internal KryptonCheckBox cbxAdHoc { get; set; }
        internal KryptonGroup schedayOfWeek { get; set; }
        internal KryptonDateTimePicker inputTimeDatePicker { get; set; }

        #endregion

        public ScheduleSettingsForm()
        {
            // This call is required by the designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call.
            daysOfWeek = new []
            {
                weekdaySunday,
                weekdayMonday,
                weekdayTuesday,
                weekdayWednesday,
                weekdayThursday,
                weekdayFriday,
                weekdaySaturday
            };
            ((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);

            // Initialize
            dgSGroups.AutoGenerateColumns = false;
            sgList = new List<ScanGroupItem>();
            dgSGroups.Columns[0].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            foreach (DataGridViewColumn col in dgSGroups.Columns)
            {
                // Replaces each column's designer key with the ScanGroupItem member name found
                // through MemberKeyAttribute, so binding targets that member.
                col.DataPropertyName = MemberKeyAttribute.FindMemberName(typeof(ScanGroupItem), col.DataPropertyName);
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            foreach (var sg in Singleton<ScanGroupRegistry>.GetInstance())
            {
                var row = new ScanGroupItem();
                // Pre-checks groups already in the schedule. When only Guid.Empty is stored, no
                // row starts checked.
                row.Enabled = Schedule.ScanGroupIds.Contains(sg.Id);
                row.ScanGroup = sg;
                sgList.Add(row);
            }
            dgSGroups.DataSource = sgList;

            for (var i = 0; i < 7; i++)
            {
                daysOfWeek[i].Checked = Schedule.DaysOfWeek.Contains((DayOfWeek) i);
            }

            // The picker needs a full DateTime, so the span is added to a fixed date: 14:30
            // becomes 1970-01-01 14:30. A span of a day or more rolls into the date, and only its
            // clock part shows.
            var dt = new DateTime(1970, 01, 01);
            dt = dt.Add(Schedule.TimeOfDay);
            inputTimeDatePicker.Value = dt;

            cbxAdHoc.Checked = Schedule.AdHoc;
            chkTime.Checked = Schedule.UseTime;
            // The two assignments keep exactly one radio button set. The grid is editable only for
            // the selected-groups choice.
            chkAllScanGroups.Checked = Schedule.ScanGroupIds.Contains(Guid.Empty);
            chkOnlySelected.Checked = !Schedule.ScanGroupIds.Contains(Guid.Empty);
            dgSGroups.Enabled = chkOnlySelected.Checked;
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            Schedule.DaysOfWeek.Clear();
            for (var i = 0; i < 7; i++)
            {
                if (daysOfWeek[i].Checked)
                {
                    Schedule.DaysOfWeek.Add((DayOfWeek) i);
                }
            }
            // Only hours, minutes and seconds are read back, so the picker's date part and
            // milliseconds are dropped.
            Schedule.TimeOfDay = new TimeSpan(inputTimeDatePicker.Value.Hour, inputTimeDatePicker.Value.Minute,
                inputTimeDatePicker.Value.Second);
            Schedule.AdHoc = cbxAdHoc.Checked;
            // Cleared before the refill so the list holds only the new choice, never a mix of
            // Guid.Empty and group ids.
            Schedule.ScanGroupIds.Clear();

            if (chkAllScanGroups.Checked)
            {
                Schedule.ScanGroupIds.Add(Guid.Empty);
            }
            else
            {
                foreach (var sg in sgList)
                {
                    if (sg.Enabled)
                    {
                        Schedule.ScanGroupIds.Add(sg.ScanGroup.Id);
                    }
                }
            }
            // chkTime is hidden in the layout, so the value loaded from UseTime is written back
            // unchanged by the user.
            Schedule.UseTime = chkTime.Checked;

            // Setting DialogResult on a modal form closes it and hands OK to the caller.
            DialogResult = DialogResult.OK;
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            // btnCancel also carries DialogResult.Cancel, and CancelButton maps Escape to it.
            // Schedule is not touched on this path.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Both radio buttons' Click events call this handler, so choosing either one updates
        /// whether the grid can be edited.
        /// </summary>
        private void chkOnlySelected_Click(object sender, EventArgs e)
        {
            dgSGroups.Enabled = chkOnlySelected.Checked;        
        }

        private void dgSGroups_SelectionChanged(object sender, EventArgs e)
        {
            // Clearing every selection stops rows from highlighting, while the checkbox column
            // still takes clicks.
            dgSGroups.ClearSelection();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires Load, both buttons, both radio buttons and the grid's
        /// SelectionChanged to the handlers above. The constructor's array and column setup depends
        /// on this running first.
        /// </summary>
        private void InitializeComponent()
        {
            var dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            hgStatusCheck = new KryptonHeaderGroup();
            btnCollapseStatusCheck = new ButtonSpecHeaderGroup();
            Label2 = new KryptonLabel();
            btnOk = new KryptonButton();
            btnCancel = new KryptonButton();
            tlpMain = new BufferedTableLayoutPanel();
            KryptonPanel1 = new KryptonPanel();
            tlpCentral = new BufferedTableLayoutPanel();
            hgSchedule = new KryptonHeaderGroup();
            btnCollapseSchedule = new ButtonSpecHeaderGroup();
            tlpSchedule = new BufferedTableLayoutPanel();
            tlpDaysOfWeek = new DoubleBufferedFlowPanel();
            weekdayMonday = new KryptonCheckBox();
            weekdayTuesday = new KryptonCheckBox();
            weekdayWednesday = new KryptonCheckBox();
            weekdayThursday = new KryptonCheckBox();
            weekdayFriday = new KryptonCheckBox();
            weekdaySaturday = new KryptonCheckBox();
            weekdaySunday = new KryptonCheckBox();
            lblTime = new KryptonLabel();
            hgScanGroups = new KryptonHeaderGroup();
            btnCollapseScanGroups = new ButtonSpecHeaderGroup();
            tlpScanGroups = new BufferedTableLayoutPanel();
            cbxAdHoc = new KryptonCheckBox();
            chkAllScanGroups = new KryptonRadioButton();
            chkOnlySelected = new KryptonRadioButton();
            chkTime = new KryptonCheckBox();
            schedayOfWeek = new KryptonGroup();
            dgSGroups = new KryptonDataGridView();
            colSelected = new KryptonDataGridViewCheckBoxColumn();
            colCheckNow = new KryptonDataGridViewTextBoxColumn();
            KryptonPanel2 = new KryptonPanel();
            pnlBottom = new KryptonPanel();
            tlpButtons = new BufferedTableLayoutPanel();
            tlpStatusCheck = new BufferedTableLayoutPanel();
            Label1 = new KryptonLabel();
            inputTimeDatePicker = new KryptonDateTimePicker();
            ((System.ComponentModel.ISupportInitialize)hgStatusCheck).BeginInit();
            ((System.ComponentModel.ISupportInitialize)hgStatusCheck.Panel).BeginInit();
            hgStatusCheck.SuspendLayout();
            tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)KryptonPanel1).BeginInit();
            KryptonPanel1.SuspendLayout();
            tlpCentral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)hgSchedule).BeginInit();
            ((System.ComponentModel.ISupportInitialize)hgSchedule.Panel).BeginInit();
            hgSchedule.Panel.SuspendLayout();
            hgSchedule.SuspendLayout();
            tlpSchedule.SuspendLayout();
            tlpDaysOfWeek.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)hgScanGroups).BeginInit();
            ((System.ComponentModel.ISupportInitialize)hgScanGroups.Panel).BeginInit();
            hgScanGroups.Panel.SuspendLayout();
            hgScanGroups.SuspendLayout();
            tlpScanGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)schedayOfWeek).BeginInit();
            ((System.ComponentModel.ISupportInitialize)schedayOfWeek.Panel).BeginInit();
            schedayOfWeek.Panel.SuspendLayout();
            schedayOfWeek.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgSGroups).BeginInit();
            ((System.ComponentModel.ISupportInitialize)KryptonPanel2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pnlBottom).BeginInit();
            pnlBottom.SuspendLayout();
            tlpButtons.SuspendLayout();
            tlpStatusCheck.SuspendLayout();
            SuspendLayout();
            // 
            // hgStatusCheck
            // 
            hgStatusCheck.AllowButtonSpecToolTips = true;
            hgStatusCheck.AutoSize = true;
            hgStatusCheck.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { btnCollapseStatusCheck });
            hgStatusCheck.CollapseTarget = HeaderGroupCollapsedTarget.CollapsedToPrimary;
            hgStatusCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            hgStatusCheck.GroupBackStyle = PaletteBackStyle.ControlClient;
            hgStatusCheck.GroupBorderStyle = PaletteBorderStyle.ControlClient;
            hgStatusCheck.HeaderStylePrimary = HeaderStyle.Secondary;
            hgStatusCheck.HeaderStyleSecondary = HeaderStyle.Secondary;
            hgStatusCheck.HeaderVisibleSecondary = false;
            hgStatusCheck.Location = new System.Drawing.Point(10, 54);
            hgStatusCheck.Margin = new System.Windows.Forms.Padding(10, 23, 10, 0);
            hgStatusCheck.Name = StringTable.GetString751();
            hgStatusCheck.PaletteMode = PaletteMode.Global;
            hgStatusCheck.Size = new System.Drawing.Size(150, 150);
            hgStatusCheck.TabIndex = 0;
            hgStatusCheck.Text = StringTable.GetString1142();
            hgStatusCheck.ValuesPrimary.Description = StringTable.GetString16();
            hgStatusCheck.ValuesPrimary.Heading = StringTable.GetString1142();
            hgStatusCheck.ValuesPrimary.Image = null;
            hgStatusCheck.ValuesSecondary.Description = StringTable.GetString16();
            hgStatusCheck.ValuesSecondary.Heading = StringTable.GetString106();
            hgStatusCheck.ValuesSecondary.Image = null;
            // 
            // btnCollapseStatusCheck
            // 
            btnCollapseStatusCheck.Edge = PaletteRelativeEdgeAlign.Inherit;
            btnCollapseStatusCheck.ExtraText = StringTable.GetString16();
            btnCollapseStatusCheck.Image = null;
            btnCollapseStatusCheck.Orientation = PaletteButtonOrientation.Inherit;
            btnCollapseStatusCheck.Text = StringTable.GetString16();
            btnCollapseStatusCheck.Type = PaletteButtonSpecStyle.ArrowUp;
            btnCollapseStatusCheck.UniqueName = StringTable.GetString107();
            // 
            // Label2
            // 
            Label2.LabelStyle = LabelStyle.NormalControl;
            Label2.Location = new System.Drawing.Point(91, 8);
            Label2.Name = StringTable.GetString755();
            Label2.PaletteMode = PaletteMode.Global;
            Label2.Size = new System.Drawing.Size(15, 20);
            Label2.TabIndex = 32;
            Label2.Text = StringTable.GetString280();
            Label2.Values.ExtraText = StringTable.GetString16();
            Label2.Values.Image = null;
            Label2.Values.Text = StringTable.GetString280();
            // 
            // btnOk
            // 
            btnOk.AutoSize = true;
            btnOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            btnOk.ButtonStyle = ButtonStyle.Standalone;
            btnOk.Location = new System.Drawing.Point(303, 3);
            btnOk.MinimumSize = new System.Drawing.Size(80, 24);
            btnOk.Name = StringTable.GetString78();
            btnOk.PaletteMode = PaletteMode.Global;
            btnOk.Size = new System.Drawing.Size(80, 24);
            btnOk.TabIndex = 0;
            btnOk.Text = StringTable.GetString23();
            btnOk.Values.ExtraText = StringTable.GetString16();
            btnOk.Values.Image = null;
            btnOk.Values.ImageStates.ImageCheckedNormal = null;
            btnOk.Values.ImageStates.ImageCheckedPressed = null;
            btnOk.Values.ImageStates.ImageCheckedTracking = null;
            btnOk.Values.Text = StringTable.GetString23();
            btnOk.Click += OK_Button_Click;
            // 
            // btnCancel
            // 
            btnCancel.ButtonStyle = ButtonStyle.Standalone;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(389, 3);
            btnCancel.MinimumSize = new System.Drawing.Size(80, 24);
            btnCancel.Name = StringTable.GetString79();
            btnCancel.PaletteMode = PaletteMode.Global;
            btnCancel.Size = new System.Drawing.Size(80, 24);
            btnCancel.TabIndex = 1;
            btnCancel.Text = StringTable.GetString80();
            btnCancel.Values.ExtraText = StringTable.GetString16();
            btnCancel.Values.Image = null;
            btnCancel.Values.ImageStates.ImageCheckedNormal = null;
            btnCancel.Values.ImageStates.ImageCheckedPressed = null;
            btnCancel.Values.ImageStates.ImageCheckedTracking = null;
            btnCancel.Values.Text = StringTable.GetString80();
            btnCancel.Click += Cancel_Button_Click;
            // 
            // tlpMain
            // 
            tlpMain.AutoSize = true;
            tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tlpMain.BackColor = System.Drawing.Color.Transparent;
            tlpMain.ColumnCount = 1;
            tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpMain.Controls.Add(KryptonPanel1, 0, 0);
            tlpMain.Controls.Add(KryptonPanel2, 0, 1);
            tlpMain.Controls.Add(pnlBottom, 0, 2);
            tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpMain.Location = new System.Drawing.Point(0, 0);
            tlpMain.Name = StringTable.GetString70();
            tlpMain.RowCount = 3;
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpMain.Size = new System.Drawing.Size(492, 467);
            tlpMain.TabIndex = 5;
            // 
            // KryptonPanel1
            // 
            KryptonPanel1.AutoSize = true;
            KryptonPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            KryptonPanel1.Controls.Add(tlpCentral);
            KryptonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            KryptonPanel1.Location = new System.Drawing.Point(0, 0);
            KryptonPanel1.Margin = new System.Windows.Forms.Padding(0);
            KryptonPanel1.Name = StringTable.GetString71();
            KryptonPanel1.Padding = new System.Windows.Forms.Padding(10);
            KryptonPanel1.PaletteMode = PaletteMode.Global;
            KryptonPanel1.PanelBackStyle = PaletteBackStyle.ControlCustom1;
            KryptonPanel1.Size = new System.Drawing.Size(492, 415);
            KryptonPanel1.TabIndex = 0;
            // 
            // tlpCentral
            // 
            tlpCentral.AutoSize = true;
            tlpCentral.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tlpCentral.BackColor = System.Drawing.Color.Transparent;
            tlpCentral.ColumnCount = 1;
            tlpCentral.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpCentral.Controls.Add(hgSchedule, 0, 0);
            tlpCentral.Controls.Add(hgScanGroups, 0, 2);
            tlpCentral.Location = new System.Drawing.Point(10, 10);
            tlpCentral.Margin = new System.Windows.Forms.Padding(0);
            tlpCentral.Name = StringTable.GetString49();
            tlpCentral.RowCount = 4;
            tlpCentral.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpCentral.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpCentral.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpCentral.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpCentral.Size = new System.Drawing.Size(472, 396);
            tlpCentral.TabIndex = 1;
            // 
            // hgSchedule
            // 
            hgSchedule.AllowButtonSpecToolTips = true;
            hgSchedule.AutoSize = true;
            hgSchedule.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { btnCollapseSchedule });
            hgSchedule.CollapseTarget = HeaderGroupCollapsedTarget.CollapsedToPrimary;
            hgSchedule.Dock = System.Windows.Forms.DockStyle.Fill;
            hgSchedule.GroupBackStyle = PaletteBackStyle.ControlClient;
            hgSchedule.GroupBorderStyle = PaletteBorderStyle.ControlClient;
            hgSchedule.HeaderStylePrimary = HeaderStyle.Secondary;
            hgSchedule.HeaderStyleSecondary = HeaderStyle.Secondary;
            hgSchedule.HeaderVisibleSecondary = false;
            hgSchedule.Location = new System.Drawing.Point(0, 0);
            hgSchedule.Margin = new System.Windows.Forms.Padding(0);
            hgSchedule.Name = StringTable.GetString1143();
            hgSchedule.PaletteMode = PaletteMode.Global;
            hgSchedule.Panel.Controls.Add(tlpSchedule);
            hgSchedule.Size = new System.Drawing.Size(472, 90);
            hgSchedule.TabIndex = 5;
            hgSchedule.Text = StringTable.GetString1144();
            hgSchedule.ValuesPrimary.Description = StringTable.GetString16();
            hgSchedule.ValuesPrimary.Heading = StringTable.GetString1144();
            hgSchedule.ValuesPrimary.Image = null;
            hgSchedule.ValuesSecondary.Description = StringTable.GetString16();
            hgSchedule.ValuesSecondary.Heading = StringTable.GetString106();
            hgSchedule.ValuesSecondary.Image = null;
            // 
            // btnCollapseSchedule
            // 
            btnCollapseSchedule.Edge = PaletteRelativeEdgeAlign.Inherit;
            btnCollapseSchedule.ExtraText = StringTable.GetString16();
            btnCollapseSchedule.Image = null;
            btnCollapseSchedule.Orientation = PaletteButtonOrientation.Inherit;
            btnCollapseSchedule.Text = StringTable.GetString16();
            btnCollapseSchedule.Type = PaletteButtonSpecStyle.ArrowUp;
            btnCollapseSchedule.UniqueName = StringTable.GetString107();
            btnCollapseSchedule.Visible = false;
            // 
            // tlpSchedule
            // 
            tlpSchedule.AutoSize = true;
            tlpSchedule.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tlpSchedule.BackColor = System.Drawing.Color.Transparent;
            tlpSchedule.ColumnCount = 2;
            tlpSchedule.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpSchedule.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpSchedule.Controls.Add(tlpDaysOfWeek, 0, 0);
            tlpSchedule.Controls.Add(lblTime, 0, 1);
            tlpSchedule.Controls.Add(inputTimeDatePicker, 1, 1);
            tlpSchedule.Location = new System.Drawing.Point(0, 0);
            tlpSchedule.Margin = new System.Windows.Forms.Padding(0);
            tlpSchedule.Name = StringTable.GetString1145();
            tlpSchedule.Padding = new System.Windows.Forms.Padding(5);
            tlpSchedule.RowCount = 2;
            tlpSchedule.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpSchedule.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpSchedule.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpSchedule.Size = new System.Drawing.Size(472, 68);
            tlpSchedule.TabIndex = 3;
            // 
            // tlpDaysOfWeek
            // 
            tlpDaysOfWeek.AutoSize = true;
            tlpDaysOfWeek.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tlpSchedule.SetColumnSpan(tlpDaysOfWeek, 2);
            tlpDaysOfWeek.Controls.Add(weekdayMonday);
            tlpDaysOfWeek.Controls.Add(weekdayTuesday);
            tlpDaysOfWeek.Controls.Add(weekdayWednesday);
            tlpDaysOfWeek.Controls.Add(weekdayThursday);
            tlpDaysOfWeek.Controls.Add(weekdayFriday);
            tlpDaysOfWeek.Controls.Add(weekdaySaturday);
            tlpDaysOfWeek.Controls.Add(weekdaySunday);
            tlpDaysOfWeek.Location = new System.Drawing.Point(8, 8);
            tlpDaysOfWeek.Name = StringTable.GetString1146();
            tlpDaysOfWeek.Size = new System.Drawing.Size(456, 26);
            tlpDaysOfWeek.TabIndex = 1;
            // 
            // weekdayMonday
            // 
            weekdayMonday.LabelStyle = LabelStyle.NormalControl;
            weekdayMonday.Location = new System.Drawing.Point(6, 3);
            weekdayMonday.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            weekdayMonday.Name = StringTable.GetString1147();
            weekdayMonday.PaletteMode = PaletteMode.Global;
            weekdayMonday.Size = new System.Drawing.Size(61, 20);
            weekdayMonday.TabIndex = 0;
            weekdayMonday.Text = StringTable.GetString1148();
            weekdayMonday.Values.ExtraText = StringTable.GetString16();
            weekdayMonday.Values.Image = null;
            weekdayMonday.Values.Text = StringTable.GetString1148();
            // 
            // weekdayTuesday
            // 
            weekdayTuesday.LabelStyle = LabelStyle.NormalControl;
            weekdayTuesday.Location = new System.Drawing.Point(76, 3);
            weekdayTuesday.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            weekdayTuesday.Name = StringTable.GetString1149();
            weekdayTuesday.PaletteMode = PaletteMode.Global;
            weekdayTuesday.Size = new System.Drawing.Size(56, 20);
            weekdayTuesday.TabIndex = 1;
            weekdayTuesday.Text = StringTable.GetString1150();
            weekdayTuesday.Values.ExtraText = StringTable.GetString16();
            weekdayTuesday.Values.Image = null;
            weekdayTuesday.Values.Text = StringTable.GetString1150();
            // 
            // weekdayWednesday
            // 
            weekdayWednesday.LabelStyle = LabelStyle.NormalControl;
            weekdayWednesday.Location = new System.Drawing.Point(141, 3);
            weekdayWednesday.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            weekdayWednesday.Name = StringTable.GetString1151();
            weekdayWednesday.PaletteMode = PaletteMode.Global;
            weekdayWednesday.Size = new System.Drawing.Size(61, 20);
            weekdayWednesday.TabIndex = 2;
            weekdayWednesday.Text = StringTable.GetString1152();
            weekdayWednesday.Values.ExtraText = StringTable.GetString16();
            weekdayWednesday.Values.Image = null;
            weekdayWednesday.Values.Text = StringTable.GetString1152();
            // 
            // weekdayThursday
            // 
            weekdayThursday.LabelStyle = LabelStyle.NormalControl;
            weekdayThursday.Location = new System.Drawing.Point(211, 3);
            weekdayThursday.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            weekdayThursday.Name = StringTable.GetString1153();
            weekdayThursday.PaletteMode = PaletteMode.Global;
            weekdayThursday.Size = new System.Drawing.Size(56, 20);
            weekdayThursday.TabIndex = 3;
            weekdayThursday.Text = StringTable.GetString1154();
            weekdayThursday.Values.ExtraText = StringTable.GetString16();
            weekdayThursday.Values.Image = null;
            weekdayThursday.Values.Text = StringTable.GetString1154();
            // 
            // weekdayFriday
            // 
            weekdayFriday.LabelStyle = LabelStyle.NormalControl;
            weekdayFriday.Location = new System.Drawing.Point(276, 3);
            weekdayFriday.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            weekdayFriday.Name = StringTable.GetString1155();
            weekdayFriday.PaletteMode = PaletteMode.Global;
            weekdayFriday.Size = new System.Drawing.Size(49, 20);
            weekdayFriday.TabIndex = 4;
            weekdayFriday.Text = StringTable.GetString1156();
            weekdayFriday.Values.ExtraText = StringTable.GetString16();
            weekdayFriday.Values.Image = null;
            weekdayFriday.Values.Text = StringTable.GetString1156();
            // 
            // weekdaySaturday
            // 
            weekdaySaturday.LabelStyle = LabelStyle.NormalControl;
            weekdaySaturday.Location = new System.Drawing.Point(334, 3);
            weekdaySaturday.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            weekdaySaturday.Name = StringTable.GetString1157();
            weekdaySaturday.PaletteMode = PaletteMode.Global;
            weekdaySaturday.Size = new System.Drawing.Size(53, 20);
            weekdaySaturday.TabIndex = 5;
            weekdaySaturday.Text = StringTable.GetString1158();
            weekdaySaturday.Values.ExtraText = StringTable.GetString16();
            weekdaySaturday.Values.Image = null;
            weekdaySaturday.Values.Text = StringTable.GetString1158();
            // 
            // weekdaySunday
            // 
            weekdaySunday.LabelStyle = LabelStyle.NormalControl;
            weekdaySunday.Location = new System.Drawing.Point(396, 3);
            weekdaySunday.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            weekdaySunday.Name = StringTable.GetString1159();
            weekdaySunday.PaletteMode = PaletteMode.Global;
            weekdaySunday.Size = new System.Drawing.Size(57, 20);
            weekdaySunday.TabIndex = 6;
            weekdaySunday.Text = StringTable.GetString1160();
            weekdaySunday.Values.ExtraText = StringTable.GetString16();
            weekdaySunday.Values.Image = null;
            weekdaySunday.Values.Text = StringTable.GetString1160();
            // 
            // lblTime
            // 
            lblTime.LabelStyle = LabelStyle.NormalControl;
            lblTime.Location = new System.Drawing.Point(8, 40);
            lblTime.Name = StringTable.GetString1161();
            lblTime.PaletteMode = PaletteMode.Global;
            lblTime.Size = new System.Drawing.Size(91, 20);
            lblTime.TabIndex = 0;
            lblTime.Text = StringTable.GetString1162();
            lblTime.Values.ExtraText = StringTable.GetString16();
            lblTime.Values.Image = null;
            lblTime.Values.Text = StringTable.GetString1162();
            // 
            // hgScanGroups
            // 
            hgScanGroups.AllowButtonSpecToolTips = true;
            hgScanGroups.AutoSize = true;
            hgScanGroups.ButtonSpecs.AddRange(new ButtonSpecHeaderGroup[] { btnCollapseScanGroups });
            hgScanGroups.CollapseTarget = HeaderGroupCollapsedTarget.CollapsedToPrimary;
            hgScanGroups.Dock = System.Windows.Forms.DockStyle.Top;
            hgScanGroups.GroupBackStyle = PaletteBackStyle.ControlClient;
            hgScanGroups.GroupBorderStyle = PaletteBorderStyle.ControlClient;
            hgScanGroups.HeaderStylePrimary = HeaderStyle.Secondary;
            hgScanGroups.HeaderStyleSecondary = HeaderStyle.Secondary;
            hgScanGroups.HeaderVisibleSecondary = false;
            hgScanGroups.Location = new System.Drawing.Point(0, 105);
            hgScanGroups.Margin = new System.Windows.Forms.Padding(0, 15, 0, 0);
            hgScanGroups.Name = StringTable.GetString1163();
            hgScanGroups.PaletteMode = PaletteMode.Global;
            hgScanGroups.Panel.Controls.Add(tlpScanGroups);
            hgScanGroups.Size = new System.Drawing.Size(472, 291);
            hgScanGroups.TabIndex = 6;
            hgScanGroups.Text = StringTable.GetString1139();
            hgScanGroups.ValuesPrimary.Description = StringTable.GetString16();
            hgScanGroups.ValuesPrimary.Heading = StringTable.GetString1139();
            hgScanGroups.ValuesPrimary.Image = null;
            hgScanGroups.ValuesSecondary.Description = StringTable.GetString16();
            hgScanGroups.ValuesSecondary.Heading = StringTable.GetString106();
            hgScanGroups.ValuesSecondary.Image = null;
            // 
            // btnCollapseScanGroups
            // 
            btnCollapseScanGroups.Edge = PaletteRelativeEdgeAlign.Inherit;
            btnCollapseScanGroups.ExtraText = StringTable.GetString16();
            btnCollapseScanGroups.Image = null;
            btnCollapseScanGroups.Orientation = PaletteButtonOrientation.Inherit;
            btnCollapseScanGroups.Text = StringTable.GetString16();
            btnCollapseScanGroups.Type = PaletteButtonSpecStyle.ArrowUp;
            btnCollapseScanGroups.UniqueName = StringTable.GetString107();
            btnCollapseScanGroups.Visible = false;
            // 
            // tlpScanGroups
            // 
            tlpScanGroups.AutoSize = true;
            tlpScanGroups.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tlpScanGroups.BackColor = System.Drawing.Color.Transparent;
            tlpScanGroups.ColumnCount = 4;
            tlpScanGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tlpScanGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpScanGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpScanGroups.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            tlpScanGroups.Controls.Add(cbxAdHoc, 0, 0);
            tlpScanGroups.Controls.Add(chkAllScanGroups, 1, 1);
            tlpScanGroups.Controls.Add(chkOnlySelected, 1, 2);
            tlpScanGroups.Controls.Add(chkTime, 0, 4);
            tlpScanGroups.Controls.Add(schedayOfWeek, 2, 3);
            tlpScanGroups.Location = new System.Drawing.Point(0, 0);
            tlpScanGroups.Margin = new System.Windows.Forms.Padding(0);
            tlpScanGroups.Name = StringTable.GetString1164();
            tlpScanGroups.RowCount = 6;
            tlpScanGroups.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpScanGroups.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpScanGroups.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpScanGroups.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            tlpScanGroups.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpScanGroups.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            tlpScanGroups.Size = new System.Drawing.Size(366, 269);
            tlpScanGroups.TabIndex = 5;
            // 
            // cbxAdHoc
            // 
            tlpScanGroups.SetColumnSpan(cbxAdHoc, 3);
            cbxAdHoc.LabelStyle = LabelStyle.NormalControl;
            cbxAdHoc.Location = new System.Drawing.Point(6, 3);
            cbxAdHoc.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            cbxAdHoc.Name = StringTable.GetString1165();
            cbxAdHoc.PaletteMode = PaletteMode.Global;
            cbxAdHoc.Size = new System.Drawing.Size(62, 20);
            cbxAdHoc.TabIndex = 0;
            cbxAdHoc.Text = StringTable.GetString1166();
            cbxAdHoc.Values.ExtraText = StringTable.GetString16();
            cbxAdHoc.Values.Image = null;
            cbxAdHoc.Values.Text = StringTable.GetString1166();
            // 
            // chkAllScanGroups
            // 
            tlpScanGroups.SetColumnSpan(chkAllScanGroups, 2);
            chkAllScanGroups.LabelStyle = LabelStyle.NormalControl;
            chkAllScanGroups.Location = new System.Drawing.Point(28, 29);
            chkAllScanGroups.Name = StringTable.GetString1167();
            chkAllScanGroups.PaletteMode = PaletteMode.Global;
            chkAllScanGroups.Size = new System.Drawing.Size(121, 20);
            chkAllScanGroups.TabIndex = 1;
            chkAllScanGroups.Text = StringTable.GetString1168();
            chkAllScanGroups.Values.ExtraText = StringTable.GetString16();
            chkAllScanGroups.Values.Image = null;
            chkAllScanGroups.Values.Text = StringTable.GetString1168();
            chkAllScanGroups.Click += chkOnlySelected_Click;
            // 
            // chkOnlySelected
            // 
            tlpScanGroups.SetColumnSpan(chkOnlySelected, 2);
            chkOnlySelected.LabelStyle = LabelStyle.NormalControl;
            chkOnlySelected.Location = new System.Drawing.Point(28, 55);
            chkOnlySelected.Name = StringTable.GetString1169();
            chkOnlySelected.PaletteMode = PaletteMode.Global;
            chkOnlySelected.Size = new System.Drawing.Size(148, 20);
            chkOnlySelected.TabIndex = 2;
            chkOnlySelected.Text = StringTable.GetString1170();
            chkOnlySelected.Values.ExtraText = StringTable.GetString16();
            chkOnlySelected.Values.Image = null;
            chkOnlySelected.Values.Text = StringTable.GetString1170();
            chkOnlySelected.Click += chkOnlySelected_Click;
            // 
            // chkTime
            // 
            tlpScanGroups.SetColumnSpan(chkTime, 3);
            chkTime.LabelStyle = LabelStyle.NormalControl;
            chkTime.Location = new System.Drawing.Point(6, 231);
            chkTime.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            chkTime.Name = StringTable.GetString1171();
            chkTime.PaletteMode = PaletteMode.Global;
            chkTime.Size = new System.Drawing.Size(112, 20);
            chkTime.TabIndex = 4;
            chkTime.Text = StringTable.GetString1130();
            chkTime.Values.ExtraText = StringTable.GetString16();
            chkTime.Values.Image = null;
            chkTime.Values.Text = StringTable.GetString1130();
            chkTime.Visible = false;
            // 
            // schedayOfWeek
            // 
            schedayOfWeek.AutoSize = true;
            schedayOfWeek.GroupBackStyle = PaletteBackStyle.ControlClient;
            schedayOfWeek.GroupBorderStyle = PaletteBorderStyle.InputControlStandalone;
            schedayOfWeek.Location = new System.Drawing.Point(48, 81);
            schedayOfWeek.Name = StringTable.GetString188();
            schedayOfWeek.PaletteMode = PaletteMode.Global;
            schedayOfWeek.Panel.Controls.Add(dgSGroups);
            schedayOfWeek.Size = new System.Drawing.Size(300, 144);
            schedayOfWeek.TabIndex = 5;
            // 
            // dgSGroups
            // 
            dgSGroups.AllowUserToAddRows = false;
            dgSGroups.AllowUserToDeleteRows = false;
            dgSGroups.AllowUserToResizeColumns = false;
            dgSGroups.AllowUserToResizeRows = false;
            dgSGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { colSelected, colCheckNow });
            dgSGroups.GridStyles.Style = DataGridViewStyle.List;
            dgSGroups.GridStyles.StyleBackground = PaletteBackStyle.GridBackgroundList;
            dgSGroups.GridStyles.StyleColumn = GridStyle.List;
            dgSGroups.GridStyles.StyleDataCells = GridStyle.List;
            dgSGroups.GridStyles.StyleRow = GridStyle.List;
            dgSGroups.HideOuterBorders = true;
            dgSGroups.Location = new System.Drawing.Point(0, 0);
            dgSGroups.Margin = new System.Windows.Forms.Padding(0);
            dgSGroups.MultiSelect = false;
            dgSGroups.Name = StringTable.GetString1075();
            dgSGroups.PaletteMode = PaletteMode.Global;
            dgSGroups.RowHeadersVisible = false;
            dgSGroups.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            dgSGroups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dgSGroups.Size = new System.Drawing.Size(298, 144);
            dgSGroups.StateCommon.BackStyle = PaletteBackStyle.GridBackgroundList;
            dgSGroups.TabIndex = 3;
            dgSGroups.SelectionChanged += dgSGroups_SelectionChanged;
            // 
            // colSelected
            // 
            colSelected.DataPropertyName = StringTable.GetString1172();
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.NullValue = false;
            colSelected.DefaultCellStyle = dataGridViewCellStyle1;
            colSelected.FalseValue = null;
            colSelected.HeaderText = StringTable.GetString1173();
            colSelected.IndeterminateValue = null;
            colSelected.Name = StringTable.GetString1174();
            colSelected.TrueValue = null;
            colSelected.Width = 25;
            // 
            // colCheckNow
            // 
            colCheckNow.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            colCheckNow.DataPropertyName = StringTable.GetString193();
            colCheckNow.HeaderText = StringTable.GetString959();
            colCheckNow.Name = StringTable.GetString195();
            colCheckNow.ReadOnly = true;
            colCheckNow.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            colCheckNow.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // KryptonPanel2
            // 
            KryptonPanel2.AutoSize = true;
            KryptonPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            KryptonPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            KryptonPanel2.Location = new System.Drawing.Point(0, 415);
            KryptonPanel2.Margin = new System.Windows.Forms.Padding(0);
            KryptonPanel2.Name = StringTable.GetString75();
            KryptonPanel2.PaletteMode = PaletteMode.Global;
            KryptonPanel2.PanelBackStyle = PaletteBackStyle.SeparatorCustom1;
            KryptonPanel2.Size = new System.Drawing.Size(492, 2);
            KryptonPanel2.TabIndex = 1;
            // 
            // pnlBottom
            // 
            pnlBottom.AutoSize = true;
            pnlBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            pnlBottom.Controls.Add(tlpButtons);
            pnlBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlBottom.Location = new System.Drawing.Point(0, 417);
            pnlBottom.Margin = new System.Windows.Forms.Padding(0);
            pnlBottom.Name = StringTable.GetString76();
            pnlBottom.Padding = new System.Windows.Forms.Padding(10);
            pnlBottom.PaletteMode = PaletteMode.Global;
            pnlBottom.PanelBackStyle = PaletteBackStyle.PanelCustom1;
            pnlBottom.Size = new System.Drawing.Size(492, 50);
            pnlBottom.TabIndex = 2;
            // 
            // tlpButtons
            // 
            tlpButtons.AutoSize = true;
            tlpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tlpButtons.BackColor = System.Drawing.Color.Transparent;
            tlpButtons.ColumnCount = 3;
            tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpButtons.Controls.Add(btnOk, 1, 0);
            tlpButtons.Controls.Add(btnCancel, 2, 0);
            tlpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            tlpButtons.Location = new System.Drawing.Point(10, 10);
            tlpButtons.Margin = new System.Windows.Forms.Padding(0);
            tlpButtons.Name = StringTable.GetString77();
            tlpButtons.RowCount = 1;
            tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tlpButtons.Size = new System.Drawing.Size(472, 30);
            tlpButtons.TabIndex = 0;
            // 
            // tlpStatusCheck
            // 
            tlpStatusCheck.AutoSize = true;
            tlpStatusCheck.BackColor = System.Drawing.Color.Transparent;
            tlpStatusCheck.ColumnCount = 2;
            tlpStatusCheck.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpStatusCheck.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tlpStatusCheck.Controls.Add(Label1, 0, 0);
            tlpStatusCheck.Location = new System.Drawing.Point(0, 0);
            tlpStatusCheck.Name = StringTable.GetString753();
            tlpStatusCheck.RowCount = 1;
            tlpStatusCheck.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tlpStatusCheck.Size = new System.Drawing.Size(200, 100);
            tlpStatusCheck.TabIndex = 0;
            // 
            // Label1
            // 
            Label1.LabelStyle = LabelStyle.NormalControl;
            Label1.Location = new System.Drawing.Point(3, 3);
            Label1.Name = StringTable.GetString129();
            Label1.PaletteMode = PaletteMode.Global;
            Label1.Size = new System.Drawing.Size(76, 20);
            Label1.TabIndex = 32;
            Label1.Text = StringTable.GetString754();
            Label1.Values.ExtraText = StringTable.GetString16();
            Label1.Values.Image = null;
            Label1.Values.Text = StringTable.GetString754();
            // 
            // inputTimeDatePicker
            // 
            inputTimeDatePicker.Anchor = System.Windows.Forms.AnchorStyles.Left;
            inputTimeDatePicker.CalendarDayOfWeekStyle = ButtonStyle.CalendarDay;
            inputTimeDatePicker.CalendarDayStyle = ButtonStyle.CalendarDay;
            inputTimeDatePicker.CalendarHeaderStyle = HeaderStyle.Calendar;
            inputTimeDatePicker.CalendarTodayDate = new System.DateTime(2009, 3, 31, 0, 0, 0, 0);
            inputTimeDatePicker.CalendarTodayText = StringTable.GetString422();
            inputTimeDatePicker.DropButtonStyle = ButtonStyle.InputControl;
            inputTimeDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            inputTimeDatePicker.InputControlStyle = InputControlStyle.Standalone;
            inputTimeDatePicker.Location = new System.Drawing.Point(102, 39);
            inputTimeDatePicker.Margin = new System.Windows.Forms.Padding(0);
            inputTimeDatePicker.Name = StringTable.GetString1175();
            inputTimeDatePicker.ShowUpDown = true;
            inputTimeDatePicker.Size = new System.Drawing.Size(78, 21);
            inputTimeDatePicker.TabIndex = 1;
            inputTimeDatePicker.UpDownButtonStyle = ButtonStyle.InputControl;
            // 
            // ScheduleSettingsForm
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BackColor = System.Drawing.SystemColors.Window;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(492, 467);
            Controls.Add(tlpMain);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.GetString1176();
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = StringTable.GetString1177();
            Load += Form_Load;
            ((System.ComponentModel.ISupportInitialize)hgStatusCheck.Panel).EndInit();
            ((System.ComponentModel.ISupportInitialize)hgStatusCheck).EndInit();
            hgStatusCheck.ResumeLayout(false);
            tlpMain.ResumeLayout(false);
            tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)KryptonPanel1).EndInit();
            KryptonPanel1.ResumeLayout(false);
            KryptonPanel1.PerformLayout();
            tlpCentral.ResumeLayout(false);
            tlpCentral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)hgSchedule.Panel).EndInit();
            hgSchedule.Panel.ResumeLayout(false);
            hgSchedule.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)hgSchedule).EndInit();
            hgSchedule.ResumeLayout(false);
            tlpSchedule.ResumeLayout(false);
            tlpSchedule.PerformLayout();
            tlpDaysOfWeek.ResumeLayout(false);
            tlpDaysOfWeek.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)hgScanGroups.Panel).EndInit();
            hgScanGroups.Panel.ResumeLayout(false);
            hgScanGroups.Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)hgScanGroups).EndInit();
            hgScanGroups.ResumeLayout(false);
            tlpScanGroups.ResumeLayout(false);
            tlpScanGroups.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)schedayOfWeek.Panel).EndInit();
            schedayOfWeek.Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)schedayOfWeek).EndInit();
            schedayOfWeek.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgSGroups).EndInit();
            ((System.ComponentModel.ISupportInitialize)KryptonPanel2).EndInit();
            ((System.ComponentModel.ISupportInitialize)pnlBottom).EndInit();
            pnlBottom.ResumeLayout(false);
            pnlBottom.PerformLayout();
            tlpButtons.ResumeLayout(false);
            tlpButtons.PerformLayout();
            tlpStatusCheck.ResumeLayout(false);
            tlpStatusCheck.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
