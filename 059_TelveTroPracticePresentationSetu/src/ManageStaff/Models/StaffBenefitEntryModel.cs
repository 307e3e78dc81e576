/*
 * Wraps one staff benefit entry row in a bindable model with validation, and builds lists of these
 * models from a queried data set. FillSchema and GetDefaultExpression give the table shape and the
 * query, and CreateStaffBenefitEntryModels turns the matching rows into models ordered by entry
 * date. Each property reads or writes a column of the bound row. Setting the entry date, entry
 * type or entered hours keeps the entered hours' sign consistent with the type and recomputes
 * Hours. Validation errors are stored on the bound row itself, and the IDataErrorInfo members read
 * them back for the UI.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
	/// <summary>
	/// The model holds no state beyond the bound row, the data service and a cached description, so
	/// two models bound to the same row see each other's changes.
	/// </summary>
	public class StaffBenefitEntryModel : ModelBase, IDataErrorInfo, IValidateModel
	{
		#region Properties

		/// <summary>
		/// Caches the joined description after the first read so the getter doesn't go back to the
		/// row each time.
		/// </summary>
		private string _description;

		/// <summary>
		/// The extra Description column lets the table hold the type description that
		/// GetDefaultExpression joins in.
		/// </summary>
		public static DataSet FillSchema()
		{
			var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };

			StaffBenefitEntryEntity.Instance.FillSchema(dataSet, false);

			var dataTable = dataSet.Tables["Staff_Benefit_Entry"];
			dataTable.Columns.Add(BenefitEntryTypeEntity.Description, typeof(string));

			return dataSet;
		}

		public static Expression GetDefaultExpression()
		{
			// The audit columns are dropped, and only the key and description are kept from the
			// entry type before joining on the key.
			var expression = Entities.StaffBenefitEntry
				.Drop(Fields.UpdateDateUtc, Fields.UpdateStaffKey, new FieldReference("create_date_utc"))
				.Join(Entities.BenefitEntryType.DropAllBut(Fields.BenefitEntryTypeKey, Fields.Description), Fields.BenefitEntryTypeKey);

			return expression;
		}

		public int StaffBenefitEntryKey
		{
			get => GetValue_Int(StaffBenefitEntryEntity.StaffBenefitEntryKey);
			set => SetValue_Int(StaffBenefitEntryEntity.StaffBenefitEntryKey, value);
		}

		public int? SheetEntryKey
		{
			get => GetValue_NullableInt(StaffBenefitEntryEntity.SheetEntryKey);
			set => SetValue_NullableInt(StaffBenefitEntryEntity.SheetEntryKey, value);
		}

		public int StaffBenefitKey
		{
			get => GetValue_Int(StaffBenefitEntryEntity.StaffBenefitKey);
			set => SetValue_Int(StaffBenefitEntryEntity.StaffBenefitKey, value);
		}

		/// <summary>
		/// Reads the column by its literal name rather than through the entity constant that the
		/// error indexer uses for the same field.
		/// </summary>
		public DateTime SheetDate
		{
			get => GetValue_DateTime("sheet_date");
			set => SetValue_DateTime("sheet_date", value);
		}

		public DateTime EntryDate
		{
			get => GetValue_DateTime(StaffBenefitEntryEntity.EntryDate);
			set
			{
				SetValue_DateTime(StaffBenefitEntryEntity.EntryDate, value);
				// Recomputed here because the earned factor depends on the entry date's month and
				// day.
				Hours = CalculateBenefitHours(DataService, EntryDate, BenefitEntryType, HoursEntered);
			}
		}

		public int BenefitEntryTypeKey
		{
			get => GetValue_Int(StaffBenefitEntryEntity.BenefitEntryTypeKey);
			set
			{
				// Skips the sign correction when the same type is assigned again. When a flip does
				// happen, the HoursEntered setter also recomputes Hours.
				if (BenefitEntryTypeKey != value)
				{
					SetValue_Int(StaffBenefitEntryEntity.BenefitEntryTypeKey, value);
					ForceHoursEnteredToCorrectSign();
				}
			}
		}

		public BenefitEntryType BenefitEntryType => (BenefitEntryType)BenefitEntryTypeKey;

		public string Description
		{
			get
			{
				// A null from the row leaves the cache empty, so the row is read again on the next
				// get.
				return _description ?? (_description = GetValue_String("Description"));
			}
			set
			{
				SetValue_String("Description", value);
				_description = value;
			}
		}

		public string Comments
		{
			get => GetValue_String(StaffBenefitEntryEntity.Comments);
			set => SetValue_String(StaffBenefitEntryEntity.Comments, value);
		}

		public decimal HoursEntered
		{
			get => GetValue_Decimal(StaffBenefitEntryEntity.HoursEntered);
			set
			{
				SetValue_Decimal(StaffBenefitEntryEntity.HoursEntered, value);
				// For a type needing the other sign, this reassigns HoursEntered and re-enters
				// this setter. On the second pass the sign is right, so there is no further flip.
				ForceHoursEnteredToCorrectSign();
				Hours = CalculateBenefitHours(DataService, EntryDate, BenefitEntryType, HoursEntered);
			}
		}

		public decimal Hours
		{
			get => GetValue_Decimal(StaffBenefitEntryEntity.Hours);
			set => SetValue_Decimal(StaffBenefitEntryEntity.Hours, value);
		}

		public static ModelList<StaffBenefitEntryModel> CreateStaffBenefitEntryModels(DataSet staffBenefitEntryData, string rowFilter, ICommonDataService dataService, decimal beginningBalance, bool showBeginningBalance)
		{
			// A missing table is reported against the data argument; rowFilter and the sort are
			// passed straight to DataTable.Select.
			var dataTable = staffBenefitEntryData.Tables["Staff_Benefit_Entry"] ?? throw new ArgumentException("The data did not contain Staff Benefit Entry information.", nameof(staffBenefitEntryData));

			var rows = dataTable.Select(rowFilter, $"{StaffBenefitEntryEntity.EntryDate} ASC");

			var staffBenefitEntryModelList = new ModelList<StaffBenefitEntryModel>();
			// The beginning balance row is built without a bound row or data service, so
			// CalculateBenefitHours returns it unchanged. It sits first because it is added before
			// the sorted rows.
			if (showBeginningBalance)
			{
				staffBenefitEntryModelList.Add(new StaffBenefitEntryModel
				{
					SheetDate = FirmSettings.Instance.BenefitYearBeginDate,
					EntryDate = FirmSettings.Instance.BenefitYearBeginDate,
					Description = SetupStrings.StaffBenefitEntryModel_BeginningBalance,
					Hours = beginningBalance,
					HoursEntered = beginningBalance
				});
			}

			foreach (var row in rows)
			{
				var model = new StaffBenefitEntryModel
				{
					DataSourceRow = row,
					DataService = dataService
				};

				staffBenefitEntryModelList.Add(model);
			}

			return staffBenefitEntryModelList;
		}

		public static decimal CalculateBenefitHours(ICommonDataService dataService, DateTime entryDate, BenefitEntryType benefitEntryType, decimal hoursEntered)
		{
			// Without a data service, or for any type other than Earned, entered and computed
			// hours are the same.
			if (dataService == null || benefitEntryType != BenefitEntryType.Earned)
				return hoursEntered;

			var month = entryDate.Month;
			var day = entryDate.Day;
			// Month and day are placed in the leap year 2000, so a February 29 entry still forms a
			// valid date. For example, 2023-03-15 becomes 2000-03-15 and matches a factor whose
			// sortable range covers it.
			var queryExpression = Entities.BenefitFactor.Restrict((Fields.SortableToDate >= new DateTime(2000, month, day)) & (Fields.SortableFromDate <= new DateTime(2000, month, day))).DropAllBut(Fields.Factor);

			var queryScalar = dataService.QueryScalar(queryExpression);
			// With no matching factor, or one that isn't a decimal, the hours pass through
			// unchanged. Otherwise 8 entered hours with a factor of 1.5 give 12.
			if (queryScalar == null || !(queryScalar is decimal decimalFactor))
				return hoursEntered;

			return hoursEntered * decimalFactor;
		}

		private void ForceHoursEnteredToCorrectSign()
		{
			// Used entries are kept non-positive and Earned entries non-negative, so typing 4 for
			// Used stores -4. Other types are left as entered.
			if (BenefitEntryType == BenefitEntryType.Used && HoursEntered > decimal.Zero)
				HoursEntered = -HoursEntered;
			else if (BenefitEntryType == BenefitEntryType.Earned && HoursEntered < decimal.Zero)
				HoursEntered = -HoursEntered;
		}

		#endregion

		#region IDataErrorInfo

		public string this[string columnName]
		{
			get
			{
				if (DataSourceRow != null)
				{
					switch (columnName)
					{
						case "StaffBenefitEntryKey":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.StaffBenefitEntryKey);
						case "SheetEntryKey":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.SheetEntryKey);
						case "StaffBenefitKey":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.StaffBenefitKey);
						case "SheetDate":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.SheetDate);
						case "EntryDate":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.EntryDate);
						case "BenefitEntryTypeKey":
						// Errors on the description column are reported from the type key column,
						// since the description only shows the chosen type.
						case "Description":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.BenefitEntryTypeKey);
						case "Comments":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.Comments);
						case "HoursEntered":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.HoursEntered);
						case "Hours":
							return DataSourceRow.GetColumnError(StaffBenefitEntryEntity.Hours);
						default:
							// Any other property is looked up through its data property name, and
							// only when the table has that column.
							if (DataSourceRow.Table.Columns.Contains(GetDataPropertyName(columnName)))
								return DataSourceRow.GetColumnError(GetDataPropertyName(columnName));
							break;
					}
				}

				return string.Empty;
			}
		}

		public string Error
		{
			get
			{
				// The row-level message takes priority. Otherwise the message of the first column
				// in error is shown.
				if (DataSourceRow != null && DataSourceRow.HasErrors)
				{
					if (DataSourceRow.RowError.Length > 0)
						return DataSourceRow.RowError;

					return DataSourceRow.GetColumnError(DataSourceRow.GetColumnsInError()[0].ColumnName);
				}

				return string.Empty;
			}
		}

		public void ClearErrors()
		{
			// Requires a bound row, because unlike the other members it does not check
			// DataSourceRow for null.
			DataSourceRow.ClearErrors();
		}

		public void WriteError(string propertyName, string errorMessage)
		{
			if (DataSourceRow != null)
			{
				// Messages pass through the glossary so firm-specific terms replace the generic
				// ones before they are stored.
				errorMessage = GlossaryTerms.Instance.Translate(errorMessage);

				// An empty property name marks the whole row. Any other name must be a column of
				// the row.
				if (propertyName == string.Empty)
					DataSourceRow.RowError = errorMessage;
				else
					DataSourceRow.SetColumnError(propertyName, errorMessage);

				var columns = DataSourceRow.GetColumnsInError();
				// Copies the first column error up to the row, so a row error indicator shows even
				// when only column errors were written.
				if (DataSourceRow.RowError.Length == 0 && columns.Length != 0)
					DataSourceRow.RowError = DataSourceRow.GetColumnError(columns[0]);
			}
		}

		public bool Validate()
		{
			// Earlier errors are not cleared here, so HasErrors below also reflects errors written
			// before this call.
			var hoursEnteredValue = HoursEntered;
			ValidateBenefitEntryType(hoursEnteredValue);

			// An unbound model, such as the beginning balance row, always passes.
			return DataSourceRow == null || !DataSourceRow.HasErrors;
		}

		/// <summary>
		/// Validates that the the entry dates of a Staff Benefit Entry are within the correct range
		/// </summary>
		/// <param name="staffBenefitEntryModel">The Staff Benefit Entry</param>
		/// <param name="dataService">the dataservice used to get the effective date</param>
		public static bool ValidateBenefitEntryDates([NotNull] StaffBenefitEntryModel staffBenefitEntryModel, [NotNull] IDataService dataService)
		{
			// A null scalar means no benefit record was found for the key and is reported as a row
			// error. A DBNull means the effective date is missing and is also reported.
			var effectiveDate = dataService.QueryScalar(Entities.StaffBenefit.Restrict(Fields.StaffBenefitKey == staffBenefitEntryModel.StaffBenefitKey).DropAllBut(Fields.EffectiveDate));
			if (effectiveDate == null)
			{
				var terms = GlossaryTerms.Instance;
				staffBenefitEntryModel.WriteError(string.Empty, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_EffectiveDateNotFound, terms.GetGlossaryTerm(CustomTerm.Benefit).Singular, terms.GetGlossaryTerm(CustomTerm.Staff).Singular));
				return false;
			}
			if (effectiveDate is DBNull)
			{
				var terms = GlossaryTerms.Instance;
				staffBenefitEntryModel.WriteError(string.Empty, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_MissingEffectiveDate, terms.GetGlossaryTerm(CustomTerm.Benefit).Singular, terms.GetGlossaryTerm(CustomTerm.Staff).Singular));
				return false;
			}

			return ValidateBenefitEntryDates(staffBenefitEntryModel, (DateTime)effectiveDate);
		}

		/// <summary>
		/// Validates that the the entry dates of a Staff Benefit Entry are within the correct range
		/// </summary>
		/// <param name="benefitSelectionType">The benefit selection type, can be BenefitToDate or PriorYear</param>
		public bool ValidateBenefitEntryDates(BenefitSelectionType benefitSelectionType)
		{
			// Prior year checks against the whole benefit year, and year to date checks from the
			// year start up to today. Any other selection type passes without checks.
			if (benefitSelectionType == BenefitSelectionType.PriorYear)
				return ValidateBenefitEntryDates(FirmSettings.Instance.BenefitYearBeginDate, FirmSettings.Instance.BenefitYearEndDate, BenefitSelectionType.PriorYear);
			if (benefitSelectionType == BenefitSelectionType.BenefitYearToDate)
				return ValidateBenefitEntryDates(FirmSettings.Instance.BenefitYearBeginDate, DateTime.Today, BenefitSelectionType.BenefitYearToDate);

			return true;
		}

		private bool ValidateBenefitEntryDates(DateTime beginDate, DateTime endDate, Enum benefitSelectionType)
		{
			// Both bounds are inclusive, and the sheet date and the entry date must each lie
			// within them.
			if (SheetDate < beginDate || EntryDate < beginDate || SheetDate > endDate || EntryDate > endDate)
			{
				var description = EnumCache.GetEnumDescription(benefitSelectionType);
				WriteError(string.Empty, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_BenefitEntryDatesError, description));
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validates that the the entry dates of a Staff Benefit Entry are within the correct range
		/// </summary>
		/// <param name="staffBenefitEntryModel">The Staff Benefit Entry</param>
		/// <param name="staffBenefitTable">the Staff Benefit table used to get the StaffBenefit effective date</param>
		public static bool ValidateBenefitEntryDates([NotNull] StaffBenefitEntryModel staffBenefitEntryModel, [NotNull] DataTable staffBenefitTable)
		{
			// Rows.Find needs a primary key on the table; it is looked up by the entry's benefit
			// key.
			var row = staffBenefitTable.Rows.Find(staffBenefitEntryModel.StaffBenefitKey);
			if (row == null)
			{
				// The message is used without the glossary terms that the data service overload
				// formats into the same string.
				staffBenefitEntryModel.WriteError(string.Empty, SetupStrings.StaffBenefitEntryModel_EffectiveDateNotFound);
				return false;
			}

			if (row[StaffBenefitEntity.EffectiveDate].Equals(DBNull.Value))
			{
				var terms = GlossaryTerms.Instance;
				staffBenefitEntryModel.WriteError(string.Empty, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_MissingEffectiveDate, terms.GetGlossaryTerm(CustomTerm.Benefit).Singular, terms.GetGlossaryTerm(CustomTerm.Staff).Singular));
				return false;
			}

			var effectiveDate = row[StaffBenefitEntity.EffectiveDate];

			return ValidateBenefitEntryDates(staffBenefitEntryModel, (DateTime)effectiveDate);
		}

		/// <summary>
		/// Validates that the the entry dates of a Staff Benefit Entry are within the correct range
		/// </summary>
		/// <param name="staffBenefitEntryModel">The StaffBenefitEntryModel</param>
		/// <param name="effectiveDate">The effective date</param>
		public static bool ValidateBenefitEntryDates([NotNull] StaffBenefitEntryModel staffBenefitEntryModel, DateTime effectiveDate)
		{
			// An effective date of 2024-03-01 fails for a sheet dated 2024-02-28. The sheet date
			// is checked first, so only one message is written per call.
			if (effectiveDate > staffBenefitEntryModel.SheetDate)
			{
				var terms = GlossaryTerms.Instance;
				staffBenefitEntryModel.WriteError(string.Empty, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_SheetDateEffectiveDateError, terms.GetGlossaryTerm(CustomTerm.Benefit).Singular, terms.GetGlossaryTerm(CustomTerm.Staff).Singular));
				return false;
			}
			if (effectiveDate > staffBenefitEntryModel.EntryDate)
			{
				var terms = GlossaryTerms.Instance;
				staffBenefitEntryModel.WriteError(string.Empty, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_EntryDateEffectiveDateError, terms.GetGlossaryTerm(CustomTerm.Benefit).Singular, terms.GetGlossaryTerm(CustomTerm.Staff).Singular));
				return false;
			}

			return true;
		}

		private void ValidateBenefitEntryType(decimal hoursEnteredValue)
		{
			switch (BenefitEntryType)
			{
				// A type key of 0 means no type was chosen, so the error goes on the type column,
				// which also carries the description's error.
				case 0:
					WriteError(StaffBenefitEntryEntity.BenefitEntryTypeKey, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_MissingDescriptionError));
					break;
				// Hour entries are not sign-corrected by the setters, so a positive Hour value is
				// caught only here.
				case BenefitEntryType.Hour:
				case BenefitEntryType.Used:
					if (hoursEnteredValue > 0m)
						WriteError(StaffBenefitEntryEntity.HoursEntered, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_DecimalGreaterThanZeroError));
					break;
				case BenefitEntryType.Earned:
					// Uses the same message as the positive case above, even though here the error
					// is a negative value.
					if (hoursEnteredValue < 0m)
						WriteError(StaffBenefitEntryEntity.HoursEntered, StringFormatter.Format(SetupStrings.StaffBenefitEntryModel_DecimalGreaterThanZeroError));
					break;
			}
		}

		#endregion
	}
}
