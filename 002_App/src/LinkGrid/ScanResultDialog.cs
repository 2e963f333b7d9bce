/*
 * Shows one ScanResultModel as either a scan result or an event, chosen by IsScan when the form
 * loads. OnLoad first walks the control tree and keeps one half of each pipe-separated label
 * caption (0 for scan, 1 for event), then localizes the form through the ErrorReporter singleton,
 * then fills the value labels and the details box. OnLoad reads Result directly, so Result must be
 * set before the form is shown. The same model is reached through IItemSource, whose Reload opens
 * the model's Kbdocurl link.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ComponentFactory.Krypton.Toolkit;
using Renlaza.FXWF;
using App.Devices;
using b;
using Sql;
using App.Bootstrap;
using App.DeviceTree;
using App.Filtering;
using ScanGroups;

namespace App.LinkGrid
{
    [RegisteredName("ScanResultAndEventDialog")]
    public class ScanResultDialog : Form, IItemSource
    {
        IContainer components;
        KryptonPanel panelMainScrollable;
        KryptonButton btnOk;
        KryptonButton btnClose;
        BufferedTableLayoutPanel tlpResults;
        KryptonPanel panelEventToolScan;
        BufferedTableLayoutPanel tlpTable;
        KryptonLinkLabel llKbArt;
        KryptonLabel kryptonproduct;
        KryptonPanel panelResults;
        BufferedTableLayoutPanel tlpMain;
        KryptonLabel dtpEventDateTimeText;
        KryptonLabel lEventDateTime;
        KryptonLabel ldescription;
        KryptonLabel lActionname;
        KryptonLabel eventOtherData;
        KryptonLabel lDescription;
        KryptonLabel lScanCode;
        KryptonLabel lModel;
        KryptonLabel lModelCap;
        KryptonLabel lProcessDesc;
        KryptonLabel lAccountCap;
        KryptonTextBox txtdetails;
        KryptonPanel panelLinkDetails;
        KryptonPanel panelDetails;
        BufferedTableLayoutPanel tlpButtons;
        BufferedTableLayoutPanel tlpButtonsInner;
        /// <summary>
        /// Backing field shared by Result and IItemSource.Source.
        /// </summary>
        ScanResultModel objScanResult;
        #region Windows Forms Designer Code

        /// <summary>
        /// Initializes a new instance of the ScanResultDialog class.
        /// </summary>
        public ScanResultDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overridden. Raises the <see cref="Form.Load"/> event.
        /// </summary>
        /// <param name="e">
        /// A <see cref="EventArgs"/> containing data related to this event.
        /// </param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In the event branch the same labels take other fields: lDescription shows Actionname
            // and lModel shows EventSeverity.
            if (this.Result.IsScan)
            {
                // Captions are split before LocalizeComponent runs, so each label already holds a
                // single caption at that point.
                this.ApplyText(this, 0);
                ((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
                this.lEventDateTime.Text = this.Result.Scandatetime;
                this.lActionname.Text = this.Result.Actionname;
                this.lDescription.Text = this.Result.Description;
                this.lProcessDesc.Text = AppBootstrap.FormatText(this.Result.ProcessResult, new object[0]);
                this.lModel.Text = this.Result.Model;
            }
            else
            {
                this.ApplyText(this, 1);
                ((GuiAbstractionWF)(object)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);
                // The event time is a DateTime formatted with the current culture, while the scan
                // path shows the Scandatetime string unchanged.
                this.lEventDateTime.Text = this.Result.EventDateTime.ToString(System.Globalization.CultureInfo.CurrentCulture);
                this.lActionname.Text = this.Result.EventName;
                this.lDescription.Text = this.Result.Actionname;
                this.lModel.Text = this.Result.EventSeverity;
                this.lProcessDesc.Text = AppBootstrap.FormatText(this.Result.ProcessResult, new object[0]);
            }
            // The details box repeats the already formatted process text, then the formatted
            // ProcessDetails, each ending in a line break from AppendLine.
            StringBuilder qualifiedResult = new StringBuilder();
            qualifiedResult.AppendLine(this.lProcessDesc.Text).AppendLine(AppBootstrap.FormatText(this.Result.ProcessDetails, new object[0]));
            this.txtdetails.Text = qualifiedResult.ToString();
        }

        /// <summary>
        /// Splits on '|' and returns the part at posicao, so "A|B|C" with posicao 1 gives "B". Text
        /// without a pipe comes back unchanged for any posicao. With two or more parts, a posicao
        /// past the last part throws IndexOutOfRangeException.
        /// </summary>
        private String GetResourceString(string chaveString, int posicao)
        {
            string field = chaveString;
            char[] charSeparators = new char[] { '|' };
            string[] result = field.Split(charSeparators);
            if (result.Length > 1)
            {
                return result[posicao];
            }

            return chaveString;
        }

        /// <summary>
        /// Recurses through every child control. A Form is mapped to typeof(Form), so the form
        /// itself is never rewritten. Other controls are matched by exact type name, so a subclass
        /// with a different name is skipped.
        /// </summary>
        private void ApplyText(Control parent, int posicao)
        {
            Type supportedType;
            if (parent is Form)
            {
                supportedType = typeof(Form);
            }
            else
            {
                supportedType = parent.GetType();
            }

            if (supportedType.Name == typeof(KryptonLabel).Name || supportedType.Name == typeof(KryptonHeader).Name)
            {
                ((KryptonLabel)parent).Text = this.GetResourceString(((KryptonLabel)parent).Text, posicao);
            }

            foreach (Control control in parent.Controls)
                this.ApplyText(control, posicao);
        }

        /// <summary>
        /// Clicking the link shows the details text in the error dialog; it does not open the link
        /// URL.
        /// </summary>
        private void LinkLabelLinkClicked(object sender, EventArgs e)
        {
            ErrorDialog.ShowErrorText(this.txtdetails.Text, this);
        }
        /// <summary>
        /// Opens Kbdocurl with Process.Start. A null URL, or any exception thrown while starting
        /// it, falls back to the ErrorReporter form dialog.
        /// </summary>
        public void OpenResultLink()
        {
            string kburl = this.Result.Kbdocurl;
            if (kburl != null)
            {
                try
                {
                    Process.Start(kburl);
                }
                catch (Exception)
                {
                    Singleton<ErrorReporter>.GetInstance().ShowFormDialog(this);
                }
            }
            else
            {
                Singleton<ErrorReporter>.GetInstance().ShowFormDialog(this);
            }
        }
        private void KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A is checked through the static Control.ModifierKeys instead of the event's own
            // modifier flags.
            if ((e.KeyCode == System.Windows.Forms.Keys.A) && ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control))
            {
                this.txtdetails.SelectAll();
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ScanResultModel"/> to show.
        /// </summary>
        public ScanResultModel Result
        {
            get { return this.objScanResult; }
            set { this.objScanResult = value; }
        }

        /// <summary>
        /// Explicit implementation that forwards to Result, so both views read and write the same
        /// field.
        /// </summary>
        ScanResultModel IItemSource.Source
        {
            get { return this.Result; }
            set { this.Result = value; }
        }

        /// <summary>
        /// Reload opens the link rather than refreshing the labels.
        /// </summary>
        void IItemSource.Reload()
        {
            this.OpenResultLink();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer created code

        /// <summary>
        /// tlpResults stacks the value grid, a 2-pixel separator panel, the link area and the
        /// button panel. tlpMain pairs captions and values across four columns, with txtdetails
        /// spanning all four. btnClose is both AcceptButton and CancelButton with DialogResult.OK,
        /// so Enter and Esc both close the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelMainScrollable = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.btnOk = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.btnClose = new ComponentFactory.Krypton.Toolkit.KryptonButton();
            this.tlpResults = new App.Filtering.BufferedTableLayoutPanel();
            this.panelEventToolScan = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.tlpTable = new App.Filtering.BufferedTableLayoutPanel();
            this.llKbArt = new ComponentFactory.Krypton.Toolkit.KryptonLinkLabel();
            this.kryptonproduct = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.panelResults = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.tlpMain = new App.Filtering.BufferedTableLayoutPanel();
            this.dtpEventDateTimeText = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lEventDateTime = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.ldescription = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lActionname = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.eventOtherData = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lDescription = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lScanCode = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lModel = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lModelCap = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lProcessDesc = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.lAccountCap = new ComponentFactory.Krypton.Toolkit.KryptonLabel();
            this.txtdetails = new ComponentFactory.Krypton.Toolkit.KryptonTextBox();
            this.panelLinkDetails = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.panelDetails = new ComponentFactory.Krypton.Toolkit.KryptonPanel();
            this.tlpButtons = new App.Filtering.BufferedTableLayoutPanel();
            this.tlpButtonsInner = new App.Filtering.BufferedTableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.panelMainScrollable)).BeginInit();
            this.tlpResults.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelEventToolScan)).BeginInit();
            this.panelEventToolScan.SuspendLayout();
            this.tlpTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelResults)).BeginInit();
            this.panelResults.SuspendLayout();
            this.tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelLinkDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelDetails)).BeginInit();
            this.panelDetails.SuspendLayout();
            this.tlpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMainScrollable
            // 
            this.panelMainScrollable.AutoSize = true;
            this.panelMainScrollable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelMainScrollable.Location = new System.Drawing.Point(0, 0);
            this.panelMainScrollable.Name = "panelMainScrollable";
            this.panelMainScrollable.Size = new System.Drawing.Size(100, 100);
            this.panelMainScrollable.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnOk.AutoSize = true;
            this.btnOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(237, 3);
            this.btnOk.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 24);
            this.btnOk.TabIndex = 30;
            this.btnOk.Values.Text = "&OK";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnClose.AutoSize = true;
            this.btnClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(241, 3);
            this.btnClose.MinimumSize = new System.Drawing.Size(80, 24);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(80, 24);
            this.btnClose.TabIndex = 30;
            this.btnClose.Values.Text = "&OK";
            // 
            // tlpResults
            // 
            this.tlpResults.AutoSize = true;
            this.tlpResults.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpResults.ColumnCount = 1;
            this.tlpResults.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpResults.Controls.Add(this.panelEventToolScan, 0, 2);
            this.tlpResults.Controls.Add(this.panelResults, 0, 0);
            this.tlpResults.Controls.Add(this.panelLinkDetails, 0, 1);
            this.tlpResults.Controls.Add(this.panelDetails, 0, 3);
            this.tlpResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpResults.Location = new System.Drawing.Point(0, 0);
            this.tlpResults.Name = "tlpResults";
            this.tlpResults.RowCount = 4;
            this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
            this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpResults.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpResults.Size = new System.Drawing.Size(582, 397);
            this.tlpResults.TabIndex = 31;
            // 
            // panelEventToolScan
            // 
            this.panelEventToolScan.AutoSize = true;
            this.panelEventToolScan.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelEventToolScan.Controls.Add(this.tlpTable);
            this.panelEventToolScan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEventToolScan.Location = new System.Drawing.Point(0, 275);
            this.panelEventToolScan.Margin = new System.Windows.Forms.Padding(0);
            this.panelEventToolScan.Name = "panelEventToolScan";
            this.panelEventToolScan.Padding = new System.Windows.Forms.Padding(10);
            this.panelEventToolScan.PanelBackStyle = (PaletteBackStyle)57;
            this.panelEventToolScan.Size = new System.Drawing.Size(582, 72);
            this.panelEventToolScan.TabIndex = 32;
            // 
            // tlpTable
            // 
            this.tlpTable.AutoSize = true;
            this.tlpTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpTable.BackColor = Color.Transparent;
            this.tlpTable.ColumnCount = 1;
            this.tlpTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpTable.Controls.Add(this.llKbArt, 0, 1);
            this.tlpTable.Controls.Add(this.kryptonproduct, 0, 0);
            this.tlpTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpTable.Location = new System.Drawing.Point(10, 10);
            this.tlpTable.Name = "tlpTable";
            this.tlpTable.RowCount = 2;
            this.tlpTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTable.Size = new System.Drawing.Size(562, 52);
            this.tlpTable.TabIndex = 31;
            // 
            // llKbArt
            // 
            this.llKbArt.LinkBehavior = (ComponentFactory.Krypton.Toolkit.KryptonLinkBehavior)1;
            this.llKbArt.Location = new System.Drawing.Point(3, 29);
            this.llKbArt.Name = "llKbArt";
            this.llKbArt.Size = new System.Drawing.Size(113, 20);
            this.llKbArt.TabIndex = 28;
            this.llKbArt.Values.Text = "kbArticleNumber";
            this.llKbArt.LinkClicked += new System.EventHandler(this.LinkLabelLinkClicked);
            // 
            // kryptonLabel2
            // 
            this.kryptonproduct.Location = new System.Drawing.Point(3, 3);
            this.kryptonproduct.Name = "kryptonLabel2";
            this.kryptonproduct.Size = new System.Drawing.Size(556, 20);
            this.kryptonproduct.TabIndex = 27;
            this.kryptonproduct.Values.Text = "kryptonLabel2";
            // 
            // panelResults
            // 
            this.panelResults.AutoSize = true;
            this.panelResults.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelResults.Controls.Add(this.tlpMain);
            this.panelResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelResults.Location = new System.Drawing.Point(0, 0);
            this.panelResults.Margin = new System.Windows.Forms.Padding(0);
            this.panelResults.Name = "panelResults";
            this.panelResults.Padding = new System.Windows.Forms.Padding(10);
            this.panelResults.PanelBackStyle = (PaletteBackStyle)22;
            this.panelResults.Size = new System.Drawing.Size(582, 273);
            this.panelResults.TabIndex = 31;
            // 
            // tlpMain
            // 
            this.tlpMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpMain.BackColor = Color.Transparent;
            this.tlpMain.ColumnCount = 4;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Controls.Add(this.dtpEventDateTimeText, 0, 0);
            this.tlpMain.Controls.Add(this.lEventDateTime, 1, 0);
            this.tlpMain.Controls.Add(this.ldescription, 2, 0);
            this.tlpMain.Controls.Add(this.lActionname, 3, 0);
            this.tlpMain.Controls.Add(this.eventOtherData, 0, 1);
            this.tlpMain.Controls.Add(this.lDescription, 1, 1);
            this.tlpMain.Controls.Add(this.lScanCode, 2, 1);
            this.tlpMain.Controls.Add(this.lModel, 3, 1);
            this.tlpMain.Controls.Add(this.lModelCap, 0, 2);
            this.tlpMain.Controls.Add(this.lProcessDesc, 1, 2);
            this.tlpMain.Controls.Add(this.lAccountCap, 0, 3);
            this.tlpMain.Controls.Add(this.txtdetails, 0, 4);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(10, 10);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(562, 253);
            this.tlpMain.TabIndex = 1;
            // 
            // dtpEventDateTimeText
            // 
            this.dtpEventDateTimeText.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.dtpEventDateTimeText.LabelStyle = (ComponentFactory.Krypton.Toolkit.LabelStyle)6;
            this.dtpEventDateTimeText.Location = new System.Drawing.Point(3, 7);
            this.dtpEventDateTimeText.Name = "dtpEventDateTimeText";
            this.dtpEventDateTimeText.Size = new System.Drawing.Size(136, 18);
            this.dtpEventDateTimeText.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.dtpEventDateTimeText.TabIndex = 30;
            this.dtpEventDateTimeText.Values.Text = "Event Date/Time:";
            // 
            // lcontDate
            // 
            this.lEventDateTime.AutoSize = false;
            this.lEventDateTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lEventDateTime.Location = new System.Drawing.Point(191, 3);
            this.lEventDateTime.Name = "lcontDate";
            this.lEventDateTime.Size = new System.Drawing.Size(57, 26);
            this.lEventDateTime.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lEventDateTime.TabIndex = 30;
            this.lEventDateTime.Values.Text = "00:00";
            // 
            // ltime
            // 
            this.ldescription.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ldescription.LabelStyle = (ComponentFactory.Krypton.Toolkit.LabelStyle)6;
            this.ldescription.Location = new System.Drawing.Point(254, 7);
            this.ldescription.Name = "ltime";
            this.ldescription.Size = new System.Drawing.Size(241, 18);
            this.ldescription.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.ldescription.TabIndex = 30;
            this.ldescription.Values.Text = "Process description:";
            // 
            // luid
            // 
            this.lActionname.AutoSize = false;
            this.lActionname.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lActionname.Location = new System.Drawing.Point(501, 3);
            this.lActionname.Name = "luid";
            this.lActionname.Size = new System.Drawing.Size(58, 26);
            this.lActionname.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lActionname.TabIndex = 30;
            this.lActionname.Values.Text = "00:00";
            // 
            // lscanname
            // 
            this.eventOtherData.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.eventOtherData.LabelStyle = (ComponentFactory.Krypton.Toolkit.LabelStyle)6;
            this.eventOtherData.Location = new System.Drawing.Point(3, 39);
            this.eventOtherData.Name = "lscanname";
            this.eventOtherData.Size = new System.Drawing.Size(182, 18);
            this.eventOtherData.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.eventOtherData.TabIndex = 30;
            this.eventOtherData.Values.Text = "Other Data:";
            // 
            // lscanVersion
            // 
            this.lDescription.AutoSize = false;
            this.lDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lDescription.Location = new System.Drawing.Point(191, 35);
            this.lDescription.Name = "lscanVersion";
            this.lDescription.Size = new System.Drawing.Size(57, 26);
            this.lDescription.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lDescription.TabIndex = 30;
            this.lDescription.Values.Text = "00:00";
            // 
            // lscanvendor
            // 
            this.lScanCode.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lScanCode.LabelStyle = (ComponentFactory.Krypton.Toolkit.LabelStyle)6;
            this.lScanCode.Location = new System.Drawing.Point(254, 39);
            this.lScanCode.Name = "lscanvendor";
            this.lScanCode.Size = new System.Drawing.Size(137, 18);
            this.lScanCode.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lScanCode.TabIndex = 30;
            this.lScanCode.Values.Text = "Event Severity:";
            // 
            // lscandatetime
            // 
            this.lModel.AutoSize = false;
            this.lModel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lModel.Location = new System.Drawing.Point(501, 35);
            this.lModel.Name = "lscandatetime";
            this.lModel.Size = new System.Drawing.Size(58, 26);
            this.lModel.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lModel.TabIndex = 30;
            this.lModel.Values.Text = "00:00";
            // 
            // lscanCatregory
            // 
            this.lModelCap.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lModelCap.LabelStyle = (ComponentFactory.Krypton.Toolkit.LabelStyle)6;
            this.lModelCap.Location = new System.Drawing.Point(3, 71);
            this.lModelCap.Name = "lscanCatregory";
            this.lModelCap.Size = new System.Drawing.Size(89, 18);
            this.lModelCap.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lModelCap.TabIndex = 30;
            this.lModelCap.Values.Text = "Process:";
            // 
            // lblModel
            // 
            this.lProcessDesc.AutoSize = false;
            this.tlpMain.SetColumnSpan(this.lProcessDesc, 3);
            this.lProcessDesc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lProcessDesc.Location = new System.Drawing.Point(191, 67);
            this.lProcessDesc.Name = "lblModel";
            this.lProcessDesc.Size = new System.Drawing.Size(368, 26);
            this.lProcessDesc.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lProcessDesc.TabIndex = 30;
            this.lProcessDesc.Values.Text = "00:00";
            // 
            // kryptonLabel47
            // 
            this.tlpMain.SetColumnSpan(this.lAccountCap, 4);
            this.lAccountCap.LabelStyle = (ComponentFactory.Krypton.Toolkit.LabelStyle)6;
            this.lAccountCap.Location = new System.Drawing.Point(3, 99);
            this.lAccountCap.Name = "kryptonLabel47";
            this.lAccountCap.Size = new System.Drawing.Size(157, 18);
            this.lAccountCap.StateCommon.Padding = new System.Windows.Forms.Padding(0);
            this.lAccountCap.TabIndex = 30;
            this.lAccountCap.Values.Text = "Process Description:";
            // 
            // txtdetails
            // 
            this.tlpMain.SetColumnSpan(this.txtdetails, 4);
            this.txtdetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtdetails.Location = new System.Drawing.Point(0, 120);
            this.txtdetails.Margin = new System.Windows.Forms.Padding(0);
            this.txtdetails.Multiline = true;
            this.txtdetails.Name = "txtdetails";
            this.txtdetails.ReadOnly = true;
            this.txtdetails.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtdetails.Size = new System.Drawing.Size(562, 133);
            this.txtdetails.TabIndex = 30;
            this.txtdetails.WordWrap = false; 
            this.txtdetails.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDown);
            // 
            // panelLinkDetails
            // 
            this.panelLinkDetails.AutoSize = true;
            this.panelLinkDetails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelLinkDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLinkDetails.Location = new System.Drawing.Point(0, 273);
            this.panelLinkDetails.Margin = new System.Windows.Forms.Padding(0);
            this.panelLinkDetails.Name = "panelLinkDetails";
            this.panelLinkDetails.PanelBackStyle = (PaletteBackStyle)61;
            this.panelLinkDetails.Size = new System.Drawing.Size(582, 2);
            this.panelLinkDetails.TabIndex = 2;
            // 
            // panelDetails
            // 
            this.panelDetails.AutoSize = true;
            this.panelDetails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelDetails.Controls.Add(this.tlpButtons);
            this.panelDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDetails.Location = new System.Drawing.Point(0, 347);
            this.panelDetails.Margin = new System.Windows.Forms.Padding(0);
            this.panelDetails.Name = "panelDetails";
            this.panelDetails.Padding = new System.Windows.Forms.Padding(10);
            this.panelDetails.PanelBackStyle = (PaletteBackStyle)57;
            this.panelDetails.Size = new System.Drawing.Size(582, 50);
            this.panelDetails.TabIndex = 31;
            // 
            // tlpButtons
            // 
            this.tlpButtons.AutoSize = true;
            this.tlpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpButtons.BackColor = Color.Transparent;
            this.tlpButtons.ColumnCount = 1;
            this.tlpButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpButtons.Controls.Add(this.btnClose, 0, 0);
            this.tlpButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpButtons.Location = new System.Drawing.Point(10, 10);
            this.tlpButtons.Name = "tlpButtons";
            this.tlpButtons.RowCount = 1;
            this.tlpButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent,50F));
            this.tlpButtons.Size = new System.Drawing.Size(562, 30);
            this.tlpButtons.TabIndex = 31;
            // 
            // tlpButtonsInner
            // 
            this.tlpButtonsInner.AutoSize = true;
            this.tlpButtonsInner.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpButtonsInner.BackColor = Color.Transparent;
            this.tlpButtonsInner.ColumnCount = 1;
            this.tlpButtonsInner.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpButtonsInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpButtonsInner.Location = new System.Drawing.Point(0, 0);
            this.tlpButtonsInner.Name = "tlpButtonsInner";
            this.tlpButtonsInner.RowCount = 1;
            this.tlpButtonsInner.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpButtonsInner.Size = new System.Drawing.Size(200, 100);
            this.tlpButtonsInner.TabIndex = 0;
            // 
            // ScanResultDialog
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(582, 397);
            this.Controls.Add(this.tlpResults);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScanResultAndEventDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "General Information";
            ((System.ComponentModel.ISupportInitialize)(this.panelMainScrollable)).EndInit();
            this.tlpResults.ResumeLayout(false);
            this.tlpResults.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelEventToolScan)).EndInit();
            this.panelEventToolScan.ResumeLayout(false);
            this.panelEventToolScan.PerformLayout();
            this.tlpTable.ResumeLayout(false);
            this.tlpTable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelResults)).EndInit();
            this.panelResults.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelLinkDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelDetails)).EndInit();
            this.panelDetails.ResumeLayout(false);
            this.panelDetails.PerformLayout();
            this.tlpButtons.ResumeLayout(false);
            this.tlpButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer created code

        #endregion Windows Forms Designer Code
    }
}
