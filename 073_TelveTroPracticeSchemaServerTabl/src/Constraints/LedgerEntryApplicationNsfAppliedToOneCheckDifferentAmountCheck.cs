/*
 * Registers a deferred test of the vv_NSF_Applied_To_CHK view whenever Ledger_Entry_Application
 * rows change, matching the view's ledger entry key to either side of an application. When the
 * test runs, the language and glossary terms are fetched once. Each returned row then yields the
 * same message naming the credit card, non-sufficient funds and signer fee types.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	[ContainsConstraintSchedulers]
	internal static class LedgerEntryApplicationNsfAppliedToOneCheckDifferentAmountCheck
	{

		[SchedulesTestOf("Ledger_Entry_Application")]
		public static void RunContraint(CommonRequestContext context, System.Data.DataSet changes)
		{
			var queryDescriptor = new ConstraintViolationQueryDescriptor(
							new PhysicalTableReference("vv_NSF_Applied_To_CHK"),
							new EntityRelationship(Fields.LedgerEntryKey,LedgerEntryApplicationEntity.Instance,Fields.ToLedgerEntryKey),
							new EntityRelationship(Fields.LedgerEntryKey,LedgerEntryApplicationEntity.Instance,Fields.FromLedgerEntryKey)
						);
			Func<Expression> queryDelegate = queryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
			// Without a delegate there is nothing to check for these changes, so no test is
			// registered.
			if (queryDelegate == null)
				return;

			context.AddIntegrityConstraintTest(() =>
			{
				var query = queryDelegate();
				if ((object)query == null)
					return;

				var result = context.DataService.QueryTable(query);
				var language = context.DataService.LanguageProvider.Language;
				// Loaded once per test run and shared by every message the lambda builds;
				// GetTranslatedDescription uses them where the other checks call GetDescription.
				var glossaryTerms = context.DataService.GetGlossaryTerms();

				queryDescriptor.BuildAndThrowDataConstraintViolation(
					result,
					x => ServerStrings.LedgerEntryApplicationNsfAppliedToOneCheckDifferentAmountCheck_Error(language).Format(
						EnumerationExtensions.GetTranslatedDescription(language, glossaryTerms, LedgerEntryType.CreditCard), 
						EnumerationExtensions.GetTranslatedDescription(language, glossaryTerms, LedgerEntryType.NonSufficientFunds),
						EnumerationExtensions.GetTranslatedDescription(language, glossaryTerms, LedgerEntryType.SignerFee))
				);
			});
		}
	}
}
