/*
 * Defines a contact record that synchronization code reads and writes field by field. It carries
 * name, company, address, phone and email fields, a get-only last modification time, a client ID
 * and a unique identifier. Every field except the modification time has both getter and setter, so
 * values can be copied in either direction between implementations.
 */
using System;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// Extends IDisposable, so each instance should be disposed once the caller is done with it.
    /// </summary>
    public interface IContact : IDisposable
    {
        DateTime LastModificationTime { get; }

        string ClientID { get; set; }

        /// <summary>
        /// any combination of the following characters can be used to seperate multiple entries: 
        /// \t = tab character
        /// \n = newline character
        /// \r = carriage return character
        /// | = pipe character
        /// , = comma character
        /// ; = semi-colon character
        /// </summary>
        string UniqueIdentifier { get; set; }

        #region Narrative Properties
        /// <summary>
        /// Name parts are separate strings, and FileAs, Company and WebPage are settable alongside
        /// them.
        /// </summary>
        string Salutation { get; set; }
        string FirstName { get; set; }
        string MiddleName { get; set; }
        string LastName { get; set; }
        string Suffix { get; set; }
        string Title { get; set; }
        string Company { get; set; }
        string FileAs { get; set; }
        string WebPage { get; set; }
        #endregion

        #region Address Properties
        /// <summary>
        /// Each of the three address kinds has one street line plus city, state, postal code and
        /// country, with no second street line.
        /// </summary>
        string BusinessAddressLine1 { get; set; }
        string BusinessCity { get; set; }
        string BusinessState { get; set; }
        string BusinessPostalCode { get; set; }
        string BusinessCountry { get; set; }
        string HomeAddressLine1 { get; set; }
        string HomeCity { get; set; }
        string HomeState { get; set; }
        string HomePostalCode { get; set; }
        string HomeCountry { get; set; }
        string OtherAddressLine1 { get; set; }
        string OtherCity { get; set; }
        string OtherState { get; set; }
        string OtherPostalCode { get; set; }
        string OtherCountry { get; set; }
        #endregion

        #region Phone Properties
        /// <summary>
        /// Seven phone fields are exposed, and fax is a single FaxNumber with no business or home
        /// split.
        /// </summary>
        string BusinessTelephoneNumber { get; set; }
        string FaxNumber { get; set; }
        string CarTelephoneNumber { get; set; }
        string HomeTelephoneNumber { get; set; }
        string MobileTelephoneNumber { get; set; }
        string PagerNumber { get; set; }
        string OtherTelephoneNumber { get; set; }
        #endregion

        #region Email Properties
        /// <summary>
        /// There are three email slots, each paired with a display name, but the first address
        /// property omits the number 1 that its display name carries.
        /// </summary>
        string EmailAddress { get; set; }
        string Email2Address { get; set; }
        string Email3Address { get; set; }
        string Email1DisplayName { get; set; }
        string Email2DisplayName { get; set; }
        string Email3DisplayName { get; set; }
        #endregion
    }
}
