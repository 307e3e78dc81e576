/*
 * Base invoice validation error holding its validation info, description, display order, resolved
 * flag and last resolution message. By default it cannot be resolved, has no detail rows, and
 * Resolve only clears the message, which is why the subclasses here call base.Resolve first.
 */
using System.Collections.Generic;
using System.Data;

namespace TelveTro.Practice.Billing.Models {
	public class InvoiceError : IInvoiceError {
		private bool _isResolved;
		private string _description = string.Empty;
		private int _order;
		private readonly InvoiceValidationInfo _validationInfo;
        private string _resolutionError = string.Empty;

		public InvoiceError(InvoiceValidationInfo validationInfo, string description) {
			_validationInfo = validationInfo;
			_description = description;
		}

        public InvoiceValidationInfo ValidationInfo { get { return _validationInfo; } }
        public string Description { get { return _description; } set { _description = value; } }
        public int Order { get { return _order; } set { _order = value; } }
        public bool IsResolved { get { return _isResolved; } set { _isResolved = value; } }

        public virtual bool CanResolve { get { return false; } }
        /// <summary>
        /// Null is stored as an empty string, so readers never see null.
        /// </summary>
        public string ResolutionError { get { return _resolutionError; } set { _resolutionError = value ?? string.Empty; } }
        /// <summary>
        /// Yields nothing; overrides supply rows that explain the error.
        /// </summary>
        public virtual IEnumerable<DataRow> ResolutionDetails { get { yield break; } }

        public virtual void Resolve() { ResolutionError = string.Empty; }
	}
}
