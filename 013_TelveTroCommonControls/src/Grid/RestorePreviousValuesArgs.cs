/*
 * Holds display text, field value text, key and selection start together; the constructor gives
 * each text and the key a starting value.
 */
using System;

namespace TelveTro.Common.Controls.Grid
{
    internal class RestorePreviousValuesArgs
    {
        public RestorePreviousValuesArgs()
        {
            PreviousDisplayText = string.Empty;
            PreviousFieldValueText = string.Empty;
            // An unset key reads as DBNull.Value rather than null; the selection start stays at
            // zero.
            PreviousKey = DBNull.Value;
        }

        public String PreviousDisplayText { get; set; }
        public Int32 PreviousSelectionStart { get; set; }
        public Object PreviousKey { get; set; }
        public String PreviousFieldValueText { get; set; }
    }
}
