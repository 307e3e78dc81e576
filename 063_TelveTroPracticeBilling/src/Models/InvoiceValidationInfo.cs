/*
 * Holds one invoice and its validation errors; the invoice counts as valid when the list is empty
 * or every error in it is resolved.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.Models {
	public class InvoiceValidationInfo {
		private readonly InvoiceInfo _invoice;
		private readonly List<IInvoiceError> _errors = new List<IInvoiceError>();

		public InvoiceValidationInfo(InvoiceInfo invoice) {
			_invoice = invoice;
		}

		public InvoiceInfo Invoice { get { return _invoice; } }
		public int InvoiceNumber { get { return _invoice.InvoiceNumber; } }
		public bool IsValid { get { return EvaluateIsValid(); } }
		/// <summary>
		/// The live list is returned, so callers add errors to it directly.
		/// </summary>
		public List<IInvoiceError> Errors { get { return _errors; } }

		private bool EvaluateIsValid() {
			if (_errors.Count == 0) return true;
			
			foreach (IInvoiceError error in _errors) {
				if (!error.IsResolved) return false;
			}

			return true;
		}
	}
}
