/*
 * Produces engagement search box wording by filling ControlStrings templates with the glossary
 * label for CustomTerm.EngagementLabel, read each time a delegate runs. Besides the add, missing
 * entry and add, edit and delete texts, it also sets FilterMenuItemText, the only delegate here
 * that uses the plural label. Because labels are read on demand, a changed engagement term is
 * picked up by the next call.
 */
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class EngagementOnTheFlyStrings : OnTheFlyStrings
    {
        public EngagementOnTheFlyStrings()
        {
            // The label goes to {0} and the typed entry goes to {1}.
            DoYouWishToAddPromptText = (
                text) => 
                    string.Format
                    (
                        ControlStrings.EngagementSearchTextBoxBase_DoYouWishToAddPromptText, 
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Singular, 
                        text
                    );
            
            EntryNotAvailableToolTipTitleText = () => 
                string.Format
                (
                    ControlStrings.EngagementOnTheFlyStrings_EntryNotAvailablePromptTitleText, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Singular
                );
            
            // Argument order is label {0}, bolded entry {1}, line break {2}. A template with fewer
            // placeholders ignores the extra arguments, while one that uses a higher index throws
            // FormatException.
            EntryNotAvailableToolTipText = (text) => 
                string.Format
                (
                    ControlStrings.EngagementSearchTextBoxBase_EntryNotAvailableToolTipText, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Singular, 
                    text.Bold(), 
                    HtmlEffects.NewLine()
                );

            EntryNotAvailablePromptText = () => 
                string.Format
                (
                    ControlStrings.EngagementSearchTextBoxBase_EntryNotAvailablePromptText, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Singular
                );

            // The add, edit and delete texts each take just the singular label at {0}.
            AddMenuItemText = () => 
                string.Format
                (
                    ControlStrings.EngagementSearchTextBoxBase_AddMenuItemText, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Singular
                );

            EditMenuItemText = () => 
                string.Format
                (
                    ControlStrings.EngagementSearchTextBoxBase_EditMenuItemText, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Singular
                );

            DeleteMenuItemText = () => 
                string.Format
                (
                    ControlStrings.EngagementSearchTextBoxBase_DeleteMenuItemText, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Singular
                );

            // Takes Plural instead of Singular, so the filter text gets the label's plural form at
            // {0}.
            FilterMenuItemText = () => 
                string.Format
                (
                    ControlStrings.EngagementOnTheFlyStrings_FilterMenuItemText, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementLabel).Plural
                );
        }
    }
}
