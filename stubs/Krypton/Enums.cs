// Stand-in for the ComponentFactory Krypton toolkit (not available here): plain Windows Forms controls with only the members this program uses.
//
// Enumerations. Only the member names the program names are present; places where the program
// casts an integer to one of these enums need no member.

using System;

namespace ComponentFactory.Krypton.Toolkit
{
    public enum ButtonEnabled { Container, False, True }

    public enum ButtonStyle { ButtonSpec, CalendarDay, InputControl, ListItem, NavigatorStack, Standalone }

    public enum DataGridViewStyle { List }

    public enum GridStyle { List }

    public enum HeaderGroupCollapsedTarget { CollapsedToPrimary }

    public enum HeaderStyle { Calendar, Secondary }

    public enum InputControlStyle { Ribbon, Standalone }

    public enum KryptonLinkBehavior { AlwaysUnderline, HoverUnderline }

    public enum LabelStyle { ItalicPanel, NormalControl }

    public enum PaletteBackStyle
    {
        ButtonAlternate,
        ButtonCommand,
        ControlAlternate,
        ControlClient,
        ControlCustom1,
        ControlGroupBox,
        ControlRibbon,
        FormStrip,
        HeaderPrimary,
        GridBackgroundList,
        GridHeaderColumnSheet,
        InputControlLow,
        InputControlRibbon,
        InputControlStandalone,
        PanelAlternate,
        PanelClient,
        PanelCustom1,
        PanelCustom3,
        PanelStandalone,
        SeparatorCustom1,
        SeparatorHighInternalProfile,
        SeparatorHighProfile,
        SeparatorLowProfile,
    }

    public enum PaletteBorderStyle { ControlClient, ControlGroupBox, HeaderPrimary, HeaderSecondary, InputControlStandalone }

    public enum PaletteButtonOrientation { Inherit }

    public enum PaletteButtonSpecStyle { ArrowUp }

    public enum PaletteButtonStyle { Standalone }

    [Flags]
    public enum PaletteDrawBorders
    {
        Top = 1,
        Left = 4,
        Right = 8,
        TopLeftRight = Top | Left | Right,
    }

    public enum PaletteMode
    {
        Global,
        Inherit,
        ProfessionalSystem,
        Office2007Blue,
        Office2007Black,
        Office2007Silver,
        Office2010Blue,
        Office2010Black,
        Office2010Silver,
        SparkleBlue,
        SparkleOrange,
        SparklePurple,
    }

    public enum PaletteState { Normal }

    public enum PaletteTextHint { ClearTypeGridFit }

    public enum PaletteRelativeAlign { Far, Near }

    public enum PaletteRelativeEdgeAlign { Inherit }

    public enum SeparatorStyle { HighProfile }
}
