namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// The value given to an index; for a list index ChildListId names the list the value is taken from.
    /// </summary>
    public class IndexValue
    {
        public IndexValue()
        {
        }

        public IndexValue(string value)
        {
            Value = value;
        }

        /// <summary>
        /// A new empty value each time, so that callers may set its members.
        /// </summary>
        public static IndexValue Empty => new IndexValue(string.Empty);

        public string Value { get; set; }

        public string ChildListId { get; set; }

        public override string ToString() => Value ?? string.Empty;
    }
}
