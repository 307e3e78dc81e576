/*
 * Enforces integrity rules on client rows: which contacts a client may bill or prefer, how many
 * clients the license allows, how principal clients may chain, and how a principal's left date
 * relates to its clients. Each method builds a query whose rows are violations and wraps it with
 * entity relationships in a ConstraintViolationQueryDescriptor. It then narrows that query to the
 * proposed changes in the DataSet and returns if no query is left. Otherwise it registers a
 * closure with context.AddIntegrityConstraintTest, which later runs the query through
 * context.DataService and passes the rows and a localized message to
 * BuildAndThrowDataConstraintViolation.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using TelveTro.Common.Glossary;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    [ContainsConstraintSchedulers]
    internal class ClientConstraints
    {
        [SchedulesTestOf(ClientEntity._TableName)]
        [SchedulesTestOf(AdditionalContactEntity._TableName)]
        public static void IsValidBillingAndPreferredContact(CommonRequestContext context, DataSet changes)
        {
            // A billing contact is invalid when it is neither the client's own ContactKey nor a
            // ChildContactKey of an additional-contact row whose ParentContactKey is that
            // ContactKey. For example, with ContactKey 10 and additional rows 10→11 and 10→12,
            // billing keys 10, 11 and 12 pass and 13 fails.
            var invalidBillingContactCondition = (Fields.BillingContactKey != Fields.ContactKey) &
                Fields.BillingContactKey.NotIn(
                    Entities.AdditionalContact.DropAllBut(Fields.ChildContactKey, Fields.ParentContactKey)
                        .Restrict(Fields.ParentContactKey == Fields.ContactKey)
                        .DropAllBut(Fields.ChildContactKey)
                    );
            // Same test as the billing condition, applied to the preferred contact.
            var invalidPreferredContactCondition = (Fields.PreferredContactKey != Fields.ContactKey) &
                Fields.PreferredContactKey.NotIn(
                    Entities.AdditionalContact.DropAllBut(Fields.ChildContactKey, Fields.ParentContactKey)
                        .Restrict(Fields.ParentContactKey == Fields.ContactKey)
                        .DropAllBut(Fields.ChildContactKey)
                    );

            // Keeps only clients failing at least one condition, then adds two boolean columns
            // showing which of the two failed. A client failing both yields one row with both
            // flags true.
            var violationQuery = Entities.Client
                .DropAllBut(Fields.BillingContactKey, Fields.PreferredContactKey, Fields.ContactKey,
                    Fields.ClientKey)
                .Restrict(invalidBillingContactCondition | invalidPreferredContactCondition)
                .Extend(new FieldReference("bad_billing_contact"), Expression.IfThenElse(invalidBillingContactCondition, true, false))
                .Extend(new FieldReference("bad_preferred_contact"), Expression.IfThenElse(invalidPreferredContactCondition, true, false));

            // The relationships tie ClientKey to the client entity and both contact keys to
            // AdditionalContact through ChildContactKey, so the proposed changes to either table
            // can be matched to result rows.
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(violationQuery, new[]
            {
                new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
                new EntityRelationship(Fields.BillingContactKey, AdditionalContactEntity.Instance,
                    Fields.ChildContactKey),
                new EntityRelationship(Fields.PreferredContactKey, AdditionalContactEntity.Instance,
                    Fields.ChildContactKey)
            });

            // Narrows the query to the rows touched by the proposed changes; a null result leaves
            // nothing to check, so no test is scheduled.
            violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof(IsValidBillingAndPreferredContact));
            // The cast makes this a plain reference null check rather than one of the
            // expression-building == comparisons used on fields above.
            if ((object)violationQuery == null)
                return;

            // The query and descriptor are captured, so the check runs whenever the context
            // executes its integrity tests, not here.
            context.AddIntegrityConstraintTest(() =>
            {
                var violatingInvoices = context.DataService.QueryTable(violationQuery, memberName: nameof(IsValidBillingAndPreferredContact));
                // Both "<Contact>" and "<Contacts>" are passed as literal placeholders together
                // with the client glossary term.
                var message = ServerStrings.ClientConstraints_BillingAndPreferredMustBePrimaryOrAdditional(context.DataService.LanguageProvider.Language).Format("<Contact>", "<Contacts>", GlossaryTerms.Instance.Client.Singular);
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violatingInvoices, message);
            });
        }

        [SchedulesTestOf(ClientEntity._TableName)]
        public static void LicensedClientLimitNotExceeded(CommonRequestContext context, DataSet changes)
        {
            var dataService = (IDataService) context.DataService;
            var licensedClients = dataService.License.ClientsAllowed;

            // A licensed client count of zero schedules no test.
            if (licensedClients == 0) return;

            var count = new FieldReference("count");

            // Summarizes all clients into one row with a count column and keeps it only when the
            // count exceeds the limit. With a limit of 5 and 6 clients, one row with count 6
            // results; with 5 clients, none. The relationship with no key fields links the result
            // to the client table as a whole.
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
                ExpressionExtensions.SummarizeBy(Entities.Client,
                        count.DefinedAs(Expression.Count()))
                    .Restrict(count > Expression.Varying(licensedClients)), new[]
                {
                    new EntityRelationship(new FieldReference[0], ClientEntity.Instance)
                });

            var violationQuery =
                violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof(LicensedClientLimitNotExceeded));

            if ((object)violationQuery == null)
                return;

            // The message is formatted once, before scheduling, from the limit formatted with the
            // service's format provider, the client term in singular or plural chosen by
            // Pluralizer from the limit, the plural client term and the brand's sales phone
            // string.
            var errorMsg =
                ServerStrings.ClientConstraints_LicenseError(context.DataService.LanguageProvider.Language).Format(licensedClients.ToString(context.DataService.GetFormatProvider()),
                    Pluralizer.PluralizeTerm(licensedClients, GlossaryTerms.Instance.Client.Singular,
                        GlossaryTerms.Instance.Client.Plural, context.DataService.LanguageProvider.Language), GlossaryTerms.Instance.Client.Plural,
                    BrandManager.GetString("SalesRepPhone", context.DataService.LanguageProvider.Language));

            context.AddIntegrityConstraintTest(() =>
            {               
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(context.DataService.QueryTable(violationQuery, memberName: nameof(LicensedClientLimitNotExceeded)),
                    errorMsg);
            });
        }

        [SchedulesTestOf(ClientEntity._TableName)]
        public static void PrincipalClientCannotBeAPrincipalClient(CommonRequestContext context, DataSet changes)
        {
            // The PrincipalClientKey field under the "principal__" prefix; the message builder
            // reads it from each violation row.
            var principalprincipalClientKey = Fields.PrincipalClientKey.Prefix("principal__");
            var principalClientId = Fields.ClientId.Prefix("principal__");
            // Takes clients whose PrincipalClientKey differs from their own key, renames their
            // columns with the "principal__" prefix, and joins them with unprefixed client rows on
            // PrincipalClientKey, so each row pairs a client with a prefixed principal that itself
            // has a different principal.
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
                Entities.Client.Physical()
                    .Restrict(Fields.ClientKey != Fields.PrincipalClientKey)
                    .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.PrincipalClientKey)
                    .Prefix("", "principal__")
                    .Join(Entities.Client.Physical()
                            .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.PrincipalClientKey),
                        Fields.PrincipalClientKey), new[]
                {
                    new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
                    new EntityRelationship(Fields.PrincipalClientKey, ClientEntity.Instance, Fields.ClientKey)
                });

            var violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof(PrincipalClientCannotBeAPrincipalClient));
            if ((object)violationQuery == null)
                return;

            context.AddIntegrityConstraintTest(() =>
            {
                var violatingInvoices = context.DataService.QueryTable(violationQuery,
                    memberName: nameof(PrincipalClientCannotBeAPrincipalClient));
                // Each violation row gets its own message through this callback rather than a
                // single shared one.
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violatingInvoices, row =>
                {
                    var principalClientKey = row.Field<int>(principalprincipalClientKey.Name);
                    // Looks up the ClientId of the principal's own principal with a separate
                    // scalar query per violation row.
                    var principalOfPrincipalClientText =
                        context.DataService.QueryScalar(
                            Entities.Client.Physical()
                                .Restrict(Fields.ClientKey == principalClientKey)
                                .DropAllBut(Fields.ClientId), memberName: nameof(PrincipalClientCannotBeAPrincipalClient)) as
                            string;
                    // When the lookup returns nothing usable as a string, the variant without the
                    // third client ID is used.
                    if (principalOfPrincipalClientText == null)
                    {
                        return ServerStrings.ClientConstraints_PrincipalClientError_Unknown(
                            context.DataService.LanguageProvider.Language).Format(
                            row.Field<string>(Fields.ClientId.Name), row.Field<string>(principalClientId.Name),
                            GlossaryTerms.Instance.Client.Singular);
                    }
                    return ServerStrings.ClientConstraints_PrincipalClientError(context.DataService.LanguageProvider.Language).Format(
                        row.Field<string>(Fields.ClientId.Name), row.Field<string>(principalClientId.Name),
                        principalOfPrincipalClientText, GlossaryTerms.Instance.Client.Singular);
                });
            });
        }

        [SchedulesTestOf(ClientEntity._TableName)]
        public static void PrincipalClientWithDateLeftDisallowed(CommonRequestContext context, DataSet changes)
        {
            var principalDateLeft = Fields.DateLeft.Prefix("principal__");
            var principalClientId = Fields.ClientId.Prefix("principal__");
            // Joins each client with a "principal__"-prefixed copy of its principal on
            // PrincipalClientKey and keeps pairs where the principal has a DateLeft but the client
            // does not. For example, a principal with a left date and a client with an empty one
            // is a violation; if both have dates, it is not.
            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
                Entities.Client.Physical()
                    .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.DateLeft)
                    .Prefix("", "principal__")
                    .Join(Entities.Client.Physical()
                            .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.PrincipalClientKey, Fields.DateLeft),
                        Fields.PrincipalClientKey)
                    .Restrict(principalDateLeft.IsNotNull() & Fields.DateLeft.IsNull())
                    .DropAllBut(Fields.PrincipalClientKey, principalClientId, Fields.ClientKey, Fields.ClientId),
                new[]
                {
                    new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
                    new EntityRelationship(Fields.PrincipalClientKey, ClientEntity.Instance, Fields.ClientKey)
                });
            var violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof(PrincipalClientWithDateLeftDisallowed));
            if ((object)violationQuery == null)
                return;

            context.AddIntegrityConstraintTest(() =>
            {
                var violatingInvoices =
                    context.DataService.QueryTable(violationQuery, memberName: nameof(PrincipalClientWithDateLeftDisallowed));
                // The message names the client's ID and the principal's ID, both read from the
                // columns kept by the final DropAllBut.
                violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violatingInvoices,
                    row => ServerStrings.ClientConstraints_LeftDateError(context.DataService.LanguageProvider.Language).Format(
                        row.Field<string>(Fields.ClientId.Name), row.Field<string>(principalClientId.Name), GlossaryTerms.Instance.Client.Singular));
            });
        }  
    }
}
