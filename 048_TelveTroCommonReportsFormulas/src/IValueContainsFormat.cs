namespace TelveTro.Common.Reports.Formulas
{
    /// <summary>
    /// Implemented by values that carry their own format specification.
    /// </summary>
    public interface IValueContainsFormat
    {
        /// <summary>
        /// Format specification of the value
        /// </summary>
        FormatBase ValueFormat { get; }
    }
}
