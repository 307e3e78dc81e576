/*
 * Base class for portlets that can sit on a client, staff or firm dashboard. Each helper property
 * works out its answer from the host Dashboard by a type test or cast. ClientKey falls back to the
 * NoClientKey sentinel (-1) when no client is selected. Dispose is guarded so that repeated calls
 * release resources only once.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.View;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
    public class ClientPortletBase : PortletBase
    {
        #region Fields (2)

        private IContainer components;
        private bool _disposed;
        /// <summary>
        /// Sentinel meaning "no client"; derived classes compare ClientKey against it.
        /// </summary>
        protected const int NoClientKey = -1;

        #endregion Fields

        #region .Ctors (1)

        public ClientPortletBase()
        {
            InitializeComponent();
        }

        #endregion .Ctors

        #region Methods (2)

        protected override void Dispose(bool disposing)
        {
            // After the first call, _disposed makes later Dispose calls do nothing, so the
            // components and the base class are disposed only once.
            if (!_disposed)
            {
                if (disposing && (components != null))
                    components.Dispose();
                base.Dispose(disposing);
                _disposed = true;
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        #endregion Methods

        #region Properties (9)

        [CanBeNull]
        [Browsable(false)]
        protected ClientDashboardScreen ClientDashboard => Dashboard as ClientDashboardScreen;

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected bool IsClientSelected => ClientDashboard != null && ClientDashboard.ClientKey != null;

        /// <summary>
        /// Example: a client dashboard whose ClientKey is 42 gives 42; with no client selected, or
        /// on a staff dashboard, the result is -1.
        /// </summary>
        protected int ClientKey => IsClientSelected && ClientDashboard != null
                                       ? (int) ClientDashboard.ClientKey
                                       : NoClientKey;

        protected bool IncludeClientFamilyData => ClientDashboard != null && ClientDashboard.IncludeClientFamilyData;

        protected bool IsClientDashboard => Dashboard is ClientDashboardScreen;
        protected bool IsStaffDashboard => Dashboard is StaffDashboardScreen;
        protected bool IsFirmDashboard => Dashboard is FirmDashboardScreen;

        [CanBeNull]
        protected FirmDashboardScreen FirmDashboard => Dashboard as FirmDashboardScreen;

        /// <summary>
        /// A direct cast, unlike the "as"-based properties above, so it throws InvalidCastException
        /// when the host is not a TabbedDashboardScreenBase.
        /// </summary>
        protected TabbedDashboardScreenBase TabbedDashboard => (TabbedDashboardScreenBase)Dashboard;

        #endregion Properties

    }
}
