// Stand-in for the ComponentFactory Krypton toolkit (not available here): plain Windows Forms controls with only the members this program uses.
//
// Small value objects behind the Values / StateCommon / StateNormal / GridStyles properties.
// Text and image values are passed on to the owning control; style settings are kept and
// otherwise ignored, except for a few cheap visible ones (fonts, colours, padding, alignment).

using System;
using System.Drawing;
using System.Windows.Forms;

namespace ComponentFactory.Krypton.Toolkit
{
    /// <summary>Text, extra text and image of a label, check box, radio button or link label.</summary>
    public class LabelValues
    {
        private readonly Control owner;
        private readonly Action<Image> showImage;
        private Image image;
        private string extraText = "";

        internal LabelValues(Control owner, Action<Image> showImage)
        {
            this.owner = owner;
            this.showImage = showImage;
        }

        /// <summary>Same as the owning control's Text.</summary>
        public string Text
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }

        /// <summary>Kept only; not shown.</summary>
        public string ExtraText
        {
            get { return extraText; }
            set { extraText = value ?? ""; }
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                if (showImage != null)
                    showImage(value);
            }
        }
    }

    /// <summary>Values of a button: those of a label plus the images for the checked states.</summary>
    public class ButtonValues : LabelValues
    {
        private readonly ImageStateValues imageStates = new ImageStateValues();

        internal ButtonValues(ButtonBase owner)
            : base(owner, delegate (Image i)
            {
                owner.Image = i;
                if (i != null && owner.TextImageRelation == TextImageRelation.Overlay)
                    owner.TextImageRelation = TextImageRelation.ImageBeforeText;
            })
        {
        }

        public ImageStateValues ImageStates
        {
            get { return imageStates; }
        }
    }

    /// <summary>Images for the checked states of a button; kept only.</summary>
    public class ImageStateValues
    {
        public Image ImageCheckedNormal { get; set; }
        public Image ImageCheckedPressed { get; set; }
        public Image ImageCheckedTracking { get; set; }
    }

    /// <summary>Heading, description and image shown by a <see cref="KryptonHeader"/>.</summary>
    public class HeaderValues
    {
        private readonly KryptonHeader owner;
        private string description = "";
        private Image image;

        internal HeaderValues(KryptonHeader owner)
        {
            this.owner = owner;
        }

        /// <summary>Same as the header's Text.</summary>
        public string Heading
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value ?? "";
                owner.Invalidate();
            }
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                owner.Invalidate();
            }
        }
    }

    /// <summary>Font, colour, alignment and hint of a text. Some settings are applied to the owning control.</summary>
    public class PaletteText
    {
        private readonly Action apply;
        private Font font;
        private Color color1 = Color.Empty;
        private PaletteRelativeAlign? textH;
        private PaletteRelativeAlign? textV;

        internal PaletteText(Action apply)
        {
            this.apply = apply;
        }

        public Font Font
        {
            get { return font; }
            set { font = value; apply(); }
        }

        public Color Color1
        {
            get { return color1; }
            set { color1 = value; apply(); }
        }

        public PaletteRelativeAlign TextH
        {
            get { return textH ?? PaletteRelativeAlign.Near; }
            set { textH = value; apply(); }
        }

        public PaletteRelativeAlign TextV
        {
            get { return textV ?? PaletteRelativeAlign.Near; }
            set { textV = value; apply(); }
        }

        /// <summary>Kept only.</summary>
        public PaletteTextHint Hint { get; set; }

        internal bool HasTextH
        {
            get { return textH.HasValue; }
        }
    }

    /// <summary>Alignment of a content image.</summary>
    public class PaletteContentImage
    {
        private readonly Action apply;
        private PaletteRelativeAlign? imageH;

        internal PaletteContentImage(Action apply)
        {
            this.apply = apply;
        }

        public PaletteRelativeAlign ImageH
        {
            get { return imageH ?? PaletteRelativeAlign.Near; }
            set { imageH = value; apply(); }
        }

        internal bool HasImageH
        {
            get { return imageH.HasValue; }
        }
    }

    /// <summary>Short text, long text and image settings of a control's content.</summary>
    public class PaletteContent
    {
        private readonly Control owner;
        private readonly PaletteText shortText;
        private readonly PaletteText longText;
        private readonly PaletteContentImage image;

        internal PaletteContent(Control owner, Action apply)
        {
            this.owner = owner;
            shortText = new PaletteText(apply);
            longText = new PaletteText(apply);
            image = new PaletteContentImage(apply);
        }

        public PaletteText ShortText
        {
            get { return shortText; }
        }

        public PaletteText LongText
        {
            get { return longText; }
        }

        public PaletteContentImage Image
        {
            get { return image; }
        }

        /// <summary>The long text font, or the owner's font when none is set. The state is not used.</summary>
        public Font GetContentLongTextFont(PaletteState state)
        {
            if (longText.Font != null)
                return longText.Font;
            return owner != null ? owner.Font : Control.DefaultFont;
        }
    }

    /// <summary>Border settings; kept only.</summary>
    public class PaletteBorder
    {
        public PaletteDrawBorders DrawBorders { get; set; }
        public int Rounding { get; set; }
    }

    /// <summary>
    /// Appearance settings of one state of a control (StateCommon, StateNormal). When bound to
    /// a control, fonts and colours of the short text, a plain Color1 background, padding and
    /// button alignment are applied to it; everything else is only kept.
    /// </summary>
    public class StateValues
    {
        private readonly Control owner;
        private readonly bool applyToOwner;
        private readonly PaletteBorder border = new PaletteBorder();
        private readonly PaletteContent content;
        private Color color1 = Color.Empty;
        private Padding padding;

        internal StateValues(Control owner)
            : this(owner, true)
        {
        }

        internal StateValues(Control owner, bool applyToOwner)
        {
            this.owner = owner;
            this.applyToOwner = applyToOwner && owner != null;
            content = new PaletteContent(owner, Apply);
        }

        public PaletteBorder Border
        {
            get { return border; }
        }

        public PaletteContent Content
        {
            get { return content; }
        }

        /// <summary>Same as Content.ShortText.</summary>
        public PaletteText ShortText
        {
            get { return content.ShortText; }
        }

        public Padding Padding
        {
            get { return padding; }
            set
            {
                padding = value;
                if (applyToOwner)
                    owner.Padding = value;
            }
        }

        public PaletteBackStyle BackStyle { get; set; }

        /// <summary>Background colour; shown as the owner's BackColor.</summary>
        public Color Color1
        {
            get { return color1; }
            set
            {
                color1 = value;
                if (applyToOwner && !value.IsEmpty)
                    owner.BackColor = value;
            }
        }

        private void Apply()
        {
            if (!applyToOwner)
                return;
            PaletteText text = content.ShortText;
            if (text.Font != null && !(owner is KryptonHeader))
                owner.Font = text.Font;
            if (!text.Color1.IsEmpty)
                owner.ForeColor = text.Color1;
            ButtonBase button = owner as ButtonBase;
            if (button != null)
            {
                if (text.HasTextH)
                    button.TextAlign = text.TextH == PaletteRelativeAlign.Near ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleRight;
                if (content.Image.HasImageH)
                {
                    bool near = content.Image.ImageH == PaletteRelativeAlign.Near;
                    button.ImageAlign = near ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleRight;
                    button.TextImageRelation = near ? TextImageRelation.ImageBeforeText : TextImageRelation.TextBeforeImage;
                }
            }
            owner.Invalidate();
        }
    }

    /// <summary>StateCommon of a combo box: the edit part (ComboBox) and the drop-down items (Item, kept only).</summary>
    public class ComboStateValues
    {
        private readonly InputStateValues comboBox;
        private readonly StateValues item;

        internal ComboStateValues(Control owner)
        {
            comboBox = new InputStateValues(owner);
            item = new StateValues(owner, false);
        }

        public InputStateValues ComboBox
        {
            get { return comboBox; }
        }

        public StateValues Item
        {
            get { return item; }
        }
    }

    /// <summary>Text and back colours of an input control, applied to it.</summary>
    public class InputStateValues
    {
        private readonly InputContentValues content;
        private readonly BackValues back;

        internal InputStateValues(Control owner)
        {
            content = new InputContentValues(owner);
            back = new BackValues(owner);
        }

        public InputContentValues Content
        {
            get { return content; }
        }

        public BackValues Back
        {
            get { return back; }
        }
    }

    /// <summary>Font and text colour of an input control, applied to it.</summary>
    public class InputContentValues
    {
        private readonly Control owner;
        private Font font;
        private Color color1 = Color.Empty;

        internal InputContentValues(Control owner)
        {
            this.owner = owner;
        }

        public Font Font
        {
            get { return font; }
            set
            {
                font = value;
                if (value != null)
                    owner.Font = value;
            }
        }

        public Color Color1
        {
            get { return color1; }
            set
            {
                color1 = value;
                if (!value.IsEmpty)
                    owner.ForeColor = value;
            }
        }
    }

    /// <summary>Background colour, applied to the owner.</summary>
    public class BackValues
    {
        private readonly Control owner;
        private Color color1 = Color.Empty;

        internal BackValues(Control owner)
        {
            this.owner = owner;
        }

        public Color Color1
        {
            get { return color1; }
            set
            {
                color1 = value;
                if (owner != null && !value.IsEmpty)
                    owner.BackColor = value;
            }
        }
    }

    /// <summary>Grid look settings; kept only.</summary>
    public class GridStyleValues
    {
        public DataGridViewStyle Style { get; set; }
        public PaletteBackStyle StyleBackground { get; set; }
        public GridStyle StyleColumn { get; set; }
        public GridStyle StyleDataCells { get; set; }
        public GridStyle StyleRow { get; set; }
    }
}
