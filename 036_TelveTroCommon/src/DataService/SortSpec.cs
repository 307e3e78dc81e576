namespace TelveTro.Common.DataService {
    /// <summary>
    /// Describes a simple sorting key for one- and two-parameter sort operations.
    /// </summary>
    public class SortSpec {
        /// <summary>
        /// Simple constructor to build a <see cref="SortSpec"/> from its constituent parts.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="order">The order.</param>
        public SortSpec(FieldReference name, SortOrder order) {
            // Name is not checked for null, and both fields stay public and writable after
            // construction.
            Name = name;
            Order = order;
        }

        /// <summary>
        /// Convenience constructor that defaults to an
        /// ascending sort.
        /// </summary>
        /// <param name="name">The name.</param>
        public SortSpec(FieldReference name): this(name, SortOrder.Ascending) {}

        /// <summary>
        /// The name of the column to order by.
        /// </summary>
        public FieldReference Name;
        /// <summary>
        /// The direction to order the column.
        /// </summary>
        public SortOrder Order;
    }
}
