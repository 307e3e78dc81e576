namespace TelveTro.Common.Controls.SetupView.EnterCancelControl
{
    using System.ComponentModel;

    /// <summary>
    /// For using the Save event.
    /// </summary>
    public class SaveEventArgs : HandledEventArgs
    {
        /// <summary>
        /// Defaults to false, so a handler must set Succeeded explicitly for the save to count as
        /// successful.
        /// </summary>
        private bool _succeeded;
        private string _errorMessage;

        /// <summary>
        /// Indicates whether the saved operation has succeeded.
        /// </summary>
        public bool Succeeded { get => _succeeded; 
            set => _succeeded = value; }

        /// <summary>
        /// The error message to set for when the Save operation has failed.
        /// </summary>
        public string ErrorMessage { get => _errorMessage; 
            set => _errorMessage = value; }
    }
}
