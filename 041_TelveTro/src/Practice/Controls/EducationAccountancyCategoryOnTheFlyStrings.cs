/*
 * Provides the education accountancy category search box with its not-found texts and menu item
 * labels. No glossary term is inserted here, so all the wording comes from the ControlStrings
 * resources. Only the add prompt and the tooltip body take the typed entry.
 */
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    public class EducationAccountancyCategoryOnTheFlyStrings : OnTheFlyStrings
    {
        public EducationAccountancyCategoryOnTheFlyStrings()
        {
            // The typed entry is the only value passed to the formatter.
            DoYouWishToAddPromptText = (text) =>
                StringFormatter.Format(ControlStrings.EducationAccountancyCategorySearchTextBoxBase_DoYouWishToAddPromptText,
                    text);
            // The title is returned as the raw resource string, without formatting.
            EntryNotAvailableToolTipTitleText = () => ControlStrings.EducationAccountancyCategoryOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            EntryNotAvailableToolTipText = (text) =>
                StringFormatter.Format(ControlStrings.EducationAccountancyCategorySearchTextBoxBase_EntryNotAvailableToolTipText,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () =>
                StringFormatter.Format(ControlStrings.EducationAccountancyCategorySearchTextBoxBase_EntryNotAvailablePromptText
                    );
            // The menu labels likewise return their resource strings directly, unformatted.
            AddMenuItemText = () => ControlStrings.EducationAccountancyCategorySearchTextBoxBase_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.EducationAccountancyCategorySearchTextBoxBase_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.EducationAccountancyCategorySearchTextBoxBase_DeleteMenuItemText;
        }
    }
}
