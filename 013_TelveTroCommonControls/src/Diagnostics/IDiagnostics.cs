using System;

namespace TelveTro.Common.Controls.Diagnostics {
    /// <summary>
    /// Holds the diagnostic messages.
    /// </summary>
    public interface IDiagnosticsModel {
        /// <summary>
        /// Through this interface the text changes only by ClearMessages, AppendText and
        /// AddEmptyLines.
        /// </summary>
        string DiagnosticMessages { get; }
        void ClearMessages();
        void AppendText(string value);
        void AddEmptyLines(int numLines);
    }

    /// <summary>
    /// Displays the diagnostic messages.
    /// </summary>
    public interface IDiagnosticsView {
        event EventHandler OnClear;
        event EventHandler OnAddBreak;
    }
}
