/*
 * Registers a deferred test of the NSF applications view whenever Ledger_Entry_Application rows
 * change. The view's nsf__ledger_entry_KEY column is matched to both the to and the from ledger
 * entry key of an application, so a change on either side brings in the view row. Any rows
 * returned when the test runs become a violation carrying one fixed message.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	[ContainsConstraintSchedulers]
	internal static class LedgerEntryApplicationNsfApplicationsMatchCheck
	{

		[SchedulesTestOf("Ledger_Entry_Application")]
		public static void RunContraint(CommonRequestContext context, System.Data.DataSet changes)
		{
			var queryDescriptor = new ConstraintViolationQueryDescriptor(
							new PhysicalTableReference("vv_NSF_Applications_Match"),
							new EntityRelationship(new FieldReference("nsf__ledger_entry_KEY"),LedgerEntryApplicationEntity.Instance,Fields.ToLedgerEntryKey),
							new EntityRelationship(new FieldReference("nsf__ledger_entry_KEY"),LedgerEntryApplicationEntity.Instance,Fields.FromLedgerEntryKey)
						);
			Func<Expression> queryDelegate = queryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
			// A null delegate means the changes touch nothing in the view, so no test is added.
			if (queryDelegate == null)
				return;

			context.AddIntegrityConstraintTest(() =>
			{
				var query = queryDelegate();
				if ((object)query == null)
					return;

				var result = context.DataService.QueryTable(query);
				var language = context.DataService.LanguageProvider.Language;

				// Every row gets the same message, built from the credit card and non-sufficient
				// funds type descriptions; the row's columns are not read.
				queryDescriptor.BuildAndThrowDataConstraintViolation(
					result,
					x => ServerStrings.LedgerEntryApplicationNsfApplicationsMatchCheck_Error(context.DataService.LanguageProvider.Language).Format(EnumerationExtensions.GetDescription(language, LedgerEntryType.CreditCard), EnumerationExtensions.GetDescription(language, LedgerEntryType.NonSufficientFunds))
				);
			});
		}
	}
}
