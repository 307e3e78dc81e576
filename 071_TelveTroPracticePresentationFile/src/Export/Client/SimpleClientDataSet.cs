/*
 * Holds the client rows of an export in two linked tables. IntegrationData holds header rows, and
 * each SimpleClient row points at a header through the hidden int IntegrationData_Id. The nested
 * relation makes XML written from the set place each SimpleClient element inside the
 * IntegrationData element it points at, and the Hidden mapping keeps the key itself out of that
 * XML. Each table overrides GetRowType and NewRowFromBuilder so NewRow hands back the typed row
 * classes, whose properties read and write cells by column name.
 */
using System;
using System.Data;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
	/// <summary>
	/// Typed DataSet of the SimpleClient integration file: one IntegrationData header row (ApplicationID, UserID,
	/// DateTime) holding the SimpleClient rows nested in it. Phone and address columns are named by the contact
	/// phone/address type (e.g. BusinessPhoneNumber, HomeAddress1); the export fills those present by name.
	/// </summary>
	public class SimpleClientDataSet : DataSet
	{
		/// <summary>
		/// Prefixes for the phone and address column names. Each phone type gets Number and
		/// Extension columns (4 × 2 = 8), and each address type gets one column per part (3 × 7 =
		/// 21); for example Home + PostalCode gives HomePostalCode.
		/// </summary>
		private static readonly string[] PhoneTypes = { "Business", "Home", "Fax", "Mobile" };
		private static readonly string[] AddressTypes = { "Business", "Home", "Other" };
		private static readonly string[] AddressParts = { "Address1", "Address2", "City", "StateAbbreviation", "PostalCode", "County", "Country" };

		public SimpleClientDataSet()
		{
			DataSetName = "SimpleClientDataSet";
			IntegrationData = new IntegrationDataDataTable();
			SimpleClient = new SimpleClientDataTable();
			Tables.Add(IntegrationData);
			Tables.Add(SimpleClient);
			// The relation also adds a unique key on the header's IntegrationData_Id and a foreign
			// key on the client's, so a client row whose key matches no header row is refused when
			// it is added.
			Relations.Add(new DataRelation("IntegrationData_SimpleClient", IntegrationData.Columns["IntegrationData_Id"],
				SimpleClient.Columns["IntegrationData_Id"]) { Nested = true });
		}

		public IntegrationDataDataTable IntegrationData { get; private set; }

		public SimpleClientDataTable SimpleClient { get; private set; }

		/// <summary>
		/// Hidden columns are int and are written neither as element nor as attribute. Only the
		/// header side auto-increments, starting at 0 and stepping by 1, so the first header row
		/// gets 0 and the second gets 1.
		/// </summary>
		private static DataColumn Hidden(string name, bool autoIncrement)
		{
			return new DataColumn(name, typeof(int)) { ColumnMapping = MappingType.Hidden, AutoIncrement = autoIncrement };
		}

		public class IntegrationDataDataTable : DataTable
		{
			public IntegrationDataDataTable() : base("IntegrationData")
			{
				Columns.Add("ApplicationID", typeof(string));
				Columns.Add("UserID", typeof(string));
				Columns.Add("DateTime", typeof(DateTime));
				Columns.Add(Hidden("IntegrationData_Id", true));
			}

			/// <summary>
			/// Casts the row at that position; an index outside Rows throws from Rows itself.
			/// </summary>
			public IntegrationDataRow this[int index] { get { return (IntegrationDataRow)Rows[index]; } }

			protected override Type GetRowType() { return typeof(IntegrationDataRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IntegrationDataRow(builder); }
		}

		public class IntegrationDataRow : DataRow
		{
			internal IntegrationDataRow(DataRowBuilder builder) : base(builder) { }
		}

		public class SimpleClientDataTable : DataTable
		{
			public SimpleClientDataTable() : base("SimpleClient")
			{
				// Twenty-five plain text columns; the order here is the table's column order and
				// so the element order of each row written out.
				foreach (string name in new[] { "ClientID", "Description", "TIN", "Class", "Status", "IndividualFirstName",
					"IndividualLastName", "SpouseFirstName", "SpouseLastName", "Name1", "Name2", "BillingInstructions", "Comments",
					"Name", "Title", "Company", "Salutation", "FileAs", "Url", "PrimaryAddressType", "PrimaryEmailType",
					"PrimaryPhoneNumberType", "Email", "Email2", "Email3" })
				{
					Columns.Add(name, typeof(string));
				}
				Columns.Add("DaysToDueDate", typeof(int));
				foreach (string name in new[] { "FYE", "DateOpened", "DateLeft", "IndividualDateOfBirth", "SpouseDateOfBirth" })
				{
					Columns.Add(name, typeof(DateTime));
				}
				foreach (string type in PhoneTypes)
				{
					Columns.Add(type + "PhoneNumber", typeof(string));
					Columns.Add(type + "PhoneExtension", typeof(string));
				}
				foreach (string type in AddressTypes)
				{
					foreach (string part in AddressParts)
					{
						Columns.Add(type + part, typeof(string));
					}
				}
				// Not auto-incremented: a client row takes the key of the header row it belongs
				// to.
				Columns.Add(Hidden("IntegrationData_Id", false));
			}

			/// <summary>
			/// Returns a detached row, which joins the table only through AddSimpleClientRow.
			/// </summary>
			public SimpleClientRow NewSimpleClientRow() { return (SimpleClientRow)NewRow(); }

			public void AddSimpleClientRow(SimpleClientRow row) { Rows.Add(row); }

			protected override Type GetRowType() { return typeof(SimpleClientRow); }

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SimpleClientRow(builder); }
		}

		public class SimpleClientRow : DataRow
		{
			internal SimpleClientRow(DataRowBuilder builder) : base(builder) { }

			/// <summary>
			/// Text columns read a DBNull cell as null.
			/// </summary>
			private string Text(string column) { return IsNull(column) ? null : (string)this[column]; }

			/// <summary>
			/// The date getters and DaysToDueDate cast the cell directly, so read them only after
			/// the cell has a value; a DBNull cell makes the cast throw InvalidCastException.
			/// </summary>
			private DateTime Date(string column) { return (DateTime)this[column]; }

			public string ClientID { get { return Text("ClientID"); } set { this["ClientID"] = value; } }
			public string Description { get { return Text("Description"); } set { this["Description"] = value; } }
			public string TIN { get { return Text("TIN"); } set { this["TIN"] = value; } }
			public string Class { get { return Text("Class"); } set { this["Class"] = value; } }
			public string Status { get { return Text("Status"); } set { this["Status"] = value; } }
			public string IndividualFirstName { get { return Text("IndividualFirstName"); } set { this["IndividualFirstName"] = value; } }
			public string IndividualLastName { get { return Text("IndividualLastName"); } set { this["IndividualLastName"] = value; } }
			public string SpouseFirstName { get { return Text("SpouseFirstName"); } set { this["SpouseFirstName"] = value; } }
			public string SpouseLastName { get { return Text("SpouseLastName"); } set { this["SpouseLastName"] = value; } }
			public string Name1 { get { return Text("Name1"); } set { this["Name1"] = value; } }
			public string Name2 { get { return Text("Name2"); } set { this["Name2"] = value; } }
			public string BillingInstructions { get { return Text("BillingInstructions"); } set { this["BillingInstructions"] = value; } }
			public string Comments { get { return Text("Comments"); } set { this["Comments"] = value; } }
			public string Name { get { return Text("Name"); } set { this["Name"] = value; } }
			public string Title { get { return Text("Title"); } set { this["Title"] = value; } }
			public string Company { get { return Text("Company"); } set { this["Company"] = value; } }
			public string Salutation { get { return Text("Salutation"); } set { this["Salutation"] = value; } }
			public string FileAs { get { return Text("FileAs"); } set { this["FileAs"] = value; } }
			public string Url { get { return Text("Url"); } set { this["Url"] = value; } }
			public string PrimaryAddressType { get { return Text("PrimaryAddressType"); } set { this["PrimaryAddressType"] = value; } }
			public string PrimaryEmailType { get { return Text("PrimaryEmailType"); } set { this["PrimaryEmailType"] = value; } }
			public string PrimaryPhoneNumberType { get { return Text("PrimaryPhoneNumberType"); } set { this["PrimaryPhoneNumberType"] = value; } }
			public string Email { get { return Text("Email"); } set { this["Email"] = value; } }
			public string Email2 { get { return Text("Email2"); } set { this["Email2"] = value; } }
			public string Email3 { get { return Text("Email3"); } set { this["Email3"] = value; } }
			public int DaysToDueDate { get { return (int)this["DaysToDueDate"]; } set { this["DaysToDueDate"] = value; } }
			public DateTime FYE { get { return Date("FYE"); } set { this["FYE"] = value; } }
			public DateTime DateOpened { get { return Date("DateOpened"); } set { this["DateOpened"] = value; } }
			public DateTime DateLeft { get { return Date("DateLeft"); } set { this["DateLeft"] = value; } }
			public DateTime IndividualDateOfBirth { get { return Date("IndividualDateOfBirth"); } set { this["IndividualDateOfBirth"] = value; } }
			public DateTime SpouseDateOfBirth { get { return Date("SpouseDateOfBirth"); } set { this["SpouseDateOfBirth"] = value; } }
		}
	}
}
