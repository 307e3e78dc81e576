/*
 * Builds a query listing file transfers that refer to the contact belonging to a client or staff
 * member. The private overload projects file transfer rows and labels them. The public method
 * joins that projection to the client or staff row through one of the transfer's contact columns,
 * once per column, and unions the results. Any other table name returns null.
 */
using JetBrains.Annotations;

using TelveTro.Common.DataService;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;

using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    static class HistoricalFileTransferQuery
    {
        [CanBeNull]
        public static Expression FileTransferContactQuery([NotNull] string entityName, int key)
        {
            // Caption for matches on ContactContactKey, built from the glossary's singular contact
            // term.
            var contactGroup = StringFormatter.Format(SetupStrings.HistoricalFileTransferQuery_ToContactGroup, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
			
            // The client's ContactKey is renamed to match the transfer column being tested, so the
            // join on that name pairs transfers with the client's contact. One leg tests
            // ContactContactKey and the other tests OfContactKey.
            if (entityName == ClientEntity._TableName)
            {
                return FileTransferContactQuery(contactGroup)
                    .Join(Entities.Client.Restrict(Fields.ClientKey == key).Rename(Fields.ContactKey, Fields.ContactContactKey).DropAllBut(Fields.ClientKey, Fields.ContactContactKey), Fields.ContactContactKey)
                    .Union(FileTransferContactQuery(SetupStrings.HistoricalFileTransferQuery_OfGroup)
                        .Join(Entities.Client.Restrict(Fields.ClientKey == key).Rename(Fields.ContactKey, Fields.OfContactKey).DropAllBut(Fields.ClientKey, Fields.OfContactKey), Fields.OfContactKey));
            }
            
            if (entityName == StaffEntity._TableName)
            {
                // For staff, matches on StaffContactKey are labelled with the staff entity term,
                // and matches on ContactContactKey use the contact caption.
                var FileTransferStaffTitle = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff_Entity).Singular;

                return FileTransferContactQuery(FileTransferStaffTitle)
                    .Join(Entities.Staff.Restrict(Fields.StaffKey == key).Rename(Fields.ContactKey, Fields.StaffContactKey).DropAllBut(Fields.StaffKey, Fields.StaffContactKey), Fields.StaffContactKey)
                    .Union(FileTransferContactQuery(contactGroup)
                        .Join(Entities.Staff.Restrict(Fields.StaffKey == key).Rename(Fields.ContactKey, Fields.ContactContactKey).DropAllBut(Fields.StaffKey, Fields.ContactContactKey), Fields.ContactContactKey));
            }
            return null;
        }
		
        /// <summary>
        /// Keeps the transfer key, creation date and all three contact columns, so each caller can
        /// join on whichever column it needs. It adds SubGroup from the caption and PrimaryGroup
        /// from the plural file transfer caption.
        /// </summary>
        private static Expression FileTransferContactQuery(string groupCaption)
        {
            // Every caption passes through glossary translation here, including the resource
            // string passed by the client branch.
            var translatedGroupCaption = GlossaryTerms.Instance.Translate(groupCaption);
            var primaryGroup = DesktopEntityExtensions.GetPluralCaption(Formatter.CurrentUICulture, FileTransferEntity._TableName);

            return Entities.FileTransfer
                .DropAllBut(Fields.FileTransferKey, Fields.FileTransferCreateDateUtc, Fields.StaffContactKey, Fields.ContactContactKey, Fields.OfContactKey)
                .Extend(new FieldReference("SubGroup"), translatedGroupCaption)
                .Extend(new FieldReference("PrimaryGroup"), primaryGroup);
        }
    }
}
