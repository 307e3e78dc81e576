/*
 * Supplies bank-account wording for an on-the-fly grid control by assigning delegates to the
 * inherited text properties in the constructor. Each delegate fills a ControlStrings resource with
 * the glossary's term for a bank account, so the labels follow that term rather than fixed
 * wording. The properties hold lambdas, so the glossary lookup and formatting run each time a
 * caller invokes one, not once at construction.
 */
using TelveTro.Common;

namespace TelveTro.Practice.Controls
{
    public class BankAccountOnTheFlyStrings: TelveTro.Common.Controls.Grid.OnTheFlyStrings
    {
        public BankAccountOnTheFlyStrings()
        {
            // The typed text the delegate receives is passed to the resource after the singular
            // term.
            DoYouWishToAddPromptText = text => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_DoYouWishToAddPromptText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Singular, text);
            EntryNotAvailableToolTipTitleText = () => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_EntryNotAvailablePromptTitleText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Singular);
            // The typed text goes through HtmlEffects.Bold before formatting, and
            // HtmlEffects.NewLine is passed as a further argument, so the tooltip is built from
            // HtmlEffects output rather than plain text alone.
            EntryNotAvailableToolTipText = text => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_EntryNotAvailableToolTipText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_EntryNotAvailablePromptText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Singular);
            AddMenuItemText = () => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_AddMenuItemText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Singular);
            EditMenuItemText = () => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_EditMenuItemText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Singular);
            DeleteMenuItemText = () => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_DeleteMenuItemText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Singular);
            // Unlike the other entries, the filter label uses the Plural form of the term.
            FilterMenuItemText = () => StringFormatter
                .Format(ControlStrings.BankAccountOnTheFlyStrings_FilterMenuItemText, TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.BankAccount).Plural);
        }
    }
}
