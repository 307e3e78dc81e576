// Missing project class, written from its callers (EditMultipleProjectsPresenter): the tracking
// description keys as int constants, for switch labels and default parameter values.
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
    internal static class TrackingDescriptionTypes
    {
        public const int STARTED = (int)TrackingDescription.Started;
        public const int CANCELED = (int)TrackingDescription.Cancelled;
        public const int COMPLETED = (int)TrackingDescription.Completed;
        public const int NOTSTARTED = (int)TrackingDescription.NotStarted;
    }
}
