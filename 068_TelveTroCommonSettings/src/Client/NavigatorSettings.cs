/*
 * Stores the navigator's pinned and hidden state and its pinned and flyout widths as XML
 * attributes, raising NavigatorSettingsChanged when any value actually changes.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{
	public class NavigatorSettings
	{
		public delegate void NavigatorSettingsChangedEventHandler(object sender, EventArgs e);
		public event NavigatorSettingsChangedEventHandler NavigatorSettingsChanged;

		/// <summary>
		/// Starts pinned, matching DefaultValue(true), so only an unpinned navigator writes the
		/// Pinned attribute.
		/// </summary>
		private bool _pinned = true;
		private bool _hidden;
		private int  _pinnedWidth;
		private int  _flyoutWidth;

		public NavigatorSettings()
		{
		}

		[XmlAttribute]
		[DefaultValue(true)]
		public bool Pinned
		{
			get { return _pinned; }
			set
			{
				if (value != _pinned)
				{
					_pinned = value;

					OnNavigatorSettingsChanged();
				}
			}
		}

		[XmlAttribute]
		[DefaultValue(false)]
		public bool Hidden
		{
			get { return _hidden; }
			set
			{
				if (value != _hidden)
				{
					_hidden = value;

					OnNavigatorSettingsChanged();
				}
			}
		}

		[XmlAttribute]
		[DefaultValue(0)]
		public int PinnedWidth
		{
			get { return _pinnedWidth; }
			set
			{
				// No range check is made: any int, including zero or negative, is stored; 0 is the
				// default and is not written.
				if  (value != _pinnedWidth)
				{
					_pinnedWidth = value;

					OnNavigatorSettingsChanged();
				}
			}
		}

		[XmlAttribute]
		[DefaultValue(0)]
		public int FlyoutWidth
		{
			get { return _flyoutWidth; }
			set
			{
				// Each width has its own field, so changing the flyout width leaves PinnedWidth
				// untouched.
				if (value != _flyoutWidth)
				{
					_flyoutWidth = value;
					
					OnNavigatorSettingsChanged();
				}
			}
		}

		private void OnNavigatorSettingsChanged()
		{
			if (NavigatorSettingsChanged != null)
				NavigatorSettingsChanged(this, EventArgs.Empty);
		}
	}
}
