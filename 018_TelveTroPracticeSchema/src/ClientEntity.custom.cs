/*
 * Extends the client entity with a cached descriptor for the billing email recipients column, a
 * cached list of column descriptors, and default-filling for client rows. DefaultValues fills
 * empty columns in an order where later defaults copy earlier ones: the key before the principal
 * client key, and the contact key before the preferred and billing contact keys. Firm-level report
 * definition keys are read from the data service only when one of them is missing. The base
 * defaults run last.
 */
#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
    using System;
    using System.Data;
    using TelveTro.Common.DataService;
    using J = JetBrains.Annotations;

    public partial class ClientEntity
    {
        /// <summary>
        /// Backing field for the descriptor below. It stays null until the first read.
        /// </summary>
        private static DataColumnDescriptor _billingEmailReceipentsKeyColumnDescriptor;

        /// <summary>
        /// Built on first read and reused after that. It describes an NVarChar(500) column with an
        /// empty-string default and no options.
        /// </summary>
        public static DataColumnDescriptor BillingEmailRecipientsKeyColumnDescriptor => _billingEmailReceipentsKeyColumnDescriptor = _billingEmailReceipentsKeyColumnDescriptor ?? new DataColumnDescriptor(BillingEmailRecipients, SqlDbType.NVarChar, 500, 0, "", DataColumnDescriptorOptions.None);

        private static DataColumnDescriptorCollection _columnDescriptors;
        /// <summary>
        /// Built once on first read and held in a static field, so every instance shares the same
        /// collection in this order.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors => _columnDescriptors = _columnDescriptors ??
            new DataColumnDescriptorCollection(
                new DataColumnDescriptor[]
                {
                    ClientKeyColumnDescriptor
                    , UpdateStaffKeyColumnDescriptor
                    , ClientIdColumnDescriptor
                    , DescriptionColumnDescriptor
                    , ClientClassKeyColumnDescriptor
                    , Name1ColumnDescriptor
                    , Name2ColumnDescriptor
                    , FederalTinColumnDescriptor
                    , IndividualFirstNameColumnDescriptor
                    , IndividualLastNameColumnDescriptor
                    , SpouseFirstNameColumnDescriptor
                    , SpouseLastNameColumnDescriptor
                    , ClientStatusKeyColumnDescriptor
                    , OfficeKeyColumnDescriptor
                    , EntityKeyColumnDescriptor
                    , PartnerStaffKeyColumnDescriptor
                    , ManagerStaffKeyColumnDescriptor
                    , AssociateStaffKeyColumnDescriptor
                    , IndustryCodeColumnDescriptor
                    , FiscalYearEndMonthColumnDescriptor
                    , DateOpenedColumnDescriptor
                    , DateLeftColumnDescriptor
                    , CommentsColumnDescriptor
                    , ClientNoteDataColumnDescriptor
                    , PrincipalClientKeyColumnDescriptor
                    , AssessServiceChargeColumnDescriptor
                    , ServiceChargeKeyColumnDescriptor
                    , PrintStatementsColumnDescriptor
                    , UseWipLimitColumnDescriptor
                    , WipLimitColumnDescriptor
                    , UseAccountsReceivableLimitColumnDescriptor
                    , AccountsReceivableLimitColumnDescriptor
                    , ContactKeyColumnDescriptor
                    , PreferredContactKeyColumnDescriptor
                    , DaysToDueDateColumnDescriptor
                    , BillingInstructionsColumnDescriptor
                    , InvoiceReportDefinitionKeyColumnDescriptor
                    , StatementReportDefinitionKeyColumnDescriptor
                    , DateOfLastServiceChargeColumnDescriptor
                    , ReferralTypeKeyColumnDescriptor
                    , ReferredByClientKeyColumnDescriptor
                    , ReferredByContactKeyColumnDescriptor
                    , ReferredByReferralSourceKeyColumnDescriptor
                    , ReferredByStaffKeyColumnDescriptor
                    , WonDateColumnDescriptor
                    , WonReasonKeyColumnDescriptor
                    , LostReasonKeyColumnDescriptor
                    , LostToKeyColumnDescriptor
                    , ClientGuidColumnDescriptor
                    , SpouseFederalTinColumnDescriptor
                    , BillingContactKeyColumnDescriptor
                    , BillingEmailRecipientsKeyColumnDescriptor
                    , Complexity
                    , ComplexityEventDateUtc
                    , ComplexityProductYear
                    , DigitaOutOfDate
                    , SpouseDateOfBirthColumnDescriptor
                    , IndividualDateOfBirthColumnDescriptor
                });

        public override void DefaultValues([J.NotNull] ICommonDataService dataService, [J.NotNull] DataRow row)
        {
            // The key must be set here because the principal client key default below copies it.
            if (row.IsNull(ClientKey))
            {
                row[ClientKey] = dataService.AllocateUniqueIdentifier(this);
            }

            // A DBNull value fails the string cast and counts as empty. For example, client id
            // "ABC" with no description gives the description "ABC".
            if (string.IsNullOrEmpty(row[Description] as string))
            {
                row[Description] = row[ClientId]; ;
            }

            if (row.IsNull(ClientGuid))
            {
                row[ClientGuid] = Guid.NewGuid();
            }

            // Wrapped in Lazy so the firm query runs only when a report definition key is missing,
            // and just once when both are missing.
            var firmRow = new Lazy<DataRow>(() =>
                dataService.QueryRow(Entities.Firm.DropAllBut(
                    Fields.InvoiceReportDefinitionKey,
                    Fields.StatementReportDefinitionKey)));

            if (row.IsNull(InvoiceReportDefinitionKey))
            {
                // Takes the firm-wide invoice report definition key.
                row[InvoiceReportDefinitionKey] = firmRow.Value[InvoiceReportDefinitionKey];
            }

            if (row.IsNull(StatementReportDefinitionKey))
            {
                row[StatementReportDefinitionKey] = firmRow.Value[StatementReportDefinitionKey];
            }

            if (row.IsNull(PrincipalClientKey))
            {
                // A client with no principal points to itself.
                row[PrincipalClientKey] = row[ClientKey];
            }

            if (row.IsNull(ContactKey))
            {
                var dataSet = row.Table.DataSet;

                // A row outside any DataSet gets no contact row. ContactKey then stays null, and
                // the preferred and billing contact keys below copy that null.
                if (dataSet != null)
                {
                    // Adds an organization-main contact row for this client to the same DataSet.
                    var contactRow =
                        ContactEntity.Instance.AddDefaultContactRow(
                            dataService,
                            dataSet,
                            Enumerations.ContactType.OrganizationMain,
                            row);

                    // Links the client to the new contact's key.
                    row[ContactKey] = contactRow[ContactKey];
                }
            }

            if (row.IsNull(PreferredContactKey))
            {
                // Reads ContactKey only after it has been filled above, so a newly created contact
                // becomes the preferred contact.
                row[PreferredContactKey] = row[ContactKey];
            }

            if (row.IsNull(BillingContactKey))
            {
                // Set the same way as the preferred contact key.
                row[BillingContactKey] = row[ContactKey];
            }

            // Runs after all client-specific defaults are set.
            base.DefaultValues(dataService, row);
        }
    }
}
#pragma warning restore 1591
