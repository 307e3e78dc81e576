using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Checks add, edit, delete and read rights per row from the row's state and sets a localised
	/// row error when a check fails.
	/// </summary>
	class BasicSecurity
	{
		private readonly Privilege _viewPrivilege;
		private readonly Privilege _addPrivilege;
		private readonly Privilege _editPrivilege;
		private readonly Privilege _deletePrivilege;
		private readonly IDataService _dataService;

		/// <summary>
		/// Create a new instance of BasicSecurity
		/// </summary>
		/// <param name="viewPrivilege">A View privilege that will be checked privileges of the caller to see if they have the View role.</param>
		/// <param name="addPrivilege">An Add privilege that will be checked privileges of the caller to see if they have the Add role.</param>
		/// <param name="editPrivilege">An Edit privilege that will be checked privileges of the caller to see if they have the Edit role.</param>
		/// <param name="deletePrivilege">An Delete privilege that will be checked privileges of the caller to see if they have the Delete role.</param>
		public BasicSecurity(IDataService dataService, Privilege viewPrivilege, Privilege addPrivilege, Privilege editPrivilege, Privilege deletePrivilege)
		{
			_dataService = dataService;
			_viewPrivilege = viewPrivilege;
			_addPrivilege = addPrivilege;
			_editPrivilege = editPrivilege;
			_deletePrivilege = deletePrivilege;
		}

		/// <summary>
		/// Validates the security based on the row state. Returns true if validation was successful for handling.
		/// </summary>
		public bool ValidateSecurity(DataRow row)
		{
			switch (row.RowState)
			{
				case DataRowState.Added:
					if ((_addPrivilege == null) || (_dataService.Authorization.Privileges.HasRole(_addPrivilege) == false && !MergeSecurity.HasMergeRights(row)))
					{
						row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Add(_dataService.LanguageProvider.Language);
						return false;
					}
					break;
				case DataRowState.Modified:
					if ((_editPrivilege == null) || (_dataService.Authorization.Privileges.HasRole(_editPrivilege) == false && !MergeSecurity.HasMergeRights(row)))
					{
						row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Edit(_dataService.LanguageProvider.Language);
						return false;
					}
					break;
				case DataRowState.Deleted:
					if ((_deletePrivilege == null) || (_dataService.Authorization.Privileges.HasRole(_deletePrivilege) == false && !MergeSecurity.HasMergeRights(row)))
					{
						row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Delete(_dataService.LanguageProvider.Language);
						return false;
					}
					break;
				// Unchanged rows need no check and always pass.
				case DataRowState.Unchanged:
					break;
				// Any other state, such as Detached, is treated as a read and needs the View
				// privilege.
				default:
					if ((_viewPrivilege == null) || (_dataService.Authorization.Privileges.HasRole(_viewPrivilege) == false))
					{
						row.RowError = ServerStrings.ErrorMessage_SecurityNotGranted_Read(_dataService.LanguageProvider.Language);
						return false;
					}
					break;
			}
			return true;
		}
	}
}
