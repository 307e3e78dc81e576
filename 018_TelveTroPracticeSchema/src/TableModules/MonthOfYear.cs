namespace TelveTro.PracticeSchema.TableModules {
    /// <summary>
    /// An enumeration with values corresponding to each month name.
    /// </summary>
    public enum MonthOfYear {
        /// <summary>
        /// Numbered from 1 to line up with DateTime.Month, so a cast needs no offset; 0 is not a
        /// defined member.
        /// </summary>
        January = 1,
        February = 2,
        March = 3,
        April = 4,
        May = 5,
        June = 6,
        July = 7,
        August = 8,
        September = 9,
        October = 10,
        November = 11,
        December = 12
    }
}
