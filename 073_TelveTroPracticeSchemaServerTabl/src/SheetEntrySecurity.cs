/*
 * Decides whether the current user may add, change or delete a sheet entry row. Failures are
 * written as row and column errors on the DataRow, and the method returns false. ValidateSecurity
 * first requires a staff key and table access. It then runs checks that depend on the row state:
 * billing entries, entries for other staff, approval and posting, and per-column rights from
 * GetColumnRights. After that come the prior-period date checks, the negative WIP check and a
 * multiple-office check. The final result is read back from row.HasErrors, so helpers that only
 * set errors still make the row fail.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class SheetEntrySecurity
	{
		#region Ctor

		/// <summary>
		/// The private helpers reach the data service through this stored context. ValidateSecurity
		/// also receives a context argument and reads firm settings and language from that one.
		/// </summary>
		private readonly ServerTableModuleContext _context;

		public SheetEntrySecurity(ServerTableModuleContext context)
		{
			_context = context;
		}

		#endregion

		#region Properties

		private IDataService DataService
		{
			get { return _context.DataService; }
		}

		#endregion

		/// <summary>
		/// Validate the security rights associated with a SheetEntry row
		/// </summary>
		/// <param name="row">SheetEntry row</param>
		public bool ValidateSecurity(DataRow row, ServerTableModuleContext context)
		{
			#region Check for existing staff

			// A row with no staff key fails at once, before any privilege is looked up.
			int? staffKey = row.GetMostRecentValue<int?>("staff_KEY");

			if (staffKey == null)
			{
				row.RowError = StringFormatter.Format(ServerStrings.ErrorMessage_MissingRequired(context.DataService.LanguageProvider.Language), "<Staff>");
				return false;
			}

			#endregion

			#region Validate table change access

			// Table access needs the Sheet_Entry table plus the entry or billing role, or a merge
			// marker on the table. Without it every row is rejected, whatever its state.
			if (!HasChangeTableAccess(row.Table, DataService))
			{
				row.RowError =
					StringFormatter.Format(ServerStrings.SheetEntrySecurity_TableAccessError(context.DataService.LanguageProvider.Language), DataSetTools.GetDisplayTableName(row.Table));

				return false;
			}

			#endregion

			var language = context.DataService.LanguageProvider.Language;

			var privileges = context.DataService.Authorization.Privileges;

			bool isForOtherStaff;

			// Holds the result of OnlyHasApprovalOrPostingChanges. It selects the approval and
			// posting branch for modified rows, and further down it skips the multiple-office
			// check.
			bool hasNoYesOrInsertedApproval = PracticeSchema.TableModules.SheetEntry.OnlyHasApprovalOrPostingChanges(row);

			#region Row state security validation

			switch (row.RowState)
			{
				case DataRowState.Added:
					// For added rows the Current version is the only one available, so staff and
					// type are read from it.
					isForOtherStaff = IsOtherStaff(row, DataRowVersion.Current, DataService);

					if (IsBillingType(row["sheet_entry_type_KEY"]))
					{
						if (!privileges.HasRole(Privileges.CSP_Actions_Billing_Bill))
						{
							row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Add(language);
							return false;
						}
					}
					else
					{
						if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers) && isForOtherStaff)
						{
							row.RowError = StringFormatter.Format(ServerStrings.SheetEntrySecurity_AddEntriesToOtherStaffError(language), "<Staffs>");
							return false;
						}
					}

					// The loop stops at the first column that breaks the rule. That is a column
					// the user may not change but which holds something other than its default
					// value. Example: a column left at its DBNull default passes even without
					// change rights.
					foreach (DataColumn dataColumn in row.Table.Columns)
					{
						if (!GetColumnRights(row, dataColumn.ColumnName).CanChange && !row[dataColumn.ColumnName].Equals(row.Table.Columns[dataColumn.ColumnName].DefaultValue))
						{
							row.RowError = ServerStrings.SheetEntrySecurity_AddEntryError(language);
							break;
						}
					}

					if (row.HasErrors)
					{
						return false;
					}

					break;
				case DataRowState.Deleted:
					// Deleted rows have no Current version in ADO.NET, so staff key and entry type
					// are read from the Original version.
					isForOtherStaff = IsOtherStaff(row, DataRowVersion.Original, DataService);

					if (IsBillingType(row["sheet_entry_type_KEY", DataRowVersion.Original]))
					{
						if (!privileges.HasRole(Privileges.CSP_Actions_Billing_Bill))
						{
							row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Delete(language);
							// This breaks instead of returning. The error still fails the row
							// through the final HasErrors check, but the date and other checks
							// after the switch run first.
							break;
						}
					}
					else
					{
						if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers) && isForOtherStaff)
						{
							row.RowError =
								StringFormatter.Format(ServerStrings.SheetEntrySecurity_DeleteEntriesForOtherStaffError(language), "<Staffs>");

							return false;
						}

						if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf) &&
							IsCurrentStaff(row, DataRowVersion.Original, DataService))
						{
							row.RowError = ServerStrings.SheetEntrySecurity_DeleteEntryError(language);
							return false;
						}
					}

					break;
				case DataRowState.Modified:

					// Rows with merge rights return true here and skip every later check,
					// including the date, negative WIP and multiple-office checks.
					if (MergeSecurity.HasMergeRights(row))
					{
						return true;
					}

					// Ownership for an edit is judged by the staff who owned the entry before the
					// change.
					isForOtherStaff = IsOtherStaff(row, DataRowVersion.Original, context.DataService);

					if (IsBillingType(row["sheet_entry_type_KEY", DataRowVersion.Original]))
					{
						if (!privileges.HasRole(Privileges.CSP_Actions_Billing_Bill))
						{
							// No return here. The error is carried to the final HasErrors result
							// while the later checks still run.
							row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Edit(language);
						}
					}
					else if (context.FirmSettings.RequireSheetApproval && hasNoYesOrInsertedApproval)
					{
						// Approval and posting changes are checked separately, so a row that
						// changes only posting columns needs only the post privileges.
						if (row.IsModified("approved__staff_KEY") || row.IsModified("approved_date"))
						{
							if (!HasApprovePostPrivilege(
								row,
								Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForSelf,
								Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSS,
								Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSO))
							{
								row.RowError = ServerStrings.SheetEntrySecurity_ApproveOrUnapproveEntriesError(language);
								return false;
							}
						}

						if ((row.IsModified("posted__staff_KEY") || row.IsModified("posted_date")) &&
							!HasApprovePostPrivilege(
							row,
							Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForSelf,
							Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSS,
							Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSO))
						{
							row.RowError = ServerStrings.SheetEntrySecurity_PostOrUnpostEntriesError(language);
							return false;
						}
					}
					else
					{
						#region Validate approval security

						// Reached when approval is not required, or when the row has more than
						// approval and posting changes. The approval recheck below applies only
						// when one update both unapproves and approves.
						if (context.FirmSettings.RequireSheetApproval)
						{
							if (PracticeSchema.TableModules.SheetEntry.IsUnapprovingAndApprovingInSameUpdate(context.DataService, row))
							{
								if (!HasApprovePostPrivilege(
								row,
								Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForSelf,
								Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSS,
								Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE_ForOthers_MOSO))
								{
									row.RowError = ServerStrings.SheetEntrySecurity_ApproveOrUnapproveEntriesError(language);
									return false;
								}
								// An entry that is already posted also needs the post privilege
								// before it can go through a re-approval.
								if (!row.IsNull("posted__staff_KEY") &&
									!HasApprovePostPrivilege(
								row,
								Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForSelf,
								Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSS,
								Privileges.CSP_Data_TEEntry_ApprovPost_PostTE_ForOthers_MOSO))
								{
									row.RowError = ServerStrings.SheetEntrySecurity_PostOrUnpostEntriesError(language);
									return false;
								}
							}
						}

						#endregion

						// The merge-rights test here is always false, because rows with merge
						// rights already returned above.
						if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForOthers) && isForOtherStaff && !MergeSecurity.HasMergeRights(row))
						{
							row.RowError =
								StringFormatter.Format(ServerStrings.SheetEntrySecurity_EditEntriesForOtherStaffError(language), "<Staffs>");

							return false;
						}

						// Unlike the added-row loop, this one does not stop early, so every
						// changed column the user may not change gets its own column error.
						// row_version is exempt because it changes on every save.
						foreach (DataColumn dataColumn in row.Table.Columns)
						{
							if (dataColumn.ColumnName != "row_version" && !GetColumnRights(row, dataColumn.ColumnName).CanChange && row.IsModified(dataColumn.ColumnName))
							{
								var error = ServerStrings.SheetEntrySecurity_EditEntryError(language);
								row.SetColumnError(dataColumn.ColumnName, error);
								row.RowError = error;
							}
						}

						if (row.HasErrors)
						{
							return false;
						}
					}

					break;
				default:
					// For unchanged rows isForOtherStaff is set only so the variable is assigned.
					// The multiple-office check below ignores unchanged rows.
					isForOtherStaff = IsOtherStaff(row, DataRowVersion.Current, DataService);
					break;
			}

			#endregion

			ValidateSheetEntryDates(row, context);

			// Sets only a column error, not a row error. DataRow.HasErrors also counts column
			// errors, so the row still fails.
			string failingColumn = ValidateNegativeWipSecurity(row, context);
			if (failingColumn != null)
			{
				row.SetColumnError(failingColumn, ServerStrings.SheetEntrySecurity_EnterNegativeWipError(language));
			}

			if (isForOtherStaff && row.RowState != DataRowState.Unchanged)
			{
				// The office check runs only for non-billing rows of other staff whose changes go
				// beyond approval and posting. It queries just the key and office of the row's
				// current staff.
				if (!IsBillingType(
					row.GetMostRecentValue(SheetEntryTypeEntity.SheetEntryTypeKey))
					&& !hasNoYesOrInsertedApproval)
				{
					SecurityTools.MultipleOfficeCheck(
						DataService,
						row,
						Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSS,
						Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO,
						PracticeSchema.TableModules.SheetEntry.GetMultipleOfficeSecurityErrorMessage,
						null,
						Entities.Staff
							.DropAllBut(Fields.StaffKey, Fields.OfficeKey)
							.Restrict(Fields.StaffKey == row.GetMostRecentValue<int>("staff_KEY")));
				}
			}

			// Every error set above, whether a row error or a column error, turns into a false
			// result here.
			return !row.HasErrors;
		}

		#region Private methods

		/// <summary>
		/// If the staff key changed, both the original and the new staff must pass. Example: the
		/// user is staff 5 and moves an entry from 5 to 7. Staff 5 passes on the self privilege,
		/// while staff 7 needs the privileges for others.
		/// </summary>
		private bool HasApprovePostPrivilege(DataRow row, Privilege forSelfPrivilege, Privilege forOthersSameOfficePrivilege, Privilege forOthersOtherOfficePrivilege)
		{
			int newStaffKey = (int)row["staff_KEY"];
			if (row.HasVersion(DataRowVersion.Original))
			{
				var originalStaffKey = (int)row["staff_KEY", DataRowVersion.Original];
				if (originalStaffKey != newStaffKey && !HasApprovePostPrivilege(originalStaffKey, forSelfPrivilege, forOthersSameOfficePrivilege, forOthersOtherOfficePrivilege))
				{
					return false;
				}
			}
			return HasApprovePostPrivilege(newStaffKey, forSelfPrivilege, forOthersSameOfficePrivilege, forOthersOtherOfficePrivilege);
		}

		/// <summary>
		/// For the user's own staff key, only the self privilege counts. For anyone else, the
		/// same-office privilege is required first. The other-office privilege then grants access
		/// outright. Without it, the result depends on whether the staff row falls inside the
		/// office restriction that Staff.OfficeSecurityRestriction builds for that privilege.
		/// </summary>
		private bool HasApprovePostPrivilege(int staffKey, Privilege forSelfPrivilege, Privilege forOthersSameOfficePrivilege, Privilege forOthersOtherOfficePrivilege)
		{
			var privileges = DataService.Authorization.Privileges;

			var hasRoleForSelf = privileges.HasRole(forSelfPrivilege);
			var hasRoleForOthersSameOffice = privileges.HasRole(forOthersSameOfficePrivilege);
			var hasRoleForOthersOtherOffice = privileges.HasRole(forOthersOtherOfficePrivilege);

			if (staffKey == DataService.Authorization.StaffKey)
			{
				return hasRoleForSelf;
			}

			if (!hasRoleForOthersSameOffice)
			{
				return false;
			}

			if (hasRoleForOthersOtherOffice)
			{
				return true;
			}

			// Exists runs a query against the staff entity limited to this key and to the office
			// restriction. So an empty result denies access.
			return DataService.Exists(
				Staff.OfficeSecurityRestriction(DataService, forOthersOtherOfficePrivilege, Fields.OfficeKey, multiOfficeRestriction => Entities.Staff
					.Restrict(Fields.StaffKey == staffKey & multiOfficeRestriction)));
		}

		private static bool HasChangeTableAccess(DataTable dataTable, IDataService dataService)
		{
			return dataTable.TableName == "Sheet_Entry" && (dataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE) || dataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_Billing_Bill) || dataTable.ExtendedProperties.ContainsKey("merge_in_progress"));
		}

		/// <summary>
		/// Billing rows get billing rights only when the user holds the Bill role; otherwise they
		/// fall through to the staff-based rights at the end. For non-billing rows, unit_price and
		/// amount can return special rights. All other columns use the ForSelf rights for the
		/// user's own entries and the ForOthers rights for anyone else's.
		/// </summary>
		private ColumnRights GetColumnRights(DataRow row, string columnName)
		{
			var privileges = DataService.Authorization.Privileges;

			if (IsBillingType(row["sheet_entry_type_KEY"]))
			{
				if (privileges.HasRole(Privileges.CSP_Actions_Billing_Bill))
				{
					return new ColumnRights(Privileges.CSP_Actions_Billing, Privileges.CSP_Actions_Billing_Bill, DataService.Authorization.Privileges);
				}
			}
			else
			{
				switch (columnName)
				{
					case "unit_price":
						// unit_price uses the override-rate rights when the user holds that role,
						// when there is no activity, or when the activity lookup does not return
						// exactly one row. In every other case it falls to the staff-based rights.
						if (privileges.HasRole(Privileges.CSP_Data_TEEntry_OverideRat))
						{
							return new ColumnRights(Privileges.CSP_Data_TEEntry_OverideRat, Privileges.CSP_Data_TEEntry_OverideRat, DataService.Authorization.Privileges);
						}

						if (row.IsNull("activity_KEY"))
						{
							return new ColumnRights(Privileges.CSP_Data_TEEntry_OverideRat, Privileges.CSP_Data_TEEntry_OverideRat, DataService.Authorization.Privileges);
						}

						DataSet activity = DataService.GetByKey(Entities.Activity.Name, ActivityEntity.ActivityKey, row["activity_KEY"]);
						if (activity.Tables[0].Rows.Count != 1)
						{
							return new ColumnRights(Privileges.CSP_Data_TEEntry_OverideRat, Privileges.CSP_Data_TEEntry_OverideRat, DataService.Authorization.Privileges);
						}
						break;
					case "amount":
						// amount uses the WIP amount rights when the user lacks the entry action,
						// has no activity or an unmatched activity, or when the activity's method
						// is Amount. Otherwise it falls to the staff-based rights.
						if (!privileges.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE))
						{
							return new ColumnRights(Privileges.CSP_Data_TEEntry_WIPAmount_View, Privileges.CSP_Actions_TEEntry_EnterTE, DataService.Authorization.Privileges);
						}

						if (row.IsNull("activity_KEY"))
						{
							return new ColumnRights(Privileges.CSP_Data_TEEntry_WIPAmount_View, Privileges.CSP_Actions_TEEntry_EnterTE, DataService.Authorization.Privileges);
						}

						DataTable activityMethodTable = DataService.QueryTable(
							Entities.Activity
								.Restrict(Fields.ActivityKey == (int)row["activity_KEY"])
								.DropAllBut(Fields.ActivityMethodKey));
						if (activityMethodTable.Rows.Count != 1)
						{
							return new ColumnRights(Privileges.CSP_Data_TEEntry_WIPAmount_View, Privileges.CSP_Actions_TEEntry_EnterTE, DataService.Authorization.Privileges);
						}

						if (activityMethodTable.Rows[0].Field<ActivityMethod>(ActivityEntity.ActivityMethodKey) == ActivityMethod.Amount)
						{
							return new ColumnRights(Privileges.CSP_Data_TEEntry_WIPAmount_View, Privileges.CSP_Actions_TEEntry_EnterTE, DataService.Authorization.Privileges);
						}
						break;
				}
			}

			if ((int)row["staff_KEY"] == DataService.Authorization.StaffKey)
			{
				return new ColumnRights(Privileges.CSP_Actions_TEEntry, Privileges.CSP_Data_TEEntry_EnterTE_ForSelf, DataService.Authorization.Privileges);
			}
			else
			{
				return new ColumnRights(Privileges.CSP_Actions_TEEntry, Privileges.CSP_Data_TEEntry_EnterTE_ForOthers, DataService.Authorization.Privileges);
			}
		}


		private static bool IsOtherStaff(DataRow row, DataRowVersion version, IDataService dataService)
		{
			// The explicit cast throws if the staff key is DBNull.
			return (int)row["staff_KEY", version] != dataService.Authorization.StaffKey;
		}

		private static bool IsCurrentStaff(DataRow row, DataRowVersion version, IDataService dataService)
		{
			return !IsOtherStaff(row, version, dataService);
		}

		/// <summary>
		/// DBNull.Value is not null, so it passes the null test. It then fails the int unboxing and
		/// is reported as an ArgumentException, as is any boxed key that is not an int.
		/// </summary>
		private static bool IsBillingType(object sheetEntryType)
		{
			if (sheetEntryType == null)
			{
				throw new ArgumentNullException("sheetEntryType");
			}

			try
			{
				int typeKey = (int)sheetEntryType;
				// Only type keys 2 and 3 count as billing here.
				return typeKey == 2 || typeKey == 3;
			}
			catch (InvalidCastException castException)
			{
				throw new ArgumentException("Cannot cast to an existing SheetEntryType.", "sheetEntryType", castException);
			}
		}

		/// <summary>
		/// Only changed rows of types other than advanced billing, billing and credit are checked.
		/// A row is tested when its date before or after the change lies before the firm's period
		/// begin date.
		/// </summary>
		private static void ValidateSheetEntryDates(DataRow row, ServerTableModuleContext context)
		{
			var privileges = context.DataService.Authorization.Privileges;
			var entryType = (SheetEntryType)row.GetMostRecentValue("sheet_entry_type_KEY");

			if (row.RowState == DataRowState.Unchanged
				|| entryType == SheetEntryType.AdvancedBilling
				|| entryType == SheetEntryType.Billing
				|| entryType == SheetEntryType.Credit)
			{
				return;
			}

			var leastRecentDate = row.GetLeastRecentValue<DateTime?>("entry_date");
			var mostRecentDate = row.GetMostRecentValue<DateTime?>("entry_date");
			var periodBeginDate = context.FirmSettings.PeriodBeginDate;

			// Lifted nullable comparisons are false when either side is null, so a missing date
			// never triggers the prior-period rules.
			if (leastRecentDate < periodBeginDate || mostRecentDate < periodBeginDate)
			{
				var language = context.DataService.LanguageProvider.Language;

				// This is an else-if chain, so only the first missing privilege is reported.
				// Example: a user who has EditPrior but lacks both the amount and the hours
				// privileges, and who changes both amount and units, sees only the amount error.
				if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior))
				{
					SetRowAndColumnError(row, "entry_date", ServerStrings.SheetEntrySecurity_SecurityPrivilegeError_EditPriorToCurrentPeriod(language));
				}
				else if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Amount) && row.IsModified("amount"))
				{
					string error = ServerStrings.SheetEntrySecurity_PriorPeriodEditError(language);
					SetRowAndColumnError(row, "amount", error);
				}
				else if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Hours) && row.IsModified("units"))
				{
					string error = ServerStrings.SheetEntrySecurity_PriorPeriodEditHoursError(language);
					SetRowAndColumnError(row, "units", error);
				}
				else if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Date) && row.IsModified("entry_date"))
				{
					string error = ServerStrings.SheetEntrySecurity_PriorPeriodEditDateError(language);
					SetRowAndColumnError(row, "entry_date", error);
				}
				else if (!privileges.HasRole(Privileges.CSP_Data_TEEntry_EditPrior_Other))
				{
					// The link and custom-value test runs only when the column check left no row
					// error.
					ValidateOtherEditPriorSheetEntrySecurity(row, language);
					if (string.IsNullOrEmpty(row.RowError))
					{
						if (IsLinksOrCustomValuesModified(row.Table.DataSet, (int)row.GetMostRecentValue("sheet_entry_KEY")))
						{
							row.RowError = ServerStrings.SheetEntrySecurity_LinkCustomValueError(language);
						}
					}
				}
			}
		}

		/// <summary>
		/// Always sets the column error, but keeps any row error that is already there, so the
		/// first message stays on the row.
		/// </summary>
		private static void SetRowAndColumnError(DataRow row, string columnName, string errorMessage)
		{
			row.SetColumnError(columnName, errorMessage);
			if (string.IsNullOrEmpty(row.RowError))
			{
				row.RowError = errorMessage;
			}
		}

		/// <summary>
		/// Flags any changed column outside the exempt list, but only if the SheetEntryEntity
		/// column descriptors mark it as persisted. Columns that have no descriptor or are not
		/// persisted are ignored.
		/// </summary>
		private static void ValidateOtherEditPriorSheetEntrySecurity(DataRow row, CultureInfo language)
		{
			foreach (DataColumn dataColumn in row.Table.Columns)
			{
				string columnName = dataColumn.ColumnName;
				if (columnName != "amount"
					&& columnName != "amount_is_overridden"
					&& columnName != "calculated_amount"
					&& columnName != "units"
					&& columnName != "entry_date"
					&& columnName != "row_version"
					&& columnName != "update__staff_KEY"
					&& columnName != "approved_date"
					&& columnName != "approved__staff_KEY"
					&& columnName != "posted_date"
					&& columnName != "posted__staff_KEY"
					&& columnName != "complete"
					&& row.IsModified(columnName))
				{
					var columnDescriptor =
						SheetEntryEntity.Instance.ColumnDescriptors.FirstOrDefault(
							x => x.ColumnName == columnName);
					if (columnDescriptor != null && columnDescriptor.Persisted)
					{
						row.RowError = ServerStrings.SheetEntrySecurity_SecurityPrivilegeError_EditPriorToCurrentPeriod(language);
						// For a deleted row, the loop stops at the first offending column and sets
						// no column error.
						if (row.RowState == DataRowState.Deleted)
						{
							break;
						}
						row.SetColumnError(dataColumn, ServerStrings.SheetEntrySecurity_SecurityPrivilegeError_EditPriorToCurrentPeriod(language));
					}
				}
			}
		}

		/// <summary>
		/// Returns true when this entry has changed custom values, or when it has link groups that
		/// either changed themselves or contain a changed link. Rows are matched by key and by the
		/// sheet entry table information key.
		/// </summary>
		private static bool IsLinksOrCustomValuesModified(DataSet dataSet, int key)
		{
			var customValueTable = dataSet.Tables["Custom_Value"];
			if (customValueTable != null)
			{
				if (customValueTable.AsEnumerable().Any(customValueRow => customValueRow.RowState != DataRowState.Unchanged
					&& customValueRow.GetMostRecentValue<int>(CustomValueEntity.RowKey) == key
					&& customValueRow.GetMostRecentValue<int>(CustomValueEntity.TableInformationKey) == TableInfo.SheetEntry.TableInformationKey))
				{
					return true;
				}
			}

			var linkGroupTable = dataSet.Tables["Link_Group"];
			var linkTable = dataSet.Tables["Link"];
			if (linkGroupTable != null)
			{
				var modifiedLinks = linkGroupTable.Rows.Cast<DataRow>()
					.Where(linkGroupRows => linkGroupRows.GetMostRecentValue(LinkGroupEntity.RowKey).Equals(key)
						&& linkGroupRows.GetMostRecentValue<int>(LinkGroupEntity.TableInformationKey) == TableInfo.SheetEntry.TableInformationKey)
						.Select(linkGroupRows => new
						{
							linkGroupRows,
							linkGroupKey = linkGroupRows.GetMostRecentValue(LinkGroupEntity.LinkGroupKey)
						})
						.Where(b => b.linkGroupRows.RowState != DataRowState.Unchanged
						|| (linkTable != null && linkTable.Rows.Cast<DataRow>()
							.Any(linkRow => linkRow.GetMostRecentValue(LinkEntity.LinkGroupKey).Equals(b.linkGroupKey)
							&& linkRow.RowState != DataRowState.Unchanged)))
						.Select(b => b.linkGroupRows);

				if (modifiedLinks.Any())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the first negative column name, checking amount before units. Example: amount 0
		/// and units -2 gives "units". It returns null for deleted and unchanged rows, for holders
		/// of the negative WIP privilege, and for changes that are only approval or posting.
		/// </summary>
		private static string ValidateNegativeWipSecurity(DataRow row, ServerTableModuleContext context)
		{
			var privileges = context.DataService.Authorization.Privileges;

			if (row.RowState != DataRowState.Deleted
				&& row.RowState != DataRowState.Unchanged
				&& !privileges.HasRole(Privileges.CSP_Data_TEEntry_NegWIP) 
				&& !PracticeSchema.TableModules.SheetEntry.OnlyHasApprovalOrPostingChanges(row))
			{
				// The as cast yields null for DBNull and for any non-decimal value, so those
				// values are never treated as negative.
				decimal? amount = row["amount"] as decimal?;
				if (amount.HasValue && amount.Value < 0)
				{
					return "amount";
				}

				decimal? units = row["units"] as decimal?;
				if (units.HasValue && units.Value < 0)
				{
					return "units";
				}
			}

			return null;
		}

		#endregion
	}
}
