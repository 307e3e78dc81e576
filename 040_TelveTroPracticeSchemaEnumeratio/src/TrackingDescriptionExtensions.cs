/*
 * Sorts tracking descriptions into open or closed, with Cancelled and Completed as the closed
 * ones, and flags system keys.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    using System.Collections.Generic;
    using System.Linq;

    public static class TrackingDescriptionExtensions
    {
        public static IEnumerable<TrackingDescription> ClosedTrackingDescriptions()
        {
            return new[] { TrackingDescription.Cancelled, TrackingDescription.Completed };
        }

        public static bool IsClosed(this TrackingDescription type)
        {
            return ClosedTrackingDescriptions().Any(trackingDescription => type == trackingDescription);
        }

        public static bool IsOpen(this int? trackingDescriptionKey)
        {
            // A null key is not open; any other key, even one that matches no member, is open
            // unless it casts to Cancelled or Completed.
            return trackingDescriptionKey != null && !((TrackingDescription)trackingDescriptionKey).IsClosed();
        }

        public static bool IsSystemDescription(this int trackingDescriptionKey)
        {
            // Matches Budgeted, Actual and Template (998 to 1000) and the literal 997; the aliases
            // of Template match too.
            return trackingDescriptionKey == (int)BudgetGeneration.Budgeted ||
                trackingDescriptionKey == (int)BudgetGeneration.Actual ||
                trackingDescriptionKey == (int)BudgetGeneration.Template ||
                trackingDescriptionKey == 997;
        }
    }
}
