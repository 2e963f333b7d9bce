/*
 * Lays out a block of text made of plain strings and styled fragments by splitting it into word
 * runs that the base block then places. Measure turns every part into a TextStyle, using the
 * block's font and color where a fragment gives none. It emits a TextRun at each separator,
 * flagged with BeginsNewRow and BeginsNewParagraph. SetText replaces all parts with one string.
 * Clone, Serialize and Deserialize carry the parts, the font and the color.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PdfSharp.Drawing;

namespace Reporting
{
  public class StyledText : ReportBlock,
    IReportSink
  {
    //
    // private constants

    private const string Separators = " \t\n,.;:-/";

    //
    // public fields

    /// <summary>
    /// Получает список частей текста (строк и <see cref="Sql.TextStyle"/>-фрагментов).
    /// </summary>
    public IList<object> Items = new List<object>();

    //
    // private fields

    /// <summary>
    /// Хранит шрифт текста.
    /// </summary>
    private XFont mFont = null;
    /// <summary>
    /// Хранит цвет текста.
    /// </summary>
    private XColor mColor;

    /// <summary>
    /// Создает новый объект <see cref="StyledText"/>.
    /// </summary>
    public StyledText() : base(false)
    {
    }

    /// <summary>
    /// Создает новый объект <see cref="StyledText"/> с текстом и шрифтом.
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <param name="font">Шрифт.</param>
    public StyledText(string text, XFont font) : base(false)
    {
      // Replaces the parts with this text. SetText substitutes a fixed table string when the value
      // is not a string.
      this.SetText(text);
      this.Font = font;
    }

    //
    // public properties

    /// <summary>
    /// Получает или устанавливает шрифт текста.
    /// </summary>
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

    /// <summary>
    /// Получает или устанавливает цвет текста.
    /// </summary>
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

    //
    // public methods

    public override void Measure(PdfCanvas info, double x, double y, IBounded anchor)
    {
      // Runs are rebuilt from scratch on each pass, so Rows holds only this measurement's output.
      this.Rows.Clear();

      // расчет пробела
      base.A(TextRun.MeasureText(info, StringTable.eT(), this.Font).Width - TextRun.MeasureText(info, StringTable.et(), this.Font).Width);

      var wordBuilder = new StringBuilder();
      bool beginsNewRow = true;
      bool beginsNewParagraph = false;
      // Carried across parts, so a \n directly after a \r is dropped even when the two sit in
      // different parts. CRLF, a lone CR and a lone LF each give one line break.
      char previousCharacter = '\0';

      foreach (var part in this.Items)
      {
        // A plain string part is wrapped with the block's font and color. Any other non-TextStyle
        // part fails the string cast.
        var stylePart = part as Sql.TextStyle;
        if (stylePart == null)
        {
          var cPart = new Sql.TextStyle();
          cPart.Text = (string)part;
          cPart.Font = this.Font;

          cPart.Color = this.Color;

          stylePart = cPart;
        }
        string text = stylePart.Text;

        for (int l = 0; l < text.Length; l++)
        {
          char c = text[l];

          var character = c;

          if (character == '\r')
          {
            character = '\n';
          }
          else if
            (
              character == '\n'
              &&
              previousCharacter == '\r'
            )
          {
            previousCharacter = character;
            continue;
          }

          bool isSeparator = false;
          foreach (char separator in StringTable.eU())
          {
            if (character == separator) isSeparator = true;
          }
          if (isSeparator)
          {
            // Punctuation separators stay on the end of the word they close; space, tab and
            // newline are dropped.
            if (character != ' ' && character != '\t' && character != '\n') wordBuilder.Append(character);
            // An empty run is still emitted when the row flag is off or the paragraph flag is on,
            // so repeated spaces or blank lines keep their place. Example: in "a  b" the second
            // space yields an empty run with BeginsNewRow false.
            if (wordBuilder.Length > 0 || !beginsNewRow || beginsNewParagraph)
            {
              var run = new TextRun(wordBuilder.ToString(), stylePart.Font == null ? this.Font : stylePart.Font)
              {
                Color = stylePart.Color.IsEmpty ? this.Color : stylePart.Color,

                BeginsNewRow = beginsNewRow,
                BeginsNewParagraph = beginsNewParagraph
              };
              run.VerticalAlignment = ResultGrouping.Hg;
              this.Rows.Add(run);
            }
            // The next run gets BeginsNewParagraph only after a newline, and BeginsNewRow only
            // after a separator other than space, tab or newline.
            beginsNewParagraph = character == '\n';
            beginsNewRow = character != ' ' && character != '\t' && character != '\n';
            wordBuilder = new StringBuilder();
          }
          else
          {
            wordBuilder.Append(character);
          }

          previousCharacter = c;
        }

        // The last word of a part is flushed without waiting for a separator. A word split across
        // two parts therefore becomes two runs, each with its own style.
        if (wordBuilder.Length > 0)
        {
          var run = new TextRun(wordBuilder.ToString(), stylePart.Font == null ? this.Font : stylePart.Font)
          {
            Color = stylePart.Color.IsEmpty ? this.Color : stylePart.Color,

            BeginsNewRow = beginsNewRow,
            BeginsNewParagraph = beginsNewParagraph
          };
          run.VerticalAlignment = ResultGrouping.Hg;
          this.Rows.Add(run);
        }

        wordBuilder = new StringBuilder();
        // beginsNewParagraph is left as it is, so a newline that ends one part still flags the
        // first run of the next part.
        beginsNewRow = false;
      }

      // The base block now lays out the runs collected above.
      base.Measure(info, x, y, anchor);
    }

    public override string ToString()
    {
      // Shows only the first part.
      return StringTable.eu() + (this.Items.Count > 0 ? this.Items[0].ToString() : StringTable.eV());
    }

    public void SetText(object text)
    {
      var part = text as string;
      if (part == null) part = StringTable.eV();
      this.Items.Clear();
      this.Items.Add(part);
    }

    //
    // implement ICloneable

    public override object Clone()
    {
      // Each part is added to copy.Items as the same object, so TextStyle fragments end up
      // referenced from both blocks.
      var copy = (StyledText)base.Clone();
      foreach (var part in this.Items)
        copy.Items.Add(part);

      // Font легковесный, может быть общим
      copy.Font = this.Font;
      copy.Color = this.Color;

      return copy;
    }//func:Clone

    //
    // implement ISerializableObject

    public override void Serialize(XmlObjectWriter w)
    {
      // The base state is written first, then the root name, the font and color attributes, and
      // the parts as elements.
      base.Serialize(w);

      w.SetRootName(StringTable.En());

      w.AddAttribute(StringTable.eS(), this.Font);
      w.AddAttribute(StringTable.es(), this.Color);

      w.AddElements(null, this.Items);

      w.AddElement(null, null);
    }

    public override void Deserialize(ObjectReader r)
    {
      // Reads the block's own attributes and parts before the base state, the opposite order to
      // Serialize.
      this.Font = r.A<XFont>(StringTable.eS(), (object)null);
      this.Color = r.A<XColor>(StringTable.es(), (object)null);

      r.A<object>(null, this.Items);

      base.Deserialize(r);
    }
  }
}
