/*
 * Contract a dashboard uses to host a portlet: links to its dashboard and dock pane, a saved state
 * string and size, refresh, header-click and translation hooks, a caption root, and an options
 * panel whose visibility change raises an event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;

namespace TelveTro.Common.Dashboard
{
	public interface IPortlet
	{
		bool UseCustomPortletTitle { get; set; }
		DashboardScreenBaseCore Dashboard { get; set; }
		DockableControlPane Pane { get; set; }
		string State { get; set; }
		Size Size { get; set; }

		void RefreshData();
		void RefreshData(Guid requestId);
		void HeaderClickAction();
		void PerformTranslation();

		string CaptionTextRoot { get; set; }
		bool OptionsAvailable { get; }
		bool OptionsVisible { get; set; }
		event EventHandler OptionsVisibleChanged;
	}
}
