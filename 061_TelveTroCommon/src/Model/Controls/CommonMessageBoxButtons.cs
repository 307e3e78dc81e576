/*
 * Button sets a common message box can show.
 */
namespace TelveTro.Common.Model.Controls
{
    public enum CommonMessageBoxButtons
    {
        Ok,
        OkCancel,
        AbortRetryIgnore,
        YesNoCancel,
        YesNo,
        RetryCancel
    }
}
