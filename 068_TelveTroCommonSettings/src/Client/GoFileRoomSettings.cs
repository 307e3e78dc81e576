/*
 * Holds a user name and password for GoFileRoom as XML attributes and raises
 * GoFileRoomSettingsChanged when either setter gets a different string.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{
	public class GoFileRoomSettings
	{
		public delegate void GoFileRoomSettingsChangedEventHandler(object sender, EventArgs e);
		public event GoFileRoomSettingsChangedEventHandler GoFileRoomSettingsChanged;

		private string _userName = String.Empty;
		private string _password = String.Empty;

		public GoFileRoomSettings()
		{
		}

		/// <summary>
		/// Empty string is both the starting value and the DefaultValue, so XmlSerializer omits an
		/// unset field; the password is kept and written as given.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				if (value != _userName)
				{
					_userName = value;
					
					OnGoFileRoomSettingsChanged();
				}
			}
		}

		[XmlAttribute]
		[DefaultValue("")]
		public string Password
		{
			get { return _password; }
			set
			{
				if (value != _password)
				{
					_password = value;
					
					OnGoFileRoomSettingsChanged();
				}
			}
		}

		private void OnGoFileRoomSettingsChanged()
		{
			if (GoFileRoomSettingsChanged != null)
				GoFileRoomSettingsChanged(this, EventArgs.Empty);
		}
	}
}
