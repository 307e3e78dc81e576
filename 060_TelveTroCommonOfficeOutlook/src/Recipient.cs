namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.Recipient</summary>
	public interface Recipient : Common {
	}
}
