/*
 * Wraps a PdfSharp XGraphics so callers can draw and measure in their own units. Every incoming
 * coordinate is multiplied by Scale before drawing, and MeasureString divides its result back.
 * Clipping is a stack of rectangles, each cut to the one below it. Every push or pop restores the
 * saved graphics state and applies only the new top, so clips never pile up in the graphics. The
 * draw and clip calls do nothing when graphics is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PdfSharp.Drawing;
using System.Drawing.Text;
using System.Drawing;
using System.Drawing.Imaging;

namespace Reporting
{
    public class PdfCanvas
    {
        /// <summary>
        /// Clip rectangles in caller units, each already intersected with the clip below it; the
        /// top one is in force.
        /// </summary>
        Stack<PdfSharp.Drawing.XRect> clipStack = new Stack<PdfSharp.Drawing.XRect>();

        private PdfSharp.Drawing.XGraphics graphics;
        /// <summary>
        /// Graphics state saved before the current clip was applied; restoring it removes that
        /// clip.
        /// </summary>
        private PdfSharp.Drawing.XGraphicsState state;

        public PdfCanvas(XGraphics graphics)
        {
            // ToPoints multiplies by this factor, so 10 becomes about 28.35, and ToMillimeters
            // divides by it.
            Scale = 2.834645711863446;
            this.graphics = graphics;
        }

        private double Scale { get; set; }

        public void DrawRectangle(PdfSharp.Drawing.XBrush brush, PdfSharp.Drawing.XRect rect)
        {
            PdfSharp.Drawing.XRect target = ToPoints(rect);
            if (graphics != null)
            {
                graphics.DrawRectangle(brush, target);
            }
        }
        public void DrawLine(PdfSharp.Drawing.XPen pen, double x1, double y1, double x2, double y2)
        {
            if (graphics != null)
            {
                graphics.DrawLine(pen, ToPoints(x1), ToPoints(y1), ToPoints(x2), ToPoints(y2));
            }
        }
        public void DrawImage(EmbeddedImage image, PdfSharp.Drawing.XRect rect)
        {
            PdfSharp.Drawing.XRect target = ToPoints(rect);
            if (graphics != null) graphics.DrawImage(image.Image, target);
        }
        public PdfSharp.Drawing.XSize MeasureString(string text, PdfSharp.Drawing.XFont font, PdfSharp.Drawing.XStringFormat format)
        {
            PdfSharp.Drawing.XSize size = graphics.MeasureString(text, font, format);
            return new PdfSharp.Drawing.XSize(ToMillimeters(size.Width), ToMillimeters(size.Height));
        }
        public void DrawString(string text, PdfSharp.Drawing.XFont font, PdfSharp.Drawing.XBrush brush, PdfSharp.Drawing.XRect rect, PdfSharp.Drawing.XStringFormat format)
        {
            PdfSharp.Drawing.XRect target = ToPoints(rect);
            if (graphics != null) graphics.DrawString(text, font, brush, target, format);
        }

        public void PushClip(PdfSharp.Drawing.XRect rect){
            PdfSharp.Drawing.XRect clip = rect;
            // An empty rect, an empty stack or an empty outer clip leaves rect unchanged;
            // otherwise rect is cut to the outer clip. An outer clip of (0,0)-(100,100) and a rect
            // of (50,50)-(150,150) give (50,50)-(100,100). A rect lying wholly to the right of the
            // outer clip collapses to zero width, because its right edge is held at least at its
            // left edge.
            if (!rect.IsEmpty && clipStack.Count > 0 && !clipStack.Peek().IsEmpty)
            {
                PdfSharp.Drawing.XRect outer = clipStack.Peek();
                clip = new PdfSharp.Drawing.XRect(
                    new PdfSharp.Drawing.XPoint(Math.Max(clip.Left, outer.Left), Math.Max(clip.Top, outer.Top)),
                    new PdfSharp.Drawing.XPoint(Math.Max(Math.Max(clip.Left, outer.Left), Math.Min(clip.Right, outer.Right)), Math.Max(Math.Max(clip.Top, outer.Top), Math.Min(clip.Bottom, outer.Bottom))));
            }
            ApplyClip(clip);
            clipStack.Push(clip);
        }

        public void PopClip()
        {
            // Must pair with an earlier PushClip, because Pop throws on an empty stack. Popping
            // the last clip applies an empty rect, which leaves no clip.
            clipStack.Pop();
            PdfSharp.Drawing.XRect clip = clipStack.Count > 0 ? clipStack.Peek() : PdfSharp.Drawing.XRect.Empty;
            ApplyClip(clip);
        }

        private void ApplyClip(PdfSharp.Drawing.XRect rect)
        {
            if (graphics != null)
            {
                // Restoring first discards the previous clip, so the new rect is intersected with
                // the unclipped state rather than stacked on the old clip.
                if (state != null)
                {
                    graphics.Restore(state);
                    state = null;
                }
                state = graphics.Save();
                if (!rect.IsEmpty) graphics.IntersectClip(ToPoints(rect));
            }
        }

        private PdfSharp.Drawing.XRect ToPoints(PdfSharp.Drawing.XRect rect)
        {
            return new PdfSharp.Drawing.XRect(ToPoints(rect.Left), ToPoints(rect.Top), ToPoints(rect.Width), ToPoints(rect.Height));
        }

        public double ToPoints(double value)
        {
            return Scale * value;
        }
        public double ToMillimeters(double value)
        {
            return value / Scale;
        }
    }
}
