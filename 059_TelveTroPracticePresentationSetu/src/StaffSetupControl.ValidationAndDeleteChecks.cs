/*
 * Handles the staff editor's validation events. Changing status to Inactive while the staff member
 * still has active benefits asks the user to confirm: Yes deactivates the benefits through the
 * facade, and No restores the previous status. Changing the hire date or staff type regenerates
 * benefit entries and recomputes balances. The fields _lastStatus, _lastHired and _lastType hold
 * the last value handled, so each handler acts only on a real change. Deletion stops when the
 * staff item has historical data, and both access grids cancel deletion of the untouched template
 * add row before prompting.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using Infragistics.Win.UltraWinTree;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.Office;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Presentation;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using TelveTro.Common.Portlets;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Presentation.Setup.DeleteDetails;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup
{
  /// <summary>
  /// Summary description for StaffSetupControl.
  /// </summary>
  public partial class StaffSetupControl : DoubleSetupControlWithCachedList, TelveTro.Common.Glossary.ITranslator, ISetupScreenControl
  {
    #region Validation

    #region private void StatusDropDownList_Validating(object sender, CancelEventArgs e)

    private void StatusDropDownList_Validating(object sender, CancelEventArgs e)
    {
      if (_statusDropDownList.ReadOnly)
      {
        return;
      }

      // Only an integer status that differs from the last one handled goes further; a null or
      // non-int value leaves _lastStatus unchanged.
      if (_statusDropDownList.Value is int && !_statusDropDownList.Value.Equals(_lastStatus))
      {
        GlossaryTerms localizedLabels = GlossaryTerms.Instance;

        object key = CurrentStaffDataRowView["staff_KEY"];
        // The prompt appears only when switching to Inactive while the staff key still has active
        // benefits; with no facade, the change is accepted without asking.
        if (_statusDropDownList.Value.Equals((int)StaffStatus.Inactive) &&
             _staffSetupFacade != null &&
             StaffBenefit.HasActiveByStaffKey(_staffSetupFacade, key))
        {
          string prompt = StringFormatter.Format(
            SetupStrings.StaffSetupControl_StaffInactivateConfirmationPrompt,
             _idEnhancedUltraTextEditor.Text,
             localizedLabels.GetGlossaryTerm(CustomTerm.Staff).Singular.ToLower(Formatter.CurrentCulture),
             localizedLabels.GetGlossaryTerm(CustomTerm.Benefit).Plural.ToLower(Formatter.CurrentCulture));

          DialogResult dialogResult =
            MessageBox.Show(this.FindForm(),
                            prompt,
                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button1);

          if (dialogResult == DialogResult.Yes)
          {
            _staffSetupFacade.MakeInactiveByStaffKey(key);
          }
          else
          {
            // On No, the status is rolled back so the benefits stay active: a newly added row
            // takes the column's default value, and an existing row takes its original stored
            // status.
            object value;
            if (CurrentStaffDataRowView.Row.RowState == DataRowState.Added)
            {
              value = StaffEntity.StaffStatusKeyColumnDescriptor.DefaultValue;
            }
            else
            {
              value = CurrentStaffDataRowView.Row["staff_status_KEY", DataRowVersion.Original];
            }
            _statusDropDownList.Value = value;
          }
        }

        // This is recorded after any rollback, so the restored value becomes the baseline and
        // validating it again does not show the prompt again.
        _lastStatus = _statusDropDownList.Value;
      }
    }

    #endregion

    private void _hiredDropDownCalendar_Validated(object sender, EventArgs e)
    {
      if (!_hiredDropDownCalendar.ReadOnly && _hiredDropDownCalendar.Value != _lastHired)
      {
        // The second argument is true when no hire date was handled before, that is, when
        // _lastHired does not hold a DateTime.
        _staffSetupFacade.GenerateStaffBenefitEntriesByMonth(CurrentStaffDataRowView.Row, !(_lastHired is DateTime));
        _lastHired = _hiredDropDownCalendar.Value;
        // Balances are recomputed only after the entries have been regenerated from the new date.
        _staffSetupFacade.UpdateBenefitBalances();
      }
    }

    private void _typeDropDownList_Validated(object sender, EventArgs e)
    {
      if (!_typeDropDownList.ReadOnly && _typeDropDownList.Value != _lastType)
      {
        // The second argument is true when no staff type was handled before, that is, when
        // _lastType does not hold an int.
        _staffSetupFacade.GenerateStaffBenefitEntriesByStaffLevel(CurrentStaffDataRowView.Row, !(_lastType is int));
        _lastType = _typeDropDownList.Value;
        _staffSetupFacade.UpdateBenefitBalances();
      }
    }

    private void editMultipleLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      using (EditMultipleStaffForm f = new EditMultipleStaffForm())
      {
        EditMultipleStaffPresenter p = new EditMultipleStaffPresenter();
        p.EditMultipleStaffScreen = f.EditMultipleStaffScreen;
        DialogResult dr = f.ShowDialog(ParentForm);
        if (dr == DialogResult.OK)
        {
          // The list is reloaded only when the dialog closes with OK, because several staff
          // records may have been edited there.
          RefreshData();
        }
      }
    }
    #endregion

    #region OnBeforeDelete override
    protected override bool OnBeforeDelete()
    {
      // The result is read as permission to go on: false stops the delete before the base class's
      // own checks run, and the prompt delegate supplies the failure message.
      bool doesNotHaveHistoricalData = DeleteDetails.HistoricalDataExtension.CheckIfItemHasHistoricalData(this,
        "Staff",
        _staffBindingManager,
        "staff_KEY",
        OnGetDeleteFailurePrompt);

      if (!doesNotHaveHistoricalData)
      {
        return false;
      }

      return base.OnBeforeDelete();
    }

    #endregion

    #region ISetupScreenControl Members


    System.Drawing.Size ISetupScreenControl.Size
    {
      get
      {
        return Size;
      }
      set
      {
        Size = value;
      }
    }

    #endregion

    private void _billingRatesAccessGrid_Error(object sender, ErrorEventArgs e)
    {
      // Cancelling the error event suppresses the grid's default error display for the billing
      // rates grid.
      e.Cancel = true;
    }

    private void _areaRatingAccessGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
    {
      // Only the first row is inspected; if it is the untouched template add row, the delete is
      // cancelled without prompting.
      if (e.Rows[0].IsUnmodifiedTemplateAddRow)
      {
        e.Cancel = true;
        return;
      }

      // Otherwise the grid's confirmation prompt decides whether the rows are removed.
      _areaRatingAccessGrid.PromptForRowsDeletion(sender, e);
    }

    private void _billingRatesAccessGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
    {
      if (e.Rows[0].IsUnmodifiedTemplateAddRow)
      {
        e.Cancel = true;
        return;
      }

      _billingRatesAccessGrid.PromptForRowsDeletion(sender, e);
    }
  }
}
