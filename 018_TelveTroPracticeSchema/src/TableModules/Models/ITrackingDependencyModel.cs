/*
 * A settable tracking description key and text, with actual start and complete dates.
 */
using System;

namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface ITrackingDependencyModel {
        int? TrackingDescriptionKey { get; set; }
        string TrackingDescriptionDescription { get; set; }
        DateTime? ActualStartDate { get; set; }
        DateTime? ActualCompleteDate { get; set; }
    }
}
