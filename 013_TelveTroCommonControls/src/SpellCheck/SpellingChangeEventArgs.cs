using System;
using System.ComponentModel;

namespace TelveTro.Common.Controls.SpellCheck
{
    /// <summary>
    /// The SpellingChangeEventArgs provide council to subscribers of spelling change events.
    /// </summary>
    public class SpellingChangeEventArgs : CancelEventArgs
    {
        private readonly int characterIndex;
        private readonly string originalWord;
        private readonly string newWord;
        private SpellingAction action;

        /// <summary>
        /// Gets the current character index in the spelling process.
        /// </summary>
        public int CharacterIndex
        {
            get { return characterIndex; }
        }

        /// <summary>
        /// Gets the original suspected word.
        /// </summary>
        public string OriginalWord
        {
            get { return originalWord; }
        }

        /// <summary>
        /// Gets the new word that will replace the suspected word.
        /// </summary>
        public string NewWord
        {
            get { return newWord; }
        }

        /// <summary>
        /// Gets the SpellingAction that is being performed.
        /// </summary>
        public SpellingAction Action
        {
            // Action is the only member subscribers can change; together with Cancel from
            // CancelEventArgs it lets a handler alter or stop the change.
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// Initializes a new instance of the SpellingChangeEventArgs class.
        /// </summary>
        /// <param name="action">The action that is being taken.</param>
        /// <param name="originalWord">The misspelled word.</param>
        /// <param name="newWord">The suggested correct word.</param>
        /// <param name="characterIndex">The character index where the misspelled word is found.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">The value of the characterIndex parameter is less than zero.</exception>
        public SpellingChangeEventArgs(SpellingAction action, string originalWord, string newWord, int characterIndex)
        {
            // A negative index is rejected before any field is set, so every instance has a
            // CharacterIndex of zero or more.
            if (characterIndex < 0)
            {
                throw new ArgumentOutOfRangeException("characterIndex", characterIndex, "Invalid character index.");
            }

            // Null words become empty strings, so OriginalWord and NewWord never return null to
            // subscribers.
            if (originalWord == null)
            {
                originalWord = "";
            }

            if (newWord == null)
            {
                newWord = "";
            }

            this.action = action;
            this.characterIndex = characterIndex;
            this.originalWord = originalWord;
            this.newWord = newWord;
        }
    }
}
