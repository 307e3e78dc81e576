/*
 * Schedules integrity checks and corrective changes for schedule item series, driven by the tables
 * named in each method's attributes. Each public method builds a set-based query expression, wraps
 * it in a ConstraintViolationQueryDescriptor with the relationships that link it to the changed
 * tables, and narrows it to the proposed changes. A null narrowed query makes the method return
 * without scheduling anything. Otherwise a deferred test is added to the request context. That
 * test either throws a constraint violation, or queues a triggered action that deletes orphaned
 * series rows or resets series to their template's values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints;

/// <summary>
/// Holds only static methods and no state; UsedImplicitly tells JetBrains analysis the type is
/// reached without direct references.
/// </summary>
[ContainsConstraintSchedulers]
[UsedImplicitly]
internal class ScheduleItemSeriesConstraints
{
	[SchedulesTestOf("Project_Template")]
	[SchedulesTestOf("Schedule_Item")]
	[MayScheduleChangesTo("Schedule_Item_Series")]
	public static void RemoveUnusedSeriesRecords(CommonRequestContext context, DataSet changes)
	{
		// Series keys minus the union of keys held by templates and by schedule items; for
		// example, series {1,2,3} with template using 1 and an item using 3 leaves 2 as unused.
		Expression unusedScheduleItemSeries =
			ServerSideExpressionExtensions.Physical(Entities.ScheduleItemSeries).DropAllBut([Fields.ScheduleItemSeriesKey])
				.Except(Expression.Union([
					ServerSideExpressionExtensions.Physical(Entities.ProjectTemplate)
						.DropAllBut([Fields.ScheduleItemSeriesKey]),

					ServerSideExpressionExtensions.Physical(Entities.ScheduleItem)
						.Restrict(Fields.ScheduleItemSeriesKey.IsNotNull())
						.DropAllBut([Fields.ScheduleItemSeriesKey])
				]));

		// Each relationship joins on the series key, naming an entity whose rows in changes can
		// bring a series into this check.
		var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
			unusedScheduleItemSeries,
			new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance),
			new EntityRelationship(Fields.ScheduleItemSeriesKey, ProjectTemplateEntity.Instance),
			new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemEntity.Instance));

		Expression scheduleItemSeriesViolationQuery =
			violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

		// The cast to object forces a reference null check, since Expression overloads operators
		// to build query expressions; null means the changes cannot affect this check.
		if ((object)scheduleItemSeriesViolationQuery == null)
			return;

		// The lambda runs later and captures the query, context and descriptor built above.
		context.AddIntegrityConstraintTest(() =>
		{
			DataTable unusedScheduleItemSeriesTable = context.DataService.QueryTable("Schedule_Item_Series",
				scheduleItemSeriesViolationQuery);

			if (unusedScheduleItemSeriesTable.Rows.Count == 0)
				return;

			// A copy is deleted instead of the queried table, so the original rows stay intact for
			// the violation report in the triggered action.
			var changesDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
			var unusedScheduleItemSeriesTableState = unusedScheduleItemSeriesTable.Copy();
			changesDataSet.Tables.Add(unusedScheduleItemSeriesTableState);

			// The entity schema, keyed on the series key, is applied to the copied table before
			// its rows are marked deleted.
			ScheduleItemSeriesEntity.Instance.FillSchema(changesDataSet, ScheduleItemSeriesEntity.ScheduleItemSeriesKey);

			// Delete on these queried rows marks them Deleted rather than dropping them, so they
			// remain as pending changes in changesDataSet.
			foreach (DataRow row in unusedScheduleItemSeriesTableState.Rows)
			{
				row.Delete();
			}

			if (changesDataSet.HasChanges())
			{
				// The callback folds the first error in ds into the localized message and reports
				// it against the originally queried unused series.
				context.AddTriggeredAction(changesDataSet, ds =>
				{
					string scheduleRemovalError = StringFormatter.Format(
						ServerStrings.ScheduleItemSeriesConstraints_RemoveOrphanedRecordsError(context.DataService
							.LanguageProvider.Language), ds.GetFirstError());

					violationQueryDescriptor.BuildAndThrowDataConstraintViolation(unusedScheduleItemSeriesTable,
						scheduleRemovalError);
				});
			}
		});
	}

	[SchedulesTestOf("Project_Template")]
	[SchedulesTestOf("Schedule_Item")]
	public static void EnsureProjectTemplateAndScheduleItemsDoNotShareSeries(CommonRequestContext context, DataSet changes)
	{
		// Joining template series keys with item series keys yields a row for every series key
		// used by both a project template and a schedule item.
		Expression mulipleTemplateAssociations =
			ServerSideExpressionExtensions.Physical(Entities.ProjectTemplate)
					.DropAllBut([Fields.ScheduleItemSeriesKey])
				.Join(
					ServerSideExpressionExtensions.Physical(Entities.ScheduleItem)
						.DropAllBut([Fields.ScheduleItemSeriesKey]),
					[Fields.ScheduleItemSeriesKey]);
	
		var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
			mulipleTemplateAssociations,
			new EntityRelationship(Fields.ScheduleItemSeriesKey, ProjectTemplateEntity.Instance),
			new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemEntity.Instance));

		Expression violationQuery =
			violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

		if ((object)violationQuery == null)
			return;

		context.AddIntegrityConstraintTest(() =>
		{
			DataTable violations = context.DataService.QueryTable(violationQuery);

			// The placeholder "<Project>" fills the message's single format argument.
			string oneProjectTemplatePerSeriesError =
				StringFormatter.Format(
					ServerStrings.ScheduleItemSeriesConstraints_TemplateAssociatedWithOneProjectTemplateError(
						context.DataService.LanguageProvider.Language), "<Project>");

			violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, oneProjectTemplatePerSeriesError);
		});
	}

	[SchedulesTestOf("Project")]
	[SchedulesTestOf("Schedule_Item")]
	public static void EnsureAllProjectInSeriesHaveSameTemplateAndClient(CommonRequestContext context, DataSet changes)
	{
		// Prefixed names give the min and max aggregates of client and template keys their own
		// columns in the summary.
		FieldReference maxClientField = Fields.ClientKey.Prefix("max__");
		FieldReference minClientField = Fields.ClientKey.Prefix("min__");
		FieldReference maxProjectTemplateField = Fields.ProjectTemplateKey.Prefix("max__");
		FieldReference minProjectTemplateField = Fields.ProjectTemplateKey.Prefix("min__");

		// The optimization is on unless the config key turns it off.
		bool useOptimization = AppConfigFile.GetKeyData("EnableProjectSeriesConstraintOptimization", true);
		Expression projectTemplatesForProjects = null;
		if (useOptimization)
		{
			int? seriesId = null;
			int? scheduleItemKey = null;
			bool shouldShortCircuit = false;
			var scheduleItems = changes.RowsOfTable("Schedule_Item");
			var projects = changes.RowsOfTable("Project");
			// The narrowing below applies only when changes hold exactly one schedule item row and
			// at most one project row; larger batches check all series.
			if (scheduleItems.Count() == 1 && projects.Count() <= 1)
			{
				int? projectScheduleItemKey = null;
				if (projects.Count() == 1)
				{
					// An added project row is preferred; a modified one is used only when no added
					// row supplied a schedule item key.
					DataRow inserted = projects.Where(row => row.RowState == DataRowState.Added).SingleOrDefault();
					projectScheduleItemKey = inserted?.Field<int?>(ProjectEntity.ScheduleItemKey);

					if (!projectScheduleItemKey.HasValue)
					{
						DataRow updated = projects.TouchedRows(DataRowState.Modified).SingleOrDefault();
						projectScheduleItemKey = updated?.Field<int?>(ProjectEntity.ScheduleItemKey);
					}
				}

				// The changed schedule item supplies both its key and its series, again preferring
				// an added row over a modified one.
				DataRow insertedScheduleItem = scheduleItems.Where(row => row.RowState == DataRowState.Added).SingleOrDefault();
				scheduleItemKey = insertedScheduleItem?.Field<int?>(ScheduleItemEntity.ScheduleItemKey);
				seriesId = insertedScheduleItem?.Field<int?>(ScheduleItemEntity.ScheduleItemSeriesKey);

				if (!scheduleItemKey.HasValue)
				{
					DataRow updatedScheduleItem = scheduleItems.TouchedRows(DataRowState.Modified).SingleOrDefault();
					scheduleItemKey = updatedScheduleItem?.Field<int?>(ScheduleItemEntity.ScheduleItemKey);
					seriesId = updatedScheduleItem?.Field<int?>(ScheduleItemEntity.ScheduleItemSeriesKey);
				}

				// A project pointing at a different item than the changed one clears the series
				// filter so every series is checked; otherwise an item without a series, or with
				// no added or modified row, ends the method with nothing scheduled.
				if (projectScheduleItemKey.HasValue && scheduleItemKey.HasValue && projectScheduleItemKey.Value != scheduleItemKey.Value)
				{
					seriesId = null;
				}
				else if (!seriesId.HasValue)
				{
					shouldShortCircuit = true;
				}

				if (shouldShortCircuit)
					return;
			}

			// Pairs each project's template with its item's series and client, skipping items
			// lacking either; a found series id limits this to that one series.
			Expression findAnyViolationsForSeries =
				ServerSideExpressionExtensions.Physical(Entities.Project)
					.DropAllBut([Fields.ScheduleItemKey, Fields.ProjectTemplateKey])
					.Join(ServerSideExpressionExtensions.Physical(Entities.ScheduleItem)
						.Restrict(Fields.ScheduleItemSeriesKey.IsNotNull())
						.Restrict(Fields.ClientKey.IsNotNull())
						.DropAllBut([Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey, Fields.ClientKey]),
						[Fields.ScheduleItemKey])
						.Restrict(seriesId.HasValue
							? Fields.ScheduleItemSeriesKey == seriesId
							: null);

			projectTemplatesForProjects =
				findAnyViolationsForSeries;
		}
		else
		{
			// Same join as the optimized path, with no series filter.
			projectTemplatesForProjects =
				ServerSideExpressionExtensions.Physical(Entities.Project)
					.DropAllBut([Fields.ScheduleItemKey, Fields.ProjectTemplateKey])
					.Join(ServerSideExpressionExtensions.Physical(Entities.ScheduleItem)
						.Restrict(Fields.ScheduleItemSeriesKey.IsNotNull())
						.Restrict(Fields.ClientKey.IsNotNull())
						.DropAllBut([Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey, Fields.ClientKey]),
						[Fields.ScheduleItemKey]);
		}

		// Per series, differing min and max mean at least two distinct clients or templates; for
		// example templates 4 and 5 give min 4, max 5 and a violation. The result is joined back
		// to every schedule item of that series.
		Expression seriesWithMultipleClientsOrTemplates =
			projectTemplatesForProjects
				.SummarizeBy([Fields.ScheduleItemSeriesKey],
					maxClientField.DefinedAs(Expression.Max(Fields.ClientKey)),
					minClientField.DefinedAs(Expression.Min(Fields.ClientKey)),
					maxProjectTemplateField.DefinedAs(Expression.Max(Fields.ProjectTemplateKey)),
					minProjectTemplateField.DefinedAs(Expression.Min(Fields.ProjectTemplateKey)))
				.Restrict(maxClientField != minClientField | maxProjectTemplateField != minProjectTemplateField)
				.Join(
					ServerSideExpressionExtensions.Physical(Entities.ScheduleItem)
						.DropAllBut([Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey]),
					[Fields.ScheduleItemSeriesKey])
				.DropAllBut([
					Fields.ScheduleItemKey,
					Fields.ScheduleItemSeriesKey
				]);

		// Violations are tied to projects through the item key and to schedule items through the
		// series key.
		var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
			seriesWithMultipleClientsOrTemplates,
			new EntityRelationship(Fields.ScheduleItemKey, ProjectEntity.Instance),
			new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemEntity.Instance));

		Expression findViolations =
			violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

		if ((object)findViolations == null)
			return;

		context.AddIntegrityConstraintTest(() =>
		{
			DataTable violations = context.DataService.QueryTable(findViolations);

			string multipleClientsOrTemplatesError =
				StringFormatter.Format(
					ServerStrings.ScheduleItemSeriesConstraints_ProjectsMustUseSameTemplateAndClient(
						context.DataService.LanguageProvider.Language),
					"<Projects>", "<Project>", "<Client>");

			violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, multipleClientsOrTemplatesError);
		});
	}

	[MayScheduleChangesTo("Schedule_Item_Series")]
	[SchedulesTestOf("Client")]
	[UsedImplicitly]
	public static void UpdateScheduleItemSeriesFromTemplateChanges(CommonRequestContext context, DataSet changes)
	{
		// A null changes set has nothing to narrow by, so no check is scheduled.
		if (changes == null)
			return;

		FieldReference templateRecurrence = Fields.ScheduleItemSeriesKey.Prefix("template__");

		// These series columns are neither compared with nor copied from the template.
		HashSet<string> seriesSchedulerInfo = new HashSet<string>
		{
			ScheduleItemSeriesEntity.ScheduleItemSeriesKey,
			ScheduleItemSeriesEntity.UpdateStaffKey,
			ScheduleItemSeriesEntity.RecurrenceMethodKey,
			ScheduleItemSeriesEntity.ExpirationDateUtc
		};

		var seriesProjectFieldsToCopy = new List<FieldReference>(ScheduleItemSeriesEntity.Instance.ColumnDescriptors.Count);
		var templateFieldsToCopyFrom = new List<FieldReference>(ScheduleItemSeriesEntity.Instance.ColumnDescriptors.Count);
		// Starts null and collects one equality per compared column; despite the name, the result
		// is true when all columns match, so it is negated in the restriction below.
		Expression anyTemplatePropertyValueDifferentThanSeriesProject = null;
		foreach (DataColumnDescriptor column in ScheduleItemSeriesEntity.Instance.ColumnDescriptors)
		{
			if (seriesSchedulerInfo.Contains(column.ColumnName))
				continue;

			var seriesProjectField = new FieldReference(column.ColumnName);
			var templateField = new FieldReference($"template__{column.ColumnName}");

			seriesProjectFieldsToCopy.Add(seriesProjectField);
			templateFieldsToCopyFrom.Add(templateField);

			if (!column.AllowDBNull)
			{
				anyTemplatePropertyValueDifferentThanSeriesProject &=
					(seriesProjectField == templateField);
			}
			else
			{
				// Nullable columns are spelled out so two nulls count as equal and a null against
				// a value counts as different.
				anyTemplatePropertyValueDifferentThanSeriesProject &=
					seriesProjectField.IsNull() & templateField.IsNull() |
					seriesProjectField.IsNotNull() & templateField.IsNotNull() &
					seriesProjectField == templateField;
			}
		}

		// Keeps the series columns, their template__ counterparts and the extra fields the reset
		// reads from each row.
		IEnumerable<FieldReference> fieldsToReSelect =
			seriesProjectFieldsToCopy
				.Concat(templateFieldsToCopyFrom)
				.Concat(
				[
					Fields.ScheduleItemSeriesKey,
					Fields.FiscalYearEndMonth,
					Fields.ExpirationDateUtc,
					Fields.ClientKey,
					Fields.RecurrenceMethodKey,
					Fields.CurrentDueDateExclusiveUtc,
					templateRecurrence
				]);

		// Keys of clients whose fiscal_year_end_month was modified, wrapped as constant
		// expressions for the In filter.
		Expression[] touchedClients =
			changes
				.RowsOfTable("Client")
				.TouchedRows(DataRowState.Modified, "fiscal_year_end_month")
				.Select(row => new Expression(row["client_KEY"]))
				.ToArray();

		Expression touchedClientBasedSchedules = null;
		// Stays null when no client's fiscal year end changed, so only template differences select
		// series.
		if (touchedClients.Length > 0)
		{
			touchedClientBasedSchedules |=
				Fields.GenerationDateBasedOnFiscalYearEnd == true
				& Fields.ClientKey.In(touchedClients);
		}

		// Series set to follow the project template are joined through item, client, project and
		// template to the template's own series, whose columns get the template__ prefix. Rows are
		// kept when values differ or the client's fiscal year end changed for fiscal-year-based
		// generation, then matched against ScheduleItemFirstInSeries on series, due date and item
		// key.
		Expression needToScheduleFromTemplate =
			Entities.ScheduleItemSeries
				.Restrict(Fields.RecurrenceMethodKey == RecurrenceMethod.UseProjectTemplate)
				.Join(ServerSideExpressionExtensions.Physical(Entities.ScheduleItem)
						.DropAllBut([
							Fields.ScheduleItemKey,
							Fields.ScheduleItemSeriesKey,
							Fields.CurrentDueDateExclusiveUtc,
							Fields.ClientKey
						]),
					[Fields.ScheduleItemSeriesKey])
				.Join(ServerSideExpressionExtensions.Physical(Entities.Client)
						.DropAllBut([Fields.ClientKey, Fields.FiscalYearEndMonth]),
					[Fields.ClientKey])
				.Join(ServerSideExpressionExtensions.Physical(Entities.Project)
						.DropAllBut([Fields.ScheduleItemKey, Fields.ProjectTemplateKey]),
					[Fields.ScheduleItemKey])
				.Join(ServerSideExpressionExtensions.Physical(Entities.ProjectTemplate)
					.Rename([Fields.ScheduleItemSeriesKey, templateRecurrence])
					.DropAllBut([Fields.ProjectTemplateKey, templateRecurrence])
				, [Fields.ProjectTemplateKey])
				.Join(ServerSideExpressionExtensions.Physical(Entities.ScheduleItemSeries)
					.Prefix(string.Empty, "template__"),
					[templateRecurrence])
				.Restrict(!anyTemplatePropertyValueDifferentThanSeriesProject
				          | touchedClientBasedSchedules)
				.Join(Entities.ScheduleItemFirstInSeries, [
					Fields.ScheduleItemSeriesKey, Fields.CurrentDueDateExclusiveUtc, Fields.ScheduleItemKey
				])
				.DropAllBut(fieldsToReSelect);

		// The third relationship maps the template's series key onto the series entity, so
		// proposed changes to a template's series also feed the filter.
		var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
			needToScheduleFromTemplate,
			new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
			new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance),
			new EntityRelationship(templateRecurrence, ScheduleItemSeriesEntity.Instance, Fields.ScheduleItemSeriesKey)
		);

		Expression violationQuery =
			violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

		if ((object)violationQuery == null)
			return;

		context.AddIntegrityConstraintTest(() =>
		{
			// Query rows are merged into an empty dataset carrying the series schema so the reset
			// edits register as changes.
			DataSet resetValues = ScheduleItemSeriesEntity.Instance.GetEmpty();

			DataTable violations = context.DataService.QueryTable("Schedule_Item_Series", violationQuery);
			resetValues.Merge(violations);

			DataTable resetTable = resetValues.Tables["Schedule_Item_Series"];
			foreach (DataRow row in resetTable.Rows)
			{
				// The exclusive due date becomes inclusive; a null result falls back to today.
				DateTime? scheduledDateInclusive =
					TelveTro.PracticeSchema.TableModules.ScheduleItemDateInfo.ToInclusive(
						row.Field<DateTime>(ScheduleItemEntity.CurrentDueDateExclusiveUtc), true);

				// A value of 12 becomes 0, while 1 to 11 stay unchanged.
				var fiscalYearEndMonth = row.Field<int>("fiscal_year_end_month") % 12;

				// Gets the prefix, the copied field list and the row, which carries both the
				// series columns and their template__ counterparts.
				TelveTro.PracticeSchema.TableModules.ScheduleItemSeries
					.ResetScheduleItemSeriesToTemplate(
						"template__",
						seriesProjectFieldsToCopy,
						scheduledDateInclusive ?? DateTime.Today,
						fiscalYearEndMonth,
						row
					);
			}

			// A triggered action is queued only when the reset actually changed some row.
			if (resetValues.HasChanges())
			{
				context.AddTriggeredAction(resetValues, ds =>
				{
					// The first table reporting errors after the action raises the violation;
					// tables without errors are passed over.
					foreach (DataTable resetModifiedTable in ds.Tables)
					{
						if (resetModifiedTable.HasErrors)
						{
							string updateClientScheduleError =
								StringFormatter.Format(
									ServerStrings.ScheduleItemSeriesConstraints_UpdateError(
										context.DataService.LanguageProvider.Language),
									ds.GetFirstError());

							violationQueryDescriptor.BuildAndThrowDataConstraintViolation(resetModifiedTable,
								updateClientScheduleError);
						}
					}
				});
			}
		});
	}
}
