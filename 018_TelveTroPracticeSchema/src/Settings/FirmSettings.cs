/*
 * Caches the firm's single settings row and its firm dates table from a data service and exposes
 * them as typed properties. Refresh creates the process-wide instance on its first call and
 * reloads that same object afterwards, then raises FirmSettingsChanged. Instance throws until
 * Refresh has run once. Most properties read the cached row on each access. VAT period lookups
 * query the data service saved by the last load, and the integration flag comes from
 * FirmIntegration at load time.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Settings
{
	/// <summary>
	/// Provides flyweight access to firm-level settings.
	/// </summary>
	// ReSharper disable once InheritdocConsiderUsage
	public class FirmSettings : IFirmDateProvider
	{
		/// <summary>
		/// Guards only creation and reload in Refresh; property reads take no lock.
		/// </summary>
		private static readonly object padlock = new object();

		private DataRow _firmDataRow;
		private DataTable _firmDates;
		/// <summary>
		/// Data service from the last successful load, used by the VAT period queries.
		/// </summary>
		private ICommonDataService _digitaVatPeriodDataService;

		private InvoiceReferenceNumberLayout _invoiceReferenceNumberLayout;
		private static FirmSettings _instance;

		/// <summary>
		/// Loads at once and throws ApplicationException when no firm row exists, so a constructed
		/// object always holds a row.
		/// </summary>
		public FirmSettings(IDataService dataSvc)
		{
			LoadFrom(dataSvc);
		}

		/// <summary>
		/// Static, so handlers hear every Refresh, with the shared instance as sender.
		/// </summary>
		public static event EventHandler FirmSettingsChanged;

		public static FirmSettings Instance
		{
			get
			{
				if (_instance == null)
				{
					throw new InvalidOperationException("The instance has not been refreshed.");
				}

				return _instance;
			}
		}

		/// <summary>
		/// Direct casts like this one throw on DBNull. The properties using "as string ??
		/// string.Empty" turn DBNull into an empty string instead.
		/// </summary>
		public int ZenlelixFirmId => (int) _firmDataRow["ZENLELIX_firm_ID"];

		public string FirmAlias => _firmDataRow["firm_alias"] as string ?? string.Empty;

		[Obsolete( "SecurityEnabled should be accessed from the AuthorizationToken.", true )]
		public bool SecurityEnabled => (bool) _firmDataRow["security_enabled"];

		public bool RememberLogonAllowed => (bool) _firmDataRow["remember_logon_allowed"];

		public int MainOfficeKey => (int) _firmDataRow["office_KEY"];

		public string Name1 => _firmDataRow["name_1"] as string ?? string.Empty;

		public string Name2 => _firmDataRow["name_2"] as string ?? string.Empty;

		/// <summary>
		/// Returned as the raw cell value, so callers may receive DBNull.
		/// </summary>
		public object TaxID => _firmDataRow["federal_tin"];

		public object InvoiceReportDefinitionKey => _firmDataRow["invoice__report_definition_KEY"];

		/// <summary>
		/// Boxed bool taken from FirmIntegration.IsIntegrationEnabledForCurrentFirm at each load,
		/// not from the row.
		/// </summary>
		public object IsIntegrationAllowed{ get; private set; }

		public object StatementReportDefinitionKey => _firmDataRow["statement__report_definition_KEY"];

		public object DaysToDueDate => _firmDataRow["days_to_due_date"];

		public object AssessServiceCharge => _firmDataRow["assess_service_charge"];

		public object ServiceChargeKey => _firmDataRow["service_charge_KEY"];

		public bool RequireSheetApproval => (bool) _firmDataRow["require_sheet_approval"];

		public bool RequireBillingApproval => (bool) _firmDataRow["require_billing_approval"];

		public bool RequireReceiptApproval => (bool) _firmDataRow["require_receipt_approval"];

		public DateTime PeriodBeginDate => (DateTime) _firmDataRow["period_begin_date"];

		public DateTime PeriodEndDate => (DateTime) _firmDataRow["period_end_date"];

		public DateTime YearBeginDate => (DateTime) _firmDataRow["year_begin_date"];

		public DateTime YearEndDate => (DateTime) _firmDataRow["year_end_date"];

		public DateTime BenefitYearBeginDate => (DateTime) _firmDataRow["benefit_year_begin_date"];

		public DateTime BenefitYearEndDate => (DateTime) _firmDataRow["benefit_year_end_date"];

		public string Dunning1 => _firmDataRow["accounts_receivable_dunning_1"] as string ?? string.Empty;

		public string Dunning2 => _firmDataRow["accounts_receivable_dunning_2"] as string ?? string.Empty;

		public string Dunning3 => _firmDataRow["accounts_receivable_dunning_3"] as string ?? string.Empty;

		public string Dunning4 => _firmDataRow["accounts_receivable_dunning_4"] as string ?? string.Empty;

		public string Dunning5 => _firmDataRow["accounts_receivable_dunning_5"] as string ?? string.Empty;

		/// <summary>
		/// False for any brand other than CS without reading the column; ACH below follows the same
		/// rule.
		/// </summary>
		public bool EnableCreditCardProcessing => (BrandManager.BrandId == "CS") && (bool) _firmDataRow["enable_credit_card_processing"];

		public bool EnableAchProcessing => (BrandManager.BrandId == "CS") && (bool) _firmDataRow["enable_ach_processing"];

		public bool OnlineBillPayEnabled => (bool) _firmDataRow["online_bill_pay_enabled"];

		public string InvoiceEmailSubject => _firmDataRow["invoice_email_subject"] as string ?? string.Empty;

		public string InvoiceEmailBody => _firmDataRow["invoice_email_body"] as string ?? string.Empty;

		public string StatementEmailSubject => _firmDataRow["statement_email_subject"] as string ?? string.Empty;

		public string StatementEmailBody => _firmDataRow["statement_email_body"] as string ?? string.Empty;

		/// <summary>
		/// Field&lt;bool&gt; throws when the cell is DBNull.
		/// </summary>
		public bool CreatePortalsForNewClients => _firmDataRow.Field<bool>("create_portals_for_new_clients");

		public bool CreatePortalsForNewProspects => _firmDataRow.Field<bool>("create_portals_for_new_prospects");

		public bool CreatePortalsForNewStaff => _firmDataRow.Field<bool>("create_portals_for_new_staff");

		public bool CreateFileCabinetFolderForNewClients => _firmDataRow.Field<bool>( "create_file_cabinet_folder_for_new_clients" );

		/// <summary>
		/// Field&lt;string&gt; yields null for DBNull, unlike the string properties that default to
		/// empty.
		/// </summary>
		public string FileCabinetDataLocationForNewClients => _firmDataRow.Field<string>( "file_cabinet_data_location_for_new_clients" );

		public InvoiceReferenceNumberLayout InvoiceReferenceNumberLayout
		{
			get
			{
				// Parsed once and cached. LoadFrom clears the cache, so a reload re-parses the new
				// row.
				if (_invoiceReferenceNumberLayout == null)
				{
					_invoiceReferenceNumberLayout = Firm.ParseInvoiceReferenceNumberLayout(_firmDataRow["invoice_reference_number_layout"] as string ?? string.Empty);
				}

				return _invoiceReferenceNumberLayout;
			}
		}

		/// <summary>
		/// Read from the application config on each access, passing 1000 as the default.
		/// </summary>
		public int ResultLimit => AppConfigFile.GetKeyData("ResultLimit", 1000);

		public int ResultLimitIncrementSize => AppConfigFile.GetKeyData("ResultLimitIncrementSize", 1000);

		public bool RequireEntryProject => (bool) _firmDataRow["require_entry_project"];

		public bool RelieveNonBillableWIP => (bool) _firmDataRow["relieve_nonbillable_wip"];

		public string PhoneNumberFormat => _firmDataRow["phone_number_format"] as string ?? string.Empty;

		public string CurrencySymbol => _firmDataRow.Field<string>( "currency_symbol" );

		/// <summary>
		/// Stored as a short and widened to int.
		/// </summary>
		public int CurrencyDecimalDigits => _firmDataRow.Field<short>( "currency_decimal_digits" );

		public bool DigitaUsingContinuousSupply => (bool) _firmDataRow["digita_using_continuous_supply"];

		public bool SeparateZeroInvoiceNumbering => (bool) _firmDataRow[FirmEntity.SeparateZeroInvoiceNumbering];

		public DataRow GetFirmPrimaryPhoneAndAddress(IDataService dataService)
		{
			if (dataService == null)
			{
				throw new ArgumentNullException(nameof(dataService));
			}

			// Starts from the main office's contact and keeps its primary address and phone type
			// keys. It renames them by dropping the primary__ prefix so they line up with the type
			// key fields. It then left-joins the matching address and phone, so the row survives
			// when either is missing.
			var firmPrimaryAddressAndPhones = Entities.Office
				.Restrict(Fields.OfficeKey == MainOfficeKey)
				.DropAllBut(Fields.ContactKey)
				.Join(Entities.Contact, Fields.ContactKey)
				.DropAllBut(Fields.ContactKey, Fields.PrimaryContactAddressTypeKey, Fields.PrimaryContactPhoneTypeKey)
				.Prefix("primary__", "")
				.LeftJoin(Entities.ContactAddress.DropAllBut(Fields.ContactKey, Fields.ContactAddressTypeKey, Fields.Address1, Fields.Address2, Fields.City, Fields.StateAbbreviation, Fields.PostalCode), Fields.ContactKey, Fields.ContactAddressTypeKey)
				.LeftJoin(Entities.ContactPhone.DropAllBut(Fields.ContactKey, Fields.Phone, Fields.Extension, Fields.ContactPhoneTypeKey), Fields.ContactKey, Fields.ContactPhoneTypeKey);

			return dataService.QueryRow(firmPrimaryAddressAndPhones);
		}

		public static void Refresh(IDataService dataSvc)
		{
			// A second Refresh reuses the same object, so references taken from Instance see the
			// new data.
			lock (padlock)
			{
				if (_instance == null)
				{
					_instance = new FirmSettings(dataSvc);
				}
				else
				{
					_instance.LoadFrom(dataSvc);
				}
			}

			// Raised outside the lock. If LoadFrom throws, the event is not raised.
			FirmSettingsChanged?.Invoke(_instance, EventArgs.Empty);
		}

		public DateTime FindPeriodStart(DateTime periodDate)
		{
			// Delegates to Firm with the cached dates table; the quarter and year lookups follow
			// the same pattern.
			return Firm.FindPeriodStart(periodDate, _firmDates);
		}

		public DateTime FindQuarterStart(DateTime quarterDate)
		{
			return Firm.FindQuarterStart(quarterDate, _firmDates);
		}

		public DateTime FindYearStart(DateTime yearDate)
		{
			return Firm.FindYearStart(yearDate, _firmDates);
		}

		/// <summary>
		/// This method should only be used by the notification service to create a
		/// local copy of the FirmSettings.
		/// </summary>
		public DataSet FirmData
		{
			get
			{
				// A new DataSet is built on each access, with schemas from the entity definitions
				// and values from the cached row and dates.
				DataSet firmSettings = InvariantCulture.NewDataSet();

				FirmEntity.Instance.FillSchema(firmSettings, false);
				DataTable firmDataTable = firmSettings.Tables[FirmEntity._TableName];

				var firmDataRow = firmDataTable.NewRow();
				// Every column in the entity schema must exist in the cached row, or the indexer
				// throws.
				foreach (DataColumn column in firmDataTable.Columns)
				{
					firmDataRow[column.ColumnName] = _firmDataRow[column.ColumnName];
				}

				firmDataTable.Rows.Add(firmDataRow);

				FirmDateEntity.Instance.FillSchema(firmSettings, false);
				firmDataTable = firmSettings.Tables[FirmDateEntity._TableName];

				foreach (DataRow firmDateRow in _firmDates.Rows)
				{
					firmDataRow = firmDataTable.NewRow();
					// Date rows are copied by the cached table's columns, so each of those must
					// exist in the entity schema.
					foreach (DataColumn column in _firmDates.Columns)
					{
						firmDataRow[column.ColumnName] = firmDateRow[column.ColumnName];
					}

					firmDataTable.Rows.Add(firmDataRow);
				}

				// Marks every added row Unchanged, so the copy carries no pending inserts.
				firmSettings.AcceptChanges();
				return firmSettings;
			}
		}

		public DateTime GetCurrentVATPeriodStartDate(DateTime date)
		{
			// Matches a period that starts before date and ends after the day before date; with no
			// match, date itself is returned. Because start must be strictly earlier, a period
			// beginning on date is not found here.
			var vatStart = (DateTime?)_digitaVatPeriodDataService.QueryScalar(Entities.DigitaVatPeriod
				.Restrict(Fields.StartDate < date & Fields.EndDate > date.AddDays(-1))
				.DropAllBut(Fields.StartDate));

			return vatStart ?? date;
		}

		public DateTime GetCurrentVATPeriodEndDate(DateTime date)
		{
			// Uses date plus one day as the start bound, so a period beginning on date itself does
			// match, unlike the start query.
			var vatEnd = (DateTime?)_digitaVatPeriodDataService.QueryScalar(Entities.DigitaVatPeriod
				.Restrict(Fields.StartDate < date.AddDays(1) & Fields.EndDate > date.AddDays(-1))
				.DropAllBut(Fields.EndDate));

			return vatEnd ?? date;
		}

		public DateTime GetPriorVATPeriodStartDate(DateTime date)
		{
			// Takes the latest start among periods ending before the day before date, or date when
			// none exist.
			var priorVatStart = _digitaVatPeriodDataService.QueryScalar(Entities.DigitaVatPeriod
				.Restrict(Fields.EndDate < date.AddDays(-1))
				.DropAllBut(Fields.StartDate)
				.SummarizeBy(Fields.StartDate.DefinedAs(Expression.Max(Fields.StartDate)))) as DateTime?;

			return priorVatStart ?? date;
		}

		public DateTime GetPriorVATPeriodEndDate(DateTime date)
		{
			// Same filter as the prior start, returning the latest end date instead.
			var priorVatEnd = _digitaVatPeriodDataService.QueryScalar(Entities.DigitaVatPeriod
				.Restrict(Fields.EndDate < date.AddDays(-1))
				.DropAllBut(Fields.EndDate)
				.SummarizeBy(Fields.EndDate.DefinedAs(Expression.Max(Fields.EndDate)))) as DateTime?;

			return priorVatEnd ?? date;
		}

		private void LoadFrom(IDataService dataSvc)
		{
			// Set before the firm row is checked, so it changes even when this load then throws.
			IsIntegrationAllowed = FirmIntegration.IsIntegrationEnabledForCurrentFirm( dataSvc );

			DataSet firmSettings = dataSvc.Get(FirmEntity._TableName);
			if (firmSettings.Tables.Contains(FirmEntity._TableName))
			{
				// Cleared once the firm table is known to exist, so the layout is re-parsed from
				// the new row.
				_invoiceReferenceNumberLayout = null;
				firmSettings.Merge(dataSvc.Get(FirmDateEntity._TableName));

				DataTable firmSettingsTable = firmSettings.Tables[FirmEntity._TableName];
				if (firmSettingsTable.Rows.Count > 0)
				{
					// Only the first firm row is used.
					_firmDataRow = firmSettingsTable.Rows[0];
					_firmDates = firmSettings.Tables[FirmDateEntity._TableName];
					_digitaVatPeriodDataService = dataSvc;

					return;
				}
			}

			// Reached when the table is absent or empty. The previous row, dates and data service
			// stay in place.
			throw new ApplicationException("No Firm record was found.");
		}
	}
}
