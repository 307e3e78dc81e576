using System;

namespace TelveTro.Common.Controls.IUI
{
	/// <summary>
	/// Arguments of an event that only specifies the screen that fired it.
	/// </summary>
	public class ScreenEventArgs
		: EventArgs
	{
		private readonly ScreenBase screen;

		/// <summary>
		/// Fetches the screen that fired the event.
		/// </summary>
		public ScreenBase Screen
		{
			get { return screen; }
		}

		/// <summary>
		/// Constructor for ScreenEventArgs.
		/// </summary>
		/// <param name="screen">The screen firing the event.</param>
		public ScreenEventArgs(ScreenBase screen)
		{
			// A screen is required, so handlers can use Screen without checking for null.
			if (screen == null)
			{
				throw new ArgumentNullException("screen");
			}

			this.screen = screen;
		}
	}
}
