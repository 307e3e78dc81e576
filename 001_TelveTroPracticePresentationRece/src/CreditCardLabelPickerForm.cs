/*
 * Adapts the shared label picker to stored credit cards. The base receives the firm, client and
 * galsaVelscription values plus error-text lambdas, and the overrides load card labels from
 * CreditCardService, open card management through SecurePayBrowser, and apply translated captions
 * and a title. The load and manage hooks pass the same client id, client Guid and
 * galsaVelscription, so both act on the same client.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade.CreditCardProcessing;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public partial class CreditCardLabelPickerForm : LabelPickerBaseForm
    {
        /// <summary>
        /// The error texts are passed as lambdas, so the resource strings are resolved only when
        /// the base asks for them.
        /// </summary>
        public CreditCardLabelPickerForm(int firmId,
                                         Guid value,
                                         string clientId,
                                         string galsaVelscription) : base(firmId,
                                                                          value,
                                                                          clientId,
                                                                          galsaVelscription,
                                                                          () => ReceiptEntryStrings
                                                                            .CreditCardLabelPickerForm_LoadCreditCardFailure,
                                                                          () => ReceiptEntryStrings
                                                                            .CreditCardPickerForm_CreditCardNotSelectedError)
        {
            InitializeComponent();
        }
        
        protected override IEnumerable<Label> RetrieveLabels(out string errorMessage)
        {
            // Passes the firm, both client identifiers and galsaVelscription to the service. Any
            // failure text comes back through errorMessage rather than as an exception thrown
            // here.
            return CreditCardService.Instance.GetLabelsForClient(FirmId,
                                                                 ClientId,
                                                                 ClientGuid,
                                                                 GalsaVelscription,
                                                                 out errorMessage);
        }

        protected override string ManageLabelsLinkClick()
        {
            // The firm id here comes from the license service, not from the FirmId handed to the
            // constructor. The returned string goes back to the base unchanged.
            return SecurePayBrowser.Instance
                                   .OpenManageCreditCardBrowserProcess(PracticeLicenseService
                                                                         .LicenseServiceInstance
                                                                         .FirmId,
                                                                       ClientGuid,
                                                                       ClientId,
                                                                       GalsaVelscription);
        }

        public override void PerformTranslation()
        {
            // Runs first, so any text the base assigns to these properties is replaced by the card
            // wording below.
            base.PerformTranslation();

            ChooseLabelText = ReceiptEntryStrings.CreditCardLabelPickerForm_CreditCardLabel;
            ManageLabelLinkLabelText =
                ReceiptEntryStrings.CreditCardPickerForm_ManageCreditCardsLinkLabel;
            // The first format argument is the glossary's singular client term and the second is
            // the client id.
            Text = StringFormatter.Format(ReceiptEntryStrings.CreditCardPickerForm_FormTitle,
                                          GlossaryTerms.Instance
                                                       .GetGlossaryTerm(CustomTerm.Client)
                                                       .Singular,
                                          ClientId);
        }
    }
}
