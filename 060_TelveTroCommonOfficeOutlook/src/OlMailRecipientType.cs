namespace TelveTro.Common.Office.Outlook {

	/// <summary>Defines constant values for MSOutlook.OlMailRecipientType</summary>
	public enum OlMailRecipientType
	{
		/// <summary>
		/// The originator is 0; the others match MailAddressTypes.
		/// </summary>
		olOriginator = 0,
		olTo = 1,
		olCC = 2,
		olBCC = 3
	}
}
