using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common.Security;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Encapsulates row and column security validation for the <see cref="StaffModule"/>.
	/// </summary>
	internal class StaffSecurity
	{
		#region Construction and Destruction
		/// <summary>
		/// Initializes a new instance of the <see cref="StaffSecurity"/> class.
		/// </summary>
		/// <param name="dataService">The data service.</param>
		public StaffSecurity(IDataService dataService)
		{
			// Row validation uses the privileges captured here. ApplySecurity and the table access
			// checks read Authorization.Privileges again on each call.
			_privileges=dataService.Authorization.Privileges;
			_dataService=dataService;
		}

		#endregion


		#region Data

		/// <summary>
		/// Shared by all instances. ForTable returns null when no privileges class is registered
		/// for "Staff".
		/// </summary>
		private static readonly ITablePrivileges    _tablePrivileges=TablePrivilegesFactory.Instance.ForTable("Staff");
		private readonly PrivilegesBase	            _privileges;
		private readonly IDataService               _dataService;

		#endregion


		#region Accessor Methods

		/// <summary>
		/// Gets the data service.
		/// </summary>
		/// <value>The data service.</value>
		protected IDataService DataService
		{
			get {return _dataService;}
		}

		/// <summary>
		/// Gets the table and column privilege requirements.
		/// </summary>
		/// <value>The table and column privilege requirements.</value>
		protected virtual ITablePrivileges TablePrivileges
		{
			get {return _tablePrivileges;}
		}

		#endregion


		#region Validation and Extraction

		/// <summary>
		/// Validates security for the row.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns>False if row fails security validation.</returns>
		public bool ValidateSecurity(DataRow row)
		{
			// Unchanged rows pass without any check.
			if (row.RowState==DataRowState.Unchanged) return true;	// Ignore unchanged data.

			CultureInfo culture            =DataService.LanguageProvider.Language;
			// A table other than Staff, or a user without the staff view role, fails the whole
			// row.
			if (!HasChangeTableAccess(row.Table))
			{
				row.RowError=StringFormatter.Format(ServerStrings.ErrorMessage_ViewPermissionNotGranted(culture),
					row.Table.GetDisplayTableName());
				return false;
			}
			switch (row.RowState)
			{
				case DataRowState.Added:
				{
				
					// Without the add role, a user may add only a row whose staff key is their
					// own.
					if (!_privileges.HasRole(Privileges.CSP_Data_Staff_Add) &&
						IsOtherStaff(row,DataRowVersion.Current))
					{
						row.RowError=StringFormatter.Format(ServerStrings.ErrorMessage_AddOtherPermissionNotGranted(culture),
							row.Table.GetDisplayTableName());
						return false;
					}

					// IsOtherStaffOffice always returns false here, so the office checks never
					// reject a row.
					if (!_privileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSO) && IsOtherStaffOffice(row,DataRowVersion.Current))
					{
						row.RowError=StringFormatter.Format(ServerStrings.ErrorMessage_AddToOtherOfficesPermissionNotGranted(culture),
							row.Table.GetDisplayTableName(), "<Offices>");
						return false;
					}

					// Every column the user cannot change must still hold its default value. Each
					// offending column gets its own error, and then the row fails.
					foreach (DataColumn col in row.Table.Columns)
					{
						if (!TablePrivileges.ColumnPrivileges.CanChange(col.ColumnName, _privileges)
							&& !row[col.ColumnName].Equals(row.Table.Columns[col.ColumnName].DefaultValue))
						{
							row.SetColumnError(col.ColumnName,StringFormatter.Format(ServerStrings.ErrorMessage_EditPermissionNotGranted(culture),
								row.Table.GetDisplayTableName()));
						}
					}
					if (row.HasErrors) return false;

					break;
				}
				case DataRowState.Deleted:
				{
					// A deleted row has only an Original version, so the staff key is read from
					// it.
					if (!_privileges.HasRole(Privileges.CSP_Data_Staff_Delete) &&
						IsOtherStaff(row,DataRowVersion.Original))
					{
						row.RowError=StringFormatter.Format(ServerStrings.ErrorMessage_DeleteOtherPermissionNotGranted(culture),
							row.Table.GetDisplayTableName());
						return false;
					}
					if (!_privileges.HasRole(Privileges.CSP_Data_Staff_Delete_MOSO) && IsOtherStaffOffice(row,DataRowVersion.Original))
					{
						row.RowError=StringFormatter.Format(ServerStrings.ErrorMessage_DeleteFromOtherOfficesPermissionError(culture),
							row.Table.GetDisplayTableName(), "<Offices>");
						return false;
					}
					break;
				}
				case DataRowState.Modified:
				{

					// Edits are judged by the original staff key, so changing the key does not get
					// around the check.
					if (!_privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others) &&
						IsOtherStaff(row,DataRowVersion.Original))
					{
						row.RowError=StringFormatter.Format(ServerStrings.ErrorMessage_EditOtherPermissionError(culture),
							row.Table.GetDisplayTableName());
						return false;
					}
					if (!_privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others_MOSO) && IsOtherStaffOffice(row,DataRowVersion.Original))
					{
						row.RowError=StringFormatter.Format(ServerStrings.ErrorMessage_EditFromOtherOfficesPermissionError(culture),
							row.Table.GetDisplayTableName(), "<Offices>");
						return false;
					}

					// A restricted column passes as long as its value equals the original.
					foreach (DataColumn col in row.Table.Columns)
					{
						if (!TablePrivileges.ColumnPrivileges.CanChange(col.ColumnName,_privileges)
							&& !row[col.ColumnName].Equals(row[col.ColumnName,DataRowVersion.Original]))
						{
							row.SetColumnError(col.ColumnName,StringFormatter.Format(ServerStrings.ErrorMessage_EditPermissionNotGranted(culture),
								row.Table.GetDisplayTableName()));
						}
					}
					if (row.HasErrors) return false;

					break;
				}
			}
			return true;
		}



		/// <summary>
		/// Applies the security policy to the specified <see cref="DataTable"/>.
		/// </summary>
		/// <param name="dataTable">The data table.</param>
		/// <remarks>
		/// Implementations should (at a minimum) perform the following actions:
		/// <list type="bullet">
		/// <item><term>Remove all rows in the input table if <see cref="HasViewTableAccess"/> is <see langword="false"/>.</term>
		/// <description>This can include any predefined criteria that a user does not have access to.</description></item>
		/// <item><term>Filter any output rows that the user does not have access to view.</term>
		/// <description>This is typically accomplished by calling <see cref="IsOtherStaff"/> or
		/// <see cref="IsOtherStaffOffice"/>.</description></item>
		/// <item><term>Evaluate column security permissions based on <see cref="ITablePrivileges"/>.</term>
		/// <description>Call ColumnPrivileges' <see cref="ColumnPrivilegesExtensions.CanView"/> to determine if the user can
		/// see the data in the specified column.  Remove or null data from any rows for columns that the user does not have privileges to
		/// see.  Call ColumnPrivileges' <see cref="ColumnPrivilegesExtensions.CanChange"/> to determine if the user can
		/// change data in the specified column.  Set the column's <see cref="DataColumn.ReadOnly"/> property to true if the user does not
		/// have privileges to change data in its corresponding column.</description>
		/// </item>
		/// </list>
		/// </remarks>
		public virtual void ApplySecurity(DataTable dataTable)
		{
			// Rows are removed from last to first so the remaining indices stay valid.
			if (!HasViewTableAccess(dataTable))
			{
				for (int i=dataTable.Rows.Count-1;i>=0;i--)
				{
					DataRow row=dataTable.Rows[i];
					dataTable.Rows.Remove(row);
				}
			}
			else if (!_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View_Others))
			{
				// Without the view-others role, only the row with the user's own staff key stays.
				for (int i=dataTable.Rows.Count-1;i>=0;i--)
				{
					DataRow row=dataTable.Rows[i];
					if (IsOtherStaff(row,DataRowVersion.Original))
					{
						dataTable.Rows.Remove(row);
					}
				}
			}
			else if (!_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View_Others_MOSO))
			{
				// IsOtherStaffOffice always returns false, so this branch removes nothing.
				for (int i=dataTable.Rows.Count-1;i>=0;i--)
				{
					DataRow row=dataTable.Rows[i];
					if (IsOtherStaffOffice(row,DataRowVersion.Original))
					{
						dataTable.Rows.Remove(row);
					}
				}
			}

			foreach (DataColumn col in dataTable.Columns)
			{
				ColumnPrivileges    colPrivileges=TablePrivileges.ColumnPrivileges.Find(col.ColumnName);

				if (!colPrivileges.CanView(_privileges))
				{
					// ReadOnly is lifted so the hidden value can be overwritten, and set again
					// afterwards.
					col.ReadOnly=false;
					foreach (DataRow row in dataTable.Rows)
					{
						if (row.RowState!=DataRowState.Deleted)
						{
							// According to MSDN: SetNull cannot be called if the column exists in a strongly typed DataSet or if ReadOnly is true... 
							// so we have to call AcceptChanges so that the row isn't in the wrong RowState
							if (col.DataType==typeof(string))
							{
								// Hidden strings become empty; hidden values of other types become
								// DBNull.
								row[col.Ordinal]=string.Empty;
							}
							else
							{
								row[col.Ordinal]=DBNull.Value;
							}
							row.AcceptChanges();
						}
					}
					col.ReadOnly=true;
				}
				else if (!colPrivileges.CanChange(_privileges))
				{
					// Visible columns the user cannot change become read-only.
					col.ReadOnly=true;
				}
			}
		}

		/// <summary>
		/// Determines whether the user has privileges to view the staff table.
		/// The permission sets should be described by <see cref="ITablePrivileges"/>.
		/// </summary>
		/// <param name="dataTable">The data table.</param>
		/// <returns>
		/// 	<c>true</c> if the table can be viewed by this user; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// Implementations will typically call <see cref="IPrivilegeCollection.HasRole(string)"/>
		/// on <see cref="ICommonDataService.Authorization"/>
		/// to determine whether the user has access to <see cref="ITablePrivileges.TableName"/>.
		/// </remarks>
		public virtual bool HasViewTableAccess(DataTable dataTable)
		{
			return dataTable.TableName.Equals("Staff") && _dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View);
		}

		/// <summary>
		/// Determines whether the user has privileges to change the staff table.
		/// The permission sets should be described by <see cref="ITablePrivileges"/>.
		/// </summary>
		/// <param name="dataTable">The data table.</param>
		/// <returns>
		/// 	<c>true</c> if the table can be updated by this user; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// Implementations will typically call <see cref="IPrivilegeCollection.HasRole(string)"/>
		/// on <see cref="ICommonDataService.Authorization"/>
		/// to determine whether the user has privileges to update the columns in
		/// <see cref="ITablePrivileges.TableName"/>.
		/// </remarks>
		public virtual bool HasChangeTableAccess(DataTable dataTable)
		{
			return dataTable.TableName.Equals("Staff") && _dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_View);
		}


		/// <summary>
		/// Determines whether the specified row (identified by table <see cref="DataRow.Table"/> is 
		/// the current user (according to <see cref="ICommonDataService.Authorization"/>).
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="version">The version.  Must be either <see cref="DataRowVersion.Current"/> or <see cref="DataRowVersion.Original"/>.</param>
		/// <returns>True if the specified row does not belong to the current user.</returns>
		/// <remarks>		
		/// Returns true if the row's staff key value does not match the user's key.  
		/// </remarks>
		public virtual bool IsOtherStaff(DataRow row,DataRowVersion version)
		{
			// Only Staff rows can count as another staff member's; rows of other tables never do.
			// A DBNull key makes the cast throw.
			return (row.Table.TableName.Equals("Staff")&& (int)row["staff_KEY",version]!=DataService.Authorization.StaffKey);
		}

		/// <summary>
		/// Determines whether the specified row belongs to an office other than the current user's.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="version">The version.  Must be either <see cref="DataRowVersion.Current"/> or <see cref="DataRowVersion.Original"/>.</param>
		/// <returns>Always false.</returns>
		public virtual bool IsOtherStaffOffice(DataRow row, DataRowVersion version)
		{
			// Returns false for every row, so no office-based check or filter ever applies.
			return false;
		}
		#endregion
	}
}
