/*
 * Server table module for staff target ranges. It rejects changing the staff of an existing range
 * and rewrites duplicate-key errors on the upper date column into a message that names the staff.
 * Error clarification runs the base step first, then acts only on rows that still carry an
 * UpperDateExclusive error tagged DuplicateKeyError.
 */
#region

using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules;

[UsedImplicitly]
internal class StaffTargetRangeModule : ServerTableModuleBase
{
    public StaffTargetRangeModule(DataSet data, ServerTableModuleContext context) : base(new StaffTargetRange(data, context.DataService), context) { }

    public override bool ValidateDataRow(DataRow row)
    {
        // Only modified rows whose staff key changed are rejected here; added rows go straight to
        // base validation.
        if (row.RowState == DataRowState.Modified &&
            row.IsModified(StaffTargetRangeEntity.StaffKey))
        {
            row.RowError = StringFormatter.Format(ServerStrings.StaffTargetRangeModule_StaffModifyError(DataService.LanguageProvider.Language), "<Staff>");
            return false;
        }

        return base.ValidateDataRow(row);
    }

    public override void ClarifyErrorMessages(DataRow row)
    {
        base.ClarifyErrorMessages(row);

        if (!row.HasErrors) { return; }

        DataColumn upperDataColumn = row.Table.Columns[StaffTargetRangeEntity.UpperDateExclusive];

        if (upperDataColumn == null || !row.GetColumnsInError().Contains(upperDataColumn)) { return; }

        string upperDateErrorOriginal = row.GetColumnError(upperDataColumn.ColumnName);
        ExtendedRowErrors extendedRowErrors = row.Table.GetExtendedRowErrors();
        // The extended error is looked up by the column's error text and must carry the
        // DuplicateKeyError reference; otherwise the original message stays.
        ExtendedRowError extendedRowError = extendedRowErrors[upperDateErrorOriginal];
        if (extendedRowError?.Reference != "DuplicateKeyError") { return; }

        // The staff row is searched for in the data set or the database, fetching only its key and
        // id. If no row is found, the original error is kept.
        DataRow staffRow = DataSetToolsInPractice.FindRowInDataSetOrDatabase(DataService, StaffEntity.Instance, new[] { row["staff_KEY"] }, row.Table.DataSet,
            new[] { Fields.StaffKey, Fields.StaffId });

        if (staffRow == null) { return; }

        string upperDateErrorUpdated = StringFormatter.Format(ServerStrings.StaffTargetRangeModule_StaffTargetRatesInvalidDateError(DataService.LanguageProvider.Language), staffRow.Field<string>("staff_id"),
            "<Staff>");

        // Both the column error and the extended error message are replaced, and the collection is
        // written back so the two stay in agreement.
        row.SetColumnError(upperDataColumn, upperDateErrorUpdated);
        extendedRowError.Message = upperDateErrorUpdated;
        row.Table.SetExtendedRowErrors(extendedRowErrors);
    }
}
