namespace TelveTro.Practice.Infolets
{
    using System;
    using System.Globalization;

    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.Dashboard;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Practice.Presentation.View;

    using JetBrains.Annotations;

    /// <summary>
    /// A <see langword="using"/> class that provides stable grid/metadata settings.
    /// </summary>
    internal class GridSettings
        : IDisposable
    {
        private readonly CommonPreferenceGrid _grid;
        private readonly string _gridSettingsKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridSettings"/> class, and stabilizes the grid settings key.
        /// </summary>
        /// <param name="grid">The grid instance.</param>
        /// <param name="dashboard">The dashboard instance.</param>
        /// <param name="portletTypeName">The portlet type name.</param>
        public GridSettings(
            [NotNull]CommonPreferenceGrid grid,
            [NotNull]DashboardScreenBaseCore dashboard,
            [NotNull]string portletTypeName)
        {
            _grid = grid;

            // The key is computed now, so a tab change before dispose does not alter which
            // settings get bound.
            _gridSettingsKey = GetGridSettingsKey(dashboard, portletTypeName);

            // Disable grid settings until the grid is initialized.
            _grid.GridSettings = null;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Bind the grid settings by the new key.
            _grid.GridSettings = new CommonGridSettings(_gridSettingsKey);
        }

        /// <summary>
        /// Gets a stable grid settings key for the given dashboard and portlet.
        /// </summary>
        /// <param name="dashboard">The dashboard where the portlet is displayed.</param>
        /// <param name="portletTypeName">The portlet type name.</param>
        /// <returns>A stable grid settings key.</returns>
        [NotNull]
        public static string GetGridSettingsKey(
            [NotNull]DashboardScreenBaseCore dashboard,
            [NotNull]string portletTypeName)
        {
            var practiceDashboard = dashboard as PracticeTabbedDashboardScreenBase;
            // Non-practice dashboards, or ones without a name, fall back to "Dashboard".
            var dashboardName = practiceDashboard != null && practiceDashboard.Name != null
                ? dashboard.Name
                : "Dashboard";
            // For a practice dashboard named "Main" on tab "Work" with portlet type "Notes", the
            // key is "Main.Work_Tab.Notes".
            var tabName = practiceDashboard != null ? practiceDashboard.ActiveTabName : "Tab";

            // The "Tab" literal is always present, so keys keep the same shape whatever the
            // inputs.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}.{1}_{2}.{3}",
                dashboardName,
                tabName,
                "Tab", // Just to be consistent
                portletTypeName);
        }
    }
}
