using System;
using System.Windows.Forms;


// Setting the Shared Namespace since we want to plug 
// into the value controls functionality.  It provides us
// the ability to use a FormattedString for a control on which
// the set/get of Text is overloaded.

namespace TelveTro.Common {
    /// <summary>
    /// Provides an extension for FormattedString objects.
    /// </summary>
    public interface ITextFormatter : ICommonTextFormatter {
        /// <summary>
        /// Overloads the keydown handler used by the formatting control.
        /// </summary>
        /// <param name="value">String value the forces the FormattedString to apply 
        /// formatting only to it.
        /// </param>
        string FormatOnKeyDown(string value, KeyEventArgs e);

        /// <summary>
        /// Overloads the keypress event handler used by the formatting control.
        /// </summary>
        /// <param name="value">String value the forces the FormattedString to apply 
        /// formatting only to it.
        /// </param>
        /// <param name="selectionStart">Cannot call the SelectionStart property from a dialog so
        /// we catch it here; we need to forwarded it to the outside.
        /// </param>
        /// <param name="selectionLength">Cannot call the SelectionLength property from a dialog so
        /// we catch it here; we need to forwarded it to the outside.
        /// </param>
        string FormatOnKeyPress(string value, ref int selectionStart, 
                                int selectionLength, KeyPressEventArgs e);

        /// <summary>Two-digit years up to this value are read as 20xx, larger ones as 19xx.</summary>
        int TwoDigitYearCutoff { get; set; }

        /// <summary>Reads a date typed as digits with or without separators; false (and MinValue) when it is none.</summary>
        bool SplitDate(string value, out DateTime date);
    }
}
