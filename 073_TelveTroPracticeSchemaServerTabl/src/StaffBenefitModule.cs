/*
 * Server table module for staff benefits. It saves added and modified rows one at a time and
 * schedules benefit entry generation when a row's Active value turns on or changes. Two static
 * helpers queue integrity tests that build missing staff benefit rows, for one benefit or for one
 * staff, into a fresh empty data set. When any rows result, they register a triggered action on
 * that set, which copies its first error, prefixed by a localized message, onto the caller's data
 * set.
 */
#region

using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules;

[UsedImplicitly]
internal class StaffBenefitModule : ServerTableModuleBase
{
    public StaffBenefitModule(DataSet data, ServerTableModuleContext context) : base(new StaffBenefit(data, context.DataService), context) { }

    public static void CreateMissingStaffBenefitsByBenefitKey(ServerTableModuleContext context, DataSet dataSet, int benefitKey)
    {
        context.AddIntegrityConstraintTest(() =>
        {
            DataSet changesDataSet = StaffBenefitEntity.Instance.GetEmpty();
            StaffBenefit.CreateMissingStaffBenefitsByBenefitKey(context.DataService, changesDataSet, benefitKey);
            if (changesDataSet.Tables[0].Rows.Count > 0)
            {
                Action<DataSet> triggeredAction = changesDataSet => TriggeredProcessErrorsAction(changesDataSet, StringFormatter.Format(ServerStrings.StaffBenefitEntryModule_CreateStaffBenefitError(context.DataService.LanguageProvider.Language), "<Staff>", "<Benefit>"), dataSet);
                // The action is called with a data set from the context, and its lambda parameter,
                // not the captured local, is what gets checked for errors.
                context.AddTriggeredAction(changesDataSet, triggeredAction);
            }
        });
    }

    public static void CreateMissingStaffBenefitsByStaffKey(ServerTableModuleContext context, DataSet dataSet, int staffKey)
    {
        context.AddIntegrityConstraintTest(() =>
        {
            DataSet changesDataSet = StaffBenefitEntity.Instance.GetEmpty();
            StaffBenefit.CreateMissingStaffBenefitsByStaffKey(context.DataService, changesDataSet, staffKey);
            if (changesDataSet.Tables[0].Rows.Count > 0)
            {
                Action<DataSet> triggeredAction = changesDataSet => TriggeredProcessErrorsAction(changesDataSet, StringFormatter.Format(ServerStrings.StaffBenefitEntryModule_CreateStaffBenefitError(context.DataService.LanguageProvider.Language), "<Staff>"), dataSet);
                context.AddTriggeredAction(changesDataSet, triggeredAction);
            }
        });
    }

    public override void Update(DataSet dataSet, DataViewRowState rowState)
    {
        // Because this is a flag test, a value that combines Added with Deleted still takes this
        // branch. Deleted rows are then skipped, since UpdateModifiedAddedRows selects only added
        // and current modified rows.
        if ((rowState & (DataViewRowState.Added | DataViewRowState.ModifiedCurrent)) != 0)
            //avoid deleted and unchanged rows
        {
            DataTable changes = dataSet.Tables[Entity.TableName];
            UpdateModifiedAddedRows(changes);
            return;
        }

        base.Update(dataSet, rowState);
    }
    public static void TriggeredProcessErrorsAction(DataSet changesDataSet, string errorMessage, DataSet mergeDataSet)
    {
        if (changesDataSet.HasErrors)
        {
            // The caller's data set gets the localized message followed, on a new line, by the
            // change set's first error.
            mergeDataSet.SetFirstRowError(errorMessage + Environment.NewLine + changesDataSet.GetFirstError());
        }
    }
    private void UpdateModifiedAddedRows(DataTable changes)
    {
        DataRow[] rows = changes.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

        foreach (DataRow row in rows)
        {
            object activeNewValue = row[StaffBenefitEntity.Active];
            bool rowIsNewlyActivated = false;

            // A new row counts as activated only when Active is true. An existing row counts
            // whenever Active differs from its original value, so a change from true to false also
            // sets the flag.
            bool isNewRow = row.RowState.Equals(DataRowState.Added);
            if (isNewRow)
            {
                if (activeNewValue.Equals(true))
                {
                    rowIsNewlyActivated = true;
                }
            }
            else
            {
                rowIsNewlyActivated = !row[StaffBenefitEntity.Active, DataRowVersion.Original].Equals(activeNewValue);
            }

            // The effective date change is read before the gateway update is sent.
            bool effectiveDateChanged = row.IsModified(StaffBenefitEntity.EffectiveDate);

            Gateway.Update(Context.CurrentTransaction, BaseEntity, row);
            if (!row.HasErrors)
            {
                // Generation is scheduled only when the update left no error on the row. The staff
                // and benefit keys are cast to int, so they must be non-null.
                if (rowIsNewlyActivated)
                {
                    StaffBenefitEntryModule.ScheduleBenefitEntryGeneration(Context, effectiveDateChanged, (int)row[StaffBenefitEntity.StaffKey], (int)row[StaffBenefitEntity.BenefitKey], changes.DataSet);
                }
            }
        }
    }
}
