#region Usings

using System;

#endregion

namespace TelveTro.Practice.Presentation.View
{
	/// <summary>
	///   Wrapper class to provide the data used for a Client to be passed between two tabs.
	/// </summary>
	public class ClientDashboardScreenLinkInfo
	{
		#region Constructors

		/// <summary>
		/// Assigning through the property means a nonzero key raises ClientKeyChanged, but no
		/// handler can be attached yet; a zero key equals the field default and raises nothing.
		/// </summary>
		public ClientDashboardScreenLinkInfo(int clientKey)
		{
			ClientKey = clientKey;
		}

		#endregion

		#region Events

		public event EventHandler ClientKeyChanged;

		#endregion

		#region Properties

		public int ClientKey
		{
			get { return _clientKey; }
			set
			{
				// Setting the same key again raises no event.
				if (value != _clientKey)
				{
					_clientKey = value;
					OnClientKeyChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Methods

		private void OnClientKeyChanged(EventArgs args)
		{
			if (ClientKeyChanged != null)
				ClientKeyChanged(this, args);
		}

		#endregion

		#region Fields

		private int _clientKey;

		#endregion
	}
}
