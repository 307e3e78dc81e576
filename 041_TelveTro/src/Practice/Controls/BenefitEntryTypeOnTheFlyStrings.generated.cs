/*
 * Supplies benefit-entry-type wording for an on-the-fly grid control, assigning only three of the
 * inherited text delegates; the others are not set here. Each delegate fills a resource string
 * with the glossary's singular benefit-entry-type term at the moment it is invoked.
 */
using TelveTro.Common;

namespace TelveTro.Practice.Controls
{
    public class BenefitEntryTypeOnTheFlyStrings : TelveTro.Common.Controls.Grid.OnTheFlyStrings
    {
        public BenefitEntryTypeOnTheFlyStrings()
        {
            EntryNotAvailablePromptText = () => StringFormatter
                .Format(ControlStrings.BenefitEntryTypeSearchTextBox_EntryNotAvailablePromptText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular);
            // The typed text is passed through HtmlEffects.Bold, with HtmlEffects.NewLine as the
            // last argument.
            EntryNotAvailableToolTipText = text => StringFormatter
                .Format(ControlStrings.BenefitEntryTypeSearchTextBox_EntryNotAvailableToolTipText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailableToolTipTitleText = () => StringFormatter
                .Format(ControlStrings.BenefitEntryTypeOnTheFlyStrings_EntryNotAvailablePromptTitleText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular);
        }
    }
}
