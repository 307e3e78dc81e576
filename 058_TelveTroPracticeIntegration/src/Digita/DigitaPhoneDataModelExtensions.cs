/*
 * Copies a Digita phone number onto a local phone object and tests whether the two already agree.
 */
namespace TelveTro.Practice.Integration.Digita {

  public static class DigitaPhoneDataModelExtensions {

    public static void CopyToLocalData(this DigitaPhoneDataModel model, PhoneBO businessObject) {
      // The country code is joined directly to the number; for example, "44" and "20" give "4420".
      businessObject.Phone = model.CountryCode + model.Number;
      businessObject.Extension = model.Extension;
    }

    public static bool IsMatch(this DigitaPhoneDataModel model, PhoneBO businessObject) {
      string phone = (model.CountryCode + model.Number);

      // Null, empty and whitespace values count as equal, so a null extension matches an empty
      // one.
      if (phone == businessObject.Phone || (string.IsNullOrWhiteSpace(phone) && string.IsNullOrWhiteSpace(businessObject.Phone))) {
        if (model.Extension == businessObject.Extension || (string.IsNullOrWhiteSpace(model.Extension) && string.IsNullOrWhiteSpace(businessObject.Extension))) {
          return true;
        }
      }

      return false;
    }

  }

}
