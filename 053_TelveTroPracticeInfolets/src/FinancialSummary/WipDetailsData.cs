/*
 * Returns open, posted sheet entries dated up to the firm's period end for one client or that
 * client's family. The rows are joined with client, activity, activity method and activity class
 * descriptions, and filtered by billing office security. Each row is tagged with a
 * drilldownEnabled flag derived from time-entry privileges. Calculate composes the whole
 * expression first and makes a single QueryTable call at the end.
 */
using JetBrains.Annotations;
using TelveTro.Practice.Core.Facade;
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
	public static class WipDetailsData
	{
		public static DataTable Calculate(
			ICommonDataService dataService,
			int clientKey,
			bool byClientFamily
			)
		{

			// Period end plus one day, paired with a strict less-than, so entries dated on the
			// period end day are kept. A period ending on day D gives day D+1, so an entry on D
			// passes while one on D+1 does not.
			DateTime nextPeriod = TelveTro.PracticeSchema.Settings.FirmSettings.Instance.PeriodEndDate.AddDays(1);

			Expression clientCriteria;
			// Family mode matches every client whose PrincipalClientKey equals clientKey.
			if (!byClientFamily)
				clientCriteria = Fields.ClientKey == clientKey;
			else
				clientCriteria = (Fields.ClientKey).In(Entities.Client.Restrict(Fields.PrincipalClientKey == clientKey).DropAllBut(Fields.ClientKey));

			FieldReference billingRateTypeDescription = new FieldReference("billing_rate_type__description");

			Expression privilegeRestriction = TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(dataService,
				Privileges.CSP_Data_TEEntry_EnterTE_ForSelf,
				Fields.StaffKey,
				Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSS,
				Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO,
				Fields.StaffOfficeKey);

			// A null restriction makes drilldown true for all rows; otherwise each row gets true
			// or false from the privilege check on its staff key and staff office.
			var drilldownEnabled = (privilegeRestriction is null)
									? (Expression)true
									: Expression.IfThenElse(privilegeRestriction, true, false);

			// Rows need nonzero open units or amount and a posted staff key. Staff OfficeKey
			// becomes StaffOfficeKey so the privilege expression can reach the staff's office.
			// Method and class keys take the sheet entry's Activity-prefixed names so the joins
			// match, and the three Description columns get distinct names. ActivityKey is dropped
			// last because the activity join needs it.
			Expression dataQuery = (Entities.SheetEntry
				.Join
				(
					Entities.Staff.DropAllBut(
						Fields.StaffKey,
						Fields.OfficeKey
						).Rename(
							Fields.OfficeKey,
							Fields.StaffOfficeKey
							),

					Fields.StaffKey
				)
				.Restrict(Fields.PostedOpenUnits != 0 | Fields.PostedOpenAmount != 0)
				.Restrict(Expression.IsNotNull(Fields.PostedStaffKey))
				.Restrict(Fields.EntryDate < nextPeriod)
				.Restrict(clientCriteria)
				.DropAllBut
				(
					Fields.SheetEntryKey,
					Fields.ClientKey,
					Fields.EngagementDescription,
					Fields.ProjectDescription,
					Fields.StaffKey,
					Fields.StaffOfficeKey,
					Fields.StaffDescription,
					Fields.ActivityKey,
					Fields.EntryDate,
					Fields.SheetDate,
					Fields.StaffBillingRateKey,
					billingRateTypeDescription,
					Fields.UnitPrice,
					Fields.PostedOpenUnits,
					Fields.PostedOpenAmount,
					Fields.EngagementKey,
					Fields.ActivityActivityClassKey,
					Fields.ActivityActivityMethodKey
				)
				.Join
				(
					Entities.Client.DropAllBut
					(
						Fields.ClientId,
						Fields.ClientKey
					),
					Fields.ClientKey
				)
				.Join
				(
					Entities.Activity.DropAllBut
					(
						Fields.ActivityKey,
						Fields.Description
					).Rename(
						Fields.Description,
						new FieldReference("activity__description")
					),
					Fields.ActivityKey
				)
				.Join
				(
					Entities.ActivityMethod.DropAllBut
					(
						Fields.ActivityMethodKey,
						Fields.Description
					).Rename(
						Fields.ActivityMethodKey,
						Fields.ActivityActivityMethodKey
					)
					.Rename
					(
						Fields.Description,
						new FieldReference("activity_method__description")
					),
					Fields.ActivityActivityMethodKey
				)
				.Join
				(
					Entities.ActivityClass.DropAllBut
					(
						Fields.ActivityClassKey,
						Fields.Description
					)
					.Rename(
						Fields.ActivityClassKey,
						Fields.ActivityActivityClassKey
					).Rename(
						Fields.Description,
						new FieldReference("activity_class__description")
					),
					Fields.ActivityActivityClassKey
				)
				.Restrict(
					TableModules.Staff
						.OfficeSecurityRestriction(
							dataService,
							Privileges.CSP_Data_Billing_Bill_MOSO,
							Fields.OfficeKey,
							(officeRestriction) => Fields.EngagementKey.In(
								Entities.Engagement
									.Restrict(officeRestriction)
									.DropAllBut(Fields.EngagementKey)
							)
						)
				).Extend(
					"drilldownEnabled", drilldownEnabled
				)
				.Drop(Fields.ActivityKey)
				);

			return dataService.QueryTable(dataQuery);
		}
	}
}
