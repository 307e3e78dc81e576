
/*
 * Runs one shared row validator over each selected row of a grid, after clearing earlier errors,
 * and reports the grid valid only if every row's Validate call returns true.
 */
namespace TelveTro.Practice.Billing.Integration {
	public class GridValidator : IGridValidator {
		
		#region Private Data
		private readonly AmountAllocationInfo _info;
		private readonly IIntegrationInvoiceService _service;
		private bool _isValid;
		private string _message;
		#endregion
		
		public GridValidator(IIntegrationInvoiceService service, AmountAllocationInfo info) {
			_service = service;
			_info = info;
		}
		
		public bool Validate(IGridView grid) {
			_message = string.Empty;
			_isValid = true;

			// remove all errors so that the grid is not in error state
			grid.ClearErrors();

			// default validator
			var validator = new GridRowValidator(_service, _info);
			// No early exit, so every selected row gets checked; reusing one validator works
			// because its Validate resets its message and state each call.
			foreach (GridRow row in grid.SelectedRows) {
				if (!row.Validate(validator)) {
					_isValid = false;
				}
			}

			return _isValid;
		}

		public bool IsValid { get { return _isValid; } }

		public string Message {
			get { return _message; }
		}
	}
}
