namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Represents a schedule and corresponding staff item id.
    /// </summary>
    public class ScheduleItemKeyModel : IScheduleItemKeyModel
    {
        #region Implementation of IScheduleItemKeyModel

        /// <summary>
        /// The ScheduleEntryKey.
        /// </summary>
        public int? ScheduleEntryKey { get; set; }
        /// <summary>
        /// The ScheduleItemKey.
        /// </summary>
        public int ScheduleItemKey { get; set; }
        /// <summary>
        /// The StaffKey.
        /// </summary>
        public int StaffKey { get; set; }

        #endregion
    }
}
