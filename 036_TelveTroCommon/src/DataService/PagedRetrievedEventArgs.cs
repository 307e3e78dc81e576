namespace TelveTro.Common.DataService
{
    using System;
    using System.Data;

    /// <summary>
    /// The event data associated with the paged data retrieved event.
    /// </summary>
    public class PagedRetrievedEventArgs : EventArgs
    {        
        private readonly DataRow[] _results;
        private bool _cancel;


        /// <summary>
        /// Initializes a new instance of the <see cref="PagedRetrievedEventArgs"/> class.
        /// </summary>
        public PagedRetrievedEventArgs(DataRow[] results)
        {            
            // The array is stored as given, so changes the caller makes to it later can be seen
            // through Results.
            _results = results;
        }
        

        /// <summary>
        /// Gets the results from the event.  This is meant to be posted to the client and are not part of the server's local data set.
        /// </summary>
        public DataRow[] Results
        {
            get { return _results; }
        }

        /// <summary>
        /// Gets or sets whether or not to cancel the retrieve event.
        /// </summary>
        public bool Cancel
        {
            get { return _cancel; }
            // A handler sets this to request cancellation; the code that raises the event decides
            // what that means.
            set { _cancel = value; }
        }
    }
}
