// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
namespace DataDynamics.ActiveReports
{
    public enum SectionType { ReportHeader, PageHeader, GroupHeader, Detail, GroupFooter, PageFooter, ReportFooter }
    public enum SummaryType { None, GrandTotal, PageTotal, SubTotal, PageCount }
    public enum SummaryFunc { Sum, Avg, Count, Min, Max, Var, VarP, StdDev, StDev, StDevP, DSum, DAvg, DCount }
    public enum SummaryRunning { None, Group, All }
    public enum NewPage { None, Before, After, BeforeAfter }
    public enum RepeatStyle { None, OnPage, All, OnColumn, OnPageIncludeNoDetail }
    public enum ColumnDirection { DownAcross, AcrossDown }
    public enum TextAlignment { Left, Right, Center, Justify }
    public enum VerticalTextAlignment { Top, Middle, Bottom }
    public enum LineStyle { Solid, Dash, Dot, DashDot, DashDotDot, Transparent, Double }
    public enum PictureAlignment { TopLeft, TopRight, Center, BottomLeft, BottomRight }
    public enum SizeModes { Clip, Stretch, Zoom }
    public enum ShapeType { Rectangle, Ellipse, RoundRect }
    public enum LayoutChangeType { Create, Delete, Launch, Move, PageOptions, Redo, Resize, SectionAdd, SectionDelete, SectionMove, SelectionChanged, Undo, PropertyChange }
}
namespace DataDynamics.ActiveReports.Document
{
    public enum PageOrientation { Default, Portrait, Landscape }
}
namespace DataDynamics.ActiveReports.Toc
{
    /// <summary>Vertical placement; callers use Top (1) as a non-zero factor.</summary>
    public enum VerticalAlignment { Middle, Top, Bottom }
}
