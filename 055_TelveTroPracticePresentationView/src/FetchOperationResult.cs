/*
 * Carries one fetched item's payload with its owner key, description, schedule date type and store
 * identifier.
 */
namespace TelveTro.Practice.Presentation.View.CalendarControls {
    public class FetchOperationResult {
        public int? OwnerKey { get; set; }
        public object Data { get; set; }
        public string Description { get; set; }
        public ScheduleItemDateType DateType { get; set; }
        public string StoreId { get; set; }
    }
}
