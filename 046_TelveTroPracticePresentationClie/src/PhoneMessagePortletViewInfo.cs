/*
 * Holds string constants for the PhoneMessage table name and its column names, for code that reads
 * or writes phone message rows by column.
 */
namespace TelveTro.Practice.Presentation.ClientManagement {
    public static class PhoneMessagePortletViewInfo {
        public const string Cleared = "cleared";
        public const string ContactList = "contact_list";
        public const string EntryDateUtc = "entry_date_utc";
        public const string InteractionKey = "interaction_KEY";
        /// <summary>
        /// The double underscore, here and in PriorityDescription, is part of the literal column
        /// name.
        /// </summary>
        public const string InteractionSubtypeDescription = "interaction_subtype__description";
        public const string PriorityDescription = "priority__description";
        public const string Subject = "subject";
        public const string Body = "body";
        public const string TableName = "PhoneMessage";
    }
}
