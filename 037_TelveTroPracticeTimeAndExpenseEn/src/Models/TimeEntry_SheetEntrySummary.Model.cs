/*
 * Rolls sheet entries up into one row per staff member and sheet date, and wraps each resulting
 * row as a model that drives display and the approve and post actions. GetDefaultExpression
 * produces the grouped totals, the approval and posting status codes and the comp time columns.
 * The property getters read those same column names back from DataSourceRow.
 * GenerateSummaryBindingList turns a DataSet into summary models and attaches to each the matching
 * detail rows from the Sheet_Entry table. After detail entries change, RefreshApprovedPostedState
 * recomputes both status codes locally from the attached entries, using the same Yes/No/Partial
 * rule as the query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Integration;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    using ExpressionExtensions = TelveTro.PracticeSchema.ExpressionExtensions;

    using PracticeSchema = TelveTro.PracticeSchema.Fields;

    /// <summary>
    /// This class models Sht Sht Sheet Entry Summary
    ///
    /// The DataRow may be set either by calling <c>CreateNewDataRow</c> on an existing table or by setting
    /// the <b>DataSourceRow</b> property.
    ///
    /// </summary>
    public class TimeEntry_SheetEntrySummaryModel : ModelBase
    {
        // Child Collections

        readonly CustomFieldModelCollection<TimeEntry_SheetEntryModel> _timeEntry_SheetEntryModels;

        // Constructors

        #region Constructors

        public TimeEntry_SheetEntrySummaryModel(CustomFieldValueQueryReference customFieldValueQueryReference)
        {
            // Each summary owns its own child collection, which PopulateSheetEntryModelList fills
            // and RefreshApprovedPostedState later reads. The data service is taken from
            // ServiceManager when the model is constructed, not when the collection is used.
            _timeEntry_SheetEntryModels =
                new CustomFieldModelCollection<TimeEntry_SheetEntryModel>(customFieldValueQueryReference, ServiceManager.CurrentDataService);
        }

        #endregion Constructors

        #region GetDefaultExpression

        /// <summary>
        /// Gets the default table expression used with a IPaginationCommonDataService
        /// </summary>
        /// <returns>
        ///  Returns the default table expression
        /// </returns>
        public static Expression GetDefaultExpression(
            Expression sheetEntryRestriction, bool unapprovedOnly, bool unpostedOnly)
        {
            // These column names must match the strings the property getters read, for example
            // "hours_sum" in TotalHours, and the names returned by
            // TranslateFromPropertyToFieldName. Renaming one side alone breaks the lookup.
            FieldReference timeDollarsField = new FieldReference("time_amount");
            FieldReference expenseDollarsField = new FieldReference("expense_amount");
            FieldReference approvedStatusField = new FieldReference("approved");
            FieldReference postedStatusField = new FieldReference("posted");
            FieldReference entryCountField = new FieldReference("entries");
            FieldReference cumTimeHoursField = new FieldReference("hours_sum");
            FieldReference cumTimeUnitsField = new FieldReference("unit_sum");

            // Both stay null when neither filter flag is set, so the later Restrict calls receive
            // null in place of an extra condition.
            Expression postRestriction = null;
            Expression compTimeRestriction = null;

            //Only applies these restrictions if one of the 2 options are selected
            if (unapprovedOnly || unpostedOnly)
            {
                // Keeps a sheet entry row only if some sheet entry with the same staff key and
                // sheet date is unapproved and/or unposted, depending on the flags. The inner
                // copy's columns are prefixed "x__" to tell them apart from the outer row. A false
                // flag contributes null in place of its term. Because this tests the whole
                // staff/date group rather than the row itself, every row of a qualifying group
                // passes. The summed totals therefore still include the group's approved or posted
                // entries.
                postRestriction =
                    Expression.Exists(
                        Entities.SheetEntry.Restrict(
                            (unapprovedOnly ? PracticeSchema.ApprovedStaffKey.IsNull() : null)
                            & (unpostedOnly ? PracticeSchema.PostedStaffKey.IsNull() : null))
                            .Prefix("", "x__")
                            .Restrict(
                                PracticeSchema.SheetDate == PracticeSchema.SheetDate.Prefix("x__")
                                & PracticeSchema.StaffKey == PracticeSchema.StaffKey.Prefix("x__")));

                // Applied after summarizing, this tests the computed group status columns. With
                // unapprovedOnly set, a group whose approved status is Yes is dropped, and
                // unpostedOnly does the same for posted. Groups with No or Partial remain.
                compTimeRestriction = Expression.Constant(
                                      (unapprovedOnly
                                           ? new FieldReference("approved") !=
                                             ApprovedPostedStatus.Yes
                                           : null)
                                      &
                                      (unpostedOnly
                                           ? new FieldReference("posted") != ApprovedPostedStatus.Yes
                                           : null));
            }

            // Rows passing both restrictions are grouped by staff key, sheet date and the two
            // staff id columns. Each group gets entries as its row count. hours_sum and unit_sum
            // sum Units for Time and Expense activities respectively, and time_amount and
            // expense_amount split Amount the same way, with other rows adding 0.00. approved and
            // posted are Yes when every row has that staff key set, No when none has, else
            // Partial; for example, 4 rows with 1 approved gives Partial. Comp time is left-joined
            // on staff key and sheet date, so groups without comp time still appear.
            return
                Entities.SheetEntry
                    .Restrict(sheetEntryRestriction & postRestriction)
                    .SummarizeBy(
                        new[]
                        {
                            PracticeSchema.StaffKey, PracticeSchema.SheetDate, PracticeSchema.StaffStaffId,
                            new FieldReference("staff__staff_id_sortable"),
                        },
                        entryCountField.DefinedAs(Expression.Count()),
                        cumTimeHoursField.DefinedAs(
                            Expression.Constant(
                                Expression.Sum(
                                    Expression.IfThenElse(
                                        PracticeSchema.ActivityActivityMethodKey == ActivityMethod.Time,
                                        PracticeSchema.Units, (Expression)0.00M)))
                        ),
                        cumTimeUnitsField.DefinedAs(
                            Expression.Constant(
                                Expression.Sum(
                                    Expression.IfThenElse(
                                        PracticeSchema.ActivityActivityMethodKey == ActivityMethod.Expense,
                                        PracticeSchema.Units, (Expression)0.00M)))
                        ),
                        timeDollarsField.DefinedAs(
                            Expression.Constant(
                                Expression.Sum(
                                    Expression.Case(
                                        PracticeSchema.ActivityActivityMethodKey == ActivityMethod.Time,
                                        PracticeSchema.Amount,
                                        new[]
                                                      {
                                                          (Expression)true,
                                                          (Expression)
                                                          0.00M
                                                      }))
                                )
                            ),
                        expenseDollarsField.DefinedAs(
                            Expression.Constant(
                                Expression.Sum(
                                    Expression.Case(
                                        PracticeSchema.ActivityActivityMethodKey == ActivityMethod.Expense,
                                        PracticeSchema.Amount,
                                        new[]
                                                      {
                                                          (Expression)true,
                                                          (Expression)
                                                          0.00M
                                                      }))
                                )
                            ),
                        approvedStatusField.DefinedAs(
                                                     Expression.Constant(
                                                         Expression.Case(
                                                             ExpressionExtensions.CountNotNull(
                                                                 PracticeSchema.ApprovedStaffKey)
                                                             == Expression.Count(),
                                                             (Expression)ApprovedPostedStatus.Yes,
                                                             new[]
                                                                 {
                                                                     ExpressionExtensions.CountNotNull(
                                                                         PracticeSchema.ApprovedStaffKey) ==
                                                                     (Expression)0,
                                                                     (Expression)ApprovedPostedStatus.No,
                                                                     (Expression)true,
                                                                     (Expression)
                                                                     ApprovedPostedStatus.Partial
                                                                 }))
                        ),
                        postedStatusField.DefinedAs(
                                                   Expression.Constant(
                                                       Expression.Case(
                                                           ExpressionExtensions.CountNotNull(PracticeSchema.PostedStaffKey)
                                                           == Expression.Count(),
                                                           (Expression)ApprovedPostedStatus.Yes,
                                                           new[]
                                                               {
                                                                   ExpressionExtensions.CountNotNull(
                                                                       PracticeSchema.PostedStaffKey) ==
                                                                   (Expression)0,
                                                                   (Expression)ApprovedPostedStatus.No,
                                                                   (Expression)true,
                                                                   (Expression)
                                                                   ApprovedPostedStatus.Partial
                                                               }))
                        )
                    )
                    .LeftJoin(
                        Entities.StaffBenefitEntry
                            .Join(
                                Entities.StaffBenefit
                                    .Join(Entities.Benefit.Restrict(PracticeSchema.BenefitTypeKey == Expression.Constant((Expression)BenefitType.CompTime))
                                            .DropAllBut(
                                            PracticeSchema.BenefitKey),
                                        PracticeSchema.BenefitKey)
                                    .DropAllBut(
                                    PracticeSchema.StaffBenefitKey, PracticeSchema.StaffKey,PracticeSchema.Active),
                                PracticeSchema.StaffBenefitKey).SummarizeBy(new[] { PracticeSchema.StaffKey, PracticeSchema.SheetDate }, 
                                PracticeSchema.Hours.DefinedAs(Expression.Sum(PracticeSchema.Hours)),
                                PracticeSchema.Active.DefinedAs(Expression.Constant(Expression.Max(Expression.IfThenElse(PracticeSchema.Active == true, (Expression)1, (Expression)0))))
                            )
                    , new[] { PracticeSchema.StaffKey, PracticeSchema.SheetDate })
                    .Restrict(compTimeRestriction);
        }

        #endregion GetDefaultExpression

        /// <summary>
        /// Manually added property not part of expression
        /// </summary>
        public bool Selected
        {
            // Holds UI selection state only and is not backed by a column. It is lost when the
            // model is rebuilt, and TranslateFromPropertyToFieldName maps no column for it.
            get; set;
        }

        /// <summary>
        /// Gets or sets the staff__staff_id
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Staff__staff_id
        /// </summary>
        public string StaffId
        {
            // Null-Coalesce: staff__staff_id
            // Non-Null:      staff__staff_id
            get
            {
                // Returns an empty string rather than null when the column has no value.
                return GetValue_String("staff__staff_id", string.Empty);
            }
            set
            {
                SetValue_String("staff__staff_id", value);
            }
        }

        /// <summary>
        /// Gets or sets the staff_KEY
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Staff_KEY
        /// </summary>
        public int? StaffKey
        {
            // Null-Coalesce: staff_KEY
            // Non-Null:      staff_KEY
            get
            {
                // Nullable, so a row without a staff key reads as null.
                // PopulateSheetEntryModelList formats this value into its detail-row filter.
                return GetValue_NullableInt("staff_KEY");
            }
            set
            {
                SetValue_NullableInt("staff_KEY", value);
            }
        }

        /// <summary>
        /// Gets or sets the sheet_date
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Sheet_date1
        /// </summary>
        public DateTime SheetDate
        {
            // Null-Coalesce: sheet_date
            // Non-Null:      sheet_date
            get
            {
                // A missing date reads as DateTime.MinValue, and that value then goes into the
                // detail-row filter in PopulateSheetEntryModelList.
                return GetValue_DateTime("sheet_date", DateTime.MinValue);
            }
            set
            {
                SetValue_DateTime("sheet_date", value);
            }
        }


        /// <summary>
        /// Gets the entry count
        ///
        /// </summary>
        public int EntryCount
        {
            get
            {
                // Comes from the Count in GetDefaultExpression, which is the number of sheet entry
                // rows in the group at query time. RefreshApprovedPostedState compares against
                // this stored number, not against the size of SheetEntryBindingList.
                return GetValue_Int("entries");
            }
        }


        /// <summary>
        /// Gets whether the comp time is active. for now fetch from the entity
        ///
        /// </summary>
        public bool CompTimeActive
        {
            get
            {
                // Reads the Active column of the left-joined comp time summary. That column is the
                // maximum of 1 for active and 0 for inactive over the staff member's CompTime
                // benefit entries for that date, so it is 1 when any of them is active. Only the
                // value 1 yields true.
                return GetValue_Int((string)StaffBenefitEntity.Active)==1;
            }
        }


        /// <summary>
        /// Gets the comp time. for now fetch from the entity
        ///
        /// </summary>
        public decimal CompTime
        {
            get
            {
                // The "hours" column is the summed Hours of CompTime benefit entries for this
                // staff member and date, taken from the left join in GetDefaultExpression. An
                // absent value reads as zero.
                return GetValue_Decimal("hours", decimal.Zero);
            }
        }

        /// <summary>
        /// Gets the total_units
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Units+SPACE+Sum
        /// </summary>
        public decimal TotalUnits
        {
            // Null-Coalesce: TimeEntry_SheetEntrySummary.UnitSum
            // Non-Null:      unit_sum
            get
            {
                // unit_sum totals Units only for Expense-method activities, while hours_sum below
                // totals Units only for Time-method activities.
                return GetValue_Decimal("unit_sum", decimal.Zero);
            }
        }

        /// <summary>
        /// Gets the total_hours
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Hours+SPACE+Sum
        /// </summary>
        public decimal TotalHours
        {
            // Null-Coalesce: TimeEntry_SheetEntrySummary.HoursSum
            // Non-Null:      hours_sum
            get
            {
                // Entries whose activity method is not Time contribute 0.00 to this sum, so a
                // group of only expenses reads 0.
                return GetValue_Decimal("hours_sum", decimal.Zero);
            }
        }

        /// <summary>
        /// Gets the time_amount
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Amount2
        /// </summary>
        public decimal? TimeAmount
        {
            // Without the WIP amount view privilege this returns null instead of the amount. That
            // hides only the time dollars, since ExpenseAmount below has no such check. The
            // privilege is checked again on every read.
            get
            {
                //Prior behavior Neither Dollar column shows.
                //New behavior only the Time $ column NOT the Expense $ column should hide based of the privilage View WIP Amount
                return ServiceManager.CurrentAuthorization.Privileges.HasRole(
                           Privileges.CSP_Data_TEEntry_WIPAmount_View)
                           ? GetValue_Decimal("time_amount", decimal.Zero)
                           : (decimal?)null;
            }
        }


        /// <summary>
        /// Gets the expense_amount
        ///
        /// Declaring Entity  = TimeEntrySheetEntrySummaryEntity
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Amount3
        /// </summary>
        public decimal ExpenseAmount
        {
            get
            {
                // Sums Amount only for Expense-method entries and is returned regardless of
                // privileges, defaulting to zero.
                return GetValue_Decimal("expense_amount", decimal.Zero);
            }
        }


        /// <summary>
        /// Gets the approved_status
        ///
        /// Declaring Entity  = TimeEntrySheetEntrySummaryEntity
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Approved_status
        /// </summary>
        /// <remarks>
        /// Translated from: 
        /// case Approved_staff_KEY is not null
        /// 					When count() then ApprovedPostedStatus-Yes
        /// 					When 0 then ApprovedPostedStatus-No
        /// 					else  ApprovedPostedStatus-Partial
        /// 		 end
        /// </remarks>
        public string Approved
        {
            get
            {
                // The stored integer is the status code computed by the query or by
                // RefreshApprovedPostedState. GetApprovedPostedState turns it into a display
                // string.
                return GetApprovedPostedState(GetValue_Int("approved"));
            }
        }


        /// <summary>
        /// Gets the posted_status
        ///
        /// Declaring Entity  = TimeEntrySheetEntrySummaryEntity
        ///
        /// Alias Chain = TimeEntry_SheetEntrySummary_VSheet_Entry_Summary.Posted_status
        /// </summary>
        /// <remarks>
        /// Translated from: 
        /// case Posted_staff_KEY is not null
        /// 					When count() then ApprovedPostedStatus-Yes
        /// 					When 0 then ApprovedPostedStatus-No
        /// 					else  ApprovedPostedStatus-Partial
        /// 		 end
        /// </remarks>
        public string Posted
        {
            get
            {
                return GetApprovedPostedState(GetValue_Int("posted"));
            }
        }

        static string GetApprovedPostedState(int approvedPostedStatus)
        {
            // Maps the numeric codes 1, 2 and 3 to localized strings. Any other value, such as 0,
            // falls through to an empty string.
            switch (approvedPostedStatus)
            {
                case (int)ApprovedPostedStatus.Yes:
                    return TimeAndExpenseEntryStrings.TimeEntry_SheetEntrySummaryModel_YesApprovedPostedState;
                case (int)ApprovedPostedStatus.No:
                    return TimeAndExpenseEntryStrings.TimeEntry_SheetEntrySummaryModel_NoApprovedPostedState;
                case (int)ApprovedPostedStatus.Partial:
                    return TimeAndExpenseEntryStrings.TimeEntry_SheetEntrySummaryModel_PartialApprovedPostedState;
            }
            return string.Empty;
        }

        /// <summary>
        /// Boolean property indicating whether this model allows Approve.
        /// </summary>
        public bool AllowsApprove
        {
            // Approve is offered unless every entry is already approved, so groups with No or
            // Partial status both allow it.
            get { return (GetValue_Int("approved") != (int)ApprovedPostedStatus.Yes); }
        }


        /// <summary>
        /// Boolean property indicating whether this model allows Unapprove.
        /// </summary>
        public bool AllowsUnapprove
        {
            // Unapprove is offered unless no entry is approved, so groups with Yes or Partial
            // status allow it. A Partial group therefore allows both approve and unapprove.
            get { return (GetValue_Int("approved") != (int)ApprovedPostedStatus.No); }
        }


        /// <summary>
        /// Boolean property indicating whether this model allows Post.
        /// </summary>
        public bool AllowsPost
        {
            // Applies the AllowsApprove rule to the posted code: posting is offered unless every
            // entry is already posted.
            get { return (GetValue_Int("posted") != (int)ApprovedPostedStatus.Yes); }
        }


        /// <summary>
        /// Boolean property indicating whether this model allows unpost.
        /// </summary>
        public bool AllowsUnpost
        {
            // Applies the AllowsUnapprove rule to the posted code, so a Partial group allows both
            // post and unpost.
            get { return (GetValue_Int("posted") != (int)ApprovedPostedStatus.No); }
        }


        /// <summary>
        /// Used to refresh the approved_status and posted_status based on the entries associated with this summary model
        /// </summary>
        public void RefreshApprovedPostedState()
        {
            // Counts the attached detail entries that have an approver key or a poster key. It
            // then rewrites both status codes in the row with the query's Yes/No/Partial rule, so
            // the summary reflects local approve or post actions without requerying.
            int approvedCount = 0;
            int postedCount = 0;
            // The denominator is the query-time entry count, so the result relies on
            // SheetEntryBindingList holding exactly the group's entries. For example, with entries
            // 3, two children loaded and both approved, the result is Partial, not Yes.
            int entryCount = EntryCount;
            foreach (TimeEntry_SheetEntryModel sheetEntry in SheetEntryBindingList)
            {
                if (sheetEntry.Approved_staffKEY.HasValue)
                {
                    approvedCount++;
                }
                if (sheetEntry.Posted_staffKEY.HasValue)
                {
                    postedCount++;
                }
            }
            SetApprovedPostedState("approved", approvedCount, entryCount);
            SetApprovedPostedState("posted", postedCount, entryCount);
        }


        void SetApprovedPostedState(string fieldName, int count, int entryCount)
        {
            // Equality is tested before zero, so a group with entryCount 0 and count 0 is marked
            // Yes. With entryCount 5, a count of 5 gives Yes, 0 gives No and 3 gives Partial.
            if (count == entryCount)
            {
                SetValue_Int(fieldName, (int)ApprovedPostedStatus.Yes);
            }
            else if (count == 0)
            {
                SetValue_Int(fieldName, (int)ApprovedPostedStatus.No);
            }
            else
            {
                SetValue_Int(fieldName, (int)ApprovedPostedStatus.Partial);
            }
        }


        /// <summary>
        /// Gets the Sheet_Entry Binding List
        ///
        ///
        /// Declaring Entity  = SheetEntryEntity
        /// </summary>
        public BindingList<TimeEntry_SheetEntryModel> SheetEntryBindingList
        {
            // Returns the collection created in the constructor. The field is readonly, so every
            // caller adds to and reads the same instance.
            get { return _timeEntry_SheetEntryModels; }
        }

        /// <summary>
        /// This method takes a DataSet and returns a collection of TimeEntrySheetEntrySummaryModel objects 
        /// </summary>
        public static BindingList<TimeEntry_SheetEntrySummaryModel> GenerateSummaryBindingList(DataSet sheetEntryData, CustomFieldValueQueryReference customFieldQueryReference)
        {
            BindingList<TimeEntry_SheetEntrySummaryModel> models = new BindingList<TimeEntry_SheetEntrySummaryModel>();

            // Is null if the DataSet has no Sheet_Entry table. In that case
            // PopulateSheetEntryModelList leaves each summary without children.
            DataTable sheetEntryTable = sheetEntryData.Tables["Sheet_Entry"];

            // Without a Sheet_Entry_Summary table the result is an empty list rather than null.
            if (sheetEntryData.Tables["Sheet_Entry_Summary"] != null)
            {
                foreach (DataRow row in sheetEntryData.Tables["Sheet_Entry_Summary"].Rows)
                {
                    TimeEntry_SheetEntrySummaryModel summaryModel = new TimeEntry_SheetEntrySummaryModel(customFieldQueryReference);
                    // DataSourceRow must be set before the children are populated, because the
                    // child filter is built from this row's StaffKey and SheetDate.
                    summaryModel.DataSourceRow = row;
                    PopulateSheetEntryModelList(summaryModel, sheetEntryTable);
                    models.Add(summaryModel);
                }
            }

            return models;
        }

        public static void PopulateSheetEntryModelList(TimeEntry_SheetEntrySummaryModel summaryModel, DataTable sheetEntryTable)
        {
            if (sheetEntryTable != null)
            {
                // Selects the detail rows whose staff_KEY and sheet_date equal this summary's
                // values. DataSetExpressionFormatter renders the column names and values into the
                // DataTable.Select filter string.
                foreach (DataRow row in
                    sheetEntryTable.Select(
                        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", "staff_KEY",
                                      summaryModel.StaffKey, "sheet_date", summaryModel.SheetDate)
                        ))
                {
                    // Rows are appended to whatever the list already holds, since the list is not
                    // cleared first.
                    summaryModel.SheetEntryBindingList.Add(
                        new TimeEntry_SheetEntryModel {DataSourceRow = row});
                }
            }
        }


        public static string TranslateFromPropertyToFieldName(string propertyName)
        {
            // Maps a bindable property name to the column produced by GetDefaultExpression. The
            // match is case-sensitive, and names without a mapped column, such as Selected,
            // StaffKey or CompTimeActive, return null.
            switch (propertyName)
            {
                case ("StaffId"):
                    return "staff__staff_id";
                case ("SheetDate"):
                    return "sheet_date";
                case ("EntryCount"):
                    return "entries";
                case ("CompTime"):
                    return "hours";
                case ("TotalHours"):
                    return "hours_sum";
                case ("TotalUnits"):
                    return "unit_sum";
                case ("TimeAmount"):
                    return "time_amount";
                case ("ExpenseAmount"):
                    return "expense_amount";
                case ("Approved"):
                    return "approved";
                case ("Posted"):
                    return "posted";
            }
            return null;
        }


        /// <summary>
        /// Yes starts at 1, so No is 2 and Partial is 3. These numbers are written by the query and
        /// by SetApprovedPostedState, and 0 matches no member.
        /// </summary>
        enum ApprovedPostedStatus
        {
            Yes = 1,
            No,
            Partial
        }
    }
}
