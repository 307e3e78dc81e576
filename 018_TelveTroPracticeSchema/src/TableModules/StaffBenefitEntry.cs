/*
 * Defines the table module for staff benefit entries: it describes the entry table's columns,
 * checks the sign of entered hours against the entry type, regenerates Earned entries for a
 * benefit year and builds localized security messages. Generation runs in layers. A public entry
 * point builds query expressions, loads the benefit and allowance tables in one QueryTables call
 * and wraps them in a BenefitGenerationData. A per-staff step then picks that staff's
 * staff-benefit rows, a per-staff-benefit step deletes out-of-range entries and finds the last
 * kept Earned entry, and a recurrence loop adds one Earned row per instance. The same
 * BenefitGenerationData is shared by every staff benefit of a run, and its BenefitKey must be set
 * for each row before the type, rule or allowance is read. The year view edits a queried copy of
 * the entries and merges it into the caller's table only when something changed; the other entry
 * points edit the caller's table directly.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;
using Microsoft.VisualBasic;
using Formatter = TelveTro.Common.Formatter;
using DataSetExpressionFormatter = TelveTro.Common.DataSetExpressionFormatter;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Table module bound to the "Staff_Benefit_Entry" table. The descriptors, generation routines
    /// and message builders are static and need no instance. ColumnDescriptors and DataValidation
    /// are instance members and use the DataService held by the base class.
    /// </summary>
    public class StaffBenefitEntry : TableModuleBase
    {
        #region Construction

        /// <exclude />
        public StaffBenefitEntry(DataSet data, IDataService dataService) : base(data, "Staff_Benefit_Entry", dataService) { }

        #endregion

        #region ColumnDescriptors - Public Methods

        /// <summary>
        /// Descriptor for the entry's own key column. It is built on the first read and kept in a
        /// static field, so every caller and ColumnDescriptors share one instance. It is the only
        /// key descriptor here built with all three flags true, and it names its own table rather
        /// than a referenced one.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor StaffBenefitEntryKeyColumnDescriptor
        {
            get
            {
                // A null backing field means this is the first read; later reads skip construction
                // and return the cached descriptor.
                if (_staffBenefitEntryKeyColumnDescriptor == null)
                {
                    _staffBenefitEntryKeyColumnDescriptor = new KeyColumnDescriptor(StaffBenefitEntryEntity.StaffBenefitEntryKey, true, true, true, "Staff_Benefit_Entry");
                }
                return _staffBenefitEntryKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the column that links an entry to its Staff_Benefit row. The generation
        /// code filters and deletes entries by this column, one staff benefit at a time.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor StaffBenefitKeyColumnDescriptor
        {
            get
            {
                if (_staffBenefitKeyColumnDescriptor == null)
                {
                    _staffBenefitKeyColumnDescriptor = new KeyColumnDescriptor(StaffBenefitEntryEntity.StaffBenefitKey, false, false, false, "Staff_Benefit");
                }
                return _staffBenefitKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the column that links an entry to a Sheet_Entry row.
        /// CreateEarnedBenefitEntry never assigns this column, so generated Earned rows keep
        /// whatever default NewRow gives it.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor SheetEntryKeyColumnDescriptor
        {
            get
            {
                if (_sheetEntryKeyColumnDescriptor == null)
                {
                    _sheetEntryKeyColumnDescriptor = new KeyColumnDescriptor(StaffBenefitEntryEntity.SheetEntryKey, false, false, false, "Sheet_Entry");
                }
                return _sheetEntryKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the sheet date. Generated Earned entries get the same value here as in
        /// EntryDate.
        /// </summary>
        [NotNull]
        public static DateTimeColumnDescriptor SheetDateColumnDescriptor
        {
            get
            {
                if (_sheetDateColumnDescriptor == null)
                {
                    _sheetDateColumnDescriptor = new DateTimeColumnDescriptor(StaffBenefitEntryEntity.SheetDate, false, false);
                }
                return _sheetDateColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the entry date. Generation compares this column with the effective date
        /// and the begin date to decide what to delete. It also sorts on it to find the latest kept
        /// Earned entry.
        /// </summary>
        [NotNull]
        public static DateTimeColumnDescriptor EntryDateColumnDescriptor
        {
            get
            {
                if (_entryDateColumnDescriptor == null)
                {
                    _entryDateColumnDescriptor = new DateTimeColumnDescriptor(StaffBenefitEntryEntity.EntryDate, false, false);
                }
                return _entryDateColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the entry-type key. DataValidation casts this value to BenefitEntryType
        /// to choose the sign rule, and generation filters on it to isolate Earned entries.
        /// </summary>
        [NotNull]
        public static KeyColumnDescriptor BenefitEntryTypeKeyColumnDescriptor
        {
            get
            {
                if (_benefitEntryTypeKeyColumnDescriptor == null)
                {
                    _benefitEntryTypeKeyColumnDescriptor = new KeyColumnDescriptor(StaffBenefitEntryEntity.BenefitEntryTypeKey, false, false, false, "Benefit_Entry_Type");
                }
                return _benefitEntryTypeKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the free-text comments column. Generated Earned rows store an empty
        /// string here rather than DBNull.
        /// </summary>
        [NotNull]
        public static StringColumnDescriptor CommentsColumnDescriptor
        {
            get
            {
                if (_commentsColumnDescriptor == null)
                {
                    _commentsColumnDescriptor = new StringColumnDescriptor(StaffBenefitEntryEntity.Comments, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _commentsColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the hours as entered. It is given the whole decimal range as its bounds,
        /// so any sign limit on this column comes from DataValidation and depends on the entry
        /// type.
        /// </summary>
        [NotNull]
        public static DecimalColumnDescriptor HoursEnteredColumnDescriptor
        {
            get
            {
                if (_hoursEnteredColumnDescriptor == null)
                {
                    _hoursEnteredColumnDescriptor = new DecimalColumnDescriptor(StaffBenefitEntryEntity.HoursEntered, false, false, decimal.MinValue, decimal.MaxValue, false);
                }
                return _hoursEnteredColumnDescriptor;
            }
        }

        /// <summary>
        /// Descriptor for the hours column. The year-view query sums this column into BalanceYtd,
        /// and generated Earned rows store the same allowance here and in HoursEntered.
        /// </summary>
        [NotNull]
        public static DecimalColumnDescriptor HoursColumnDescriptor
        {
            get
            {
                if (_hoursColumnDescriptor == null)
                {
                    _hoursColumnDescriptor = new DecimalColumnDescriptor(StaffBenefitEntryEntity.Hours, false, false, decimal.MinValue, decimal.MaxValue, false);
                }
                return _hoursColumnDescriptor;
            }
        }
        #endregion

        #region ColumnDescriptors - Protected Methods

        /// <exclude />
        [NotNull]
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            // Collection of all nine column descriptors. It is built on the first read from the
            // static properties above, so it holds the same cached instances those properties
            // return.
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(StaffBenefitEntryKeyColumnDescriptor,
                                                                        StaffBenefitKeyColumnDescriptor,
                                                                        SheetEntryKeyColumnDescriptor,
                                                                        SheetDateColumnDescriptor,
                                                                        EntryDateColumnDescriptor,
                                                                        BenefitEntryTypeKeyColumnDescriptor,
                                                                        CommentsColumnDescriptor,
                                                                        HoursEnteredColumnDescriptor,
                                                                        HoursColumnDescriptor);
                }
                return _columnDescriptors;
            }
        }
        #endregion

        #region Validation - Public Methods

        /// <exclude />
        public override bool DataValidation(DataRow row)
        {
            // The base validation runs first and its result is what this method returns. The sign
            // checks below only attach column errors to the row and leave isValid as the base set
            // it.
            bool isValid = base.DataValidation(row);

            // Only rows that will be inserted or updated are checked. Deleted and unchanged rows
            // skip the sign rules entirely.
            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                // Hours Entered Error Checking
                DataColumn hoursEnteredDataColumn = row.Table.Columns[(string) StaffBenefitEntryEntity.HoursEntered];
                // If the column already carries an error, for example one set by the base
                // validation, the sign check is skipped. This leaves that message in place and
                // avoids the cast below. The cast expects a decimal value at this point.
                if (row.GetColumnError(hoursEnteredDataColumn).Length <= 0)
                {
                    // The row value is unboxed straight to decimal, so this step relies on the
                    // column holding a decimal when it has no prior error.
                    decimal hoursEntered = (decimal) row[hoursEnteredDataColumn];
                    // The type key is stored as an integer and cast to the enum. Types without a
                    // case below, if any, get no sign check.
                    BenefitEntryType benefitEntryType = (BenefitEntryType) row[(string) StaffBenefitEntryEntity.BenefitEntryTypeKey];
                    switch (benefitEntryType)
                    {
                        // Carryover adjustments and Used entries share one rule: HoursEntered must
                        // be zero or less. For example, Used with 8 gets an error, while -8 or 0
                        // passes.
                        case BenefitEntryType.CarryoverAdjustment:
                        case BenefitEntryType.Used:
                            // Verify comp time carry over adjustments and used comp time have hours of zero or negative
                            if (hoursEntered > 0M)
                            {
                                // The glossary supplies the firm's own terms for comp time and
                                // earned. They are inserted into the localized message so the
                                // wording matches the terms the firm has configured.
                                GlossaryTerms gterms = DataService.GetGlossaryTerms();
                                row.SetColumnError(hoursEnteredDataColumn,
                                                   StringFormatter.Format(PracticeSchemaStrings.StaffBenefitEntry_CarryoverAdjustmentOrUsedMustHaveZeroOrNegativeHours(DataService.LanguageProvider.Language),
                                                                          gterms.GetGlossaryTerm(CustomTerm.CompensatoryTimeOff).Singular,
                                                                          gterms.GetGlossaryTerm(CustomTerm.Earned).Singular));
                            }
                            break;
                        // Earned entries must have zero or more hours. For example, Earned with -2
                        // gets an error, while 0 or 3.5 passes.
                        case BenefitEntryType.Earned:
                            // Verify earned comp time rows have hours of zero or positive
                            if (hoursEntered < 0M)
                            {
                                // The lower-bound message shows 0 formatted with the HoursEntered
                                // column's scale and the service's format provider. With a scale
                                // of 2 and an invariant-style provider, the bound appears as 0.00.
                                row.SetColumnError(hoursEnteredDataColumn, StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_ValidateLowerBoundError(DataService.LanguageProvider.Language), Formatter.FormatNumber(0.0M, DataService.GetFormatProvider(), StaffBenefitEntryEntity.HoursEntered.Scale)));
                            }
                            break;
                    }
                }
            }
            return isValid;
        }
        #endregion

        #region Util Methods

        /// <exclude />
        public static int? GetNullableInt(object o)
        {
            // Returns a value only when the object is a boxed int. DBNull, null and other numeric
            // types such as a boxed long or short all yield null.
            if (o is int)
            {
                return (int?) o;
            }
            return null;
        }

        /// <exclude />
        public static DateTime? GetNullableDateTime(object o)
        {
            // Returns a value only when the object is a boxed DateTime. DBNull and null yield
            // null, so a missing hire date reaches generation as null.
            if (o is DateTime)
            {
                return (DateTime?) o;
            }
            return null;
        }
        #endregion

        #region Generation - Public Methods - Year View

        /// <exclude />
        public static void GenerateBenefitEntriesForBenefitYear([NotNull] ICommonDataService dataService,
                                                                       DateTime benefitYearBeginDate,
                                                                       DateTime benefitYearEndDate,
                                                                       bool useEffectiveDate,
                                                                       int? staffKey,
                                                                       int? benefitKey,
                                                                       [NotNull] DataTable staffBenefitEntryTable)
        {
            // Get Benefits
            Expression staffExpression = null;
            // staffExpression stays null when no staff key is given, and that null is passed on to
            // Restrict and Expression.And below.
            if (staffKey.HasValue)
            {
                staffExpression = Fields.StaffKey == staffKey.Value;
            }

            Expression staffBenefitExpression = staffExpression;
            // When a benefit key is given, it is combined with the staff condition, which may
            // itself be null. The combined condition limits both the staff-benefit query and the
            // entry query.
            if (benefitKey.HasValue)
            {
                staffBenefitExpression = Expression.And(
                                                        staffExpression,
                                                        Fields.BenefitKey == benefitKey.Value
                                                        );
            }

            // The benefit query is limited to one benefit when benefitKey has a value. The two
            // allowance queries built from it then load only rows for the benefits it returns.
            Expression benefitQuery = BenefitGenerationData.GetBenefitQueryByBenefitKey(benefitKey);
            Expression monthQuery = GetAccruableBenefitAllowanceByMonthQuery(benefitQuery);
            Expression staffLevelQuery = GetAccruableBenefitAllowanceByStaffLevelQuery(benefitQuery);
            // Only the key, the hire date and the level of each staff member are kept. These are
            // exactly the three fields the loop below reads from each staff row.
            Expression staffQuery = Entities.Staff.Restrict(staffExpression)
                                            .DropAllBut(new[]
                                            {
                                                Fields.StaffKey,
                                                Fields.DateHired,
                                                Fields.StaffLevelKey
                                            });

            //Query for StaffBenefit with the balance of entries dated before the benefit year begin date
            Expression staffBenefitQuery = Entities.StaffBenefit
                                               .Drop(Fields.BalanceYtd)
                                               .Restrict(staffBenefitExpression)
                                               .LeftJoin(Entities.StaffBenefitEntry
                                                              .Join(Entities.Firm
                                                                         .DropAllBut(Fields.BenefitYearBeginDate))
                                                              .Restrict(Fields.EntryDate < Fields.BenefitYearBeginDate)
                                                              .SummarizeBy(new[]
                                                                           {
                                                                               Fields.StaffBenefitKey
                                                                           }, new[]
                                                                              {
                                                                                  Fields.BalanceYtd.DefinedAs(Expression.Sum(Fields.Hours))
                                                                              }), // staffBenefit Query
                                                         new[]
                                                         {
                                                             Fields.StaffBenefitKey
                                                         })
                                               .Redefine(Fields.BalanceYtd, Expression.Coalesce(Fields.BalanceYtd, 0.00M))
                                               .DropAllBut(new[]
                                               {
                                                   Fields.StaffBenefitKey,
                                                   Fields.Active,
                                                   Fields.EffectiveDate,
                                                   Fields.StaffKey,
                                                   Fields.BenefitKey,
                                                   Fields.BalanceYtd
                                               });

            //Query for all StaffBenefitEntries of the selected staff and benefit
            Expression staffBenefitEntryQuery = Entities.StaffBenefitEntry
                                                        .Join(Entities.StaffBenefit
                                                                      .Restrict(
                                                                                staffBenefitExpression)
                                                                      .DropAllBut(Fields.StaffBenefitKey), // Inner join sub-expression
                                                              Fields.StaffBenefitKey)
                                                        .DropAllBut(new[]
                                                        {
                                                            Fields.StaffBenefitEntryKey,
                                                            Fields.UpdateDateUtc,
                                                            Fields.StaffBenefitKey,
                                                            Fields.BenefitEntryTypeKey,
                                                            Fields.SheetEntryKey,
                                                            Fields.SheetDate,
                                                            Fields.EntryDate,
                                                            Fields.Hours,
                                                            Fields.HoursEntered,
                                                            Fields.Comments
                                                        });

            // One QueryTables call returns a DataSet whose six tables are looked up by these names
            // below. Each Staff_Benefit row carries BalanceYtd: the sum of Hours of its entries
            // dated before the firm's benefit year begin date. The left join leaves it null when
            // there are none, and it is then coalesced to 0.00. For example, earlier entries of 8
            // and -3 give 5, and no earlier entries give 0.00. Staff_Benefit_Entry holds every
            // entry of the selected staff benefits.
            DataSet dataSet = dataService.QueryTables(new[] {
                                                      new TableQuery("Benefit", benefitQuery),
                                                      new TableQuery("Accruable_Benefit_Allowance_By_Month", monthQuery),
                                                      new TableQuery("Accruable_Benefit_Allowance_By_Staff_Level", staffLevelQuery),
                                                      new TableQuery("Staff", staffQuery),
                                                      new TableQuery("Staff_Benefit", staffBenefitQuery),
                                                      new TableQuery("Staff_Benefit_Entry", staffBenefitEntryQuery) });
            // Wraps the three benefit tables for the whole run. The constructor throws
            // ArgumentException if any lookup by name returned null.
            BenefitGenerationData benefitGenerationData = new BenefitGenerationData(dataSet.Tables["Benefit"], dataSet.Tables["Accruable_Benefit_Allowance_By_Month"], dataSet.Tables["Accruable_Benefit_Allowance_By_Staff_Level"]);

            // Generation adds and deletes rows in this queried table, not in the caller's table.
            // The caller's table only sees the result through the Merge below.
            DataTable staffBenefitEntryTempTable = dataSet.Tables["Staff_Benefit_Entry"];
            // Each staff row is processed in turn. DBNull hire dates and levels become null
            // through the GetNullable helpers, and the staff key column is cast directly, so it
            // must hold an int.
            foreach (DataRow staffRow in dataSet.Tables["Staff"].Rows)
            {
                GenerateStaffBenefitEntriesForStaffAndBenefitYear(dataService,
                                                                  benefitYearBeginDate,
                                                                  benefitYearEndDate,
                                                                  useEffectiveDate,
                                                                  (int) staffRow["staff_KEY"],
                                                                  GetNullableDateTime(staffRow["date_hired"]),
                                                                  GetNullableInt(staffRow["staff_level_KEY"]),
                                                                  benefitGenerationData,
                                                                  dataSet.Tables["Staff_Benefit"],
                                                                  staffBenefitEntryTempTable);
            }

            // HasChanges is true once any row was added or deleted without being accepted. If
            // generation changed nothing, the caller's table is left untouched.
            if (dataSet.HasChanges())
            {
                staffBenefitEntryTable.Merge(staffBenefitEntryTempTable);
            }
        }

        /// <exclude />
        public static void GenerateBenefitEntries([NotNull] ICommonDataService dataService,
                                                     DateTime benefitYearBeginDate,
                                                     DateTime benefitYearEndDate,
                                                     bool useEffectiveDate,
                                                     DateTime? dateHired,
                                                     int? staffLevel,
                                                     [NotNull] DataRow staffBenefitRow,
                                                     [NotNull] DataTable staffBenefitEntryTable)
        {
            // Loads the benefit rows through GetBenefitQuery with a null condition, plus the
            // allowance rows for those benefits. This gives the per-staff-benefit step everything
            // it needs for the single row supplied.
            Expression benefitQuery = BenefitGenerationData.GetBenefitQuery(null);
            Expression monthQuery = GetAccruableBenefitAllowanceByMonthQuery(benefitQuery);
            Expression staffLevelQuery = GetAccruableBenefitAllowanceByStaffLevelQuery(benefitQuery);

            // Only three tables are queried here. The staff benefit and its entries come from the
            // caller, so no Staff, Staff_Benefit or entry query is needed.
            DataSet dataSet = dataService.QueryTables(new[] { new TableQuery("Benefit", benefitQuery),
                                                      new TableQuery("Accruable_Benefit_Allowance_By_Month", monthQuery),
                                                      new TableQuery("Accruable_Benefit_Allowance_By_Staff_Level", staffLevelQuery) });

            // All three tables come from the query above, so the constructor's null checks pass as
            // long as QueryTables returns the tables under these names.
            BenefitGenerationData benefitGenerationData = new BenefitGenerationData(dataSet.Tables["Benefit"],
                                                                                          dataSet.Tables["Accruable_Benefit_Allowance_By_Month"],
                                                                                          dataSet.Tables["Accruable_Benefit_Allowance_By_Staff_Level"]);

            // The supplied row and entry table are edited in place. Deletions and new Earned rows
            // land directly in the caller's table, unlike the year view's merge.
            GenerateBenefitEntriesForStaffBenefitAndBenefitYear(dataService,
                                                                   benefitYearBeginDate,
                                                                   benefitYearEndDate,
                                                                   useEffectiveDate,
                                                                   dateHired,
                                                                   staffLevel,
                                                                   benefitGenerationData,
                                                                   staffBenefitRow,
                                                                   staffBenefitEntryTable);
        }
        #endregion

        #region Generation - Public Methods - Individual Staff

        /// <exclude />
        public static void GenerateBenefitEntriesByMonth([NotNull] ICommonDataService dataService,
                                                                DateTime benefitYearBeginDate,
                                                                DateTime benefitYearEndDate,
                                                                bool useEffectiveDate,
                                                                int staffKey,
                                                                DateTime? dateHired,
                                                                [NotNull] DataTable staffBenefitTable,
                                                                [NotNull] DataTable staffBenefitEntryTable)
        {
            // Get Benefits
            Expression benefitQuery = BenefitGenerationData.GetBenefitQuery(
                                                                            Fields.BenefitKey.In(
                                                                                                 Entities.AccruableBenefitAllowanceByMonth
                                                                                                         .Restrict(
                                                                                                                   Fields.BenefitKey.In(Entities.StaffBenefit.Restrict(Fields.StaffKey == staffKey)
                                                                                                                                               .DropAllBut(Fields.BenefitKey))
                                                                                                                   & Fields.ToMonth != int.MaxValue)
                                                                                                         .DropAllBut(Fields.BenefitKey))
                                                                           );
            // The benefit query above keeps only benefits that belong to this staff's staff
            // benefits and that have at least one by-month allowance row whose ToMonth is not
            // int.MaxValue. Only the by-month allowance rows for those benefits are then loaded.
            Expression monthQuery = GetAccruableBenefitAllowanceByMonthQuery(benefitQuery);

            // Only the benefit and by-month tables are queried in this view.
            DataSet dataSet = dataService.QueryTables(new[] { new TableQuery("Benefit", benefitQuery),
                                                      new TableQuery("Accruable_Benefit_Allowance_By_Month", monthQuery) });

            // AccruableBenefitAllowanceByStaffLevel not needed when view by month
            AccruableBenefitAllowanceByStaffLevelEntity.Instance.FillSchema(dataSet, false);

            // The staff-level table looked up here is expected to have been added by the
            // FillSchema call above. The BenefitGenerationData constructor throws if this lookup
            // returns null.
            BenefitGenerationData benefitGenerationData = new BenefitGenerationData(dataSet.Tables["Benefit"],
                                                                                          dataSet.Tables["Accruable_Benefit_Allowance_By_Month"],
                                                                                          dataSet.Tables["Accruable_Benefit_Allowance_By_Staff_Level"]);

            // staffLevel is passed as null, so GetAllowance skips the staff-level lookup and
            // always reads the by-month schedule, counting months from dateHired.
            GenerateStaffBenefitEntriesForStaffAndBenefitYear(dataService,
                                                                benefitYearBeginDate,
                                                                benefitYearEndDate,
                                                                useEffectiveDate,
                                                                staffKey,
                                                                dateHired,
                                                                null,
                                                                benefitGenerationData,
                                                                staffBenefitTable,
                                                                staffBenefitEntryTable);
        }

        /// <exclude />
        public static void GenerateBenefitEntriesByStaffLevel([NotNull] ICommonDataService dataService,
                                                                     DateTime benefitYearBeginDate,
                                                                     DateTime benefitYearEndDate,
                                                                     bool useEffectiveDate,
                                                                     int staffKey,
                                                                     int? staffLevel,
                                                                     [NotNull] DataTable staffBenefitTable,
                                                                     [NotNull] DataTable staffBenefitEntryTable)
        {
            // Get Benefits
            Expression benefitQuery = BenefitGenerationData.GetBenefitQuery(Fields.BenefitKey.In(
                                                                                                  Entities.AccruableBenefitAllowanceByStaffLevel
                                                                                                          .Restrict(Fields.BenefitKey.In(Entities.StaffBenefit.Restrict(Fields.StaffKey == staffKey)
                                                                                                                                                 .DropAllBut(new[]
                                                                                                                                                             {
                                                                                                                                                                 Fields.BenefitKey
                                                                                                                                                             })))
                                                                                                          .DropAllBut(Fields.BenefitKey))
                                                                           );
            // The benefit query above keeps only this staff's benefits that have rows in the
            // by-staff-level allowance table. Only those allowance rows are loaded for them.
            Expression staffLevelQuery = GetAccruableBenefitAllowanceByStaffLevelQuery(benefitQuery);

            // Only the benefit and by-staff-level tables are queried in this view.
            DataSet dataSet = dataService.QueryTables(new[] {
                                                      new TableQuery("Benefit", benefitQuery),
                                                      new TableQuery("Accruable_Benefit_Allowance_By_Staff_Level", staffLevelQuery) });

            // AccruableBenefitAllowanceByMonth not needed when view by staff level
            AccruableBenefitAllowanceByMonthEntity.Instance.FillSchema(dataSet, false);

            // The by-month table is expected to come from the FillSchema call above, and the
            // constructor throws if it is missing. If FillSchema adds it without rows, a level
            // with no matching allowance yields 0.00 from GetAllowance.
            BenefitGenerationData benefitGenerationData = new BenefitGenerationData(
                                                                                   dataSet.Tables["Benefit"],
                                                                                   dataSet.Tables["Accruable_Benefit_Allowance_By_Month"],
                                                                                   dataSet.Tables["Accruable_Benefit_Allowance_By_Staff_Level"]);

            // dateHired is passed as null. As a result, the recurrence gets no staff anniversary,
            // and any fallback to the month schedule counts months from today.
            GenerateStaffBenefitEntriesForStaffAndBenefitYear(dataService,
                                                                   benefitYearBeginDate,
                                                                   benefitYearEndDate,
                                                                   useEffectiveDate,
                                                                   staffKey,
                                                                   null,
                                                                   staffLevel,
                                                                   benefitGenerationData,
                                                                   staffBenefitTable,
                                                                   staffBenefitEntryTable);
        }
        #endregion

        #region Generation - Private methods - Stats

        /// <summary>
        /// Runs per-staff-benefit generation for every row of staffBenefitTable that belongs to one
        /// staff member. In the year view that table holds many staff, so the filter limits each
        /// call to one person's benefits.
        /// </summary>
        private static void GenerateStaffBenefitEntriesForStaffAndBenefitYear([NotNull] ICommonDataService dataService,
                                                                                     DateTime benefitYearBeginDate,
                                                                                     DateTime benefitYearEndDate,
                                                                                     bool useEffectiveDate,
                                                                                     int staffKey,
                                                                                     DateTime? dateHired,
                                                                                     int? staffLevel,
                                                                                     [NotNull] BenefitGenerationData benefitGenerationData,
                                                                                     [NotNull] DataTable staffBenefitTable,
                                                                                     [NotNull] DataTable staffBenefitEntryTable)
        {
            // Create the staffBenefit filter
            StringBuilder staffBenefitFilter = new StringBuilder(StaffBenefitEntity.StaffKey.ColumnName);
            // The filter reads as "<staff key column> = 42" for staff key 42. The value is
            // formatted by DataSetExpressionFormatter so it fits DataTable.Select syntax.
            staffBenefitFilter.Append(" = ");
            staffBenefitFilter.Append(DataSetExpressionFormatter.FormatItem(staffKey));
            // Iterate over each staffBenefit row that matches the staffKey.
            foreach (DataRow currentStaffBenefitRow in staffBenefitTable.Select(staffBenefitFilter.ToString()))
            {
                // Each staff benefit row is handled independently, but they all share the same
                // BenefitGenerationData, whose BenefitKey is reset inside the call.
                GenerateBenefitEntriesForStaffBenefitAndBenefitYear(dataService,
                                                                       benefitYearBeginDate,
                                                                       benefitYearEndDate,
                                                                       useEffectiveDate,
                                                                       dateHired,
                                                                       staffLevel,
                                                                       benefitGenerationData,
                                                                       currentStaffBenefitRow,
                                                                       staffBenefitEntryTable);
            }
        }

        /// <summary>
        /// Regenerates one staff benefit's entries. First it deletes every entry dated before the
        /// effective date, or every entry if there is no effective date. Then, for an accruable
        /// benefit with an effective date, it deletes Earned entries from the begin date onward. If
        /// the staff benefit is active, it adds new Earned entries from the latest kept one up to
        /// the year end. Deletions happen even when nothing is generated afterward.
        /// </summary>
        private static void GenerateBenefitEntriesForStaffBenefitAndBenefitYear([NotNull] ICommonDataService dataService,
                                                                                   DateTime benefitYearBeginDate,
                                                                                   DateTime benefitYearEndDate,
                                                                                   bool useEffectiveDate,
                                                                                   DateTime? dateHired,
                                                                                   int? staffLevel,
                                                                                   [NotNull] BenefitGenerationData benefitGenerationData,
                                                                                   [NotNull] DataRow staffBenefitRow,
                                                                                   [NotNull] DataTable staffBenefitEntryTable)
        {
            //NOTE:
            //The EffectiveDate is the date when the benefit started (when the balance was entered).
            //The EntryDate is the date the benefit is effective.
            //The entry date is not allowed to be before the effective date.

            DateTime? effectiveDate = staffBenefitRow[StaffBenefitEntity.EffectiveDate.ColumnName] as DateTime?;
            // The staff benefit key is cast directly, so it must be an int. The effective date is
            // read with "as", so DBNull becomes null.
            int staffBenefitKey = (int) staffBenefitRow[StaffBenefitEntity.StaffBenefitKey.ColumnName];
            // Setting BenefitKey here is what points BenefitType, RecurrenceRule and GetAllowance
            // at this row's benefit. It must happen before any of them is read, and it overwrites
            // the previous staff benefit's key.
            benefitGenerationData.BenefitKey = (int) staffBenefitRow[StaffBenefitEntity.BenefitKey.ColumnName];

            //Filters used in deleting below.
            StringBuilder staffBenefitEntryFilter = new StringBuilder(StaffBenefitEntryEntity.StaffBenefitKey.ColumnName);
            // Base filter "<staff benefit key column> = n", shared by the delete filters and the
            // Earned filters below.
            staffBenefitEntryFilter.Append(" = ");
            staffBenefitEntryFilter.Append(DataSetExpressionFormatter.FormatItem(staffBenefitKey));

            string allBenefitEntryFieldsFilter;
            // With no effective date, the filter matches every entry of this staff benefit, so all
            // of them are deleted. The accrual branch below is also skipped, so nothing is
            // regenerated.
            if (effectiveDate == null)
            {
                allBenefitEntryFieldsFilter = staffBenefitEntryFilter.ToString();
            }
            else
            {
                // For example, with an effective date E, entries dated before E are deleted of
                // every type. Entries on or after E are kept at this stage.
                allBenefitEntryFieldsFilter = new StringBuilder(staffBenefitEntryFilter.ToString()).Append(" AND ")
                                                                                                   .Append(StaffBenefitEntryEntity.EntryDate.ColumnName)
                                                                                                   .Append(" < ")
                                                                                                   .Append(DataSetExpressionFormatter.FormatItem(effectiveDate.Value))
                                                                                                   .ToString();
            }
            // Delete the entries dated before the effective date
            foreach (DataRow staffBenefitEntryRow in staffBenefitEntryTable.Select(allBenefitEntryFieldsFilter))
            {
                // The key is read before Delete because the current values of a row in the Deleted
                // state cannot be read afterward.
                int? staffBenefitEntryKey = staffBenefitEntryRow[StaffBenefitEntryEntity.StaffBenefitEntryKey.ColumnName] as int?;
                staffBenefitEntryRow.Delete();
                // Accept any new rows (ones not in the database) immediately,
                // because there's no currently effective row in the database that
                // would be replaced by the delete/insert.
                if (staffBenefitEntryKey == null || staffBenefitEntryKey.Value < 0)
                {
                    staffBenefitEntryRow.AcceptChanges();
                }
            }

            // New entries are made only when there is an effective date and the benefit is
            // accruable. BenefitType also reports Accruable when the benefit row is missing from
            // the loaded table.
            if (effectiveDate != null && benefitGenerationData.BenefitType == BenefitType.Accruable)
            {
                // Calculate benefit earned for each benefit per pay period
                // Begin date is the effective date (or today), but not before the
                // start of the benefit year.
                DateTime entryBeginDate = useEffectiveDate ? effectiveDate.Value : DateTime.Today;

                // We only want to generate benefit allowances for the year defined.
                if (entryBeginDate < benefitYearBeginDate)
                {
                    // For example, if the effective date (or today) falls three months before the
                    // benefit year begins, generation starts at the year's begin date instead.
                    entryBeginDate = benefitYearBeginDate;
                }

                // Generate earned staffBenefit entries
                string earnedBenefitEntryFilter = new StringBuilder(staffBenefitEntryFilter.ToString()).Append(" AND ")
                                                                                                     .Append(StaffBenefitEntryEntity.BenefitEntryTypeKey.ColumnName)
                                                                                                     .Append(" = ")
                                                                                                     .Append(DataSetExpressionFormatter.FormatItem((int) BenefitEntryType.Earned))
                                                                                                     .ToString();

                //Remove 'Earned' entries on or after begin date
                string earnedAndCarryOverBenefitEntryFilter = new StringBuilder(earnedBenefitEntryFilter).Append(" AND ")
                                                                                                         .Append(StaffBenefitEntryEntity.EntryDate.ColumnName)
                                                                                                         .Append(" >= ")
                                                                                                         .Append(DataSetExpressionFormatter.FormatItem(entryBeginDate))
                                                                                                         .ToString();

                // Only Earned entries dated on or after the begin date are removed. Earned entries
                // before it, and entries of any other type, are kept.
                foreach (DataRow staffBenefitEntryRow in staffBenefitEntryTable.Select(earnedAndCarryOverBenefitEntryFilter))
                {
                    int? staffBenefitEntryKey = staffBenefitEntryRow[StaffBenefitEntryEntity.StaffBenefitEntryKey.ColumnName] as int?;
                    staffBenefitEntryRow.Delete();
                    // Accept any new rows (ones not in the database) immediately,
                    // because there's no currently effective row in the database that
                    // would be replaced by the delete/insert.
                    if (staffBenefitEntryKey == null || staffBenefitEntryKey.Value < 0)
                    {
                        staffBenefitEntryRow.AcceptChanges();
                    }
                }

                // Retrieve last earned entry row.
                if (staffBenefitRow[StaffBenefitEntity.Active.ColumnName].Equals(true))
                {
                    // Reached only when the staff benefit's Active column holds true, so an
                    // inactive staff benefit keeps its deletions but gets no new rows. Select
                    // skips rows in the Deleted state, and sorting by entry date descending puts
                    // the latest kept Earned entry first. That entry is always dated between the
                    // effective date and the begin date.
                    DataRow[] currentEarnedBenefitRows = staffBenefitEntryTable.Select(earnedBenefitEntryFilter, StaffBenefitEntryEntity.EntryDate.ColumnName + " DESC");

                    // null when no Earned entry remains for this staff benefit. In that case the
                    // earned generator starts from the first recurrence instance on or after the
                    // begin date.
                    DateTime? lastEntryDate = currentEarnedBenefitRows.Length == 0
                                                  ? null
                                                  : (DateTime?) currentEarnedBenefitRows[0][StaffBenefitEntryEntity.EntryDate.ColumnName];
                    // generate the staffBenefitEntries.
                    GeneratedEarnedStaffBenefitEntriesForStaffBenefitAndBenefitYear(dataService,
                                                                                       entryBeginDate,
                                                                                       benefitYearEndDate,
                                                                                       dateHired,
                                                                                       staffLevel,
                                                                                       benefitGenerationData,
                                                                                       staffBenefitKey,
                                                                                       lastEntryDate,
                                                                                       staffBenefitEntryTable);
                }
            }
        }

        /// <summary>
        /// Walks the benefit's recurrence from a starting point up to endDate and creates one
        /// Earned row per instance on or after beginDate. The hours for each row come from
        /// GetAllowance. The hire date serves as the recurrence's staff anniversary.
        /// </summary>
        private static void GeneratedEarnedStaffBenefitEntriesForStaffBenefitAndBenefitYear([NotNull] ICommonDataService dataService,
                                                                                            DateTime beginDate,
                                                                                            DateTime endDate,
                                                                                            DateTime? dateHired,
                                                                                            int? staffLevel,
                                                                                            [NotNull] BenefitGenerationData benefitGenerationData,
                                                                                            int staffBenefitKey,
                                                                                            DateTime? previousEntryDate,
                                                                                            [NotNull] DataTable staffBenefitEntryTable)
        {
            // Create the recurrence
            ProjectRecurrence projectRecurrence = new ProjectRecurrence
            {
                Value = benefitGenerationData.RecurrenceRule,
                StaffAnniversary = dateHired
            };
            // Create the parameters.
            DateTime? entryDate;
            // endTime is required by the recurrence calls but is not used here. Only the instance
            // date matters.
            DateTime? endTime;
            // With no earlier Earned entry, the search starts at beginDate. The first instance is
            // dropped if it falls after endDate, so the loop below may not run at all.
            if (previousEntryDate == null)
            {
                projectRecurrence.FirstInstance(beginDate, false, out entryDate, out endTime);
                if (entryDate.HasValue && entryDate.Value > endDate)
                {
                    entryDate = null;
                }
                
            }
            else
            {
                // Start the search at the next day
                DateTime newStartDate = previousEntryDate.Value.AddDays(1);
                // Retrieve the next date between the start date and the benefit end date
                projectRecurrence.NextInstanceBetween(newStartDate, endDate, false, out entryDate, out endTime);
            }

            // Each pass advances the search to the day after the current instance. The loop
            // therefore ends once NextInstanceBetween finds nothing up to endDate.
            while (entryDate != null)
            {
                DateTime instanceDate = entryDate.Value;
                // Instances before beginDate occur when the search resumed after an older Earned
                // entry. They are skipped without creating rows, but the walk continues. For
                // example, with a previous entry on day 5, a begin date on day 20 and a weekly
                // rule, days 12 and 19 are skipped and day 26 is created.
                if (instanceDate >= beginDate)
                {
                    // Calc the earned amount
                    decimal earnedHours = benefitGenerationData.GetAllowance(instanceDate, dateHired, staffLevel);
                    // Create the staffBenefit entry.
                    CreateEarnedBenefitEntry(dataService,
                                             staffBenefitEntryTable,
                                             staffBenefitKey,
                                             entryDate,
                                             earnedHours);
                }
                // Retrieve the next date in the sequence, starting the day after the current one.
                projectRecurrence.NextInstanceBetween(instanceDate.AddDays(1), endDate, false, out entryDate, out endTime);
            }
        }

        /// <summary>
        /// Appends one Earned row for a staff benefit. It gets a newly allocated key, a UTC update
        /// time, the entry date and the given hours.
        /// </summary>
        private static void CreateEarnedBenefitEntry([NotNull] ICommonDataService dataService,
                                                    [NotNull] DataTable staffBenefitEntryTable,
                                                    int staffBenefitKey,
                                                    DateTime? entryDate,
                                                    decimal hours)
        {
            // Create the earned entry
            DataRow row = staffBenefitEntryTable.NewRow();
            // The key comes from the data service's allocator for this entity. The generation
            // code's delete branches later decide by this key whether a row is treated as never
            // saved.
            row[StaffBenefitEntryEntity.StaffBenefitEntryKey.ColumnName] = dataService.AllocateUniqueIdentifier(StaffBenefitEntryEntity.Instance);
            row[StaffBenefitEntryEntity.StaffBenefitKey.ColumnName] = staffBenefitKey;
            // The update time is recorded in UTC, matching the UpdateDateUtc column it fills.
            row[StaffBenefitEntryEntity.UpdateDateUtc.ColumnName] = DateTime.UtcNow;
            row[StaffBenefitEntryEntity.BenefitEntryTypeKey.ColumnName] = BenefitEntryType.Earned;

            // Some entry tables carry the entry type's description column. IndexOf returns -1 when
            // the column is absent, so the localized "Earned" text is written only where the
            // column exists.
            int benefitEntryTypeDescriptionColumn = staffBenefitEntryTable.Columns.IndexOf(BenefitEntryTypeEntity.Description.ColumnName);
            if (benefitEntryTypeDescriptionColumn >= 0)
            {
                row[benefitEntryTypeDescriptionColumn] = PracticeSchemaStrings.StaffBenefitEntry_Earned(dataService.LanguageProvider.Language);
            }

            // SheetDate and EntryDate get the same value, and a null date is stored as DBNull. The
            // generation loop always passes a date here.
            row[StaffBenefitEntryEntity.SheetDate.ColumnName] = entryDate ?? (object) DBNull.Value;
            row[StaffBenefitEntryEntity.EntryDate.ColumnName] = entryDate ?? (object) DBNull.Value;
            // Hours and HoursEntered both hold the allowance, so the Earned sign rule in
            // DataValidation passes whenever the allowance is zero or more.
            row[StaffBenefitEntryEntity.Hours.ColumnName] = hours;
            row[StaffBenefitEntryEntity.HoursEntered.ColumnName] = hours;
            row[StaffBenefitEntryEntity.Comments.ColumnName] = string.Empty;
            // The row is added in the Added state, which makes the DataSet report changes. In the
            // year view, this is what triggers the Merge.
            staffBenefitEntryTable.Rows.Add(row);
        }

        /// <summary>
        /// By-month allowance rows are limited to the benefits returned by the given benefit query,
        /// using only its key column.
        /// </summary>
        private static Expression GetAccruableBenefitAllowanceByMonthQuery([NotNull] Expression benefitQuery)
        {
            return Entities.AccruableBenefitAllowanceByMonth
                           .Restrict(Fields.BenefitKey.In(benefitQuery.DropAllBut(Fields.BenefitKey)));
        }

        /// <summary>
        /// By-staff-level allowance rows are limited the same way, to the benefits returned by the
        /// given benefit query.
        /// </summary>
        private static Expression GetAccruableBenefitAllowanceByStaffLevelQuery([NotNull] Expression benefitQuery)
        {
            return Entities.AccruableBenefitAllowanceByStaffLevel
                           .Restrict(Fields.BenefitKey.In(benefitQuery.DropAllBut(Fields.BenefitKey)));
        }
        #endregion

        #region Security Messages - Public Methods

        /// <exclude />
        [NotNull]
        public static string GetSameOfficeErrorMessage(
            [NotNull] CultureInfo cultureInfo,
            DataRowState action,
            BenefitEntrySecurityErrorMessageEntryType type)
        {
            // Picks a localized same-office template by entry kind and row action. The template is
            // filled with literal tokens such as "<Staffs>" and "<Office>" rather than real
            // values. Added and Deleted map to the Add and Delete texts. Every other row state,
            // including Modified, Unchanged and Detached, gets the Edit text.
            switch (type)
            {
                // Comp-time adjustment messages take two tokens, a staff token and an office
                // token.
                case BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_ManualAdjustment_CompTime_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                    }
                // Accruable-benefit adjustment messages add a third token, "<Benefit>", after the
                // staff and office tokens.
                case BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentAccruableBenefit:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Office>",
                                   "<Benefit>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Office>",
                                   "<Benefit>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_ManualAdjustment_Benefit_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Office>",
                                   "<Benefit>");
                    }
                // Earned comp-time messages use the same two tokens as the comp-time adjustment
                // case.
                case BenefitEntrySecurityErrorMessageEntryType.EarnedCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_EarnedCompTime_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_EarnedCompTime_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_EarnedCompTime_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                    }
                // Used comp-time messages also take only the staff and office tokens.
                case BenefitEntrySecurityErrorMessageEntryType.UsedCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_UsedCompTime_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_UsedCompTime_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_SameOffice_UsedCompTime_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Office>");
                    }
                // An entry kind not listed above gets an empty string rather than an exception, so
                // callers must handle empty text.
                default:
                    return string.Empty;
            }
        }

        /// <exclude />
        [NotNull]
        public static string GetOtherOfficeErrorMessage(
            [NotNull] CultureInfo cultureInfo,
            DataRowState action,
            BenefitEntrySecurityErrorMessageEntryType type)
        {
            // Same mapping as the same-office builder, but it uses the other-office templates and
            // the plural token "<Offices>" in place of "<Office>".
            switch (type)
            {
                case BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_ManualAdjustment_CompTime_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                    }
                // Benefit adjustments again add the "<Benefit>" token as the third argument.
                case BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentAccruableBenefit:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>",
                                   "<Benefit>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>",
                                   "<Benefit>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_ManualAdjustment_Benefit_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>",
                                   "<Benefit>");
                    }
                case BenefitEntrySecurityErrorMessageEntryType.EarnedCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_EarnedCompTime_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                    }
                case BenefitEntrySecurityErrorMessageEntryType.UsedCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_UsedCompTime_Add(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_UsedCompTime_Delete(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                        default:
                            return StringFormatter.Format(
                                   PracticeSchemaStrings.StaffBenefitEntryModule_OtherOffice_UsedCompTime_Edit(cultureInfo),
                                   "<Staffs>",
                                   "<Offices>");
                    }
                // Unlisted entry kinds return an empty string here too.
                default:
                    return string.Empty;
            }
        }

        /// <exclude />
        [NotNull]
        public static string GetSelfErrorMessage(
            CultureInfo cultureInfo,
            DataRowState action,
            BenefitEntrySecurityErrorMessageEntryType type)
        {
            // Messages about a user's own entries take no staff or office tokens. The comp-time
            // texts are returned as stored, and only the benefit adjustment texts get a
            // "<Benefit>" token.
            switch (type)
            {
                case BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfAdd_ManualAdjustment_CompTime(cultureInfo);
                        case DataRowState.Deleted:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfDelete_ManualAdjustment_CompTime(cultureInfo);
                        default:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfEdit_ManualAdjustment_CompTime(cultureInfo);
                    }
                case BenefitEntrySecurityErrorMessageEntryType.ManualAdjustmentAccruableBenefit:
                    switch (action)
                    {
                        case DataRowState.Added:
                            // Only the accruable-benefit case is passed through StringFormatter,
                            // because it is the only one with a token to fill.
                            return StringFormatter.Format(PracticeSchemaStrings.StaffBenefitEntryModule_SelfAdd_ManualAdjustment_Benefit(cultureInfo), "<Benefit>");
                        case DataRowState.Deleted:
                            return StringFormatter.Format(PracticeSchemaStrings.StaffBenefitEntryModule_SelfDelete_ManualAdjustment_Benefit(cultureInfo), "<Benefit>");
                        default:
                            return StringFormatter.Format(PracticeSchemaStrings.StaffBenefitEntryModule_SelfEdit_ManualAdjustment_Benefit(cultureInfo), "<Benefit>");
                    }
                case BenefitEntrySecurityErrorMessageEntryType.EarnedCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfAdd_EarnedCompTime(cultureInfo);
                        case DataRowState.Deleted:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfDelete_EarnedCompTime(cultureInfo);
                        default:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfEdit_EarnedCompTime(cultureInfo);
                    }
                case BenefitEntrySecurityErrorMessageEntryType.UsedCompTime:
                    switch (action)
                    {
                        case DataRowState.Added:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfAdd_UsedCompTime(cultureInfo);
                        case DataRowState.Deleted:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfDelete_UsedCompTime(cultureInfo);
                        default:
                            return PracticeSchemaStrings.StaffBenefitEntryModule_SelfEdit_UsedCompTime(cultureInfo);
                    }
                // Unlisted entry kinds return an empty string, as in the other two builders.
                default:
                    return string.Empty;
            }
        }
        #endregion

        #region Generation - Nested class

        /// <summary>
        /// Holds the loaded benefit and allowance tables and the benefit key currently in use.
        /// BenefitType, RecurrenceRule and GetAllowance each select rows again by BenefitKey on
        /// every call, so changing the key changes what all three return.
        /// </summary>
        private class BenefitGenerationData
        {
            private readonly DataTable _benefitTable;
            private readonly DataTable _accruableBenefitAllowanceByMonth;
            private readonly DataTable _accruableBenefitAllowanceByStaffLevel;

            /// <summary>
            /// Must be set before the members below are used. Its default of 0 would filter for
            /// benefit key 0.
            /// </summary>
            public int BenefitKey { get; set; }

            /// <summary>
            /// Looks up the current benefit's type. If the benefit is not in the loaded table, it
            /// defaults to Accruable, which still lets generation proceed.
            /// </summary>
            public BenefitType BenefitType
            {
                get
                {
                    DataRow[] benefitRows = _benefitTable.Select(GetBenefitFilter().ToString());
                    if (benefitRows.Length == 0)
                    {
                        return BenefitType.Accruable;
                    }
                    // The type key is unboxed as int and then cast to the enum. A DBNull here
                    // would fail the unbox.
                    return (BenefitType) (int) benefitRows[0][BenefitEntity.BenefitTypeKey.ColumnName];
                }
            }

            /// <summary>
            /// Returns the stored rule only when the benefit is found and its Active column equals
            /// true. A missing benefit, an inactive benefit or a DBNull Active all yield an empty
            /// string.
            /// </summary>
            public string RecurrenceRule
            {
                get
                {
                    DataRow[] benefitRows = _benefitTable.Select(GetBenefitFilter().ToString());
                    if (benefitRows.Length != 0)
                    {
                        DataRow benefitRow = benefitRows[0];
                        if (benefitRow[BenefitEntity.Active.ColumnName].Equals(true))
                        {
                            return (string) benefitRow[BenefitEntity.RecurrenceRule.ColumnName];
                        }
                    }
                    return string.Empty;
                }
            }

            /// <summary>
            /// All three tables are required. A null table throws ArgumentException naming the
            /// table, so the by-month and by-staff-level views must provide the table they do not
            /// query.
            /// </summary>
            public BenefitGenerationData(DataTable benefitTable, DataTable accruableBenefitAllowanceByMonth, DataTable accruableBenefitAllowanceByStaffLevel)
            {
                _benefitTable = benefitTable;
                if (_benefitTable == null)
                {
                    throw new ArgumentException("Benefit table cannot be null.");
                }

                _accruableBenefitAllowanceByMonth = accruableBenefitAllowanceByMonth;
                if (_accruableBenefitAllowanceByMonth == null)
                {
                    throw new ArgumentException("Accruable Benefit Allowance By Month table cannot be null.");
                }

                _accruableBenefitAllowanceByStaffLevel = accruableBenefitAllowanceByStaffLevel;
                if (_accruableBenefitAllowanceByStaffLevel == null)
                {
                    throw new ArgumentException("Accruable Benefit Allowance By Staff Level table cannot be null.");
                }
            }

            /// <summary>
            /// Returns the hours earned at one recurrence instance. A staff level is tried first,
            /// using the first allowance row for this benefit and level. If no level is given or no
            /// row matches, the month schedule is used. It picks the row with the smallest ToMonth
            /// above the months elapsed since hire, and returns 0.00 when no row qualifies.
            /// </summary>
            public decimal GetAllowance(DateTime entryDate, DateTime? dateHired, int? staffLevel)
            {
                if (staffLevel != null)
                {
                    // Retrieve the allowance based on staff level
                    StringBuilder filter = GetBenefitFilter();
                    // The benefit filter uses Benefit's key column name but runs against the
                    // allowance table, so that table must use the same column name for the benefit
                    // key.
                    filter.Append(" AND ");
                    filter.Append(AccruableBenefitAllowanceByStaffLevelEntity.StaffLevelKey.ColumnName);
                    filter.Append(" = ");
                    filter.Append(DataSetExpressionFormatter.FormatItem(staffLevel.Value));
                    DataRow[] rows = _accruableBenefitAllowanceByStaffLevel.Select(filter.ToString());
                    if (rows.Length != 0)
                    {
                        return (decimal) rows[0][AccruableBenefitAllowanceByStaffLevelEntity.Allowance.ColumnName];
                    }
                }

                // Retrieve the allowance based on month
                if (dateHired == null)
                {
                    // Without a hire date, months are counted from today. Entry dates before today
                    // then give a negative count, which matches the row with the lowest ToMonth.
                    dateHired = DateTime.Today;
                }

                StringBuilder monthFilter = GetBenefitFilter();
                monthFilter.Append(" AND ");
                monthFilter.Append(AccruableBenefitAllowanceByMonthEntity.ToMonth.ColumnName);

                // The Visual Basic DateDiff by month counts calendar-month boundaries crossed, not
                // whole months served. For example, a hire on the 31st and an entry on the 1st of
                // the next month count as 1. The checked cast throws OverflowException if the long
                // result exceeds the int range.
                int totalMonths = checked((int) DateAndTime.DateDiff(DateInterval.Month, dateHired.Value, entryDate, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));

                monthFilter.Append(" > ");
                monthFilter.Append(DataSetExpressionFormatter.FormatItem(totalMonths));

                // Sorting ToMonth ascending makes the first row the smallest bound above the
                // count. For example, with rows ToMonth 12 at 8 hours and ToMonth 60 at 12 hours,
                // 11 months gives 8, while 12 or 59 months gives 12.
                DataRow[] accruableRows = _accruableBenefitAllowanceByMonth.Select(monthFilter.ToString(), AccruableBenefitAllowanceByMonthEntity.ToMonth.ColumnName + " ASC");

                if (accruableRows.Length != 0)
                {
                    return (decimal) accruableRows[0][AccruableBenefitAllowanceByMonthEntity.Allowance.ColumnName];
                }
                return 0.00M;
            }

            /// <summary>
            /// A null key leaves the condition null, which is then passed unchanged to
            /// GetBenefitQuery.
            /// </summary>
            [NotNull]
            public static Expression GetBenefitQueryByBenefitKey(int? benefitKey)
            {
                Expression benefitExpression = null;
                if (benefitKey != null)
                {
                    benefitExpression = Fields.BenefitKey == benefitKey.Value;
                }

                return GetBenefitQuery(benefitExpression);
            }

            /// <summary>
            /// Applies the given condition, which may be null, to the Benefit entity and keeps six
            /// columns. These include the key, Active, the type key and the recurrence rule, which
            /// this class reads.
            /// </summary>
            [NotNull]
            public static Expression GetBenefitQuery(Expression benefitExpression)
            {
                return Entities.Benefit.Restrict(benefitExpression)
                               .DropAllBut(Fields.BenefitKey,
                                           Fields.Active,
                                           Fields.BenefitTypeKey,
                                           Fields.RecurrenceRule,
                                           Fields.UseMaximumCarryover,
                                           Fields.MaximumCarryover);
            }

            /// <summary>
            /// Returns a new builder, "&lt;benefit key column&gt; = 7" for key 7, on each call.
            /// Callers can then append further conditions without affecting each other.
            /// </summary>
            private StringBuilder GetBenefitFilter()
            {
                StringBuilder filter = new StringBuilder(BenefitEntity.BenefitKey.ColumnName);
                filter.Append(" = ");
                filter.Append(DataSetExpressionFormatter.FormatItem(BenefitKey));
                return filter;
            }
        }
        #endregion

        #region Member variables

        /// <summary>
        /// Backing fields for the lazily built descriptors. Each stays null until its property is
        /// first read and then holds the shared instance for the life of the process.
        /// </summary>
        private static KeyColumnDescriptor _staffBenefitEntryKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffBenefitKeyColumnDescriptor;
        private static KeyColumnDescriptor _sheetEntryKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _sheetDateColumnDescriptor;
        private static DateTimeColumnDescriptor _entryDateColumnDescriptor;
        private static KeyColumnDescriptor _benefitEntryTypeKeyColumnDescriptor;
        private static StringColumnDescriptor _commentsColumnDescriptor;
        private static DecimalColumnDescriptor _hoursEnteredColumnDescriptor;
        private static DecimalColumnDescriptor _hoursColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
