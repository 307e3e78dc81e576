/*
 * Stores a form's key, location and size, and raises FormSettingsChanged whenever a setter
 * receives a different value; assigning the current value raises nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Settings.Client
{
	public class FormSettings
	{
		public delegate void FormSettingsChangedEventHandler(object sender, EventArgs e);
		public event FormSettingsChangedEventHandler FormSettingsChanged;

		private string _key = String.Empty;
		private Point _location = Point.Empty;
		private Size _size = Size.Empty;
		
		public FormSettings()
		{
		}

		public string Key
		{
			get { return _key; }
			set
			{
				if (value != _key)
				{
					_key = value;
					OnFormSettingsChanged();
				}
			}
		}

		public Point FormLocation
		{
			get { return _location; }
			set
			{
				// Point and Size compare by value, so only a real change of coordinates or
				// dimensions fires the event.
				if (value != _location)
				{
					_location = value;
					
					OnFormSettingsChanged();
				}
			}
		}

		public Size FormSize
		{
			get { return _size; }
			set
			{
				if (value != _size)
				{
					_size = value;
					
					OnFormSettingsChanged();
				}
			}
		}

		private void OnFormSettingsChanged()
		{
			if (FormSettingsChanged != null)
				FormSettingsChanged(this, EventArgs.Empty);
		}
	}
}
