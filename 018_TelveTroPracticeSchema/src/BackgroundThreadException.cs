/*
 * Defines a serializable exception for failures on background threads, with a fixed default
 * message when none is given.
 */
using JetBrains.Annotations;
using TelveTro.Common;
using System;
using System.Runtime.Serialization;

namespace TelveTro.PracticeSchema {
    [Serializable()]
    public class BackgroundThreadException : Exception {
        const string MessageText = "An unhandled exception was thrown on a background thread.";

        public BackgroundThreadException() : base(MessageText) {
        }
        /// <summary>
        /// Keeps the original exception as InnerException so its stack trace survives, while using
        /// the fixed message text.
        /// </summary>
        public BackgroundThreadException([NotNull] Exception inner) : base(MessageText, inner) {
        }
        public BackgroundThreadException([NotNull] string message) : base(message) {
        }
        public BackgroundThreadException([NotNull] string message, [NotNull] Exception inner) : base(message, inner) {
        }
        /// <summary>
        /// Serialization constructor that lets the [Serializable] type be rebuilt from
        /// SerializationInfo.
        /// </summary>
        protected BackgroundThreadException(
        SerializationInfo info,
        StreamingContext context) : base(info, context) {
        }
    }
}
