/*
 * Loads one staff member's sheet entries and timers into an in-memory DataSet, finds the entry
 * whose timer started most recently, and computes elapsed times for display. Initialize must run
 * before anything else: it builds the sheet entry and timer schemas, adds a timer start column to
 * the sheet entry table, and binds an adapter to a cloned working set. LoadSheetEntries fills that
 * working set, can clear DataSource, then merges the rows in and empties the working set.
 * GetSheetEntry and UpdateClientKey bypass the adapter and merge rows straight from DataService
 * queries. When the base update fails, Update shows the first row error in a message box.
 */
using System;
using System.Data;
using System.Resources;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.WebService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;


namespace TelveTro.Practice.Core.Facade
{
   public class TimerPopupFacade : NonSetupFacadeBase
   {
      #region Private Members

      /// <summary>
      /// Cached by Initialize. Rows.Find on this table needs a primary key on it.
      /// </summary>
      private DataTable _sheetEntryTable;
      private DataTable _timerTable;

      private ICommonDataService _commonDataService;
      private ICommonDataAdapter _commonDataAdapter;

      /// <summary>
      /// Working set that shares DataSource's schema and adds the timer relations. The adapter
      /// fills it, and it is emptied after every merge into DataSource.
      /// </summary>
      private DataSet _dataServiceDataSet;

      #endregion

      public void Initialize()
      {
         // Both null checks let a caller supply its own DataSource or DataService before
         // Initialize runs.
         if (DataSource == null)
         {
            DataSource = InvariantCulture.NewDataSet();
         }

         if (DataService == null)
         {
            DataService = ServiceManager.CurrentDataService;
         }

         SheetEntryEntity.Instance.FillSchema(DataSource, false);
         TimerEntity.Instance.FillSchema(DataSource, false);

         _sheetEntryTable = DataSource.Tables[SheetEntryEntity._TableName];
         _timerTable = DataSource.Tables[TimerEntity._TableName];

         DataColumn timerStartUtcColumn = new DataColumn(TimerEntity.TimerStartUtc, typeof (DateTime));
         _sheetEntryTable.Columns.Add(timerStartUtcColumn);  //used for sorting sheet entry rows with latest activated timer.

         //Initialize a new dataset to pass to the data adapter
         _dataServiceDataSet = DataSource.Clone();
         // Clone copies the schema but no rows. The timer relations are added only to this working
         // set, not to DataSource.
         TimerEntity.Instance.AddRelations(_dataServiceDataSet);

         _commonDataService = ServiceManager.CurrentDataService;
         // The adapter fills the working set, with sheet entry as its main table.
         _commonDataAdapter = _commonDataService.CreateDataAdapter(_dataServiceDataSet, SheetEntryEntity._TableName);
      }

      public void Refresh(bool preserveErrors = false)
      {
         // Always reloads from scratch for the signed-in staff member, because refresh is true.
         LoadSheetEntries(ServiceManager.CurrentAuthorization.StaffKey, true, preserveErrors);
      }

      public void LoadSheetEntries(int staffKey, bool refresh, bool preserveErrors)
      {
         // Builds a query similar to the following:
         //
         // SELECT *
         // FROM recorded_event
         // INNER JOIN sheet_entry ON sheet_entry.sheet_entry_KEY = recorded_event.sheet_entry_KEY
         // WHERE recorded_event.staff_KEY = 1 AND (
         //    recorded_event.sheet_entry_KEY IN (
         //       SELECT sheet_entry_KEY FROM timer WHERE elapsed_seconds = 0
         //       UNION
         //       SELECT sheet_entry_KEY FROM sheet_entry WHERE sheet_entry_type_KEY = [4]
         //    )
         // )

         Expression timerOpened =
            Expression.Constant(
               Entities.Timer.Restrict(Fields.ElapsedSeconds == 0).DropAllBut(Fields.SheetEntryKey));

         // Sheet entries of the recorded event type are included whether or not they have an open
         // timer.
         Expression recordedEvent =
            Expression.Constant(
               Entities.SheetEntry.Restrict(Fields.SheetEntryTypeKey == SheetEntryType.RecordedEvent).DropAllBut(Fields.SheetEntryKey));

         // Both conditions must hold: the staff key matches, and the entry either has an open
         // timer or is a recorded event.
         var restrict = Fields.StaffKey == staffKey
                        & Fields.SheetEntryKey.In(timerOpened.Union(recordedEvent));

         _commonDataAdapter.Fill(_dataServiceDataSet, restrict);

         // This runs before the clear below, while DataSource still holds its rows and their
         // errors.
         if (preserveErrors)
         {
            DataSetTools.CopyErrors(DataSource, _dataServiceDataSet);
         }

         if (refresh)
         {
            DataSource.Clear();
            DataSource.Clear();
         }

         // With preserveChanges false, incoming values overwrite rows that share a key.
         // MissingSchemaAction.Ignore drops any incoming tables or columns that DataSource lacks.
         DataSource.Merge(_dataServiceDataSet, false, MissingSchemaAction.Ignore);

         // Emptying the working set stops the next Fill from adding onto rows left from this one.
         _dataServiceDataSet.Clear();
      }

