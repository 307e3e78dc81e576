// Stand-in for the outside grid-toolkit library (Infragistics.Win; not served by any registry): written from this program's calls.
using System;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default = 0, True = 1, False = 2 }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum GradientStyle { Default, None, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, Elliptical, Rectangular, Circular, VerticalBump, HorizontalBump, DiagonalRight }
    public enum GradientAlignment { Default, Element, Client, Container, Form }
    public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }
    public enum UIElementBorderStyle { Default, None, Solid, Dashed, Dotted, Inset, InsetSoft, Raised, RaisedSoft, Rounded, TwoColor, Etched, WindowsVista }
    public enum UIElementButtonStyle { Default, Button, Button3D, ButtonSoft, ButtonSoftExtended, ButtonSoftFlat, Flat, FlatBorderless, Borderless, OfficeXP, OfficeXPToolbarButton, Office2007RibbonButton, Office2007RibbonFileMenuButton, WindowsXPCommandButton, WindowsVista, WindowsVistaButton, Popup, PopupBorderless, PopupSoft, Office2003ToolbarButton }
    public enum ButtonDisplayStyle { Always, OnMouseEnter, OnMouseEnterOrFocus, OnFocus, OnCellActivate, OnRowActivate, Never }
    public enum AutoCompleteMode { Default, None, Append, Suggest, SuggestAppend }
    public enum TextTrimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath, EllipsisWithWordTrimming }
    public enum DropDownStyle { Default, DropDown, DropDownList }
    public enum HeaderStyle { Default, Standard, XPThemed, WindowsXPCommand, WindowsVista }
    public enum EmbeddableElementDisplayStyle { Default, Standard, Office2000, OfficeXP, Office2003, Office2007, VisualStudio2005, WindowsVista }
    [Flags]
    public enum DrawPhase
    {
        None = 0, BeforeDrawElement = 1, BeforeDrawBackColor = 2, AfterDrawBackColor = 4, BeforeDrawImageBackground = 8, AfterDrawImageBackground = 16,
        BeforeDrawPreAppearanceText = 32, AfterDrawPreAppearanceText = 64, BeforeDrawImage = 128, AfterDrawImage = 256, BeforeDrawBorders = 512,
        AfterDrawBorders = 1024, BeforeDrawForeground = 2048, AfterDrawForeground = 4096, BeforeDrawChildElements = 8192, AfterDrawChildElements = 16384,
        BeforeDrawFocus = 32768, AfterDrawFocus = 65536, AfterDrawElement = 131072, BeforeDrawTheme = 262144, AfterDrawTheme = 524288
    }
    public enum ConversionDirection { EditorToOwner, OwnerToEditor, EditorToDisplay, DisplayToEditor, FromDataType }
    public enum TextFlowDirection { Horizontal, Vertical }
    public enum SaveSettingsFormat { Binary, Xml }
    [Flags]
    public enum AppearancePropFlags : long
    {
        BackColor = 1, BackColor2 = 2, BackColorDisabled = 4, BackColorDisabled2 = 8, BackGradientStyle = 16, BackGradientAlignment = 32, BackColorAlpha = 64,
        BorderColor = 128, BorderAlpha = 256, ForeColor = 512, ForeColorDisabled = 1024, Image = 2048, ImageHAlign = 4096, ImageVAlign = 8192,
        ImageAlpha = 16384, ImageBackground = 32768, TextHAlign = 65536, TextVAlign = 131072, TextTrimming = 262144, Cursor = 524288,
        FontBold = 1048576, FontItalic = 2097152, FontName = 4194304, FontSize = 8388608, FontStrikeout = 16777216, FontUnderline = 33554432,
        FontSizeDelta = 67108864, AlphaLevel = 134217728, ThemedElementAlpha = 268435456,
        FontData = FontBold | FontItalic | FontName | FontSize | FontStrikeout | FontUnderline | FontSizeDelta,
        AllRender = 0x0FFFFFFF, All = 0x0FFFFFFF
    }
    [Flags]
    public enum UIElementButtonState { Default = 0, MouseDown = 1, MouseDownAndOver = 2, MouseOver = 4, StateButtonDown = 8, HotTracked = 16, Checked = 32, Indeterminate = 64 }
    public enum ValueListSortStyle { None, Ascending, Descending, AscendingByValue, DescendingByValue }
    public enum ToolTipImage { None, Default, Info, Warning, Error, Custom }
}
