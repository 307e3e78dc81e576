/*
 * Resolves an invoice validation error about payment applications by deleting the invoice's
 * applications through its own receipt entry facade, for users with the receipt entry role.
 * LoadInvoice loads the ledger entry and its applications once and remembers that, so
 * ResolutionDetails can list the current application rows. Resolve resets that flag and clears the
 * facade before and after, so it always reloads.
 */
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Models {
	public class PaymentApplicationError : InvoiceError{
		private bool _isInvoiceLoaded;
		private readonly ReceiptEntryFacade _receiptEntryFacade = new ReceiptEntryFacade();

		public PaymentApplicationError(InvoiceValidationInfo validationInfo, string description)
		: base(validationInfo, description) {
			_receiptEntryFacade.Initialize();
		}

		public override bool CanResolve {
			get {
				return CanUserEdit;
			}
		}

		private static bool CanUserEdit {
			get { return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_Enter); }
		}

        public override IEnumerable<DataRow> ResolutionDetails
        {
			get {
                // A resolved error shows no rows, and a failed load yields none rather than
                // throwing.
                if (IsResolved) yield break;

                int invoiceKey = ValidationInfo.Invoice.InvoiceKey;
                if (!LoadInvoice(invoiceKey)) yield break;

                // An empty filter and sort with CurrentRows returns every row that is not deleted.
                foreach (DataRow row in _receiptEntryFacade.LedgerEntryApplicationTable.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                {
                    yield return row;
                }
			}
		}

		public override void Resolve() {
			base.Resolve();
			
			if (IsResolved) return;
			if (!CanResolve) return;

			_isInvoiceLoaded = false;
			_receiptEntryFacade.Clear();
			try {
				int invoiceKey = ValidationInfo.Invoice.InvoiceKey;

				if(LoadInvoice(invoiceKey)) {
                    _receiptEntryFacade.DeleteApplications(invoiceKey);

                    // Resolved only when there were changes to save and the save succeeded.
                    if (_receiptEntryFacade.HasChanges()) IsResolved = _receiptEntryFacade.Save();
                }
			}
			catch {
				//intentionally ignored
			}
			finally {
				if (!IsResolved) ResolutionError = DataSetTools.GetFirstError(_receiptEntryFacade);
				_isInvoiceLoaded = false;
				_receiptEntryFacade.Clear();
			}
		}

		private bool LoadInvoice(int invoiceKey) {
			// Any exception while loading returns false and leaves the flag unset, so the next
			// call tries again.
			if (_isInvoiceLoaded) return true;

			try {
				_receiptEntryFacade.LoadLedgerEntry(invoiceKey);
				_receiptEntryFacade.LoadLedgerEntryApplications(invoiceKey);
			}
			catch {
				return false;
			}

			return _isInvoiceLoaded = true;
		}
	}
}
