/*
 * Defines the serializable exception raised when a database update is cancelled, whose Kind picks
 * one of several localized message templates. GetMessage fills the chosen template with either a
 * line break or AdditionalErrorText, and Message asks it for en-US. Serialization writes Kind as
 * its name together with the extra text, and the private constructor reads both back.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using static System.FormattableString;

using resx = TelveTro.Common.SchemaUpdateTools.SchemaUpdateToolsStrings;

namespace TelveTro.Common.SchemaUpdateTools {
    [Serializable]
    public sealed class DatabaseUpdateCanceledException : Exception {
        public DatabaseUpdateCanceledException(string message) : base(message) {
        }

        /// <summary>
        /// Only this constructor sets Kind; the others leave it at the enum's default value until a
        /// caller assigns it.
        /// </summary>
        public DatabaseUpdateCanceledException() {
            Kind = DatabaseUpdateCanceledExceptionKind.Custom;
        }

        /// <summary>
        /// Kind travels as its name string, and a value that Enum.TryParse cannot map back to the
        /// enum stops deserialization with a SerializationException.
        /// </summary>
        private DatabaseUpdateCanceledException(SerializationInfo info, StreamingContext context) : base(info, context) {
            if (!Enum.TryParse(info.GetString("Kind"), out DatabaseUpdateCanceledExceptionKind kind)) {
                throw new SerializationException("Unknow DatabaseUpdateCanceledExceptionKind value.");
            }
            Kind = kind;
            AdditionalErrorText = info.GetString("AdditionalErrorText");
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            // The name is stored rather than the number because the deserializing constructor
            // parses it back with Enum.TryParse.
            info.AddValue("Kind", Kind.ToString());
            info.AddValue("AdditionalErrorText", AdditionalErrorText);
            base.GetObjectData(info, context);
        }

        public DatabaseUpdateCanceledExceptionKind Kind { get; set; }
        public string AdditionalErrorText { get; set; }

        public DatabaseUpdateCanceledException(string message, Exception inner)
            : base(message, inner) {
        }

        /// <summary>
        /// The culture is fixed to en-US here; callers that need another language call GetMessage
        /// directly.
        /// </summary>
        public override string Message => GetMessage(new CultureInfo("en-US"));

        public string GetMessage([NotNull] CultureInfo language) {
            switch (Kind) {
                case DatabaseUpdateCanceledExceptionKind.UpdateCanceled:
                    return StringFormatter.Format(resx.DatabaseUpdateCanceledException_DatabaseUpdateCanceled(language), Environment.NewLine);
                case DatabaseUpdateCanceledExceptionKind.WhiteSpaceError:
                    // The white-space kind uses the columns-not-found template, with
                    // AdditionalErrorText as its argument.
                    return StringFormatter.Format(resx.DatabaseUpdateCanceledException_ColumnsNotFound(language), AdditionalErrorText);
                case DatabaseUpdateCanceledExceptionKind.PlanNotFound:
                    return StringFormatter.Format(resx.DatabaseUpdateCanceledException_FailedToFindPlan(language), AdditionalErrorText);
                // Kinds without a template of their own, such as Custom, fall back to the message
                // the base exception holds.
                default: return base.Message;
            }
        }
    }
}
