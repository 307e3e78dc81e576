/*
 * Builds an expression that lists the interactions linked to a client or a staff member. Each row
 * carries the plural interaction term as PrimaryGroup and a SubGroup derived from the interaction
 * subtype. Both branches share the same projection and labels. They differ only in the association
 * type they filter InteractionContact on and in the entity they join through ContactKey. That
 * result is then joined to the interactions on InteractionKey. Any other entity name gives null.
 */
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalInteractionQuery
    {
        [CanBeNull]
        public static Expression InteractionQuery([NotNull] string entityName, int key)
        {
            // These culture and glossary lookups run before the entity name is checked, so they
            // happen even when the method ends up returning null.
            CultureInfo currentCulture = Formatter.CurrentUICulture;
            GlossaryTerms glossary = GlossaryTerms.Instance;
            string interactionGroup = glossary.GetGlossaryTerm(CustomTerm.Interaction).Plural;
            string callGroup = glossary.GetGlossaryTerm(CustomTerm.InboundCall).Singular;
            string meetingGroup = glossary.GetGlossaryTerm(CustomTerm.MeetingInitiatedbyYourFirm).Singular;
            string linkGroup = glossary.GetGlossaryTerm(CustomTerm.MeetingInitiatedbyCustomer).Singular;

            // Case takes alternating condition and label pairs. Outgoing phone calls use the enum
            // description rather than a glossary term. Incoming calls, both meeting subtypes and
            // the three link subtypes each use their own glossary term. Mail, email, Teams chat,
            // SMS, document transfers and Other all collapse into the plural File_Transfer
            // caption.
            Expression interactionSubGroups = Expression
                .Case(Fields.InteractionSubtypeKey == InteractionSubtype.OutgoingPhoneCall, EnumCache.GetEnumDescription(InteractionSubtype.OutgoingPhoneCall),
                    Fields.InteractionSubtypeKey == InteractionSubtype.IncomingPhoneCall, callGroup,
                    Fields.InteractionSubtypeKey.In(InteractionSubtype.Meeting, InteractionSubtype.ScheduledMeeting), meetingGroup,
                    Fields.InteractionSubtypeKey.In(InteractionSubtype.Link, InteractionSubtype.LinkReceived, InteractionSubtype.LinkSent), linkGroup,
                    Fields.InteractionSubtypeKey.In(InteractionSubtype.OutboundMail, InteractionSubtype.InboundMail, InteractionSubtype.DocumentSent, InteractionSubtype.DocumentReceived, InteractionSubtype.OutboundEmail, InteractionSubtype.InboundEmail, InteractionSubtype.OutboundMsteamsChat, InteractionSubtype.InboundMsteamsChat, InteractionSubtype.OutboundSms, InteractionSubtype.InboundSms, InteractionSubtype.Other, InteractionSubtype.OutboundEmailSingleFile, InteractionSubtype.InboundEmailSingleFile), currentCulture.GetPluralCaption("File_Transfer"));

            if (entityName == "Client")
            {
                // The client is filtered before its join, so only that client's ContactKey reaches
                // the contact join. The contact rows are also narrowed to the Client association,
                // so a contact appearing in another role does not count.
                Expression clientKeyTest = Fields.ClientKey == key;
                return Entities.Interaction.DropAllBut(Fields.Subject, Fields.EntryDateUtc, Fields.InteractionKey, Fields.InteractionSubtypeKey)
                    .Extend(new FieldReference("SubGroup"), interactionSubGroups)
                    .Extend(new FieldReference("PrimaryGroup"), interactionGroup)
                    .Join(Entities.InteractionContact.DropAllBut(Fields.InteractionKey, Fields.ContactKey, Fields.InteractionAssociationKey).Restrict(Fields.InteractionAssociationKey == InteractionAssociation.Client).Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ContactKey).Restrict(clientKeyTest), Fields.ContactKey), Fields.InteractionKey);
            }

            // Staff use the SenderRecipient association instead of Client. This means only
            // interactions where the staff member's contact was a sender or recipient are listed.
            if (entityName == "Staff")
            {
                Expression staffKeyTest = Fields.StaffKey == key;
                return Entities.Interaction.DropAllBut(Fields.Subject, Fields.EntryDateUtc, Fields.InteractionKey, Fields.InteractionSubtypeKey)
                    .Extend(new FieldReference("SubGroup"), interactionSubGroups)
                    .Extend(new FieldReference("PrimaryGroup"), interactionGroup)
                    .Join(Entities.InteractionContact.DropAllBut(Fields.InteractionKey, Fields.ContactKey, Fields.InteractionAssociationKey).Restrict(Fields.InteractionAssociationKey == InteractionAssociation.SenderRecipient).Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.ContactKey).Restrict(staffKeyTest), Fields.ContactKey), Fields.InteractionKey);
            }

            // Any entity name other than Client or Staff reaches this null result.
            return null;
        }
    }
}
