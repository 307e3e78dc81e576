using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTabs;
using Infragistics.Win.UltraWinTabControl;

namespace TelveTro.Common.Dashboard
{
	/// <summary>
	/// Tab close button that always reports itself enabled and asks the hosting
	/// TabbedDashboardScreenBase to delete its tab.
	/// </summary>
	internal class NewTabCloseButtonUIElement : TabCloseButtonUIElement
	{
		/// <summary>
		/// Always true whatever was set, so the button stays clickable. The setter still passes the
		/// value to the base.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return true;
			}
			set
			{
				base.Enabled = value;
			}
		}

		public NewTabCloseButtonUIElement(UIElement parent) : base(parent)
		{
		}
		
		protected override bool OnMouseDown(MouseEventArgs e, bool adjustableArea, ref UIElement captureMouseForElement)
		{
			// Get back a reference to the 'UltraTab'.
		    var tab = (UltraTab)GetContext(typeof(UltraTab));
			// Make sure that we have not already removed this tab.
			if (tab.TabControl == null || !tab.TabControl.Tabs.Contains(tab)) 
                return true;

			// Because we have attached this 'UIElement' onto an 'UltraTabControl', we
			//  should look for a handler on the Parent of the 'UltraTabControl'.
		    var targetCtrl = tab.TabControl.Parent as TabbedDashboardScreenBase;
            // When the tab control is not hosted directly in a TabbedDashboardScreenBase, the
            // click is consumed and no tab is deleted.
            if( targetCtrl != null )
				targetCtrl.DeleteTab(tab);

			// Always return true at end of MouseLeftButtonDown event
			return true;
		}
	}
}
