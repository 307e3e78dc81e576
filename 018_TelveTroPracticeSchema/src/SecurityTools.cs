/*
 * Provides static checks used when saving rows. One marks a row with an error unless the user's
 * privileges allow the change for the office involved. The other reports whether a row's edits
 * touch only an allowed set of columns.
 */
using System.Data;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Resources;

using System;
using TelveTro.PracticeSchema.TableModules;
using System.Linq;

namespace TelveTro.PracticeSchema {
	public static class SecurityTools {
		/// <summary>
		/// The error is set unless the user has samePrivilege and either the office restriction is
		/// null or a record matches officeCheckExpression under it. Unchanged rows throw.
		/// </summary>
		public static void MultipleOfficeCheck(IDataService dataService, DataRow row, Privilege samePrivilege, Privilege otherPrivilege, Func<CultureInfo, DataRowState,
			string> getRowError, Func<Expression, Expression> builder,
			Expression officeCheckExpression) {
			if(row.RowState == DataRowState.Unchanged) {
				throw new ArgumentException("row is unchanged", "row");
			}
			if(dataService.Authorization.Privileges.HasRole(samePrivilege)) {
				var restriction = Staff.OfficeSecurityRestriction(dataService, otherPrivilege, Fields.OfficeKey, builder);
				if(Equals(restriction, null) || dataService.Exists(officeCheckExpression.Restrict(restriction))) {
					return;
				}
			}
			row.RowError = getRowError(dataService.LanguageProvider.Language, row.RowState);
		}

		/// <summary>
		/// Returns false on the first persisted column that is present in the table, is outside
		/// approvePostingCols, and is modified. Columns missing from the table are ignored.
		/// </summary>
		public static bool OnlyHasApprovalOrPostingChanges(DataRow row, string[] approvePostingCols, DataColumnDescriptorCollection columnDescriptors) {
			var cols = row.Table.Columns;
			foreach(var cd in columnDescriptors) {
				if(cd.Persisted && cols.Contains(cd.ColumnName) && !approvePostingCols.Contains(cd.ColumnName) && DataSetTools.IsModified(row, cd.ColumnName))
					return false;
			}
			return true;
		}
	}
}
