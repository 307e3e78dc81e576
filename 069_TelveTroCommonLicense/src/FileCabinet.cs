/*
 * Probes for and launches an external application through the Galsatix classes, caching each probe
 * result in static fields after the first check. Both access checks give false when the app config
 * disables the feature. Otherwise, read access means an OLEClientClass can be created, and write
 * access means the server accepts the first four characters of the product version. The launch
 * methods do nothing without read access and log failures instead of throwing.
 */
using TelveTro.Common.Log;
using System;

namespace TelveTro.Common.License
{
    public static class FileCabinet
    {
        /// <summary>
        /// A separate initialized flag lets a false result be cached too, so later reads do not
        /// probe again.
        /// </summary>
        private static bool _writeAccessAvailable;
        private static bool _writeAccessAvailableInitialized;

        public static bool WriteAccessAvailable
        {
            get
            {
                if (!_writeAccessAvailableInitialized)
                {
                    if (AppConfigFile.FileCabinetDisable)
                    {
                        _writeAccessAvailable = false;
                    }
                    else
                    {
                        _writeAccessAvailable = DetermineWriteAccess();
                    }
                    _writeAccessAvailableInitialized = true;
                }

                return _writeAccessAvailable;
            }
        }

        /// <summary>
        /// Creating the object is the whole test; any exception is logged at info level and means
        /// no read access.
        /// </summary>
        private static bool DetermineReadAccess()
        {
            try
            {
                new Galsatix.OLEClientClass();
            }
            catch (Exception e)
            {
                Logger.Info(e);
                return false;
            }
            return true;
        }

        private static bool DetermineWriteAccess()
        {
            var productVersion = CommonApplication.ProductVersion;
            // Versions shorter than four characters give false without contacting the server.
            // Otherwise "1234.5", for example, is cut to "1234"; a nonzero reply from
            // canUseCurYrSystem grants access, while an exception is logged and denies it.
            if (!string.IsNullOrEmpty(productVersion) && productVersion.Length >= 4)
            {
                productVersion = productVersion.Substring(0, 4);
                try
                {
                    Galsatix.ServerApplicationClass serverApp = new Galsatix.ServerApplicationClass();
                    return serverApp.canUseCurYrSystem("not UTW", productVersion) != 0;
                }
                catch (Exception e)
                {
                    Logger.Info(e);
                }
            }

            return false;
        }

        private static bool _readAccessAvailable;
        private static bool _readAccessAvailableInitialized;

        public static bool ReadAccessAvailable
        {
            get
            {
                if (!_readAccessAvailableInitialized)
                {
                    if (AppConfigFile.FileCabinetDisable)
                    {
                        _readAccessAvailable = false;
                    }
                    else
                    {
                        _readAccessAvailable = DetermineReadAccess();
                    }
                    _readAccessAvailableInitialized = true;
                }

                return _readAccessAvailable;
            }
        }

        public static void LaunchApplication()
        {
            if (ReadAccessAvailable)
            {
                try
                {
                    Galsatix.ServerApplicationClass serverApp = new Galsatix.ServerApplicationClass();
                    serverApp.launch(0);
                }
                catch (Exception e)
                {
                    Logger.Warning(e);
                }
            }
        }

        public static void LaunchApplicationWithClient(string clientId)
        {
            if (ReadAccessAvailable)
            {
                try
                {
                    Galsatix.ServerApplicationClass serverApp = new Galsatix.ServerApplicationClass();
                    // A reply of 0 means the server has no data for the client, so the application
                    // just opens; otherwise the client's data is shown.
                    if (serverApp.hasClientData(clientId) == 0)
                    {
                        serverApp.launch(0);
                    }
                    else
                    {
                        serverApp.viewClientData(clientId);
                    }
                }
                catch (Exception e)
                {
                    Logger.Warning(e);
                }
            }
        }
    }
}
