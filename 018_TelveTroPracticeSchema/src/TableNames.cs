namespace TelveTro.PracticeSchema
{
  // Table names of the schema, as the table modules pass them to their base and key descriptors.
  public static class TableNames
  {
    /// <summary>
    /// Each name is a const copied from the entity's own _TableName constant, so the two cannot
    /// drift apart. Because these are constants, other assemblies embed the value when they are
    /// compiled and pick up a rename only when rebuilt.
    /// </summary>
    public const string AccruableBenefitAllowanceByStaffLevel = AccruableBenefitAllowanceByStaffLevelEntity._TableName;
    public const string Benefit = BenefitEntity._TableName;
    public const string BillingDecision = BillingDecisionEntity._TableName;
    public const string BillingDecisionTaxingAuthority = BillingDecisionTaxingAuthorityEntity._TableName;
    public const string Client = ClientEntity._TableName;
    public const string Interaction = InteractionEntity._TableName;
    public const string Invoice = InvoiceEntity._TableName;
    public const string LedgerEntry = LedgerEntryEntity._TableName;
    public const string LedgerEntryApplication = LedgerEntryApplicationEntity._TableName;
    public const string LedgerEntryServiceCharge = LedgerEntryServiceChargeEntity._TableName;
    public const string ObservedHoliday = ObservedHolidayEntity._TableName;
    public const string ProjectTemplate = ProjectTemplateEntity._TableName;
    public const string ProjectTemplateAssignment = ProjectTemplateAssignmentEntity._TableName;
    public const string ScheduleItem = ScheduleItemEntity._TableName;
    public const string ScheduleItemAssignment = ScheduleItemAssignmentEntity._TableName;
    public const string SheetEntry = SheetEntryEntity._TableName;
    public const string Staff = StaffEntity._TableName;
    public const string StaffLevel = StaffLevelEntity._TableName;
    public const string TaskTemplate = TaskTemplateEntity._TableName;
    public const string TaskTemplateAssignment = TaskTemplateAssignmentEntity._TableName;
  }
}
