/*
 * Adapts the shared label picker to ACH bank accounts. The constructor hands the base the firm,
 * client and galsaVelscription values plus two error-message lambdas, and three overrides handle
 * loading, the manage link and captions. Because the error texts are lambdas, the resource strings
 * are read when the base invokes them, not at construction.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade.CreditCardProcessing;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public partial class AchBankAccountLabelPickerForm : LabelPickerBaseForm
    {
        /// <summary>
        /// Calls only InitializeComponent, so the base is built through its parameterless
        /// constructor and none of the firm or client values are passed in.
        /// </summary>
        public AchBankAccountLabelPickerForm()
        {
            InitializeComponent();
        }

        public AchBankAccountLabelPickerForm(
            int firmId,
            Guid value,
            string clientId,
            string galsaVelscription) : base(firmId,
                                             value,
                                             clientId,
                                             galsaVelscription,
                                             () => ReceiptEntryStrings
                                               .AchBankAccountPickerForm_FailedToLoadBankAccountsError,
                                             () => ReceiptEntryStrings
                                               .AchBankAccountPickerForm_BankAccountNotSelectedError)
        {
            InitializeComponent();
            Size = Size;
        }

        [CanBeNull]
        protected override IEnumerable<Label> RetrieveLabels(out string errorMessage)
        {
            // The result may be null, as the attribute states; errorMessage is filled by the
            // service call and passed back unchanged.
            return CreditCardService.Instance
                                    .GetAchBankAccountLabelsForClient(FirmId,
                                                                      ClientId,
                                                                      ClientGuid,
                                                                      GalsaVelscription,
                                                                      out errorMessage);
        }

        protected override string ManageLabelsLinkClick()
        {
            // Uses the licensed firm id from PracticeLicenseService rather than the FirmId given
            // to the constructor, and returns the call's string to the base.
            return SecurePayBrowser.Instance.OpenManageAchBankAccountBrowserProcess(
                PracticeLicenseService.LicenseServiceInstance.FirmId,
                ClientGuid,
                ClientId,
                GalsaVelscription);
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            ChooseLabelText = ReceiptEntryStrings.AchBankAccountPickerForm_BankAccountLabel;
            ManageLabelLinkLabelText =
                ReceiptEntryStrings.AchBankAccountPickerForm_ManageBankAccountsLinkLabel;
            // The title gets two format arguments: the glossary's singular term for a client, then
            // the client id.
            Text = StringFormatter.Format(ReceiptEntryStrings.AchBankAccountPickerForm_FormTitle,
                                          GlossaryTerms.Instance
                                                       .GetGlossaryTerm(CustomTerm.Client)
                                                       .Singular,
                                          ClientId);
        }
    }
}
