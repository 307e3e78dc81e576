#region

using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.SetupView.SearchResultsControl;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

#endregion

namespace TelveTro.Common.Model.SetupView.EnterCancelControl
{
    /// <summary>
    /// Extends the enter/cancel model with behaviour that reads from the CAB work item: an optional
    /// custom database save action, the current data row, the perpetual edit setting and the
    /// parent's search-results model. Page up and page down first run the base behaviour. They then
    /// either commit a record being added or publish an up/down event so search results move the
    /// selection. A detail save flags the parent's search-results model dirty, and Done on a detail
    /// screen saves with a confirmation prompt before closing.
    /// </summary>
    public class WinEnterCancelModel : EnterCancelModel
    {
        #region Methods

        #region Constructors

        public WinEnterCancelModel([State("topic://EnterCancelControl/uberdataset")] DataSet uberDataSet,
                                   [State("topic://SetupViews/entityInstance")] CommonEntityBase entityInstance,
                                   [State("topic://SetupViews/primaryEntityInstance")] CommonEntityBase primaryEntityInstance,
                                   [ServiceDependency] WorkItem workItem,
                                   [ServiceDependency] ICommonDataService dataService)
            : base(uberDataSet, entityInstance, primaryEntityInstance, dataService)
        {
            WorkItem = workItem;

            // The custom save replaces DatabaseSaveAction only when the state entry exists; the
            // cast throws if it holds a different delegate type.
            if (WorkItem.State["topic://SetupViews/databaseCustomSave"] != null)
            {
                DatabaseSaveAction = (Action<ICommonDataService, DataSet, CommonEntityBase>)workItem.State["topic://SetupViews/databaseCustomSave"];
            }
        }

        #endregion

        #endregion

        private WorkItem WorkItem { get; set; }

        [EventPublication("Search results up or down key pressed", PublicationScope.WorkItem)]
        public event EventHandler<DataEventArgs<bool>> CabSearchFilterUpDownKeyPressed;

        public override void PageUp()
        {
            base.PageUp();

            SaveAndMoveOneRecord(true);
        }

        public override void PageDown()
        {
            base.PageDown();

            SaveAndMoveOneRecord(false);
        }

        private void SaveAndMoveOneRecord(bool moveUp)
        {
            // Save any displayed record
            var currentDataRow = WorkItem.State["topic://SetupViews/currentdatarow"] as DataRow;
            var winEnterCancelModel = WorkItem.State["topic://SearchResultsControl/entercancelmodel"] as WinEnterCancelModel;

            // While a new row is being added, page down commits it through the search results
            // model's Enter, and page up does nothing. In both cases no move event is published.
            if (currentDataRow != null && currentDataRow.RowState == DataRowState.Added && winEnterCancelModel != null)
            {
                // We are in the middle of adding a new record
                if (!moveUp)
                {
                    winEnterCancelModel.Enter();
                }

                return;
            }

            // Subscribers receive true for page up and false for page down.
            EventHandler<DataEventArgs<bool>> eventHandler = CabSearchFilterUpDownKeyPressed;

            if (eventHandler != null)
            {
                eventHandler(this, new DataEventArgs<bool>(moveUp));
            }
        }

        protected override void FinishedDetailRecordSave()
        {
            // Needs a parent work item, because the search-results model is looked up in the
            // parent's state rather than this one.
            if (WorkItem != null && WorkItem.Parent != null)
            {
                // We've just come from a search results form to the detail form and 
                // have done an update or an insert
                // Flag the search results form as "dirty"
                var searchResultsModel = WorkItem.Parent.State["topic://SearchResultsControl/entercancelmodel"] as WinEnterCancelModel;

                if (searchResultsModel != null)
                {
                    searchResultsModel.IsDirty = true;
                }
            }
        }

        public override void Done()
        {
            if (IsDetailScreen)
            {
                SaveResults rslt = Save(SavePrompt.ShowConfirmationPrompt, CauseOfSave.DoneButtonClick);

                // Only SaveSucceeded and NoChangesToSave allow closing; a cancelled or failed save
                // keeps the form open.
                if (rslt != SaveResults.SaveSucceeded && rslt != SaveResults.NoChangesToSave)
                {
                    // Don't proceed to close the form
                    return;
                }
            }

            base.Done();
        }

        protected override bool PerpetualEditMode
        {
            get
            {
                // Missing or non-bool state values count as false, and only a stored true enables
                // perpetual edit mode.
                return WorkItem.State["topic://SearchResultsControl/perpetualeditmode"] is bool && (bool)WorkItem.State["topic://SearchResultsControl/perpetualeditmode"];
            }
        }

        protected override DataRow CurrentDataRow
        {
            get
            {
                // Returns null when the state entry is absent or is not a DataRow.
                return WorkItem.State["topic://SetupViews/currentdatarow"] as DataRow;
            }
        }
    }
}
