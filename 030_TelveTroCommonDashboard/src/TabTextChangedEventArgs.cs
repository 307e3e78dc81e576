using JetBrains.Annotations;

namespace TelveTro.Common.Dashboard
{
	/// <summary>
	/// Raised when a dashboard tab's text changes, so panels on that tab can re-key saved settings.
	/// </summary>
	public class TabTextChangedEventArgs : System.EventArgs
	{
		//default constructor for user defined controls.
		public TabTextChangedEventArgs() { }

		[NotNull]
		public Infragistics.Win.UltraWinTabControl.UltraTab Tab { get; set; }
	}
}
