using Digita.Integration.Common.Xps.DomainModel.Contacts;

namespace TelveTro.Practice.Integration.Digita
{
	/// <summary>
	/// Extension methods specific to interacting with client contact through the Digita integration.
	/// </summary>
	public static class DigitaContactDataModelExtensions
	{
		private const int IS_PRIMARY_FLAG = 1;
		private const int IS_BILLING_FLAG = 16;
		/// <summary>
		/// Populate the contact type and usage flags.
		/// </summary>
		public static DigitaContactDataModel PopulateFromDigita(
			this DigitaContactDataModel model,
			IContactDetail source)
		{
			// Home and business come from one enum value, so at most one of these two flags is
			// true.
			model.IsHome = (source.ContactType == ContactType.Home);
			model.IsBusiness = (source.ContactType == ContactType.Business);
			// Usage is a bit mask: bit value 1 marks primary and 16 marks billing, so a Usage of
			// 17 sets both.
			model.IsPrimary = (source.Usage & IS_PRIMARY_FLAG) == IS_PRIMARY_FLAG;
			model.IsBilling = (source.Usage & IS_BILLING_FLAG) == IS_BILLING_FLAG;

			return model;
		}
	}
}
