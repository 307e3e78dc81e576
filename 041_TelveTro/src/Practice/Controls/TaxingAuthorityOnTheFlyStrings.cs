/*
 * Gives taxing authority wording for the on-the-fly grid text. As in the other string sets, each
 * property is a delegate, so the ControlStrings value is read every time the text is requested
 * rather than fixed when the object is built.
 */
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class TaxingAuthorityOnTheFlyStrings: OnTheFlyStrings
    {
        public TaxingAuthorityOnTheFlyStrings()
        {
            // The typed text is the only argument here, and the not-available prompt below is
            // formatted with none.
            DoYouWishToAddPromptText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.TaxingAuthorityOnTheFlyStrings_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.TaxingAuthorityOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            EntryNotAvailableToolTipText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.TaxingAuthorityOnTheFlyStrings_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.TaxingAuthorityOnTheFlyStrings_EntryNotAvailablePromptText);
            AddMenuItemText = () => ControlStrings.TaxingAuthorityOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.TaxingAuthorityOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.TaxingAuthorityOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.TaxingAuthorityOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
