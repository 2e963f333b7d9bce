using System.Collections.Generic;
using System.Drawing;
using Reporting;
using PdfSharp.Drawing;

namespace Reporting
{
    /// <summary>
    /// Klasse zum Drucken einer Linie.
    /// </summary>
    public class Rule
        : Element2
    {
        #region Member

        /// <summary>
        /// Liniendicke der Linie.
        /// </summary>
        private double wertLinienBreite;

        /// <summary>
        /// Farbe der Linie.
        /// </summary>
        private XColor stift;

        #endregion Member
        #region Generated Properties

        /// <summary>
        /// Strichstärke der Linie in mm.
        /// </summary>
        public new double Background
        {
            // This property hides Element2.Background and holds the line thickness in mm. The base
            // colour stays XColor.Empty, so no base fill is drawn.
            get { return wertLinienBreite; }
            // The setter stores the thickness.
            set { wertLinienBreite = value; }
        }

        /// <summary>
        /// Farbe der Linie (ohne Angabe wird schwarz gezeichnet).
        /// </summary>
        public new XColor Margin
        {
            // This property hides Element2.Margin and holds the line colour. Code that goes
            // through the base type still sees the base Margins.
            get { return stift; }
            // The setter stores the colour.
            set { stift = value; }
        }

        #endregion Generated Properties
        #region Construction

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public Rule()
        {
            // A rule spans the width of its parent by default.
            base.FillWidth = true;
        }

        #endregion Construction
        #region Drucken

        /// <summary>
        /// Berechnet die Größe eines Linien-Elements.
        /// </summary>
        /// <param name="context">Druckkontext</param>
        /// <param name="breite">Breite des Elements</param>
        /// <param name="höhe">Höhe des Elements</param>
        /// <param name="style">Systemstil</param>
        public override void Measure(PdfCanvas context, double breite, double höhe,
            IBounded style)
        {
            // The height is the thickness plus the vertical padding. For a thickness of 0.5 and
            // padding of 1 and 1, the height is 2.5. The full width offered is used.
            base.Size = new XSize(breite, Background +
                Padding.Top + Padding.Bottom);
        }

        /// <summary>
        /// Druck eines Linien-Elements.
        /// </summary>
        /// <param name="context">Druckkontext</param>
        /// <param name="zeile">Aktuelle Zeile</param>
        /// <param name="style">Style zum Drucken</param>
        /// <param name="zusatz">Zusätzlicher Style</param>
        public override void Render(PdfCanvas context, int zeile,
            IBounded style, IDictionary<string, string> zusatz)
        {
            // The base draws the border first, with the line drawn over it. The base Render uses
            // the base Margin.
            base.Render(context, zeile, style, zusatz);
            // The line is drawn only on the rule's own rows.
            if (zeile < this.Level || zeile > this.Level + RowSpan) return;

            // With an empty colour, the thickness is ignored and a standard black pen is used.
            XPen grafischerStift = (Margin == XColor.Empty) ? XPens.Black :
                new XPen(Margin, context.ToPoints(Background));
            // The line lies in the box inside the padding, centred vertically. It was drawn on
            // every call, with no check of the current row (mended above).
            XRect größe = new XRect(
                Origin.X + Padding.Left,
                Origin.Y + Padding.Top,
                Size.Width - Padding.Left - Padding.Right,
                Size.Height - Padding.Top - Padding.Bottom);
            // The horizontal line runs across the padded width.
            context.DrawLine(grafischerStift,
                größe.Left,
                größe.Center.Y,
                größe.Right,
                größe.Center.Y);
        }

        #endregion Drucken
        #region IClonable-Member

        /// <summary>
        /// Erzeugt eine Kopie des aktuellen Elements.
        /// </summary>
        /// <returns>Erzeugte Kopie</returns>
        public override object Clone()
        {
            // The base copy does not copy these hiding properties, so they are set here.
            Rule neu = (Rule)base.Clone();
            // The thickness is copied.
            neu.Background = this.Background;
            // The colour is copied.
            neu.Margin = this.Margin;
            // The copy is returned.
            return neu;
        }

        #endregion IClonable-Member
        #region FXD-Files

        /// <summary>
        /// Schreibt den Inhalt eines Linien-Objektes in eine
        /// Fxd-Datei.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public override void Serialize(XmlObjectWriter node)
        {
            // The base attributes are written first, then the root name is replaced with the rule
            // name.
            base.Serialize(node);
            // The root name is set after the base attributes.
            node.SetRootName(StringTable.GetText426());
            // The thickness and colour use their own attribute names and do not collide with the
            // base Background and Margin.
            node.AddAttribute(StringTable.GetText427(), Background);
            // The colour is written under its own name.
            node.AddAttribute(StringTable.GetText428(), Margin);
        }

        /// <summary>
        /// Liest die Einstellungen aus einem XML-Fragment.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public override void Deserialize(ObjectReader node)
        {
            // The base attributes are read first. The Rule values are read under their own names.
            base.Deserialize(node);
            // The thickness is read as a double.
            this.Background = node.Attribut<double>(
                StringTable.GetText427(), null);
            // The colour is read as an XColor.
            this.Margin = node.Attribut<XColor>(
                StringTable.GetText428(), null);
        }

        #endregion FXD-File
    }
}
