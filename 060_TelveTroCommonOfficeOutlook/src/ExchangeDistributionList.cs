namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.ExchangeDistributionList</summary>
	public interface ExchangeDistributionList : AddressEntry {
	}
}
