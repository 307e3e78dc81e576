/*
 * Declares the shell panel contracts: IMvpTriad exposes a model, view and presenter together, and
 * ISetupView is a view that raises events and offers layout and text methods.
 */
using System;

namespace TelveTro.Common.Controls.SetupView {
    public interface IMvpTriad {
        TelveTro.Common.Models.ModelBase BaseModel { get; }
        System.Windows.Forms.UserControl BaseView { get; }
        /// <summary>
        /// The presenter is typed as object, unlike the model and view.
        /// </summary>
        object BasePresenter { get; }
    }

    public interface ISetupView {
        event EventHandler CabMainViewLoad;

        event EventHandler<Common.Model.SetupView.SaveRequestEventArgs> CabEnterCancelSaveRequest;

        /// <summary>
        /// The events ending in Get use DataRequestEventArgs&lt;T&gt;, while the Set, reposition
        /// and prepare events use CompositeUI DataEventArgs&lt;T&gt;.
        /// </summary>
        event EventHandler<DataRequestEventArgs<bool>> CabGetDirtyFlag;

        event EventHandler<Microsoft.Practices.CompositeUI.Utility.DataEventArgs<bool>> CabEnterCancelSetDoneButtonVisible;

        event EventHandler<DataRequestEventArgs<bool>> CabEnterCancelGetDoneButtonVisible;
        
        event EventHandler<DataRequestEventArgs<object>> CabSearchResultsGetCurrentSelectionKey;

        /// <summary>
        /// The payload is a pair of ints.
        /// </summary>
        event EventHandler<Microsoft.Practices.CompositeUI.Utility.DataEventArgs<System.Collections.Generic.KeyValuePair<int, int>>> CabSearchFilterRepositionControls;

        event EventHandler<Microsoft.Practices.CompositeUI.Utility.DataEventArgs<object>> CabPrepareForOnTheFlyOperation;



        TelveTro.Common.Controls.OutlookNavPaneHeaderLabel ViewDockTextLabel { get; }
        void SetTextLabel(string label);

        object GetCurrentValueFromList(string columnName);

        /// <summary>
        /// Takes the size of the largest detail item and returns a Size for the view.
        /// </summary>
        System.Drawing.Size CalculateDesiredSizeBasedOnDetailItem(System.Drawing.Size largestItemSize);

        /// <summary>
        /// hideLabel is a separate flag, so the label can be hidden along with the search panels or
        /// kept.
        /// </summary>
        void HideSearchPanels(bool hideLabel);

        void RestoreSplitterSettings(string viewName);

        string Text { get; set; }

        bool DoneButtonVisible { get; set; }
    }
}
