/*
 * Builds the service charge wording for the on-the-fly grid text from resource strings and the
 * glossary's name for a service charge. Every delegate asks GlossaryTerms.Instance for the term
 * each time it runs, so the instance holds no copy of the name. The singular form goes into every
 * text except the filter item.
 */
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class ServiceChargeOnTheFlyStrings : OnTheFlyStrings
    {
        public ServiceChargeOnTheFlyStrings()
        {
            // The glossary term is passed before the typed text, and the tooltip below passes the
            // bold typed text and a line break after the term.
            DoYouWishToAddPromptText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_DoYouWishToAddPromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular, text);
            EntryNotAvailableToolTipTitleText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular);
            EntryNotAvailableToolTipText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular);
            AddMenuItemText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_AddMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular);
            EditMenuItemText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_EditMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular);
            DeleteMenuItemText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_DeleteMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Singular);
            // This is the only text that uses the plural form of the term.
            FilterMenuItemText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.ServiceChargeOnTheFlyStrings_FilterMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ServiceCharge).Plural);
        }
    }
}
