using System;

namespace TelveTro.Common.Controls.SpellCheck
{
    /// <summary>
    /// The StringSpellCheckedEventArgs provide council to subscribers of string spell check events.
    /// </summary>
    public class StringSpellCheckedEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as given. Unlike SpellingChangeEventArgs, null is not replaced, so CorrectedText
        /// can be null.
        /// </summary>
        private readonly string correctedText;

        /// <summary>
        /// Get the corrected version of the checked text
        /// </summary>
        public string CorrectedText
        {
            get { return correctedText; }
        }

        /// <summary>
        /// Initializes a new instance of the StringSpellCheckedEventArgs class.
        /// </summary>
        /// <param name="correctedText">The corrected version of the checked text.</param>
        public StringSpellCheckedEventArgs(string correctedText)
        {
            this.correctedText = correctedText;
        }
    }
}
