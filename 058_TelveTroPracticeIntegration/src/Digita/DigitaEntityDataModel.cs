/*
 * Carries the fields of one Digita record, its phone numbers, email and postal addresses, and its
 * contacts, in a form that extension methods copy into local business objects. The constructor
 * fills every collection and sets the empty identity, so none of them is null on a new model.
 * ForEntity binds the real identity afterwards.
 */
using System;
using System.Collections.ObjectModel;


using TelveTro.Practice.Integration.Digita;

namespace TelveTro.Practice.Integration.Digita {

  public class DigitaEntityDataModel {

    public System.DateTime DateModified { get; set; }

    public string Value { get; set; }

    public string ClientCode { get; set; }

    public string GivenNames { get; set; }

    public string FamilyName { get; set; }

    public string Name { get; set; }

    public string Salutation { get; set; }

    public string FileAs { get; set; }

    public string TradingName { get; set; }

    public string Title { get; set; }

    public string WebsiteAddress { get; set; }

    public DateTime? YearEndDate { get; set; }

    public bool? IsActive { get; set; }

    public bool? IsOnStop { get; set; }

    public DateTime? EngagementStart { get; set; }

    public DateTime? EngagementEnd { get; set; }

    public Collection<DigitaPhoneDataModel> PhoneNumbers { get; private set; }

    public Collection<DigitaEmailDataModel> EmailAddresses { get; private set; }

    public Collection<DigitaAddressDataModel> PostalAddresses { get; private set; }

    public Collection<DigitaEntityDataModel> Contacts { get; private set; }

    public DigitaEntityDataModel PreferredContact { get; set; }

    /// <summary>
    /// Filled while copying to a client: it collects local contact ids that stop being the
    /// preferred contact and that are absent from Contacts.
    /// </summary>
    public Collection<int> ObsoleteContactIds { get; private set; }

    public DigitaEntity Entity { get; set; }

    public DigitaEntityDataModel() {
      Entity = DigitaEntity.Empty;

      PhoneNumbers = new Collection<DigitaPhoneDataModel>();
      EmailAddresses = new Collection<DigitaEmailDataModel>();
      PostalAddresses = new Collection<DigitaAddressDataModel>();
      Contacts = new Collection<DigitaEntityDataModel>();
      ObsoleteContactIds = new Collection<int>();
    }

    /// <summary>
    /// Returns this so the call can be chained after construction.
    /// </summary>
    public DigitaEntityDataModel ForEntity(DigitaEntity entity) {
      Entity = entity;
      return this;
    }

    /// <summary>
    /// Stores the result of Copy() on the argument rather than the argument itself; the two methods
    /// below do the same.
    /// </summary>
    public void AddPhoneNumber(DigitaPhoneDataModel phoneDataModel) {
      this.PhoneNumbers.Add(phoneDataModel.Copy());
    }

    public void AddEmailAddress(DigitaEmailDataModel emailDataModel) {
      this.EmailAddresses.Add(emailDataModel.Copy());
    }

    public void AddPostalAddress(DigitaAddressDataModel addressDataModel) {
      this.PostalAddresses.Add(addressDataModel.Copy());
    }

  }

}
