// Stand-in for PdfSharp.Forms.PagePreview of the GDI build of PDFsharp 1.x, which the core build
// lacks: a control that shows one page on a desktop background at a zoom level and has the page
// drawn by a render function. The desktop, the page sheet and its frame are drawn through
// System.Drawing. The core build cannot draw an XGraphics onto a screen Graphics, so the render
// function draws onto a page of a scratch PDF document instead and its content is not shown.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Forms
{
    /// <summary>
    /// Zoom levels of PagePreview: a percentage, or one of the fitting modes.
    /// </summary>
    public enum Zoom
    {
        Minimum = 10,
        Maximum = 800,
        Percent100 = 100,
        BestFit = -1,
        FullPage = -2,
        OriginalSize = -3,
    }

    public class PagePreview : UserControl
    {
        private Action<XGraphics> renderEvent;
        private BorderStyle borderStyle = BorderStyle.Fixed3D;
        private Color desktopColor = SystemColors.ControlDark;
        private Color pageColor = Color.White;
        private XSize pageSize = new XSize(595, 842);
        private Zoom zoom = Zoom.FullPage;
        private int zoomPercent = 100;

        public PagePreview()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// The function that draws the page content.
        /// </summary>
        public void SetRenderEvent(Action<XGraphics> renderEvent)
        {
            this.renderEvent = renderEvent;
            Invalidate();
        }

        [DefaultValue(BorderStyle.Fixed3D)]
        public new BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; base.BorderStyle = value; }
        }

        public Color DesktopColor
        {
            get { return desktopColor; }
            set { desktopColor = value; Invalidate(); }
        }

        public Color PageColor
        {
            get { return pageColor; }
            set { pageColor = value; Invalidate(); }
        }

        /// <summary>
        /// The page size in points.
        /// </summary>
        public XSize PageSize
        {
            get { return pageSize; }
            set { pageSize = value; Invalidate(); }
        }

        public Size PageSizeF
        {
            get { return new Size((int)pageSize.Width, (int)pageSize.Height); }
            set { PageSize = new XSize(value.Width, value.Height); }
        }

        public Zoom Zoom
        {
            get { return zoom; }
            set
            {
                zoom = value;
                if ((int)value > 0)
                    zoomPercent = (int)value;
                Invalidate();
            }
        }

        public int ZoomPercent
        {
            get { return zoomPercent; }
            set { zoomPercent = value; Invalidate(); }
        }

        /// <summary>
        /// Where the page sheet lies in the client area, in pixels, for the current zoom.
        /// </summary>
        public Rectangle GetPageRectangle()
        {
            const int margin = 8;
            Size client = ClientSize;
            double pixelsPerPoint;
            using (Graphics graphics = CreateGraphics())
                pixelsPerPoint = graphics.DpiX / 72.0;
            double width = pageSize.Width * pixelsPerPoint, height = pageSize.Height * pixelsPerPoint;
            double scale;
            if (zoom == Zoom.FullPage)
                scale = Math.Min((client.Width - 2 * margin) / width, (client.Height - 2 * margin) / height);
            else if (zoom == Zoom.BestFit)
                scale = (client.Width - 2 * margin) / width;
            else if (zoom == Zoom.OriginalSize)
                scale = 1;
            else
                scale = zoomPercent / 100.0;
            if (scale <= 0 || double.IsNaN(scale) || double.IsInfinity(scale))
                scale = 0.01;
            int w = (int)(width * scale), h = (int)(height * scale);
            return new Rectangle(Math.Max(margin, (client.Width - w) / 2), Math.Max(margin, (client.Height - h) / 2), w, h);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(desktopColor);
            Rectangle page = GetPageRectangle();
            using (Brush shadow = new SolidBrush(ControlPaint.Dark(desktopColor)))
                e.Graphics.FillRectangle(shadow, page.X + 4, page.Y + 4, page.Width, page.Height);
            using (Brush sheet = new SolidBrush(pageColor))
                e.Graphics.FillRectangle(sheet, page);
            e.Graphics.DrawRectangle(Pens.Black, page);
            if (renderEvent != null && pageSize.Width > 0 && pageSize.Height > 0)
            {
                using (PdfDocument document = new PdfDocument())
                {
                    PdfPage pdfPage = document.AddPage();
                    pdfPage.Width = XUnit.FromPoint(pageSize.Width);
                    pdfPage.Height = XUnit.FromPoint(pageSize.Height);
                    using (XGraphics gfx = XGraphics.FromPdfPage(pdfPage))
                        renderEvent(gfx);
                }
            }
            base.OnPaint(e);
        }
    }
}
