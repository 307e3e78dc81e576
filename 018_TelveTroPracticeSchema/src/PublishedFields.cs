namespace TelveTro.PracticeSchema
{
  // Column names that every "History_Of_" view publishes beside the entity's own columns.
  public static class PublishedFields
  {
    public const string HistoryAction = "history_action";
    public const string HistoryActionKey = "history_action_KEY";
    public const string CreateChangesetKey = "create__changeset_KEY";
    public const string UpdateChangesetKey = "update__changeset_KEY";
    public const string ReviseChangesetKey = "revise__changeset_KEY";
    public const string CreateDateUtc = "create_date_utc";
    public const string ReviseDateUtc = "revise_date_utc";
  }
}
