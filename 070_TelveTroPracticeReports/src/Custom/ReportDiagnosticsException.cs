using System;

namespace TelveTro.Practice.Reports.Custom {
    /// <summary>Exception used to force a diagnostic export</summary>
    [Serializable]
    internal class ReportDiagnosticsException : Exception {

        /// <summary>Constructs an instance of <see cref="ReportDiagnosticsException"/> with the specified diagnostic text.</summary>
        /// <param name="diagnostics">Diagnostics which when generated will be the <see cref="Exception.Message"/> for this object</param>
        internal ReportDiagnosticsException(String diagnostics)
            : base(diagnostics) {
        }
    }
}
