/*
 * Shows a caption label above an inner project tasks grid control, fills the label from glossary
 * terms, and chooses which grid columns show, how wide they are and in what order. The designer
 * code wires the grid's layout event to the handler here. OnLoad assigns the grid's settings key
 * from the parent's name and then raises Loading. It does both only at run time and only when
 * Loading has a subscriber. Callers reach the inner grid through the ProjectSetupTasksControl
 * property.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public partial class EditMultipleProjectsTasksControl : UserControl, ITranslator
    {
        public EditMultipleProjectsTasksControl()
        {
            // Builds the label, the inner tasks control and the table layout, and subscribes the
            // layout handler below to the inner control.
            InitializeComponent();
        }

        public void PerformTranslation()
        {
            // The format string gets three glossary values in this order: task singular, task
            // plural, project plural.
            _mainLabel.Text = StringFormatter.Format(Strings.EditMultipleProjectsTasks_MainLabel,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskCapital).Singular,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskCapital).Plural,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectCapital).Plural);
            // The label text is set first, then the inner control translates its own text.
            _projectSetupTasksControl.PerformTranslation();
        }

        public ProjectSetupTasksControl ProjectSetupTasksControl
        {
            get
            {
                return _projectSetupTasksControl;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The settings key and the event are both skipped unless Loading has a subscriber.
            // Parent is dereferenced, so the control must already be hosted. For example, a parent
            // named "X" gives the key "X.Task.1".
            if (!DesignMode && Loading != null)
            {
                _projectSetupTasksControl.GridSettingsKey = Parent.Name + ".Task.1";
                Loading(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs when the inner grid initializes its layout and changes only the first band.
        /// </summary>
        private void _projectSetupTasksControl_InitializeTaskGridLayout(object sender, InitializeLayoutEventArgs e)
        {
            var band = e.Layout.Bands[0];

            var columnsEnum = band.Columns.GetEnumerator();
            try
            {
                // Each listed column is unhidden and sized, and any other column keeps its
                // existing width and hidden state. The two string-keyed columns get widths 90 and
                // 105, and the rest get 100.
                while (columnsEnum.MoveNext())
                {
                    var curColumn = columnsEnum.Current;

                    if (curColumn.Key == TaskEntity.CompletionOrder)
                    {
                        curColumn.Width = 100;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == TaskEntity.ActivityActivityId)
                    {
                        curColumn.Width = 100;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == TaskEntity.ActivityDescription)
                    {
                        curColumn.Width = 100;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == TaskEntity.TargetStartDate)
                    {
                        curColumn.Width = 100;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == TaskEntity.TargetCompleteDate)
                    {
                        curColumn.Width = 100;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == TaskEntity.TrackingDescriptionDescription)
                    {
                        curColumn.Width = 100;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == TaskEntity.AssignedStaffList)
                    {
                        curColumn.Width = 100;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == "Is_Work_Queue")
                    {
                        curColumn.Width = 90;
                        curColumn.Hidden = false;
                    }
                    else if (curColumn.Key == "Staff_Qualification")
                    {
                        curColumn.Width = 105;
                        curColumn.Hidden = false;
                    }
                }
            }
            finally
            {
                (columnsEnum as IDisposable)?.Dispose();
            }

            // set the display column order of the grid to make the data easier to read
            GridEffects.SetColumnVisibleOrder(band.Columns,
                TaskEntity.CompletionOrder,
                TaskEntity.ActivityActivityId,
                TaskEntity.ActivityDescription,
                TaskEntity.TargetStartDate,
                TaskEntity.TargetCompleteDate,
                TaskEntity.TrackingDescriptionDescription,
                TaskEntity.AssignedStaffList,
                "Is_Work_Queue",
                "Staff_Qualification");
        }

        /// <summary>
        /// Raised from OnLoad after the grid settings key is assigned, so handlers can rely on it
        /// being set.
        /// </summary>
        public event EventHandler<EventArgs> Loading;
    }
}
