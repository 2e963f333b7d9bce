/*
 * Shows a PrintReport one page at a time in a PagePreview control, and lets the user page through
 * it, zoom, pick a font size, change page setup, print, or export to PDF. The constructor
 * registers RenderPage as the preview's draw callback, so each pagePreview.Refresh draws the
 * current PageNumber through Document.RenderPage. OnLoad, page setup and font-size changes all go
 * through LoadDocument. LoadDocument reloads printer settings, sets the preview page size and
 * recomputes PageCount, then UpdatePageDisplay clamps PageNumber and repaints. PageNumber,
 * PageCount and pointSize are public fields shared by the handlers, and the new font size reaches
 * subscribers through ScaleChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Renlaza.FXWF;
using b;
using Sql;
using Expressions;
using Reporting;
using App.Storage.Xml;
using PdfSharp.Forms;
using PdfSharp.Drawing;

using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;


namespace App.Filtering
{
    public class PrintPreviewForm : System.Windows.Forms.Form
    {
        #region Constructors/destructors and loading

        public PrintPreviewForm()
        {
            // Created before InitializeComponent and the combo setup because selecting the default
            // font size below raises formatNumbersButton_Click, which calls LoadDocument on
            // Document.
            Document = new PrintReport();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            #region Combobox Zoom

            // Index 0 is the "Page" entry, and setting it raises
            // comboBoxZoom_SelectedIndexChanged, which selects full-page zoom.
            comboBoxZoom.SelectedIndex = 0;
            comboBoxFontSize.Items.Clear();
            // Items are written with the invariant culture, such as "6 pt" to "16 pt", so
            // formatNumbersButton_Click can parse the text before the space back with
            // InvariantCulture.
            for (int i = 6; i <= 16; i++)
            {
                int index = comboBoxFontSize.Items.Add(i.ToString(CultureInfo.InvariantCulture) + " pt");
                // With pointSize 10 the "10 pt" item is selected, which already triggers a
                // ScaleChanged event and a LoadDocument during construction.
                if (i == pointSize)
                {
                    comboBoxFontSize.SelectedIndex = index;
                }
            }
            #endregion

            ((GuiAbstractionWF)Singleton<ErrorReporter>.GetInstance()).LocalizeComponent(this);

            // From here on the preview calls RenderPage whenever it repaints.
            pagePreview.SetRenderEvent(RenderPage);
        }

        
        /// <summary>
        /// The current page, counted from 1. UpdatePageDisplay keeps it within 1..PageCount, and
        /// when PageCount is 0 it ends at 1.
        /// </summary>
        public int PageNumber;
        public int PageCount;
        /// <summary>
        /// Updated from the font-size combo just before ScaleChanged is raised, so handlers see the
        /// new size.
        /// </summary>
        public double pointSize = 10;
        public event EventHandler ScaleChanged;

        public PrintReport Document { get; set; }

        /// <summary>
        /// Eine Eventfunktion, die beim Öffnen des Forms das Dokument berechnen
        /// und auf dem Preview anzeigen läßt.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Reset on every load, before LoadDocument recomputes the page count.
            PageNumber = 1;

            Text = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString168(), new object[0]) + " - " + Document.Title();
            LoadDocument();
        }

        #endregion


        #region Methoden

        /// <summary>
        /// Draws page contents.
        /// </summary>
        public void RenderPage(XGraphics gfx)
        {
            using (new StopwatchScope(StringTable.GetString170()))
            {            
                // Only the current page is drawn; PdfCanvas wraps the preview's XGraphics for the
                // report.
                Document.RenderPage(new PdfCanvas(gfx), PageNumber);
            }
        }


        public void LoadDocument()
        {
            using (new WaitCursorScope())
            {
                // Runs first so the page size and page count below follow the current printer
                // settings.
                Document.LoadPrinterSettings(true);
                // Document.PageSize() is treated as millimetres and converted to PDF points (1/72 inch);
                // an A4 width of 210 mm gives 210 / 25.4 * 72 ≈ 595.3 pt.
                pagePreview.PageSize = new PdfSharp.Drawing.XSize(Document.PageSize().Width / 25.4 * 72, Document.PageSize().Height / 25.4 * 72);

                // A shrinking report is handled by the clamp in UpdatePageDisplay, so page 7 of a
                // report that now has 5 pages shows page 5.
                PageCount = Document.ComputePageCount();
                UpdatePageDisplay();
            }
        }


        /// <summary>
        /// Neu zu zeichnen und fordert update() an.
        /// </summary>
        public void UpdatePageDisplay()
        {
            // The upper clamp runs before the lower one, so with PageCount 0 the page goes 1 → 0 →
            // 1.
            if (PageNumber > PageCount)
                PageNumber = PageCount;

            if (PageNumber < 1)
                PageNumber = 1;

            // If the text differs this raises toolStripTextBoxPage_TextChanged, which re-enters
            // this method. The recursion ends because the second pass writes the same text, so no
            // further event fires.
            textBoxPage.Text = PageNumber.ToString();
            lblPage.Text = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString171(), new object[] { PageCount });
            
            // Repainting makes the preview call RenderPage for PageNumber.
            pagePreview.Refresh();
        }


        #endregion

        /// <summary>
        /// The user may change orientation and margins but not the printer. On OK the page size and
        /// page count are re-derived through LoadDocument.
        /// </summary>
        private void Setup(object sender, EventArgs e)
        {
            PageSetupDialog pageSetupDialog = new PageSetupDialog();
            pageSetupDialog.AllowOrientation = true;
            pageSetupDialog.AllowMargins = true;
            pageSetupDialog.AllowPrinter = false;
            pageSetupDialog.Document = Document.Printer();
            // The dialog edits this PageSettings object in place, which is the same one the
            // printer document holds.
            pageSetupDialog.PageSettings = Document.Printer().DefaultPageSettings;
            pageSetupDialog.EnableMetric = true;

            if (pageSetupDialog.ShowDialog() == DialogResult.OK)
            {
                LoadDocument();
            }
        }

        private void nextToolStripButton_Click(object sender, EventArgs e)
        {
            // There is no bound check here, because UpdatePageDisplay clamps, so Next on the last
            // page stays there.
            PageNumber++;
            UpdatePageDisplay();
        }

        private void previousToolStripButton_Click(object sender, EventArgs e)
        {
            // Previous on page 1 gives 0, which UpdatePageDisplay clamps back to 1.
            PageNumber--;
            UpdatePageDisplay();
        }

        private void firstToolStripButton_Click(object sender, EventArgs e)
        {
            PageNumber = 1;
            UpdatePageDisplay();
        }

        private void lastToolStripButton_Click(object sender, EventArgs e)
        {
            PageNumber = PageCount;
            UpdatePageDisplay();
        }

        private void printToolStripButton_Click(object sender, EventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            printDialog.Document = Document.Printer();
            printDialog.AllowCurrentPage = false;
            printDialog.AllowSomePages = true;
            // The offered page range runs from 1 to the current PageCount. The choices are written
            // into Document.Printer()'s settings, and Print runs only on OK.
            printDialog.PrinterSettings.FromPage = 1;
            printDialog.PrinterSettings.ToPage = PageCount;

            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                Document.Print();
            }
        }

        private void toolStripTextBoxPage_TextChanged(object sender, EventArgs e)
        {
            // On a failed parse TryParse stores 0, and the box is rewritten to "0". That re-enters
            // this handler, and the clamp then turns it into "1". Numbers out of range, such as 99
            // of 5, are clamped and written back as "5".
            if (!int.TryParse(textBoxPage.Text, out PageNumber))
                textBoxPage.Text = PageNumber.ToString();
            
            UpdatePageDisplay();
        }

        private void comboBoxZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every entry other than "Page" has its "%" stripped and the number cast straight to
            // the Zoom enum, so "200%" becomes (Zoom)200.
            if (comboBoxZoom.SelectedIndex == 0)
                pagePreview.Zoom = PdfSharp.Forms.Zoom.FullPage;
            else
                pagePreview.Zoom = (PdfSharp.Forms.Zoom) Convert.ToDouble(comboBoxZoom.Text.TrimEnd('%'));
            toolStrip1.Focus();
        }

        private void saveasbutton_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.AddExtension = true;
            dlg.CheckPathExists = true;
            dlg.DefaultExt = StringTable.GetString172();
            // The default name is the report title, with characters that cannot appear in a file
            // name replaced by '_'.
            dlg.FileName = Helpers.ReplaceInvalidFileNameChars(Document.Title(), '_');
            dlg.Filter = Singleton<StringLocalizer>.GetInstance().Translate(StringTable.GetString173(), new object[0]);
            dlg.OverwritePrompt = true;

            DialogResult result = dlg.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                string filename = dlg.FileName;
                try
                {
                    // The user already confirmed the overwrite through OverwritePrompt, so an
                    // existing file is removed before the export.
                    if (File.Exists(filename))
                        File.Delete(filename);

                    using (Singleton<ErrorReporter>.GetInstance().a())
                    {
                        this.Document.ExportPdf(filename);
                    }
                }
                catch (Exception exception)
                {
                    // A failed delete or export is reported and ends the handler, so the file is
                    // not opened.
                    Singleton<ErrorReporter>.GetInstance().A(exception, StringTable.GetString174());
                    return;
                }

                try
                {
                    // Opens the exported file with its associated application. A failure here does
                    // not affect the saved file.
                    Process.Start(filename);
                }
                catch
                {
                    // ignore any exceptions
                }
            }
        }

        private void formatNumbersButton_Click(object sender, EventArgs e)
        {
            using (new WaitCursorScope())
            {
                // Takes the number before the first space, so "12 pt" becomes "12", parsed with
                // the same invariant culture used to build the items.
                string fontsizestring = comboBoxFontSize.SelectedItem.ToString().Split(" ".ToCharArray())[0];
                double fontsize;
                double.TryParse(fontsizestring, NumberStyles.Any, CultureInfo.InvariantCulture, out fontsize);
                pointSize = fontsize;

                using (new StopwatchScope(StringTable.GetString176()))
                {
                    // Raised before LoadDocument, so subscribers can apply pointSize before pages
                    // are recounted and redrawn.
                    if (ScaleChanged != null)
                        ScaleChanged(this, EventArgs.Empty);

                    LoadDocument();
                }
            }
        }


        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            this.Close();
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region private-Methoden

        /// <summary>
        /// Builds the toolbar and preview layout and wires each control to its handler. The
        /// font-size combo's SelectedIndexChanged is bound to formatNumbersButton_Click, and the
        /// preview starts at full-page zoom until LoadDocument sets the real page size.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintPreviewForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.printsetupbutton = new System.Windows.Forms.ToolStripButton();
            this.printbutton = new System.Windows.Forms.ToolStripButton();
            this.saveasbutton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.firstToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.previousToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.textBoxPage = new System.Windows.Forms.ToolStripTextBox();
            this.lblPage = new System.Windows.Forms.ToolStripLabel();
            this.nextToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.lastToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.comboBoxZoom = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.comboBoxFontSize = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.pagePreview = new PdfSharp.Forms.PagePreview();
            this.tableLayoutPanel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pagePreview, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1008, 762);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.printsetupbutton,
            this.printbutton,
            this.saveasbutton,
            this.toolStripSeparator1,
            this.firstToolStripButton,
            this.previousToolStripButton,
            this.toolStripLabel2,
            this.textBoxPage,
            this.lblPage,
            this.nextToolStripButton,
            this.lastToolStripButton,
            this.toolStripSeparator2,
            this.comboBoxZoom,
            this.toolStripSeparator4,
            this.comboBoxFontSize,
            this.toolStripSeparator3,
            this.toolStripButton4});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1008, 25);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // printsetupbutton
            // 
            this.printsetupbutton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printsetupbutton.Image = ((System.Drawing.Image)(resources.GetObject("printsetupbutton.Image")));
            this.printsetupbutton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printsetupbutton.Name = "printsetupbutton";
            this.printsetupbutton.Size = new System.Drawing.Size(23, 22);
            this.printsetupbutton.Text = "toolStripButton6";
            this.printsetupbutton.Click += new System.EventHandler(this.Setup);
            // 
            // printbutton
            // 
            this.printbutton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printbutton.Image = ((System.Drawing.Image)(resources.GetObject("printbutton.Image")));
            this.printbutton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printbutton.Name = "printbutton";
            this.printbutton.Size = new System.Drawing.Size(23, 22);
            this.printbutton.Text = "toolStripButton4";
            this.printbutton.Click += new System.EventHandler(this.printToolStripButton_Click);
            // 
            // saveasbutton
            // 
            this.saveasbutton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveasbutton.Image = ((System.Drawing.Image)(resources.GetObject("saveasbutton.Image")));
            this.saveasbutton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveasbutton.Name = "saveasbutton";
            this.saveasbutton.Size = new System.Drawing.Size(23, 22);
            this.saveasbutton.Text = "toolStripButton1";
            this.saveasbutton.ToolTipText = "savepreview";
            this.saveasbutton.Click += new System.EventHandler(this.saveasbutton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // firstToolStripButton
            // 
            this.firstToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.firstToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("firstToolStripButton.Image")));
            this.firstToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.firstToolStripButton.Name = "firstToolStripButton";
            this.firstToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.firstToolStripButton.ToolTipText = "first page";
            this.firstToolStripButton.Click += new System.EventHandler(this.firstToolStripButton_Click);
            // 
            // previousToolStripButton
            // 
            this.previousToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.previousToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("previousToolStripButton.Image")));
            this.previousToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.previousToolStripButton.Name = "previousToolStripButton";
            this.previousToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.previousToolStripButton.ToolTipText = "previous page";
            this.previousToolStripButton.Click += new System.EventHandler(this.previousToolStripButton_Click);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(45, 22);
            this.toolStripLabel2.Text = "Page :";
            // 
            // textBoxPage
            // 
            this.textBoxPage.AcceptsReturn = true;
            this.textBoxPage.Name = "textBoxPage";
            this.textBoxPage.Size = new System.Drawing.Size(30, 25);
            this.textBoxPage.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxPage.TextChanged += new System.EventHandler(this.toolStripTextBoxPage_TextChanged);
            // 
            // lblPage
            // 
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new System.Drawing.Size(27, 22);
            this.lblPage.Text = "of -";
            // 
            // nextToolStripButton
            // 
            this.nextToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.nextToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("nextToolStripButton.Image")));
            this.nextToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.nextToolStripButton.Name = "nextToolStripButton";
            this.nextToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.nextToolStripButton.ToolTipText = "next page";
            this.nextToolStripButton.Click += new System.EventHandler(this.nextToolStripButton_Click);
            // 
            // lastToolStripButton
            // 
            this.lastToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lastToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("lastToolStripButton.Image")));
            this.lastToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lastToolStripButton.Name = "lastToolStripButton";
            this.lastToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.lastToolStripButton.ToolTipText = "last page";
            this.lastToolStripButton.Click += new System.EventHandler(this.lastToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // comboBoxZoom
            // 
            this.comboBoxZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxZoom.Items.AddRange(new object[] {
            "Page",
            "10%",
            "25%",
            "50%",
            "75%",
            "100%",
            "200%",
            "300%",
            "400%"});
            this.comboBoxZoom.MaxDropDownItems = 9;
            this.comboBoxZoom.Name = "comboBoxZoom";
            this.comboBoxZoom.Size = new System.Drawing.Size(75, 25);
            this.comboBoxZoom.SelectedIndexChanged += new System.EventHandler(this.comboBoxZoom_SelectedIndexChanged);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // comboBoxFontSize
            // 
            this.comboBoxFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFontSize.DropDownWidth = 60;
            this.comboBoxFontSize.MaxDropDownItems = 9;
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.Size = new System.Drawing.Size(75, 25);
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.formatNumbersButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(52, 22);
            this.toolStripButton4.Text = "Close";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // pagePreview
            // 
            this.pagePreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pagePreview.DesktopColor = System.Drawing.SystemColors.ControlDark;
            this.pagePreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pagePreview.Location = new System.Drawing.Point(3, 28);
            this.pagePreview.Name = "pagePreview";
            this.pagePreview.PageColor = System.Drawing.Color.White;
            this.pagePreview.PageSize = ((PdfSharp.Drawing.XSize)(resources.GetObject("pagePreview.PageSize")));
            this.pagePreview.PageSizeF = new System.Drawing.Size(595, 842);
            this.pagePreview.Size = new System.Drawing.Size(1002, 731);
            this.pagePreview.TabIndex = 0;
            this.pagePreview.Zoom = PdfSharp.Forms.Zoom.FullPage;
            this.pagePreview.ZoomPercent = 62;
            // 
            // PrintPreviewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 762);
            this.Controls.Add(this.tableLayoutPanel1);
            this.MinimizeBox = false;
            this.Name = "PrintPreviewForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PrintPreviewForm";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion


        #region private-Felder

        private System.ComponentModel.IContainer components;

        private TableLayoutPanel tableLayoutPanel1;
        private ToolStrip toolStrip1;
        private ToolStripButton printsetupbutton;
        private ToolStripButton printbutton;
        private ToolStripButton saveasbutton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton firstToolStripButton;
        private ToolStripButton previousToolStripButton;
        private ToolStripLabel toolStripLabel2;
        /// <summary>
        /// Kept in step with PageNumber by UpdatePageDisplay and toolStripTextBoxPage_TextChanged.
        /// </summary>
        private ToolStripTextBox textBoxPage;
        private ToolStripLabel lblPage;
        private ToolStripButton nextToolStripButton;
        private ToolStripButton lastToolStripButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripComboBox comboBoxZoom;
        /// <summary>
        /// Its items are filled in the constructor, not here.
        /// </summary>
        private ToolStripComboBox comboBoxFontSize;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButton4;
        private ToolStripSeparator toolStripSeparator4;
        /// <summary>
        /// Calls RenderPage to draw, and its PageSize is set in points by LoadDocument.
        /// </summary>
        private PagePreview pagePreview;

        #endregion
    }
}
