/*
 * Keeps a report's header, paginated body and footer, lays them out on a page, and sends the
 * result to a printer through PrintDocument events or to PDF pages. It also reads and writes the
 * report with the ObjectReader and XmlObjectWriter serializers, registering text parsers and
 * formatters for the drawing value types. LayoutContent is the shared step: from the page size in
 * millimetres and the merged margins it places header and footer and computes the body area and
 * the page count. RenderPage then draws one page from that layout. The printer path runs
 * LoadPrinterSettings and the page count in BeginPrint, and BuildDocument lays out once on its
 * first PDF page.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;

namespace Reporting
{
    // Describes a report with header, body and footer and writes it to printers, PDF documents and XML files.
    public class PrintReport : IVisitor, IBounded
    {
        // The number of the page that is printed next
        private int currentPage;
        // The total number of printable pages
        private int pageCount;
        // The PrintDocument object used for printing
        private PrintDocument printDocument;
        /// <summary>
        /// Printer margins in millimetres, filled only by LoadPrinterSettings. Unless fixed margins
        /// are used, LayoutContent takes them as a lower bound for each side of the content
        /// margins.
        /// </summary>
        private Margins printerMargins;
        private string documentName;
        private string title;
        private string creator;
        private Element2 header;
        private Element2 footer;
        private ReportBlock body;
        /// <summary>
        /// Page width and height in millimetres, set either by LoadPrinterSettings or by
        /// deserialization.
        /// </summary>
        private XSize pageSize;
        private Margins contentMargins;
        /// <summary>
        /// When true, ContentMargins are used as they are and the printer margins are ignored.
        /// </summary>
        private bool useFixedMargins;
        /// <summary>
        /// An absolute http or https address of a PDF whose first page becomes the background of
        /// every exported page.
        /// </summary>
        private string templateUrl;
        /// <summary>
        /// Area left for the body between the margins, header and footer. LayoutContent sets it,
        /// and the body reads it through IBounded while it measures.
        /// </summary>
        private XRect bounds;

        /// <summary>
        /// Starts with an empty paginated body and wires the three print events, so Print drives
        /// the BeginPrint, PrintPage and EndPrint handlers below.
        /// </summary>
        public PrintReport()
        {
            this.SetBody(new ReportBlock(true));
            this.Body().SetPaginated(true);
            // During construction the field is still null, so this branch always creates the
            // PrintDocument.
            if (this.printDocument == null)
            {
                this.printDocument = new PrintDocument();
            }
            this.printDocument.BeginPrint += new PrintEventHandler(this.OnBeginPrint);
            this.printDocument.PrintPage += new PrintPageEventHandler(this.OnPrintPage);
            this.printDocument.EndPrint += new PrintEventHandler(this.OnEndPrint);
        }

        public string DocumentName()
        {
            return this.documentName;
        }

        public void SetDocumentName(string value)
        {
            this.documentName = value;
        }

        public string Title()
        {
            return this.title;
        }

        public void SetTitle(string value)
        {
            this.title = value;
        }

        public string Creator()
        {
            return this.creator;
        }

        public void SetCreator(string value)
        {
            this.creator = value;
        }

        public Element2 Header()
        {
            return this.header;
        }

        public void SetHeader(Element2 value)
        {
            this.header = value;
        }

        public Element2 Footer()
        {
            return this.footer;
        }

        public void SetFooter(Element2 value)
        {
            this.footer = value;
        }

        public ReportBlock Body()
        {
            return this.body;
        }

        /// <summary>
        /// Private, so the body is swapped only at construction or by Deserialize. A loaded body
        /// keeps the pagination it was read with.
        /// </summary>
        private void SetBody(ReportBlock value)
        {
            this.body = value;
        }

        public XSize PageSize()
        {
            return this.pageSize;
        }

        public void SetPageSize(XSize value)
        {
            this.pageSize = value;
        }

        public Margins ContentMargins()
        {
            return this.contentMargins;
        }

        public void SetContentMargins(Margins value)
        {
            this.contentMargins = value;
        }

        public bool UseFixedMargins()
        {
            return this.useFixedMargins;
        }

        public void SetUseFixedMargins(bool value)
        {
            this.useFixedMargins = value;
        }

        public string TemplateUrl()
        {
            return this.templateUrl;
        }

        public void SetTemplateUrl(string value)
        {
            this.templateUrl = value;
        }

        public XRect Bounds()
        {
            return this.bounds;
        }

        /// <summary>
        /// Explicit IBounded member. The body receives this report as its IBounded in Measure and
        /// reads the area computed by LayoutContent.
        /// </summary>
        XRect IBounded.Bounds
        {
            get { return this.bounds; }
        }

        private void SetBounds(XRect value)
        {
            this.bounds = value;
        }

        /// <summary>
        /// Gets the PrintDocument object that is being used for printing.
        /// </summary>
        public System.Drawing.Printing.PrintDocument Printer()
        {
            return this.printDocument;
        }

        /// <summary>
        /// Prints the report.
        /// </summary>
        public void Print()
        {
            // The job name is copied just before printing, so a name set after construction still
            // takes effect.
            this.printDocument.DocumentName = this.DocumentName();
            // Raises BeginPrint once, then PrintPage until HasMorePages is false, then EndPrint.
            this.printDocument.Print();
        }

        /// <summary>
        /// Handles the PrintPage event, which occurs each time the application sends a page to the printer.
        /// </summary>
        private void OnPrintPage(object sender, PrintPageEventArgs e)
        {
            // Skips drawing when the page was already cancelled, for example by an earlier failure
            // in this handler.
            if (!e.Cancel)
            {
                try
                {
                    // Retrieve graphics object from the page event
                    System.Drawing.Graphics graphics = e.Graphics;
                    // The scale is set on the GDI graphics before it is wrapped, so everything
                    // XGraphics draws on this page is scaled by this factor.
                    graphics.ScaleTransform(1.3888888f, 1.3888888f);
                    // PageBounds comes in hundredths of an inch and is turned into points. For
                    // example a width of 827 gives 827 / 100 * 72 = 595.44 points.
                    XGraphics xGraphics = XGraphicsGdi.FromGraphics(graphics, new XSize(e.PageBounds.Width / 100f * 72f, e.PageBounds.Height / 100f * 72f), XGraphicsUnit.Point);
                    this.RenderPage(new PdfCanvas(xGraphics), this.currentPage);
                    // Moves on after drawing. With pageCount 3, printing page 3 leaves currentPage
                    // at 4, so HasMorePages becomes false and the job ends.
                    this.currentPage++;
                    e.HasMorePages = this.currentPage <= this.pageCount;
                }
                catch (Exception)
                {
                    // Any failure while drawing cancels the job rather than letting the exception
                    // escape the print event.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Handles the BeginPrint event, which occurs when the Print method is called.
        /// </summary>
        private void OnBeginPrint(object sender, PrintEventArgs e)
        {
            // Refreshes page size and printer margins without changing orientation, then counts
            // pages for that size. Resetting currentPage to 1 lets a second Print call start from
            // the first page again.
            this.LoadPrinterSettings(false);
            this.pageCount = this.ComputePageCount();
            this.currentPage = 1;
        }

        /// <summary>
        /// Handles the EndPrint event, which occurs when the Print method has completed.
        /// </summary>
        private void OnEndPrint(object sender, PrintEventArgs e)
        {
        }

        /// <summary>
        /// Converts hundredths of an inch to millimeters.
        /// </summary>
        private double HundredthsInchToMillimeters(double value)
        {
            // Multiplies by 0.254, so 100 hundredths of an inch give 25.4 mm and 827 give about
            // 210.06 mm.
            return value * 2.54 / 10;
        }
        /// <summary>
        /// Takes the page size and the margins from the printer's default page settings; optionally chooses the orientation from the report's page size first.
        /// </summary>
        public void LoadPrinterSettings(bool adjustOrientation = false)
        {
            // Only when asked, and only if a page width is known, the printer is switched to
            // landscape for a report that is wider than it is tall. Because this happens before
            // settings.Bounds is read, the size below follows the new orientation.
            if (adjustOrientation)
            {
                PdfSharp.Drawing.XSize size = this.PageSize();
                if (size.Width > 0)
                {
                    this.printDocument.DefaultPageSettings.Landscape = this.PageSize().Width > this.PageSize().Height;
                }
            }
            System.Drawing.Printing.PageSettings settings = this.printDocument.DefaultPageSettings;
            try
            {
                // Reading Bounds and Margins needs a valid printer. Without one they throw
                // InvalidPrinterException, which is handled below.
                PdfSharp.Drawing.XRect pageBounds = new XRect(settings.Bounds.X, settings.Bounds.Y, settings.Bounds.Width, settings.Bounds.Height);
                this.SetPageSize(new XSize(this.HundredthsInchToMillimeters(pageBounds.Width), this.HundredthsInchToMillimeters(pageBounds.Height)));
                this.printerMargins = new Margins(this.HundredthsInchToMillimeters(settings.Margins.Left), this.HundredthsInchToMillimeters(settings.Margins.Top), this.HundredthsInchToMillimeters(settings.Margins.Right), this.HundredthsInchToMillimeters(settings.Margins.Bottom));
            }
            catch (InvalidPrinterException)
            {
                // Fallback when no printer exists: 297 x 210 mm with 25 mm margins on every side.
                this.SetPageSize(new XSize(297,210)); //If there is no printer available, default to A4 Landscape
                this.printerMargins = new Margins(25, 25, 25, 25);
            }
        }
        /// <summary>
        /// Computes the number of pages that are required to lay out the complete report.
        /// </summary>
        public int ComputePageCount()
        {
            // Uses the stored PageSize in millimetres, so LoadPrinterSettings or a loaded report
            // must have set it first.
            XSize size = this.PageSize();
            return this.MeasurePageCount(size);
        }
        /// <summary>
        /// Computes the number of pages that are required to lay out the complete report with defined size.
        /// </summary>
        /// <param name="size">Width and height of the page as XSize</param>
        /// <returns>Total number of pages</returns>
        public int MeasurePageCount(PdfSharp.Drawing.XSize size)
        {
            // Create a measuring context instead of a real output device
            PdfCanvas canvas = new PdfCanvas(XGraphics.CreateMeasureContext(default(XSize), XGraphicsUnit.Point, XPageDirection.Downwards));
            // The measuring context has no real page, and only the size passed in bounds the
            // layout.
            return this.LayoutContent(canvas, size);
        }
        /// <summary>
        /// Lays out header, body and footer for a graphics target with a given size and computes the number of pages.
        /// </summary>
        /// <param name="canvas">The graphics target used for measuring.</param>
        /// <param name="size">A <see cref="XSize"/> structure that defines the width and height of the page.</param>
        /// <returns>Total number of pages</returns>
        public int LayoutContent(PdfCanvas canvas, PdfSharp.Drawing.XSize size)
        {
            // Create margins around the content area
            Margins margins;
            // Each side takes the larger of content and printer margin. For example content Left
            // 10 with printer Left 25 gives 25. This path relies on printerMargins having been set
            // by LoadPrinterSettings.
            if (!this.UseFixedMargins())
            {
                var current = this.ContentMargins();
                margins = new Margins(Math.Max(current.Left, this.printerMargins.Left), Math.Max(this.ContentMargins().Top, this.printerMargins.Top), Math.Max(this.ContentMargins().Right, this.printerMargins.Right), Math.Max(this.ContentMargins().Bottom, this.printerMargins.Bottom));
            }
            else
            {
                margins = this.ContentMargins();
            }
            double headerHeight = 0;
            double footerHeight = 0;
            if (this.Header() != null)
            {
                // The header is as wide as the space between the margins
                this.Header().Measure(canvas, size.Width - margins.Left - margins.Right - this.Header().Margin.Left - this.Header().Margin.Right, -1, null);
                // Height taken by the header at the top
                headerHeight = this.Header().Size.Height + this.Header().Margin.Top + this.Header().Margin.Bottom;
                // The header's top-left corner sits inside the page margins, shifted by the
                // header's own margins.
                this.Header().Arrange(new PdfSharp.Drawing.XPoint(margins.Left + this.Header().Margin.Left, margins.Top + this.Header().Margin.Top), 0, 0);
            }
            if (this.Footer() != null)
            {
                // The footer is measured against the width between the page margins only. Its own
                // left and right margins are not subtracted here, unlike for the header.
                this.Footer().Measure(canvas, size.Width - margins.Left - margins.Right, -1, null);
                // Height taken by the footer at the bottom
                footerHeight = this.Footer().Size.Height + this.Footer().Margin.Top + this.Footer().Margin.Bottom;
                // Places the footer flush with the bottom margin. With height 297, bottom margin
                // 25, footer height 10 and footer margins 1 and 1, footerHeight is 12 and y = 297
                // - 25 - 12 + 1 = 261.
                this.Footer().Arrange(new XPoint(margins.Left + this.Footer().Margin.Left, size.Height - margins.Bottom - footerHeight + this.Footer().Margin.Top), 0, 0);
            }
            // Area of the body between header and footer
            this.SetBounds(new PdfSharp.Drawing.XRect(margins.Left + ((Element2)this.Body()).Margin.Left, margins.Top + headerHeight + ((Element2)this.Body()).Margin.Top, size.Width - margins.Left - margins.Right - ((Element2)this.Body()).Margin.Left - ((Element2)this.Body()).Margin.Right, size.Height - margins.Top - margins.Bottom - ((Element2)this.Body()).Margin.Top - ((Element2)this.Body()).Margin.Bottom - headerHeight - footerHeight));
            // Passes this report as IBounded so the body can read the bounds just stored. The
            // bounds must therefore be set before Measure.
            this.Body().Measure(canvas, this.Bounds().Width, this.Bounds().Height, this);
            ((Element2)this.Body()).Arrange(this.Bounds().TopLeft, 1, this.Bounds().TopLeft.Y);
            // RowSpan counts the pages beyond the first, so a RowSpan of 0 means one page. The
            // count is stored for RenderPage and the print loop and is also returned.
            this.pageCount = this.Body().RowSpan + 1;
            return this.Body().RowSpan + 1;
        }
        /// <summary>
        /// Draws the report on the graphics and on the specified page.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="page"></param>
        public void RenderPage(PdfCanvas canvas, int page)
        {
            // Header and footer get the current page number and the total under two attribute
            // names before they are drawn, so their text can show them. They are rendered with
            // page argument 0, while the body gets the actual page number.
            if (this.Header() != null)
            {
                this.Header().SetAttribute(StringTable.GetText437(), page.ToString());
                this.Header().SetAttribute(StringTable.GetText438(), this.pageCount.ToString());
                this.Header().Render(canvas, 0, this, null);
            }
            this.Body().Render(canvas, page, this, null);
            if (this.Footer() != null)
            {
                this.Footer().SetAttribute(StringTable.GetText437(), page.ToString());
                this.Footer().SetAttribute(StringTable.GetText438(), this.pageCount.ToString());
                this.Footer().Render(canvas, 0, this, null);
            }
        }

        public void ExportPdf(string path)
        {
            // The document is bound to a file path. The Close call at the end of BuildDocument
            // writes it out.
            this.BuildDocument(new PdfDocument(path));
        }
        /// <summary>
        /// Writes the report to the stream to make a PDF file.
        /// </summary>
        public void SaveToStream(System.IO.Stream stream)
        {
            PdfSharp.Pdf.PdfDocument document = new PdfDocument();
            this.BuildDocument(document);
            // The false argument leaves the caller's stream open after saving.
            document.Save(stream, false);
        }
        /// <summary>
        /// Writes the report as pages to a PdfDocument object.
        /// </summary>
        public void BuildDocument(PdfSharp.Pdf.PdfDocument document)
        {
            // Title and creator go into the PDF document information before any page is added.
            document.Info.Elements.SetString(StringTable.GetText439(), this.Title());
            document.Info.Creator = this.Creator();
            // A zero width or height means no page size was loaded or measured, so no page size
            // can be derived.
            if (this.PageSize().Width == 0 || this.PageSize().Height == 0)
            {
                throw new InvalidOperationException(StringTable.GetText440());
            }
            // Determine the page size
            PdfSharp.PageSize pdfPageSize = PdfSharp.PageSize.A4;
            // 1) Determine closest matching page size portrait
            XSize requiredSize = new XSize(((PageSize().Width > PageSize().Height) ? PageSize().Height / 25.4f : PageSize().Width / 25.4f) * 72, ((PageSize().Width > PageSize().Height) ? PageSize().Width / 25.4f : PageSize().Height / 25.4F) * 72);
            // Picks the first standard size within 1% in both dimensions. The 595 x 842 points of
            // A4 match the example above. If nothing matches, A4 stays selected.
            foreach (PdfSharp.PageSize candidate in Enum.GetValues(typeof(PdfSharp.PageSize)))
            {
                if (candidate != PdfSharp.PageSize.Undefined)
                {
                    XSize candidateSize = PdfSharp.PageSizeConverter.ToSize(candidate);
                    // Compare to required page size and choose the closest match
                    double widthDeviation = (candidateSize.Width - requiredSize.Width) / requiredSize.Width;
                    double heightDeviation = (candidateSize.Height - requiredSize.Height) / requiredSize.Height;
                    if ((Math.Abs(widthDeviation) < 0.01) && (Math.Abs(heightDeviation) < 0.01))
                    {
                        pdfPageSize = candidate;
                        break;
                    }
                }
            }
            // 2) Page size in mm in the report's orientation
            XSize layoutSize = PdfSharp.PageSizeConverter.ToSize(pdfPageSize);
            // Converts the chosen size back to millimetres and puts it in the report's
            // orientation, for example 297 x 210 for a landscape A4 report. This keeps layout in
            // the same units as LoadPrinterSettings.
            if (PageSize().Width > PageSize().Height)
            {
                layoutSize = new XSize(PdfSharp.Drawing.XUnit.FromPoint(layoutSize.Height).Millimeter, PdfSharp.Drawing.XUnit.FromPoint(layoutSize.Width).Millimeter);
            }
            else
            {
                layoutSize = new XSize(PdfSharp.Drawing.XUnit.FromPoint(layoutSize.Width).Millimeter, PdfSharp.Drawing.XUnit.FromPoint(layoutSize.Height).Millimeter);
            }
            PdfPage templatePage = null;
            if (!string.IsNullOrEmpty(this.TemplateUrl()))
            {
                // read the PDF template document
                Uri templateUri;
                // Only absolute http and https addresses are accepted. Anything else stops the
                // export before a request is made.
                if (!Uri.TryCreate(this.TemplateUrl(), UriKind.Absolute, out templateUri) || (templateUri.Scheme != Uri.UriSchemeHttp && templateUri.Scheme != Uri.UriSchemeHttps))
                {
                    throw new InvalidOperationException("The template URL must be an absolute http or https address.");
                }
                System.Net.WebRequest request = System.Net.WebRequest.Create(templateUri);
                using (System.Net.WebResponse response = request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (MemoryStream buffer = new MemoryStream())
                        {
                            global::App.Storage.Xml.Helpers.CopyStream(responseStream, buffer);
                            // Rewinds the copied data so PdfReader reads from its start.
                            buffer.Seek(0, System.IO.SeekOrigin.Begin);
                            // Import mode is what PdfSharp needs before pages of this document can
                            // be added to another one.
                            PdfDocument template = PdfSharp.Pdf.IO.PdfReader.Open(buffer, PdfDocumentOpenMode.Import);
                            // The first page of the template is the background of every page.
                            templatePage = template.Pages[0];
                        }
                    }
                }
            }
            // Showing out at least one page even if there is no data included.
            for (int pageNumber = 1; pageNumber <= global::System.Math.Max(1, this.pageCount); pageNumber++)
            {
                // create new page unless there is the PDF template document
                PdfPage pdfPage = templatePage == null ? document.AddPage() : document.AddPage(templatePage);
                pdfPage.Orientation = (this.PageSize().Width > this.PageSize().Height) ? PdfSharp.PageOrientation.Landscape : PdfSharp.PageOrientation.Portrait;
                pdfPage.Size = pdfPageSize;
                PdfCanvas canvas = new PdfCanvas(XGraphics.FromPdfPage(pdfPage));
                // Layout runs once, on the first real PDF page, which also updates the page count
                // used by the loop and by RenderPage.
                if (pageNumber == 1)
                {
                    // the layout size is given in mm
                    this.LayoutContent(canvas, layoutSize);
                }
                this.RenderPage(canvas, pageNumber);
            }
            // Close Stream
            document.Close();
        }
        /// <summary>
        /// Opens a report from a file that contains the XML serialized stream of the report.
        /// </summary>
        public static PrintReport LoadFromFile(string path)
        {
            // Opens read-only while others may still read. The stream is disposed once
            // LoadFromStream has returned.
            using (System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                return LoadFromStream(stream);
            }
        }
        /// <summary>
        /// Opens a report from a serialized stream.
        /// </summary>
        public static PrintReport LoadFromStream(System.IO.Stream stream)
        {
            using (ObjectReader reader = new ObjectReader(stream))
            {
                // Each registration maps a serialized element name to the class the reader creates
                // for it. An element type missing here cannot be read back.
                reader.RegisterType(StringTable.GetText441(), typeof(PrintReport));
                reader.RegisterType(StringTable.GetText429(), typeof(ReportBlock));
                reader.RegisterType(StringTable.GetText442(), typeof(TextRun));
                reader.RegisterType(StringTable.GetText443(), typeof(StyledText));
                reader.RegisterType(StringTable.GetText444(), typeof(Sql.TextStyle));
                reader.RegisterType(StringTable.GetText435(), typeof(PictureElement));
                reader.RegisterType(StringTable.GetText426(), typeof(Rule));
                reader.RegisterType(StringTable.GetText445(), typeof(TableLayout));
                reader.RegisterType(StringTable.GetText425(), typeof(Panel));
                reader.RegisterType(StringTable.GetText446(), typeof(ReportCell));
                reader.RegisterType(StringTable.GetText198(), typeof(ReportChart));
                reader.RegisterType(StringTable.GetText447(), typeof(ReportShape));
                reader.RegisterType(StringTable.GetText448(), typeof(ReportField));
                // Sizes are two values separated by a semicolon and parsed with the invariant
                // culture, so "210;297" becomes 210 x 297 regardless of the local decimal
                // separator. Any other part count throws FormatException.
                reader.RegisterParser(typeof(PdfSharp.Drawing.XSize), (string s) =>
                {
                    string[] split = s.Split(';');
                    if (split.Length != 2)
                        throw new FormatException(string.Format(StringTable.GetText459(), s));
                    return new XSize(double.Parse(split[0], CultureInfo.InvariantCulture), double.Parse(split[1], CultureInfo.InvariantCulture));
                });
                reader.RegisterParser(typeof(PdfSharp.Drawing.XRect), (string s) =>
                {
                    string[] split = s.Split(';');
                    if (split.Length != 4)
                        throw new FormatException(string.Format(StringTable.GetText459(), s));
                    return new XRect(double.Parse(split[0], CultureInfo.InvariantCulture), double.Parse(split[1], CultureInfo.InvariantCulture), double.Parse(split[2], CultureInfo.InvariantCulture), double.Parse(split[3], CultureInfo.InvariantCulture));
                });
                // Four semicolon-separated values in the same order that WriteReport writes them:
                // Left, Top, Right, Bottom.
                reader.RegisterParser(typeof(Margins), (string s) =>
                {
                    string[] split = s.Split(';');
                    if (split.Length != 4)
                        throw new FormatException(string.Format(StringTable.GetText459(), s));
                    return new Margins(double.Parse(split[0], CultureInfo.InvariantCulture), double.Parse(split[1], CultureInfo.InvariantCulture), double.Parse(split[2], CultureInfo.InvariantCulture), double.Parse(split[3], CultureInfo.InvariantCulture));
                });
                reader.RegisterParser(typeof(PdfSharp.Drawing.XFont), (string s) =>
                 {
                     // A font needs exactly three parts, family, size and style. The size is
                     // parsed with the invariant culture, and the style must equal one of six
                     // table strings or a FormatException is thrown.
                     string[] split = s.Split(StringTable.GetText78().ToCharArray());
                     if (split.Length != 3)
                     {
                         throw new FormatException(string.Format(StringTable.GetText460(), s));
                     }
                     XFontStyle style;
                     if (split[2] == StringTable.GetText461())
                     {
                         style = XFontStyle.Bold;
                     }
                     else if (split[2] == StringTable.GetText462())
                     {
                         style = XFontStyle.BoldItalic;
                     }
                     else if (split[2] == StringTable.GetText463())
                     {
                         style = XFontStyle.Italic;
                     }
                     else if (split[2] == StringTable.GetText464())
                     {
                         style = XFontStyle.Regular;
                     }
                     else if (split[2] == StringTable.GetText465())
                     {
                         style = XFontStyle.Strikeout;
                     }
                     else if (split[2] == StringTable.GetText466())
                     {
                         style = XFontStyle.Underline;
                     }
                     else
                     {
                         throw new FormatException(string.Format(StringTable.GetText460(), s));
                     }
                     return new XFont(split[0], double.Parse(split[1], CultureInfo.InvariantCulture), style);
                 });
                reader.RegisterParser(typeof(PdfSharp.Drawing.XColor), (string s) =>
                {
                    // Accepts only nine-character text with the table prefix. The following four
                    // two-digit hex pairs are read in order as alpha, red, green and blue.
                    if (s.Length == 9 && s.StartsWith(StringTable.GetText467()))
                        return XColor.FromArgb(Convert.ToByte(s.Substring(1, 2), 16), Convert.ToByte(s.Substring(3, 2), 16), Convert.ToByte(s.Substring(5, 2), 16), Convert.ToByte(s.Substring(7, 2), 16));
                    throw new FormatException(string.Format(StringTable.GetText468(), s));
                });
                // Text that matches none of the known names, including a missing value, falls back
                // to None.
                reader.RegisterParser(typeof(GroupingMode), (string s) =>
                {
                    if (s == StringTable.GetText469())
                        return GroupingMode.Rows;
                    if (s == StringTable.GetText470())
                        return GroupingMode.All;
                    if (s == StringTable.GetText471())
                        return GroupingMode.Columns;
                    return GroupingMode.None;
                });
                reader.RegisterParser(typeof(ResultGrouping), (string s) =>
                {
                    if (s == StringTable.GetText472())
                        return ResultGrouping.None;
                    if (s == StringTable.GetText470())
                        return ResultGrouping.All;
                    if (s == StringTable.GetText473())
                        return ResultGrouping.Total;
                    return ResultGrouping.None;
                });
                // The root element name must match the one WriteReport passes to WriteElement.
                return (PrintReport)reader.ReadObject(StringTable.GetText449());
            }
        }
        /// <summary>
        /// Saves the report to a file in XML format.
        /// </summary>
        public void SaveReport(string path)
        {
            // FileMode.Create replaces any existing file at the path.
            using (System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read))
            {
                this.WriteReport(stream);
            }
        }
        /// <summary>
        /// Saves the report to a serialized stream.
        /// </summary>
        public void WriteReport(System.IO.Stream stream)
        {
            using (XmlObjectWriter writer = new XmlObjectWriter(stream))
            {
                writer.RegisterFormatter(typeof(PdfSharp.Drawing.XSize), o =>
                {
                    PdfSharp.Drawing.XSize p = (PdfSharp.Drawing.XSize)o;
                    // Empty or all-zero sizes give null instead of text. LoadFromStream reads
                    // attributes with a null fallback.
                    if (p.IsEmpty || (p.Height == 0 & p.Width == 0))
                        return null;
                    return string.Format(CultureInfo.InvariantCulture, StringTable.GetText474(), p.Width, p.Height);
                });
                writer.RegisterFormatter(typeof(PdfSharp.Drawing.XRect), o =>
                {
                    PdfSharp.Drawing.XRect p = (PdfSharp.Drawing.XRect)o;
                    if (p.IsEmpty || (p.Left == 0 & p.Top == 0 & p.Width == 0 & p.Height == 0))
                        return null;
                    return string.Format(CultureInfo.InvariantCulture, StringTable.GetText475(), p.Left, p.Top, p.Width, p.Height);
                });
                writer.RegisterFormatter(typeof(Margins), o =>
                {
                    Margins p = (Margins)o;
                    if (p.Left == 0 && p.Top == 0 && p.Right == 0 && p.Bottom == 0)
                        return null;
                    return string.Format(CultureInfo.InvariantCulture, StringTable.GetText475(), p.Left, p.Top, p.Right, p.Bottom);
                });
                writer.RegisterFormatter(typeof(PdfSharp.Drawing.XColor), o =>
                {
                    PdfSharp.Drawing.XColor p = (PdfSharp.Drawing.XColor)o;
                    if (p.IsEmpty)
                        return null;
                    // PdfSharp keeps alpha as a fraction from 0 to 1, so it is scaled to 0–255,
                    // for example 0.5 becomes 127. Red, green and blue are already bytes.
                    return string.Format(CultureInfo.InvariantCulture, StringTable.GetText476(), (int)(p.A * 255), p.R, p.G, p.B);
                });
                writer.RegisterFormatter(typeof(GroupingMode), o =>
                {
                    switch ((GroupingMode)o)
                    {
                        // None is written as null. Values outside the named members throw instead
                        // of writing text the reader could not parse.
                        case GroupingMode.None:
                            return null;
                        case GroupingMode.Rows:
                            return StringTable.GetText469();
                        case GroupingMode.All:
                            return StringTable.GetText470();
                        case GroupingMode.Columns:
                            return StringTable.GetText471();
                        default:
                            throw new ArgumentOutOfRangeException("o");
                    }
                });
                writer.RegisterFormatter(typeof(ResultGrouping), o =>
                {
                    switch ((ResultGrouping)o)
                    {
                        case ResultGrouping.None:
                            return null;
                        case ResultGrouping.All:
                            return StringTable.GetText470();
                        case ResultGrouping.Total:
                            return StringTable.GetText473();
                        default:
                            throw new ArgumentOutOfRangeException("o");
                    }
                });
                writer.RegisterFormatter(typeof(PdfSharp.Drawing.XFont), o =>
                {
                    PdfSharp.Drawing.XFont p = (PdfSharp.Drawing.XFont)o;
                    string style;
                    // Only the six single styles and BoldItalic can be written. A combination such
                    // as Bold with Underline reaches the default branch and throws.
                    switch (p.Style)
                    {
                        case XFontStyle.Bold:
                            style = StringTable.GetText461();
                            break;
                        case XFontStyle.BoldItalic:
                            style = StringTable.GetText462();
                            break;
                        case XFontStyle.Italic:
                            style = StringTable.GetText463();
                            break;
                        case XFontStyle.Regular:
                            style = StringTable.GetText464();
                            break;
                        case XFontStyle.Strikeout:
                            style = StringTable.GetText465();
                            break;
                        case XFontStyle.Underline:
                            style = StringTable.GetText466();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("o");
                    }
                    return string.Format(CultureInfo.InvariantCulture, StringTable.GetText477(), p.FontFamily.Name, p.Size, style);
                });
                // Writes this report under the root name that LoadFromStream expects.
                // XmlObjectWriter then calls IVisitor.Serialize below to collect its values.
                writer.WriteElement(StringTable.GetText449(), this);
            }
        }
        /// <summary>
        /// Called by the serialization system to get the property values to write to the stream.
        /// </summary>
        void IVisitor.Serialize(XmlObjectWriter writer)
        {
            // The attribute and element names here must match those read in Deserialize. The root
            // name matches the PrintReport registration in LoadFromStream.
            writer.SetRootName(StringTable.GetText441());
            writer.AddAttribute(StringTable.GetText196(), this.DocumentName());
            writer.AddAttribute(StringTable.GetText450(), this.Title());
            writer.AddAttribute(StringTable.GetText451(), this.Creator());
            writer.AddAttribute(StringTable.GetText452(), this.PageSize());
            writer.AddAttribute(StringTable.GetText453(), this.ContentMargins());
            writer.AddAttribute(StringTable.GetText454(), this.UseFixedMargins());
            writer.AddAttribute(StringTable.GetText455(), this.TemplateUrl());
            // Header, footer and body are written as child elements through their own
            // serialization, after the plain attributes.
            writer.AddElement(StringTable.GetText456(), this.Header());
            writer.AddElement(StringTable.GetText457(), this.Footer());
            writer.AddElement(StringTable.GetText458(), this.Body());
        }
        /// <summary>
        /// Called by the serialization system to set the property values from the stream.
        /// </summary>
        void IVisitor.Deserialize(ObjectReader reader)
        {
            // Reads the same names that Serialize writes, with null as the fallback for a missing
            // attribute.
            this.SetDocumentName(reader.ReadAttribute<string>(StringTable.GetText196(), null));
            this.SetTitle(reader.ReadAttribute<string>(StringTable.GetText450(), null));
            this.SetCreator(reader.ReadAttribute<string>(StringTable.GetText451(), null));
            this.SetPageSize(reader.ReadAttribute<PdfSharp.Drawing.XSize>(StringTable.GetText452(), null));
            this.SetContentMargins(reader.ReadAttribute<Margins>(StringTable.GetText453(), null));
            this.SetUseFixedMargins(reader.ReadAttribute<bool>(StringTable.GetText454(), null));
            this.SetTemplateUrl(reader.ReadAttribute<string>(StringTable.GetText455(), null));
            this.SetHeader((Element2)reader.ReadElement(StringTable.GetText456()));
            this.SetFooter((Element2)reader.ReadElement(StringTable.GetText457()));
            // Replaces the body made by the constructor with the loaded one.
            this.SetBody((ReportBlock)reader.ReadElement(StringTable.GetText458()));
        }
    }
}
