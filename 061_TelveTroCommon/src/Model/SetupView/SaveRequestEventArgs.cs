/*
 * Event data with two mutable flags, one asking for a confirmation prompt and one reporting
 * whether the save succeeded.
 */
using System;
namespace TelveTro.Common.Model.SetupView
{
	public class SaveRequestEventArgs : EventArgs
	{
		private bool _showConfirmationPrompt;
		private bool _saveSucceeded;

		public bool ShowConfirmationPrompt
		{
			get => _showConfirmationPrompt;
			set => _showConfirmationPrompt = value;
		}

		public bool SaveSucceeded
		{
			get => _saveSucceeded;
			set => _saveSucceeded = value;
		}
	}
}
