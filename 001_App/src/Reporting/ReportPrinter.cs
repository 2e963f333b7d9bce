using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using App.Bootstrap;
using B;
using b;
using C;
using c;
using System.Drawing.Printing;

namespace Reporting
{
    /// <summary>
    /// Prints grouped node data as landscape tables, either through a print preview dialog, to a
    /// named output file, or to a caller-supplied stream.
    /// </summary>
    public class ReportPrinter : ff
    {
        private IList<INode> nodes;

        public ReportPrinter()
        {
        }

        /// <summary>
        /// Stops with a warning when no printer is installed, because the preview's page settings
        /// come from the default printer.
        /// </summary>
        public override void Print(IList<INode> context, string defaultName, string outputFileName)
        {
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                ServiceLocator<ErrorLogger>.a().A(StringTable.dz(), StringTable.EA(), bk.OK, bL.Exclamation);
                return;
            }

            PrintPreview preview = new PrintPreview();
            // The preview calls this handler to rebuild the whole document, so every rebuild reads
            // the same stored node list.
            EventHandler handler = delegate(object sender, EventArgs args)
            {
                BuildDocument(preview.A(), preview.tn);
            };
            preview.A(handler);
            preview.A().A(defaultName);
            preview.A().f().DefaultPageSettings.Landscape = true;
            preview.A().f().DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
            preview.A().a(false);
            // The node list has to be stored before the first build, because both the build and
            // the preview's rebuild handler read it.
            nodes = context;
            BuildDocument(preview.A(), preview.tn);
            
            // A non-null file name writes straight to that file without a dialog; null shows the
            // preview modally.
            if (outputFileName != null)
            {
                preview.A().C(outputFileName);
            }
            else
            {
                preview.ShowDialog();
            }
        }

        /// <summary>
        /// Builds the same document as the preview path, at the font size the caller gives, and
        /// writes it into the stream it is handed.
        /// </summary>
        public void PrintToStream(IList<INode> context, string defaultName, double fontSize, Stream outputStream)
        {
            nodes = context;
            Cr document = new Cr();
            document.A(defaultName);
            document.f().DefaultPageSettings.Landscape = true;
            document.f().DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
            document.a(false);
            BuildDocument(document, fontSize);
            document.A(outputStream);
        }

