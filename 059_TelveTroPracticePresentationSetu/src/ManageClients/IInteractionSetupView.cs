/*
 * Defines an interaction setup view that binds an InteractionModel, toggles editing, reports
 * validation errors and shows message boxes. It also holds its presenter, so the view and the
 * presenter reference each other.
 */
using System.Windows.Forms;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public interface IInteractionSetupView
    {
        InteractionType InteractionType { get; set; }
        InteractionSetupPresenter InteractionSetupPresenter { get; set; }
        bool HasErrors();

        void EditState(bool enabled);
        DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options);
        void SetBinding(InteractionModel interactiveModel);
        Form FindForm();
    }
}