      public bool UpdateClientKey(int staffKey, int timerKey, int clientKey)
      {
         // The result stays false when no loaded entry carries the timer key, and in that case
         // Update is never called.
         bool result = false;

         // Fetches every sheet entry of the staff member that has a timer key. It keeps only the
         // columns that DataSource's sheet entry table already has, so the merge lines up.
         var expression = Entities.SheetEntry.Restrict(
            Expression.And(Expression.IsNotNull(Fields.TimerKey), Fields.StaffKey == staffKey))
            .DropAllBut(FieldReference.FromDataTable(DataSource.Tables[SheetEntryEntity._TableName]));

         DataSource.Merge(DataService.QueryTable(SheetEntryEntity._TableName, expression));

         // Only the first row whose timer key equals timerKey gets its client key changed.
         string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", SheetEntryEntity.TimerKey, timerKey);

         var sheetEntryTable = DataSource.Tables[SheetEntryEntity._TableName];
         DataRow[] rows = sheetEntryTable.Select(filter);

         if (rows.Length > 0)
         {
            DataRow row = rows[0];

            row["client_KEY"] = clientKey;

            // Ends any pending edit on the row before the facade update runs.
            row.EndEdit();

            result = Update();
         }

         return result;
      }

      public DataRow GetSheetEntryWithLatestActivatedTimer()
      {
         // Returns null when no sheet entries are loaded, even if timer rows exist.
         if (_sheetEntryTable.Rows.Count > 0)
         {
            // The empty filter selects all timer rows, newest start first. The matching sheet
            // entry can still be null if it was never loaded.
            DataRow[] rows = _timerTable.Select(string.Empty, StringFormatter.Format("{0} DESC", TimerEntity.TimerStartUtc));

            if (rows.Length >= 1)
            {
               DataRow row = rows[0];

               return _sheetEntryTable.Rows.Find((int)row[TimerEntity.SheetEntryKey]);
            }
         }

         return null;
      }

      public DataRow GetSheetEntry(int sheetEntryKey)
      {
         // Looks in memory first and queries the data service only on a miss. The result stays
         // null if the key exists nowhere.
         DataRow sheetEntryRow = _sheetEntryTable.Rows.Find(sheetEntryKey);

         if (sheetEntryRow == null)
         {
            LoadSheetEntry(sheetEntryKey);

            sheetEntryRow = _sheetEntryTable.Rows.Find(sheetEntryKey);
         }

         return sheetEntryRow;
      }

      private void LoadSheetEntry(int sheetEntryKey)
      {
         var expression = Entities.SheetEntry.Restrict(Fields.SheetEntryKey == sheetEntryKey).DropAllBut(
            FieldReference.FromDataTable(DataSource.Tables[SheetEntryEntity._TableName]));

         DataSource.Merge(DataService.QueryTable(SheetEntryEntity._TableName, expression));
      }

