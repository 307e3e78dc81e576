namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.Attachment</summary>
	public interface Attachment : Common {
	}
}
