namespace TelveTro.Common.Office.Outlook {
	using System;
	
	/// <summary>Defines wrapper properties and methods for MSOutlook.AddressEntry</summary>
	public interface AddressEntry : Common {
		/// <summary>Gets or returns the address that this object represents.</summary>
		string Address { get; set; }
		/// <summary>Returns the type of AddressEntry object.</summary>
		OlDisplayType DisplayType { get; }
		/// <summary>
		/// Returns a field of the entry; the parameter is passed through as an int key.
		/// </summary>
		object get_Fields(int smtpAddress);
		/// <summary>Returns the ID for the AddressEntry object that is used by the enclosing Address Book.</summary>
		string ID { get; }
		/// <summary>Returns the AddressEntry object for the manager of this Contact OlObjectClass.RecipientType = olUser ? object.ExchangeUser.Manager</summary>
		AddressEntry Manager { get; }
		/// <summary>Returns or sets the underlying MAPIOBJECT for the Outlook object.</summary>
		object MAPIOBJECT { get; set; }
		/// <summary>Gets or returns the name of the Outlook object.</summary>
		string Name { get; set; }
		/// <summary>Returns a string indicating the picture shown in the Microsoft Outlook user interface as the button face for MAPIOBJECT. Read-only.</summary>
		string Type { get; set; }
		/// <summary>Deletes an AddressEntry object. Recipients based on this AddressEntry object are unresolved.</summary>
		void Delete();
		/// <summary>Displays the property sheet for this AddressEntry object. The property sheet does not display for Contacts or Distribution Lists.</summary>
		void Details(object HWnd);
		/// <summary>
		/// Returns free/busy data as one string starting at Start, each character covering
		/// MinPerChar minutes; with 30, a day is 48 characters.
		/// </summary>
		string GetFreeBusy(DateTime Start, int MinPerChar, object CompleteFormat);
		/// <summary>
		/// Both arguments are untyped so they can be left out as optional COM parameters.
		/// </summary>
		void Update(object MakePermanent, object Refresh);
		void UpdateFreeBusy();
		/// <summary>
		/// Returns the distribution list view of this entry, meaningful only when the entry is such
		/// a list.
		/// </summary>
		ExchangeDistributionList GetExchangeDistributionList();
		/// <summary>
		/// Returns the user view of this entry, meaningful only when the entry is such a user.
		/// </summary>
		ExchangeUser GetExchangeUser();
	}
}
