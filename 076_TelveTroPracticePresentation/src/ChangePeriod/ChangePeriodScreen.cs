/*
 * Lets the user change the firm's current pay period in one of three ways: start a new period
 * (and, when needed, a new year), reopen an earlier period, or edit the begin and end dates of the
 * current period and year. OnLoad loads firm and firm-date rows through a FirmDateFacade and fills
 * the calendars with computed next and current dates. The controls' Validating handlers then write
 * the user's choices into the facade's FirmDateTable and date properties. Save asks for
 * confirmation and calls the facade's Save; on failure it copies row and column errors onto the
 * calendars. Switching radio buttons undoes pending edits, recomputes the dates and changes which
 * controls are editable.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Services;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using Enumerations = TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.ChangePeriod
{
  /// <summary>
  ///    Change Period viewer
  /// </summary>
  [Screen("Change Period Screen", typeof(string), "tbd", false, true, true)]
  public class ChangePeriodScreen : ApplicationScreenBase
  {
    #region Private Variables

    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.Button _okButton;
    /// <summary>
    /// The three option radio buttons share one container, so checking one unchecks the others; the
    /// new-period option starts checked.
    /// </summary>
    private TelveTro.Common.Controls.CaptionRadioButton _editCurrentRadioButton;
    private TelveTro.Common.Controls.CaptionRadioButton _reopenPeriodRadioButton;
    private TelveTro.Common.Controls.CaptionRadioButton _newPeriodRadioButton;
    private TelveTro.Common.Controls.CaptionLabel _endsLabel1;
    private TelveTro.Common.Controls.DropDownCalendar _newPeriodEndsDropDownCalendar;
    /// <summary>
    /// The edit-current end calendars can be edited only while the edit-current option is checked.
    /// </summary>
    private TelveTro.Common.Controls.DropDownCalendar _editCurrentPeriodEndsDropDownCalendar;
    private TelveTro.Common.Controls.DropDownCalendar _editCurrentYearEndsDropDownCalendar;
    /// <summary>
    /// Lists earlier period end dates, newest first; its value member is the firm date key and only
    /// the ending_date_string column is visible.
    /// </summary>
    private TelveTro.Common.Controls.Grid.CommonDropDownList _reopenPeriodEndingDropDownList;
    private TelveTro.Common.Controls.DropDownCalendar _newPeriodBeginsDropDownCalendar;
    /// <summary>
    /// The edit-current begin calendars get their Validating handlers only in OnLoad, and only when
    /// the reopen list holds exactly one row.
    /// </summary>
    private TelveTro.Common.Controls.DropDownCalendar _editCurrentPeriodBeginsDropDownCalendar;
    private TelveTro.Common.Controls.DropDownCalendar _editCurrentYearBeginsDropDownCalendar;
    private TelveTro.Common.Controls.DropDownCalendar _newYearBeginsDropDownCalendar;
    private TelveTro.Common.Controls.DropDownCalendar _newYearEndsDropDownCalendar;
    private TelveTro.Common.Controls.CaptionLabel _endsLabel2;
    private TelveTro.Common.Controls.CaptionLabel _beginsLabel2;
    /// <summary>
    /// The single source of firm and firm-date data; every handler reads and writes this one
    /// instance and its period and year date properties.
    /// </summary>
    private FirmDateFacade _facade;
    /// <summary>
    /// Holds per-control error text; SaveAllowed reads it back, so any error left on the eight
    /// calendars blocks Save.
    /// </summary>
    private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
    /// <summary>
    /// A read-only display of the begin date of the period chosen in the reopen list.
    /// </summary>
    private TelveTro.Common.Controls.DropDownCalendar _reopenPeriodBeginsDropDownCalendar;
    private TelveTro.Common.Controls.CaptionLabel _endsLabel4;
    private TelveTro.Common.Controls.CaptionLabel _endsLabel5;
    private TelveTro.Common.Controls.CaptionLabel _endsLabel3;
    private System.Windows.Forms.TableLayoutPanel _changePeriodtableLayout;
    /// <summary>
    /// Holds the OK and Cancel buttons, docked to the bottom; GetPreferredSize adds its height to
    /// the table's.
    /// </summary>
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private TelveTro.Common.Controls.CaptionLabel _beginsLabel5;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Backs HideYear and starts false, so the first assignment of true in OnLoad counts as a
    /// change and shrinks the screen.
    /// </summary>
    private bool _hideYear;

    #endregion

    #region Events

    /// <summary>
    ///   Event fired when the OK button is clicked on the confirmation dialog
    /// </summary>
    public event EventHandler OK;

    /// <summary>
    ///   Event fired when the cancel button is clicked on the confirmation dialog
    /// </summary>
    public event EventHandler Cancel;

    #endregion

    #region Public Methods & Constructors

    /// <summary>
    ///   Constructor
    /// </summary>
    public ChangePeriodScreen()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Add any initialization after the InitializeComponent() call
      _facade = new FirmDateFacade();
      // Both are DataSet properties; the invariant locale keeps the DataSet's string comparison
      // and sorting independent of the user's culture.
      _facade.DataSetName = "FirmDateFacade";
      _facade.Locale = CultureInfo.InvariantCulture;
    }

    /// <summary>
    ///   This function will save the changes.  If the changes are
    ///   valid the function will return true else false.
    /// </summary>
    /// <param name="showConfirmationPrompt">
    /// 	A value indicating if a prompt should be display.
    /// 	True if...yes. False if...no.
    /// </param>
    /// <returns>
    /// 	True if changes are successfully saved, false otherwise 
    /// </returns>
    public bool Save(Boolean showConfirmationPrompt)
    {
      // Peform validation before showing the prompt so
      // that we don't pester the user with redundant prompts
      if (!showConfirmationPrompt && this._newPeriodRadioButton.Checked)
        if (!this._facade.PeriodEndDate.Equals(this._newPeriodEndsDropDownCalendar.Value) ||
          !this._facade.YearEndDate.Equals(this._newYearEndsDropDownCalendar.Value))
        {
          // With no prompt and the new-period option checked, edits may not have reached the table
          // yet (focus never left the calendar), so the Validating handler runs here directly. A
          // null calendar value never equals the facade date, so validation runs in that case as
          // well.
          CancelEventArgs e = new CancelEventArgs();
          PeriodYearEnds_Validating(this, e);
          if (e.Cancel) return false;
        }

      // Initialize to do it anyway
      DialogResult result = DialogResult.Yes;

      // Any exception from the prompt, the validation or the facade's save is shown in a message
      // box, and Save then returns false.
      try
      {
        // When nothing is dirty, Save takes the else branch, discards through Undo and reports
        // success, because Undo returns true.
        if (IsDirty)
        {
          // When any calendar still carries error text, Save returns false without showing a
          // message; the error icons are the only feedback.
          if (SaveAllowed)
          {
            if (showConfirmationPrompt)
            {
              // Yes saves, No undoes and returns true, and Cancel falls through to return false.
              result = MessageBox.Show(FindForm()
                      , PresentationStrings.ChangePeriodScreen_DoYouWantToSaveChangesPrompt
                      , BrandManager.GetProductName(Formatter.CurrentUICulture)
                      , MessageBoxButtons.YesNoCancel
                      , MessageBoxIcon.Question);
            }

            // OnSave can show a second prompt of its own when a new period row has been added.
            if (result == DialogResult.Yes)
            {
              // Validate the changes
              if (this.OnSave())
                return true;
            }
            else if (result == DialogResult.No)
            {
              // Undo the changes, since he decided not to save'em after all
              return Undo();
            }
          }
        }
        else
          return Undo();
      }
      catch (Exception e)
      {
        // The localized error text is formatted with the exception message and shown under the
        // product name as caption.
        MessageBox.Show(
            FindForm(),
            StringFormatter.Format(
              PresentationStrings.ChangePeriodScreen_ErrorSavingChanges,
              e.Message),
            BrandManager.GetProductName(Formatter.CurrentUICulture));
      }

      // Reached on Cancel, on a failed save or validation, when SaveAllowed is false, or after an
      // exception.
      return false;
    }

    /// <summary>
    ///   This funnction will roll back the changes
    /// </summary>
    /// <returns></returns>
    public bool Undo()
    {
      // Hands the rollback to the facade and always reports success, which is why Save and OnSave
      // return this value directly.
      _facade.Undo();
      return true;
    }

    #endregion

    #region Overridden Methods                  

    /// <summary>
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e)
    {
      // Runs the base load first, before the year row is hidden and the facade is loaded.
      base.OnLoad(e);

      // _hideYear starts false, so this is a change: OnHideYearChanged hides the new-year row and
      // shrinks the screen by one row height.
      HideYear = true;

      Form p = ParentForm;

      if (p != null)
      {
        // Esc on the host form clicks the Cancel button. Resetting its DialogResult to None means
        // the click sets no dialog result of its own, and the Cancel event is left to handle it.
        p.CancelButton = _cancelButton;
        _cancelButton.DialogResult = DialogResult.None;
        p.AcceptButton = _okButton;
      }

      // The facade is not loaded in the designer.
      if (!base.DesignMode)
      {
        // Initialize runs before Load, and the dirty subscription follows the load.
        _facade.Initialize();
        _facade.Load();

        _facade.IsDirtyChanged += this._facade_IsDirtyChanged;

        // Selects period rows only, sorted by ending date with the newest first. Rows added or
        // deleted in this session are left out by the row-state filter.
        string filterExpression = string.Format(
         new DataSetExpressionFormatter(),
         "{0:@} = {1}",
         FirmDateEntity.FirmDateTypeKey,
         (int)Enumerations.FirmDateType.Period);
        string sortExpression = FirmDateEntity.EndingDate + " DESC";
        DataView view = new DataView(_facade.FirmDateTable, filterExpression, sortExpression, DataViewRowState.Unchanged | DataViewRowState.ModifiedCurrent);
        // Under the descending sort, the last view row is the oldest period. Excluding it means
        // every listed end date has an earlier row from which FindBeginDate can derive a begin
        // date. For example, with periods ending Jan 31, Feb 28 and Mar 31, the list shows Mar 31
        // and Feb 28.
        if (view.Count > 0)
        {
          int lastFirmDateKey = (int)(view[view.Count - 1][FirmDateEntity.FirmDateKey]);
          filterExpression += string.Format(
          new DataSetExpressionFormatter(),
          " AND {0:@} <> {1}",
          FirmDateEntity.FirmDateKey,
          lastFirmDateKey);
          // Replacing RowFilter keeps the sort and the row-state filter already set on the view.
          view.RowFilter = filterExpression;
        }

        _reopenPeriodEndingDropDownList.DataSource = view;
        _reopenPeriodEndingDropDownList.DisplayMember = "ending_date_string";
        _reopenPeriodEndingDropDownList.ValueMember = FirmDateEntity.FirmDateKey;

        // One listed row means exactly two stored periods. Only then do the edit-current begin
        // calendars get Validating handlers, and RadioButton_Changed makes them editable under the
        // same condition.
        if (_reopenPeriodEndingDropDownList.Rows.Count == 1)
        {
          _editCurrentPeriodBeginsDropDownCalendar.Validating += this._editCurrentPeriodBeginsDropDownCalendar_Validating;
          _editCurrentYearBeginsDropDownCalendar.Validating += this._editCurrentYearBeginsDropDownCalendar_Validating;
        }

        // Row 0 is the newest period end under the descending sort; SetNextDates derives the
        // proposed new period and year from it.
        DateTime lastPeriodEndDate = (DateTime)_reopenPeriodEndingDropDownList.Rows[0].Cells[FirmDateEntity.EndingDate].Value;
        SetNextDates(lastPeriodEndDate);
        // Selects the list row that matches the facade's current period end; a null result leaves
        // nothing selected.
        _reopenPeriodEndingDropDownList.Value = FindReopenPeriodEndingDropDownListValue(_facade.PeriodEndDate);
        // Edit-current is offered only when the current period is the newest listed one.
        _editCurrentRadioButton.Enabled = _reopenPeriodEndingDropDownList.ActiveRow == _reopenPeriodEndingDropDownList.Rows[0];

        CultureInfo culture = Formatter.CurrentUICulture;
        // Captions for both tables are set in the current UI culture.
        DesktopEntityExtensions.SetCaptions(culture, _facade.FirmTable, FirmEntity.Instance);
        DesktopEntityExtensions.SetCaptions(culture, _facade.FirmDateTable, FirmDateEntity.Instance);
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Changes to this property trigger the resize. Only OnLoad sets it to true, and SetNextDates
    /// sets it to false when it proposes a new year, so once the year row is shown it stays shown.
    /// </summary>
    private bool HideYear
    {
      get
      {
        return this._hideYear;
      }

      set
      {
        if (value != this._hideYear)
        {
          this._hideYear = value;
          OnHideYearChanged();
        }
      }
    }

    /// <summary>
    /// True only when all eight calendars have empty error text. The reopen list and the reopen
    /// begin calendar are not checked.
    /// </summary>
    private bool SaveAllowed
    {
      get
      {
        return this._errorProvider.GetError(this._newPeriodBeginsDropDownCalendar).Length <= 0
           && this._errorProvider.GetError(this._newPeriodEndsDropDownCalendar).Length <= 0
           && this._errorProvider.GetError(this._newYearBeginsDropDownCalendar).Length <= 0
           && this._errorProvider.GetError(this._newYearEndsDropDownCalendar).Length <= 0
           && this._errorProvider.GetError(this._editCurrentPeriodBeginsDropDownCalendar).Length <= 0
           && this._errorProvider.GetError(this._editCurrentPeriodEndsDropDownCalendar).Length <= 0
           && this._errorProvider.GetError(this._editCurrentYearBeginsDropDownCalendar).Length <= 0
           && this._errorProvider.GetError(this._editCurrentYearEndsDropDownCalendar).Length <= 0;
      }
    }

    /// <summary>
    /// Resets the new-period calendars from the newest listed end, the edit-current and reopen
    /// calendars from the facade's current period end, and the list selection. RadioButton_Changed
    /// calls it after Undo so the controls show the restored facade dates.
    /// </summary>
    private void PositionControls()
    {
      DateTime lastPeriodEndDate = (DateTime)_reopenPeriodEndingDropDownList.Rows[0].Cells[FirmDateEntity.EndingDate].Value;
      SetNextDates(lastPeriodEndDate);
      SetCurrentDates(_facade.PeriodEndDate);
      _reopenPeriodEndingDropDownList.Value = FindReopenPeriodEndingDropDownListValue(_facade.PeriodEndDate);
    }

    private void OnHideYearChanged()
    {
        // The new-period radio button's height is used as the row height that is added or removed.
        int prevHeight = _changePeriodtableLayout.Controls["_newPeriodRadioButton"].Height;
        this._beginsLabel2.Visible = !this._hideYear;
        this._endsLabel2.Visible = !this._hideYear;
        this._newYearBeginsDropDownCalendar.Visible = !this._hideYear;
        this._newYearEndsDropDownCalendar.Visible = !this._hideYear;

        // The backing field is already updated when this runs, so the getter returns the new
        // state. For example, 462x191 becomes 462x169 when hiding, if the button is 22 high.
        if (HideYear)
        {
            this.Size = new Size(this.Size.Width , this.Size.Height - prevHeight);
        }
        else 
        {
        this.Size = new Size(this.Size.Width , this.Size.Height + prevHeight);
        }
    }

    /// <summary>
    /// Looks for errors in order: the facade's row error first, then, if the error provider reports
    /// no control errors, the column error, and last a generic prompt. When the row error is empty
    /// but CheckForErrors returns true, an empty string is returned and OnSave shows no box,
    /// leaving the control errors visible.
    /// </summary>
    private string OnGetSaveFailurePrompt()
    {
      // Get form level error message
      string error = _facade.GetRowError();
      if (error.Length <= 0 && !_errorProvider.CheckForErrors(this))
      {
        // get column error message
        error = _facade.GetColumnError();
        if (error.Length <= 0)
        {
          // The prompt here is pretty generic.
          return ControlStrings.SetupView_UnableToSavePrompt;
        }
      }

      // Return the row or column error reported by the facade
      return error;
    }

    /// <summary>
    /// Finds firm rows whose given column equals the date part of value and copies the first row's
    /// error for that column onto the control. A matching row with no error clears the control's
    /// error. No match leaves the control unchanged. Returns true only when non-empty error text
    /// was set, and SetError then skips the firm-date lookup.
    /// </summary>
    private bool SetFirmError(Control control, DataColumnDescriptor columnDescriptor, DateTime value)
    {
      string error = string.Empty;
      string queryExpression = string.Format(
      new DataSetExpressionFormatter(),
      "{0:@} = {1}",
      columnDescriptor,
      value.Date);
      DataRow[] rows = _facade.FirmTable.Select(queryExpression);
      if (rows.Length != 0)
      {
        error = rows[0].GetColumnError(columnDescriptor);
        _errorProvider.SetError(control, error);
      }
      return error.Length > 0;
    }

    /// <summary>
    /// Finds the firm-date row of the given type ending on value's date and copies its ending-date
    /// error onto the control. With no match, the control's error text is left unchanged.
    /// </summary>
    private void SetFirmDateError(Control control, Enumerations.FirmDateType firmDateType, DateTime value)
    {
      string filterExpression = string.Format(
      new DataSetExpressionFormatter(),
      "{0:@} = {1} AND {2:@} = {3}",
      FirmDateEntity.EndingDate,
      value.Date,
      FirmDateEntity.FirmDateTypeKey,
      (int)firmDateType);
      DataRow[] rows = _facade.FirmDateTable.Select(filterExpression);
      if (rows.Length != 0)
      {
        string error = rows[0].GetColumnError(FirmDateEntity.EndingDate);
        _errorProvider.SetError(control, error);
      }
    }

    /// <summary>
    /// Walks the control tree and maps each end or begin calendar holding a DateTime to the firm
    /// column and date type it represents. Any other control, including a calendar whose value is
    /// not a DateTime, is searched through its children instead.
    /// </summary>
    private void SetError(Control control)
    {
      DropDownCalendar dropDownCalendar = control as DropDownCalendar;
      DateTime value;

      if (dropDownCalendar != null
        && dropDownCalendar.Value is DateTime)
      {
        value = (DateTime)dropDownCalendar.Value;

        if (control.Equals(_newPeriodEndsDropDownCalendar)
          || control.Equals(_editCurrentPeriodEndsDropDownCalendar))
        {
          if (!SetFirmError(control, FirmEntity.PeriodEndDateColumnDescriptor, value))
            SetFirmDateError(control, Enumerations.FirmDateType.Period, value);
        }
        else if (control.Equals(_newYearEndsDropDownCalendar)
          || control.Equals(_editCurrentYearEndsDropDownCalendar))
        {
          if (!SetFirmError(control, FirmEntity.YearEndDateColumnDescriptor, value))
            SetFirmDateError(control, Enumerations.FirmDateType.Year, value);
        }
        else if (control.Equals(_editCurrentPeriodBeginsDropDownCalendar))
        {
          // Begin dates are stored as the previous row's ending date plus one day, so the lookup
          // goes back a day. For example, a begin of Apr 1 searches for the period row ending Mar
          // 31.
          if (!SetFirmError(control, FirmEntity.PeriodBeginDateColumnDescriptor, value))
            SetFirmDateError(control, Enumerations.FirmDateType.Period, value.AddDays(-1));
        }
        else if (control.Equals(_editCurrentYearBeginsDropDownCalendar))
        {
          if (!SetFirmError(control, FirmEntity.YearBeginDateColumnDescriptor, value))
            SetFirmDateError(control, Enumerations.FirmDateType.Year, value.AddDays(-1));
        }
      }
      else
      {
        foreach (Control c in control.Controls)
          SetError(c);
      }
    }

    /// <summary>
    /// An added period row means a new period is about to be created, which earns an extra
    /// Yes/No/Cancel prompt. Otherwise result stays Yes and the save runs directly.
    /// </summary>
    private bool OnSave()
    {
      DialogResult result = DialogResult.Yes;
      string filterExpression = string.Format(
      new DataSetExpressionFormatter(),
      "{0:@} = {1}",
      FirmDateEntity.FirmDateTypeKey,
      (int)Enumerations.FirmDateType.Period);
      DataRow[] rows = this._facade.FirmDateTable.Select(filterExpression, string.Empty, DataViewRowState.Added);
      string caption = BrandManager.GetProductName(Formatter.CurrentUICulture);
      if (rows.Length != 0)
        result = MessageBox.Show(
          this.FindForm(),
          PresentationStrings.ChangePeriodScreen_SaveConfirmationPrompt,
          caption,
          MessageBoxButtons.YesNoCancel,
          MessageBoxIcon.Question);
      if (result == DialogResult.Yes)
      {
        // On failure, SetError paints the row and column errors onto the calendars before the
        // glossary-translated prompt is built; an empty prompt shows no box.
        if (_facade.Save())
        {
          return true;
        }
        else
        {
          SetError(this);

          string message = TelveTro.Common.Glossary.GlossaryTerms.Instance.Translate(
            OnGetSaveFailurePrompt());

          if (message.Length > 0)
          {
            MessageBox.Show(this.FindForm(), message, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
        }
      }
      else if (result == DialogResult.No)
      {
        // Undo the changes if they deny the request to save
        return Undo();
      }
      // if  result == cancel then just fall through and return false; (the edit action was aborted...
      return false;
    }

    // Copied this logic from VB...what a convoluted mess!!!
    // Anyway, we need to calculate the next end date based upon a start date of the next vacant
    // time period (vacant as of now).  Argghhh....
    private static DateTime CalculateNextEndDate(DateTime previousBeginDate, DateTime previousEndDate)
    {
      // beginDate is the day before the previous period began, that is, the end of the period
      // before it. The four branches classify the previous period by which days beginDate and
      // previousEndDate fall on.
      DateTime periodEndDate;
      DateTime beginDate = previousBeginDate.AddDays(-1);
      int endMonth = DateTime.DaysInMonth(previousEndDate.Year, previousEndDate.Month);
      int beginMonth = DateTime.DaysInMonth(beginDate.Year, beginDate.Month);
      // For example, previous period Apr 1 to Apr 15: beginDate is Mar 31 (a month end) and the
      // end day is 15. Mar 31 plus one month gives Apr 30, and the AddDays snaps it to the month
      // end, so the next period ends Apr 30.
      if (beginDate.Day == beginMonth && previousEndDate.Day == 15)
      {
        //monthly to bi-monthly
        periodEndDate = beginDate.AddMonths(1);
        periodEndDate = periodEndDate.AddDays(
            DateTime.DaysInMonth(periodEndDate.Year, periodEndDate.Month) - periodEndDate.Day);
      }
      else if (beginDate.Day == 15 && previousEndDate.Day == endMonth)
      {
        // bi-monthly to monthly
        periodEndDate = beginDate.AddMonths(1);
        // For example, previous period Apr 16 to Apr 30: beginDate is Apr 15 and Apr 30 is a month
        // end. Apr 15 plus one month gives May 15, and the AddDays adds zero, so the next period
        // ends May 15.
        periodEndDate = periodEndDate.AddDays(15 - periodEndDate.Day);
      }
      else if (beginDate.Day == beginMonth && previousEndDate.Day == endMonth)
      {
        //monthly to monthly
        int nMonths = 1;
        DateTime work;
        // Counts how many months the previous period spanned. For example, Jan 1 to Mar 31 has
        // beginDate Dec 31: work starts at Feb 1, then Mar 1, so nMonths becomes 3. Apr 1 plus 3
        // months gives Jul 1, and one day back gives Jun 30.
        for (work = beginDate.AddDays(1).AddMonths(1);
            work < previousEndDate;
            work = work.AddMonths(1))
        {
          nMonths += 1;
        }
        work = previousEndDate.AddDays(1);
        work = work.AddMonths(nMonths);
        periodEndDate = work.AddDays(-1);
      }
      else
      {
        // Any other pattern repeats the previous length in days. For example, Mar 4 to Mar 17 has
        // beginDate Mar 3 and a 14-day diff, so the next period ends Mar 31.
        TimeSpan diff = previousEndDate.Subtract(beginDate);
        periodEndDate = previousEndDate.Add(diff);
      }
      return periodEndDate;
    }

    private void SetNextDates(DateTime currentPeriodEndDate)
    {
      // Calculate the next begin date, for new payroll, duh!
      DateTime newPayPeriodBeginDate = currentPeriodEndDate.AddDays(1);

      // Same as VB, used a hard coded field to calculate the end date...
      DateTime newPayPeriodEndDate;

      // MinValue means no earlier period could be found. In that case the new end falls back to
      // one month after the current end; for example, Mar 31 gives Apr 30.
      DateTime previousPeriodBeginDate = this.FindBeginDate(Enumerations.FirmDateType.Period, currentPeriodEndDate);

      if (previousPeriodBeginDate != DateTime.MinValue)
      {
        newPayPeriodEndDate = CalculateNextEndDate(previousPeriodBeginDate, currentPeriodEndDate);
      }
      else // don't have a real previous pay period end date
      {
        newPayPeriodEndDate = currentPeriodEndDate.AddMonths(1);
      }

      DateTime currentYearEndDate;
      DateTime currentYearBeginDate;

      // When no year row encloses the current period end, none of the four new-period calendars is
      // changed.
      if (FindYearDates(currentPeriodEndDate, out currentYearBeginDate, out currentYearEndDate))
      {
        DateTime yearEndDate = currentYearEndDate;
        DateTime newYearEndDate;
        DateTime newYearBeginDate;



        // If the new pay period ends within the current year
        if (newPayPeriodEndDate.Date <= yearEndDate.Date)
        {
          // Keep the current year
            newYearBeginDate = currentYearBeginDate;
          newYearEndDate = currentYearEndDate;
        }
        else if (newPayPeriodBeginDate.Date <= yearEndDate.Date)
        {
          // The new period ends at the end of the current year
          newPayPeriodEndDate = currentYearEndDate;
            newYearBeginDate = currentYearBeginDate;
          newYearEndDate = currentYearEndDate;
        }
        else
        {
          // Keep the same pay period...new year
            newYearBeginDate = yearEndDate.AddDays(1);
          newYearEndDate = yearEndDate.AddYears(1);
          // Initialize the new year controls , only because we need a readonly display if no year exist and we are adding a new one.
          HideYear = false;
        }


        _newPeriodBeginsDropDownCalendar.Value = newPayPeriodBeginDate;
        _newPeriodEndsDropDownCalendar.Value = newPayPeriodEndDate;
         _newYearBeginsDropDownCalendar.Value = newYearBeginDate;
        _newYearEndsDropDownCalendar.Value = newYearEndDate;
      }

    }

    /// <summary>
    /// Fills the reopen begin calendar and the four edit-current calendars for the given period
    /// end. Nothing changes when FindBeginDate returns MinValue or FindYearDates finds no enclosing
    /// year. RowSelected also calls it, so choosing a list row updates these calendars.
    /// </summary>
    private void SetCurrentDates(DateTime currentPeriodEndDate)
    {
      // Calculate the current begin date as the end of the second to last period
      DateTime currentPeriodBeginDate = currentPeriodEndDate;
      DateTime previousPeriodBeginDate = this.FindBeginDate(
        Enumerations.FirmDateType.Period, currentPeriodBeginDate);

      if (previousPeriodBeginDate != DateTime.MinValue)
      {
        //set the dropdown calendar value..
        DateTime currentYearEndDate;
        DateTime currentYearBeginDate;

        if (FindYearDates(currentPeriodBeginDate, out currentYearBeginDate, out currentYearEndDate))
        {
          _reopenPeriodBeginsDropDownCalendar.Value = previousPeriodBeginDate;
          _editCurrentPeriodBeginsDropDownCalendar.Value = previousPeriodBeginDate;
          _editCurrentPeriodEndsDropDownCalendar.Value = currentPeriodEndDate;
          _editCurrentYearBeginsDropDownCalendar.Value = currentYearBeginDate;
          _editCurrentYearEndsDropDownCalendar.Value = currentYearEndDate;
        }
      }

    }

    /// <summary>
    /// Year rows are walked newest first while they end on or after periodEndDate, which keeps the
    /// earliest such year end. The begin is the next older year end plus one day. For example, with
    /// years ending 2024-12-31, 2023-12-31 and 2022-12-31, a period end of 2023-06-30 gives
    /// 2023-01-01 to 2023-12-31. The method returns true only when both dates are found; when the
    /// enclosing year is the oldest row, yearEndDate is set but false is returned.
    /// </summary>
    private bool FindYearDates(DateTime periodEndDate, out DateTime yearBeginDate, out DateTime yearEndDate)
    {
      yearBeginDate = DateTime.MinValue;
      //This way, the years will collide..
      yearEndDate = DateTime.MaxValue;
      string filterExpression = string.Format(
      new DataSetExpressionFormatter(),
      "{0:@} = {1}",
      FirmDateEntity.FirmDateTypeKey,
      (int)Enumerations.FirmDateType.Year);
      string sortExpression = FirmDateEntity.EndingDate + " DESC";
      DataRow[] rows = _facade.FirmDateTable.Select(filterExpression, sortExpression);
      int yearEndDateIndex = rows.Length;
      for (int i = 0; i < rows.Length; i += 1)
      {
        DateTime endingDate = (DateTime)rows[i][FirmDateEntity.EndingDate];
        if (endingDate.Date < periodEndDate.Date)
          break;
        yearEndDateIndex = i;
      }
      if (yearEndDateIndex < rows.Length)
      {
        yearEndDate = (DateTime)rows[yearEndDateIndex][FirmDateEntity.EndingDate];
        if (yearEndDateIndex + 1 < rows.Length)
        {
          DateTime endingDate = (DateTime)rows[yearEndDateIndex + 1][FirmDateEntity.EndingDate];
          yearBeginDate = endingDate.AddDays(1);
          return true;
        }
      }
      return false;
    }

    // Get a valid begin date.  Valid meaning that there is a previous date to derive an actual
    // begin date.  Otheriwise, return min date.
    private DateTime FindBeginDate(Enumerations.FirmDateType type, DateTime endDate)
    {
      string filterExpression = string.Format(
      new DataSetExpressionFormatter(),
      "{0:@} = {1}",
      FirmDateEntity.FirmDateTypeKey,
      (int)type);
      string sortExpression = FirmDateEntity.EndingDate + " DESC";
      DataRow[] rows = this._facade.FirmDateTable.Select(filterExpression, sortExpression);
      int currentPeriodEndDateIndex = 0;

      for (int i = 0; i < rows.Length; i += 1)
      {
        if ((DateTime)rows[i][FirmDateEntity.EndingDate] == endDate)
        {
          currentPeriodEndDateIndex = i + 1;
          break;
        }
      }
      if (currentPeriodEndDateIndex < rows.Length)
      {
        DateTime previousPeriodEndDate = (DateTime)rows[currentPeriodEndDateIndex][FirmDateEntity.EndingDate];
        previousPeriodEndDate = previousPeriodEndDate.AddDays(1);
        if (previousPeriodEndDate < endDate)
        {
          return previousPeriodEndDate;
        }
      }
      return DateTime.MinValue;
    }

    // Validate a date in a pleasantly generic way
    private bool ValidateDateTime(DropDownCalendar control)
    {
      object value = control.Value;
      if (value == null || value.Equals(DBNull.Value))
      {
        _errorProvider.SetError(control, PresentationStrings.ChangePeriodScreen_InvalidDateError);
        return false;
      }
      else
        return true;
    }

    // Converts the PayPeriodEndDate to the value of the combobox for reopenPeriodEndingDropDownList object
    private object FindReopenPeriodEndingDropDownListValue(DateTime endingDate)
    {
      foreach (UltraGridRow r in _reopenPeriodEndingDropDownList.Rows)
      {
        if (r.Cells[FirmDateEntity.EndingDate].Value.Equals(endingDate))
        {
          return r.Cells[FirmDateEntity.FirmDateKey].Value;
        }
      }
      return null;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// OK and Cancel only raise their events; nothing here saves or closes.
    /// </summary>
    private void OKButton_Click(System.Object sender, System.EventArgs e)
    {
      this.OnOK();
    }

    private void OnOK()
    {
      // Raised only when there are subscribers.
      if (OK != null) OK(this, EventArgs.Empty);
    }

    private void CancelButton_Click(System.Object sender, System.EventArgs e)
    {
      this.OnCancel();
    }

    private void OnCancel()
    {
      // Raised only when there are subscribers, like OK.
      if (Cancel != null) Cancel(this, EventArgs.Empty);
    }

    /// <summary>
    /// Handles CheckedChanged for all three options, so one switch runs it twice: once for the
    /// button losing its check and once for the one gaining it. Errors are cleared and Undo
    /// discards edits made under the previous option, then PositionControls restores the displayed
    /// dates.
    /// </summary>
    private void RadioButton_Changed(System.Object sender, System.EventArgs e)
    {
      _errorProvider.SetError(this._newPeriodBeginsDropDownCalendar, string.Empty);
      _errorProvider.SetError(this._newPeriodEndsDropDownCalendar, string.Empty);
      _errorProvider.SetError(this._newYearBeginsDropDownCalendar, string.Empty);
      _errorProvider.SetError(this._newYearEndsDropDownCalendar, string.Empty);
      _errorProvider.SetError(this._editCurrentPeriodBeginsDropDownCalendar, string.Empty);
      _errorProvider.SetError(this._editCurrentPeriodEndsDropDownCalendar, string.Empty);
      _errorProvider.SetError(this._editCurrentYearBeginsDropDownCalendar, string.Empty);
      _errorProvider.SetError(this._editCurrentYearEndsDropDownCalendar, string.Empty);
      Undo();
      this.PositionControls();

      // Each editable control follows its own option. The edit-current begin calendars also
      // require exactly one reopenable period, the same condition under which OnLoad wires their
      // handlers.
      bool onlyOneRow = _reopenPeriodEndingDropDownList.Rows.Count == 1;
      _newPeriodEndsDropDownCalendar.ReadOnly = !_newPeriodRadioButton.Checked;
      _newYearEndsDropDownCalendar.ReadOnly = !_newPeriodRadioButton.Checked;
      _reopenPeriodEndingDropDownList.ReadOnly = !_reopenPeriodRadioButton.Checked;
      _editCurrentPeriodEndsDropDownCalendar.ReadOnly = !_editCurrentRadioButton.Checked;
      _editCurrentYearEndsDropDownCalendar.ReadOnly = !_editCurrentRadioButton.Checked;
      _editCurrentPeriodBeginsDropDownCalendar.ReadOnly = !_editCurrentRadioButton.Checked || !onlyOneRow;
      _editCurrentYearBeginsDropDownCalendar.ReadOnly = !_editCurrentRadioButton.Checked || !onlyOneRow;

      // TabStop mirrors ReadOnly, so keyboard focus skips controls that cannot be edited.
      _newPeriodEndsDropDownCalendar.TabStop = !_newPeriodEndsDropDownCalendar.ReadOnly;
      _newYearEndsDropDownCalendar.TabStop = !_newYearEndsDropDownCalendar.ReadOnly;
      _reopenPeriodEndingDropDownList.TabStop = !_reopenPeriodEndingDropDownList.ReadOnly;
      _editCurrentPeriodEndsDropDownCalendar.TabStop = !_editCurrentPeriodEndsDropDownCalendar.ReadOnly;
      _editCurrentYearEndsDropDownCalendar.TabStop = !_editCurrentYearEndsDropDownCalendar.ReadOnly;
      _editCurrentPeriodBeginsDropDownCalendar.TabStop = !_editCurrentPeriodBeginsDropDownCalendar.ReadOnly;
      _editCurrentYearBeginsDropDownCalendar.TabStop = !_editCurrentYearBeginsDropDownCalendar.ReadOnly;
    }
    /// <summary>
    /// Fits the columns to the drop-down width, hides the header and shows only the ending date
    /// string column.
    /// </summary>
    private void _reopenPeriodEndingDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
      e.Layout.Bands[0].ColHeadersVisible = false;
      foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
      {
        if (col.Key != "ending_date_string")
        {
          col.Hidden = true;
        }
      }
    }

    /// <summary>
    /// Choosing an earlier period end updates the reopen begin calendar and the edit-current
    /// calendars for it.
    /// </summary>
    private void _reopenPeriodEndingDropDownList_RowSelected(object sender, RowSelectedEventArgs e)
    {
      SetCurrentDates((DateTime)e.Row.Cells[FirmDateEntity.EndingDate].Value);
    }

    /// <summary>
    /// Passes the facade's dirty flag on to SetDirty each time it changes.
    /// </summary>
    private void _facade_IsDirtyChanged(object sender, EventArgs e)
    {
      SetDirty(_facade.IsDirty);
    }

    /// <summary>
    /// Wired to the new-period end and new-year end calendars, and called directly from Save. The
    /// begin dates are read from the read-only calendars that SetNextDates filled.
    /// </summary>
    private void PeriodYearEnds_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (_newPeriodRadioButton.Checked)
      {
        bool isValidPeriodEndDate = ValidateDateTime(_newPeriodEndsDropDownCalendar);
        bool isValidYearEndDate = ValidateDateTime(_newYearEndsDropDownCalendar);
        if (isValidPeriodEndDate && isValidYearEndDate)
        {
          DateTime periodEndDate = (DateTime)_newPeriodEndsDropDownCalendar.Value;
          DateTime periodBeginDate = (DateTime)_newPeriodBeginsDropDownCalendar.Value;
          DateTime yearEndDate = (DateTime)_newYearEndsDropDownCalendar.Value;
          DateTime yearBeginDate = (DateTime)_newYearBeginsDropDownCalendar.Value;

          // The year is handled before the period. The four-argument overload, which also passes
          // the current year end, is used when a year enclosing the new period end already exists.
          if (yearEndDate != _facade.YearEndDate)
          {
            DateTime date;
            DateTime unused;
            if (!FindYearDates(periodEndDate, out date, out unused))
              FirmDateFacade.AddNewEndingDate(_facade.FirmDateTable, Enumerations.FirmDateType.Year, yearEndDate);
            else
              FirmDateFacade.AddNewEndingDate(_facade.FirmDateTable, Enumerations.FirmDateType.Year, yearEndDate, _facade.YearEndDate);
            _facade.YearBeginDate = yearBeginDate;
            _facade.YearEndDate = yearEndDate;
          }

          if (periodEndDate != _facade.PeriodEndDate)
          {
            // The current period end is passed as well only while the new-year row is shown.
            if (!HideYear)
            {
              FirmDateFacade.AddNewEndingDate(_facade.FirmDateTable, Enumerations.FirmDateType.Period, periodEndDate, _facade.PeriodEndDate);
            }
            else
            {
              FirmDateFacade.AddNewEndingDate(_facade.FirmDateTable, Enumerations.FirmDateType.Period, periodEndDate);
            }
            _facade.PeriodBeginDate = periodBeginDate;
            _facade.PeriodEndDate = periodEndDate;
          }
          // Facade validation runs before SetError so that the errors it records on rows are
          // copied onto the calendars.
          _facade.Validate(_facade);
          SetError(this);
        }
      }
    }

    /// <summary>
    /// Acts only while the reopen option makes the list editable. The displayed text is parsed in
    /// the current culture, so the display string must parse back to a date.
    /// </summary>
    private void _reopenPeriodEndingDropDownList_Validating(object sender, CancelEventArgs e)
    {
      if (!_reopenPeriodEndingDropDownList.ReadOnly)
      {
        DateTime periodEndDate = Convert.ToDateTime(_reopenPeriodEndingDropDownList.Text, Formatter.CurrentCulture);
        DateTime periodBeginDate = FindBeginDate(Enumerations.FirmDateType.Period, periodEndDate);
        DateTime yearBeginDate;
        DateTime yearEndDate;
        // The facade's four dates are set only when an enclosing year is found; otherwise they
        // keep their earlier values.
        if (FindYearDates(periodEndDate, out yearBeginDate, out yearEndDate))
        {
          _facade.PeriodBeginDate = periodBeginDate;
          _facade.PeriodEndDate = periodEndDate;
          _facade.YearBeginDate = yearBeginDate;
          _facade.YearEndDate = yearEndDate;
        }
      }
    }

    /// <summary>
    /// Moving the current begin date also moves the previous period's end. For example, with the
    /// current begin at Apr 1, the row ending Mar 31 is found; choosing Apr 5 makes it end Apr 4.
    /// When no such row exists, the calendar reverts to the facade's begin date.
    /// </summary>
    private void _editCurrentPeriodBeginsDropDownCalendar_Validating(object sender, CancelEventArgs e)
    {
      if (!_editCurrentPeriodBeginsDropDownCalendar.ReadOnly)
      {
        if (ValidateDateTime(_editCurrentPeriodBeginsDropDownCalendar))
        {
          object value = _editCurrentPeriodBeginsDropDownCalendar.Value;
          if ((DateTime)value != _facade.PeriodBeginDate)
          {
            DataRow[] rows = _facade.FirmDateTable.Select(string.Format(
            new DataSetExpressionFormatter(),
            "{0:@} = {1} AND {2:@} = {3}",
            FirmDateEntity.FirmDateTypeKey,
            (int)Enumerations.FirmDateType.Period,
            FirmDateEntity.EndingDate,
            _facade.PeriodBeginDate.AddDays(-1).Date));
            if (rows.Length != 0)
            {
              DataRow lastRow = rows[0];
              lastRow[FirmDateEntity.EndingDate] = ((DateTime)value).AddDays(-1);
              _facade.PeriodBeginDate = (DateTime)value;
              // The new-period defaults are recomputed from the unchanged current period end.
              SetNextDates(_facade.PeriodEndDate);
            }
            else
            {
              _editCurrentPeriodBeginsDropDownCalendar.Value = _facade.PeriodBeginDate;
            }
          }
          _facade.Validate(_facade);
          SetError(this);
        }
      }
    }

    /// <summary>
    /// Rewrites the ending date of the row for the current period and the facade's period end.
    /// SetNextDates then proposes a new period that starts the day after the new end. With no
    /// matching row, the calendar reverts.
    /// </summary>
    private void _editCurrentPeriodEndsDropDownCalendar_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!_editCurrentPeriodEndsDropDownCalendar.ReadOnly)
      {
        if (ValidateDateTime(_editCurrentPeriodEndsDropDownCalendar))
        {
          DateTime date = (DateTime)_editCurrentPeriodEndsDropDownCalendar.Value;
          if (date != _facade.PeriodEndDate)
          {
            string filterExpression = string.Format(
            new DataSetExpressionFormatter(),
            "{0:@} = {1} AND {2:@} = {3}",
            FirmDateEntity.FirmDateTypeKey,
            (int)Enumerations.FirmDateType.Period,
            FirmDateEntity.EndingDate,
            _facade.PeriodEndDate.Date);
            DataRow[] rows = _facade.FirmDateTable.Select(filterExpression);
            if (rows.Length != 0)
            {
              DataRow lastRow = rows[0];
              lastRow[FirmDateEntity.EndingDate] = date;
              _facade.PeriodEndDate = date;
              SetNextDates(_facade.PeriodEndDate);
            }
            else
            {
              _editCurrentPeriodEndsDropDownCalendar.Value = _facade.PeriodEndDate;
            }
          }
          _facade.Validate(_facade);
          SetError(this);
        }
      }
    }

    /// <summary>
    /// Works like the period begin handler, but on the year row ending the day before the current
    /// year begin. With no match, the calendar reverts.
    /// </summary>
    private void _editCurrentYearBeginsDropDownCalendar_Validating(object sender, CancelEventArgs e)
    {
      if (!_editCurrentYearBeginsDropDownCalendar.ReadOnly)
      {
        if (ValidateDateTime(_editCurrentYearBeginsDropDownCalendar))
        {
          DateTime value = (DateTime)_editCurrentYearBeginsDropDownCalendar.Value;
          if (value != _facade.YearBeginDate)
          {
            DataRow[] rows = _facade.FirmDateTable.Select(string.Format(
            new DataSetExpressionFormatter(),
            "{0:@} = {1} AND {2:@} = {3}",
            FirmDateEntity.FirmDateTypeKey,
            (int)Enumerations.FirmDateType.Year,
            FirmDateEntity.EndingDate,
            _facade.YearBeginDate.AddDays(-1).Date));
            if (rows.Length != 0)
            {
              DataRow lastRow = rows[0];
              lastRow[FirmDateEntity.EndingDate] = value.AddDays(-1);
              _facade.YearBeginDate = value;
              SetNextDates(_facade.PeriodEndDate);
            }
            else
            {
              _editCurrentYearBeginsDropDownCalendar.Value = _facade.YearBeginDate;
            }
          }
          _facade.Validate(_facade);
          SetError(this);
        }
      }
    }

    /// <summary>
    /// Rewrites the year row ending on the current year end. This handler takes the last matching
    /// row, where the other edit handlers take the first; with no match, the calendar reverts.
    /// </summary>
    private void _editCurrentYearEndsDropDownCalendar_Validating(object sender, CancelEventArgs e)
    {
      if (!_editCurrentYearEndsDropDownCalendar.ReadOnly)
      {
        if (ValidateDateTime(_editCurrentYearEndsDropDownCalendar))
        {
          DateTime value = (DateTime)_editCurrentYearEndsDropDownCalendar.Value;
          if (value != _facade.YearEndDate)
          {
            DataRow[] rows = _facade.FirmDateTable.Select(string.Format(
            new DataSetExpressionFormatter(),
            "{0:@} = {1} AND {2:@} = {3}",
            FirmDateEntity.FirmDateTypeKey,
            (int)Enumerations.FirmDateType.Year,
            FirmDateEntity.EndingDate,
            _facade.YearEndDate.Date));
            if (rows.Length != 0)
            {
              DataRow lastRow = rows[rows.Length - 1];
              lastRow[FirmDateEntity.EndingDate] = value;
              _facade.YearEndDate = value;
              SetNextDates(_facade.PeriodEndDate);
            }
            else
            {
              _editCurrentYearEndsDropDownCalendar.Value = _facade.YearEndDate;
            }
          }
          _facade.Validate(_facade);
          SetError(this);
        }
      }
    }

    #endregion

    #region Designer Stuff

    //UserControl overrides dispose to clean up the component list.
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer's component container only on explicit disposal, then lets the base
      // class release the rest.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }



    /// <summary> 
    ///   Required method for Designer support - do not modify 
    ///   the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._editCurrentRadioButton = new TelveTro.Common.Controls.CaptionRadioButton();
            this._reopenPeriodRadioButton = new TelveTro.Common.Controls.CaptionRadioButton();
            this._newPeriodRadioButton = new TelveTro.Common.Controls.CaptionRadioButton();
            this._endsLabel1 = new TelveTro.Common.Controls.CaptionLabel();
            this._endsLabel4 = new TelveTro.Common.Controls.CaptionLabel();
            this._endsLabel5 = new TelveTro.Common.Controls.CaptionLabel();
            this._endsLabel3 = new TelveTro.Common.Controls.CaptionLabel();
            this._newPeriodEndsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._editCurrentPeriodEndsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._editCurrentYearEndsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._reopenPeriodEndingDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._newPeriodBeginsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._editCurrentPeriodBeginsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._editCurrentYearBeginsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._newYearBeginsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._newYearEndsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._endsLabel2 = new TelveTro.Common.Controls.CaptionLabel();
            this._beginsLabel2 = new TelveTro.Common.Controls.CaptionLabel();
            this._reopenPeriodBeginsDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._changePeriodtableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._beginsLabel5 = new TelveTro.Common.Controls.CaptionLabel();
            ((System.ComponentModel.ISupportInitialize)(this._newPeriodEndsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentPeriodEndsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentYearEndsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reopenPeriodEndingDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._newPeriodBeginsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentPeriodBeginsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentYearBeginsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._newYearBeginsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._newYearEndsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reopenPeriodBeginsDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._changePeriodtableLayout.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(379, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(299, 3);
            this._okButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 0);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            this._okButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // _editCurrentRadioButton
            // 
            this._editCurrentRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._editCurrentRadioButton.AutoSize = true;
            this._editCurrentRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._editCurrentRadioButton.Location = new System.Drawing.Point(11, 110);
            this._editCurrentRadioButton.Name = "_editCurrentRadioButton";
            this._editCurrentRadioButton.Size = new System.Drawing.Size(159, 22);
            this._editCurrentRadioButton.TabIndex = 3;
            this._editCurrentRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_Changed);
            // 
            // _reopenPeriodRadioButton
            // 
            this._reopenPeriodRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._reopenPeriodRadioButton.AutoSize = true;
            this._reopenPeriodRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._reopenPeriodRadioButton.Location = new System.Drawing.Point(11, 74);
            this._reopenPeriodRadioButton.Name = "_reopenPeriodRadioButton";
            this._reopenPeriodRadioButton.Size = new System.Drawing.Size(159, 22);
            this._reopenPeriodRadioButton.TabIndex = 2;
            this._reopenPeriodRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_Changed);
            // 
            // _newPeriodRadioButton
            // 
            this._newPeriodRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._newPeriodRadioButton.AutoSize = true;
            this._newPeriodRadioButton.Checked = true;
            this._newPeriodRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._newPeriodRadioButton.Location = new System.Drawing.Point(11, 11);
            this._newPeriodRadioButton.Name = "_newPeriodRadioButton";
            this._newPeriodRadioButton.Size = new System.Drawing.Size(159, 22);
            this._newPeriodRadioButton.TabIndex = 0;
            this._newPeriodRadioButton.TabStop = true;
            this._newPeriodRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_Changed);
            // 
            // _endsLabel1
            // 
            this._endsLabel1.AddColon = false;
            this._endsLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._endsLabel1.AutoSize = true;
            this._endsLabel1.Location = new System.Drawing.Point(276, 8);
            this._endsLabel1.Name = "_endsLabel1";
            this._endsLabel1.Size = new System.Drawing.Size(68, 28);
            this._endsLabel1.TabIndex = 6;
            // 
            // _endsLabel4
            // 
            this._endsLabel4.AddColon = false;
            this._endsLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._endsLabel4.AutoSize = true;
            this._endsLabel4.Location = new System.Drawing.Point(276, 107);
            this._endsLabel4.Name = "_endsLabel4";
            this._endsLabel4.Size = new System.Drawing.Size(68, 28);
            this._endsLabel4.TabIndex = 15;
            // 
            // _endsLabel5
            // 
            this._endsLabel5.AddColon = false;
            this._endsLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._endsLabel5.AutoSize = true;
            this._endsLabel5.Location = new System.Drawing.Point(276, 135);
            this._endsLabel5.Name = "_endsLabel5";
            this._endsLabel5.Size = new System.Drawing.Size(68, 28);
            this._endsLabel5.TabIndex = 18;
            // 
            // _endsLabel3
            // 
            this._endsLabel3.AddColon = false;
            this._endsLabel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._endsLabel3.AutoSize = true;
            this._endsLabel3.Location = new System.Drawing.Point(276, 71);
            this._endsLabel3.Name = "_endsLabel3";
            this._endsLabel3.Size = new System.Drawing.Size(68, 28);
            this._endsLabel3.TabIndex = 12;
            // 
            // _newPeriodEndsDropDownCalendar
            // 
            this._newPeriodEndsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._newPeriodEndsDropDownCalendar.Location = new System.Drawing.Point(350, 11);
            this._newPeriodEndsDropDownCalendar.Name = "_newPeriodEndsDropDownCalendar";
            this._newPeriodEndsDropDownCalendar.NonAutoSizeHeight = 22;
            this._newPeriodEndsDropDownCalendar.Size = new System.Drawing.Size(94, 22);
            this._newPeriodEndsDropDownCalendar.TabIndex = 7;
            this._newPeriodEndsDropDownCalendar.Value = null;
            this._newPeriodEndsDropDownCalendar.Validating += new System.ComponentModel.CancelEventHandler(this.PeriodYearEnds_Validating);
            // 
            // _editCurrentPeriodEndsDropDownCalendar
            // 
            this._editCurrentPeriodEndsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._editCurrentPeriodEndsDropDownCalendar.Location = new System.Drawing.Point(350, 110);
            this._editCurrentPeriodEndsDropDownCalendar.Name = "_editCurrentPeriodEndsDropDownCalendar";
            this._editCurrentPeriodEndsDropDownCalendar.NonAutoSizeHeight = 22;
            this._editCurrentPeriodEndsDropDownCalendar.ReadOnly = true;
            this._editCurrentPeriodEndsDropDownCalendar.Size = new System.Drawing.Size(94, 22);
            this._editCurrentPeriodEndsDropDownCalendar.TabIndex = 16;
            this._editCurrentPeriodEndsDropDownCalendar.TabStop = false;
            this._editCurrentPeriodEndsDropDownCalendar.Value = null;
            this._editCurrentPeriodEndsDropDownCalendar.Validating += new System.ComponentModel.CancelEventHandler(this._editCurrentPeriodEndsDropDownCalendar_Validating);
            // 
            // _editCurrentYearEndsDropDownCalendar
            // 
            this._editCurrentYearEndsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._editCurrentYearEndsDropDownCalendar.Location = new System.Drawing.Point(350, 138);
            this._editCurrentYearEndsDropDownCalendar.Name = "_editCurrentYearEndsDropDownCalendar";
            this._editCurrentYearEndsDropDownCalendar.NonAutoSizeHeight = 22;
            this._editCurrentYearEndsDropDownCalendar.ReadOnly = true;
            this._editCurrentYearEndsDropDownCalendar.Size = new System.Drawing.Size(94, 22);
            this._editCurrentYearEndsDropDownCalendar.TabIndex = 19;
            this._editCurrentYearEndsDropDownCalendar.TabStop = false;
            this._editCurrentYearEndsDropDownCalendar.Value = null;
            this._editCurrentYearEndsDropDownCalendar.Validating += new System.ComponentModel.CancelEventHandler(this._editCurrentYearEndsDropDownCalendar_Validating);
            // 
            // _reopenPeriodEndingDropDownList
            // 
            this._reopenPeriodEndingDropDownList.AllowPopupMenu = false;
            this._reopenPeriodEndingDropDownList.AllowShrinkingList = false;
            this._reopenPeriodEndingDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._reopenPeriodEndingDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._reopenPeriodEndingDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            this._reopenPeriodEndingDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._reopenPeriodEndingDropDownList.Location = new System.Drawing.Point(350, 74);
            this._reopenPeriodEndingDropDownList.Name = "_reopenPeriodEndingDropDownList";
            this._reopenPeriodEndingDropDownList.ReadOnly = true;
            this._reopenPeriodEndingDropDownList.Size = new System.Drawing.Size(94, 22);
            this._reopenPeriodEndingDropDownList.TabIndex = 13;
            this._reopenPeriodEndingDropDownList.TabStop = false;
            this._reopenPeriodEndingDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._reopenPeriodEndingDropDownList_InitializeLayout);
            this._reopenPeriodEndingDropDownList.RowSelected += new Infragistics.Win.UltraWinGrid.RowSelectedEventHandler(this._reopenPeriodEndingDropDownList_RowSelected);
            this._reopenPeriodEndingDropDownList.Validating += new System.ComponentModel.CancelEventHandler(this._reopenPeriodEndingDropDownList_Validating);
            // 
            // _newPeriodBeginsDropDownCalendar
            // 
            this._newPeriodBeginsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._newPeriodBeginsDropDownCalendar.Location = new System.Drawing.Point(176, 11);
            this._newPeriodBeginsDropDownCalendar.Name = "_newPeriodBeginsDropDownCalendar";
            this._newPeriodBeginsDropDownCalendar.NonAutoSizeHeight = 22;
            this._newPeriodBeginsDropDownCalendar.ReadOnly = true;
            this._newPeriodBeginsDropDownCalendar.Size = new System.Drawing.Size(94, 22);
            this._newPeriodBeginsDropDownCalendar.TabIndex = 5;
            this._newPeriodBeginsDropDownCalendar.TabStop = false;
            this._newPeriodBeginsDropDownCalendar.Value = "";
            // 
            // _editCurrentPeriodBeginsDropDownCalendar
            // 
            this._editCurrentPeriodBeginsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._editCurrentPeriodBeginsDropDownCalendar.Location = new System.Drawing.Point(176, 110);
            this._editCurrentPeriodBeginsDropDownCalendar.Name = "_editCurrentPeriodBeginsDropDownCalendar";
            this._editCurrentPeriodBeginsDropDownCalendar.NonAutoSizeHeight = 22;
            this._editCurrentPeriodBeginsDropDownCalendar.ReadOnly = true;
            this._editCurrentPeriodBeginsDropDownCalendar.Size = new System.Drawing.Size(94, 22);
            this._editCurrentPeriodBeginsDropDownCalendar.TabIndex = 14;
            this._editCurrentPeriodBeginsDropDownCalendar.TabStop = false;
            this._editCurrentPeriodBeginsDropDownCalendar.Value = null;
            // 
            // _editCurrentYearBeginsDropDownCalendar
            // 
            this._editCurrentYearBeginsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._editCurrentYearBeginsDropDownCalendar.Location = new System.Drawing.Point(176, 138);
            this._editCurrentYearBeginsDropDownCalendar.Name = "_editCurrentYearBeginsDropDownCalendar";
            this._editCurrentYearBeginsDropDownCalendar.NonAutoSizeHeight = 22;
            this._editCurrentYearBeginsDropDownCalendar.ReadOnly = true;
            this._editCurrentYearBeginsDropDownCalendar.Size = new System.Drawing.Size(94, 22);
            this._editCurrentYearBeginsDropDownCalendar.TabIndex = 17;
            this._editCurrentYearBeginsDropDownCalendar.TabStop = false;
            this._editCurrentYearBeginsDropDownCalendar.Value = null;
            // 
            // _newYearBeginsDropDownCalendar
            // 
            this._newYearBeginsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._newYearBeginsDropDownCalendar.Location = new System.Drawing.Point(176, 39);
            this._newYearBeginsDropDownCalendar.Name = "_newYearBeginsDropDownCalendar";
            this._newYearBeginsDropDownCalendar.NonAutoSizeHeight = 21;
            this._newYearBeginsDropDownCalendar.ReadOnly = true;
            this._newYearBeginsDropDownCalendar.Size = new System.Drawing.Size(94, 21);
            this._newYearBeginsDropDownCalendar.TabIndex = 8;
            this._newYearBeginsDropDownCalendar.TabStop = false;
            this._newYearBeginsDropDownCalendar.Value = null;
            // 
            // _newYearEndsDropDownCalendar
            // 
            this._newYearEndsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._newYearEndsDropDownCalendar.Location = new System.Drawing.Point(350, 39);
            this._newYearEndsDropDownCalendar.Name = "_newYearEndsDropDownCalendar";
            this._newYearEndsDropDownCalendar.NonAutoSizeHeight = 21;
            this._newYearEndsDropDownCalendar.Size = new System.Drawing.Size(94, 21);
            this._newYearEndsDropDownCalendar.TabIndex = 10;
            this._newYearEndsDropDownCalendar.Value = null;
            this._newYearEndsDropDownCalendar.Validating += new System.ComponentModel.CancelEventHandler(this.PeriodYearEnds_Validating);
            // 
            // _endsLabel2
            // 
            this._endsLabel2.AddColon = false;
            this._endsLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._endsLabel2.AutoSize = true;
            this._endsLabel2.Location = new System.Drawing.Point(276, 36);
            this._endsLabel2.Name = "_endsLabel2";
            this._endsLabel2.Size = new System.Drawing.Size(68, 27);
            this._endsLabel2.TabIndex = 9;
            // 
            // _beginsLabel2
            // 
            this._beginsLabel2.AddColon = false;
            this._beginsLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._beginsLabel2.AutoSize = true;
            this._beginsLabel2.Location = new System.Drawing.Point(11, 36);
            this._beginsLabel2.Name = "_beginsLabel2";
            this._beginsLabel2.Size = new System.Drawing.Size(159, 27);
            this._beginsLabel2.TabIndex = 1;
            this._beginsLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _reopenPeriodBeginsDropDownCalendar
            // 
            this._reopenPeriodBeginsDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._reopenPeriodBeginsDropDownCalendar.Location = new System.Drawing.Point(176, 74);
            this._reopenPeriodBeginsDropDownCalendar.Name = "_reopenPeriodBeginsDropDownCalendar";
            this._reopenPeriodBeginsDropDownCalendar.NonAutoSizeHeight = 22;
            this._reopenPeriodBeginsDropDownCalendar.ReadOnly = true;
            this._reopenPeriodBeginsDropDownCalendar.Size = new System.Drawing.Size(94, 22);
            this._reopenPeriodBeginsDropDownCalendar.TabIndex = 11;
            this._reopenPeriodBeginsDropDownCalendar.TabStop = false;
            this._reopenPeriodBeginsDropDownCalendar.Value = null;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _changePeriodtableLayout
            // 
            this._changePeriodtableLayout.AutoSize = true;
            this._changePeriodtableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._changePeriodtableLayout.ColumnCount = 6;
            this._changePeriodtableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._changePeriodtableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._changePeriodtableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this._changePeriodtableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._changePeriodtableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this._changePeriodtableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._changePeriodtableLayout.Controls.Add(this._editCurrentYearEndsDropDownCalendar, 4, 7);
            this._changePeriodtableLayout.Controls.Add(this._beginsLabel5, 1, 7);
            this._changePeriodtableLayout.Controls.Add(this._endsLabel5, 3, 7);
            this._changePeriodtableLayout.Controls.Add(this._reopenPeriodEndingDropDownList, 4, 4);
            this._changePeriodtableLayout.Controls.Add(this._editCurrentRadioButton, 1, 6);
            this._changePeriodtableLayout.Controls.Add(this._editCurrentYearBeginsDropDownCalendar, 2, 7);
            this._changePeriodtableLayout.Controls.Add(this._newYearEndsDropDownCalendar, 4, 2);
            this._changePeriodtableLayout.Controls.Add(this._endsLabel3, 3, 4);
            this._changePeriodtableLayout.Controls.Add(this._endsLabel4, 3, 6);
            this._changePeriodtableLayout.Controls.Add(this._reopenPeriodBeginsDropDownCalendar, 2, 4);
            this._changePeriodtableLayout.Controls.Add(this._newYearBeginsDropDownCalendar, 2, 2);
            this._changePeriodtableLayout.Controls.Add(this._reopenPeriodRadioButton, 1, 4);
            this._changePeriodtableLayout.Controls.Add(this._endsLabel2, 3, 2);
            this._changePeriodtableLayout.Controls.Add(this._newPeriodEndsDropDownCalendar, 4, 1);
            this._changePeriodtableLayout.Controls.Add(this._newPeriodRadioButton, 1, 1);
            this._changePeriodtableLayout.Controls.Add(this._beginsLabel2, 1, 2);
            this._changePeriodtableLayout.Controls.Add(this._endsLabel1, 3, 1);
            this._changePeriodtableLayout.Controls.Add(this._newPeriodBeginsDropDownCalendar, 2, 1);
            this._changePeriodtableLayout.Controls.Add(this._editCurrentPeriodBeginsDropDownCalendar, 2, 6);
            this._changePeriodtableLayout.Controls.Add(this._editCurrentPeriodEndsDropDownCalendar, 4, 6);
            this._changePeriodtableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this._changePeriodtableLayout.Location = new System.Drawing.Point(0, 0);
            this._changePeriodtableLayout.Margin = new System.Windows.Forms.Padding(0);
            this._changePeriodtableLayout.Name = "_changePeriodtableLayout";
            this._changePeriodtableLayout.RowCount = 10;
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._changePeriodtableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._changePeriodtableLayout.Size = new System.Drawing.Size(462, 191);
            this._changePeriodtableLayout.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 161);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 0, 8, 4);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(462, 30);
            this.flowLayoutPanel1.TabIndex = 20;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // _beginsLabel5
            // 
            this._beginsLabel5.AddColon = false;
            this._beginsLabel5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._beginsLabel5.AutoSize = true;
            this._beginsLabel5.Location = new System.Drawing.Point(11, 135);
            this._beginsLabel5.Name = "_beginsLabel5";
            this._beginsLabel5.Size = new System.Drawing.Size(159, 28);
            this._beginsLabel5.TabIndex = 4;
            this._beginsLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ChangePeriodScreen
            // 
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this._changePeriodtableLayout);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ChangePeriodScreen";
            this.Size = new System.Drawing.Size(462, 191);
            ((System.ComponentModel.ISupportInitialize)(this._newPeriodEndsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentPeriodEndsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentYearEndsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reopenPeriodEndingDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._newPeriodBeginsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentPeriodBeginsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._editCurrentYearBeginsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._newYearBeginsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._newYearEndsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reopenPeriodBeginsDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._changePeriodtableLayout.ResumeLayout(false);
            this._changePeriodtableLayout.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// The preferred size is the table's preferred size plus the chrome around it (this control's
    /// size minus the table's) plus the button panel's height. A nonzero proposed dimension caps
    /// the result, and zero leaves it uncapped. For example, a 450x160 table with no chrome and a
    /// 30-high panel gives 450x190, and a proposed 400x0 gives 400x190.
    /// </summary>
    public override Size GetPreferredSize(Size proposedSize)
    {
      Size panelSize = this._changePeriodtableLayout.PreferredSize;
      Size chromeSize = this.Size - this._changePeriodtableLayout.Size;

      panelSize += chromeSize;

      int width = panelSize.Width;
      int height = panelSize.Height + this.flowLayoutPanel1.Height;

      if ((proposedSize.Width != 0) && (proposedSize.Width < width))
      {
        width = proposedSize.Width;
      }

      if ((proposedSize.Height != 0) && (proposedSize.Height < height))
      {
        height = proposedSize.Height;
      }

      return new Size(width, height);
    }

    /// <summary>
    /// Runs the base translation first, then sets the localized texts; all five "ends" labels share
    /// one string through chained assignment.
    /// </summary>
    public override void PerformTranslation()
    {
      base.PerformTranslation();

      _newPeriodRadioButton.Text = PresentationStrings.ChangePeriodScreen_NewPeriodRadioButtonText;
      _beginsLabel2.Text = PresentationStrings.ChangePeriodScreen_NewYearBeginsLabelText;
      _reopenPeriodRadioButton.Text = PresentationStrings.ChangePeriodScreen_ReopenPeriodRadioButtonText;
      _editCurrentRadioButton.Text = PresentationStrings.ChangePeriodScreen_EditCurrentPeriodRadioButtonText;

      _beginsLabel5.Text = PresentationStrings.ChangePeriodScreen_CurrentYearBeginsLabelText;

      _endsLabel1.Text =
      _endsLabel2.Text =
      _endsLabel3.Text =
      _endsLabel4.Text =
      _endsLabel5.Text = PresentationStrings.ChangePeriodScreen_EndsLabelText;

      _cancelButton.Text = Strings.Cancel;
      _okButton.Text = Strings.OK;
    }
  }
}
