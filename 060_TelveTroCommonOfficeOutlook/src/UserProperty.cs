namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.UserProperty</summary>
	public interface UserProperty : Common {
		/// <summary>Gets or sets the value of the user property.</summary>
		object Value { get; set; }
	}
}
