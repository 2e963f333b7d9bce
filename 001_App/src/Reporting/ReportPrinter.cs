/*
 * Renders a list of report nodes into a landscape print document, which is then shown in a preview
 * dialog, exported to a PDF file or saved to a stream. Print and PrintToStream store the nodes in
 * a field and then call BuildDocument. BuildDocument sets the document metadata, adds the header
 * and footer, and fills the body with tables from CreateTable. The preview runs BuildDocument
 * again with its new point size whenever its scale changes, using the stored nodes, so the field
 * must be set before the first build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using App.Bootstrap;
using App.Filtering;
using App.Storage.Xml;
using DataAccess;
using Sql;
using System.Drawing.Printing;

namespace Reporting
{
    public class ReportPrinter : ReportExporter
    {
        /// <summary>
        /// Context of the last Print or PrintToStream call. BuildDocument reads it, including the
        /// rebuilds the preview triggers later.
        /// </summary>
        private IList<INode> nodes;

        public ReportPrinter()
        {
        }

        public override void Print(IList<INode> context, string defaultName, string outputFileName)
        {
            // With no installed printer, a session is opened through the logger and nothing is
            // built or shown.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                Singleton<LoggerBase>.GetInstance().OpenSession(StringTable.dz(), StringTable.EA(), ShareMode.None, LoadPriority.Normal);
                return;
            }

            PrintPreviewForm preview = new PrintPreviewForm();
            // Rebuilds the whole document at the preview's current point size. This works
            // repeatedly because BuildDocument clears the body before filling it.
            EventHandler handler = delegate(object sender, EventArgs args)
            {
                BuildDocument(preview.Document, preview.pointSize);
            };
            preview.ScaleChanged += handler;
            preview.Document.SetDocumentName(defaultName);
            // Both entry points use a landscape page with 40 on every margin, which
            // System.Drawing.Printing measures in hundredths of an inch (0.4 inch).
            preview.Document.Printer().DefaultPageSettings.Landscape = true;
            preview.Document.Printer().DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(40, 40, 40, 40);
            preview.Document.SetUseFixedMargins(false);
            nodes = context;
            BuildDocument(preview.Document, preview.pointSize);
            
            // With a file name the document goes straight to PDF and the dialog is never shown.
            if (outputFileName != null)
            {
                preview.Document.ExportPdf(outputFileName);
            }
            else
            {
                preview.ShowDialog();
            }
        }

        /// <summary>
        /// Does the same setup as Print, but without a preview or printer check, and the caller
        /// supplies the font size.
        /// </summary>
        public void PrintToStream(IList<INode> context, string defaultName, double fontSize, Stream outputStream)
        {
            nodes = context;
            PrintReport document = new PrintReport();
            document.SetDocumentName(defaultName);
            document.Printer().DefaultPageSettings.Landscape = true;
            document.Printer().DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(40, 40, 40, 40);
            document.SetUseFixedMargins(false);
            // The page settings made above go into the report.
            document.LoadPrinterSettings();
            BuildDocument(document, fontSize);
            document.SaveToStream(outputStream);
        }

        /// <summary>
        /// Every size here scales with fontSize. Example: fontSize 10 sets two body margins to 4
        /// and passes 6 to A. Clearing the body first makes a rebuild replace the content instead
        /// of adding to it.
        /// </summary>
        private void BuildDocument(PrintReport document, double fontSize)
        {
            document.SetCreator(StringTable.Ea() + Helpers.FormatVersion(typeof(PrintReport).Assembly.GetName().Version, true));
            document.SetTitle(StringTable.EB());
            AddHeaderAndFooter(document, StringTable.Eb(), fontSize);

            document.Body().Items.Clear();
            document.Body().Margin = new Margins(0, 0.4 * fontSize, 0, 0.4 * fontSize);
            document.Body().A(0.6 * fontSize);

            IList<INode> groups = GroupByParent(nodes);

            bool hasFlag;
            int count;
            TableLayout table;
            // First pass: adds one summary table per visible group that is not its own root and
            // has either more than one child or at least one flagged child.
            foreach (INode group in groups)
            {
                hasFlag = false;
                count = 0;
                foreach (INode child in GetGroupedChildren(group))
                {
                    count++;
                    if (Helpers.ToBoolean(child.GetValue(StringTable.EC())))
                    {
                        hasFlag = true;
                    }
                }
                // A group that is its own root is skipped, and so is one that is not visible.
                if (group != group.Root() && group.IsVisible())
                {
                    if (count > 1 || hasFlag)
                    {
                        table = CreateTable(group, StringTable.Eb(), fontSize);
                        document.Body().Items.Add(table);
                    }

                }
            }

            bool isFirst;
            TableLayout nodeTable;
            // Second pass: for each grouped child, one table is added per node collected from it.
            // Only the first of those tables gets SetPaginated(true); the rest get false.
            foreach (INode group in groups)
            {
                foreach (INode child in GetGroupedChildren(group))
                {
                    isFirst = true;
                    foreach (INode node in base.CollectNodes(child, true))
                    {
                        nodeTable = CreateTable(node, StringTable.Eb(), fontSize);
                        nodeTable.SetPaginated(isFirst);
                        isFirst = false;
                        document.Body().Items.Add(nodeTable);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one table for node: a header with the node's title and a right-aligned subtitle,
        /// one column per report field, and one row per child that is not expanded. Fonts scale
        /// from fontSize, so at size 8 the bold title is 9 and the subtitle is 7.
        /// </summary>
        private TableLayout CreateTable(INode node, string fontName, double fontSize)
        {
            XFont font = new XFont(StringTable.Eb(), fontSize);
            XFont titleFont = new XFont(StringTable.Eb(), fontSize * 1.125, XFontStyleEx.Bold);
            XFont smallFont = new XFont(StringTable.Eb(), fontSize * 0.875);
            TableLayout table = new TableLayout();
            table.FillWidth = true;
            ReportBlock header = new ReportBlock(true);
            header.FillWidth = true;
            StyledText title = new StyledText((string)node.GetValue(StringTable.aC()), titleFont);
            title.HorizontalAlignment = GroupingMode.None;
            header.Items.Add(title);
            StyledText subtitle = new StyledText(AppBootstrap.FormatText(StringTable.Ec()), smallFont);
            subtitle.HorizontalAlignment = GroupingMode.HAusrichtungRechts;
            subtitle.Margin = new Margins(0, -0.25 * fontSize, 0, 0);
            header.Items.Add(subtitle);
            header.Margin = new Margins(0, 0, 0, 0.1 * fontSize);
            header.Padding = new Margins(0, 0, 0, 0);
            header.HorizontalAlignment = GroupingMode.HAusrichtungRechts;
            table.Prefix = header;
            table.Summary = new StyledText(null, font);
            table.Summary.Margin = new Margins(0.08 * fontSize, 0.08 * fontSize, 0.08 * fontSize, 0.08 * fontSize);
            // Suffix starts as a copy of Summary and differs from it only in white, bold text.
            table.Suffix = (StyledText)table.Summary.Clone();
            ((StyledText)table.Suffix).Color = XColors.White;
            ((StyledText)table.Suffix).Font = new XFont(font.FontFamily.Name, font.Size, XFontStyleEx.Bold);
            table.TemplateCell = new ReportCell();
            // The template cell gets the darker grey; OddCell is a copy of DefaultCell with the
            // lighter grey.
            table.TemplateCell.Background = XColor.FromArgb(139, 139, 139);
            table.TemplateCell.Padding = new Margins(0, 0, 0, 0);
            table.DefaultCell = new ReportCell();
            table.OddCell = (ReportCell)table.DefaultCell.Clone();
            table.OddCell.Background = XColor.FromArgb(222, 222, 222);
            foreach (SortColumn column in node.Report().Fields)
            {
                // Width comes from the field's position, which ReadColumns sets to 100 unless the
                // XML gives a value. The cell is right-aligned when NameComparer.A matches the
                // field's tooltip against StringTable.ED().
                ReportShape cell = new ReportShape { Cell = column.DisplayText(), Width = column.Position() };
                cell.Alignment = NameComparer.A(column.Tooltip(), StringTable.ED()) ? GroupingMode.HAusrichtungRechts : GroupingMode.None;
                table.Columns.Add(cell);
            }
            foreach (INode child in GetGroupedChildren(node))
            {
                if (!child.IsExpanded())
                {
                    ReportChart row = new ReportChart();
                    int index = 0;
                    // Cells are indexed in field order, so each value lines up with the column
                    // added for the same field above.
                    foreach (SortColumn column in node.Report().Fields)
                    {
                        row.Cells[index] = TemplateProcessor.FormatValue(child.GetValue(column.Key()), StringTable.X());
                        index++;
                    }
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        /// <summary>
        /// The header has a bold coloured title on the left, the long current date on the right and
        /// a rule below. The footer has a rule on top, then the user name on the left and a page
        /// text on the right. lineWidth is fontSize/12, so size 12 gives 1, and each rule's
        /// Background receives half of that, 0.5.
        /// </summary>
        private void AddHeaderAndFooter(PrintReport document, string fontName, double fontSize)
        {
            double lineWidth = fontSize / 12;
            XFont font = new XFont(StringTable.Eb(), fontSize);
            XFont boldFont = new XFont(StringTable.Eb(), fontSize * 1.0, XFontStyleEx.Bold);
            ReportBlock header, footer;
            Panel headerRow, footerRow;
            Rule headerLine;
            Rule footerLine;
            headerRow = new Panel();
            headerRow.FillWidth = true;
            StyledText title = new StyledText(StringTable.Ed(), boldFont);
            title.HorizontalAlignment = GroupingMode.None;
            title.Color = XColor.FromArgb(177, 0, 67);
            headerRow.Add2(title);
            StyledText date = new StyledText(DateTime.Now.ToLongDateString(), font);
            date.HorizontalAlignment = GroupingMode.HAusrichtungRechts;
            headerRow.Add2(date);
            header = new ReportBlock(true);
            header.Items.Add(headerRow);
            headerLine = new Rule();
            headerLine.Margin = XColors.Black;
            headerLine.Background = 0.5 * lineWidth;
            ((Element2)headerLine).Margin = new Margins(0, 0, 0, 0);
            headerLine.Padding = new Margins(0, 0, 0, 0);
            headerLine.VerticalAlignment = ResultGrouping.VAusrichtungUnten;
            header.Items.Add(headerLine);

            document.SetHeader(header);
            footerRow = new Panel();
            footerRow.FillWidth = true;
            // Keeps only the part after the backslash in the Windows identity; a name with no
            // backslash (no domain) is kept whole.
            StyledText user = new StyledText(AppBootstrap.FormatText(StringTable.EE(), System.Linq.Enumerable.Last(System.Security.Principal.WindowsIdentity.GetCurrent().Name.Split('\\'))), font);
            user.HorizontalAlignment = GroupingMode.None;
            footerRow.Add2(user);
            StyledText page = new StyledText(AppBootstrap.FormatText(StringTable.Ee()), font);
            page.HorizontalAlignment = GroupingMode.HAusrichtungRechts;
            footerRow.Add2(page);
            footer = new ReportBlock(true);
            footerLine = new Rule();
            footerLine.Margin = XColors.Black;
            footerLine.Background = 0.5 * lineWidth;
            ((Element2)footerLine).Margin = new Margins(0, 0, 0, 0);
            footerLine.Padding = new Margins(0, 0, 0, 0);
            footerLine.VerticalAlignment = ResultGrouping.VAusrichtungUnten;
            // Here the rule is added before the row, so it sits above the footer text, while in
            // the header it follows the title row.
            footer.Items.Add(footerLine);
            footer.Items.Add(footerRow);
           
            document.SetFooter(footer);
        }
    }
}
