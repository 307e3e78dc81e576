/*
 * Enforces read-only rules for card-payment ledger entries and their submittal records when a
 * change set is saved. Each scheduler method is picked by the table it tests. Each pulls the
 * affected ledger entry keys out of the change set and returns early when there are none. It then
 * builds a ConstraintViolationQueryDescriptor, restricts its query to those keys, and hands the
 * resulting rows to BuildAndThrowDataConstraintViolation with a localized message. The first
 * method runs its query later, inside a test registered through AddIntegrityConstraintTest. The
 * others query the data service as soon as they are scheduled.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints {
    [ContainsConstraintSchedulers]
    internal static class CSPaymentReceiptTypeReadonlyConstraint {
        [SchedulesTestOf(LedgerEntrySubmittalEntity._TableName)]
        public static void CannotDeleteLedgerEntrySubmittalWithoutAlsoDeletingLedgerEntry(CommonRequestContext context, DataSet changes) {
            // Collects the ledger entry key of every deleted submittal row; a ledger entry still
            // present with one of these keys means its submittal went away on its own.
            Expression[] deletedLedgerEntryKeys = Expression.ToArray(changes
                .RowsOfTable(LedgerEntrySubmittalEntity._TableName)
                .TouchedRows(DataRowState.Deleted)
                .GetColumnValueSet<int>(LedgerEntrySubmittalEntity.LedgerEntryKey));

            // if nothing has been deleted then we don't have to do any further work
            if (!deletedLedgerEntryKeys.Any()) return;

            // The violation query is every physical ledger entry reduced to its key, related back
            // to the submittal entity for error reporting.
            var constraint = new ConstraintViolationQueryDescriptor(
                Entities.LedgerEntry.Physical()
                    .DropAllBut(Fields.LedgerEntryKey),
                new[] {
                    new EntityRelationship(Fields.LedgerEntryKey, LedgerEntrySubmittalEntity.Instance)
                }
            );
            var filteredQuery = constraint.ViolationQueryExpression.Restrict(
                Fields.LedgerEntryKey.In(deletedLedgerEntryKeys)
            );

            // The query runs inside a registered test rather than here, so it sees the data at the
            // time the test executes; filteredQuery and context are captured by the closure.
            context.AddIntegrityConstraintTest(() => {
                var violations = context.DataService.QueryTable(filteredQuery);

                constraint.BuildAndThrowDataConstraintViolation(violations,
                    ServerStrings.CSPayment_DeleteResultError(context.DataService.LanguageProvider.Language).Format(BrandManager.GetString("CS_Payment", context.DataService.LanguageProvider.Language)));
            });
        }

        [SchedulesTestOf("Ledger_Entry")]
        public static void CannotDeleteLedgerEntryWithSubmittalInCertainStates(CommonRequestContext context, DataSet changes) {
            // Reads deleted rows of Ledger_Entry by raw table and column names rather than entity
            // constants.
            Expression[] deletedLedgerEntryKeys = Expression.ToArray(changes
                .RowsOfTable("Ledger_Entry")
                .TouchedRows(DataRowState.Deleted)
                .GetColumnValueSet<int>("ledger_entry_KEY"));

            // if nothing has been deleted then we don't have to do any further work
            if (!deletedLedgerEntryKeys.Any()) return;

            // A deleted entry violates the rule when it has a submittal that is Accepted or Error,
            // or Pending with Swipe set; the join to the entry type supplies Description for the
            // message.
            var constraint = new ConstraintViolationQueryDescriptor(
                Entities.LedgerEntry.Physical()
                    .DropAllBut(Fields.LedgerEntryKey, Fields.LedgerEntryTypeKey)
                .Join(
                    Entities.LedgerEntrySubmittal.Physical()
                        .Restrict(Fields.SubmittalStatusKey.In(SubmittalStatus.Accepted, SubmittalStatus.Error) | 
                            (Fields.SubmittalStatusKey == SubmittalStatus.Pending & Fields.Swipe == true))
                        .DropAllBut(Fields.LedgerEntryKey, Fields.SubmittalStatusKey),
                    new[] { Fields.LedgerEntryKey })
                .Join(
                    Entities.LedgerEntryType
                        .DropAllBut(Fields.LedgerEntryTypeKey, Fields.Description),
                    new[] { Fields.LedgerEntryTypeKey }),
                new[] {
                    new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryEntity.Instance)
                }
            );
            var filteredQuery = constraint.ViolationQueryExpression.Restrict(
                Fields.LedgerEntryKey.In(deletedLedgerEntryKeys)
            );

            var violations = context.DataService.QueryTable(filteredQuery);
            // Each violation row gets its own message built from its submittal status and type
            // description.
            constraint.BuildAndThrowDataConstraintViolation(violations,
                row => DeletionFailureMessage(row, context));
        }

        /// <summary>
        /// Chooses a localized message by the row's submittal status and fills its placeholder with
        /// the ledger entry type description. For example, an Accepted row whose type description
        /// is "Payment" gets the Accepted text formatted with "Payment". Any status other than the
        /// three listed uses the default text.
        /// </summary>
        private static string DeletionFailureMessage(DataRow row, CommonRequestContext context) {
            string msg;

            switch (row.Field<SubmittalStatus>(Fields.SubmittalStatusKey.Name)) {
                case SubmittalStatus.Pending:
                    msg = ServerStrings.CSPayment_RightClick_Pending(context.DataService.LanguageProvider.Language);
                    break;
                case SubmittalStatus.Accepted:
                    msg = ServerStrings.CSPayment_RightClick_Accepted(context.DataService.LanguageProvider.Language);
                    break;
                case SubmittalStatus.Error:
                    msg = ServerStrings.CSPayment_RightClick_Error(context.DataService.LanguageProvider.Language);
                    break;
                default:
                    msg = ServerStrings.CSPayment_RightClick_Default(context.DataService.LanguageProvider.Language);
                    break;
            }
            return msg.Format(
                row.Field<string>(Fields.Description.Name)
                );
        }

        [SchedulesTestOf("Ledger_Entry")]
        [Description(
            "The type of a ledger entry cannot be changed if it currently has a submittal.")]
        public static void CannotChangeTypeOfLedgerEntryWithSubmittal(CommonRequestContext context, DataSet changes) {
            // Only modified Ledger_Entry rows touched on ledger_entry_type_KEY count; other edits
            // to an entry are ignored here.
            Expression[] updatedLedgerEntryKeys = Expression.ToArray(changes
                .RowsOfTable("Ledger_Entry")
                .TouchedRows(DataRowState.Modified, "ledger_entry_type_KEY")
                .GetColumnValueSet<int>("ledger_entry_KEY"));

            // if nothing has been updated then we don't have to do any further work
            if (!updatedLedgerEntryKeys.Any()) return;

            // Any existing submittal for a changed entry is a violation, whatever its status;
            // SubmittalStatusKey is kept only so it appears in the reported rows.
            var constraint = new ConstraintViolationQueryDescriptor(
                Entities.LedgerEntrySubmittal.Physical()
                    .DropAllBut(Fields.LedgerEntryKey, Fields.SubmittalStatusKey),
                new[] {
                    new EntityRelationship(Fields.LedgerEntryKey, LedgerEntryEntity.Instance)
                }
            );
            var filteredQuery = constraint.ViolationQueryExpression.Restrict(
                Fields.LedgerEntryKey.In(updatedLedgerEntryKeys)
            );

            var violations = context.DataService.QueryTable(filteredQuery);

            constraint.BuildAndThrowDataConstraintViolation(violations,
                ServerStrings.CSPayment_ChangeReceiptTypeError(context.DataService.LanguageProvider.Language).Format(BrandManager.GetString("CS_Payment", context.DataService.LanguageProvider.Language))
                );
        }

        [SchedulesTestOf(LedgerEntrySubmittalEntity._TableName)]
        [Description(
            "Ledger entry submittal records cannot be deleted or modified if Accepted.")]
        public static void CannotDeleteOrModifyAcceptedLedgerEntrySubmittal(CommonRequestContext context, DataSet changes) {
            // Keeps deleted or modified submittal rows touched on the status column whose original
            // status was Accepted. For example, a row changed from Accepted to Error is caught,
            // while one changed from Pending to Accepted is not.
            int[] lederEntryKeys = changes.RowsOfTable(LedgerEntrySubmittalEntity._TableName)
                .TouchedRows(DataRowState.Deleted | DataRowState.Modified, LedgerEntrySubmittalEntity.SubmittalStatusKey)
                .Where(row => SubmittalStatus.Accepted == row.GetLeastRecentValue<SubmittalStatus>(LedgerEntrySubmittalEntity.SubmittalStatusKey))
                .GetColumnValueSet<int>(LedgerEntrySubmittalEntity.LedgerEntryKey);
            if (!lederEntryKeys.Any()) return;
            // No database query is needed here, so the offending keys themselves become the
            // violation table.
            DataTable candidates = DataSetTools.CreateValueTableFromList(lederEntryKeys, LedgerEntrySubmittalEntity.LedgerEntryKey);
            // Accepting changes marks the freshly added key rows as unchanged before they are
            // reported.
            candidates.AcceptChanges();

            // The descriptor has no query; it only carries the relationship used to describe the
            // violating submittals.
            var constraint = new ConstraintViolationQueryDescriptor(null,
                new EntityRelationship(Fields.LedgerEntryKey, LedgerEntrySubmittalEntity.Instance));
            constraint.BuildAndThrowDataConstraintViolation(candidates,
                ServerStrings.CSPayment_ChangeAcceptedTransactionError(context.DataService.LanguageProvider.Language).Format(BrandManager.GetString("CS_Payment", context.DataService.LanguageProvider.Language))
                );
        }
    }
}
