namespace TelveTro.Common.Office.Outlook
{
    using System;

    /// <summary>
    /// Public exception type with no state of its own beyond the optional message.
    /// </summary>
    public class OutlookItemMissingException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookItemMissingException"/> class.
        /// </summary>
        public OutlookItemMissingException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookItemMissingException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public OutlookItemMissingException(string message)
            : base(message)
        {
        }
    }
}
