namespace TelveTro.Common.Office.Outlook {
  /// <summary>Defines wrapper methods and properties for Outlook.ContactItem.</summary>
  public interface ContactItem : Item {
    /// <summary>Gets or sets the first name of the contact.</summary>
    string FirstName { get; set; }
    /// <summary>Gets or sets the last name of the contact.</summary>
    string LastName      { get; set; }
    /// <summary>Gets or sets the middle name of the contact.</summary>
    string MiddleName    { get; set; }
    /// <summary>Gets or sets the suffix of the contact.</summary>
    string Suffix        { get; set; }
    /// <summary>Gets or sets the title of the contact's occupation.</summary>
    string Title         { get; set; }
    /// <summary>Gets or sets the contact's job title.</summary>
    string JobTitle      { get; set; }
    /// <summary>Gets or sets the company or organization the contact wokrs for.</summary>
    string CompanyName   { get; set; }
    /// <summary>Gets or sets the department where the contact works.</summary>
    string Department    { get; set; }
    /// <summary>Gets or sets the location of the contact's office.</summary>
    string OfficeLocation{ get; set; }

    /// <summary>Gets or sets the post office box of the contact's mailing address.</summary>
    string MailingAddressPostOfficeBox { get; set; }
    /// <summary>Gets or sets the mailing address of the contact.</summary>
    string MailingAddress { get; set; }
    /// <summary>Gets or sets the mailing street address of the contact.</summary>
    string MailingAddressStreet { get; set; }
    /// <summary>Gets or sets the mailing city address of the contact.</summary>
    string MailingAddressCity { get; set; }
    /// <summary>Gets or sets the mailing state or province address of the contact.</summary>
    string MailingAddressState { get; set; }
    /// <summary>Gets or sets the mailing zip or postal code of the contact.</summary>
    string MailingAddressPostalCode { get; set; }
    /// <summary>Gets or sets the mailing address' country of the contact.</summary>
    string MailingAddressCountry { get; set; }

    /// <summary>Gets or sets the contact's business telephone number.</summary>
    string BusinessTelephoneNumber { get; set; }
    /// <summary>Gets or sets the contact's car telephone number.</summary>
    string CarTelephoneNumber { get; set; }
    /// <summary>Gets or sets the contact's primary telephone number.</summary>
    string PrimaryTelephoneNumber { get; set; }
    /// <summary>Gets or sets the contact's mobile telephone number.</summary>
    string MobileTelephoneNumber { get; set; }    
    /// <summary>Gets or sets the contact's pager number.</summary>
    string PagerNumber { get; set; }
    /// <summary>Gets or sets the contact's home telephone number.</summary>
    string HomeTelephoneNumber { get; set; }
    /// <summary>Gets or sets the contact's home2 telephone number.</summary>
    string Home2TelephoneNumber { get; set; }
    /// <summary>Gets or sets the contact's assistant's telephone number.</summary>
    string AssistantTelephoneNumber { get; set; }
    /// <summary>Gets or sets the contact's business fax number.</summary>
    string BusinessFaxNumber { get; set; }
    /// <summary>Gets or sets the contact's home fax number.</summary>
    string HomeFaxNumber { get; set; }
    /// <summary>Gets or sets the contact's other fax number.</summary>
    string OtherFaxNumber { get; set; }
    /// <summary>Gets or sets the contact's telex number.</summary>
    string TelexNumber { get; set; }

    /// <summary>Gets or sets the contact's full name.</summary>
    string FullName { get; set; }

    /// <summary>Returns the address format of the primary e-mail address.</summary>
    string Email1AddressType { get; set; }
    /// <summary>Gets or sets the OlObjectClass.Recipient.ID for the specified recipient.</summary>
    string Email1EntryID { get; set; }
    /// <summary>Gets or sets the primary e-mail address for a contact.</summary>
    string Email1Address { get; set; }

    /// <summary>Returns the address format of the second e-mail address in the Address List.</summary>
    string Email2AddressType { get; set; }
    /// <summary>Gets or sets the OlObjectClass.Recipient.ID for the specified recipient.</summary>
    string Email2EntryID { get; set; }
    /// <summary>Gets or sets the second e-mail address for a contact.</summary>
    string Email2Address { get; set; }

    /// <summary>Returns the address format of the third e-mail address in the address list.</summary>
    string Email3AddressType { get; set; }
    /// <summary>Gets or sets the OlObjectClass.Recipient.ID for the specified recipient.</summary>
    string Email3EntryID { get; set; }
    /// <summary>Gets or sets the third e-mail address for a contact.</summary>
    string Email3Address { get; set; }


    /// <summary>
    /// Gets or sets the account name for the contact.
    /// </summary>
    string Account { get; set; }

    /// <summary>
    /// Gets or sets the assistant's name for the contact.
    /// </summary>
    string AssistantName { get; set; }
    
