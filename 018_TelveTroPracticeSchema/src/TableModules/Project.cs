using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Schema;
using TelveTro.Common.Models;
using EWSoftware.PDI.Objects;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.PracticeSchema.TableModules
{
  public class Project : TableModuleBase
  {
    public const string PrincipalClientIdColumnName = "principal__client_id";
    public const string GenerationErrorTag = "GenerationError";

    /// <summary>
    /// Constructor. Initializes a new instance of the Project class.
    /// </summary>
    /// <param name = "data">A DataSet containing Project data.</param>
    /// <param name = "dataService">The data service.</param>
    public Project(DataSet data, IDataService dataService)
      : base(data, "Project", dataService)
    {
    }

    #region ColumnDescriptors

    private static IntegerColumnDescriptor _projectNumberColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the ProjectNumber column.
    /// </summary>
    /// <value>The column descriptor for the ProjectNumber column.</value>
    public static IntegerColumnDescriptor ProjectNumberColumnDescriptor
    {
      get
      {
        if (_projectNumberColumnDescriptor == null)
        {
          _projectNumberColumnDescriptor = new IntegerColumnDescriptor(ProjectEntity.ProjectNumber, false, true, -1, Int32.MaxValue);
        }

        return _projectNumberColumnDescriptor;
      }
    }

    private static StringColumnDescriptor _descriptionColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the Description column.
    /// </summary>
    /// <value>The column descriptor for the Description column.</value>
    public static StringColumnDescriptor DescriptionColumnDescriptor
    {
      get
      {
        if (_descriptionColumnDescriptor == null)
        {
          _descriptionColumnDescriptor = new
            StringColumnDescriptor(ProjectEntity.Description,
              false,
              false,
              0,
              true, StringColumnDescriptor.Style.General,
              CharacterCasing.Normal);
        }

        return _descriptionColumnDescriptor;
      }
    }

    private static StringColumnDescriptor _longDescriptionColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the LongDescription column.
    /// </summary>
    /// <value>The column descriptor for the LongDescription column.</value>
    public static StringColumnDescriptor LongDescriptionColumnDescriptor
    {
      get
      {
        if (_longDescriptionColumnDescriptor == null)
        {
          _longDescriptionColumnDescriptor = new
            StringColumnDescriptor(ProjectEntity.LongDescription,
              false,
              false,
              0,
              true, StringColumnDescriptor.Style.General,
              CharacterCasing.Normal);
        }

        return _longDescriptionColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _engagementKeyColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the EngagementKey column.
    /// </summary>
    /// <value>The column descriptor for the EngagementKey column.</value>
    public static KeyColumnDescriptor EngagementKeyColumnDescriptor
    {
      get
      {
        if (_engagementKeyColumnDescriptor == null)
        {
          _engagementKeyColumnDescriptor = new
            KeyColumnDescriptor(ProjectEntity.EngagementKey,
              true, false, false,
              "Engagement");
        }

        return _engagementKeyColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _priorityKeyColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the PriorityKey column.
    /// </summary>
    /// <value>The column descriptor for the PriorityKey column.</value>
    public static KeyColumnDescriptor PriorityKeyColumnDescriptor
    {
      get
      {
        if (_priorityKeyColumnDescriptor == null)
        {
          _priorityKeyColumnDescriptor = new
            KeyColumnDescriptor(ProjectEntity.PriorityKey,
              false, false, false, "Priority");
        }

        return _priorityKeyColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _trackingDescriptionKeyColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the TrackingDescriptionKey column.
    /// </summary>
    /// <value>The column descriptor for the TrackingDescriptionKey column.</value>
    public static KeyColumnDescriptor TrackingDescriptionKeyColumnDescriptor
    {
      get
      {
        if (_trackingDescriptionKeyColumnDescriptor == null)
        {
          _trackingDescriptionKeyColumnDescriptor = new
            KeyColumnDescriptor(ProjectEntity.TrackingDescriptionKey,
              false, false, false, "Tracking_Description");
        }

        return _trackingDescriptionKeyColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _responsibleStaffKeyColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the ResponsibleStaffKey column.
    /// </summary>
    /// <value>The column descriptor for the ResponsibleStaffKey column.</value>
    public static KeyColumnDescriptor ResponsibleStaffKeyColumnDescriptor
    {
      get
      {
        if (_responsibleStaffKeyColumnDescriptor == null)
        {
          _responsibleStaffKeyColumnDescriptor = new
            KeyColumnDescriptor(ProjectEntity.ResponsibleStaffKey,
              false, false, false, "Staff");
        }

        return _responsibleStaffKeyColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _assignedStaffKeyColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the AssignedStaffKey column.
    /// </summary>
    /// <value>The column descriptor for the AssignedStaffKey column.</value>
    public static KeyColumnDescriptor AssignedStaffKeyColumnDescriptor
    {
      get
      {
        if (_assignedStaffKeyColumnDescriptor == null)
        {
          _assignedStaffKeyColumnDescriptor = new
            KeyColumnDescriptor(ProjectEntity.AssignedStaffKey,
              false, false, false, "Staff");
        }

        return _assignedStaffKeyColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _departmentKeyColumnDescriptor;

    /// <summary>
    /// Gets the column descriptor for the DepartmentKey column.
    /// </summary>
    /// <value>The column descriptor for the DepartmentKey column.</value>
    public static KeyColumnDescriptor DepartmentKeyColumnDescriptor
    {
      get
      {
        if (_departmentKeyColumnDescriptor == null)
        {
          _departmentKeyColumnDescriptor = new
            KeyColumnDescriptor(ProjectEntity.DepartmentKey,
              false, false, false, "Department");
        }

        return _departmentKeyColumnDescriptor;
      }
    }

    private static StringColumnDescriptor _targetColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the Target column.
    /// </summary>
    /// <value>The column descriptor for the Target column.</value>
    public static StringColumnDescriptor TargetColumnDescriptor
    {
      get
      {
        if (_targetColumnDescriptor == null)
        {
          _targetColumnDescriptor =
            new StringColumnDescriptor(ProjectEntity.Target,
              false,
              false,
              0,
              true, StringColumnDescriptor.Style.General,
              CharacterCasing.Normal);
        }

        return _targetColumnDescriptor;
      }
    }

    private static StringColumnDescriptor _completionEventColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the CompletionEvent column.
    /// </summary>
    /// <value>The column descriptor for the CompletionEvent column.</value>
    public static StringColumnDescriptor CompletionEventColumnDescriptor
    {
      get
      {
        if (_completionEventColumnDescriptor == null)
        {
          _completionEventColumnDescriptor =
            new StringColumnDescriptor(ProjectEntity.CompletionEvent,
              false,
              false,
              0,
              true, StringColumnDescriptor.Style.General,
              CharacterCasing.Normal);
        }

        return _completionEventColumnDescriptor;
      }
    }

    private static BooleanColumnDescriptor _budgetedBasedOnTasksColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the BudgetedBasedOnTasks column.
    /// </summary>
    /// <value>The column descriptor for the BudgetedBasedOnTasks column.</value>
    public static BooleanColumnDescriptor BudgetedBasedOnTasksColumnDescriptor
    {
      get
      {
        if (_budgetedBasedOnTasksColumnDescriptor == null)
        {
          _budgetedBasedOnTasksColumnDescriptor =
            new BooleanColumnDescriptor(ProjectEntity.BudgetedBasedOnTasks,
              false,
              false);
        }

        return _budgetedBasedOnTasksColumnDescriptor;
      }
    }

    private static DecimalColumnDescriptor _budgetedHoursColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the BudgetedHours column.
    /// </summary>
    /// <value>The column descriptor for the BudgetedHours column.</value>
    public static DecimalColumnDescriptor BudgetedHoursColumnDescriptor
    {
      get
      {
        if (_budgetedHoursColumnDescriptor == null)
        {
          _budgetedHoursColumnDescriptor = new
            DecimalColumnDescriptor(ProjectEntity.BudgetedHours,
              false,
              false,
              0,
              decimal.MaxValue,
              false);

        }

        return _budgetedHoursColumnDescriptor;
      }
    }

    private static DecimalColumnDescriptor _budgetedAmountColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the BudgetedAmount column.
    /// </summary>
    /// <value>The column descriptor for the BudgetedAmount column.</value>
    public static DecimalColumnDescriptor BudgetedAmountColumnDescriptor
    {
      get
      {
        if (_budgetedAmountColumnDescriptor == null)
        {
          _budgetedAmountColumnDescriptor = new
            DecimalColumnDescriptor(ProjectEntity.BudgetedAmount,
              false,
              false,
              0,
              decimal.MaxValue,
              false);

        }

        return _budgetedAmountColumnDescriptor;
      }
    }

    private static DecimalColumnDescriptor _percentCompleteColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the PercentComplete column.
    /// </summary>
    /// <value>The column descriptor for the PercentComplete column.</value>
    public static DecimalColumnDescriptor PercentCompleteColumnDescriptor
    {
      get
      {
        if (_percentCompleteColumnDescriptor == null)
        {
          _percentCompleteColumnDescriptor =
            new DecimalColumnDescriptor(ProjectEntity.PercentComplete,
              false,
              false,
              0,
              100,
              true);

        }

        return _percentCompleteColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _receivedDateColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the ReceivedDate column.
    /// </summary>
    /// <value>The column descriptor for the ReceivedDate column.</value>
    public static DateTimeColumnDescriptor ReceivedDateColumnDescriptor
    {
      get
      {
        if (_receivedDateColumnDescriptor == null)
        {
          _receivedDateColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.ReceivedDate,
              false,
              false);

        }

        return _receivedDateColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _targetStartDateColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the TargetStartDate column.
    /// </summary>
    /// <value>The column descriptor for the TargetStartDate column.</value>
    public static DateTimeColumnDescriptor TargetStartDateColumnDescriptor
    {
      get
      {
        if (_targetStartDateColumnDescriptor == null)
        {
          _targetStartDateColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.TargetStartDate,
              false,
              false);

        }

        return _targetStartDateColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _targetCompleteDateColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the TargetCompleteDate column.
    /// </summary>
    /// <value>The column descriptor for the TargetCompleteDate column.</value>
    public static DateTimeColumnDescriptor TargetCompleteDateColumnDescriptor
    {
      get
      {
        if (_targetCompleteDateColumnDescriptor == null)
        {
          _targetCompleteDateColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.TargetCompleteDate,
              false,
              false);
        }

        return _targetCompleteDateColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _actualStartDateColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the ActualStartDate column.
    /// </summary>
    /// <value>The column descriptor for the ActualStartDate column.</value>
    public static DateTimeColumnDescriptor ActualStartDateColumnDescriptor
    {
      get
      {
        if (_actualStartDateColumnDescriptor == null)
        {
          _actualStartDateColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.ActualStartDate,
              false,
              false);
        }

        return _actualStartDateColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _actualCompleteDateColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the ActualCompleteDate column.
    /// </summary>
    /// <value>The column descriptor for the ActualCompleteDate column.</value>
    public static DateTimeColumnDescriptor ActualCompleteDateColumnDescriptor
    {
      get
      {
        if (_actualCompleteDateColumnDescriptor == null)
        {
          _actualCompleteDateColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.ActualCompleteDate,
              false,
              false);

        }

        return _actualCompleteDateColumnDescriptor;
      }
    }

    private static StringColumnDescriptor _commentsColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the Comments column.
    /// </summary>
    /// <value>The column descriptor for the Comments column.</value>
    public static StringColumnDescriptor CommentsColumnDescriptor
    {
      get
      {
        if (_commentsColumnDescriptor == null)
        {
          _commentsColumnDescriptor =
            new StringColumnDescriptor(ProjectEntity.Comments,
              false,
              false,
              0,
              true,
              StringColumnDescriptor.Style.General,
              CharacterCasing.Normal);
        }

        return _commentsColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _projectTemplateKeyColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the ProjectTemplateKey column.
    /// </summary>
    /// <value>The column descriptor for the ProjectTemplateKey column.</value>
    public static KeyColumnDescriptor ProjectTemplateKeyColumnDescriptor
    {
      get
      {
        if (_projectTemplateKeyColumnDescriptor == null)
        {
          _projectTemplateKeyColumnDescriptor = new
            KeyColumnDescriptor(ProjectEntity.ProjectTemplateKey,
              true, false, false,
              "Project_Template");

        }

        return _projectTemplateKeyColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _originalDueDateColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the OriginalDueDate column.
    /// </summary>
    /// <value>The column descriptor for the OriginalDueDate column.</value>
    public static DateTimeColumnDescriptor OriginalDueDateColumnDescriptor
    {
      get
      {
        if (_originalDueDateColumnDescriptor == null)
        {
          _originalDueDateColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.OriginalDueDate,
              false,
              false);

        }

        return _originalDueDateColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _currentDueDateColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the CurrentDueDate column.
    /// </summary>
    /// <value>The column descriptor for the CurrentDueDate column.</value>
    public static DateTimeColumnDescriptor CurrentDueDateColumnDescriptor
    {
      get
      {
        if (_currentDueDateColumnDescriptor == null)
        {
          _currentDueDateColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.CurrentDueDate,
              true,
              false);

        }

        return _currentDueDateColumnDescriptor;
      }
    }

    private static IntegerColumnDescriptor _extensionNumberColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the ExtensionNumber column.
    /// </summary>
    /// <value>The column descriptor for the ExtensionNumber column.</value>
    public static IntegerColumnDescriptor ExtensionNumberColumnDescriptor
    {
      get
      {
        if (_extensionNumberColumnDescriptor == null)
        {
          _extensionNumberColumnDescriptor =
            new IntegerColumnDescriptor(ProjectEntity.ExtensionNumber,
              false,
              true,
              0,
              Int32.MaxValue);
        }

        return _extensionNumberColumnDescriptor;
      }
    }

    private static KeyColumnDescriptor _engagementClientKeyColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the EngagementClientKey column.
    /// </summary>
    /// <value>The column descriptor for the EngagementClientKey column.</value>
    public static KeyColumnDescriptor EngagementClientKeyColumnDescriptor
    {
      get
      {
        if (_engagementClientKeyColumnDescriptor == null)
        {
          _engagementClientKeyColumnDescriptor =
            new KeyColumnDescriptor(ProjectEntity.EngagementClientKey,
              false, false, false, "Client");

        }

        return _engagementClientKeyColumnDescriptor;
      }
    }

    private static StringColumnDescriptor _solutionTypeNameColumnDescriptor;

    public static StringColumnDescriptor SolutionTypeNameColumnDescriptor
    {
      get
      {
        if (_solutionTypeNameColumnDescriptor == null)
        {
          _solutionTypeNameColumnDescriptor =
            new StringColumnDescriptor(ProjectEntity.SolutionTypeName,
              false,
              false,
              0,
              true,
              StringColumnDescriptor.Style.General,
              CharacterCasing.Normal);
        }

        return _solutionTypeNameColumnDescriptor;
      }
    }

    private static DateTimeColumnDescriptor _completionEventRecordedDateUtcColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the CompletionEventRecordedDateUtc column.
    /// </summary>
    /// <value>The column descriptor for the CompletionEventRecordedDateUtc column.</value>
    public static DateTimeColumnDescriptor CompletionEventRecordedDateUtcColumnDescriptor
    {
      get
      {
        if (_completionEventRecordedDateUtcColumnDescriptor == null)
        {
          _completionEventRecordedDateUtcColumnDescriptor =
            new DateTimeColumnDescriptor(ProjectEntity.CompletionEventRecordedDateUtc,
              false,
              false);

        }

        return _completionEventRecordedDateUtcColumnDescriptor;
      }
    }

    private static StringColumnDescriptor _extensionEventColumnDescriptor;
    /// <summary>
    /// Gets the column descriptor for the ExtensionEvent column.
    /// </summary>
    /// <value>The column descriptor for the ExtensionEvent column.</value>
    public static StringColumnDescriptor ExtensionEventColumnDescriptor
    {
      get
      {
        if (_extensionEventColumnDescriptor == null)
        {
          _extensionEventColumnDescriptor =
            new StringColumnDescriptor(ProjectEntity.ExtensionEvent,
              false,
              false,
              0,
              true,
              StringColumnDescriptor.Style.General,
              CharacterCasing.Normal);
        }

        return _extensionEventColumnDescriptor;
      }
    }

    private static ColumnDescriptorCollection _columnDescriptors;
    /// <summary>
    /// Gets the column descriptors for the primary table of the dataset.
    /// </summary>
    /// <value>The <see cref="T:TelveTro.Common.DataService.ColumnDescriptorCollection" />
    /// containing the <see
    ///   cref="T:TelveTro.Common.DataService.IColumnDescriptor" /> objects
    /// for the primary table of the dataset.</value>
    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          _columnDescriptors =
              new ColumnDescriptorCollection(new IColumnDescriptor[]
              {
                ProjectNumberColumnDescriptor,
                DescriptionColumnDescriptor,
                LongDescriptionColumnDescriptor,
                EngagementKeyColumnDescriptor,
                PriorityKeyColumnDescriptor,
                TrackingDescriptionKeyColumnDescriptor,
                ResponsibleStaffKeyColumnDescriptor,
                AssignedStaffKeyColumnDescriptor,
                DepartmentKeyColumnDescriptor,
                TargetColumnDescriptor,
                CompletionEventColumnDescriptor,
                BudgetedBasedOnTasksColumnDescriptor,
                BudgetedHoursColumnDescriptor,
                BudgetedAmountColumnDescriptor,
                PercentCompleteColumnDescriptor,
                ReceivedDateColumnDescriptor,
                TargetStartDateColumnDescriptor,
                TargetCompleteDateColumnDescriptor,
                ActualStartDateColumnDescriptor,
                ActualCompleteDateColumnDescriptor,
                CommentsColumnDescriptor,
                ProjectTemplateKeyColumnDescriptor,
                OriginalDueDateColumnDescriptor,
                CurrentDueDateColumnDescriptor,
                ExtensionNumberColumnDescriptor,
                EngagementClientKeyColumnDescriptor,
                SolutionTypeNameColumnDescriptor,
                CompletionEventRecordedDateUtcColumnDescriptor,
                ExtensionEventColumnDescriptor
              });
        }

        return _columnDescriptors;
      }
    }

    #endregion ColumnDescriptors

    /// <summary>
    /// Performs table-specific data validation for a row.
    /// </summary>
    /// <remarks>
    /// Override this method if you want to implement special data validation after data has been
    /// committed to the database.
    /// <para>If your implementation encounters data errors, set the RowError property on the specified
    /// row and/or call SetColumnError to indicate the columns in error. Then return false to indicate 
    /// the data is invalid.</para>
    /// </remarks>
    /// <param name="row">The row to be validated.</param>
    /// <returns>True if the data is valid, false otherwise.</returns>
    public override bool DataValidation(DataRow row)
    {
      // The non-short-circuit & runs every check, so each one can set its row or column errors
      // even after an earlier check fails.
      return
        base.DataValidation(row) &
        ValidateDates(row) &
        ProjectTemplate.ValidateTrackingDescriptionKey
          (TaskEntity.TrackingDescriptionKey, row, DataService.LanguageProvider.Language);
    }

    /// <summary>
    /// Determines if a row should be deleted.
    /// </summary>
    /// <remarks>This method determines if the row can be deleted. If it returns true,
    /// the row will be deleted, otherwise the row will remain in the database.
    /// <para>This method can be used in conjunction with the <see cref="InUse"/> method
    /// to prevent deletion of rows that are being referenced in another table.</para>
    /// <para>A typical example of using this method is for a client row.  When the
    /// client is deleted, you'd like to mark the client as inactive instead of deleting it,
    /// because doing so could destroy historical information.  Call the InUse method to
    /// check if the client is currently referenced in the invoice table.  If so,
    /// call the SetColumnError method to mark the Active column as being UniqueFalse.  Then
    /// return false. This will prevent the client from being deleted, and provides
    /// user feedback by causing the grid to highlight the Active column in red. Normally you
    /// should specify true for the <paramref name="user_visible"/> parameter when calling
    /// SetColumnError.
    /// </para></remarks>
    /// <param name="key">The first column in the primary table's primary key.</param>
    /// <returns>True if the row should be deleted, false otherwise.</returns>
    public override bool CanDelete(int key)
    {
      // A project referenced by any time sheet entry is kept.
      return !(this.InUse(key, new[] { "Sheet_Entry" }));
    }

    /// <summary>
    /// Generates the next project based on the template record indentified by the specified primary key parameter.
    /// </summary>
    /// <param name="projectTemplateKey">Primary key identifying the project template that will be used to generate the project.</param>
    /// <param name="clientKey">Primary key identifying the client for the project.</param>
    /// <param name="currentDueDate">Optional date that restricts the start of the date range for the next due date.</param>
    /// <param name="maxDate">Optional date that restricts the end of the date range for the next due date.</param>
    /// <param name="verifyGreatestInSeries">Indicates if the generate should verify the project is being generated is right after the most recently generated value (exact flag is specified in the visual style set), or that it should allow a full range of values from the last project in the series (allow flag is specified in the visual style set).</param>
    /// <param name="lastProjectRow">The row from the database or from edits that have not been committed yet for the lastest geeenrated project in the series or null if there is no project and project schedule item series records for the supplied project template.</param>
    /// <param name="projectScheduleItemSeriesRecord">The row from the database or from edits that have not been committed yet for the specified project template or null if there is no project schedule item series record for the supplied project template.</param>
    /// <param name="commit">True to commit changes to the database as they are made, false if the calling code will do the commit.</param>
    /// <param name="mergeDataSet">A dataset that you wish to merge new records into (such as a grid dataset).
    ///                           If null, no merge will be done and mergeErrorMessage will be set to null.</param>
    /// <param name="completeGridData">Whether to fill in blank grid data.</param>
    /// <returns></returns>
    [NotNull]
    public Tuple<GenerationErrorType, string> Generate(object projectTemplateKey, object clientKey, DateTime? currentDueDate, DateTime?
                                                                                                              maxDate, bool verifyGreatestInSeries, DataRow lastProjectRow, DataRow projectScheduleItemSeriesRecord, bool commit, DataSet mergeDataSet, bool completeGridData)
    {
      // Both arguments must be null together or set together. Whether this run is recurring is
      // taken from lastProjectRow alone, and the caller's series record is read later without
      // another null check, so a mixed pair would pick the wrong branch.
      if ((lastProjectRow == null && projectScheduleItemSeriesRecord != null) || (lastProjectRow != null && projectScheduleItemSeriesRecord == null))
      {
        throw new InvalidOperationException("The project's last row and series records must all be null or all be provided.");
      }

      Tuple<GenerationErrorType, string> result = null;
      if (!(projectTemplateKey is int))
      {
        result = Tuple.Create(GenerationErrorType.Required, StringFormatter.Format(PracticeSchemaStrings.Project_InvalidProjectTemplateError(this.DataService.LanguageProvider.Language), new[] { this.Table.Columns[ProjectEntity.ProjectTemplateKey].Caption }));
      }
      else
      {
        if (!(clientKey is int))
        {
          result = Tuple.Create(GenerationErrorType.Required, StringFormatter.Format(PracticeSchemaStrings.Project_InvalidClientError(this.DataService.LanguageProvider.Language), new[] { this.Table.Columns[ProjectEntity.EngagementClientKey].Caption }));
        }
        else
        {
          DataSet cache = new DataSet { Locale = CultureInfo.InvariantCulture };
          PopulateCacheWithClientsAndEngagements(cache, this.Table.DataSet);
          DataTable projectTemplateTable = mergeDataSet.Tables[PracticeSchema.ProjectTemplateEntity._TableName];
          DataTable projectScheduleItemSeriesTable = mergeDataSet.Tables[ScheduleItemSeriesEntity._TableName];
          DataTable projectTemplateExtensionTable = mergeDataSet.Tables[ProjectTemplateExtensionEntity._TableName];
          DataTable projectTemplateAssignmentTable = mergeDataSet.Tables[ProjectTemplateAssignmentEntity._TableName];
          DataTable taskTemplateTable = mergeDataSet.Tables[TaskTemplateEntity._TableName];
          DataTable taskTemplateAssignmentTable = mergeDataSet.Tables[TaskTemplateAssignmentEntity._TableName];
          DataRow projectTemplateRecord = null;
          DataRow templateScheduleItemSeriesRecord = null;
          // Each assignment inside this condition runs only if the earlier tests passed. If any
          // template table or row is missing from mergeDataSet, every template table is reloaded
          // from the database together, so the set is never partly from the grid and partly from
          // the database.
          if (projectTemplateTable == null || (projectTemplateRecord = projectTemplateTable.Rows.Find(projectTemplateKey)) == null || projectScheduleItemSeriesTable == null || (templateScheduleItemSeriesRecord = projectScheduleItemSeriesTable.Rows.Find(projectTemplateRecord[PracticeSchema.ProjectTemplateEntity.ScheduleItemSeriesKey])) == null || projectTemplateExtensionTable == null || projectTemplateAssignmentTable == null || taskTemplateTable == null || taskTemplateAssignmentTable == null)
          {
            DataSet projectTemplateDataSet = Project.GetProjectTemplateDataSet(this.DataService, projectTemplateKey);
            projectTemplateTable = projectTemplateDataSet.Tables[PracticeSchema.ProjectTemplateEntity._TableName];
            if (projectTemplateTable != null)
            {
              projectTemplateRecord = projectTemplateTable.Rows.Find(projectTemplateKey);
            }

            projectScheduleItemSeriesTable = projectTemplateDataSet.Tables[ScheduleItemSeriesEntity._TableName];
            projectTemplateExtensionTable = projectTemplateDataSet.Tables[ProjectTemplateExtensionEntity._TableName];
            projectTemplateAssignmentTable = projectTemplateDataSet.Tables[ProjectTemplateAssignmentEntity._TableName];
            taskTemplateTable = projectTemplateDataSet.Tables[TaskTemplateEntity._TableName];
            taskTemplateAssignmentTable = projectTemplateDataSet.Tables[TaskTemplateAssignmentEntity._TableName];
            // The series row can only be looked up once the template row is known, because its key
            // comes from the template's ScheduleItemSeriesKey column.
            if (projectTemplateRecord != null)
            {
              templateScheduleItemSeriesRecord = projectScheduleItemSeriesTable.Rows.Find(projectTemplateRecord[PracticeSchema.ProjectTemplateEntity.ScheduleItemSeriesKey]);
            }
          }

          // A missing template or template series row means the template was deleted or changed
          // after the caller chose it. This is reported as an error result, not thrown.
          if (projectTemplateTable == null || projectTemplateRecord == null || templateScheduleItemSeriesRecord == null)
          {
            result = Tuple.Create(GenerationErrorType.Required, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_ProjectNoLongerValidError(this.DataService.LanguageProvider.Language), new[] { "<Project>" }));
          }
          else
          {
            // This is checked apart from the test above so the message can tell a missing child
            // table apart from a missing template.
            if (projectTemplateExtensionTable == null || projectTemplateAssignmentTable == null || taskTemplateTable == null || taskTemplateAssignmentTable == null)
            {
              result = Tuple.Create(GenerationErrorType.Required, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_ProjectTemplateTableNotFoundError(this.DataService.LanguageProvider.Language), new[] { "<Project>" }));
            }
            else
            {
              // A project counts as recurring only when a previous project row exists. The first
              // project of a series always comes from the template.
              bool isRecurring = lastProjectRow != null;
              DataRow engagementRow;
              // When the series says so, the engagement is taken from the previous project.
              // Otherwise it is found from the template's engagement template and this client.
              // Either way it goes through the cache, so repeated runs share one lookup.
              if (isRecurring && projectScheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateEngagementFromProject].Equals(true))
              {
                engagementRow = this.GetEngagementRow(lastProjectRow[ProjectEntity.EngagementKey], cache);
              }
              else
              {
                engagementRow = this.GetEngagementRow(projectTemplateRecord[PracticeSchema.ProjectTemplateEntity.EngagementTemplateKey], clientKey, cache);
              }

              // Only an active engagement can receive a new project. A missing engagement row gets
              // the same message.
              if (engagementRow == null || engagementRow.Field<EngagementStatus>(EngagementEntity.EngagementStatusKey) != EngagementStatus.Active)
              {
                result = Tuple.Create(GenerationErrorType.Required, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_EngagementNotActiveError(this.DataService.LanguageProvider.Language), new[] { "<Project>", "<Client>", "<Engagement>" }));
              }
              else
              {
                DataSet authDataSet = null;
                DataTable authorizeProjectTable = mergeDataSet.Tables[ProjectEntity._TableName];
                DataTable authorizeProjectExtensionTable = mergeDataSet.Tables[ProjectExtensionEntity._TableName];
                DataTable taskTable = mergeDataSet.Tables[TaskEntity._TableName];
                DataTable authorizeScheduleItemAssignmentTable = mergeDataSet.Tables[ScheduleItemAssignmentEntity._TableName];
                DataTable authorizeCustomValueTable = mergeDataSet.Tables[CustomValueEntity._TableName];
                // The task table must exist before it is cloned into the commit dataset below.
                // Otherwise generated tasks would have nowhere to go.
                if (taskTable == null)
                {
                  TaskEntity.Instance.FillSchema(mergeDataSet, false);
                  taskTable = mergeDataSet.Tables[TaskEntity._TableName];
                }

                // With commit, new rows are built in a separate dataset that has the same schemas
                // but no rows, saved there, and merged back only if the save has no errors.
                // Without commit, rows are written straight into mergeDataSet and the caller saves
                // them.
                if (commit)
                {
                  authDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
                  ProjectModel.FillSchema(authDataSet, this.DataService);
                  if (authorizeProjectTable != null)
                  {
                    authDataSet.Merge(authorizeProjectTable.Clone());
                    authorizeProjectTable = authDataSet.Tables[ProjectEntity._TableName];
                  }

                  if (authorizeProjectExtensionTable != null)
                  {
                    authDataSet.Merge(authorizeProjectExtensionTable.Clone());
                    authorizeProjectExtensionTable = authDataSet.Tables[ProjectExtensionEntity._TableName];
                  }

                  if (taskTable != null)
                  {
                    authDataSet.Merge(taskTable.Clone());
                    taskTable = authDataSet.Tables[TaskEntity._TableName];
                  }

                  if (authorizeScheduleItemAssignmentTable != null)
                  {
                    authDataSet.Merge(authorizeScheduleItemAssignmentTable.Clone());
                  }

                  if (authorizeCustomValueTable != null)
                  {
                    authDataSet.Merge(authorizeCustomValueTable.Clone());
                  }

                  // This is read after all the merges so it points at the table inside
                  // authDataSet. Assignments created below then land in the dataset that gets
                  // saved.
                  authorizeScheduleItemAssignmentTable = authDataSet.Tables[ScheduleItemAssignmentEntity._TableName];
                  // Relations are added after all tables are present so child rows in the cloned
                  // tables link to their new parents.
                  EntityTools.AddRelations(DataService, authDataSet);
                }

                // With no project table there is nowhere to put the project row. Callers must
                // include it in mergeDataSet.
                if (authorizeProjectTable == null)
                {
                  throw new InvalidOperationException("Project table must be part of the merged dataset.");
                }

                // The client is checked after the engagement, so an inactive engagement is
                // reported first. This is an early return, unlike the other errors, which fall
                // through to the final return.
                DataRow clientRow = Project.GetRow(cache, true, this.DataService, ClientEntity._TableName, NameValuePair.Build(ClientEntity.ClientKey, clientKey));
                if (clientRow == null || clientRow.Field<ClientStatus>(ClientEntity.ClientStatusKey) != ClientStatus.Active)
                {
                  return Tuple.Create(GenerationErrorType.Required, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_ClientNotActiveError(this.DataService.LanguageProvider.Language), new[] { "<Project>", "<Client>" }));
                }

                // The offset stays 0 unless the client has a fiscal year end month and the series
                // bases generation on it.
                int clientFyeOffset = 0;
                object fiscalYearEndMonth = clientRow[ClientEntity.FiscalYearEndMonth];
                // The caller's series record takes precedence. The template's series is used only
                // for a first or one-off project.
                if (fiscalYearEndMonth is int && (bool)(projectScheduleItemSeriesRecord ?? templateScheduleItemSeriesRecord)[ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd])
                {
                  // Month 12 maps to 0 and other months map to themselves. For example, a June
                  // year end gives 6 and a December year end gives 0, the same as no offset.
                  clientFyeOffset = (int)fiscalYearEndMonth % 12;
                }

                // A first project gets its own new series row copied from the template's series
                // and anchored on today. Generation then runs through the same code as a recurring
                // one.
                if (projectScheduleItemSeriesRecord == null)
                {
                  DataTable projectScheduleItemSeriesTable2 = authorizeProjectTable.DataSet.Tables[ScheduleItemSeriesEntity._TableName];
                  if (projectScheduleItemSeriesTable2 == null)
                  {
                    ScheduleItemSeriesEntity.Instance.FillSchema(authorizeProjectTable.DataSet, false);
                    projectScheduleItemSeriesTable2 = authorizeProjectTable.DataSet.Tables[ScheduleItemSeriesEntity._TableName];
                  }

                  // The key is allocated before the row is added because the key column must be
                  // set before Rows.Add.
                  int projectScheduleItemSeriesKey = this.DataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);
                  projectScheduleItemSeriesRecord = projectScheduleItemSeriesTable2.NewRow();
                  projectScheduleItemSeriesRecord[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = projectScheduleItemSeriesKey;
                  projectScheduleItemSeriesRecord.SetField(ScheduleItemSeriesEntity.RecurrenceMethodKey, RecurrenceMethod.Relative);
                  ScheduleItemSeries.ResetScheduleItemSeriesToTemplate(templateScheduleItemSeriesRecord, DateTime.Today, clientFyeOffset, projectScheduleItemSeriesRecord);
                  projectScheduleItemSeriesTable2.Rows.Add(projectScheduleItemSeriesRecord);
                }

                int scheduleItemSeriesKey = projectScheduleItemSeriesRecord.Field<int>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey);
                ProjectRecurrence recurrence = new ProjectRecurrence
                {
                  ClientFyeOffset = clientFyeOffset,
                  Value = (string)projectScheduleItemSeriesRecord[ScheduleItemSeriesEntity.RecurrenceRule]
                };

                bool requireBusinessDay = recurrence.ResolveMustOccurOnWeekdays((bool)projectScheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays]);
                DateTime? nextDueDate;
                DateTime? nextOriginalDueDate;
                // A one-off project is due today. The ticks are kept and only the kind is marked
                // UTC, so no time zone conversion takes place.
                if (recurrence.RecurrenceType == RecurrenceType.None)
                {
                  nextDueDate = (nextOriginalDueDate = new DateTime(DateTime.Today.Ticks, DateTimeKind.Utc));
                }
                else
                {
                  // A recurring rule on a series whose method is None is refused here, before any
                  // dates are worked out.
                  if (projectScheduleItemSeriesRecord.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey) == RecurrenceMethod.None)
                  {
                    return Tuple.Create(GenerationErrorType.ItemNotRecurring, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_ProjectNotRecurringError(this.DataService.LanguageProvider.Language), new[] { "<Project>" }));
                  }

                  if (currentDueDate != null)
                  {
                    // The search starts the day after the current due date so the current instance
                    // is not returned again.
                    DateTime nextEffectiveDate = currentDueDate.Value.AddDays(1);
                    DateTime lastToCheck;
                    if (maxDate != null)
                    {
                      lastToCheck = maxDate.Value;
                    }
                    else
                    {
                      // With no upper bound the window is one year plus ten days. For example,
                      // starting on the 1st of a month, it ends on the 11th of that month a year
                      // later, which covers one yearly occurrence plus a little slack.
                      lastToCheck = nextEffectiveDate.AddYears(1).AddDays(10);
                    }

                    DateTime? expirationDateUtc = projectScheduleItemSeriesRecord.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc);
                    // An expiration inside the window shortens it, so no instance is produced past
                    // the end of the series.
                    if (expirationDateUtc != null && expirationDateUtc < lastToCheck)
                    {
                      lastToCheck = expirationDateUtc.Value;
                    }

                    recurrence.NextInstanceBetween(nextEffectiveDate, lastToCheck, requireBusinessDay, out nextDueDate, out nextOriginalDueDate);
                    // Nothing found in a window that ended at the expiration means the series is
                    // used up. Any other empty result falls through to the not-supported error
                    // below.
                    if (nextDueDate == null && expirationDateUtc != null && lastToCheck == expirationDateUtc)
                    {
                      return Tuple.Create(GenerationErrorType.GenerationComplete, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_AllOccurrencesGeneratedError(this.DataService.LanguageProvider.Language), new[] { "<Project>" }));
                    }
                  }
                  else
                  {
                    // With no current due date, the first instance on or after today is used.
                    recurrence.FirstInstance(DateTime.Today, requireBusinessDay, out nextDueDate, out nextOriginalDueDate);
                  }
                }

                object engagementKey = engagementRow[EngagementEntity.EngagementKey];
                // Both dates null means the recurrence rule could not produce a date, whether
                // one-off or recurring.
                if (nextDueDate == null && nextOriginalDueDate == null)
                {
                  result = Tuple.Create(GenerationErrorType.ItemRecurrenceNotSupported, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_ItemRecurrenceNotSupportedError(this.DataService.LanguageProvider.Language), new[] { "<Project>" }));
                }
                else
                {
                  // If the series already has a project due on or after the candidate date, this
                  // occurrence was generated before, and nothing is created.
                  if (verifyGreatestInSeries)
                  {
                    DateTime? greatestDate = Project.GetGreatestDate(DataService, Fields.ScheduleItemSeriesKey == scheduleItemSeriesKey);
                    if (greatestDate != null && nextDueDate != null && greatestDate.Value >= nextDueDate)
                    {
                      return ScheduleItem.GetItemRecurrenceExistsError(this.DataService.LanguageProvider.Language, ScheduleItemType.Project);
                    }
                  }

                  // The project row is generated first because its key, description and target
                  // dates feed the extensions and tasks that follow.
                  DataRow projectRow = this.GenerateProject(authorizeProjectTable, clientKey, projectTemplateRecord, projectScheduleItemSeriesRecord, lastProjectRow, clientRow, engagementRow, projectTemplateAssignmentTable, requireBusinessDay, nextDueDate, nextOriginalDueDate, null, clientFyeOffset, cache);
                  int projectKey = (int)projectRow[ProjectEntity.ProjectKey];
                  // Template extensions and task templates are picked by this template key alone.
                  // The extensions are passed in ExtensionNumber order, which
                  // GenerateProjectExtensions relies on.
                  string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey, projectTemplateKey);
                  Project.GenerateProjectExtensions(authorizeProjectExtensionTable, projectTemplateExtensionTable.Select(filter, ProjectTemplateExtensionEntity.ExtensionNumber), projectKey, requireBusinessDay, nextDueDate, nextOriginalDueDate);
                  // Task custom field definitions are merged here because task custom values
                  // copied below need their field rows in the same dataset.
                  if (authDataSet != null)
                  {
                    authDataSet.Merge(this.DataService.GetByKey(CustomFieldEntity._TableName, null, CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey));
                  }

                  // The project's target dates are read back after generation so task target dates
                  // can be clamped to them.
                  DateTime? newProjectTargetStartDate = projectRow.Field<DateTime?>(ProjectEntity.TargetStartDate);
                  DateTime? newProjectTargetCompleteDate = projectRow.Field<DateTime?>(ProjectEntity.TargetCompleteDate);
                  // Tasks are copied from the previous project only for a recurring project whose
                  // series asks for it. Otherwise they come from the task templates.
                  if (isRecurring && projectScheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateTasksFromProject].Equals(true))
                  {
                    this.CopyTasks(taskTable, authorizeScheduleItemAssignmentTable, lastProjectRow[ProjectEntity.ProjectKey] as int?, taskTemplateTable, taskTemplateAssignmentTable, projectKey, projectScheduleItemSeriesRecord, lastProjectRow, projectRow, requireBusinessDay, nextDueDate, nextOriginalDueDate, null, currentDueDate, clientRow, engagementRow, newProjectTargetStartDate, newProjectTargetCompleteDate, clientFyeOffset, cache);
                  }
                  else
                  {
                    Project.GenerateTasks(this.DataService, taskTable, taskTemplateTable.Select(filter), taskTemplateAssignmentTable, projectKey, projectRow, requireBusinessDay, nextDueDate, nextOriginalDueDate, null, clientRow, engagementRow, newProjectTargetStartDate, newProjectTargetCompleteDate, clientFyeOffset, cache);
                  }

                  if (authDataSet != null)
                  {
                    // The save returns a dataset carrying row and column errors, and that returned
                    // dataset replaces the local one.
                    authDataSet = this.DataService.Update(authDataSet);
                    if (authDataSet.HasErrors)
                    {
                      // The first row error is used, then the first column error, then a generic
                      // message, so the result always carries some text.
                      string text = authDataSet.GetFirstRowError();
                      if (text.Length <= 0)
                      {
                        text = authDataSet.GetFirstColumnError();
                      }

                      if (text.Length <= 0)
                      {
                        text = StringFormatter.Format(PracticeSchemaStrings.Project_Generate_UnableToGenerateError(this.DataService.LanguageProvider.Language), new[] { "<Project>" });
                      }

                      result = Tuple.Create(GenerationErrorType.Required, StringFormatter.Format(PracticeSchemaStrings.Project_Generate_GenerationUpdateFailed(this.DataService.LanguageProvider.Language), new[] { text }));
                    }
                    else
                    {
                      DataTable mergeDataSetEngagement = mergeDataSet.Tables[EngagementEntity._TableName];
                      // The engagement's dataset is merged in when the grid does not yet hold that
                      // engagement, so the new project's parent row is present.
                      if (mergeDataSetEngagement != null && mergeDataSetEngagement.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EngagementEntity.EngagementKey, engagementKey)).Length == 0)
                      {
                        mergeDataSet.Merge(engagementRow.Table.DataSet);
                      }

                      // Constraints are off while several related tables merge one at a time. A
                      // child merged before its parent would otherwise fail.
                      mergeDataSet.EnforceConstraints = false;
                      foreach (DataTable mergingTable in authDataSet.Tables)
                      {
                        // Only tables the grid already has are merged, and unknown columns are
                        // ignored, so the grid's schema stays as it was.
                        if (mergeDataSet.Tables.Contains(mergingTable.TableName))
                        {
                          mergeDataSet.Merge(mergingTable, false, MissingSchemaAction.Ignore);
                        }
                      }

                      mergeDataSet.EnforceConstraints = true;
                    }
                  }
                  else if (completeGridData)
                  {
                    // Without commit, the grid's display columns are filled in and budget amounts
                    // recalculated at once, because no save round trip will do it.
                    using (ProjectModel projectModel = new ProjectModel(this.DataService) { DataSourceRow = projectRow })
                    {
                      this.CompleteGridData(projectModel, cache);
                      // The project's own amount is recalculated only when it is not derived from
                      // its tasks. Each task's amount is always recalculated.
                      if (!projectModel.BudgetedBasedOnTasks)
                      {
                        BudgetedAmountCalculation.RecalculateBudgetedAmount(this.DataService, projectModel, mergeDataSet);
                      }

                      foreach (TaskModel model in projectModel.Tasks)
                      {
                        BudgetedAmountCalculation.RecalculateBudgetedAmount(this.DataService, model, mergeDataSet);
                      }

                      projectModel.UpdateCachedData();
                    }
                  }
                }
              }
            }
          }
        }
      }

      // Paths that neither returned early nor set an error count as success with empty text.
      return result ?? Tuple.Create(GenerationErrorType.None, string.Empty);
    }

    /// <summary>
    /// Gets the next date for generation for the supplied schedule item series row and last due date.
    /// </summary>
    /// <param name="scheduleItemSeriesRow">The schedule item series row.</param>
    /// <param name="fiscalYearEndMonth">The fiscal year end month.</param>
    /// <param name="lastDueDate">The last due date that was generated.</param>
    /// <returns>The next date of generation or null if generation should stop.</returns>
    [SuppressMessage("Microsoft.Design", "CA1804:RemoveUnusedLocals", MessageId = "weekdayValue", Justification = "Important for debugging and readability.")]
    public static DateTime? GetNextGenerationDate(DataRow scheduleItemSeriesRow, int? fiscalYearEndMonth, DateTime lastDueDate)
    {
      // Same offset rule as in Generate: month 12 becomes 0.
      int clientFyeOffset = 0;
      if ((bool)scheduleItemSeriesRow[ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd] && fiscalYearEndMonth != null)
      {
        clientFyeOffset = fiscalYearEndMonth.Value % 12;
      }

      ProjectRecurrence recurrence = new ProjectRecurrence
      {
        ClientFyeOffset = clientFyeOffset,
        Value = (string)scheduleItemSeriesRow[ScheduleItemSeriesEntity.RecurrenceRule]
      };

      bool requireBusinessDay = recurrence.ResolveMustOccurOnWeekdays((bool)scheduleItemSeriesRow[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays]);
      RecurrenceGenerationMethod generationOffsetMethod = scheduleItemSeriesRow.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey);
      int months = (int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.GenerationMonth];
      int days = (int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.GenerationDay];
      // Only the RelativeBack method yields a generation date. Every other method returns null,
      // which means generation should stop.
      if (generationOffsetMethod == RecurrenceGenerationMethod.RelativeBack)
      {
        DateTime? expirationDateUtc = scheduleItemSeriesRow.Field<DateTime?>(ScheduleItemSeriesEntity.ExpirationDateUtc);
        if (expirationDateUtc == null)
        {
          // With no expiration the search window is one year plus ten days after the last due
          // date.
          expirationDateUtc = lastDueDate.AddYears(1).AddDays(10);
        }

        DateTime? nextDueDate;
        DateTime? nextOriginalDueDate;
        // The window starts at lastDueDate itself, not the day after, unlike Generate; callers
        // pass the day after the last target date.
        recurrence.NextInstanceBetween(lastDueDate, expirationDateUtc.Value, requireBusinessDay, out nextDueDate, out nextOriginalDueDate);
        if (nextDueDate != null)
        {
          // The generation date is the next due date moved back by the series' month and day
          // offsets. For example, a due date on the 15th with 1 month and 5 days gives the 10th of
          // the previous month.
          return nextDueDate.Value.AddMonths(0 - months).AddDays(0 - days);
        }
      }

      return null;
    }

    /// <summary>
    /// Generates templates for client and engagements from client and schedule item series rows and project schedule item series and engagement rows.
    /// </summary>
    /// <param name="cacheDataSet">The data set currently being used as a cache for client and engagement data.</param>
    /// <param name="dataSet">The data set containing the client and engagement rows that are to be cached.</param>
    public static void PopulateCacheWithClientsAndEngagements(DataSet cacheDataSet, DataSet dataSet)
    {
      // Clients and engagements from the working dataset are merged into the cache. Later lookups
      // then see unsaved rows before going to the database.
      DataTable sourceClientTable = dataSet.Tables[ClientEntity._TableName];
      if (sourceClientTable != null)
      {
        cacheDataSet.Merge(sourceClientTable);
      }

      sourceClientTable = dataSet.Tables[EngagementEntity._TableName];
      if (sourceClientTable != null)
      {
        cacheDataSet.Merge(sourceClientTable);
      }
    }

    /// <summary>
    /// Closes projects for the supplied engagement key.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="dataSet">A data set with the engagement rows to close.</param>
    /// <param name="engagementKey">The engagement key.</param>
    /// <param name="closeValue">The close value.</param>
    /// <param name="completeDate">The date that the projects were closed in UTC format or null if not included in the close value.</param>
    /// <returns>True if projects were changed or false if there projects did not need closing.</returns>
    public static bool CloseProjects(ICommonDataService dataService, DataSet dataSet, object engagementKey, Enumerations.TrackingDescription closeValue, DateTime? completeDate) 
    {
      bool changed = false;
      DataTable projectTable = dataSet.Tables[ProjectEntity._TableName];
      if (projectTable != null)
      {
        string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectEntity.EngagementKey, engagementKey);
        foreach (DataRow dataSourceRow in projectTable.Select(filter))
        {
          // Projects with no tracking status, and those already complete or canceled, are left
          // alone and do not count as changed.
          using (ProjectModel projectModel = new ProjectModel(dataService) { DataSourceRow = dataSourceRow })
          {
            int? trackingDescriptionKey = projectModel.TrackingDescriptionKey;
            if (trackingDescriptionKey != null && !trackingDescriptionKey.Value.Equals((int) Enumerations.TrackingDescription.Completed) &&
                !trackingDescriptionKey.Value.Equals((int) Enumerations.TrackingDescription.Cancelled))
            {
              // For a completion with a date, only the actual complete date is set here. Any other
              // close value sets the tracking status directly.
              if (closeValue == Enumerations.TrackingDescription.Completed && completeDate != null)
              {
                projectModel.ActualCompleteDate = completeDate;
              }
              else
              {
                projectModel.TrackingDescriptionKey = (int) closeValue;
              }

              changed = true;
            }
          }
        }
      }

      return changed;
    }

    /// <summary>
    /// Gets the new target date given the specific type of date transaction if changing to or from a key date.
    /// </summary>
    /// <param name="method">The method to determine the date from.</param>
    /// <param name="nextDueDate">The next due date or null if not applicable.</param>
    /// <param name="receivedDate">The received date or null if not applicable.</param>
    /// <param name="months">The number of months to add.</param>
    /// <param name="days">The number of days to add.</param>
    /// <param name="mustOccurOnWeekdays">True if the results must occur on weekdays, false otherwise.</param>
    /// <param name="minStartDate">The minimum date to allow the generated date to occur on unless it is null, than no minimum is used.</param>
    /// <param name="maxEndDate">The maximum date to allow the generated date to occur on unless it is null, than no maximum is used.</param>
    /// <returns>The target date in UTC format or null if not possible.</returns>
    public static DateTime? GetTargetDate(TargetDateMethod method, DateTime? nextDueDate, DateTime? receivedDate, int months, int days, bool mustOccurOnWeekdays, DateTime? minStartDate = null, DateTime? maxEndDate = null)
    {
      DateTime? dateTime;
      // DueDate counts back from the due date by negating the offsets. Any other method counts
      // forward from the received date.
      if (method == TargetDateMethod.DueDate)
      {
        dateTime = nextDueDate;
        months = 0 - months;
        days = 0 - days;
      }
      else
      {
        dateTime = receivedDate;
      }

      // Without the base date there is no target date, and the range limits are not applied.
      if (dateTime != null)
      {
        DateTime? resultDateTime = dateTime.Value;
        // Months are added before days. For a due date on the 31st with 1 month and 1 day back,
        // this gives the last day of the previous month minus one day, not the 29th or 30th.
        resultDateTime = resultDateTime.Value.AddMonths(months);
        resultDateTime = resultDateTime.Value.AddDays(days);
        if (mustOccurOnWeekdays)
        {
          // The weekday shift only moves forward, and it happens before range clamping. A clamped
          // result can therefore fall on a weekend.
          resultDateTime = ProjectRecurrence.GetNextWeekday(resultDateTime.Value);
        }

        // The kind is only re-labelled UTC, with no conversion.
        resultDateTime = AdjustDatesToRange(new DateTime(resultDateTime.Value.Ticks, DateTimeKind.Utc), minStartDate, maxEndDate);
        return resultDateTime;
      }

      return null;
    }

    /// <summary>
    /// Copies the project for the specified project model, using the specified template and source values to fill in new values.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="projectModel">The project model to copy values to.</param>
    /// <param name="clientKeyValue">The client key.</param>
    /// <param name="templateRecord">The template record.</param>
    /// <param name="scheduleItemSeriesRecord">The schedule item series record.</param>
    /// <param name="lastProjectRow">The last project row.</param>
    /// <param name="clientRow">The client row.</param>
    /// <param name="engagementRow">The engagement row.</param>
    /// <param name="projectTemplateAssignmentTable">The project template assignments.</param>
    /// <param name="mustOccurOnWeekdays">If if the dates must be weekdays.</param>
    /// <param name="nextDueDate">The next due date.</param>
    /// <param name="nextOriginalDueDate">The next original due date.</param>
    /// <param name="receivedDate">The received date.</param>
    /// <param name="clientFyeOffset">The client FYE offset.</param>
    public static void CopyProject(IDataService dataService, ProjectModel projectModel, object clientKeyValue, 
      [NotNull] DataRow templateRecord, [NotNull] DataRow scheduleItemSeriesRecord, DataRow lastProjectRow, 
      DataRow clientRow, DataRow engagementRow, DataTable projectTemplateAssignmentTable, bool mustOccurOnWeekdays, 
      DateTime? nextDueDate, DateTime? nextOriginalDueDate, DateTime? receivedDate, int clientFyeOffset) 
    {
      // This public overload uses a new, empty cache, so every lookup in this call goes to the
      // database.
      Project.CopyProject(dataService, projectModel, clientKeyValue, templateRecord, scheduleItemSeriesRecord, lastProjectRow, clientRow, engagementRow, projectTemplateAssignmentTable, mustOccurOnWeekdays, nextDueDate, nextOriginalDueDate, receivedDate, clientFyeOffset, new DataSet { Locale = CultureInfo.InvariantCulture });
    }

    /// <summary>
    /// Copies the project for the specified project model, using the specified template and source values to fill in new values.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="projectModel">The project model to copy values to.</param>
    /// <param name="clientKeyValue">The client key.</param>
    /// <param name="templateRecord">The template record.</param>
    /// <param name="scheduleItemSeriesRecord">The schedule item series record.</param>
    /// <param name="lastProjectRow">The last project row.</param>
    /// <param name="clientRow">The client row.</param>
    /// <param name="engagementRow">The engagement row.</param>
    /// <param name="projectTemplateAssignmentTable">The project template assignments.</param>
    /// <param name="mustOccurOnWeekdays">If if the dates must be weekdays.</param>
    /// <param name="nextDueDate">The next due date.</param>
    /// <param name="nextOriginalDueDate">The next original due date.</param>
    /// <param name="receivedDate">The received date.</param>
    /// <param name="clientFyeOffset">The client FYE offset.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    private static void CopyProject(IDataService dataService, ProjectModel projectModel, object clientKeyValue,
      [NotNull] DataRow templateRecord, [NotNull] DataRow scheduleItemSeriesRecord, DataRow lastProjectRow, 
      DataRow clientRow, DataRow engagementRow, DataTable projectTemplateAssignmentTable, bool mustOccurOnWeekdays, 
      DateTime? nextDueDate, DateTime? nextOriginalDueDate, DateTime? receivedDate, int clientFyeOffset, DataSet cache)
    {
      // A client key that is not an int becomes null.
      int? engagementClientKey = clientKeyValue as int?;
      projectModel.EngagementClientKey = engagementClientKey;
      projectModel.ProjectTemplateKey = templateRecord[PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey] as int?;
      if (engagementRow != null)
      {
        projectModel.EngagementKey = engagementRow[EngagementEntity.EngagementKey] as int?;
        projectModel.EngagementTemplateEngagementTemplateId = (string)engagementRow[EngagementEntity.EngagementTemplateEngagementTemplateId];
      }

      // A template without a priority gives Normal priority.
      projectModel.PriorityKey = templateRecord[PracticeSchema.ProjectTemplateEntity.PriorityKey] as int? ?? (int)Priority.Normal;
      projectModel.TrackingDescriptionKey = templateRecord[PracticeSchema.ProjectTemplateEntity.TrackingDescriptionKey] as int?;
      // The order matters. ProjectTemplateKey is set above because CopyProjectCustomValues throws
      // without it. CopyGroupingsFromProject sets ResponsibleStaffKey, which
      // CopyAssignedFromProject then uses to pick the department.
      CopyProjectDescription(scheduleItemSeriesRecord, templateRecord, projectModel, lastProjectRow);
      CopyBudgetedValues(scheduleItemSeriesRecord, templateRecord, projectModel, lastProjectRow);
      CopyProjectCustomValues(dataService, projectModel, scheduleItemSeriesRecord, lastProjectRow);
      CopyProjectLinks(dataService, scheduleItemSeriesRecord, templateRecord, projectModel, lastProjectRow);
      CopyGroupingsFromProject(scheduleItemSeriesRecord, templateRecord, projectModel, lastProjectRow, clientRow, engagementRow);
      CopyAssignedFromProject(projectModel, scheduleItemSeriesRecord, templateRecord, engagementRow, lastProjectRow, 
        clientRow, projectTemplateAssignmentTable, dataService, cache);
      // The following steps copy from the previous project, so they run only for a recurring
      // project.
      if (lastProjectRow != null)
      {
        int scheduleItemKey = lastProjectRow.Field<int>(ProjectEntity.ScheduleItemKey);
        // Calendar entries are shifted by the gap between the two original due dates. The map
        // sends the previous project's schedule item key to the new one.
        if (scheduleItemSeriesRecord.Field<bool>(ScheduleItemSeriesEntity.GenerateCalendarEntriesFromProject))
        {
          CopyScheduleEntries(dataService, lastProjectRow.Table.DataSet, projectModel.DataSourceRow.Table.DataSet, 
            new Dictionary<int, int> { { scheduleItemKey, projectModel.ScheduleItemKey } }, 
            lastProjectRow.Field<DateTime?>(ProjectEntity.OriginalDueDate), nextOriginalDueDate);
        }

        // The principal client id is copied only when both tables carry that column, because it is
        // not part of every project schema.
        if (lastProjectRow.Table.Columns.Contains(Project.PrincipalClientIdColumnName) && projectModel.DataSourceRow.Table.Columns.Contains(Project.PrincipalClientIdColumnName))
        {
          projectModel.DataSourceRow[Project.PrincipalClientIdColumnName] = lastProjectRow[Project.PrincipalClientIdColumnName];
        }

        // Notes are carried over from the previous project's Comments column.
        if (scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateNotesFromProject].Equals(true))
        {
          projectModel.ScheduleItemNote = (string)lastProjectRow[ProjectEntity.Comments];
        }
      }

      // Project target dates are not clamped to any range. Only task target dates are clamped, and
      // they are clamped to these.
      projectModel.TargetStartDateUtc = Project.GetTargetDate((TargetDateMethod)((int)scheduleItemSeriesRecord[ScheduleItemSeriesEntity.StartTargetDateMethodKey]), 
        nextDueDate, receivedDate, (int)scheduleItemSeriesRecord[ScheduleItemSeriesEntity.TargetStartMonth], 
        (int)scheduleItemSeriesRecord[ScheduleItemSeriesEntity.TargetStartDay], mustOccurOnWeekdays);
      projectModel.TargetCompleteDateUtc = Project.GetTargetDate((TargetDateMethod)((int)scheduleItemSeriesRecord[ScheduleItemSeriesEntity.CompleteTargetDateMethodKey]), 
        nextDueDate, receivedDate, (int)scheduleItemSeriesRecord[ScheduleItemSeriesEntity.TargetCompleteMonth], 
        (int)scheduleItemSeriesRecord[ScheduleItemSeriesEntity.TargetCompleteDay], mustOccurOnWeekdays);
      projectModel.CurrentDueDate = nextDueDate;
      projectModel.OriginalDueDate = nextOriginalDueDate;
      // The solution type text from the template is translated for this due date and fiscal
      // offset. The event columns below depend on the translated name.
      string solutionTypeName = ExternalProcesses.TranslateFromTemplate(
        (string)templateRecord[PracticeSchema.ProjectTemplateEntity.SolutionTypeName], nextOriginalDueDate, clientFyeOffset);
      projectModel.SolutionTypeName = solutionTypeName;
      projectModel.Target = (string)templateRecord[PracticeSchema.ProjectTemplateEntity.Target];
      // Events are kept only when the translated solution type supports them. Otherwise they are
      // stored as empty strings, never null.
      projectModel.CompletionEvent = ExternalProcesses.SupportsUserDefinedEvents(solutionTypeName) ? (string)templateRecord[PracticeSchema.ProjectTemplateEntity.CompletionEvent] : string.Empty;
      projectModel.ExtensionEvent = ExternalProcesses.SupportExtendingProjects(solutionTypeName) ? (string)templateRecord[PracticeSchema.ProjectTemplateEntity.ExtensionEvent] : string.Empty;
    }

    private static void CopyAssignedFromProject(ProjectModel projectModel, [NotNull] DataRow scheduleItemSeriesRecord, DataRow templateRecord, DataRow engagementRow, DataRow lastProjectRow, DataRow clientRow, DataTable projectTemplateAssignmentTable, IDataService dataService, DataSet cache)
    {
      // Staff assignment settings are copied from the previous project only for a recurring series
      // that asks for it. Otherwise they come from the template.
      if (lastProjectRow != null && scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateAssignedFromProject].Equals(true))
      {
        DataTable scheduleItemTable = lastProjectRow.Table.DataSet.Tables[ScheduleItemEntity._TableName];
        if (scheduleItemTable != null)
        {
          // The previous project's schedule item rows are merged into the cache, so unsaved values
          // are found before the database is queried.
          cache.Merge(scheduleItemTable);
        }

        NameValuePair[] keys = NameValuePair.Build(ScheduleItemAssignmentEntity.ScheduleItemKey, lastProjectRow[ProjectEntity.ScheduleItemKey]);
        object staffAssignmentMethodKey = Project.FindValue(cache, true, 
          dataService, ScheduleItemEntity._TableName, keys, 
          ScheduleItemEntity.StaffAssignmentMethodKey.ColumnName);
        // The previous project's schedule item must be found. A missing row gives DBNull, and this
        // cast requires an int.
        projectModel.StaffAssignmentMethod = (StaffAssignmentMethod)(int)staffAssignmentMethodKey;
        projectModel.StaffQualificationsFilterKey = Project.FindValue(cache, true, 
          dataService, ScheduleItemEntity._TableName, keys, 
          ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName) as int?;
        // Individual staff assignments are copied only for the assigned-staff method. Other
        // methods carry no assignment rows.
        if (projectModel.IsAssignedStaffMethod)
        {
          DataTable projectScheduleItemAssignmentTable = projectModel.DataSourceRow.Table.DataSet.Tables[ScheduleItemAssignmentEntity._TableName];
          Project.CopyScheduleItemAssignments(dataService, projectScheduleItemAssignmentTable, lastProjectRow[ProjectEntity.ScheduleItemKey], projectModel.ScheduleItemKey);
        }

        projectModel.AssignedStaffList = lastProjectRow[ProjectEntity.AssignedStaffList] as string;
        projectModel.DepartmentKey = lastProjectRow[ProjectEntity.DepartmentKey] as int?;
        // The department comes from the previous project in this branch, so the template
        // department logic below is skipped.
        return;
      }

      projectModel.StaffAssignmentMethod = (StaffAssignmentMethod)(int)templateRecord[PracticeSchema.ProjectTemplateEntity.StaffAssignmentMethodKey];
      projectModel.StaffQualificationsFilterKey = templateRecord[PracticeSchema.ProjectTemplateEntity.StaffQualificationsFilterKey] as int?;
      if (projectModel.IsAssignedStaffMethod)
      {
        object projectTemplateKeyObject = templateRecord[PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey];
        StaffGroupingType staffGroupingType = (StaffGroupingType)(int)templateRecord[PracticeSchema.ProjectTemplateEntity.AssignedStaffGroupingTypeKey];
        // With no assignment table supplied, an empty one is created in the cache. It is filled
        // from the database only when the grouping uses template assignments, because no other
        // grouping reads it.
        if (projectTemplateAssignmentTable == null)
        {
          ProjectTemplateAssignmentEntity.Instance.FillSchema(cache, false);
          if (staffGroupingType == StaffGroupingType.SpecifiedStaff)
          {
            Project.GetRow(cache, true, dataService, ProjectTemplateAssignmentEntity._TableName, NameValuePair.Build(ProjectTemplateAssignmentEntity.ProjectTemplateKey, projectTemplateKeyObject));
          }

          projectTemplateAssignmentTable = cache.Tables[ProjectTemplateAssignmentEntity._TableName];
        }

        DataTable projectScheduleItemAssignmentTable2 = projectModel.DataSourceRow.Table.DataSet.Tables[ScheduleItemAssignmentEntity._TableName];
        string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectTemplateAssignmentEntity.ProjectTemplateKey, projectTemplateKeyObject);
        // Existing assignments for the new schedule item are deleted first, so a second run does
        // not duplicate them.
        Project.GenerateProjectAssignments(dataService, projectScheduleItemAssignmentTable2, projectTemplateAssignmentTable.Select(filter), projectModel.ScheduleItemKey, staffGroupingType, clientRow, engagementRow);
      }

      // The department is worked out after the responsible staff, which the Responsible_Staff
      // grouping depends on.
      DepartmentGroupingType departmentGroupingType = (DepartmentGroupingType)(int)templateRecord[PracticeSchema.ProjectTemplateEntity.DepartmentGroupingTypeKey];
      projectModel.DepartmentKey = Project.GetDepartmentKey(cache, dataService, departmentGroupingType, projectModel.ResponsibleStaffKey, projectModel.ProjectTemplateKey, templateRecord[PracticeSchema.ProjectTemplateEntity.DepartmentKey]) as int?;
    }

    private static void CopyGroupingsFromProject([NotNull] DataRow scheduleItemSeriesRecord, 
      [NotNull] DataRow templateRecord, [NotNull] ProjectModel projectModel, DataRow lastProjectRow, 
      DataRow clientRow, DataRow engagementRow)
    {
      // Responsible staff is copied from the previous project, including its display id and
      // description, when the series asks for it. Otherwise the template's grouping decides.
      if (lastProjectRow != null && scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateGroupingsFromProject].Equals(true))
      {
        projectModel.ResponsibleStaffKey = lastProjectRow[ProjectEntity.ResponsibleStaffKey] as int?;
        projectModel.ResponsibleStaffStaffId = lastProjectRow[ProjectEntity.ResponsibleStaffStaffId] as string ?? string.Empty;
        projectModel.ResponsibleStaffDescription = lastProjectRow[ProjectEntity.ResponsibleStaffDescription] as string ?? string.Empty;
        return;
      }

      StaffGroupingType staffGroupingType = (StaffGroupingType)(int)templateRecord[PracticeSchema.ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey];
      projectModel.ResponsibleStaffKey = Project.GetStaffKey(staffGroupingType, clientRow, engagementRow, templateRecord[PracticeSchema.ProjectTemplateEntity.ResponsibleStaffKey]) as int?;
    }

    private static void CopyBudgetedValues([NotNull] DataRow scheduleItemSeriesRecord, [NotNull] DataRow templateRecord, [NotNull] ProjectModel projectModel, DataRow lastProjectRow) 
    {
      // The first project of a series always uses template budgets, whatever the series setting
      // is.
      BudgetGeneration budgetGeneration = lastProjectRow != null
          ? (BudgetGeneration)(int) scheduleItemSeriesRecord[ScheduleItemSeriesEntity.BudgetGenerationKey]
          : BudgetGeneration.Template;
      decimal budgetedHours;
      decimal budgetedAmount;
      bool budgetedAmountIsCalculated;
      if (lastProjectRow != null && budgetGeneration != BudgetGeneration.Template)
      {
        projectModel.BudgetedBasedOnTasks = (bool) lastProjectRow[ProjectEntity.BudgetedBasedOnTasks];
        // The factors scale the previous values. For example, 12.345 posted hours times 1.1 gives
        // 13.5795, rounded to 13.58.
        decimal generateBudgetedHoursFactor = (decimal) scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor];
        decimal generateBudgetedAmountFactor = (decimal) scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor];
        if (budgetGeneration == BudgetGeneration.Actual)
        {
          budgetedHours = (decimal) lastProjectRow[ProjectEntity.PostedActualHours] * generateBudgetedHoursFactor;
          budgetedAmount = (decimal) lastProjectRow[ProjectEntity.PostedActualAmount] * generateBudgetedAmountFactor;
          // An amount taken from posted actuals is a fixed figure, so it is marked as not
          // calculated.
          budgetedAmountIsCalculated = false;
        }
        else
        {
          budgetedHours = (decimal) lastProjectRow[ProjectEntity.BudgetedHours] * generateBudgetedHoursFactor;
          budgetedAmount = (decimal) lastProjectRow[ProjectEntity.BudgetedAmount] * generateBudgetedAmountFactor;
          budgetedAmountIsCalculated = (bool) lastProjectRow[ProjectEntity.BudgetedAmountIsCalculated];
        }

        // Only scaled values are rounded to two places. Template values are stored as they are.
        budgetedHours = TelveTro.Common.MathTools.Round(budgetedHours, 2);
        budgetedAmount = TelveTro.Common.MathTools.Round(budgetedAmount, 2);
      }
      else
      {
        projectModel.BudgetedBasedOnTasks = (bool) templateRecord[PracticeSchema.ProjectTemplateEntity.BudgetedBasedOnTasks];
        budgetedHours = (decimal) templateRecord[PracticeSchema.ProjectTemplateEntity.BudgetedHours];
        budgetedAmount = (decimal) templateRecord[PracticeSchema.ProjectTemplateEntity.BudgetedAmount];
        budgetedAmountIsCalculated = (bool) templateRecord[PracticeSchema.ProjectTemplateEntity.BudgetedAmountIsCalculated];
      }

      projectModel.BudgetedHours = budgetedHours;
      projectModel.BudgetedAmount = budgetedAmount;
      projectModel.BudgetedAmountIsCalculated = budgetedAmountIsCalculated;
    }

    private static void CopyProjectCustomValues([NotNull] IDataService dataService, [NotNull] ProjectModel projectModel, [NotNull] DataRow scheduleItemSeriesRecord, [CanBeNull] DataRow lastProjectRow) 
    {
      DataTable targetProjectCustomValues = projectModel.DataSourceRow.Table.DataSet.Tables[CustomValueEntity._TableName];
      // Custom field definitions for projects are merged first, because CopyCustomValue looks them
      // up in the same dataset.
      targetProjectCustomValues.DataSet.Tables[CustomFieldEntity._TableName].DataSet.Merge(dataService.GetByKey(CustomFieldEntity._TableName, null, CustomFieldEntity.TableInformationKey, TableInfo.Project.TableInformationKey));
      if (lastProjectRow != null && scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateCustomValuesFromProject].Equals(true))
      {
        // Custom values come from the previous project's schedule item when the series asks for
        // it. Otherwise they come from the template.
        Project.CopyCustomValue(dataService, targetProjectCustomValues, (int)lastProjectRow[ProjectEntity.ScheduleItemKey], projectModel.ScheduleItemKey, ProjectEntity._TableName);
        return;
      }

      // The template branch needs the template key, which CopyProject sets before calling this.
      if (projectModel.ProjectTemplateKey == null)
      {
        throw new InvalidOperationException("The project must have a project template key.");
      }

      Project.CopyCustomValue(dataService, targetProjectCustomValues, projectModel.ProjectTemplateKey.Value, projectModel.ScheduleItemKey, PracticeSchema.ProjectTemplateEntity._TableName);
    }

    private static void CopyProjectLinks([NotNull] ICommonDataService dataService, [NotNull] DataRow scheduleItemSeriesRecord, 
      [NotNull] DataRow templateRecord, [NotNull] ScheduleItemGroupModel projectModel, [CanBeNull] DataRow lastProjectRow)
    {
      DataSet destinationDataSet = projectModel.DataSourceRow.Table.DataSet;
      int destinationProjectKey = projectModel.ScheduleItemKey;
      if (lastProjectRow != null && scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateLinksFromProject].Equals(true))
      {
        CopyLinks(dataService, lastProjectRow.Table.DataSet, ScheduleItemEntity._TableName,
                  (int) lastProjectRow[ScheduleItemEntity.ScheduleItemKey], 
                  destinationDataSet, ScheduleItemEntity._TableName, destinationProjectKey);
      }
      else
      {
        // Links already on the new item are deleted before the template links are copied. The
        // previous-project branch does not delete them first.
        LinksControlData.DeleteLinks(dataService, destinationDataSet, ScheduleItemEntity._TableName, destinationProjectKey);
        CopyLinks(dataService, templateRecord.Table.DataSet, PracticeSchema.ProjectTemplateEntity._TableName, 
          (int)templateRecord[PracticeSchema.ProjectTemplateEntity.ProjectTemplateKey], destinationDataSet, 
          ScheduleItemEntity._TableName, destinationProjectKey);
      }
    }

    private static void CopyProjectDescription([NotNull] DataRow scheduleItemSeriesRecord, [NotNull] DataRow templateRecord, [NotNull] ProjectModel projectModel, [CanBeNull] DataRow lastProjectRow)
    {
      // The description, long description and template id are taken as a set from one source, so
      // they always stay consistent with each other.
      if (lastProjectRow != null && scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateDescriptionsFromProject].Equals(true))
      {
        projectModel.Description = (string)lastProjectRow[ProjectEntity.Description];
        projectModel.LongDescription = (string)lastProjectRow[ProjectEntity.LongDescription];
        projectModel.ProjectTemplateProjectTemplateId = (string)lastProjectRow[ProjectEntity.ProjectTemplateProjectTemplateId];
        return;
      }

      projectModel.Description = (string)templateRecord[PracticeSchema.ProjectTemplateEntity.Description];
      projectModel.LongDescription = (string)templateRecord[PracticeSchema.ProjectTemplateEntity.LongDescription];
      projectModel.ProjectTemplateProjectTemplateId = (string)templateRecord[PracticeSchema.ProjectTemplateEntity.ProjectTemplateId];
    }

    /// <summary>
    /// Generates project extensions based on the provided project header data in the supplied project extension table
    /// using the provided template project extension records.
    /// </summary>
    /// <param name="projectExtensionTable">The project extension table.</param>
    /// <param name="templateExtensionRecords">The set of template project extension records.</param>
    /// <param name="projectKey">The project key.</param>
    /// <param name="mustOccurOnWeekdays">True if extension dates must occur on a weekday, false otherwise.</param>
    /// <param name="nextDueDate">The due date that corresponds to the extension with a number of zero.</param>
    /// <param name="nextOriginalDueDate">The original due date that corresponds to the extension with a number of zero.</param>
    public static void GenerateProjectExtensions(DataTable projectExtensionTable, IEnumerable<DataRow> templateExtensionRecords, object projectKey, bool mustOccurOnWeekdays, DateTime? nextDueDate, DateTime? nextOriginalDueDate)
    {
      // Extension row 0 holds the project's own due dates and is always added, even when those
      // dates are null.
      DataRow projectExtensionRow = projectExtensionTable.NewRow();
      projectExtensionRow[ProjectExtensionEntity.ProjectKey] = projectKey;
      projectExtensionRow[ProjectExtensionEntity.ExtensionNumber] = 0;
      projectExtensionRow[ProjectExtensionEntity.DueDate] = (object)nextDueDate ?? DBNull.Value;
      projectExtensionRow[ProjectExtensionEntity.OriginalDueDate] = (object)nextOriginalDueDate ?? DBNull.Value;
      projectExtensionTable.Rows.Add(projectExtensionRow);
      // Further extensions are added only when both due dates are known.
      if (nextDueDate != null && nextOriginalDueDate != null)
      {
        DateTime previousDueDate = nextDueDate.Value;
        foreach (DataRow templateExtensionRow in templateExtensionRecords)
        {
          projectExtensionRow = projectExtensionTable.NewRow();
          projectExtensionRow[ProjectExtensionEntity.ProjectKey] = projectKey;
          projectExtensionRow[ProjectExtensionEntity.ExtensionNumber] = templateExtensionRow[ProjectTemplateExtensionEntity.ExtensionNumber];
          // Each extension is offset from the project's original due date, not from the previous
          // extension.
          DateTime nextOriginalExtensionDueDate = nextOriginalDueDate.Value;
          int extensionDays = (int)templateExtensionRow[ProjectTemplateExtensionEntity.ExtensionDay];
          int extensionMonths = (int)templateExtensionRow[ProjectTemplateExtensionEntity.ExtensionMonth];
          nextOriginalExtensionDueDate = nextOriginalExtensionDueDate.AddMonths(extensionMonths);
          nextOriginalExtensionDueDate = nextOriginalExtensionDueDate.AddDays(extensionDays);
          DateTime nextExtensionDueDate;
          if (mustOccurOnWeekdays)
          {
            nextExtensionDueDate = ProjectRecurrence.GetNextWeekday(nextOriginalExtensionDueDate);
          }
          else
          {
            nextExtensionDueDate = nextOriginalExtensionDueDate;
          }

          // Due dates must strictly increase. For example, if extension 1 falls on the 15th and
          // extension 2 works out to the 14th, extension 2 becomes the 16th. Its original due date
          // stays unshifted.
          if (nextExtensionDueDate <= previousDueDate)
          {
            nextExtensionDueDate = previousDueDate.AddDays(1);
          }

          projectExtensionRow[ProjectExtensionEntity.DueDate] = nextExtensionDueDate;
          projectExtensionRow[ProjectExtensionEntity.OriginalDueDate] = nextOriginalExtensionDueDate;
          previousDueDate = nextExtensionDueDate;
          projectExtensionTable.Rows.Add(projectExtensionRow);
        }
      }
    }

    /// <summary>
    /// Generates project assignments based on the provided values in the supplied project assignment table
    /// using the provided template project assignment records.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="scheduleItemAssignmentTable">The project assignment table.</param>
    /// <param name="projectTemplateAssignments">The set of template project assignment records.</param>
    /// <param name="scheduleItemKey">The schedule item key.</param>
    /// <param name="assignedStaffGroupingType">The grouping method to use to determine assigned staff.</param>
    /// <param name="clientRow">The client row or null if the assigned staff grouping type returns no values.</param>
    /// <param name="engagementRow">The engagement row or null if no engagement is directly associated with the the assigned staff grouping type and there is no applicable parent engagement/template in the case of the templates.</param>
    public static void GenerateProjectAssignments(ICommonDataService dataService, 
      DataTable scheduleItemAssignmentTable, IEnumerable<DataRow> projectTemplateAssignments, 
      object scheduleItemKey, StaffGroupingType assignedStaffGroupingType, DataRow clientRow, 
      DataRow engagementRow) 
    {
      // Existing assignments for this item are deleted first, so running again replaces them.
      ScheduleItemAssignmentModel.DeleteAssignments(scheduleItemAssignmentTable, scheduleItemKey);
      // With template grouping, every template assignment is copied with its primary flag. Any
      // other grouping gives at most one primary assignment, taken from the client or engagement.
      if (assignedStaffGroupingType == StaffGroupingType.SpecifiedStaff)
      {
        foreach (DataRow projectTemplateAssignment in projectTemplateAssignments)
        {
          ScheduleItemAssignmentModel.CreateScheduleItemRow(dataService, 
            scheduleItemAssignmentTable, scheduleItemKey, 
            projectTemplateAssignment[ProjectTemplateAssignmentEntity.StaffKey], 
            projectTemplateAssignment[ProjectTemplateAssignmentEntity.IsPrimaryAssignment]);
        }

        return;
      }

      object projectValue = Project.GetStaffKey(assignedStaffGroupingType, clientRow, engagementRow, DBNull.Value);
      // A grouping whose staff column is empty produces no assignment.
      if (projectValue is int)
      {
        ScheduleItemAssignmentModel.CreateScheduleItemRow(dataService, 
          scheduleItemAssignmentTable, scheduleItemKey, projectValue, true);
      }
    }

    /// <summary>
    /// Generates task assignments based on the provided values in the supplied task assignment table
    /// using the provided template task assignment records.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="scheduleItemAssignmentTable">The task assignment table.</param>
    /// <param name="taskTemplateAssignments">The set of template task assignment records.</param>
    /// <param name="scheduleItemKey">The schedule item key.</param>
    /// <param name="assignedStaffGroupingType">The grouping method to use to determine assigned staff.</param>
    /// <param name="clientRow">The client row or null if the assigned staff grouping type returns no values.</param>
    /// <param name="engagementRow">The engagement row or null if no engagement is directly associated with the the assigned staff grouping type and there is no applicable parent engagement/template in the case of the templates.</param>
    public static void GenerateTaskAssignments(ICommonDataService dataService, 
      DataTable scheduleItemAssignmentTable, IEnumerable<DataRow> taskTemplateAssignments,
      object scheduleItemKey, StaffGroupingType assignedStaffGroupingType, DataRow clientRow, 
      DataRow engagementRow)
    {
      // Same rules as GenerateProjectAssignments, applied to task template assignments.
      ScheduleItemAssignmentModel.DeleteAssignments(scheduleItemAssignmentTable, scheduleItemKey);
      if (assignedStaffGroupingType == StaffGroupingType.SpecifiedStaff)
      {
        foreach (DataRow taskTemplateAssignment in taskTemplateAssignments)
        {
          ScheduleItemAssignmentModel.CreateScheduleItemRow(dataService, scheduleItemAssignmentTable, scheduleItemKey, taskTemplateAssignment[TaskTemplateAssignmentEntity.StaffKey], taskTemplateAssignment[TaskTemplateAssignmentEntity.IsPrimaryAssignment]);
        }

        return;
      }

      object taskValue = Project.GetStaffKey(assignedStaffGroupingType, clientRow, engagementRow, DBNull.Value);
      if (taskValue is int)
      {
        ScheduleItemAssignmentModel.CreateScheduleItemRow(dataService, scheduleItemAssignmentTable, scheduleItemKey, taskValue, true);
      }
    }

    /// <summary>
    /// Generates tasks based on the provided inputs in the suppliied project task table
    /// using the provided task template records and project template task assignments.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="taskTable">The task table.</param>
    /// <param name="taskTemplateRecords">The set of template task records.</param>
    /// <param name="taskTemplateAssignmentTable">The task template assignment table.</param>
    /// <param name="projectKey">The project key.</param>
    /// <param name="projectRow">The project row.</param>
    /// <param name="mustOccurOnWeekdays">True if target dates must occur on weekdays, false otherwise.</param>
    /// <param name="nextDueDate">The due date that corresponds to the project being generated.</param>
    /// <param name="nextOriginalDueDate">The original due date that corresponds to the project being generated.</param>
    /// <param name="receivedDate">The received date that corresponds to the project being generated.</param>
    /// <param name="clientRow">The client row or null if no client is associated with the project.</param>
    /// <param name="engagementRow">The engagement row or null if no engagement is associated with the project.</param>
    public static void GenerateTasks(IDataService dataService, DataTable taskTable,
      IEnumerable<DataRow> taskTemplateRecords, DataTable taskTemplateAssignmentTable, int projectKey,
      DataRow projectRow, bool mustOccurOnWeekdays, DateTime? nextDueDate, DateTime? nextOriginalDueDate,
      DateTime? receivedDate, DataRow clientRow, DataRow engagementRow, 
      int clientFyeOffset) 
    {
      // This public overload has no project target range, so task target dates are not clamped,
      // and it uses a new, empty cache.
      Project.GenerateTasks(dataService, taskTable, taskTemplateRecords, taskTemplateAssignmentTable, 
        projectKey, projectRow, mustOccurOnWeekdays, nextDueDate, nextOriginalDueDate, receivedDate, 
        clientRow, engagementRow, null, null, clientFyeOffset, new DataSet { Locale = CultureInfo.InvariantCulture });
    }

    /// <summary>
    /// Generates tasks based on the provided inputs in the suppliied project task table
    /// using the provided task template records and project template task assignments.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="taskTable">The task table.</param>
    /// <param name="taskTemplateRecords">The set of template task records.</param>
    /// <param name="taskTemplateAssignmentTable">The task template assignment table.</param>
    /// <param name="projectKey">The project key.</param>
    /// <param name="projectRow">The project row.</param>
    /// <param name="mustOccurOnWeekdays">True if target dates must occur on weekdays, false otherwise.</param>
    /// <param name="nextDueDate">The due date that corresponds to the project being generated.</param>
    /// <param name="nextOriginalDueDate">The original due date that corresponds to the project being generated.</param>
    /// <param name="receivedDate">The received date that corresponds to the project being generated.</param>
    /// <param name="clientRow">The client row or null if no client is associated with the project.</param>
    /// <param name="engagementRow">The engagement row or null if no engagement is associated with the project.</param>
    /// <param name="projectTargetStartDate">The target start date of the project's schedule item or null if not known.</param>
    /// <param name="projectTargetCompleteDate">The target complete date of the project's schedule item or null if not known.</param>
    /// <param name="clientFyeOffset">The client FYE month offset or zero if no month offset should be used.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    private static void GenerateTasks(IDataService dataService, DataTable taskTable,
      IEnumerable<DataRow> taskTemplateRecords, DataTable taskTemplateAssignmentTable, int projectKey,
      DataRow projectRow, bool mustOccurOnWeekdays, DateTime? nextDueDate, DateTime? nextOriginalDueDate, 
      DateTime? receivedDate, DataRow clientRow, DataRow engagementRow, DateTime? projectTargetStartDate,
      DateTime? projectTargetCompleteDate, int clientFyeOffset, DataSet cache) 
    {
      // clientRow must not be null. It is read for the client class, key and description.
      object clientClass = clientRow[ClientEntity.ClientClassKey];
      DataTable scheduleItemTable = taskTable.DataSet.Tables[ScheduleItemEntity._TableName];
      DataTable scheduleItemAssignmentTable = taskTable.DataSet.Tables[ScheduleItemAssignmentEntity._TableName];
      foreach (DataRow taskTemplateRow in taskTemplateRecords)
      {
        // Each task gets its own schedule item, created as an all-day task item, and the task row
        // points at it.
        DataRow scheduleItemRow = scheduleItemTable.NewRow();
        int scheduleItemKey = dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
        scheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
        scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = (int) ScheduleItemType.Task;
        scheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
        scheduleItemTable.Rows.Add(scheduleItemRow);
        DataRow taskRow = taskTable.NewRow();
        taskRow[TaskEntity.ScheduleItemKey] = scheduleItemKey;
        taskRow[TaskEntity.ProjectKey] = projectKey;
        taskTable.Rows.Add(taskRow);
        // The model wraps the row just added. Setting its properties writes into that row.
        using (TaskModel taskModel = new TaskModel(dataService) { DataSourceRow = taskRow, EngagementClientKey = clientRow[ClientEntity.ClientKey] as int? })
        {
          if (engagementRow != null)
          {
            taskModel.EngagementKey = engagementRow[EngagementEntity.EngagementKey] as int?;
          }

          taskModel.CompletionOrder = (int) taskTemplateRow["completion_order"];
          // The template's activity is dropped when its client class does not match this client's.
          taskModel.ActivityKey = GetActivityKey(cache, dataService, taskTemplateRow["activity_KEY"], clientClass) as int?;
          GenerateAssignmentSelections(dataService, taskTemplateAssignmentTable, clientRow, engagementRow, 
            taskTemplateRow, scheduleItemAssignmentTable, scheduleItemKey, taskModel);
          taskModel.Description = (string)taskTemplateRow["description"];
          taskModel.TrackingDescriptionKey = taskTemplateRow["tracking_description_KEY"] as int?;
          taskModel.BudgetedHours = (decimal)taskTemplateRow["budgeted_hours"];
          taskModel.BudgetedAmount = (decimal)taskTemplateRow["budgeted_amount"];
          taskModel.BudgetedAmountIsCalculated = (bool)taskTemplateRow["budgeted_amount_is_calculated"];
          // Task target dates are clamped to the project's target start and complete dates when
          // those are known.
          taskModel.TargetStartDateUtc = GetTargetDate(
            (TargetDateMethod)(int)taskTemplateRow["start__target_date_method_KEY"], 
            nextDueDate, receivedDate, (int)taskTemplateRow["target_start_month"], 
            (int)taskTemplateRow["target_start_day"], mustOccurOnWeekdays, projectTargetStartDate, 
            projectTargetCompleteDate);
          taskModel.TargetCompleteDateUtc = GetTargetDate(
            (TargetDateMethod)(int)taskTemplateRow["complete__target_date_method_KEY"], 
            nextDueDate, receivedDate, (int)taskTemplateRow["target_complete_month"], 
            (int)taskTemplateRow["target_complete_day"], mustOccurOnWeekdays, projectTargetStartDate, 
            projectTargetCompleteDate);
          taskModel.SolutionTypeName = ExternalProcesses.TranslateFromTemplate(
            (string)taskTemplateRow["solution_type_name"], nextOriginalDueDate, clientFyeOffset);
          taskModel.Target = (string)taskTemplateRow["target"];
          taskModel.CompletionEvent = ExternalProcesses.SupportsUserDefinedEvents(taskModel.SolutionTypeName)
            ? (string)taskTemplateRow["completion_event"]
            : string.Empty;
          taskModel.ScheduleItemNote = (string)taskTemplateRow["comments"];
          taskModel.TaskTemplateKey = taskTemplateRow["task_template_KEY"] as int?;
          // A task's due date is the same as the project's due date.
          taskModel.CurrentDueDate = nextDueDate;
          // Task custom field definitions are merged again on every pass, before each task's
          // custom values are copied.
          projectRow.Table.DataSet.Tables[CustomFieldEntity._TableName].DataSet.Merge(dataService.GetByKey(CustomFieldEntity._TableName, null, CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey));
          Project.CopyCustomValue(dataService, taskTable.DataSet.Tables[CustomValueEntity._TableName], (int) taskTemplateRow["task_template_KEY"], scheduleItemKey, TaskTemplateEntity._TableName);
          Project.CopyLinks(dataService, taskTemplateRow.Table.DataSet, TaskTemplateEntity._TableName, 
           (int)taskTemplateRow[TaskTemplateEntity.TaskTemplateKey], 
            taskModel.DataSourceRow.Table.DataSet, ScheduleItemEntity._TableName, taskModel.ScheduleItemKey);
          taskModel.ProjectDescription = projectRow[ProjectEntity.Description] as string;
          taskModel.GalsaVelscription = clientRow[ClientEntity.Description] as string;
        }
      }
    }

    private static void GenerateAssignmentSelections(IDataService dataService,  
      DataTable taskTemplateAssignmentTable, DataRow clientRow, DataRow engagementRow, 
      DataRow taskTemplateRow, DataTable scheduleItemAssignmentTable, int scheduleItemKey,
      TaskModel taskModel)
    {
      taskModel.StaffAssignmentMethod = (StaffAssignmentMethod)(int)taskTemplateRow["staff_assignment_method_KEY"];
      taskModel.StaffQualificationsFilterKey = taskTemplateRow[TaskTemplateEntity.StaffQualificationsFilterKey] as int?;
      // Assignments are built only for the assigned-staff method. Otherwise only the method and
      // filter are set.
      if (taskModel.IsAssignedStaffMethod) 
      {
        StaffGroupingType staffGroupingType = (StaffGroupingType)(int)taskTemplateRow["staff_grouping_type_KEY"];
        string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskTemplateAssignmentEntity.TaskTemplateKey, taskTemplateRow["task_template_KEY"]);
        DataRow[] taskTemplateAssignments = taskTemplateAssignmentTable.Select(filter);
        Project.GenerateTaskAssignments(dataService, scheduleItemAssignmentTable, taskTemplateAssignments, 
          scheduleItemKey, staffGroupingType, clientRow, engagementRow);
      }
    }

    /// <summary>
    /// Gets the row for the specified table, restriction and cache.
    /// </summary>
    /// <param name="cache">The cache.</param>
    /// <param name="addMissingRowToCache">True if the row retrieved from the database should be added to the cache.</param>
    /// <param name="dataService">The data service.</param>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="keys">The keys that are to be used to retrieve the row.</param>
    /// <returns>The row for the keys/table in the cache or database or null if the row is not found.</returns>
    public static DataRow GetRow(DataSet cache, bool addMissingRowToCache, 
      ICommonDataService dataService, string tableName, NameValuePair[] keys)
    {
      DataRow dataRow = null;
      DataTable dataTable;
      // The cache is searched first and the first matching row is taken. Duplicates in the cache
      // are not detected.
      if (cache != null)
      {
        dataTable = cache.Tables[tableName];
        if (dataTable != null)
        {
          string filter = NameValuePair.GetFilter(keys);
          DataRow[] dataRows = dataTable.Select(filter);
          if (dataRows.Length != 0)
          {
            dataRow = dataRows[0];
          }
        }
      }

      if (dataRow == null)
      {
        // On a cache miss the database is queried. The row is kept in the cache for later calls
        // when requested.
        dataTable = dataService.Get(tableName, null, keys).Tables[tableName];
        if (dataTable != null && dataTable.Rows.Count > 0)
        {
          dataRow = dataTable.Rows[0];
          if (addMissingRowToCache && cache != null)
          {
            cache.Merge(dataTable);
          }
        }
      }

      return dataRow;
    }

    /// <summary>
    /// Finds the value from the supplied cache or retrieves the value from the database.
    /// </summary>
    /// <param name="cache">The cache.</param>
    /// <param name="addMissingRowToCache">True if the row retrieved from the database should be added to the cache.</param>
    /// <param name="dataService">The data service.</param>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="keys">The keys that are to be used to retrieve the row.</param>
    /// <param name="valueKeyName">Name of the value key.</param>
    /// <returns>The value from the row in the cache or database or null if the row is not found.</returns>
    public static object FindValue(DataSet cache, bool addMissingRowToCache, ICommonDataService dataService, 
      string tableName, NameValuePair[] keys, string valueKeyName)
    {
      // A missing row gives DBNull, never null. Callers that check for null will treat a missing
      // row as found.
      object value = DBNull.Value;
      DataRow dataRow = GetRow(cache, addMissingRowToCache, dataService, tableName, keys);
      if (dataRow != null)
      {
        value = dataRow[valueKeyName];
      }

      return value;
    }

    /// <summary>
    /// Gets the last date of a generated series given the restrictions provided.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="restrict">A restriction against the project fields.</param>
    /// <returns></returns>
    public static DateTime? GetGreatestDate(IDataService dataService, Expression restrict) 
    {
      DateTime? returnValue = null;
      // Only the latest due date is taken, with ties broken by the highest project number.
      Expression expression = Entities.Project.Join(
        Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey),
        Fields.ScheduleItemKey).Restrict(restrict).Quota(1, Expression.Descending(Fields.CurrentDueDate),
        Expression.Descending(Fields.ProjectNumber)).DropAllBut(Fields.CurrentDueDate);
      DataTable dataTable = dataService.QueryTable(expression);
      if (dataTable != null && dataTable.Rows.Count > 0)
      {
        returnValue = (DateTime?)dataTable.Rows[0][ProjectEntity.CurrentDueDate];
      }

      return returnValue;
    }

    public static FieldReference[] GetProjectFieldsForGeneration() 
    {
      var projectTable = ProjectEntity.Instance.GetEmpty().Tables[0];
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.UpdateStaffKey);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateDescriptionsFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateEngagementFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateGroupingsFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateAssignedFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateNotesFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateTasksFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateCustomValuesFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateLinksFromProject);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.BudgetGenerationKey);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor);
      projectTable.Columns.Remove(ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor);
      return FieldReference.FromDataTable(projectTable);
    }

    /// <summary>
    /// Gets the project template data set for a project template.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="projectTemplateKey">The project template key.</param>
    /// <returns></returns>
    private static DataSet GetProjectTemplateDataSet(IDataService dataService, object projectTemplateKey) 
    {
      DataSet projectTemplateDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      PracticeSchema.ProjectTemplateEntity.Instance.FillSchema(projectTemplateDataSet, 
        "Project_Template_Entity", ProjectTemplateExtensionEntity._TableName, 
        ProjectTemplateAssignmentEntity._TableName, TaskTemplateEntity._TableName);
      TaskTemplateAssignmentEntity.Instance.FillSchema(projectTemplateDataSet, false);
      ScheduleItemSeriesEntity.Instance.FillSchema(projectTemplateDataSet, false);
      EntityTools.AddRelations(dataService, projectTemplateDataSet);
      // The relation between template and series is reversed before the fill. The fill below then
      // brings the series row in with its template.
      projectTemplateDataSet.Relations["FK_Project_Template__Schedule_Item_Series"].ReverseRelation();
      dataService.CreateDataAdapter(projectTemplateDataSet, PracticeSchema.ProjectTemplateEntity._TableName).Fill(projectTemplateDataSet, Fields.ProjectTemplateKey == (int) projectTemplateKey);
      return projectTemplateDataSet;
    }

    /// <summary>
    /// Generates a project for the specified project table using the supplied row data.
    /// </summary>
    /// <param name="projectTable">The project table.</param>
    /// <param name="clientKey">The client key.</param>
    /// <param name="templateRecord">The row from the project template that provides a template for the new project.</param>
    /// <param name="projectScheduleItemSeriesRecord">The project schedule item series record.</param>
    /// <param name="lastProjectRow">The last project row.</param>
    /// <param name="clientRow">The row from the client table that corresponds for the supplied client key.</param>
    /// <param name="engagementRow">The row from the engagement table that corresponds to the supplied engagement key value.</param>
    /// <param name="projectTemplateAssignmentTable">The project template assignment table.</param>
    /// <param name="mustOccurOnWeekdays">True if dates should occur on weekdays, false otherwise.</param>
    /// <param name="nextDueDate">The due date that corresponds to the project being generated.</param>
    /// <param name="nextOriginalDueDate">The original due date that corresponds to the project being generated.</param>
    /// <param name="receivedDate"></param>
    /// <param name="clientFyeOffset">The client FYE month offset or zero if no month offset should be used.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    /// <returns></returns>
    private DataRow GenerateProject(DataTable projectTable, object clientKey, DataRow templateRecord, 
      DataRow projectScheduleItemSeriesRecord, DataRow lastProjectRow,  DataRow clientRow, DataRow engagementRow, 
      DataTable projectTemplateAssignmentTable, bool mustOccurOnWeekdays, DateTime? nextDueDate,
      DateTime? nextOriginalDueDate, DateTime? receivedDate, int clientFyeOffset, DataSet cache) 
    {
      DataTable scheduleItemTable = projectTable.DataSet.Tables[ScheduleItemEntity._TableName];
      DataRow scheduleItemRow = scheduleItemTable.NewRow();
      int scheduleItemKey = this.DataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
      scheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
      scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = (int) ScheduleItemType.Project;
      scheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
      scheduleItemTable.Rows.Add(scheduleItemRow);
      // A copy of the series row is added where the project table's dataset lacks it.
      // AcceptChanges marks that row unchanged so the save does not insert it a second time.
      DataTable projectScheduleItemSeriesTable = projectTable.DataSet.Tables[ScheduleItemSeriesEntity._TableName];
      if (projectScheduleItemSeriesTable != null && projectScheduleItemSeriesTable.Rows.Find(projectScheduleItemSeriesRecord[ScheduleItemSeriesEntity.ScheduleItemSeriesKey]) == null)
      {
        DataRow projectScheduleItemSeriesRow = projectScheduleItemSeriesTable.NewRow();
        Project.CopyRow(projectScheduleItemSeriesRecord, projectScheduleItemSeriesRow);
        projectScheduleItemSeriesTable.Rows.Add(projectScheduleItemSeriesRow);
        projectScheduleItemSeriesRow.AcceptChanges();
      }

      // The new schedule item joins the series through the series key.
      scheduleItemRow[ScheduleItemEntity.ScheduleItemSeriesKey] = projectScheduleItemSeriesRecord[ScheduleItemSeriesEntity.ScheduleItemSeriesKey];
      DataRow projectRow = projectTable.NewRow();
      projectRow[ProjectEntity.ScheduleItemKey] = scheduleItemKey;
      // These columns are set before the row is added so the row meets the table's non-null
      // constraints. CopyProject fills in the real values.
      projectRow[ProjectEntity.BudgetedBasedOnTasks] = false;
      projectRow[ProjectEntity.CompletionEvent] = string.Empty;
      projectRow[ProjectEntity.EngagementClientGalsaVelscription] = clientRow[ClientEntity.Description] as string;
      projectTable.Rows.Add(projectRow);
      using (ProjectModel projectModel = new ProjectModel(DataService) { DataSourceRow = projectTable.FindRow(ProjectEntity.ScheduleItemKey, scheduleItemKey) })
      {
        Project.CopyProject(DataService, projectModel, clientKey, templateRecord, projectScheduleItemSeriesRecord,
            lastProjectRow, clientRow, engagementRow, projectTemplateAssignmentTable, mustOccurOnWeekdays, 
            nextDueDate, nextOriginalDueDate, receivedDate, clientFyeOffset, cache);
      }

      return projectRow;
    }

    /// <summary>
    /// Copies the row.
    /// </summary>
    /// <param name="sourceRow">The source row.</param>
    /// <param name="destinationRow">The destination row.</param>
    private static void CopyRow(DataRow sourceRow, DataRow destinationRow)
    {
      foreach (DataColumn destinationColumn in destinationRow.Table.Columns)
      {
        DataColumn sourceColumn = sourceRow.Table.Columns[destinationColumn.ColumnName];
        // Read-only destination columns and columns the source lacks are skipped, so the two
        // tables may differ in shape.
        if (!destinationColumn.ReadOnly && sourceColumn != null)
        {
          destinationRow[destinationColumn] = sourceRow[sourceColumn];
        }
      }
    }

    /// <summary>
    /// Copies schedule entries from source data set that match the supplied originalDueDate to the destination
    /// dataset.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="sourceDataSet">The source data set to copy schedule entries from.</param>
    /// <param name="destinationDataSet">The destination data set to copy schedule entries to.</param>
    /// <param name="sourceToDestinationKeys">The source to destination schedule item key map.</param>
    /// <param name="originalDueDate">The orignal due date of the source data set item.</param>
    /// <param name="nextOriginalDueDate">The next orignal due date of the destination data set item.</param>
    private static void CopyScheduleEntries(IDataService dataService, DataSet sourceDataSet, DataSet destinationDataSet,
      Dictionary<int, int> sourceToDestinationKeys, DateTime? originalDueDate, DateTime? nextOriginalDueDate)
    {
      // Nothing can be shifted without both original due dates.
      if (originalDueDate == null || nextOriginalDueDate == null || sourceToDestinationKeys.Count == 0)
      {
        return;
      }

      DataTable sourceScheduleEntryTable = sourceDataSet.Tables[ScheduleEntryEntity._TableName];
      DataTable destinationScheduleEntryTable = destinationDataSet.Tables[ScheduleEntryEntity._TableName];
      // When the source dataset has no entries, they are loaded for the mapped items, shaped like
      // the destination table.
      if (sourceScheduleEntryTable == null)
      {
        sourceScheduleEntryTable = dataService.QueryTable(
          Entities.ScheduleEntry.Restrict(Fields.ScheduleItemKey.In(Expression.ToArray(sourceToDestinationKeys.Keys))).DropAllBut(FieldReference.FromDataTable(destinationScheduleEntryTable)));
        ScheduleEntryEntity.Instance.FillSchema(sourceScheduleEntryTable, false);
      }

      foreach (DataRow sourceRow in sourceScheduleEntryTable.Select())
      {
        int destinationScheduleItemKey;
        if (sourceToDestinationKeys.TryGetValue(sourceRow.Field<int>(ScheduleEntryEntity.ScheduleItemKey), out destinationScheduleItemKey))
        {
          DataRow destinationRow = destinationScheduleEntryTable.NewRow();
          DataSetTools.CopyRowValues(sourceRow, destinationRow, null);
          destinationRow[ScheduleEntryEntity.ScheduleEntryKey] = dataService.AllocateUniqueIdentifier(ScheduleEntryEntity.Instance);
          destinationRow[ScheduleEntryEntity.ScheduleItemKey] = destinationScheduleItemKey;
          DateTime startDateTimeUtc = destinationRow.Field<DateTime>(ScheduleEntryEntity.ScheduleEntryStartUtc);
          DateTime startDateUtc = DateTimeTools.TruncateToDate(startDateTimeUtc, startDateTimeUtc.Kind);
          // The date moves by the gap between the original due dates, and the time of day is put
          // back afterwards. For example, with due dates 30 days apart, an entry at 09:00 on the
          // 3rd moves to 09:00 thirty days later.
          DateTime originalDateUtc = startDateUtc + (nextOriginalDueDate.Value - originalDueDate.Value);
          DateTime newStartDateTimeUtc = ScheduleItem.AddTimeBackIn(originalDateUtc, startDateTimeUtc, startDateUtc);
          destinationRow[ScheduleEntryEntity.ScheduleEntryStartUtc] = newStartDateTimeUtc;
          // The end is the new start plus the stored duration in minutes.
          destinationRow[ScheduleEntryEntity.ScheduleEntryEndUtc] = newStartDateTimeUtc.AddMinutes(
            destinationRow.Field<int>(ScheduleEntryEntity.ScheduleEntryDuration));
          destinationScheduleEntryTable.Rows.Add(destinationRow);
        }
      }
    }

    /// <summary>
    /// Copies schedule entries from source data set that match the supplied originalDueDate to the destination
    /// dataset.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="scheduleItemAssignmentTable">The schedule item assignment table to copy values into.</param>
    /// <param name="previousScheduleItemKey">The prvious schedule item key.</param>
    /// <param name="scheduleItemKey">The schedule item key.</param>
    private static void CopyScheduleItemAssignments(IDataService dataService, DataTable scheduleItemAssignmentTable, 
      object previousScheduleItemKey, object scheduleItemKey)
    {
      // The database rows merged with in-memory edits are the source, so unsaved assignments are
      // copied too.
      foreach (DataRow sourceRow in Project.GetScheduleItemAssignments(dataService, scheduleItemAssignmentTable, previousScheduleItemKey))
      {
        ScheduleItemAssignmentModel.CreateScheduleItemRow(dataService, scheduleItemAssignmentTable, scheduleItemKey, sourceRow[ScheduleItemAssignmentEntity.StaffKey], sourceRow[ScheduleItemAssignmentEntity.IsPrimaryAssignment]);
      }
    }

    /// <summary>
    /// Copies the tasks.
    /// </summary>
    /// <param name="taskTable">The task table.</param>
    /// <param name="scheduleItemAssignmentTable">The schedule item assignment table.</param>
    /// <param name="previousProjectKey">The previous project key.</param>
    /// <param name="taskTemplateTable">The task template table.</param>
    /// <param name="taskTemplateAssignmentTable">The task template assignment table.</param>
    /// <param name="projectKey">The project key.</param>
    /// <param name="scheduleItemSeriesRecord">The schedule item series record.</param>
    /// <param name="lastProjectRow">The last project row.</param>
    /// <param name="newProjectRow">The new project row.</param>
    /// <param name="mustOccurOnWeekdays">if set to <c>true</c> [must occur on weekdays].</param>
    /// <param name="nextDueDate">The next due date.</param>
    /// <param name="nextOriginalDueDate">The next original due date.</param>
    /// <param name="receivedDate">The received date.</param>
    /// <param name="currentDueDate">The current due date.</param>
    /// <param name="clientRow">The client row.</param>
    /// <param name="engagementRow">The engagement row.</param>
    /// <param name="newProjectTargetStartDate">The new project target start date.</param>
    /// <param name="newProjectTargetCompleteDate">The new project target complete date.</param>
    /// <param name="clientFyeOffset">The client FYE offset.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    private void CopyTasks(DataTable taskTable, DataTable scheduleItemAssignmentTable, int? previousProjectKey,
      DataTable taskTemplateTable, DataTable taskTemplateAssignmentTable, int? projectKey,
      [NotNull] DataRow scheduleItemSeriesRecord, [NotNull] DataRow lastProjectRow, DataRow newProjectRow,
      bool mustOccurOnWeekdays, DateTime? nextDueDate, DateTime? nextOriginalDueDate,
      DateTime? receivedDate, DateTime? currentDueDate, DataRow clientRow, DataRow engagementRow,
      DateTime? newProjectTargetStartDate, DateTime? newProjectTargetCompleteDate, int clientFyeOffset,
      DataSet cache) 
    {
      IEnumerable<DataRow> projectTasks = this.GetProjectTasks(previousProjectKey);
      // This maps each old task's schedule item to its new one, for copying calendar entries after
      // the loop.
      Dictionary<int, int> sourceToDestinationKeys = new Dictionary<int, int>();
      DataTable scheduleItemTable = taskTable.DataSet.Tables[ScheduleItemEntity._TableName];
      foreach (DataRow sourceProjectTask in projectTasks)
      {
        int newScheduleItemKey = this.DataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
        sourceToDestinationKeys.Add(sourceProjectTask.Field<int>(TaskEntity.ScheduleItemKey), newScheduleItemKey);
        DataRow newScheduleItemRow = scheduleItemTable.NewRow();
        newScheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = newScheduleItemKey;
        newScheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = (int) ScheduleItemType.Task;
        newScheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
        scheduleItemTable.Rows.Add(newScheduleItemRow);
        DataRow sourceTaskTemplate = null;
        // A source task's template is looked up only when it has a template key. If the template
        // is gone, the task is treated as having no template.
        int? sourceScheduleItemTaskTemplateKey = sourceProjectTask[TaskEntity.TaskTemplateKey] as int?;
        if (sourceScheduleItemTaskTemplateKey != null)
        {
          string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "task_template_KEY", sourceScheduleItemTaskTemplateKey.Value);
          DataRow[] sourceTaskTemplates = taskTemplateTable.Select(filter);
          if (sourceTaskTemplates.Length != 0)
          {
            sourceTaskTemplate = sourceTaskTemplates[0];
          }
        }

        DataRow newTaskRow = taskTable.NewRow();
        newTaskRow[TaskEntity.ScheduleItemKey] = newScheduleItemKey;
        newTaskRow[TaskEntity.ProjectKey] = projectKey;
        taskTable.Rows.Add(newTaskRow);
        using (TaskModel newTaskModel = new TaskModel(DataService) { DataSourceRow = newTaskRow })
        {
          if (newProjectRow != null)
          {
            newTaskModel.EngagementClientKey = newProjectRow[ProjectEntity.EngagementClientKey] as int?;
            newTaskModel.EngagementKey = newProjectRow[ProjectEntity.EngagementKey] as int?;
          }

          newTaskModel.CompletionOrder = (int) sourceProjectTask[TaskEntity.CompletionOrder];
          newTaskModel.ActivityKey = sourceProjectTask[TaskEntity.ActivityKey] as int?;
          string activityActivityId = sourceProjectTask[TaskEntity.ActivityActivityId] as string;
          if (activityActivityId != null)
          {
            newTaskModel.ActivityActivityId = activityActivityId;
          }

          string activityDescription = sourceProjectTask[TaskEntity.ActivityDescription] as string;
          if (activityDescription != null)
          {
            newTaskModel.ActivityDescription = activityDescription;
          }

          // The description comes from the previous task when the series asks. Otherwise it comes
          // from the template, or, without a template, from the activity description, then the old
          // description, then the empty string.
          if (scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateDescriptionsFromTask].Equals(true))
          {
            string description = sourceProjectTask[TaskEntity.Description] as string;
            if (description != null)
            {
              newTaskModel.Description = description;
            }
          }
          else if (sourceTaskTemplate == null)
          {
            newTaskModel.Description = activityDescription
              ?? sourceProjectTask[TaskEntity.Description] as string ?? "";
          }
          else
          {
            newTaskModel.Description = (string) sourceTaskTemplate["description"];
          }

          DataTable scheduleItemTable2 = lastProjectRow.Table.DataSet.Tables[ScheduleItemEntity._TableName];
          if (scheduleItemTable2 != null)
          {
            cache.Merge(scheduleItemTable2);
          }

          // Assignments come from the previous task when the series asks. Otherwise they come from
          // the template, or are left unset when there is neither.
          if (scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateAssignedFromTask].Equals(true))
          {
            NameValuePair[] keys = NameValuePair.Build(ScheduleItemAssignmentEntity.ScheduleItemKey, sourceProjectTask[TaskEntity.ScheduleItemKey]);
            object staffAssignmentMethodKey = Project.FindValue(cache, true, 
              DataService, ScheduleItemEntity._TableName, keys, 
              ScheduleItemEntity.StaffAssignmentMethodKey.ColumnName);
            newTaskModel.StaffAssignmentMethod = (StaffAssignmentMethod)(int)staffAssignmentMethodKey;
            newTaskModel.StaffQualificationsFilterKey = Project.FindValue(cache, true,
              DataService, ScheduleItemEntity._TableName, keys, 
              ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName) as int?;
            Project.CopyScheduleItemAssignments(DataService, scheduleItemAssignmentTable, 
              sourceProjectTask[TaskEntity.ScheduleItemKey], newScheduleItemKey);
          }
          else if (sourceTaskTemplate != null)
          {
            Project.GenerateAssignmentSelections(DataService, taskTemplateAssignmentTable, clientRow, engagementRow, 
              sourceTaskTemplate, scheduleItemAssignmentTable, newScheduleItemKey, newTaskModel);
          }

          if (sourceTaskTemplate != null)
          {
            newTaskModel.TrackingDescriptionKey = sourceTaskTemplate["tracking_description_KEY"] as int?;
          }
          else
          {
            // Tasks without a template start as Planned.
            newTaskModel.TrackingDescriptionKey = (int)Enumerations.TrackingDescription.NotStarted;
          }

          BudgetGeneration budgetGeneration = (BudgetGeneration) (int) scheduleItemSeriesRecord[ScheduleItemSeriesEntity.BudgetGenerationKey];
          decimal budgetedHours;
          decimal budgetedAmount;
          bool budgetedAmountIsCalculated;
          // Scaling and rounding work as in CopyBudgetedValues. Without a template and with
          // UseTemplate, the previous values are copied unscaled.
          if (budgetGeneration != BudgetGeneration.Template)
          {
            decimal generateBudgetedHoursFactor = (decimal) scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateBudgetedHoursFactor];
            decimal generateBudgetedAmountFactor = (decimal) scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateBudgetedAmountFactor];
            if (budgetGeneration == BudgetGeneration.Actual)
            {
              budgetedHours = (decimal) sourceProjectTask[TaskEntity.PostedActualHours] *
                              generateBudgetedHoursFactor;
              budgetedAmount = (decimal) sourceProjectTask[TaskEntity.PostedActualAmount] *
                               generateBudgetedAmountFactor;
              budgetedAmountIsCalculated = false;
            }
            else
            {
              budgetedHours = (decimal) sourceProjectTask[TaskEntity.BudgetedHours] *
                              generateBudgetedHoursFactor;
              budgetedAmount = (decimal) sourceProjectTask[TaskEntity.BudgetedAmount] *
                               generateBudgetedAmountFactor;
              budgetedAmountIsCalculated = (bool) sourceProjectTask[TaskEntity.BudgetedAmountIsCalculated];
            }

            budgetedHours = TelveTro.Common.MathTools.Round(budgetedHours, 2);
            budgetedAmount = TelveTro.Common.MathTools.Round(budgetedAmount, 2);
          }
          else if (sourceTaskTemplate != null)
          {
            budgetedHours = (decimal) sourceTaskTemplate["budgeted_hours"];
            budgetedAmount = (decimal) sourceTaskTemplate["budgeted_amount"];
            budgetedAmountIsCalculated = (bool) sourceTaskTemplate["budgeted_amount_is_calculated"];
          }
          else
          {
            budgetedHours = (decimal) sourceProjectTask[TaskEntity.BudgetedHours];
            budgetedAmount = (decimal) sourceProjectTask[TaskEntity.BudgetedAmount];
            budgetedAmountIsCalculated = (bool) sourceProjectTask[TaskEntity.BudgetedAmountIsCalculated];
          }

          newTaskModel.BudgetedHours = budgetedHours;
          newTaskModel.BudgetedAmount = budgetedAmount;
          newTaskModel.BudgetedAmountIsCalculated = budgetedAmountIsCalculated;
          if (sourceTaskTemplate != null)
          {
            newTaskModel.TargetStartDateUtc = Project.GetTargetDate(
              (TargetDateMethod)(int)sourceTaskTemplate["start__target_date_method_KEY"], 
              nextDueDate, receivedDate, (int)sourceTaskTemplate["target_start_month"], 
              (int)sourceTaskTemplate["target_start_day"], mustOccurOnWeekdays, newProjectTargetStartDate, 
              newProjectTargetCompleteDate);
            newTaskModel.TargetCompleteDateUtc = Project.GetTargetDate(
              (TargetDateMethod)(int)sourceTaskTemplate["complete__target_date_method_KEY"], 
              nextDueDate, receivedDate, (int)sourceTaskTemplate["target_complete_month"], 
              (int)sourceTaskTemplate["target_complete_day"], mustOccurOnWeekdays, 
              newProjectTargetStartDate, newProjectTargetCompleteDate);
          }
          else
          {
            // With no template, the previous task's target dates move by the gap between the
            // original due dates. The previous project's original due date is used, or the current
            // due date when it has none.
            DateTime? originalSourceDueDate = (lastProjectRow.Field<DateTime?>(ProjectEntity.OriginalDueDate) ?? currentDueDate)
              .ChangeKind(DateTimeKind.Utc);
            DateTime? sourceTargetStartDate = (sourceProjectTask[TaskEntity.TargetStartDate] as DateTime?)
              .ChangeKind(DateTimeKind.Utc);
            DateTime? sourceTargetCompleteDate = (sourceProjectTask[TaskEntity.TargetCompleteDate] as DateTime?)
              .ChangeKind(DateTimeKind.Utc);
            if (nextOriginalDueDate != null && originalSourceDueDate != null)
            {
              TimeSpan difference = nextOriginalDueDate.Value - originalSourceDueDate.Value;
              sourceTargetStartDate = CalculateTargetDate(sourceTargetStartDate, difference, 
                mustOccurOnWeekdays, newProjectTargetStartDate, newProjectTargetCompleteDate);
              sourceTargetCompleteDate = CalculateTargetDate(sourceTargetCompleteDate, difference, 
                mustOccurOnWeekdays, newProjectTargetStartDate, newProjectTargetCompleteDate);
            }

            newTaskModel.TargetStartDateUtc = sourceTargetStartDate;
            newTaskModel.TargetCompleteDateUtc = sourceTargetCompleteDate;
          }

          // nextDueDate must have a value here.
          newTaskModel.CurrentDueDate = nextDueDate.Value;
          string solutionTypeName = (string) sourceProjectTask[TaskEntity.SolutionTypeName];
          string newSolutionTypeName;
          // Only tasks whose template uses the translated solution type, or tasks with no
          // template, have their solution type translated again for the new due date. Others keep
          // the previous name.
          if (sourceTaskTemplate != null && (string) sourceTaskTemplate["solution_type_name"] != "UltraTax CS")
          {
            newSolutionTypeName = solutionTypeName;
          }
          else
          {
            newSolutionTypeName = ExternalProcesses.IsUltraTaxSolution(solutionTypeName)
                ? ExternalProcesses.TranslateFromTemplate("UltraTax CS", nextOriginalDueDate, clientFyeOffset)
                : solutionTypeName;
          }

          newTaskModel.SolutionTypeName = newSolutionTypeName;
          newTaskModel.Target = (string) sourceProjectTask[TaskEntity.Target];
          newTaskModel.CompletionEvent = ExternalProcesses.SupportsUserDefinedEvents(newSolutionTypeName)
              ? (string)sourceProjectTask[TaskEntity.CompletionEvent]
              : string.Empty;
          // Notes come from the previous task when the series asks. Otherwise they come from the
          // template, or are left blank.
          if (scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateNotesFromTask].Equals(true))
          {
            newTaskModel.ScheduleItemNote = (string) sourceProjectTask[TaskEntity.Comments];
          }
          else if (sourceTaskTemplate != null)
          {
            newTaskModel.ScheduleItemNote = (string) sourceTaskTemplate["comments"];
          }

          newTaskModel.TaskTemplateKey = sourceScheduleItemTaskTemplateKey;
          // Copied tasks always get Normal priority, whatever the source had.
          newTaskModel.PriorityKey = (int) Priority.Normal;
          if (scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateCustomValuesFromTask].Equals(true))
          {
            DataTable taskCustomValues = taskTable.DataSet.Tables[CustomValueEntity._TableName];
            if (taskCustomValues != null)
            {
              taskCustomValues.DataSet.Tables[CustomFieldEntity._TableName].DataSet.Merge(DataService.GetByKey(CustomFieldEntity._TableName, null, CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey));
              if (sourceProjectTask[TaskEntity.ScheduleItemKey] is int)
              {
                Project.CopyCustomValue(DataService, taskCustomValues, (int)sourceProjectTask[TaskEntity.ScheduleItemKey], newScheduleItemKey, TaskEntity._TableName);
              }
            }
          }
          else if (sourceTaskTemplate != null)
          {
            Project.CopyCustomValue(DataService, taskTable.DataSet.Tables[CustomValueEntity._TableName], (int) sourceTaskTemplate[TaskTemplateEntity.TaskTemplateKey], newScheduleItemKey, TaskTemplateEntity._TableName);
          }

          if (scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateLinksFromTask].Equals(true))
          {
            CopyLinks(DataService, Table.DataSet, ScheduleItemEntity._TableName,
              (int)sourceProjectTask[TaskEntity.ScheduleItemKey], 
              newTaskModel.DataSourceRow.Table.DataSet, ScheduleItemEntity._TableName, 
              newTaskModel.ScheduleItemKey);
          }
          else if (sourceTaskTemplate != null)
          {
            CopyLinks(DataService, sourceTaskTemplate.Table.DataSet, TaskTemplateEntity._TableName, 
              (int)sourceTaskTemplate[TaskTemplateEntity.TaskTemplateKey], 
              newTaskModel.DataSourceRow.Table.DataSet, ScheduleItemEntity._TableName, 
              newTaskModel.ScheduleItemKey);
          } 
          newTaskModel.ProjectDescription = newProjectRow[ProjectEntity.Description] as string;
          newTaskModel.GalsaVelscription = newProjectRow[ProjectEntity.EngagementClientGalsaVelscription] as string;
        }
      }

      // Calendar entries are copied after the loop because the key map is complete only then.
      if (scheduleItemSeriesRecord[ScheduleItemSeriesEntity.GenerateCalendarEntriesFromTask].Equals(true))
      {
        CopyScheduleEntries(DataService, lastProjectRow.Table.DataSet, taskTable.DataSet, sourceToDestinationKeys,
          lastProjectRow.Field<DateTime?>(ProjectEntity.OriginalDueDate), newProjectRow.Field<DateTime?>(ProjectEntity.OriginalDueDate));
      }
    }

    /// <summary>
    /// Fully copies the tasks from the source rows to the destination data set and project.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="sourceTaskRows">The source task rows.</param>
    /// <param name="destinationDataSet">The destination data set.</param>
    /// <param name="destinationProjectKey">The destination project key.</param>
    /// <param name="destinationParentProjectRow">The destination parent project row.</param>
    public static void FullCopyTasks(IDataService dataService, DataRowCollection sourceTaskRows, DataSet destinationDataSet,
      int destinationProjectKey, DataRow destinationParentProjectRow) 
    {
      foreach (DataRow sourceTaskRow in sourceTaskRows)
      {
        using (TaskModel sourceTaskModel = new TaskModel(dataService) { DataSourceRow = sourceTaskRow })
        {
          DataTable newScheduleItemTable = destinationDataSet.Tables[ScheduleItemEntity._TableName];
          DataRow newScheduleItemRow = newScheduleItemTable.NewRow();
          int newScheduleItemKey = dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
          newScheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = newScheduleItemKey;
          newScheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = (int) ScheduleItemType.Task;
          newScheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
          newScheduleItemTable.Rows.Add(newScheduleItemRow);
          DataTable newTaskTable = destinationDataSet.Tables[TaskEntity._TableName];
          DataRow newTaskRow = newTaskTable.NewRow();
          newTaskRow[TaskEntity.ScheduleItemKey] = newScheduleItemKey;
          newTaskRow[TaskEntity.ProjectKey] = destinationProjectKey;
          newTaskTable.Rows.Add(newTaskRow);
          using (TaskModel newTaskModel = new TaskModel(dataService) { DataSourceRow = newTaskRow })
          {
            newTaskModel.EngagementClientKey = destinationParentProjectRow[ProjectEntity.EngagementClientKey] as int?;
            newTaskModel.EngagementKey = destinationParentProjectRow[ProjectEntity.EngagementKey] as int?;
            newTaskModel.CurrentDueDate = destinationParentProjectRow[ProjectEntity.CurrentDueDate] as DateTime?;
            newTaskModel.CompletionOrder = sourceTaskModel.CompletionOrder;
            newTaskModel.ActivityKey = sourceTaskModel.ActivityKey;
            newTaskModel.ActivityActivityId = sourceTaskModel.ActivityActivityId;
            newTaskModel.ActivityDescription = sourceTaskModel.ActivityDescription;
            newTaskModel.Description = sourceTaskModel.Description;
            newTaskModel.StaffAssignmentMethod = sourceTaskModel.StaffAssignmentMethod;
            newTaskModel.StaffQualificationsFilterKey = sourceTaskModel.StaffQualificationsFilterKey;
            newTaskModel.StaffQualificationsFilterDescription = sourceTaskModel.StaffQualificationsFilterDescription;
            if (newTaskModel.IsAssignedStaffMethod)
            {
              DataTable scheduleItemAssignmentTable =
                destinationDataSet.Tables[ScheduleItemAssignmentEntity._TableName];
              foreach (var sourceAssignment in sourceTaskModel.StaffAssignments)
              {
                ScheduleItemAssignmentModel.CreateScheduleItemRow(dataService,
                  scheduleItemAssignmentTable, newScheduleItemKey,
                  sourceAssignment.StaffKey, sourceAssignment.IsPrimaryAssignment);
              }
            }

            newTaskModel.TrackingDescriptionKey = sourceTaskModel.TrackingDescriptionKey;
            newTaskModel.TrackingDescriptionDescription = sourceTaskModel.TrackingDescriptionDescription;
            newTaskModel.BudgetedHours = sourceTaskModel.BudgetedHours;
            newTaskModel.BudgetedAmount = sourceTaskModel.BudgetedAmount;
            newTaskModel.BudgetedAmountIsCalculated = sourceTaskModel.BudgetedAmountIsCalculated;
            newTaskModel.TargetStartDateUtc = sourceTaskModel.TargetStartDateUtc;
            newTaskModel.TargetCompleteDateUtc = sourceTaskModel.TargetCompleteDateUtc;
            newTaskModel.SolutionTypeName = sourceTaskModel.SolutionTypeName;
            newTaskModel.Target = sourceTaskModel.Target;
            newTaskModel.CompletionEvent = sourceTaskModel.CompletionEvent;
            newTaskModel.ScheduleItemNote = sourceTaskModel.ScheduleItemNote;
            newTaskModel.TaskTemplateKey = sourceTaskModel.TaskTemplateKey;
            newTaskModel.AssignedStaffIdList = sourceTaskModel.AssignedStaffIdList;
            newTaskModel.DataSourceRow[TaskEntity.AssignedStaffList] = sourceTaskModel.DataSourceRow[TaskEntity.AssignedStaffList];
            // Reminder settings are copied only when the source has a reminder on.
            if (sourceTaskModel.Reminder)
            {
              newTaskModel.Reminder = sourceTaskModel.Reminder;
              newTaskModel.ReminderDateUtc = sourceTaskModel.ReminderDateUtc;
            }

            DataTable newCustomValueTable = destinationDataSet.Tables[CustomValueEntity._TableName];
            DataTable sourceCustomValueTable = sourceTaskRow.Table.DataSet.Tables[
              CustomValueEntity._TableName];
            if (newCustomValueTable != null && sourceCustomValueTable != null)
            {
              DataTable customFieldTable = destinationDataSet.Tables[CustomFieldEntity._TableName];
              const string taskCustomFieldsFilter = "{0:@} = {1}";
              // Task custom field definitions are loaded only when the destination has none, so
              // they are not merged twice.
              if (customFieldTable != null && customFieldTable.Select(string.Format(new DataSetExpressionFormatter(),
                taskCustomFieldsFilter, CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey)).Length == 0)
              {
                customFieldTable.DataSet.Merge(dataService.GetByKey(CustomFieldEntity._TableName, null,
                  CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey));
              }

              const string customValueFilter = "{0:@} = {1}";
              DataRow[] sourceCustomValues = sourceCustomValueTable.Select(string.Format(
                new DataSetExpressionFormatter(), customValueFilter, CustomValueEntity.RowKey, sourceTaskModel.ScheduleItemKey));
              if (sourceCustomValues.Length != 0)
              {
                foreach (DataRow sourceCustomValue in sourceCustomValues)
                {
                  DataRow newCustomValue = newCustomValueTable.NewRow();
                  newCustomValue[CustomValueEntity.CustomValueKey] =
                    dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
                  newCustomValue[CustomValueEntity.CustomValue] = sourceCustomValue[CustomValueEntity.CustomValue];
                  newCustomValue[CustomValueEntity.CustomFieldKey] = sourceCustomValue[CustomValueEntity.CustomFieldKey];
                  newCustomValue[CustomValueEntity.RowKey] = newTaskModel.ScheduleItemKey;
                  // Copied values always belong to the task table, whatever table the source rows
                  // came from.
                  newCustomValue[CustomValueEntity.TableInformationKey] = TableInfo.ForName(TaskEntity._TableName).TableInformationKey;
                  newCustomValueTable.Rows.Add(newCustomValue);
                }
              }
            }

            LinksControlData.GenerateLinks(dataService, sourceTaskRow.Table.DataSet, ScheduleItemEntity._TableName, 
              sourceTaskModel.ScheduleItemKey, newTaskRow.Table.DataSet, ScheduleItemEntity._TableName,newTaskModel.ScheduleItemKey);
            DataTable sourceBudgetRemainingEntryTable = sourceTaskRow.Table.DataSet.Tables[ScheduleItemBudgetRemainingEntryEntity._TableName];
            DataTable newBudgetRemainingEntryTable =
              destinationDataSet.Tables[ScheduleItemBudgetRemainingEntryEntity._TableName];
            if (sourceBudgetRemainingEntryTable != null && newBudgetRemainingEntryTable != null)
            {
              foreach (DataRow sourceBudgetRemainingEntry in sourceBudgetRemainingEntryTable.AsEnumerable())
              {
                if ((int) sourceBudgetRemainingEntry[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey] == sourceTaskModel.ScheduleItemKey)
                {
                  var newBudgetRemainingEntry = newBudgetRemainingEntryTable.NewRow();
                  // Every column is copied first, and then the key and schedule item are replaced.
                  // The new entry keeps its other values.
                  newBudgetRemainingEntry.ItemArray = sourceBudgetRemainingEntry.ItemArray;
                  newBudgetRemainingEntry[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey]
                    = dataService.AllocateUniqueIdentifier(ScheduleItemBudgetRemainingEntryEntity.Instance);

                  newBudgetRemainingEntry[ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey]
                    = newTaskModel.ScheduleItemKey;

                  newBudgetRemainingEntryTable.Rows.Add(newBudgetRemainingEntry);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Calculates the target date based on the supplied minimum and maximum range.
    /// </summary>
    /// <param name="targetDate">The new target date in UTC.</param>
    /// <param name="difference">The difference to apply to the target date.</param>
    /// <param name="mustOccurOnWeekdays">True if the date must occur on a weekday, false otherwise.</param>
    /// <param name="projectTargetStartDate">The project target start date or null if not known.</param>
    /// <param name="projectTargetCompleteDate">The project target complete date or null if not known.</param>
    private static DateTime? CalculateTargetDate(DateTime? targetDate, TimeSpan difference, bool mustOccurOnWeekdays, DateTime? projectTargetStartDate, DateTime? projectTargetCompleteDate)
    {
      if (targetDate != null)
      {
        // The kind stays as given, and the shift happens before the weekday adjustment and the
        // clamping.
        targetDate = targetDate.Value.Add(difference);
        if (mustOccurOnWeekdays)
        {
          targetDate = ProjectRecurrence.GetNextWeekday(targetDate.Value);
        }

        targetDate = AdjustDatesToRange(targetDate, projectTargetStartDate, projectTargetCompleteDate);
      }

      return targetDate;
    }

    /// <summary>
    /// Adjusts the dates to range.
    /// </summary>
    /// <param name="targetDate">The target date to calculate.</param>
    /// <param name="minDate">The minimum date that the specified date can occur on or null if no specific minimum date is applicable.</param>
    /// <param name="maxDate">The maximum date that the specified date can occur on or null if no specific maximum date is applicable.</param>
    /// <returns>The target date adjusted to a value that will occur in the supplied range or null if the target date was null.</returns>
    private static DateTime? AdjustDatesToRange(DateTime? targetDate, DateTime? minDate, DateTime? maxDate)
    {
      if (targetDate != null)
      {
        // A date before the minimum becomes the minimum. The maximum is checked only when the
        // minimum did not apply, so if the limits are reversed the minimum wins.
        if (minDate != null && targetDate.Value < minDate.Value)
        {
          targetDate = minDate;
        }
        else if (maxDate != null && targetDate.Value > maxDate.Value)
        {
          targetDate = maxDate;
        }
      }

      return targetDate;
    }

    /// <summary>
    /// Gets the schedule item assignments that correspond to a particular schedule item key.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="scheduleItemAssignmentTable">The schedule item assignment table.</param>
    /// <param name="scheduleItemKey">The schedule item key.</param>
    /// <returns>Collection of <see cref="DataRow"/> elements containing the schedule item assignment information.</returns>
    private static IEnumerable<DataRow> GetScheduleItemAssignments(IDataService dataService, DataTable scheduleItemAssignmentTable, object scheduleItemKey)
    {
      DataSet scheduleItemAssignmentDataSet = dataService.GetByKey(ScheduleItemAssignmentEntity._TableName, null, ScheduleItemAssignmentEntity.ScheduleItemKey, (int)scheduleItemKey);
      if (scheduleItemAssignmentTable != null)
      {
        string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemAssignmentEntity.ScheduleItemKey, scheduleItemKey);
        // Added, modified and deleted rows in memory are merged over the database rows, so pending
        // edits and deletions take precedence.
        DataRow[] scheduleItemAssignmentRows = scheduleItemAssignmentTable.Select(filter, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
        scheduleItemAssignmentDataSet.Merge(scheduleItemAssignmentRows);
      }

      DataTable scheduleItemAssignmentDataSetTable = scheduleItemAssignmentDataSet.Tables[ScheduleItemAssignmentEntity._TableName];
      return scheduleItemAssignmentDataSetTable == null ? new DataRow[0] : scheduleItemAssignmentDataSetTable.Select();
    }

    /// <summary>
    /// Gets the tasks for a given project.
    /// </summary>
    /// <param name="projectKey">The project key.</param>
    /// <returns>Collection of <see cref="DataRow"/> elements containing the task information.</returns>
    private IEnumerable<DataRow> GetProjectTasks(object projectKey)
    {
      DataSet projectTaskDataSet = TaskEntity.Instance.GetEmpty();
      DataTable dataTableResult = DataService.QueryTable("Task", Entities.Task.Restrict(Fields.ProjectKey == (int)projectKey).DropAllBut(FieldReference.FromDataTable(projectTaskDataSet.Tables[0])));
      if (dataTableResult != null)
      {
        projectTaskDataSet.Merge(dataTableResult);
      }

      DataTable taskTable = this.Table.DataSet.Tables[TaskEntity._TableName];
      if (taskTable != null)
      {
        string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskEntity.ProjectKey, projectKey);
        // Same merge as for assignments, so tasks added or deleted but not yet saved are counted.
        DataRow[] taskRows = taskTable.Select(filter, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
        projectTaskDataSet.Merge(taskRows);
      }

      DataTable projectTaskDataSetTable = projectTaskDataSet.Tables[TaskEntity._TableName];
      return projectTaskDataSetTable == null ? new DataRow[0] : projectTaskDataSetTable.Select();
    }

    /// <summary>
    /// Completes the grid data for a project and related tasks.
    /// </summary>
    /// <param name="projectModel">The project model with tasks.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    private void CompleteGridData(ProjectModel projectModel, DataSet cache) 
    {
      Project.CompleteProjectGridData(DataService, cache, projectModel);
      Project.CompleteTaskGridData(DataService, cache, projectModel.Tasks); 
    }

    /// <summary>
    /// Completes the grid project data for project record row identified by the supplied project key value.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    /// <param name="projectModel">The project model that corresponds to the item that needs blank data filled in.</param>
    public static void CompleteProjectGridData(IDataService dataService, DataSet cache, 
      ProjectModel projectModel)
    {
      DataRow projectRow = projectModel.DataSourceRow;
      // Each display column is filled only when it is blank, so values set earlier are kept.
      if (string.IsNullOrEmpty(projectRow[ProjectEntity.EngagementClientClientId.ColumnName] as string))
      {
        projectRow[ProjectEntity.EngagementClientClientId] = Project.GetData(cache, ClientEntity._TableName, ClientEntity.ClientKey, projectRow[ProjectEntity.EngagementClientKey], ClientEntity.ClientId, dataService);
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.TrackingDescriptionDescription.ColumnName] as string))
      {
        projectRow[ProjectEntity.TrackingDescriptionDescription.ColumnName] = Project.GetData(cache, TrackingDescriptionEntity._TableName, TrackingDescriptionEntity.TrackingDescriptionKey.ColumnName, projectRow[ProjectEntity.TrackingDescriptionKey.ColumnName], TrackingDescriptionEntity.Description.ColumnName, dataService);
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.ResponsibleStaffStaffId.ColumnName] as string))
      {
        projectRow[ProjectEntity.ResponsibleStaffStaffId] = Project.GetData(cache, StaffEntity._TableName, StaffEntity.StaffKey, projectRow[ProjectEntity.ResponsibleStaffKey], StaffEntity.StaffId, dataService);
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.ResponsibleStaffDescription.ColumnName] as string))
      {
        projectRow[ProjectEntity.ResponsibleStaffDescription] = Project.GetData(cache, StaffEntity._TableName, StaffEntity.StaffKey, projectRow[ProjectEntity.ResponsibleStaffKey], StaffEntity.Description, dataService);
      }

      if (string.IsNullOrEmpty(projectModel.DepartmentId))
      {
        projectModel.DepartmentId = Project.GetData(cache, DepartmentEntity._TableName, DepartmentEntity.DepartmentKey.ColumnName, projectRow[ProjectEntity.DepartmentKey.ColumnName], DepartmentEntity.DepartmentId.ColumnName, dataService) as string;
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.PriorityDescription.ColumnName] as string))
      {
        projectRow[ProjectEntity.PriorityDescription.ColumnName] = Project.GetData(cache, PriorityEntity._TableName, PriorityEntity.PriorityKey.ColumnName, projectRow[ProjectEntity.PriorityKey.ColumnName], PriorityEntity.Description.ColumnName, dataService);
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.EngagementTemplateEngagementTemplateId.ColumnName] as string))
      {
        projectRow[ProjectEntity.EngagementTemplateEngagementTemplateId.ColumnName] = Project.GetData(cache, EngagementEntity._TableName, EngagementEntity.EngagementKey.ColumnName, projectRow[ProjectEntity.EngagementKey.ColumnName], EngagementEntity.EngagementTemplateEngagementTemplateId.ColumnName, dataService);
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.AssignedStaffList] as string))
      {
        Project.FormatStaffList(projectModel, cache, null, ProjectEntity.AssignedStaffList, dataService);
      }

      if (string.IsNullOrEmpty(projectModel.StaffQualificationsFilterDescription))
      {
        projectModel.StaffQualificationsFilterDescription = Project.GetData(cache, FilterEntity._TableName, FilterEntity.FilterKey, projectModel.StaffQualificationsFilterKey, FilterEntity.Description, dataService) as string;
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.AssignedStaffStaffId] as string))
      {
        projectRow[ProjectEntity.AssignedStaffStaffId] = Project.GetData(cache, StaffEntity._TableName, StaffEntity.StaffKeyColumnDescriptor, projectModel.PrimaryStaffAssignmentKey, StaffEntity.StaffId, dataService) as string;
      }

      if (string.IsNullOrEmpty(projectRow[ProjectEntity.AssignedStaffDescription] as string))
      {
        projectRow[ProjectEntity.AssignedStaffDescription] = Project.GetData(cache, StaffEntity._TableName, StaffEntity.StaffKeyColumnDescriptor, projectModel.PrimaryStaffAssignmentKey, StaffEntity.Description, dataService) as string;
      }
    }

    /// <summary>
    /// Completes the grid task data for task record rows identified by the supplied task model collection.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    /// <param name="taskModels">The task model collection that corresponds to the item that needs blank data filled in.</param>
    public static void CompleteTaskGridData(IDataService dataService, DataSet cache, IEnumerable<TaskModel> taskModels) {
      foreach (TaskModel model in taskModels) {
        DataRow dataRow = model.DataSourceRow;
        object val = dataRow[TaskEntity.ActivityActivityId];
        // A blank column is treated like DBNull and looked up again.
        if (val == DBNull.Value || ((string) val).Length <= 0) {
          dataRow[TaskEntity.ActivityActivityId] = Project.GetData(cache, ActivityEntity._TableName, ActivityEntity.ActivityKey.ColumnName, dataRow[TaskEntity.ActivityKey], ActivityEntity.ActivityId.ColumnName, dataService);
        }
        
        val = dataRow[TaskEntity.ActivityDescription];
        if (val == DBNull.Value || ((string) val).Length <= 0) {
          dataRow[TaskEntity.ActivityDescription] = Project.GetData(cache, ActivityEntity._TableName, ActivityEntity.ActivityKey.ColumnName, dataRow[TaskEntity.ActivityKey], ActivityEntity.Description.ColumnName, dataService);
        }
        
        val = dataRow[TaskEntity.TrackingDescriptionDescription];
        if (val == DBNull.Value || ((string) val).Length <= 0) {
          dataRow[TaskEntity.TrackingDescriptionDescription] = Project.GetData(cache, TrackingDescriptionEntity._TableName, TrackingDescriptionEntity.TrackingDescriptionKey.ColumnName, dataRow[TaskEntity.TrackingDescriptionKey], TrackingDescriptionEntity.Description.ColumnName, dataService);
        }

        Project.FormatStaffList(model, cache, TaskEntity.AssignedStaffIdList, TaskEntity.AssignedStaffList, dataService); 
      } 
    }

    /// <summary>
    /// Gets the data value from the supplied cache or retrieves the data value from the database.
    /// </summary>
    /// <param name="cache">The data set cache.</param>
    /// <param name="tableName">Name of the database table.</param>
    /// <param name="primaryKeyColumnName">Name of the primary key column.</param>
    /// <param name="primaryKey">The primary key.</param>
    /// <param name="dataColumnName">Name of the data column.</param>
    /// <param name="dataService">The data service.</param>
    /// <returns></returns>
    public static object GetData(DataSet cache, string tableName, string primaryKeyColumnName, object primaryKey, string dataColumnName, ICommonDataService dataService) 
    {
      object data = DBNull.Value;
      // A null or DBNull key gives DBNull without a lookup.
      if (primaryKey != null && primaryKey != DBNull.Value)
      {
        DataRow dataRow = Project.GetRow(cache, true, dataService, tableName, NameValuePair.Build(primaryKeyColumnName, primaryKey));
         if (dataRow != null)
         {
           data = dataRow[dataColumnName];
         }
      }

      return data;
    }

    /// <summary>
    /// Gets the engagement row for the supplied engagement key.
    /// </summary>
    /// <param name="engagementKey">The engagement key.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    /// <returns></returns>
    private DataRow GetEngagementRow(object engagementKey, DataSet cache) 
    {
      return Project.GetRow(
        cache, true, this.DataService, EngagementEntity._TableName,
        NameValuePair.Build(EngagementEntity.EngagementKey, engagementKey));
    }

    /// <summary>
    /// Gets the engagement row for engagement template key and client key.
    /// </summary>
    /// <param name="engagementTemplateKey">The engagement template key.</param>
    /// <param name="clientKey">The client key.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    /// <returns></returns>
    private DataRow GetEngagementRow(object engagementTemplateKey, object clientKey, DataSet cache) 
    {
      return Project.GetRow(
        cache, true, this.DataService, EngagementEntity._TableName, 
        NameValuePair.Build(EngagementEntity.EngagementTemplateKey, engagementTemplateKey,
        EngagementEntity.ClientKey, clientKey));
    }

    /// <summary>
    /// Gets the activity key or null if the activity key does not correspond to the provided client class.
    /// </summary>
    /// <param name="cache">The cache.</param>
    /// <param name="dataService">Common data service.</param>
    /// <param name="activityKey">The activity key.</param>
    /// <param name="clientClassKey">The client class key.</param>
    /// <returns>The activity key or null if not correct for client.</returns>
    private static object GetActivityKey(DataSet cache, ICommonDataService dataService, object activityKey, object clientClassKey) 
    {
      if (activityKey is int && clientClassKey is int) 
      {
        object activityClass = Project.FindValue(cache, true, dataService, 
          ActivityEntity._TableName, NameValuePair.Build(ActivityEntity.ActivityKey, 
          activityKey), ActivityEntity.ActivityClassKey.ColumnName);
        // When the activity row is missing, the DBNull value does not equal the Lob class and is
        // treated as not Lob.
        if (activityClass != null) 
        {
          bool clientClassLobKey = clientClassKey.Equals((int)ClientClass.Lob);
          bool activityClassLobKey = activityClass.Equals((int)ActivityClass.Lob);
          // The activity is kept only when client and activity are both Lob or both not Lob.
          if (clientClassLobKey != activityClassLobKey) 
          {
            activityKey = DBNull.Value;
          }
        }
      }

      return activityKey; 
    }

    /// <summary>
    /// Gets the department key using the supplied information.
    /// </summary>
    /// <param name="cache">The cache.</param>
    /// <param name="dataService">Common data service.</param>
    /// <param name="departmentGroupingType">Type of the department grouping.</param>
    /// <param name="responsibleStaffKey">The responsible staff key.</param>
    /// <param name="projectTemplateKey">The project template key.</param>
    /// <param name="departmentKey">The department key.</param>
    /// <returns></returns>
    private static object GetDepartmentKey(DataSet cache, ICommonDataService dataService, 
      DepartmentGroupingType departmentGroupingType, object responsibleStaffKey,
      object projectTemplateKey, object departmentKey) 
    {
      switch (departmentGroupingType) 
      {
        case DepartmentGroupingType.Project_Template: 
          if (projectTemplateKey is int)
          {
            Expression expression = Entities.Staff.Join(Entities.ProjectTemplateAssignment.Restrict(
              Fields.ProjectTemplateKey == (int)projectTemplateKey).DropAllBut(Fields.StaffKey),
              Fields.StaffKey).Restrict(Fields.DepartmentKey.IsNotNull()).Distinct(Fields.DepartmentKey);
            DataTable departmentTable = dataService.QueryTable(expression);
            // The department is set only when all staff on the template share exactly one
            // department. Zero or several give DBNull.
            if (departmentTable.Rows.Count == 1)
            {
              return departmentTable.Rows[0][StaffEntity.DepartmentKey];
            }
          }

          return DBNull.Value;
        case DepartmentGroupingType.ProjectResponsiblesDepartment: 
          if (responsibleStaffKey is int) 
          {
            return Project.FindValue(cache, true, dataService, 
              StaffEntity._TableName, 
              NameValuePair.Build(StaffEntity.StaffKey, responsibleStaffKey),
              StaffEntity.DepartmentKey); 
          }
          else
          {
            return DBNull.Value;
          }
        case DepartmentGroupingType.Parent_Engagement: 
        default:
          // For Parent_Engagement and unknown types, the supplied department key is returned
          // unchanged.
          return departmentKey;
      } 
    }

    /// <summary>
    /// Gets the staff key to be used for a project or task in generation
    /// based on the supplied information.
    /// </summary>
    /// <param name="staffGroupingType">Identifies the type of grouping to use for staff key values.</param>
    /// <param name="clientRow"></param>
    /// <param name="engagementRow"></param>
    /// <param name="staffKey"></param>
    /// <returns></returns>
    private static object GetStaffKey(StaffGroupingType staffGroupingType, DataRow clientRow, DataRow engagementRow, object staffKey) 
    {
      switch (staffGroupingType) 
      {
        case StaffGroupingType.ClientsAssociate: 
          return clientRow["associate__staff_KEY"];
        case StaffGroupingType.ClientsManager: 
          return clientRow["manager__staff_KEY"];
        case StaffGroupingType.ClientsPartner: 
          return clientRow["partner__staff_KEY"];
        case StaffGroupingType.EngagementsBiller: 
          return engagementRow == null ? DBNull.Value : engagementRow[EngagementEntity.BillerStaffKey];
        case StaffGroupingType.EngagementsManager: 
          return engagementRow == null ? DBNull.Value : engagementRow[EngagementEntity.ManagerStaffKey];
        case StaffGroupingType.EngagementsReviewer: 
          return engagementRow == null ? DBNull.Value : engagementRow[EngagementEntity.ReviewerStaffKey];
        case StaffGroupingType.SpecifiedStaff:
        // Template assignment and unknown types return the supplied key. The project and task
        // generators pass DBNull here.
        default:
          return staffKey; 
      } 
    }

    /// <summary>
    /// Validates the dates.
    /// </summary>
    /// <param name="projectRow">The project row.</param>
    /// <returns></returns>
    private bool ValidateDates(DataRow projectRow) 
    {
      bool valid = true;
      // Only added or changed rows are checked. Equal start and complete dates are allowed.
      if (projectRow.RowState == DataRowState.Added || projectRow.RowState == DataRowState.Modified) 
      {
        DataColumn actualStartDateColumn = projectRow.Table.Columns[ProjectEntity.ActualStartDate];
        DataColumn actualEndDateColumn = projectRow.Table.Columns[ProjectEntity.ActualCompleteDate];
        object actualStartDateValue = projectRow[actualStartDateColumn];
        if (actualStartDateValue is DateTime) 
        {
          DateTime actualStartDate = (DateTime)actualStartDateValue;
          object actualEndDateValue = projectRow[actualEndDateColumn];
          if (actualEndDateValue is DateTime) 
          {
            DateTime actualEndDate = (DateTime)actualEndDateValue;
            if (actualStartDate.CompareTo(actualEndDate) > 0) 
            {
              projectRow.RowError = PracticeSchemaStrings.Project_StartDateMustBeLessThanCompleteError(this.DataService.LanguageProvider.Language);
              valid = false;
            }
          }
        }
      }

      return valid;
    }

    /// <summary>
    /// Copies the custom value for the supplied field table and scheduled item key to new scheduled item key.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="customValues">The custom value table to copy to.</param>
    /// <param name="previousProjectKey">The template key.</param>
    /// <param name="newProjectKey">The new scheduled item key.</param>
    /// <param name="tableName">Name of the table whose custom values correspond to the custom fields table.</param>
    public static void CopyCustomValue(
      IDataService dataService, DataTable customValues, int previousProjectKey, int newProjectKey, string tableName)
    {
      int tableInformationKey;
      // Template tables map to the table information of the item they produce, so copied values
      // look like project or task values.
      if (tableName == PracticeSchema.ProjectTemplateEntity._TableName)
      {
        tableInformationKey = TableInfo.Project.TableInformationKey;
      }
      else if (tableName == TaskTemplateEntity._TableName)
      {
        tableInformationKey = TableInfo.Task.TableInformationKey;
      }
      else
      {
        tableInformationKey = TableInfo.ForName(tableName).TableInformationKey;
      }

      DataTable customField = customValues.DataSet.Tables[CustomFieldEntity._TableName];
      // Field definitions are loaded only when the dataset has none for this table.
      if (customField.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomFieldEntity.TableInformationKey, tableInformationKey)).Length == 0)
      {
        customField.Merge(dataService.QueryTable(CustomFieldEntity._TableName, Entities.CustomField.Restrict(
           Fields.TableInformationKey == tableInformationKey).DropAllBut(FieldReference.FromDataTable(customField))));
      }

      // Values already on the new item for this table are deleted before the copy, so running
      // again replaces them.
      string deleteFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", CustomValueEntity.RowKey, newProjectKey, CustomValueEntity.TableInformationKey, tableInformationKey);
       foreach (DataRow row in customValues.Select(deleteFilter)) 
       {
         row.Delete();  
       }

       foreach (DataRow row in Project.GetCustomFieldsValues(dataService, previousProjectKey, tableName))
       {
         DataRow newRow = customValues.NewRow();
         newRow[CustomValueEntity.CustomValueKey] = dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
         newRow[CustomValueEntity.CustomValue] = row[CustomValueEntity.CustomValue];
         newRow[CustomValueEntity.CustomFieldKey] = row[CustomValueEntity.CustomFieldKey];
         newRow[CustomValueEntity.RowKey] = newProjectKey;
         newRow[CustomValueEntity.TableInformationKey] = tableInformationKey;
         customValues.Rows.Add(newRow); 
       } 
    }

    /// <summary>
    /// Gets the custom fields values.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="previousProjectKey">The previous project key.</param>
    /// <param name="tableName">Name of the table.</param>
    /// <returns></returns>
    private static IEnumerable<DataRow> GetCustomFieldsValues(ICommonDataService dataService, int previousProjectKey, string tableName)
    {
      DataSet customValuesDataSet = CustomValueEntity.Instance.GetEmpty();
      Expression expression = Entities.CustomValue.Restrict(Fields.TableInformationKey == TableInfo.ForName(tableName).TableInformationKey & Fields.RowKey == previousProjectKey).DropAllBut(FieldReference.FromDataTable(customValuesDataSet.Tables[CustomValueEntity._TableName]));
      customValuesDataSet.Merge(dataService.QueryTable(CustomValueEntity._TableName, expression));
      return DataSetToolsInPractice.RowsOfTable(customValuesDataSet, CustomValueEntity._TableName);
    }

    /// <summary>
    /// Copies the links from the source data set and table between the specified keys to the
    /// destination data set and table between the newly specified keys.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="sourceDataSet">The source data set.</param>
    /// <param name="sourceTableName">Name of the source table.</param>
    /// <param name="sourceKey">The source key.</param>
    /// <param name="destinationDataSet">The destination data set.</param>
    /// <param name="tableName">Name of the destination table.</param>
    /// <param name="key">The destination key.</param>
    private static void CopyLinks(
      ICommonDataService dataService, [NotNull] DataSet sourceDataSet, [NotNull] string sourceTableName, int sourceKey,
      [NotNull] DataSet destinationDataSet, [NotNull] string tableName, int key)
    {
      int templateTableMetaKey = TableInfo.ForName(sourceTableName).TableInformationKey;
      string projectTemplateLinksFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", LinkGroupEntity.TableInformationKey, templateTableMetaKey, LinkGroupEntity.RowKey, sourceKey);
      DataTable sourceLinkGroupTable = sourceDataSet.Tables[LinkGroupEntity._TableName];
      // The in-memory source is used only when it holds link groups for the key. Otherwise, or for
      // a list facade, links are reloaded from the database.
      if (DataSetToolsInPractice.IsListFacade(sourceDataSet) || sourceLinkGroupTable == null || sourceLinkGroupTable.Select(projectTemplateLinksFilter, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length == 0)
      {
        sourceDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
        LinksControlData.Get(dataService, sourceDataSet, sourceTableName, sourceKey);
      }

      LinksControlData.GenerateLinks(dataService, sourceDataSet, sourceTableName, 
        sourceKey, destinationDataSet, tableName, key);
    }

    /// <summary>
    /// Verifies the provided propoect is not owned by an office the current user cannot access.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="scheduleItemKey">The schedule item key.</param>
    /// <param name="sameOfficePrivilege">The same office privilege.</param>
    /// <param name="otherOfficePrivilege">The other office privilege.</param>
    /// <returns>True if user can get at entity, false otherwise.</returns>
    public static bool CheckScheduleItemHasMultipleOfficeRole([NotNull] ICommonDataService dataService, [CanBeNull] int? scheduleItemKey, [NotNull] Privilege sameOfficePrivilege, [NotNull] Privilege otherOfficePrivilege)
    {
      // A null key has nothing to check and passes.
      if (scheduleItemKey == null)
      {
        return true;
      }

      // The item passes when the collection overload reports no keys.
      return Project.CheckScheduleItemHasMultipleOfficeRole(dataService, new List<int> { scheduleItemKey.Value }, sameOfficePrivilege, otherOfficePrivilege).Count == 0;
    }

    /// <summary>
    /// Verifies the provided propoect is not owned by an office the current user cannot access.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="scheduleItemKeys">The schedule item keys.</param>
    /// <param name="sameOfficePrivilege">The same office privilege.</param>
    /// <param name="otherOfficePrivilege">The other office privilege.</param>
    /// <returns>Set of valid schedule item keys.</returns>
    [NotNull]
    public static ICollection<int> CheckScheduleItemHasMultipleOfficeRole([NotNull] ICommonDataService dataService,
      [NotNull] ICollection<int> scheduleItemKeys, [NotNull] Privilege sameOfficePrivilege,
      [NotNull] Privilege otherOfficePrivilege)
    {
      var authorization = dataService.Authorization.Privileges;
      // Without the same-office role, every key is returned.
      if (!authorization.HasRole(sameOfficePrivilege))
      {
        return scheduleItemKeys;
      }
      // With the other-office role, no key is returned.
      if (authorization.HasRole(otherOfficePrivilege))
      {
        return new List<int>(0);
      }

      var table = Entities.ScheduleItem
        .Restrict(Fields.ScheduleItemKey.In(new Expression(DataSetToolsInPractice.ToDataTable(scheduleItemKeys))))
        .DropAllBut(Fields.ScheduleItemKey, Fields.EngagementKey)
        .Join(Entities.Engagement.DropAllBut(Fields.EngagementKey, Fields.OfficeKey), Fields.EngagementKey)
        .DropAllBut(Fields.ScheduleItemKey, Fields.OfficeKey);
      // Only items whose engagement office falls outside the offices allowed for the other-office
      // privilege are kept.
      var unsufficientRows = GetInsufficientOfficeSecurityRows(dataService, table, otherOfficePrivilege);
      if (unsufficientRows == null)
      {
        return new List<int>(0);
      }

      return unsufficientRows.GetColumnValueSet<int>(ScheduleItemEntity.ScheduleItemKey.ColumnName,
        DataRowState.Unchanged | DataRowState.Added | DataRowState.Deleted | DataRowState.Modified);
    }

    /// <summary>
    /// Verifies the provided propoects are not owned by an office the current user cannot access.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="projectKeys">The project keys to check.</param>
    /// <param name="sameOfficePrivilege">The same office privilege.</param>
    /// <param name="otherOfficePrivilege">The other office privilege.</param>
    /// <returns>True if all projects are owned by offices user has access to, false if any project is owned by an
    /// office that at the same time the user does not have access to.</returns>
    public static bool CheckProjectHasMultipleOfficeRole([NotNull] ICommonDataService dataService,
      [NotNull] IEnumerable<int> projectKeys, [NotNull] Privilege sameOfficePrivilege,
      [NotNull] Privilege otherOfficePrivilege)
    {
      var projectKeyTable = DataSetToolsInPractice.ToDataTable(projectKeys);
      var scheduleItemKeys = Entities.Project.Restrict(Fields.ProjectKey.In(new Expression(projectKeyTable)))
        .DropAllBut(Fields.ScheduleItemKey);
      return Project.CheckScheduleItemHasMultipleOfficeRole(dataService, scheduleItemKeys, sameOfficePrivilege, otherOfficePrivilege);
    }

    /// <summary>
    /// Verifies the provided propoect is not owned by an office the current user cannot access.
    /// </summary>
    /// <param name="dataService">The data service.</param>
    /// <param name="scheduleItemKeysExpression">The expression restricted, ordered, etc. schedule item keys table.</param>
    /// <param name="sameOfficePrivilege">The same office privilege.</param>
    /// <param name="otherOfficePrivilege">The other office privilege.</param>
    /// <returns>True if no schedule item is in an office that the provided user cannot access, false otherwise.</returns>
    public static bool CheckScheduleItemHasMultipleOfficeRole([NotNull] ICommonDataService dataService, 
      [NotNull] Expression scheduleItemKeysExpression, [NotNull] Privilege sameOfficePrivilege,
      [NotNull] Privilege otherOfficePrivilege)
    {
      var authorization = dataService.Authorization.Privileges;
      // Without the same-office role this returns false. With the other-office role it returns
      // true. Otherwise offices are checked.
      if (!authorization.HasRole(sameOfficePrivilege))
      {
        return false;
      }
      if (authorization.HasRole(otherOfficePrivilege))
      {
        return true;
      }

      var table = Entities.ScheduleItem
        .Restrict(Fields.ScheduleItemKey.In(scheduleItemKeysExpression))
        .Join(Entities.Engagement.DropAllBut(Fields.EngagementKey, Fields.OfficeKey), Fields.EngagementKey)
        .DropAllBut(Fields.ScheduleItemKey, Fields.OfficeKey);
      var unsufficientRows = GetInsufficientOfficeSecurityRows(dataService, table, otherOfficePrivilege);
      // A null restriction table counts the same as no rows.
      return unsufficientRows == null || unsufficientRows.Rows.Count == 0;
    }

    /// <summary>
    /// Gets the insufficient office security row or null if all rows are owned by offices the current user has
    /// access to.
    /// </summary>
    /// <param name="dataService">Common data service.</param>
    /// <param name="expression">The expression used to  filter offices.</param>
    /// <param name="otherOfficePrivilege">The privilege to use.</param>
    /// <returns>The table with the bad rows or null if no bad rows exist.</returns>
    [CanBeNull]
    private static DataTable GetInsufficientOfficeSecurityRows([NotNull] ICommonDataService dataService,
      [NotNull] Expression expression, [NotNull] Privilege otherOfficePrivilege)
    {
      var table = Staff.OfficeSecurityRestriction(dataService, otherOfficePrivilege, Fields.OfficeKey,
        multiOfficeExpression => expression.Restrict(!multiOfficeExpression));
      // The cast to object compares the reference directly, ignoring any equality operator the
      // type defines.
      if ((object)table == null)
      {
        return null;
      }

      return dataService.QueryTable(table);
    }

    /// <summary>
    /// Checks for project task changes.
    /// </summary>
    /// <param name="dataSource">The dataSource set containing the schedule items to verify.</param>
    /// <param name="scheduleItemKeyToFilter">The schedule item key to filter out of the results.</param>
    /// <param name="checkTaskOnly">True if only tasks should be checked for updates, false to include projects in the checks.</param>
    /// <returns>True if additions, deletions, or edits took place, false otherwise.</returns>
    public static bool CheckForProjectTaskChanges([NotNull] DataSet dataSource, [CanBeNull] int? scheduleItemKeyToFilter, bool checkTaskOnly)
    {
      string scheduleItemFilter = null;
      if (scheduleItemKeyToFilter != null)
      {
        scheduleItemFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} <> {1}", ScheduleItemEntity.ScheduleItemKey, scheduleItemKeyToFilter.Value);
      }

      // tables that need to be checked.
      var tables = new Dictionary<string, string>(11);
      // Every table listed here must exist in dataSource. A missing one throws.
      if (!checkTaskOnly)
      {
        tables.Add(ProjectEntity._TableName, null);
        tables.Add(ProjectExtensionEntity._TableName, null);
      }

      tables.Add(TaskEntity._TableName, null);
      tables.Add(ScheduleItemEntity._TableName, scheduleItemFilter);
      tables.Add(ScheduleItemAssignmentEntity._TableName, scheduleItemFilter);
      tables.Add(ScheduleItemReminderRecordedEventEntity._TableName, scheduleItemFilter);

      foreach (string tableName in tables.Keys)
      {   
        // Unchanged rows are skipped. The schedule item filter leaves out the given item's own
        // rows.
        if (dataSource.Tables[tableName].Select(tables[tableName], null, DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0)
        {
          return true;
        }
      }

      var formatter = new DataSetExpressionFormatter();
      string customValueFilter = string.Format(formatter, "{0:@} = {1}", CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey);
      if (!checkTaskOnly)
      {
        customValueFilter = customValueFilter + string.Format(formatter, " OR {0:@} = {1}", CustomFieldEntity.TableInformationKey, TableInfo.Project.TableInformationKey);
      }

      // A custom value counts when its custom field belongs to tasks, or to projects as well when
      // those are checked.
      foreach (DataRow parentRow in dataSource.Tables[CustomFieldEntity._TableName].Select(customValueFilter))
      {
        foreach (DataRow dataRow in parentRow.GetChildRows("FK_Custom_Value__Custom_Field"))
        {
          if (dataRow.RowState != DataRowState.Unchanged)
          {
            return true;
          }
        }
      }

      string scheduleItemLinkGroupFilter = string.Format(formatter, "{0:@} = {1}", 
        LinkGroupEntity.TableInformationKey, TableInfo.ScheduleItem.TableInformationKey);
      if (scheduleItemKeyToFilter != null)
      {
        scheduleItemLinkGroupFilter = scheduleItemLinkGroupFilter + string.Format(
         formatter, " AND {0:@} <> {1}", LinkGroupEntity.RowKey, scheduleItemKeyToFilter);
      }

      foreach (DataRow parentLinkGroup in dataSource.Tables[LinkGroupEntity._TableName].Select(scheduleItemLinkGroupFilter))
      {
        // A link group counts as changed when it or any of its links changed.
        if (parentLinkGroup.RowState != DataRowState.Unchanged)
        {
          return true;
        }

        foreach (DataRow linkRow in parentLinkGroup.GetChildRows("FK_Link__Link_Group"))
        {
          if (linkRow.RowState != DataRowState.Unchanged)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    ///  Formats the staff for the assigned staff for the supplied schedule item model.
    /// </summary>
    /// <param name="model">The schedule item model.</param>
    /// <param name="cache">The data set currently being used as a cache for client and engagement data.</param>
    /// <param name="staffIdListColumn">The staff id list column.</param>
    /// <param name="staffListColumn">The staff list column.</param>
    /// <param name="dataService">The data service.</param>
    private static void FormatStaffList(ScheduleItemGroupModel model, DataSet cache, string staffIdListColumn, string staffListColumn, IDataService dataService) 
    {
      StringBuilder staffList = new StringBuilder();
      StringBuilder staffIdList = new StringBuilder();
      string filterDescription = null;
      if (model.StaffQualificationsFilterKey != null)
      {
        filterDescription = Project.GetData(cache, FilterEntity._TableName, FilterEntity.FilterKey, model.StaffQualificationsFilterKey.Value, FilterEntity.Description, dataService) as string;
      }

      if (model.StaffAssignments.Count > 0)
      {
        // Names are joined with "; ". For example, two staff give "A; B".
        string delimeter = string.Empty;
        foreach (var assignment in model.StaffAssignments)
        {
          staffIdList.Append(delimeter);
          staffIdList.Append(Project.GetData(cache, StaffEntity._TableName, 
            StaffEntity.StaffKey, assignment.StaffKey,
            StaffEntity.StaffId, dataService));
          staffList.Append(delimeter);
          staffList.Append(Project.GetData(cache, StaffEntity._TableName, 
            StaffEntity.StaffKey, assignment.StaffKey,
            StaffEntity.Description, dataService));
          delimeter = "; ";
        } 
      } 

      // The filter description is always overwritten, with null when no filter key is set.
      model.StaffQualificationsFilterDescription = filterDescription;
      // A null column name skips that list. Project callers pass null for the id list.
      if (staffIdListColumn != null)
      {
        model.DataSourceRow[staffIdListColumn] = staffIdList.ToString();
      }
      
      if (staffListColumn != null)
      {
        model.DataSourceRow[staffListColumn] = staffList.ToString();
      } 
    }
  }
}
