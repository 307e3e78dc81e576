/*
 * Provides a project search box whose drop-down grid lists projects joined with client, schedule
 * item, GoFileRoom workflow and the current staff member's assignments, split into assigned and
 * not-assigned sections. The constructor sets the column descriptors, hooks the grid layout event
 * and the auto-completer, and builds the first query. The staff key in effect is StaffKey, or the
 * signed-in user's key when StaffKey is null. A cached staff row supplies the staff id and
 * description for tooltip and section header text; it is cleared whenever StaffKey changes. The
 * shared _infoIcon links the shortcut filter control to the query: while it is visible,
 * RebuildExpression limits results to open projects assigned to that staff.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using ImageLoader = TelveTro.Practice.Images.Loader;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Serves as its own editor data filter: cell values of the group-by column pass through
    /// Convert on the way to the separator editor, and Convert turns them into section header text.
    /// </summary>
    public class ProjectBandedSearchTextBox : ProjectSearchTextBoxBase, IEditorDataFilter
    {
        /// <summary>
        /// Computed column that holds the staff key from the left-joined assignment, so it is
        /// non-null only for projects assigned to the staff in effect; it drives both the
        /// descending required sort and the section separators.
        /// </summary>
        private const string GroupByOrderColumnName = "groupByOrder";
        /// <summary>
        /// Computed bit column, built in BuildBaseExpression as true only when the schedule item's
        /// staff assignment method is WorkQueue.
        /// </summary>
        private const string IsInWorkQueueColumnName = "IsInWorkQueue";

        /// <summary>
        /// Static, so every instance shares one image, and each new instance reloads it and
        /// overwrites the shared value.
        /// </summary>
        private static Image _projectImage;

        /// <summary>
        /// Null means BuildBaseExpression falls back to the current authorization's staff key.
        /// </summary>
        private int? _staffKey;
        /// <summary>
        /// Holds the staff_id and description row for the staff key in effect; null makes the next
        /// BuildBaseExpression query it again.
        /// </summary>
        private DataRow _cachedStaffRow;

        /// <summary>
        /// Shared with the shortcut filter control; its Visible flag decides whether
        /// RebuildExpression adds the assigned-and-open restriction, and BuildBaseExpression keeps
        /// its tooltip text in step with the staff.
        /// </summary>
        private readonly OpenProjectsOnlyShortcutFilterControl.InformationIconInfo _infoIcon;

        /// <summary>
        /// Editor for the group-by separator rows; setting DataFilter to this instance is what
        /// routes its values through Convert.
        /// </summary>
        private readonly UltraTextEditor _groupByColumnTextEditor;

        public ProjectBandedSearchTextBox()
        {
            // Assigns the static field, so this runs again for every instance created.
            _projectImage = ImageLoader.LoadImage("ActionsAddProject", TelveTro.Common.ResourceLoader.ImageTypes.Default);

            _groupByColumnTextEditor = new UltraTextEditor
            {
                DataFilter = this
            };

            _infoIcon = new OpenProjectsOnlyShortcutFilterControl.InformationIconInfo
            {
                ToolTipTitle = ControlStrings.ProjectBandedSearchTextBox_ResultsLimitedToolTipTitle,
                Visible = true
            };

            // Override base column descriptors to add fields for the grid & grouping functionality
            InitializerInformation = new DropDownSearchFilterIntializer
                                         {
                                             Entity = ProjectEntity.Instance,
                                             ShortcutFilterControlInitializer =
                                                 () => new OpenProjectsOnlyShortcutFilterControl(
                                                     "OpenProjectsOnlyShortcutFilterControl",
                                                     () => ControlStrings.ProjectBandedSearchTextBox_OpenProjectsOnlyCheckBox.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Plural), _infoIcon),
                                             MinimumSize = new Size(400, 0)
                                         };

            // Replaces the descriptor list with this control's own columns, including the computed
            // group-by and work-queue columns.
            BuildColumns(InitializerInformation.Columns);

            // Layout setup must run per layout, because the separator and check-image effects are
            // applied to the grid's bands at that point.
            SearchEditorWithText.InitializeLayout += Search_InitializeLayout;

            var autoCompleter = new ProjectAutoCompleter();
            SearchTextParent.AutoCompleter = autoCompleter;
            // The auto-completer gets a fresh base expression before each start, so it follows the
            // current staff key, but it never receives the restriction that RebuildExpression
            // adds.
            autoCompleter.BeforeAutoCompleteStart += autoCompleter_BeforeAutoCompleteStart;

            // In the designer host this call is skipped, so no staff query or expression build
            // runs at design time.
            if (!ZenlelixEnvironment.InVisualStudio)
                RebuildRequiredFilter();
        }

        private void autoCompleter_BeforeAutoCompleteStart(object sender, EventArgs e)
        {
            var autoCompleter = (ProjectAutoCompleter)sender;
            // Only the unrestricted base expression is used here; the open-and-assigned filter
            // applies only to SearchTextParent.CustomExpression.
            autoCompleter.BaseExpression = BuildBaseExpression();
        }

        private static void BuildColumns(List<GridColumnDescriptor> columns)
        {
            var terms = GlossaryTerms.Instance;
            var projectTerm = terms.GetGlossaryTerm(C.Project).Singular;
            var clientTerm = terms.GetGlossaryTerm(C.Client).Singular;
            var staffTerm = terms.GetGlossaryTerm(C.Staff).Singular;
            var staffQualificationTerm = terms.GetGlossaryTerm(C.StaffQualifications).Singular;

            // Clearing first lets PerformTranslation call this again and get labels in the new
            // language instead of duplicate columns.
            columns.Clear();
            // The last descriptor, groupByOrder, has zero width and is a required descending sort
            // column, so rows stay ordered by assignment section.
            columns.AddRange(new[]
            {
                new GridColumnDescriptor(ProjectEntity.ProjectKey)
                {
                    // Marks the project key as the row's key value.
                    IsKeyValue = true,
                },
                new GridColumnDescriptor(ProjectEntity.EngagementClientClientId)
                {
                    Label = clientTerm,
                    ColumnChooserCaption = ControlStrings.ProjectBandedSearchTextBox_ClientIdColumnChooserCaption.Format(clientTerm),
                    SortOption = GridColumnSortOption.Normal,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.EngagementClientGalsaVelscription)
                {
                    Label = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Engagement", (string)EngagementEntity.GalsaVelscription),
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ClientEntity.Name1ColumnDescriptor)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_ClientName1ColumnHeader.Format(clientTerm),
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.ProjectNumber)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_ProjectNumberColumnHeader.Format(projectTerm),
                    Width = 2
                },
                new GridColumnDescriptor(ProjectEntity.ProjectTemplateProjectTemplateId)
                {
                    Label = projectTerm,
                    ColumnChooserCaption = ControlStrings.ProjectBandedSearchTextBox_ProjectIdColumnChooserCaption.Format(projectTerm),
                    Width = 2,
                    SortOption = GridColumnSortOption.Normal,
                },
                new GridColumnDescriptor(ProjectEntity.Description)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_ProjectDescriptionColumnHeader.Format(projectTerm),
                    Width = 3
                },
                new GridColumnDescriptor(ProjectEntity.CurrentDueDate)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_DueColumnHeader,
                    Width = 2
                },
                new GridColumnDescriptor(ProjectEntity.TrackingDescriptionDescription)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_TrackingColumnHeader,
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.ReceivedDate)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_ReceivedColumnHeader,
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.ActualStartDate)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_StartedColumnHeader,
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.ActualCompleteDate)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_CompletedColumnHeader,
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.TargetStartDate)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_TargetStartColumnHeader,
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.TargetCompleteDate)
                {
                    Label = ControlStrings.ProjectBandedSearchTextBox_TargetCompleteColumnHeader,
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ProjectEntity.AssignedStaffList)
                {
                    Label = staffTerm,
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(ScheduleItemEntity.StaffQualificationsFilterDescription)
                {
                    Label = ControlStrings.TaskSearchTextBox_StaffQualificationColumnHeader.Format(staffQualificationTerm),
                    Width = 2,
                    HiddenByDefault = true,
                },
                new GridColumnDescriptor(new DataColumnDescriptor(IsInWorkQueueColumnName, SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None))
                {
                    Label = ControlStrings.TaskSearchTextBox_InWorkQueueColumnHeader,
                    Width = 2,
                    HiddenByDefault = true,
                },
                new GridColumnDescriptor(GofileroomWorkflowEntity.Workflow)
                {
                    Label = Strings.ProjectSetupScreen_GoFileRoomWorkflow.Format(BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)),
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(GofileroomWorkflowEntity.WorkflowYear)
                {
                    Label = Strings.ManageProjectsView_GoFileRoomWorkflowYearColumnHeader.Format(BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)),
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(GofileroomWorkflowEntity.PeriodEnd)
                {
                    Label = Strings.ManageProjectsView_GoFileRoomWorkflowPeriodEndColumnHeader.Format(BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)),
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },
                new GridColumnDescriptor(GofileroomWorkflowEntity.PersonInCharge)
                {
                    Label = Strings.ManageProjectsView_GoFileRoomWorkflowPersonInCharge.Format(BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture)),
                    Width = 2,
                    HiddenByDefault = true,
                    DefaultSearchField = false,
                },

                new GridColumnDescriptor(new DataColumnDescriptor(GroupByOrderColumnName, SqlDbType.Int, 1, 1, string.Empty))
                {
                    Label = string.Empty,
                    Width = 0,
                    RequiredSortColumn = true,
                    RequiredSortColumnDirection = SortIndicator.Descending
                }
            });
        }

        /// <summary>
        /// Setting a different value clears the cached staff row and rebuilds the custom expression
        /// at once, so the query and tooltips follow the new staff.
        /// </summary>
        [DefaultValue(null)]
        public int? StaffKey
        {
            get { return _staffKey; }
            set
            {
                // An unchanged value does nothing, which avoids another staff query; for example,
                // setting null when the field is already null keeps the cache.
                if (_staffKey != value)
                {
                    _staffKey = value;
                    // Forces BuildBaseExpression, called through RebuildExpression, to query the
                    // row for the new staff key.
                    _cachedStaffRow = null;
                    RebuildExpression();
                }
            }
        }

        protected override bool RebuildRequiredFilter()
        {
            // The base result decides the icon: true hides it and drops the restriction, false
            // shows it and turns the restriction on.
            var result = base.RebuildRequiredFilter();
            _infoIcon.Visible = !result;
            // Rebuilding here applies the new icon state to the query straight away.
            RebuildExpression();
            return result;
        }

        public override void PerformTranslation()
        {
            // Rebuilt so the column labels pick up the current glossary terms and UI culture.
            BuildColumns(InitializerInformation.Columns);
            _infoIcon.ToolTipTitle = ControlStrings.ProjectBandedSearchTextBox_ResultsLimitedToolTipTitle;
            // Also refreshes the info icon tooltip text, which BuildBaseExpression formats from
            // glossary strings.
            RebuildExpression();
            base.PerformTranslation();
        }

        // Constructs the custom expression that gets passed the page
        private void RebuildExpression()
        {
            // Fields.StaffKey comes from the assignment left join restricted to the staff in
            // effect, so requiring it not null keeps only projects assigned to that staff, and the
            // tracking check drops Completed and Cancelled ones; otherwise null is passed.
            SearchTextParent.CustomExpression = BuildBaseExpression().Restrict(
                _infoIcon.Visible
                    ? Fields.StaffKey.IsNotNull() & Expression.Constant(Fields.TrackingDescriptionKey.NotIn(TrackingDescription.Completed, TrackingDescription.Cancelled))
                    : null);
        }

        // A simple base expression to work off of
        private Expression BuildBaseExpression()
        {
            var groupByOrder = new FieldReference(GroupByOrderColumnName);
            var terms = GlossaryTerms.Instance;
            var projectTerm = terms.GetGlossaryTerm(C.Project);
            var clientTerm = terms.GetGlossaryTerm(C.Client);
            var staffTerm = terms.GetGlossaryTerm(C.Staff);

            // For example, with StaffKey null and the signed-in user's staff key 42, every join
            // below uses 42.
            var staffKeyToUse = StaffKey ?? ServiceManager.CurrentAuthorization.StaffKey;

            if (_cachedStaffRow == null)
            {
                // Only staff id and description are kept. If the query yields null, the cache
                // stays null and the next call queries again.
                _cachedStaffRow = DataService.QueryRow(Entities.Staff.Restrict(Fields.StaffKey == staffKeyToUse).DropAllBut(Fields.StaffId, Fields.Description));
            }
            // The text is empty only when no staff row was cached.
            var staffIdAndDescriptionText = GetStaffIdAndDescriptionText();

            if (string.IsNullOrEmpty(staffIdAndDescriptionText))
            {
                // Cached staff row is empty...
                _infoIcon.ToolTipText = ControlStrings.ProjectBandedSearchTextBox_InfoIconToolTipTextInvalidStaff.Format(projectTerm.Plural, clientTerm.Singular);
            }
            else
            {
                // This tooltip names the staff by id and description to explain why results are
                // limited.
                _infoIcon.ToolTipText = ControlStrings.ProjectBandedSearchTextBox_InfoIconToolTipText.Format(projectTerm.Plural, staffTerm.Singular, staffIdAndDescriptionText, clientTerm.Singular);
            }

            // The left joins keep projects that have no workflow or no assignment to this staff.
            // The inner joins need a matching client, with the key renamed to EngagementClientKey,
            // and a schedule item carrying IsInWorkQueue. groupByOrder then copies the
            // assignment's StaffKey: an assigned project gets 42, an unassigned one gets null.
            return Entities.Project
                .LeftJoin(Entities.GofileroomWorkflow.DropAllBut(Fields.GofileroomWorkflowKey, Fields.Workflow, Fields.WorkflowYear, Fields.PeriodEnd, Fields.PersonInCharge), Fields.GofileroomWorkflowKey)
                .LeftJoin(Entities.ScheduleItemAssignment.Restrict(Fields.StaffKey == staffKeyToUse).DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey), Fields.ScheduleItemKey)
                .Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.Name1).Rename(Fields.ClientKey, Fields.EngagementClientKey), Fields.EngagementClientKey)
                .Join(Entities.ScheduleItem.Extend(new FieldReference(IsInWorkQueueColumnName), Expression.IfThenElse(
                    Fields.StaffAssignmentMethodKey == StaffAssignmentMethod.WorkQueue, true, false))
                    .DropAllBut(new FieldReference(IsInWorkQueueColumnName), Fields.StaffQualificationsFilterDescription, Fields.ScheduleItemKey), Fields.ScheduleItemKey)
                .Extend(groupByOrder, Fields.StaffKey);
        }

        /// <summary>
        /// Shared by the tooltips and the group header text, so both show the same staff label.
        /// </summary>
        private string GetStaffIdAndDescriptionText()
        {
            if (_cachedStaffRow != null)
            {
                // Reads the raw column names staff_id and description from the row returned by the
                // query in BuildBaseExpression.
                return ControlStrings.TaskSearchTextBox_StaffIdAndDescription.Format(_cachedStaffRow.Field<string>("staff_id"), _cachedStaffRow.Field<string>("description"));
            }

            // Empty when no staff row is cached, which BuildBaseExpression uses to pick the
            // invalid-staff tooltip.
            return string.Empty;
        }

        private void Search_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Separators are placed between groupByOrder values and drawn with the filtered
            // editor, so Convert supplies each section's caption.
            GridEffects.ApplyGroupBySectionSeparatorsEffect(e.Layout, GroupByOrderColumnName, _groupByColumnTextEditor, true);
            GridEffects.ApplyColumnChooserEffect(e.Layout);

            // Only the root band gets the project row-selector image and the boolean check-image
            // effect.
            var band = e.Layout.Bands[0];
            band.Override.RowSelectorAppearance.Image = _projectImage;
            GridEffects.ApplyBooleanCheckImageColumnEffect(band);
        }

        /// <summary>
        /// This method will convert the cell values for the "Group By" column.
        /// </summary>
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            // Only values headed to the editor are replaced; Handled is set so the editor shows
            // the returned text.
            if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
            {
                conversionArgs.Handled = true;

                var terms = GlossaryTerms.Instance;
                // A boxed staff key such as 42 passes the int? test and gives the assigned
                // caption; null or any non-int value gives the not-assigned caption.
                if (conversionArgs.Value as int? != null)
                {
                    return ControlStrings.ProjectBandedSearchTextBox_AssignedGroupByRowText.Format(terms.GetGlossaryTerm(C.Project).Plural,
                                                                                     terms.GetGlossaryTerm(C.Staff).Singular, GetStaffIdAndDescriptionText());
                }
                else
                {
                    return ControlStrings.ProjectBandedSearchTextBox_NotAssignedGroupByRowText.Format(terms.GetGlossaryTerm(C.Project).Plural,
                                                                                    terms.GetGlossaryTerm(C.Staff).Singular, GetStaffIdAndDescriptionText());
                }
            }

            // Other directions return the value unchanged and leave Handled unset.
            return conversionArgs.Value;
        }

        /// <summary>
        /// Builds the same control as the lambda in the constructor, sharing _infoIcon so its
        /// visibility and tooltip stay tied to this search box.
        /// </summary>
        private IShortcutFilterControl ShortcutFilterControlInitializer()
        {
            return new OpenProjectsOnlyShortcutFilterControl(
                "OpenProjectsOnlyShortcutFilterControl",
                () => ControlStrings.ProjectBandedSearchTextBox_OpenProjectsOnlyCheckBox.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Plural), _infoIcon);
        }
    }
}
