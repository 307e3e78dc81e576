using System;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// ItemSendEventArgs class
    /// </summary>
    public class ItemSendEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the mail item passed to the constructor; it may be null because nothing checks it.
        /// </summary>
        MailItem mailItem;
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="mailItem"></param>
        public ItemSendEventArgs(MailItem mailItem)
        {
            this.mailItem = mailItem;
        }
        /// <summary>
        /// MailItem
        /// </summary>
        public MailItem MailItem => mailItem;
    }
}
