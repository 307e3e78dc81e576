namespace TelveTro.Common.Controls.SetupView.EnterCancelControl
{
    using System;

    /// <summary>
    /// Both flags default to false and are set by whoever raises the event.
    /// </summary>
    public class CancelClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates whether the user have finished the modification of data and 
        /// is currently trying to finish and submit data into the database.
        /// </summary>
        public bool WasInAddMode { get; set; }

        /// <summary>
        /// Indicates whether the cancel is due to filtering where the filter would put too many rows on screen at once.
        /// </summary>
        public bool CancelDueToFiltering { get; set; }
    }
}
