namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.ExchangeUser</summary>
	public interface ExchangeUser : AddressEntry {
	}
}
