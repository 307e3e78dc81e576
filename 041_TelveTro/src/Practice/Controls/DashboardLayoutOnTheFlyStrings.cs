/*
 * Supplies the dashboard layout search box with the texts shown when a typed entry is not found.
 * Each text is a delegate, so it is built anew on every call.
 */
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    public class DashboardLayoutOnTheFlyStrings : OnTheFlyStrings
    {
        public DashboardLayoutOnTheFlyStrings()
        {
            EntryNotAvailablePromptText = () =>
                StringFormatter.Format(ControlStrings.DashboardLayoutSearchTextBox_EntryNotAvailablePromptText
                );
            // The bolded entry comes first, then the line break value, in that order.
            EntryNotAvailableToolTipText = (text) =>
                StringFormatter.Format(ControlStrings.DashboardLayoutSearchTextBox_EntryNotAvailableToolTipText,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());
            EntryNotAvailableToolTipTitleText = () => ControlStrings.DashboardLayoutOnTheFlyStrings_EntryNotAvailablePromptTitleText;
        }
    }
}
