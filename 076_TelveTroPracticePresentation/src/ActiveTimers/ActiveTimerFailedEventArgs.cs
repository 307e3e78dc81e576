/*
 * Carries the reason an active timer operation failed, plus an optional sender and row-error
 * detail, to event handlers.
 */
using System;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    public class ActiveTimerFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Leaves ReasonFailed, InitialSender and ExtendedRowError null until a caller sets them.
        /// </summary>
        public ActiveTimerFailedEventArgs() { }

        /// <summary>
        /// Initializes a new instance of <see cref="ActiveTimerFailedEventArgs"/>.
        /// </summary>
        public ActiveTimerFailedEventArgs(string reasonFailed)
        {
            ReasonFailed = reasonFailed;
        }

        public string ReasonFailed { get; set; }
        public object InitialSender { get; set; }
        public ExtendedRowError ExtendedRowError { get; set; }
    }
}
