/*
 * Configures phone entry: the longer dashed pattern is the default and first rule, the shorter one
 * second, and the rules message is localized.
 */
namespace TelveTro.Common
{
	public class PhoneTextFormatImplementor : TextFormatImplementor
	{
		public PhoneTextFormatImplementor()
		{
			DefaultRule = new TextFormatRule("999-999-9999");
			TextFormatRules.Add(DefaultRule);
		    TextFormatRules.Add(new TextFormatRule("999-9999"));
		}

		public override string FormatRulesMessage
		{
			get { return CommonStrings.PhoneTextFormtImplementor_Error(LanguageProvider.Language); }
		}
	}
}
