/*
 * Supplies benefit wording for an on-the-fly grid control by assigning delegates to the inherited
 * text properties. Every delegate passes two glossary terms, the singular benefit entry type first
 * and the singular benefit second, so each resource string can name both. The lookups happen each
 * time a delegate runs, because the properties hold lambdas rather than finished strings. No
 * filter menu text is assigned here.
 */
using TelveTro.Common;

namespace TelveTro.Practice.Controls
{
    public class BenefitOnTheFlyStrings: TelveTro.Common.Controls.Grid.OnTheFlyStrings
    {
        public BenefitOnTheFlyStrings()
        {
            // Typed text comes third, after the two terms, which keep the same order as in every
            // other delegate of this class.
            DoYouWishToAddPromptText = text => StringFormatter
                .Format(ControlStrings.BenefitSearchTextBox_DoYouWishToAddPromptText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Benefit).Singular, text);
            EntryNotAvailableToolTipTitleText = () => StringFormatter
                .Format(ControlStrings.BenefitOnTheFlyStrings_EntryNotAvailablePromptTitleText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Benefit).Singular);
            // Here the bolded typed text and the HtmlEffects.NewLine value follow the two terms as
            // the third and fourth arguments.
            EntryNotAvailableToolTipText = text => StringFormatter
                .Format(ControlStrings.BenefitSearchTextBox_EntryNotAvailableToolTipText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Benefit).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter
                .Format(ControlStrings.BenefitSearchTextBox_EntryNotAvailablePromptText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Benefit).Singular);
            // The add, edit and delete menu labels all take the same two singular terms and no
            // typed text.
            AddMenuItemText = () => StringFormatter
                .Format(ControlStrings.BenefitSearchTextBox_AddMenuItemText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Benefit).Singular);
            EditMenuItemText = () => StringFormatter
                .Format(ControlStrings.BenefitSearchTextBox_EditMenuItemText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Benefit).Singular);
            DeleteMenuItemText = () => StringFormatter
                .Format(ControlStrings.BenefitSearchTextBox_DeleteMenuItemText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BenefitEntryType).Singular, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Benefit).Singular);
        }
    }
}
