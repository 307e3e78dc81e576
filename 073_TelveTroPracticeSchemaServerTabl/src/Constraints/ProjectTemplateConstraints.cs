/*
 * Holds four integrity checks for project templates, each tied by attributes to the tables whose
 * changes schedule it. Each method builds a relational query whose rows are violations and
 * projects it to the keys of the involved entities. It then hands the query to a
 * ConstraintViolationQueryDescriptor, which narrows it to the proposed changes. A null result
 * skips scheduling; otherwise a deferred test runs the query through the request's data service
 * and passes the rows, with a message in the provider's language, to the descriptor to build and
 * throw the violation. Several checks turn month and day pairs into comparable day numbers as
 * month × 31 + day.
 */
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	[ContainsConstraintSchedulers]
	[UsedImplicitly]
	internal class ProjectTemplateConstraints
	{
		/// <summary>
		/// Flags task templates whose target start or complete day falls on the wrong side of the
		/// project's target day, considering only tasks whose date method matches the series'
		/// method.
		/// </summary>
		[SchedulesTestOf(ProjectTemplateEntity._TableName)]
		[SchedulesTestOf(ScheduleItemSeriesEntity._TableName)]
		[SchedulesTestOf(TaskTemplateEntity._TableName)]
		[UsedImplicitly]
		public static void CheckTargetDatesOnTaskTemplateAreWithinProjectTemplateDates(CommonRequestContext context, DataSet changes)
		{
			var colProjectTargetStartDay = new FieldReference("project_template__target_start_days");
			var colProjectTargetCompleteDay = new FieldReference("project_template__target_complete_days");
			var colTaskTargetStartDay = new FieldReference("task_template__target_start_days");
			var colTaskTargetCompleteDay = new FieldReference("task_template__target_complete_days");
			// Renaming the task template's method keys keeps them apart from the series' columns
			// of the same name after the join, so the two can be compared.
			var colStartTargetDateMethod = new FieldReference("task_template__" + Fields.StartTargetDateMethodKey.Name);
			var colCompleteTargetDateMethod = new FieldReference("task_template__" + Fields.CompleteTargetDateMethodKey.Name);

			// Month × 31 + day yields an ordered day number without a calendar: month 3 day 10
			// becomes 103, which still sorts after month 2 day 28 (90). The same expression is
			// reused in both the series and task template extensions, each against that entity's
			// own columns.
			var projectTargetStart = Fields.TargetStartMonth * 31 + Fields.TargetStartDay;
			var projectTargetComplete = Fields.TargetCompleteMonth * 31 + Fields.TargetCompleteDay;

			// Because & binds tighter than |, the restriction reads as (start methods match and
			// start out of range) or (complete methods match and complete out of range). Under
			// DaysAfterProjectTargetStart, a task starting before the project start or completing
			// after the project completion is a violation; under any other method both comparisons
			// flip.
			var startDayRelationship =
				Entities.ProjectTemplate.DropAllBut(Fields.ProjectTemplateKey, Fields.ScheduleItemSeriesKey)
				.Join(
					Entities.ScheduleItemSeries
						.Extend(colProjectTargetStartDay, projectTargetStart)
						.Extend(colProjectTargetCompleteDay, projectTargetComplete)
						.DropAllBut(Fields.ScheduleItemSeriesKey, colProjectTargetStartDay, colProjectTargetCompleteDay, Fields.StartTargetDateMethodKey, Fields.CompleteTargetDateMethodKey),
					Fields.ScheduleItemSeriesKey)
				.Join(
					Entities.TaskTemplate.Rename(Fields.StartTargetDateMethodKey, colStartTargetDateMethod).Rename(Fields.CompleteTargetDateMethodKey, colCompleteTargetDateMethod)
						.Extend(colTaskTargetStartDay, projectTargetStart)
						.Extend(colTaskTargetCompleteDay, projectTargetComplete)
						.DropAllBut(Fields.ProjectTemplateKey, Fields.TaskTemplateKey, colTaskTargetStartDay, colTaskTargetCompleteDay, colStartTargetDateMethod, colCompleteTargetDateMethod),
					Fields.ProjectTemplateKey)
				.Restrict(
					Fields.StartTargetDateMethodKey == colStartTargetDateMethod &
					Expression.IfThenElse(
						Fields.StartTargetDateMethodKey == TargetDateMethod.DaysAfterProjectTargetStart,
						colTaskTargetStartDay < colProjectTargetStartDay,
						colTaskTargetStartDay > colProjectTargetStartDay)
					| 
					Fields.CompleteTargetDateMethodKey == colCompleteTargetDateMethod &
					Expression.IfThenElse(
						Fields.CompleteTargetDateMethodKey == TargetDateMethod.DaysAfterProjectTargetStart,
						colTaskTargetCompleteDay > colProjectTargetCompleteDay,
						colTaskTargetCompleteDay < colProjectTargetCompleteDay)
				)
				.DropAllBut(Fields.ProjectTemplateKey, Fields.ScheduleItemSeriesKey, Fields.TaskTemplateKey);

			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(startDayRelationship, 
				new EntityRelationship(Fields.ProjectTemplateKey, ProjectTemplateEntity.Instance),
				new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance),
				new EntityRelationship(Fields.TaskTemplateKey, TaskTemplateEntity.Instance)
				);

			// Unlike the delegate form, this returns the narrowed expression directly, so it is
			// built when the test is scheduled rather than when it runs.
			var violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
			if (ReferenceEquals(violationQuery, null))
				return;
			context.AddIntegrityConstraintTest(
				() =>
				{
					var violationQueryResult = context.DataService.QueryTable(violationQuery);
					violationQueryDescriptor.BuildAndThrowDataConstraintViolation(
						violationQueryResult,
						ServerStrings.ProjectTemplateConstraints_TemplateDatesConflictError(context.DataService.LanguageProvider.Language).Format("<Project>", "<ProjectTask>"));
				});
		}

		/// <summary>
		/// Flags template and series pairs where the start method is SameAsProjectOriginalDueDate,
		/// the generation method is AssociateWithProject, and the generation day comes before the
		/// target start day. For example, a target start of 3/10 gives 103 and a generation of 3/1
		/// gives 94, so the pair is flagged, while equal days pass.
		/// </summary>
		[SchedulesTestOf(ProjectTemplateEntity._TableName)]
		[SchedulesTestOf(ScheduleItemSeriesEntity._TableName)]
		[UsedImplicitly]
		public static void CheckRecurrenceGenerationDateIsGreaterThanTargetStartDate(CommonRequestContext context, DataSet changes)
		{
			var targetStartDayColumnReference = new FieldReference("target_start_days");
			var generationDayColumnReference = new FieldReference("generation_days");
			var projectTargetStart = Fields.TargetStartMonth * 31 + Fields.TargetStartDay;
			var projectGenerationDays = Fields.GenerationMonth * 31 + Fields.GenerationDay;

			// The target day comes from the template row and the generation day from the series
			// row; joining on the series key pairs each template with its series.
			var query = Entities.ProjectTemplate
									.Extend(targetStartDayColumnReference,
													projectTargetStart)
									.DropAllBut(Fields.ProjectTemplateKey, targetStartDayColumnReference, Fields.StartTargetDateMethodKey, Fields.ScheduleItemSeriesKey)
									.Join(
											Entities.ScheduleItemSeries
															.Extend(generationDayColumnReference, projectGenerationDays)
															.DropAllBut(Fields.ScheduleItemSeriesKey, generationDayColumnReference, Fields.RecurrenceGenerationMethodKey),
													Fields.ScheduleItemSeriesKey)
							.Restrict(Fields.StartTargetDateMethodKey == TargetDateMethod.SameAsProjectOriginalDueDate
												& Fields.RecurrenceGenerationMethodKey == RecurrenceGenerationMethod.AssociateWithProject &
												generationDayColumnReference < targetStartDayColumnReference)
							.DropAllBut(Fields.ProjectTemplateKey, Fields.ScheduleItemSeriesKey);

			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(query, 
				new EntityRelationship(Fields.ProjectTemplateKey, ProjectTemplateEntity.Instance),
				new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance)
			);
			
			var violationQuery = violationQueryDescriptor
				.GetViolationQueryFilteredByProposedChanges(changes);
			
			if (ReferenceEquals(violationQuery, null))
				return;
			context.AddIntegrityConstraintTest(
				() =>
				{
					var violationQueryResult = context.DataService.QueryTable(violationQuery);
					violationQueryDescriptor.BuildAndThrowDataConstraintViolation(
						violationQueryResult,
						ServerStrings.ProjectTemplateConstraints_TargetStartDateError(context.DataService.LanguageProvider.Language).Format("<Project>"));
				});
		}

		/// <summary>
		/// Flags templates that have rows in the project template entity table while their series
		/// has an empty recurrence rule or one containing ":None".
		/// </summary>
		[SchedulesTestOf(ProjectTemplateEntityEntity._TableName)]
		[SchedulesTestOf(ScheduleItemSeriesEntity._TableName)]
		[UsedImplicitly]
		public static void CheckProjectTemplateEntitiesAndRecurrence(CommonRequestContext context, DataSet changes)
		{
			// In(...) keeps only templates that appear at least once in the project template
			// entity table; Like matches ":None" anywhere in the rule text.
			var query = Entities.ProjectTemplate
                .DropAllBut(Fields.ProjectTemplateKey, Fields.ScheduleItemSeriesKey)
				.Join(
					Entities.ScheduleItemSeries.DropAllBut(Fields.ScheduleItemSeriesKey, Fields.RecurrenceRule),
					Fields.ScheduleItemSeriesKey)
				.Restrict((Fields.RecurrenceRule == "" | Fields.RecurrenceRule.Like("%:None%")) &
									Fields.ProjectTemplateKey.In(Entities.ProjectTemplateEntity.DropAllBut(Fields.ProjectTemplateKey)))
				.DropAllBut(Fields.ProjectTemplateKey, Fields.ScheduleItemSeriesKey);

			// The first relationship maps the template key onto the project template entity table,
			// the same table whose changes schedule this check alongside the series.
			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(query,
				new EntityRelationship(Fields.ProjectTemplateKey, ProjectTemplateEntityEntity.Instance),
				new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance)
			);
			
			var violationQuery = violationQueryDescriptor
				.GetViolationQueryFilteredByProposedChanges(changes);
			
			if (ReferenceEquals(violationQuery, null))
				return;
			context.AddIntegrityConstraintTest(
				() =>
				{
					var violationQueryResult = context.DataService.QueryTable(violationQuery);
					violationQueryDescriptor.BuildAndThrowDataConstraintViolation(
						violationQueryResult,
						ServerStrings.ProjectTemplateConstraints_EntityRecurringProjectError(context.DataService.LanguageProvider.Language).Format("<Entities>", "<Project>"));
				});
		}

		/// <summary>
		/// Flags template and series pairs where the budget is generated other than manually and
		/// based on tasks, yet the series does not generate tasks from the project.
		/// </summary>
		[SchedulesTestOf(ProjectTemplateEntity._TableName)]
		[SchedulesTestOf(ScheduleItemSeriesEntity._TableName)]
		[UsedImplicitly]
		public static void CheckProjectGenerationOptionsValid(CommonRequestContext context, DataSet changes)
		{
			// The template side is not trimmed, so BudgetedBasedOnTasks stays available for the
			// restriction; the series contributes only its key and two generation settings.
			var query = Entities.ProjectTemplate.Physical()
				.Join(Entities.ScheduleItemSeries.DropAllBut(Fields.ScheduleItemSeriesKey, Fields.BudgetGenerationKey, Fields.GenerateTasksFromProject), Fields.ScheduleItemSeriesKey)
				.Restrict(Fields.BudgetGenerationKey != BudgetGeneration.Manually & Fields.BudgetedBasedOnTasks == true & Fields.GenerateTasksFromProject == false)
				.DropAllBut(Fields.ProjectTemplateKey, Fields.ScheduleItemSeriesKey);

			var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(query,
				new EntityRelationship(Fields.ProjectTemplateKey, ProjectTemplateEntity.Instance),
				new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance)
			);
			var violationQuery = violationQueryDescriptor
				.GetViolationQueryFilteredByProposedChanges(changes);
			
			if (ReferenceEquals(violationQuery, null))
				return;
			context.AddIntegrityConstraintTest(
				() =>
				{
					var violationQueryResult = context.DataService.QueryTable(violationQuery);
					violationQueryDescriptor.BuildAndThrowDataConstraintViolation(
						violationQueryResult,
						ServerStrings.ProjectTemplateConstraints_BudgetBasedOnTasks(context.DataService.LanguageProvider.Language).Format("<Project>", "<ProjectTasks>", "<ProjectTask>"));
				});
		}
	}
}