    /// <summary>
    /// Gets or sets the FileAs name for the contact.
    /// </summary>
    string FileAs { get; set; }
    
    /// <summary>
    /// Gets or sets the contact's home address.
    /// </summary>
    string HomeAddress { get; set; }

    /// <summary>
    /// Gets or sets the contact's other address.
    /// </summary>
    string OtherAddress { get; set; }

    /// <summary>
    /// Indicates whether contact activities are logged in Microsoft Outlook's Journal or an Exchange Server Mailbox folder.
    /// </summary>
    bool Journal { get; set; }

    /// <summary>
    /// Gets/sets the contact's web address.
    /// </summary>
    string WebPage { get; set; }

    /// <summary>
    /// Get or sets the Business Address of the contact.
    /// </summary>
    string BusinessAddress { get; set; }

    /// <summary>
    /// Get or sets the street name for the Business Address for the Contact.
    /// </summary>
    string BusinessAddressStreet { get; set; }

    /// <summary>
    /// Gets or sets the city for the Business Address for the contact.
    /// </summary>
    string BusinessAddressCity { get; set; }

    /// <summary>
    /// Gets or sets the state for the Business Address for the contact.
    /// </summary>
    string BusinessAddressState { get; set; }

    /// <summary>
    /// Gets or sets the postal code for the Business Address for the contact.
    /// </summary>
    string BusinessAddressPostalCode { get; set; }

    /// <summary>
    /// Gets or sets the country where the Business Address for the contact is located.
    /// </summary>
    string BusinessAddressCountry { get; set; }

    /// <summary>
    /// Gets or sets the post office box of the Business Address for the contact.
    /// </summary>
    string BusinessAddressPostOfficeBox { get; set; }

    /// <summary>
    /// Gets or sets the street address of the Home Address.
    /// </summary>
    string HomeAddressStreet { get; set; }

    /// <summary>
    /// Gets or sets the city of the Home Address of the contact.
    /// </summary>
    string HomeAddressCity { get; set; }

    /// <summary>
    /// Gets or sets the state of the Home Address of the contact.
    /// </summary>
    string HomeAddressState { get; set; }

    /// <summary>
    /// Gets or sets the postal code of the Home Address of the contact.
    /// </summary>
    string HomeAddressPostalCode { get; set; }

    /// <summary>
    /// Gets or sets the country of the Home Address for the contact.
    /// </summary>
    string HomeAddressCountry { get; set; }

    /// <summary>
    /// Gets or sets the post office box of the Home Address for the contact.
    /// </summary>
    string HomeAddressPostOfficeBox { get; set; }

    /// <summary>
    /// Gets or sets the street address of the Other Address.
    /// </summary>
    string OtherAddressStreet { get; set; }

    /// <summary>
    /// Gets or sets the city of the Other Address of the contact.
    /// </summary>
    string OtherAddressCity { get; set; }

    /// <summary>
    /// Gets or sets the state of the Other Address of the contact.
    /// </summary>
    string OtherAddressState { get; set; }

    /// <summary>
    /// Gets or sets the postal code of the Other Address of the contact.
    /// </summary>
    string OtherAddressPostalCode { get; set; }

    /// <summary>
    /// Gets or sets the country of the Other Address for the contact.
    /// </summary>
    string OtherAddressCountry { get; set; }

    /// <summary>
    /// Gets or sets the post office box of the Other Address for the contact.
    /// </summary>
    string OtherAddressPostOfficeBox { get; set; }

    /// <summary>
    /// Gets or sets the the contact's other telephone number.
    /// </summary>
    string OtherTelephoneNumber { get; set; }

    /// <summary>
    /// Gets or sets the standard User1 field for the current item.
    /// </summary>
    string User1 { get; set; }

    /// <summary>
    /// Gets or sets the standard User2 field for the current item.
    /// </summary>
    string User2 { get; set; }

    /// <summary>
    /// Gets or sets the standard User3 field for the current item.
    /// </summary>
    string User3 { get; set; }

    /// <summary>
    /// Gets or sets the standard User4 field for the current item.
    /// </summary>
    string User4 { get; set; }

    /// <summary>
    /// Gets or sets the display name of the primary e-mail address of the contact.
    /// </summary>
    string Email1DisplayName { get; set; }

    /// <summary>
    /// Gets or sets the display name of the second e-mail address of the contact.
    /// </summary>
    string Email2DisplayName { get; set; }

    /// <summary>
    /// Gets or sets the display name of the third e-mail address of the contact.
    /// </summary>
    string Email3DisplayName { get; set; }

    /// <summary>
    /// Starts an enumeration and returns the first item, or null when there is none; GetNext
    /// continues it.
    /// </summary>
    object GetFirst();

    /// <summary>
    /// Returns the item after the one from the last GetFirst or GetNext call, or null past the end;
    /// the position is shared state.
    /// </summary>
    object GetNext();
  }
}
