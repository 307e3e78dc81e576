/*
 * Supplies staff data for the export and implements ExportServiceBase hooks. GetStaffRecords
 * streams staff rows joined to their contact's primary email, optionally narrowed by a filter.
 * ExportToFileCabinet creates a drawer for a staff row found in the cached data.
 * ExportIntegrationData builds an IntegrationStaff dataset: one Staff row per key, with its
 * contact and that contact's addresses, phones and emails, then writes it under "Staff". The
 * dataset is a single field reused across exports: ClearCache empties it and Dispose releases it.
 * Lookup helpers turn stored type keys into translated descriptions, with fallbacks for null and
 * undefined keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using TelveTro.Common.DataService;
using static TelveTro.Common.TypedDataSets.FilterConfigurationDataSet;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using TelveTro.Practice.Controls;

using Fields = TelveTro.PracticeSchema.Fields;
using IntegrationStaff = TelveTro.Practice.Integration.Schema.IntegrationStaff;
using TableModules = TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
	public class ExportStaffService : ExportServiceBase, IExportStaffService
	{
		/// <summary>
		/// Keeps the integration dataset from being disposed twice.
		/// </summary>
		private bool _disposed;

		#region Get

		/// <summary>
		/// Returns a list of staffs from the database.
		/// </summary>
		public IEnumerable<IDataRecord> GetStaffRecords(FilterRow filterRow)
		{
			// Get the staffs to export.
			Expression entity = Entities.Staff
				.DropAllBut(Fields.StaffKey, new FieldReference("staff_id"), Fields.Description, Fields.LastName, Fields.FirstName, Fields.ContactKey)
				.LeftJoin(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PrimaryContactEmailTypeKey).Rename(Fields.PrimaryContactEmailTypeKey, Fields.ContactEmailTypeKey)
					.LeftJoin(Entities.ContactEmail.DropAllBut(Fields.ContactKey, Fields.ContactEmailTypeKey, Fields.Email), Fields.ContactKey, Fields.ContactEmailTypeKey)
					.Drop(Fields.ContactEmailTypeKey)
					, Fields.ContactKey)
				.Drop(Fields.ContactKey);

			// The query keeps staff_id, description, last and first name and left joins the
			// contact on its key, and that contact's email on the contact key and primary email
			// type, so staff without a contact or email still appear; the helper keys are dropped
			// again. A filter row limits the result to staff keys in the filter's results.
			if (filterRow != null)
			{
				Expression filterResults = DataService.FilterToExpression(filterRow);
				entity = entity.Restrict(Fields.StaffKey.In(filterResults));
			}
			
			// Each yield returns the same reader moved to the next row, so callers must read the
			// values before asking for the next record; the table and reader are disposed when
			// enumeration ends or the enumerator is disposed.
			using (var table = DataService.QueryTable(entity))
			using (var reader = table.CreateDataReader())
			{
				while (reader.Read())
					yield return reader;
			}
		}

		#endregion

		#region On Events

		/// <summary>
		/// Only the first disposing call releases the dataset; the base class is called every time.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !_disposed)
			{
				_inxnDataSet.Dispose();

				_disposed = true;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Empties the integration dataset so the next export does not carry earlier staff rows.
		/// </summary>
		protected override void ClearCache()
		{
			_inxnDataSet.Clear();
			base.ClearCache();
		}
        #endregion

        #region Export Integration Data

        /// <summary>
        /// The header is filled before any staff row because CreateIntegrationStaff parents rows
        /// under IntegrationData[0]. A cancel during the loop returns before WriteIntegrationData,
        /// so nothing is written for that run.
        /// </summary>
        protected override void ExportIntegrationData()
	    {
			if (KeysForIntegrationExport.Count == 0) return;

			if (CancellationPending) return;

          FillIntegrationHeader(_inxnDataSet);
		    foreach (var key in KeysForIntegrationExport)
		    {
					if (CancellationPending) return;

					CreateIntegrationStaff(key, _inxnDataSet);
		    }

		    WriteIntegrationData(_inxnDataSet, "Staff");
	    }

		#endregion

		#region Export To File Cabinet

		/// <summary>
		/// Returns false when the key is not in the cached Staff rows; the drawer is identified by
		/// staff_id and carries the SSN and, when a contact exists, its primary email.
		/// </summary>
		protected override bool ExportToFileCabinet(int key, ExportDestination destination)
		{
			var row = FindRowByKey("Staff", "staff_KEY", key);
			if (row == null) return false;

			var ssn = row["social_security_number"] as string;

			var email = row.IsNull("contact_KEY") ? null : TableModules.Contact.GetPrimaryEmailAddress(ServiceManager.CurrentDataService, (int)row["contact_KEY"]);

			CreateFileCabinetDrawer(row["staff_id"].ToString(),  GetFileCabinetDrawerName(row), ssn, email, destination.Path, destination.CreatApplicationFolder);
			return true;
		}

		/// <summary>
		/// With last name A, first name B and middle name C the result is "A, B C"; both last and
		/// first must be present, otherwise the description and then staff_id are used. DBNull
		/// turns into an empty string, so null columns count as missing.
		/// </summary>
		private static string GetFileCabinetDrawerName(DataRow row)
		{
			var lastName = row["last_name"].ToString();
			var firstName = row["first_name"].ToString();
			var middleName = row["middle_name"].ToString();

			if (!string.IsNullOrEmpty(lastName) && !string.IsNullOrEmpty(firstName))
			{
				var name = lastName + ", " + firstName;
				if (!string.IsNullOrEmpty(middleName)) name += " " + middleName;

				return name;
			}

			var description = row["description"].ToString();
			if (!string.IsNullOrEmpty(description))
			{
				return description;
			}

			return row["staff_id"].ToString();
		}

		#endregion

		#region Create Integration Tables

		/// <summary>
		/// Shared by all exports of this service; ClearCache empties it and Dispose releases it.
		/// </summary>
		private readonly IntegrationStaff _inxnDataSet = new IntegrationStaff();

		/// <summary>
		/// A key with no staff row is skipped silently. Dates are copied only when not null, and
		/// the row is parented to IntegrationData[0], so the header must exist first. A contact is
		/// added only when contact_KEY is set and the contact row is found; it is parented to the
		/// staff row before its related rows are added.
		/// </summary>
		private void CreateIntegrationStaff(int key, IntegrationStaff inxnDS)
		{
			if (inxnDS == null) throw new ArgumentNullException("inxnDS");

			var table = DataService.GetByKey("Staff", null, "staff_KEY", key).Tables["Staff"];
			if (table.Rows.Count == 0)
				return;

			var staffRow = table.Rows[0];

			var ir = inxnDS.Staff.NewStaffRow();

			ir.StaffId = staffRow["staff_id"].ToString();
			ir.Description = staffRow["description"].ToString();
			ir.FirstName = staffRow["first_name"].ToString();
			ir.MiddleName = staffRow["middle_name"].ToString();
			ir.LastName = staffRow["last_name"].ToString();
			ir.SocialSecurityNumber = staffRow["social_security_number"].ToString();
			ir.UserName = staffRow["user_name"].ToString();
			ir.CertificationNumber = staffRow["certification_number"].ToString();
			ir.Comments = staffRow["comments"].ToString();
			// A null or undefined staff level falls back to the Webstaff description.
			ir.StaffStatus = GetStaffStatusDescription(staffRow["staff_level_KEY"]);

			if (!staffRow.IsNull("date_certified")) ir.DateCertified = (DateTime)staffRow["date_certified"];
			if (!staffRow.IsNull("date_education_met")) ir.DateEducationMet = (DateTime)staffRow["date_education_met"];
			if (!staffRow.IsNull("date_exam_passed")) ir.DateExamPassed = (DateTime)staffRow["date_exam_passed"];
			if (!staffRow.IsNull("date_experience_met")) ir.DateExperienceMet = (DateTime)staffRow["date_experience_met"];
			if (!staffRow.IsNull("date_hired")) ir.DateHired = (DateTime)staffRow["date_hired"];
			if (!staffRow.IsNull("date_left")) ir.DateLeft = (DateTime)staffRow["date_left"];

			ir.SetParentRow(inxnDS.IntegrationData[0]);
			inxnDS.Staff.AddStaffRow(ir);
			
			//Contact data
			if (staffRow.IsNull("contact_KEY"))
				return;

			var contactTable = DataService.Get("Contact", null, NameValuePair.Build("contact_KEY", (int)staffRow["contact_KEY"])).Tables["Contact"];
			if (contactTable.Rows.Count > 0)
			{
				var contactRow = contactTable.Rows[0];

				var icr = _inxnDataSet.Contact.NewContactRow();
				FillContactValues(icr, contactRow);

				icr.SetParentRow(ir);

				inxnDS.Contact.AddContactRow(icr);
				AddRelatedContactRows(icr, contactRow["contact_KEY"], inxnDS);
			}
		}

		/// <summary>
		/// Copies text columns; the four type keys become descriptions, or empty strings when null
		/// or undefined.
		/// </summary>
		private static void FillContactValues(IntegrationStaff.ContactRow icr, DataRow cr)
		{
			icr.Name = cr["name"].ToString();
		icr.Title = cr["title"].ToString();
			icr.Salutation = cr["salutation"].ToString();
			icr.FileAs = cr["file_as"].ToString();
			icr.Company = cr["company"].ToString();
			icr.Url = cr["url"].ToString();

			icr.MailingAddressType = GetAddressDescription(cr["mailing__contact_address_type_KEY"]);
			icr.PrimaryAddressType = GetAddressDescription(cr["primary__contact_address_type_KEY"]);
			icr.PrimaryEmailType = GetEmailDescription(cr["primary__contact_email_type_KEY"]);
			icr.PrimaryPhoneType = GetPhoneDescription(cr["primary__contact_phone_type_KEY"]);
		}

		/// <summary>
		/// Each of the three related tables may come back null and is then skipped; every added row
		/// is parented to the contact row ic.
		/// </summary>
		private void AddRelatedContactRows(IntegrationStaff.ContactRow ic, object contactKey, IntegrationStaff inxnDS)
		{
			//Addresses
			var addressTable = GetByForeignKey("Contact_Address", ContactAddressEntity.ContactKey, contactKey);
			if (addressTable != null)
			{
				foreach (DataRow addr in addressTable.Rows)
				{
					inxnDS.ContactAddress.AddContactAddressRow(GetAddressDescription(addr[ContactAddressEntity.ContactAddressTypeKey]),
															   addr[ContactAddressEntity.Address1].ToString(),
															   addr[ContactAddressEntity.Address2].ToString(),
															   addr[ContactAddressEntity.City].ToString(),
															   addr[ContactAddressEntity.StateAbbreviation].ToString(),
															   addr[ContactAddressEntity.PostalCode].ToString(),
															   addr[ContactAddressEntity.County].ToString(),
															   addr[ContactAddressEntity.Country].ToString(),
															   ic);
				}
			}

			//Phones
			var phoneTable = GetByForeignKey("Contact_Phone", ContactPhoneEntity.ContactKey, contactKey);
			if (phoneTable != null)
			{
				foreach (DataRow phone in phoneTable.Rows)
				{
					inxnDS.ContactPhone.AddContactPhoneRow(GetPhoneDescription(phone[ContactPhoneEntity.ContactPhoneTypeKey]),
														   phone[ContactPhoneEntity.Phone].ToString(),
														   phone[ContactPhoneEntity.Extension].ToString(),
														   ic);
				}
			}

			//Emails
			var emailTable = GetByForeignKey("Contact_Email", ContactEmailEntity.ContactKey, contactKey);
			if (emailTable != null)
			{
				foreach (DataRow email in emailTable.Rows)
				{
					inxnDS.ContactEmail.AddContactEmailRow(GetEmailDescription(email[ContactEmailEntity.ContactEmailTypeKey]),
														   email[ContactEmailEntity.Email].ToString(),
														   ic);
				}
			}
		}

		#endregion

		#region Lookups
		/// <summary>
		/// A null reference throws, while DBNull or an int not defined in StaffStatus both give the
		/// Webstaff description; the cast expects a boxed int, so any other type throws
		/// InvalidCastException.
		/// </summary>
		private static string GetStaffStatusDescription(object staffStatusKey)
		{
			if (staffStatusKey == null) throw new ArgumentNullException("staffStatusKey");

			if (staffStatusKey.Equals(DBNull.Value))
				return EnumCache.GetTranslatedEnumDescription(StaffStatus.Webstaff);

			var key = (int)staffStatusKey;
			if (!Enum.IsDefined(typeof(StaffStatus), key))
				return EnumCache.GetTranslatedEnumDescription(StaffStatus.Webstaff);

			return EnumCache.GetTranslatedEnumDescription((StaffStatus)key);
		}

		/// <summary>
		/// Same pattern as the staff status lookup, but an empty string is the fallback.
		/// </summary>
		private static string GetPhoneDescription(object phoneKey)
		{
			if (phoneKey == null) throw new ArgumentNullException("phoneKey");

			if (phoneKey.Equals(DBNull.Value))
				return string.Empty;

			var key = (int)phoneKey;
			if (!Enum.IsDefined(typeof(ContactPhoneType), key))
				return string.Empty;

			return EnumCache.GetTranslatedEnumDescription((ContactPhoneType)key);
		}

		/// <summary>
		/// Empty string for DBNull or an undefined address type.
		/// </summary>
		private static string GetAddressDescription(object addressKey)
		{
			if (addressKey == null) throw new ArgumentNullException("addressKey");

			if (addressKey.Equals(DBNull.Value))
				return string.Empty;

			var key = (int)addressKey;
			if (!Enum.IsDefined(typeof(ContactAddressType), key))
				return string.Empty;

			return EnumCache.GetTranslatedEnumDescription((ContactAddressType)key);
		}

		/// <summary>
		/// Empty string for DBNull or an undefined email type.
		/// </summary>
		private static string GetEmailDescription(object emailKey)
		{
			if (emailKey == null) throw new ArgumentNullException("emailKey");

			if (emailKey.Equals(DBNull.Value))
				return string.Empty;

			var key = (int)emailKey;
			if (!Enum.IsDefined(typeof(ContactEmailType), key))
				return string.Empty;

			return EnumCache.GetTranslatedEnumDescription((ContactEmailType)key);
		}

		#endregion
	}
}
