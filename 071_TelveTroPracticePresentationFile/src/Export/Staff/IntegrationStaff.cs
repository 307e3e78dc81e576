/*
 * Builds the staff integration DataSet schema by hand: the constructor creates the six tables and
 * registers them before linking each parent to its children with nested relations, because a
 * relation needs both of its tables in the same DataSet. Each link runs over a hidden int id
 * column with the same name on both sides, auto-incremented in the parent and a plain copy in the
 * child, and the relation's constraints reject a child id that matches no parent row. Staff and
 * Contact rows come from typed NewXRow and AddXRow methods, while address, phone and email rows
 * are added from plain values plus their parent ContactRow, whose id is copied in. Hidden mapping
 * keeps these ids out of the XML elements, so the hierarchy shows only through nesting.
 */
using System;
using System.Data;

namespace TelveTro.Practice.Integration.Schema
{
	/// <summary>
	/// Typed DataSet of the Staff integration file: one IntegrationData header row (ApplicationID, UserID, DateTime)
	/// holding the Staff rows nested in it; each staff row holds its Contact, and each contact its ContactAddress,
	/// ContactPhone and ContactEmail rows. Address and phone columns are named as in the SimpleClient file.
	/// </summary>
	public class IntegrationStaff : DataSet
	{
		public IntegrationStaff()
		{
			DataSetName = "IntegrationStaff";
			IntegrationData = new IntegrationDataDataTable();
			Staff = new StaffDataTable();
			Contact = new ContactDataTable();
			ContactAddress = new ContactAddressDataTable();
			ContactPhone = new ContactPhoneDataTable();
			ContactEmail = new ContactEmailDataTable();
			Tables.AddRange(new DataTable[] { IntegrationData, Staff, Contact, ContactAddress, ContactPhone, ContactEmail });
			Nest(IntegrationData, "IntegrationData_Id", Staff);
			Nest(Staff, "Staff_Id", Contact);
			Nest(Contact, "Contact_Id", ContactAddress);
			Nest(Contact, "Contact_Id", ContactPhone);
			Nest(Contact, "Contact_Id", ContactEmail);
		}

		/// <summary>
		/// Each table property is set once in the constructor, and the private setters keep callers
		/// from replacing a table.
		/// </summary>
		public IntegrationDataDataTable IntegrationData { get; private set; }

		public StaffDataTable Staff { get; private set; }

		public ContactDataTable Contact { get; private set; }

		public ContactAddressDataTable ContactAddress { get; private set; }

		public ContactPhoneDataTable ContactPhone { get; private set; }

		public ContactEmailDataTable ContactEmail { get; private set; }

		private void Nest(DataTable parent, string idColumn, DataTable child)
		{
			// The relation name joins the parent and child table names with an underscore; for
			// example, Nest(Contact, "Contact_Id", ContactPhone) adds Contact_ContactPhone from
			// Contact.Contact_Id to ContactPhone.Contact_Id, and Nested places child elements
			// inside the parent's element in XML.
			Relations.Add(new DataRelation(parent.TableName + "_" + child.TableName, parent.Columns[idColumn], child.Columns[idColumn]) { Nested = true });
		}

		private static DataColumn Hidden(string name, bool autoIncrement)
		{
			// An int id column with Hidden mapping; autoIncrement is true for a table's own id
			// (default seed 0 and step 1, so the first row gets 0) and false for a copy of the
			// parent's id.
			return new DataColumn(name, typeof(int)) { ColumnMapping = MappingType.Hidden, AutoIncrement = autoIncrement };
		}

		private static void AddTextColumns(DataTable table, params string[] names)
		{
			foreach (string name in names)
			{
				// Columns are added in the order given, which is the order in which positional
				// Rows.Add expects its values.
				table.Columns.Add(name, typeof(string));
			}
		}

		private static string Text(DataRow row, string column)
		{
			// An unset text cell reads as null instead of failing the string cast on DBNull.
			return row.IsNull(column) ? null : (string)row[column];
		}

