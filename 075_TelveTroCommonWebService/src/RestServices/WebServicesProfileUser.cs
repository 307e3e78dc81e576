/*
 * Turns a web services user-profile XML document into profile user objects, each with the
 * applications listed under it. ItemListFromXml parses the XML into a DataSet, FillSchema passes
 * each table's column list to SimpleXmlParser.FillSchema, and ItemListFromDataSet walks from the
 * single Users row to the User rows that share its Users_Id. Each User row then looks up its
 * Applications row by User_Id and lets WebServicesApplication build the application list.
 * Applications are attached only when the document produced an Applications table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JetBrains.Annotations;

namespace TelveTro.Common.WebService.RestServices
{
	/// <summary>
	/// User profile information.
	/// </summary>
	public class WebServicesProfileUser
	{
		/// <summary>
		/// Users_Id links each User row to its Users row, and User_Id links an Applications row to
		/// its User row; the Select filters below depend on these exact names.
		/// </summary>
		public static class Schema
		{
			public static class Users
			{
				/// <summary>
				/// A new array is built on each read, so callers cannot alter the list passed to
				/// SimpleXmlParser.FillSchema.
				/// </summary>
				internal static string[] Columns
				{
					get
					{
						return new[]
						{
							Column.UsersId
						};
					}
				}

				public static string TableName = "Users";

				internal static class Column
				{
					internal static string UsersId = "Users_Id";
				}
			}

			internal class User
			{
				internal static string TableName { get { return "User"; } }

				internal static string[] Columns
				{
					get
					{
						return new[]
						{
							Column.UserId,
							Column.UsersId,
							Column.EmsUserId,
							Column.Login,
							Column.BeginDate,
							Column.EndDate,
							Column.Email,
							Column.FirmId,
							Column.FirstName,
							Column.LastName,
							Column.UpdateDate,
							Column.RegistrationSentDate,
							Column.RegistrationDate
						};
					}
				}

				internal static class Column
				{
					public static string UserId = "User_Id";
					public static string UsersId = "Users_Id";
					/// <summary>
					/// The EMS user id comes from the "id" element; User_Id is only the row link
					/// used to find applications.
					/// </summary>
					public static string EmsUserId = "id";
					public static string Login = "Login";
					public static string BeginDate = "BeginDate";
					public static string EndDate = "EndDate";
					public static string Email = "Email";
					public static string FirmId = "FirmId";
					public static string FirstName = "FirstName";
					public static string LastName = "LastName";
					public static string UpdateDate = "UpdateDate";
					public static string RegistrationSentDate = "RegistrationSentDate";
					public static string RegistrationDate = "RegistrationDate";
				}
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
		/// The backing list is returned directly, so adding to it changes this user; it starts
		/// empty and stays empty when no applications are found.
		/// </summary>
		public ICollection<WebServicesApplication> Applications
		{
			get
			{
				return _applications;
			}
		}

		/// <summary>
		/// Fill in the data users schema.
		/// </summary>
		/// <param name="dataSet">The non-null data set.</param>
		public static void FillSchema(DataSet dataSet)
		{
			SimpleXmlParser.FillSchema(dataSet, Schema.Users.TableName, Schema.Users.Columns);
			SimpleXmlParser.FillSchema(dataSet, Schema.User.TableName, Schema.User.Columns);
			// The Applications schema is filled only when that table already exists; without it,
			// UserFromDataRow returns users with no applications.
			if (dataSet.Tables[WebServicesApplication.Schema.Applications.TableName] != null)
			{
				WebServicesApplication.FillSchema(dataSet);
			}
		}

		/// <summary>
		/// Get a profile users from XML.
		/// </summary>
		/// <param name="xml">The non-null XML string.</param>
		/// <returns>A non-null list.</returns>
		public static ICollection<WebServicesProfileUser> ItemListFromXml(string xml)
		{
			var dataSet = new SimpleXmlParser().DataSetFromXml(xml); //get the data set using .Net ONLY, don't rely on "rest service" base class here
			// This must run before ItemListFromDataSet, which looks up the Users and User tables
			// by name.
			FillSchema(dataSet);
			return ItemListFromDataSet(dataSet);
		}

		/// <summary>
		/// Get a list of profile users from a data set.
		/// </summary>
		/// <param name="dataSet">The data set.</param>
		/// <returns>A non-null list.</returns>
		public static ICollection<WebServicesProfileUser> ItemListFromDataSet([NotNull] DataSet dataSet)
		{
			var usersTable = dataSet.Tables[Schema.Users.TableName];
			if (usersTable == null)
			{
				throw new ArgumentNullException("dataSet.Tables[" + Schema.Users.TableName + "]");
			}
			// At most one Users row is accepted: two or more throw ArgumentException, and zero
			// rows give an empty list instead of an error.
			if (usersTable.Rows.Count > 1)
			{
				throw new ArgumentException("Users table has too many records.");
			}
			if (usersTable.Rows.Count == 0)
			{
				return new List<WebServicesProfileUser>();
			}
			return ItemListFromUsersRow(usersTable.Rows[0]);
		}

		/// <summary>
		/// Get a list of profile users from a "users" data row.
		/// </summary>
		/// <param name="usersRow">The data row.</param>
		/// <returns>A non-null list.</returns>
		public static ICollection<WebServicesProfileUser> ItemListFromUsersRow(DataRow usersRow)
		{
			var usersList = new List<WebServicesProfileUser>();
			var userTable = usersRow.Table.DataSet.Tables[Schema.User.TableName];
			// The cast needs an int in Users_Id; a string or DBNull value throws
			// InvalidCastException.
			var usersId = (int) usersRow[Schema.Users.Column.UsersId];
			// For a Users_Id of 0 the filter is "Users_Id = 0", which returns every User row under
			// that Users row.
			var userRows = userTable.Select(Schema.Users.Column.UsersId + " = " + usersId);
			foreach (var userRow in userRows)
			{
				usersList.Add(UserFromDataRow(userRow));
			}
			return usersList;
		}

		/// <summary>
		/// Get a profile user from a data row.
		/// </summary>
		/// <param name="row">The non-null data row</param>
		/// <returns>A non-null user</returns>
		private static WebServicesProfileUser UserFromDataRow(DataRow row)
		{
			var user = new WebServicesProfileUser();
			// Numeric fields are read as strings and converted; "0" is the fallback handed to
			// Coalesce, and a non-numeric string makes Convert.ToInt32 throw FormatException.
			user.EmsUserId = Convert.ToInt32((string) DataSetTools.Coalesce(row[Schema.User.Column.EmsUserId], "0"));
			user.FirmId = Convert.ToInt32((string) DataSetTools.Coalesce(row[Schema.User.Column.FirmId], "0"));
			user.FirstName = (string) DataSetTools.Coalesce(row[Schema.User.Column.FirstName], string.Empty);
			user.LastName = (string) DataSetTools.Coalesce(row[Schema.User.Column.LastName], string.Empty);
			user.Email = (string) DataSetTools.Coalesce(row[Schema.User.Column.Email], string.Empty);
			user.Login = (string) DataSetTools.Coalesce(row[Schema.User.Column.Login], string.Empty);
			user.BeginDate = (string) DataSetTools.Coalesce(row[Schema.User.Column.BeginDate], string.Empty);
			user.EndDate = (string) DataSetTools.Coalesce(row[Schema.User.Column.EndDate], string.Empty);
			user.UpdateDate = (string) DataSetTools.Coalesce(row[Schema.User.Column.UpdateDate], string.Empty);
			user.RegistrationSentDate = (string) DataSetTools.Coalesce(row[Schema.User.Column.RegistrationSentDate], string.Empty);
			user.RegistrationDate = (string) DataSetTools.Coalesce(row[Schema.User.Column.RegistrationDate], string.Empty);

			var applicationsTable = row.Table.DataSet.Tables[WebServicesApplication.Schema.Applications.TableName];
			if (applicationsTable == null)
			{
				return user;
			}
			// For a User_Id of 3 the filter is "User_Id = 3"; only the first matching Applications
			// row is used, and its items are copied into this user's list.
			var userId = (int) row[Schema.User.Column.UserId];
			var applicationRows = applicationsTable.Select(Schema.User.Column.UserId + " = " + userId);
			if (applicationRows.Length == 0)
			{
				return user;
			}
			foreach (var application in WebServicesApplication.ItemListFromApplicationsRow(applicationRows[0]))
			{
				user.Applications.Add(application);
			}
			return user;
		}

		/// <summary>
		/// Readonly keeps the same list for the object's lifetime, so the Applications property
		/// always returns this instance.
		/// </summary>
		private readonly ICollection<WebServicesApplication> _applications = new List<WebServicesApplication>();
	}
}
