namespace TelveTro.PracticeSchema.Enumerations
{
  /// <summary>
  /// Privilege keys that SecurityGroupSetupFacade marks with "--" for brands without them. None of these privileges is in
  /// this schema's privilege list (Privileges.cs), so their keys lie outside it and no privilege row matches them.
  /// </summary>
  public enum PracticePrivilege
  {
    AssentPurchaseOrders = -1,
    AssentLinkTableAmendments = -2,
    XtensionCategoryHeaders = -3,
    XtendedOutput = -4,
    XtensionsCommunicationLog = -5,
    TimeClocks = -6,
    SpecificationsAndTemplates = -7,
    RecordsRepositoryV2 = -8,
  }
}
