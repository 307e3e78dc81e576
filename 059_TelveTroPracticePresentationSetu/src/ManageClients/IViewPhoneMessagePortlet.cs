/*
 * Defines a phone message portlet bound to a data source and member, raising refresh and
 * messages-cleared events.
 */
using System;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public interface IViewPhoneMessagePortlet
    {
        void SetInteractionBinding(object dataSource, string dataMember);

        event EventHandler<EventArgs> RefreshRequested;
        event EventHandler<PhoneMessageViewEventArgs> MessagesCleared;
    }
}