      public override bool Validate(DataSet dataSet)
      {
         DataTable sheetEntryTable = dataSet.Tables[SheetEntryEntity._TableName];

         if (sheetEntryTable != null)
         {
            // CurrentRows leaves out deleted rows, so a deleted row with an unsaved negative key
            // does not fail validation.
            foreach (DataRow row in sheetEntryTable.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
            {
               // A negative key such as -1, a missing staff key, or a missing sheet date rejects
               // the whole set before base validation runs.
               if ((int)row[SheetEntryEntity.SheetEntryKey] < 0 || row.IsNull(SheetEntryEntity.StaffKey) || row.IsNull(SheetEntryEntity.SheetDate))
               {
                  return false;
               }
            }
         }

         return base.Validate(dataSet);
      }

      #region Methods

      public override bool Update()
      {
         bool success = base.Update();
         if (!success)
         {
            // The first row error is passed through the glossary before it is shown.
            string firstError = DataSetTools.GetFirstError(DataSource);

            System.Windows.Forms.MessageBox.Show(
               GlossaryTerms.Instance.Translate(firstError),
               BrandManager.GetProductName(Formatter.CurrentUICulture), 
               System.Windows.Forms.MessageBoxButtons.OK,
               System.Windows.Forms.MessageBoxIcon.Error);
         }

         return success;
      }

      #endregion

      public string CalcElapsedTimeString(DataRow sheetEntryRow, DateTime endTimeUtc, bool currentOnly)
      {
         TimeSpan timeSpan = CalcElapsedTime(sheetEntryRow, endTimeUtc, currentOnly);

         // Calc total hours including days
         var totalHours = checked((24 * timeSpan.Days) + timeSpan.Hours);

         // Rebuilding from hours, minutes and seconds drops any fraction of a second.
         TimeSpan span = new TimeSpan(totalHours, timeSpan.Minutes, timeSpan.Seconds);

         return span.ToString("c", Formatter.CurrentCulture);
      }

      private TimeSpan CalcElapsedTime(DataRow sheetEntryRow, DateTime endTimeUtc, bool currentOnly)
      {
         // Added or Detached rows return zero without reading the timer table.
         if (sheetEntryRow.RowState == DataRowState.Added || sheetEntryRow.RowState == DataRowState.Detached)
         {
            return TimeSpan.Zero;
         }

         if (_timerTable == null)
         {
            throw new Exception("Could not find the Timer table.");
         }

         // A timer with ElapsedSeconds of 0 counts as open. Sorting by timer key ascending makes
         // rows[0] the open timer with the lowest key.
         string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = 0", TimerEntity.SheetEntryKey, (int)sheetEntryRow[SheetEntryEntity.SheetEntryKey], TimerEntity.ElapsedSeconds);

         var sortBy = StringFormatter.Format("{0} ASC", TimerEntity.TimerKey);

         DataRow[] rows = _timerTable.Select(filter, sortBy);

         // Example: with currentOnly, an open timer started at 10:00 and an end time of 10:30 give
         // 30 minutes. Stored totals are ignored here.
         if (rows.Length >= 1 && currentOnly)
         {
            return new TimeSpan(checked(endTimeUtc.Ticks - ((DateTime)rows[0][TimerEntity.TimerStartUtc]).Ticks));
         }
         else
         {
            var filter2nd = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TimerEntity.SheetEntryKey, (int)sheetEntryRow[SheetEntryEntity.SheetEntryKey]);

            // SUM over no matching rows returns DBNull, which yields zero.
            object elapsedTicksObject = _timerTable.Compute(StringFormatter.Format("SUM({0})", TimerEntity.ElapsedSeconds), filter2nd);

            if (elapsedTicksObject == DBNull.Value)
            {
               return TimeSpan.Zero;
            }

            checked
            {
               // Seconds become ticks at 10,000,000 per second, so 90 seconds is 900,000,000
               // ticks. An overflow throws.
               long elapsedTicks = Convert.ToInt64(elapsedTicksObject, Formatter.CurrentCulture) * 10000000;

               // With a timer key set, the running span of the first open timer is added to the
               // stored total; with none open only the stored total is returned.
               if (!sheetEntryRow.IsNull(SheetEntryEntity.TimerKey))
               {
                  if (rows.Length >= 1)
                  {
                     DataRow partialTimerRow = rows[0];

                     // Example: a stored 600 seconds plus an open timer that started 5 minutes
                     // before endTimeUtc gives 15 minutes.
                     return
                        new TimeSpan(elapsedTicks +
                                     (endTimeUtc.Ticks - ((DateTime)partialTimerRow[TimerEntity.TimerStartUtc]).Ticks));
                  }

                  return new TimeSpan(elapsedTicks);
               }

               // When the entry has no timer key, open timers are ignored and only the stored
               // total is returned.
               return new TimeSpan(elapsedTicks);
            }
         }
      }
      
   }
}
