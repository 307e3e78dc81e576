/*
 * Kinds of row request: insert, update, delete, upsert or lookup.
 */
namespace TelveTro.PracticeSchema {
    internal enum RequestAction {
        Insert,
        Update,
        Delete,
        Upsert,
        Lookup
    }
}
