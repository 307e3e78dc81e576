namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOFolder</summary>
	internal interface RDOFolder : System.IDisposable {
		/// <summary>
		/// The items in the folder.
		/// </summary>
		RDOItems Items { get; }
	}
}
