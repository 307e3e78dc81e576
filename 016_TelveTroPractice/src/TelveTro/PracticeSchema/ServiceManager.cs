using System;
using TelveTro.Common.DataService;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using System.Security;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Locates application services by name.
	/// </summary>
	public static class ServiceManager
	{
		/// <summary>
		/// Gets and sets the currently active data service.
		/// </summary>
        /// <exception cref="InvalidOperationException"><see cref="CurrentDataService"/> is <c>null</c> in a <c>get</c> operation when the service is not an instance of <see cref="IDataService"/>.</exception>
        [NotNull]
		public static IDataService CurrentDataService
		{
			set
			{
				// The field is assigned before the null check, so setting null clears it for
				// TryGetCurrentAuthorization and IsCurrentDataServiceNull, while
				// CommonServiceManager keeps the previous service.
				_exemplarDataService = value;
				if (value != null)
				{
				    CommonServiceManager.Initialize(value);
				    // Firm settings are reloaded from each new non-null service straight after the
				    // common manager is initialized with it.
				    Settings.FirmSettings.Refresh(value);
				}
			}
            get
            {
                // The getter reads CommonServiceManager rather than the field, and throws if that
                // service is missing or does not implement IDataService.
                var service = CommonServiceManager.CurrentDataService as IDataService;
                if (service == null)
                    throw new InvalidOperationException("CurrentDataService has not been initialized or is not an implementation of " + typeof(IDataService).Name + ".");
                return service;
            }
		}

        /// <summary>
        /// Gets or sets the currently active security service.
        /// </summary>
        /// <exception cref="InvalidOperationException"><see cref="CurrentSecurityService"/> is <c>null</c> in a <c>get</c> operation.</exception>
        /// <exception cref="ArgumentNullException"><see cref="CurrentSecurityService"/> is <c>null</c> in a <c>set</c> operation.</exception>
        public static ISecurityService CurrentSecurityService
        {
            get
            {
                if (_currentSecurityService == null)
                    throw new InvalidOperationException("CurrentSecurityService has not been initialized.");
                return _currentSecurityService;
            }
            set 
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _currentSecurityService = value;
            }
        }

        /// <summary>
        /// Gets the authorization token from the currently active data service.
        /// </summary>
        /// <exception cref="SecurityException">There is no current authorization token in effect.</exception>
        /// <remarks>
        /// This is a short-cut to the Autorization token in the <see cref="ICommonDataService"/> instance being used as the
        /// <see cref="CurrentDataService"/> for this application.  Some applications may not use a <see cref="DataService"/> instance
        /// and a security token, and instead use an alternate object to manage the current security context; in such cases, 
        /// <c>CurrentAuthorization</c> should not be used.
        /// </remarks>
        public static AuthorizationToken CurrentAuthorization
        {
            get
            {
                AuthorizationToken authorization = TryGetCurrentAuthorization;
                if (authorization == null)
                    throw new SecurityException("No current authorization token in effect.");
                return authorization;
            }
        }

        /// <summary>
        /// Gets the authorization token from the currently active data service, or <c>null</c> if there is no data service.
        /// </summary>
        /// <remarks>
        /// This is a short-cut to the Autorization token in the <see cref="ICommonDataService"/> instance being used as the
        /// <see cref="CurrentDataService"/> for this application.  Some applications may not use a <see cref="DataService"/> instance
        /// and a security token, and instead use an alternate object to manage the current security context; in such cases, 
        /// <c>TryGetCurrentAuthorization</c> should not be used.
        /// </remarks>
        public static AuthorizationToken TryGetCurrentAuthorization
        {
            get
            {
                // The field is read once into a local so the null check and the Authorization read
                // use the same reference.
                var dataService = _exemplarDataService;
                if (dataService == null)
                    return null;
                return dataService.Authorization;
            }
        }

		/// <summary>
		/// Gets and sets the active disconnected import tool.
		/// </summary>
        /// <exception cref="InvalidOperationException">A <c>get</c> was requested when no service was registered.</exception>
        /// <exception cref="ArgumentNullException">A <c>set</c> was requested the value specified is <c>null</c>.</exception>
		public static IDisconnectedImportTool DisconnectedImportTool
		{
			get 
            {
                if (_disconnectedImportTool == null)
                    throw new InvalidOperationException("DisconnectedImportTool has not been initialized.");
                return _disconnectedImportTool;
            }
			set 
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _disconnectedImportTool = value; 
            }
		}

        /// <summary>
        /// Indicates that the CurrentDataService has not been set.
        /// </summary>
        /// <returns><c>True</c> if the service has not been set, otherwise <c>false</c>.</returns>
	    public static bool IsCurrentDataServiceNull()
        {
            return _exemplarDataService == null;
        }

	    /// <summary>
	    /// Gets or sets an instance of the service locator, if one was set by the current application instance.
	    /// </summary>
	    [CanBeNull]
	    public static IServiceLocator DigitaServices { get; set; }

	    /// <summary>
        /// Indicates that the service consumer is running on Garrirel.
        /// </summary>
	    public static bool IsDigita
	    {
	        // True only when the brand is "DPM" and a service locator has also been set.
	        get { return BrandManager.BrandId == "DPM" && DigitaServices != null; }
	    }

	    private static IDataService _exemplarDataService;
        private static ISecurityService _currentSecurityService;
        private static IDisconnectedImportTool _disconnectedImportTool;
    }
}
