/*
 * Sends plain-text email through the shared Outlook manager; an OutlookComWrapperException is
 * logged at Info level with the address and stack trace and swallowed, while any other exception
 * reaches the caller.
 */
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;

namespace TelveTro.PracticeSchema.Server
{
    public class OutlookEmailSendingService : IEmailSendingService
    {
        public void SendPlaintextEmail(string contactEmailAddress, string subject, string body)
        {
            try
            {
                OutlookManager.Instance.SendEmail(contactEmailAddress, subject, body, OlBodyFormat.olFormatPlain);
            }
            catch (OutlookComWrapperException exception)
            {
                Logger.Info($"Email Notification to {contactEmailAddress} not sent.\n\n{exception.StackTrace}");
            }
        }
    }
}
