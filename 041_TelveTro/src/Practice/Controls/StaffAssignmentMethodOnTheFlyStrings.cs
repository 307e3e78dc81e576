/*
 * Supplies staff assignment method wording for an on-the-fly lookup control's unavailable-entry
 * prompt, tooltip and title only. Each delegate inserts the glossary's singular staff term, looked
 * up again on every call.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class StaffAssignmentMethodOnTheFlyStrings : OnTheFlyStrings
    {
        public StaffAssignmentMethodOnTheFlyStrings()
        {
            EntryNotAvailableToolTipTitleText = () => StringFormatter.Format(ControlStrings.StaffAssignmentMethodOnTheFlyStrings_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
            // Arguments go in the order staff term, bolded typed text, line break, and the
            // resource's positions depend on that order.
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.StaffAssignmentMethodSearchTextBox_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.StaffAssignmentMethodSearchTextBox_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
        }
    }
}
