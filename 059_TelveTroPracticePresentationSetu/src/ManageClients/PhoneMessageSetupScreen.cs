using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	/// <summary>
	/// Screen for the setup of a client <see cref="Interaction"/>s related to an inbound or outbound phone message.
	/// </summary>
	public class PhoneMessageSetupScreen : InteractionSetupScreen
	{
		protected override void OnCreateControl()
		{
			// The base call must come first so SetupScreenControl exists before it is cast.
			base.OnCreateControl();

			// Apply the interaction type to the manage interactions view.
			InteractionSetupView tempView = SetupScreenControl as InteractionSetupView;
			if (tempView != null)
			{
				// Presets the view to phone messages, then copies its size and title so the screen
				// matches that type.
				tempView.InteractionType = InteractionType.PhoneMessage;
				Size = tempView.Size;
				Text = tempView.Text;
			}
		}
	}
}
