/*
 * Holds a ScheduledBackupFirmView and a ScheduledBackupTaskModel, and pushes the model into the
 * view when a new model is assigned or when BindData is called. Validate passes straight through
 * to the model.
 */
namespace TelveTro.Practice.Presentation.File
{
    using TelveTro.Common.Controls.CommonShell;

    public class ScheduledBackupFirmPresenter : PresenterBase
    {
        /// <summary>
        /// View.
        /// </summary>
        private ScheduledBackupFirmView _view;

        /// <summary>
        /// The DataSource.
        /// </summary>
        private ScheduledBackupTaskModel _dataSource;

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        public ScheduledBackupFirmView View
        {
            get
            {
                return this._view;
            }

            set
            {
                if (!object.ReferenceEquals(this._view, value))
                {
                    this._view = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the DataSource.
        /// </summary>
        public ScheduledBackupTaskModel DataSource
        {
            get
            {
                return this._dataSource;
            }

            set
            {
                if (!object.ReferenceEquals(this._dataSource, value))
                {
                    this._dataSource = value;
                    // The view is written here, so View must be assigned before a new DataSource.
                    // Assigning the same instance again skips this step.
                    this._view.DataSource = this._dataSource;
                }
            }
        }

        /// <summary>
        /// Validate the DataSource.
        /// </summary>
        public void Validate()
        {
            // Unlike BindData, there is no null check on DataSource here.
            this.DataSource.Validate();
        }

        /// <summary>
        /// Bind the DataSource.
        /// </summary>
        public void BindData()
        {
            // With no model, BindData leaves whatever the view already shows.
            if (this.DataSource != null)
            {
                this._view.DataSource = this.DataSource;
            }
        }
    }
}
