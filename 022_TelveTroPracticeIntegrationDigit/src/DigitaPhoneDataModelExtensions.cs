/*
 * Copies a Digita telephone contact into a DigitaPhoneDataModel and returns it. Only the extension
 * is length-checked before it is stored; an over-long extension is logged and stored as empty.
 */
using Digita.Integration.Client.ImportLog;
using Digita.Integration.Common.Xps.DomainModel;
using Digita.Integration.Common.Xps.DomainModel.Contacts;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Integration;

namespace TelveTro.Practice.Integration.Digita
{
	public static class DigitaPhoneDataModelExtensions
	{
		public static DigitaPhoneDataModel PopulateFromDigita(
			this DigitaPhoneDataModel model,
			ITelephoneNumberContact source,
			IImportExceptionLog exceptionLog)
		{
			model.Number = source.NationalNumber;
			model.Extension = source.ExtensionNumber.CheckLength("ExtensionNumber", ContactPhoneEntity.Extension.Precision, false, source, exceptionLog);
			model.CountryCode = source.CountryCode;
			model.IsFax = source.IsFax;
			model.IsMobile = source.IsMobile;
			(source.CountryCode + source.NationalNumber).CheckLength("CountryCode+NationalNumber", ContactPhoneEntity.Phone.Precision, false, source, exceptionLog);

			return model;
		}
	}
}
