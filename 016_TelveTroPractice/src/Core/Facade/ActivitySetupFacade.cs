/*
 * Holds and edits one activity together with its accruable benefit chain: Benefit,
 * Accruable_Benefit, and allowance rows by month and by staff level. Custom fields are handed to a
 * CustomFieldSetupFacade that shares this DataSet. The constructor only shapes the schema.
 * OnInitialize assigns DataService, adds relations and hooks dirty tracking, so it must run before
 * Load, Validate or the instance CreateAccruableBenefit. Load pauses dirty tracking, queries all
 * five tables in one call, discards local rows the server no longer has, and merges.
 * CreateAccruableBenefit adds a default benefit chain for a new activity. Delete removes the
 * activity's benefit rows before the activity itself.
 */
using System;
using System.Data;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Core.Facade
{
  public class ActivitySetupFacade : SetupFacade
  {
    private readonly ActivityEntity _activityEntity = ActivityEntity.Instance;
    private readonly DataTable _activityTable;
    private readonly CustomFieldSetupFacade _customFieldSetupFacade;
    private bool _isDisposed;

    public ActivitySetupFacade()
    {
      // Add the Activity, Benefit, Accruable_Benefit, and Accruable_Benefit_Allowance_By_Month schemas
      _activityEntity.FillSchema(this);
      BenefitEntity.Instance.FillSchema(this);
      AccruableBenefitEntity.Instance.FillSchema(this);
      AccruableBenefitAllowanceByMonthEntity.Instance.FillSchema(this);
      AccruableBenefitAllowanceByStaffLevelEntity.Instance.FillSchema(this);

      // The key column is relaxed to allow DBNull because the staff-level allowance rows are
      // filled from a left join that can leave it empty.
      var accruableBenefitAllowanceByStaffLevelTable = Tables["Accruable_Benefit_Allowance_By_Staff_Level"];

      // make the StaffLevel_KEY column in the Accruable_Benefit_Allowance_By_Staff_Level schema be nullable
      accruableBenefitAllowanceByStaffLevelTable.Columns[AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey].AllowDBNull = true;

      // This column receives StaffLevel's description from the left join in Load; without it,
      // DropAllBut would drop that field before the merge.
      accruableBenefitAllowanceByStaffLevelTable.Columns.Add(StaffLevelEntity.Description, typeof(string));

      // The custom-field helper works on this DataSet and reuses its dirty handlers, so
      // custom-field edits mark the activity dirty too.
      _customFieldSetupFacade = new CustomFieldSetupFacade(this, "Activity", ColumnChangedDirty, RowChangedDirty);

      // Cached only after FillSchema has created the Activity table.
      _activityTable = Tables[_activityEntity.TableName];
    }

    protected override void OnInitialize()
    {
      DataService = ServiceManager.CurrentDataService;

      EntityTools.AddRelations(DataService, this);
      // Links each activity to its custom values through the Custom_Value row key.
      DataSetTools.AddRelation(this, "Activity", ActivityEntity.ActivityKey, "Custom_Value", CustomValueEntity.RowKey);

      // Activity edits go through a handler that honours IsDirtySuspended. The other tables use
      // the shared ColumnChangedDirty and RowChangedDirty handlers.
      _activityTable.ColumnChanged += ActivityTable_ColumnChanged;

      Tables["Benefit"].ColumnChanged += ColumnChangedDirty;
      Tables["Accruable_Benefit_Allowance_By_Month"].ColumnChanged += ColumnChangedDirty;
      Tables["Accruable_Benefit_Allowance_By_Staff_Level"].ColumnChanged += ColumnChangedDirty;

      Tables["Benefit"].RowChanged += RowChangedDirty;
      Tables["Accruable_Benefit_Allowance_By_Month"].RowChanged += RowChangedDirty;
      Tables["Accruable_Benefit_Allowance_By_Staff_Level"].RowChanged += RowChangedDirty;
      // Deletions are tracked only for the two allowance tables.
      Tables["Accruable_Benefit_Allowance_By_Month"].RowDeleted += RowChangedDirty;
      Tables["Accruable_Benefit_Allowance_By_Staff_Level"].RowDeleted += RowChangedDirty;

      _customFieldSetupFacade.Initialize();

      base.OnInitialize();
    }

    protected override void Dispose(bool disposing)
    {
      // Guards against repeated disposal of the custom-field helper.
      if (_isDisposed)
      {
        return;
      }

      if (disposing)
      {
        _customFieldSetupFacade.Dispose();
      }

      base.Dispose(disposing);

      _isDisposed = true;
    }

    public DataTable ActivityTable
    {
      get
      {
        return _activityTable;
      }
    }

    public void Load(int primaryKey)
    {
      // Suspending dirty tracking keeps merge-driven changes from marking the setup dirty. It also
      // stops the instance CreateAccruableBenefit while loading.
      IsDirtySuspended = true;

      // A subquery of the benefit keys belonging to this activity's accruable benefits. It
      // restricts the Benefit query and both allowance queries.
      var benefitKeyExpression =
              Fields.BenefitKey.In(
                  Entities.AccruableBenefit
                    .Restrict(Fields.ActivityKey == primaryKey)
                    .DropAllBut(Fields.BenefitKey));

      var existingBenefitTable = Tables["Accruable_Benefit"];

      // Each query keeps only the columns of the matching local table, so the fetched DataSet has
      // the same shape for Merge.
      var dataSet = DataService.QueryTables(new[]
      {
        new TableQuery(ActivityTable.TableName, 
          Entities.Activity
            .Restrict(Fields.ActivityKey == primaryKey)
            .DropAllBut(FieldReference.FromDataTable(ActivityTable))),

        new TableQuery("Accruable_Benefit", 
          Entities.AccruableBenefit
            .Restrict(Fields.ActivityKey == primaryKey)
            .DropAllBut(FieldReference.FromDataTable(existingBenefitTable))),

        new TableQuery("Benefit",
          Entities.Benefit
            .Restrict(benefitKeyExpression)
            .DropAllBut(FieldReference.FromDataTable(Tables["Benefit"]))),

        new TableQuery("Accruable_Benefit_Allowance_By_Month",
          Entities.AccruableBenefitAllowanceByMonth
            .Restrict(benefitKeyExpression)
            .DropAllBut(FieldReference.FromDataTable(Tables["Accruable_Benefit_Allowance_By_Month"]))),

        new TableQuery("Accruable_Benefit_Allowance_By_Staff_Level",
          Entities.AccruableBenefitAllowanceByStaffLevel
            .Restrict(benefitKeyExpression)
            .LeftJoin(
              Entities.StaffLevel.DropAllBut(Fields.StaffLevelKey, Fields.Description), 
              Fields.StaffLevelKey)
            .DropAllBut(FieldReference.FromDataTable(Tables["Accruable_Benefit_Allowance_By_Staff_Level"])))

      });


      var benefitTable = dataSet.Tables["Benefit"];

      // When the server returned benefits, local allowance rows absent from the fetched tables are
      // removed per benefit. Merge does not delete rows on its own.
      if (benefitTable.Rows.Count > 0)
      {
        foreach (DataRow benefitRow in benefitTable.Rows)
        {
          var benefitKey = benefitRow[BenefitEntity.BenefitKey];

          RemoveDeletedRows(Tables["Accruable_Benefit_Allowance_By_Month"],
            dataSet.Tables["Accruable_Benefit_Allowance_By_Month"],
            AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey,
            string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AccruableBenefitAllowanceByMonthEntity.BenefitKey, benefitKey));

          RemoveDeletedRows(Tables["Accruable_Benefit_Allowance_By_Staff_Level"],
            dataSet.Tables["Accruable_Benefit_Allowance_By_Staff_Level"],
            AccruableBenefitAllowanceByStaffLevelEntity.AccruableBenefitAllowanceByStaffLevelKey,
            string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AccruableBenefitAllowanceByStaffLevelEntity.BenefitKey, benefitKey));
        }
      }
      else
      {
        // When no benefits came back, the activity's locally held benefits are deleted instead,
        // using the pre-load Accruable_Benefit table.
        RemoveDeletedRows(primaryKey, existingBenefitTable);
      }

      Merge(dataSet);

      // Custom fields are loaded after the merge so they attach to the merged activity row.
      _customFieldSetupFacade.Load(primaryKey);

      IsDirtySuspended = false;
    }

    public void CreateAccruableBenefit(DataRow activityRow)
    {
      // Skipped while Load is running, so a merge cannot add default benefits.
      if (IsDirtySuspended)
      {
        return;
      }

      CreateAccruableBenefit(DataService, this, activityRow);
    }

    public static void CreateAccruableBenefit(
      [NotNull] ICommonDataService dataService, 
      [NotNull] DataSet dataSet, 
      [NotNull] DataRow activityRow)
    {
      // Create a Benefit record
      var benefitTable = dataSet.Tables["Benefit"];
      var benefitRow = benefitTable.NewRow();
      // The newly allocated key is reused below as both the accruable benefit's own key and its
      // BenefitKey, tying the two rows one-to-one.
      var benefitKey = dataService.AllocateUniqueIdentifier(BenefitEntity.Instance);
      benefitRow[BenefitEntity.BenefitKey] = benefitKey;
      benefitRow[BenefitEntity.BenefitTypeKey] = (int)BenefitType.Accruable;
      // True only when the activity's status cell holds the boxed Active int. DBNull or any other
      // status gives an inactive benefit.
      benefitRow[BenefitEntity.Active] = ((int)ActivityStatus.Active).Equals(activityRow[ActivityEntity.ActivityStatusKey]);
      benefitRow[BenefitEntity.MaximumCarryover] = 40.00m;
      benefitTable.Rows.Add(benefitRow);

      // Create an AccruableBenefit record
      var accruableBenefitTable = dataSet.Tables["Accruable_Benefit"];
      var accruableBenefitRow = accruableBenefitTable.NewRow();
      var activityKey = activityRow[ActivityEntity.ActivityKey];
      accruableBenefitRow[AccruableBenefitEntity.AccruableBenefitKey] = benefitKey;
      accruableBenefitRow[AccruableBenefitEntity.ActivityKey] = activityKey;
      accruableBenefitRow[AccruableBenefitEntity.BenefitKey] = benefitKey;
      accruableBenefitTable.Rows.Add(accruableBenefitRow);

      // Create an AccruableBenefitAllowanceByMonth record
      var accruableBenefitAllowanceTable = dataSet.Tables["Accruable_Benefit_Allowance_By_Month"];
      var accruableBenefitAllowanceRow = accruableBenefitAllowanceTable.NewRow();
      var allowanceKey = dataService.AllocateUniqueIdentifier(AccruableBenefitAllowanceByMonthEntity.Instance);
      accruableBenefitAllowanceRow[AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey] = allowanceKey;
      accruableBenefitAllowanceRow[AccruableBenefitAllowanceByMonthEntity.BenefitKey] = benefitKey;
      // A single band from month 0 to int.MaxValue covers every month with an 80.00 allowance. No
      // staff-level allowance row is created.
      accruableBenefitAllowanceRow[AccruableBenefitAllowanceByMonthEntity.FromMonth] = 0;
      accruableBenefitAllowanceRow[AccruableBenefitAllowanceByMonthEntity.ToMonth] = int.MaxValue;
      accruableBenefitAllowanceRow[AccruableBenefitAllowanceByMonthEntity.Allowance] = 80.00m;
      accruableBenefitAllowanceTable.Rows.Add(accruableBenefitAllowanceRow);
    }

    public void ClearData()
    {
      // Constraints are off while the related tables are cleared one by one, so no intermediate
      // state trips a relation, then they are restored.
      EnforceConstraints = false;

      ActivityTable.Clear();
      Tables["Benefit"].Clear();
      Tables["Accruable_Benefit"].Clear();
      Tables["Accruable_Benefit_Allowance_By_Month"].Clear();
      Tables["Accruable_Benefit_Allowance_By_Staff_Level"].Clear();
      _customFieldSetupFacade.ClearData();

      EnforceConstraints = true;
    }

    public bool Delete(int primaryKey)
    {
      // Builds a filter of the form ActivityKey = key, with the key formatted for DataSet
      // expressions.
      var filter = new StringBuilder(AccruableBenefitEntity.ActivityKey).Append(" = ").Append(DataSetExpressionFormatter.FormatItem(primaryKey));
      var accruableBenefitRows = Tables["Accruable_Benefit"].Select(filter.ToString());
      foreach (DataRow accruableBenefitRow in accruableBenefitRows)
      {
        // Rows.Find needs a primary key on Benefit. It returns null for benefits not loaded here,
        // and those are skipped.
        var benefitRow = Tables["Benefit"].Rows.Find(accruableBenefitRow[AccruableBenefitEntity.BenefitKey]);
        if (benefitRow != null)
        {
          benefitRow.Delete();
        }
      }

      // The benefit rows are marked deleted first, then the base class deletes the activity row
      // itself.
      return Delete(_activityEntity, primaryKey);
    }

    private void ActivityTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
    {
      if (IsDirtySuspended)
      {
        return;
      }

      // Marks the setup dirty, then raises the change notification.
      SetDirty(true);
      OnIsDirtyChanged(EventArgs.Empty);
    }

    public override bool Validate(DataSet dataSet)
    {
      var activityModule = new Activity(dataSet, DataService);
      var valid = activityModule.DataValidation();

      // The non-short-circuit &= still runs custom-field validation after the activity check
      // fails, so both sets of errors are produced.
      valid &= _customFieldSetupFacade.Validate(dataSet);

      return valid;
    }

    public bool UsedBySheetEntry(int primaryKey)
    {
      const string sheetEntry = "Sheet_Entry";
      var activity = new Activity(this, DataService);
      // Only Sheet_Entry is checked for references to the activity.
      return activity.InUse(primaryKey, new[] { sheetEntry });
    }

    /// <summary>
    /// Deletes local Benefit rows linked to this activity through the given Accruable_Benefit
    /// table, and commits those deletions locally.
    /// </summary>
    private void RemoveDeletedRows(int primaryKey, DataTable originalAccruableBenefitTable)
    {
      var formatter = new DataSetExpressionFormatter();
      var filter = string.Format(formatter, "{0:@} = {1}", AccruableBenefitEntity.ActivityKey, primaryKey);
      var benefits = originalAccruableBenefitTable.Select(filter);

      foreach (var benefit in benefits)
      {
        var table = Tables["Benefit"];

        var f = string.Format(formatter, "{0:@} = {1}", 
          BenefitEntity.BenefitKey, 
          benefit[AccruableBenefitEntity.BenefitKey]);

        var benefitRows = table.Select(f);

        // No loaded Benefit row for this key, so there is nothing to delete or commit.
        if (benefitRows.Length == 0)
        {
          continue;
        }

        foreach (var benefitRow in benefitRows)
        {
          benefitRow.Delete();
        }

        // AcceptChanges finalises rows marked deleted in all four tables, so they drop out of the
        // DataSet and no longer count as pending changes.
        Tables["Accruable_Benefit"].AcceptChanges();
        Tables["Accruable_Benefit_Allowance_By_Month"].AcceptChanges();
        Tables["Accruable_Benefit_Allowance_By_Staff_Level"].AcceptChanges();
        table.AcceptChanges();
      }
    }

  }
}
