using System;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// One chosen entry of a multiple-selection filter: its description, its user-visible id
    /// (empty where the list has none) and its key in the lookup list.
    /// </summary>
    [Serializable]
    public class FilterSelectItem
    {
        public FilterSelectItem(string description, string id, int key)
        {
            Description = description ?? string.Empty;
            Id = id ?? string.Empty;
            Key = key;
        }

        public string Description { get; }
        public string Id { get; }
        public int Key { get; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Id) ? Description : Id;
        }
    }
}
