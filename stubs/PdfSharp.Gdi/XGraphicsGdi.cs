// Stand-in for what the GDI build of PDFsharp has and the core build lacks: XGraphics.FromGraphics,
// which draws on a System.Drawing.Graphics. The core build cannot draw there, so the call throws.
using System;
using System.Drawing;

namespace PdfSharp.Drawing
{
    public static class XGraphicsGdi
    {
        public static XGraphics FromGraphics(Graphics graphics, XSize size, XGraphicsUnit unit)
        {
            throw new NotSupportedException();
        }
    }
}
