using System;
using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Practice.Billing
{
    /// <summary>
    /// Contract between the billing controller and its view.
    /// </summary>
    public interface IBillingView
    {
        void CleanUp();
        void IndicateProgress(bool indicate);

        /// <summary>
        /// Usually indicates that there is data being loaded and the UI should not be accessible to the user.
        /// </summary>
        void IndicateWait(bool indicate);

        void ShowThrobberPanel();
        void HideThrobberPanel();
        
        event EventHandler LoadData;
        /// <summary>
        /// Used by the controller to signal the view to load the view.
        /// </summary>
        void LoadView();
        IProgressIndicator ProgressIndicator{ get;}
        void ShowInformation(string info);
        void ShowError(string error);
        /// <summary>
        /// Returns the user's answer to a yes or no question.
        /// </summary>
        bool Prompt(string question);
    }
}
