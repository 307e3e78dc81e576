/*
 * Registers a deferred integrity test whenever Ledger_Entry or Ledger_Entry_Application rows
 * change. The descriptor ties the validation view to the changed data three ways: by application
 * key, and by the from and to ledger entry keys matched to each entry's own key. From these it
 * builds a query limited to the proposed changes. When the test runs, any rows the view returns
 * become one constraint violation, and each row's REASON value is turned into a localized message.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	[ContainsConstraintSchedulers]
	internal static class LedgerEntryApplicationMultipleValidationCheck
	{
		[SchedulesTestOf("Ledger_Entry")]
		[SchedulesTestOf("Ledger_Entry_Application")]
		public static void RunConstraint(CommonRequestContext context, DataSet changes)
		{
			var queryDescriptor = new ConstraintViolationQueryDescriptor(
							new PhysicalTableReference("vv_Ledger_Entry_Application_Multiple_Validation"),
							new EntityRelationship(Fields.LedgerEntryApplicationKey,LedgerEntryApplicationEntity.Instance,null),
							new EntityRelationship(Fields.FromLedgerEntryKey, LedgerEntryEntity.Instance, Fields.LedgerEntryKey),
							new EntityRelationship(Fields.ToLedgerEntryKey, LedgerEntryEntity.Instance, Fields.LedgerEntryKey)
						);
			Func<Expression> queryDelegate = queryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
			// A null delegate means no change touches the view, so no test is registered.
			if (queryDelegate == null)
				return;

			// The query is run when the context runs its integrity tests, not now.
			context.AddIntegrityConstraintTest(() =>
			{
				var query = queryDelegate();
				if ((object)query == null)
					return;

				var result = context.DataService.QueryTable(query);
				// An empty result means every changed application passed validation.
				if (result.Rows.Count < 1)
					return;


				queryDescriptor.BuildAndThrowDataConstraintViolation(
					result,
					x =>
					{
						var reason = x.Field<string>("REASON");
						if (reason == "ClientDoesNotMatch")
						{
							return ServerStrings.LedgerEntryApplicationMultipleValidationCheck_ClientDoesNotMatch(context.DataService.LanguageProvider.Language).Format("<Client>");
						}
						else if (reason == "FromSideIsUnposted")
						{
							return ServerStrings.LedgerEntryApplicationMultipleValidationCheck_FromSideIsUnposted(context.DataService.LanguageProvider.Language);
						}
						else if (reason == "InvalidTypes")
						{
							var language = context.DataService.LanguageProvider.Language;
							// The message names the ledger entry types of both sides, read from
							// the view row and described in the request language.
							return ServerStrings.LedgerEntryApplicationMultipleValidationCheck_InvalidTypes(language).Format(EnumerationExtensions.GetDescription(language, x.Field<LedgerEntryType>(Fields.FromLedgerEntryLedgerEntryTypeKey.Name)), EnumerationExtensions.GetDescription(language, x.Field<LedgerEntryType>(Fields.ToLedgerEntryLedgerEntryTypeKey.Name)));
						}
						// Any other reason is passed back unchanged as the message text.
						return reason;
					});
			});
		}
	}
}
