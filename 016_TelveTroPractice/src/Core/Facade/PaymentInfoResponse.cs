namespace TelveTro.Practice.Core.Facade {
	using TelveTro.Common.WebService;

    /// <summary>Contains the payment info that request was made with along with fields to contain the error message
    /// if one should occur and CommunicationsError and NotAuthenticated fields to signal invalid states.</summary>
    public class PaymentInfoResponse : PaymentInfo {
        public PaymentInfoResponse() {
        }

        /// <summary>
        /// Copies every field of the request so the response carries the same payment data it was
        /// made with.
        /// </summary>
        public PaymentInfoResponse(PaymentInfo paymentInfo) : base(paymentInfo.LedgerEntryKey, paymentInfo.Amount, paymentInfo.OrderNumber, paymentInfo.Label, paymentInfo.ClientGuid, paymentInfo.ClientId, paymentInfo.GalsaVelscription) {
        }

		[System.CLSCompliant(false)]
		public xdoc InterceptReturnObject { get; set; }

		/// <summary>
		/// CommunicationsError and NotAuthenticated flag invalid states separately from Succeeded
		/// and ErrorMessage.
		/// </summary>
		public bool Succeeded { get; set; }
		public string ErrorMessage { get; set; }
		public bool CommunicationsError { get; set; }
		public bool NotAuthenticated { get; set; }
    }
}
