/*
 * Adds an approve button and a post button for the invoice on show to the multi-report viewer,
 * placed after a separator on the toolbar. The constructor creates the three tools and keeps
 * references to them. UpdateToolbarButtons shows them only when the firm requires billing
 * approval, and enables each one from the user's roles and the invoice's current status.
 * HandleToolClick lets the base viewer try each click first, then sends the two new ids through a
 * freshly loaded review facade, saves, and refreshes the buttons so they follow the saved status.
 */
using System.Windows.Forms;
using DataDynamics.ActiveReports.Toolbar;
using TelveTro.Common;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using DataDynamics.ActiveReports.Document;
using Separator = DataDynamics.ActiveReports.Toolbar.Separator;

namespace TelveTro.Practice.Billing.Review
{
	/// <summary>
	/// Encapsulates creating a invoice report viewer that supports display of report
	/// content. The viewer is customized to include editing capability for approving
	/// and posting a digita invoice.
	/// </summary>
	internal class InvoiceReportViewer : MultiReportViewer
	{
	    /// <summary>
	    /// Kept so later calls can set visibility, enablement and tooltips directly.
	    /// </summary>
	    private readonly Tool _reviewSeparatorTool;
		private readonly Tool _approveButtonTool;
		private readonly Tool _postButtonTool;

		/// <summary>
		/// These ids tie the tools made in the constructor to the clicks matched in
		/// HandleToolClick.
		/// </summary>
		private const int REVIEW_SEPARATOR_TOOL_ID = 8000;
		private const int APPROVE_TOOL_ID = 8100;
		private const int POST_TOOL_ID = 8200;

		internal InvoiceReportViewer()
		{
			// Under the designer the constructor returns before touching the toolbar, so the three
			// tool fields stay unset.
			if (ZenlelixEnvironment.InVisualStudio)
			{
				return;
			}

			// Add some toolbar items
			var tools = Toolbar.Tools;
			tools.Add(new Separator { Id = REVIEW_SEPARATOR_TOOL_ID });

			AddToolbarButton(
				APPROVE_TOOL_ID,
				Loader.LoadImage("ReportViewerApproveInvoice"));
			AddToolbarButton(
				POST_TOOL_ID,
				Loader.LoadImage("ReportViewerPostInvoice"));

			_reviewSeparatorTool = Toolbar.Tools.ToolById(REVIEW_SEPARATOR_TOOL_ID);
			_approveButtonTool = Toolbar.Tools.ToolById(APPROVE_TOOL_ID);
			_postButtonTool = Toolbar.Tools.ToolById(POST_TOOL_ID);
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

            _approveButtonTool.ToolTip = BillingStrings.Review_Approve;
            _postButtonTool.ToolTip = BillingStrings.Review_Post;
		}

        protected override void UpdateToolbarButtons()
        {
	        base.UpdateToolbarButtons();

	        // One setting governs all three tools together. When approval is off they are hidden
	        // and their enabled state is left as it was.
	        bool showReviewButtons = FirmSettings.Instance.RequireBillingApproval;
	        _reviewSeparatorTool.Visible = showReviewButtons;
	        _approveButtonTool.Visible = showReviewButtons;
	        _postButtonTool.Visible = showReviewButtons;

	        if (showReviewButtons)
	        {
		        bool isApproved;
		        bool isPosted;
		        BillingReviewInvoicesFacade.FindApprovedPostedStatus(CurrentInvoiceKey, out isApproved, out isPosted);

		        var privileges = ServiceManager.CurrentAuthorization.Privileges;
		        // A button is enabled only if the user holds the matching role and the invoice is
		        // not already in that state. For example, an approved but unposted invoice leaves
		        // Approve disabled, and Post is enabled only for a user with the post role.
		        _approveButtonTool.Enabled =
			        privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Approve) &&
			        !isApproved;
		        _postButtonTool.Enabled =
			        privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Post) &&
			        !isPosted;
	        }
        }

		protected override bool HandleToolClick(long toolId)
		{
			// Base tools come first; a true result there ends handling before the review ids are
			// checked.
			if (base.HandleToolClick(toolId))
			{
				return true;
			}

			bool isApprove = toolId == APPROVE_TOOL_ID;
			bool isPost = toolId == POST_TOOL_ID;
			if (!isApprove && !isPost)
			{
				return false;
			}

			using (var facade = new BillingReviewInvoicesFacade())
			{
				var invoiceKey = CurrentInvoiceKey;
				facade.Initialize();
				facade.Load(invoiceKey);

				// When this check fails, the message is shown and false is returned, with nothing
				// changed or saved.
				if (!facade.CanDigitaInvoiceBeApproved(invoiceKey))
				{
					MessageBox.Show(this,
						BillingReviewInvoicesFacade.GetReadOnlyInvoiceMessage(
							InvoiceEditability.InvoiceIsDigita),
						TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture),
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return false;
				}

				// Approval runs for an Approve click, and also for a Post click while the Approve
				// button is still enabled. A Post click on an unapproved invoice therefore calls
				// both facade methods before the single save.
				if (isApprove || _approveButtonTool.Enabled)
				{
					facade.ApproveUnapproveInvoice(invoiceKey, ServiceManager.CurrentAuthorization.StaffKey);
				}
				if (isPost)
				{
					facade.PostUnpostInvoice(invoiceKey, ServiceManager.CurrentAuthorization.StaffKey);
				}
				// Buttons are refreshed only when the save reports success, yet a click on either
				// review id returns true whichever way the save goes.
				if (facade.Save())
				{
					UpdateToolbarButtons();
				}
            }
	        return true;
		}

		internal void GetLinkInfo(InvoiceReportViewerLinkInfo reviewInvoicesViewerLinkInfo)
		{
			base.GetLinkInfo(reviewInvoicesViewerLinkInfo);
		}

        internal void SetLinkInfo(InvoiceReportViewerLinkInfo reviewInvoicesViewerLinkInfo)
		{
			base.SetLinkInfo(reviewInvoicesViewerLinkInfo);
		}
	}
}
