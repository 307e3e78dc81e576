/*
 * Enforces two rules on engagement templates: at least one template must be marked default, and
 * engagements that join to a default template with no client key must have the active status. Each
 * method first checks whether the proposed changes touch the relevant columns and returns early if
 * not. When changes is null, that check is skipped and the test is scheduled anyway. The test is
 * registered with context.AddIntegrityConstraintTest, and the closure runs a query and passes its
 * rows and a localized message to BuildAndThrowDataConstraintViolation.
 */
using System;
using System.Data;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common;
using TelveTro.Common.Glossary;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
    [ContainsConstraintSchedulers]
    [UsedImplicitly]
    class EngagementTemplateConstraints
    {
        /// <summary>
        /// Constraint that enforces that there must always be at least one default engagement template
        /// </summary>
        [SchedulesTestOf(EngagementTemplateEntity._TableName)]
        [UsedImplicitly]
        public static void MustHaveAtLeastOneDefaultEngagementTemplate(CommonRequestContext context, DataSet changes)
        {
            // The descriptor carries no query; it only supplies the relationships for reporting,
            // while the query built below is run directly, without filtering by changes.
            ConstraintViolationQueryDescriptor violationQueryDescriptor;
            if (changes == null)
            {
                violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
                    null, Array.Empty<EntityRelationship>());
            }
            else
            {
                var engagementTemplateTable = changes.Tables[EngagementTemplateEntity._TableName];
                // Only deleted rows or modified rows whose IsDefault column changed count here.
                // Added rows are not included, so inserting templates alone schedules no test.
                var engagementTemplateTableTouchedRows = DataSetToolsInPractice.TouchedRows(
                    engagementTemplateTable.AsEnumerable(), DataRowState.Deleted | DataRowState.Modified,
                    new string[] {EngagementTemplateEntity.IsDefault});

                if (!engagementTemplateTableTouchedRows.Any())
                    return;

                // The relationship with no key fields points the violation at the engagement
                // template table as a whole.
                violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
                    null, new[] {new EntityRelationship(new FieldReference[0], EngagementTemplateEntity.Instance)});
            }

            // Restricting TrueTable with NotExists returns rows only when no template has
            // IsDefault equal to true.
            var query = Expression.TrueTable.Restrict(
                    Expression.NotExists(
                        Entities.EngagementTemplate.Restrict(Fields.IsDefault ==
                                                             Expression.Constant(true))));
            
            context.AddIntegrityConstraintTest(()=>
            {
                var violatingRows = context.DataService.QueryTable(query, memberName: nameof(MustHaveAtLeastOneDefaultEngagementTemplate));
                var language = context.DataService.LanguageProvider.Language;
                violationQueryDescriptor
                    .BuildAndThrowDataConstraintViolation(violatingRows,
                        ServerStrings.EngagementTemplateConstraints_MustHaveAtLeastOneDefaultEngagementTemplateError(language)
                            .Format("<Engagement>", GlossaryTerms.Instance.Client.Plural));
            });
        }
        /// <summary>
        /// Constraint that enforces that any engagement template marked as Default must also be marked as Active
        /// </summary>
        [SchedulesTestOf(EngagementTemplateEntity._TableName)]
        [SchedulesTestOf(EngagementEntity._TableName)]
        [UsedImplicitly]
        public static void DefaultEngagementTemplatesMustBeActive(CommonRequestContext context, DataSet changes)
        {
            // With changes present, a test is scheduled only if an engagement template's IsDefault
            // column or an engagement's EngagementStatusKey column was added or modified.
            if (changes != null)
            {
                bool foundDefaultChange = false;
                var engagementTemplateTable = changes.Tables[EngagementTemplateEntity._TableName];
                if (engagementTemplateTable != null)
                {
                    var engagementTemplateTableTouchedRows = DataSetToolsInPractice.TouchedRows(
                        engagementTemplateTable.AsEnumerable(), DataRowState.Added | DataRowState.Modified,
                        new string[] {EngagementTemplateEntity.IsDefault});

                    if (engagementTemplateTableTouchedRows.Any())
                        foundDefaultChange = true;
                }

                // The same variable is reused for the engagement table; its status column is
                // checked only when no template default change was found.
                engagementTemplateTable = changes.Tables[EngagementEntity._TableName];
                if (!foundDefaultChange && engagementTemplateTable != null)
                {
                    var engagementTableTouchedRows = DataSetToolsInPractice.TouchedRows(
                        engagementTemplateTable.AsEnumerable(), DataRowState.Added | DataRowState.Modified,
                        new string[] {EngagementEntity.EngagementStatusKey});

                    if (engagementTableTouchedRows.Any())
                        foundDefaultChange = true;
                }

                if (!foundDefaultChange)
                    return;
            }

            // Joins engagements to the keys of default templates and keeps those with no ClientKey
            // whose EngagementStatusKey is not Active. An engagement of that kind with any
            // non-active status is reported together with its template.
            var query =
                Entities.Engagement
                    .Join(Entities.EngagementTemplate.Restrict(Fields.IsDefault ==
                                                               Expression.Constant(true)).DropAllBut(
                                                                   Fields.EngagementTemplateKey),
                        Fields.EngagementTemplateKey)
                    .Restrict(Fields.ClientKey.IsNull() &
                              Fields.EngagementStatusKey !=
                              Expression.Constant(Enumerations.EngagementStatus.Active))
                    .DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey);

            var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
                query,
                new[]
                {
                    new EntityRelationship(Fields.EngagementTemplateKey, EngagementTemplateEntity.Instance),
                    new EntityRelationship(Fields.EngagementKey, EngagementEntity.Instance)
                });

            // Unlike the first rule, this query is narrowed to the proposed changes; a null result
            // means no test is needed.
            var violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes, 
                nameof(DefaultEngagementTemplatesMustBeActive));
            if ((object)violationQuery == null)
                return;

            context.AddIntegrityConstraintTest(() =>
            {
                var violatingRows = context.DataService.QueryTable(violationQuery, memberName: nameof(DefaultEngagementTemplatesMustBeActive));
                var language = context.DataService.LanguageProvider.Language;
                violationQueryDescriptor
                    .BuildAndThrowDataConstraintViolation(violatingRows,
                        ServerStrings.EngagementTemplateConstraints_DefaultEngagementTemplatesMustBeActiveError(language)
                            .Format("<Engagement>", GlossaryTerms.Instance.Client.Plural));
            });
        }
    }
}
