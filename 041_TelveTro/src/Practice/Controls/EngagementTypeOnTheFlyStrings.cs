/*
 * Supplies grid wording for engagement types, which the resources name together with engagement
 * templates. Each delegate set in the constructor formats a ControlStrings resource with two
 * glossary terms for the current culture: the template term and the type term. Because the lookups
 * are deferred inside lambdas, every request for a string fetches both terms again. Every resource
 * here takes the template term as its first argument and the type term as its second, and any
 * caller text or HTML helpers follow them. Reordering these arguments would swap words in the
 * displayed text.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using System.Globalization;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Use this class to insulate the grid control from direct
    /// localized strings which may include terms such as
    /// "Clients" and "Cases".
    /// </summary>
    public class EngagementTypeOnTheFlyStrings
        : OnTheFlyStrings
    {
        #region Construction

        /// <summary>
        /// This initializes the default
        /// additional strings for the instance.
        /// </summary>
        public EngagementTypeOnTheFlyStrings()
        {
            #region Message Strings
            // Argument order for this prompt: the singular template term is first, the singular
            // type term is second, and the typed text is third.
            DoYouWishToAddPromptText =
                (text) => StringFormatter.Format(
                    ControlStrings.EngagementTypeOnTheFlyStrings_DoYouWishToAddPromptText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Singular,
                    text);
            // Takes no input, so only the two singular terms are passed, in the same
            // template-then-type order.
            EntryNotAvailableToolTipTitleText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTypeOnTheFlyStrings_EntryNotAvailablePromptTitleText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Singular);
            // Passes four arguments: both singular terms, then the entered text after
            // HtmlEffects.Bold, then HtmlEffects.NewLine(). This is one argument more than the
            // template version, so the two resources are not interchangeable.
            EntryNotAvailableToolTipText =
                (text) => StringFormatter.Format(
                    ControlStrings.EngagementTypeOnTheFlyStrings_EntryNotAvailableToolTipText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Singular,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());
            // Like the title, this takes no caller text and passes only the two singular terms.
            EntryNotAvailablePromptText =
                () => StringFormatter.Format(
                ControlStrings.EngagementTypeOnTheFlyStrings_EntryNotAvailablePromptText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Singular);
            #endregion Message Strings

            #region Menu Item Strings
            // The add, edit and delete captions pass the same two singular terms in the same
            // order.
            AddMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTypeOnTheFlyStrings_AddMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Singular);
            EditMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTypeOnTheFlyStrings_EditMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Singular);
            DeleteMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTypeOnTheFlyStrings_DeleteMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Singular);
            // The filter caption differs from the other captions. The template term stays
            // singular, but the second argument is the plural type term, so the resource must be
            // worded for a plural in that position.
            FilterMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EngagementTypeOnTheFlyStrings_FilterMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTemplate, CultureInfo.CurrentCulture).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementType, CultureInfo.CurrentCulture).Plural);
            #endregion Menu Item Strings
        }
        #endregion Construction
    }
}
