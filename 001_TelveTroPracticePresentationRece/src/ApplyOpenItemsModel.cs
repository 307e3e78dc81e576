/*
 * Applies open credits to open debits for every client the current user may work on, and reports
 * whether any credit failed. ApplyAllOpenCredits takes the client list from
 * GetClientsWithOpenEntriesExpression, loads each client's credits through GetClientCredits, and
 * passes each credit through its own AppliedAmountViewModel. Both query builders narrow credits by
 * the same approval and posting rule, chosen from the current user's privileges, so the client
 * list and the per-client credits agree. The outcome lives in saveResult and _errorMessage, read
 * back through HasErrors and ErrorMessage after the run.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Practice.Core.Facade.ReceiptDistribution;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public class ApplyOpenItemsModel
    {
        #region Public  Properties
        public string ErrorMessage { get { return _errorMessage; } }
        /// <summary>
        /// HasErrors is the inverse of saveResult, so it is false before any run and after a run in
        /// which every credit saved.
        /// </summary>
        public bool HasErrors { get { return !saveResult; } }

        #endregion Public  Properties

        #region Constructors
        public ApplyOpenItemsModel()
        {
        }

        #endregion Constructors

        #region Public Functions
        /// <summary>
        /// Applies each open credit to the client's open debits, client by client. A failure on one
        /// credit does not stop the loop, and any failed credit leaves HasErrors set for the run.
        /// </summary>
        public void ApplyAllOpenCredits()
        {
            // Any exception from the queries or the loop ends the whole run and lands in the catch
            // below; per-credit failures that do not throw only mark the result and move on.
            try
            {
                // Reset at the start of each run so a failure from an earlier run does not carry
                // over; _errorMessage is not reset here and keeps its old text after a clean run.
                saveResult = true;
                var dataService = ServiceManager.CurrentDataService;
                var clientsWithOpenCredits = dataService.QueryTable("Client", GetClientsWithOpenEntriesExpression());
                foreach (DataRow clientRow in clientsWithOpenCredits.Rows)
                {
                    // Each client's DataView is disposed before the next client is loaded.
                    using (var openCredits = GetClientCredits(clientRow))
                    {
                        // The view is sorted by entry_date ascending, so a client's oldest credit
                        // is processed first.
                        for (int i = 0; i < openCredits.Count; i++)
                        {
                            // A fresh view model per credit, run through RefreshData, AutoApply
                            // and Save in turn; HasErrors is read only after Save.
                            var appliedAmount = new AppliedAmountViewModel(dataService, openCredits[i].Row);
                            appliedAmount.RefreshData();
                            appliedAmount.AutoApply();
                            appliedAmount.Save();
                            if (appliedAmount.HasErrors)
                            {
                                saveResult = false;
                                // The message is cleared on every failed credit, so with two
                                // failing credits only the second one's errors remain in
                                // ErrorMessage.
                                _errorMessage = string.Empty;
                                // With no error texts a stock message is used; otherwise each
                                // error gets its own line, so errors "A" and "B" give "A",
                                // newline, "B", newline.
                                if (appliedAmount.Errors.Count <= 0)
                                {
                                    _errorMessage = Strings.ApplyOpenItemsModel_SaveFailedErrorMessage;
                                }
                                else
                                {
                                    foreach (string error in appliedAmount.Errors)
                                    {
                                        _errorMessage += error + Environment.NewLine;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text replaces whatever per-credit message was already collected.
                _errorMessage = e.Message;
                saveResult = false;
                Logger.Warning(e);
            }
        }
        #endregion Public Functions

        #region Private Functions
        /// <summary>
        /// Returns a view of one client's credits that are still open (live_open_amount below zero,
        /// normal_sign -1), sorted by entry_date. By default only credits neither approved nor
        /// posted qualify; an approver without posting rights also sees approved but unposted
        /// credits; anyone with posting rights sees all open credits. A user holding both roles
        /// fails the first test and takes the posting branch.
        /// </summary>
        private static DataView GetClientCredits(DataRow clientRow)
        {
            Expression restriction = Expression.And(new FieldReference("live_open_amount") < 0, new FieldReference("normal_sign") == -1);
            Expression livingCreditsForAClientRestriction =
                new TableReference("Ledger_Entry").Restrict(Expression.And(restriction, new FieldReference("client_KEY") == clientRow.Field<int>("client_KEY"), Expression.IsNull(new FieldReference("approved__staff_KEY")),
                  Expression.IsNull(new FieldReference("posted__staff_KEY"))));
            //If approver but not poster
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Approve) &&
                !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Post))
            {
                livingCreditsForAClientRestriction = new TableReference("Ledger_Entry").Restrict(Expression.And(restriction, new FieldReference("client_KEY") == clientRow.Field<int>("client_KEY"), Expression.IsNull(new FieldReference("posted__staff_KEY"))));
            }
            //IF poster
            else if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Post))
            {
                livingCreditsForAClientRestriction = new TableReference("Ledger_Entry").Restrict(Expression.And(restriction, new FieldReference("client_KEY") == clientRow.Field<int>("client_KEY")));
            }
            // The query result is wrapped in a DataView so the sort can be applied without
            // reordering the table itself.
            var clientCredits = new DataView(ServiceManager.CurrentDataService.QueryTable("Ledger_Entry", livingCreditsForAClientRestriction));
            clientCredits.Sort = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ASC", "entry_date");
            return clientCredits;
        }
        /// <summary>
        /// Builds a query of client keys for clients that have at least one open debit and at least
        /// one open credit the user may apply, and that pass office security. Debits count when
        /// normal_sign is 1, live_open_amount is above zero and the type is neither Check nor
        /// ApplyCash; no approval or posting filter is applied to them.
        /// </summary>
        private static Expression GetClientsWithOpenEntriesExpression()
        {
            Expression clientsWithOpenEntriesExpression;
            var entryRef = new TableReference("Ledger_Entry");
            FieldReference clientKeyField = new FieldReference("client_KEY");
            FieldReference liveOpenAmountField = new FieldReference("live_open_amount");
            FieldReference normalSignField = new FieldReference((string)LedgerEntryTypeEntity.NormalSign);
            FieldReference ledgerEntryTypeKeyField = new FieldReference("ledger_entry_type_KEY");
            FieldReference approvalField = new FieldReference("approved__staff_KEY");
            FieldReference postingField = new FieldReference("posted__staff_KEY");
            var attributesCarried = new FieldReference[] { liveOpenAmountField, approvalField, postingField, clientKeyField, normalSignField, ledgerEntryTypeKeyField };
            // Projecting the ledger entries to these six fields keeps only what the restrictions
            // below test.
            Expression allEntries = entryRef.DropAllBut(attributesCarried);
            Expression debitRestriction = normalSignField == 1;
            Expression creditRestriction = normalSignField == -1;
            // The credit side uses the same privilege-based approval and posting rule as
            // GetClientCredits, reduced to client keys for the In test.
            Expression clientsWithLivingEntriesRestriction = allEntries.Restrict(Expression.And(Expression.IsNull(postingField), Expression.IsNull(approvalField), liveOpenAmountField < 0, creditRestriction))
                .DropAllBut(clientKeyField);
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Approve) &&
                !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Post))
            {
                clientsWithLivingEntriesRestriction = allEntries.Restrict(Expression.And(Expression.IsNull(postingField), liveOpenAmountField < 0, creditRestriction))
                .DropAllBut(clientKeyField);
            }
            else if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Receipt_ApprovPost_Post))
            {
                clientsWithLivingEntriesRestriction = allEntries.Restrict(Expression.And(liveOpenAmountField < 0, creditRestriction))
                .DropAllBut(clientKeyField);
            }
            // The office restriction tests Fields.OfficeKey, which is why the Client projection
            // keeps that field until after this filter and only then drops to client_KEY.
            Expression officeRestriction = Staff.OfficeSecurityRestriction(ServiceManager.CurrentAuthorization, Privileges.CSP_Data_Receipt_Enter_MOSO, Fields.OfficeKey, null);
            clientsWithOpenEntriesExpression = new TableReference("Client").DropAllBut(clientKeyField, Fields.OfficeKey)
                .Restrict(clientKeyField.In(allEntries.Restrict(Expression.And(liveOpenAmountField > 0, debitRestriction, ledgerEntryTypeKeyField.NotIn(LedgerEntryType.Check, LedgerEntryType.ApplyCash)))
                    .DropAllBut(clientKeyField)))
                .Restrict(clientKeyField.In(clientsWithLivingEntriesRestriction))
                .Restrict(officeRestriction)
                .DropAllBut(clientKeyField);
            return clientsWithOpenEntriesExpression;
        }
        #endregion Private Functions

        #region Private Data
        /// <summary>
        /// Starts empty and is only written when a credit fails or the run throws.
        /// </summary>
        private string _errorMessage = string.Empty;
        /// <summary>
        /// Starts true so HasErrors reads false before ApplyAllOpenCredits has run.
        /// </summary>
        private bool saveResult = true;
        #endregion Private Data
    }
}
