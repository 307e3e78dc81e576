/*
 * Opens project and task setup dialogs for editing. The object-key overloads create a helper that
 * owns a newly initialized facade and a Save handler that commits it, then call the full
 * overloads. Those clear and reload the facade, show a modal form with a Saving check for
 * conflicting target dates, and call themselves again while the form's OpenAfterClose is set.
 */
using System.ComponentModel;
using System.Data.Common;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

using TelveTro.Practice.Core.Facade;

using TelveTro.Common;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    public static class ProjectManagementEditOnTheFly
    {
        /// <summary>
        /// Keeps the project facade and the owner window together, so the Save handler can commit
        /// the facade and then check generation errors against the same owner.
        /// </summary>
        private class ShowProjectHelper
        {
            private readonly IWin32Window _owner;

            public readonly ProjectSetupFacade _projectSetupFacade = new ProjectSetupFacade();

            public ShowProjectHelper( IWin32Window owner )
            {
                _owner = owner;
                _projectSetupFacade.Initialize();
            }

            public void ProjectSetupFormSaving( object sender, CancelEventArgs e )
            {
                // A failed save cancels the event; generation errors are checked only after a
                // successful save.
                e.Cancel = !this._projectSetupFacade.Save();
                if( !e.Cancel )
                {
                    ManageProjects.ManageProjectsGrid.CheckProjectGenerationErrors( this._owner, this._projectSetupFacade );
                }
            }
        }

        public static void ShowProject( IWin32Window owner, object projectKey )
        {
            var x = new ShowProjectHelper(owner);
            // projectKey must hold a boxed int, since it is unboxed with a direct cast; the client
            // key is passed as null.
            ShowProject( owner, (int)projectKey, null, x._projectSetupFacade, x.ProjectSetupFormSaving );
        }

        public static void ShowProject( IWin32Window owner, int projectKey, int? clientKey, ProjectSetupFacade projectSetupFacade, CancelEventHandler projectSetupFormSave )
        {
            // Clearing first matters on reopen, because the same facade instance is passed back in
            // and reloaded.
            DataSetTools.Clear( projectSetupFacade );
            projectSetupFacade.Load( projectKey );
            projectSetupFacade.LoadTasksForProject( projectKey );
            projectSetupFacade.LoadExtensionsForProjects( new[] { projectKey } );

            using( ProjectSetupForm projectSetupForm = new ProjectSetupForm() )
            {
                projectSetupForm.BindData( projectSetupFacade );
                projectSetupForm.ClientKey = clientKey;
                projectSetupForm.ProjectKey = projectKey;

                projectSetupForm.Save += projectSetupFormSave;

                // Cancels saving when ProjectTargetDatesDialogs reports a target date conflict for
                // the form's project model.
                projectSetupForm.Saving += delegate( object sender, CancelEventArgs e )
                {
                    e.Cancel = !TelveTro.Practice.Presentation.Setup.ManageProjects.ProjectTargetDatesDialogs.CheckForConflictingTargetDates( projectSetupForm, projectSetupForm.ProjectModel );
                };

                projectSetupForm.ShowDialog( owner );

                if( projectSetupForm.OpenAfterClose )
                {
                    // Each reopen builds a new form inside the current using block, so the earlier
                    // form is disposed only once the nested call returns.
                    ShowProject( owner, projectKey, clientKey, projectSetupFacade, projectSetupFormSave );
                }
            }
        }

        private class ShowTaskHelper
        {
            public readonly TaskSetupFacade _taskSetupFacade = new TaskSetupFacade();

            public ShowTaskHelper()
            {
                _taskSetupFacade.Initialize();
            }
            public void TaskSetupFormSaving(object sender, CancelEventArgs e )
            {
                e.Cancel = !this._taskSetupFacade.Save();
            }
        }

        public static void ShowTask( ICommonDataService dataService, IWin32Window owner, object taskKey )
        {
            var x = new ShowTaskHelper();
            ShowTask( dataService, owner, (int)taskKey, x._taskSetupFacade, x.TaskSetupFormSaving );
        }


        public static void ShowTask( ICommonDataService dataService, IWin32Window owner, int taskKey, TaskSetupFacade taskSetupFacade, CancelEventHandler taskSetupFormSave )
        { 
            DataSetTools.Clear( taskSetupFacade );
            // Loads with a criterion built from Fields.TaskKey and the given key.
            taskSetupFacade.Load( Fields.TaskKey == taskKey );

            using( TaskSetupForm taskSetupForm = new TaskSetupForm() )
            {
                taskSetupForm.BindData( taskSetupFacade, "Task" );

                taskSetupForm.TaskKey = taskKey;

                // Users without the task edit privilege get a read-only form.
                taskSetupForm.ReadOnly = !ServiceManager.CurrentAuthorization.Privileges.HasRole( Privileges.CSP_Data_SchItem_Project_Tasks_Edit );

                // Checks target dates against the task's project. The project row is loaded and
                // wrapped in a ProjectModel that is disposed after the check, and saving is
                // cancelled on a conflict. When no row is found, saving is not cancelled here.
                taskSetupForm.Saving += ( sender, e ) =>
                    {
                        var row = taskSetupForm.LocalDataSource.LoadPartialProject( ServiceManager.CurrentDataService, taskSetupForm.TaskModel.ProjectKey );
                        if(row != null)
                        {
                            using(var taskModel = new TelveTro.PracticeSchema.TableModules.Models.ProjectModel(dataService)
                            {
                                DataSourceRow = row
                            })
                            {
                                e.Cancel = !TelveTro.Practice.Presentation.Setup.ManageProjects.ProjectTargetDatesDialogs.CheckForConflictingTargetDates( taskSetupForm, taskModel );
                            }
                        }
                    };

                taskSetupForm.Save += taskSetupFormSave;

                taskSetupForm.ShowDialog( owner );

                // Reopens with the same facade and Save handler; the facade is cleared and
                // reloaded at the start of the call.
                if( taskSetupForm.OpenAfterClose )
                {
                    ShowTask( dataService, owner, taskKey, taskSetupFacade, taskSetupFormSave );
                }
            }
        }
    }
}
