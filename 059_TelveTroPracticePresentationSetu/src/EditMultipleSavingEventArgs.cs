/*
 * Event data carrying a hashtable of values to update, plus a writable Success flag that stays
 * false unless someone sets it.
 */
using System;
using System.Collections;

namespace TelveTro.Practice.Presentation.Setup
{
    public class EditMultipleSavingEventArgs : EventArgs
    {
        public EditMultipleSavingEventArgs(Hashtable updateValues)
        {
            this.UpdateValues = updateValues;
        }

        /// <summary>
        /// Holds the caller's hashtable itself, not a copy, and may be null.
        /// </summary>
        public Hashtable UpdateValues { get; private set; }

        public bool Success { get; set; }
    }
}
