/*
 * Event arguments carrying a settable sequence of selected interaction keys.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class PhoneMessageViewEventArgs : EventArgs
    {
        public IEnumerable<int> SelectedInteractionKeys { get; set; }
    }
}
