using System.Drawing;
using System;
using PdfSharp.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using Reporting;

namespace Reporting
{
    /// <summary>
    /// Element zum Darstellen von Bildern
    /// </summary>
    public class PictureElement
        : Element2
    {
        #region Member

        /// <summary>
        /// Das gespeicherte Bild.
        /// </summary>
        private EmbeddedImage bild = new EmbeddedImage();

        /// <summary>
        /// Größe des Bildes
        /// </summary>
        private XSize bildgröße;

        #endregion Member
        #region Generated Properties

        /// <summary>
        /// Größe des Bildes in Millimetern. Ohne Angabe wird sie aus der
        /// Pixelgröße des Bildes bei 300 DPI berechnet.
        /// </summary>
        public new XSize Background
        {
            // This property hides Background and holds the image size in mm. An empty size or a
            // zero side means automatic sizing.
            get { return bildgröße; }
            // The setter stores the image size.
            set { bildgröße = value; }
        }

        #endregion Generated Properties
        #region Construktion

        /// <summary>
        /// Konstruiert ein neues Bild-Element
        /// </summary>
        public PictureElement()
        {
        }

        /// <summary>
        /// Konstruiert ein neues Bild-Element.
        /// </summary>
        /// <param name="stream">Zu ladender Stream</param>
        public PictureElement(Stream stream)
        {
            // The image is loaded immediately.
            LoadFromStream(stream);
        }

        /// <summary>
        /// Konstruiert ein neues Bild-Element.
        /// </summary>
        /// <param name="fileName">Zu ladender Dateiname</param>
        public PictureElement(string fileName)
        {
            // The file is opened and read right away.
            LoadFromFile(fileName);
        }

        #endregion Construktion
        #region Methoden

        /// <summary>
        /// Lädt eine Datei als Bild.
        /// </summary>
        /// <param name="fileName">Dateiname</param>
        public void LoadFromFile(string fileName)
        {
            // The file is opened read-only with shared read access, and the stream is closed after
            // loading.
            using (FileStream dataStream = new FileStream(fileName,
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // The content is passed to LoadFromStream.
                LoadFromStream(dataStream);
            }
        }

        /// <summary>
        /// Lädt einen Datenstrom als Bild.
        /// </summary>
        /// <param name="stream">Datenstrom</param>
        public void LoadFromStream(Stream stream)
        {
            // The loaded data replaces the earlier image.
            bild.LoadFrom(stream);
        }

        /// <summary>
        /// Berechnet die Größe eines Bild-Elements.
        /// </summary>
        /// <param name="context">Druckkontext</param>
        /// <param name="breite">Breite des Elements</param>
        /// <param name="höhe">Höhe des Elements</param>
        /// <param name="style">Systemstil</param>
        public override void Measure(PdfCanvas context, double breite, double höhe,
            IBounded style)
        {
            // Bildgröße ermitteln.
            XSize imGrö;
            // If either side is zero, the size is derived from the pixels.
            if (this.Background.IsEmpty ||
                this.Background.Width == 0 ||
                this.Background.Height == 0)
            {
                // Mit (Zwangs-)DPI-Angabe von 300 DPI ausgeben
                XSize image = bild.Size;
                // Pixels at 300 DPI are converted to mm. 600 px gives 600/300*25.4 = 50.8 mm.
                imGrö = new XSize(
                    (image.Width / 300.0) * 25.4f,
                    bild.Size.Height / 300.0 * 25.4f);
            }
            else
            {
                // An explicit size is used unchanged, even if it distorts the aspect ratio.
                imGrö = this.Background;
            }
            // Anpassen der Größe
            imGrö.Width += Padding.Left + Padding.Right;
            // The padding is added to the image size.
            imGrö.Height += Padding.Top + Padding.Bottom;
            // Größe des Elements setzen
            base.Size = imGrö;
        }

        /// <summary>
        /// Druckt ein Bild-Element.
        /// </summary>
        /// <param name="context">Druckkontext</param>
        /// <param name="zeile">Aktuelle Zeile</param>
        /// <param name="style">Style zum Drucken</param>
        /// <param name="zusatz">Zusätzlicher Style</param>
        public override void Render(PdfCanvas context, int zeile,
            IBounded style, IDictionary<string, string> zusatz)
        {
            // Das Bild darf nur in seiner Startzeile gezeichnet werden!
            if (this.Level == zeile)
            {
                // The image is offset by the padding, and since Size already includes the padding,
                // it is subtracted again so the drawn rectangle covers only the image. Drawing happens only on the start
                // row, with no border or background.
                context.DrawImage(bild,
                    new XRect(Origin.X + Padding.Left,
                        Origin.Y + Padding.Top,
                        Size.Width - Padding.Left - Padding.Right,
                        Size.Height - Padding.Top - Padding.Bottom));
            }
        }

        #endregion Methoden
        #region IClonable-Member

        /// <summary>
        /// Erzeugt eine Kopie des aktuellen Elements. 
        /// </summary> 
        /// <returns>
        /// Erzeugte Kopie
        /// </returns>
        public override object Clone()
        {
            // The image is copied through its data, so the copy does not share the same
            // EmbeddedImage.
            PictureElement neu = (PictureElement)base.Clone();
            // The image size is copied.
            neu.Background = this.Background;
            // The stream wraps the byte data.
            MemoryStream ms = new MemoryStream(bild.Data);
            // The copy loads the image anew.
            neu.LoadFromStream(ms);
            // The copy is returned.
            return neu;
        }

        #endregion IClonable-Member
        #region FXD-Files

        /// <summary>
        /// Schreibt den Inhalt eines Bild-Objektes in eine
        /// Fxd-Datei.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public override void Serialize(XmlObjectWriter node)
        {
            // The image data is written as Base64 text content of the node.
            base.Serialize(node);
            // The root name is set.
            node.SetRootName(StringTable.GetText435());
            // The image size is written as an attribute.
            node.AddAttribute(StringTable.GetText436(), Background);
            // The content is the image data as Base64.
            node.AddContent(Convert.ToBase64String(bild.Data));
        }

        /// <summary>
        /// Liest die Einstellungen aus einem XML-Fragment
        /// und lädt das Bild.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public override void Deserialize(ObjectReader node)
        {
            // The base values and size are read first, then the image from the Base64 text.
            // Invalid text throws a FormatException.
            base.Deserialize(node);
            // The image size is read.
            this.Background = node.Attribut<XSize>(
                StringTable.GetText436(), null);
            // The node text is decoded from Base64.
            MemoryStream ms = new MemoryStream(Convert.
                FromBase64String(node.Text));
            // The image is loaded from the decoded data.
            this.LoadFromStream(ms);
        }

        #endregion FXD-Files
    }
}
