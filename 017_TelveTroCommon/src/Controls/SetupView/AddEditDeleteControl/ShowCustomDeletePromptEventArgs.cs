namespace TelveTro.Common.Controls.SetupView.AddEditDeleteControl
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// For using the ShowCustomDeletePrompt event.
    /// </summary>
    public class ShowCustomDeletePromptEventArgs : HandledEventArgs
    {
        /// <summary>
        /// Indicates whether to continue with deleting the record.
        /// </summary>
        public bool ContinueWithDeletion { get => _continueWithDeletion; 
            set => _continueWithDeletion = value; }

        /// <summary>
        /// The method that will be called to try the delete operation again.  Is only used when ContinueWithDeletion is 
        /// set to true.
        /// </summary>
        public Action ContinueDeleteOperation { get; set; }

        /// <summary>
        /// Defaults to true, so deletion proceeds unless a handler sets it to false.
        /// </summary>
        private bool _continueWithDeletion = true;
    }
}
