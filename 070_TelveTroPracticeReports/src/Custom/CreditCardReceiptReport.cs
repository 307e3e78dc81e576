/*
 * Builds a printable credit card receipt or return receipt from one ledger submittal row. The
 * constructor loads the layout and binds its detail controls by position. It then fills them from
 * the row, the firm's primary address and phone, and the client glossary term. When the row has no
 * credit card key, the card detail boxes are emptied and allowed to shrink. CreditCardReceipt is
 * the entry point: it builds the report, generates it and passes it to the output manager together
 * with the sender control.
 */
using System;
using System.Data;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using System.Windows.Forms;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.PracticeSchema.Reports.Variables;
using DataDynamics.ActiveReports;
using TelveTro.Practice.Controls;
using DataEnumerations = TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.Custom
{
    /// <summary>
    /// Credit card receipt
    /// </summary>
    internal class CreditCardReceiptReport : BrandedReport
    {
        //
        // Please assign report layout items to variables so they can be referenced.
        // You probably do not want to modify the Designer region below. 
        //

        #region Designer

        // Data: detail

        // Panel: FirmInfo
        private Detail Detail;
        /// <summary>
        /// InitializeReport assigns each of these fields from Detail.Controls by index, so they
        /// stay null until that method has run.
        /// </summary>
        private TextBox FirmInfoTextBox;

        // Label: ReceiptTitle
        private TextBox ReceiptTitleTextBox;

        // Panel: Submittal
        private TextBox SubmittalTimeTextBox;
        private TextBox SubmittalDateTextBox;

        // Label: LegacySpacer1
        private TextBox LegacySpacer1TextBox;

        // Panel: CreditCardInfo
        private TextBox CreditCardTypeTextBox;
        private TextBox ExpirationDateTextBox;

        // Label: LegacySpacer2
        private TextBox LegacySpacer2TextBox;

        private TextBox CardholderNameTextBox;

        // Panel: Transaction
        private TextBox ClientIdTextBox;
        private TextBox ClientNameTextBox;
        private TextBox TransactionIdTextBox;
        private TextBox OrderNumberTextBox;
        private TextBox AmountTextBox;

        // Panel: Signature
        private TextBox SignatureLineTextBox;
        private TextBox SignatureTextBox;
        private TextBox ApprovalCodeTextBox;
        #endregion

        #region Constructor
        /// <summary>
        /// The row must supply every column read below, including "amount", "client__client_id" and
        /// "client__description". A missing column or an unexpected type fails here, while the
        /// report is being built.
        /// </summary>
        internal CreditCardReceiptReport(DataRow creditCardReceiptRow, LedgerEntryType ledgerEntryType)
        {
            // This must come first, because every text assignment below goes through fields that
            // are only set once the layout has been loaded and mapped.
            InitializeReport();
            ErrorReport.Validate(this);


            // Any other entry type is treated as a return: it gets the return receipt title and an
            // empty approval code.
            bool isReceipt = ledgerEntryType == LedgerEntryType.CreditCardTransactionReceipt;

            GlossaryTerm client = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.C);

            DataRow firmInfoRow = FirmSettings.Instance.GetFirmPrimaryPhoneAndAddress(ServiceManager.CurrentDataService);

            // Database nulls become empty strings so that the Trim checks below cannot fail. The
            // other address parts are coalesced inline for the same reason.
            string address2 = firmInfoRow.Field<string>(ContactAddressEntity.Address2) ?? string.Empty;
            string extension = firmInfoRow.Field<string>(ContactPhoneEntity.Extension) ?? string.Empty;

            // Builds name, street, optional second street line, "City, ST Zip" and phone. With a
            // blank Address2 the {2} slot is empty and no line is added. With extension "12" the
            // phone is followed by a space and the formatted extension text.
            string firmInfo = Common.StringFormatter.Format(
                "{0}\n{1}{2}\n{3}, {4} {5}\n{6}{7}",
                FirmSettings.Instance.Name1,
                firmInfoRow.Field<string>(ContactAddressEntity.Address1) ?? string.Empty,
                address2.Trim().Length > 0 ? "\n" + address2 : string.Empty,
                firmInfoRow.Field<string>(ContactAddressEntity.City) ?? string.Empty,
                firmInfoRow.Field<string>(ContactAddressEntity.StateAbbreviation) ?? string.Empty,
                firmInfoRow.Field<string>(ContactAddressEntity.PostalCode) ?? string.Empty,
                firmInfoRow.Field<string>(ContactPhoneEntity.Phone) ?? string.Empty,
                extension.Trim().Length > 0 ? " " + Common.StringFormatter.Format(ReportStrings.CCReceipt_Format_PhoneExtension, extension) : string.Empty);

            // The stored timestamp is UTC and is converted to the local time zone for display. The
            // cast throws if the column is DBNull.
            DateTime creditCardReceiptDateLocal = ((DateTime)creditCardReceiptRow[LedgerEntrySubmittalEntity.UpdateDateUtc]).ToLocalTime();
            // Returns can carry a negative amount, and the absolute value is printed, so -25.00
            // and 25.00 both show as 25.00.
            decimal amount = Math.Abs((decimal)creditCardReceiptRow["amount"]);

            //
            // Assign text to controls
            //
            this.FirmInfoTextBox.Text = firmInfo;

            this.ReceiptTitleTextBox.Text = isReceipt ? ReportStrings.CCReceipt_CreditCardReceipt : ReportStrings.CCReceipt_CreditCardReturnReceipt;

            // The time and the date both come from the same local timestamp and are shown in
            // separate boxes.
            this.SubmittalTimeTextBox.Text = CurrentCulture.ToString(creditCardReceiptDateLocal, DataEnumerations.OutputFormatDate.RegionalShortTime);
            this.SubmittalDateTextBox.Text = CurrentCulture.ToString(creditCardReceiptDateLocal, DataEnumerations.OutputFormatDate.RegionalLongDate);

            this.ClientIdTextBox.Text = CurrentCulture.Format(ReportStrings.CCReceipt_Format_ClientID, client.Singular, creditCardReceiptRow["client__client_id"]);
            this.ClientNameTextBox.Text = CurrentCulture.Format(ReportStrings.CCReceipt_Format_ClientName, client.Singular, creditCardReceiptRow["client__description"]);
            this.TransactionIdTextBox.Text = CurrentCulture.Format(ReportStrings.CCReceipt_Format_TransactionID, creditCardReceiptRow[LedgerEntrySubmittalResultEntity.Transactionid]);
            // Five spaces are placed before the currency string inside the amount format argument.
            this.AmountTextBox.Text = CurrentCulture.Format(ReportStrings.CCReceipt_Format_Amount, "     " + CurrentCulture.ToCurrencyString(amount));
            this.OrderNumberTextBox.Text = CurrentCulture.Format(ReportStrings.CCReceipt_Format_OrderNumber, creditCardReceiptRow[LedgerEntrySubmittalEntity.OrderNumber]);
            this.SignatureTextBox.Text = ReportStrings.CCReceipt_Signature;
            // An approval code is printed only on a normal receipt. A return receipt leaves this
            // box blank.
            this.ApprovalCodeTextBox.Text = isReceipt ? CurrentCulture.Format(ReportStrings.CCReceipt_Format_ApprovalCode, creditCardReceiptRow[LedgerEntrySubmittalResultEntity.Approvalcode]) : string.Empty;

            // With no card key there is no card data to show, so both spacers and the three card
            // boxes are blanked and allowed to collapse.
            if (creditCardReceiptRow[CreditCardEntity.CreditCardKey] == DBNull.Value)
            {
                Shrink(this.LegacySpacer1TextBox);
                Shrink(this.CreditCardTypeTextBox);
                Shrink(this.ExpirationDateTextBox);
                Shrink(this.LegacySpacer2TextBox);
                Shrink(this.CardholderNameTextBox);
            }
            else
            {
                // Only month and year are stored, so the day is fixed at 1. A month outside 1–12
                // makes the DateTime constructor throw.
                DateTime expirationDate = new DateTime(
                    (int)creditCardReceiptRow[CreditCardEntity.ExpirationYear],
                    (int)creditCardReceiptRow[CreditCardEntity.ExpirationMonth],
                    1);

                // A card type key of 0 means no type, and the description is then left blank.
                bool displayCreditCardType = !object.Equals(creditCardReceiptRow[CreditCardTypeEntity.CreditCardTypeKey], 0);

                this.CreditCardTypeTextBox.Text = displayCreditCardType ? Common.InvariantCulture.ToString(creditCardReceiptRow[CreditCardTypeEntity.Description]) : string.Empty;
                this.ExpirationDateTextBox.Text = Common.StringFormatter.Format(ReportStrings.CCReceipt_Format_ExpirationDate, CurrentCulture.ToString(expirationDate, DataEnumerations.OutputFormatDate.DateShortNumericMonthYear));
                this.CardholderNameTextBox.Text = CurrentCulture.Format(ReportStrings.CCReceipt_Format_CardholderName, creditCardReceiptRow[CreditCardEntity.CardholderName]);
            }
        }

        #endregion

        #region Report Initialization

        /// <summary>
        /// Loads the layout resource named after the type,
        /// "&lt;namespace&gt;.CreditCardReceiptReport.rpx", and then casts Detail controls 0–16 to
        /// TextBox in order. If the layout's control order changes, these indexes and casts must
        /// change with it, or the wrong boxes get filled or a cast fails.
        /// </summary>
        private void InitializeReport()
        {
            //
            // Load report definition.
            //

            LoadLayout(GetType(), Common.StringFormatter.Format("{0}.rpx", GetType().FullName));

            //
            // Map report fields to variables
            //

            // Data: detail
            this.Detail = (Detail)this.Sections["Detail"];

            // Panel: FirmInfo
            this.FirmInfoTextBox = (TextBox)this.Detail.Controls[0];

            // Label: ReceiptTitle
            this.ReceiptTitleTextBox = (TextBox)this.Detail.Controls[1];

            // Panel: Submittal
            this.SubmittalTimeTextBox = (TextBox)this.Detail.Controls[2];
            this.SubmittalDateTextBox = (TextBox)this.Detail.Controls[3];

            // Label: LegacySpacer1
            this.LegacySpacer1TextBox = (TextBox)this.Detail.Controls[4];

            // Panel: CreditCardInfo
            this.CreditCardTypeTextBox = (TextBox)this.Detail.Controls[5];
            this.ExpirationDateTextBox = (TextBox)this.Detail.Controls[6];

            // Label: LegacySpacer2
            this.LegacySpacer2TextBox = (TextBox)this.Detail.Controls[7];

            this.CardholderNameTextBox = (TextBox)this.Detail.Controls[8];

            // Panel: Transaction
            this.ClientIdTextBox = (TextBox)this.Detail.Controls[9];
            this.ClientNameTextBox = (TextBox)this.Detail.Controls[10];
            this.TransactionIdTextBox = (TextBox)this.Detail.Controls[11];
            this.OrderNumberTextBox = (TextBox)this.Detail.Controls[12];
            this.AmountTextBox = (TextBox)this.Detail.Controls[13];

            // Panel: Signature
            this.SignatureLineTextBox = (TextBox)this.Detail.Controls[14];
            this.SignatureTextBox = (TextBox)this.Detail.Controls[15];
            this.ApprovalCodeTextBox = (TextBox)this.Detail.Controls[16];
        }
        #endregion

        /// <summary>
        /// The text is cleared and CanShrink is set so that the ActiveReports control can reduce
        /// its height to fit the now empty content.
        /// </summary>
        private static void Shrink(TextBox textBox)
        {
            textBox.CanShrink = true;
            textBox.Text = string.Empty;
        }
    }

    /// <summary>
    /// Print credit card receipt
    /// </summary>
    public static class CreditCardReceipt
    {
        /// <summary>
        /// Builds the report from the row, generates it using the description of the accounts
        /// receivable finance component category, and then shows output options relative to
        /// reportOutputSender.
        /// </summary>
        public static void ShowOptionsAndPrint(DataRow creditCardReceiptRow, LedgerEntryType ledgerEntryType, Control reportOutputSender)
        {
            var report = new CreditCardReceiptReport(creditCardReceiptRow, ledgerEntryType);
            report.Generate(LedgerEntryTypeCategory.ClientAccountsReceivableFinanceComponent.GetEnumDescription(), false);
            ReportOutputManager.ShowOptionsAndOutputReport(report, reportOutputSender);
        }
    }
}
