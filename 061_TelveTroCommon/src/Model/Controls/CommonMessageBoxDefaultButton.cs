/*
 * Selects which of up to three message box buttons is default.
 */
namespace TelveTro.Common.Model.Controls
{
    public enum CommonMessageBoxDefaultButton
    {
        Button1,
        Button2,
        Button3
    }
}
