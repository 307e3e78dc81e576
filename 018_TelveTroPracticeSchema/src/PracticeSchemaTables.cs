namespace TelveTro.PracticeSchema
{
  // Table names of the link and interaction tables, as the links data queries them.
  public static class PracticeSchemaTables
  {
    public const string Contact = ContactEntity._TableName;
    public const string InteractionContact = InteractionContactEntity._TableName;
    public const string InteractionLink = InteractionLinkEntity._TableName;
    public const string InteractionPhoneNumber = InteractionPhoneNumberEntity._TableName;
    public const string Link = LinkEntity._TableName;
    public const string LinkGroup = LinkGroupEntity._TableName;
  }
}
