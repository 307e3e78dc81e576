/*
 * Defines a handler signature taking an Object sender and MagTekSwipedEventArgs.
 */
using System;

namespace TelveTro.Common.Controls.HIDComponent {
   public delegate void MagTekSwipedEventHandler(Object sender, MagTekSwipedEventArgs args);
}
