/*
 * Supplies a RecordController with its settings, search results, current row and load hooks. The
 * virtual defaults are no search results model, perpetual modes off, no current row and an empty
 * preparation step, and subclasses override them.
 */
using System;
using System.Data;
using TelveTro.Common.Model.SetupView.SearchResultsControl;

namespace TelveTro.Common.Model.SetupView.Controllers
{
    public class RecordControllerHelper
    {
        #region public properties and fire-methods

        /// <summary>
        /// Assigned by the RecordController constructor, and meant to be invoked once data has
        /// loaded.
        /// </summary>
        public Action<object> ActionDataHasBeenLoaded { get; set; }

        public virtual bool ResumeEditModeAfterNextSave { get; set; }
        public virtual ISearchResultsModel SearchResultsModel => null;
        public virtual bool PerpetualEditMode => false;
        public virtual bool PerpetualAddMode { get => false; }
        public virtual DataRow CurrentDataRow => null;

        public virtual void PrepareForDataBeingLoaded()
        {

        }
        #endregion

    }
}