		public class IntegrationDataDataTable : DataTable
		{
			public IntegrationDataDataTable() : base("IntegrationData")
			{
				AddTextColumns(this, "ApplicationID", "UserID");
				Columns.Add("DateTime", typeof(DateTime));
				Columns.Add(Hidden("IntegrationData_Id", true));
			}

			/// <summary>
			/// The cast holds because NewRowFromBuilder below builds every row of this table as an
			/// IntegrationDataRow.
			/// </summary>
			public IntegrationDataRow this[int index] { get { return (IntegrationDataRow)Rows[index]; } }

			/// <summary>
			/// GetRowType and NewRowFromBuilder together make NewRow return the typed row class.
			/// </summary>
			protected override Type GetRowType() { return typeof(IntegrationDataRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IntegrationDataRow(builder); }
		}

		public class IntegrationDataRow : DataRow
		{
			internal IntegrationDataRow(DataRowBuilder builder) : base(builder) { }
		}

		public class StaffDataTable : DataTable
		{
			public StaffDataTable() : base("Staff")
			{
				AddTextColumns(this, "StaffId", "Description", "FirstName", "MiddleName", "LastName", "SocialSecurityNumber",
					"UserName", "CertificationNumber", "Comments", "StaffStatus");
				foreach (string name in new[] { "DateCertified", "DateEducationMet", "DateExamPassed", "DateExperienceMet", "DateHired", "DateLeft" })
				{
					Columns.Add(name, typeof(DateTime));
				}
				// Staff_Id is this table's own key for its Contact rows; IntegrationData_Id links
				// a row to the header row, but AddStaffRow does not set it, so it must be written
				// through the row indexer or the row has no parent.
				Columns.Add(Hidden("Staff_Id", true));
				Columns.Add(Hidden("IntegrationData_Id", false));
			}

			/// <summary>
			/// NewStaffRow only creates the row, with its Staff_Id already assigned; the row joins
			/// the table only through AddStaffRow.
			/// </summary>
			public StaffRow NewStaffRow() { return (StaffRow)NewRow(); }

			public void AddStaffRow(StaffRow row) { Rows.Add(row); }

			protected override Type GetRowType() { return typeof(StaffRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new StaffRow(builder); }
		}

		public class StaffRow : DataRow
		{
			internal StaffRow(DataRowBuilder builder) : base(builder) { }

			public string StaffId { get { return Text(this, "StaffId"); } set { this["StaffId"] = value; } }
			public string Description { get { return Text(this, "Description"); } set { this["Description"] = value; } }
			public string FirstName { get { return Text(this, "FirstName"); } set { this["FirstName"] = value; } }
			public string MiddleName { get { return Text(this, "MiddleName"); } set { this["MiddleName"] = value; } }
			public string LastName { get { return Text(this, "LastName"); } set { this["LastName"] = value; } }
			public string SocialSecurityNumber { get { return Text(this, "SocialSecurityNumber"); } set { this["SocialSecurityNumber"] = value; } }
			public string UserName { get { return Text(this, "UserName"); } set { this["UserName"] = value; } }
			public string CertificationNumber { get { return Text(this, "CertificationNumber"); } set { this["CertificationNumber"] = value; } }
			public string Comments { get { return Text(this, "Comments"); } set { this["Comments"] = value; } }
			public string StaffStatus { get { return Text(this, "StaffStatus"); } set { this["StaffStatus"] = value; } }
			/// <summary>
			/// Date cells have no null handling, so reading a date property before it is set throws
			/// InvalidCastException because the cell holds DBNull.
			/// </summary>
			public DateTime DateCertified { get { return (DateTime)this["DateCertified"]; } set { this["DateCertified"] = value; } }
			public DateTime DateEducationMet { get { return (DateTime)this["DateEducationMet"]; } set { this["DateEducationMet"] = value; } }
			public DateTime DateExamPassed { get { return (DateTime)this["DateExamPassed"]; } set { this["DateExamPassed"] = value; } }
			public DateTime DateExperienceMet { get { return (DateTime)this["DateExperienceMet"]; } set { this["DateExperienceMet"] = value; } }
			public DateTime DateHired { get { return (DateTime)this["DateHired"]; } set { this["DateHired"] = value; } }
			public DateTime DateLeft { get { return (DateTime)this["DateLeft"]; } set { this["DateLeft"] = value; } }
		}

