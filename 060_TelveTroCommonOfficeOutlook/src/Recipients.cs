namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.Recipients</summary>
	public interface Recipients : Collection {
	}
}
