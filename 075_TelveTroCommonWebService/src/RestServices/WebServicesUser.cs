using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	/// A User found in the web services.  The XML equivalent is:
	///	&lt;User&gt;
	///		&lt;id&gt;1&lt;/id&gt;
	///		&lt;Login&gt;admin&lt;/Login&gt;
	///		&lt;BeginDate&gt;2008-06-23 10:35:40.340&lt;/BeginDate&gt;
	///		&lt;EndDate&gt;9999-12-31 00:00:00.000&lt;/EndDate&gt;
	///		&lt;Email /&gt;
	///		&lt;FirmId&gt;4099&lt;/FirmId&gt;
	///		&lt;FirstName&gt;Admin&lt;/FirstName&gt;
	///		&lt;LastName&gt;User&lt;/LastName&gt;
	///		&lt;UpdateDate&gt;2008-06-23 10:35:40.340&lt;/UpdateDate&gt;
	///		&lt;RegistrationSentDate&gt;1900-01-01 00:00:00.000&lt;/RegistrationSentDate&gt;
	///		&lt;RegistrationDate&gt;1900-01-01 00:00:00.000&lt;/RegistrationDate&gt;
	///	&lt;/User&gt;
	/// </summary>
	public class WebServicesUser
	{
		#region Properties
		/// <summary>
		/// Element names for a single User as shown in the XML above; UsersCollectionTableName and
		/// UsersId name the wrapping collection and its key.
		/// </summary>
		public static class Schema
		{
			public static string TableName
			{
				get { return "User"; }
			}

			public static string Id
			{
				get { return "id"; }
			}

			public static string BeginDate
			{
				get { return "BeginDate"; }
			}

			public static string EndDate
			{
				get { return "EndDate"; }
			}

			public static string FirmId
			{
				get { return "FirmId"; }
			}

			public static string Email
			{
				get { return "Email"; }
			}

			public static string FirstName
			{
				get { return "FirstName"; }
			}

			public static string LastName
			{
				get { return "LastName"; }
			}

			public static string Login
			{
				get { return "Login"; }
			}

			public static string RegistrationDate
			{
				get { return "RegistrationDate"; }
			}

			public static string RegistrationSentDate
			{
				get { return "RegistrationSentDate"; }
			}

			public static string UpdateDate
			{
				get { return "UpdateDate"; }
			}

			/// <summary>
			/// The name of the collection table of WS users.
			/// </summary>
			public static string UsersCollectionTableName
			{
				get { return "Users"; }
			}

			/// <summary>
			/// The name of the id column in the users collection.
			/// </summary>
			public static string UsersId
			{
				get { return "Users_Id"; }
			}
		}

		public int FirmId { get; set; }
		public int EmsUserId { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
		public string Login { get; set; }
		public string RegistrationSentDate { get; set; }
		public string UpdateDate { get; set; }
		public string RegistrationDate { get; set; }
		public string BeginDate { get; set; }
		public string EndDate { get; set; }
		/// <summary>
		/// <c>True</c> if this is a net staff user, i.e., a user inside the firm.
		/// </summary>
		public bool IsNetStaff { get; set; }
		#endregion

		/// <summary>
		/// Get a data set containing the information from an XML string.
		/// </summary>
		/// <param name="xml">The XML containing user information.</param>
		/// <returns>A user data set.</returns>
		public static DataSet DataSetFromXml(string xml)
		{
			// Empty elements such as Email stay null here and become empty strings in
			// UserFromDataRow.
			var dataSet = new DataSet();
			var stringReader = new StringReader(xml);
			dataSet.ReadXml(stringReader);
			EnsureSchemaIsComplete(dataSet);
			return dataSet;
		}

		/// <summary>
		/// Assert that the data set contains an appropriately-formatted user table named "User."
		/// </summary>
		/// <param name="dataSet">The data set with the user table.</param>
		public static void EnsureSchemaIsComplete(DataSet dataSet)
		{
			// Ensures the User table and all its columns exist, so later lookups by column name do
			// not throw on sparse XML.
			var userTable = dataSet.Tables[Schema.TableName];
			if (userTable == null)
			{
				// ReadXml adds no User table when the XML holds no users, so one is created here
				// and the result is an empty list.
				dataSet.Tables.Add(Schema.TableName);
				userTable = dataSet.Tables[Schema.TableName];
			}
			// Each column is a string, so the (string) casts in UserFromDataRow hold.
			DataSetTools.InsertColumn(userTable, Schema.Id, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.BeginDate, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.Email, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.FirmId, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.FirstName, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.LastName, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.Login, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.RegistrationDate, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.RegistrationSentDate, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.EndDate, typeof (string), true, false, -1, null);
			DataSetTools.InsertColumn(userTable, Schema.UpdateDate, typeof (string), true, false, -1, null);
			// The id column is made the key so rows can be found by id; duplicate ids then fail
			// when the key is set.
			if (userTable.PrimaryKey == null)
			{
				var idColumn = userTable.Columns[Schema.Id];
				userTable.PrimaryKey = new[] {idColumn};
			}
		}

		/// <summary>
		/// Get a list of user, converted from a data set.
		/// </summary>
		/// <param name="dataSet">A data set in the correct schema.</param>
		/// <returns>A list of users.</returns>
		private static ICollection<WebServicesUser> UserListFromDataSet([NotNull] DataSet dataSet)
		{
			var userTable = dataSet.Tables[Schema.TableName];
			if (userTable == null)
			{
				// The table is always present after EnsureSchemaIsComplete, so this only fires for
				// data sets built elsewhere.
				throw new ArgumentNullException("dataSet.Tables[" + Schema.TableName + "]");
			}
			var userList = new List<WebServicesUser>();
			foreach (DataRow row in userTable.Rows)
			{
				var user = UserFromDataRow(row);
				userList.Add(user);
			}
			return userList;
		}


		/// <summary>
		/// Get a list of users from an XML.  <c>XML is not validated.</c>
		/// </summary>
		/// <param name="xml">XML containing user data.</param>
		/// <returns>A collection of users.</returns>
		public static ICollection<WebServicesUser> UserListFromXml(string xml)
		{
			return UserListFromDataSet(DataSetFromXml(xml));
		}

		/// <summary>
		/// Build a user from a (filled) data row.
		/// </summary>
		/// <param name="row">A filled user-type data row.</param>
		/// <returns>A user.</returns>
		public static WebServicesUser UserFromDataRow([NotNull] DataRow row)
		{
			var user = new WebServicesUser();
			// A missing id or FirmId becomes "0"; a non-numeric value throws from Convert.ToInt32.
			user.EmsUserId = Convert.ToInt32((string) DataSetTools.Coalesce(row[Schema.Id], "0"));
			user.FirmId = Convert.ToInt32((string) DataSetTools.Coalesce(row[Schema.FirmId], "0"));
			user.FirstName = (string) DataSetTools.Coalesce(row[Schema.FirstName], string.Empty);
			user.LastName = (string) DataSetTools.Coalesce(row[Schema.LastName], string.Empty);
			user.Email = (string) DataSetTools.Coalesce(row[Schema.Email], string.Empty);
			user.Login = (string) DataSetTools.Coalesce(row[Schema.Login], string.Empty);
			user.BeginDate = (string) DataSetTools.Coalesce(row[Schema.BeginDate], string.Empty);
			user.EndDate = (string) DataSetTools.Coalesce(row[Schema.EndDate], string.Empty);
			user.UpdateDate = (string) DataSetTools.Coalesce(row[Schema.UpdateDate], string.Empty);
			user.RegistrationSentDate = (string) DataSetTools.Coalesce(row[Schema.RegistrationSentDate], string.Empty);
			user.RegistrationDate = (string) DataSetTools.Coalesce(row[Schema.RegistrationDate], string.Empty);
			// Users read from XML are always marked as not net staff; the XML carries no such
			// field.
			user.IsNetStaff = false;
			return user;
		}
	}
}
