/*
 * Exposes each localized message as a static method that looks up the resource whose key equals
 * the method's own name, taken with nameof, in the requested culture. Renaming a method therefore
 * changes the key it reads, so the resource entry has to be renamed with it. Every lookup goes
 * through the shared ResourceManager property, which the generated half of this partial class
 * creates on first use.
 */
using System;
using System.Globalization;
using static System.FormattableString;

namespace TelveTro.Common.SchemaUpdateTools {
	public partial class SchemaUpdateToolsStrings {
		/// <summary>
		/// ResourceManager.GetString falls back through parent cultures to the neutral resources,
		/// and a null culture means the current UI culture.
		/// </summary>
		public static string DatabaseSchemaUpdater_UpdatingSchemaMetaData(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseSchemaUpdater_UpdatingSchemaMetaData), currentCulture);
		}

		public static string DatabaseSchemaUpdater_UpdatingUniqueIdentifierAllocations(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseSchemaUpdater_UpdatingUniqueIdentifierAllocations), currentCulture);
		}

		public static string DatabaseSchemaUpdater_CheckingUsesOfReservedNames(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseSchemaUpdater_CheckingUsesOfReservedNames), currentCulture);
		}

		public static string DatabaseSchemaUpdater_CheckingDefaultConstraintNames(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseSchemaUpdater_CheckingDefaultConstraintNames), currentCulture);
		}

		public static string DatabaseSchemaUpdater_CreatingAutomaticBackup(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseSchemaUpdater_CreatingAutomaticBackup), currentCulture);
		}

		public static string DatabaseSchemaUpdater_Updating(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseSchemaUpdater_Updating), currentCulture);
		}

		public static string DatabaseSchemaBranch_UpdatingToVersionNumber(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseSchemaBranch_UpdatingToVersionNumber), currentCulture);
		}

		/// <summary>
		/// DatabaseUpdateCanceledException.GetMessage fills this template and the columns-not-found
		/// one with AdditionalErrorText, and fills the update-canceled template with a line break.
		/// </summary>
		public static string DatabaseUpdateCanceledException_FailedToFindPlan(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseUpdateCanceledException_FailedToFindPlan), currentCulture);
		}

		public static string DatabaseUpdateCanceledException_ColumnsNotFound(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseUpdateCanceledException_ColumnsNotFound), currentCulture);
		}

		public static string DatabaseUpdateCanceledException_DatabaseUpdateCanceled(CultureInfo currentCulture) {
			return ResourceManager.GetString(nameof(DatabaseUpdateCanceledException_DatabaseUpdateCanceled), currentCulture);
		}
	}
}
