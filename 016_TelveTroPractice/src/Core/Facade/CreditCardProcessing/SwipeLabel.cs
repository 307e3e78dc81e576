namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using System;
    using System.Data;
    using TelveTro.Common.WebService;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using Practice.Resources;

    /// <summary>
    /// A swipe label. No information is stored on the local machine.
    /// <para>The magnetic stripe holds the data </para>
    /// </summary>
    [CLSCompliant(false)]
    public class SwipeLabel : CreditCardLabel
    {
        /// <summary>
        /// Create a swipe label
        /// </summary>
        public SwipeLabel() : base(0, FacadeStrings.ReceiptEntry_CreditCard_SwipeCreditCardListItemDescription, String.Empty, 0, 0, CreditCardType.Other)
        {}

        /// <summary>
        /// Perform additional modifications to the ledger entry submittal record.
        /// </summary>
        /// <param name="dataService">The data service.</param>
        /// <param name="ledgerEntrySubmittalRow">The ledger entry submittal row.</param>
        /// <returns>True if the save should proceed. False to abort the save with an internal error.</returns>
        /// <remarks><para><b>This method was created to eliminate a double database save for swipe.</b></para>
        /// <para>Callers do not need to populate the LedgerEntryKey, SubmittalStatusKey or Swipe fields in the ledgerEntrySubmittalRow. These
        /// fields will be set with appropriate values.
        /// </para>
        /// </remarks>
        protected override bool OnSave(IDataService dataService, DataRow ledgerEntrySubmittalRow)
        {
            // Overrides the status passed to Save: a swipe submittal is always saved as Success
            // with Swipe set.
            ledgerEntrySubmittalRow[LedgerEntrySubmittalEntity.Swipe] = true;
            ledgerEntrySubmittalRow[LedgerEntrySubmittalEntity.SubmittalStatusKey] = SubmittalStatus.Success;
            return true;
        }

        /// <summary>
        /// True
        /// </summary>
        public override bool SkipProcessing
        {
            // The card data comes from the magnetic stripe at payment time, so this label has no
            // stored card to process.
            get { return true; }
        }
    }
}
