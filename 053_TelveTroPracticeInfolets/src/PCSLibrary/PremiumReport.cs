/*
 * Wraps a purchasable report in the base Report flow. It rejects practice trial licenses, asks the
 * user to confirm the purchase, and removes the saved report definition when the URL request
 * fails. Failed checks set ErrorMessage to a localized string and return false. The constructor
 * supplies the parent window, and the base class supplies _name and _savedReportRow.
 */
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.License;
using TelveTro.Common.Security;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.PCSLibrary
{
    internal class PremiumReport : Report
    {
        /// <summary>
        /// Owner of the confirmation box shown by GetUserInput.
        /// </summary>
        private readonly IWin32Window _parentWindow;

        public PremiumReport(
                IWin32Window parentWindow,
                string fullPath,
                string name) : base(fullPath, name, true, true)
        {
            _parentWindow = parentWindow;
        }

        public override string SuccessMessage
        {
            get { return PortletStrings.LibraryPortlet_PremiumReportSuccess; }
        }

        protected override Privilege RequiredRole
        {
            get { return Privileges.CSP_View_HomeDash_PCSConnect_Purchase; }
        }

        protected override bool LicenseCheck()
        {
            if (ServiceManager.CurrentDataService.License.IsPracticeTrial)
            {
                ErrorMessage = PortletStrings.LibraryPortlet_TrialLicenseError;
                return false;
            }
            return true;
        }

        protected override bool GetUserInput()
        {
            // The prompt combines the report name with 99 formatted as currency, and the caption
            // is the product name for the current UI culture.
            var result = MessageBox.Show(_parentWindow,
                    StringFormatter.Format(
                            PortletStrings.LibraryPortlet_ConfirmPurchase,
                            _name,
                            Formatter.FormatCurrency(99)),
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
            // Only a No answer cancels; Yes lets the purchase continue.
            if (result == DialogResult.No)
            {
                ErrorMessage = PortletStrings.LibraryPortlet_PurchaseCancelled;
                return false;
            }
            return true;
        }

        protected override bool HitUrl()
        {
            // A firm id of 999 reports success without calling the base request.
            if (ServiceManager.CurrentDataService.License.FirmId == 999)
            {
                return true;
            }
            bool retVal = base.HitUrl();
            // On failure, a new presenter loads the custom format layouts and then deletes the
            // saved report's definition by its key.
            if (!retVal)
            {
                ReportGUIPresenter presenter = new ReportGUIPresenter();
                presenter.LoadCustomFormatLayouts(ReportType.Custom);
                presenter.DeleteReportDefinition((int) _savedReportRow["report_definition_KEY"]);
            }
            return retVal;
        }
    }
}
