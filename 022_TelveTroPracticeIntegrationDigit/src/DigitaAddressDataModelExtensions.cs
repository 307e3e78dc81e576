/*
 * Copies a Digita postal contact into a DigitaAddressDataModel and returns it. Each text field
 * goes through CheckLength against the width of the matching ContactAddressEntity column, so an
 * over-long value is logged as a warning and stored as an empty string.
 */
using Digita.Integration.Common.Xps.DomainModel.Contacts;
using Digita.Integration.Client.ImportLog;
using TelveTro.PracticeSchema;
using TelveTro.Common;
using TelveTro.Practice.Integration;
namespace TelveTro.Practice.Integration.Digita
{
	public static class DigitaAddressDataModelExtensions
	{
		public static DigitaAddressDataModel PopulateFromDigita(
			this DigitaAddressDataModel model,
			IPostalContact source,
			IImportExceptionLog exceptionLog
		)
		{
			model.ContactId = source.EntityID.ToString();
			model.DateModified = source.DateModified;
			// Cleared first so that populating a model that already has lines replaces them
			// instead of appending to them.
			model.AddressLines.Clear();
			foreach (var line in source.AddressLines)
			{
				model.AddressLines.Add(line.CheckLength("AddressLine", ContactAddressEntity.Address1.Precision, false, source, exceptionLog));
			}
			model.Town = source.Town.CheckLength("Town", ContactAddressEntity.City.Precision, false, source, exceptionLog);
			model.County = source.County.CheckLength("County", ContactAddressEntity.County.Precision, false, source, exceptionLog);
			model.Postcode = source.PostCode.CheckLength("PostCode", ContactAddressEntity.PostalCode.Precision, false, source, exceptionLog);
			model.Country = source.Country.CheckLength("Country", ContactAddressEntity.Country.Precision, false, source, exceptionLog);
			model.Display = source.ToString();
			// Lines beyond the third are still kept; only a warning is logged, with 3 passed as
			// the message's format argument.
			if (model.AddressLines.Count > 3)
			{
				exceptionLog.AddException(Problem.MangledData,
										Severity.Warning,
										source,
										"AddressLines",
										string.Format(Formatter.CurrentCulture, IntegrationStrings.IntegrationImportException_TooManyLines, 3));
			}

			return model;
		}
	}
}
