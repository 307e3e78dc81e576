/*
 * Toolkit-neutral dialog outcomes, including None for no answer.
 */
namespace TelveTro.Common.Model.Controls
{
    public enum CommonDialogResult
    {
        None,
        Ok,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }
}
