using System.Diagnostics;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// One drawer of the filing service, as read from GetDrawerList.
    /// </summary>
    [DebuggerDisplay("{Id} {DisplayName}")]
    public class Drawer
    {
        public Drawer(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public string Id { get; }

        public string DisplayName { get; }

        public override string ToString() => DisplayName ?? string.Empty;
    }
}
