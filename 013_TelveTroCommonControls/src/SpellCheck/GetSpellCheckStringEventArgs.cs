/*
 * Carries the data for an event that supplies text to spell-check. A handler can set
 * NextStringToCheck to the next text, or set Finished to show that no text remains.
 */
using System;

namespace TelveTro.Common.Controls.SpellCheck
{
    public class GetSpellCheckStringEventArgs : EventArgs
    {
        #region Private Members
        string nextStringToCheck;
        bool finished;
        #endregion
        #region Public Properties

        public string NextStringToCheck
        {
            get { return nextStringToCheck; }
            set { nextStringToCheck = value; }
        }

        public bool Finished
        {
            get { return finished; }
            set { finished = value; }
        }
        #endregion
        #region Constructors
        public GetSpellCheckStringEventArgs()
        {
            // A new instance starts with no text and not finished, so a handler that changes
            // nothing leaves both defaults in place.
            nextStringToCheck = "";
            finished = false;
        }
        #endregion
    }
}
