/*
 * Value types for ItemProperties.Add and ItemProperty.Type; olOutlookInternal, at 0, marks
 * properties that are not user-defined.
 */
namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlUserPropertyType</summary>
	public enum OlUserPropertyType {
		olCombination = 19,
		olCurrency = 14,
		olDateTime = 5,
		olDuration = 7,
		olFormula = 18,
		olKeywords = 11,
		olNumber = 3,
		olOutlookInternal = 0,
		olPercent = 12,
		olText = 1,
		olYesNo = 6
	}
}
