using System;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff
{
    /// <summary>
    /// Pairs one schedule entry's time span and hours with the staff row it belongs to.
    /// </summary>
    internal class ScheduleEntryAssignmentModel
    {
        public ManageStaffScreen.StaffWithHours Parent { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public decimal Hours { get; set; }

        public int ScheduleEntryKey { get; set; }

        public int ScheduleItemKey { get; set; }

        /// <summary>
        /// An entry is considered "open" while the given time has not passed its end.
        /// </summary>
        /// <returns>True if the entry is open.</returns>
        public bool IsOpen(DateTime nowLocal)
        {
            // The end time is inclusive: an entry is still open at exactly its End.
            return nowLocal <= End;
        }
    }
}
