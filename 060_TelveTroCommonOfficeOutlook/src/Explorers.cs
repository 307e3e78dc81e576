namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for Outlook.Explorers</summary>
	internal interface Explorers : Collection {
		/// <summary>
		/// Collection indexes in the client start at 1, not 0.
		/// </summary>
		Explorer this[int index] { get; }
		/// <summary>
		/// Opens a new explorer on the folder in the given display mode.
		/// </summary>
		Explorer Add(MAPIFolder folder, OlFolderDisplayMode mode);
	}
}
