/*
 * Icon choices for a common message box, following familiar message box icon names.
 */
namespace TelveTro.Common.Model.Controls
{
    public enum CommonMessageBoxIcon
    {
        None,
        Hand,
        Exclamation,
        Asterisk,
        Stop,
        Error,
        Warning,
        Information,
        Question
    }
}
