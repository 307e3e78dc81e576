/*
 * Configures the base auto-completer with source "Activity", key activity_KEY, and ActivityId and
 * Description as lookup fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class ActivityAutoCompleter : DataAutoCompleter
	{
		public ActivityAutoCompleter() : base("Activity", "activity_KEY", new string[] { ActivityEntity.ActivityId, ActivityEntity.Description })
		{
		}
	}
}
