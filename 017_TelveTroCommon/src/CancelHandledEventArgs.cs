using System;

namespace TelveTro.Common
{
        /// <summary>
    /// Just like EventArgs, this class is used to pass events to a handler. Unlike most implementations of EventArgs, this one also
    /// includes fields commonly used to allow the event handler to report back state to the event raiser. The Cancel and Handled fields are provided
    /// to allow the event handler (consumer) to tell whether or not the eventhandler is able to handle the event fully, and if it has cancelled the
    /// whole operation.
    /// </summary>
    public class CancelHandledEventArgs : EventArgs
    {
        /// <summary>
        /// The event handler sets this value to true in order to indicate that something went wrong while executing the event's
        /// handler, and that the action as a whole should be cancelled some way or another.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// The event handler sets this value to true in order to indicate that the event is fully handled, and that the
        /// responder should not attempt to execute any more event handlers with this event's arguments.
        /// </summary>
        public bool Handled { get; set; }
    }
}
