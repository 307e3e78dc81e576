/*
 * Checks, and in some cases repairs, the consistency of schedule items with their projects, tasks,
 * engagements, clients, activities, reminders, assignments, templates and sheet entries, and
 * records notifications when assigned staff change. Most public methods build a relational query
 * that returns violating rows, narrow it to the submitted changes through a
 * ConstraintViolationQueryDescriptor, and register a deferred test on the request context. When
 * that test runs it either raises a constraint violation naming the affected rows, or writes
 * corrected values into a separate DataSet that is queued as a triggered action with a callback
 * that reports failures. The helpers ScheduleTest and ScheduleCorrectiveUpdate carry the shared
 * check and repair paths, while the private load methods fill the DataSets that the repairs edit.
 * A null narrowed query means there is nothing to test, so nothing is registered.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
   /// <summary>
   /// Static holder of constraint schedulers; its only shared state is the read-only field
   /// references and the open-tracking restriction below, which several methods reuse when they
   /// build queries.
   /// </summary>
   [ContainsConstraintSchedulers]
   internal class ScheduleItemConstraints
   {
      /// <summary>
      /// Name of the project's engagement key once it is renamed in a project-to-task join, so it
      /// does not clash with the task's own engagement key; ScheduleTaskClientEnagementCorrections
      /// later reads this column by name from the violation rows.
      /// </summary>
      private static readonly FieldReference _projectEngagementKey = new FieldReference("project__" + ScheduleItemEntity.EngagementKey);
      /// <summary>
      /// Name of the project's client key after renaming; it is carried through the engagement
      /// check so that the correction can copy the project's client onto the task.
      /// </summary>
      private static readonly FieldReference _projectClientKey = new FieldReference("project__" + ScheduleItemEntity.ClientKey);
      /// <summary>
      /// Name of the project's priority after renaming; the priority check compares the task's
      /// priority against it, and the priority correction copies its value onto the task.
      /// </summary>
      private static readonly FieldReference _projectPriorityKey = new FieldReference("project__" + ScheduleItemEntity.PriorityKey);
      /// <summary>
      /// Name of the task's schedule item key after renaming, so that the project's and the task's
      /// schedule item keys can sit in the same row of the tracking-description check.
      /// </summary>
      private static readonly FieldReference _taskScheduleItemKey = new FieldReference("task__" + ScheduleItemEntity.ScheduleItemKey);

      /// <summary>
      /// Matches schedule items whose tracking description is set and is not one of the closed
      /// values; a null description does not count as open. It is shared by the target-date check,
      /// the inactive-engagement check and the cancellation request.
      /// </summary>
      private static readonly Expression _trackingDescriptionIsOpenRestriction =
         Expression.Constant(Fields.TrackingDescriptionKey.IsNotNull() &
                             Fields.TrackingDescriptionKey.NotIn(TrackingDescriptionExtensions.ClosedTrackingDescriptions()
                                                                                               .Select(x => (Expression)x)
                                                                                               .ToArray()));

      #region Schedule_Item and Project or Task

      /// <summary>
      /// Finds sheet entries whose engagement differs from the engagement on the schedule item of
      /// the project they are booked to, and fails the save if any are found.
      /// </summary>
      [SchedulesTestOf(SheetEntryEntity._TableName)]
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckProjectEngagementAndSheetEntryMatch(CommonRequestContext context, DataSet changes)
      {
         // Default message for the case where sheet entries are part of the changes; the
         // placeholder tokens are passed as literal text.
         var errorMessage = StringFormatter.Format(
            ServerStrings.ScheduleItemConstraints_ProjectEngagementMismatch(context.DataService.LanguageProvider.Language),
            "<Project>",
            "<Engagement>");

         // Target name for the sheet entry's engagement key, so that it survives the join next to
         // the schedule item's own engagement key and the two can be compared.
         var engagementForSheetEntryKeyField = new FieldReference("sheet_entry__engagement_KEY");

         //If the changes get here with no Sheet_Entry table, we are editing the engagement of the
         //Project schedule item, so we need to have a different error message formatted.
         var sheetEntryTable = changes == null ? null : changes.Tables[Entities.SheetEntry.Name];
         // Also taken when changes is null, because sheetEntryTable is then null, so a missing
         // DataSet gets the engagement-edit message.
         if (sheetEntryTable == null)
         {
            errorMessage = StringFormatter.Format(ServerStrings.ScheduleItemConstraints_EngagementEditErrorDueToEnteredExpenses(context.DataService.LanguageProvider.Language), 
               "<Engagement>", "<Project>");
         }

         // Pipeline: schedule item (key, engagement) joined to project on schedule item key, then
         // joined to sheet entry on project key, keeping rows where the engagements differ. For
         // example, if a project's schedule item has engagement 4 and one of its entries has 9,
         // that entry is returned.
         Expression findViolations = Entities.ScheduleItem.Physical()
                                             .DropAllBut(Fields.ScheduleItemKey, Fields.EngagementKey)
                                             .Join(new PhysicalTableReference(Entities.Project.Name)
                                                      .DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey),
                                                   Fields.ScheduleItemKey)
                                             .Join(new PhysicalTableReference(Entities.SheetEntry.Name)
                                                      .Rename(Fields.EngagementKey, engagementForSheetEntryKeyField)
                                                      .DropAllBut(Fields.SheetEntryKey,
                                                                  Fields.ProjectKey,
                                                                  engagementForSheetEntryKeyField),
                                                   Fields.ProjectKey)
                                             .Restrict(Fields.EngagementKey != engagementForSheetEntryKeyField);

         // Both relationships are given so the narrowing can start from changed schedule items or
         // from changed sheet entries, and the error can point at either.
         ScheduleTest(context, changes, findViolations, errorMessage,
                      new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
                      new EntityRelationship(Fields.SheetEntryKey, SheetEntryEntity.Instance));
      }

      /// <summary>
      /// Requires that a schedule item which has a client belongs to an engagement of that same
      /// client.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckScheduleItemEngagementAndClientMatch(CommonRequestContext context, DataSet changes)
      {
         // The three placeholder tokens fill the message template in order.
         var errorMessage = StringFormatter.Format(
            ServerStrings.ScheduleItemConstraints_RequireSameClientError(context.DataService.LanguageProvider.Language),
            "<Engagement>",
            "<ScheduleItem>",
            "<Client>");

         // Schedule items with no client drop out first. Of the rest, a row is a violation when
         // the engagement has no client or a different one: item client 5 with engagement client 7
         // fails, and item client 5 with engagement client null also fails.
         Expression malformedSchedules = Entities.ScheduleItem.Physical()
                                                 .Restrict(Fields.ClientKey.IsNotNull())
                                                 .DropAllBut(Fields.ScheduleItemKey, Fields.ClientKey, Fields.EngagementKey)
                                                 .Join(Entities.Engagement.Physical()
                                                               .DropAllBut(Fields.EngagementKey, Fields.ClientKey)
                                                               .Rename(Fields.ClientKey, Fields.EngagementClientKey),
                                                       Fields.EngagementKey)
                                                 .Restrict(Fields.EngagementClientKey.IsNull() |
                                                           Fields.ClientKey != Fields.EngagementClientKey);

         // Only schedule item keys are used both to narrow the query and to report errors.
         var violationQueryDescriptor = new ConstraintViolationQueryDescriptor(malformedSchedules,
                                                                               new EntityRelationship(
                                                                                  Fields.ScheduleItemKey,
                                                                                  ScheduleItemEntity.Instance));

         // This narrowing is written out here rather than through ScheduleTest, so no early return
         // on changes.HasErrors applies to this check.
         var findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
         // The cast to object forces a reference comparison, so any equality operator overloaded
         // on Expression is not used for the null test.
         if ((object)findViolations == null)
         {
            return;
         }

         // Runs later, during the request's integrity phase, and captures findViolations and
         // errorMessage.
         context.AddIntegrityConstraintTest(() =>
         {
            // Every returned row goes to the descriptor, empty or not, which builds the violation
            // from those rows.
            var violations = context.DataService.QueryTable(findViolations);
            violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
         });
      }

      /// <summary>
      /// Finds projects and tasks still marked NotStarted that now have time entries, and queues a
      /// change that starts them, setting the actual start date to the earliest entry date.
      /// </summary>
      [SchedulesTestOf(SheetEntryEntity._TableName)]
      [MayScheduleChangesTo(ScheduleItemEntity._TableName)]
      [MayScheduleChangesTo(ProjectEntity._TableName)]
      [MayScheduleChangesTo(TaskEntity._TableName)]
      public static void CheckAndFixProjectsAndTasksAreStartedOnTimeEntries(CommonRequestContext context, DataSet changes)
      {
         // No DataSet means no sheet entry rows to inspect.
         if (changes == null)
         {
            return;
         }

         // Without a sheet entry table, or when the changes already carry errors, the check does
         // nothing.
         var sheetEntryTable = changes.Tables[Entities.SheetEntry.Name];
         if (changes.HasErrors || sheetEntryTable == null)
         {
            return;
         }

         // When importing we need to ignore the start date validation until the end of
         // the import process.
         if (sheetEntryTable.Columns.Contains("import_in_progress"))
         {
            // Import mode is signalled by the presence of a column on the sheet entry table, not
            // by its value.
            return;
         }

         // In-memory key set that is passed to the server query as a one-column table expression;
         // the invariant locale keeps comparisons independent of the user's culture.
         var sheetEntryKeyTable = new DataTable { Locale = CultureInfo.InvariantCulture };
         sheetEntryKeyTable.PrimaryKey = new[] { sheetEntryKeyTable.Columns.Add("key", typeof(int)) };

         // Only non-expense entries that are linked to a project and have touched project, task or
         // type fields count. The key table's primary key makes duplicate keys throw on Add.
         foreach (var row in DataSetToolsInPractice.TouchedRows(sheetEntryTable.AsEnumerable(),
                                                                DataRowState.Added | DataRowState.Modified,
                                                                "project_KEY", "task_KEY", "sheet_entry_type_KEY")
                                            .Where(row =>
                                                   !row.IsNull("project_KEY") &&
                                                   row.Field<SheetEntryType>("sheet_entry_type_KEY") != SheetEntryType.Expense))
         {
            // While we could do an easier query just off of the Project_KEY field of the Sheet_Entry table,
            // it would only report the first entry, so in order to get the other conflicting Sheet Entries, we would have
            // to go back to the server again. This method is a bit more complicated but
            // will return all conflicting dates.
            sheetEntryKeyTable.Rows.Add(row["sheet_entry_KEY"]);
         }

         // None of the touched entries qualified, so no query is built.
         if (sheetEntryKeyTable.Rows.Count == 0)
         {
            return;
         }

         // First half of the union: the schedule item of each entry's project, taken from the
         // project-prefixed field and renamed to the plain schedule item key; entries without a
         // project item drop out through the not-null restriction.
         Expression sheetEntryKeyToDate =
            Entities.SheetEntry.Physical()
                    .Rename(
                       ExpressionExtensions.Prefix(Fields.ScheduleItemKey, "project__"),
                       Fields.ScheduleItemKey).Restrict(Fields.ScheduleItemKey.IsNotNull())
                    .DropAllBut(
                       Fields.SheetEntryKey,
                       Fields.EntryDate,
                       Fields.ScheduleItemKey);

         // Second half: the same mapping from the entry's task schedule item, so that an entry
         // booked to a task yields one row for the project and one for the task.
         Expression sheetEntrySecondQuery =
            Entities.SheetEntry.Physical()
                    .Rename(
                       ExpressionExtensions.Prefix(Fields.ScheduleItemKey, "task__"),
                       Fields.ScheduleItemKey)
                    .Restrict(Fields.ScheduleItemKey.IsNotNull())
                    .DropAllBut(
                       Fields.SheetEntryKey,
                       Fields.EntryDate,
                       Fields.ScheduleItemKey);

         // Query to get the projects and tasks that are not started but have an existing time entry.
         Expression findViolations = Entities.ScheduleItem.Physical()
                                             .Restrict(Fields.TrackingDescriptionKey == TrackingDescription.NotStarted)
                                             .DropAllBut(Fields.ScheduleItemKey)
                                             .Join(sheetEntryKeyToDate.Union(sheetEntrySecondQuery)
                                                                      .Restrict(Fields.SheetEntryKey.In(new Expression(sheetEntryKeyTable)))
                                                                      .SummarizeBy(new[] { Fields.ScheduleItemKey },
                                                                                   Fields.EntryDate.DefinedAs(
                                                                                      Expression.Min(Fields.EntryDate)),
                                                                                   Fields.SheetEntryKey.DefinedAs(
                                                                                      Expression.Min(Fields.SheetEntryKey))),
                                                   Fields.ScheduleItemKey);

         // The entry keys were collected now; the server query and the repair run later, when the
         // test fires.
         context.AddIntegrityConstraintTest(() =>
         {
            // One row per NotStarted project or task schedule item, with the smallest entry date
            // and the smallest entry key among the collected entries, because of the grouping in
            // SummarizeBy.
            var violations = context.DataService.QueryTable(findViolations);

            // No NotStarted item is touched by these entries, so nothing needs correcting.
            if (violations.Rows.Count == 0)
            {
               return;
            }

            // Hands over the grouped rows, which carry the schedule item key, the minimum entry
            // date and the minimum sheet entry key.
            ProjectsAndTasksAreStartedOnTimeEntriesCorrections(context, violations);
         });
      }

      /// <summary>
      /// Loads the schedule item, project and task rows for each violation, marks them Started,
      /// moves each actual start date back to the earliest entry date, and queues the result as a
      /// triggered action whose callback reports failures against sheet entries.
      /// </summary>
      private static void ProjectsAndTasksAreStartedOnTimeEntriesCorrections(CommonRequestContext context, DataTable violations)
      {
         ICommonDataService dataService = context.DataService;
         GlossaryTerms glossary = dataService.GetGlossaryTerms();
         // The grouping made schedule item keys unique, so they can serve as a primary key here;
         // Rows.Find below depends on that key.
         violations.PrimaryKey = new[] { violations.Columns[Fields.ScheduleItemKey.Name] };

         // Receives the rows that will be edited and saved; the invariant locale keeps its
         // comparisons culture independent.
         DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };

         CultureInfo language = dataService.LanguageProvider.Language;

         var project = ProjectEntity.Instance;
         var task = TaskEntity.Instance;
         // Schemas for all three tables are created before the fill, so the adapter has a table to
         // put each entity's rows into.
         ScheduleItemEntity.Instance.FillSchema(data);
         project.FillSchema(data);
         task.FillSchema(data);

         // Captions are set from the glossary in the request language for the project and task
         // tables only.
         EntityExtensions.SetCaptions(language, glossary, data, project);
         EntityExtensions.SetCaptions(language, glossary, data, task);

         // Handles into data; the adapter fill below puts rows into these same tables.
         DataTable scheduleItemTable = data.Tables[Entities.ScheduleItem.Name];
         DataTable taskTable = data.Tables[Entities.Task.Name];
         DataTable projectTable = data.Tables[Entities.Project.Name];

         // The task table in data, and in the clone taken next, has no project key column, so that
         // column is neither loaded nor written back.
         taskTable.Columns.Remove(taskTable.Columns[TaskEntity.ProjectKey]);

         // The clone takes data's schema without rows; the relations are added to the clone only,
         // and the clone is what the adapter is built from.
         DataSet updates = data.Clone();
         DataSetTools.AddRelation(updates, Entities.ScheduleItem.Name, ScheduleItemEntity.ScheduleItemKey, Entities.Task.Name,
                             TaskEntity.ScheduleItemKey);
         DataSetTools.AddRelation(updates, Entities.ScheduleItem.Name, ScheduleItemEntity.ScheduleItemKey, Entities.Project.Name,
                             ProjectEntity.ScheduleItemKey);

         // The adapter is rooted at the schedule item table and, given the relations on updates,
         // can reach the related project and task rows.
         var adapter = dataService.CreateDataAdapter(updates, Entities.ScheduleItem.Name);

         // Loads only the schedule items whose keys are in the violation table, with their related
         // project and task rows, into data.
         adapter.Fill(data, Fields.ScheduleItemKey.In(new Expression(violations).DropAllBut(Fields.ScheduleItemKey)));

         // Every loaded schedule item is a violation, so every one is moved to Started.
         foreach (DataRow scheduleRow in scheduleItemTable.Rows)
         {
            scheduleRow[ScheduleItemEntity.TrackingDescriptionKey] = TrackingDescription.Started;
         }

         // For tasks, the start date only moves earlier: with actual start 12 March and earliest
         // entry 9 March it becomes 9 March, while with actual start 5 March it stays unchanged. A
         // null date is always filled.
         foreach (DataRow row in taskTable.Rows)
         {
            // Find returns a row for every loaded task, because the fill was limited to the
            // violation keys.
            DateTime registryDate = (DateTime)violations.Rows.Find(row[TaskEntity.ScheduleItemKey])[Fields.EntryDate.Name];

            if (row.IsNull(TaskEntity.ActualStartDate) || (DateTime)row[TaskEntity.ActualStartDate] > registryDate)
            {
               row[TaskEntity.ActualStartDate] = registryDate;
            }
         }

         // Projects follow the same rule as tasks, using the project's schedule item key to find
         // the entry date.
         foreach (DataRow row in projectTable.Rows)
         {
            DateTime registryDate = (DateTime)violations.Rows.Find(row[ProjectEntity.ScheduleItemKey])[Fields.EntryDate.Name];
            if (row.IsNull(ProjectEntity.ActualStartDate) || (DateTime)row[ProjectEntity.ActualStartDate] > registryDate)
            {
               row[ProjectEntity.ActualStartDate] = registryDate;
            }
         }

         // The callback is handed the DataSet after the queued update has been attempted, and from
         // it turns row errors into a violation against the sheet entries that triggered the
         // repair.
         context.AddTriggeredAction(data, updatedData =>
         {
            // The first error from the updated data is appended to the localized message, so the
            // cause travels with it.
            string errorMessage = StringFormatter.Format(
               ServerStrings.ScheduleItemConstraints_UnableToStartProjectOrTask(context.DataService.LanguageProvider.Language),
               "<Project>", "<ProjectTask>") + updatedData.GetFirstError();

            // Errored rows from all three tables are gathered; each of them has a schedule item
            // key column, which the next query relies on.
            var erroredScheduleRows = (from row in updatedData.Tables[Entities.Project.Name].AsEnumerable()
                                                              .Concat(updatedData.Tables[Entities.Task.Name].AsEnumerable())
                                                              .Concat(updatedData.Tables[Entities.ScheduleItem.Name].AsEnumerable())
                                       where row.HasErrors
                                       select row);

            // Each errored row is mapped back, through the violation row, to the smallest sheet
            // entry key recorded for its schedule item.
            var sheetEntryKeys = from row in erroredScheduleRows
                                 let sheetKey = (int)violations.Rows.Find(row[Fields.ScheduleItemKey.Name])["sheet_entry_KEY"]
                                 select sheetKey;

            // Holds the distinct sheet entry keys; a project and its task can both point at the
            // same entry, hence Distinct.
            DataTable sheetEntryKeysTable = new DataTable { Locale = CultureInfo.InvariantCulture };
            sheetEntryKeysTable.Columns.Add(Fields.SheetEntryKey.Name, typeof(int));

            foreach (var sheetEntryKey in sheetEntryKeys.Distinct())
            {
               sheetEntryKeysTable.Rows.Add(sheetEntryKey);
            }

            // Marks the rows as unchanged, so they read as plain data rather than as pending
            // additions.
            sheetEntryKeysTable.AcceptChanges();

            // No query is needed here; the descriptor is used only to build an error tied to sheet
            // entry keys from the table it is given.
            var descriptor = new ConstraintViolationQueryDescriptor(null,
                                                                    new EntityRelationship(Fields.SheetEntryKey,
                                                                                           SheetEntryEntity.Instance));
            descriptor.BuildAndThrowDataConstraintViolation(sheetEntryKeysTable, errorMessage);
         });
      }
      #endregion

      #region Schedule Item / Project / Task Multiple Office Security Privileges

      /// <summary>
      /// Makes each task's priority equal to the priority of its project, correcting mismatches
      /// instead of rejecting them.
      /// </summary>
      [MayScheduleChangesTo(ScheduleItemEntity._TableName)]
      public static void CheckAndFixTasksPriorityMatchesProjects(CommonRequestContext context, DataSet changes)
      {
         // Holds the project's schedule item key after renaming, so that the task's schedule item
         // key can keep the plain name.
         var prefixedProjectScheduleItemKey = new FieldReference("project__" + ProjectEntity.ScheduleItemKey);

         // Project joined to its schedule item for priority, both columns renamed with the project
         // prefix, then joined on project key to each task and its schedule item. A task with
         // priority 2 under a project with priority 3 yields one row.
         Expression findViolations =
            Entities.Project.Physical().DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey).Join(
               Entities.ScheduleItem.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.PriorityKey), Fields.ScheduleItemKey).
                     Rename(Fields.PriorityKey, _projectPriorityKey).Rename(Fields.ScheduleItemKey, prefixedProjectScheduleItemKey).
                     Join(Entities.Task.Physical().DropAllBut(Fields.ProjectKey, Fields.TaskKey, Fields.ScheduleItemKey).Join(
                                                                 Entities.ScheduleItem.Physical()
                                                                         .DropAllBut(Fields.ScheduleItemKey, Fields.PriorityKey),
                                                                 Fields.ScheduleItemKey),
                                                       Fields.ProjectKey).
                     Restrict(Fields.PriorityKey != _projectPriorityKey);

         // The narrowing reacts to changes on either the task's schedule item or the project's,
         // the latter mapped through the prefixed key onto the schedule item key.
         ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(findViolations, new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance), new EntityRelationship(prefixedProjectScheduleItemKey, ScheduleItemEntity.Instance, Fields.ScheduleItemKey));

         // Here the narrowed query replaces the original, so the deferred test queries only rows
         // tied to the changes.
         findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

         // Nothing relevant changed in this request.
         if ((object)findViolations == null)
         {
            return;
         }

         // Only mismatches that are still present when the test runs are corrected.
         context.AddIntegrityConstraintTest(() =>
         {
            // Result columns include the task's schedule item key and the project priority, which
            // the correction requires.
            var violations = context.DataService.QueryTable(findViolations);

            if (violations.Rows.Count == 0)
            {
               return;
            }

            // The original changes are passed along so that failures can be written onto their
            // first row.
            ScheduleTaskPriorityCorrections(context, violationQueryDescriptor, violations, changes);
         });
      }

      /// <summary>
      /// Makes tasks share their project's engagement, and also its client when corrected, by
      /// loading and updating the task schedule items.
      /// </summary>
      [MayScheduleChangesTo(ScheduleItemEntity._TableName)]
      public static void CheckProjectAndTaskHaveSameClientEngagement(CommonRequestContext context, DataSet changes)
      {
         // Prefix for the project's schedule item key, as in the priority check.
         var prefixedProjectScheduleItemKey = new FieldReference("project__" + ProjectEntity.ScheduleItemKey);
         // Only the engagement is compared; the project's client is carried along so that the
         // correction can copy both values onto the task.
         Expression findViolations =
            Entities.Project.Physical().DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey).Join(
               Entities.ScheduleItem.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.EngagementKey, Fields.ClientKey),
               Fields.ScheduleItemKey).
                     Rename(Fields.EngagementKey, _projectEngagementKey).Rename(Fields.ClientKey, _projectClientKey).Rename(
                        Fields.ScheduleItemKey, prefixedProjectScheduleItemKey).
                     Join(Entities.Task.Physical().DropAllBut(Fields.ProjectKey, Fields.TaskKey, Fields.ScheduleItemKey).Join(
                                                                 Entities.ScheduleItem.Physical()
                                                                         .DropAllBut(Fields.ScheduleItemKey, Fields.EngagementKey),
                                                                 Fields.ScheduleItemKey),
                                                       Fields.ProjectKey).
                     Restrict(Fields.EngagementKey != _projectEngagementKey);

         // The same pair of relationships as the priority check: the task's schedule item and the
         // project's schedule item.
         ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(findViolations, new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance), new EntityRelationship(prefixedProjectScheduleItemKey, ScheduleItemEntity.Instance, Fields.ScheduleItemKey));

         // The narrowed query replaces the full one, so the deferred query covers only rows tied
         // to the changes.
         findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

         if ((object)findViolations == null)
         {
            return;
         }

         // The repair is decided at test time from the rows that still mismatch.
         context.AddIntegrityConstraintTest(() =>
         {
            var violations = context.DataService.QueryTable(findViolations);

            if (violations.Rows.Count == 0)
            {
               return;
            }

            // The correction copies the project's engagement and client onto each task schedule
            // item it loads.
            ScheduleTaskClientEnagementCorrections(context, violationQueryDescriptor, violations, changes);
         });
      }

      #endregion

      #region Schedule_Item and Engagement


      /// <summary>
      /// Rejects schedule items whose engagement has no client.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckScheduleItemEngagementIsNotATemplate(CommonRequestContext context, DataSet changes)
      {
         // The first placeholder names the schedule item and the second the engagement.
         var errorMessage = StringFormatter.Format(
            ServerStrings.ScheduleItemConstraints_EngagementCannotBeTemplateError(
               context.DataService.LanguageProvider.Language),
            "<ScheduleItem>",
            "<Engagement>");

         // Joins each schedule item to its engagement and keeps only those where the engagement's
         // client key is null; an item whose engagement is missing altogether drops out in the
         // join.
         Expression findViolations = Entities.ScheduleItem.Physical()
                                             .DropAllBut(Fields.ScheduleItemKey, Fields.EngagementKey)
                                             .Join(
                                                Entities.Engagement.Physical()
                                                        .DropAllBut(Fields.EngagementKey, Fields.ClientKey),
                                                Fields.EngagementKey)
                                             .Restrict(Fields.ClientKey.IsNull())
                                             .DropAllBut(Fields.ScheduleItemKey);

         // Runs through the shared helper, which skips requests already carrying errors.
         ScheduleTest(
            context,
            changes,
            findViolations,
            errorMessage,
            new EntityRelationship(Fields.ScheduleItemKey,
                                   ScheduleItemEntity.Instance));
      }

      #endregion

      #region Schedule_Item and Schedule_Item_Pending_Reminder

      /// <summary>
      /// Requires a pending reminder to carry the same UTC reminder date as its schedule item.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ScheduleItemPendingReminderEntity._TableName)]
      public static void CheckScheduleItemPendingReminderDatesMatch(CommonRequestContext context, DataSet changes)
      {
         // The message has a single schedule item placeholder.
         var errorMessage = StringFormatter.Format(
            ServerStrings.ScheduleItemConstraints_ReminderDateError(context.DataService.LanguageProvider.Language),
            "<ScheduleItem>");

         // The pending reminder's date is renamed to this plain name so that both dates can be
         // compared in the same row.
         FieldReference prefixedPendingReminderDateField = new FieldReference("pending");

         /*Query to get the violations
          */
         Expression findViolations = Entities.ScheduleItem.Physical()
                                             .DropAllBut(Fields.ScheduleItemKey, Fields.ReminderDateUtc)
                                             .Join(
                                             Entities.ScheduleItemPendingReminder.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.ReminderDateUtc).Rename(Fields.ReminderDateUtc, prefixedPendingReminderDateField),
                                                Fields.ScheduleItemKey)
                                             .Restrict(Fields.ReminderDateUtc != prefixedPendingReminderDateField | Fields.ReminderDateUtc.IsNull());

         // Changes to either the schedule item or the pending reminder can trigger the test.
         ScheduleTest(
            context,
            changes,
            findViolations,
            errorMessage,
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
                                                   new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemPendingReminderEntity.Instance));


      }

      /// <summary>
      /// Forbids a schedule item from having both a recorded reminder event and a pending reminder.
      /// </summary>
      [SchedulesTestOf(ScheduleItemReminderRecordedEventEntity._TableName)]
      [SchedulesTestOf(ScheduleItemPendingReminderEntity._TableName)]
      public static void CheckScheduleItemPendingReminderIsNotRecorded(CommonRequestContext context, DataSet changes)
      {
         // Uses the single schedule item placeholder.
         var errorMessage = StringFormatter.Format(
            ServerStrings.ScheduleItemConstraints_PendingReminderError(context.DataService.LanguageProvider.Language),
            "<ScheduleItem>");

         /*Query to get the violations
          */
         Expression findViolations = Entities.ScheduleItemReminderRecordedEvent
                                             .DropAllBut(Fields.ScheduleItemKey)
                                             .Join(Entities.ScheduleItemPendingReminder
                                                        .DropAllBut(Fields.ScheduleItemKey),
                                                   Fields.ScheduleItemKey);


         // Any schedule item key present in both tables is a violation; both tables are listed so
         // that a change on either side is tested.
         ScheduleTest(
            context,
            changes,
            findViolations,
            errorMessage,
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemReminderRecordedEventEntity.Instance,
                                   Fields.ScheduleItemKey),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemPendingReminderEntity.Instance));
      }

      #endregion

      #region Schedule_Item and Task

      /// <summary>
      /// Keeps each task's current due date equal to its project's, by queuing an update that
      /// copies the project value onto every task schedule item that differs.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckTaskCurrentDueDate(CommonRequestContext context, DataSet changes)
      {
         /*
          * Very similar to the Project Priority mechanism.
          */
         FieldReference prefixedProjecs = new FieldReference("project__" + ScheduleItemEntity.ScheduleItemKey);
         // The project's due date after renaming, so it can sit next to the task's own due date.
         FieldReference prefixedProjecsDueDate = new FieldReference("project__" + ScheduleItemEntity.CurrentDueDateExclusiveUtc);
         // Task schedule item, then its task, then the project, then the project's schedule item
         // under prefixed names, keeping rows whose due dates differ. Output per row: task key,
         // task due date, project key and project due date.
         Expression findViolations = Entities.ScheduleItem.Join(Entities.Task.DropAllBut(Fields.ScheduleItemKey, Fields.ProjectKey), Fields.ScheduleItemKey).Join(Entities.Project.DropAllBut(Fields.ScheduleItemKey, Fields.ProjectKey).Rename(Fields.ScheduleItemKey, prefixedProjecs), Fields.ProjectKey).Join(Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.CurrentDueDateExclusiveUtc).Rename(Fields.ScheduleItemKey, prefixedProjecs).Rename(Fields.CurrentDueDateExclusiveUtc, prefixedProjecsDueDate), prefixedProjecs).Restrict(Fields.CurrentDueDateExclusiveUtc != prefixedProjecsDueDate).DropAllBut(Fields.ScheduleItemKey, Fields.CurrentDueDateExclusiveUtc, prefixedProjecs, prefixedProjecsDueDate);

         // Only the project's schedule item relationship is listed, so narrowing follows changes
         // to project items.
         ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(findViolations,
                                                                                                              new EntityRelationship(prefixedProjecs, ScheduleItemEntity.Instance, Fields.ScheduleItemKey));

         // Narrowed query only; a null result means nothing relevant changed.
         findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

         if ((object)findViolations == null)
         {
            return;
         }

         context.AddIntegrityConstraintTest(() =>
         {
            // The table is named after the schedule item entity so that the merge below lands in
            // the schedule item table of data.
            var violations = context.DataService.QueryTable(
               Entities.ScheduleItem.Name,
               findViolations);

            // With no differing tasks, nothing is queued.
            if (violations.Rows.Count > 0)
            {
               DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };
               // The schema is limited to the key and the due date, so only that column is written
               // back.
               ScheduleItemEntity.Instance.FillSchema(data, ScheduleItemEntity.ScheduleItemKey, ScheduleItemEntity.CurrentDueDateExclusiveUtc);
               DataTable scheduleItemTable = data.Tables[0];
               // Merge's default missing-schema handling adds the prefixed project columns to the
               // table, and those columns are read in the loop.
               data.Merge(violations);

               // Copies the project's due date into the task row, so each row now holds a new
               // value.
               foreach (DataRow scheduleItemRow in scheduleItemTable.Rows)
               {
                  scheduleItemRow[ScheduleItemEntity.CurrentDueDateExclusiveUtc] = scheduleItemRow[prefixedProjecsDueDate.Name];
               }

               // The callback receives the DataSet after the queued update and always ends by
               // throwing, with the first error appended to the message.
               context.AddTriggeredAction(data, ds =>
               {
                  // NOTE: <ProjectTask> is replaced on the client.
                  String errorMessage = StringFormatter.Format(
                     ServerStrings.ScheduleItemConstraints_TaskCurrentDueDateUpdateError(context.DataService.LanguageProvider.Language),
                     "<ProjectTask>");
                  // The first error of the returned data supplies the detail after the localized
                  // text.
                  errorMessage += ds.GetFirstError();

                  throw new ConstraintException(errorMessage);
               });
            }
         });
      }

      #endregion

      #region Schedule_Item and Schedule_Item_Assignment, Project_Template_Assignment, Task_Template_Assignment

      /// <summary>
      /// Checks the licence limit on schedule items that are neither projects nor tasks, and marks
      /// the changed rows with an error when the total is over the limit.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckScheduleItemLimits(CommonRequestContext context, DataSet changes)
      {
         // The pattern match binds dataService for use inside the deferred test.
         if (!(context.DataService is IDataService dataService) || dataService.License.ScheduleItemsAllowed == 0)
         {
            // The license restriction would catch the error, however this saves performing the database query
            return;
         }

         // The import flag is an extended property on this table, whereas the sheet entry check
         // looks for a column.
         DataTable table = changes.Tables[Entities.ScheduleItem.Name];
         if (table == null || table.ExtendedProperties.ContainsKey("import_in_progress"))
         {
            // Bypass the constraint if the Schedule Items are being imported.
            return;
         }

         // Builds a DataTable.Select filter such as "<type column> <> <project> And <type column>
         // <> <task>", with each literal formatted by DataSetExpressionFormatter.
         var expression = new StringBuilder(ScheduleItemEntity.ScheduleItemTypeKey).Append(" <> ")
                                                                                   .Append(
                                                                                      DataSetExpressionFormatter.FormatItem(
                                                                                         (int)
                                                                                         ScheduleItemType.Project))
                                                                                   .Append(" And ")
                                                                                   .Append(
                                                                                      ScheduleItemEntity
                                                                                         .ScheduleItemTypeKey)
                                                                                   .Append(" <> ")
                                                                                   .Append(
                                                                                      DataSetExpressionFormatter.FormatItem(
                                                                                         (int)
                                                                                         ScheduleItemType.Task))
                                                                                   .ToString();
         // Only the submitted rows of the other types are candidates to receive the error.
         DataRow[] nonProjectTaskRows = table.Select(expression);

         // If only projects and tasks changed, the limit cannot be affected.
         if (nonProjectTaskRows.Length == 0)
         {
            return;
         }

         // The count is taken when the test runs, over the whole table rather than only the
         // changes.
         context.AddIntegrityConstraintTest(() =>
         {
            // The limit is read again at test time from the same licence.
            int maxScheduleItems = dataService.License.ScheduleItemsAllowed;

            // Name of the single aggregate column returned by the count query.
            var countField = new FieldReference("count");

            // Counts every schedule item whose type is not project or task.
            Expression query = Entities.ScheduleItem
                                       .Restrict(
                                          Fields.ScheduleItemTypeKey.NotIn(ScheduleItemType.Project, ScheduleItemType.Task))
                                       .SummarizeBy(countField.DefinedAs(Expression.Count()));

            // A null count leaves the rows untouched. With a limit of 100, a count of 101 marks
            // the rows, while a count of 100 does not.
            int? scheduleItemCount = (int?)dataService.QueryScalar(query);
            if (scheduleItemCount.HasValue && scheduleItemCount > maxScheduleItems)
            {
               CultureInfo language = context.DataService.LanguageProvider.Language;
               // The limit is formatted with the service's format provider, and the sales phone
               // string comes from BrandManager in the same language.
               String errorMessageTemplate = StringFormatter.Format(
                  ServerStrings.ScheduleItemConstraints_TrialLicenseScheduleItemLimitError(language),
                  Formatter.FormatInteger(maxScheduleItems, context.DataService.GetFormatProvider(), true),
                  "<ScheduleItems>",
                  BrandManager.GetString("SalesRepPhone", language));

               // Rows that already carry an error keep their first message.
               foreach (DataRow row in nonProjectTaskRows)
               {
                  if (String.IsNullOrEmpty(row.RowError))
                  {
                     row.RowError = errorMessageTemplate;
                  }
               }
            }
         });
      }

      /// <summary>
      /// Looks for schedule items that are not assigned to an individual but still have assignment
      /// rows.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ScheduleItemAssignmentEntity._TableName)]
      public static void CheckScheduleItemNonStaffAssignmentsHaveNoAssignments(CommonRequestContext context, DataSet changes)
      {
         // Name of the per-item assignment count produced by the grouping.
         FieldReference assignmentCountField = new FieldReference("assignment_count");

         // Items with a method other than AssignedToIndividual are left-joined to their assignment
         // count per schedule item key; items with no assignments get a null count from the left
         // join.
         Expression findViolations = Entities.ScheduleItem
                                             .Restrict(Fields.StaffAssignmentMethodKey != StaffAssignmentMethod.AssignedToIndividual)
                                             .DropAllBut(Fields.ScheduleItemKey)
                                             .LeftJoin(Entities.ScheduleItemAssignment
                                                               .DropAllBut(Fields.ScheduleItemKey,
                                                                           Fields
                                                                              .ScheduleItemAssignmentKey)
                                                               .SummarizeBy(new[] { Fields.ScheduleItemKey },
                                                                            assignmentCountField.DefinedAs(
                                                                               Expression.Count())),
                                                       Fields.ScheduleItemKey)
                                             .Restrict(assignmentCountField.IsNotNull() | assignmentCountField != 0)
                                             .DropAllBut(Fields.ScheduleItemKey);

         // The message has three placeholders, and either table can trigger the test.
         ScheduleTest(
            context,
            changes,
            findViolations,
            StringFormatter.Format(
               ServerStrings.ScheduleItemConstraints_UnassignedError(context.DataService.LanguageProvider.Language),
               "<ScheduleItem>",
               "<Staffs>",
               "<Staff>"),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemAssignmentEntity.Instance));
      }

      /// <summary>
      /// Applies the same rule to project templates and their assignments.
      /// </summary>
      [SchedulesTestOf(ProjectTemplateEntity._TableName)]
      [SchedulesTestOf(ProjectTemplateAssignmentEntity._TableName)]
      public static void CheckProjectTemplateNonStaffAssignmentsHaveNoAssignments(CommonRequestContext context,
         DataSet changes)
      {
         // Per-template assignment count column.
         FieldReference assignmentCountField = new FieldReference("assignment_count");

         // Same shape as the schedule item version, keyed by project template key.
         Expression findViolations = Entities.ProjectTemplate
                                             .Restrict(Fields.StaffAssignmentMethodKey !=
                                                       StaffAssignmentMethod.AssignedToIndividual)
                                             .DropAllBut(Fields.ProjectTemplateKey)
                                             .LeftJoin(Entities.ProjectTemplateAssignment
                                                               .DropAllBut(Fields.ProjectTemplateKey,
                                                                           Fields
                                                                              .ProjectTemplateAssignmentKey)
                                                               .SummarizeBy(new[] { Fields.ProjectTemplateKey },
                                                                            assignmentCountField.DefinedAs(
                                                                               Expression.Count())),
                                                       Fields.ProjectTemplateKey)
                                             .Restrict(assignmentCountField.IsNotNull() | assignmentCountField != 0)
                                             .DropAllBut(Fields.ProjectTemplateKey);

         // Changes to the template or to its assignments both trigger the test.
         ScheduleTest(
            context,
            changes,
            findViolations,
            StringFormatter.Format(ServerStrings.ScheduleItemConstraints_UnassignedProjectTemplateError(context.DataService.LanguageProvider.Language),
               "<Project>",
               "<Staffs>",
               "<ProjectAssigneds>"),
            new EntityRelationship(Fields.ProjectTemplateKey, ProjectTemplateEntity.Instance),
            new EntityRelationship(Fields.ProjectTemplateKey, ProjectTemplateAssignmentEntity.Instance));
      }

      /// <summary>
      /// Applies the same rule to task templates.
      /// </summary>
      [SchedulesTestOf(TaskTemplateEntity._TableName)]
      [SchedulesTestOf(TaskTemplateAssignmentEntity._TableName)]
      public static void CheckTaskTemplateNonStaffAssignmentsHaveNoAssignments(CommonRequestContext context,
         DataSet changes)
      {
         // Per-template assignment count column.
         FieldReference assignmentCountField = new FieldReference("assignment_count");

         // Same shape, keyed by task template key.
         Expression findViolations = Entities.TaskTemplate
                                             .Restrict(Fields.StaffAssignmentMethodKey !=
                                                       StaffAssignmentMethod.AssignedToIndividual)
                                             .DropAllBut(Fields.TaskTemplateKey)
                                             .LeftJoin(Entities.TaskTemplateAssignment
                                                               .DropAllBut(Fields.TaskTemplateKey,
                                                                           Fields
                                                                              .TaskTemplateAssignmentKey)
                                                               .SummarizeBy(new[] { Fields.TaskTemplateKey },
                                                                            assignmentCountField.DefinedAs(
                                                                               Expression.Count())),
                                                       Fields.TaskTemplateKey)
                                             .Restrict(assignmentCountField.IsNotNull() | assignmentCountField != 0)
                                             .DropAllBut(Fields.TaskTemplateKey);

         // Changes to the template or to its assignments both trigger the test.
         ScheduleTest(
            context,
            changes,
            findViolations,
            StringFormatter.Format(ServerStrings.ScheduleItemConstraints_UnassignedTaskTemplateError(context.DataService.LanguageProvider.Language), 
               "<ProjectTask>",
               "<Staffs>",
               "<ProjectAssigneds>"),
            new EntityRelationship(Fields.TaskTemplateKey, TaskTemplateEntity.Instance),
            new EntityRelationship(Fields.TaskTemplateKey, TaskTemplateAssignmentEntity.Instance));

      }

      /// <summary>
      /// Scheduled benefit items may have at most one assignment.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ScheduleItemAssignmentEntity._TableName)]
      public static void CheckScheduleItemAssignmentCount(CommonRequestContext context, DataSet changes)
      {
         // Per-item assignment count column.
         FieldReference assignmentCountField = new FieldReference("assignment_count");

         // A benefit with two assignments has count 2 and is returned; one with none has a null
         // count and is excluded by the not-null test.
         Expression findViolations = Entities.ScheduleItem
                                             .Restrict(Fields.ScheduleItemTypeKey.In(ScheduleItemType.ScheduledBenefit))
                                             .DropAllBut(Fields.ScheduleItemKey)
                                             .LeftJoin(Entities.ScheduleItemAssignment
                                                               .DropAllBut(Fields.ScheduleItemKey,
                                                                           Fields.ScheduleItemAssignmentKey)
                                                               .SummarizeBy(new[] { Fields.ScheduleItemKey },
                                                                            assignmentCountField.DefinedAs(
                                                                               Expression.Count())),
                                                       Fields.ScheduleItemKey)
                                             .Restrict(assignmentCountField.IsNotNull() &
                                                       assignmentCountField > 1)
                                             .DropAllBut(Fields.ScheduleItemKey);

         // The message names the staff and the scheduled benefit placeholders.
         ScheduleTest(
            context,
            changes,
            findViolations,
            StringFormatter.Format(ServerStrings.ScheduleItemConstraints_OnlyOneStaffAssignedError(context.DataService.LanguageProvider.Language),
               "<Staff>",
               "<ScheduledBenefit>"),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemAssignmentEntity.Instance));
      }

      /// <summary>
      /// When a project or task schedule item moves into a closed tracking description, writes its
      /// calculated budgeted amount into the stored budgeted amount.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [MayScheduleChangesTo(ProjectEntity._TableName)]
      [MayScheduleChangesTo(TaskEntity._TableName)]
      public static void SaveBudgetAmountOnProjectTaskClose(CommonRequestContext context, DataSet changes)
      {
         // No DataSet means no closing rows.
         if (changes == null)
         {
            return;
         }

         // Takes added or modified schedule item rows whose tracking description was touched,
         // reads its most recent value, and keeps the keys of those now closed as expression
         // constants.
         var closedItems =
            from m in DataSetToolsInPractice.TouchedRows(DataSetToolsInPractice.RowsOfTable(changes, Entities.ScheduleItem.Name),
                                                         DataRowState.Added | DataRowState.Modified,
                                                         ScheduleItemEntity.TrackingDescriptionKey)
                             .Select(row => new
                                            {
                                               row,
                                               trackingDescription =
                                 DataSetTools.GetMostRecentValue<TrackingDescription?>(row,
                                                                                       ScheduleItemEntity.TrackingDescriptionKey)
                                            })
            where m.trackingDescription != null && m.trackingDescription.Value.IsClosed()
            select (Expression)m.row.Field<int>(ScheduleItemEntity.ScheduleItemKey);

         // Materialized once, so the same key list serves both queries.
         var closedCriteria = closedItems.ToList();

         // No item closed in this request.
         if (!closedCriteria.Any())
         {
            return;
         }

         // Calculated amount column that both queries read and compare with the stored amount.
         FieldReference calculatedAmountField = new FieldReference("calculated_budgeted_amount");

            // Projects are only updated when their budget is not task based, is calculated, and
            // differs from the calculated value.
            Expression projectQuery = Entities.Project
                                              .Restrict(Fields.BudgetedBasedOnTasks == false)
                                              .Restrict(Fields.BudgetedAmountIsCalculated == true)
                                              .Restrict(Fields.BudgetedAmount != calculatedAmountField)
                                              .Restrict(Fields.ScheduleItemKey.In(closedCriteria))
                                              .DropAllBut(Fields.ProjectKey, Fields.BudgetedAmount, calculatedAmountField);
                                              

         // Tasks have no task-based condition; only the calculated flag and the difference are
         // checked.
         Expression taskQuery = Entities.Task
                                        .Restrict(Fields.BudgetedAmountIsCalculated == true)
                                        .Restrict(Fields.BudgetedAmount != calculatedAmountField)
                                        .Restrict(Fields.ScheduleItemKey.In(closedCriteria))
                                        .DropAllBut(Fields.TaskKey, Fields.BudgetedAmount, calculatedAmountField);


         // Both queries go out in one QueryTables call, which returns one table per query.
         TableQuery projectTableQuery = new TableQuery(Entities.Project.Name, projectQuery);
         TableQuery taskTableQuery = new TableQuery(Entities.Task.Name, taskQuery);
         var queries = new[] { projectTableQuery, taskTableQuery };

         context.AddIntegrityConstraintTest(() =>
                                            {
                                               // Each returned table holds only rows whose stored
                                               // amount differs, so every row is updated.
                                               DataSet tableNestData = context.DataService.QueryTables(queries);

                                               foreach (DataTable dataTable in tableNestData.Tables)
                                               {
                                                  // The column is looked up by field name so the same
                                                  // code serves both tables.
                                                  DataColumn budgetedAmountCol = dataTable.Columns[Fields.BudgetedAmount.Name];

                                                  // Made writable because the loop below assigns to
                                                  // it.
                                                  budgetedAmountCol.ReadOnly = false;

                                                  foreach (DataRow row in dataTable.Rows)
                                                  {
                                                     // Copies the calculated amount over the stored one,
                                                     // for example 1,200.00 stored and 1,350.00
                                                     // calculated becomes 1,350.00.
                                                     row[budgetedAmountCol] = row[calculatedAmountField.Name];
                                                  }

                                                  // Removed so that only entity columns remain in the
                                                  // DataSet queued for update.
                                                  dataTable.Columns.Remove(calculatedAmountField.Name);
                                               }

                                               // Queues an update only when at least one row was
                                               // changed.
                                               if (tableNestData.HasChanges())
                                               {
                                                  context.AddTriggeredAction(tableNestData, updatedData =>
                                                                                            {
                                                                                               // Failures are written onto the first row of the
                                                                                               // original changes rather than thrown.
                                                                                               if (updatedData.HasErrors)
                                                                                               {
                                                                                                  string errorMessage = updatedData.GetFirstError();

                                                                                                  changes.SetFirstRowError(errorMessage);
                                                                                               }
                                                                                            });
                                               }
                                            });
      }

      /// <summary>
      /// A scheduled benefit must have exactly one assignment.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ScheduleItemAssignmentEntity._TableName)]
      public static void CheckScheduledBenefitHasOneAssignment(CommonRequestContext context, DataSet changes)
      {
         // Per-item assignment count column.
         FieldReference assignmentCountField = new FieldReference("assignment_count");

         // Returns benefits with no assignments (null count after the left join) or with more than
         // one.
         Expression findViolations = Entities.ScheduleItem
                                             .Restrict(Fields.ScheduleItemTypeKey ==
                                                       ScheduleItemType.ScheduledBenefit)
                                             .DropAllBut(Fields.ScheduleItemKey)
                                             .LeftJoin(Entities.ScheduleItemAssignment.Physical()
                                                               .DropAllBut(Fields.ScheduleItemKey)
                                                               .SummarizeBy(new[] { Fields.ScheduleItemKey },
                                                                            assignmentCountField.DefinedAs(
                                                                               Expression.Count())),
                                                       Fields.ScheduleItemKey)
                                             .Restrict(assignmentCountField.IsNull() |
                                                       assignmentCountField > 1)
                                             .DropAllBut(Fields.ScheduleItemKey);

         // Changes on the benefit or on its assignments trigger the test.
         ScheduleTest(
            context,
            changes,
            findViolations,
            StringFormatter.Format(ServerStrings.ScheduleItemConstraints_BenefitOnlyOneStaffError(context.DataService.LanguageProvider.Language),
               "<ScheduledBenefit>",
               "<Staff>"),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemAssignmentEntity.Instance));
      }

      /// <summary>
      /// Administrative activities and administrative clients must go together on a schedule item.
      /// </summary>
      [SchedulesTestOf(ClientEntity._TableName)]
      [SchedulesTestOf(ActivityEntity._TableName)]
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckAdministrativeActivityIsForAdministrativeClient(CommonRequestContext context,
         DataSet changes)
      {
         // The restriction parses as (activity admin and client not admin) or (client admin and
         // activity not admin), because & binds tighter than | in C#. An admin activity with a
         // regular client fails, and so does a regular activity with an admin client.
         Expression findViolations = Entities.ScheduleItem.Physical()
                                             .DropAllBut(Fields.ScheduleItemKey, Fields.ActivityKey, Fields.ClientKey)
                                             .Join(Entities.Client.Physical().DropAllBut(Fields.ClientKey, Fields.ClientClassKey),
                                                   Fields.ClientKey)
                                             .Join(Entities.Activity.Physical().DropAllBut(Fields.ActivityKey, Fields.ActivityClassKey),
                                                   Fields.ActivityKey)
                                             .Restrict(Fields.ActivityClassKey == ActivityClass.Administrative &
                                                       Fields.ClientClassKey !=
                                                       ClientClass.Administrative |
                                                       Fields.ClientClassKey ==
                                                       ClientClass.Administrative &
                                                       Fields.ActivityClassKey !=
                                                       ActivityClass.Administrative);


         // Client, activity and schedule item changes are all listed, so editing the class of a
         // client or of an activity also re-checks the items that use it.
         ScheduleTest(
            context,
            changes,
            findViolations,
            StringFormatter.Format(
               ServerStrings.ScheduleItemConstraints_AdministrativeClientActivityError(context.DataService.LanguageProvider.Language),
               "<ScheduleItem>",
               "<Client>",
               "<Activity>"),
            new EntityRelationship(Fields.ClientKey, ClientEntity.Instance),
            new EntityRelationship(Fields.ActivityKey, ActivityEntity.Instance),
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance));
      }

      #endregion

      #region Schedule_Item and Project

      /// <summary>
      /// Every project-type schedule item must have a project row.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ProjectEntity._TableName)]
      public static void CheckProjectScheduleItemRequiresProject(CommonRequestContext context, DataSet changes)
      {
         // Left-joins project-type items to projects and keeps those with no project key.
         Expression findViolations = FindScheduleItemWithoutTypeSpecificRecords(ScheduleItemType.Project, Entities.Project, Fields.ProjectKey);

         // The message placeholders are the project and the schedule item.
         var errorMessage = StringFormatter.Format(
            ServerStrings.ScheduleItemConstraints_ProjectScheduleItemError(context.DataService.LanguageProvider.Language),
            "<Project>",
            "<ScheduleItem>");

         // Adding the schedule item or deleting the project both trigger the test.
         ScheduleTest(
            context,
            changes,
            findViolations,
            errorMessage,
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
            new EntityRelationship(Fields.ScheduleItemKey, ProjectEntity.Instance));
      }

      #endregion

      #region Schedule_Item and Task


      /// <summary>
      /// Every task-type schedule item must have a task row.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(TaskEntity._TableName)]
      public static void CheckTaskScheduleItemRequiresTask(CommonRequestContext context, DataSet changes)
      {
         // Same helper as for projects, applied to task-type items and the task table.
         Expression findViolations = FindScheduleItemWithoutTypeSpecificRecords(ScheduleItemType.Task, Entities.Task, Fields.TaskKey);

         // The message placeholders are the project task and the schedule item.
         var errorMessage = StringFormatter.Format(
            ServerStrings.ScheduleItemConstraints_TaskScheduleItemError(context.DataService.LanguageProvider.Language),
            "<ProjectTask>",
            "<ScheduleItem>");

         // Changes on either table trigger the test.
         ScheduleTest(
            context,
            changes,
            findViolations,
            errorMessage,
            new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
            new EntityRelationship(Fields.ScheduleItemKey, TaskEntity.Instance));
      }

      #endregion

      #region Schedule_Item and Project/Task

      /// <summary>
      /// The target start and completion dates of an open task must lie within its open project's
      /// target range.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckTaskTargetDatesAreWithinProjectDateRange(CommonRequestContext context, DataSet changes)
      {
         // Prefixed names for the project's target start date, target completion date and schedule
         // item key.
         FieldReference prefixedProjectTargetStartDateField = new FieldReference("project__" + ScheduleItemEntity.TargetStartDateUtc);
         FieldReference prefixedProjectTargetCompleteDateField = new FieldReference("project__" + ScheduleItemEntity.TargetCompleteDateUtc);
         FieldReference prefixedProjectScheduleItemKeyField = new FieldReference("project__" + ScheduleItemEntity.ScheduleItemKey);

         // Open schedule items with their target dates; used for both the project and the task, so
         // closed items on either side are skipped.
         Expression openScheduleItems = Entities.ScheduleItem.Restrict(_trackingDescriptionIsOpenRestriction)
                                                .DropAllBut(Fields.ScheduleItemKey,
                                                            Fields.TargetStartDateUtc,
                                                            Fields.TargetCompleteDateUtc);

         // The project is joined to its open item, renamed to the prefixed names, then to its
         // tasks and their open items. With a project range of 1 March to 31 March, a task
         // starting 28 February or finishing 2 April is returned.
         Expression findViolations = Entities.Project.Physical().DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey)
                                             .Join(openScheduleItems, Fields.ScheduleItemKey)
                                             .Rename(Fields.ScheduleItemKey, prefixedProjectScheduleItemKeyField)
                                             .Rename(Fields.TargetStartDateUtc, prefixedProjectTargetStartDateField)
                                             .Rename(Fields.TargetCompleteDateUtc, prefixedProjectTargetCompleteDateField)
                                             .Join(Entities.Task.Physical().DropAllBut(Fields.ScheduleItemKey,
                                                                            Fields.ProjectKey),
                                                   Fields.ProjectKey)
                                             .Join(openScheduleItems, Fields.ScheduleItemKey)
                                             .Restrict(Fields.TargetStartDateUtc < prefixedProjectTargetStartDateField |
                                                       Fields.TargetStartDateUtc > prefixedProjectTargetCompleteDateField |
                                                       Fields.TargetCompleteDateUtc > prefixedProjectTargetCompleteDateField |
                                                       Fields.TargetCompleteDateUtc < prefixedProjectTargetStartDateField)
                                             .DropAllBut(Fields.ScheduleItemKey, prefixedProjectScheduleItemKeyField);

         // The message placeholders are the task and the project.
         var errorMessage = StringFormatter.Format(ServerStrings.ScheduleItemConstraints_TargetDateError(context.DataService.LanguageProvider.Language),
            "<ProjectTask>", "<Project>");

         // The project's prefixed key maps back to the schedule item key, so changes to either
         // item re-run the test.
         ScheduleTest(context, changes, findViolations, errorMessage,
                      new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
                      new EntityRelationship(prefixedProjectScheduleItemKeyField, ScheduleItemEntity.Instance,
                                             Fields.ScheduleItemKey));
      }

      #endregion

      #region Schedule_Item and Project

      /// <summary>
      /// A project's actual start date must be set exactly when it is Started or Completed.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ProjectEntity._TableName)]
      public static void CheckStartedProjectHasActualStartDate(CommonRequestContext context, DataSet changes)
      {
         // Null date with Started or Completed fails, and a set date with NotStarted fails; the &
         // terms bind before |. Other descriptions, such as Cancelled, pass with or without a
         // date.
         Expression findViolations =
            Entities.Project.DropAllBut(Fields.ScheduleItemKey, Fields.ActualStartDate).Join(
               Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.TrackingDescriptionKey),
               Fields.ScheduleItemKey).
                     Restrict(
                        Fields.ActualStartDate.IsNull() &
                        Fields.TrackingDescriptionKey.In(TrackingDescription.Started,
                                                         TrackingDescription.Completed) |
                        Fields.ActualStartDate.IsNotNull() &
                        Fields.TrackingDescriptionKey == TrackingDescription.NotStarted);

         // The message has only the project placeholder.
         var errorMessage = StringFormatter.Format(ServerStrings.ScheduleItemConstraints_ProjectStartDateError(context.DataService.LanguageProvider.Language), "<Project>");

         // Schedule item and project changes both trigger the test.
         ScheduleTest(context, changes, findViolations, errorMessage,
                      new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
                      new EntityRelationship(Fields.ScheduleItemKey, ProjectEntity.Instance));
      }

      #endregion

      #region Project

      /// <summary>
      /// Forbids deleting a project while schedule items of its tasks still exist.
      /// </summary>
      [SchedulesTestOf(ProjectEntity._TableName)]
      public static void CheckForOrphanedTaskScheduleItems(CommonRequestContext context, DataSet changes)
      {
         // No DataSet means no deleted project rows.
         if (changes == null)
         {
            return;
         }
         var projectTable = changes.Tables[Entities.Project.Name];
         if (projectTable != null)
         {
            // Select with the Deleted row state returns only rows marked for deletion.
            var deletedProjectRows = projectTable.Select(String.Empty, String.Empty,
                                                         DataViewRowState.Deleted);
            if (deletedProjectRows.Length > 0)
            {
               // Deleted rows must be read with the Original version; their current version is not
               // available.
               var deletedProjectKeys = from row in deletedProjectRows
                                        select (int)row[ProjectEntity.ProjectKey, DataRowVersion.Original];

               // Turns the keys into a table, so they can be used as a set expression in the
               // server query.
               var deletedKeysTable = DataSetToolsInPractice.ToDataTable(deletedProjectKeys);
               
               Expression taskScheduleItemSearch = Entities.Task.Restrict(Fields.ProjectKey.In(new Expression(deletedKeysTable)))
                                                                .DropAllBut(Fields.ScheduleItemKey);

               // This query runs now, not in the deferred test, so the task schedule item keys are
               // fixed at scheduling time.
               var taskScheduleItemData = context.DataService.QueryTable(taskScheduleItemSearch);

               // Looks for any of those task schedule items that still exist when the test runs.
               Expression findViolations = Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey.In(new Expression(taskScheduleItemData)))
                                           .DropAllBut(Fields.ScheduleItemKey);

               // A single remaining item is enough to throw.
               context.AddIntegrityConstraintTest(() =>
                                                     {
                                                        DataTable projectScheduleItems = context.DataService.QueryTable(
                                                           Entities.ScheduleItem.Name, findViolations);

                                                        if (projectScheduleItems.Rows.Count > 0)
                                                        {
                                                           
                                                              throw new ConstraintException(StringFormatter.Format(
                                                                 ServerStrings
                                                                    .ScheduleItemConstraints_ProjectDeleteError(
                                                                       context.DataService.LanguageProvider.Language),
                                                                 "<Project>",
                                                                 "<ScheduleItems>",
                                                                 "<ProjectTasks>"));

                                                        }
                                                     });
            }
         }
      }

      /// <summary>
      /// Project entry point for the multi-office add and delete check; it passes the project
      /// privileges.
      /// </summary>
      [SchedulesTestOf(ProjectEntity._TableName)]
      public static void CheckForMultipleOfficesProjectsPrivileges(CommonRequestContext context, DataSet changes)
      {
         if (changes == null)
         {
            return;
         }

         // A missing project table is handled inside the helper.
         CheckForMultipleOfficesProjectsTasksPrivileges(context,
                                                        changes.Tables[Entities.Project.Name],
                                                        TelveTro.PracticeSchema.TableModules.ScheduleItemMultipleOfficeSecurityErrorMessageTableName.Project,
                                                        Privileges.CSP_Data_SchItem_Project_Add_MOSS,
                                                        Privileges.CSP_Data_SchItem_Project_Add_MOSO,
                                                        Privileges.CSP_Data_SchItem_Project_Delete_MOSS,
                                                        Privileges.CSP_Data_SchItem_Project_Delete_MOSO);
      }

      /// <summary>
      /// Task entry point, passing the task privileges.
      /// </summary>
      [SchedulesTestOf(TaskEntity._TableName)]
      public static void CheckForMultipleOfficesTasksPrivileges(CommonRequestContext context, DataSet changes)
      {
         if (changes == null)
         {
            return;
         }

         // A missing task table is handled inside the helper.
         CheckForMultipleOfficesProjectsTasksPrivileges(context,
                                                        changes.Tables[Entities.Task.Name],
                                                        TelveTro.PracticeSchema.TableModules.ScheduleItemMultipleOfficeSecurityErrorMessageTableName.Task,
                                                        Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSS,
                                                        Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSO,
                                                        Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSS,
                                                        Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSO);
      }

      /// <summary>
      /// Applies the same-office privilege rules only to users who hold the same-office privilege
      /// without the other-office privilege. Added rows are checked in a deferred test; deleted
      /// rows are checked at once.
      /// </summary>
      private static void CheckForMultipleOfficesProjectsTasksPrivileges(CommonRequestContext context,
                                                                         DataTable table,
                                                                         TelveTro.PracticeSchema.TableModules.ScheduleItemMultipleOfficeSecurityErrorMessageTableName tableName,
                                                                         Privilege addSamePrivilege,
                                                                         Privilege addOtherPrivilege,
                                                                         Privilege deleteSamePrivilege,
                                                                         Privilege deleteOtherPrivilege)
      {
         // No table means nothing was added or deleted.
         if (table != null)
         {
            PrivilegesBase privileges = context.DataService.Authorization.Privileges;
            // Users holding the other-office privilege pass unchecked, and users without the
            // same-office privilege are not checked here.
            if (!privileges.HasRole(addOtherPrivilege) && privileges.HasRole(addSamePrivilege))
            {
               // Captured now and checked later, inside the deferred test.
               var addedRows = table.Select(String.Empty, String.Empty, DataViewRowState.Added);
               if (addedRows.Length > 0)
               {
                  context.AddIntegrityConstraintTest(() =>
                                                     {
                                                        // Returns the rows whose schedule items fall outside
                                                        // the user's office.
                                                        var errors = CheckMultipleOfficePrivileges(context.DataService,
                                                                                                   addedRows,
                                                                                                   addSamePrivilege,
                                                                                                   addOtherPrivilege);
                                                        foreach (DataRow row in errors)
                                                        {
                                                           // Each offending row receives the Added message for
                                                           // its table.
                                                           row.RowError =
                                                              TelveTro.PracticeSchema.TableModules.ScheduleItem.GetErrorMessage(
                                                                 context.DataService.LanguageProvider.Language,
                                                                 tableName, DataViewRowState.Added);
                                                        }
                                                     });
               }
            }

            // The delete path is decided by the same two-privilege rule.
            if (!privileges.HasRole(deleteOtherPrivilege) && privileges.HasRole(deleteSamePrivilege))
            {
               var deletedRows = table.Select(String.Empty, String.Empty, DataViewRowState.Deleted);
               if (deletedRows.Length > 0)
               {
                  // Runs immediately, during scheduling, rather than in a deferred test.
                  ICollection<DataRow> errors = CheckMultipleOfficePrivileges(context.DataService, deletedRows,
                                                                              deleteSamePrivilege, deleteOtherPrivilege);
                  foreach (DataRow row in errors)
                  {
                     // Each offending row receives the Deleted message.
                     row.RowError = TelveTro.PracticeSchema.TableModules.ScheduleItem.GetErrorMessage(
                        context.DataService.LanguageProvider.Language,
                        tableName, DataViewRowState.Deleted);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Maps each row's schedule item key to its row, asks the Project module which keys lack the
      /// office privilege, and returns the matching rows.
      /// </summary>
      private static ICollection<DataRow> CheckMultipleOfficePrivileges(ICommonDataService dataService, IEnumerable<DataRow> rows, Privilege sameOfficePrivilege, Privilege otherOfficePrivilege)
      {
         // Dictionary.Add throws if two rows carry the same schedule item key.
         Dictionary<int, DataRow> scheduleItems = new Dictionary<int, DataRow>();
         foreach (DataRow row in rows)
         {
            // Reads the key through GetMostRecentValue, which the deleted rows passed in from the
            // delete path also go through.
            int? scheduleKey = DataSetTools.GetMostRecentValue(row, ScheduleItemEntity.ScheduleItemKey) as int?;
            // Rows without a key are left out and so never reported.
            if (scheduleKey != null)
            {
               scheduleItems.Add(scheduleKey.Value, row);
            }
         }
         // Gets back the subset of keys for which the user lacks the privilege.
         ICollection<int> scheduleItemsWithoutPrivileges = TelveTro.PracticeSchema.TableModules.Project.CheckScheduleItemHasMultipleOfficeRole(dataService, scheduleItems.Keys, sameOfficePrivilege, otherOfficePrivilege);
         // Capacity preset to the number of failing keys.
         var output = new List<DataRow>(scheduleItemsWithoutPrivileges.Count);
         foreach(int key in scheduleItemsWithoutPrivileges)
         {
            // Each failing key is in the dictionary, because it came from scheduleItems.Keys.
            output.Add(scheduleItems[key]);
         }
         return output;
      }
      #endregion

      #region Schedule_Item, CloseReason.ClosedStatus=Engagements

      /// <summary>
      /// Keeps a schedule item's client equal to the client of its of-contact, correcting
      /// mismatches.
      /// </summary>
      [MayScheduleChangesTo(ScheduleItemEntity._TableName)]
      public static void MaintainOfClientKeyForOfContactKey(CommonRequestContext context, DataSet changes)
      {
         // Items with an of-contact are left-joined to clients whose columns are prefixed "of__",
         // matched on that contact. Any null or non-null pairing, or differing values, counts:
         // client 5 against of-client 8 is a violation, and so is client null against of-client 8.
         Expression findViolations =
            Entities.ScheduleItem.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.OfContactKey, Fields.ClientKey)
                    .Restrict(Fields.OfContactKey.IsNotNull())
                    .LeftJoin(Entities.Client.Physical().DropAllBut(Fields.ContactKey, Fields.ClientKey).Prefix(String.Empty, "of__"),
                              Fields.OfContactKey)
                    .Restrict(Fields.ClientKey.IsNull() & Fields.OfClientKey.IsNotNull() |
                              Fields.ClientKey.IsNotNull() & Fields.OfClientKey.IsNull() |
                              Fields.ClientKey != Fields.OfClientKey);

         // Only the schedule item key is used to narrow and to report.
         ConstraintViolationQueryDescriptor descriptor =
            new ConstraintViolationQueryDescriptor(findViolations,
                                                   new EntityRelationship(Fields.ScheduleItemKey,
                                                                          ScheduleItemEntity.Instance));
         // A null result means nothing changed that touches these rows.
         Expression violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes);

         //Optimized query can occur.  Not returning anything
         if ((object)violationQuery == null)
         {
            return;
         }

         // The correction is built only if mismatches still exist at test time.
         context.AddIntegrityConstraintTest(
            () =>
            {
               var violations = context.DataService.QueryTable(violationQuery);
               if (violations.Rows.Count > 0)
               {
                  // Holds only the key and the client column, so the update writes nothing else.
                  DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };
                  ScheduleItemEntity.Instance.FillSchema(data, ScheduleItemEntity.ScheduleItemKey,
                                                         ScheduleItemEntity.ClientKey);
                  DataTable table = data.Tables[ScheduleItemEntity.Instance.TableName];
                  // The merge brings in the prefixed client column, which is read below.
                  table.Merge(violations);
                  foreach(DataRow row in table.Rows)
                  {
                     // Copies the contact's client onto the item, null included.
                     row.SetField(ScheduleItemEntity.ClientKey, row.Field<int?>(Fields.OfClientKey.Name));
                  }
                  // Dropped so that only entity columns are submitted.
                  table.Columns.Remove(Fields.OfClientKey.Name);
                  // The callback hands the original violations and the message, with the first
                  // error appended, to the descriptor.
                  context.AddTriggeredAction(data, ds =>
                  {
                     String errorMessage = StringFormatter.Format(
                        ServerStrings.ScheduleItemConstraints_ScheduleItemClientKeyError(context.DataService.LanguageProvider.Language),
                        "<ScheduleItem>", "<Client>",
                        "<Contact>") + ds.GetFirstError();
                     descriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
                  });
               }
            });
      }
      #endregion

      #region Schedule_Item, Project and/or, Task

      /// <summary>
      /// For projects budgeted on tasks, the project's budgeted hours must equal the sum of its
      /// tasks' hours, and the project hours are corrected to that sum.
      /// </summary>
      [SchedulesTestOf(ProjectEntity._TableName)]
      [SchedulesTestOf(TaskEntity._TableName)]
      [MayScheduleChangesTo(ScheduleItemEntity._TableName)]
      public static void CheckProjectBudgetedHours(CommonRequestContext context, DataSet changes)
      {
         // Name of the per-project sum of task hours.
         var sumTaskBudgetedHours = new FieldReference("sum_task_budgeted_hours");
         // The task's schedule item key under a "task__" prefix, added so that changes to a task
         // can be traced to the project row.
         var prefixedTaskScheduleItemKey = ExpressionExtensions.Prefix(Fields.ScheduleItemKey, "task__");

         // A project with tasks of 3.5 and 4 hours sums to 7.5; with 8 stored it is returned. A
         // project with no tasks gets a sum of 0.00 through Coalesce. The outer left join adds one
         // row per task, carrying the task's item key.
         Expression findViolations = Expression.Constant(Entities.Project.Physical()
                                                                 .Restrict(Fields.BudgetedBasedOnTasks == true)
                                                                 .DropAllBut(Fields.ScheduleItemKey, Fields.ProjectKey)
                                                                 .Join(Entities.ScheduleItem.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.BudgetedHours), Fields.ScheduleItemKey)
                                                                 .LeftJoin(Entities.Task.Physical()
                                                                                   .DropAllBut(Fields.ScheduleItemKey, Fields.ProjectKey)
                                                                                   .Join(Entities.ScheduleItem.Physical().DropAllBut(Fields.ScheduleItemKey, Fields.BudgetedHours), Fields.ScheduleItemKey)
                                                                                   .SummarizeBy(new[] {Fields.ProjectKey}, sumTaskBudgetedHours.DefinedAs(Expression.Sum(Fields.BudgetedHours))),
                                                                           Fields.ProjectKey)
                                                                 .Redefine(sumTaskBudgetedHours, Expression.Coalesce(sumTaskBudgetedHours, 0.00m))
                                                                 .Restrict(Fields.BudgetedHours != sumTaskBudgetedHours))
                                             .LeftJoin(Entities.Task.DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey).Rename(Fields.ScheduleItemKey,
                                                                                                prefixedTaskScheduleItemKey),
                                                       Fields.ProjectKey);

         // Four relationships: project and task rows, and the schedule items of each, so that a
         // change on any of them narrows to the affected project.
         ConstraintViolationQueryDescriptor descriptor =
            new ConstraintViolationQueryDescriptor(findViolations, new EntityRelationship(Fields.ScheduleItemKey,
                                                                                          ProjectEntity.Instance),
                                                   new EntityRelationship(prefixedTaskScheduleItemKey, TaskEntity.Instance,
                                                                          Fields.ScheduleItemKey),
                                                   new EntityRelationship(Fields.ScheduleItemKey,
                                                                          ScheduleItemEntity.Instance),
                                                   new EntityRelationship(prefixedTaskScheduleItemKey, ScheduleItemEntity.Instance,
                                                                          Fields.ScheduleItemKey));
         // Null means nothing relevant changed.
         Expression violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes);

         //Optimized query can occur.  Not returning anything
         if ((object)violationQuery == null)
         {
            return;
         }

         context.AddIntegrityConstraintTest(
            () =>
            {
               // Distinct on key, hours and sum collapses the one-row-per-task shape back to one
               // row per project.
               var violations = context.DataService.QueryTable(ExpressionExtensions.Distinct(violationQuery, Fields.ScheduleItemKey, Fields.BudgetedHours, sumTaskBudgetedHours));
               // Only projects that still differ get a correction.
               if (violations.Rows.Count > 0)
               {
                  DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };
                  // Key and budgeted hours only.
                  ScheduleItemEntity.Instance.FillSchema(data, ScheduleItemEntity.ScheduleItemKey, ScheduleItemEntity.BudgetedHours);
                  DataTable table = data.Tables[ScheduleItemEntity.Instance.TableName];
                  // Merging brings in the sum column that the loop reads.
                  table.Merge(violations);
                  foreach(DataRow row in table.Rows)
                  {
                     // Writes the sum, for example 8 becomes 7.5.
                     row[ScheduleItemEntity.BudgetedHours] = row[sumTaskBudgetedHours.Name];
                  }
                  // Dropped before submission so that the update holds entity columns only.
                  table.Columns.Remove(sumTaskBudgetedHours.Name);
                  // The callback adds the first update error to the message and hands over the
                  // violation rows.
                  context.AddTriggeredAction(data, ds =>
                  {
                     String errorMessage = StringFormatter.Format(
                        ServerStrings.ScheduleItemConstraints_ProjectBudgedHoursUpdateError(context.DataService.LanguageProvider.Language),
                        "<Project>", "<ProjectTasks>") + ds.GetFirstError();
                     descriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
                  });
               }
            });
      }
      #endregion

      #region Schedule_Item and Task

      /// <summary>
      /// A task's actual start date must be set exactly when it is Started or Completed.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(TaskEntity._TableName)]
      public static void CheckStartedTaskHasActualStartDate(CommonRequestContext context, DataSet changes)
      {
         // Same rule as for projects: null date with Started or Completed fails, a set date with
         // NotStarted fails, and other descriptions pass either way.
         Expression findViolations =
            Entities.Task.DropAllBut(Fields.ScheduleItemKey, Fields.ActualStartDate).Join(
               Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.TrackingDescriptionKey),
               Fields.ScheduleItemKey).
                     Restrict(
                        Fields.ActualStartDate.IsNull() &
                        Fields.TrackingDescriptionKey.In(TrackingDescription.Started,
                                                         TrackingDescription.Completed) |
                        Fields.ActualStartDate.IsNotNull() &
                        Fields.TrackingDescriptionKey == TrackingDescription.NotStarted);

         // The message has only the task placeholder.
         var errorMessage = StringFormatter.Format(ServerStrings.ScheduleItemConstraints_TaskStartDateError(context.DataService.LanguageProvider.Language), "<ProjectTask>");
            // Schedule item and task changes both trigger the test.
            ScheduleTest(context, changes, findViolations, errorMessage,
                      new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
                      new EntityRelationship(Fields.ScheduleItemKey, TaskEntity.Instance));
      }

      #endregion

      #region Schedule_Item and Project

      /// <summary>
      /// A project's actual completion date must be set when it is Completed and empty unless it is
      /// Cancelled or Completed.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ProjectEntity._TableName)]
      public static void CheckCompletedProjectHasActualCompleteDate(CommonRequestContext context, DataSet changes)
      {
         // Completed with no date fails, and a date on any description other than Cancelled or
         // Completed fails; a Cancelled project may carry a date or not.
         Expression findViolations =
            Entities.Project.DropAllBut(Fields.ScheduleItemKey, Fields.ActualCompleteDate).Join(
               Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.TrackingDescriptionKey),
               Fields.ScheduleItemKey).
                     Restrict(
                        Fields.ActualCompleteDate.IsNull() &
                        Fields.TrackingDescriptionKey == TrackingDescription.Completed |
                        Fields.ActualCompleteDate.IsNotNull() &
                        Fields.TrackingDescriptionKey.NotIn(TrackingDescription.Cancelled, TrackingDescription.Completed));

         // The message has only the project placeholder.
         var errorMessage = StringFormatter.Format(ServerStrings.ScheduleItemConstraints_ProjectCompletedCompleteDateError(context.DataService.LanguageProvider.Language), "<Project>");
         // Schedule item and project changes both trigger the test.
         ScheduleTest(context, changes, findViolations, errorMessage,
                      new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
                      new EntityRelationship(Fields.ScheduleItemKey, ProjectEntity.Instance));

      }

      #endregion

      #region Schedule_Item and Task

      /// <summary>
      /// The same completion-date rule applied to tasks.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(TaskEntity._TableName)]
      public static void CheckCompletedTaskHasActualCompleteDate(CommonRequestContext context, DataSet changes)
      {
         // Same restriction as for projects, joined through the task table.
         Expression findViolations =
            Entities.Task.DropAllBut(Fields.ScheduleItemKey, Fields.ActualCompleteDate).Join(
               Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.TrackingDescriptionKey),
               Fields.ScheduleItemKey).
                     Restrict(
                        Fields.ActualCompleteDate.IsNull() &
                        Fields.TrackingDescriptionKey == TrackingDescription.Completed |
                        Fields.ActualCompleteDate.IsNotNull() &
                        Fields.TrackingDescriptionKey.NotIn(TrackingDescription.Cancelled, TrackingDescription.Completed));

         // The message has only the task placeholder.
         var errorMessage = StringFormatter.Format(ServerStrings.ScheduleItemConstraints_TaskCompletedCompleteDateError(context.DataService.LanguageProvider.Language), "<ProjectTask>");
         // Schedule item and task changes both trigger the test.
         ScheduleTest(context, changes, findViolations, errorMessage,
                      new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance),
                      new EntityRelationship(Fields.ScheduleItemKey, TaskEntity.Instance));

      }

      #endregion

      #region Schedule_Item with Task and Project

      /// <summary>
      /// Keeps project and task tracking descriptions compatible and repairs them through the
      /// project setup rules when they disagree.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      public static void CheckProjectAndTaskTrackingDescriptionsMatch(CommonRequestContext context, DataSet changes)
      {
         // A null DataSet continues; only one that already has errors stops the check.
         if (changes != null && changes.HasErrors)
         {
            return;
         }

         // The closed values as integer constants, for the In and NotIn tests below.
         var closedTrackingDescriptions = new[]
                                          {
                                             (Expression)(int)TrackingDescription.Cancelled,
                                             (Expression)(int)TrackingDescription.Completed
                                          };

         // Despite its name, this holds the task's tracking description after renaming.
         FieldReference prefixedTaskScheduleItemKeyField = new FieldReference("task__" + ScheduleItemEntity.TrackingDescriptionKey);

         // Project closed and task not closed, for example project Completed and task Started.
         Expression violationWhereClause1 = Fields.TrackingDescriptionKey.In(closedTrackingDescriptions) &
                                            prefixedTaskScheduleItemKeyField.NotIn(closedTrackingDescriptions);

         // Project not closed and task closed, for example project Started and task Cancelled.
         Expression violationWhereClause2 = Fields.TrackingDescriptionKey.NotIn(closedTrackingDescriptions) &
                                            prefixedTaskScheduleItemKeyField.In(closedTrackingDescriptions);

         // Project NotStarted and task open but started, for example project NotStarted and task
         // Started.
         Expression violationWhereClause3 = Fields.TrackingDescriptionKey == TrackingDescription.NotStarted &
                                            prefixedTaskScheduleItemKeyField != TrackingDescription.NotStarted &
                                            prefixedTaskScheduleItemKeyField.NotIn(closedTrackingDescriptions);


         // Task rows renamed with the task prefix, joined to their project by project key,
         // filtered by the three clauses, keeping the project key and both schedule item keys.
         Expression findPossibleViolations =
            Entities.Task.DropAllBut(Fields.ProjectKey,
                                     Fields.ScheduleItemKey,
                                     Fields.TrackingDescriptionKey)
                    .Rename(Fields.ScheduleItemKey, _taskScheduleItemKey)
                    .Rename(Fields.TrackingDescriptionKey, prefixedTaskScheduleItemKeyField)
                    .Join(Entities.Project.DropAllBut(Fields.ProjectKey,
                                                      Fields.ScheduleItemKey,
                                                      Fields.TrackingDescriptionKey),
                          Fields.ProjectKey)
                    .Restrict(violationWhereClause1 |
                              violationWhereClause2 |
                              violationWhereClause3)
                    .DropAllBut(Fields.ProjectKey,
                                Fields.ScheduleItemKey,
                                _taskScheduleItemKey);


         // The project's item is keyed by the plain name, and the task's by the prefixed name
         // mapped onto the schedule item key.
         ConstraintViolationQueryDescriptor violationQueryDescriptor =
            new ConstraintViolationQueryDescriptor(findPossibleViolations,
                                                   new EntityRelationship(Fields.ScheduleItemKey,
                                                                          ScheduleItemEntity.Instance),
                                                   new EntityRelationship(_taskScheduleItemKey,
                                                                          ScheduleItemEntity.Instance,
                                                                          Fields.ScheduleItemKey));

         // The narrowed form replaces the full query.
         findPossibleViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);

         if ((object)findPossibleViolations == null)
         {
            return;
         }

         // The correction runs only if rows still violate at test time.
         context.AddIntegrityConstraintTest(() =>
                                            {
                                               // Result rows carry the project key, which the
                                               // loader requires.
                                               var violations =
                                                  context.DataService.QueryTable(findPossibleViolations);

                                               if (violations.Rows.Count == 0)
                                               {
                                                  return;
                                               }

                                               // Loads the project and task data and lets the
                                               // project setup rules fix it.
                                               ScheduleProjectTaskTrackingDescriptionCorrections(context,
                                                                                                 violationQueryDescriptor,
                                                                                                 violations,
                                                                                                 changes);
                                            });
      }

      #endregion

      /// <summary>
      /// Open projects of inactive engagements are cancelled when the engagement became inactive in
      /// this request, and rejected otherwise.
      /// </summary>
      [SchedulesTestOf(EngagementEntity._TableName)]
      [SchedulesTestOf(ProjectEntity._TableName)]
      [SchedulesTestOf(TaskEntity._TableName)]
      [MayScheduleChangesTo(ScheduleItemEntity._TableName)]
      public static void ProjectsOfInactiveEngagementsMustBeClosed(CommonRequestContext context, DataSet changes)
      {
         // All engagements currently marked Inactive.
         Expression inactiveEngagements = Entities.Engagement.Restrict(Fields.EngagementStatusKey == EngagementStatus.Inactive)
                                                    .DropAllBut(Fields.EngagementKey);

         // Those engagements joined to open schedule items and to their projects, keeping
         // engagement, project and schedule item keys.
         Expression inactiveEngagementsWithOpenProjects =
            inactiveEngagements.Join(Entities.ScheduleItem.Restrict(_trackingDescriptionIsOpenRestriction)
                                            .DropAllBut(Fields.EngagementKey, Fields.ScheduleItemKey),
                                   Fields.EngagementKey)
                             .Join(Entities.Project.DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey),
                                   Fields.ScheduleItemKey)
                             .DropAllBut(Fields.EngagementKey, Fields.ProjectKey, Fields.ScheduleItemKey);

         // Engagement, project and schedule item relationships are all listed, so changes on any
         // of the three narrow the query.
         ConstraintViolationQueryDescriptor descriptor =
            new ConstraintViolationQueryDescriptor(
               inactiveEngagementsWithOpenProjects,
               new EntityRelationship(Fields.EngagementKey, EngagementEntity.Instance),
               new EntityRelationship(Fields.ProjectKey, ProjectEntity.Instance),
               new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance));

         // Narrowed form of the query.
         Expression query = descriptor.GetViolationQueryFilteredByProposedChanges(changes);

         if ((object)query == null)
         {
            return; // the optimization query returned nothing; no need to run the general constraint test query
         }

         // Statuses are read now from the submitted engagement rows; a missing table or column
         // yields an empty set.
         DataTable engagementsTable = changes == null ? null : changes.Tables[Entities.Engagement.Name];
         DataColumn statusColumn = engagementsTable == null ? null : engagementsTable.Columns[Fields.EngagementStatusKey.Name];
         // Only modified rows whose original status was not Inactive count, that is engagements
         // switched to Inactive by this change.
         IEnumerable<int> rowsThatWereActive =
            statusColumn == null
               ? Enumerable.Empty<int>()
               : from row in engagementsTable.AsEnumerable()
                 where row.RowState == DataRowState.Modified
                       && row.Field<EngagementStatus>(statusColumn, DataRowVersion.Original) != EngagementStatus.Inactive
                 select row.Field<int>(Fields.EngagementKey.Name);

         // The set is built now, so the deferred test does not depend on the lazy query over the
         // changes.
         HashSet<int> initiallyActiveEngagementKeys = new HashSet<int>(rowsThatWereActive);

         context.AddIntegrityConstraintTest(() =>
         {
            // One row per open project under an inactive engagement.
            var violations = context.DataService.QueryTable(query);
            if (violations.Rows.Count == 0)
            {
               return;
            }

            var cancelableProjectScheduleItemKeys = new List<int>();
            // Rows are split between those that can be cancelled and those to be reported.
            foreach (DataRow row in violations.AsEnumerable())
            {
               // The engagement was active before this request, so its open projects are cancelled
               // instead of the change being refused.
               if (initiallyActiveEngagementKeys.Contains(row.Field<int>(Fields.EngagementKey.Name)))
               {
                  // no other choice but to cancel these as opposed to simply disallowing the update of the status
                  cancelableProjectScheduleItemKeys.Add(row.Field<int>(Fields.ScheduleItemKey.Name));
                  // Deleting an unchanged row only marks it; AcceptChanges below removes it from
                  // the table.
                  row.Delete();
               }
            }

            // After this, the table holds only violations from engagements that were already
            // inactive.
            violations.AcceptChanges();
            // Any such leftover row is reported with the canceled-or-completed message.
            if (violations.Rows.Count > 0)
            {
               descriptor.BuildAndThrowDataConstraintViolation(violations,
                                                               StringFormatter.Format(
                                                                  ServerStrings
                                                                     .ScheduleItemConstraints_ProjectCanceledCompletedEngagementInactiveError(
                                                                        context.DataService.LanguageProvider.Language),
                                                                  "<Project>", "<Engagement>"));
            }

            // Used as the callback of the cancellation update and handed the violation rows
            // together with the inactive-engagement message.
            Action<DataSet> addError = failedChanges =>
            {
               descriptor.BuildAndThrowDataConstraintViolation(violations,
                                                               StringFormatter.Format(
                                                                  ServerStrings
                                                                     .ScheduleItemConstraints_ProjectsWithInactiveEngagementError(
                                                                        context.DataService.LanguageProvider.Language),
                                                                  "<Project>", "<Engagement>"));
            };

            // Builds the cancellation DataSet, which may be empty when no keys were cancellable.
            DataSet request = MakeProjectCancellationChangeRequest(context, cancelableProjectScheduleItemKeys);
            context.AddTriggeredAction(request, addError);
         });
      }

      /// <summary>
      /// Loads the full schedule item rows of the given projects and of their open tasks, sets each
      /// one to Cancelled, and returns them in a new DataSet ready to submit.
      /// </summary>
      private static DataSet MakeProjectCancellationChangeRequest(CommonRequestContext context,
         IEnumerable<int> cancelableProjectScheduleItemKeys)
      {
         // From the given project items to their projects, their tasks and the tasks' schedule
         // items, keeping only open ones.
         Expression projectSearch = Entities.Project.Restrict(Fields.ScheduleItemKey.In(cancelableProjectScheduleItemKeys.Select(x => (Expression)x)))
                                            .DropAllBut(Fields.ProjectKey)
                                            .Join(Entities.Task, Fields.ProjectKey)
                                            .DropAllBut(Fields.ScheduleItemKey)
                                            .Join(Entities.ScheduleItem.Physical(), Fields.ScheduleItemKey)
                                            .Restrict(_trackingDescriptionIsOpenRestriction)
                                            .DropAllBut(Fields.ScheduleItemKey);

         // The first column of each row is the schedule item key.
         IEnumerable<int> taskScheduleItemKeys = context.DataService.QueryTable(Entities.ScheduleItem.Name,
                                                                                projectSearch).AsEnumerable().Select(x => x[0]).Cast<int>();
         // The project items come first, followed by their open task items.
         IEnumerable<int> scheduleItemsKeys = cancelableProjectScheduleItemKeys.Concat(taskScheduleItemKeys);

         // Loads the complete rows for all those keys.
         Expression statusSearch = Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey.In(scheduleItemsKeys.Select(x => (Expression)x)));

         var table = context.DataService.QueryTable(Entities.ScheduleItem.Name, statusSearch);

         DataSet ds = new DataSet {Locale = CultureInfo.InvariantCulture};
         // The queried table becomes the only table of the returned DataSet.
         ds.Tables.Add(table);

         DataColumn trackingDescriptionKeyColumn = table.Columns[Fields.TrackingDescriptionKey.Name];

         // Every loaded row is set to Cancelled, whatever its previous value.
         foreach(DataRow row in table.AsEnumerable())
         {
            row.SetField(trackingDescriptionKeyColumn, TrackingDescription.Cancelled);
         }

         // Returned rows carry the new value, ready for the triggered action.
         return ds;
      }

      #region Utility Methods

      /// <summary>
      /// Common path for plain checks: skips requests that already carry errors, narrows the query
      /// to the changes, and registers a test that hands the result to the descriptor.
      /// </summary>
      private static void ScheduleTest(CommonRequestContext context, DataSet changes, Expression violationQuery, string errorMessage, params EntityRelationship[] affectedRelationships)
      {
         if (context == null)
         {
            throw new ArgumentNullException("context");
         }

         if (affectedRelationships == null)
         {
            throw new ArgumentNullException("affectedRelationships");
         }

         // Existing errors stop the check early so no further query runs.
         if (changes != null && changes.HasErrors)
         {
            return;
         }

         // Relationships tell the descriptor which changed keys to narrow on and which entities to
         // name in the error.
         ConstraintViolationQueryDescriptor violationQueryDescriptor = new ConstraintViolationQueryDescriptor(
                                                                        violationQuery,
                                                                        affectedRelationships);
         var findViolations = violationQueryDescriptor.GetViolationQueryFilteredByProposedChanges(changes);
         

         //Optimized query can occur.  Not returning anything
         if ((object)findViolations == null)
         {
            // Null means the narrowed query was not needed.
            return;
         }

         context.AddIntegrityConstraintTest(() =>
         {
            // The query runs when the test fires, not now.
            var violations = context.DataService.QueryTable(findViolations);
            // Called on every result, empty or not.
            violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
         });
      }

      /// <summary>
      /// Queues correctedData as a triggered action and, if that update comes back with errors,
      /// reports them either on the first row of changes or as a violation against the given rows.
      /// </summary>
      private static void ScheduleCorrectiveUpdate(CommonRequestContext context,
                                                   ConstraintViolationQueryDescriptor violationQueryDescriptor,
                                                   DataTable violations,
                                                   DataSet changes,
                                                   DataSet correctedData,
                                                   String correctionErrorMessage)
      {
         if (context == null)
         {
            throw new ArgumentNullException("context");
         }

         if (violations == null)
         {
            throw new ArgumentNullException("violations");
         }

         if (correctedData == null)
         {
            throw new ArgumentNullException("correctedData");
         }

         if (correctionErrorMessage == null)
         {
            throw new ArgumentNullException("correctionErrorMessage");
         }

         // The callback receives the DataSet after the update has been attempted.
         context.AddTriggeredAction(correctedData,
                                    updatedData =>
                                    {
                                       // Corrective update catches errors
                                       if (!updatedData.HasErrors)
                                       {
                                          // A clean update needs nothing more.
                                          return;
                                       }

                                       // The localized correction message, then a space, then the
                                       // first update error.
                                       string messageWithUpdateErrors = correctionErrorMessage + " " + updatedData.GetFirstError();
                                       if (changes != null)
                                       {
                                          // When changes exist, the error is attached to them
                                          // instead of thrown.
                                          changes.SetFirstRowError(messageWithUpdateErrors);
                                          return;
                                       }

                                       // Without changes, the failure goes to the descriptor
                                       // together with the original violation rows.
                                       violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations,
                                                                                                     messageWithUpdateErrors);
                                    });
      }

      /// <summary>
      /// Returns schedule items of the given type with no matching row in the type-specific table,
      /// found by a left join and a null key.
      /// </summary>
      private static Expression FindScheduleItemWithoutTypeSpecificRecords(ScheduleItemType scheduleItemType, Expression typeSpecificTable, FieldReference typeSpecificKeyField)
      {
         // Although named for projects, this serves the task check too.
         Expression projectScheduleItem = Entities.ScheduleItem
                                                  .DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemTypeKey)
                                                  .Restrict(
                                                     Fields.ScheduleItemTypeKey == scheduleItemType)
                                                  .LeftJoin(typeSpecificTable.DropAllBut(Fields.ScheduleItemKey,
                                                                                   typeSpecificKeyField),
                                                     Fields.ScheduleItemKey)
                                                  .Restrict(typeSpecificKeyField.IsNull());
         return projectScheduleItem;
      }

      /// <summary>
      /// Loads the affected projects and tasks, lets ProjectSetupRules recompute the parent
      /// project, then either reports errors or queues the changed data as a corrective update.
      /// </summary>
      private static void ScheduleProjectTaskTrackingDescriptionCorrections(CommonRequestContext context,
                                                                            ConstraintViolationQueryDescriptor
                                                                               violationQueryDescriptor,
                                                                            DataTable violations,
                                                                            DataSet changes)
      {
         if (context == null)
         {
            throw new ArgumentNullException("context");
         }

         if (violationQueryDescriptor == null)
         {
            throw new ArgumentNullException("violationQueryDescriptor");
         }

         if (violations == null)
         {
            throw new ArgumentNullException("violations");
         }

         // Receives both the loaded data and any edits the rules make.
         DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };

         String errorMessage;
         try
         {
            // A ConstraintException while filling is caught and reported; any other exception
            // propagates.
            LoadProjectTaskDataToCorrectTrackingDescriptions(context.DataService, data, violations);
         }
         catch (ConstraintException loadException)
         {
            // Combines the exception message with the first row error already in data.
            errorMessage =
               StringFormatter.Format(
                  ServerStrings.ScheduleItemConstraints_ProjectTaskLoadError(context.DataService.LanguageProvider.Language),
                  loadException.Message, data.GetFirstError(), "<Project>", "<ProjectTask>");

            // A null DataSet becomes a thrown violation; otherwise the error is set on the first
            // row of changes.
            if (changes == null)
            {
               violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
            }
            else
            {
               changes.SetFirstRowError(errorMessage);
            }

            return;
         }

         // Adds the tables and columns the group model needs that the loader did not create.
         TelveTro.PracticeSchema.TableModules.Models.ScheduleItemGroupModel.FillMissingSchema(data);
         ProjectExtensionEntity.Instance.FillSchema(data);

         errorMessage =
            StringFormatter.Format(ServerStrings.ScheduleItemConstraints_ProjectTaskTrackingDescription(context.DataService.LanguageProvider.Language),
               "<ProjectTask>");

         // Disposed right after the update, so the rules object does not outlive this call.
         using (TelveTro.PracticeSchema.TableModules.ProjectSetupRules projectSetupRule = new TelveTro.PracticeSchema.TableModules.ProjectSetupRules(data))
         {
            // Performs the project and task repairs in place, in data.
            projectSetupRule.UpdateParentProjectAfterUpdate(context.DataService);
         }

         // Errors written by the rules stop the correction.
         if (data.HasErrors)
         {
            if (changes != null)
            {
               // Errors are copied onto the matching rows of the changes where possible.
               DataSetTools.CopyErrors(data, changes);
               if (!changes.HasErrors)
               {
                  //If the copy did not capture the error, set the error as the "first" error.
                  errorMessage = DataSetTools.GetFirstError(data);
                  changes.SetFirstRowError(errorMessage);
               }
            }
            else
            {
               violationQueryDescriptor.BuildAndThrowDataConstraintViolation(violations, errorMessage);
            }

            return;
         }

         // No edits means nothing to submit.
         if (!data.HasChanges())
         {
            return;
         }

         // The edited rows go out as a triggered action with the tracking-description message.
         ScheduleCorrectiveUpdate(context, violationQueryDescriptor,
                                  violations, changes,
                                  data, errorMessage);
      }

      /// <summary>
      /// Fills data with the schedule item, project and task rows of every project named in the
      /// violations, including all the tasks of those projects.
      /// </summary>
      private static void LoadProjectTaskDataToCorrectTrackingDescriptions(ICommonDataService dataService, DataSet data, DataTable violations)
      {
         if (dataService == null)
         {
            throw new ArgumentNullException("dataService");
         }

         if (data == null)
         {
            throw new ArgumentNullException("data");
         }

         if (violations == null)
         {
            throw new ArgumentNullException("violations");
         }

         // The project key column is required for the query below.
         if (!violations.Columns.Contains(ProjectEntity.ProjectKey))
         {
            throw new ArgumentException("The violation does not contain the expected columns.", "violations");
         }

         // Schemas are created before the relations are added.
         ScheduleItemEntity.Instance.FillSchema(data);
         ProjectEntity.Instance.FillSchema(data);
         TaskEntity.Instance.FillSchema(data);

         // Relations come from the data service, and then one is removed below.
         EntityTools.AddRelations(dataService, data);

         //If we have multiple relationships they will throw constraint exceptions when adding
         //data to the data set
         data.Relations.Remove("FK_Task__Project");

         // Keys are taken from rows in every state, so no violation is missed.
         Expression[] projectKeysToCheck = DataSetTools.GetColumnValueSet<int>(
            violations, Fields.ProjectKey.Name,
            DataRowState.Unchanged | DataRowState.Added | DataRowState.Deleted | DataRowState.Modified)
                                                       .Select(key => (Expression)key)
                                                       .ToArray();

         // Schedule item keys of those projects and of their tasks, by the union of the project
         // and task tables.
         Expression objectsReferencingScheduleItems = Entities.Project.Physical()
                                                              .DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey)
                                                              .Union(Entities.Task.Physical()
                                                                             .DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey))
                                                              .Restrict(Fields.ProjectKey.In(projectKeysToCheck))
                                                              .DropAllBut(Fields.ScheduleItemKey);

         ICommonDataAdapter adapter = dataService.CreateDataAdapter(data, Entities.ScheduleItem.Name);
         // A single fill through the adapter rooted at schedule items.
         adapter.Fill(data, Fields.ScheduleItemKey.In(objectsReferencingScheduleItems));
      }

      /// <summary>
      /// Copies each project's priority onto the matching loaded task schedule items, reports the
      /// rows it could not match, and queues the edited rows.
      /// </summary>
      private static void ScheduleTaskPriorityCorrections(CommonRequestContext context,
                                                          ConstraintViolationQueryDescriptor
                                                             violationQueryDescriptor,
                                                          DataTable violations,
                                                          DataSet changes)
      {
         if (context == null)
         {
            throw new ArgumentNullException("context");
         }

         if (violationQueryDescriptor == null)
         {
            throw new ArgumentNullException("violationQueryDescriptor");
         }

         if (violations == null)
         {
            throw new ArgumentNullException("violations");
         }

         // The correction reads the task schedule item key and the prefixed project priority from
         // each violation row.
         if (!violations.Columns.Contains(TaskEntity.ScheduleItemKey) || !(violations.Columns.Contains(_projectPriorityKey.Name)))
         {
            throw new ArgumentException("The violation does not contain the expected columns.", "violations");
         }

         DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };


         try
         {
            // Only schedule item rows are loaded here; project and task rows are not.
            LoadTaskDataToCorrectClientEnagementsOrPriority(context.DataService, data, violations);
         }
         catch (ConstraintException loadException)
         {
            String errorToDisplay =
               StringFormatter.Format(
                  ServerStrings.ScheduleItemConstraints_TaskLoadError(context.DataService.LanguageProvider.Language),
                  loadException.Message, data.GetFirstError(),
                  "<ProjectTask>");

            // The load error is set on the first row of changes.
            changes.SetFirstRowError(errorToDisplay);

            return;
         }

         // Loops over a snapshot array of the rows while deleting the ones it fixes.
         foreach (DataRow row in violations.AsEnumerable().ToArray())
         {
            object scheduleItemKey = row[TaskEntity.ScheduleItemKey];

            // Rows.Find needs a primary key on the loaded schedule item table; it returns null
            // when the key was not loaded.
            var taskRow = data.Tables[Entities.ScheduleItem.Name].Rows.Find(scheduleItemKey);

            //What row returned in the query being altered by the user...
            //Set the tasks' priority to the specified changes from the query.
            if (taskRow != null)
            {
               // Copies the project's priority, for example 3 onto a task at 2.
               taskRow[ScheduleItemEntity.PriorityKey] = row[_projectPriorityKey.Name];
               // A fixed row is marked deleted, so only rows that could not be fixed remain after
               // AcceptChanges.
               row.Delete();
            }
         }

         violations.AcceptChanges();

         // No query; used only to build an error from the leftover schedule item keys.
         ConstraintViolationQueryDescriptor descriptor =
            new ConstraintViolationQueryDescriptor(null,
                                                   new EntityRelationship(Fields.ScheduleItemKey,
                                                                          ScheduleItemEntity.Instance));
         // Called with whatever rows remain, including none.
         descriptor.BuildAndThrowDataConstraintViolation(violations,
                                                         StringFormatter.Format(
                                                            ServerStrings.ScheduleItemConstraints_TaskScheduleItemPriorityError(context.DataService.LanguageProvider.Language),
                                                            "<ProjectTask>"));

         String correctedErrorMessage =
            StringFormatter.Format(
               ServerStrings.ScheduleItemConstraints_TaskPriorityCorrectionMatchProjectError(
                  context.DataService.LanguageProvider.Language),
               "<ProjectTask>",
               "<Project>");

         // The edited task rows are queued with the correction message.
         ScheduleCorrectiveUpdate(context, violationQueryDescriptor,
                                  violations, changes,
                                  data, correctedErrorMessage);
      }

      /// <summary>
      /// Copies each project's client and engagement onto the matching loaded task schedule items,
      /// reports rows it could not match, and queues the edited rows.
      /// </summary>
      private static void ScheduleTaskClientEnagementCorrections(CommonRequestContext context,
                                                          ConstraintViolationQueryDescriptor
                                                             violationQueryDescriptor,
                                                          DataTable violations,
                                                          DataSet changes)
      {
         if (context == null)
         {
            throw new ArgumentNullException("context");
         }

         if (violationQueryDescriptor == null)
         {
            throw new ArgumentNullException("violationQueryDescriptor");
         }

         if (violations == null)
         {
            throw new ArgumentNullException("violations");
         }

         // Both prefixed project columns and the task key must be present.
         if (!violations.Columns.Contains(TaskEntity.ScheduleItemKey) || !(violations.Columns.Contains(_projectEngagementKey.Name) && violations.Columns.Contains(_projectClientKey.Name)))
         {
            throw new ArgumentException("The violation does not contain the expected columns.", "violations");
         }


         DataSet data = new DataSet { Locale = CultureInfo.InvariantCulture };


         try
         {
            // Uses the same loader as the priority correction.
            LoadTaskDataToCorrectClientEnagementsOrPriority(context.DataService, data, violations);
         }
         catch (ConstraintException loadException)
         {
            String errorToDisplay =
               StringFormatter.Format(
                  ServerStrings.ScheduleItemConstraints_TaskLoadError(context.DataService.LanguageProvider.Language), loadException.Message,
                  data.GetFirstError(), "<ProjectTask>");

            // The load error is set on the first row of changes.
            changes.SetFirstRowError(errorToDisplay);

            return;
         }

         // Same snapshot loop as the priority correction.
         foreach (DataRow row in violations.AsEnumerable().ToArray())
         {
            object scheduleItemKey = row[TaskEntity.ScheduleItemKey];

            var taskRow = data.Tables[Entities.ScheduleItem.Name].Rows.Find(scheduleItemKey);

            //What row returned in the query being altered by the user...
            //Set the tasks' client and engagement to the project's values from the query.
            if (taskRow != null)
            {
               // Both client and engagement are copied, so the task ends up with the project's
               // pair.
               taskRow[ScheduleItemEntity.ClientKey] = row[_projectClientKey.Name];
               taskRow[ScheduleItemEntity.EngagementKey] = row[_projectEngagementKey.Name];
               // Fixed rows are marked deleted, leaving only unmatched ones after AcceptChanges.
               row.Delete();
            }
         }

         violations.AcceptChanges();

         // No query; used only to build an error from the leftover keys.
         ConstraintViolationQueryDescriptor descriptor =
            new ConstraintViolationQueryDescriptor(null,
                                                   new EntityRelationship(Fields.ScheduleItemKey,
                                                                          ScheduleItemEntity.Instance));

         // Called with whatever rows remain.
         descriptor.BuildAndThrowDataConstraintViolation(violations,
                                                         StringFormatter.Format(
                                                            ServerStrings.ScheduleItemConstraints_TaskScheduleItemClientError(context.DataService.LanguageProvider.Language),
                                                            "<ProjectTask>", "<ScheduleItem>",
                                                            "<Client>"));

         String correctedErrorMessage =
            StringFormatter.Format(
               ServerStrings.ScheduleItemConstraints_TaskEngagementCorrectionMatchClientError(
                  context.DataService.LanguageProvider.Language),
               "<ProjectTask>",
               "<Engagement>",
               "<Client>",
               "<Project>");

         // The edited rows are queued with the engagement correction message.
         ScheduleCorrectiveUpdate(context, violationQueryDescriptor,
                                  violations, changes,
                                  data, correctedErrorMessage);
      }


      /// <summary>
      /// Loads the schedule item rows whose keys appear in the violations into data, after adding
      /// the schema and relations.
      /// </summary>
      private static void LoadTaskDataToCorrectClientEnagementsOrPriority(ICommonDataService dataService, DataSet data, DataTable violations)
      {
         if (dataService == null)
         {
            throw new ArgumentNullException("dataService");
         }

         if (data == null)
         {
            throw new ArgumentNullException("data");
         }

         if (violations == null)
         {
            throw new ArgumentNullException("violations");
         }

         if (!violations.Columns.Contains(TaskEntity.ScheduleItemKey))
         {
            throw new ArgumentException("The violation does not contain the expected columns.", "violations");
         }

         ScheduleItemEntity.Instance.FillSchema(data);

         EntityTools.AddRelations(dataService, data);

         // Builds a table of the key values in the violations' schedule item column, used as a
         // set.
         Expression scheduleKeysToCheck = new Expression(DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(
            violations.Columns[Fields.ScheduleItemKey.Name]));

         // Query results are merged into data rather than filled through an adapter.
         data.Merge(dataService.QueryTables(new[] { new TableQuery(Entities.ScheduleItem.Name,
                                                          Entities.ScheduleItem.Restrict(
                                                             Fields.ScheduleItemKey.In(scheduleKeysToCheck))) }));
      }
      #endregion

      /// <summary>
      /// Records an event when the assigned staff list or the assignment method of a project or
      /// task changes, by comparing each item's row before and after the save.
      /// </summary>
      [SchedulesTestOf(ScheduleItemEntity._TableName)]
      [SchedulesTestOf(ScheduleItemAssignmentEntity._TableName)]
      public static void GenerateScheduleItemAssignmentNotifications(CommonRequestContext context, DataSet changes)
      {
         if (changes == null)
         {
            return;
         }

         // Only a ServerTableModuleContext carries the monitored and recorded event collections
         // used below.
         if (!(context is ServerTableModuleContext stmContext))
         {
            return;
         }

         //We have to do the following checks because the query in the guts
         //are designed to bring back Staff Lists that are leaving or entering
         //a staffable staff assignment method. If we only touch the 
         //ScheduleItemAssignment table, we are just changing the list.
         //If we only touch the Schedule_Item table, we do not know
         //what the value in the ScheduleItemAssignment table is, so we cannot
         //guess what is changing.
         var assignmentRows =
            DataSetToolsInPractice.TouchedRows(
               DataSetToolsInPractice.RowsOfTable(changes, Entities.ScheduleItemAssignment.Name),
               DataRowState.Added | DataRowState.Deleted |
               DataRowState.Modified,
               ScheduleItemAssignmentEntity.StaffKey);
         // With no staff change on assignments, the method continues only if a schedule item's
         // assignment method was modified.
         if (!assignmentRows.Any())
         {
            var scheduleRows =
               DataSetToolsInPractice.TouchedRows(
                  DataSetToolsInPractice.RowsOfTable(changes, Entities.ScheduleItem.Name),
                  DataRowState.Modified,
                  ScheduleItemEntity.StaffAssignmentMethodKey);
            if (!scheduleRows.Any())
            {
               return;
            }
         }

         // Loads the monitored events for the AssignedStaff property into the context.
         TelveTro.PracticeSchema.TableModules.MonitoredEvent.LoadMonitoredEvents(stmContext.DataService, stmContext.MonitoredEvents, new NameValuePair(EventClassPropertyTypeEntity.EventClassPropertyTypeKey, EventClassPropertyType.AssignedStaff));

         // The monitored event rows for project and for task staff changes.
         DataRow[] projectMonitoredEvent =
            TelveTro.PracticeSchema.TableModules.MonitoredEvent.GetMonitoredEventRows(stmContext.MonitoredEvents, EventType.PropertyChanged,
                                                 EventClassType.Project,
                                                 EventClassPropertyType.AssignedStaff);

         DataRow[] taskMonitoredEvent =
            TelveTro.PracticeSchema.TableModules.MonitoredEvent.GetMonitoredEventRows(stmContext.MonitoredEvents, EventType.PropertyChanged,
                                                 EventClassType.ProjectTask,
                                                 EventClassPropertyType.AssignedStaff);

         int? taskMonitoredEventKey = null;
         int? projectMonitoredEventKey = null;

         // Collects the schedule item type values the query accepts; it stays empty, and the
         // method returns, when neither event is configured exactly once.
         List<Expression> validScheduleItemTypes = new List<Expression>();

         // A project event is used only if there is exactly one.
         if (projectMonitoredEvent.Length == 1)
         {
            projectMonitoredEventKey =
               projectMonitoredEvent[0].Field<int>(MonitoredEventEntity.MonitoredEventKey);
            validScheduleItemTypes.Add(1);
         }

         // The same exactly-one rule applies to tasks.
         if (taskMonitoredEvent.Length == 1)
         {
            taskMonitoredEventKey =
               taskMonitoredEvent[0].Field<int>(MonitoredEventEntity.MonitoredEventKey);
            validScheduleItemTypes.Add(2);
         }

         if (!validScheduleItemTypes.Any())
         {
            return;
         }

          // Each item of the accepted types with method, staff list, description and client,
          // left-joined to its task or project for the descriptive fields the messages use.
          Expression scheduleItemQuery = Entities.ScheduleItem
                                                 .DropAllBut(Fields.ScheduleItemKey,
                                                             Fields.StaffAssignmentMethodKey,
                                                             Fields.ScheduleItemTypeKey,
                                                             Fields.AssignedStaffList,
                                                             Fields.Description,
                                                             Fields.ClientKey)
                                                 .Restrict(Fields.ScheduleItemTypeKey.In(validScheduleItemTypes))
                                                 .LeftJoin(Entities.Task
                                                                   .DropAllBut(Fields.ScheduleItemKey,
                                                                               Fields.ProjectDescription,
                                                                               Fields.ProjectProjectNumber,
                                                                               Fields.GalsaVelscription),
                                                           Fields.ScheduleItemKey)
                                                 .LeftJoin(Entities.Project
                                                              .DropAllBut(Fields.ScheduleItemKey,
                                                                          Fields.ProjectNumber,
                                                                          Fields.EngagementClientGalsaVelscription),
                                                           Fields.ScheduleItemKey);

          // Changes to the item or to its assignments both narrow the query.
          var descriptor = new ConstraintViolationQueryDescriptor(scheduleItemQuery, new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemEntity.Instance), new EntityRelationship(Fields.ScheduleItemKey, ScheduleItemAssignmentEntity.Instance));
          Expression beforeQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes);

          if ((object)beforeQuery == null)
          {
             return;
          }

          // The before state is read immediately, at scheduling time.
          var beforeTable = context.DataService.QueryTable(beforeQuery);

          context.AddIntegrityConstraintTest(() =>
          {
             // The after state is read when the test runs, with the same query.
             var afterTable = context.DataService.QueryTable(beforeQuery);

             // Primary key on the after table so it can be matched by schedule item key.
             afterTable.PrimaryKey = new[] { afterTable.Columns[ScheduleItemEntity.ScheduleItemKey] };

             foreach(DataRow row in beforeTable.AsEnumerable())
             {
                // Items missing from the after result are skipped.
                DataRow afterRow = afterTable.Rows.Find(row.Field<int>(ScheduleItemEntity.ScheduleItemKey));
                if (afterRow == null)
                {
                   continue;
                }

                var scheduleItemKey = afterRow.Field<int>(ScheduleItemEntity.ScheduleItemKey);
                var scheduleItemType = afterRow.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey);
                // The client column is read by its literal name; it may be null.
                int? clientKey = afterRow.Field<int?>("client_KEY");
                string originalAssignments = row.Field<string>(ScheduleItemEntity.AssignedStaffList);
                string newAssignments = afterRow.Field<string>(ScheduleItemEntity.AssignedStaffList);
                StaffAssignmentMethod beforeMethod = row.Field<StaffAssignmentMethod>(ScheduleItemEntity.StaffAssignmentMethodKey);
                StaffAssignmentMethod afterMethod = afterRow.Field<StaffAssignmentMethod>(ScheduleItemEntity.StaffAssignmentMethodKey);

                // Project branch: picks a resource string from the before and after method and
                // staff list.
                if (scheduleItemType == ScheduleItemType.Project)
                {
                   // With no configured project event, only a warning is logged.
                   if (projectMonitoredEventKey == null)
                   {
                      //We can proceed with the save properly. Log the messages based on the state.
                      string message =
                         "WARNING: Monitiored event for Assigned Staff on a project changed will not be recorded. This may or may not be correct. Check the restriction on the query that returned these rows.";
                      Logger.Warning(message);
                   }
                   else
                   {
                      // Order matters: the resource text substitutes these values by position.
                      object[] parameters = new object[]
                                            {
                                               "<ProjectAssigned>", "<Staff>",
                                               "<Project>",
                                               afterRow.Field<int>(ProjectEntity.ProjectNumber),
                                               afterRow.Field<string>(ScheduleItemEntity.Description),
                                               afterRow.Field<string>(ProjectEntity.EngagementClientGalsaVelscription),
                                               originalAssignments,
                                               newAssignments
                                            };

                      string resource = null;
                      // A method change involving WorkQueue picks a WorkQueue message; any other
                      // method change leaves resource null.
                      if (beforeMethod != afterMethod)
                      {
                         if (beforeMethod == StaffAssignmentMethod.WorkQueue)
                         {
                            resource = !string.IsNullOrEmpty(newAssignments)
                                          ? "Notification_ProjectAssignedChangedFromWorkQueue"
                                          : "Notification_ProjectAssignedChangedFromWorkQueueToUnassigned";
                         }
                         else if (afterMethod == StaffAssignmentMethod.WorkQueue)
                         {
                            resource = !string.IsNullOrEmpty(originalAssignments)
                                          ? "Notification_ProjectAssignedChangedFromStaffListToWorkQueue"
                                          : "Notification_ProjectAssignedChangedFromUnassignedToWorkQueue";
                         }
                      }

                      else if (originalAssignments != newAssignments)
                      {
                         // With both lists non-empty the list changed; otherwise one side was
                         // empty, and the branch picks the from- or to-unassigned message.
                         if (!string.IsNullOrEmpty(originalAssignments)
                             && !string.IsNullOrEmpty(newAssignments))
                         {
                            resource = "Notification_ProjectAssignedChangedStaffList";
                         }
                         else if (string.IsNullOrEmpty(originalAssignments))
                         {
                            resource = "Notification_ProjectAssignedChangedFromUnassignedToStaffList";
                         }
                         else
                         {
                            resource = "Notification_ProjectAssignedChangedFromStaffListToUnassigned";
                         }
                      }

                      if (!string.IsNullOrEmpty(resource))
                      {
                         // A missing client is recorded as client key 0.
                         TelveTro.PracticeSchema.TableModules.RecordedEvent.CreateRecordedEventData2(stmContext.MonitoredEvents, projectMonitoredEventKey.Value,
                                                               stmContext.RecordedEvents,
                                                               clientKey ?? 0,
                                                               (int)EventClassType.Project, null, scheduleItemKey,
                                                               stmContext.DataService, null,
                                                               new RecordedEventDetailsInfo { ResourceString = resource, Values = parameters },
                                                               false, null);
                      }
                   }
                }

                else if (scheduleItemType == ScheduleItemType.Task)
                {
                   // Task branch mirrors the project branch using the task event key.
                   if (taskMonitoredEventKey == null)
                   {
                      //We can proceed with the save properly. Log the messages based on the state.
                      string message =
                         "WARNING: Monitiored event for Assigned Staff on a Task changed will not be recorded. This may or may not be correct. Check the restriction on the query that returned these rows.";
                      Logger.Warning(message);
                   }
                   else
                   {
                      // The task message also carries the project's number and description.
                      object[] parameters = new object[]
                                            {
                                               "<ProjectAssigned>",
                                               "<Staff>",
                                               "<ProjectTask>",
                                               afterRow[ScheduleItemEntity.Description],
                                               "<Project>",
                                               afterRow[TaskEntity.ProjectProjectNumber],
                                               afterRow[TaskEntity.ProjectDescription],
                                               afterRow[TaskEntity.GalsaVelscription],
                                               originalAssignments,
                                               newAssignments
                                            };

                      string resource = null;
                      // Same method-change rule as projects, with the Task resource names.
                      if (beforeMethod != afterMethod)
                      {
                         if (beforeMethod == StaffAssignmentMethod.WorkQueue)
                         {
                            resource = !string.IsNullOrEmpty(newAssignments)
                                          ? "Notification_TaskAssignedChangedFromWorkQueue"
                                          : "Notification_TaskAssignedChangedFromWorkQueueToUnassigned";
                         }
                         else if (afterMethod == StaffAssignmentMethod.WorkQueue)
                         {
                            resource = !string.IsNullOrEmpty(originalAssignments)
                                          ? "Notification_TaskAssignedChangedFromStaffListToWorkQueue"
                                          : "Notification_TaskAssignedChangedFromUnassignedToWorkQueue";
                         }
                      }

                      else if (originalAssignments != newAssignments)
                      {
                         // Same staff list rule as projects.
                         if (!string.IsNullOrEmpty(originalAssignments)
                             && !string.IsNullOrEmpty(newAssignments))
                         {
                            resource = "Notification_TaskAssignedChangedStaffList";
                         }
                         else if (string.IsNullOrEmpty(originalAssignments))
                         {
                            resource = "Notification_TaskAssignedChangedFromUnassignedToStaffList";
                         }
                         else
                         {
                            resource = "Notification_TaskAssignedChangedFromStaffListToUnassigned";
                         }
                      }

                      if (!string.IsNullOrEmpty(resource))
                      {
                         // A missing client is recorded as 0, with the task event class.
                         TelveTro.PracticeSchema.TableModules.RecordedEvent.CreateRecordedEventData2(stmContext.MonitoredEvents, taskMonitoredEventKey.Value,
                                                               stmContext.RecordedEvents,
                                                               clientKey ?? 0,
                                                               (int)EventClassType.ProjectTask, null, scheduleItemKey,
                                                               stmContext.DataService, null,
                                                               new RecordedEventDetailsInfo { ResourceString = resource, Values = parameters },
                                                               false, null);
                      }
                   }
                }
             }
          });
       }
   }
}
