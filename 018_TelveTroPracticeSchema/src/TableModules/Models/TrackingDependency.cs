/*
 * Keeps a tracking model's status key, status description, actual start date and completion date
 * consistent with one another. Each of the three handlers reacts to one changed field and adjusts
 * the others. A status change sets or clears dates and refreshes the translated description. A
 * completion date forces or drops the Completed status, and a start date moves the item between
 * NotStarted and ToBeScheduled.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

using JetBrains.Annotations;

using static TelveTro.PracticeSchema.Enumerations.TrackingDescription;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    internal static class TrackingDependency
    {
        internal static void OnTrackingDescriptionKeyChanged([NotNull] ICommonDataService dataService, ITrackingDependencyModel trackingDependencyModel)
        {
            object newValue = trackingDependencyModel.TrackingDescriptionKey;
            // Only a boxed int key is acted on. A null or non-int key leaves every field as it is.
            if (newValue is int intKey)
            {
                // The current description is the fallback, so a status not listed below keeps its
                // existing text.
                string description = trackingDependencyModel.TrackingDescriptionDescription;

                switch ((Enumerations.TrackingDescription)intKey)
                {
                    case NotStarted:
                        // Each description is looked up for the current language and passed
                        // through the glossary. Entering NotStarted fills a missing start date
                        // with today.
                        description = dataService.GetGlossaryTerms().Translate(EnumerationExtensions.GetDescription(dataService.LanguageProvider.Language, NotStarted));
                        if (trackingDependencyModel.ActualStartDate == null)
                            trackingDependencyModel.ActualStartDate = DateTime.Today;
                        break;
                    case ToBeScheduled:
                        description = dataService.GetGlossaryTerms().Translate(EnumerationExtensions.GetDescription(dataService.LanguageProvider.Language, ToBeScheduled));
                        if (trackingDependencyModel.ActualStartDate != null)
                            trackingDependencyModel.ActualStartDate = null;
                        break;
                    case Completed:
                        description = dataService.GetGlossaryTerms().Translate(EnumerationExtensions.GetDescription(dataService.LanguageProvider.Language, Completed));

                        // Completed fills a missing completion date with today, then fills a
                        // missing start date with that completion date. A status set with neither
                        // date therefore starts and ends on the same day.
                        if (trackingDependencyModel.ActualCompleteDate == null)
                            trackingDependencyModel.ActualCompleteDate = DateTime.Today;

                        if (trackingDependencyModel.ActualStartDate == null)
                            trackingDependencyModel.ActualStartDate = trackingDependencyModel.ActualCompleteDate;

                        break;
                    case Started:
                        description = dataService.GetGlossaryTerms().Translate(EnumerationExtensions.GetDescription(dataService.LanguageProvider.Language, Started));
                        break;
                }

                // The description is written only when it differs from the current one.
                if (trackingDependencyModel.TrackingDescriptionDescription != description)
                    trackingDependencyModel.TrackingDescriptionDescription = description;

                // Only Completed may keep a completion date. Every other status clears it.
                if (!(((Enumerations.TrackingDescription)intKey).Equals(Completed)))
                {
                    if (trackingDependencyModel.ActualCompleteDate != null)
                        trackingDependencyModel.ActualCompleteDate = null;
                }
            }
        }

        internal static void OnActualCompleteDateChanged(ITrackingDependencyModel trackingDependencyModel)
        {
            object actualCompleteDate = trackingDependencyModel.ActualCompleteDate;

            if (actualCompleteDate != null)
            {
                // Any completion date forces the Completed status. Clearing the date moves a
                // Completed item back to NotStarted and leaves other statuses alone.
                if (!(trackingDependencyModel.TrackingDescriptionKey.Equals((int)Completed)))
                    trackingDependencyModel.TrackingDescriptionKey = (int)Completed;
            }
            else
            {
                if (trackingDependencyModel.TrackingDescriptionKey.Equals((int)Completed))
                    trackingDependencyModel.TrackingDescriptionKey = (int)NotStarted;
            }
        }

        internal static void OnActualStartDateChanged(ITrackingDependencyModel trackingDependencyModel)
        {
            object actualStartDate = trackingDependencyModel.ActualStartDate;

            // Setting a start date moves a ToBeScheduled item to NotStarted. Clearing it moves
            // NotStarted to ToBeScheduled and also clears any completion date.
            if (actualStartDate != null)
            {
                if (trackingDependencyModel.TrackingDescriptionKey.Equals((int)ToBeScheduled))
                    trackingDependencyModel.TrackingDescriptionKey = (int)NotStarted;
            }
            else
            {
                if (trackingDependencyModel.TrackingDescriptionKey.Equals((int)NotStarted))
                    trackingDependencyModel.TrackingDescriptionKey = (int)ToBeScheduled;

                if (trackingDependencyModel.ActualCompleteDate != null)
                    trackingDependencyModel.ActualCompleteDate = null;
            }
        }
    }
}
