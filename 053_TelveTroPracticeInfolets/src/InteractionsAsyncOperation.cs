/*
 * Builds and runs the interactions query: DoWork passes Input to GetInteractions and stores the
 * table in Output. The query adds each interaction's priority, applies the user's search filter
 * and the optional thirty-day window, then narrows by client or staff.
 */
using System.ComponentModel;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Loads the interactions the interactions portlet shows, off the UI thread.
    /// </summary>
    internal class InteractionsAsyncOperation : AsyncOperationEx<InteractionsDataOptions, DataTable>
    {
        public InteractionsAsyncOperation(ISynchronizeInvoke target) : base(target) {}

        protected override void DoWork()
        {
            this.Output = GetInteractions(this.Input);
        }

        /// <summary>
        /// Interactions with their priority, restricted to the client (every client of the family
        /// when asked) or to the staff member, to the filter and, when asked, to the last thirty days.
        /// </summary>
        internal static DataTable GetInteractions(InteractionsDataOptions options)
        {
            var dataService = options.DataService;

            // Priority is cut to key, description and sort before the join, and its description is
            // renamed to the priority description field so it stays apart from interaction
            // columns.
            Expression query = Entities.Interaction
                .Join(Entities.Priority.DropAllBut(Fields.PriorityKey, Fields.Description, Fields.Sort)
                    .Rename(Fields.Description, new FieldReference(InteractionViewInfo.PriorityDescription)), Fields.PriorityKey)
                .Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.InteractionKey, options.FilterArgs));

            if (options.ShowLastThirtyDaysOnly)
                query = query.Restrict(InteractionView.GetInteractionFilterExpression(InteractionViewInfo.EntryDateUtc));

            // The client key wins: when both keys are set, the staff key is ignored.
            if (options.ClientKey.HasValue)
            {
                // With ByClientFamily, all clients whose principal client is the given key match.
                var clients = Entities.Client.Restrict((options.ByClientFamily ? Fields.PrincipalClientKey : Fields.ClientKey) == options.ClientKey.Value);
                // An interaction belongs to the client when one of its contacts is that client's
                // contact, through an association marked AssociateWithObject.
                query = query.Restrict(Fields.InteractionKey.In(
                    Entities.InteractionContact
                        .Join(clients.DropAllBut(Fields.ContactKey), Fields.ContactKey)
                        .Join(Entities.InteractionAssociation.Restrict(Fields.AssociateWithObject == true)
                            .DropAllBut(Fields.InteractionAssociationKey), Fields.InteractionAssociationKey)
                        .DropAllBut(Fields.InteractionKey)));
            }
            else if (options.StaffKey.HasValue)
            {
                query = query.Restrict(Fields.StaffKey == options.StaffKey.Value);
            }

            // With neither key set, no owner restriction applies.
            return dataService.QueryTable(InteractionEntity._TableName, query, null);
        }
    }
}
