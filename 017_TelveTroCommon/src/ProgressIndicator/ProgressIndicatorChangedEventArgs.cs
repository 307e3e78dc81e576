/*
 * Carries one progress update: a percent-complete value and a status message, both fixed at
 * construction.
 */
namespace TelveTro.Common.ProgressIndicator
{
    using System;

    public class ProgressIndicatorChangedEventArgs : EventArgs
    {
        private readonly int _percentComplete;
        private readonly string _statusMessage;

        public ProgressIndicatorChangedEventArgs(int percentComplete, string statusMessage)
        {
            // Null messages are rejected; percentComplete is stored unchecked.
            if (statusMessage == null) throw new ArgumentNullException("statusMessage");

            _percentComplete = percentComplete;
            _statusMessage = statusMessage;
        }

        public int PercentComplete
        {
            get { return _percentComplete; }
        }

        public string StatusMessage
        {
            get { return _statusMessage; }
        }
    }
}
