/*
 * Marks changed Engagement rows with an error when the user's multi-office client privileges don't
 * allow the change. GetClientOfficeMappings first maps each referenced client key to its office
 * key and row state. It reads these from the change set's Engagement-to-Client relation, or from
 * one database query for clients not in the change set. The main method then hands a per-row check
 * to ServerTableModuleBase.PerformAction, which writes a localized RowError when the check returns
 * true.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.TableModules;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints.Security
{
	[ContainsConstraintSchedulers]
	internal class EngagementSecurityConstraint
	{
		[SchedulesTestOf("Engagement")]
		public static void CheckForMultipleOfficesClientPrivileges(CommonRequestContext context, DataSet changes)
		{
			if (changes == null)
			{
				return;
			}

			AuthorizationToken authorizationToken = context.DataService.Authorization;
			PrivilegesBase privileges = authorizationToken.Privileges;
			// The privilege flags are read once per call and captured by every row's delegate.
			bool addSameOffice = privileges.HasRole(Privileges.CSP_Data_Client_Add_MOSS);
			bool addOtherOffice = privileges.HasRole(Privileges.CSP_Data_Client_Add_MOSO);
			bool editSameOffice = privileges.HasRole(Privileges.CSP_Data_Client_Edit_MOSS);
			bool editOtherOffice = privileges.HasRole(Privileges.CSP_Data_Client_Edit_MOSO);
			bool deleteSameOffice = privileges.HasRole(Privileges.CSP_Data_GalsaVellete_MOSS);
			bool deleteOtherOffice = privileges.HasRole(Privileges.CSP_Data_GalsaVellete_MOSO);
			Dictionary<int, ClientOfficeMapping> resultByClientKey = GetClientOfficeMappings(changes, context.DataService);
			DataTable dataTable = changes.Tables["Engagement"];
			if (dataTable != null)
			{
				// Edit checks also need this engagement-specific role: without it, both edit flags
				// passed at 397 are false.
				bool hasTableSpecificEditRights = privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit);
				foreach (DataRow dataRow in dataTable.Rows)
				{
					if (dataRow.RowState == DataRowState.Unchanged)
					{
						continue;
					}

					int? clientKey = DataSetTools.GetMostRecentValue(dataRow, EngagementEntity.ClientKey) as int?;
					ClientOfficeMapping mapping;
					// Rows whose client can't be resolved are not checked.
					if (clientKey == null || !resultByClientKey.TryGetValue(clientKey.Value, out mapping))
					{
						continue;
					}

					// The row is copied to a local so each delegate captures its own row.
					DataRow modifiedClosureRow = dataRow;
					// The check is chosen by the client row's state, not by the engagement row's
					// state. An unchanged client has already been mapped to Modified, so it gets
					// the edit check.
					switch (mapping.ParentRowState)
					{
						case DataRowState.Added:
							ServerTableModuleBase.PerformAction(context,
								modifiedClosureRow.RowState,
								delegate
								{
									if (PracticeSchema.TableModules.Staff.CheckAddPrivileges(mapping.OfficeKey, mapping.OfficeKeyIsModified, addSameOffice, addOtherOffice, authorizationToken.OfficeKey))
									{
										modifiedClosureRow.RowError = PracticeSchema.TableModules.Engagement.GetMultipleOfficeSecurityErrorMessage(context.DataService.LanguageProvider.Language, DataRowState.Added);
									}
								});
							break;
						case DataRowState.Deleted:
							ServerTableModuleBase.PerformAction(context,
								modifiedClosureRow.RowState,
								delegate
								{
									if (PracticeSchema.TableModules.Staff.CheckDeletePrivileges(mapping.OfficeKey, deleteSameOffice, deleteOtherOffice, authorizationToken.OfficeKey) && MergeSecurity.HasMergeRights(modifiedClosureRow) == false)
									{
										modifiedClosureRow.RowError = PracticeSchema.TableModules.Engagement.GetMultipleOfficeSecurityErrorMessage(context.DataService.LanguageProvider.Language, DataRowState.Deleted);
									}
								});
							break;
						case DataRowState.Modified:
							ServerTableModuleBase.PerformAction(context,
								modifiedClosureRow.RowState,
								delegate
								{
									if (PracticeSchema.TableModules.Staff.CheckUpdatePrivileges(mapping.OfficeKey, mapping.OfficeKeyIsModified, editSameOffice && hasTableSpecificEditRights, editOtherOffice && hasTableSpecificEditRights, authorizationToken.OfficeKey) && MergeSecurity.HasMergeRights(modifiedClosureRow) == false)
									{
										modifiedClosureRow.RowError = PracticeSchema.TableModules.Engagement.GetMultipleOfficeSecurityErrorMessage(context.DataService.LanguageProvider.Language, DataRowState.Modified);
									}
								});
							break;
					}
				}
			}
		}

		private class ClientOfficeMapping
		{
			public int? OfficeKey { get; set; }
			public bool OfficeKeyIsModified { get; set; }
			public DataRowState ParentRowState { get; set; }
		}

		/// <summary>
		/// Builds one entry per distinct client key referenced by Engagement rows. A key is
		/// recorded either as mapped or as unknown, never both, so the later Add calls don't
		/// collide.
		/// </summary>
		private static Dictionary<int, ClientOfficeMapping> GetClientOfficeMappings(DataSet changes, CommonDataServiceBase dataService)
		{
			Dictionary<int, ClientOfficeMapping> clientOfficeMappings = new Dictionary<int, ClientOfficeMapping>();
			HashSet<int> unknownClientKeys = new HashSet<int>();
			DataTable engagementTable = changes.Tables["Engagement"];
			if (engagementTable != null)
			{
				foreach (DataRow dataRow in engagementTable.Rows)
				{
					int? clientKey = DataSetTools.GetMostRecentValue(dataRow, EngagementEntity.ClientKey) as int?;
					if (clientKey == null || clientOfficeMappings.ContainsKey(clientKey.Value) || unknownClientKeys.Contains(clientKey.Value))
					{
						continue;
					}

					// Deleted engagement rows have only an Original version, so the parent lookup
					// must use it.
					DataRowVersion rowVersion = dataRow.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
					DataRow clientRow;
					if (engagementTable.TableName == "Client")
					{
						clientRow = dataRow;
					}
					else
					{
						clientRow = dataRow.GetParentRow("FK_Engagement__Client", rowVersion);
					}

					// The client isn't in the change set, so it is loaded from the database below.
					if (clientRow == null)
					{
						unknownClientKeys.Add(clientKey.Value);
						continue;
					}

					clientOfficeMappings.Add(clientKey.Value, new ClientOfficeMapping
					{
						OfficeKey = DataSetTools.GetMostRecentValue(clientRow, Fields.OfficeKey.Name) as int?,
						OfficeKeyIsModified = DataSetTools.IsModified(clientRow, Fields.OfficeKey.Name),
						ParentRowState = clientRow.RowState == DataRowState.Unchanged ? DataRowState.Modified : clientRow.RowState
					});
				}
			}

			// Unknown keys are resolved in one query for client key and office key. Keys absent
			// from the database get no entry.
			if (unknownClientKeys.Count > 0)
			{
				Expression query = Entities.Client.Restrict(Fields.ClientKey.In(new Expression(unknownClientKeys.ToDataTable())))
					.DropAllBut(Fields.ClientKey, Fields.OfficeKey);
				DataTable dataTable = dataService.QueryTable(query);
				foreach (DataRow dataRow in dataTable.Rows)
				{
					int clientKey = (int)dataRow[Fields.ClientKey.Name];
					// Database-loaded clients are treated as unmodified rows with an unchanged
					// office, so they get the edit check.
					clientOfficeMappings.Add(clientKey, new ClientOfficeMapping
					{
						OfficeKey = dataRow[Fields.OfficeKey.Name] as int?,
						OfficeKeyIsModified = false,
						ParentRowState = DataRowState.Modified
					});
				}
			}

			return clientOfficeMappings;
		}
	}
}
