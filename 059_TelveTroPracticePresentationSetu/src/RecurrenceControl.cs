/*
 * Holds the declarations for a WinForms UserControl that edits a recurrence rule: the public
 * constants, the private state flags, the child controls grouped into per-pattern panels, and the
 * disposal override. DefaultValue is iCalendar-style text: a custom X- property line followed by
 * an RRULE line. Dispose releases the components container before handing off to the base
 * UserControl.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class RecurrenceControl : UserControl
    {
        #region Class Constants
        /// <summary>
        /// Yearly rule for the last day of January: FREQ=YEARLY with BYMONTH=1, and BYMONTHDAY=-1
        /// counts back from the month's end. Each line, including the last, ends in CRLF. Because
        /// this is a public const, callers in other assemblies compile the literal in, so changing
        /// it needs those callers rebuilt.
        /// </summary>
        public const string DefaultValue = "X-MINEREXCS-RECURRENCETYPE:Yearly\r\nRRULE:FREQ=YEARLY;BYMONTH=1;BYMONTHDAY=-1\r\n";
        /// <summary>
        /// Also a public const, so it is compiled into callers the same way; renaming the text
        /// breaks any code that matches on the old string.
        /// </summary>
        public const string ControlHasErrorsKey = "ControlHasErrors";
        #endregion

        #region Local Constants
        /// <summary>
        /// Being readonly, these points can be assigned only in a field initializer or a
        /// constructor; if neither sets them they stay Point.Empty (0,0).
        /// </summary>
        private readonly Point _annuallyDayFyeLocation;
        private readonly Point _annuallyDayMonthLocation;
        #endregion

        #region Member Variables
        /// <summary>
        /// Plain bool flags that start as false until some code in the class sets them.
        /// </summary>
        private bool _valueChanging;
        private bool _intialized;
        private bool _intializingControlDefaults;
        #endregion

        #region Controls
        /// <summary>
        /// Disposed in Dispose below when disposal is explicit and the container is not null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Typed as Panel, so it can refer to any of the panel fields here, including the
        /// TableLayoutPanel and FlowLayoutPanel ones, since both derive from Panel.
        /// </summary>
        private Panel _currentPanel;
        private Panel _dailyPanel;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _recursDropDownList;
        private TelveTro.Common.Controls.CaptionLabel _recursLabel;
        private Panel _recursPanel;
        private TelveTro.Common.Controls.CaptionLabel _dueDailyLabel;
        private TelveTro.Common.Controls.CaptionLabel _daysLabel;
        /// <summary>
        /// There are seven weekday check editors, from Sunday through Saturday, though their
        /// declarations are not in day order.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _wednesdayUltraCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _tuesdayUltraCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _mondayUltraCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _sundayUltraCheckEditor;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _monthlyDueDayRadioButton;
        private TelveTro.Practice.Controls.NumericEditor _dailyNumericUpDown;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _monthDueTheRadioButton;
        private TelveTro.Practice.Controls.NumericEditor _weeklyNumericUpDown;
        private TelveTro.Practice.Controls.NumericEditor _monthlyDaysNumericUpDown;
        private TelveTro.Common.Controls.CaptionLabel _ofEveryLabel1;
        private TelveTro.Practice.Controls.NumericEditor _monthlyMonthsNumericUpDown1;
        private TelveTro.Common.Controls.CaptionLabel _monthsLabel1;
        private TelveTro.Common.Controls.CaptionLabel _monthsLabel2;
        private TelveTro.Practice.Controls.NumericEditor _monthlyMonthsNumericUpDown2;
        private TelveTro.Common.Controls.CaptionLabel _ofEveryLabel2;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _monthlyPlaceDropDownList;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _monthlyTypeDropDownList;
        private Panel _semiMonthlyPanel;
        /// <summary>
        /// The name begins with an underscore and then digits, which C# accepts as an identifier.
        /// </summary>
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _15thLastRadioButton;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _1st15thRadioButton;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _annuallyDueTheRadioButton;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _annuallyDueMonthRadioButton;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _annuallyTypeDropDownList;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _annuallyPlaceDropDownList;
        private TelveTro.Common.Controls.CaptionLabel _ofMonthLabel;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _annuallyMonthDropDownList1;
        private TelveTro.Practice.Controls.NumericEditor _annuallyDayNumericUpDown;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _annuallyMonthDropDownList2;
        private TelveTro.Practice.Controls.NumericEditor _quarterlyDayNumericUpDown;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _quarterlyTypeDropDownList;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _quarterlyPlaceDropDownList2;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _quarterlyDueTheRadioButton;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _quarterlyDueDayRadioButton;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _quarterlyPlaceDropDownList1;
        private Panel _periodicPanel;
        /// <summary>
        /// The delete item in _periodicContextMenu belongs with this grid's context menu.
        /// </summary>
        private TelveTro.Common.Controls.Grid.CommonAccessGrid _periodicGrid;
        private TelveTro.Common.Controls.CaptionLabel _dueWeeklyLabel;
        private Panel _customPanel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _customRecurrenceUltraTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _recurTestUltraTextEditor;
        private ToolTip _toolTip;
        private TelveTro.Common.Controls.CaptionLabel _weeksLabel1;
        private TelveTro.Common.Controls.CaptionLabel _monthOfQuarterLabel1;
        private TelveTro.Common.Controls.CaptionLabel _ofLabel1;
        private TelveTro.Common.Controls.CaptionLabel _monthOfQuarterLabel2;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _quarterlyPlaceDropDownList3;
        private TelveTro.Common.Controls.CaptionLabel _ofLabel2;
        /// <summary>
        /// Two separate check editors hold the weekday-only and fiscal-year-end options;
        /// _basedOnFiscalYearEnd below is a separate bool field.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _dueDateMustOccurOnWeekDaysUltraCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _dueDateBasedOnFiscalYearEndUltraCheckEditor;
        private TelveTro.Common.Controls.CaptionLabel _fyeLabel;
        private TelveTro.Common.Controls.CaptionLabel _fyeLabel2;
        private ContextMenu _periodicContextMenu;
        private MenuItem _deleteMenuItem;
        private FlowLayoutPanel _dailyFlowLayoutPanel;
        private FlowLayoutPanel _monthlyFlowLayoutPanel;
        private TableLayoutPanel _monthlyPanel;
        private TableLayoutPanel _weeklyPanel;
        private FlowLayoutPanel _weeklyFlowLayoutPanel;
        private TableLayoutPanel _patternTableLayoutPanel;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _saturdayUltraCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _fridayUltraCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _thursdayUltraCheckEditor;
        private TableLayoutPanel _quarterlyPanel;
        private FlowLayoutPanel _quarterlyFlowLayoutPanel;
        private TableLayoutPanel _annuallyPanel;
        private FlowLayoutPanel _annuallyFlowLayoutPanel;
        private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
        /// <summary>
        /// These two are bool state rather than controls, even though they sit in this region, and
        /// both default to false.
        /// </summary>
        private bool _readOnly;
        private bool _basedOnFiscalYearEnd;
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Under the standard dispose pattern, disposing is true only for an explicit Dispose
            // call and false from a finalizer, so managed objects such as the container are
            // touched only in the first case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call runs whether or not disposing is true, so the UserControl and its
            // child controls get their own cleanup.
            base.Dispose(disposing);
        }
    }
}
