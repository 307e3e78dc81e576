using System.Runtime.InteropServices;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// Application Event sink - raises the events of the Outlook
    /// application (new mail, logon complete, item sent).
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ApplicationEventSink : ComEventSink, COMApplicationEvents
    {
        /// <summary>
        /// The dispatch interface ID of the Application events this sink receives.
        /// </summary>
        internal const string InterfaceID = "0006304E-0000-0000-C000-000000000046";

        /// <summary>
        /// Distinct objects used only as keys to register and raise each event.
        /// </summary>
        private static readonly object
            NewMailEvent = new object(),
            ItemSendEvent = new object(),
            MAPILogonCompleteEvent = new object();

        #region COMApplicationEvents Members

        public void NewMail()
        {
            RaiseEvent(NewMailEvent);
        }

        public void ItemSend(object item, ref bool cancel)
        {
            // The sent item reaches handlers wrapped as a MailItem; cancel is left as Outlook passed it.
            var mailItem = COMWrapper.Wrap(item, typeof(MailItem)) as MailItem;
            RaiseEvent(ItemSendEvent, Sender, new ItemSendEventArgs(mailItem));
        }

        public void MAPILogonComplete()
        {
            RaiseEvent(MAPILogonCompleteEvent);
        }

        #endregion
    }
}
