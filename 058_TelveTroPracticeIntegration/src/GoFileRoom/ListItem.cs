using System.Diagnostics;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// One value of a list index; ChildListId names the list of values under it.
    /// </summary>
    [DebuggerDisplay("{DisplayName} {ChildListId}")]
    public class ListItem
    {
        public ListItem(string displayName, string childListId)
        {
            DisplayName = displayName;
            ChildListId = childListId;
        }

        public string DisplayName { get; }

        public string ChildListId { get; }

        public override string ToString() => DisplayName ?? string.Empty;
    }
}
