namespace TelveTro.Practice.AppCommon.WorkItems
{
    using System;
    using System.Data;
    using System.Globalization;

    using TelveTro.Common.Controls.CommonShell;

    /// <summary>
    /// Base Workitem for all views.  Adds additional functionality
    /// to the standard workitem.
    /// </summary>
    public abstract class BaseViewWorkItem : DetailWorkspaceWorkItem
    {
        #region Protected Methods

        /// <summary>
        /// Starting up.  Create the initial DataSet and pass to all
        /// child controls as part of the State.
        /// </summary>
        protected override void OnRunStarted()
        {
            base.OnRunStarted();

            // new Guid() is the all-zero Guid, used as the starting key before any record is
            // picked.
            State["CurrentKey"] = new Guid();

            // The dataset uses the invariant locale so its sorting and comparisons do not depend
            // on the user's culture.
            DataSet myDataSet = new DataSet("UberDataSet")
                                        {
                                            Locale = CultureInfo.InvariantCulture
                                        };

            // The dataset is stored under "DataSet", the same state name
            // PresenterViewBase.UberDataSet is given, so presenters can get the same instance.
            State["DataSet"] = myDataSet;

            // The commonWindowWorkspace is for controls that require a 'window'.
            this.Workspaces.AddNew<CommonWindowWorkspace>("commonWindowWorkspace");
        }
        #endregion
    }
}
