namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.ItemProperties</summary>
	public interface ItemProperties : Collection {
		/// <summary>
		/// Index is a 1-based position or a property name.
		/// </summary>
		ItemProperty this[object Index] { get; }
		/// <summary>
		/// The last two arguments are untyped so they can be left out.
		/// </summary>
		ItemProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat);
	}
}
