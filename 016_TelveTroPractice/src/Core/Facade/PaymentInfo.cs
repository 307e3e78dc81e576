namespace TelveTro.Practice.Core.Facade {
    using System;

	/// <summary>Lets you know some key information about the payment you are requesting.</summary>
	public class PaymentInfo {
        /// <summary>
        /// Lets PaymentInfoResponse build an empty instance without a payment.
        /// </summary>
        protected PaymentInfo() { }
	    /// <summary>
	    /// OrderNumber has only a private setter, so this constructor is the only way to give it a
	    /// value from outside the class.
	    /// </summary>
	    public PaymentInfo(int ledgerEntryKey, decimal amount, string orderNumber, CreditCardProcessing.Label label, Guid clientGuid, string clientId, string galsaVelscription) {
	        Amount = amount;
            OrderNumber = orderNumber;
	        Label = label;
	        LedgerEntryKey = ledgerEntryKey;
	        ClientGuid = clientGuid;
	        ClientId = clientId;
	        GalsaVelscription = galsaVelscription;
	    }

		/// <summary>Gets or sets the ledger entry key.</summary>
		/// <value>The ledger entry key.</value>
		public int LedgerEntryKey { get; set; }

		/// <summary> Gets or sets the amount.
		/// </summary>
		public decimal Amount { get; set; }

		/// <summary> Gets the order number.
		/// </summary>
        public string OrderNumber { get; private set; }

	    /// <summary>
		/// Gets or sets the label.
		/// </summary>
        public CreditCardProcessing.Label Label { get; set; }

        /// <summary>
        /// Gets or sets the Client GUID.
        /// </summary>
        public Guid ClientGuid { get; set; }

        /// <summary>
        /// Gets or sets the Client ID.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the Client Description.
        /// </summary>
        public string GalsaVelscription { get; set; }
    }
}
