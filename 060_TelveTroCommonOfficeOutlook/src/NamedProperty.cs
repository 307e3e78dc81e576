namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.NamedProperty</summary>
	internal interface NamedProperty {
		/// <summary>Returns a variant containing the GUID of a named property</summary>
		string GUID { get; }
		/// <summary>Returns a variant containing the ID of a named property</summary>
		object ID { get; }
	}
}
