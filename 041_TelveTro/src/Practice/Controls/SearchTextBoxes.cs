/*
 * Defines the string sets for the contact search box and the contact category search box: the add
 * prompt, the not-found tooltip title, body and prompt, and the add, edit and delete menu labels.
 * Both classes fill the same delegate properties in their constructors. Each lambda reads the
 * current glossary terms from GlossaryTerms.Instance when invoked, so the wording follows the
 * configured terms for client and client category. The category set passes the category term and
 * then the client term to every text.
 */
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Each text inserts GlossaryTerms.Instance.Client.Singular as its first formatted value.
    /// </summary>
    public class ContactOnTheFlyStrings : OnTheFlyStrings
    {
        public ContactOnTheFlyStrings()
        {
            // For the typed input "North", the formatter receives the client term and then
            // "North".
            DoYouWishToAddPromptText = (text) =>
                StringFormatter.Format(ControlStrings.ContactSearchTextBox_DoYouWishToAddPromptText,
                    GlossaryTerms.Instance.Client.Singular,
                    text);
            EntryNotAvailableToolTipTitleText = () =>
                StringFormatter.Format(ControlStrings.ContactOnTheFlyStrings_EntryNotAvailablePromptTitleText,
                    GlossaryTerms.Instance.Client.Singular);
            // The bolded entry and the line break follow the term, so this resource takes three
            // values in that order.
            EntryNotAvailableToolTipText = (text) =>
                StringFormatter.Format(ControlStrings.ContactSearchTextBox_EntryNotAvailableToolTipText,
                    GlossaryTerms.Instance.Client.Singular,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () =>
                StringFormatter.Format(ControlStrings.ContactSearchTextBox_EntryNotAvailablePromptText,
                    GlossaryTerms.Instance.Client.Singular);
            AddMenuItemText = () =>
                StringFormatter.Format(ControlStrings.ContactSearchTextBox_AddMenuItemText,
                    GlossaryTerms.Instance.Client.Singular);
            EditMenuItemText = () =>
                StringFormatter.Format(ControlStrings.ContactSearchTextBox_EditMenuItemText,
                    GlossaryTerms.Instance.Client.Singular);
            DeleteMenuItemText = () =>
                StringFormatter.Format(ControlStrings.ContactSearchTextBox_DeleteMenuItemText,
                    GlossaryTerms.Instance.Client.Singular);
        }
    }
    
    /// <summary>
    /// Every text here passes two terms, category before client, so each resource string receives
    /// both terms in that order.
    /// </summary>
    public class ContactCategoryOnTheFlyStrings : OnTheFlyStrings
    {
        public ContactCategoryOnTheFlyStrings()
        {
            // The typed entry comes third, after both terms; for the input "Gold" the values are
            // the category term, the client term, then "Gold".
            DoYouWishToAddPromptText = (text) =>
                StringFormatter.Format(ControlStrings.ContactCategoryOnTheFlyStrings_DoYouWishToAddPromptText,
                    GlossaryTerms.Instance.ClientCategory.Singular,
                    GlossaryTerms.Instance.Client.Singular,
                    text);
            EntryNotAvailableToolTipTitleText = () =>
                StringFormatter.Format(ControlStrings.ContactCategoryOnTheFlyStrings_EntryNotAvailablePromptTitleText,
                    GlossaryTerms.Instance.ClientCategory.Singular,
                    GlossaryTerms.Instance.Client.Singular);
            // Four values in all: the two terms, the bolded entry and the line break.
            EntryNotAvailableToolTipText = (text) =>
                StringFormatter.Format(ControlStrings.ContactCategoryOnTheFlyStrings_EntryNotAvailableToolTipText,
                    GlossaryTerms.Instance.ClientCategory.Singular,
                    GlossaryTerms.Instance.Client.Singular,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () =>
                StringFormatter.Format(ControlStrings.ContactCategoryOnTheFlyStrings_EntryNotAvailablePromptText,
                    GlossaryTerms.Instance.ClientCategory.Singular,
                    GlossaryTerms.Instance.Client.Singular);
            // The menu labels take only the two terms, never the typed entry.
            AddMenuItemText = () =>
                StringFormatter.Format(ControlStrings.ContactCategoryOnTheFlyStrings_AddMenuItemText,
                    GlossaryTerms.Instance.ClientCategory.Singular,
                    GlossaryTerms.Instance.Client.Singular);
            EditMenuItemText = () =>
                StringFormatter.Format(ControlStrings.ContactCategoryOnTheFlyStrings_EditMenuItemText,
                    GlossaryTerms.Instance.ClientCategory.Singular,
                    GlossaryTerms.Instance.Client.Singular);
            DeleteMenuItemText = () =>
                StringFormatter.Format(ControlStrings.ContactCategoryOnTheFlyStrings_DeleteMenuItemText,
                    GlossaryTerms.Instance.ClientCategory.Singular,
                    GlossaryTerms.Instance.Client.Singular);
        }
    }
}
