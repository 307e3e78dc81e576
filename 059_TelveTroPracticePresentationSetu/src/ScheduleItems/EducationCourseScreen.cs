/*
 * Provides the editing screen for an education course schedule item, bound to an
 * EducationCourseModel held in _educationCourseBindControl. Setting DataSource runs
 * OnBindingChanged, which binds staff assignments and the credits grid to tables of the model's
 * DataSet and then loads the dates through RefreshBindingData. The date, all-day and
 * budgeted-hours controls edit _dateRangeDisplayManager, and
 * _dateRangeDisplayManager_PropertyChanged copies its changes back into the model. New credit rows
 * get a detached DataRow with a fresh key when the template add row is activated; AfterRowUpdate
 * adds that row to the Education_Credit table, using _isNewRow as the hand-off flag between the
 * two grid events. ReadOnly is applied to controls in OnLoad and checked again by the delete
 * paths.
 */
using System;
using System.ComponentModel;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Office;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
  [SuppressMessage("ReSharper", "UnusedMemberInSuper.Global")]
  public partial class EducationCourseScreen : ApplicationScreenBase, IEducationCourseView
  {
    /// <summary>
    /// Serves as the data source of _dateRangeBindingSource once the constructor assigns it, so the
    /// start, end, all-day and budgeted-hours controls write here rather than to the model.
    /// </summary>
    private readonly DateTimeRangeDisplayManager _dateRangeDisplayManager = new();

    /// <summary>
    /// These search boxes are not placed on the form; _creditsUltraGrid_InitializeLayout adds them
    /// hidden to the grid and uses them as cell editors for the description columns.
    /// </summary>
    private readonly EducationAccountancySearchTextBox _accountancySearchTextBox = new();
    private readonly EducationCreditTypeSearchTextBox _typeSearchTextBox = new();
    private readonly EducationCreditCategorySearchTextBox _categorySearchTextBox = new();

    /// <summary>
    /// Set in BeforeRowActivate when the row being entered is the untouched template add row;
    /// AfterRowUpdate reads it to add that row's DataRow to the table exactly once, then clears it.
    /// </summary>
    private bool _isNewRow;

    public EducationCourseScreen()
    {
      InitializeComponent();
      // Text limits come from the entity column precision, and the calculator's decimal digits
      // from the column scale, so edits match what the column can store.
      _descriptionUltraTextBox.MaxLength = ScheduleItemEntity.Description.Precision;
      _locationUltraTextEditor.MaxLength = ScheduleItemEntity.Location.Precision;
      _instructorUltraTextEditor.MaxLength = ScheduleItemEntity.Instructor.Precision;
      _budgetedHoursDropDownCalculator.DecimalDigits = ScheduleItemEntity.BudgetedHours.Scale;
      // Replaces the type set as the data source in InitializeComponent with the live instance
      // that RefreshBindingData fills.
      _dateRangeBindingSource.DataSource = _dateRangeDisplayManager;
      // Clearing the error once a control validates keeps a message from an earlier failed check
      // from staying beside a corrected value.
      _startDateTimeControl.Validated += (sender, e) => _errorProvider.SetError(_startDateTimeControl, string.Empty);
      _endDateTimeControl.Validated += (sender, e) => _errorProvider.SetError(_endDateTimeControl, string.Empty);
      _assignedStaffControl.Validated += (sender, e) => _errorProvider.SetError(_assignedStaffControl, string.Empty);

      _creditsUltraGrid.AfterRowUpdate += _creditsUltraGrid_AfterRowUpdate;
      _creditsUltraGrid.BeforeRowActivate += _creditsUltraGrid_BeforeRowActivate;
      _creditsUltraGrid.AfterCellUpdate += _creditsUltraGrid_AfterCellUpdate;
      _creditsUltraGrid.BeforeRowsDeleted += _creditsUltraGrid_BeforeRowsDeleted;
      _creditsUltraGrid.Error += _creditsUltraGrid_Error;
      _creditsUltraGrid.AfterRowActivate += _creditsUltraGrid_AfterRowActivate;

      _deleteMenuStrip.Opening += _deleteMenuStrip_Opening;

      // Gives the staff control the strings it uses when offering to create staff on the fly.
      _assignedStaffControl.OnTheFlyStrings = new StaffOnTheFlyStrings();

      // An empty key box holds DBNull, which a nullable key takes as null (as .NET's formatting
      // parses it; Mono's binding passes DBNull on).
      _deliveryFormatSearchTextBox.DataBindings["Key"].Parse += (sender, e) => { if (e.Value == DBNull.Value) e.Value = null; };
    }

    /// <summary>
    /// Copies UTC start, UTC end and budgeted hours into the model; any other property name, such
    /// as the all-day flag, is not copied. RefreshBindingData keeps this handler detached while it
    /// loads values, so loading does not write back into the model.
    /// </summary>
    private void _dateRangeDisplayManager_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(DateTimeRangeDisplayManager.StartUtc))
      {
        DataSource.TargetStartDateUtc = _dateRangeDisplayManager.StartUtc;
      }
      else if (e.PropertyName == nameof(DateTimeRangeDisplayManager.EndUtc))
      {
        DataSource.TargetCompleteDateUtc = _dateRangeDisplayManager.EndUtc;
      }
      else if (e.PropertyName == nameof(DateTimeRangeDisplayManager.BudgetedHours))
      {
        DataSource.BudgetedHours = _dateRangeDisplayManager.BudgetedHours;
      }
    }

    /// <summary>
    /// Entering the empty template row creates a DataRow from the Education_Credit table with a
    /// newly allocated credit key and this course's ScheduleItemKey, and attaches it to the row's
    /// model. NewRow does not add the row to the table; AfterRowUpdate does that once the user
    /// commits.
    /// </summary>
    private void _creditsUltraGrid_AfterRowActivate(object? sender, EventArgs e)
    {
      UltraGridRow activeRow = _creditsUltraGrid.ActiveRow;
      if (activeRow != null && activeRow.IsAddRow && activeRow.IsUnmodifiedTemplateAddRow
        && activeRow.ListObject is EducationCreditModel model)
      {
        DataTable table = DataSource.DataSourceRow.Table.DataSet.Tables["Education_Credit"];
        DataRow row = table.NewRow();

        row[EducationCreditEntity.EducationCreditKey] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(EducationCreditEntity.Instance);
        row[EducationCreditEntity.ScheduleItemKey] = DataSource.ScheduleItemKey;
        row.BeginEdit();
        model.DataSourceRow = row;
      }
    }

    /// <summary>
    /// A DBNull invalid value resets the cell to an empty string, and an invalid Credit value shows
    /// a message. Setting Cancel in every case stops the grid's own error handling from also
    /// running.
    /// </summary>
    private void _creditsUltraGrid_Error(object? sender, ErrorEventArgs e)
    {
      if (e.DataErrorInfo.InvalidValue == DBNull.Value)
      {
        e.DataErrorInfo.Cell.Value = string.Empty;
      }
      else if (e.DataErrorInfo.Cell.Column.Key == "Credit")
      {
        MessageBox.Show(ParentForm, Strings.EducationCourseScreen_CreditAmountErrorMessage,
          BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
      }
      e.Cancel = true;
    }

    /// <summary>
    /// Configures the sponsor search box, then makes the reminder duration read-only when the
    /// reminder box is unchecked or the screen is ReadOnly, with TabStop following. OnLoadView is
    /// raised last, so listeners see the controls already configured.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      _educationSponsorSearchTextBox.KeyMember = "EducationSponsorKey";
      _educationSponsorSearchTextBox.IdMember = "EducationSponsorId";
      _educationSponsorSearchTextBox.DescriptionMember = "EducationSponsorDescription";
      _educationSponsorSearchTextBox.UseDescriptionForDisplayMember = true;
      _educationSponsorSearchTextBox.MaxLength = EducationSponsorEntity.Description.Precision;
      _reminderDropDownList.ReadOnly = !_reminderCheckEditor.Checked || ReadOnly;
      _reminderDropDownList.TabStop = !_reminderDropDownList.ReadOnly;

      ChangeControlState();

      _creditsUltraGrid.AfterCellUpdate += _creditsUltraGrid_AfterCellUpdate;

      OnLoadView?.Invoke(this, e);
    }

    private void _reminderCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      _reminderDropDownList.ReadOnly = !_reminderCheckEditor.Checked;
    }

    /// <summary>
    /// Returns false without asking when the screen is ReadOnly; otherwise it asks a Yes/No
    /// question and returns false only for No.
    /// </summary>
    private bool AllowDelete()
    {
      bool retVal = true;

      if (ReadOnly)
      {
        retVal = false;
      }
      else
      {
        string message = Strings.EducationCourseScreen_DeleteEntriesConfirmation;

        DialogResult result = MessageBox.Show(this, message,
        BrandManager.GetProductName(Formatter.CurrentUICulture),
        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);

        if (result == DialogResult.No)
        {
          retVal = false;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Cancels when the first selected row is the untouched template row or the user declines.
    /// Otherwise each model with a backing DataRow deletes its record, and the grid's own prompt is
    /// turned off because AllowDelete has already asked.
    /// </summary>
    private void _creditsUltraGrid_BeforeRowsDeleted(object? sender, BeforeRowsDeletedEventArgs e)
    {
      if (e.Rows[0].IsUnmodifiedTemplateAddRow || !AllowDelete())
      {
        e.Cancel = true;
        return;
      }

      foreach (UltraGridRow row in e.Rows)
      {
        EducationCreditModel model = (EducationCreditModel)row.ListObject;
        if (model.DataSourceRow != null)
        {
          model.DeleteRecord();
        }
      }
      e.DisplayPromptMsg = false;
    }

    /// <summary>
    /// Activates the cell under the mouse, or its row when the pointer is over no cell or a
    /// non-editable column, so Delete acts on what was right-clicked. The menu is then cancelled
    /// when no row is active, the active row is the untouched template row, or the screen is
    /// ReadOnly.
    /// </summary>
    private void _deleteMenuStrip_Opening(object? sender, CancelEventArgs e)
    {
      UIElement mouseOverElement = _creditsUltraGrid.DisplayLayout.UIElement.ElementFromPoint(_creditsUltraGrid.PointToClient(Cursor.Position));
      if (mouseOverElement != null)
      {
        UltraGridCell cell = (UltraGridCell)mouseOverElement.GetContext(typeof(UltraGridCell));
        if (cell == null || cell.Column.CellActivation == Activation.NoEdit)
        {
          UltraGridRow row = (UltraGridRow)mouseOverElement.GetContext(typeof(UltraGridRow));
          if (row != null)
          {
            row.Activate();
          }
        }
        else
        {
          cell.Activate();
        }
        _deleteMenuStrip.Show(_creditsUltraGrid, _creditsUltraGrid.PointToClient(Cursor.Position));
      }

      e.Cancel = _creditsUltraGrid.ActiveRow == null || _creditsUltraGrid.ActiveRow.IsUnmodifiedTemplateAddRow || ReadOnly;
    }

    /// <summary>
    /// Records whether the row is the template add row, and narrows the type and category lookups
    /// to the row's accountancy; rows without a credit model clear both filters.
    /// </summary>
    private void _creditsUltraGrid_BeforeRowActivate(object? sender, RowEventArgs e)
    {
      _isNewRow = e.Row.IsUnmodifiedTemplateAddRow;

      if (e.Row.ListObject is EducationCreditModel creditItem)
      {
        _typeSearchTextBox.FilterByEducationAccountancyKey = creditItem.Accountancy;
        _categorySearchTextBox.FilterByAccountancyKey = creditItem.Accountancy;
      }
      else
      {
        _typeSearchTextBox.FilterByEducationAccountancyKey = null;
        _categorySearchTextBox.FilterByAccountancyKey = null;
      }
    }

    /// <summary>
    /// For a row that began as the template row, fills the credit key and schedule item key only
    /// where they are still null, keeping those set in AfterRowActivate. The flag is reset
    /// afterwards because adding a DataRow that already belongs to the table throws.
    /// </summary>
    private void _creditsUltraGrid_AfterRowUpdate(object? sender, RowEventArgs e)
    {
      if (e.Row.ListObject != null && _isNewRow)
      {
        if (e.Row.ListObject is EducationCreditModel model)
        {
          model.CreditKey ??= ServiceManager.CurrentDataService.AllocateUniqueIdentifier(EducationCreditEntity.Instance);
          model.ScheduleItemKey ??= DataSource.ScheduleItemKey;
        }

        DataRow newRow = ((EducationCreditModel)e.Row.ListObject).DataSourceRow;
        DataTable Education_Credit_Table = DataSource.DataSourceRow.Table.DataSet.Tables["Education_Credit"];
        Education_Credit_Table.Rows.Add(newRow);

        _isNewRow = false;
      }
    }

    /// <summary>
    /// The accountancy, category and type description columns get captions, positions 1 to 3 and
    /// search-box editors, and Credit gets position 4 and a calculator. Every other column is
    /// hidden, and the Accountancy, Category and AccountancyType key columns take Nullable.Nothing.
    /// Grid settings are keyed by the parent's name, so they are only set when the screen has a
    /// parent.
    /// </summary>
    private void _creditsUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

      _accountancySearchTextBox.Visible = false;
      _typeSearchTextBox.Visible = false;
      _categorySearchTextBox.Visible = false;
      _creditsUltraGrid.Controls.Add(_accountancySearchTextBox);
      _creditsUltraGrid.Controls.Add(_typeSearchTextBox);
      _creditsUltraGrid.Controls.Add(_categorySearchTextBox);

      foreach (UltraGridColumn col in e.Layout.Bands[0].Columns)
      {
        if (col.Key == "AccountancyDescription")
        {
          col.Header.Caption = Strings.EducationCourseScreen_Accountancy;
          col.Header.VisiblePosition = 1;
          // KeyMember names the hidden key column the editor writes, and DescriptionMember names
          // the visible column it displays.
          _accountancySearchTextBox.KeyMember = "Accountancy";
          _accountancySearchTextBox.DescriptionMember = "AccountancyDescription";
          _accountancySearchTextBox.UseDescriptionForDisplayMember = true;

          col.EditorComponent = _accountancySearchTextBox;
        }
        else if (col.Key == "CategoryDescription")
        {
          col.Header.Caption = Strings.EducationCourseScreen_Category;
          col.Header.VisiblePosition = 2;

          _categorySearchTextBox.KeyMember = "Category";
          _categorySearchTextBox.DescriptionMember = "CategoryDescription";
          _categorySearchTextBox.UseDescriptionForDisplayMember = true;

          col.EditorComponent = _categorySearchTextBox;
        }
        else if (col.Key == "TypeDescription")
        {

          col.Header.Caption = Strings.EducationCourseScreen_Type;
          col.Header.VisiblePosition = 3;

          _typeSearchTextBox.KeyMember = "AccountancyType";
          _typeSearchTextBox.DescriptionMember = "TypeDescription";
          _typeSearchTextBox.UseDescriptionForDisplayMember = true;

          col.EditorComponent = _typeSearchTextBox;
        }
        else if (col.Key == "Credit")
        {
          // The calculator's decimal places come from the Credit column scale and its upper bound
          // from the column's maximum value; Disallow keeps the cell from being left null.
          GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, EducationCreditEntity.Credit.Scale, null, EntityExtensions.DetermineMaxSupportedValue(EducationCreditEntity.Credit));
          col.Header.Caption = Strings.EducationCourseScreen_Credits;
          col.Header.VisiblePosition = 4;
          col.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Disallow;
        }
        else
        {
          col.Hidden = true;
          if (col.Key == "Accountancy" ||
            col.Key == "Category" ||
            col.Key == "AccountancyType")
          {
            col.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Nothing;
          }
        }
      }

      if (Parent != null)
      {
        _creditsUltraGrid.GridSettings = new CommonGridSettings(Parent.Name);
      }
    }

    /// <summary>
    /// When the Accountancy key changes to a non-null int, the type and category lookups are
    /// retargeted and the row's category and type are cleared, since they may belong to the
    /// previous accountancy. A null or non-int value leaves the filters and values as they were.
    /// </summary>
    private void _creditsUltraGrid_AfterCellUpdate(object? sender, CellEventArgs e)
    {
      if (e.Cell.Column.Key == "Accountancy")
      {
        UltraGridRow row = e.Cell.Row;
        if (row != null)
        {
          int? currentAccountancy = row.Cells["Accountancy"].Value as int?;
          if (currentAccountancy is not null)
          {
            _typeSearchTextBox.FilterByEducationAccountancyKey = currentAccountancy.Value;
            _categorySearchTextBox.FilterByAccountancyKey = currentAccountancy.Value;

            // clear type and category downstream if necessary
            if (e.Cell.Row.ListObject is EducationCreditModel creditItem)
            {
              creditItem.Category = null;
              creditItem.CategoryDescription = string.Empty;
              creditItem.AccountancyType = null;
              creditItem.TypeDescription = string.Empty;
            }
          }
        }
      }
    }

    /// <summary>
    /// Passing false stops the grid from showing its own prompt; BeforeRowsDeleted still confirms
    /// through AllowDelete.
    /// </summary>
    private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (_creditsUltraGrid.ActiveRow != null && ReadOnly == false)
      {
        _creditsUltraGrid.ActiveRow.Delete(false);
      }
    }

    #region IDataSlipView Members

    /// <summary>
    /// Subscriptions attach to whichever model is DataSource at the time of the call and stay on
    /// that model if DataSource later changes.
    /// </summary>
    public event PropertyChangedEventHandler DataChanged
    {
      add => DataSource.PropertyChanged += value;
      remove => DataSource.PropertyChanged -= value;
    }

    public DialogResult ShowWarningMessage(string message, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      return MessageBox.Show(this.FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), buttons, icon);
    }

    #endregion

    public event EventHandler<EventArgs> OnLoadView;

    /// <summary>
    /// Gets or sets the <see cref="EducationCourseModel"/> provided to the view. This object has the information
    /// on the Education Course bound to the view.
    /// </summary>
    public EducationCourseModel DataSource
    {
      // Returns null while the binding source holds anything other than an EducationCourseModel,
      // such as the type assigned in InitializeComponent.
      get
      {
        return _educationCourseBindControl.DataSource as EducationCourseModel;
      }
      set
      {
        // Assigning the same instance again does nothing; a different instance rebinds every
        // dependent control through OnBindingChanged.
        if (_educationCourseBindControl.DataSource != value)
        {
          _educationCourseBindControl.DataSource = value;
          OnBindingChanged(value);
        }
      }
    }

    public object EducationSponsorKey
    {
      get
      {
        return _educationSponsorSearchTextBox.Key;
      }
      set
      {
        _educationSponsorSearchTextBox.Key = value;
      }
    }

    public void DisplayError(string errorInformation)
    {
      MessageBox.Show(this, errorInformation, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      _assignedStaffControl.RefreshData();
    }

    /// <summary>
    /// The staff control reads and writes Schedule_Item_Assignment rows in the course's own
    /// DataSet, linking them by ScheduleItemKey and StaffKey. ParentPrimaryKey makes new
    /// assignments point at this course. Credits are then bound and the dates reloaded.
    /// </summary>
    private void OnBindingChanged(ScheduleItemGroupModel courseModel)
    {
      _assignedStaffControl.CreateOnTheFlyScreenDelegate = x => new StaffSetupScreen();

      var dataSet = courseModel.DataSourceRow.Table.DataSet;
      _assignedStaffControl.BindData(dataSet, "Schedule_Item_Assignment",
        StaffEntity.Instance,
        StaffEntity.StaffKeyColumnDescriptor,
        StaffEntity.StaffIdColumnDescriptor,
        StaffEntity.DescriptionColumnDescriptor,
        ScheduleItemAssignmentEntity.ScheduleItemKey,
        ScheduleItemAssignmentEntity.StaffKey,
        new StaffAutoCompleter());
      _assignedStaffControl.ParentPrimaryKey = courseModel.ScheduleItemKey;
      _creditsUltraGrid.DataSource = DataSource.Credits;

      RefreshBindingData();
    }

    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "DataBinding")]
    public void RefreshBindingData()
    {
      // Returns early when no course is bound. Both target dates must have values, since Value on
      // an empty nullable throws.
      EducationCourseModel model = DataSource;

      if (model is null)
      {
        return;
      }

      // Detaching the handler stops each assignment below from echoing back into the model; the
      // all-day state is reset after the range is loaded, then the handler is reattached so later
      // user edits flow back.
      _dateRangeDisplayManager.PropertyChanged -= _dateRangeDisplayManager_PropertyChanged;
      _dateRangeDisplayManager.StartUtc = model.TargetStartDateUtc.Value;
      _dateRangeDisplayManager.EndUtc = model.TargetCompleteDateUtc.Value;
      _dateRangeDisplayManager.BudgetedHours = model.BudgetedHours;
      _dateRangeDisplayManager.ResetAllDayEvent();
      _dateRangeDisplayManager.PropertyChanged += _dateRangeDisplayManager_PropertyChanged;
    }

    public void EndCurrentEdit()
    {
      // Commits the grid's pending row first, so a new credit reaches the table through
      // AfterRowUpdate, then ends the pending edit on the course binding.
      _creditsUltraGrid.PerformAction(UltraGridAction.CommitRow);
      BindingManagerBase manager = BindingContext[_educationCourseBindControl];
      manager.EndCurrentEdit();
    }

    public bool HasErrors()
    {
      // UpdateBinding refreshes the errors from the bound data before HasErrors is read.
      _errorProvider.UpdateBinding();
      return _errorProvider.HasErrors;
    }

    /// <summary>
    /// Setting this does not update controls by itself; ChangeControlState applies it in OnLoad,
    /// while the delete and menu paths read it each time they run.
    /// </summary>
    public bool ReadOnly
    {
      get;
      set;
    }

    private void ChangeControlState()
    {
      bool isReadOnly = ReadOnly;

      _educationSponsorSearchTextBox.ReadOnly = isReadOnly;
      _deliveryFormatSearchTextBox.ReadOnly = isReadOnly;
      _creditsUltraGrid.ReadOnlyByColumnDisable = isReadOnly;
    }

    public override void PerformTranslation()
    {
      base.PerformTranslation();

      // Staff, assignment and course labels use the customer's glossary terms, and the remaining
      // labels use fixed resource strings.
      var glossaryTerms = GlossaryTerms.Instance;
      string staffTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
      string assignmentTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.ScheduleItemAssignment).Singular;

      _staffLabel.Text = staffTerm;
      _assignedHeaderLabel.Text = assignmentTerm;
      _cpeCourseInformationHeaderLabel.Text = StringFormatter.Format(Strings.EducationCourseScreen_CPE_Course_Information, glossaryTerms.GetGlossaryTerm(CustomTerm.EducationCourse).Singular);
      _assignedStaffControl.Text = StringFormatter.Format(Strings.EducationCourseScreen_AssignedStaffDialogTitle, assignmentTerm, staffTerm);

      _headerLabel4.Text = Strings.EducationCourseScreen_Notes;
      _reminderCheckEditor.Text = Strings.EducationCourseScreen_Reminder;
      _label8.Text = Strings.EducationCourseScreen_Location;
      _label4.Text = Strings.EducationCourseScreen_End_time;
      _label5.Text = Strings.EducationCourseScreen_Start_time;
      _datesHeaderLabel.Text = Strings.EducationCourseScreen_Dates_Time;
      _deliveryFormatLabel.Text = Strings.EducationCourseScreen_Delivery_Format;
      _sponsorLabel.Text = Strings.EducationCourseScreen_Sponsor;
      _dunningMessage1Label.Text = Strings.EducationCourseScreen_Description;
      _identificationHeaderLabel.Text = Strings.EducationCourseScreen_Identification;
      _label1.Text = Strings.EducationCourseScreen_Instructor;
      _label2.Text = Strings.EducationCourseScreen_Cost_per_attendee;

      _deleteMenuStrip.Text = Strings.EducationCourseScreen_Delete;
      _headerLabel1.Text = Strings.EducationCourseScreen_Credit;
      _assignedHeaderLabel.Text = assignmentTerm;
      _allDayEventultraCheckEditor.Text = Strings.EducationCourseScreen_All_day_event;
      _label6.Text = Strings.EducationCourseScreen_Hours;
      deleteToolStripMenuItem.Text = Strings.EducationCourseScreen_DeleteEntryMenuItem;
    }
  }
}
