/*
 * Resolves an invoice validation error raised because the invoice is approved or posted. When the
 * current user holds the billing edit role plus the approve or post role, Resolve loads the
 * invoice into the passed-in review facade, reverses the approval or the posting, and saves.
 */
using TelveTro.Common;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Models {
	public class ApprovedPostedError : InvoiceError{
        private readonly BillingReviewInvoicesFacade _reviewFacade;

		public ApprovedPostedError(InvoiceValidationInfo validationInfo, string description, BillingReviewInvoicesFacade reviewFacade)
			: base(validationInfo, description) {
			_reviewFacade = reviewFacade;
		}

        public override bool CanResolve {
			get {
                // Edit rights alone are not enough; at least one of approve or post is also
                // needed.
                return CanUserEdit && (CanUserApprove || CanUserPost);
			}
		}

		private static bool CanUserApprove {
            get { return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Approve); }
		}

		private static bool CanUserPost {
            get { return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Post); }
		}

        private static bool CanUserEdit
        {
            get { return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_Billing_Bill); }
        }

		public override void Resolve() {
			base.Resolve();
			
			if (IsResolved) return;
			if (!CanResolve) return;

            // Cleared first so rows from earlier use of the facade are not saved with this change.
            _reviewFacade.Clear();
			try {
				int invoiceKey = ValidationInfo.Invoice.InvoiceKey;
				_reviewFacade.Load(invoiceKey);

				// A user with both roles gets only the unapprove call; unpost runs only for users
				// who can post but not approve.
				if (CanUserApprove) 
					_reviewFacade.UnapproveInvoice(invoiceKey);
				else if(CanUserPost)
					_reviewFacade.UnpostInvoice(invoiceKey);

				if (_reviewFacade.HasChanges()) IsResolved = _reviewFacade.Save();
			}
			catch {
				//intentionally ignored
			}
			finally {
				// Any exception or a failed save leaves IsResolved false, so the facade's first
				// row error becomes the message; clearing afterwards leaves the facade empty for
				// its next user.
				if (!IsResolved) ResolutionError = DataSetTools.GetFirstError(_reviewFacade);
				_reviewFacade.Clear();
			}
		}
	}
}
