/*
 * Supplies the wording for a client search box where entries can be added, edited or deleted on
 * the fly, by setting each text delegate of the base strings object. Each delegate looks up the
 * singular glossary term for clients and formats it into a resource string. The lookup happens
 * each time the delegate is called, not when this object is built, so a renamed term shows up in
 * the next prompt.
 */
namespace TelveTro.Practice.Controls
{
    using Common;
    using Common.Controls.Grid;
    using Common.Glossary;

    public class ClientOnTheFlyStrings : OnTheFlyStrings
    {
        public ClientOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => StringFormatter.Format(ControlStrings.ClientSearchTextBox_DoYouWishToAddPromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, text);
            EntryNotAvailableToolTipTitleText = () => StringFormatter.Format(ControlStrings.ClientSearchTextBox_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
            // The typed text is wrapped in bold markup and a newline marker is passed as a further
            // argument, so this tooltip is markup rather than plain text.
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.ClientSearchTextBox_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.ClientSearchTextBox_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
            AddMenuItemText = () => StringFormatter.Format(ControlStrings.ClientSearchTextBox_AddMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
            EditMenuItemText = () => StringFormatter.Format(ControlStrings.ClientSearchTextBox_EditMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
            DeleteMenuItemText = () => StringFormatter.Format(ControlStrings.ClientSearchTextBox_DeleteMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
        }
    }
}
