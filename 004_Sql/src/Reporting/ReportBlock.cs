using System;
using System.Collections.Generic;
using PdfSharp.Drawing;

namespace Reporting
{
    /// <summary>
    /// Container that stacks its items one below the other, or lines them up like words in
    /// wrapping lines. A paginated block moves items that do not fit onto the following rows
    /// (pages).
    /// </summary>
    public class ReportBlock : Element2
    {
        private bool vertical;
        private bool paginated;
        private double spacing;

        public ReportBlock() : this(true)
        {
        }

        public ReportBlock(bool vertical)
        {
            this.vertical = vertical;
            Items = new List<Element2>();
        }

        public IList<Element2> Items { get; private set; }

        public IList<Element2> Rows
        {
            get { return Items; }
        }

        public void SetPaginated(bool value)
        {
            paginated = value;
        }

        /// <summary>
        /// Sets the gap between neighbouring items: vertical when stacking, horizontal in lines.
        /// </summary>
        public void A(double value)
        {
            spacing = value;
        }

        /// <summary>
        /// Called when a page break falls before Items[index]; returns the elements to repeat at the
        /// top of the new page. Complete asks to move the whole block to the new page instead.
        /// </summary>
        public virtual IList<Element2> GetChildren(int index, out bool complete)
        {
            complete = false;
            return new Element2[0];
        }

        public override void Measure(PdfCanvas context, double width, double height, IBounded style)
        {
            Children.Clear();
            RowSpan = 0;
            double inner = (width >= 0) ? (width - Padding.Left - Padding.Right) : -1;
            double bottom = vertical ? MeasureStacked(context, inner, height, style) : MeasureLines(context, inner);
            double right = 0;
            foreach (Element2 child in Children)
                right = Math.Max(right, child.Offset.X + child.Size.Width + child.Margin.Right);
            Size = new XSize((width >= 0) ? width : right + Padding.Right, bottom + Padding.Bottom);
        }

        /// <summary>
        /// On the first row the positions are relative to the block, on later rows to the top of the
        /// page, as Arrange expects.
        /// </summary>
        private double MeasureStacked(PdfCanvas context, double inner, double height, IBounded style)
        {
            bool breaks = paginated && style != null && height >= 0;
            double limit = height;
            double y = Padding.Top;
            bool rowStart = true;
            for (int index = 0; index < Items.Count; index++)
            {
                Element2 item = Items[index];
                double top = rowStart ? y : y + spacing;
                item.Measure(context, inner - item.Margin.Left - item.Margin.Right,
                    breaks ? limit - top - item.Margin.Top - item.Margin.Bottom : -1, style);
                // The first item of a row moves only when the block starts below the top of the page.
                if (breaks && item.RowSpan == 0 && (!rowStart || limit < style.Bounds.Height) &&
                    top + item.Margin.Top + item.Size.Height + item.Margin.Bottom > limit)
                {
                    bool complete;
                    IList<Element2> repeated = GetChildren(index, out complete);
                    limit = style.Bounds.Height;
                    y = 0;
                    rowStart = true;
                    if (complete && RowSpan == 0)
                    {
                        // Starts over on the next page with all items.
                        Children.Clear();
                        RowSpan = 1;
                        index = -1;
                        continue;
                    }
                    RowSpan++;
                    foreach (Element2 child in repeated)
                    {
                        child.Measure(context, inner - child.Margin.Left - child.Margin.Right, -1, style);
                        y = Place(child, rowStart ? y : y + spacing, inner);
                        rowStart = false;
                    }
                    top = rowStart ? y : y + spacing;
                    item.Measure(context, inner - item.Margin.Left - item.Margin.Right,
                        limit - top - item.Margin.Top - item.Margin.Bottom, style);
                }
                y = Place(item, top, inner);
                rowStart = false;
                if (item.RowSpan > 0)
                {
                    // The item went on over further pages and ends at its height below the page top.
                    RowSpan += item.RowSpan;
                    limit = style.Bounds.Height;
                    y = item.Size.Height + item.Margin.Bottom;
                }
            }
            return y;
        }

        private double Place(Element2 item, double top, double inner)
        {
            double free = inner - item.Margin.Left - item.Size.Width - item.Margin.Right;
            item.RowOffset = RowSpan;
            item.Offset = new XPoint(Padding.Left + item.Margin.Left + ((inner >= 0) ? free * item.HorizontalFactor() : 0),
                top + item.Margin.Top);
            Children.Add(item);
            return top + item.Margin.Top + item.Size.Height + item.Margin.Bottom;
        }

        /// <summary>
        /// A text run that begins a paragraph starts a new line, and one that begins a row follows
        /// the one before without the gap.
        /// </summary>
        private double MeasureLines(PdfCanvas context, double inner)
        {
            List<Element2> line = new List<Element2>();
            double y = Padding.Top;
            double x = 0;
            foreach (Element2 item in Items)
            {
                TextRun run = item as TextRun;
                item.Measure(context, inner - item.Margin.Left - item.Margin.Right, -1, null);
                double gap = (line.Count == 0 || (run != null && run.BeginsNewRow)) ? 0 : spacing;
                double itemWidth = item.Margin.Left + item.Size.Width + item.Margin.Right;
                if (line.Count > 0 && ((run != null && run.BeginsNewParagraph) || (inner >= 0 && x + gap + itemWidth > inner)))
                {
                    y = PlaceLine(line, y);
                    x = 0;
                    gap = 0;
                }
                item.Offset = new XPoint(Padding.Left + x + gap + item.Margin.Left, 0);
                x += gap + itemWidth;
                line.Add(item);
            }
            return PlaceLine(line, y);
        }

        private double PlaceLine(List<Element2> line, double y)
        {
            double height = 0;
            foreach (Element2 item in line)
                height = Math.Max(height, item.Margin.Top + item.Size.Height + item.Margin.Bottom);
            foreach (Element2 item in line)
            {
                double free = height - item.Margin.Top - item.Size.Height - item.Margin.Bottom;
                item.RowOffset = 0;
                item.Offset = new XPoint(item.Offset.X, y + item.Margin.Top + free * item.VerticalFactor());
                Children.Add(item);
            }
            line.Clear();
            return y + height;
        }

        public override object Clone()
        {
            ReportBlock copy = (ReportBlock)base.Clone();
            copy.vertical = vertical;
            copy.paginated = paginated;
            copy.spacing = spacing;
            foreach (Element2 item in Items)
                copy.Items.Add((Element2)item.Clone());
            return copy;
        }

        public override void Serialize(XmlObjectWriter writer)
        {
            base.Serialize(writer);
            writer.SetRootName(StringTable.GetText429());
            writer.AddAttribute(StringTable.GetText430(), vertical);
            writer.AddAttribute(nameof(paginated), paginated);
            writer.AddAttribute(nameof(spacing), spacing);
            writer.AddElements(null, Items);
        }

        public override void Deserialize(ObjectReader reader)
        {
            base.Deserialize(reader);
            vertical = reader.GetAttribute<bool>(StringTable.GetText430(), null);
            paginated = reader.GetAttribute<bool>(nameof(paginated), null);
            spacing = reader.GetAttribute<double>(nameof(spacing), null);
            reader.ReadElements<Element2>(null, Items);
        }
    }
}
