/*
 * Configures the base auto-completer with source "Education_Delivery_Format", key
 * education_delivery_format_KEY, and a single "description" field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class EducationDeliveryFormatAutoCompleter : DataAutoCompleter
	{
		public EducationDeliveryFormatAutoCompleter() : base("Education_Delivery_Format", "education_delivery_format_KEY", new string[] { "description" })
		{
		}
	}
}
