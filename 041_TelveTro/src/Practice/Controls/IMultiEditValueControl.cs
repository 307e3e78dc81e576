namespace TelveTro.Practice.Controls {
    /// <summary>
    /// Control that exposes one value for a multi-edit operation.
    /// </summary>
    public interface IMultiEditValueControl {
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        object Value { get; }
    }
}
