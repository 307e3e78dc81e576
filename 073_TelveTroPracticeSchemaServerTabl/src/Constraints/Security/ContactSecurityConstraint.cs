/*
 * Marks rows in the contact tables of a change set with an error when the user's multi-office
 * privileges don't allow the change. GetContactOfficeMappings first maps each referenced contact
 * key to its contact type, office key, staff key and the state of its staff, client or office row.
 * It reads these from the change set where it can and from one database query for the rest.
 * CheckForMultipleOfficesClientPrivileges then walks every changed row and builds one
 * check-and-error pair per mapped key column with GetMultiOfficeCheckAndAction. The checks run
 * inside a delegate handed to ServerTableModuleBase.PerformAction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints.Security
{
	[ContainsConstraintSchedulers]
	internal class ContactSecurityConstraint
	{
		[SchedulesTestOf("Contact")]
		[SchedulesTestOf("Contact_Address")]
		[SchedulesTestOf("Contact_Contact_Category")]
		[SchedulesTestOf("Contact_Email")]
		[SchedulesTestOf("Contact_Phone")]
		[SchedulesTestOf("Additional_Contact")]
		public static void CheckForMultipleOfficesClientPrivileges(CommonRequestContext context, DataSet changes)
		{
			if (changes == null)
			{
				return;
			}

			PrivilegesBase privileges = context.DataService.Authorization.Privileges;
			Dictionary<int, ContactOfficeMapping> resultByContactKey = GetContactOfficeMappings(context.DataService, changes);
			foreach (Tuple<string, string[]> tableMap in ContactInfoTables)
			{
				DataTable dataTable = changes.Tables[tableMap.Item1];
				if (dataTable == null)
				{
					continue;
				}

				foreach (DataRow dataRow in dataTable.Rows)
				{
					// Unchanged rows carry no change to authorize.
					if (dataRow.RowState == DataRowState.Unchanged)
					{
						continue;
					}

					// One entry per key column that resolves to a mapped contact.
					// Additional_Contact rows can yield two entries, one for the parent contact
					// and one for the child contact.
					List<Tuple<Func<bool>, Action>> actions = new List<Tuple<Func<bool>, Action>>();
					foreach (string columnName in tableMap.Item2)
					{
						// A null or non-int value gives null, and the column is skipped.
						int? parentContactKey = DataSetTools.GetMostRecentValue(dataRow, columnName) as int?;
						ContactOfficeMapping mapping;
						if (parentContactKey == null || !resultByContactKey.TryGetValue(parentContactKey.Value, out mapping))
						{
							continue;
						}

						Tuple<Func<bool>, Action> checkAndAction = GetMultiOfficeCheckAndAction(context, dataRow, mapping, privileges);
						if (checkAndAction == null)
						{
							continue;
						}

						actions.Add(checkAndAction);
					}

					ServerTableModuleBase.PerformAction(context,
						dataRow.RowState,
						delegate
						{
							// An error is set only when every collected check returns true. For an
							// Additional_Contact row whose parent contact's check returns true but
							// whose child contact's check returns false, no error is written. With
							// no mapped columns the row is left alone.
							if (actions.Count > 0 && actions.All(v => v.Item1()))
							{
								foreach (Tuple<Func<bool>, Action> checkAndAction in actions)
								{
									checkAndAction.Item2();
								}
							}
						});
				}
			}
		}

		/// <summary>
		/// Returns a deferred check and an action that writes a localized RowError. The privilege
		/// flags are picked by contact type and the check by the row state of the contact's staff,
		/// client or office row. It returns null for other contact types or states, and the caller
		/// then skips that column.
		/// </summary>
		private static Tuple<Func<bool>, Action> GetMultiOfficeCheckAndAction(CommonRequestContext context, DataRow dataRow, ContactOfficeMapping contactOfficeMapping, PrivilegesBase privileges)
		{
			bool addSameOffice;
			bool addOtherOffice;
			bool deleteSameOffice;
			bool deleteOtherOffice;
			bool hasEditSelfOnlyRights;
			bool editSameOffice;
			bool editOtherOffice;
			switch (contactOfficeMapping.ContactType)
			{
				case ContactType.Staff:
					// Self-only means the user may edit their own staff contact but lacks the
					// right to edit other staff.
					hasEditSelfOnlyRights = privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit_ForSelf) && !privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit_ForOthers);
					addSameOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSS);
					addOtherOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSO);
					editSameOffice = privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit_ForOthers_MOSS);
					editOtherOffice = privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit_ForOthers_MOSO);
					deleteSameOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Delete_MOSS);
					deleteOtherOffice = privileges.HasRole(Privileges.CSP_Data_Staff_Delete_MOSO);
					break;
				case ContactType.Client:
					hasEditSelfOnlyRights = false;
					addSameOffice = privileges.HasRole(Privileges.CSP_Data_Client_Add_MOSS);
					addOtherOffice = privileges.HasRole(Privileges.CSP_Data_Client_Add_MOSO);
					editSameOffice = privileges.HasRole(Privileges.CSP_Data_Contact_Client_Edit_MOSS);
					editOtherOffice = privileges.HasRole(Privileges.CSP_Data_Contact_Client_Edit_MOSO);
					deleteSameOffice = privileges.HasRole(Privileges.CSP_Data_GalsaVellete_MOSS);
					deleteOtherOffice = privileges.HasRole(Privileges.CSP_Data_GalsaVellete_MOSO);
					break;
				// Office and standalone contacts make no same-office versus other-office
				// distinction: both flags come from one role.
				case ContactType.Office:
					hasEditSelfOnlyRights = false;
					addSameOffice = addOtherOffice = privileges.HasRole(Privileges.CSP_Data_Office_Add);
					editSameOffice = editOtherOffice = privileges.HasRole(Privileges.CSP_Data_Contact_Office_Edit);
					deleteSameOffice = deleteOtherOffice = privileges.HasRole(Privileges.CSP_Data_Office_Delete);
					break;
				case ContactType.Standalone:
					hasEditSelfOnlyRights = false;
					deleteSameOffice = deleteOtherOffice = editSameOffice = editOtherOffice = addSameOffice = addOtherOffice = privileges.HasRole(Privileges.CSP_Data_Contact_Standalone_Edit);
					break;
				default:
					return null;
			}

			// This switches on the mapped child row's state, not on the state of the row being
			// checked. Unchanged child rows were already mapped to Modified, so they get the edit
			// check.
			switch (contactOfficeMapping.ChildRowState)
			{
				case DataRowState.Added:
					return new Tuple<Func<bool>, Action>(() => PracticeSchema.TableModules.Staff.CheckAddPrivileges(contactOfficeMapping.OfficeKey, contactOfficeMapping.OfficeKeyIsModified, addSameOffice, addOtherOffice, context.DataService.Authorization.OfficeKey), () => dataRow.RowError = PracticeSchema.TableModules.Contact.GetErrorMessage(context.DataService.LanguageProvider.Language, contactOfficeMapping.ContactType, DataRowState.Added));
				case DataRowState.Deleted:
					return new Tuple<Func<bool>, Action>(() => PracticeSchema.TableModules.Staff.CheckDeletePrivileges(contactOfficeMapping.OfficeKey, deleteSameOffice, deleteOtherOffice, context.DataService.Authorization.OfficeKey) && MergeSecurity.HasMergeRights(dataRow) == false, () => dataRow.RowError = PracticeSchema.TableModules.Contact.GetErrorMessage(context.DataService.LanguageProvider.Language, contactOfficeMapping.ContactType, DataRowState.Deleted));
				case DataRowState.Modified:
					// The check returns true for a self-only user editing a different staff
					// contact. Otherwise it returns true when the update check returns true and
					// the row has no merge rights. Example: a self-only user whose
					// Authorization.StaffKey equals the mapping's StaffKey gets false from both
					// branches, so no error is set.
					return new Tuple<Func<bool>, Action>(() => (hasEditSelfOnlyRights && !contactOfficeMapping.StaffKey.Equals(context.DataService.Authorization.StaffKey)) || (!hasEditSelfOnlyRights && PracticeSchema.TableModules.Staff.CheckUpdatePrivileges(contactOfficeMapping.OfficeKey, contactOfficeMapping.OfficeKeyIsModified, editSameOffice, editOtherOffice, context.DataService.Authorization.OfficeKey) && MergeSecurity.HasMergeRights(dataRow) == false), () => dataRow.RowError = PracticeSchema.TableModules.Contact.GetErrorMessage(context.DataService.LanguageProvider.Language, contactOfficeMapping.ContactType, DataRowState.Modified));
				default:
					return null;
			}
		}

		/// <summary>
		/// Each entry pairs a change-set table name with the columns holding contact keys. Contact
		/// comes first, so contact rows are resolved before the tables that refer to them.
		/// </summary>
		private static readonly Tuple<string, string[]>[] ContactInfoTables = new[]
		{
			new Tuple<string, string[]>("Contact", new[] { "contact_KEY" }),
			new Tuple<string, string[]>("Contact_Address", new[] { ContactAddressEntity.ContactKey.ToString() }),
			new Tuple<string, string[]>("Contact_Contact_Category", new[] { ContactContactCategoryEntity.ContactKey.ColumnName }),
			new Tuple<string, string[]>("Contact_Email", new[] { ContactEmailEntity.ContactKey.ColumnName }),
			new Tuple<string, string[]>("Contact_Phone", new[] { ContactPhoneEntity.ContactKey.ColumnName }),
			new Tuple<string, string[]>("Additional_Contact", new[] { AdditionalContactEntity.ParentContactKey.ColumnName, AdditionalContactEntity.ChildContactKey.ColumnName })
		};

		/// <summary>
		/// This holds what one contact key resolved to. ChildRowState defaults to Modified, so
		/// standalone and database-loaded entries get the edit check.
		/// </summary>
		private class ContactOfficeMapping
		{
			public ContactType ContactType { get; set; }
			public int? OfficeKey { get; set; }
			public bool OfficeKeyIsModified { get; set; }
			public DataRowState ChildRowState { get; set; }
			public int? StaffKey { get; set; }

			public ContactOfficeMapping()
			{
				ChildRowState = DataRowState.Modified;
			}
		}

		/// <summary>
		/// Builds one mapping entry per distinct contact key found in ContactInfoTables. Keys that
		/// can't be resolved from the change set are collected in unknownContactKeys and loaded
		/// together in one query. A key is never placed in both collections, so the final Add calls
		/// don't collide.
		/// </summary>
		private static Dictionary<int, ContactOfficeMapping> GetContactOfficeMappings(CommonDataServiceBase dataService, DataSet dataSet)
		{
			DataTable contactDataTable = dataSet.Tables["Contact"];
			Dictionary<int, ContactOfficeMapping> contactOfficeMapping = new Dictionary<int, ContactOfficeMapping>();
			HashSet<int> unknownContactKeys = new HashSet<int>();
			foreach (Tuple<string, string[]> tableMap in ContactInfoTables)
			{
				DataTable dataTable = dataSet.Tables[tableMap.Item1];
				if (dataTable == null)
				{
					continue;
				}

				foreach (DataRow dataRow in dataTable.Rows)
				{
					foreach (string columnName in tableMap.Item2)
					{
						int? parentContactKey = DataSetTools.GetMostRecentValue(dataRow, columnName) as int?;
						if (parentContactKey == null || contactOfficeMapping.ContainsKey(parentContactKey.Value) || unknownContactKeys.Contains(parentContactKey.Value))
						{
							continue;
						}

						DataRow contactRow = null;
						// For the Contact table itself, the row being scanned is the contact row.
						if (ReferenceEquals(dataTable, contactDataTable))
						{
							if (dataRow.RowState == DataRowState.Added)
							{
								// This row cannot have children yet - don't bother checking further.
								continue;
							}

							contactRow = dataRow;
						}
						else if (contactDataTable != null)
						{
							string expressionString = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "contact_KEY", parentContactKey);
							// The filter covers unchanged, added, deleted and current modified
							// rows, and the first match is taken.
							DataRow[] resultContactRows = contactDataTable.Select(expressionString, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
							if (resultContactRows.Length > 0)
							{
								contactRow = resultContactRows[0];
							}
						}

						// A contact that isn't in the change set is resolved from the database
						// later.
						if (contactRow == null)
						{
							unknownContactKeys.Add(parentContactKey.Value);
							continue;
						}

						ContactType contactType = (ContactType)(int)DataSetTools.GetMostRecentValue(contactRow, "contact_type_KEY");
						string relationName;
						switch (contactType)
						{
							case ContactType.Staff:
								relationName = "FK_Staff__Contact";
								break;
							case ContactType.Client:
								relationName = "FK_Client__Contact";
								break;
							case ContactType.Office:
								relationName = "FK_Office__Contact";
								break;
							default:
								relationName = string.Empty;
								break;
						}

						// Contact types other than staff, client and office are mapped as
						// standalone with no office.
						if (String.IsNullOrEmpty(relationName))
						{
							contactOfficeMapping.Add(parentContactKey.Value, new ContactOfficeMapping { ContactType = ContactType.Standalone, OfficeKey = null, OfficeKeyIsModified = false });
							continue;
						}

						// Added and modified rows are read at their Current version. Deleted and
						// unchanged rows are read at Original, because a deleted row has no
						// Current version.
						DataRowVersion rowVersion = contactRow.RowState == DataRowState.Added || contactRow.RowState == DataRowState.Modified ? DataRowVersion.Current : DataRowVersion.Original;
						DataRow[] childRows = contactRow.GetChildRows(relationName, rowVersion);
						// If no staff, client or office row is in the change set, the key is
						// loaded from the database instead.
						if (childRows.Length == 0)
						{
							unknownContactKeys.Add(parentContactKey.Value);
							continue;
						}

						DataRow childRow = childRows[0];
						ContactOfficeMapping contactOfficeMappingEntry = new ContactOfficeMapping
						{
							ContactType = contactType,
							OfficeKey = DataSetTools.GetMostRecentValue(childRow, Fields.OfficeKey.Name) as int?,
							OfficeKeyIsModified = DataSetTools.IsModified(childRow, Fields.OfficeKey.Name)
						}; 

						// Only staff rows supply a StaffKey, which the self-only edit check
						// compares against the user's.
						if (childRow.Table.TableName == "Staff")
						{
							contactOfficeMappingEntry.StaffKey = DataSetTools.GetMostRecentValue(childRow, Fields.StaffKey.Name) as int?;
						}

						if (childRow.RowState == DataRowState.Unchanged)
						{
							// These cannot be determined for guaranteed unchanged rows, so assume the best.
							contactOfficeMappingEntry.ChildRowState = DataRowState.Modified;
						}
						else
						{
							contactOfficeMappingEntry.ChildRowState = childRow.RowState;
						}

						contactOfficeMapping.Add(parentContactKey.Value, contactOfficeMappingEntry);
					}
				}
			}

			// For each unresolved key the query returns the contact type, the office key from the
			// office, staff or client row matching that type, and, for staff, the staff key. Keys
			// missing from the database get no entry, and rows referring to them are skipped by
			// the caller.
			if (unknownContactKeys.Count > 0)
			{
				Expression query = Entities.Contact.Restrict(Fields.ContactKey.In(new Expression(unknownContactKeys.ToDataTable())))
					.DropAllBut(Fields.ContactKey, Fields.ContactTypeKey)
					.Extend(Fields.OfficeKey, Expression.Case(
						Fields.ContactTypeKey == ContactType.Office, Entities.Office.Rename(Fields.ContactKey, Fields.ChildContactKey)
							.Restrict(Fields.ContactKey == Fields.ChildContactKey)
							.DropAllBut(Fields.OfficeKey)
							.Scalar(),
						Fields.ContactTypeKey == ContactType.Staff, Entities.Staff.Rename(Fields.ContactKey, Fields.ChildContactKey)
							.Restrict(Fields.ContactKey == Fields.ChildContactKey)
							.DropAllBut(Fields.OfficeKey)
							.Scalar(),
						Fields.ContactTypeKey == ContactType.Client, Entities.Client.Rename(Fields.ContactKey, Fields.ChildContactKey)
							.Restrict(Fields.ContactKey == Fields.ChildContactKey)
							.DropAllBut(Fields.OfficeKey)
							.Scalar()))
					.Extend(Fields.StaffKey, Expression.Case(
						Fields.ContactTypeKey == ContactType.Staff, Entities.Staff.Rename(Fields.ContactKey, Fields.ChildContactKey)
							.Restrict(Fields.ContactKey == Fields.ChildContactKey)
							.DropAllBut(Fields.StaffKey)
							.Scalar()));
				DataTable dataTable = dataService.QueryTable(query);
				foreach (DataRow dataRow in dataTable.Rows)
				{
					// Database-loaded entries count as unmodified rows, so they get the edit
					// check.
					contactOfficeMapping.Add((int)dataRow["contact_KEY"], new ContactOfficeMapping
					{
						ContactType = (ContactType)(int)dataRow[Fields.ContactTypeKey.Name],
						OfficeKey = dataRow[Fields.OfficeKey.Name] as int?,
						OfficeKeyIsModified = false,
						ChildRowState = DataRowState.Modified,
						StaffKey = dataRow[Fields.StaffKey.Name] as int?
					});
				}
			}

			return contactOfficeMapping;
		}
	}
}
