/*
 * Schedules a check that extension due dates rise strictly with extension number within each
 * project. A self-join query finds the offending rows. A descriptor keyed by project and extension
 * number narrows that query to the proposed changes and returns it as a delegate, which is
 * evaluated and queried only when the deferred test runs.
 */
using System.Data;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	[ContainsConstraintSchedulers]
	internal class ProjectExtensionConstraints
	{
		[SchedulesTestOf(ProjectExtensionEntity._TableName)]
		public static void CheckProjectExtensionDatesValid(CommonRequestContext context, DataSet changes)
		{
			var wholeEntity = Entities.ProjectExtension.Physical();  
			// The x__ prefixed copy lets each row be compared with every other row of the same
			// table.
			var anyOtherEntity = wholeEntity.Prefix("", "x__");

			var otherCommonProjectKey = Fields.ProjectKey.Prefix("x__");
			var otherDueDate = Fields.DueDate.Prefix("x__");
			var otherExtensionNumber = Fields.ExtensionNumber.Prefix("x__");

			// A row is flagged when a sibling in the same project has a higher number and no later
			// due date, or the reverse. For example, extension 1 due on the 10th and extension 2
			// due on the 5th flags both rows, and equal dates match too.
			var query = wholeEntity.Restrict(Expression.Exists(anyOtherEntity.Restrict(
				Fields.ProjectKey == otherCommonProjectKey &
				Fields.DueDate >= otherDueDate &
				Fields.ExtensionNumber < otherExtensionNumber
				)) | Expression.Exists(anyOtherEntity.Restrict(
				Fields.ProjectKey == otherCommonProjectKey &
				Fields.DueDate <= otherDueDate &
				Fields.ExtensionNumber > otherExtensionNumber
				
				))).DropAllBut(Fields.ProjectKey, Fields.ExtensionNumber);

			var violationQueryDescriptor =
				new ConstraintViolationQueryDescriptor(query, new EntityRelationship(new[] { Fields.ProjectKey, Fields.ExtensionNumber }, ProjectExtensionEntity.Instance)); 
			var violationQuery =
				violationQueryDescriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes);
			// When the descriptor yields no delegate for these changes, no test is scheduled.
			if (violationQuery == null)
				return;

			context.AddIntegrityConstraintTest(() =>
			{
				var violationQueryExpression = violationQuery();
				if (ReferenceEquals(violationQueryExpression, null))
					return;

				var violationQueryResult = context.DataService.QueryTable(violationQueryExpression);
				violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violationQueryResult,
					ServerStrings.ProjectExtensionConstraints_Error(context.DataService.LanguageProvider.Language));
			});
		}
  }
}
