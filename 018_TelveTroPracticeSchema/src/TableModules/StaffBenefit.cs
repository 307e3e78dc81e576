namespace TelveTro.PracticeSchema.TableModules
{
    using System.Data;

    using TelveTro.Common;
    using TelveTro.Common.DataService;

    using Expression = TelveTro.Common.DataService.Expression;

    /// <summary>
    /// Defines a class that represents the Staff_Benefit table definition.
    /// </summary>
    public class StaffBenefit : TableModuleBase
    {
		///	<summary>initializes a new instance of the StaffBenefit class.</summary>
		///	<param name="data">The DataSet receiver of the table.</param>
		public StaffBenefit(DataSet data, IDataService dataService) : base(data, "Staff_Benefit", dataService)
        {
        }
        //  ---------------------------------------------------------------------
        /// <summary>
        /// The string value that denotes the name of the benefit__active column.
        /// </summary>
        public const string BenefitActiveColumnName = "benefit__active";

        private static KeyColumnDescriptor _staffBenefitKeyColumnDescriptor, _staffKeyColumnDescriptor, _benefitKeyColumnDescriptor;
        private static BooleanColumnDescriptor _activeColumnDescriptor;
        private static DateTimeColumnDescriptor _effectiveDateColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

		//  ---------------------------------------------------------------------
		/// <summary>
		/// Gets a new instance of the KeyColumnDescriptor that describes the
		/// staff_benefit_KEY column.
		/// </summary>
		public static KeyColumnDescriptor StaffBenefitKeyColumnDescriptor
		{
			get
			{
                if (_staffBenefitKeyColumnDescriptor == null)
                {
                    _staffBenefitKeyColumnDescriptor = new KeyColumnDescriptor(StaffBenefitEntity.StaffBenefitKey, true, true, true, "Staff_Benefit");
                }
                return _staffBenefitKeyColumnDescriptor;
            }
		}
        //  ---------------------------------------------------------------------
		/// <summary>
		/// Gets a new instance of the KeyColumnDescriptor that describes the
		/// staff_KEY column.
		/// </summary>
		public static KeyColumnDescriptor StaffKeyColumnDescriptor
		{
			get
			{
                if (_staffKeyColumnDescriptor == null)
                {
                    _staffKeyColumnDescriptor = new KeyColumnDescriptor(StaffBenefitEntity.StaffKey, true, false, false, "Staff");
                }
                return _staffKeyColumnDescriptor;
            }
		}

		//  ---------------------------------------------------------------------
		/// <summary>
		/// Gets a new instance of the KeyColumnDescriptor that describes the
		/// benefit_KEY column.
		/// </summary>
		public static KeyColumnDescriptor BenefitKeyColumnDescriptor
		{
			get
			{
                if (_benefitKeyColumnDescriptor == null)
                {
                    _benefitKeyColumnDescriptor = new KeyColumnDescriptor(StaffBenefitEntity.BenefitKey, true, false, false, "Benefit");
                }
                return _benefitKeyColumnDescriptor;
            }
		}
        //  ---------------------------------------------------------------------
		/// <summary>
		/// Gets a new instance of the BooleanColumnDescriptor that describes the
		/// active column.
		/// </summary>
		public static BooleanColumnDescriptor ActiveColumnDescriptor
		{
			get
			{
                if (_activeColumnDescriptor == null)
                {
                    _activeColumnDescriptor = new BooleanColumnDescriptor(StaffBenefitEntity.Active, false, false);
                }
                return _activeColumnDescriptor;
            }
		}
        //  ---------------------------------------------------------------------
		/// <summary>
		/// Gets a new instance of the DateTimeColumnDescriptor that describes the
		/// effective_date column.
		/// </summary>
		public static DateTimeColumnDescriptor EffectiveDateColumnDescriptor
		{
			get
			{
                if (_effectiveDateColumnDescriptor == null)
                {
                    _effectiveDateColumnDescriptor = new DateTimeColumnDescriptor(StaffBenefitEntity.EffectiveDate, false, false);
                }
                return _effectiveDateColumnDescriptor;
            }
		}

		/// <summary>Gets the column descriptors of the receiver.</summary>
		public override ColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(
                        StaffBenefitKeyColumnDescriptor,
                        StaffKeyColumnDescriptor,
                        BenefitKeyColumnDescriptor,
                        ActiveColumnDescriptor,
                        EffectiveDateColumnDescriptor);
                }
                return _columnDescriptors;
            }
		}

        //  ---------------------------------------------------------------------
        /// <summary>Applies validation to the data.</summary>
        /// <param name="row">The DataRow that contains the data.</param>
        /// <returns>
        /// <para><c>true</c> when successful;</para>
        /// <para>or, <c>false</c> when the data validation has failed.</para>
        /// </returns>
        public override bool DataValidation(DataRow row)
        {
            if (row.RowState == DataRowState.Deleted)
            {
                // A deleted row exposes only its Original version, so the parent staff row has to
                // be read through DataRowVersion.Original.
                DataRow parentRow = row.GetParentRow("FK_Staff_Benefit__Staff", DataRowVersion.Original);
                // Deleting a benefit is accepted only when its staff row is being deleted in the
                // same change set. Otherwise the row error is set and validation stops before the
                // base checks run.
                if (parentRow.RowState != DataRowState.Deleted)
                {
                    row.RowError = StringFormatter.Format(PracticeSchemaStrings.StaffBenefit_DeleteOnlyWithStaffDeletions(DataService.LanguageProvider.Language),
                    "<Staff>", "<Benefits>");
                    return false;
                }
            }
            else
            {
                // The most recent value of the active flag is read. When it is DBNull, the cast
                // gives null and the effective-date rule is skipped.
                System.Nullable<bool> active = DataSetTools.GetMostRecentValue(row, StaffBenefitEntity.Active) as System.Nullable<bool>;
                if (active.HasValue && active.Value)
                {
                    // An active benefit needs a DateTime effective date. A missing value marks a
                    // column error but does not return false, so the outcome is left to the base
                    // validation.
                    if (!(DataSetTools.GetMostRecentValue(row, StaffBenefitEntity.EffectiveDate) is System.DateTime))
                    {
                        DataColumn column = row.Table.Columns[StaffBenefitEntity.EffectiveDate];
                        row.SetColumnError(column, StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_MissingRequired(DataService.LanguageProvider.Language), column.Caption));
                    }
                }
            }
            // The base validation runs for every row that passes the deletion check, including
            // rows that received a column error just above.
            return base.DataValidation(row);
        }

        //  ---------------------------------------------------------------------
        /// <summary>
        ///     Adds new rows to the Staff_Benefit table, if necessary, of the specified
        ///     System Schema Benefits for the specified Staff. 
        /// </summary>
        /// <param name="dataService">
        ///     The data service that provides access to the contents of the CMS tables.
        /// </param>
        /// <param name="dataSet">
        ///     The PracticeSchema data set in which to merge the new rows.
        /// </param>
        /// <param name="staffKey">
        ///     The staff_KEY of the Staff for whom to find missing System Schema
        ///     Benefits.
        /// </param>
        public static void CreateMissingStaffBenefitsByStaffKey(TelveTro.Common.DataService.ICommonDataService dataService, DataSet dataSet, int staffKey)
        {
            // The query selects every Benefit whose key does not yet appear in Staff_Benefit for
            // this staff. Only key, active and description are fetched.
            Expression            restriction = Entities.Benefit.
                                        Restrict(Fields.BenefitKey.NotIn(
                                            new Expression[]
                                            {
                                                    Entities.StaffBenefit.
                                                    Restrict(Fields.StaffKey == (Expression)staffKey).
                                                    DropAllBut(Fields.BenefitKey)
                                            })).
                                        DropAllBut(Fields.BenefitKey, Fields.Active, Fields.Description);

            System.Data.DataTable missingBenefits = dataService.QueryTable("Benefit", restriction);
            if (missingBenefits != null)
            {
                System.Data.DataTable staffBenefitTable = dataSet.Tables["Staff_Benefit"];
                foreach (System.Data.DataRow missingBenefit in missingBenefits.Rows)
                {
                    // The casts assume the Benefit key and active columns are non-null. A DBNull
                    // value in either one throws InvalidCastException.
                    int         benefitKey = (int)missingBenefit[BenefitEntity.BenefitKey];
                    bool        benefitActive = (bool)missingBenefit[BenefitEntity.Active];
                    string      description = missingBenefit[ActivityEntity.Description] as string;

                    // A null or empty description falls back to the localized comp-time text, so a
                    // new row never gets a blank description from this path.
                    CreateStaffBenefitRow(
                        dataService,
                        staffBenefitTable,
                        staffKey,
                        benefitKey,
                        benefitActive,
                        (!string.IsNullOrEmpty(description) ? description : PracticeSchemaStrings.StaffBenefit_CompTime(dataService.LanguageProvider.Language)));
                }
            }
        }

        /// <summary>
        ///     Adds new rows to the Staff_Benefit table, if necessary, for all of the
        ///     Staff that do not have the specified Benefit. 
        /// </summary>
        /// <param name="dataService">
        ///     The data service that provides access to the contents of the CMS tables.
        /// </param>
        /// <param name="dataSet">
        ///     The PracticeSchema data set in which to merge the new rows.
        /// </param>
        /// <param name="benefitKey">
        ///     The benefit_KEY of the Benefit for which to find missing Staff.
        /// </param>
        public static void CreateMissingStaffBenefitsByBenefitKey(TelveTro.Common.DataService.ICommonDataService dataService, DataSet dataSet, int benefitKey)
        {
            // The query selects every Staff whose key has no Staff_Benefit row for the given
            // benefit.
            Expression            restriction = Entities.Staff.
                                        Restrict(Fields.StaffKey.NotIn(
                                            new Expression[]
                                            {
                                                    Entities.StaffBenefit.
                                                    Restrict(Fields.BenefitKey == (Expression)benefitKey).
                                                    DropAllBut(Fields.StaffKey)
                                            })).
                                        DropAllBut(Fields.StaffKey);

            System.Data.DataTable missingStaffs = dataService.QueryTable("Staff", restriction);
            if (missingStaffs != null)
            {
                System.Data.DataTable staffBenefitTable = dataSet.Tables["Staff_Benefit"];
                foreach (System.Data.DataRow missingStaff in missingStaffs.Rows)
                {
                    // Rows added for a benefit are always created inactive and with an empty
                    // description, unlike the by-staff path, which copies both values from the
                    // Benefit.
                    CreateStaffBenefitRow(
                        dataService,
                        staffBenefitTable,
                        (int)missingStaff["staff_KEY"],
                        benefitKey,
                        false,
                        string.Empty);
                }
            }
        }

        //  ---------------------------------------------------------------------
        /// <summary>
        ///     Determines whether there are active Staff Benefits for the specified
        ///     staff. 
        /// </summary>
        /// <param name="dataSet">The DataSet that contains the Staff_Benefit table.</param>
        /// <param name="staffKey">The staff key.</param>
        /// <returns><c>true</c> if the staff has active benefits; otherwise <c>false</c></returns>
        public static bool HasActiveByStaffKey(DataSet dataSet, object staffKey)
        {
            // This stays false when the table is absent or holds no rows.
            bool   result = false;
            
            System.Data.DataTable staffBenefitTable = dataSet.Tables["Staff_Benefit"];
            if (staffBenefitTable != null && staffBenefitTable.Rows.Count > 0)
            {
                // "<> false" also leaves out rows whose active value is DBNull, because a
                // comparison with null is not true in a DataTable filter.
                string criteria = (string)StaffBenefitEntity.Active + " <> false";

                // A staff key that is not a boxed int, null included, drops the staff filter. The
                // method then reports whether any staff at all has an active benefit.
                if (staffKey is int)
                {
                    criteria += string.Format(new DataSetExpressionFormatter(), " AND {0:@} = {1}", StaffBenefitEntity.StaffKey, staffKey);
                }

                result = (staffBenefitTable.Select(criteria).Length > 0) ? true : false;
            }
            
            return result;
        }

        //  ---------------------------------------------------------------------
        /// <summary>
        ///     Creates a new Staff_Benefit row and populates the applicable column
        ///     data.
        /// </summary>
        /// <param name="dataService">
        ///     The data service that provides access to the contents of the CMS tables.
        /// </param>
        /// <param name="staffBenefitTable">
        ///     The DataTable for Staff Benefits.
        /// </param>
        /// <param name="staffKey">
        ///     The staff_KEY of the Staff that applies to the row.
        /// </param>
        /// <param name="benefitKey">
        ///     The benefit_KEY of the Benefit that applies to the row.
        /// </param>
        /// <param name="benefitActive">
        ///     Active status flag
        /// </param>
        /// <param name="description">
        ///     A short statement describing the data for the row.
        /// </param>
        private static void CreateStaffBenefitRow(TelveTro.Common.DataService.ICommonDataService dataService, System.Data.DataTable staffBenefitTable, int staffKey, int benefitKey, bool benefitActive, string description)
        {
            System.Data.DataRow row = staffBenefitTable.NewRow();
            // The key is allocated by the data service, not by the DataTable, so rows added
            // together never collide with each other.
            row[StaffBenefitEntity.StaffBenefitKey] = dataService.AllocateUniqueIdentifier(StaffBenefitEntity.Instance);
            row[StaffBenefitEntity.StaffKey] = staffKey;
            row[StaffBenefitEntity.BenefitKey] = benefitKey;

            // Description and benefit__active are written only when the table has those columns.
            // They belong to joined views of the table and are not among this module's
            // descriptors.
            int index = staffBenefitTable.Columns.IndexOf(ActivityEntity.Description);
            if (index >= 0)
            {
                row[index] = description;
            }

            index = staffBenefitTable.Columns.IndexOf(BenefitActiveColumnName);
            if (index >= 0)
            {
                row[index] = benefitActive;
            }

            // Balances start at zero so that no new row begins with nulls in its amount columns.
            row[StaffBenefitEntity.BeginningBalance] = 0.0m;
            row[StaffBenefitEntity.Allowance] = 0.0m;
            row[StaffBenefitEntity.EarnedYtd] = 0.0m;
            row[StaffBenefitEntity.UsedYtd] = 0.0m;
            row[StaffBenefitEntity.BalanceYtd] = 0.0m;

            // Adding the row puts it into the Added state. It reaches the database only when the
            // data set is saved.
            staffBenefitTable.Rows.Add(row);
        }
    }
}
