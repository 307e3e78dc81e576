/*
 * Wraps one Sheet_Entry data row for the WIP transfer grid. Each column is read through the base
 * class's typed getters, and a Selected flag is added that the presenter sets from the current
 * selection. GetQuery builds the query used both to load and to update rows: only unbilled time or
 * tax entries, trimmed to the columns these properties read. EntryType and Amount both depend on
 * the activity method.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.Common;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public sealed class WipTransferModel : ModelBaseForPractice
    {
        public WipTransferModel(System.Data.DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            // A null row is rejected up front because every property reads from DataSourceRow.
            if (dr == null) throw new ArgumentException("Parameter: dr cannot be null!");
            DataSourceRow = dr;
        }

        /// <summary>
        /// Not stored in the row; the presenter sets it on each load so a row stays selected across
        /// refreshes by its SheetEntryKey.
        /// </summary>
        public bool Selected { get; set; }

        public string Client
        {
            get { return GetValue_String(Fields.ClientClientId.Name); }
        }
        public string Engagement
        {
            get { return GetValue_String(Fields.EngagementEngagementTemplateEngagementTemplateId.Name); }
        }
        public string Staff
        {
            get { return GetValue_String(Fields.StaffStaffId.Name); }
        }
        public string Activity
        {
            get { return GetValue_String(Fields.ActivityActivityId.Name); }
        }
        public string Project
        {
            get { return GetValue_String(Fields.ProjectTemplateProjectTemplateId.Name); }
        }
        public string Task
        {
            get { return GetValue_String(Fields.TaskTaskOrderDescription.Name); }
        }
        public string Comment
        {
            get { return GetValue_String(Fields.Comment.Name); }
        }
        public int SheetEntryKey
        {
            // This key identifies a row for selection tracking and for the updates the presenter
            // sends.
            get { return GetValue_Int(Fields.SheetEntryKey.Name); }
        }

        public DateTime? Date
        {
            get { return GetValue_NullableDateTime(Fields.EntryDate.Name); }
        }
        public DateTime? SheetDate
        {
            get { return GetValue_NullableDateTime(Fields.SheetDate.Name); }
        }
        public decimal? Units
        {
            get { return GetValue_NullableDecimal(Fields.Units.Name); }
        }

        public string EntryType
        {
            // Gives the activity method's localised description in the current UI culture.
            get { return EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, ActivityMethod); }
        }

        private ActivityMethod ActivityMethod
        {
            // ActivityMethod.Time is passed as the fallback value for the method key column.
            get { return GetValue_Enum<ActivityMethod>(Fields.ActivityActivityMethodKey.Name, ActivityMethod.Time); }
        }

        public decimal? Amount
        {
            get
            {
                // The raw Amount column is not returned directly; it goes through
                // TimeEntry_SheetEntryModel.GetAmount together with the activity method.
                return TimeEntry_SheetEntryModel.GetAmount(GetValue_NullableDecimal(Fields.Amount.Name), ActivityMethod);
            }
        }

        /// <summary>
        /// Get the expression to query Sheet_Entry for WIP transfer.
        /// Used by the transfer for both selection and for the actual update.
        /// </summary>
        /// <param name="restrict">Restriction to apply</param>
        public static Expression GetQuery(Expression restrict)
        {
            // The caller's restriction is applied first, then the fixed rules: the entry type must
            // be TimeEntry or Tax, and Billed must be false. DropAllBut keeps the key columns used
            // by updates plus the display columns read by the properties above. A new property
            // therefore needs its column added to this list.
            return Entities.SheetEntry.Restrict(restrict)
                          .Restrict(Fields.SheetEntryTypeKey.In(SheetEntryType.TimeEntry,
                                                                SheetEntryType.Tax))
                          .Restrict(Fields.Billed == false)
                          .DropAllBut(Fields.SheetEntryKey,
                                      Fields.ClientKey,
                                      Fields.ClientClientId,
                                      Fields.EngagementKey,
                                      Fields.EngagementEngagementTemplateEngagementTemplateId,
                                      Fields.StaffKey,
                                      Fields.StaffStaffId,
                                      Fields.ActivityKey,
                                      Fields.ActivityActivityId,
                                      Fields.ActivityActivityMethodKey,
                                      Fields.SheetEntryTypeKey,
                                      Fields.EntryDate,
                                      Fields.Units,
                                      Fields.Amount,
                                      Fields.Comment,
                                      Fields.SheetDate,
                                      Fields.ProjectTemplateProjectTemplateId,
                                      Fields.TaskTaskOrderDescription);
        }
    }
}
