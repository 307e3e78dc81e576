namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.UserProperties</summary>
	public interface UserProperties : Collection {
		/// <summary>Finds a user property by name; null when the item has none of that name.</summary>
		UserProperty Find(string Name);
		/// <summary>Adds a user property of the given type to the item.</summary>
		UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat);
	}
}
