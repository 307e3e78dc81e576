/*
 * Supplies the grid's on-the-fly prompt, tooltip and menu wording for engagement templates by
 * assigning a formatting delegate to each inherited string property in the constructor. Each
 * delegate combines a ControlStrings resource with the glossary term for
 * CustomTerm.EngagementTemplate, so the configured name for that term appears instead of a fixed
 * word. The lookups sit inside lambdas, so the term and CultureInfo.CurrentCulture are read each
 * time a string is requested, not once when the instance is built. A culture change made after
 * construction therefore still shows up in later strings.
 */
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Use this class to insulate the grid control from direct
    /// localized strings which may include terms such as
    /// "Clients" and "Cases".
    /// </summary>
    public class EngagementTemplateOnTheFlyStrings
        : OnTheFlyStrings
    {
        #region Construction

        /// <summary>
        /// This initializes the default
        /// additional strings for the instance.
        /// </summary>
        public EngagementTemplateOnTheFlyStrings()
        {
            #region Message Strings

            // Takes the text the user typed. The singular template term is the first format
            // argument and the text is the second, so the resource's placeholders must follow that
            // order.
            DoYouWishToAddPromptText = 
                (text) => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_DoYouWishToAddPromptText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    text);

            // Takes no input because the title only names the kind of item, so the singular term
            // is the only argument.
            EntryNotAvailableToolTipTitleText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_EntryNotAvailablePromptTitleText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular);

            // Passes three arguments: the singular term, the entered text wrapped by
            // HtmlEffects.Bold, and HtmlEffects.NewLine(). The resource string decides where the
            // bold text and the break appear.
            EntryNotAvailableToolTipText =
                (text) => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_EntryNotAvailableToolTipText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());

            EntryNotAvailablePromptText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_EntryNotAvailablePromptText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular);
            #endregion Message Strings

            #region Menu Item Strings

            // Each menu caption takes the singular term as its only argument.
            AddMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_AddMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular);

            EditMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_EditMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular);

            DeleteMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_DeleteMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular);

            // The filter caption here also uses Singular, unlike EntityOnTheFlyStrings, which
            // passes the plural term for its filter caption.
            FilterMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTemplateOnTheFlyStrings_FilterMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular);
            #endregion Menu Item Strings
        }
        #endregion Construction
    }
}
