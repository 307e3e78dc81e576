using System;
using System.Data;

namespace TelveTro.Practice.Infolets.Outlook
{
    /// <summary>
    /// The e-mail the user opened in an <see cref="EmailGrid"/>.
    /// </summary>
    public class EmailClickedEventArgs : EventArgs
    {
        public EmailClickedEventArgs(DataRow emailRow)
        {
            EmailRow = emailRow;
        }

        /// <summary>
        /// The row of the e-mail, with its entry and store ids.
        /// </summary>
        public DataRow EmailRow { get; private set; }
    }
}
