using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    /// <summary>
    /// Schedule item parameters
    /// </summary>
    public class OpenScheduleItemArgs
    {
        /// <summary>
        /// The type of schedule item to open.
        /// </summary>
        public ScheduleItemType ScheduleItemType { get; set; }

        /// <summary>
        /// The key for the schedule item to open. Null to create a new schedule item.
        /// </summary>
        public int? ScheduleItemKey { get; set; }

        /// <summary>
        /// The mode in which to open the form. If Null the mode will be determined based upon the
        /// schedule item key.
        /// </summary>
        public SchedulingItemForm.OpenMode? OpenMode { get; set; }

        /// <summary>
        /// Returns the instance OpenMode if set, otherwise determines it based on the
        /// schedule item key.
        /// </summary>
        public SchedulingItemForm.OpenMode DetermineOpenMode =>
            OpenMode ?? SchedulingItemForm.GetOpenModeByScheduleItemKey(ScheduleItemKey);

        /// <summary>
        /// Hides the schedule button on a schedule item.
        /// </summary>
        public bool HideScheduleButton { get; set; }

        /// <summary>
        /// Add on the fly data that allows creation for another entity type from a scheduled item.
        /// </summary>
        public TelveTro.Common.Controls.IAddOnTheFlyData AddOnTheFlyData { get; set; }

        /// <summary>
        /// Returns a shallow copy of the OpenScheduleItemArgs; reference type properties are shared with the original.
        /// </summary>
        public OpenScheduleItemArgs Clone()
        {
            // MemberwiseClone copies value properties, so changing ScheduleItemType,
            // ScheduleItemKey, OpenMode or HideScheduleButton on the copy leaves the original
            // alone, while AddOnTheFlyData still points to the same object.
            return (OpenScheduleItemArgs)MemberwiseClone();
        }
    }
}
