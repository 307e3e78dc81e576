namespace TelveTro.Practice.Presentation.File.Import
{
    /// <summary>
    /// Interfaces the cancellation.
    /// </summary>
    public interface ICancellation
    {
        /// <summary>
        /// This is a separate type from the export ICancellation of the same name, kept apart by
        /// its namespace.
        /// </summary>
        bool Pending { get; }
    }
}
