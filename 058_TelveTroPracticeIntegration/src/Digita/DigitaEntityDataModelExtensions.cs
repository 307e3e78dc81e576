/*
 * Copies a Digita record into local client and contact business objects, adding, updating or
 * removing local email, address and phone entries so they follow the record. CopyToLocalData for a
 * client sets the client fields, picks the preferred contact, and then runs the contact overload
 * on clientBO.Contact, which in turn calls the address and phone helpers. Each synchronised slot
 * follows one rule: an entry present only in the record is added, one present only locally is
 * removed, and one present in both but different is overwritten. Ids of contacts dropped as
 * preferred are left in the model's ObsoleteContactIds for the caller.
 */
using System.Linq;

using TelveTro.Practice.Integration.Digita;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Integration.Digita {

  public static class DigitaEntityDataModelExtensions {

    public static DigitaEntityDataModel CopyToLocalData(this DigitaEntityDataModel model, ClientBO clientBO) {
      clientBO.ClientId = model.ClientCode;
      clientBO.Entity = model.Entity.EntityType;

      if (model.Entity.EntityType == EntityType.Person) {
        clientBO.IndividualFirstName = model.GivenNames;
        clientBO.IndividualLastName = model.FamilyName;
        clientBO.Name = model.FormatPersonClientName();
        clientBO.Description = model.FormatPersonGalsaVelscription();
      }
      else {
        clientBO.IndividualFirstName = string.Empty;
        clientBO.IndividualLastName = string.Empty;
        clientBO.Name = model.Name;
        clientBO.Description = model.Name;

        // Only these business kinds carry the trading name in Name2; other non-person types leave
        // Name2 as it was.
        if (model.Entity.EntityType == EntityType.Company ||
            model.Entity.EntityType == EntityType.Partnership ||
            model.Entity.EntityType == EntityType.SoleTrade ||
            model.Entity.EntityType == EntityType.IncorporatedCharity) {
          clientBO.Name2 = model.TradingName;
        }

        if (model.YearEndDate.HasValue) {
          // Only the month of the year end is kept; for example, a year end on 31 March gives 3.
          clientBO.FiscalYearEndMonth = (model.YearEndDate.Value).Month;
        }
      }

      // Status is set only when both flags have values. Inactive gives 2 whatever IsOnStop says,
      // active and on stop gives 3, and active and not on stop gives 1.
      if (model.IsActive.HasValue == true) {
        if (model.IsOnStop.HasValue == true) {
          clientBO.ClientStatusKey = (!model.IsActive.Value) ? 2 : (model.IsOnStop.Value) ? 3 : 1;
        }
      }

      clientBO.DateOpened = model.EngagementStart;
      clientBO.DateLeft = model.EngagementEnd;

      int preferredContactKey;

      // A preferred contact whose local id is 0 counts as absent, and the client's own local id is
      // used instead.
      if (model.PreferredContact != null && model.PreferredContact.Entity.LocalId != 0) {
        preferredContactKey = model.PreferredContact.Entity.LocalId;
      }
      else {
        preferredContactKey = model.Entity.LocalId;
      }

      // When the preferred contact changes, the old id is recorded as obsolete only if no contact
      // in the model still has it. For example, an old id of 7, a new id of 12 and contacts with
      // ids 12 and 15 put 7 on the list.
      if (clientBO.PreferredContactId != preferredContactKey) {
        if (model.Contacts.All(c => c.Entity.LocalId != clientBO.PreferredContactId)) {
          model.ObsoleteContactIds.Add(clientBO.PreferredContactId);
        }

        clientBO.PreferredContactId = preferredContactKey;
      }

      // Copies the same model into the client's own contact record, including its email, address
      // and phone entries.
      model.CopyToLocalData(clientBO.Contact);

      return model;
    }

    /// <summary>
    /// Puts the family name first; for example, GivenNames "A" and FamilyName "B" give "B, A". Trim
    /// removes only surrounding whitespace.
    /// </summary>
    public static string FormatPersonGalsaVelscription(this DigitaEntityDataModel model) {
      return string.Format(Common.Formatter.CurrentCulture, "{1}, {0}", model.GivenNames, model.FamilyName).Trim();
    }

    /// <summary>
    /// Puts the given names first; for example, "A" and "B" give "A B". With no given names, the
    /// leading space is trimmed away, giving "B".
    /// </summary>
    public static string FormatPersonClientName(this DigitaEntityDataModel model) {
      return string.Format(Common.Formatter.CurrentCulture, "{0} {1}", model.GivenNames, model.FamilyName).Trim();
    }

    public static DigitaEntityDataModel CopyToLocalData(this DigitaEntityDataModel model, ContactBO contactBO) {
      if (model.Entity.EntityType == EntityType.Person) {
        contactBO.Name = model.FormatPersonContactName();
        // An explicit FileAs from the record takes priority; otherwise the family-name-first form
        // is used.
        contactBO.FileAs = (!string.IsNullOrWhiteSpace(model.FileAs)) ? model.FileAs : model.FormatPersonContactFileAs();
        contactBO.Title = model.Title;
        contactBO.Company = string.Empty;
        // A null salutation is stored as empty. For non-persons, Salutation is left unchanged.
        contactBO.Salutation = (model.Salutation != null) ? model.Salutation : string.Empty;
      }
      else {
        contactBO.Name = string.Empty;
        // For organisations, the record name goes to Company and, when there is no FileAs, to
        // FileAs as well, while Name and Title are cleared.
        contactBO.FileAs = (!string.IsNullOrWhiteSpace(model.FileAs)) ? model.FileAs : model.Name;
        contactBO.Title = string.Empty;
        contactBO.Company = model.Name;
      }

      contactBO.Website = model.WebsiteAddress;

      // The local Email slot is paired with the record's first primary address; only the first
      // match on each side is considered.
      EmailBO primaryEmailAddressBO = contactBO.GetEmailAddresses().FirstOrDefault(x => x.ContactType == ContactEmailType.Email);
      DigitaEmailDataModel primaryEmailAddressModel = model.EmailAddresses.FirstOrDefault(x => x.IsPrimary == true);

      // Nothing happens when both are absent. An address change also rewrites DisplayAs as FileAs
      // followed by the address in parentheses.
      if (primaryEmailAddressBO != null || primaryEmailAddressModel != null) {
        if (primaryEmailAddressBO == null && primaryEmailAddressModel != null) {
          primaryEmailAddressBO = contactBO.AddEmailAddress(ContactEmailType.Email);
          primaryEmailAddressBO.Address = primaryEmailAddressModel.Address;
          primaryEmailAddressBO.DisplayAs = string.Format(Common.Formatter.CurrentCulture, "{0} ({1})", contactBO.FileAs, primaryEmailAddressModel.Address);
        }
        else if (primaryEmailAddressBO != null && primaryEmailAddressModel == null) {
          contactBO.RemoveEmailAddress(primaryEmailAddressBO);
        }
        else if (primaryEmailAddressBO.Address != primaryEmailAddressModel.Address) {
          primaryEmailAddressBO.Address = primaryEmailAddressModel.Address;
          primaryEmailAddressBO.DisplayAs = string.Format(Common.Formatter.CurrentCulture, "{0} ({1})", contactBO.FileAs, primaryEmailAddressModel.Address);
        }
      }

      EmailBO billingEmailAddressBO = contactBO.GetEmailAddresses().FirstOrDefault(x => x.ContactType == ContactEmailType.Email2);
      DigitaEmailDataModel billingEmailAddressModel = model.EmailAddresses.FirstOrDefault(x => x.IsBilling == true);

      // A billing address that is also primary is already held in the Email slot, so it is treated
      // as absent here, and any local Email2 entry is removed.
      if (billingEmailAddressModel != null && billingEmailAddressModel.IsPrimary == true) {
        billingEmailAddressModel = null;
      }

      if (billingEmailAddressBO != null || billingEmailAddressModel != null) {
        if (billingEmailAddressBO == null && billingEmailAddressModel != null) {
          billingEmailAddressBO = contactBO.AddEmailAddress(ContactEmailType.Email2);
          billingEmailAddressBO.Address = billingEmailAddressModel.Address;
          billingEmailAddressBO.DisplayAs = string.Format(Common.Formatter.CurrentCulture, "{0} ({1})", contactBO.FileAs, billingEmailAddressModel.Address);
        }
        else if (billingEmailAddressBO != null && billingEmailAddressModel == null) {
          contactBO.RemoveEmailAddress(billingEmailAddressBO);
        }
        else if (billingEmailAddressBO.Address != billingEmailAddressModel.Address) {
          billingEmailAddressBO.Address = billingEmailAddressModel.Address;
          billingEmailAddressBO.DisplayAs = string.Format(Common.Formatter.CurrentCulture, "{0} ({1})", contactBO.FileAs, billingEmailAddressModel.Address);
        }
      }

      // Email2 becomes the preferred email only when the Email variable is null, meaning no local
      // Email entry was found or added, and an Email2 entry is held.
      if (primaryEmailAddressBO == null && billingEmailAddressBO != null) {
        contactBO.PrimaryEmailAddress = ContactEmailType.Email2;
      }
      else {
        contactBO.PrimaryEmailAddress = ContactEmailType.Email;
      }

      // Addresses and then phones are synchronised after the email entries, on the same contactBO.
      model.CopyPostalAddressesToLocalData(contactBO);
      model.CopyPhoneNumbersToLocalData(contactBO);

      return model;
    }
    public static string FormatPersonContactFileAs(this DigitaEntityDataModel model) {
      return string.Format(Common.Formatter.CurrentCulture, "{1}, {0}", model.GivenNames, model.FamilyName).Trim();
    }

    public static string FormatPersonContactName(this DigitaEntityDataModel model) {
      return string.Format(Common.Formatter.CurrentCulture, "{0} {1}", model.GivenNames, model.FamilyName).Trim();
    }

    private static void CopyPostalAddressesToLocalData(this DigitaEntityDataModel model, ContactBO contactBO) {
      // People get a Home address slot and other types a Business slot. The record's billing
      // address goes to the Other slot.
      ContactAddressType primaryAddressType = (model.Entity.EntityType == EntityType.Person) ? ContactAddressType.Home : ContactAddressType.Business;

      DigitaAddressDataModel primaryAddressModel = model.PostalAddresses.FirstOrDefault(a => a.IsPrimary == true);
      DigitaAddressDataModel alternateAddressModel = model.PostalAddresses.FirstOrDefault(a => a.IsBilling == true);

      AddressBO primaryAddressBusinessObject = contactBO.GetAddresses().FirstOrDefault(a => a.ContactType == primaryAddressType);
      AddressBO alternateAddressBusinessObject = contactBO.GetAddresses().FirstOrDefault(a => a.ContactType == ContactAddressType.Other);

      primaryAddressBusinessObject = CompareAndUpdateAddress(contactBO, primaryAddressType, primaryAddressModel, primaryAddressBusinessObject);

      // Only update the Mailing Address if it's different than the Primary
      if (alternateAddressModel != null && alternateAddressModel.IsPrimary == true) {
        alternateAddressModel = null;
      }

      alternateAddressBusinessObject = CompareAndUpdateAddress(contactBO, ContactAddressType.Other, alternateAddressModel, alternateAddressBusinessObject);

      // Other is the primary address only when the primary slot result is null and the Other
      // result is not. The mailing address uses Other whenever that result is non-null.
      contactBO.PrimaryAddress = (primaryAddressBusinessObject == null && alternateAddressBusinessObject != null) ? ContactAddressType.Other : primaryAddressType;
      contactBO.MailingAddress = (alternateAddressBusinessObject != null) ? ContactAddressType.Other : primaryAddressType;
    }

    /// <summary>
    /// Returns the newly added object, or otherwise the one passed in. The record's values are
    /// copied onto an existing entry only when IsMatch reports a difference.
    /// </summary>
    private static AddressBO CompareAndUpdateAddress(ContactBO contactBusinessObject, ContactAddressType addressType, DigitaAddressDataModel model, AddressBO businessObject) {
      if (businessObject == null && model != null) {
        businessObject = contactBusinessObject.AddAddress(addressType);
        model.CopyToLocalData(businessObject);
      }
      else if (businessObject != null && model == null) {
        contactBusinessObject.RemoveAddress(businessObject);
      }
      else if (model != null && businessObject != null && !model.IsMatch(businessObject)) {
        model.CopyToLocalData(businessObject);
      }

      return businessObject;
    }

    private static void CopyPhoneNumbersToLocalData(this DigitaEntityDataModel model, ContactBO contactBO) {
      // Uses the same slot choice as for addresses: Home for people and Business otherwise.
      ContactPhoneType primaryPhoneType = (model.Entity.EntityType == EntityType.Person) ? ContactPhoneType.Home : ContactPhoneType.Business;

      // The primary slot takes the first primary number that is neither a fax nor a mobile.
      DigitaPhoneDataModel primaryPhoneModel = model.PhoneNumbers.FirstOrDefault(p => p.IsPrimary && !p.IsFax && !p.IsMobile);
      // Tries a billing mobile first, then any billing number that is not a fax.
      DigitaPhoneDataModel faxPhoneModel = model.PhoneNumbers.FirstOrDefault(p => p.IsBilling && p.IsMobile == true) ?? model.PhoneNumbers.FirstOrDefault(p => p.IsBilling && p.IsFax == false);

      // Falls back from a billing mobile to a primary mobile to any mobile. The fax lookup below
      // follows the same order for fax numbers.
      DigitaPhoneDataModel homePhoneModel = model.PhoneNumbers.FirstOrDefault(p => p.IsMobile == true && p.IsBilling == true) ??
                                            model.PhoneNumbers.FirstOrDefault(p => p.IsMobile && p.IsPrimary) ??
                                            model.PhoneNumbers.FirstOrDefault(p => p.IsMobile);

      DigitaPhoneDataModel officeFaxPhoneModel = model.PhoneNumbers.FirstOrDefault(p => p.IsFax && p.IsBilling == true) ??
                                                 model.PhoneNumbers.FirstOrDefault(p => p.IsFax && p.IsPrimary) ??
                                                 model.PhoneNumbers.FirstOrDefault(p => p.IsFax);

      // Local entries are looked up before any change is made, with one lookup per slot.
      PhoneBO primaryPhoneBO = contactBO.GetPhones().FirstOrDefault(p => p.ContactType == primaryPhoneType);
      PhoneBO faxPhoneBO = contactBO.GetPhones().FirstOrDefault(p => p.ContactType == ContactPhoneType.Fax);
      PhoneBO homePhoneBO = contactBO.GetPhones().FirstOrDefault(p => p.ContactType == ContactPhoneType.Home);
      PhoneBO officeFaxPhoneBO = contactBO.GetPhones().FirstOrDefault(p => p.ContactType == ContactPhoneType.Fax);

      primaryPhoneBO = CompareAndUpdatePhone(contactBO, primaryPhoneType, primaryPhoneModel, primaryPhoneBO);

      // Only update the Fax Phone if it's different than the Primary
      if (faxPhoneModel != null && faxPhoneModel.IsPrimary == true) {
        faxPhoneModel = null;
      }

      faxPhoneBO = CompareAndUpdatePhone(contactBO, ContactPhoneType.Fax, faxPhoneModel, faxPhoneBO);

      // Fax is the primary phone only when the primary slot result is null and the Fax result is
      // not.
      contactBO.PrimaryPhone = (primaryPhoneBO == null && faxPhoneBO != null) ? ContactPhoneType.Fax : primaryPhoneType;

      CompareAndUpdatePhone(contactBO, ContactPhoneType.Home, homePhoneModel, homePhoneBO);
      CompareAndUpdatePhone(contactBO, ContactPhoneType.Fax, officeFaxPhoneModel, officeFaxPhoneBO);
    }

    /// <summary>
    /// Follows the same add, remove or overwrite rule as CompareAndUpdateAddress, using the phone
    /// version of IsMatch.
    /// </summary>
    private static PhoneBO CompareAndUpdatePhone(ContactBO contactBusinessObject, ContactPhoneType phoneType, DigitaPhoneDataModel model, PhoneBO businessObject) {
      if (businessObject == null && model != null) {
        businessObject = contactBusinessObject.AddPhone(phoneType);
        model.CopyToLocalData(businessObject);
      }
      else if (businessObject != null && model == null) {
        contactBusinessObject.RemovePhone(businessObject);
      }
      else if (model != null && businessObject != null && !model.IsMatch(businessObject)) {
        model.CopyToLocalData(businessObject);
      }

      return businessObject;
    }

  }

}
