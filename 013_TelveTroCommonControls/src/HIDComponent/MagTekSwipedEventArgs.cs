// Missing from the tree: written from this program's calls.
using System;

namespace TelveTro.Common.Controls.HIDComponent
{
    /// <summary>Raised when a card is swiped through the card reader.</summary>
    public class MagTekSwipedEventArgs : EventArgs
    {
    }
}
