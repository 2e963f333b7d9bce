using System;
using System.Collections.Generic;
using System.Drawing;
using Reporting;
using PdfSharp.Drawing;

namespace Reporting
{
    /// <summary>
    /// Basisklasse für ein Dokumenten-Element.
    /// </summary>
    public abstract class Element2
        : IVisitor, ICloneable
    {
        #region Member

        /// <summary>
        /// Position auf dem Blatt.
        /// </summary>
        internal XPoint Origin;

        /// <summary>
        /// Startzeile des Elements.
        /// </summary>
        internal int Level;

        #endregion Member
        #region Properties

        #region Properties (Style)

        /// <summary>
        /// Hintergrundfarbe des Elements.
        /// </summary>
        public XColor Background { get; set; }

        /// <summary>
        /// Äußerer Abstand relativ zu den Geschwistern.
        /// </summary>
        public Margins Margin { get; set; }

        /// <summary>
        /// Innerer Abstand der Kanten des Elements von seinem Inhalt.
        /// </summary>
        public Margins Padding { get; set; }

        /// <summary>
        /// Rahmen des Elements.
        /// </summary>
        public Margins Border { get; set; }

        /// <summary>
        /// Farbe des Rahmens.
        /// </summary>
        public XColor BorderColor { get; set; }

        /// <summary>
        /// Das Element füllt die Breite des übergeordneten Elements aus.
        /// </summary>
        public bool FillWidth { get; set; }

        /// <summary>
        /// Das Element füllt die Höhe des übergeordneten Elements aus.
        /// </summary>
        public bool FillHeight { get; set; }

        /// <summary>
        /// Kennzeichen, ob das Element beschnitten wird.
        /// </summary>
        public bool Clipped { get; set; }

        /// <summary>
        /// Kennzeichen, ob das Element ausgeblendet ist.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Kennzeichen, ob das Element wiederholt wird.
        /// </summary>
        public bool Repeated { get; set; }

        /// <summary>
        /// Horizontale Ausrichtung der Elemente.
        /// </summary>
        public GroupingMode HorizontalAlignment { get; set; }

        /// <summary>
        /// Vertikale Ausrichtung der Elemente.
        /// </summary>
        public ResultGrouping VerticalAlignment { get; set; }
                
        #endregion Properties (Style)

        /// <summary>
        /// Versatz des Elements relativ zum übergeordneten Element.
        /// </summary>
        public XPoint Offset { get; set; }

        /// <summary>
        /// Ausdehnung des Elements
        /// </summary>
        public XSize Size { get; set; }

        /// <summary>
        /// Zeilenversatz des Elements gegenüber dem übergeordneten Element.
        /// </summary>
        public int RowOffset { get; set; }

        /// <summary>
        /// Anzahl der weiteren Zeilen, über die sich das Element erstreckt.
        /// </summary>
        public int RowSpan { get; set; }

        /// <summary>
        /// Voneinander abhängige Elemente.
        /// </summary>
        public IList<Element2> Children { get; private set; }

        /// <summary>
        /// Verzeichnis zur Übergabe von Metadaten.
        /// </summary>
        private Dictionary<string, string> metaDaten;

        #endregion Properties
        #region Construction

        /// <summary>
        /// Initialisiert ein neues Element.
        /// </summary>
        public Element2()
        {
            // Children starts empty rather than null, so Arrange and Render can iterate it without
            // a check. Containers refill it during Measure.
            Children = new List<Element2>();
            // XColor.Empty marks "no background"; Render compares against it and then skips the
            // fill.
            Background = XColor.Empty;
        }

        #endregion Construction
        #region Methoden

        /// <summary>
        /// Berechnet die Größe des Elements.
        /// </summary>
        /// <param name="context">Druckkontext</param>
        /// <param name="width">Breite des Elements</param>
        /// <param name="height">Höhe des Elements</param>
        /// <param name="style">Style zum Drucken</param>
        public abstract void Measure(PdfCanvas context, double width, double height,
            IBounded style);

        /// <summary>
        /// Setzt die Koordinate des Objekts auf dem Druckblatt.
        /// </summary>
        /// <param name="koordinate">Startkoordinate des übergeordneten Elements.</param>
        /// <param name="zeile">Startzeile des übergeordneten Elements.</param>
        /// <param name="breite">Breite des übergeordneten Elements
        /// (für die Ausrichtung von Unterelementen).</param>
        /// <remarks>
        /// Die Operation ist rekursiv und gilt für alle Unterelemente
        /// mit.
        /// </remarks>
        public void Arrange(XPoint koordinate,
            int zeile, double breite)
        {
            // Startkoordinaten
            this.Origin = koordinate;
            // Offset is relative to the parent, so the parent's origin is copied first and then
            // shifted. For a parent at (10,20) and an Offset of (5,3), Origin becomes (15,23).
            this.Origin.Offset(Offset.X, Offset.Y);
            // Startzeile
            this.Level = zeile + RowOffset;
            // Arrange must run after Measure, because Measure sets each child's Offset and RowSpan
            // that are read here.
            foreach (var child in Children)
            {
                // A child with a positive RowOffset starts on a later row. Its Y is taken from the
                // width argument instead of from this origin.
                if (child.RowOffset > 0)
                {
                    // Umbrechendes Element
                    child.Arrange(
                        new XPoint(Origin.X, breite),
                        Level, breite);
                }
                else
                {
                    // normales Element
                    child.Arrange(this.Origin,
                        Level, breite);
                }
            }
        }

        /// <summary>
        /// Renders this element for one row. Elements whose rows do not include the given row draw
        /// nothing, so the same tree can be rendered once per row.
        /// </summary>
        public virtual void Render(PdfCanvas context, int zeile,
            IBounded style, IDictionary<string, string> zusatz)
        {
            // Elemente vor Zeilenanfang und nach Zeilenende dieses Elementes
            // müssen gar nicht erst berücksichtigt werden
            if (zeile >= this.Level && zeile <= this.Level + RowSpan)
            {
                // Größe des Elementes bestimmen
                XRect größe;
                // ist die erste Zeile?
                bool ersteZeile = true;
                // ist die letzte Zeile?
                bool letzteZeile = true;
                // Single-row elements and calls without bounds use the measured box directly.
                // Multi-row elements are cut at the row bounds supplied by the style.
                if (RowSpan == 0 || style == null)
                {
                    // Das Element liegt komplett in einer Zeile
                    // oder es ist kein Bereich übergeben.
                    größe = new XRect(Origin, Size);
                }
                else if (zeile == Level)
                {
                    // Erste Zeile
                    größe = new XRect(Origin.X, Origin.Y,
                        Size.Width, Math.Max(style.Bounds.Bottom - Origin.Y, 0));
                    // The first row of a multi-row element runs to the bottom of the bounds, so
                    // its bottom border is left out here. Math.Max keeps the height at least zero
                    // if the origin lies below the bounds.
                    letzteZeile = false;
                }
                else if (zeile == Level + RowSpan)
                {
                    // Letzte Zeile
                    größe = new XRect(Origin.X, style.Bounds.Top,
                        Size.Width, Size.Height);
                    // The last row continues from the top of the bounds, so the top border was
                    // already drawn on the first row.
                    ersteZeile = false;
                }
                else
                {
                    // Normale Zeile
                    ersteZeile = false;
                    // A middle row fills the whole height of the bounds and gets only the side
                    // borders.
                    letzteZeile = false;
                    // The background and children are clipped to this row's slice, so content
                    // outside it is not drawn on this row.
                    größe = new XRect(Origin.X, style.Bounds.Top,
                        Size.Width, style.Bounds.Height);
                }
                // Wenn die Breite bzw. Höhe größer 0 ist, dann werden der Hintergrund und die Kinder gezeichnet
                if (größe.Width > 0 || größe.Height > 0)
                {
                    // Bereich setzen
                    context.PushClip(größe);
                    // evtl. den Hintergrund zeichnen
                    if (Background != XColor.Empty)
                    {
                        // A new brush is created on each call, so changing Background takes effect
                        // on the next render.
                        XBrush pinsel = new XSolidBrush(Background);
                        context.DrawRectangle(pinsel, größe);
                    }
                    // Metadaten zusammenführen
                    IDictionary<string, string> neu =
                        MergeAttributes(zusatz);
                    // Drucken der Kinder
                    foreach (Element2 unterelement in Children)
                    {
                        // Children receive the merged metadata, so attributes set on an ancestor
                        // reach all of its descendants.
                        unterelement.Render(context, zeile, style, neu);
                    }
                    // Bereich aufheben
                    context.PopClip();
                }
                // den Rahmen zeichnen
                // obere und untere Linie
                if (BorderColor != XColor.Empty)
                {
                    // The borders are drawn under a separate clip push, outside the content clip
                    // that was popped above, so they are not cut by the element's own box.
                    context.PushClip(XRect.Empty);
                    // The top line is drawn only on the first row, so an element split across rows
                    // does not show a top line on every slice.
                    if (ersteZeile)
                    {
                        // Border widths are in the element's unit and are converted to points for
                        // the pen. A zero width skips that line.
                        if (Border.Top > 0)
                        {
                            XPen stift = new XPen(BorderColor,
                                context.ToPoints(Border.Top));
                            // The line is extended by half of each side border, so the corners
                            // meet without a gap. For side borders of 2 and 4, it runs from Left-1
                            // to Right+2.
                            context.DrawLine(stift,
                                größe.Left - Border.Left / 2,
                                größe.Top,
                                größe.Right + Border.Right / 2,
                                größe.Top);
                        }
                    }
                    // The bottom line is drawn only on the last row of a split element.
                    if (letzteZeile)
                    {
                        // As with the top line, a width of zero or less draws nothing.
                        if (Border.Bottom > 0)
                        {
                            // The pen width comes from the bottom border after conversion to
                            // points.
                            XPen stift = new XPen(BorderColor,
                                context.ToPoints(Border.Bottom));
                            // The line is extended by half of the left and right borders to close
                            // the corners.
                            context.DrawLine(stift,
                                größe.Left - Border.Left / 2,
                                größe.Bottom,
                                größe.Right + Border.Right / 2,
                                größe.Bottom);
                        }
                    }
                    // Linke und rechte Linien
                    if (Border.Left > 0)
                    {
                        // The side lines are drawn on every row, so a split element keeps
                        // continuous left and right edges.
                        XPen stift = new XPen(BorderColor,
                            context.ToPoints(Border.Left));
                        // The line is extended by half of the top and bottom borders to meet the
                        // horizontal lines.
                        context.DrawLine(stift,
                            größe.Left,
                            größe.Top - Border.Top / 2,
                            größe.Left,
                            größe.Bottom + Border.Bottom / 2);
                    }
                    // The right line follows the same rule as the left one.
                    if (Border.Right > 0)
                    {
                        // The pen width comes from the right border after conversion to points.
                        XPen stift = new XPen(BorderColor,
                            context.ToPoints(Border.Right));
                        // The line is extended by half of the top and bottom borders.
                        context.DrawLine(stift,
                            größe.Right,
                            größe.Top - Border.Top / 2,
                            größe.Right,
                            größe.Bottom + Border.Bottom / 2);
                    }
                    // Bereich aufheben
                    context.PopClip();
                }
            }
        }

        /// <summary>
        /// Horizontale Ausrichtung des Elements.
        /// </summary>
        /// <returns>Ausrichtung</returns>
        internal double HorizontalFactor()
        {
            // The returned factor scales the free space. 0 means left, 0.5 centre, 1 right. Any
            // other value counts as left.
            if (this.HorizontalAlignment == GroupingMode.HAusrichtungZentriert)
            {
                // With 0.5, free space of 40 gives an offset of 20.
                return 0.5;
            }
            // With 1, all of the free space goes to the left of the element.
            if (this.HorizontalAlignment == GroupingMode.HAusrichtungRechts)
            {
                // This value is returned for right alignment.
                return 1;
            }
            // Any other alignment value is placed at the left edge.
            return 0;
        }

        /// <summary>
        /// Vertikale Ausrichtung des Elements.
        /// </summary>
        /// <returns>Ausrichtung</returns>
        internal double VerticalFactor()
        {
            // For vertical alignment, 0 means top, 0.5 centre and 1 bottom. The centre value used
            // here is the member named HAusrichtungZentriert.
            if (this.VerticalAlignment == ResultGrouping.HAusrichtungZentriert)
            {
                // The element is centred vertically in the free space.
                return 0.5;
            }
            // Bottom alignment pushes the element to the lower edge.
            if (this.VerticalAlignment == ResultGrouping.VAusrichtungUnten)
            {
                // This value is returned for bottom alignment.
                return 1;
            }
            // Any other value is placed at the top.
            return 0;
        }

        /// <summary>
        /// Setzt ein zusätzliches Metadatenelement.
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        /// <remarks>
        /// Die Metadaten werden beim Drucken mit den übergebenen Metadaten
        /// zusammengeführt.
        /// </remarks>
        public void SetAttribute(string key, string value)
        {
            // The dictionary is created lazily, so elements without metadata return the incoming
            // dictionary unchanged from MergeAttributes.
            if (metaDaten == null)
            {
                // It is created on the first SetAttribute call.
                metaDaten = new Dictionary<string, string>();
            }
            // The key is stored wrapped on both sides in the same text, which is also used when
            // identifiers are written out as SQL. Setting the same key again overwrites the
            // earlier value.
            metaDaten[StringTable.GetText398() + key +
                StringTable.GetText398()] = value;
        }

        /// <summary>
        /// Führt die übergebenen Metadaten mit den eigenen zusammen.
        /// </summary>
        /// <param name="metadaten">Übergebene Metadaten</param>
        /// <returns>Zusammengeführte Metadaten</returns>
        public IDictionary<string, string> MergeAttributes(
            IDictionary<string, string> metadaten)
        {
            // Without its own metadata, the element passes the caller's dictionary through
            // unchanged, with no copy.
            if (this.metaDaten == null)
            {
                // The result may be the caller's own instance.
                return metadaten;
            }
            // Without incoming metadata, the element's own dictionary is returned, so callers
            // receive the internal instance.
            if (metadaten == null)
            {
                // Any changes a caller makes to it would affect this element.
                return this.metaDaten;
            }
            // When both exist, a copy is made, so the incoming dictionary is not changed.
            Dictionary<string, string> zusatz =
                new Dictionary<string, string>(metadaten);
            // The element's own entries are applied after the inherited ones.
            foreach (KeyValuePair<string, string>
                element in this.metaDaten)
            {
                // An entry with the same key replaces the inherited value, so the nearer element
                // wins.
                zusatz[element.Key] = element.Value;
            }
            // The merged copy is returned.
            return zusatz;
        }
        
        #endregion Methoden
        #region IClonable-Member

        /// <summary>
        /// Erzeugt eine Kopie des aktuellen Elements. 
        /// </summary> 
        /// <returns>
        /// Erzeugte Kopie
        /// </returns>
        public virtual object Clone()
        {
            // Activator needs a public parameterless constructor on every subclass. The copy has
            // the runtime type of this element.
            Element2 neu = (Element2) Activator.CreateInstance(GetType());
            // Only the style values are copied. Clipped, Hidden, Repeated, Offset, Size, the rows,
            // Children and the metadata are not carried over.
            neu.Background = this.Background;
            // Margins and XColor are assigned directly. Whether they are shared depends on their
            // type.
            neu.Margin = this.Margin;
            // The inner padding is copied.
            neu.Padding = this.Padding;
            // The border widths are copied.
            neu.Border = this.Border;
            // The border colour is copied.
            neu.BorderColor = this.BorderColor;
            // The fill flags are copied.
            neu.FillWidth = this.FillWidth;
            // The height fill flag is copied.
            neu.FillHeight = this.FillHeight;
            // The horizontal alignment is copied.
            neu.HorizontalAlignment = this.HorizontalAlignment;
            // The vertical alignment is copied.
            neu.VerticalAlignment = this.VerticalAlignment;
            // Subclasses extend this copy with their own fields.
            return neu;
        }

        #endregion IClonable-Member
        #region Fxd-Files

        /// <summary>
        /// Schreibt die Eigenschaften des Elements in ein Fxd-Dokument.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public virtual void Serialize(XmlObjectWriter node)
        {
            // The attribute names are shared with Deserialize. Changing one table entry breaks
            // reading files written before.
            node.AddAttribute(StringTable.GetText412(),
                Background);
            node.AddAttribute(StringTable.GetText413(),
                Margin);
            node.AddAttribute(StringTable.GetText414(),
                Padding);
            node.AddAttribute(StringTable.GetText415(),
                Border);
            node.AddAttribute(StringTable.GetText416(),
                BorderColor);
            node.AddAttribute(StringTable.GetText417(),
                FillWidth);
            node.AddAttribute(StringTable.GetText418(),
                FillHeight);
            node.AddAttribute(StringTable.GetText419(),
                Clipped);
            node.AddAttribute(StringTable.GetText420(),
                Hidden);
            node.AddAttribute(StringTable.GetText421(),
                Repeated);
            node.AddAttribute(StringTable.GetText422(),
                HorizontalAlignment);
            node.AddAttribute(StringTable.GetText423(),
                VerticalAlignment);
        }

        /// <summary>
        /// Liest die Einstellungen aus einem XML-Fragment.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public virtual void Deserialize(ObjectReader node)
        {
            // The null second argument is passed to every read; what it does with a missing
            // attribute depends on ObjectReader.
            this.Background = node.Attribut<XColor>(
                StringTable.GetText412(), null);
            // Margins are read with the name used by Serialize.
            this.Margin = node.Attribut<Margins>(
                StringTable.GetText413(), null);
            // The padding is read with the same name Serialize writes.
            this.Padding = node.Attribut<Margins>(
                StringTable.GetText414(), null);
            // The border is read with its own name.
            this.Border = node.Attribut<Margins>(
                StringTable.GetText415(), null);
            // The border colour is read with its own name.
            this.BorderColor = node.Attribut<XColor>(
                StringTable.GetText416(), null);
            // The width fill flag is read.
            this.FillWidth = node.Attribut<bool>(
                StringTable.GetText417(), null);
            // The height fill flag is read.
            this.FillHeight = node.Attribut<bool>(
                StringTable.GetText418(), null);
            // The clip flag is read.
            this.Clipped = node.Attribut<bool>(
                StringTable.GetText419(), null);
            // The hidden flag is read.
            this.Hidden = node.Attribut<bool>(
                StringTable.GetText420(), null);
            // The repeat flag is read.
            this.Repeated = node.Attribut<bool>(
                StringTable.GetText421(), null);
            // The horizontal alignment is read as a GroupingMode.
            this.HorizontalAlignment = node.Attribut<GroupingMode>(
                StringTable.GetText422(), null);
            // The vertical alignment is read as a ResultGrouping.
            this.VerticalAlignment = node.Attribut<ResultGrouping>(
                StringTable.GetText423(), null);
        }

        #endregion Fxd-Files
    }
}
