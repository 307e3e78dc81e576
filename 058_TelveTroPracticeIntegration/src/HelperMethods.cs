/*
 * Static helpers for importing integration data into Practice: they locate the integration data
 * folder, look up client keys, load default engagement templates, and turn an integration row's
 * TIN and description into an import row's name columns. SetClientNames drives that path through
 * IsEIN, the private ParseFullName and TruncateString. The rest work on DataSets: recursive row
 * removal, load bracketing that callers must pair, and string collection copying.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using TelveTro.Common.DataService;
using TelveTro.Common.WebService;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using TelveTro.Common.Controls;
using TelveTro.Common.Model;
using TelveTro.Common;
using TelveTro.Practice.Controls;

using System.Collections.Generic;
using System.Linq;
using System.Data;
namespace TelveTro.Practice.Integration
{
	internal class HelperMethods
	{
		private HelperMethods() {}

		internal static string IntegrationDataPath
		{
			get
			{
				// A blank or whitespace AppDataPath falls back to the executable's folder; either
				// way Data\Integration is appended, and the directory is not created here.
				string path = AppConfigFile.AppDataPath;

				if (path.Trim().Length == 0)
				{
					path = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
				}

				path = System.IO.Path.Combine(path, "Data\\Integration");

				return path;
			}
		}

		internal static int FindClientKey(ICommonDataService dataService, string clientId)
		{
            if (dataService == null) {
                throw new System.ArgumentNullException(nameof(dataService));
            }

			// Both an empty client ID and any non-int query result return 0, so callers read 0 as
			// no matching client.
			if (string.IsNullOrEmpty(clientId))
			{
				return 0;
			}

			Expression clientIdExpr;
			Expression clientExpr;
			object result;

			clientIdExpr = Fields.ClientId;
			// Keeps only Client rows with this ClientId and projects them to ClientKey, so the
			// scalar read is that key.
			clientExpr = Entities.Client.Restrict(clientIdExpr == clientId);
			clientExpr = clientExpr.DropAllBut(new FieldReference[] { Fields.ClientKey });

			result = dataService.QueryScalar(clientExpr);

			if (result is int)
			{
				return (int) result;
			}
			else
			{
				return 0;
			}
		}

		internal static IEnumerable<DataRow> GetDefaultEngagementTemplates(IDataService dataService)
		{
			DataSet dataSet;
			DataTable dataTable;
			Expression isDefaultExpr;
			Expression engagementTemplateExpr;

			// The empty data set supplies the Engagement_Template schema, and the query is
			// projected onto that table's own columns so the merged rows line up with it.
			dataSet = EngagementTemplateEntity.Instance.GetEmpty();
			dataTable = dataSet.Tables["Engagement_Template"];

			isDefaultExpr = Fields.IsDefault;
			engagementTemplateExpr = Entities.EngagementTemplate.Restrict(isDefaultExpr == true);
			engagementTemplateExpr = engagementTemplateExpr.DropAllBut(FieldReference.FromDataTable(dataTable));

			dataTable.Merge(dataService.QueryTable(engagementTemplateExpr));

			return dataTable.AsEnumerable();
		}

		internal static string TruncateString(string valueString, DataColumnDescriptor descriptor)
		{
			// The value is cut to Precision before trimming, so it can end up shorter: with
			// Precision 5, "  Jonathan" becomes "  Jon" and then "Jon".
			return valueString.Substring(0, System.Math.Min(descriptor.Precision, valueString.Length)).Trim();
		}

		/// <summary>
		/// A comma means last name first: "Smith, John" gives last "Smith" and first "John";
		/// "Smith," gives an empty first name. Otherwise the final space-separated word is the last
		/// name ("John Q Smith" gives first "John Q"), a single word is a first name only, and a
		/// final word containing a period, as in "John Smith Jr.", leaves the last name empty and
		/// keeps all words in the first name.
		/// </summary>
		private static void ParseFullName(string fullName, out string lastName, out string firstName)
		{
			//
			// Trim blanks at beginning and end of name
			//
			fullName = fullName.Trim();

			//
			// Look for character that splits first and last names.  If found, parse the two strings, trim and return the
			// first and last names.
			//
			int commaPos = TelveTro.Common.Formatter.CurrentCulture.CompareInfo.IndexOf(fullName, ",", CompareOptions.OrdinalIgnoreCase);
			int nameStart;

			if (commaPos >= 0)
			{
				lastName = fullName.Substring(0, commaPos).Trim();
				nameStart = commaPos + 1;

				if (fullName.Length > nameStart)
				{
					firstName = fullName.Substring(nameStart).Trim();
				}
				else
				{
					firstName = "";
				}

				return;
			}

            string[] nameArray = fullName.Split(' ');
			int count = nameArray.Length;

            if (count > 0) {
                if (count == 1) {
                    firstName = nameArray[0].Trim();
                    lastName = "";
                } else {
                    lastName = nameArray[count - 1].Trim(); // this is the last name
                    int firstNameCount = count - 1;

                    if (TelveTro.Common.Formatter.CurrentCulture.CompareInfo.IndexOf(lastName, ".", CompareOptions.OrdinalIgnoreCase) >= 0) {
                        firstNameCount = count; // this is signal we have last name with a period of the end
                        lastName = "";
                    }

                    StringBuilder sbFirstName = new StringBuilder();

                    for (int i = 0; i < firstNameCount; i++) {
                        sbFirstName.AppendFormat("{0} ", nameArray[i]);
                    }

                    firstName = sbFirstName.ToString().Trim();
                }
            } else {
                firstName = "";
                lastName = "";
            }
		}


		internal static bool IsEIN(string tin)
		{
			// SSN: 3-2-4
			//  EIN: 2-7
			string[] parts = tin.Split(new char[] {'-'}, 3);

			return (parts.Length == 2 && parts[0].Length == 2) || string.Equals(tin, "Applied for", StringComparison.OrdinalIgnoreCase);			
		}

		internal static void SetClientNames(DataRow integrationRow, DataRow importRow)
		{
			//
			// Client Names
			//
			string tin = integrationRow["TIN"].ToString();
			string description = integrationRow["Description"].ToString();

			string individualFirstName = integrationRow["IndividualFirstName"].ToString();
			string individualLastName = integrationRow["IndividualLastName"].ToString();

			string spouseFirstName = integrationRow["SpouseFirstName"].ToString();
			string spouseLastName = integrationRow["SpouseLastName"].ToString();

			string fullDescription = "";

			// For an EIN the names stay as read and fullDescription stays empty, so name_1 can
			// only come from Name1.
			if (!IsEIN(tin))
			{
				int ampPos = Formatter.CurrentCulture.CompareInfo.IndexOf(description, "&", CompareOptions.OrdinalIgnoreCase);

				// An ampersand after the first character splits individual from spouse; each side
				// is parsed only when both its name columns are blank, and a missing last name is
				// borrowed from the other side. "John & Jane Smith" gives "John Smith & Jane
				// Smith"; "John Smith & Jane" gives "John & Jane Smith".
				if (ampPos > 0)
				{
					string individualFullName = description.Substring(0, ampPos).Trim();
					string spouseFullName = description.Substring(ampPos + 1).Trim();

					if (individualLastName.Length == 0 && individualFirstName.Length == 0)
					{
						ParseFullName(individualFullName, out individualLastName, out individualFirstName);
					}

					if (spouseLastName.Length == 0 && spouseFirstName.Length == 0)
					{
						ParseFullName(spouseFullName, out spouseLastName, out spouseFirstName);
					}

					if (string.IsNullOrEmpty(spouseLastName))
					{
						spouseLastName = individualLastName;
						fullDescription = Common.StringFormatter.Format("{0} & {1} {2}", individualFirstName, spouseFirstName, individualLastName);
					}
					else
					{
						if (string.IsNullOrEmpty(individualLastName))
						{
							individualLastName = spouseLastName;
						}
						fullDescription = Common.StringFormatter.Format("{0} {1} & {2} {3}", individualFirstName, individualLastName, spouseFirstName, spouseLastName);
					}
				}
				else
				{
					if (individualLastName.Length == 0 && individualFirstName.Length == 0)
					{
						ParseFullName(description, out individualLastName, out individualFirstName);
					}

					fullDescription = individualFirstName + " " + individualLastName;
				}
			}

			importRow["individual_first_name"] = TruncateString(individualFirstName, ClientEntity.IndividualFirstNameColumnDescriptor);
			importRow["individual_last_name"] = TruncateString(individualLastName, ClientEntity.IndividualLastNameColumnDescriptor);

			importRow["spouse_first_name"] = TruncateString(spouseFirstName, ClientEntity.SpouseFirstNameColumnDescriptor);
			importRow["spouse_last_name"] = TruncateString(spouseLastName, ClientEntity.SpouseLastNameColumnDescriptor);

			string name1 = integrationRow["Name1"].ToString();

			// A non-empty Name1 is copied untruncated; name_2 changes only when Name2 is not
			// DBNull.
			if (string.IsNullOrEmpty(name1))
			{
				importRow["name_1"] = TruncateString(fullDescription, ClientEntity.Name1ColumnDescriptor);
			} 
			else 
			{
				importRow["name_1"] = name1;
			}

			if (!integrationRow.IsNull("Name2"))
			{
				importRow["name_2"] = integrationRow["Name2"];
			}
		}

		/// <summary>
		/// Depth first: every row reachable through each child relation is removed before the row
		/// itself, and Rows.Remove takes rows out of the table instead of marking them Deleted. A
		/// null row does nothing.
		/// </summary>
		internal static void RemoveRow(DataRow row)
		{
			if (row != null)
			{
				DataTable table;
				DataRow [] children;

				table = row.Table;

				foreach (DataRelation relation in table.ChildRelations)
				{
					children = row.GetChildRows(relation);

					foreach (DataRow child in children)
					{
						RemoveRow(child);
					}
				}

				table.Rows.Remove(row);
			}
		}

		/// <summary>
		/// Suspends notifications, index upkeep and constraints on every table; EndLoadDataSet
		/// restores them and can throw if the loaded data breaks a constraint.
		/// </summary>
		internal static void BeginLoadDataSet(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				table.BeginLoadData();
			}
		}

		internal static void EndLoadDataSet(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				table.EndLoadData();
			}
		}

		/// <summary>
		/// Appends without clearing target, so its existing values and any duplicates stay.
		/// </summary>
		internal static void CopyStringCollection(StringCollection source, StringCollection target)
		{
			string [] values = new string[source.Count];

			source.CopyTo(values, 0);
			target.AddRange(values);
		}
	}
}
