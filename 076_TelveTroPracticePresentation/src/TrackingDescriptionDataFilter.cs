using TelveTro.Practice.Controls.DataFilters;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation
{
    /// <summary>
    /// Used by UltraCombos that are bound to tracking_description
    /// table
    /// </summary>
    public class TrackingDescriptionDataFilter : DataFilterBase
    {
        /// <summary>
        /// Binds combos to the Tracking_Description table, keyed by TrackingDescriptionKey and
        /// showing Description; the table name must match the schema spelling.
        /// </summary>
        public TrackingDescriptionDataFilter()
            : base(
                TrackingDescriptionEntity.TrackingDescriptionKey,
                "Tracking_Description",
                TrackingDescriptionEntity.Description)
        {
        }
    }
}
