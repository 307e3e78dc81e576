/*
 * Gives triad models two helpers: one raises a plain event asking for a message box, the other
 * asks event broker subscribers for the item type name.
 */
using System;
using TelveTro.Common.Controls;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Models;
using Microsoft.Practices.CompositeUI.EventBroker;

namespace TelveTro.Common.Model.SetupView.TriadBaseClasses
{
	public class TriadModelBase : global::TelveTro.Common.Models.Model
	{
		#region Events

		[EventPublication("Get item type name", PublicationScope.WorkItem)]
		public event EventHandler<DataRequestEventArgs<string>> CabGetItemTypeName;

		public event EventHandler<MessageBoxEventArgs> ShowPromptToUser;
		#endregion

		#region Protected Methods

		protected void ShowPrompt(MessageBoxEventArgs args)
		{
			var eventHandler = ShowPromptToUser;
			eventHandler?.Invoke(this, args);
		}

		protected string GetItemTypeName()
		{
			var handler = CabGetItemTypeName;
			if (handler != null)
			{
				var args = new DataRequestEventArgs<string>();
				handler(this, args);
				// A null or empty answer, like having no subscriber, yields an empty string, so
				// callers never receive null.
				if (string.IsNullOrEmpty(args.Data) == false)
				{
					return args.Data;
				}
			}
			return string.Empty;
		}
		#endregion
	}
}
