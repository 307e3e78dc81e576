/*
 * Builds the search box texts for education sponsors by inserting the singular glossary label for
 * CustomTerm.PromotionCodeLabel into every message instead of fixed wording. Each lambda queries
 * GlossaryTerms.Instance when it runs, not when the constructor runs. A renamed term therefore
 * shows up in later prompts without rebuilding this object. All seven delegates assigned here
 * follow that pattern.
 */
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class EducationSponsorOnTheFlyStrings : OnTheFlyStrings
    {
        public EducationSponsorOnTheFlyStrings()
        {
            // The glossary label takes {0} and the typed text takes {1}, so the resource must use
            // that order.
            DoYouWishToAddPromptText = (
                text) => string.Format(ControlStrings.EducationSponsorSearchTextBox_DoYouWishToAddPromptText, 
                                       GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PromotionCodeLabel).Singular, 
                                       text);
            
            EntryNotAvailableToolTipTitleText = () => 
                string.Format(ControlStrings.EducationSponsorOnTheFlyStrings_EntryNotAvailablePromptTitleText, 
                                              GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PromotionCodeLabel).Singular);
            
            // Three arguments: the label at {0}, the bolded entry at {1} and the line break at
            // {2}.
            EntryNotAvailableToolTipText = (text) => 
                string.Format(ControlStrings.EducationSponsorSearchTextBox_EntryNotAvailableToolTipText, 
                              GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PromotionCodeLabel).Singular, 
                              text.Bold(), 
                              HtmlEffects.NewLine());

            // This prompt takes the label alone at {0}; it has no entry text argument.
            EntryNotAvailablePromptText = () => 
                string.Format(ControlStrings.EducationSponsorSearchTextBox_EntryNotAvailablePromptText, 
                              GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PromotionCodeLabel).Singular);

            // The add, edit and delete menu texts take only the label, at {0}.
            AddMenuItemText = () => 
                string.Format(ControlStrings.EducationSponsorSearchTextBox_AddMenuItemText, 
                              GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PromotionCodeLabel).Singular);

            EditMenuItemText = () => 
                string.Format(ControlStrings.EducationSponsorSearchTextBox_EditMenuItemText, 
                              GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PromotionCodeLabel).Singular);

            DeleteMenuItemText = () => 
                string.Format(ControlStrings.EducationSponsorSearchTextBox_DeleteMenuItemText, 
                              GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PromotionCodeLabel).Singular);
        }
    }
}
