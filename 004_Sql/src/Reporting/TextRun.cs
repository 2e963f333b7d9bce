/*
 * Holds a single piece of text with one font and color that a block places as a unit. Measure
 * sizes it from the canvas's string metrics plus padding. Render draws it at its origin, after
 * substituting attribute values into text that contains a '$'. StyledText creates these runs while
 * measuring.
 */
using System;
using System.Collections.Generic;
using PdfSharp.Drawing;

namespace Reporting
{
  /// <summary>
  /// Представляет часть текста.
  /// </summary>
  public class TextRun : Element2
  {
    //
    // private fields
    private string mText = null;

    private XFont mFont = null;

    private XColor mColor;

    public TextRun()
    {
    }

    public TextRun(string text, XFont stylus)
    {
      // A null text is replaced by a fixed table string; Deserialize applies the same fallback.
      this.Text = text ?? StringTable.GetText7();
      this.Font = stylus;
    }

    public string Text
    {
      get
      {
        return this.mText;
      }
      set
      {
        this.mText = value;
      }
    }

    public XFont Font
    {
      get
      {
        return this.mFont;
      }
      set
      {
        this.mFont = value;
      }
    }

    public XColor Color
    {
      get
      {
        return this.mColor;
      }
      set
      {
        this.mColor = value;
      }
    }

    public bool BeginsNewRow { get; set; }

    public bool BeginsNewParagraph { get; set; }

    public static XSize MeasureText(PdfCanvas info, string text, XFont style)
    {
      // StyledText also measures through this method. It always uses the TopLeft format.
      return info.MeasureString(text, style, XStringFormat.TopLeft);
    }

    //
    // public virtual methods
    public override void Measure(PdfCanvas info, double x, double y, IBounded anchor)
    {
      // Example: text measuring 40 by 12, with padding 2 on every side, gives a Size of 44 by 16.
      XSize size = TextRun.MeasureText(info, this.Text, this.Font);
      size.Width += this.Padding.Left + this.Padding.Right;
      size.Height += this.Padding.Top + this.Padding.Bottom;

      this.Size = size;
    }

    public override void Render(PdfCanvas info, int anchorLevel, IBounded anchor, IDictionary<string, string> originals)
    {
      base.Render(info, anchorLevel, anchor, originals);

      // Text is drawn only when this run's Level equals anchorLevel.
      if (this.Level == anchorLevel)
      {
        // выполнить глобальные замены, если они есть
        string text = this.Text;
        // MergeAttributes is consulted only when a '$' is present. Each returned key is then
        // replaced everywhere in the text, in the dictionary's enumeration order.
        if (text.IndexOf('$') >= 0)
        {
          var replacements = this.MergeAttributes(originals);
          if (replacements != null)
          {
            foreach (var pair in replacements)
              text = text.Replace(pair.Key, pair.Value);
          }
        }

        {
          {
            // The drawing box is the measured size with the padding taken off every side.
            var region = new XRect
              (
                this.Origin.X + this.Padding.Left,
                this.Origin.Y + this.Padding.Top,
                this.Size.Width - this.Padding.Left - this.Padding.Right,
                this.Size.Height - this.Padding.Top - this.Padding.Bottom
              );

            {
              {
                XRect adjustedRegion;

                // For HF and Hf, the text is measured again with the default format and the box
                // shrinks to that size, offset by the factors times the spare space. Example: a
                // 100-wide region, 60-wide text and a horizontal factor of 0.5 place the text 20
                // in from the left.
                if (this.HorizontalAlignment == GroupingMode.HF || this.HorizontalAlignment == GroupingMode.Hf)
                {
                  var actualSize = info.MeasureString(text, this.Font, XStringFormats.Default);
                  adjustedRegion = new XRect
                    (
                      region.Left + (region.Width - actualSize.Width) * this.HorizontalFactor(),
                      region.Top + (region.Height - actualSize.Height) * this.VerticalFactor(),
                      actualSize.Width,
                      actualSize.Height
                    );
                }
                else
                {
                  adjustedRegion = region;
                }
                // An empty color draws in black; any other color gets a new solid brush on each
                // draw.
                info.DrawString(text, this.Font, (this.Color == XColor.Empty ? XBrushes.Black : new XSolidBrush(this.Color)), adjustedRegion, XStringFormat.TopLeft);
              }
            }
          }
        }
      }
    }

    public override string ToString()
    {
      return this.Text;
    }

    public override object Clone()
    {
      var copy = (TextRun)base.Clone();

      copy.Text = this.Text;
      // Font легковесный, может быть общим
      copy.Font = this.Font;
      copy.Color = this.Color;
      return copy;
    }

    public override void Serialize(XmlObjectWriter w)
    {
      base.Serialize(w);

      w.SetRootName(StringTable.EN());

      w.AddAttribute(StringTable.eS(), this.Font);
      w.AddAttribute(StringTable.es(), this.Color);

      w.AddContent(this.Text);
    }

    public override void Deserialize(ObjectReader r)
    {
      base.Deserialize(r);

      this.Font = r.A<XFont>(StringTable.eS(), (object)null);
      this.Color = r.A<XColor>(StringTable.es(), (object)null);
      this.Text = r.B() ?? StringTable.GetText7();
    }
  }
}
