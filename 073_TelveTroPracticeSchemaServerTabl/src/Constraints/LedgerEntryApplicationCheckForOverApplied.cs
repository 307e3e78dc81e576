/*
 * Schedules a check that ledger entries touched through ledger entry applications are not
 * over-applied. An entry is reported when its Amount and LiveOpenAmount have opposite signs. The
 * violation query is obtained as a delegate filtered by the proposed changes and built only when
 * the scheduled test runs. When the brand id matches "DPM", a second descriptor over entries with
 * a DigitaProformaLedgerEntryKey is also filtered by the same changes, and if it yields a delegate
 * no test is scheduled.
 */
using System.Data;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    [ContainsConstraintSchedulers]
    internal class LedgerEntryApplicationCheckForOverApplied
    {
        [SchedulesTestOf(LedgerEntryApplicationEntity._TableName)]
        public static void RunConstraint(CommonRequestContext context, DataSet changes)
        {
            // C# gives & higher precedence than |, so this reads (Amount >= 0 and LiveOpenAmount <
            // 0) or (Amount <= 0 and LiveOpenAmount > 0); an Amount of 100 with LiveOpenAmount -20
            // matches. Both relationships map LedgerEntryKey to the application's From and To
            // keys, so a changed application on either side can select the entry.
            var queryDescriptor = new ConstraintViolationQueryDescriptor(
                Expression.Constant(Entities.LedgerEntry.Restrict(
                    Fields.Amount >= 0 & Fields.LiveOpenAmount < 0 | Fields.Amount <= 0 & Fields.LiveOpenAmount > 0).DropAllBut(Fields.LedgerEntryKey)),
                new[]
                {
                    new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey),
                    new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.ToLedgerEntryKey),
                });

            // A null delegate means the changes give nothing to check.
            var queryDelegate = queryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes, nameof(RunConstraint));
            if (queryDelegate == null)
                return;

            if (BrandManager.BrandId == "DPM")
            {
                // Uses the same relationships as the main descriptor, but selects entries that
                // carry a DigitaProformaLedgerEntryKey.
                var dpmQueryDescriptor = new ConstraintViolationQueryDescriptor(
                    Expression.Constant(Entities.LedgerEntry.Restrict(Fields.DigitaProformaLedgerEntryKey.IsNotNull()).DropAllBut(Fields.LedgerEntryKey)),
                    new[]
                    {
                        new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.FromLedgerEntryKey),
                        new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryApplicationEntity.Instance, Fields.ToLedgerEntryKey),
                    });

                var dpmQueryDelegate = dpmQueryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes, nameof(RunConstraint));

                if (dpmQueryDelegate != null)
                    return;
            }

            context.AddIntegrityConstraintTest(() =>
            {
                // The query is built only now, inside the test, and may still be null, in which
                // case nothing is checked.
                var query = queryDelegate();
                if ((object)query == null)
                    return;

                var violatingLedgerEntries = context.DataService.QueryTable(query, memberName: nameof(RunConstraint));

                // Every violating row gets the same localized error text; the row argument is
                // ignored.
                queryDescriptor.BuildAndThrowDataConstraintViolation(violatingLedgerEntries, (x) => ServerStrings.LedgerEntryApplicationCheckForOverApplied_Error(context.DataService.LanguageProvider.Language));
            });
        }
    }
}
