using System;
using System.Collections.Generic;
using System.Drawing;
using Reporting;
using PdfSharp.Drawing;

namespace Reporting
{
    /// <summary>
    /// Container für Dokumentenelemente.
    /// </summary>
    public class Panel
        : Element2
    {
        #region Properties

        /// <summary>
        /// Elemente des Containers.
        /// </summary>
        public new IList<Element2> Background { get; private set; }

        /// <summary>
        /// Mindestgröße des Containers.
        /// </summary>
        public new XSize Margin { get; private set; }

        #endregion Properties
        #region Konstruktion

        /// <summary>
        /// Konstruiert ein neues Container-Element.
        /// </summary>
        public Panel()
        {
            // This list hides Background and holds the declared children. Children is rebuilt from
            // it on every Measure.
            Background = new List<Element2>();
        }

        #endregion Konstruktion
        #region Methoden

        /// <summary>
        /// Fügt ein neues Element an diesen Container an.
        /// </summary>
        /// <param name="kind">Neues Element</param>
        /// <returns>das neue Element</returns>
        public Element2 Add2(Element2 kind)
        {
            // The element is added to the declared list only. It appears in Children after the
            // next Measure.
            Background.Add(kind);
            // Returning the element allows calls to be chained.
            return kind;
        }

        /// <summary>
        /// Berechnet die Größe eines Container-Elements.
        /// </summary>
        /// <param name="context">Druckkontext</param>
        /// <param name="width">Breite des Elements</param>
        /// <param name="height">Höhe des Elements</param>
        /// <param name="style">Style zum Drucken</param>
        public override void Measure(PdfCanvas context, double width, double height, 
            IBounded style)
        {
            // Angaben der maximalen Größe
            double breite = (width >= 0) ? (width - Padding.Left - Padding.Right) : -1;
            // A negative value means no limit and stays -1. Children then receive -1 minus their
            // margins.
            double höhe = (height >= 0) ? (height - Padding.Top - Padding.Bottom) : -1;
            // Kinder neu aufbauen und vermessen
            Children.Clear();
            // Each child is measured with the space left after padding and its own margins.
            foreach (Element2 element in Background)
            {
                // The child receives the remaining width and height.
                element.Measure(context, 
                    breite - element.Margin.Left - element.Margin.Right,
                    höhe - element.Margin.Top - element.Margin.Bottom, style);
                // The child is added only after it has been measured.
                Children.Add(element);
            }
            // Ausmaße ermitteln
            XSize ausmaß = new XSize();
            // Only children with the largest RowSpan count toward the height; shorter ones fit
            // within the rows of the taller ones.
            int maxZeile = 0;
            // Width and height are gathered over all children.
            foreach (Element2 element in Children)
            {
                // Reicht das Element über mehr Zeilen?
                if (element.RowSpan > maxZeile)
                {
                    // Höhe für die neue Zeilenanzahl wieder bei 0 anfangen
                    maxZeile = element.RowSpan;
                    // The height restarts when a child spans more rows.
                    ausmaß.Height = 0;
                }
                // aktuellste Zeile?
                if (element.RowSpan >= maxZeile)
                {
                    // The height counted here is the final-row height of the longest-spanning
                    // children, margins included.
                    ausmaß.Height = Math.Max(ausmaß.Height,
                        element.Size.Height +
                        element.Margin.Top + element.Margin.Bottom);
                }
                // The width is the widest child plus its margins, counted over all rows.
                ausmaß.Width =
                    Math.Max(ausmaß.Width,
                        element.Size.Width +
                        element.Margin.Left + element.Margin.Right);
            }
            // The padding is added around the content.
            ausmaß.Width += Padding.Left + Padding.Right;
            // The vertical padding is added.
            ausmaß.Height += Padding.Top + Padding.Bottom;
            // With FillWidth, the given width is used, even -1. Margin then raises it to the
            // minimum size.
            if (FillWidth)
            {
                // Die vorgegebene Breite wird verwendet
                ausmaß.Width = width;
            }
            // Die Größe darf die Mindestgröße nicht unterschreiten
            base.Size = new XSize(Math.Max(ausmaß.Width, Margin.Width), 
                Math.Max(ausmaß.Height, Margin.Height));
            // The container takes on the largest RowSpan of its children.
            this.RowSpan = maxZeile;
            // Positionen der Kinder setzen
            foreach (Element2 element in Children)
            {
                // The position is set after the container's own size is final, because alignment
                // depends on it.
                PositionAnpassen(element);
            }
        }

        /// <summary>
        /// Setzten der Kindpositionen
        /// </summary>
        /// <param name="element">Kind</param>
        private void PositionAnpassen(Element2 element)
        {
            // The offset is relative to the container's top-left corner.
            XPoint punkt = new XPoint();
            // Breite eines Elements anpassen
            if(element.FillWidth)
            {
                // A filling child starts at the left padding and takes the full inner width minus
                // its margins.
                Margins randNeu = this.Padding;
                // The X position is the left padding.
                punkt.X = randNeu.Left;
                // The new width overrides the width measured for the child.
                element.Size = new XSize(Size.Width - Padding.Left - Padding.Right -
                    element.Margin.Left - element.Margin.Right,
                    element.Size.Height);
            }
            else
            {
                // The free space is multiplied by the alignment factor. For a width of 100,
                // padding of 5 and 5, and a child of 40 plus margins of 0, centring gives
                // (90-40)*0.5+5 = 30.
                XSize größe = this.Size;
                // The result is the horizontal start before the margin.
                punkt.X = 
                    (größe.Width - Padding.Left - Padding.Right -
                        (element.Size.Width + element.Margin.Left + element.Margin.Right)) * element.HorizontalFactor() + Padding.Left;
            }
            // Höhe eines Elements anpassen
            if(element.FillHeight)
            {
                // A filling child starts at the top padding and takes the full inner height.
                Margins randNeu = this.Padding;
                // The Y position is the top padding.
                punkt.Y = randNeu.Top;
                // Only the height is overridden.
                element.Size = new XSize(element.Size.Width,
                    Size.Height - Padding.Top - Padding.Bottom
                    - element.Margin.Top - element.Margin.Bottom);
            }
            else
            {
                // The free height is multiplied by the vertical factor.
                XSize größe = Size;
                // The result is the vertical start before the margin.
                punkt.Y =
                    (größe.Height - Padding.Top - Padding.Bottom -
                        (element.Size.Height + element.Margin.Top + element.Margin.Bottom)) * element.VerticalFactor() + Padding.Top;            
            }
            // Außenabstand mit einbeziehen
            punkt.X += element.Margin.Left;
            // The top margin is added after the alignment.
            punkt.Y += element.Margin.Top;
            // Arrange later reads this offset.
            element.Offset = punkt;
        }

        #endregion Methoden
        #region IClonable-Member

        /// <summary>
        /// Erzeugt eine Kopie des aktuellen Elements.
        /// </summary>
        /// <returns>Kopie des aktuellen Elements</returns>
        public override object Clone()
        {
            // The base copy creates an empty list through the constructor. The declared children
            // are copied into it deeply, while the minimum size is not copied.
            Panel neu = (Panel)base.Clone();
            // Each child is cloned individually.
            foreach (var child in Background)
            {
                // Only the declared list is copied. Children is rebuilt on the next Measure.
                neu.Background.Add((Element2)child.Clone());
            }
            // The copy is returned.
            return neu;
        }

        #endregion IClonable-Member
        #region FXD-Files

        /// <summary>
        /// Schreibt den Inhalt eines Container-Objektes in eine
        /// Fxd-Datei.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public override void Serialize(XmlObjectWriter node)
        {
            // The minimum size is written under its own name, then the root name and child
            // elements.
            base.Serialize(node);
            // The minimum size is written.
            node.AddAttribute(StringTable.GetText424(), Margin);
            // The root name is set after the base attributes.
            node.SetRootName(StringTable.GetText425());
            // The declared children are written with the null name, as Deserialize expects.
            node.AddElements(null, Background);
        }

        /// <summary>
        /// Liest die Einstellungen aus einem XML-Fragment
        /// und generiert den Container.
        /// </summary>
        /// <param name="node">XML-Fragment</param>
        public override void Deserialize(ObjectReader node)
        {
            // The base values are read first, then the minimum size and the children.
            base.Deserialize(node);
            // The minimum size is read.
            this.Margin = node.Attribut<XSize>(StringTable.GetText424(), null);
            // The children are added to the existing list; previous entries are not removed.
            node.Knoten<Element2>(null, this.Background);
        }

        #endregion FXD-files
    }
}
