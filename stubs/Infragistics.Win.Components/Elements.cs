// Stand-in for the outside grid-toolkit library's element classes of the tree, dock, tab and schedule controls (not
// served by any registry): written from this program's calls. The program only tests elements for these types and
// derives from some of them; the controls here draw through Windows Forms and create none themselves.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public class UltraTreeUIElement : ControlUIElementBase { public UltraTreeUIElement(UltraTree tree) : base(tree) { } }
    public class NodeSelectableAreaUIElement : UIElement { public NodeSelectableAreaUIElement(UIElement parent) : base(parent) { } }
    public class NodeTextUIElement : TextUIElement { public NodeTextUIElement(UIElement parent, string text) : base(parent, text) { } }
    public class ExpansionIndicatorUIElement : UIElement { public ExpansionIndicatorUIElement(UIElement parent) : base(parent) { } }
}

namespace Infragistics.Win.UltraWinDock
{
    public class PaneCaptionUIElement : UIElement { public PaneCaptionUIElement(UIElement parent) : base(parent) { } }
    public class PaneCaptionTextAreaUIElement : UIElement { public PaneCaptionTextAreaUIElement(UIElement parent) : base(parent) { } }
    public class PaneCaptionButtonUIElement : ButtonUIElementBase
    {
        public PaneCaptionButtonUIElement(UIElement parent) : base(parent) { }
    }
}

namespace Infragistics.Win.UltraWinTabs
{
    public class TabCloseButtonUIElement : ButtonUIElementBase { public TabCloseButtonUIElement(UIElement parent) : base(parent) { } }
}

namespace Infragistics.Win.UltraWinSchedule.DayView
{
    public class AppointmentUIElement : UIElement { public AppointmentUIElement(UIElement parent) : base(parent) { } }
    public class OwnerHeaderUIElement : UIElement { public OwnerHeaderUIElement(UIElement parent) : base(parent) { } }
    public class AllDayEventAreaUIElement : UIElement { public AllDayEventAreaUIElement(UIElement parent) : base(parent) { } }
    public class AllDayEventUIElement : UIElement
    {
        public AllDayEventUIElement(UIElement parent) : base(parent) { }
        public Appointment Appointment => GetContext(typeof(Appointment)) as Appointment;
    }
}

namespace Infragistics.Win.UltraWinSchedule.MonthViewSingle
{
    public class AppointmentUIElement : UIElement { public AppointmentUIElement(UIElement parent) : base(parent) { } }
    public class OwnerHeaderUIElement : UIElement { public OwnerHeaderUIElement(UIElement parent) : base(parent) { } }
    public class OwnerHeaderDropDownButtonUIElement : ButtonUIElementBase { public OwnerHeaderDropDownButtonUIElement(UIElement parent) : base(parent) { } }
    public class OwnerUIElement : UIElement { public OwnerUIElement(UIElement parent) : base(parent) { } }
    public class OwnerAreaUIElement : UIElement { public OwnerAreaUIElement(UIElement parent) : base(parent) { } }
}

namespace Infragistics.Win.UltraWinSchedule.TimelineView
{
    public class AppointmentUIElement : UIElement { public AppointmentUIElement(UIElement parent) : base(parent) { } }
    public class OwnerHeaderUIElement : UIElement { public OwnerHeaderUIElement(UIElement parent) : base(parent) { } }
}

namespace Infragistics.Win.UltraWinSchedule.CalendarCombo
{
    public class CalendarComboEditorUIElement : UIElement
    {
        public CalendarComboEditorUIElement(UIElement parent) : base(parent) { }
        public EmbeddableEditorBase Editor { get; set; }
    }
}
