using System;
using System.Globalization;
using System.Linq;

using TelveTro.Common.Log;

namespace TelveTro.Common.Controls.Log
{
    /// <summary>
    /// Sends the configured log files of the system by email.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public static class Logger
    {
        /// <summary>
        /// Email all configured log files for the system based on UI configuration in SystemSettingsExtended.
        /// </summary>
        /// <param name="windowHandle">window handle of your screen so Microsoft can send the email on top of your UI.</param>
        /// <param name="language">Culture for localized messages.</param>
        /// <returns>False if logging is not configured, the logon failed or no files were found, else true.</returns>
        public static bool EmailLogFiles(IntPtr windowHandle, CultureInfo language)
        {
            return EmailLogFiles(
                windowHandle,
                TelveTro.Common.Log.Logger.LoggingEmailName,
                TelveTro.Common.Log.Logger.LoggingEmailAddress,
                TelveTro.Common.Log.Logger.LoggingEmailSubject,
                TelveTro.Common.Log.Logger.LoggingEmailBody,
                language
                );
        }

        /// <summary>
        /// Generic routine to email all log files using configured target email address within the system sent by emailName from emailAddress with the given subject and body.
        /// </summary>
        /// <param name="windowHandle">window handle of your screen so Microsoft can send the email on top of your UI.</param>
        /// <param name="emailName">The name of the email recipient.</param>
        /// <param name="emailAddress">The email address of the receipient.</param>
        /// <param name="subject">The subject to use in the email.</param>
        /// <param name="body">The body of the email.</param>
        /// <param name="language">Culture for localized information.</param>
        /// <returns>False if logging is not configured, the logon failed or no files were found, else true.</returns>
        public static bool EmailLogFiles(IntPtr windowHandle, string emailName, string emailAddress, string subject, string body, CultureInfo language)
        {
            // The XML sink is preferred; the text sink is used only when no XML sink exists.
            LogFileBase sink = (LogFileBase)TelveTro.Common.Log.Logger.XmlSink ?? TelveTro.Common.Log.Logger.TextSink;
            if (sink == null)
            {
                global::System.Windows.Forms.MessageBox.Show(ControlStrings.Logger_NotConfigured);
                return false;
            }

            var logFiles = sink.LogFiles;
            var foundFile = false;

            // Logon comes before any attachment so a failed logon returns without touching the log
            // files.
            var mapi = new Mapi();
            if (!mapi.Logon(windowHandle))
            {
                global::System.Windows.Forms.MessageBox.Show(mapi.ErrorMessage(language));
                return false;
            }
            try
            {
                // Files that no longer exist are skipped, so a partly rotated set still sends
                // whatever is present.
                foreach (var f in logFiles)
                {
                    // Add all files even if they are not required since it is just a nicety for troubleshooting.
                    if (!f.Exists) continue;
                    mapi.Attach(f.FullName);
                    foundFile = true;
                }

                // With no file attached there is nothing worth sending, so the mail is never
                // opened.
                if (!foundFile)
                {
                    global::System.Windows.Forms.MessageBox.Show(ControlStrings.Logger_NoFilesToSend);
                    return false;
                }

                // Without an address no recipient is added and the user picks one in the mail
                // dialog; an empty name falls back to the address.
                if (!string.IsNullOrEmpty(emailAddress))
                {
                    if (string.IsNullOrEmpty(emailName)) emailName = emailAddress;
                    mapi.AddRecip(emailName, emailAddress, false);
                }

                // Try to send with UI so it can involve the user if necessary instead of silent sending.
                if (!mapi.Send(subject, body, false))
                {
                    // user cancelled, so showing nothing is correct
                    if (mapi.ErrorCode == MapiErrorCode.MAPI_USER_ABORT)
                        return true; // return true cause no files attempted
                    // A failed send still returns true, since false is kept for configuration,
                    // logon and missing-file failures.
                    var msg = mapi.ErrorMessage(language);
                    global::System.Windows.Forms.MessageBox.Show(msg);
                    return true;
                }

                // everything went well, so archive the files we just sent so they don't blob up in number.
                var archived = TelveTro.Common.Log.Logger.ArchiveEmailedLogs(language);
                // Archiving runs only after a successful send; a non-empty result is a message for
                // the user.
                if (!string.IsNullOrEmpty(archived)) global::System.Windows.Forms.MessageBox.Show(archived);

                return true;
            }
            finally
            {
                // Logoff runs on every path after a successful logon, including the early returns
                // inside the try.
                mapi.Logoff();
            }
        }
    }
}
