/*
 * Holds string constants for the Interaction_Contact table name and its column names, so code
 * using that table can refer to them without repeating the literals.
 */
namespace TelveTro.Practice.Presentation.ClientManagement {
    public static class InteractionContactInfo {
        public const string ContactFileAs = "contact_file_as";
        public const string ContactKey = "contact_KEY";
        public const string EntryDateUtc = "entry_date_utc";
        public const string InteractionAssociationKey = "interaction_association_KEY";
        public const string InteractionKey = "interaction_KEY";
        public const string TableName = "Interaction_Contact";
    }
}
