using System.Windows.Forms;

namespace TelveTro.Common.Controls.Grid {
		/// <summary>
		/// Provides event data for the prompt event raised from the CommonDropDownList. 
		/// </summary>
		public class CommonDropDownListPromptEventArgs : PromptEventArgs {
				/// <summary>
				/// Stores the reason value for the Reason propperty.
				/// </summary>
				private CommonDropDownListPromptReason _reason;

				/// <summary>
				/// Create an instance of this object with the given parameters.
				/// </summary>
				/// <param name="owner">Stores value for the owner param.</param>
				/// <param name="caption">Stores value for the caption param.</param>
				/// <param name="buttons">Stores value for the buttons param.</param>
				/// <param name="icon">Stores value for the icon param.</param>
				/// <param name="reason">Stores value for the reason param.</param>
				public CommonDropDownListPromptEventArgs(IWin32Window owner,
				string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
				CommonDropDownListPromptReason reason)
						: base(owner, "", caption, buttons) {
						// The base receives an empty message text, so the reason, not a message,
						// tells handlers why the prompt appears.
						_reason = reason;
						// Icon is set after the base constructor because that constructor takes no
						// icon argument.
						Icon = icon;
				}

				/// <summary>
				/// Gets the reason why the prompt is being shown.
				/// </summary>
				public CommonDropDownListPromptReason Reason {
						get {
								return _reason;
						}
				}
		}
}
