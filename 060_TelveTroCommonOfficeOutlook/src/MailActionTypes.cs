/*
 * Numbering starts at 1, so default(MailActionTypes), which is 0, names no member.
 */
namespace TelveTro.Common.Office.Outlook {
  public enum MailActionTypes {
    Send = 1,
    Display = 2,
    Save = 3
  }
}
