using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using Reporting;
using Xunit;

namespace Inventory.Tests
{
    public class ReportTests
    {
        private static PrintReport Report(out TableLayout table)
        {
            DejaVuFontResolver.Install();
            XFont font = new XFont("Arial", 10, XFontStyleEx.Regular);
            PrintReport report = new PrintReport();
            report.SetTitle("Devices");
            report.SetPageSize(new XSize(210, 297));
            report.SetContentMargins(new Margins(10, 10, 10, 10));
            report.SetUseFixedMargins(true);
            report.SetHeader(new TextRun("Inventory", font));
            report.Body().Items.Add(new StyledText("A paragraph long enough to be wrapped onto a second line of the page by the styled text element.", font));
            report.Body().Items.Add(new Rule());
            Panel panel = new Panel();
            panel.Add2(new TextRun("In a panel", font));
            report.Body().Items.Add(panel);
            using (Bitmap bitmap = new Bitmap(8, 8))
            using (MemoryStream png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                png.Position = 0;
                report.Body().Items.Add(new PictureElement(png));
            }
            table = new TableLayout();
            table.SetPaginated(true);
            table.Columns[0] = new ReportShape { Width = 1, Cell = "Id" };
            table.Columns[1] = new ReportShape { Width = 3, Cell = "Name" };
            table.Suffix = new StyledText("", font);
            table.Summary = new StyledText("", font);
            for (int i = 0; i < 120; i++)
            {
                table.Rows[i].Cells[0] = i.ToString();
                table.Rows[i].Cells[1] = "Device " + i;
            }
            report.Body().Items.Add(table);
            return report;
        }

        /// <summary>
        /// The table runs on to a second page, which repeats its header row. ExportPdf itself stops
        /// when the document is written: the key of the title entry is a hidden string, not a PDF
        /// name.
        /// </summary>
        [Fact]
        public void Layout_PaginatesAndDrawsPdfPages()
        {
            TableLayout table;
            PrintReport report = Report(out table);
            Assert.Equal(2, report.ComputePageCount());

            PdfDocument document = new PdfDocument();
            report.BuildDocument(document);
            Assert.Equal(2, document.PageCount);
            ReportCell[] cells = table.Children.OfType<ReportCell>().ToArray();
            Assert.Equal(new[] { "-1@1", "0@1", "62@1", "-1@2", "63@2", "119@2" },
                cells.Where(c => c.RowIndex < 1 || c.RowIndex == 62 || c.RowIndex == 63 || c.RowIndex == 119).Select(c => c.RowIndex + "@" + c.Level));
            Assert.Equal(1, table.RowSpan);
            // The rule's stroke is on its own page only.
            Assert.Contains("\nS\n", Rendered(report, 1));
            Assert.DoesNotContain("\nS\n", Rendered(report, 2));

            string path = Path.GetTempFileName();
            ArgumentException stop = Assert.ThrowsAny<ArgumentException>(() => report.ExportPdf(path));
            Assert.Contains("PDF name", stop.Message);
            File.Delete(path);
        }

        private static string Rendered(PrintReport report, int pageNumber)
        {
            PdfPage page = new PdfDocument().AddPage();
            using (XGraphics graphics = XGraphics.FromPdfPage(page))
                report.RenderPage(new PdfCanvas(graphics), pageNumber);
            StringBuilder content = new StringBuilder();
            foreach (PdfItem item in page.Contents.Elements)
                content.Append(Encoding.ASCII.GetString(((PdfContent)((PdfReference)item).Value).Stream.UnfilteredValue));
            return content.ToString();
        }

        /// <summary>
        /// Sizes, margins, fonts, colours and numbers are written through hidden format strings, and
        /// TextRun and StyledText are written under one hidden name and registered for reading
        /// under another, so only reports without them come back: this one has texts, flags, rules,
        /// panels and table cells.
        /// </summary>
        [Fact]
        public void SaveReport_AndLoadFromFileGiveTheSameReport()
        {
            PrintReport report = new PrintReport();
            report.SetTitle("Devices");
            report.SetCreator("tests");
            report.SetUseFixedMargins(true);
            Panel header = new Panel();
            header.Add2(new Rule());
            report.SetHeader(header);
            report.Body().Items.Add(new Rule());
            TableLayout table = new TableLayout();
            table.Rows[0].Cells[0] = "1";
            table.Rows[0].Cells[1] = "Device 1";
            report.Body().Items.Add(table);
            string path = Path.GetTempFileName();
            report.SaveReport(path);

            PrintReport loaded = PrintReport.LoadFromFile(path);
            File.Delete(path);
            Assert.Equal(new[] { "Devices", "tests" }, new[] { loaded.Title(), loaded.Creator() });
            Assert.True(loaded.UseFixedMargins());
            Assert.IsType<Rule>(Assert.Single(((Panel)loaded.Header()).Background));
            Assert.IsType<Rule>(loaded.Body().Items[0]);
            Assert.Equal(new[] { "1", "Device 1" }, ((TableLayout)loaded.Body().Items[1]).Rows[0].Cells);
        }

        [Fact]
        public void LoadFromFile_StopsAtAPageSizeWrittenThroughAHiddenFormat()
        {
            PrintReport report = new PrintReport();
            report.SetPageSize(new XSize(210, 297));
            string path = Path.GetTempFileName();
            report.SaveReport(path);
            Assert.Equal("GetText459", Assert.Throws<FormatException>(() => PrintReport.LoadFromFile(path)).Message);
            File.Delete(path);
        }
    }
}
