/*
 * Configures the base auto-completer over "Engagement_View", keyed on EngagementKey, with the
 * template id and Description fields, plus a fourth array holding "client_KEY".
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class EngagementAutoCompleter : DataAutoCompleter
	{
		public EngagementAutoCompleter() : base("Engagement_View", EngagementEntity.EngagementKey, new string[] { "engagement_template__engagement_template_id", EngagementEntity.Description }, new string[] { "client_KEY" })
		{
		}
	}
}
