using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.ReportOutput {
    /// <summary>
    ///     Represents the result of attempting to convert a report to a PDF and upload it to GoFileRoom.
    /// </summary>
    internal sealed class PrintToGoFileRoomResult {
        /// <summary>
        ///     Construct a result indicating that the conversion and upload were successfully completed.
        ///     Includes additional information used for file drawer details.
        /// </summary>
        /// <param name="drawerId">The GoFileRoom id for the file drawer where the document was stored.</param>
        /// <param name="documentId">The GoFileRoom id for the file inside the drawer.</param>
        /// <param name="message">Details about the conversion result.</param>
        public PrintToGoFileRoomResult([NotNull] string drawerId, [NotNull] string documentId, [NotNull] string message) : this(true, message, drawerId, documentId) {
        }

        /// <summary>
        ///     Construct a result indicating a failure to convert and upload.
        /// </summary>
        /// <param name="error">Details about the failure.</param>
        public PrintToGoFileRoomResult([NotNull] string error) : this(false, error, null, null) {
        }

        /// <summary>
        ///     Construct a new PrintToGoFileRoomResult.
        /// </summary>
        /// <param name="success">True if the report upload succeeds or false it it fails.</param>
        /// <param name="message">Contains the success or failure message.</param>
        /// <param name="drawerId">The GoFileRoom file drawer id for the file, or null of the upload is not successful.</param>
        /// <param name="documentId">The GoFileRoom id for the document inside the scanned file, or null if the upload is not successful.</param>
        private PrintToGoFileRoomResult(bool success, [NotNull] string message, [CanBeNull] string drawerId, [CanBeNull] string documentId) {
            // Every public constructor funnels through here, which keeps the pairing fixed:
            // success always has both ids, and failure always has neither. The setters are
            // private, so the pairing can't change after construction.
            Success = success;
            Message = message;
            // The ids are null exactly when Success is false. Callers should test Success before
            // reading DrawerId or DocumentId, not test the ids for null.
            DrawerId = drawerId;
            DocumentId = documentId;
        }

        /// <summary>
        ///     Returns true if the report was converted to PDF and sent to GoFileRoom.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        ///     Contains the success or error message.
        /// </summary>
        [NotNull]
        public string Message { get; private set; }

        /// <summary>
        ///     Contains the GoFileRoom id for the file drawer if the report was successfully converted and uploaded.
        /// </summary>
        [CanBeNull]
        public string DrawerId { get; private set; }

        /// <summary>
        ///     Contains the document id of the file if the report was successfully converted and uploaded.
        /// </summary>
        [CanBeNull]
        public string DocumentId { get; private set; }

        /// <summary>
        ///     Returns a string representation of the report result.
        /// </summary>
        /// <returns>Report result formatted as a string.</returns>
        public override string ToString() {
            // Only a success carries ids, so the success format gets the message, document id and
            // drawer id in that order. The failure format gets the message alone and never touches
            // the null ids. If the ids are ever set on a failure, they still won't appear here.
            return Success ?
                StringFormatter.Format(ReportStrings.MessageFormat_GoFileRoomResultSuccess, Message, DocumentId, DrawerId) :
                StringFormatter.Format(ReportStrings.MessageFormat_GoFileRoomResultFailure, Message);
        }
    }
}