        /// <summary>
        /// Scales every spacing value from the font size. At 10 points the cell padding above and
        /// below is 4 and the gap between tables is 6.
        /// </summary>
        private void BuildDocument(Cr document, double fontSize)
        {
            document.a(StringTable.Ea() + Queries.A(typeof(Cr).Assembly.GetName().Version, true));
            document.B(StringTable.EB());
            AddHeaderAndFooter(document, StringTable.Eb(), fontSize);

            document.D().A().Clear();
            document.D().A(new Cs(0, 0.4 * fontSize, 0, 0.4 * fontSize));
            document.D().A(0.6 * fontSize);

            IList<INode> groups = A(nodes);

            bool hasFlag;
            int count;
            Cv table;
            // First pass: adds one summary table per visible group that is not its own parent and
            // has either more than one child or at least one flagged child.
            foreach (INode group in groups)
            {
                hasFlag = false;
                count = 0;
                foreach (INode child in A(group))
                {
                    count++;
                    if (Queries.B(child.GetValue(StringTable.EC())))
                    {
                        hasFlag = true;
                    }
                }
                // A group that is its own parent is skipped, and so is one that is not visible.
                if (group != group.Parent() && group.IsVisible())
                {
                    if (count > 1 || hasFlag)
                    {
                        table = CreateTable(group, StringTable.Eb(), fontSize);
                        document.D().A(table);
                    }

                }
            }

            bool isFirst;
            Cv nodeTable;
            // Second pass: adds one table per node under each child, after all the summary tables.
            foreach (INode group in groups)
            {
                foreach (INode child in A(group))
                {
                    isFirst = true;
                    foreach (INode node in base.A(child, true))
                    {
                        nodeTable = CreateTable(node, StringTable.Eb(), fontSize);
                        // Only the first table under each child gets this setting, which sets it
                        // apart from the tables that follow.
                        nodeTable.b(isFirst);
                        isFirst = false;
                        document.D().A(nodeTable);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one table with a bold title taken from the node, a right-aligned subtitle, gray
        /// column headers, light alternate rows, and one row per child that is not expanded.
        /// </summary>
        private Cv CreateTable(INode node, string fontName, double fontSize)
        {
            XFont font = new XFont(StringTable.Eb(), fontSize);
            // The title is 1.125 times the base size and the subtitle 0.875 times. At 8 points
            // that gives 9 and 7.
            XFont titleFont = new XFont(StringTable.Eb(), fontSize * 1.125, XFontStyle.Bold);
            XFont smallFont = new XFont(StringTable.Eb(), fontSize * 0.875);
            Cv table = new Cv();
            table.B(true);
            CQ header = new CQ(true);
            header.A(true);
            CZ title = new CZ((string)node.GetValue(StringTable.aC()), titleFont);
            title.A(CN.A);
            header.A().Add(title);
            CZ subtitle = new CZ(AppBootstrap.FormatText(StringTable.Ec()), smallFont);
            subtitle.A(CN.c);
            // The negative top margin pulls the subtitle up by a quarter of the font size, so it
            // sits tight under the title.
            subtitle.A(new Cs(0, -0.25 * fontSize, 0, 0));
            header.A().Add(subtitle);
            header.A(new Cs(0, 0, 0, 0.1 * fontSize));
            header.a(new Cs(0, 0, 0, 0));
            header.A(CN.c);
            table.A(header);
            table.B(new Cz(null, font));
            table.d().a(new Cs(0.08 * fontSize, 0.08 * fontSize, 0.08 * fontSize, 0.08 * fontSize));
            // The header cell style is a clone of the body style, so making its text white and
            // bold leaves the body cells unchanged.
            table.a((Cz)table.d().Clone());
            ((Cz)table.b()).A(XColors.White);
            ((Cz)table.b()).A(new XFont(font.FontFamily.Name, font.Size, XFontStyle.Bold));
            table.A(new Cw());
            table.C().A(XColor.FromArgb(139, 139, 139));
            table.C().a(new Cs(0, 0, 0, 0));
            table.a(new Cw());
            table.B((Cw)table.c().Clone());
            table.D().A(XColor.FromArgb(222, 222, 222));
            foreach (SortColumn column in node.Icon().a())
            {
                CX cell = new CX(column.DisplayText(), column.Position());
                // The column's alignment depends on its tooltip matching a fixed value; every
                // other column gets the other alignment.
                cell.A(AccountNames.A(column.Tooltip(), StringTable.ED()) ? CN.c : CN.A);
                table.a().A(cell);
            }
            foreach (INode child in A(node))
            {
                // Expanded children are left out. Each cell is filled in the same column order as
                // the headers above it.
                if (!child.IsExpanded())
                {
                    CW row = new CW();
                    int index = 0;
                    foreach (SortColumn column in node.Icon().a())
                    {
                        row.a()[index] = TemplateProcessor.FormatValue(child.GetValue(column.Key()), StringTable.X());
                        index++;
                    }
                    table.A().A(row);
                }
            }
            return table;
        }

        /// <summary>
        /// The rule thickness is one twelfth of the font size, drawn at half that. At 12 points the
        /// line is 0.5 wide.
        /// </summary>
        private void AddHeaderAndFooter(Cr document, string fontName, double fontSize)
        {
            double lineWidth = fontSize / 12;
            XFont font = new XFont(StringTable.Eb(), fontSize);
            XFont boldFont = new XFont(StringTable.Eb(), fontSize * 1.0, XFontStyle.Bold);
            CQ header, footer;
            CP headerRow, footerRow;
            Cp headerLine;
            Cp footerLine;
            headerRow = new CP();
            headerRow.A(true);
            CZ title = new CZ(StringTable.Ed(), boldFont);
            title.A(CN.A);
            title.A(XColor.FromArgb(177, 0, 67));
            headerRow.A(title);
            CZ date = new CZ(DateTime.Now.ToLongDateString(), font);
            date.A(CN.c);
            headerRow.A(date);
            header = new CQ(true);
            header.A(headerRow);
            headerLine = new Cp();
            headerLine.A(XColors.Black);
            headerLine.A(0.5 * lineWidth);
            headerLine.a(new Cs(0, 0, 0, 0));
            headerLine.A(new Cs(0, 0, 0, 0));
            headerLine.A(Cn.c);
            header.A(headerLine);

            document.A(header);
            footerRow = new CP();
            footerRow.A(true);
            // Keeps only the part after the backslash in the Windows identity; a name with no
            // backslash makes the index throw.
            CZ user = new CZ(AppBootstrap.FormatText(StringTable.EE(), System.Security.Principal.WindowsIdentity.GetCurrent().Name.Split('\\')[1]), font);
            user.A(CN.A);
            footerRow.A(user);
            CZ page = new CZ(AppBootstrap.FormatText(StringTable.Ee()), font);
            page.A(CN.c);
            footerRow.A(page);
            footer = new CQ(true);
            footerLine = new Cp();
            footerLine.A(XColors.Black);
            footerLine.A(0.5 * lineWidth);
            footerLine.a(new Cs(0, 0, 0, 0));
            footerLine.A(new Cs(0, 0, 0, 0));
            footerLine.A(Cn.c);
            // The footer adds its line before its row, so the rule sits above the text, while the
            // header puts its rule below.
            footer.A(footerLine);
            footer.A(footerRow);
           
            document.a(footer);
        }
    }
}
