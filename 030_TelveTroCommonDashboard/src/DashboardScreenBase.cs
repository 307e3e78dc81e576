using System;
using JetBrains.Annotations;

namespace TelveTro.Common.Dashboard
{
	/// <summary>  Dashboard screen that hosts a <see cref="DashboardControl"/> with its portlets. </summary>
	public partial class DashboardScreenBase : DashboardScreenBaseCore
	{
		public DashboardScreenBase()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Default implementation calls the portlet <c>Invalidate</c> method to call an
		/// individual portlet's <c>RefreshData</c> method.
		/// </summary>
		/// <remarks> The individual portlet implementing <c>RefreshData</c> determines its dependence
		///  on this event handler and may implement it differently than desired.</remarks>
		public override void RefreshData()
		{
			base.RefreshData();

			// Only portlets that are UserControls are invalidated. Null entries and other IPortlet
			// implementations are skipped.
			foreach (IPortlet portlet in _dashboardControl.Portlets)
			{
				if (portlet != null)
				{
					// ReSharper disable once SuspiciousTypeConversion.Global
                    var userControl = portlet as System.Windows.Forms.UserControl;
					if (userControl != null)
						userControl.Invalidate();
				}
			}
		}

		/// <summary>
		/// Event handler called when RefreshData menu item is invoked.
		/// </summary>
		/// <param name="sender">Default implementation does nothing with these args.</param>
		/// <param name="e">Default implementation does nothing with these args.</param>
		/// <seealso cref="Invalidate()"/>
		/// <seealso cref="RefreshData()"/>
		public void RefreshData(object sender, EventArgs e)
		{
			// The EventHandler signature lets this be wired straight to a menu item's Click.
			RefreshData();
		}

		/// <summary>
		/// Returns the context menu detailing portlets available for customization (allows adding new portlets to screen for customization).
		/// </summary>
		public override System.Windows.Forms.ContextMenu DashboardContextMenu
		{
			// The menu always comes from the dashboard control; assigned values are ignored.
			get { return _dashboardControl.DashboardContextMenu; }
			
			// ReSharper disable once ValueParameterNotUsed
			set {}
		}

		/// <summary>
		/// Read-only access to the hosted control for derived and outside code.
		/// </summary>
		public DashboardControl DashboardControl => _dashboardControl;
	}
}
