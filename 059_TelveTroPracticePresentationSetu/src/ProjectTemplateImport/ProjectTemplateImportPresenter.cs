/*
 * Coordinates a view listing project template definitions with a background loader and a
 * background importer. The constructor and the View setter build a validator over the service,
 * validate the current grid selection and subscribe to view, loader and importer events. View
 * events start either a load or an import, and each refuses to start while the other is busy. An
 * import takes the selected rows and an engagement template key, shows them as pending in the
 * feedback view, and marks each successful definition as imported as progress arrives. When the
 * import finishes the grid is reloaded and the import state is cleared; Dispose releases the
 * loader and importer, and CleanUp cancels both.
 */
using System;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    /// <summary>
    ///     Provides presentation logic for managing project template imports.
    /// </summary>
    public class ProjectTemplateImportPresenter : IDisposable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="view">Backing view</param>
        /// <param name="service">Service provider</param>
        public ProjectTemplateImportPresenter(IProjectTemplateImportView view, IProjectTemplateImportService service)
        {
            _view = view;
            _service = service;
            // Initialize runs with whatever was passed; a null view skips view setup and event
            // wiring, but the validator is still built.
            Initialize();
        }

        /// <summary>
        /// Releases all unmanaged and managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases all unmanaged and optionally releases the managed resources.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            // The _disposed flag keeps the loader and importer from being disposed twice; the
            // finalizer passes false, so that path releases nothing.
            if(disposing && ! _disposed) {
                _loader.Dispose();
                _importer.Dispose();

                _disposed = true;
            }
        }
        
        /// <summary>
        /// Releases unmanged resources and performs other cleanup operations before the
        /// instance is reclaimed.
        /// </summary>
        ~ProjectTemplateImportPresenter()
        {
            Dispose(false);
        }
        
        /// <summary>
        /// Backing view
        /// </summary>
        public IProjectTemplateImportView View
        {
            get { return _view; }
            set
            {
                _view = value;
                // Assigning a view re-runs Initialize so the new view is validated and subscribed
                // to.
                Initialize();
            }
        }

        /// <summary>
        /// Service provider
        /// </summary>
        public IProjectTemplateImportService Service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// Initialize the presenter
        /// </summary>
        public void Initialize()
        {
            // The validator captures the service current at this moment, so it is rebuilt on each
            // Initialize.
            _importValidator = new ImportValidator(_service);

            InitializeView();
            AttachEventHandlers();
        }

        /// <summary>
        /// Clean up the presenter
        /// </summary>
        public void CleanUp()
        {
            _importer.CancelImportAsync(true);
            _loader.CancelLoadAsync(true);
        }

        private void InitializeView()
        {
            if (_view == null)
                return;
            AssignAllowImportTemplates();
        }
        
        private void AttachEventHandlers() 
        {
            if (_view == null)
                return;
            
            // Detaching first keeps repeated Initialize calls (constructor plus View setter) from
            // subscribing each handler twice, which would run Load or Import twice per event.
            DetachEventHandlers();

            _view.Grid.RowSelectedChanged += Grid_RowSelectedChanged;
            _view.ImportFeedbackView.CancelImport += ImportFeedbackView_CancelImport;
            _view.LoadData += View_LoadData;
            _view.GridFilterChanged += View_GridFilterChanged;
            _view.ImportTemplates += View_ImportTemplates;

            // The loader and importer are created once with the presenter, so their handlers are
            // detached and reattached together with the view's.
            _loader.LoadCompleted += Loader_LoadCompleted;
            _importer.ImportProgressChanged += Importer_ImportProgressChanged;
            _importer.ImportCompleted += Importer_ImportCompleted;
        }

        private void DetachEventHandlers()
        {
            if (_view == null)
                return;
            
            _view.Grid.RowSelectedChanged -= Grid_RowSelectedChanged;
            _view.ImportFeedbackView.CancelImport -= ImportFeedbackView_CancelImport;
            _view.LoadData -= View_LoadData;
            _view.GridFilterChanged -= View_GridFilterChanged;
            _view.ImportTemplates -= View_ImportTemplates;

            _loader.LoadCompleted -= Loader_LoadCompleted;
            _importer.ImportProgressChanged -= Importer_ImportProgressChanged;
            _importer.ImportCompleted -= Importer_ImportCompleted;
        }

        private void Load()
        {
            if (_view == null)
                return;
            
            if (_service == null)
                return;
            
            // A load is skipped while an import runs, and Import refuses to start while a load
            // runs, so the two background operations do not overlap.
            if (_importer.IsBusy)
                return;

            // The grid itself goes to the loader with the filter; LoadCompleted afterwards only
            // refreshes or clears it.
            var arg = new LoadArgument(_service, View.FilterInfo, View.Grid);
            _loader.LoadAsync(arg);
        }

        private void PreImport(ImportArgument argument)
        {
            View.ImportFeedbackView.Reset();
            // InImportState is set before the importer starts and is cleared only in PostImport,
            // which runs from the completion handler's finally block even when an error is
            // rethrown.
            View.InImportState = true;
            
            // Any earlier import is cancelled before the feedback view lists the new pending
            // definitions.
            _importer.CancelImportAsync(true);
            View.ImportFeedbackView.LoadPendingImports(argument.Definitions);
            View.ImportFeedbackView.ShowView();
        }

        private void Import() {
            if(_loader.IsBusy)
                return;

            // A null argument means no engagement template key was found or the prompt was
            // cancelled; nothing is shown or started then.
            var arg = CreateImportArgument();
            if(arg == null)
                return;
            
            PreImport(arg);

            _importer.ImportAsync(arg);
        }
        
        private void PostImport()
        {
            View.InImportState = false;
            // Selection is re-validated after the import; successful rows were deselected by
            // HandleImportProgress, so the import command may switch off.
            AssignAllowImportTemplates();
        }

        private ImportArgument CreateImportArgument()
        {
            var dataService = PracticeSchema.ServiceManager.CurrentDataService;

            // A single default engagement template key is used when one is found; otherwise the
            // user picks an engagement and that engagement's template key is looked up.
            var engagementTemplateKey = ProjectTemplateSetupControl.GetSingleDefaultEngagementTemplateKey(dataService);
            if(engagementTemplateKey == null)
            {
                var engagementKey = View.PromptForEngagementTemplate();
                if (engagementKey == null)
                    return null;
                // The query returns the engagement template key column for the chosen engagement;
                // the as int? cast gives null when nothing usable comes back, and the next check
                // treats that like a cancelled prompt.
                engagementTemplateKey = dataService.QueryScalar(PracticeSchema.Entities.Engagement
                    .Restrict(PracticeSchema.Fields.EngagementKey == engagementKey.Value)
                    .DropAllBut(PracticeSchema.Fields.EngagementTemplateKey 
                    )) as int?;
            }
            if(engagementTemplateKey == null)
                return null;
            
            // Only rows ticked in the grid are passed to the importer.
            Predicate<ProjectTemplateDefinition> predicate = def => def.Selected;

            return new ImportArgument(_service, View.Grid.Rows.FindAll(predicate), 
                engagementTemplateKey.Value);
        }

        private void AssignAllowImportTemplates()
        {
            // Import is allowed only when at least one row is selected and every selected row
            // validates; for example, three selected rows where one Id already exists as a
            // template disables import. Unselected rows have their errors cleared so stale
            // messages do not linger.
            var validationPassed = true;
            var defSelected = false;
            
            foreach(ProjectTemplateDefinition def in View.Grid.Rows)
            {
                if(def.Selected)
                {
                    defSelected = true;
                    
                    if(! def.Validate(_importValidator))
                        validationPassed = false;
                }
                else
                {
                    def.ClearErrors();
                }
            }
            
            View.AllowImportTemplates = defSelected && validationPassed;
            // Refreshing the grid shows the per-row error text that Validate and ClearErrors just
            // set.
            View.Grid.UpdateGrid();
        }

        private void HandleImportProgress(ImportResult result)
        {
            // Only successful results change the definition, which is deselected and marked
            // imported; every result, failed or not, goes to the feedback view.
            if (result.Status == ImportStatus.Success){
                result.Definition.Selected = false;
                result.Definition.Imported = true;
            }
            View.ImportFeedbackView.UpdateImport(result);
        }
        
        private void HandleImportComplete()
        {
            // Reloading after an import refreshes the rows and their imported status from the
            // service.
            Load();
        }

        #region Event Handlers

        private void Loader_LoadCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if(e != null) {
                // Background errors are rethrown here wrapped in BackgroundThreadException; a
                // cancelled load empties the grid.
                if(e.Error != null)
                    throw new PracticeSchema.BackgroundThreadException(e.Error);
                
                if(e.Cancelled)
                    View.Grid.Rows.Clear();
            }
            
            View.Grid.UpdateGrid();
            View.Grid.ActivateFirstRow();
        }

        private void Importer_ImportProgressChanged(object sender,
            System.ComponentModel.ProgressChangedEventArgs e)
        {
            if(e == null)
                return;
            if(e.UserState == null)
                return;

            // Progress reports whose UserState is not an ImportResult are ignored.
            if(e.UserState is ImportResult)
                HandleImportProgress(e.UserState as ImportResult);
        }
        
        private void Importer_ImportCompleted(object sender, 
            System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                if(e != null)
                {
                    if(e.Error != null)
                        throw new PracticeSchema.BackgroundThreadException(e.Error);

                    // A cancelled import skips the reload, but finally still runs PostImport, so
                    // the import state is always left.
                    if(e.Cancelled)
                        return;
                }
                HandleImportComplete();
            }
            finally
            {
                PostImport();
            }
        }
        
        private void Grid_RowSelectedChanged(object sender, EventArgs e)
        {
            AssignAllowImportTemplates();
        }

        private void ImportFeedbackView_CancelImport(object sender, System.EventArgs e)
        {
            _importer.CancelImportAsync(true);
        }

        private void View_LoadData(object sender, System.EventArgs e)
        {
            Load();
        }

        private void View_GridFilterChanged(object sender, System.EventArgs e)
        {
            Load();
        }

        private void View_ImportTemplates(object sender, System.EventArgs e)
        {
            Import();
        }

        #endregion

        #region Member Data

        private IProjectTemplateImportView _view;
        private IProjectTemplateImportService _service;
        private ImportValidator _importValidator;

        /// <summary>
        /// Both readonly workers live as long as the presenter and serve every view assigned to it;
        /// Dispose releases them.
        /// </summary>
        private readonly ProjectTemplateDefinitionLoader _loader
            = new ProjectTemplateDefinitionLoader();

        private readonly ProjectTemplateImporter _importer = new ProjectTemplateImporter();
        
        private bool _disposed;

        #endregion
    }
}
