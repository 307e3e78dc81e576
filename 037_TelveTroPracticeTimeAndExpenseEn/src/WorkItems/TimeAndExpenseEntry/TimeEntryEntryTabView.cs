/*
 * Hosts a tab workspace of time and expense entry views under a header row that holds a staff
 * selector, a sheet-date drop-down calendar and action buttons. Staff and date changes made by the
 * user flow from event handlers into the Presenter, and the presenter drives the view back through
 * SelectedSheetDate, HighlightDate and the Focus methods. Scrolling or opening the calendar's
 * month view asks the presenter to refresh staff sheets for the month being shown. Several calls
 * are forwarded to whichever smart part is active in the tab workspace. AllowEntryForSelf and
 * AllowEntryForOthers set up staff filtering, and AllowStaffKeyChange reads the state
 * AllowEntryForOthers leaves behind, so they must be set first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Presentation;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Reports.Design;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Common.Security;
using System.Reflection;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    [SmartPart]
    public partial class TimeEntryEntryTabView : 
        SmartUserControl, ITimeAndExpenseView, ITranslator
    {
        #region Constructors

        public TimeEntryEntryTabView()
        {
            InitializeComponent();
            // Glossary-driven relabeling of the inherited panel is turned off here; the header
            // captions are set in PerformTranslation.
            smartPanelControl.HandleGlossaryChanges = false;
        }

        #endregion

        /// <summary>
        /// Raised by OnCompTimeButtonClick with EventArgs.Empty each time the comp time button is
        /// clicked.
        /// </summary>
        public event EventHandler<EventArgs> CompTimeButtonClick;


        #region Properties

        public TabWorkspace Workspace
        {
            get
            {
                return tabWorkspace;
            }
        }

        /// <summary>
        /// Hides the base Presenter with the concrete type. The event handlers below dereference it
        /// without null checks, so it must be assigned before the user can touch the header
        /// controls.
        /// </summary>
        public new TimeEntryEntryTabPresenter Presenter { get; set; }

        public int CurrentTabIndex
        {
            get
            {
                return tabWorkspace.SelectedIndex;
            }

            set
            {
                tabWorkspace.SelectedIndex = value;
            }
        }

        /// <summary>
        /// The getter turns anything that is not a DateTime (null, DBNull) and DateTime.MinValue
        /// into null. The setter writes to the combo only when the value differs, so assigning the
        /// date already shown leaves the control untouched.
        /// </summary>
        public DateTime? SelectedSheetDate
        {
            get
            {
                DateTime? nullSheetDate = sheetDateUltraCalendarCombo.Value as DateTime?;
                if (nullSheetDate != null)
                {
                    DateTime sheetDate = nullSheetDate ?? DateTime.MinValue;
                    if (sheetDate != DateTime.MinValue)
                    {
                        return nullSheetDate;
                    }
                }

                return null;
            }
            set
            {
                DateTime? nullSelectedDate = sheetDateUltraCalendarCombo.Value as DateTime?;
                if (!Object.Equals(value, nullSelectedDate))
                {
                    sheetDateUltraCalendarCombo.Value = value;
                }
            }
        }

        /// <summary>
        /// The combo reports an empty selection as DBNull, which is mapped to null; a null Key
        /// falls through to the cast and also yields null.
        /// </summary>
        public int? SelectedStaffKey
        {
            get
            {
                if (object.ReferenceEquals(staffDropDownList.Key, DBNull.Value))
                {
                    return null;
                }
                else
                {
                    return (int?)staffDropDownList.Key;
                }
            }
            set
            {
                staffDropDownList.Key = value;
            }
        }

        /// <summary>
        /// When false, the current user's staff key is excluded from the list through
        /// FilterByNotStaffKey; when true, that exclusion is removed.
        /// </summary>
        public bool AllowEntryForSelf
        {
            get
            {
                return _allowEntryForSelf;
            }
            set
            {
                _allowEntryForSelf = value;
                if (value)
                {
                    this.staffDropDownList.FilterByNotStaffKey = null;
                }
                else
                {
                    this.staffDropDownList.FilterByNotStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
                }
            }
        }

        /// <summary>
        /// True opens the list to other staff, limited by the multi-office view-for-others
        /// privilege, and enables it. False pins both the filter and the selection to the current
        /// user's staff key and disables the list.
        /// </summary>
        public bool AllowEntryForOthers
        {
            get
            {
                return _allowEntryForOthers;
            }
            set
            {
                _allowEntryForOthers = value;
                if (value)
                {
                    staffDropDownList.FilterByStaffKey = null;                    
                    staffDropDownList.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO;
                    
                    staffDropDownList.Enabled = true;
                }
                else
                {
                    staffDropDownList.FilterByStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
                    staffDropDownList.Key = ServiceManager.CurrentAuthorization.StaffKey;

                    staffDropDownList.FilterByOtherOfficeSecurityPrivilege = null;
                    staffDropDownList.Enabled = false;
                }
                   
            }
        }

        /// <summary>
        /// Disabling is always applied, but enabling only takes effect once _allowEntryForOthers is
        /// true. For example, with AllowEntryForOthers false, setting this to true leaves the list
        /// disabled.
        /// </summary>
        public bool AllowStaffKeyChange 
        {
            get
            {
                return staffDropDownList.Enabled;
            }
            set
            {
                if (!value || _allowEntryForOthers)
                {
                   staffDropDownList.Enabled = value;
                }
            }
        }

        public bool CompTimeVisible
        {
            get
            {
                return compTimeButton.Visible;
            }
            set
            {
                compTimeButton.Visible = value;
            }
        }

        public bool CompTimeEnabled
        {
            get
            {
                return compTimeButton.Enabled;
            }
            set
            {
                compTimeButton.Enabled = value;
            }
        }

        public bool WipTransferButtonVisible
        {
            get
            {
                return _wipTransferButton.Visible;
            }
            set
            {
                _wipTransferButton.Visible = value;
            }
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Raises the <see cref='Control.Load'/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLoad( EventArgs e )
        {
            // Each handler is removed before it is added, so if OnLoad runs more than once the
            // workspace still calls each handler only once per event.
            base.OnLoad( e );

            staffDropDownList.FilterActiveOnly = true;
            staffDropDownList.UseDescriptionForDisplayMember = true;

            // Binds the print journal button to the time and expense journal report definition.
            _printJournalButton.Initialize(PracticeSchema.TableModules.ReportDefinition.TimeExpenseJournalGuid);

            tabWorkspace.SmartPartActivated -= new EventHandler<WorkspaceEventArgs>(tabWorkspace_SmartPartActivated);
            tabWorkspace.SmartPartActivated += new EventHandler<WorkspaceEventArgs>(tabWorkspace_SmartPartActivated);

            tabWorkspace.GotFocus -= new EventHandler(tabWorkspace_GotFocus);
            tabWorkspace.GotFocus += new EventHandler(tabWorkspace_GotFocus);

            tabWorkspace.Selecting -= new TabControlCancelEventHandler(tabWorkspace_Selecting);
            tabWorkspace.Selecting += new TabControlCancelEventHandler(tabWorkspace_Selecting);
        }

        private void tabWorkspace_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // Cancels the tab switch unless both the time and expense presenters allow a refresh
            // for the reason that the user is leaving the screen.
            e.Cancel = !TimeAndExpenseBasePresenter.AllowRefresh( new TimeAndExpenseBasePresenter[] { Presenter.TimeEntryPresenter, Presenter.ExpenseEntryPresenter}, RefreshReason.UserIsLeavingScreen);
        }

        private void tabWorkspace_GotFocus(object sender, EventArgs e)
        {
            TimeAndExpenseBaseView activeview = tabWorkspace.ActiveSmartPart as TimeAndExpenseBaseView;
            if (activeview != null)
            {
                // BeginInvoke posts the focus move and record positioning to the message queue, so
                // they run after the current focus change has finished.
                this.BeginInvoke((MethodInvoker)delegate 
                {
                    activeview.Focus();
                    activeview.GoToDefaultRecord();
                }
                );
            }
        }

        /// <summary>
        /// Static because it needs nothing from this instance; it only refreshes the activated
        /// smart part when that part is an entry view.
        /// </summary>
        private static void tabWorkspace_SmartPartActivated(object sender, WorkspaceEventArgs e)
        {
            ITimeAndExpenseEntryView entryView = e.SmartPart as ITimeAndExpenseEntryView;

            if (entryView != null)
            {
                // This event can happen when an error is thrown and Infragistics can't handle
                // the resulting lost focus situation.
                entryView.UnsafeRefreshData();
            }
        }

        /// <summary>
        /// Re-entrancy guard for UltraCalendarCombo1_ValueChanged, which LostFocus also calls
        /// directly. While one pass is running, value changes it causes are ignored.
        /// </summary>
        private bool _ultraCalendarComboChanging = false;

        private void UltraCalendarCombo1_ValueChanged(object sender, EventArgs e)
        {
            if (!_ultraCalendarComboChanging)
            {
                _ultraCalendarComboChanging = true;

                DateTime? selectedDate = sheetDateUltraCalendarCombo.Value as DateTime?;
                bool success = false;
                // success is true only when a date is present and differs from the presenter's
                // date; an empty combo or an unchanged date gives false. It is passed for both
                // flags of ValidateValueDate.
                if (selectedDate != null)
                {
                    success = (selectedDate != Presenter.SelectedSheetDate);
                }

                // FindForm returns null when the control is not yet on a form; the null parent is
                // still passed to the validation call.
                Form parent = this.FindForm();
                if (parent != null)
                {
                    parent.Activate();
                }

                PresentationUtility.ValidateValueDate(parent, selectedDate, success, success);

                // The presenter receives the normalized SelectedSheetDate rather than the raw
                // combo value, so an empty combo or DateTime.MinValue reaches it as null.
                if (Presenter.SelectedSheetDate != SelectedSheetDate)
                {
                    Presenter.SelectedSheetDate = SelectedSheetDate;
                }

                _ultraCalendarComboChanging = false;
            }
        }

        private void sheetDateUltraCalendarCombo_LostFocus(object sender, EventArgs e)
        {
            // A cleared date may not raise ValueChanged on its own, so leaving the combo empty
            // runs the same path by hand and the presenter receives null.
            if ((sheetDateUltraCalendarCombo.Value == null) || (sheetDateUltraCalendarCombo.Value == DBNull.Value))
            {
                UltraCalendarCombo1_ValueChanged(sender, e);
            }
        }

        private void staffDropDownList_Validated(object sender, EventArgs e)
        {
            Presenter.SelectedStaffKey = SelectedStaffKey;
        }

        private void UltraCalendarCombo1_BeforeDisplayMonthPopup( object sender, BeforeDisplayMonthPopupEventArgs e )
        {
            // Builds the first day of the month about to be shown in the popup, such as 1 March
            // for a March popup, and asks the presenter to refresh staff sheets from there.
            Presenter.RefreshStaffSheets( new DateTime( e.Month.Year.YearNumber, e.Month.MonthNumber, 1 ), false );
        }

        private void UltraCalendarCombo1_BeforeMonthScroll( object sender, BeforeMonthScrollEventArgs e )
        {
            // Same refresh as for the popup, keyed to the first month that will be visible after
            // the scroll.
            Presenter.RefreshStaffSheets( new DateTime( e.NewFirstMonth.Year.YearNumber, e.NewFirstMonth.MonthNumber, 1 ), false );
        }


        private void PrintJournalButton_Click( object sender, EventArgs e )
        {
            // Printing needs a selected date; the staff key is passed even when it is null.
            DateTime? selectedDate = sheetDateUltraCalendarCombo.Value as DateTime?;

            if ( selectedDate != null )
            {
                Presenter.LaunchJournal( selectedDate, SelectedStaffKey );
            }
        }

        private void SheetDate_BeforeDisplayDayToolTip( object sender, DayToolTipEventArgs e )
        {
            // Days that carry a note show the first note's text, which HighlightDate writes; days
            // without notes get no tooltip at all.
            if (e.Day.Notes.Count > 0)
            {
                e.ToolTip = e.Day.Notes[0].Description;
            }
            else
            {
                e.Cancel = true;
            }
        }

        #endregion

        private void sheetDateUltraCalendarCombo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter sends a typed date straight to the presenter without waiting for ValueChanged.
            // An empty value or the presenter's current date is ignored.
            if (e.KeyCode == Keys.Return)
            {
                DateTime? selectedDate = sheetDateUltraCalendarCombo.Value as DateTime?;

                if (selectedDate != null && Presenter.SelectedSheetDate != selectedDate)
                {
                    Presenter.SelectedSheetDate = selectedDate;
                }



            }
        }

        /// <summary>
        /// Notes for the date are always cleared, so a call without hours and units, such as
        /// HighlightDate(d, false), also removes the old tooltip. A new note is added only when
        /// both hours and units are supplied.
        /// </summary>
        public void HighlightDate(DateTime date, bool highlight, decimal? hours = null,  decimal? units = null)
        {
            if (highlight)
            {
                ultraCalendarLook1.GetDayLook(date, true).Appearance.BackColor = Color.Red;
            }
            else
            {
                ultraCalendarLook1.GetDayLook(date, true).ResetAppearance();
            }
            ultraCalendarInfo1.GetNotesInRange(date, date).Clear();

            if (hours != null && units != null)
            {
                Note note = new Note(date);                

                // The scale of the units column sets the decimal places for both the hours and the
                // units text.
                int decimalPlaces = SheetEntryEntity.UnitsColumnDescriptor.Scale;

                // Joins two pluralized resource strings with a newline, one looked up with the
                // hours value and one with the units value, so the tooltip shows two lines.
                string format = Pluralizer.Pluralize(TimeAndExpenseEntryStrings.ResourceManager, hours.Value, "TimeEntryEntryTabView_SheetDateCalendarDayWithHoursToolTip", Formatter.CurrentUICulture)
                                + Environment.NewLine
                                + Pluralizer.Pluralize(TimeAndExpenseEntryStrings.ResourceManager, units.Value, "TimeEntryEntryTabView_SheetDateCalendarDayWithUnitsToolTip", Formatter.CurrentUICulture);


                note.Description = StringFormatter.Format(format,
                    Formatter.Format(hours.Value, NumberStyle.Number, Formatter.CurrentCulture, decimalPlaces, true),
                    Formatter.Format(units.Value, NumberStyle.Number, Formatter.CurrentCulture, decimalPlaces, true));
                ultraCalendarInfo1.Notes.Add(note);
            }
        } 

        public void FocusStaffKey()
        {
            // The user control is focused before the inner control so that focus moves into this
            // view first.
            Focus();
            staffDropDownList.Focus();
        }

        public void FocusSheetDate()
        {
            Focus();
            sheetDateUltraCalendarCombo.Focus();
        }

        public void FocusEntryGrid()
        {
            // Only time and expense entry views are handled; any other active smart part, or none,
            // leaves focus unchanged.
            if (tabWorkspace.ActiveSmartPart is TimeEntryView)
            {
                ((TimeEntryView)tabWorkspace.ActiveSmartPart).GoToDefaultRecord();
            }
            else if (tabWorkspace.ActiveSmartPart is ExpenseEntryView)
            {
                ((ExpenseEntryView)tabWorkspace.ActiveSmartPart).GoToDefaultRecord();
            }
        }

        /// <summary>
        /// Same dispatch as the overload above, but it positions the active grid on the given sheet
        /// entry key instead of the default record.
        /// </summary>
        public void FocusEntryGrid(int sheetEntryKey)
        {
            if (tabWorkspace.ActiveSmartPart is TimeEntryView)
            {
                ((TimeEntryView)tabWorkspace.ActiveSmartPart).GoToRecord(sheetEntryKey);
            }
            else if (tabWorkspace.ActiveSmartPart is ExpenseEntryView)
            {
                ((ExpenseEntryView)tabWorkspace.ActiveSmartPart).GoToRecord(sheetEntryKey);
            }
        }

        internal void EnablePrintJournalButton(bool enable)
        {
            _printJournalButton.SetEnabled(enable);
        }

        internal void UpdatePrintJournalButton()
        {
            _printJournalButton.Load();
        }

        internal PrintJournalManager PrintJournalManager
        {
            get
            {
                return _printJournalButton.PrintJournalManager;
            }
        }

        private void compTimeButton_Click(object sender, EventArgs e)
        {
            OnCompTimeButtonClick();
        }

        protected virtual void OnCompTimeButtonClick()
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler<EventArgs> compTimeButtonClick = CompTimeButtonClick;
            
            if (compTimeButtonClick != null)
            {
                compTimeButtonClick(this, EventArgs.Empty);
            }
        }

        #region ITimeAndExpenseView Members

        public void LoadSplitterSize()
        {
            // Forwarded to the active smart part when it implements the same interface; with no
            // such part the call does nothing.
            ITimeAndExpenseView view = this.Workspace.ActiveSmartPart as ITimeAndExpenseView;
            if (view != null)
            {
                view.LoadSplitterSize();
            }
        }

        #endregion
        #region ITimeAndExpenseView Members

        /// <summary>
        /// Same forwarding as LoadSplitterSize, applied to ShowingView.
        /// </summary>
        public void ShowingView()
        {
            ITimeAndExpenseView view = this.Workspace.ActiveSmartPart as ITimeAndExpenseView;
            if (view != null)
            {
                view.ShowingView();
            }
        }

        #endregion

        /// <summary>
        /// Backing fields for the permission properties. Both start false until the presenter sets
        /// them.
        /// </summary>
        private bool _allowEntryForSelf = false;

        private bool _allowEntryForOthers = false;

        #region ITranslator Members

        public void PerformTranslation()
        {

            // The staff caption uses the singular glossary term for staff ID; the other captions
            // come from resource strings.
            staffUltraLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffID).Singular;
            sheetDateUltraLabel.Text = TimeAndExpenseEntryStrings.TimeEntryEntryTabView_SheetDateUltraLabelText;
            compTimeButton.Text = TimeAndExpenseEntryStrings.TimeEntryEntryTabView_CompTimeButtonText;
            _wipTransferButton.Text = TimeAndExpenseEntryStrings.TimeEntryEntryTabView_WIPTransferButtonText;
            // Runs after the captions change, because new text can change the header table's
            // preferred size that auto-scroll is set from.
            Tools.SetAutoScroll(this, tableLayoutPanel1.PreferredSize);
        }

        #endregion

        private void _wipTransferButton_Click(object sender, EventArgs e)
        {
            // The WIP transfer screen belongs to the active entry view; if the active part is not
            // a TimeAndExpenseBaseView, the click does nothing.
            TimeAndExpenseBaseView activeview = this.tabWorkspace.ActiveSmartPart as TimeAndExpenseBaseView;
            if (activeview != null)
            {
                activeview.ShowWipTransferScreen();
            }
        }
    }
}
