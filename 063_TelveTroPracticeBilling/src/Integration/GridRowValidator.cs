using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Integration {
	/// <summary>
	/// Validates one grid row at a time and keeps the first failure's message, so one instance can
	/// be reused across rows.
	/// </summary>
	public class GridRowValidator : IGridRowValidator {
		#region Private Data

		private readonly AmountAllocationInfo _info;
		private readonly IIntegrationInvoiceService _service;
		private bool _isValid;
		private string _message = string.Empty;
		// localize - pre-compute the strings that we're going to need to avoid using if-else statement when we report errors:
		private readonly string ClientSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular.ToLower(Formatter.CurrentCulture);
		/// <summary>
		/// These glossary terms are read once per instance, so a terminology change made while it
		/// lives is not picked up.
		/// </summary>
		private readonly string EngagementSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular.ToLower(Formatter.CurrentCulture);
		private readonly string ActivitySingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular.ToLower(Formatter.CurrentCulture);
		private readonly string SalesTaxSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.SalesTax).Singular.ToLower(Formatter.CurrentCulture);
		private readonly string ServiceTaxSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceTax).Singular.ToLower(Formatter.CurrentCulture);

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="GridRowValidator"/> class.
		/// </summary>
		public GridRowValidator(IIntegrationInvoiceService service, AmountAllocationInfo info) {
			_service = service;
			_info = info;
		}

		#endregion

		#region Public Interface

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
		/// </value>
		public bool IsValid { get { return _isValid; } }
		/// <summary>
		/// Gets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message { get { return _message; } }
		/// <summary>
		/// Validates the specified row.
		/// </summary>
		/// <param name="row">The row.</param>
		public bool Validate(GridRow row) {
			// The message is cleared on every call because the same instance validates each
			// selected row in turn.
			_message = string.Empty; // blow out the message in case we LOOP
			_isValid = true;

			// The && chain stops at the first failed check, so each row reports exactly one
			// message. Order matters: the client and date checks come first, and the allocation
			// and tax checks assume a client key is present.
			_isValid = ClientExists(row) &&
				ValidateInvoiceDate(row) &&
				TotalBillAmountIsNotNegative(row) &&
				InvoiceAmountIsNotNegative(row) &&
				DiscountIsNotNegative(row) &&
				SurchargeIsNotNegative(row) &&
				SalesTaxIsNotNegative(row) &&
				ServiceTaxIsNotNegative(row) &&
				ValidateByAllocationMethod(row) &&
				ValidateTaxAmounts(row) &&
				ValidatePriorPayments(row);

			// A generic prompt is used for any check that returns false without setting its own
			// message.
			if (!_isValid && string.IsNullOrEmpty(Message))
			{
				_message = BillingStrings.IntegratedInvoices_RowIsInvalidPrompt;
			}

			return _isValid;
		}

		/// <summary>
		/// Only Partial and Complete need unbilled work. Any other method passes this step
		/// unchanged.
		/// </summary>
		private bool ValidateByAllocationMethod(GridRow row) {
			bool requiredTimeEntriesExist, requiredExpenseEntriesExist;

			switch (_info.Method) {
				case AmountAllocationMethod.Partial:
					// for partial, there must be remaining WIP balance
					if (row.IntegrationInvoice.WillOverBillClient) {
						// Over-billing is checked before the zero balance, so a row failing both
						// gets this message.
						_message = BillingStrings.IntegratedInvoices_WipBalanceGreaterOrEqualToInvoiceAmountPrompt;
						return false;
					}

					// for partial, the WIP balance cannot be 0
					if (row.IntegrationInvoice.ClientWipAmount == 0) {
						_message = BillingStrings.IntegratedInvoices_WipBalanceNotZeroPrompt;
						return false;
					}

					// for partial, there must be entries to bill for time and expense (if IT and WB are greater than 0):
					if (!SheetEntriesExist(row, out requiredTimeEntriesExist, out requiredExpenseEntriesExist)) {
						// When SheetEntriesExist fails, exactly one flag is false. A true time
						// flag therefore means the expense check failed.
						_message = Common.StringFormatter.Format(requiredTimeEntriesExist
							? BillingStrings.IntegratedInvoices_MissingExpessPrompt
							: BillingStrings.IntegratedInvoices_MissingTimePrompt, ClientSingularTerm);
						return false;
					}
					break;
				case AmountAllocationMethod.Complete:

					// for complete, the WIP balance cannot be 0
					if (row.IntegrationInvoice.ClientWipAmount == 0) {
						_message = BillingStrings.IntegratedInvoices_WipBalanceNotZeroPrompt;
						return false;
					}

					// for complete, there must be entries to bill for time and expense (if IT and WB are greater than 0):
					if (!SheetEntriesExist(row, out requiredTimeEntriesExist, out requiredExpenseEntriesExist)) {
						_message = Common.StringFormatter.Format(requiredTimeEntriesExist
							? BillingStrings.IntegratedInvoices_MissingExpessPrompt
							: BillingStrings.IntegratedInvoices_MissingTimePrompt, ClientSingularTerm);
						return false;
					}
					break;
			}

			return true;
		}

		private bool ValidateInvoiceDate(GridRow row) {
			// This uses the current user's privileges, so the same row can pass for one user and
			// fail for another.
			if (!PracticeSchema.TableModules.Invoice.ValidateInvoiceDate(
				ServiceManager.CurrentAuthorization.Privileges,
				PracticeSchema.Settings.FirmSettings.Instance,
				row.IntegrationInvoice.InvoiceDate)) {

				_message = PracticeSchema.TableModules.Invoice.GetBillingPriorPeriodSecurityError(ServiceManager.CurrentDataService.LanguageProvider.Language);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Tax needs taxable entries to be allocated against. With standard billing they must
		/// already exist for the client; otherwise the chosen engagement template and activity must
		/// be taxable.
		/// </summary>
		private bool ValidateTaxAmounts(GridRow row)
		{

			//store values for easier retrival
			decimal totalSalesTax = row.IntegrationInvoice.SalesTax;
			decimal totalServiceTax = row.IntegrationInvoice.ServiceTax;

			// Negative taxes are rejected earlier in the chain, so a zero sum here means both
			// taxes are zero.
			if (totalSalesTax + totalServiceTax == 0)
			{
				// no validation here
				return true;
			}

			// sales/service tax are handled differently based on allocation method

			if (_info.MethodIsStandardBilling)
			{
				// require that there be taxable entries on the invoice at the time of invoicing
				bool salesTaxEntriesExist, serviceTaxEntriesExist;

				if (RequiredTaxableSheetEntriesExist(row, out salesTaxEntriesExist, out serviceTaxEntriesExist))
				{

					return true;
				}
				else
				{

					// salesTaxEntriesExist stays true only when the sales check passed, so the
					// service tax check is the one that failed.
					_message = salesTaxEntriesExist
						? Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_MustHaveEntryToAllocateServiceTaxPrompt, ClientSingularTerm, ServiceTaxSingularTerm)
						: Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_MustHaveEntryToAllocateSalesTaxPrompt, ClientSingularTerm, SalesTaxSingularTerm)
						;

					return false;
				}

			}
			else
			{

				// non-standard billing requires that taxable time/expenses exist, or are selected on the grid
				if (NonStandardSheetEntriesAreTaxable(row))
				{
					return true;
				}
				else
				{
					// present different messages depending on tax attributes
					if (totalSalesTax > 0 && totalServiceTax > 0)
					{
						// When both taxes are positive, a single message lists both amounts, for
						// example 12.50 sales and 3.00 service.
						_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_TaxableToAllocateSalesAndServiceTaxPrompt, EngagementSingularTerm, ActivitySingularTerm, Common.Formatter.FormatCurrencyWithoutSymbol(totalSalesTax), SalesTaxSingularTerm, Common.Formatter.FormatCurrencyWithoutSymbol(totalServiceTax), ServiceTaxSingularTerm);
					}
					else if (totalSalesTax > 0)
					{
						_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_TaxableToAllocateSalesTaxPrompt, EngagementSingularTerm, ActivitySingularTerm, Common.Formatter.FormatCurrencyWithoutSymbol(totalSalesTax), SalesTaxSingularTerm);
					}
					else if (totalServiceTax > 0)
					{
						_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_TaxableToAllocateServiceTaxPrompt, EngagementSingularTerm, ActivitySingularTerm, Common.Formatter.FormatCurrencyWithoutSymbol(totalServiceTax), ServiceTaxSingularTerm);
					}


					return false;
				}

			}

		}

		// a prior payment requires unapplied payments to apply against
		private bool ValidatePriorPayments(GridRow row) {
			// if the prior payment amount is 0, don't do validation
			if (row.IntegrationInvoice.PriorPaymentAmount == 0) {
				return true;
			}

			// missing unapplied payments are reported with the integration application's name
			if (!row.IntegrationInvoice.HasUnappliedPayments) {
				// The payment amount, the integration application's description and the product
				// name are passed as format arguments, in that order.
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_UnappliedPaymentsPrompt, row.IntegrationInvoice.PriorPaymentAmount.FormatCurrencyWithoutSymbol(), row.IntegrationInvoice.IntegrationApplicationDescription, Common.BrandManager.GetProductName(Common.Formatter.CurrentUICulture));
				return false;
			}

			return true;
		}

		#endregion

		#region Private Implementation

		/// <summary>
		/// The client check runs first because later checks dereference ClientKey.Value.
		/// </summary>
		private bool ClientExists(GridRow row) {
			// need to determine if the client exists, in-order to report a reasonable error about it
			if (!_service.ClientExists(row.ID)) {
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_ClientDoesNotExistPrompt, ClientSingularTerm);
				return false;
			}

			return true;
		}

		private bool TotalBillAmountIsNotNegative(GridRow row) {
			// if the total bill amount is less than 0, not valid:
			if (row.IntegrationInvoice.TotalAmountBilled < 0) {
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_InvoiceTotalBillAmountCannotBeNegativePrompt, row.IntegrationInvoice.TotalAmountBilled.FormatCurrencyWithoutSymbol());
				return false;
			}
			return true;
		}

		private bool InvoiceAmountIsNotNegative(GridRow row) {
			// if the bill amount is less than 0, not valid:
			if (row.InvoiceAmount < 0) {
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_InvoiceTotalAmountCannotBeNegativePrompt, row.InvoiceAmount.FormatCurrencyWithoutSymbol());
				return false;
			}
			return true;
		}

		private bool DiscountIsNotNegative(GridRow row) {
			// if the discount is less than 0, not valid:
			if (row.IntegrationInvoice.Discount < 0) {
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_DiscountCannotBeNegativePrompt, row.IntegrationInvoice.Discount.FormatCurrencyWithoutSymbol());
				return false;
			}
			return true;
		}

		private bool SurchargeIsNotNegative(GridRow row) {
			// if the surcharge is less than 0, not valid:
			if (row.IntegrationInvoice.Surcharge < 0) {
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_SurchargeAmountCannotBeNegativePrompt, row.IntegrationInvoice.Surcharge.FormatCurrencyWithoutSymbol());
				return false;
			}

			return true;
		}

		private bool SalesTaxIsNotNegative(GridRow row) {
			// if the sales tax is less than 0, not valid:
			if (row.IntegrationInvoice.SalesTax < 0) {
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_SalesTaxAmountCannotBeNegativePrompt, SalesTaxSingularTerm, row.IntegrationInvoice.SalesTax.FormatCurrencyWithoutSymbol());
				return false;
			}

			return true;
		}

		private bool ServiceTaxIsNotNegative(GridRow row)
		{
			// if the service tax is less than 0, not valid:
			if (row.IntegrationInvoice.ServiceTax < 0)
			{
				_message = Common.StringFormatter.Format(BillingStrings.IntegratedInvoices_ServiceTaxAmountCannotBeNegativePrompt, ServiceTaxSingularTerm, row.IntegrationInvoice.ServiceTax.FormatCurrencyWithoutSymbol());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only one tax kind is checked: if sales tax is positive, service tax is not examined.
		/// Kind 1 is sales tax and kind 2 is service tax. This path needs the engagement template
		/// and activity keys in _info to be set, or .Value throws.
		/// </summary>
		private bool NonStandardSheetEntriesAreTaxable(GridRow row) {
			// if there tax amounts >0, then we need to check to make sure that the selected, or remaining entries permit the allocation:

			bool taxAllocationSupported = true;
			if (row.IntegrationInvoice.SalesTax > 0) {
				taxAllocationSupported = _service.EngagementTemplateAndActivityAreTaxable(row.IntegrationInvoice.ClientKey.Value, _info.EngagementTemplateKey.Value, _info.ActivityKey.Value, 1);
			}
			else if (row.IntegrationInvoice.ServiceTax > 0) {
				taxAllocationSupported = _service.EngagementTemplateAndActivityAreTaxable(row.IntegrationInvoice.ClientKey.Value, _info.EngagementTemplateKey.Value, _info.ActivityKey.Value, 2);
			}

			return taxAllocationSupported;
		}

		/// <summary>
		/// Time billed needs any entries on or before the invoice date, while expense billed needs
		/// billable ones. A zero amount skips its requirement.
		/// </summary>
		private bool SheetEntriesExist(GridRow row,
				out bool requiredTimeEntriesExist,
				out bool requiredExpenseEntriesExist) {
			// set the time and expense exist to valid by default
			requiredTimeEntriesExist = true;
			requiredExpenseEntriesExist = true;

			bool entriesExist, billableEntriesExist;

			// check the sheet - for entries on/prior to the date
			_service.DoesClientHaveSheetEntries(row.IntegrationInvoice.ClientKey.Value,
				row.IntegrationInvoice.InvoiceDate, out entriesExist, out billableEntriesExist);

			if (row.IntegrationInvoice.TimeAmountBilled > 0 && !entriesExist) {
				// The assignment sets the out flag and returns false in one step.
				return requiredTimeEntriesExist = false;
			}

			if (row.IntegrationInvoice.ExpenseAmountBilled > 0 && !billableEntriesExist) {
				return requiredExpenseEntriesExist = false;
			}

			return true;
		}

		/// <summary>
		/// The first outcome flag backs sales tax and the second backs service tax. The sales check
		/// comes first, so only one flag is ever false.
		/// </summary>
		private bool RequiredTaxableSheetEntriesExist(GridRow row, out bool salesTaxValid, out bool serviceTaxValid) {
			// set the sales/service tax entries exist to valid by default
			salesTaxValid = true;
			serviceTaxValid = true;

			bool entriesExist, billableEntriesExist;

			// check the sheet - for taxable entries on/prior to the date
			_service.DoesClientHaveTaxableSheetEntries(row.IntegrationInvoice.ClientKey.Value,
				row.IntegrationInvoice.InvoiceDate, out entriesExist, out billableEntriesExist);

			if (row.IntegrationInvoice.SalesTax > 0 && !entriesExist) {
				return salesTaxValid = false;
			}

			if (row.IntegrationInvoice.ServiceTax > 0 && !billableEntriesExist) {
				return serviceTaxValid = false;
			}

			return true;
		}

		#endregion
	}
}
