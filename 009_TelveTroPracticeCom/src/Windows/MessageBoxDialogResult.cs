// Missing from the tree (025 names it in a using alias): written from this program's calls.
namespace TelveTro.Common.Windows
{
    /// <summary>The button a user chose in a message box.</summary>
    public enum MessageBoxDialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }
}
