/*
 * Builds a query listing engagement rows with no client that refer to a given staff member or
 * activity, for display under one primary group. For staff, the same base projection is run once
 * per staff role (biller, reviewer, manager, recurring bill) and the results are unioned, with
 * SubGroup naming the role. For activities, only the recurring bill activity key is checked. Any
 * other table name returns null.
 */
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;

using TelveTro.PracticeSchema;


namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    static class HistoricalEngagementTemplateQuery
    {
        [CanBeNull]
        public static Expression EngagementTemplateQuery([NotNull] string entityName, int key)
        {
            // Culture and glossary are read once and shared by every branch below.
            var culture = Formatter.CurrentUICulture;
            var glossaryTerms = GlossaryTerms.Instance;
            // Every row from either branch carries the engagement template caption as
            // PrimaryGroup.
            var primaryGroup = DesktopEntityExtensions.GetCaption(culture, EngagementTemplateEntity._TableName);
            
            if (entityName == StaffEntity._TableName)
            {
                var manager = glossaryTerms.GetGlossaryTerm(CustomTerm.Manager).Singular;
                
                // Shared base projection: the client key and the four staff-role keys. Each union
                // leg below reuses it with a different role column.
                var templateQuery = Entities.Engagement.DropAllBut(Fields.ClientKey, Fields.EngagementTemplateEngagementTemplateId, Fields.ReviewerStaffKey, Fields.BillerStaffKey, Fields.ManagerStaffKey, Fields.RecurringBillStaffKey);
                // Copying BillerStaffKey into a common StaffKey column lets every leg use the same
                // filter and line up in the union. The ClientKey null test keeps only engagement
                // rows without a client.
                var templateStaffQuery = templateQuery
                    .Extend(Fields.StaffKey, Fields.BillerStaffKey)
                    .Extend(new FieldReference("SubGroup"), DesktopEntityExtensions.GetCaption(culture, EngagementEntity._TableName, (string)EngagementEntity.BillerStaffKey))
                    .Extend(new FieldReference("PrimaryGroup"), primaryGroup)
                    .Restrict(Fields.ClientKey.IsNull() & Fields.StaffKey == key);

                // Each leg differs in its SubGroup text, so a staff member who holds two roles on
                // one row yields two result rows, one per role.
                return templateStaffQuery
                    .Union(templateQuery
                        .Extend(Fields.StaffKey, Fields.ReviewerStaffKey)
                        .Extend(new FieldReference("SubGroup"), DesktopEntityExtensions.GetCaption(culture, EngagementEntity._TableName, (string)EngagementEntity.ReviewerStaffKey))
                        .Extend(new FieldReference("PrimaryGroup"), primaryGroup)
                        .Restrict(Fields.ClientKey.IsNull() & Fields.StaffKey == key))
                    .Union(templateQuery
                        .Extend(Fields.StaffKey, Fields.ManagerStaffKey)
                        .Extend(new FieldReference("SubGroup"), manager)
                        .Extend(new FieldReference("PrimaryGroup"), primaryGroup)
                        .Restrict(Fields.ClientKey.IsNull() & Fields.StaffKey == key))
                    .Union(templateQuery
                        .Extend(Fields.StaffKey, Fields.RecurringBillStaffKey)
                        .Extend(new FieldReference("SubGroup"), SetupStrings.HistoricalEngagementQuery_RecurringBillsGroup)
                        .Extend(new FieldReference("PrimaryGroup"), primaryGroup)
                        .Restrict(Fields.ClientKey.IsNull() & Fields.StaffKey == key));
            }
            
            // For an activity, RecurringBillActivityKey is copied into ActivityKey so the filter
            // can compare it with the key. The no-client test still applies.
            if (entityName == ActivityEntity._TableName)
            {
                return Entities.Engagement
                    .DropAllBut(Fields.ClientKey, Fields.EngagementKey, Fields.EngagementTemplateEngagementTemplateId, Fields.RecurringBillActivityKey)
                    .Extend(Fields.ActivityKey, Fields.RecurringBillActivityKey)
                    .Extend(new FieldReference("SubGroup"), SetupStrings.HistoricalEngagementQuery_RecurringBillsGroup)
                    .Extend(new FieldReference("PrimaryGroup"), primaryGroup)
                    .Restrict(Fields.ClientKey.IsNull() & Fields.ActivityKey == key);
            }
            
            return null;
        }
    }
}
