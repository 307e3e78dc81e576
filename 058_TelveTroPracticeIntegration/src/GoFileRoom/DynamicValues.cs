/*
 * Resolves a bracketed placeholder name to an index value for a report, taken from firm settings,
 * the current login, the report's date or title, or a single-column query on the client record,
 * which is joined to the staff, entity or office table where an ID is wanted. GetValue tests the
 * client-field names first and passes any unmatched name to a second method covering firm, report
 * and the remaining client fields. A name neither method knows yields IndexValue.Empty.
 * Client-based placeholders also return Empty when clientKey is null. Names must match exactly,
 * including brackets and case.
 */
using System;
using System.Globalization;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Integration.GoFileRoom {
	internal static class DynamicValues {
		/// <summary>
		/// Each client lookup restricts Client to the given key, keeps one column and reads it with
		/// QueryScalar. The "as string" cast turns a result that is not a string into null before
		/// it reaches IndexValue.
		/// </summary>
		public static IndexValue GetValue(string placeholderName, string valueFormat, IDataService dataService, FirmSettings firmSettings, int? clientKey, DateTime reportDate, string reportTitle) {
			if (placeholderName == "[Client Associate]") {
				// The associate's staff key is renamed to StaffKey so that the join with Staff
				// matches on that field, and only StaffId is kept. The manager and partner lookups
				// follow the same pattern.
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.AssociateStaffKey).Rename(Fields.AssociateStaffKey, Fields.StaffKey).Join(Entities.Staff, Fields.StaffKey).DropAllBut(Fields.StaffId)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Sort]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.Description)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Entity]") {
				// Entity and office lookups join on the client's own key column, so they need no
				// rename.
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.EntityKey).Join(Entities.Entity, Fields.EntityKey).DropAllBut(Fields.EntityId)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client ID]") {
				return clientKey != null ? new IndexValue(Utilities.GetClientId(clientKey.Value, dataService)) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Manager]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.ManagerStaffKey).Rename(Fields.ManagerStaffKey, Fields.StaffKey).Join(Entities.Staff, Fields.StaffKey).DropAllBut(Fields.StaffId)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Name 1]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.Name1)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Name 2]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.Name2)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Office]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.OfficeKey).Join(Entities.Office, Fields.OfficeKey).DropAllBut(Fields.OfficeId)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Partner]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.PartnerStaffKey).Rename(Fields.PartnerStaffKey, Fields.StaffKey).Join(Entities.Staff, Fields.StaffKey).DropAllBut(Fields.StaffId)) as string) : IndexValue.Empty;
			}
			// Reached only when none of the names above matched. All arguments are passed through
			// unchanged.
			return GetValue_ReduceCyclomaticComplexity(placeholderName, valueFormat, dataService, firmSettings, clientKey, reportDate, reportTitle);
		}

		private static IndexValue GetValue_ReduceCyclomaticComplexity(string placeholderName, string valueFormat, IDataService dataService, FirmSettings firmSettings, int? clientKey, DateTime reportDate, string reportTitle) {
			if (placeholderName == "[Firm Current Period End Date]") {
				// valueFormat is a .NET date format string. The invariant culture keeps month
				// names and separators independent of the machine's locale.
				return new IndexValue(firmSettings.PeriodEndDate.ToString(valueFormat, CultureInfo.InvariantCulture));
			}

			if (placeholderName == "[Firm Current Year End Date]") {
				return new IndexValue(firmSettings.YearEndDate.ToString(valueFormat, CultureInfo.InvariantCulture));
			}

			if (placeholderName == "[Firm Name]") {
				return new IndexValue(FirmSettings.Instance.Name1);
			}

			if (placeholderName == "[Firm Name 2]") {
				return new IndexValue(FirmSettings.Instance.Name2);
			}

			if (placeholderName == "[Current Login Staff ID]") {
				// Reads the staff ID from the data service's authorization rather than from any
				// client.
				return new IndexValue(dataService.Authorization.StaffId);
			}

			if (placeholderName == "[Client Fiscal Year End Month]") {
				if (clientKey != null) {
					// The pattern match accepts only an int from 1 to 12. A null, non-int or
					// out-of-range value gives Empty instead of throwing in the DateTime
					// constructor.
					if (dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.FiscalYearEndMonth)) is int month && month >= 1 && month <= 12) {
						// The date exists only to be formatted as a month, so any valid year and
						// day would give the same result; for example, month 6 formats as "June".
						var tempDate = new DateTime(1978, month, 01, 0, 0, 0);
						return new IndexValue(tempDate.ToString("MMMM", CultureInfo.InvariantCulture));
					}

					return IndexValue.Empty;
				}

				return IndexValue.Empty;
			}

			if (placeholderName == "[Client Individual First Name]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.IndividualFirstName)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Individual Last Name]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.IndividualLastName)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Industry Code]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.IndustryCode)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Report Date]") {
				return new IndexValue(reportDate.ToString(valueFormat, CultureInfo.InvariantCulture));
			}

			if (placeholderName == "[Report Name]") {
				// The title is cut at its last " - " separator. For example, "Trial Balance -
				// Summary - March" becomes "Trial Balance - Summary". A title without the
				// separator is returned whole.
				int lastLineSeparatorIndex = reportTitle.LastIndexOf(" - ", StringComparison.Ordinal);
				return new IndexValue(lastLineSeparatorIndex == -1 ? reportTitle : reportTitle.Substring(0, lastLineSeparatorIndex));
			}

			if (placeholderName == "[Client Spouse First Name]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.SpouseFirstName)) as string) : IndexValue.Empty;
			}

			if (placeholderName == "[Client Spouse Last Name]") {
				return clientKey != null ? new IndexValue(dataService.QueryScalar(Entities.Client.Restrict(Fields.ClientKey == clientKey.Value).DropAllBut(Fields.SpouseLastName)) as string) : IndexValue.Empty;
			}

			// Unknown placeholder names resolve to an empty value rather than raising an error.
			return IndexValue.Empty;
		}
	}
}
