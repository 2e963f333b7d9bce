/*
 * Holds the text, font and color of a piece of PDF output, and writes or reads them through
 * XmlObjectWriter and ObjectReader. Font and color become attributes of the root element and the
 * text becomes its content. Deserialize uses the same attribute names as Serialize, so a written
 * style reads back into the same fields.
 */
using System;
using PdfSharp.Drawing;

namespace Sql
{
    using Reporting;

    /// <summary>
    /// PDF'e yazılacak metni ve biçimini ifade eder
    /// </summary>
    public class TextStyle : IVisitor
    {
        #region Constructors
        public TextStyle()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Pdf'e yazılacak metin
        /// </summary>
        public String Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Pdf'te kullanılacak font tipi
        /// </summary>
        public XFont Font
        {
            get { return font; }
            set { font = value; }
        }

        /// <summary>
        /// Pdf'te kullanılacak yazı rengi
        /// </summary>
        public XColor Color
        {
            get { return color; }
            set { color = value; }
        }
        #endregion

        #region Metodlar
        public void Serialize(XmlObjectWriter cPropsArchive)
        {
            cPropsArchive.SetRootName(StringTable.GetText444());
            cPropsArchive.AddAttribute(StringTable.GetText504(), Font);
            cPropsArchive.AddAttribute(StringTable.GetText505(), Color);
            cPropsArchive.AddContent(Text);
        }
        public void Deserialize(ObjectReader cPropsUnarchive)
        {
            Font = cPropsUnarchive.GetAttribute<XFont>(StringTable.GetText504(), null);
            Color = cPropsUnarchive.GetAttribute<XColor>(StringTable.GetText505(), null);
            // A null content becomes StringTable.GetText7, so Text is not left null after reading.
            Text = cPropsUnarchive.GetContent() ?? StringTable.GetText7();
        }
        #endregion

        #region Instance Fields
        private String text;
        private XFont font;
        private XColor color;
        #endregion
    }
}
