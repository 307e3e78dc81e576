namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for Outlook.Link.</summary>
	public interface Link : Common {
		/// <summary>Returns the name of a Link object displayed in the user interface as bold text followed by regular text.</summary>
		string Name { get; }
		/// <summary>Returns the Outlook OlObjectClass type.</summary>
		OlObjectClass Type { get; }
		/// <summary>Returns the linked item or object.</summary>
		object Item { get; }
	}
}
