// Stand-in for the system fonts that the GDI build of PDFsharp reaches through GDI: the core build
// (PDFsharp 6) finds no fonts on Linux by itself. Every font family is drawn with DejaVu Sans from
// Debian's fonts-dejavu-core (/usr/share/fonts/truetype/dejavu), in its bold and oblique faces.
// Install() must run before the first XFont is made (the program's start, or a test).
using System.IO;
using PdfSharp.Fonts;

namespace PdfSharp.Drawing
{
    public sealed class DejaVuFontResolver : IFontResolver
    {
        private const string Folder = "/usr/share/fonts/truetype/dejavu/";

        public static void Install()
        {
            if (!(GlobalFontSettings.FontResolver is DejaVuFontResolver))
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string face = "DejaVuSans" + (isBold || isItalic ? "-" : "") + (isBold ? "Bold" : "") + (isItalic ? "Oblique" : "");
            return new FontResolverInfo(face);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(Folder + faceName + ".ttf");
        }
    }
}
