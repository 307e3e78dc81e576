namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    /// <summary>
    /// Used to link a ScheduleItem View to its related ScheduleItem
    /// in a generic way. ScheduleFormPresenter
    /// </summary>
    public interface IScheduleItemSave
    {
        bool Save();
        bool Delete();
        /// <summary>
        /// The key of the saved item.
        /// </summary>
        int ScheduleItemKey { get; }


    }
}
