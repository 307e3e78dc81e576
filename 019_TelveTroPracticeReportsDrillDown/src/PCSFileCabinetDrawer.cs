/*
 * Describes a contact as a document storage drawer with an id, display name, primary email and tax
 * id. The constructor fills these from the contact row and, for clients and staff, from their own
 * rows. CreateDrawer is the factory that builds one drawer per contact key.
 */
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Reports.DrillDown
{
	#region Using Directives

	using System;
	using System.Data;

	using TelveTro.Practice.Core.Facade;
	using TelveTro.Practice.Reports.ReportOutput;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Reports.Variables;
	using TelveTro.Common.DataService;

	#endregion
	#region File Summary
	//=======================================================
	//
	//
	// Class PCSFileCabinetDrawer
	//
	//
	// Summary: This class represents the custom drawers that 
	// the document management framework provides.
	//
	//=======================================================
	#endregion
	public class PCSFileCabinetDrawer : IFileCabinetDrawer
	{
		#region Constructor
		/// <summary>
		/// Construct drawer from a record in the database
		/// </summary>
		/// <param Name="contactKey"></param>
		public PCSFileCabinetDrawer(object contactKey)
		{
			// A null key gives a placeholder drawer with fixed Id and Name and with Email and Tin
			// left null.
			if (contactKey == null)
			{
				Id = "ID";
				Name = "Name";
			}
			else
			{
				ICommonDataService dataService = ServiceManager.CurrentDataService;

				DataRow contactRow = ReportOutputManager.GetContactRowForDocumentStorage(dataService, contactKey, ReportUtility.BrandFileCabinet);
				Id = (string)contactRow["contact_id"];
				Name = (string)contactRow["description"];
				Email = TelveTro.PracticeSchema.TableModules.Contact.GetPrimaryEmailAddress(dataService, (int)contactKey);

				// Name starts as the contact description and is refined by type; contacts that are
				// neither clients nor staff keep it and have no Tin.
				ContactType contactType = (ContactType)contactRow["contact_type_KEY"];
				if (contactType == ContactType.Client)
				{
					DataRow clientRow = dataService.QueryRow(
						Entities.Client.Restrict(Fields.ContactKey == (int)contactKey));

					this.SetName(clientRow["individual_last_name"], clientRow["individual_first_name"]);

					Tin = (string)clientRow["federal_tin"];
					// For TINs the facade treats as individual federal ids, a non-empty name_1
					// replaces the last-first name set just above.
					if (ClientSetupFacade.IsIndividualFederalId(Tin))
					{
						string clientName = (string)clientRow["name_1"];
						Name = clientName.Length > 0 ? clientName : Name;
					}
				}
				else if (contactType == ContactType.Staff)
				{
					DataRow staffRow = dataService.QueryRow(
						Entities.Staff.Restrict(Fields.ContactKey == (int)contactKey));

					this.SetName(staffRow["last_name"], staffRow["first_name"]);
					Tin = (string)staffRow["social_security_number"];
				}
			}
		}
		#endregion Constructor

		#region IFileCabinetDrawer members
		#region Properties
		public string Id { get; set; }
		public string Name { get; set; }
		public string Email { get; set; }
		public string Tin { get; set; }
		#endregion Properties

		public IFileCabinetDrawer CreateDrawer(object contactKey)
		{
			// Returns null for a null key rather than the placeholder drawer the constructor would
			// build.
			return (contactKey == null) ? null : new PCSFileCabinetDrawer(contactKey);
		}
		#endregion IFileCabinetDrawer members

		#region Internal Interface
		/// <summary>
		/// Formats the name as last, first: Smith and Ann give Smith, Ann; Smith alone gives Smith;
		/// Ann alone gives Ann; when both are empty the existing Name is kept.
		/// </summary>
		private void SetName(object lastName, object firstName)
		{
			string lastNameValue = (string)lastName;
			string firstNameValue = (string)firstName;
			bool hasLastName = lastNameValue.Length > 0;
			bool hasFirstName = firstNameValue.Length > 0;

			this.Name = hasLastName || hasFirstName
				? lastNameValue + (hasLastName && hasFirstName ? ", " : String.Empty) + firstNameValue
				: this.Name;
		}
		#endregion
	}
}