		public class ContactDataTable : DataTable
		{
			public ContactDataTable() : base("Contact")
			{
				AddTextColumns(this, "Name", "Title", "Salutation", "FileAs", "Company", "Url", "MailingAddressType",
					"PrimaryAddressType", "PrimaryEmailType", "PrimaryPhoneType");
				Columns.Add(Hidden("Contact_Id", true));
				// As with Staff, the Staff_Id parent link has no typed setter, and AddContactRow
				// leaves it unchanged.
				Columns.Add(Hidden("Staff_Id", false));
			}

			public ContactRow NewContactRow() { return (ContactRow)NewRow(); }

			public void AddContactRow(ContactRow row) { Rows.Add(row); }

			protected override Type GetRowType() { return typeof(ContactRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ContactRow(builder); }
		}

		public class ContactRow : DataRow
		{
			internal ContactRow(DataRowBuilder builder) : base(builder) { }

			public string Name { get { return Text(this, "Name"); } set { this["Name"] = value; } }
			public string Title { get { return Text(this, "Title"); } set { this["Title"] = value; } }
			public string Salutation { get { return Text(this, "Salutation"); } set { this["Salutation"] = value; } }
			public string FileAs { get { return Text(this, "FileAs"); } set { this["FileAs"] = value; } }
			public string Company { get { return Text(this, "Company"); } set { this["Company"] = value; } }
			public string Url { get { return Text(this, "Url"); } set { this["Url"] = value; } }
			public string MailingAddressType { get { return Text(this, "MailingAddressType"); } set { this["MailingAddressType"] = value; } }
			public string PrimaryAddressType { get { return Text(this, "PrimaryAddressType"); } set { this["PrimaryAddressType"] = value; } }
			public string PrimaryEmailType { get { return Text(this, "PrimaryEmailType"); } set { this["PrimaryEmailType"] = value; } }
			public string PrimaryPhoneType { get { return Text(this, "PrimaryPhoneType"); } set { this["PrimaryPhoneType"] = value; } }
		}

		public class ContactAddressDataTable : DataTable
		{
			public ContactAddressDataTable() : base("ContactAddress")
			{
				AddTextColumns(this, "AddressType", "Address1", "Address2", "City", "StateAbbreviation", "PostalCode", "County", "Country");
				Columns.Add(Hidden("Contact_Id", false));
			}

			public DataRow AddContactAddressRow(string addressType, string address1, string address2, string city, string stateAbbreviation,
				string postalCode, string county, string country, ContactRow parentContactRow)
			{
				// Values go in by position and column order: eight texts, then the parent's
				// Contact_Id. The parent contact must already be in the Contact table, or the
				// relation's foreign key constraint rejects the row.
				return Rows.Add(addressType, address1, address2, city, stateAbbreviation, postalCode, county, country, parentContactRow["Contact_Id"]);
			}
		}

		public class ContactPhoneDataTable : DataTable
		{
			public ContactPhoneDataTable() : base("ContactPhone")
			{
				AddTextColumns(this, "PhoneType", "PhoneNumber", "PhoneExtension");
				Columns.Add(Hidden("Contact_Id", false));
			}

			public DataRow AddContactPhoneRow(string phoneType, string phoneNumber, string phoneExtension, ContactRow parentContactRow)
			{
				// Same positional pattern: three texts, then the parent's Contact_Id.
				return Rows.Add(phoneType, phoneNumber, phoneExtension, parentContactRow["Contact_Id"]);
			}
		}

		public class ContactEmailDataTable : DataTable
		{
			public ContactEmailDataTable() : base("ContactEmail")
			{
				AddTextColumns(this, "EmailType", "Email");
				Columns.Add(Hidden("Contact_Id", false));
			}

			public DataRow AddContactEmailRow(string emailType, string email, ContactRow parentContactRow)
			{
				// Two texts, then the parent's Contact_Id; the same rule about the parent row
				// applies.
				return Rows.Add(emailType, email, parentContactRow["Contact_Id"]);
			}
		}
	}
}
