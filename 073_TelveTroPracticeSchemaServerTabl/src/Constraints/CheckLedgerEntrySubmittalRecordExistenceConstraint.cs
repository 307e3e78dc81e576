/*
 * Enforces two rules linking ledger entries to their submittal records. The first applies to added
 * or modified ledger entries. A credit card, credit card return or ACH entry must have a submittal
 * record when the firm's matching processing option is on, and must not have one when it is off.
 * The second applies whenever either table changes: only those three entry types may have a
 * submittal record at all. Both methods build their queries at scheduling time and run them in
 * deferred integrity tests, which throw a data-constraint violation with a localized message.
 */
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    [ContainsConstraintSchedulers]
    static class CheckLedgerEntrySubmittalRecordExistenceConstraint
    {
        [SchedulesTestOf("Ledger_Entry")]
        public static void LedgerEntrySubmittalMayBeRequiredOrDisallowedOnRecordsBecomingCSPaymentTypes(CommonRequestContext context, DataSet changes)
        {
            if (changes == null)
                return;

            // Keys of added or modified rows are picked by TouchedRows, with the ledger entry type
            // key column passed in.
            var table = changes.Tables["Ledger_Entry"];

            Expression[] ledgerEntryKeys = table.AsEnumerable()
                .TouchedRows(DataRowState.Added | DataRowState.Modified, (string)LedgerEntryTypeEntity.LedgerEntryTypeKey)
                .Select(x => new Expression(x["ledger_entry_KEY"]))
                .ToArray();

            // When no qualifying rows are found, no test is scheduled.
            if (ledgerEntryKeys.Length == 0)
                return;

            //@formatter:off
            var hasLES = new FieldReference("has_LES");
            // A row needs a submittal record when the firm has card processing on and the entry is
            // CC or CCR, or ACH processing on and the entry is an ACH; it must not have one
            // when the matching option is off.
            var recordsThatShouldHaveLES = ! hasLES  & (EnableCreditCardProcessing == true  & LedgerEntryTypeKey.In(LedgerEntryType.CreditCard, LedgerEntryType.CreditCardReturn) | EnableAchProcessing == true  & LedgerEntryTypeKey == LedgerEntryType.ACH);
            // The reverse case: a submittal row exists while the matching processing option is
            // off.
            var recordsThatShouldNotHaveLES =   hasLES & (EnableCreditCardProcessing == false & LedgerEntryTypeKey.In(LedgerEntryType.CreditCard, LedgerEntryType.CreditCardReturn) | EnableAchProcessing == false & LedgerEntryTypeKey == LedgerEntryType.ACH);
            // The left join adds has_LES = true only where a submittal row exists. The coalesce
            // turns the missing value into false, so both restrictions can test the flag. The
            // firm's two option columns are joined onto each entry.
            var expr = Entities.LedgerEntry
                .DropAllBut(LedgerEntryKey, LedgerEntryTypeKey)
                .LeftJoin(Entities.LedgerEntrySubmittal.DropAllBut(LedgerEntryKey).Extend(hasLES, true),
                    LedgerEntryKey)
                .Join(Entities.Firm.DropAllBut(EnableCreditCardProcessing, EnableAchProcessing))
                .Redefine(hasLES, Expression.Coalesce(hasLES, false))
                .Restrict(LedgerEntryKey.In(ledgerEntryKeys) & (recordsThatShouldHaveLES | recordsThatShouldNotHaveLES));
            //@formatter:on

            var descriptor = new ConstraintViolationQueryDescriptor(null, new[]{
                new EntityRelationship(LedgerEntryKey, LedgerEntryEntity.Instance),
                new EntityRelationship(LedgerEntryKey, LedgerEntrySubmittalEntity.Instance) });

            context.AddIntegrityConstraintTest(() =>
            {
                DataTable result = context.DataService.QueryTable(expr);

                // Each offending row gets its own message, chosen from its has_LES flag.
                descriptor.BuildAndThrowDataConstraintViolation(result, row =>
                {
                    CultureInfo language = context.DataService.LanguageProvider.Language;
                    var ledgerEntryType = row.Field<LedgerEntryType>((string)LedgerEntryTypeEntity.LedgerEntryTypeKey);

                    // Rows that have a submittal get the TurnOptionOn text, rows without one get
                    // TurnOptionOff, both naming the entry type and the branded payment name.
                    return row.Field<bool>(hasLES.Name)
                        ? ServerStrings.CheckLedgerEntrySubmittalRecordExistenceConstraint_TurnOptionOn(language).Format(EnumerationExtensions.GetDescription(language, ledgerEntryType), BrandManager.GetString("CS_Payment", language))
                        : ServerStrings.CheckLedgerEntrySubmittalRecordExistenceConstraint_TurnOptionOff(language).Format(EnumerationExtensions.GetDescription(language, ledgerEntryType), BrandManager.GetString("CS_Payment", language));
                });
            });
        }

        /// <summary>
        /// Scheduled for both tables because the violation can come either from an entry's type
        /// changing or from a submittal row being added.
        /// </summary>
        [SchedulesTestOf("Ledger_Entry"), SchedulesTestOf("Ledger_Entry_Submittal")]
        [Description("Ledger_Entry_Submittal records are only allowed for ACH, CC, and CCR type Ledger_Entry records.")]
        public static void LedgerEntrySubmittalOnlyAllowedForCertainLedgerEntryTypes(CommonRequestContext context, DataSet changes)
        {
            // Any ledger entry outside CC, CCR and ACH that still has a submittal row is a
            // violation, whichever of the two tables changed.
            var violationExpression = Entities.LedgerEntry
                .Restrict(LedgerEntryTypeKey.NotIn(LedgerEntryType.CreditCard, LedgerEntryType.CreditCardReturn, LedgerEntryType.ACH))
                .DropAllBut(LedgerEntryKey)
                .Join(Entities.LedgerEntrySubmittal.DropAllBut(LedgerEntryKey), LedgerEntryKey);                                   //@formatter:on

            // Both relationships are on ledger entry key, so changes in either table narrow the
            // check to the affected entries.
            var constraintViolationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationExpression, new[]{
                new EntityRelationship(LedgerEntryKey, LedgerEntryEntity.Instance),
                new EntityRelationship(LedgerEntryKey, LedgerEntrySubmittalEntity.Instance) });

            Expression filteredQuery = constraintViolationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

            // A null query means the change set has no relevant ledger entry or submittal rows.
            if (filteredQuery is null)
                return;

            // The error message is built once at scheduling time and shared by every violating
            // row.
            CultureInfo language = context.DataService.LanguageProvider.Language;

            string errorMessage = ServerStrings.CheckLedgerEntrySubmittalRecordExistenceConstraint_ReceiptError(language).Format(
                EnumerationExtensions.GetDescription(language, LedgerEntryType.ACH),
                EnumerationExtensions.GetDescription(language, LedgerEntryType.CreditCard),
                EnumerationExtensions.GetDescription(language, LedgerEntryType.CreditCardReturn));

            context.AddIntegrityConstraintTest(() =>
            {
                DataTable result = context.DataService.QueryTable(filteredQuery);

                // Any row in the result is an entry of a disallowed type that still has a
                // submittal record, and it is reported with the shared message.
                constraintViolationQueryDescriptor.BuildAndThrowDataConstraintViolation(result, errorMessage);
            });
        }
    }
}
