/*
 * Serves as the table module for Schedule_Item: it declares the column descriptors, validates rows
 * before saving, and generates the next occurrence of a recurring schedule item. Generate loads
 * one item with its links and custom values into a copy of the caller's DataSet schema, and
 * GetLookupData reads the series, client and engagement values. Generate then searches for the
 * next recurrence date. SetData turns every loaded row into an Added row with new keys and shifted
 * dates, so saving inserts a new occurrence instead of changing the source. The descriptor
 * properties and their collection are static and created on first access, so every instance shares
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;


namespace TelveTro.PracticeSchema.TableModules;

/// <summary>
/// Binds the module to the Schedule_Item table of the supplied DataSet. The data service is kept
/// for the DataService property, which the validators use for the language, license checks and
/// messages.
/// </summary>
public class ScheduleItem(DataSet data, IDataService dataService) : TableModuleBase
(data, "Schedule_Item", dataService)
{
    /// <summary>
    /// Backing fields for the static descriptor properties below. Each stays null until its
    /// property is first read, then holds the single shared instance.
    /// </summary>
    private static KeyColumnDescriptor _scheduleItemTypeKeyColumnDescriptor;
    private static BooleanColumnDescriptor _isAllDayEventColumnDescriptor;
    private static DateTimeColumnDescriptor _targetStartDateUtcColumnDescriptor;
    private static DateTimeColumnDescriptor _targetCompleteDateUtcColumnDescriptor;
    private static DecimalColumnDescriptor _budgetedHoursColumnDescriptor;
    private static KeyColumnDescriptor _staffAssignmentMethodKeyColumnDescriptor;
    private static StringColumnDescriptor _scheduleItemNoteColumnDescriptor;
    private static KeyColumnDescriptor _ScheduleItemSeriesKeyColumnDescriptor;
    private static KeyColumnDescriptor _ActivityKeyColumnDescriptor;
    private static KeyColumnDescriptor _ClientKeyColumnDescriptor;
    private static KeyColumnDescriptor _EngagementKeyColumnDescriptor;
    private static KeyColumnDescriptor _TrackingDescriptionKeyColumnDescriptor;
    private static DateTimeColumnDescriptor _reminderDateUtcColumnDescriptor;
    private static KeyColumnDescriptor _priorityKeyColumnDescriptor;
    private static DateTimeColumnDescriptor _targetCompleteDateExclusiveUtcColumnDescriptor;
    private static DateTimeColumnDescriptor _currentDueDateExclusiveUtcColumnDescriptor;
    private static StringColumnDescriptor _descriptionColumnDescriptor;
    private static KeyColumnDescriptor _staffQualificationsFilterKeyColumnDescriptor;
    private static KeyColumnDescriptor _benefitKeyColumnDescriptor;
    private static KeyColumnDescriptor _scheduledBenefitStatusKeyColumnDescriptor;
    private static KeyColumnDescriptor _approvedStaffKeyColumnDescriptor;
    private static DateTimeColumnDescriptor _approvedDateColumnDescriptor;
    private static KeyColumnDescriptor _scheduledPhoneCallStatusKeyColumnDescriptor;
    private static KeyColumnDescriptor _withContactKeyColumnDescriptor;
    private static KeyColumnDescriptor _ofContactKeyColumnDescriptor;
    private static DecimalColumnDescriptor _costColumnDescriptor;
    private static KeyColumnDescriptor _educationDeliveryFormatKeyColumnDescriptor;
    private static StringColumnDescriptor _locationColumnDescriptor;
    private static StringColumnDescriptor _instructorColumnDescriptor;
    private static KeyColumnDescriptor _educationSponsorKeyColumnDescriptor;
    /// <summary>
    /// Cached collection of all descriptors, built by ColumnDescriptors on first access.
    /// </summary>
    private static ColumnDescriptorCollection _columnDescriptors;

    [UsedImplicitly]
    public static KeyColumnDescriptor ScheduleItemTypeKeyColumnDescriptor
    {
        get
        {
            // The descriptor is created on the first read and reused afterwards, so all instances
            // of the module get the same object. The other descriptor properties follow the same
            // pattern.
            return _scheduleItemTypeKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.ScheduleItemTypeKey, false, false, false, "Schedule_Item_Type");
        }
    }

    [UsedImplicitly]
    public static BooleanColumnDescriptor IsAllDayEventColumnDescriptor
    {
        get
        {
            return _isAllDayEventColumnDescriptor ??=
                new BooleanColumnDescriptor(ScheduleItemEntity.IsAllDayEvent, false, false);
        }
    }

    [UsedImplicitly]
    public static DateTimeColumnDescriptor TargetStartDateUtcColumnDescriptor
    {
        get
        {
            return _targetStartDateUtcColumnDescriptor ??=
                new DateTimeColumnDescriptor(ScheduleItemEntity.TargetStartDateUtc, false, false);
        }
    }

    [UsedImplicitly]
    public static DateTimeColumnDescriptor TargetCompleteDateUtcColumnDescriptor
    {
        get
        {
            return _targetCompleteDateUtcColumnDescriptor ??=
                new DateTimeColumnDescriptor(ScheduleItemEntity.TargetCompleteDateUtc, false, false);
        }
    }

    [UsedImplicitly]
    public static DecimalColumnDescriptor BudgetedHoursColumnDescriptor
    {
        get
        {
            // The two trailing arguments give 0 and decimal.MaxValue as the bounds for budgeted
            // hours.
            return _budgetedHoursColumnDescriptor ??=
                new DecimalColumnDescriptor(ScheduleItemEntity.BudgetedHours, false, false, 0M, decimal.MaxValue);
        }
    }

    [UsedImplicitly]
    public static KeyColumnDescriptor StaffAssignmentMethodKeyColumnDescriptor
    {
        get
        {
            return _staffAssignmentMethodKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.StaffAssignmentMethodKey, false, false, false, "Staff_Assignment_Method");
        }
    }

    [UsedImplicitly]
    public static StringColumnDescriptor ScheduleItemNoteColumnDescriptor
    {
        get
        {
            return _scheduleItemNoteColumnDescriptor ??=
                new StringColumnDescriptor(ScheduleItemEntity.ScheduleItemNote, false, false, 0);
        }
    }

    public static KeyColumnDescriptor ScheduleItemSeriesKeyColumnDescriptor
    {
        get
        {
            // GetLookupData follows this key to reach the series and last-in-series data that
            // drives recurrence in Generate.
            return _ScheduleItemSeriesKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.ScheduleItemSeriesKey, false, false, false, "Schedule_Item_Series");
        }
    }

    public static KeyColumnDescriptor ActivityKeyColumnDescriptor
    {
        get
        {
            return _ActivityKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.ActivityKey, false, false, false, "Activity");
        }
    }

    public static KeyColumnDescriptor ClientKeyColumnDescriptor
    {
        get
        {
            return _ClientKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.ClientKey, false, false, false, "Client");
        }
    }

    public static KeyColumnDescriptor EngagementKeyColumnDescriptor
    {
        get
        {
            return _EngagementKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.EngagementKey, false, false, false, "Engagement");
        }
    }

    public static KeyColumnDescriptor TrackingDescriptionKeyColumnDescriptor
    {
        get
        {
            return _TrackingDescriptionKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.TrackingDescriptionKey, false, false, false, "Tracking_Description");
        }
    }

    public static DateTimeColumnDescriptor ReminderDateUtcColumnDescriptor
    {
        get
        {
            return _reminderDateUtcColumnDescriptor ??=
                new DateTimeColumnDescriptor(ScheduleItemEntity.ReminderDateUtc, false, false);
        }
    }

    [UsedImplicitly]
    public static KeyColumnDescriptor PriorityKeyColumnDescriptor
    {
        get
        {
            return _priorityKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.PriorityKey, false, false, false, "Priority");
        }
    }

    [UsedImplicitly]
    public static DateTimeColumnDescriptor TargetCompleteDateExclusiveUtcColumnDescriptor
    {
        get
        {
            return _targetCompleteDateExclusiveUtcColumnDescriptor ??=
                new DateTimeColumnDescriptor(ScheduleItemEntity.TargetCompleteDateExclusiveUtc, false, false);
        }
    }

    [UsedImplicitly]
    public static DateTimeColumnDescriptor CurrentDueDateExclusiveUtcColumnDescriptor
    {
        get
        {
            return _currentDueDateExclusiveUtcColumnDescriptor ??=
                new DateTimeColumnDescriptor(ScheduleItemEntity.CurrentDueDateExclusiveUtc, false, false);
        }
    }

    [UsedImplicitly]
    public static StringColumnDescriptor DescriptionColumnDescriptor
    {
        get
        {
            return _descriptionColumnDescriptor ??=
                new StringColumnDescriptor(ScheduleItemEntity.Description, false, false, 0);
        }
    }

    [UsedImplicitly]
    public static KeyColumnDescriptor StaffQualificationsFilterKeyColumnDescriptor
    {
        get
        {
            return _staffQualificationsFilterKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.StaffQualificationsFilterKey, false, false, false, "Filter");
        }
    }

    public static KeyColumnDescriptor BenefitKeyColumnDescriptor
    {
        get
        {
            return _benefitKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.BenefitKey, false, false, false, "Benefit");
        }
    }

    public static KeyColumnDescriptor ScheduledBenefitStatusKeyColumnDescriptor
    {
        get
        {
            return _scheduledBenefitStatusKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.ScheduledBenefitStatusKey, false, false, false,
                                        "Scheduled_Benefit_Status");
        }
    }

    public static KeyColumnDescriptor ApprovedStaffKeyColumnDescriptor
    {
        get
        {
            return _approvedStaffKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.ApprovedStaffKey, false, false, false, "Staff");
        }
    }

    public static DateTimeColumnDescriptor ApprovedDateColumnDescriptor
    {
        get
        {
            return _approvedDateColumnDescriptor ??=
                new DateTimeColumnDescriptor(ScheduleItemEntity.ApprovedDate, false, false);
        }
    }

    public static KeyColumnDescriptor ScheduledPhoneCallStatusKeyColumnDescriptor
    {
        get
        {
            return _scheduledPhoneCallStatusKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.ScheduledPhoneCallStatusKey, false, false, false,
                                        "Scheduled_Phone_Call_Status");
        }
    }

    public static KeyColumnDescriptor WithContactKeyColumnDescriptor
    {
        get
        {
            // WithContact and OfContact both pass Contact, so one item can carry two separate
            // contact keys of the same kind.
            return _withContactKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.WithContactKey, false, false, false, "Contact");
        }
    }

    public static KeyColumnDescriptor OfContactKeyColumnDescriptor
    {
        get
        {
            return _ofContactKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.OfContactKey, false, false, false, "Contact");
        }
    }

    public static DecimalColumnDescriptor CostColumnDescriptor
    {
        get
        {
            // Cost uses the same 0 to decimal.MaxValue bounds as budgeted hours.
            return _costColumnDescriptor ??=
                new DecimalColumnDescriptor(ScheduleItemEntity.Cost, false, false, 0M, decimal.MaxValue);
        }
    }

    public static KeyColumnDescriptor EducationDeliveryFormatKeyColumnDescriptor
    {
        get
        {
            return _educationDeliveryFormatKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.EducationDeliveryFormatKey, false, false, false,
                                        "Education_Delivery_Format");
        }
    }

    public static StringColumnDescriptor LocationColumnDescriptor
    {
        get
        {
            return _locationColumnDescriptor ??=
                new StringColumnDescriptor(ScheduleItemEntity.Location, false, false, 0);
        }
    }

    public static StringColumnDescriptor InstructorColumnDescriptor
    {
        get
        {
            return _instructorColumnDescriptor ??=
                new StringColumnDescriptor(ScheduleItemEntity.Instructor, false, false, 0);
        }
    }

    public static KeyColumnDescriptor EducationSponsorKeyColumnDescriptor
    {
        get
        {
            return _educationSponsorKeyColumnDescriptor ??=
                new KeyColumnDescriptor(ScheduleItemEntity.EducationSponsorKey, false, false, false,
                                        "Education_Sponsor");
        }
    }

    /// <summary>
    /// Built once from the static descriptor properties and cached in _columnDescriptors. A
    /// descriptor that is declared above but left out of this list is not part of the collection
    /// the module exposes.
    /// </summary>
    public override ColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ??= new ColumnDescriptorCollection(ScheduleItemTypeKeyColumnDescriptor, IsAllDayEventColumnDescriptor, TargetStartDateUtcColumnDescriptor, TargetCompleteDateUtcColumnDescriptor, BudgetedHoursColumnDescriptor, StaffAssignmentMethodKeyColumnDescriptor, ScheduleItemNoteColumnDescriptor, ScheduleItemSeriesKeyColumnDescriptor, ActivityKeyColumnDescriptor, ClientKeyColumnDescriptor, EngagementKeyColumnDescriptor, TrackingDescriptionKeyColumnDescriptor, ReminderDateUtcColumnDescriptor, PriorityKeyColumnDescriptor, DescriptionColumnDescriptor, TargetCompleteDateExclusiveUtcColumnDescriptor, CurrentDueDateExclusiveUtcColumnDescriptor, StaffQualificationsFilterKeyColumnDescriptor, BenefitKeyColumnDescriptor, ScheduledBenefitStatusKeyColumnDescriptor, ApprovedStaffKeyColumnDescriptor, ApprovedDateColumnDescriptor, ScheduledPhoneCallStatusKeyColumnDescriptor, WithContactKeyColumnDescriptor, OfContactKeyColumnDescriptor, CostColumnDescriptor, EducationDeliveryFormatKeyColumnDescriptor, LocationColumnDescriptor, InstructorColumnDescriptor, EducationSponsorKeyColumnDescriptor);

    public override bool DataValidation(DataRow row)
    {
        // The non-short-circuit & runs every check even after one fails, so each failing rule
        // leaves its own row or column error. With && the later checks would be skipped and their
        // errors would not appear.
        return base.DataValidation(row) &
               ValidateDescription(row) &
               ValidateDates(row) &
               ValidateStaffAssignmentMethod(DataService, row, ScheduleItemEntity.StaffAssignmentMethodKey,
                                             DataService.LanguageProvider.Language) &
               ValidateStaffQualificationsFilterKey(DataService, row, ScheduleItemEntity.StaffQualificationsFilterKey,
                                                    DataService.LanguageProvider.Language);
    }

    /// <summary>
    /// Static and parameterised by service, column name and culture, so it can be called without an
    /// instance. When the staff management license flag is off, only the Manual assignment method
    /// is accepted. When the flag is on, the check always passes.
    /// </summary>
    public static bool ValidateStaffAssignmentMethod(IDataService dataService, DataRow row,
                                                     string staffAssignmentMethodColumnName, CultureInfo language)
    {
        // Deleted rows are skipped. The value is read through DataSetTools.GetMostRecentValue and
        // cast to the enum before comparing it with Manual.
        if (!dataService.License.IsStaffManagementEnabled && row.RowState != DataRowState.Deleted &&
            (StaffAssignmentMethod)DataSetTools.GetMostRecentValue(row, staffAssignmentMethodColumnName) !=
            StaffAssignmentMethod.Manual)
        {
            // The error is attached to the column itself. The localized message is filled with the
            // brand string and two placeholder tokens.
            row.SetColumnError(staffAssignmentMethodColumnName,
                               StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_StaffManagementLicenseError(language),
                                                      BrandManager.GetString("PRSM", language),
                                                      "<ProjectAssigned>", "<Staffs>"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Requires a non-empty description on added or modified rows, except for Message items.
    /// </summary>
    private bool ValidateDescription(DataRow row)
    {
        // Unchanged and deleted rows pass without any check.
        if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
        {
            // Message items may have an empty description. Every other type needs at least one
            // character.
            if (((ScheduleItemType)row[ScheduleItemEntity.ScheduleItemTypeKey]) != ScheduleItemType.Message)
            {
                DataColumn descriptionColumn = row.Table.Columns[ScheduleItemEntity.Description];
                // An empty string fails and the column gets the localized missing-required
                // message, built from the column caption.
                if (((string)row[descriptionColumn]).Length <= 0)
                {
                    row.SetColumnError(descriptionColumn,
                                       StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_MissingRequired(DataService.LanguageProvider.Language),
                                                              descriptionColumn.Caption));
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Checks that the target start does not come after the exclusive target completion date, with
    /// a stricter rule for all-day items.
    /// </summary>
    private bool ValidateDates(DataRow scheduleItemRow)
    {
        bool dataIsValid = true;

        if (scheduleItemRow.RowState == DataRowState.Added || scheduleItemRow.RowState == DataRowState.Modified)
        {
            // The comparison uses the exclusive completion column, not TargetCompleteDateUtc.
            DataColumn targetStartDate = scheduleItemRow.Table.Columns[ScheduleItemEntity.TargetStartDateUtc];
            DataColumn targetCompleteDate =
                scheduleItemRow.Table.Columns[ScheduleItemEntity.TargetCompleteDateExclusiveUtc];

            // Both cells must hold DateTime values. If either is DBNull, the pattern match fails
            // and the row passes.
            if (scheduleItemRow[targetStartDate] is DateTime targetStartDateUtc)
            {
                if (scheduleItemRow[targetCompleteDate] is DateTime targetCompleteDateExclusiveUtc)
                {
                    int compareResult =
                        targetStartDateUtc.CompareTo(
                                                     targetCompleteDateExclusiveUtc);
                    // All-day items need the start strictly before the exclusive end, so equal
                    // values fail. Timed items fail only when the start is later. Example: with
                    // both dates at 09:00 on the same day, an all-day row fails with the bound
                    // error and a timed row passes.
                    if (scheduleItemRow[ScheduleItemEntity.IsAllDayEvent].Equals(true))
                    {
                        if (compareResult >= 0)
                        {
                            // The error goes on RowError rather than on a column because the rule
                            // spans two columns. Setting it replaces any earlier row error text.
                            scheduleItemRow.RowError =
                                StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_ValidateBoundError(DataService.LanguageProvider.Language), targetStartDate.Caption, targetCompleteDate.Caption);
                            dataIsValid = false;
                        }
                    }
                    else if (compareResult > 0)
                    {
                        scheduleItemRow.RowError =
                            StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_ValidateLessOrEqualError(DataService.LanguageProvider.Language), targetStartDate.Caption, targetCompleteDate.Caption);
                        dataIsValid = false;
                    }
                }
            }
        }

        return dataIsValid;
    }

    /// <summary>
    /// Meeting, Event and Reminder return false. Any other type value falls through the switch and
    /// returns true.
    /// </summary>
    public static bool TypeAllowsWorkQueue(ScheduleItemType type)
    {
        switch (type)
        {
            case ScheduleItemType.Meeting:
                return false;
            case ScheduleItemType.Event:
                return false;
            case ScheduleItemType.Reminder:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Only Event and Reminder allow multiple assignment. Every other type returns false.
    /// </summary>
    public static bool TypeAllowsMultipleAssignment(ScheduleItemType type)
    {
        return (type == ScheduleItemType.Event || type == ScheduleItemType.Reminder);
    }

    [CanBeNull]
    public static Expression GetQualifiedStaffRestrictionForScheduleItem(ICommonDataService dataService, int scheduleItemKey)
    {
        // Builds a query for the item's staff qualifications filter key that matches only rows
        // where that key is not null, reduced to that one column.
        Expression singleWithFilterKeyRestriction = Entities.ScheduleItem.Restrict(
                    Fields.ScheduleItemKey == scheduleItemKey & Fields.StaffQualificationsFilterKey.IsNotNull())
                .DropAllBut(Fields.StaffQualificationsFilterKey);

        object filterKey = dataService.QueryScalar(singleWithFilterKeyRestriction);
        // A null scalar is treated as no qualification filter, and the caller gets null, meaning
        // no staff restriction.
        if (filterKey == null)
            return null;

        TelveTro.Common.Schema.FilterProvider filterProvider =
            new TelveTro.Common.Schema.FilterProvider(dataService);
        TelveTro.Common.TypedDataSets.FilterConfigurationDataSet filterDataSet =
            new TelveTro.Common.TypedDataSets.FilterConfigurationDataSet();
        // RefreshFilter is called on the new filter dataset before LoadFilter reads the selected
        // filter into it. The filter row is then found by its id.
        filterProvider.RefreshFilter(filterDataSet);
        int filterId = (int)filterKey;
        filterProvider.LoadFilter(filterDataSet, filterId);
        TelveTro.Common.TypedDataSets.FilterConfigurationDataSet.FilterRow filterRow =
            filterDataSet.Filter.FindByFilterID(filterId);
        // A filter id with no matching row also gives null rather than an error.
        if (filterRow == null)
            return null;

        Expression filterExpression = dataService.FilterToExpression(filterRow);
        // The filter is turned into a query, cut down to its StaffKey column and wrapped in an IN
        // test. The result is an expression that restricts staff keys to those the filter returns.
        return Fields.StaffKey.In(filterExpression.DropAllBut(Fields.StaffKey));
    }

    /// <summary>
    /// Without the staff management license, any integer value in the filter key column is
    /// rejected. DBNull passes, so the user must clear the field to save.
    /// </summary>
    public static bool ValidateStaffQualificationsFilterKey(IDataService dataService, DataRow row,
                                                            string filterKeyColumnName, CultureInfo language)
    {
        // Deleted rows are skipped. The is int test treats DBNull and non-integer values as an
        // empty field.
        if (!dataService.License.IsStaffManagementEnabled && row.RowState != DataRowState.Deleted &&
            DataSetTools.GetMostRecentValue(row, filterKeyColumnName) is int)
        {
            DataColumn filterKeyColumn = row.Table.Columns[filterKeyColumnName];

            // The error is attached to the filter key column. The message is filled with the brand
            // string and the column caption.
            row.SetColumnError(filterKeyColumn,
                               StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_StaffManagementLicenseError_ClearField(language),
                                                      BrandManager.GetString("PRSM", language),
                                                      filterKeyColumn.Caption));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Holds the values GetLookupData collects for Generate. The statuses start as Active and the
    /// offset as 0, so data that is not found does not block generation.
    /// </summary>
    private class LookupData
    {
        public DataRow ScheduleItemLastInSeriesRow { get; set; }
        public int ClientFyeOffset { get; set; }
        public ClientStatus ClientStatus { get; set; }

        public EngagementStatus EngagementStatus { get; set; }
    }

    [NotNull]
    public static Tuple<GenerationErrorType, string> Generate([NotNull] ICommonDataService dataService, int scheduleItemKey,
                                                              DateTime? startDateUtc, DateTime? maxDateUtc,
                                                              bool verifyGreatestInSeries,
                                                              [CanBeNull] DataRow scheduleItemLastInSeriesRow, bool commit,
                                                              [NotNull] DataSet mergeDataSet)
    {
        // Clone copies only the schema, so all loading and key changes happen on a private
        // dataset. The caller's dataset changes only through the Merge at the end, and every early
        // return skips that Merge.
        DataSet inputAndOutputDataSet = mergeDataSet.Clone();
        // Merging the general dataset adds the project, task, entry, custom field and link tables
        // that the later steps look up by name.
        inputAndOutputDataSet.Merge(CreateGeneralDataSet(dataService));
        Expression scheduleItemKeyRestriction = Fields.ScheduleItemKey == scheduleItemKey;

        // Loads the source item, its links and its custom values into the working dataset.
        GetScheduleItems(dataService, scheduleItemKeyRestriction, inputAndOutputDataSet);

        DataRow sourceRow =
            inputAndOutputDataSet.Tables["Schedule_Item"].Rows.Find(scheduleItemKey);
        // A missing item is not reported as an error. The result is None with an empty message,
        // and nothing is merged into the caller's dataset.
        if (sourceRow == null)
            return Tuple.Create(GenerationErrorType.None, string.Empty);

        LookupData lookupData =
            GetLookupData(dataService, scheduleItemKey, inputAndOutputDataSet, scheduleItemLastInSeriesRow);

        CultureInfo language = dataService.LanguageProvider.Language;

        // Client and engagement status default to Active in GetLookupData, so these two checks
        // fail only when a looked-up status is something else.
        if (lookupData.ClientStatus != ClientStatus.Active)
            return
                Tuple.Create(GenerationErrorType.ClientIssue,
                             StringFormatter.Format(
                                                    PracticeSchemaStrings.ScheduleItem_ScheduleItemTypeActiveClientError(language),
                                                    EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey)),
                                                    "<Client>"));
        if (lookupData.EngagementStatus != EngagementStatus.Active)
            return
                Tuple.Create(GenerationErrorType.ClientIssue,
                             StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_ClientActiveEngagementError(language),
                                                    EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey)),
                                                    "<Client>", "<Engagement>"));

        // The lookup result replaces the parameter. It is the supplied row unless the query
        // returned a row that carries a series key column.
        scheduleItemLastInSeriesRow = lookupData.ScheduleItemLastInSeriesRow;
        // No series row means there are no recurrence settings, which is reported as a series
        // issue.
        if (scheduleItemLastInSeriesRow == null)
        {
            return
                Tuple.Create(GenerationErrorType.SeriesIssue,
                             StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_RecurrenceSettingsDisabled(language),
                                                    EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey))));
        }

        // A series whose recurrence method is None cannot produce a next occurrence.
        if (scheduleItemLastInSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey) ==
            RecurrenceMethod.None)
            return
                Tuple.Create(GenerationErrorType.ItemNotRecurring,
                             StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_NotRecurring(language),
                                                    EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey))));
        // The target date of the last generated instance, used later by the verifyGreatestInSeries
        // check.
        DateTime latestInstanceUtc =
            scheduleItemLastInSeriesRow.Field<DateTime>(ScheduleItemLastInSeriesEntity.TargetDate);

        DateTime initialInstanceUtc =
            sourceRow.Field<DateTime>(ScheduleItemEntity.TargetCompleteDateUtc);

        object mustOccurWeekdaysObj = (scheduleItemLastInSeriesRow)[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays];
        string recurrenceRule =
            (string)scheduleItemLastInSeriesRow[ScheduleItemSeriesEntity.RecurrenceRule];

        // With no explicit start, the search begins from the source item's target completion date.
        startDateUtc ??= initialInstanceUtc;
        DateTime rawStartDateUtc = startDateUtc.Value;

        // The truncated start anchors the search window and is passed to AddTimeBackIn to restore
        // the time of day later.
        DateTime startDateUtcWithoutTime =
            DateTimeTools.TruncateToDate(rawStartDateUtc, rawStartDateUtc.Kind);

        // The client fiscal year end offset goes into the recurrence together with the series rule
        // text.
        ProjectRecurrence recurrence = new ProjectRecurrence
        {
            ClientFyeOffset = lookupData.ClientFyeOffset,
            Value = recurrenceRule
        };

        // The series flag is passed through the recurrence, which gives the final weekday
        // requirement used by the search and by GetTargetDate.
        bool mustOccurOnWeekdays = recurrence.ResolveMustOccurOnWeekdays((bool)mustOccurWeekdaysObj);

        // Searching from the day after the truncated start stops the start day itself from being
        // found again. Example: a start at 14:30 on day D gives a window from D+1 to D+1 plus one
        // year and ten days, unless maxDateUtc is supplied.
        DateTime startSearchDateUtc = startDateUtcWithoutTime.AddDays(1);
        DateTime maxSearchDateUtc =
            maxDateUtc ?? startSearchDateUtc.AddYears(1).AddDays(10);

        DateTime? expirationDateUtc =
            scheduleItemLastInSeriesRow.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc);
        // An expiration earlier than the window end shortens the window to the expiration.
        if (expirationDateUtc.HasValue)
        {
            if (expirationDateUtc.Value < maxSearchDateUtc)
                maxSearchDateUtc = expirationDateUtc.Value;
        }

        // Only the next target date is used. The second out value is discarded.
        recurrence.NextInstanceBetween(startSearchDateUtc, maxSearchDateUtc, mustOccurOnWeekdays, out DateTime? nextTargetUtc,
                                       out DateTime? _);

        // When nothing is found and the series expires, a window that ended exactly at the
        // expiration means every occurrence has already been generated. If the window ended
        // earlier, for example because of a smaller maxDateUtc, the code falls through to the
        // series-issue result below.
        if (!nextTargetUtc.HasValue && expirationDateUtc != null)
        {
            startSearchDateUtc = maxSearchDateUtc;
            if (maxSearchDateUtc == expirationDateUtc)
                return Tuple.Create(GenerationErrorType.OccurrencesHaveBeenGenerated,
                                    StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_AllOccurrencesGenerated(language), EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey))));
        }

        bool isAllDayEvent = sourceRow.Field<bool>(ScheduleItemEntity.IsAllDayEvent);
        // The recurrence search works on whole days, so timed items get the start's time of day
        // added back through AddTimeBackIn. All-day items keep the date as found.
        if (!isAllDayEvent && nextTargetUtc != null)
            nextTargetUtc = AddTimeBackIn(nextTargetUtc.Value, startDateUtc.Value, startDateUtcWithoutTime);

        if (nextTargetUtc == null)
            return
                Tuple.Create(GenerationErrorType.SeriesIssue,
                             StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_RecurrenceSettingsDisabled(language),
                                                    EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey))));
        // When requested, generation is refused if the last generated instance is at or after the
        // candidate. For example, if the latest instance equals nextTargetUtc,
        // ItemRecurrenceExists is returned and no new row is produced.
        if (verifyGreatestInSeries && latestInstanceUtc >= nextTargetUtc)
            return
                GetItemRecurrenceExistsError(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey));

        // The new start date is computed with the Fixed method from the truncated next instance.
        // The project open, engagement start and custom dates are passed as null, and the start
        // month and day come from the series row.
        TargetDateMethod targetDateMethod = TargetDateMethod.Fixed;
        DateTime? nextTargetDateTruncatedUtc =
            DateTimeTools.TruncateToDate(nextTargetUtc.Value, DateTimeKind.Utc);
        DateTime? projectOpenDateUtc = null;
        int targetStartMonth = (int)scheduleItemLastInSeriesRow[ScheduleItemSeriesEntity.TargetStartMonth];
        int targetStartDay = (int)scheduleItemLastInSeriesRow[ScheduleItemSeriesEntity.TargetStartDay];
        DateTime? engagementStartDateUtc = null;
        DateTime? customDateUtc = null;

        DateTime? targetDate = Project.GetTargetDate(targetDateMethod, nextTargetDateTruncatedUtc,
                                                     projectOpenDateUtc,
                                                     targetStartMonth, targetStartDay, mustOccurOnWeekdays,
                                                     engagementStartDateUtc, customDateUtc);

        // A null target date from GetTargetDate is reported as an invalid item type.
        if (!targetDate.HasValue)
            return Tuple.Create(GenerationErrorType.ClientIssue, StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_ItemTypeNotValid(language), EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey))));
        // For timed items, the time of day of the source item's TargetStartDateUtc is reapplied to
        // the computed start date.
        if (!isAllDayEvent)
        {
            DateTime targetStartDateUtc = sourceRow.Field<DateTime>(ScheduleItemEntity.TargetStartDateUtc);
            DateTime targetStartDateWithoutTime =
                DateTimeTools.TruncateToDate(targetStartDateUtc, targetStartDateUtc.Kind);
            targetDate = AddTimeBackIn(targetDate.Value, targetStartDateUtc, targetStartDateWithoutTime);
        }

        // targetDate becomes the new start and nextTargetUtc the new completion date. SetData also
        // rekeys all loaded rows so they save as new rows.
        SetData(dataService, sourceRow, targetDate.Value, nextTargetUtc.Value);
        if (commit)
        {
            // Update returns a dataset, and that dataset is both checked for errors here and
            // merged into the caller's dataset afterwards.
            inputAndOutputDataSet = dataService.Update(inputAndOutputDataSet);
            if (inputAndOutputDataSet.HasErrors)
            {
                // The first row error is preferred, then the first column error. If neither has
                // text, a generic unable-to-generate message is returned.
                string errorString = DataSetTools.GetFirstRowError(inputAndOutputDataSet);
                if (errorString.Length == 0)
                    errorString = DataSetTools.GetFirstColumnError(inputAndOutputDataSet);

                if (errorString.Length == 0)
                {
                    return Tuple.Create(GenerationErrorType.ClientIssue,
                                        StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_UnableToGenerate(language), EnumerationExtensions.GetDescription(language, sourceRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey))));
                }
                return Tuple.Create(GenerationErrorType.ClientIssue,
                                    StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_GenerationFailed(language),
                                                           errorString));
            }
        }

        // Without commit, the merged rows are still unsaved Added rows with new keys, and the
        // caller is left to save them.
        mergeDataSet.Merge(inputAndOutputDataSet);

        return Tuple.Create(GenerationErrorType.None, string.Empty);
    }


    /// <summary>
    /// Builds the ItemRecurrenceExists result with the localized type name. Generate uses it for
    /// the verifyGreatestInSeries check.
    /// </summary>
    internal static Tuple<GenerationErrorType, string> GetItemRecurrenceExistsError(CultureInfo languageInfo,
                                                                                    ScheduleItemType scheduleItemType)
    {
        return Tuple.Create(GenerationErrorType.ItemRecurrenceExists,
                            StringFormatter.Format(PracticeSchemaStrings.ScheduleItem_NextRecurrenceExists(languageInfo), EnumerationExtensions.GetDescription(languageInfo, scheduleItemType)));
    }

    /// <summary>
    /// Moves a date found on the day grid back to the start's time of day, correcting for a local
    /// UTC offset that differs between the two days. Example, assuming the truncated start is
    /// midnight UTC of the same day: a start at 14:30 gives a 14:30 date offset. If the local
    /// offset is UTC+2 on the start day and UTC+1 on nextDateUtc's day, the local times of day are
    /// 02:00 and 01:00, which adds 1 hour. The result is nextDateUtc plus 15:30 and keeps the same
    /// local wall-clock time.
    /// </summary>
    public static DateTime AddTimeBackIn(DateTime nextDateUtc, DateTime startDateUtc, DateTime startDateUtcWithoutTime)
    {
        // The time of day the start had above its truncated value.
        TimeSpan datePartOffsetUtc = startDateUtc - startDateUtcWithoutTime;
        // The change in local time of day between the two dates, which is zero when both days
        // share the same UTC offset.
        TimeSpan timePartOffsetLocal = startDateUtcWithoutTime.ToLocalTime().TimeOfDay -
                                       nextDateUtc.ToLocalTime().TimeOfDay;
        return nextDateUtc + datePartOffsetUtc + timePartOffsetLocal;
    }

    /// <summary>
    /// Turns the loaded item and all its dependent rows into a new occurrence. Every row becomes
    /// Added, gets a fresh key, and child rows are repointed at the new item key.
    /// </summary>
    private static void SetData(ICommonDataService dataService, DataRow scheduleItemRow,
                                DateTime nextTargetStartDateUtc, DateTime nextTargetCompleteDateUtc)
    {
        bool hasMatchedScheduleEntry =
            ScheduleItemTypes.HasMatchingScheduleEntry(scheduleItemRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey));
        DataSet aDataSet = scheduleItemRow.Table.DataSet;

        // Rows become Added before any field changes. DataRow.SetAdded only works on Unchanged
        // rows, so editing a row first would leave it Modified and SetAdded would throw.
        ChangeRowsToAdded(aDataSet.Tables["Schedule_Item"]);
        ChangeRowsToAdded(aDataSet.Tables["Schedule_Item_Assignment"]);
        DataTable customValueTable = aDataSet.Tables["Custom_Value"];
        ChangeRowsToAdded(customValueTable);
        ChangeRowsToAdded(aDataSet.Tables["Link"]);
        ChangeRowsToAdded(aDataSet.Tables["Link_Group"]);
        ChangeRowsToAdded(aDataSet.Tables["Interaction_Link"]);

        // Schedule entries are copied only for item types that have a matching schedule entry.
        // Otherwise that table's rows keep their loaded state.
        if (hasMatchedScheduleEntry)
            ChangeRowsToAdded(aDataSet.Tables["Schedule_Entry"]);

        // The new item key is allocated once and used as RowKey for the link group and custom
        // value rows below.
        int scheduleItemKey = dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
        scheduleItemRow.SetField(ScheduleItemEntity.ScheduleItemKey, scheduleItemKey);
        // Must run before TargetStartDateUtc is overwritten, because SetReminderDate reads the old
        // start to measure the reminder lead time.
        SetReminderDate(scheduleItemRow, nextTargetStartDateUtc);
        scheduleItemRow.SetField(ScheduleItemEntity.TargetStartDateUtc, nextTargetStartDateUtc);

        // The model wraps the row with the new completion date, so CalculateBudgetedHours works
        // from the new start and completion dates. The using block disposes the model afterwards.
        using (var scheduleItemModel = new ScheduleItemModel(dataService)
        {
            DataSourceRow = scheduleItemRow,
            TargetCompleteDateUtc = nextTargetCompleteDateUtc
        })
        {
            scheduleItemModel.CalculateBudgetedHours();
            // Any existing tracking description key is replaced by the fixed key 1000. A null key
            // stays null.
            if (scheduleItemModel.TrackingDescriptionKey != null)
                scheduleItemModel.TrackingDescriptionKey = 1000;
        }

        // Each link group gets its own new key and is pointed at the new schedule item through
        // RowKey.
        foreach (DataRow linkGroupRow in aDataSet.Tables["Link_Group"].Rows)
        {
            int newGroupKey = dataService.AllocateUniqueIdentifier(LinkGroupEntity.Instance);
            linkGroupRow.SetField(LinkGroupEntity.LinkGroupKey, newGroupKey);
            linkGroupRow.SetField(LinkGroupEntity.RowKey, scheduleItemKey);
        }

        // Every custom value row in the table gets a new key, and its RowKey is set to the new
        // item key.
        foreach (DataRow customValueRow in customValueTable.Rows)
        {
            int newCustomValueKey = dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
            customValueRow.SetField(CustomValueEntity.CustomValueKey, newCustomValueKey);
            customValueRow.SetField(CustomValueEntity.RowKey, scheduleItemKey);
        }

        // Link and assignment rows only get new primary keys. Their other columns keep the values
        // loaded with the source item.
        ReallocateKey(dataService, aDataSet, LinkEntity.Instance, LinkEntity.LinkKey);
        ReallocateKey(dataService, aDataSet, ScheduleItemAssignmentEntity.Instance, ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey);

        if (hasMatchedScheduleEntry)
        {
            // Each schedule entry gets a new key and is moved to the new start date.
            foreach (DataRow scheduleEntryRow in aDataSet.Tables["Schedule_Entry"].Rows)
            {
                int scheduleEntryKey = dataService.AllocateUniqueIdentifier(ScheduleEntryEntity.Instance);
                scheduleEntryRow.SetField(ScheduleEntryEntity.ScheduleEntryKey, scheduleEntryKey);
                scheduleEntryRow.SetField(ScheduleEntryEntity.ScheduleEntryStartUtc, nextTargetStartDateUtc);
            }
        }
    }

    /// <summary>
    /// Keeps the reminder at the same distance before the start. Example: an old start of 09:00
    /// with a reminder at 08:45 gives 15 minutes, so a new start of 10:00 gets a reminder at 09:45.
    /// </summary>
    private static void SetReminderDate(DataRow scheduleItemRow, DateTime nextTargetStartDateUtc)
    {
        DateTime? oldReminderDateUtcLocalized =
            scheduleItemRow.Field<DateTime?>(ScheduleItemEntity.ReminderDateUtc);
        DateTime? oldTargetStartDateUtc =
            scheduleItemRow.Field<DateTime?>(ScheduleItemEntity.TargetStartDateUtc);
        // If either the old start or the old reminder is null, the reminder is left as it is.
        if (oldTargetStartDateUtc.HasValue && oldReminderDateUtcLocalized.HasValue)
        {
            TimeSpan difference = oldTargetStartDateUtc.Value.Subtract(oldReminderDateUtcLocalized.Value);
            DateTime newReminderDateUtcLocalized = nextTargetStartDateUtc.Subtract(difference);
            scheduleItemRow.SetField(ScheduleItemEntity.ReminderDateUtc, newReminderDateUtcLocalized);
        }
    }

    /// <summary>
    /// Marks every row of the table as Added. SetAdded requires each row to be Unchanged when it is
    /// called.
    /// </summary>
    private static void ChangeRowsToAdded(DataTable dataTable)
    {
        foreach (DataRow rowToChange in dataTable.Rows)
            rowToChange.SetAdded();
    }

    /// <summary>
    /// Allocates a new identifier for every row of the entity's table, one service call per row,
    /// and writes it to the given key column.
    /// </summary>
    private static void ReallocateKey(ICommonDataService dataService, DataSet dataSet, EntityBase entity,
                                      DataColumnDescriptor keyName)
    {
        foreach (DataRow row in dataSet.Tables[entity.TableName].Rows)
        {
            int uniqueID = dataService.AllocateUniqueIdentifier(entity);
            row.SetField(keyName, uniqueID);
        }
    }

    /// <summary>
    /// Collects the series row, fiscal year end offset and statuses for Generate. It issues one
    /// query only when there is something to look up, and otherwise returns the defaults.
    /// </summary>
    private static LookupData GetLookupData(ICommonDataService dataService, int scheduleItemKey,
                                            DataSet commitDataSet, DataRow scheduleItemSeriesRecord)
    {
        LookupData returnObject = new LookupData
        {
            ScheduleItemLastInSeriesRow = scheduleItemSeriesRecord,
            ClientFyeOffset = 0,
            ClientStatus = ClientStatus.Active,
            EngagementStatus = EngagementStatus.Active
        };

        var subqueries =
            new List<Expression>();
        // The last-in-series row is queried only when the caller did not supply one. The query is
        // restricted to the series of the given item and reduced to the columns of an empty
        // Schedule_Item_Last_In_Series table.
        if (scheduleItemSeriesRecord == null)
        {
            DataTable sourceTable = ScheduleItemLastInSeriesEntity.Instance.GetEmpty()
                                                                  .Tables[
                                                                      "Schedule_Item_Last_In_Series"];
            subqueries.Add(
                Entities.ScheduleItemLastInSeries.Restrict(Fields.ScheduleItemSeriesKey.In(
                                                               Entities.ScheduleItem.Restrict(
                                                                           Fields.ScheduleItemKey ==
                                                                           scheduleItemKey)
                                                                       .DropAllBut(
                                                                           Fields.ScheduleItemSeriesKey)))
                          .DropAllBut(FieldReference.FromDataTable(sourceTable)));
        }

        // The engagement status query is added only when the item is in the dataset and has an
        // engagement key.
        DataRow scheduleItemRow =
            commitDataSet.Tables["Schedule_Item"].Rows.Find(scheduleItemKey);
        if (scheduleItemRow != null)
        {
            int? engagementKey =
                scheduleItemRow.Field<int?>(ScheduleItemEntity.EngagementKey);
            if (engagementKey != null)
            {
                subqueries.Add(
                    Entities.Engagement.Restrict(Fields.EngagementKey == engagementKey.Value)
                            .DropAllBut(Fields.EngagementStatusKey));
            }
        }

        // With no subqueries, for example a supplied series row and no engagement, no query runs
        // and the defaults stand.
        if (subqueries.Count > 0)
        {
            Expression fullExpression = subqueries[0];
            // Subqueries are chained with LeftJoin in list order, so the series query, when
            // present, is the left side. With a single subquery the loop body never runs.
            for (int i = 1; i < subqueries.Count; i++)
                fullExpression = fullExpression.LeftJoin(subqueries[i]);

            DataTable table = dataService.QueryTable(fullExpression);
            foreach (DataRow row in table.Rows)
            {
                // Any result row with a series key column becomes the series row. If several rows
                // come back, the last one wins.
                if (row.Table.Columns[Fields.ScheduleItemSeriesKey.Name] != null)
                    returnObject.ScheduleItemLastInSeriesRow = row;
                // Client values are read only when the result has a non-null ClientKey column, and
                // each value only if its column exists.
                if ((row.Table.Columns.Contains(Fields.ClientKey.Name)) && (!row.IsNull(Fields.ClientKey.Name)))
                {
                    DataColumn clientFyeMonthColumn = row.Table.Columns[Fields.FiscalYearEndMonth.Name];
                    // The month is reduced modulo 12, so month 12 gives offset 0 and month 6 gives
                    // 6.
                    if (clientFyeMonthColumn != null)
                        returnObject.ClientFyeOffset = row.Field<int>(clientFyeMonthColumn) % 12;
                    DataColumn clientStatusColumn = row.Table.Columns[Fields.ClientStatusKey.Name];
                    if (clientStatusColumn != null)
                        returnObject.ClientStatus = row.Field<ClientStatus>(clientStatusColumn);
                }

                // The engagement status is taken from any row that has the column, so the last row
                // read wins.
                DataColumn engagementStatusColumn = row.Table.Columns[Fields.EngagementStatusKey.Name];
                if (engagementStatusColumn != null)
                    returnObject.EngagementStatus = row.Field<EngagementStatus>(engagementStatusColumn);
            }
        }

        return returnObject;
    }

    /// <summary>
    /// Builds an empty schema with every table Generate and the loaders need, then adds the
    /// relations between them. No data is loaded here.
    /// </summary>
    public static DataSet CreateGeneralDataSet(ICommonDataService dataService)
    {
        DataSet result = ScheduleItemGroupModel.FillBaseSchema(dataService.LanguageProvider.Language, dataService.GetGlossaryTerms());

        ProjectEntity.Instance.FillSchema(result, false);
        ProjectExtensionEntity.Instance.FillSchema(result, false);
        TaskEntity.Instance.FillSchema(result, false);
        ScheduleItemBudgetRemainingEntryEntity.Instance.FillSchema(result, false);
        ScheduleEntryEntity.Instance.FillSchema(result, false);
        CustomFieldEntity.Instance.FillSchema(result, false);
        CustomValueEntity.Instance.FillSchema(result, false);
        // Adds the tables the links control needs, so LinksControlData.Get can fill them later.
        EntityBase.BuildSchema(result, LinksControlData.RequiredEntities);
        EntityTools.AddRelations(dataService, result);

        return result;
    }

    /// <summary>
    /// A null restriction loads nothing. Otherwise the item rows are filled first, because the link
    /// and custom value loaders read the Schedule_Item rows already in the dataset.
    /// </summary>
    public static void GetScheduleItems(ICommonDataService dataService, Expression restriction, DataSet dataSet)
    {
        if (restriction is null)
            return;

        // Fills Schedule_Item through a data adapter built for the dataset, restricted by the
        // given expression.
        dataService.CreateDataAdapter(dataSet, "Schedule_Item").Fill(dataSet, restriction);
        GetScheduleItemLinks(dataService, dataSet);
        GetScheduleItemCustomValues(dataService, dataSet);
    }

    private static void GetScheduleItemLinks(ICommonDataService dataService, DataSet dataSet)
    {
        // Links are fetched item by item, one LinksControlData.Get call per loaded Schedule_Item
        // row.
        foreach (DataRow scheduleItemRow in dataSet.Tables["Schedule_Item"].Rows)
        {
            LinksControlData.Get(dataService, dataSet, "Schedule_Item",
                                 scheduleItemRow.Field<int>(ScheduleItemEntity.ScheduleItemKey));
        }
    }

    /// <summary>
    /// Loads custom values for the schedule items, projects and tasks already in the dataset,
    /// together with the custom field rows they reference, in one query.
    /// </summary>
    private static void GetScheduleItemCustomValues(ICommonDataService dataService, DataSet dataSet)
    {
        Expression customValueExpression = null;
        // Keys of non-deleted items, excluding Project and Message types, become constant
        // expressions for an IN list.
        Expression[] candidateScheduleItemKeys =
            DataSetToolsInPractice.RowsOfTable(dataSet, "Schedule_Item")
                   .Where(row => row.RowState != DataRowState.Deleted)
                   .Select(schedueleItemRow => new
                                 {schedueleItemRow, scheduleItemType = schedueleItemRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey)})
                   .Select(typedRow => new
                                 {typedRow, scheduleItemKey = typedRow.schedueleItemRow.Field<int>(ScheduleItemEntity.ScheduleItemKey)})
                   .Where(keyedRow => keyedRow.typedRow.scheduleItemType != ScheduleItemType.Project && keyedRow.typedRow.scheduleItemType != ScheduleItemType.Message)
                   .Select(keyedRow => new Expression(keyedRow.scheduleItemKey)).ToArray();
        if (candidateScheduleItemKeys.Length > 0)
        {
            // Custom values are matched by the Schedule_Item table information key plus the row
            // key, because RowKey alone does not identify the owning table.
            Expression scheduleItemCustomValueRestriction = Fields.TableInformationKey == TableInfo.ScheduleItem.TableInformationKey
                    & Fields.RowKey.In(candidateScheduleItemKeys);
            customValueExpression =
                Entities.CustomValue.Restrict(scheduleItemCustomValueRestriction)
                        .DropAllBut(FieldReference
                                        .FromDataTable(
                                                       dataSet.Tables["Custom_Value"]));
        }

        // Projects and tasks are handled the same way, each pairing a table name with the column
        // that holds its schedule item key.
        foreach (KeyValuePair<string, string> tableInfoMap in new[]
         {
             new KeyValuePair<string, string>("Project", ProjectEntity.ScheduleItemKey),
             new KeyValuePair<string, string>("Task", TaskEntity.ScheduleItemKey)
         })
        {
            // The distinct key values from that column are read into a table. An empty table means
            // there is nothing to query for that entity.
            DataTable keys =
                DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(dataSet.Tables[tableInfoMap.Key].Columns[tableInfoMap.Value]);
            if (keys.Rows.Count > 0)
            {
                Expression customValueRestriction =
                    Fields.TableInformationKey ==
                    TableInfo.ForName(tableInfoMap.Key).TableInformationKey &
                    Fields.RowKey.In(new Expression(keys));
                Expression customValueRestrict =
                    Entities.CustomValue.Restrict(customValueRestriction)
                            .DropAllBut(FieldReference
                                            .FromDataTable(
                                                           dataSet.Tables["Custom_Value"]));
                // Each per-table query is combined with Union, so all custom values come back in
                // one result set.
                if (customValueExpression is null)
                    customValueExpression = customValueRestrict;
                else
                    customValueExpression = customValueExpression.Union(customValueRestrict);
            }
        }

        // Nothing is queried when no keys were found at all.
        if (customValueExpression is not null)
        {
            // Custom fields are restricted to those referenced by the selected custom values. Both
            // tables are fetched in one QueryTables call.
            DataSet tempDataSet =
                dataService.QueryTables(new[] {
                    new TableQuery("Custom_Field",
                                   Entities.CustomField.Restrict(Fields.CustomFieldKey.In(customValueExpression.DropAllBut(
                                                                     Fields.CustomFieldKey)))
                                           .DropAllBut(FieldReference.FromDataTable(
                                                           dataSet.Tables[
                                                               "Custom_Field"]))),
                    new TableQuery("Custom_Value", customValueExpression) });
            // Merging adds the fetched rows to the existing Custom_Field and Custom_Value tables.
            dataSet.Merge(tempDataSet);
        }
    }

    /// <summary>
    /// Returns the localized security message for adding or deleting a project or task, filled with
    /// placeholder tokens. Any other table name or row state throws ArgumentOutOfRangeException.
    /// </summary>
    [NotNull]
    public static string GetErrorMessage([NotNull] CultureInfo cultureInfo,
                                         ScheduleItemMultipleOfficeSecurityErrorMessageTableName tableName,
                                         DataViewRowState action)
    {
        switch (tableName)
        {
            case ScheduleItemMultipleOfficeSecurityErrorMessageTableName.Project:
                // Only Added and Deleted have messages. Other DataViewRowState values, including
                // combinations, reach the default branch and throw.
                switch (action)
                {
                    case DataViewRowState.Added:
                        return
                            StringFormatter.Format(
                                                   PracticeSchemaStrings.ScheduleItem_Project_Add_Error(cultureInfo),
                                                   "<Projects>", "<Engagements>", "<Offices>");
                    case DataViewRowState.Deleted:
                        return
                            StringFormatter.Format(
                                                   PracticeSchemaStrings.ScheduleItem_Project_Delete_Error(cultureInfo),
                                                   "<Projects>", "<Engagements>", "<Offices>");
                    default:
                        throw new ArgumentOutOfRangeException(nameof(action));
                }
            case ScheduleItemMultipleOfficeSecurityErrorMessageTableName.Task:
                // Same rule as for projects, using the task messages and the project task
                // placeholder.
                switch (action)
                {
                    case DataViewRowState.Added:
                        return
                            StringFormatter.Format(
                                                   PracticeSchemaStrings.ScheduleItem_Task_Add_Error(cultureInfo),
                                                   "<ProjectTasks>", "<Engagements>", "<Offices>");
                    case DataViewRowState.Deleted:
                        return
                            StringFormatter.Format(
                                                   PracticeSchemaStrings.ScheduleItem_Task_Delete_Error(cultureInfo),
                                                   "<ProjectTasks>", "<Engagements>", "<Offices>");
                    default:
                        throw new ArgumentOutOfRangeException(nameof(action));
                }
            default:
                throw new ArgumentOutOfRangeException(nameof(tableName));
        }
    }
}
