/*
 * Provides a task lookup editor whose drop-down grid lists tasks, narrowed by optional project,
 * engagement, client and activity-method keys and by an open-only flag. Property setters call
 * RebuildRequiredFilter or RebuildSystemFilter, and RebuildRequiredFilter ends in
 * RebuildExpression, which builds the task query, marks each task as assigned or not to one staff
 * member, and sets the information icon tooltip. When no project, engagement or client is given,
 * or an engagement is given without a client or project, the icon is shown and the query keeps
 * only open tasks assigned to that staff member. The grid groups rows on the assignment column,
 * and Convert turns each group value into its header text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Controls.Grid {
	/// <summary>
	/// Implements IEditorDataFilter itself so that the group-by header editor created in the
	/// constructor calls back into Convert.
	/// </summary>
	public class TaskSearchTextBox : SearchUltraTextEditor, IEditorDataFilter {
        /// <summary>
        /// Holds each task's assigned staff key, which is null when the task is not assigned to
        /// that staff member; the grid sorts and groups on it, and Convert labels each group.
        /// </summary>
        private const string GroupByOrderColumnName = "groupByOrder";
        /// <summary>
        /// Computed per schedule item from its staff assignment method; the column is marked
        /// NotPersisted.
        /// </summary>
        private const string IsInWorkQueueColumnName = "IsInWorkQueue";
	    #region Member Variables

		/// <summary>
		/// Scope keys read by RebuildRequiredFilter: a project key takes precedence over an
		/// engagement key, which takes precedence over a client key.
		/// </summary>
		private int? _filterByClientKey;
        private int? _filterByEngagementKey;
        private int? _filterByProjectKey;
        private ActivityMethod? _filterByActivityMethod;
        /// <summary>
        /// Null means RebuildExpression uses the signed-in user's staff key instead.
        /// </summary>
        private int? _staffKey;
        /// <summary>
        /// Staff id and description for the staff key in use; RebuildExpression loads it on first
        /// need, and only the StaffKey setter clears it.
        /// </summary>
        private DataRow _cachedStaffRow;
        private bool _filterOpenOnly;

        private readonly Image _taskImage;
        /// <summary>
        /// Its Visible flag also acts as state: RebuildRequiredFilter sets it, and
        /// RebuildExpression reads it to decide whether to limit rows to assigned, open tasks.
        /// </summary>
        private readonly OpenProjectsOnlyShortcutFilterControl.InformationIconInfo _infoIcon;
        /// <summary>
        /// Used only to draw group-by row headers; because its DataFilter is this instance, header
        /// values pass through Convert.
        /// </summary>
        private readonly UltraTextEditor _groupByColumnTextEditor;
        #endregion

	    #region Events

        /// <summary>
        /// Raised only after the multi-office view check passes and the base edit has run.
        /// </summary>
        public event EditItemEventHandler EditedTask;

	    #endregion

        #region Constructors

        public TaskSearchTextBox() {
            _groupByColumnTextEditor = new UltraTextEditor { DataFilter = this };

            _infoIcon = new OpenProjectsOnlyShortcutFilterControl.InformationIconInfo { ToolTipTitle = ControlStrings.TaskSearchTextBox_ResultsLimitedToolTipTitle, Visible = true };

            _taskImage = Practice.Images.Loader.LoadImage("ActionsAddTask", TelveTro.Common.ResourceLoader.ImageTypes.Default);
            
            // The shortcut filter caption is passed as a delegate, so the glossary term is read
            // each time the text is built rather than once here.
            InitializerInformation = new DropDownSearchFilterIntializer {
                Entity = TaskEntity.Instance,
                ShortcutFilterControlInitializer = () => new OpenProjectsOnlyShortcutFilterControl(
                                                                    "TaskSearchTextBox",
                                                                    () => StringFormatter.Format(ControlStrings.TaskSearchTextBox_OpenTasksOnlyCheckboxText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Task).Plural),
                                                                    _infoIcon),
                MinimumSize = new Size(800, 200)
            };
            // Must follow the InitializerInformation assignment, because BuildColumnDescriptors
            // clears and refills its Columns collection.
            BuildColumnDescriptors();

            SearchTextParent.AutoCompleter = new TaskAutoCompleter();
		    SearchTextParent.TableName = "Task";
            SearchTextParent.ChildKeyMember = TaskEntity.TaskKey;
            // Matches the hidden zero-width string column added in BuildColumnDescriptors.
            SearchTextParent.ChildIdMember = "task_order_description";

            OnTheFlyStrings = new TaskOnTheFlyStrings();

            SearchEditorWithText.InitializeLayout += TaskSearchTextBox_InitializeLayout;

            // The null check happens once, here: if the static delegate is unset at construction,
            // this instance never gets a create delegate. If it is set, the lambda reads the
            // static property again at call time.
            CreateScreenDelegate = CreateOnTheFlyScreenDelegate != null ? startingClass => CreateOnTheFlyScreenDelegate(this) : null; 

            // Caps typed text at the precision of the sheet entry task order description column.
            DefaultMaxLength = SheetEntryEntity.TaskTaskOrderDescriptionColumnDescriptor.Precision;

            // Without a current authorization, AllowAdd, AllowEdit and AllowDelete keep the base
            // class values.
            var current = ServiceManager.TryGetCurrentAuthorization;
            if (current != null)
	        {
	            var privs = current.Privileges;
	            // This stores the privilege in base.AllowAdd; the overridden getter still also
	            // requires a project key.
	            AllowAdd = privs.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add);
                AllowEdit = privs.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit);
                AllowDelete = privs.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete);
	        }

            FinishConstructorInitialization();

            // Skipped in the designer because RebuildRequiredFilter leads to RebuildExpression,
            // which queries the data service for the staff row.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                RebuildRequiredFilter();
            }
        }

        /// <summary>
        /// Rebuilds the whole column set from current glossary terms and strings, so
        /// PerformTranslation can call it again after a language change.
        /// </summary>
        private void BuildColumnDescriptors()
        {
            var terms = GlossaryTerms.Instance;

            var clientSingular = terms.GetGlossaryTerm(CustomTerm.Singular_Client).Singular;
            var activitySingular = terms.GetGlossaryTerm(CustomTerm.Singular_Activity).Singular;
            var projectSingular = terms.GetGlossaryTerm(CustomTerm.Singular_Project).Singular;
            // The singular task wording comes from the plural task glossary entry.
            var taskSingular = terms.GetGlossaryTerm(CustomTerm.Plural_Task).Singular;
            var staffQualificationSingular = terms.GetGlossaryTerm(CustomTerm.Singular_StaffQualification).Singular;

            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new [] {
				new GridColumnDescriptor(TaskEntity.TaskKey) {IsKeyValue = true},
				new GridColumnDescriptor(TaskEntity.CompletionOrder) {Label = ControlStrings.TaskSearchTextBox_OrderColumnHeader},
				GridColumnDescriptor.ForString("task_order_description", () => string.Empty, width: 0),
				new GridColumnDescriptor(TaskEntity.Description) {Label = StringFormatter.Format(ControlStrings.TaskSearchTextBox_TaskDescriptionColumnHeader, taskSingular), Width = 3},
				new GridColumnDescriptor(TaskEntity.ActivityActivityId) {Label = activitySingular, ColumnChooserCaption = StringFormatter.Format(ControlStrings.TaskSearchTextBox_ActivityColumnChooserCaption, activitySingular), Width = 2},
				new GridColumnDescriptor(TaskEntity.ActivityDescription) {Label = StringFormatter.Format(ControlStrings.TaskSearchTextBox_ActivityDescriptionColumnHeader, activitySingular), Width = 3, HiddenByDefault = true},
				new GridColumnDescriptor(TaskEntity.ClientClientId) {Label = clientSingular, ColumnChooserCaption = StringFormatter.Format(ControlStrings.TaskSearchTextBox_ClientColumnChooserCaption, clientSingular), Width = 2, HiddenByDefault = true},
				new GridColumnDescriptor(TaskEntity.GalsaVelscription) {Label = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Task", (string)TaskEntity.GalsaVelscription), Width = 3, HiddenByDefault = true},
				new GridColumnDescriptor(ClientEntity.Name1ColumnDescriptor) {Label = StringFormatter.Format(ControlStrings.ProjectBandedSearchTextBox_ClientName1ColumnHeader, clientSingular), Width = 3, HiddenByDefault = true},
				new GridColumnDescriptor(TaskEntity.ProjectTemplateProjectTemplateId) {Label = projectSingular, ColumnChooserCaption = StringFormatter.Format(ControlStrings.TaskSearchTextBox_ProjectIdColumnChooserCaption, projectSingular), Width = 2, HiddenByDefault = true},
				new GridColumnDescriptor(TaskEntity.ProjectDescription) {Label = StringFormatter.Format(ControlStrings.TaskSearchTextBox_ProjectDescriptionColumnHeader, projectSingular), Width = 3, HiddenByDefault = true},
				new GridColumnDescriptor(TaskEntity.Ready) {Label = ControlStrings.TaskSearchTextBox_ReadyColumnHeader, Width = 1},
				new GridColumnDescriptor(TaskEntity.TrackingDescriptionDescription) {Label = ControlStrings.TaskSearchTextBox_TrackingColumnHeader, Width = 2},
				new GridColumnDescriptor(TaskEntity.ActualStartDate) {Label = ControlStrings.TaskSearchTextBox_StartedColumnHeader, Width = 2},
				new GridColumnDescriptor(TaskEntity.ActualCompleteDate) {Label = ControlStrings.TaskSearchTextBox_CompletedColumnHeader, Width = 2},
				new GridColumnDescriptor(TaskEntity.TargetStartDate) {Label = ControlStrings.TaskSearchTextBox_TargetStartColumnHeader, Width = 2},
				new GridColumnDescriptor(TaskEntity.TargetCompleteDate) {Label = ControlStrings.TaskSearchTextBox_TargetCompleteColumnHeader, Width = 2},
				new GridColumnDescriptor(TaskEntity.AssignedStaffList) {Label = terms.GetGlossaryTerm(CustomTerm.Plural_ActivityResponsible).Singular, Width = 2},
				new GridColumnDescriptor(ScheduleItemEntity.StaffQualificationsFilterDescription) {Label = StringFormatter.Format(ControlStrings.TaskSearchTextBox_StaffQualificationColumnHeader, staffQualificationSingular), Width = 2, HiddenByDefault = true},
                new GridColumnDescriptor(new DataColumnDescriptor(IsInWorkQueueColumnName, SqlDbType.Bit, 1, 0, null, DataColumnDescriptorOptions.NotPersisted)) {Label = ControlStrings.TaskSearchTextBox_InWorkQueueColumnHeader, Width = 2, HiddenByDefault = true},
                new GridColumnDescriptor(new DataColumnDescriptor(GroupByOrderColumnName, SqlDbType.Int, 1, 1, string.Empty)) {Label = string.Empty, Width = 0, RequiredSortColumn = true, RequiredSortColumnDirection = SortIndicator.Descending}
            });
        }

        /// <summary>
        /// Wires group-by headers on the groupByOrder column to the editor whose DataFilter is this
        /// control, so each group caption comes from Convert.
        /// </summary>
        private void TaskSearchTextBox_InitializeLayout(object sender, InitializeLayoutEventArgs e) { 
            GridEffects.ApplyGroupBySectionSeparatorsEffect(e.Layout, GroupByOrderColumnName, _groupByColumnTextEditor);
            GridEffects.ApplyColumnChooserEffect(e.Layout);
            var band = e.Layout.Bands[0];
            band.Override.RowSelectorAppearance.Image = _taskImage;
            GridEffects.ApplyBooleanCheckImageColumnEffect(band);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Adding is offered only while a project key is set, because the getter also needs
        /// FilterByProjectKey to have a value.
        /// </summary>
        public override bool AllowAdd {
            get { return FilterByProjectKey.HasValue && base.AllowAdd; }
            set { base.AllowAdd = value; }
        }

        public static TelveTro.Common.Controls.OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

        /// <summary>
        /// Setting a different key drops the cached staff row so RebuildExpression queries the new
        /// staff member's id and description.
        /// </summary>
        [DefaultValue(null)]
	    public int? StaffKey
	    {
            get { return _staffKey; }
            set
            {
                if (_staffKey != value)
                {
                    _staffKey = value;
                    _cachedStaffRow = null;
                    RebuildExpression();
                }
            }
	    }

        /// <summary>
        /// Like the other scope setters, an unchanged value is ignored; a change rebuilds both the
        /// required filter and the query expression.
        /// </summary>
        [DefaultValue(null)]
        public int? FilterByClientKey
        {
            get { return _filterByClientKey; }
            set
            {
                if (_filterByClientKey != value)
                {
                    _filterByClientKey = value;
                    RebuildRequiredFilter();
                }
            }
        }

        [DefaultValue(null)]
        public int? FilterByEngagementKey
        {
            get { return _filterByEngagementKey; }
            set
            {
                if (_filterByEngagementKey != value)
                {
                    _filterByEngagementKey = value;
                    RebuildRequiredFilter();
                }
            }
        }

        [DefaultValue(null)]
        public int? FilterByProjectKey
        {
            get { return _filterByProjectKey; }
            set
            {
                if (_filterByProjectKey != value)
                {
                    _filterByProjectKey = value;
                    RebuildRequiredFilter();
                }
            }
        }

        /// <summary>
        /// Changes only SystemFilter; the custom expression and the info icon are left as they are.
        /// </summary>
        [DefaultValue(false)]
        public bool FilterOpenOnly
        {
            get { return _filterOpenOnly; }
            set
            {
                if (_filterOpenOnly != value)
                {
                    _filterOpenOnly = value;
                    RebuildSystemFilter();
                }
            }
        }

        [DefaultValue(null)]
        public ActivityMethod? FilterByActivityMethod
        {
            get { return _filterByActivityMethod; }
            set
            {
                if (_filterByActivityMethod != value)
                {
                    _filterByActivityMethod = value;
                    RebuildRequiredFilter();
                }
            }
        }

	    #endregion

        #region Methods

        /// <summary>
        /// With open-only off, the filter stays null, so any previous tracking restriction is
        /// removed.
        /// </summary>
        private void RebuildSystemFilter()
        {
            Expression filter = null;

            if (_filterOpenOnly)
            {
                // Excludes tasks whose tracking description is Completed or Cancelled.
                filter &= Fields.TrackingDescriptionKey.NotIn(Enumerations.TrackingDescription.Completed, Enumerations.TrackingDescription.Cancelled);
            }

            SystemFilter = filter;
        }

        /// <summary>
        /// Chooses the narrowest available scope, sets the info icon visibility to match, adds the
        /// activity-method rule, then rebuilds the query, which depends on that visibility.
        /// </summary>
        private void RebuildRequiredFilter()
        {
            Expression filter = null;

            // Starting from hidden means each branch below only needs to show the icon where
            // results will be limited.
            _infoIcon.Visible = false; //Set visible to false, later we may set to true if neccessary

            if (_filterByProjectKey.HasValue)
            {
                filter &= Fields.ProjectKey == _filterByProjectKey.Value; //if filtering on project, we don't care about engagement and client
            }
            else if (_filterByEngagementKey.HasValue)
            {
                // With both engagement and client keys, the engagement key alone is matched.
                if (_filterByClientKey.HasValue)
                {
                    filter &= Fields.EngagementKey == _filterByEngagementKey.Value;
                }
                else
                {
                    // Takes the template key of the given engagement, joins it to Inactive
                    // engagements sharing that template, and keeps their keys; the given
                    // engagement itself matches only if its status is Inactive.
                    filter &= Fields.EngagementKey.In(//Engagement
                        Entities.Engagement
                            .Restrict(Fields.EngagementKey == _filterByEngagementKey.Value)
                            .DropAllBut(Fields.EngagementTemplateKey)
                            .Join(//DEngagement 
                                Entities.Engagement.Restrict(Fields.EngagementStatusKey == TelveTro.PracticeSchema.Enumerations.EngagementStatus.Inactive)
                                    .DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey), 
                                Fields.EngagementTemplateKey) //Get Draft engagements for only the passed in Engagement
                            .DropAllBut(Fields.EngagementKey)
                    );

                    // This scope is treated as broad, so RebuildExpression will also limit rows to
                    // assigned, open tasks.
                    _infoIcon.Visible = true;
                }
            }
            else if (_filterByClientKey.HasValue)
            {
                filter &= Fields.EngagementClientKey == _filterByClientKey.Value;
            }
            else
            {
                // No scope key at all: the icon is shown and RebuildExpression limits rows to the
                // staff member's assigned, open tasks.
                _infoIcon.Visible = true;
            }

            if (_filterByActivityMethod.HasValue)
            {
                // Tasks whose activity has no method are kept alongside those matching the chosen
                // method.
                filter &= Fields.ActivityActivityMethodKey.IsNull() |
                          Fields.ActivityActivityMethodKey == _filterByActivityMethod.Value;
            }
            

            RequiredFilter = filter;

            RebuildExpression();
        }

        /// <summary>
        /// Builds the task query for the current staff member and refreshes the info icon tooltip;
        /// callers must set the icon visibility first, because it decides the extra restriction.
        /// </summary>
        private void RebuildExpression()
        {
            var groupByOrderField = new FieldReference(GroupByOrderColumnName);
            var terms = GlossaryTerms.Instance;
            var projectTerm = terms.GetGlossaryTerm(CustomTerm.Plural_Task);
            var engagementTerm = terms.GetGlossaryTerm(CustomTerm.Singular_Client);
            var staffTerm = terms.GetGlossaryTerm(CustomTerm.Plural_ActivityResponsible);

            // For example, with StaffKey null and the signed-in user's staff key 42, assignments
            // are matched against 42.
            var currStaffKey = _staffKey ?? ServiceManager.CurrentAuthorization.StaffKey;
            // The staff row is fetched only when the cache is empty, so repeated rebuilds for the
            // same staff skip the query.
            if (_cachedStaffRow == null)
            {
                _cachedStaffRow = DataService.QueryRow(//Staff
                    Entities.Staff
                    .Restrict(Fields.StaffKey == currStaffKey)
                    .DropAllBut(Fields.StaffId, Fields.Description)
                );
            }

            var staffText = GetStaffIdAndDescriptionText();
            // An empty text means no staff row was found, so the tooltip uses the wording without
            // a staff name.
            if (string.IsNullOrEmpty(staffText)) //There is no staff, show the invalid staff message
            {
                _infoIcon.ToolTipText = StringFormatter.Format(ControlStrings.TaskSearchTextBox_InfoIconToolTipTextInvalidStaff, projectTerm.Plural, engagementTerm.Singular);
            }
            else
            {
                _infoIcon.ToolTipText = StringFormatter.Format(ControlStrings.TaskSearchTextBox_InfoIconToolTipText, projectTerm.Plural, staffTerm.Singular, staffText, engagementTerm.Singular);
            }

            SearchTextParent.CustomExpression = 
                    Entities.Task //Task
                    .LeftJoin(//SIA - need assignment to pass along to client, staff and scheduleItem
                        Entities.ScheduleItemAssignment
                        .Restrict(Fields.StaffKey == currStaffKey)
                        .DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey)
                        .Rename(Fields.StaffKey, Fields.AssignedStaffKey), //SIA
                        Fields.ScheduleItemKey
                    )
                    .Restrict(_infoIcon.Visible ? ((Fields.AssignedStaffKey.IsNotNull()) & Expression.Constant(//Engagements may be drafts so fix that
                            Fields.TrackingDescriptionKey.NotIn(Enumerations.TrackingDescription.Completed, Enumerations.TrackingDescription.Cancelled))) : null)
                    .Join(//Client
                        Entities.Client
                        .DropAllBut(Fields.ClientKey, Fields.Name1)
                        .Rename(Fields.ClientKey, Fields.EngagementClientKey), //Client
                        Fields.EngagementClientKey
                    )
                    .Join(//ScheduleItem - need to check scheduling type for Work Queue or getting back everything
                        Entities.ScheduleItem
                        .Extend(new FieldReference(IsInWorkQueueColumnName), //Scheduling type determines if it is in the work queue folder
                            Expression.IfThenElse(Fields.StaffAssignmentMethodKey == StaffAssignmentMethod.WorkQueue,
                                (Expression)true,
                                (Expression)false)
                        )
                        .DropAllBut(new FieldReference(IsInWorkQueueColumnName), Fields.StaffQualificationsFilterDescription, Fields.ScheduleItemKey), //ScheduleItem
                        Fields.ScheduleItemKey
                    )
                    .Extend(groupByOrderField, Fields.AssignedStaffKey);//this is the 1 or 0 of assigned or not assigned. we sort desc so assigned are at the top
        }

        /// <summary>
        /// Returns the formatted staff id and description from the cached row, or an empty string
        /// when no row was loaded.
        /// </summary>
        private string GetStaffIdAndDescriptionText()
        {
            if (_cachedStaffRow != null)
            {
                return StringFormatter.Format(ControlStrings.TaskSearchTextBox_StaffIdAndDescription, _cachedStaffRow.Field<string>("staff_id"), _cachedStaffRow.Field<string>("description"));
            }

            return string.Empty;
        }

        /// <summary>
        /// Blocks deletion with a message when the multi-office check on the task's schedule item
        /// fails for the delete privileges; otherwise the base deletion runs.
        /// </summary>
        protected override void DeleteEntry(object itemValue)
        {
            // itemValue is cast to int, so a value of any other type throws here before any check.
            if (!Project.CheckScheduleItemHasMultipleOfficeRole(ServiceManager.CurrentDataService, ((Entities.Task)
                .Restrict(Fields.TaskKey == (int)itemValue)
                .DropAllBut(Fields.ScheduleItemKey)),
            Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSS,
            Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSO))
            {
                var message = StringFormatter.Format(ControlStrings.TaskSearchTextBox_InsufficientMultiOfficeDeletePrivilegesPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Task).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Engagement).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Client).Plural);
                MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            base.DeleteEntry(itemValue);
        }

        /// <summary>
        /// Editing checks the project view privileges rather than the edit privileges, and only a
        /// successful check reaches the base edit and the EditedTask event.
        /// </summary>
        protected override void EditEntry(object itemValue)
        {
            if (!Project.CheckScheduleItemHasMultipleOfficeRole(ServiceManager.CurrentDataService, ((Entities.Task)
                .Restrict(Fields.TaskKey == (int)itemValue)
                .DropAllBut(Fields.ScheduleItemKey)),
                Privileges.CSP_Data_SchItem_Project_View_MOSS,
                Privileges.CSP_Data_SchItem_Project_View_MOSO))
            {
                var message = StringFormatter.Format(ControlStrings.TaskSearchTextBox_InsufficientMultiOfficeViewPrivilegesPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Task).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Engagement).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Client).Plural);
                MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

			base.EditEntry(itemValue);
            // The handler is copied to a local first so it cannot become null between the check
            // and the call.
            var handler = EditedTask;
            if (handler != null) { handler(this, new EditExistingItemEventArgs(itemValue)); }
        }

	    /// <summary>
	    /// Rebuilds columns, tooltip title and tooltip text with the current culture's strings
	    /// before the base translation runs.
	    /// </summary>
	    public override void PerformTranslation() {
	        BuildColumnDescriptors();
            _infoIcon.ToolTipTitle = ControlStrings.TaskSearchTextBox_ResultsLimitedToolTipTitle;
            RebuildExpression();
	        base.PerformTranslation();
	    }
	    #endregion

        #region IEditorDataFilter
        /// <summary>
        /// Only owner-to-editor conversions are handled: the group-by value becomes the header
        /// caption text.
        /// </summary>
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
            {
                conversionArgs.Handled = true; //This means not to bother having the editor do anything, which it wouldn't know how to handle otherwise and doesn't need to know how to handle.
                // A non-null staff key gives the assigned caption, and null gives the not-assigned
                // caption; both include the current staff id and description.
                var staffKey = conversionArgs.Value as int?;
                return staffKey != null ? 
                    StringFormatter.Format(ControlStrings.TaskSearchTextBox_AssignedGroupByRowText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Task).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_ActivityResponsible).Singular, GetStaffIdAndDescriptionText() ?? string.Empty) :
                    StringFormatter.Format(ControlStrings.TaskSearchTextBox_NotAssignedGroupByRowText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_Task).Plural, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Plural_ActivityResponsible).Singular, GetStaffIdAndDescriptionText() ?? string.Empty);
            }

            // Values going the other way are returned unchanged and not marked handled.
            return conversionArgs.Value;
        }
        #endregion
    }
}
