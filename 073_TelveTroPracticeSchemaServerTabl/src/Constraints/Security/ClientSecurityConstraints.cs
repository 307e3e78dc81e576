/*
 * For each row in the client table of the proposed changes, captures the row's most recent office
 * key and whether that key changed, then picks a check by row state. The check is passed as a
 * lambda to ServerTableModuleBase.PerformAction. Added, deleted and modified rows each call their
 * own Staff privilege check with two role flags and the token's office key. A true result puts a
 * localized multiple-office error on the row, not an exception; for deletes and edits, rows with
 * merge rights are spared.
 */
namespace TelveTro.PracticeSchema.Server.TableModules.Constraints.Security {
	using System.Diagnostics.CodeAnalysis;
	using System.Data;
	using TelveTro.Common;
	using TelveTro.Common.DataAccess.Server;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Security;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules;
	using JetBrains.Annotations;
	
	[ContainsConstraintSchedulers]
	internal class ClientSecurityConstraints {

		[SchedulesTestOf(ClientEntity._TableName)]
		public static void CheckForMultipleOfficesClientPrivileges(CommonRequestContext context, [CanBeNull] DataSet changes) {
			// A null changeset or a changeset without a client table means no client row changed,
			// so nothing is checked.
			if ( changes == null ) {
				return;
			}
		
			var clientAdded = changes.Tables[ClientEntity._TableName];
			if ( clientAdded != null ) {
				// Privileges and the authorization token are read once, before the loop, and every
				// row's lambda captures the same two objects.
				PrivilegesBase clientPrivileges = context.DataService.Authorization.Privileges;
				AuthorizationToken authorizationToken = context.DataService.Authorization;
				foreach ( DataRow addRow in clientAdded.Rows ) {
					DataRow modifiedClosureRow = addRow; // for closure
					DataRowState operation = modifiedClosureRow.RowState;
					// The `as int?` cast yields null whenever the value is not a boxed int, such
					// as DBNull, so a client without an office reaches the checks with a null key.
					var officeKey = DataSetTools.GetMostRecentValue(modifiedClosureRow, "office_KEY") as int?;
					bool officeKeyIsModified = DataSetTools.IsModified( modifiedClosureRow, "office_KEY" );
		
					// Rows in any other state, such as Unchanged, match no case and get no check.
					switch ( operation ) {
					
						case DataRowState.Added:
							ServerTableModuleBase.PerformAction( context, operation, () => {
								if ( PracticeSchema.TableModules.Staff.CheckAddPrivileges( officeKey, officeKeyIsModified,
									clientPrivileges.HasRole( Privileges.CSP_Data_Client_Add_MOSS ),
									clientPrivileges.HasRole( Privileges.CSP_Data_Client_Add_MOSO ),
									authorizationToken.OfficeKey ) ) {
									// A true result from the add check is treated as a failure;
									// the error text is chosen by the Added state.
									modifiedClosureRow.RowError = Client.GetMultipleOfficeSecurityErrorMessage( context.DataService.LanguageProvider.Language, DataRowState.Added );
								}
							} );
							break;

						case DataRowState.Deleted:
							ServerTableModuleBase.PerformAction( context, operation, () => {
								// Unlike the add and edit checks, the delete check is given no
								// office-key-modified flag.
								if ( PracticeSchema.TableModules.Staff.CheckDeletePrivileges( officeKey,
									clientPrivileges.HasRole( Privileges.CSP_Data_GalsaVellete_MOSS ),
									clientPrivileges.HasRole( Privileges.CSP_Data_GalsaVellete_MOSO ),
									authorizationToken.OfficeKey ) ) {
									// Merge rights exempt the row from the delete error even when
									// the privilege check fails.
									if ( !MergeSecurity.HasMergeRights( modifiedClosureRow ) ) {
										modifiedClosureRow.RowError = Client.GetMultipleOfficeSecurityErrorMessage( context.DataService.LanguageProvider.Language, DataRowState.Deleted );
									}
				
								}
							} );
							break;
		
						case DataRowState.Modified:
							ServerTableModuleBase.PerformAction( context, operation, () => {
								if ( PracticeSchema.TableModules.Staff.CheckUpdatePrivileges( officeKey, officeKeyIsModified,
									clientPrivileges.HasRole( Privileges.CSP_Data_Client_Edit_MOSS ),
									clientPrivileges.HasRole( Privileges.CSP_Data_Client_Edit_MOSO ),
									authorizationToken.OfficeKey ) ) {
									if ( !MergeSecurity.HasMergeRights( modifiedClosureRow ) ) {
										modifiedClosureRow.RowError = Client.GetMultipleOfficeSecurityErrorMessage( context.DataService.LanguageProvider.Language, DataRowState.Modified );
									}
								}
							} );
							break;
					} // operation is one of these
				} // foreach modified row
			} // if clients changed
		}
		
}

}
