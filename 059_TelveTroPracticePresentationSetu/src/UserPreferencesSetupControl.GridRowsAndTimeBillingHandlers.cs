namespace TelveTro.Practice.Presentation.Setup
{
  using System;
  using System.ComponentModel;
  using System.Data;
  using System.Drawing;
  using System.Windows.Forms;
  using TelveTro.Common;
  using TelveTro.Common.Controls;
  using TelveTro.Common.Controls.Grid;
  using TelveTro.Common.Controls.SmartControls;
  using TelveTro.Common.Glossary;
  using TelveTro.Common.Model;
  using TelveTro.Practice.Controls.Grid;
  using Infragistics.Shared;
  using Infragistics.Win;
  using Infragistics.Win.UltraWinEditors;
  using Infragistics.Win.UltraWinGrid;
  using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
  using TelveTro.PracticeSchema;
  using TelveTro.PracticeSchema.Enumerations;

  /// <summary>
  /// User preferences setup control
  /// </summary>
  public partial class UserPreferencesSetupControl : SetupControl, ITranslator
  {
    #region Methods

    #region Private

    /// <summary>
    /// Initializes custom field row
    /// </summary>
    /// <param name="e">Custom field initialize event.</param>
    /// <param name="customFieldKey">The custom field key.</param>
    /// <param name="hasCustomFieldsViewRole">if set to <c>true</c> [has custom fields view role].</param>
    /// <param name="hasCustomFieldsEditRole">if set to <c>true</c> [has custom fields edit role].</param>
    private void InitializeCustomFieldRow(InitializeRowEventArgs e, int customFieldKey, bool hasCustomFieldsViewRole, bool hasCustomFieldsEditRole)
    {
      // Only the Default cell is looked up here; the Skip, Hide and Hide Field Description cells
      // are fetched later, and only in the restricted branch.
      UltraGridCell cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
      // Rows.Find needs the Custom_Field table to have a primary key on the custom field key. It
      // returns null when no row matches, and the switch below reads customFieldRow without a null
      // check.
      DataRow customFieldRow = CurrentUserPreferencesDataRowView.Row.Table.DataSet.Tables["Custom_Field"].Rows.Find(customFieldKey);

      // All Custom Fields can adjust the 'Default Value' setting. Other preferences are checked against role
      if (hasCustomFieldsEditRole)
      {
        CustomFieldType customFieldType = customFieldRow.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey);
        switch (customFieldType)
        {
          case CustomFieldType.StaffList:
            // Editors are attached only when the cell has none. InitializeRow can fire again for
            // the same row, and this check stops a second hidden control being created for it.
            if (cell.EditorComponent == null)
            {
              StaffSearchTextBox staffSearchTextBox = new StaffSearchTextBox();
              staffSearchTextBox.DescriptionMember = GRID_PREFERENCE_DEFAULT;
              staffSearchTextBox.UseDescriptionForDisplayMember = true;
              staffSearchTextBox.FilterActiveOnly = true;
              staffSearchTextBox.Visible = false;
              // The cell holds the staff key on entry. After the lookup, the cell holds the
              // description, and the editor keeps the key.
              staffSearchTextBox.Key = cell.Value as int?;
              cell.Value = staffSearchTextBox.GetDBValue("description");
              Controls.Add(staffSearchTextBox);
              cell.EditorComponent = staffSearchTextBox;
            }

            break;

          case CustomFieldType.Currency:
            cell.Appearance.TextHAlign = HAlign.Right;

            if (cell.EditorComponent == null)
            {
              // DecimalDigits comes from the field's Scale, and AllowDBNull lets the default be
              // left empty.
              SmartCalculatorDropDown smartCalculatorDropDown = new SmartCalculatorDropDown { DecimalDigits = customFieldRow.Field<int>(CustomFieldEntity.Scale), Visible = false, AllowDBNull = true };
              Controls.Add(smartCalculatorDropDown);
              cell.EditorComponent = smartCalculatorDropDown;
            }

            break;

          case CustomFieldType.List:
            if (cell.EditorComponent == null)
            {
              CustomGroupingSearchTextBox customGroupingSearchTextBox = new CustomGroupingSearchTextBox();
              customGroupingSearchTextBox.DescriptionMember = GRID_PREFERENCE_DEFAULT;
              customGroupingSearchTextBox.UseDescriptionForDisplayMember = true;
              customGroupingSearchTextBox.CustomFieldKey = customFieldKey;
              customGroupingSearchTextBox.Visible = false;
              // The same swap happens here: the key moves into the editor and the cell shows the
              // grouping description.
              customGroupingSearchTextBox.Key = cell.Value as int?;
              cell.Value = customGroupingSearchTextBox.GetDBValue(CustomGroupingEntity.Description);
              Controls.Add(customGroupingSearchTextBox);
              cell.EditorComponent = customGroupingSearchTextBox;
            }

            break;

          case CustomFieldType.Text:
            if (cell.EditorComponent == null)
            {
              UltraTextEditor ultraTextEditor = new UltraTextEditor();
              // MaxLength comes from the field's defined Length, so the default cannot be longer
              // than the field allows.
              ultraTextEditor.MaxLength = customFieldRow.Field<int>(CustomFieldEntity.Length);
              ultraTextEditor.Visible = false;
              Controls.Add(ultraTextEditor);
              cell.EditorComponent = ultraTextEditor;
            }

            break;

          case CustomFieldType.Date:
            if (cell.EditorComponent == null)
            {
              DropDownCalendar dropDownCalendar = new DropDownCalendar();
              dropDownCalendar.Visible = false;
              Controls.Add(dropDownCalendar);
              cell.EditorComponent = dropDownCalendar;
              // A single space is used as the null label, so an empty date shows as blank.
              dropDownCalendar.NullDateLabel = " ";
            }

            break;

          case CustomFieldType.CheckBox:
            // Yes/no fields need no hidden editor; the checkbox style is enough.
            cell.Style = ColumnStyle.CheckBox;
            break;
        }
      }
      if (!hasCustomFieldsViewRole || !hasCustomFieldsEditRole)
      {
        // One hidden check editor is shared by every restricted row. It is created once and added
        // to Controls once, so the control does not grow with the number of rows.
        if (_alwaysEnabledCheckEditor == null)
        {
          _alwaysEnabledCheckEditor = new UltraCheckEditor();
          _alwaysEnabledCheckEditor.Visible = false;
          // AlwaysValueDataFilter(true) is used as the display filter for the locked Skip and Hide
          // cells. The disabled cell then shows that fixed value, whatever the stored value is.
          _alwaysEnabledCheckEditor.DataFilter = new AlwaysValueDataFilter(true);
          _alwaysEnabledCheckEditor.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
          Controls.Add(_alwaysEnabledCheckEditor);
        }

        // The edit role governs Skip and Default. Without it both cells are disabled, and the
        // Default text is painted in the control colour so the value cannot be read.
        if (!hasCustomFieldsEditRole)
        {
          cell = e.Row.Cells[GRID_PREFERENCE_SKIP];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          cell.EditorComponent = _alwaysEnabledCheckEditor;
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          cell.Appearance.ForeColorDisabled = SystemColors.Control;
        }

        // The view role governs Hide and Hide Field Description. A user may lack one role, the
        // other, or both, so both checks run on their own.
        if (!hasCustomFieldsViewRole)
        {
          cell = e.Row.Cells[GRID_PREFERENCE_HIDE];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          cell.EditorComponent = _alwaysEnabledCheckEditor;

          cell = e.Row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION];
          // The filter is applied only when no editor has been assigned yet. A Hide Field
          // Description cell that already has its own editor keeps it and stays active.
          if (cell.EditorComponent == null)
          {
            cell.Activation = Activation.Disabled;
            cell.Appearance.BackColorDisabled = SystemColors.Control;
            if (_alwaysDisabledCheckEditor == null)
            {
              _alwaysDisabledCheckEditor = new UltraCheckEditor();
              _alwaysDisabledCheckEditor.Visible = false;
              // This editor uses AlwaysValueDataFilter(false), the opposite of the editor above.
              // It is also created once and shared.
              _alwaysDisabledCheckEditor.DataFilter = new AlwaysValueDataFilter(false);
              _alwaysDisabledCheckEditor.CheckAlign = ContentAlignment.MiddleCenter;
              Controls.Add(_alwaysDisabledCheckEditor);
            }

            cell.EditorComponent = _alwaysDisabledCheckEditor;
          }
        }
      }
    }

    /// <summary>
    /// Handles the initialize row event for the receipt entry access grid.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="InitializeRowEventArgs"/> instance containing the event data.</param>
    private void ReceiptEntryAccessGrid_InitializeRow(object sender, InitializeRowEventArgs e)
    {
      UltraGridCell cell;
      string entryFieldText = e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text;
      // Rows are matched by the Entry Field text, so these literals must match the grid text
      // exactly.
      if (entryFieldText == "Control Date" ||
          entryFieldText == "Adjustment Bank Account" ||
          entryFieldText == "Bank Account" ||
          entryFieldText == "Type" ||
          entryFieldText == "Date")
      {
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          // When one of these fields has no default, Skip is forced off and locked. Without a
          // default the field could not be skipped.
          if (cell.Text == string.Empty)
          {
              cell = e.Row.Cells[GRID_PREFERENCE_SKIP];
              cell.Value = false;
              cell.Activation = Activation.Disabled;
              cell = e.Row.Cells[GRID_PREFERENCE_HIDE];
              if (e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Control Date")
              {
                // Control Date stores DBNull in Hide, not false, because its Hide cell is shown as
                // a locked text editor further down.
                cell.Value = DBNull.Value;
              }
              else
              {
                  cell.Value = false;
              }
              cell.Activation = Activation.Disabled;
          }
          else
          {
              cell = e.Row.Cells[GRID_PREFERENCE_SKIP];
              // Once a default exists, Skip becomes editable again. This undoes the lock if the
              // row is initialized a second time after a default was chosen.
              cell.Activation = Activation.AllowEdit;
          }
      }

      switch (entryFieldText)
      {
        case "Control Date":
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          // The drop-down lists are shared by all rows of the same field type and are assigned
          // instead of being created for each row.
          cell.EditorComponent = _sheetDateDefaultDropDownList;
          cell = e.Row.Cells[GRID_PREFERENCE_HIDE];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          // A new text editor replaces the checkbox, so the locked Hide cell shows as a plain grey
          // cell and not as a checkbox.
          cell.EditorComponent = new UltraTextEditor();
          break;
        case "Adjustment Bank Account":
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          cell.EditorComponent = _receiptEntryBankDropDownList;
          // Column.MaxLength sets the limit on the whole column, not just this cell. The last
          // matching row to be initialized sets the length for every row.
          cell.Column.MaxLength = _receiptEntryBankDropDownList.MaxLength;
          break;
        case "Bank Account":
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          cell.EditorComponent = _receiptEntryBankDropDownList;
          cell.Column.MaxLength = _receiptEntryBankDropDownList.MaxLength;
          break;
        case "Date":
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          cell.EditorComponent = _receiptDateDropDownList;
          break;
        case "Type":
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          cell.EditorComponent = _receiptEntryTypeDropDownList;
          cell.Column.MaxLength = _receiptEntryTypeDropDownList.MaxLength;
          // This check always passes inside the "Type" case.
          if (e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text == "Type")
          {
            cell = e.Row.Cells[GRID_PREFERENCE_HIDE];
            cell.Activation = Activation.Disabled;
            cell.Appearance.BackColorDisabled = SystemColors.Control;
            cell.EditorComponent = new UltraTextEditor();
            // Hide for Type is cleared to DBNull, which matches the text editor placed in it.
            cell.Value = System.DBNull.Value;
          }

          break;
        case "Ref Number":
        case "Receipt Custom Fields":
        case "Receipt Links Button":
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          break;
        case "Client":
          cell = e.Row.Cells[GRID_PREFERENCE_DEFAULT];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          cell = e.Row.Cells[GRID_PREFERENCE_SKIP];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          cell.EditorComponent = new UltraTextEditor();
          cell = e.Row.Cells[GRID_PREFERENCE_HIDE];
          cell.Activation = Activation.Disabled;
          cell.Appearance.BackColorDisabled = SystemColors.Control;
          cell.EditorComponent = new UltraTextEditor();
          break;
      }
      // This switch reads the cell text again; the value is the same as entryFieldText.
      switch (e.Row.Cells[GRID_PREFERENCE_ENTRY_FIELD].Text)
      {
        case "Control Date":
        case "Date":
        case "Ref Number":
        case "Comment":
        case "Invoice Search":
        case "Receipt Custom Fields":
        case "Receipt Links Button":
          // Hide Field Description
          if (e.Row.Cells.Exists(GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION))
          {
            cell = e.Row.Cells[GRID_PREFERENCE_HIDE_FIELD_DESCRIPTION];
            cell.Activation = Activation.Disabled;
            cell.Appearance.BackColorDisabled = SystemColors.Control;
            cell.EditorComponent = new UltraTextEditor();
          }
          break;
      }
    }

    /// <summary>
    /// Sheet date default drop down list_ initialize layout.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
    private void SheetDateDefaultDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      this.InitializeLayoutForSingleColumnDropDown(e.Layout, UserPreferenceDefaultSheetDateEntity.Description);
    }

    /// <summary>
    /// Date default drop down list_ initialize layout.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
    private void DateDefaultDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      this.InitializeLayoutForSingleColumnDropDown(e.Layout, UserPreferenceDefaultEntryDateEntity.Description);
    }

    /// <summary>
    /// Rounding method check changed
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">Event.</param>
    private void RoundingMethod_Changed(object sender, EventArgs e)
    {
      TelveTro.PracticeSchema.Enumerations.RoundingMethod roundingMethod = RoundingMethod.NoRounding;
      if (_noRoundingRadioButton.Checked)
      {
        roundingMethod = RoundingMethod.NoRounding;
        // With no rounding, the increment and the accumulate-or-each-timer choice do not apply, so
        // they are turned off.
        _incrementUltraTextEditor.Enabled = false;
        _roundAccumulatedTimerRadioButton.Enabled = false;
        _roundEachTimerRadioButton.Enabled = false;
      }
      else if (_standardRoundingRadioButton.Checked)
      {
        roundingMethod = RoundingMethod.StandardRounding;
        _incrementUltraTextEditor.Enabled = true;
        _roundAccumulatedTimerRadioButton.Enabled = true;
        _roundEachTimerRadioButton.Enabled = true;
      }
      else if (_roundUpRadioButton.Checked)
      {
        roundingMethod = RoundingMethod.AlwaysRoundUp;
        _incrementUltraTextEditor.Enabled = true;
        _roundAccumulatedTimerRadioButton.Enabled = true;
        _roundEachTimerRadioButton.Enabled = true;
      }

      // The stored key is the enum's integer value. Renumbering RoundingMethod would change what
      // saved preferences mean.
      StoreNewValue(UserPreferenceEntity.EntryRoundingMethodKey, (int)roundingMethod);
    }

    /// <summary>
    /// Handles the Changed event for the timestyle radio buttons
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void TimeStyle_Changed(object sender, EventArgs e)
    {
      // The loading flag is captured now because the handler runs later. By then loading may have
      // ended, and the conversion must still be skipped for values being loaded.
      bool isLoadingPreferences = _loadingPreferences;
      // BeginInvoke defers the work until the radio group has finished changing. This means the
      // Checked values are read after both buttons have updated.
      BeginInvoke((Action)(() => HandleTimeStyleChanged(isLoadingPreferences)));
    }

    /// <summary>
    /// Handles the timestyle changed event.
    /// </summary>
    /// <param name="loadingPreferences">if set to <c>true</c> then we are loading the preferences.</param>
    private void HandleTimeStyleChanged(bool loadingPreferences)
    {
      TimeStyle timeStyle = TimeStyle.Hours;
      if (_hoursRadioButton.Checked)
      {
        timeStyle = TimeStyle.Hours;
        // The increment is converted only after a user change. During loading the saved text is
        // already in the right unit.
        if (loadingPreferences == false && _incrementUltraTextEditor.TextLength > 0)
        {
          decimal increment;
          if (Formatter.TryParseDecimalNumber(_incrementUltraTextEditor.Text, _provider, out increment))
          {
            // Minutes are turned into hours and rounded to 2 places. For example, 15 becomes 0.25
            // and 10 becomes 0.1666…, which rounds to 0.17.
            increment = increment / 60;
            increment = Math.Round(increment, 2, MidpointRounding.AwayFromZero);
            // The hours text is formatted to the column's Scale. The value was already rounded to
            // 2 places.
            _incrementUltraTextEditor.Text = Formatter.FormatNumber(increment, _provider, UserPreferenceEntity.EntryRoundingIncrement.Scale);
          }
          else
          {
            MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_RoundingIncrementMustBeNumberErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }
      else if (_minutesRadioButton.Checked)
      {
        timeStyle = TimeStyle.Minutes;
        if (loadingPreferences == false && _incrementUltraTextEditor.TextLength > 0)
        {
          decimal increment;
          if (Formatter.TryParseDecimalNumber(_incrementUltraTextEditor.Text, _provider, out increment))
          {
            // Hours are turned into whole minutes. For example, 0.25 becomes 15, and 0.17 becomes
            // 10.2, shown as 10 with no decimals. Switching back and forth can therefore change
            // the value.
            increment = increment * 60;
            _incrementUltraTextEditor.Text = Formatter.FormatNumber(increment, _provider, 0);
          }
          else
          {
            MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_RoundingIncrementMustBeNumberErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
        }
      }

      StoreNewValue(UserPreferenceEntity.EntryTimeStyleKey, (int)timeStyle);
      // The label is updated after the new style is stored, so it shows the current unit.
      UpdateHourMinuteLabel();
    }

    /// <summary>
    /// Implied decimal.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ImpliedDecimal_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.EntryImpliedDecimal, _impliedDecimalUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Display already billed.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void DisplayBilled_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.EntryDisplayBilled, _displayBilledUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Display hash totals.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void DisplayHash_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.EntryDisplayHashTotals, _displayHashUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Handles the Changed event for the billing rounding method radio buttons
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void BillingRoundingMethod_Changed(object sender, EventArgs e)
    {
      TelveTro.PracticeSchema.Enumerations.RoundingMethod roundingMethod = RoundingMethod.NoRounding;
      if (_billingNoRoundingRadioButton.Checked)
      {
        roundingMethod = RoundingMethod.NoRounding;
        _billingRoundingUltraTextEditor.Enabled = false;
      }
      else if (_billingStandardRoundingRadioButton.Checked)
      {
        roundingMethod = RoundingMethod.StandardRounding;
        _billingRoundingUltraTextEditor.Enabled = true;
      }
      else if (_billingRoundUpRadioButton.Checked)
      {
        roundingMethod = RoundingMethod.AlwaysRoundUp;
        _billingRoundingUltraTextEditor.Enabled = true;
      }

      StoreNewValue(UserPreferenceEntity.BillingStandardRoundingMethodKey, (int)roundingMethod);
    }

    /// <summary>
    /// Handles the Validating event for the billing rounding editor
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
    private void BillingRoundingUltraTextEditor_Validating(object sender, CancelEventArgs e)
    {
      try
      {
        decimal value = Formatter.ParseDecimalCurrency(_billingRoundingUltraTextEditor.Text, _provider);
        // Billing increments under one are rejected. Cancelling keeps focus in the editor until a
        // valid value is entered.
        if (value < decimal.One)
        {
          e.Cancel = true;
          MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_RoundingIncrementMustBeGreaterThanOneErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
          // The value is formatted with 0 decimals and then parsed again, so the stored value
          // equals the whole number shown. For example, 2.6 shows as 3 and is stored as 3.
          _billingRoundingUltraTextEditor.Text = Formatter.FormatNumber(value, _provider, 0);
          value = Formatter.ParseDecimalCurrency(_billingRoundingUltraTextEditor.Text, _provider);
          StoreNewValue(UserPreferenceEntity.BillingStandardRoundingIncrement, value);
          UpdateBillingDollarsLabel();
        }
      }
      catch
      {
        e.Cancel = true;
        MessageBox.Show(FindForm(), SetupStrings.UserPreferencesSetupControl_RoundingIncrementMustBeNumberErrorPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Updates the billing dollars label
    /// </summary>
    private void UpdateBillingDollarsLabel()
    {
      decimal value;
      // The label is left unchanged when the text does not parse.
      if (Formatter.TryParseDecimalCurrency(_billingRoundingUltraTextEditor.Text, _provider, out value))
      {
        _billingDollarsLabel.Text = Pluralizer.Pluralize(SetupStrings.ResourceManager, value, "UserPreferencesSetupControl_dollarslabelText", Formatter.CurrentUICulture);
      }
    }

    /// <summary>
    /// Prompt to apply credits in detail billing.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void PromptToApplyCreditsInDetailBilling_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingPromptToApplyOpenCredits, _promptToApplyCreditsInDetailBilling.Checked);
    }

    /// <summary>
    /// Auto apply open credits.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void AutoApplyOpenCredits_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingAutoApplyOpenCredits, _autoApplyOpenCredits.Checked);
    }

    /// <summary>
    /// Show work in process.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowWipUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingShowWipDuringSelection, _showWipUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Show client.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowClientUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      // The preference stores Hide, so the Show checkbox value is inverted. The same applies to
      // the other Show handlers below.
      StoreNewValue(UserPreferenceEntity.BillingGalsaVelscriptionHide, !_showClientUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Show staff.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowStaffUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingStaffDescriptionHide, !_showStaffUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Show engagement.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowEngagementUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingEngagementDescriptionHide, !_showEngagementUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Show project.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowProjectUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingProjectDescriptionHide, !_showProjectUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Show activity.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowActivityUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingActivityDescriptionHide, !_showActivityUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Show comment.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowCommentUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingCommentHide, !_showCommentUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Show biller note.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ShowBillerNoteUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingBillerNoteHide, !_showBillerNoteUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Implied decimal on amounts.
    /// </summary>
    /// <param name="sender">Send of the message.</param>
    /// <param name="e">Event arguments.</param>
    private void ImpliedDecimalOnAmountsUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
    {
      StoreNewValue(UserPreferenceEntity.BillingImpliedDecimal, _impliedDecimalOnAmountsUltraCheckEditor.Checked);
    }

    /// <summary>
    /// Billed by drop down list_ initialize layout.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
    private void BillByDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      this.InitializeLayoutForSingleColumnDropDown(e.Layout, "description");
    }

    /// <summary>
    /// Handles the ValueChanged event of the _billByDropDownList control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void BillByDropDownList_ValueChanged(object sender, EventArgs e)
    {
      // The drop-down Value is stored as given and may be null when nothing is selected.
      StoreNewValue(UserPreferenceEntity.BillingBillingMethodKey, _billByDropDownList.Value);
    }

    /// <summary>
    /// Default Invoice Date drop down list_ initialize layout.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
    private void BillingDefaultInvoiceDateDropDownList_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      this.InitializeLayoutForSingleColumnDropDown(e.Layout, "description");
    }

    #endregion

    #endregion
  }
}
