/*
 * Stores where the list pane is docked and raises ListPaneSettingsChanged when the position
 * changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{
	public class ListPaneSettings
	{
		public delegate void ListPaneSettingsChangedEventHandler(object sender, EventArgs e);
		public event ListPaneSettingsChangedEventHandler ListPaneSettingsChanged;

		private DockStyle _position = DockStyle.Left;

		public ListPaneSettings()
		{
		}

		/// <summary>
		/// Left is both the initial field value and the DefaultValue, so a left-docked pane is left
		/// out of the XML attribute output.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(DockStyle.Left)]
		public DockStyle ListPanePosition
		{
			get { return _position; }
			set
			{
				if (value != _position)
				{
					_position = value;

					OnListPaneSettingsChanged();
				}
			}
		}

		private void OnListPaneSettingsChanged()
		{
			if (ListPaneSettingsChanged != null)
				ListPaneSettingsChanged(this, EventArgs.Empty);
		}
	}
}
