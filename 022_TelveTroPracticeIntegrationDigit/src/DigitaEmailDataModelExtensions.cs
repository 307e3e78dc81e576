/*
 * Copies the email address from a Digita email contact onto the model unchanged and returns the
 * model.
 */
using Digita.Integration.Common.Xps.DomainModel.Contacts;

namespace TelveTro.Practice.Integration.Digita
{
	public static class DigitaEmailDataModelExtensions
	{
		public static DigitaEmailDataModel PopulateFromDigita(this DigitaEmailDataModel model, IEmailContact source)
		{
			model.Address = source.Address;

			return model;
		}
	}
}
