using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// Setup facade for Firm & Office
	/// </summary>
	public class FirmSetupFacade : SetupFacade
	{
		public delegate void FacadeUpdatedEventHandler(object sender, EventArgs e);

		public static event FacadeUpdatedEventHandler FacadeUpdated;

		private readonly DataTable _firmTable;
		private readonly DataTable _officeTable;
		private readonly DataTable _firmDashboardLayoutTable;
		private readonly DataTable _termTable;
		private readonly ContactSetupFacade _contactSetupFacade;
		private bool _isDisposed;

		#region Instance Data

		/// <summary>
		/// DataTable Firm
		/// </summary>
		public DataTable FirmTable
		{
			get { return _firmTable; }
		}

		/// <summary>
		/// DataTable Office
		/// </summary>
		public DataTable OfficeTable
		{
			get { return _officeTable; }
		}

		/// <summary>
		/// DataTable Firm_Dashboard_Layout
		/// </summary>
		public DataTable FirmDashboardLayoutTable
		{
			get { return _firmDashboardLayoutTable; }
		}

		/// <summary>
		/// DataTable Term
		/// </summary>
		public DataTable TermTable
		{
			get { return _termTable; }
		}

		#endregion Instance Data

		#region Constructor

		/// <summary>
		///   Constructor
		/// </summary>
		public FirmSetupFacade()
		{
			FirmEntity.Instance.FillSchema(this, false);
			FirmDateEntity.Instance.FillSchema(this, false);
			OfficeEntity.Instance.FillSchema(this, false);
			FirmDashboardLayoutEntity.Instance.FillSchema(this, false);
			BenefitEntity.Instance.FillSchema(this, false);
			ObservedHolidayEntity.Instance.FillSchema(this, false);
			TermEntity.Instance.FillSchema(this, false);
			BenefitFactorEntity.Instance.FillSchema(this, false);
			BenefitEntryTypeEntity.Instance.FillSchema(this, false);
			EntityBase.BuildSchema(this, LinksControlData.RequiredEntities);
			CustomFieldEntity.Instance.FillSchema(this, false);
			CustomValueEntity.Instance.FillSchema(this, false);

			_firmTable = Tables[FirmEntity._TableName];
			_firmTable.ColumnChanged += ColumnChangedDirty;

			DataTable firmDateTable = Tables[FirmDateEntity._TableName];
			firmDateTable.ColumnChanged += ColumnChangedDirty;

			_officeTable = Tables[OfficeEntity._TableName];
			_officeTable.ColumnChanged += ColumnChangedDirty;

			_firmDashboardLayoutTable = Tables[FirmDashboardLayoutEntity._TableName];
			_firmDashboardLayoutTable.ColumnChanged += ColumnChangedDirty;

			DataTable benefitTable = Tables[BenefitEntity._TableName];
			benefitTable.ColumnChanged += ColumnChangedDirty;

			DataTable observedHolidayTable = Tables[ObservedHolidayEntity._TableName];
			observedHolidayTable.ColumnChanged += ColumnChangedDirty;
			observedHolidayTable.RowChanged += RowChangedDirty;
			observedHolidayTable.RowDeleted += RowChangedDirty;

			_termTable = Tables[TermEntity._TableName];
			_termTable.ColumnChanged += ColumnChangedDirty;

			_contactSetupFacade = new ContactSetupFacade(this, ColumnChangedDirty, RowChangedDirty);

			DataTable benefitFactorTable = Tables[BenefitFactorEntity._TableName];
			benefitFactorTable.ColumnChanged += ColumnChangedDirty;

			RegisterChangedDirty(Tables["Link_Group"], ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables["Link"], ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables["Interaction_Link"], ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables[CustomValueEntity._TableName], ColumnChangedDirty, RowChangedDirty);
		}

		#endregion Constructor

		/// <summary>
		/// Loads Firm setups
		/// </summary>
		/// <param name="preserveChanges"></param>
		public void Load(bool preserveChanges)
		{
			// The dirty flag is captured before loading and restored at the end, so rows merged
			// from the database do not leave the facade marked as changed.
			bool isDirty = IsDirty;

			//load Firm and Office
			DataSet dataSet = DataService.Get(FirmEntity._TableName,
			                                  RelatedTableInfo.BuildArray(OfficeEntity._TableName));

			// Assumes at least one office row comes back; an empty result throws here. A null
			// contact key skips the contact load.
			object contactKeyOffice = dataSet.Tables[OfficeEntity._TableName].Rows[0][OfficeEntity.ContactKey];
			if (contactKeyOffice != DBNull.Value)
				_contactSetupFacade.Load((int) contactKeyOffice, preserveChanges, true, false);

			ClientSetupFacade.Merge(dataSet, this, preserveChanges);

			//load Firm Dashboard Layouts
			DataTable dataTable = DataService.Get(FirmDashboardLayoutEntity._TableName).Tables[FirmDashboardLayoutEntity._TableName];

			// Layouts are cleared before merging so rows no longer in the database do not survive
			// alongside the fresh ones.
			_firmDashboardLayoutTable.Clear();
			ClientSetupFacade.Merge(dataTable.DataSet, this, preserveChanges);

			//load Firm Dates
			Expression where = Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == (int) FirmDateType.BenefitYear);
			DataTable firmDatesTable = DataService.QueryTable(FirmDateEntity._TableName, where);

			// Only benefit-year firm dates are queried, so local rows missing from the result are
			// removed before the merge rather than left stale.
			RemoveDeletedRows(Tables[FirmDateEntity._TableName], firmDatesTable, FirmDateEntity.FirmDateKey, string.Empty);
			Merge(firmDatesTable);

			//load Benefit
			dataSet = DataService.GetByKey(BenefitEntity._TableName, BenefitEntity.BenefitKey, 1);
			ClientSetupFacade.Merge(dataSet, this, preserveChanges);

			//load Term
			dataTable = DataService.Get(TermEntity._TableName).Tables[TermEntity._TableName];
			// The unused term row is dropped before merging so it never reaches the facade's term
			// table.
			RemoveUnusedTermRows(dataTable);
			ClientSetupFacade.Merge(dataTable.DataSet, this, preserveChanges);

			//load Benefit Entry Types
			dataTable = DataService.Get(BenefitEntryTypeEntity._TableName).Tables[BenefitEntryTypeEntity._TableName];
			Merge(dataTable);

			//load benefit factors
			Expression join = Entities.BenefitFactor.Join(Entities.Benefit.DropAllBut(Fields.BenefitKey, Fields.BenefitTypeKey), Fields.BenefitKey);
			Expression holidayBenefitFactorQuery = join.Restrict(Fields.BenefitTypeKey == (int) BenefitType.Holiday)
								   .DropAllBut(FieldReference.FromDataTable(Tables[BenefitFactorEntity._TableName]));
			DataTable benefitFactorDataTable = DataService.QueryTable(BenefitFactorEntity._TableName, holidayBenefitFactorQuery);
			Merge(benefitFactorDataTable);

			SetDirty(isDirty);
		}

		/// <summary>
		/// Loads observed holidays
		/// </summary>
		/// <param name="beginBenefitYear"> </param>
		/// <param name="endBenefitYear"> </param>
		public void LoadObservedHolidays(DateTime? beginBenefitYear, DateTime? endBenefitYear)
		{
			bool isDirty = IsDirty;

			// A null start lets each bound be added only when given; with neither date the
			// restriction is null and all observed holidays are queried.
			Expression where = null;

			if (beginBenefitYear != null)
				where &= Fields.HolidayDate >= beginBenefitYear.Value;

			if (endBenefitYear != null)
				where &= Fields.HolidayDate <= endBenefitYear.Value;

			Expression expression =
				Entities.ObservedHoliday.Restrict(where).DropAllBut(Fields.ObservedHolidayKey, Fields.Description, Fields.HolidayDate);

			DataTable dataTable = DataService.QueryTable(ObservedHolidayEntity._TableName, expression);

			// The query returns only three columns, so they are merged into a schema holding just
			// those columns before being reconciled with the full table.
			DataSet ds = InvariantCulture.NewDataSet();
			ObservedHolidayEntity.Instance.FillSchema(ds, ObservedHolidayEntity.ObservedHolidayKey, ObservedHolidayEntity.Description, ObservedHolidayEntity.HolidayDate);
			ds.Merge(dataTable);
			dataTable = ds.Tables[ObservedHolidayEntity._TableName];

			RemoveDeletedRows(Tables[ObservedHolidayEntity._TableName], dataTable, ObservedHolidayEntity.ObservedHolidayKey, null);

			Merge(dataTable);

			SetDirty(isDirty);
		}

		/// <summary>
		/// Returns DBNull.Value when no layout row exists for the type, so the result can be
		/// assigned straight into a data column.
		/// </summary>
		public object GetDashboardLayoutKey(DashboardLayoutType dashboardLayoutType)
		{
			DataRow row = GetDashboardLayoutRow(dashboardLayoutType);
			if (row != null)
				return row[FirmDashboardLayoutEntity.DashboardLayoutKey];
			return DBNull.Value;
		}

		/// <summary>
		/// Does nothing when no layout row exists for the type; no row is created.
		/// </summary>
		public void SetDashboardLayoutKey(DashboardLayoutType dashboardLayoutType, object dashboardLayoutKey)
		{
			DataRow row = GetDashboardLayoutRow(dashboardLayoutType);
			if (row != null)
				row[FirmDashboardLayoutEntity.DashboardLayoutKey] = dashboardLayoutKey;
		}

		/// <summary>
		/// used to determine whether to suspend validation on Beginning date when first year
		/// </summary>
		/// <returns></returns>
		public bool IsFirstBenefitYear()
		{
			DataTable dataTable = Tables[FirmDateEntity._TableName];
			//We cannot rely on the component type for a certain firm date value, therefore
			//we must rely on the number of entered benefit years.  The benefit year dates are not
			//used to really to much, it is mostly used to determine valid dates in the calendar.. For versions pre 10.9,
			//There is also checks in the message words.
			return dataTable == null || !(dataTable.Rows.Count > 2);
		}

		/// <summary>
		/// Sets the firm date value.
		/// </summary>
		/// <param name="firmDateType"> Type of the firm date. </param>
		/// <param name="oldValue"> Original value of benefit year end date </param>
		/// <param name="newValue"> Value of the firm date. </param>
		public bool SetFirmDateValue(FirmDateType firmDateType, DateTime oldValue, DateTime newValue)
		{
			//this call outputs a formatted sql string converts date type to Sql Server, as corresponding
			//fields are of datetime type and date type variables cannot be compared with datetime fields
			string searchExpression = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
			                                        FirmDateEntity.EndingDate, oldValue.Date,
			                                        FirmDateEntity.FirmDateTypeKey, (int) firmDateType);
			DataRow[] dataRows = Tables[FirmDateEntity._TableName].Select(searchExpression);
			if (dataRows.Length != 0)
			{
				dataRows[0][FirmDateEntity.EndingDate] = newValue;
				return true;
			}
			return false;
		}

		/// <summary>
		/// We do not use this row within the Practice application but it must be deleted
		/// </summary>
		/// <param name="termTable"> </param>
		private static void RemoveUnusedTermRows(DataTable termTable)
		{
			DataRow[] dataRows = termTable.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
			                                                    TermEntity.TermKey, 110));
			if (dataRows.Length > 0)
			{
				// AcceptChanges makes the deletion final in memory so a later save does not send
				// it to the database.
				dataRows[0].Delete();
				termTable.AcceptChanges();
			}
		}

		/// <summary>
		/// gets the DataRow from the current batch of changes
		/// </summary>
		private DataRow GetDashboardLayoutRow(DashboardLayoutType dashboardLayoutType)
		{
			string searchExpression = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
			                                        FirmDashboardLayoutEntity.DashboardLayoutTypeKey, (int) dashboardLayoutType);
			DataRow[] dataRows = _firmDashboardLayoutTable.Select(searchExpression);
			return dataRows.Length == 0 ? null : dataRows[0];
		}

		#region SetupFacade Overrides

		/// <summary>
		/// Occurs when base service is initialized.
		/// </summary>
		protected override void OnInitialize()
		{
			DataService = ServiceManager.CurrentDataService;

			EntityTools.AddRelations(DataService, this);

			_contactSetupFacade.Initialize();

			base.OnInitialize();
		}

		/// <summary>
		/// Occurs immediately after update on the database
		/// </summary>
		public override bool Update()
		{
			// Subscribers hear of the update only when the base update succeeded.
			bool result = base.Update();
			if (result && FacadeUpdated != null)
				FacadeUpdated.Invoke(this, EventArgs.Empty);

			return result;
		}

		/// <summary>
		/// Saves all DataTables and the setup-specific DataRelations
		/// </summary>
		/// <inheritdoc />
		public override bool Save()
		{
			// After a successful save the dirty flag is reapplied from its current value.
			bool result = base.Save();
			if (result)
			{
				bool isDirty = IsDirty;
				SetDirty(isDirty);
			}
			return result;
		}

		/// <summary>
		/// Validates the data
		/// </summary>
		/// <inheritdoc />
		public override bool Validate(DataSet dataSet)
		{
			// Non-short-circuit & runs every validator, so all errors are reported even after one
			// fails.
			bool validateData = new Firm(dataSet, DataService).DataValidation();
			validateData = new Office(dataSet, DataService).DataValidation() & validateData;
			validateData = _contactSetupFacade.Validate(dataSet) & validateData;
			validateData = new FirmDashboardLayout(dataSet, DataService).DataValidation() & validateData;
			validateData = new Term(dataSet, DataService).DataValidation() & validateData;
			validateData = new MonitoredEvent(dataSet, DataService).DataValidation() & validateData;
			return validateData;
		}

		protected override void Dispose(bool disposing)
		{
			// Guards against disposing the base more than once.
			if (_isDisposed)
				return;

			base.Dispose(disposing);

			_isDisposed = true;
		}

		#endregion SetupFacade Overrides
	}
}
