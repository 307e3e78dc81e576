/*
 * Schedules deferred integrity checks and follow-up work when a request changes projects, schedule
 * items or recurring series. CheckProjectGenerationOptionsValid rejects series that ask for budget
 * generation on a task-budgeted project without generating tasks from it.
 * CheckProjectGenerationNeeded gathers the items whose next occurrences must be produced, and the
 * later occurrences to remove when a recurrence rule changes. It then registers a test that
 * deletes those occurrences, runs Generate per series row, attaches any generation errors to the
 * request's tables and queues the resulting rows as a triggered action. All real work runs inside
 * the closures passed to AddIntegrityConstraintTest, after the method has returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using TrackingDescription = TelveTro.PracticeSchema.Enumerations.TrackingDescription;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
  /// <summary>
  /// Holds only static scheduler methods; each attribute on a method names a table whose changes it
  /// tests or may change.
  /// </summary>
  [ContainsConstraintSchedulers]
  [UsedImplicitly]
  class ProjectConstraints
  {
    /// <summary>
    /// Builds a query of series on projects whose budget generation is not NoChange, whose project
    /// is budgeted from tasks and whose series does not generate tasks from the project. It returns
    /// early when the proposed changes touch none of the related rows; otherwise it defers a test
    /// that throws a constraint violation listing the offending rows.
    /// </summary>
    [SchedulesTestOf("Project")]
    [SchedulesTestOf("Schedule_Item")]
    [SchedulesTestOf("Schedule_Item_Series")]
    [UsedImplicitly]
    public static void CheckProjectGenerationOptionsValid(CommonRequestContext context, DataSet changes)
    {
      Expression findViolations = Entities.ScheduleItemSeries.Physical()
        .DropAllBut(Fields.ScheduleItemSeriesKey, Fields.BudgetGenerationKey, Fields.GenerateTasksFromProject)
        .Join(Entities.ScheduleItemLastInSeries.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey),
          Fields.ScheduleItemSeriesKey)
        .Join(Entities.Project.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.BudgetedBasedOnTasks), Fields.ScheduleItemKey)
        .Restrict(Fields.BudgetGenerationKey != Expression.Constant(BudgetGeneration.NoChange) & 
                  Fields.BudgetedBasedOnTasks == true &
                  Fields.GenerateTasksFromProject == false)
        .DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey);

      // Each relationship maps a key column of the result to an entity, so violations can be
      // traced back to the project, item and series rows in the change set.
      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
        findViolations,
        new EntityRelationship(Fields.ScheduleItemKey, ProjectEntity.Instance),
        new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemEntity.Instance),
        new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance));

      Expression violationQuery = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
      // A null filtered query means no changed row can produce a violation, so no test is
      // scheduled.
      if ((object)violationQuery == null) return;

      context.AddIntegrityConstraintTest(() =>
      {
        CommonDataService dataService = context.DataService;
        DataTable violations = dataService.QueryTable(violationQuery);

        // The two message parts are joined with a blank line between them, and the placeholders
        // are filled with the project and task wording passed below.
        string formatString = ServerStrings
                                .ProjectConstraints_ProjectGenerationOptionsValidErrorPart1(dataService.GetLanguageInfo()) +
                              Environment.NewLine + Environment.NewLine +
                              ServerStrings.ProjectConstraints_ProjectGenerationOptionsValidErrorPart2(dataService
                                .GetLanguageInfo());

        violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations,
          StringFormatter.Format(formatString, "<Project>", "<ProjectTasks>", "<ProjectTask>"));
      });
    }

    /// <summary>
    /// Works out from the change set which recurring items need new occurrences. It runs a deferred
    /// test that deletes superseded occurrences, generates new ones and queues both as a triggered
    /// action. It exits early during imports and when nothing relevant changed.
    /// </summary>
    [SchedulesTestOf("Schedule_Item_Series")]
    [MayScheduleChangesTo("Project")]
    [MayScheduleChangesTo("Project_Extension")]
    [MayScheduleChangesTo("Task")]
    [MayScheduleChangesTo("Schedule_Item")]
    [MayScheduleChangesTo("Schedule_Item_Assignment")]
    [MayScheduleChangesTo("Schedule_Entry")]
    [MayScheduleChangesTo("Link")]
    [MayScheduleChangesTo("Link_Group")]
    [MayScheduleChangesTo("Interaction_Link")]
    [MayScheduleChangesTo("Schedule_Item_Budget_Remaining_Entry")]
    [MayScheduleChangesTo("Schedule_Item")]
    public static void CheckProjectGenerationNeeded(CommonRequestContext context, DataSet changes)
    {
      if (changes == null) return;

      DataTable projectTable = changes.Tables["Project"];

      // If we're doing an import operation, we don't want to fuss with any of this right now.
      if (projectTable != null && projectTable.ExtendedProperties.ContainsKey("import_in_progress"))
      {
        return;
      }
      // Captured once so every generation-date calculation in this request, including those inside
      // the deferred test, uses the same day.
      DateTime today = DateTime.Today;

      // Remove the GenerationError extended property from the Project table as it will be replaced
      // with a new one if project generation fails again.
      if (projectTable != null && projectTable.ExtendedProperties.Contains("GenerationError"))
      {
        projectTable.ExtendedProperties.Remove("GenerationError");
      }

      // Items modified so that their tracking became Completed act as predecessors, and the next
      // occurrence is generated after each one.
      DataTable scheduleItemPredecessor = changes.RowsOfTable("Schedule_Item")
        .TouchedRows(DataRowState.Modified, ScheduleItemEntity.TrackingDescriptionKey)
        .Where(row => (TrackingDescription?)row.Field<int?>(ScheduleItemEntity.TrackingDescriptionKey) == TrackingDescription.Completed)
        .Select(row => row.Field<int>(ScheduleItemEntity.ScheduleItemKey))
        .ToDataTable();

      // Newly added items of any type that supports recurrence; the query below also requires an
      // auto-generating method.
      DataTable addedRecurringItems = changes.RowsOfTable("Schedule_Item")
        .TouchedRows(DataRowState.Added)
        .Where(row => ScheduleItemTypes.SupportsRecurrence(row.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey)))
        .Select(row => row.Field<int>(ScheduleItemEntity.ScheduleItemKey))
        .ToDataTable();

      //
      // Build a delete restriction to apply to Schedule_Item for later items of series whose recurrence rule has changed.
      //
      Expression deleteRestriction = null;

      // Keyed by the series row's schedule item key, not the series key; Generate looks up that
      // key and treats a missing entry as a new schedule.
      Dictionary<int, DateTime?> seriesToGenerationStartDateMap = new Dictionary<int, DateTime?>();

      DataTable itemSeriesTable = changes.Tables["Schedule_Item_Series"];
      bool containsRuleChangingColumns = ScheduleItemSeries.ContainsRegenerationColumns(itemSeriesTable);
      if (containsRuleChangingColumns)
      {
        // Only modified series rows that carry a schedule item key are used, since that key
        // anchors both the regeneration and the delete condition.
        foreach (DataRow itemSeriesRow in changes.RowsOfTable("Schedule_Item_Series").TouchedRows(DataRowState.Modified, 
          ScheduleItemSeriesEntity.RecurrenceRule, 
          ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd, 
          ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays).Where(it => !it.IsNull(ScheduleItemEntity.ScheduleItemKey)))
        {
          int scheduleItemKey = itemSeriesRow.Field<int>(ScheduleItemEntity.ScheduleItemKey);
          DateTime currentDueDateExclusiveUtc = itemSeriesRow.Field<DateTime>(ScheduleItemEntity.CurrentDueDateExclusiveUtc);
          DateTime currentDueDateUtc = itemSeriesRow.Field<DateTime>(ScheduleItemEntity.CurrentDueDateUtc);
          int seriesKey = itemSeriesRow.Field<int>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey);

          // The current item becomes a predecessor, so regeneration restarts from it under the new
          // rule.
          scheduleItemPredecessor.Rows.Add(scheduleItemKey);

          // Adds an OR term per series. For example, series 7 with current item 40 removes series
          // 7 items other than 40 whose exclusive due date is after item 40's.
          deleteRestriction |= Fields.ScheduleItemSeriesKey == seriesKey &
                               Fields.ScheduleItemKey != scheduleItemKey &
                               Fields.CurrentDueDateExclusiveUtc >
                               currentDueDateExclusiveUtc;

          // Generation for this item restarts at its current due date instead of reading it from
          // the row.
          seriesToGenerationStartDateMap[scheduleItemKey] = currentDueDateUtc;
        }
      }

      //
      // Generation method, generation date or expiration date changed.
      //
      DataTable generateItemSeriesPredecessor =
        changes.RowsOfTable("Schedule_Item_Series").TouchedRows(DataRowState.Added | DataRowState.Modified,
            ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey,
            ScheduleItemSeriesEntity.GenerationMonth,
            ScheduleItemSeriesEntity.GenerationDay,
            ScheduleItemSeriesEntity.ExpirationDateUtc)
          .Where(row =>
          {
            var method = row.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);
            var supportsAutoGeneration = RecurrenceGenerationMethods.SupportsAutoGeneration(method);
            // Methods that cannot auto-generate are excluded. Added rows have no Original version
            // to compare against, so they are included whenever auto-generation is supported.
            if (!supportsAutoGeneration || row.RowState == DataRowState.Added) return supportsAutoGeneration;
            // When the source row indicates that a schedule item will be regenerated, do not generate here too.
            if (containsRuleChangingColumns && !row.IsNull(ScheduleItemEntity.ScheduleItemKey)) return false;
            // Both dates are offsets from today. For example, GenerationMonth 1 to 3 with the same
            // day moves the date later and triggers generation; shrinking the window does not.
            DateTime originalGenerationDate = today.AddMonths(row.Field<int>(ScheduleItemSeriesEntity.GenerationMonth, DataRowVersion.Original))
              .AddDays(row.Field<int>(ScheduleItemSeriesEntity.GenerationDay, DataRowVersion.Original));
            DateTime generationDate = today.AddMonths(row.Field<int>(ScheduleItemSeriesEntity.GenerationMonth))
              .AddDays(row.Field<int>(ScheduleItemSeriesEntity.GenerationDay));

            var originalGenerationMethod = row.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey, DataRowVersion.Original);
            // A null expiration counts as DateTime.MaxValue, so clearing an expiration counts as
            // an extension and setting one does not.
            DateTime expirationDateUtc = row.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc) ?? DateTime.MaxValue;
            DateTime originalExpirationDateUtc = row.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc, DataRowVersion.Original) ?? DateTime.MaxValue;
            // Generation is only needed when the method changes or the window grows; a shorter
            // window adds nothing.
            if (originalGenerationMethod != method ||
                method == RecurrenceGenerationMethod.Specified && originalGenerationDate < generationDate ||
                (originalExpirationDateUtc < expirationDateUtc))
            {
              return true;
            }

            return false;
          })
          .Select(row => row.Field<int>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey))
          .ToDataTable();

      // Nothing to delete or generate, so no test is scheduled.
      if ((object)deleteRestriction == null && scheduleItemPredecessor.Rows.Count == 0 && addedRecurringItems.Rows.Count == 0 &&
          generateItemSeriesPredecessor.Rows.Count == 0)
      {
        return;
      }

      var scheduleItemTypeValues =
        ScheduleItemTypes.ThatSupportRecurrence.Select(scheduleItemType =>
          new Expression(scheduleItemType));

      var recurrenceGenerationValues =
        RecurrenceGenerationMethods.ThatSupportAutoGeneration
         .Select(recurrenceGenerationMethod => new Expression(recurrenceGenerationMethod));

      // Every delete term also added a row to scheduleItemPredecessor, so at least one branch
      // below runs and the predicate is never left null.
      Expression scheduleItemPredicate = null;
      if (scheduleItemPredecessor.Rows.Count > 0)
      {
        scheduleItemPredicate |= Fields.ScheduleItemKey.In(new Expression(scheduleItemPredecessor));
      }
      if (addedRecurringItems.Rows.Count > 0)
      {
        scheduleItemPredicate |= Fields.ScheduleItemKey.In(new Expression(addedRecurringItems)) &
                                 Expression.Constant(Fields.RecurrenceGenerationMethodKey.In(recurrenceGenerationValues));
      }
      if (generateItemSeriesPredecessor.Rows.Count > 0)
      {
        // For series whose generation settings changed, generation continues from the last item in
        // each series.
        scheduleItemPredicate |= Fields.ScheduleItemKey.In(Entities.ScheduleItemLastInSeries.Restrict(
          Fields.ScheduleItemSeriesKey.In(new Expression(generateItemSeriesPredecessor))).DropAllBut(Fields.ScheduleItemKey));
      }

      // The empty series table supplies the series column list, so the result carries every series
      // column alongside the item columns.
      FieldReference[] seriesColumnsMatchingScheduleItemTable =
        FieldReference.FromDataTable(ScheduleItemSeriesEntity.Instance.GetEmpty().Tables[0]);

      // The left join keeps non-project items, whose project columns come back null. Project
      // Description is dropped because the schedule item side already supplies Description.
      Expression violationQuery =
        Entities.ScheduleItemSeries
          .DropAllBut(seriesColumnsMatchingScheduleItemTable)
          .Join(Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey,
            Fields.ScheduleItemTypeKey, Fields.Description, Fields.CurrentDueDateUtc, Fields.IsAllDayEvent),
            Fields.ScheduleItemSeriesKey)
          .Restrict(Expression.Constant(Fields.ScheduleItemTypeKey.In(scheduleItemTypeValues)))
          .Restrict(scheduleItemPredicate)
          .LeftJoin(
            Entities.Project.DropAllBut(PracticeSchema.TableModules.Project.GetProjectFieldsForGeneration())
              .Drop(Fields.Description)
              .Drop(Fields.RowVersion), Fields.ScheduleItemKey);

      ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
        violationQuery,
        new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
        new EntityRelationship(Fields.ScheduleItemSeriesKey, ScheduleItemSeriesEntity.Instance));

      context.AddIntegrityConstraintTest(() =>
      {
        DataTable violations = context.DataService.QueryTable(violationQuery);

        DataSet generationDataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
        generationDataSet.Tables.Add(violations);

        DataSet deletionDataSet = ScheduleItem.CreateGeneralDataSet(context.DataService);
        // Marks the Project table so that, if these changes pass through this method again, the
        // import check at its start returns before any regeneration.
        deletionDataSet.Tables["Project"].ExtendedProperties.Add("import_in_progress", true);

        GetScheduleItemsToDelete(context.DataService, deleteRestriction, deletionDataSet);

        // Throwing here happens before Delete, so no occurrence is removed while the deletion set
        // contains a closed item.
        if (HasClosedItems(deletionDataSet))
        {
          string message = ServerStrings.ProjectConstraints_HasClosedItemsGenerationError(context.DataService.GetLanguageInfo());
          violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, message);
        }

        Delete(deletionDataSet);

        DataSet newItemsDataSet = ScheduleItem.CreateGeneralDataSet(context.DataService);

        List<string> projectGenerationErrors = new List<string>();
        foreach (DataRow itemSeriesRow in violations.Rows)
        {
          // Each result row is one series anchor item; all generated rows accumulate in
          // newItemsDataSet.
          Generate((IDataService)context.DataService, seriesToGenerationStartDateMap, itemSeriesRow, today, newItemsDataSet, projectGenerationErrors);
        }

        if (projectGenerationErrors.Count > 0)
        {
          // Falls back to the Schedule_Item table when the request had no Project table; with
          // neither present the errors are dropped.
          AttachGenerationErrors(projectTable ?? changes.Tables["Schedule_Item"], projectGenerationErrors, context);
        }

        // Deletions are merged into the new rows so one triggered action applies both; it is
        // skipped when neither set has pending changes.
        newItemsDataSet.Merge(deletionDataSet);
        if (newItemsDataSet.HasChanges())
        {
          context.AddTriggeredAction(newItemsDataSet,
            ds =>
            {
              // If the triggered action fails, its first error is wrapped in a constraint
              // violation against the rows found above.
              string message = StringFormatter.Format(
                ServerStrings.ProjectConstraints_ApplyGenerationOptionsError(context.DataService.LanguageProvider.Language),
                  ds.GetFirstError());
              violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, message);
            });
        }
      });
    }

    /// <summary>
    /// Builds one text block from a pluralized heading followed by each error, then stores it as
    /// the GenerationError property of the given table.
    /// </summary>
    private static void AttachGenerationErrors(DataTable projectTable, IList<string> projectGenerationErrors, CommonRequestContext context)
    {
      StringBuilder errorStringBuilder = new StringBuilder();

      errorStringBuilder.Append(Pluralizer.Pluralize(ServerStrings.ResourceManager, projectGenerationErrors.Count, "ProjectConstraints_AttachErrors", context.DataService.LanguageProvider.Language));
      foreach (string error in projectGenerationErrors)
      {
        errorStringBuilder.Append(error);
        errorStringBuilder.Append(Environment.NewLine);
      }

      // Strips the last two characters, the separator appended after the final error. Callers only
      // pass a non-empty list.
      errorStringBuilder.Remove(errorStringBuilder.Length - 2, 2);
      if (projectTable != null)
        projectTable.ExtendedProperties.Add("GenerationError", errorStringBuilder.ToString());
    }

    /// <summary>
    /// Returns true when any Schedule_Item row in the set has a tracking value that counts as
    /// closed; rows with a null tracking value are ignored.
    /// </summary>
    private static bool HasClosedItems(DataSet dataSet)
    {
      return dataSet.RowsOfTable("Schedule_Item")
        .Select(row => (TrackingDescription?)row.Field<int?>(ScheduleItemEntity.TrackingDescriptionKey))
        .Any(tracking => tracking.HasValue && tracking.Value.IsClosed());
    }

    /// <summary>
    /// Generates occurrences for one series row in passes. Each pass starts from the due date of
    /// the last generated row, and the loop ends on a reported message, on the Pending method, or
    /// when the start date passes the limit.
    /// </summary>
    private static void Generate(IDataService dataService,
      Dictionary<int, DateTime?> seriesToGenerationStartDateMap, DataRow itemSeriesRow,
      DateTime today, DataSet dataSet, IList<string> generationErrors)
    {
      RecurrenceMethod recurrenceMethod = itemSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey);
      if (recurrenceMethod == RecurrenceMethod.None) return;
      
      RecurrenceGenerationMethod generationMethod = itemSeriesRow.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);
      bool pendingGenerationMethod = generationMethod == RecurrenceGenerationMethod.Pending;
      // Pending is let through even though it does not auto-generate; completelyGenerated stays
      // false for it, so only one pass runs.
      if (!pendingGenerationMethod && !generationMethod.SupportsAutoGeneration()) return;

      // Kept because itemSeriesRow is moved on to each newly generated row below.
      DataRow originalSeriesRow = itemSeriesRow;

      DateTime generateUntilDate;
      DateTime? generateUntilDateUtc;
      if (generationMethod == RecurrenceGenerationMethod.Specified)
      {
        // With the Specified method the limit is today plus GenerationMonth months and
        // GenerationDay days; for example, 2 and 10 give today plus two months, then ten days.
        generateUntilDate = today.AddMonths(itemSeriesRow.Field<int>(ScheduleItemSeriesEntity.GenerationMonth))
          .AddDays(itemSeriesRow.Field<int>(ScheduleItemSeriesEntity.GenerationDay));
        generateUntilDateUtc = ScheduleItemDateInfo.ToUtc(generateUntilDate, true);
      }
      else
      {
        DateTime? expirationDateUtc = itemSeriesRow.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc);
        // Until needs an expiration. Other methods with no expiration leave the limit null and
        // generate without an upper bound.
        if (expirationDateUtc == null && generationMethod == RecurrenceGenerationMethod.Until) return;
        generateUntilDateUtc = expirationDateUtc;
      }

      int scheduleItemKey = itemSeriesRow.Field<int>(ProjectEntity.ScheduleItemKey);

      DateTime? seriesGenerationStartDateUtc;
      if (!seriesToGenerationStartDateMap.TryGetValue(scheduleItemKey, out seriesGenerationStartDateUtc))
      {
        seriesGenerationStartDateUtc = null;
      }
      // A series with no restart date from a rule change is treated as a new schedule.
      bool isNewSchedule = seriesGenerationStartDateUtc == null;

      ScheduleItemType scheduleItemType = itemSeriesRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey);
      // Project rows keep their due date in the project's own column rather than in the schedule
      // item's UTC column.
      string currentDueDateName = scheduleItemType == ScheduleItemType.Project
        ? ProjectEntity.CurrentDueDate
        : ScheduleItemEntity.CurrentDueDateUtc;

      bool completelyGenerated;
      do
      {
        completelyGenerated = false;

        DateTime startDate;
        // The restart date applies to the first pass only and is cleared so later passes read the
        // due date from the new row.
        if (seriesGenerationStartDateUtc != null)
        {
          startDate = seriesGenerationStartDateUtc.Value;
          seriesGenerationStartDateUtc = null;
        }
        else
        {
          startDate = itemSeriesRow.Field<DateTime>(currentDueDateName);
        }
        // Inside a do-while, continue jumps to the condition; completelyGenerated is still false,
        // so the loop ends.
        if (generateUntilDateUtc != null && startDate > generateUntilDateUtc) continue;

        Tuple<GenerationErrorType, string> generateError;

        if (scheduleItemType == ScheduleItemType.Project)
        {
          Project generatedProject = new Project(dataSet, dataService);
          generateError = generatedProject.Generate(itemSeriesRow[ProjectEntity.ProjectTemplateKey],
            itemSeriesRow[ProjectEntity.EngagementClientKey], startDate, generateUntilDateUtc, isNewSchedule, 
            itemSeriesRow, originalSeriesRow, false, generatedProject.Table.DataSet, false);

          if (IsGenerationErrorToReport(generateError))
          {
            generationErrors.Add(StringFormatter.Format(ServerStrings.ProjectConstraints_ProjectNumberAndError(dataService.LanguageProvider.Language),
              itemSeriesRow.Field<int>(ProjectEntity.ProjectNumber).ToString(dataService.GetFormatProvider()),
              generateError.Item2, "<Project>"));
          }

          if (generatedProject.Table.Rows.Count > 0)
          {
            // The last generated project row becomes the source for the next pass.
            itemSeriesRow = generatedProject.Table.Rows[generatedProject.Table.Rows.Count - 1];
          }
        }
        else
        {
          // A null limit is passed through unchanged; see the Until check above.
          generateError = ScheduleItem.Generate(dataService, scheduleItemKey, startDate, generateUntilDateUtc, isNewSchedule,
            null, false, dataSet);
          if (IsGenerationErrorToReport(generateError))
          {
            generationErrors.Add(string.Format(dataService.GetFormatProvider(), ServerStrings.ProjectConstraints_GenerationErrorsFormat(dataService.GetLanguageInfo()),
              EnumerationExtensions.GetDescription(dataService.LanguageProvider.Language, scheduleItemType), itemSeriesRow[ScheduleItemEntity.Description], generateError.Item2));
          }

          DataRowCollection newScheduleItemRows = dataSet.Tables["Schedule_Item"].Rows;
          if (newScheduleItemRows.Count > 0)
          {
            // The last Schedule_Item row in the shared data set becomes the source for the next
            // pass.
            itemSeriesRow = newScheduleItemRows[newScheduleItemRows.Count - 1];
          }
        }

        // Another pass follows only when this one returned an empty message and the method is not
        // Pending.
        completelyGenerated = string.IsNullOrEmpty(generateError.Item2) && !pendingGenerationMethod;
      } while (completelyGenerated);
    }

    /// <summary>
    /// The listed types are normal stopping points and are not reported; any other type, including
    /// unlisted values, is reported.
    /// </summary>
    private static bool IsGenerationErrorToReport(Tuple<GenerationErrorType, string> generateError)
    {
      GenerationErrorType generationErrorType = generateError.Item1;
      switch (generationErrorType)
      {
        case GenerationErrorType.None:
        case GenerationErrorType.PerpetualRecurrenceLimit:
        case GenerationErrorType.MaximumOccurrencesLimit:
        case GenerationErrorType.JulianDateOverlap:
        case GenerationErrorType.NoMoreInstancesInMonth:
          return false;

        default:
          return true;
      }
    }

    /// <summary>
    /// Loads into the data set the series items matching the delete restriction, plus the task
    /// items of any projects among them. With a null restriction the data set is left as created.
    /// </summary>
    private static void GetScheduleItemsToDelete(CommonDataService dataService, Expression deleteRestriction, DataSet dataSet)
    {
      if ((object)deleteRestriction != null)
      {
        Expression otherItemsInSeries =
          Entities.ScheduleItem.Physical()
            .Restrict(Fields.ScheduleItemSeriesKey.IsNotNull())
            .DropAllBut(Fields.ScheduleItemKey, Fields.CurrentDueDateExclusiveUtc, Fields.ScheduleItemSeriesKey)
            .Restrict(deleteRestriction)
            .DropAllBut(Fields.ScheduleItemKey);

        Expression scheduleItemPredicate =
          Fields.ScheduleItemKey.In(otherItemsInSeries.Union(otherItemsInSeries
                .Join(Entities.Project.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.ProjectKey), Fields.ScheduleItemKey)
                .DropAllBut(Fields.ProjectKey)
                .Join(
                  Entities.Task.Physical()
                    .DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey), Fields.ProjectKey)
                .DropAllBut(Fields.ScheduleItemKey)));
        ScheduleItem.GetScheduleItems(dataService, scheduleItemPredicate, dataSet);
      }
    }

    /// <summary>
    /// Marks every row of the listed tables as deleted. Tables missing from the data set are
    /// skipped.
    /// </summary>
    private static void Delete(DataSet dataSet)
    {
      string[] tableNames = {
        "Link_Group", "Custom_Value", "Schedule_Item"
      };
      foreach (string tableName in tableNames)
      {
        DataTable table = dataSet.Tables[tableName];
        if (table == null) continue;
        foreach (DataRow row in table.Rows)
        {
          row.Delete();
        }
      }
    }
  }
}
