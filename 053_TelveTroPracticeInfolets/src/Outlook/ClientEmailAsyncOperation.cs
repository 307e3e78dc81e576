using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.Outlook
{
    /// <summary>
    /// Reads from the Outlook inbox the e-mails sent by a client: those whose sender address is
    /// one of the client's e-mail addresses or whose sender name is the client's name or file-as
    /// name.
    /// </summary>
    internal class ClientEmailAsyncOperation : AsyncOperation
    {
        /// <summary>The most e-mails read from the inbox at once.</summary>
        private const int MaxEmails = 100;

        private string _fileAsName;
        private string _name;
        private DataRow[] _emailAddresses = new DataRow[0];

        public ClientEmailAsyncOperation(ISynchronizeInvoke target) : base(target) {}

        /// <summary>
        /// The e-mails found by the last run, in the <see cref="MailSchema"/> shape.
        /// </summary>
        public DataSet Emails { get; private set; }

        /// <summary>
        /// Sets the client to look for before the operation is started. The address rows hold the
        /// contact's e-mail address in the email column.
        /// </summary>
        public void SetValues(string fileAsName, string name, DataRow[] emailAddresses)
        {
            _fileAsName = fileAsName;
            _name = name;
            _emailAddresses = emailAddresses ?? new DataRow[0];
        }

        protected override void DoWork()
        {
            int inboxEmailCount;
            Emails = Mail.Get(GetFilter(_fileAsName, _name, _emailAddresses.Select(row => row[Fields.Email.Name] as string)), MaxEmails, out inboxEmailCount);
        }

        /// <summary>
        /// The Outlook restriction matching any of the sender addresses and names; empty values are left out.
        /// </summary>
        internal static string GetFilter(string fileAsName, string name, IEnumerable<string> emailAddresses)
        {
            var conditions = emailAddresses.Where(address => !string.IsNullOrEmpty(address))
                .Select(address => "[SenderEmailAddress] = '" + address.Replace("'", "''") + "'")
                .Concat(new[] { name, fileAsName }.Where(n => !string.IsNullOrEmpty(n)).Distinct()
                    .Select(n => "[SenderName] = '" + n.Replace("'", "''") + "'"));
            return string.Join(" OR ", conditions);
        }
    }
}
