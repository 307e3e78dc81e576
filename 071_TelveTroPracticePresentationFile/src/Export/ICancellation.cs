namespace TelveTro.Practice.Presentation.File.Export
{
    /// <summary>
    /// Interfaces the cancellation.
    /// </summary>
    public interface ICancellation
    {
        /// <summary>
        /// There is no event, so an exporter must read Pending to notice cancellation.
        /// </summary>
        bool Pending { get; }
    }
}
