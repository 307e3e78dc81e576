namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
  using System.Data;
  using TelveTro.Common;
  using TelveTro.Common.DataService;
  using TelveTro.Common.Model;
  using TelveTro.Practice.TimeAndExpenseEntry.Models;
  using TelveTro.PracticeSchema;
  using TelveTro.PracticeSchema.Enumerations;

  /// <summary>
  /// Presenter that limits the shared time and expense view to expense entries.
  /// </summary>
  public class ExpenseEntryPresenter : TimeAndExpenseBasePresenter
  {
      /// <summary>
      /// Initializes the view and shows the amount cell.
      /// </summary>
      public override void InitializeView()
      {
        base.InitializeView();
        TimeAndExpenseEntryView.AmountCellVisible = true;
      }

      /// <summary>
      /// Manipulate the data before showing it to the user on the screen.
      /// </summary>
      /// <param name="dataRowView"></param>
      public override void InitializeDataRow(DataRow dataRowView)
      {
        base.InitializeDataRow(dataRowView);
        // The activity list is filtered to expense activities each time a row is shown.
        TimeAndExpenseEntryView.ActivityMethodFilter = ActivityMethod.Expense;
      }

      /// <summary>
      /// Loads the sheet entry data for the current controller.
      /// </summary>
      /// <param name="sheetEntryData"></param>
      public override void LoadSheetEntryData(DataSet sheetEntryData)
      {
        // Nothing is loaded until both a sheet date and a staff key are selected.
        if (SelectedSheetDate != null)
        {
          if (SelectedStaffKey != null)
          {
            base.LoadSheetEntryData(sheetEntryData, ActivityMethod.Expense, null);
          }
        }
      }

      /// <summary>
      /// Defines which activity method this presenter handles.
      /// </summary>
      protected override ActivityMethod? Activity
      {
        get
        {
          return ActivityMethod.Expense;
        }
      }

      /// <summary>
      /// Sets the default values of a new sheet entry.
      /// </summary>
      /// <param name="dataRowView"></param>
      public override void SetDefaultValues(DataRowView dataRowView)
      {
        base.SetDefaultValues(dataRowView);

        TimeEntry_SheetEntryModel sheetEntryModel = GetSheetEntryModel(dataRowView.Row);
        // An activity that is not an expense is cleared, so a new row never keeps a time activity
        // from the defaults.
        if (sheetEntryModel.ActivityView != null && sheetEntryModel.ActivityView.ActivityMethodKEY != (int)ActivityMethod.Expense)
        {
          sheetEntryModel.ActivityKEY = null;
        }
        // Staff and date come from the current selection, so the new entry lands on the shown
        // sheet.
        sheetEntryModel.StaffKEY = SelectedStaffKey;
        sheetEntryModel.SheetDate = SelectedSheetDate;
      }
  }
}
