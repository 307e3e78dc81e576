/*
 * Builds the ClientNotes table query: clients with no DateLeft value, each with its key and note
 * text, where a null note becomes an empty string.
 */
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.PracticeMobileCs.Support
{
    public static class ClientNoteQueries
    {
        public static MobileCsTableQuery GetClientNoteData()
        {
            Expression query = Entities.Client
                .Restrict(Fields.DateLeft.IsNull())
                .Redefine(Fields.ClientNoteData, Expression.Coalesce(Fields.ClientNoteData, string.Empty))
                .DropAllBut(Fields.ClientKey, Fields.ClientNoteData);

            return new MobileCsTableQuery("ClientNotes", query);
        }
    }
}
