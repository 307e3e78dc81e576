/*
 * Sends a plain-text email given the recipient address, subject and body.
 */
namespace TelveTro.PracticeSchema {
    public interface IEmailSendingService{
        void SendPlaintextEmail( string contactEmailAddress , string subject , string body );
    }
}
