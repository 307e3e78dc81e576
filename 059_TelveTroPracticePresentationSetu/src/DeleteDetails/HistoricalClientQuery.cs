/*
 * Builds query expressions that list the rows tied to one client or staff member: the client's own
 * row, and the client rows that refer to a given client or staff member. Each row is labelled with
 * SubGroup and PrimaryGroup captions. Both public methods take an entity name and a key, and
 * return null unless the name is one they handle. The private ClientQuery overload supplies the
 * projection and the two labels that every branch of ClientReferences starts from.
 * ClientReferences then filters or rewrites a key column in each branch and combines the branches
 * with Union.
 */
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using static TelveTro.Common.Glossary.CustomTerm;
using static TelveTro.Common.Glossary.GlossaryTerms;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalClientQuery
    {
        /// <summary>
        /// Yields the single Client row whose ClientKey equals key, cut down to its id, description
        /// and key; any entity name other than "Client" gives null.
        /// </summary>
        [CanBeNull]
        public static Expression ClientQuery([NotNull] string entityName, int key)
        {
            if (entityName != "Client")
                return null;

            Expression clientKeyEquals = ClientKey == key;

            return
                Entities.Client
                    .DropAllBut(ClientId, Description, ClientKey)
                    .Restrict(clientKeyEquals);
        }

        /// <summary>
        /// Returns one row per way another client points at the given client or staff member, with
        /// SubGroup naming the kind of reference. A client that refers to the same record in two
        /// ways yields two rows.
        /// </summary>
        [CanBeNull]
        public static Expression ClientReferences([NotNull] string entityName, int key)
        {
            // The three contact captions are used by both the Client and Staff branches, so they
            // are read before branching.
            var culture = Formatter.CurrentUICulture;
            GlossaryTerms glossary = Instance;
            string contactLabel = culture.GetCaption("Client", "referred_by__contact_KEY");
            string preferredContactLabel = culture.GetCaption("Client", "preferred__contact_KEY");
            string billingContactLabel = culture.GetCaption("Client", "billing__contact_KEY");

            if (entityName == "Client")
            {
                string principalClientLabel = culture.GetCaption("Client", "principal__client_KEY");
                string clientLabel = culture.GetCaption("Client", "referred_by__client_KEY");

                // ClientKey is included so each branch can first exclude the client itself and
                // then replace the key with the referenced one.
                var fields = new[] {ClientKey, ClientId, Description, PrincipalClientKey, ReferredByClientKey, Fields.ReferredByContactKey, PreferredContactKey, BillingContactKey};

                // Each branch drops the referring client's own ClientKey and re-adds ClientKey
                // holding the referenced client's key, so the one Restrict at the end picks out
                // references to key. Example: client 7 has PrincipalClientKey 5 and key is 5; the
                // row keeps client 7's id and description, its ClientKey becomes 5, and it passes.
                // In the contact branches, joining Client (with ContactKey renamed to the contact
                // field) supplies the ClientKey of the client whose own contact matches. The
                // ClientKey != key step keeps a client that names itself out of the list.
                return
                    ClientQuery(fields, principalClientLabel)
                        .Restrict(ClientKey != key)
                        .Drop(ClientKey)
                        .Extend(ClientKey, PrincipalClientKey)
                .Union(ClientQuery(fields, clientLabel)
                        .Restrict(ClientKey != key)
                        .Drop(ClientKey)
                        .Extend(ClientKey, ReferredByClientKey))
                .Union(ClientQuery(fields, contactLabel)
                           .Restrict(ClientKey != key)
                           .Drop(ClientKey)
                           .Join(
                               Entities.Client.DropAllBut(ClientKey, ContactKey).Rename(ContactKey, Fields.ReferredByContactKey),
                               Fields.ReferredByContactKey))
                .Union(ClientQuery(fields, preferredContactLabel)
                           .Restrict(ClientKey != key)
                           .Drop(ClientKey)
                           .Join(
                               Entities.Client.DropAllBut(ClientKey, ContactKey).Rename(ContactKey, PreferredContactKey),
                               PreferredContactKey))
                .Union(ClientQuery(fields, billingContactLabel)
                           .Restrict(ClientKey != key)
                           .Drop(ClientKey)
                           .Join(
                               Entities.Client.DropAllBut(ClientKey, ContactKey).Rename(ContactKey, BillingContactKey),
                               BillingContactKey))
                    .Restrict(ClientKey == key);
            }

            if (entityName == "Staff")
            {
                // Unlike the Client branch, this keeps the referring client's ClientKey as is,
                // because matching happens on StaffKey instead.
                var fields = new[] {ClientId, Description, ClientKey, ManagerStaffKey, AssociateStaffKey, ReferredByStaffKey, Fields.ReferredByContactKey, PreferredContactKey, BillingContactKey};

                string association = glossary.GetGlossaryTerm(Associate).Singular;
                string manages = glossary.GetGlossaryTerm(Manager).Singular;
                string works = glossary.GetGlossaryTerm(CustomTerm.Staff).Singular;
                string referredByStaffLabel = culture.GetCaption("Client", "referred_by__staff_KEY");

                // Each branch fills StaffKey from a different source and applies its own
                // restriction. The manager, associate and referred-by branches copy a client field
                // into StaffKey. The staff branch joins the ClientStaffGrouping rows for key on
                // ClientKey. The contact branches join Staff (with ContactKey renamed), so a staff
                // member whose contact matches the client's contact field supplies StaffKey.
                return
                    ClientQuery(fields, manages)
                        .Extend(StaffKey, ManagerStaffKey)
                        .Restrict(StaffKey == key)
                    .Union(ClientQuery(fields, association)
                        .Extend(StaffKey, AssociateStaffKey)
                        .Restrict(StaffKey == key))
                    .Union(ClientQuery(fields, works)
                        .Join(Entities.ClientStaffGrouping.DropAllBut(ClientKey, StaffKey).Restrict(StaffKey == key), ClientKey))
                    .Union(ClientQuery(fields, referredByStaffLabel)
                        .Extend(StaffKey, ReferredByStaffKey)
                        .Restrict(StaffKey == key))
                    .Union(ClientQuery(fields, contactLabel)
                        .Join(
                            Entities.Staff.DropAllBut(StaffKey, ContactKey).Rename(ContactKey, Fields.ReferredByContactKey),
                            Fields.ReferredByContactKey)
                        .Restrict(StaffKey == key))
                    .Union(ClientQuery(fields, preferredContactLabel)
                        .Join(
                            Entities.Staff.DropAllBut(StaffKey, ContactKey).Rename(ContactKey, PreferredContactKey),
                            PreferredContactKey)
                        .Restrict(StaffKey == key))
                    .Union(ClientQuery(fields, billingContactLabel)
                        .Join(
                            Entities.Staff.DropAllBut(StaffKey, ContactKey).Rename(ContactKey, BillingContactKey),
                            BillingContactKey)
                        .Restrict(StaffKey == key));
            }

            // Only Client and Staff have client references here.
            return null;
        }

        /// <summary>
        /// Shared starting point: every Client row cut to fieldReferences, plus a constant SubGroup
        /// of referenceBand and a constant PrimaryGroup of the plural Client glossary term. It
        /// applies no filter, so each caller adds its own restriction.
        /// </summary>
        private static Expression ClientQuery(IEnumerable<FieldReference> fieldReferences, string referenceBand)
        {
            GlossaryTerms glossary = Instance;

            string groupBand = glossary.GetGlossaryTerm(Client).Plural;

            return
                Entities.Client
                    .DropAllBut(fieldReferences)
                    .Extend(new FieldReference("SubGroup"), referenceBand)
                    .Extend(new FieldReference("PrimaryGroup"), groupBand);
        }
    }
}
