/*
 * Sets up the note variant of the interaction setup screen: once the control is created, its
 * InteractionSetupView is switched to Note and the view's size and title are copied.
 */
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients {

    public class NoteSetupScreen : InteractionSetupScreen {

        protected override void OnCreateControl() {
            base.OnCreateControl();
            InteractionSetupView view = SetupScreenControl as InteractionSetupView;
            if (view != null) {
                view.InteractionType = InteractionType.Note;
                Size = view.Size;
                Text = view.Text;
            }
        }
    }
}
