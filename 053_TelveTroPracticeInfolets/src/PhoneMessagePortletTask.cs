namespace TelveTro.Practice.Infolets
{
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Defines methods for working with <see cref="DataService"/> for the <see cref="PhoneMessagePortletPresenter"/>.
    /// </summary>
    internal class PhoneMessagePortletTask
        : ITaskPhoneMessage
    {
        private readonly IDataService dataService;

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneMessagePortletTask"/> class.
        /// </summary>
        /// <param name="service">The current <see cref="IDataService"/>.</param>
        public PhoneMessagePortletTask(IDataService service)
        {
            this.dataService = service;
        }

        /// <summary>
        /// Clears the specified phone messages.
        /// </summary>
        /// <param name="messageKeys">The message keys to clear.</param>
        public void ClearPhoneMessages(IEnumerable<int> messageKeys)
        {
            // Set up dataset for updating
            var set = new DataSet { Locale = CultureInfo.InvariantCulture };
            // A local table with only the key and cleared columns, so the update touches only the
            // cleared flag.
            var table = set.Tables.Add("Interaction");
            var columnCleared = new DataColumn(InteractionEntity.Cleared, typeof(bool));

            table.Columns.AddRange(new[]
                                       {
                                           new DataColumn(InteractionEntity.InteractionKey, typeof(int)),
                                           columnCleared
                                       });
            // The Fill below loads only rows whose key is in messageKeys; keys that don't exist
            // yield no rows and no error.
            var interactions = dataService.CreateDataAdapter(set, "Interaction");

            // Get all keys selected.
            interactions.Fill(set, Fields.InteractionKey.In(Expression.ToArray(messageKeys.ToArray())));

            // Update table as necessary.
            foreach (DataRow row in table.Rows)
            {
                // Rows already cleared are set again; the operation can safely be repeated.
                row[columnCleared] = true;
            }

            // Push everything back.
            ServiceManager.CurrentDataService.Update(set);
        }

        /// <summary>
        /// Gets the phone messages for the given staff member key.
        /// </summary>
        /// <param name="staffKey">The staff key.</param>
        /// <param name="filter">The filter to use with the query</param>
        /// <returns>A dataset containing the phone messages</returns>
        public DataSet GetStaffPhoneMessages(int staffKey, Expression filter)
        {
            // Query interaction keys
            var contacts = new TableReference("Staff")
                .Restrict(new FieldReference("staff_KEY") == staffKey)
                .DropAllBut(new FieldReference("contact_KEY"));

            // Only "To" associations count, so messages the staff member sent or was copied on are
            // left out.
            var associations = new PhysicalTableReference("Interaction_Contact")
                .Restrict(
                    Expression.And(
                        new FieldReference("interaction_association_KEY") == InteractionAssociation.Recipient,
                        new FieldReference("contact_KEY").In(contacts)))
                .DropAllBut(new FieldReference("interaction_KEY"));

            // Keeps uncleared phone messages only; the filter parameter is not applied.
            var interactions =
                Entities.Interaction
                    .Restrict(
                        Expression.And(
                            new FieldReference("interaction_KEY").In(associations),
                            new FieldReference("cleared") == 0,
                            Fields.InteractionTypeKey == InteractionType.PhoneMessage));

            // Customize for display
            var tableQuery = new TableQuery(
                "PhoneMessage",
                interactions);

            return dataService.QueryTables(new[] { tableQuery });
        }
    }
}
