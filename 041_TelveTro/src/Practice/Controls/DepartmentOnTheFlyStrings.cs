/*
 * Builds the department search box's texts for an unmatched entry and for its add, edit and delete
 * menu items. Every text is a lambda that reads GlossaryTerms.Instance.Department.Singular only
 * when invoked, so a change to that term is picked up on the next call without recreating this
 * object.
 */
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    public class DepartmentOnTheFlyStrings : OnTheFlyStrings
    {
        public DepartmentOnTheFlyStrings()
        {
            // For the input "Sales", the formatter receives the department term first and "Sales"
            // second, so the resource's placeholders must follow that order.
            DoYouWishToAddPromptText = (text) =>
                StringFormatter.Format(ControlStrings.DepartmentSearchTextBox_DoYouWishToAddPromptText,
                    GlossaryTerms.Instance.Department.Singular,
                    text);
            EntryNotAvailableToolTipTitleText = () =>
                StringFormatter.Format(ControlStrings.DepartmentOnTheFlyStrings_EntryNotAvailablePromptTitleText,
                    GlossaryTerms.Instance.Department.Singular);
            // Here the term comes before the bolded entry and the line break, a longer argument
            // list than the prompt above.
            EntryNotAvailableToolTipText = (text) =>
                StringFormatter.Format(ControlStrings.DepartmentSearchTextBox_EntryNotAvailableToolTipText,
                    GlossaryTerms.Instance.Department.Singular,
                    HtmlEffects.Bold(text),
                    HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () =>
                StringFormatter.Format(ControlStrings.DepartmentSearchTextBox_EntryNotAvailablePromptText,
                    GlossaryTerms.Instance.Department.Singular);
            AddMenuItemText = () =>
                StringFormatter.Format(ControlStrings.DepartmentSearchTextBox_AddMenuItemText,
                    GlossaryTerms.Instance.Department.Singular);
            EditMenuItemText = () =>
                StringFormatter.Format(ControlStrings.DepartmentSearchTextBox_EditMenuItemText,
                    GlossaryTerms.Instance.Department.Singular);
            DeleteMenuItemText = () =>
                StringFormatter.Format(ControlStrings.DepartmentSearchTextBox_DeleteMenuItemText,
                    GlossaryTerms.Instance.Department.Singular);
        }
    }
}
