/*
 * The values 1 to 3 equal olTo, olCC and olBCC in OlMailRecipientType.
 */
namespace TelveTro.Common.Office.Outlook {
  internal enum MailAddressTypes {
    To = 1,
    Cc = 2,
    Bcc = 3
  }
}
