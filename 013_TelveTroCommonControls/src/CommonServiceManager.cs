/*
 * Holds process-wide services in static fields, each set through an Initialize overload chosen by
 * argument type. Only the data service is checked: its getter throws until Initialize has supplied
 * one, and setting it rewires ClientSettings.CurrentStaffID and the token-active check, then
 * raises CurrentAuthorizationTokenChanged. The other services are stored as given, so they read
 * back null before their own Initialize call.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Services;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Controls
{
    public static class CommonServiceManager
    {
        #region CurrentDataService

        private static ICommonDataService _currentDataService = null;

        public static ICommonDataService CurrentDataService
        {
            get
            {
                if (_currentDataService == null)
                {
                    throw new InvalidOperationException("CurrentDataService has not been initialized.");
                }
                // Each read returns the result of Clone() on the stored service, not the stored
                // instance itself.
                return _currentDataService.Clone();
            }
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _currentDataService = value;

                // This runs on every Initialize, so subscribers are notified again each time the
                // service is replaced.
                ConfigureDelegates();
            }
        }

        public static bool IsCurrentDataServiceNull()
        {
            return _currentDataService == null;
        }

        public static void Initialize(ICommonDataService dataService)
        {
            CurrentDataService = dataService;
        }

        #endregion

        #region ActiveFilterManager

        private static IActiveFilterManager _activeFilterManager;

        public static IActiveFilterManager ActiveFilterManager { get { return _activeFilterManager; } }

        public static void Initialize(IActiveFilterManager activeFilterManager)
        {
            _activeFilterManager = activeFilterManager;
        }

        #endregion

        #region FilterControlFactory

        private static IFilterControlFactory _filterControlFactory;

        public static IFilterControlFactory FilterControlFactory { get { return _filterControlFactory; } }

        public static void Initialize(IFilterControlFactory filterControlFactory)
        {
            _filterControlFactory = filterControlFactory;
        }

        #endregion

        #region UserPreferenceService

        private static IUserPreferencesService _userPreferenceService;

        public static IUserPreferencesService UserPreferenceService { get { return _userPreferenceService; } }

        public static void Initialize(IUserPreferencesService userPreferenceService)
        {
            _userPreferenceService = userPreferenceService;
        }

        #endregion

        #region AuthorizationToken

        public static bool IsCurrentAuthorizationTokenActive
        {
            // False before any Initialize, both through the null check and because the delegate
            // starts as a lambda returning false; afterwards true while the stored service has a
            // non-null Authorization.
            get { return !IsCurrentDataServiceNull() && _isCurrentAuthorizationTokenActive(); }
        }

        private static Func<bool> _isCurrentAuthorizationTokenActive = () => false;

        public static void AuthorizationTokenChanged()
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate list; the sender is null because the event is static.
            var handler = CurrentAuthorizationTokenChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        public static event EventHandler CurrentAuthorizationTokenChanged;

        #endregion

        #region Delegates

        private static void ConfigureDelegates()
        {
            // Staff ID lookups go through the CurrentDataService getter, so each lookup reads
            // Authorization from a fresh Clone() result.
            ClientSettings.CurrentStaffID = () => CurrentDataService.Authorization.StaffId;
            _isCurrentAuthorizationTokenActive = () => _currentDataService != null && _currentDataService.Authorization != null;
            AuthorizationTokenChanged();
        }

        #endregion
    }
}
