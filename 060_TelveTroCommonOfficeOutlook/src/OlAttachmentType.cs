namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlAttachmentType</summary>
	public enum OlAttachmentType {
		/// <summary>
		/// Values must match the client's numbering; 2 and 3 are left undefined.
		/// </summary>
		olByReference = 4,
		olByValue = 1,
		olEmbeddeditem = 5,
		olOLE = 6
	}
}
