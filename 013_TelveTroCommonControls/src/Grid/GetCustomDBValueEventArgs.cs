/*
 * Event data that carries a key object with a value, both of which can be read and assigned.
 */
using System;

namespace TelveTro.Common.Controls.Grid
{
    public class GetCustomDBValueEventArgs : EventArgs
    {
        public object Key { get; set; }

        public Object Value { get; set; }
    }
}
