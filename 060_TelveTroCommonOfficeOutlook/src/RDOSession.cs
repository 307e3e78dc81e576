namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods from IRDO/"MAPI Object Wrapper Library" RDOSession</summary>
	[ComProgIdAttribute("TelveTro.CsRDOSession")]
	internal interface RDOSession : System.IDisposable {
		/// <summary>Gets or sets the MAPI session; set it to share Outlook's logged-on session.</summary>
		object MAPIOBJECT { get; set; }
		/// <summary>Gets the address book of the session.</summary>
		RDOAddressBook AddressBook { get; }
		/// <summary>Returns a default folder of the session's store.</summary>
		RDOFolder GetDefaultFolder(rdoDefaultFolders FolderType);
		/// <summary>Tells whether two entry IDs name the same object.</summary>
		bool CompareEntryIDs(string EntryID1, string EntryID2);
	}
}
