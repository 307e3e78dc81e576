using System.Globalization;

using JetBrains.Annotations;

namespace TelveTro.Common.Controls {
    /// <summary>
    /// Implemented by controls whose text is read and written for a given culture.
    /// </summary>
    internal interface IFormattedTextControl {
        /// <summary>
        /// Gets the text of the control formatted for the culture.
        /// </summary>
        string GetText([CanBeNull] CultureInfo currentCulture);

        /// <summary>
        /// Sets the text of the control using the culture.
        /// </summary>
        void SetText([CanBeNull] string value, [CanBeNull] CultureInfo currentCulture);
    }
}
