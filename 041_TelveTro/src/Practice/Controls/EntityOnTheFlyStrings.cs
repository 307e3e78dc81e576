/*
 * Supplies the grid's on-the-fly wording for entities. The constructor assigns each inherited
 * message and menu string a delegate that formats a ControlStrings resource with the
 * CustomTerm.Entity glossary term for CultureInfo.CurrentCulture. Nothing is formatted at
 * construction. Each call to a delegate looks up the term again, so the text follows the culture
 * current at the time of the call.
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
    public class EntityOnTheFlyStrings
        : OnTheFlyStrings
    {
        #region Construction

        /// <summary>
        /// This initializes the default
        /// additional strings for the instance.
        /// </summary>
        public EntityOnTheFlyStrings()
        {
            #region Message Strings

            // The singular entity term is the first argument and the caller's text is the second.
            DoYouWishToAddPromptText = 
                (text) => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_DoYouWishToAddPromptText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Singular,
                    text);

            EntryNotAvailableToolTipTitleText =
                () => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_EntryNotAvailablePromptTitleText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Singular);

            // The entered text goes through HtmlEffects.Bold as the second argument, after the
            // singular term. HtmlEffects.NewLine() is the third argument, so the resource controls
            // where the line break falls.
            EntryNotAvailableToolTipText =
                (text) => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_EntryNotAvailableToolTipText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Singular,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());

            // Takes no input, so the singular term is the only argument.
            EntryNotAvailablePromptText =
                () => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_EntryNotAvailablePromptText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Singular);
            #endregion Message Strings

            #region Menu Item Strings

            // The add, edit and delete captions each pass the singular term as their single
            // argument.
            AddMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_AddMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Singular);

            EditMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_EditMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Singular);

            DeleteMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_DeleteMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Singular);

            // This is the only string in the file built from the Plural form of the term. Changing
            // it to Singular would change the filter menu wording but no other string.
            FilterMenuItemText =
                () => StringFormatter.Format(
                    ControlStrings.EntityOnTheFlyStrings_FilterMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity, CultureInfo.CurrentCulture).Plural);
            #endregion Menu Item Strings
        }
        #endregion Construction
    }
}
