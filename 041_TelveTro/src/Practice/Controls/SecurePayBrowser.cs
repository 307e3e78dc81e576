/*
 * Opens payment pages for credit cards, bank accounts and card swipes in a browser window, using
 * one lazily created shared instance. Each public Open method builds or receives a URL, and
 * OpenBrowserHelper then reads the user's default browser from the registry. For Internet Explorer
 * it drives an InternetExplorer.Application COM object, which is kept in _ieComObject and reused
 * while it still responds. For any other browser it hands the URL to Process.Start, unless a
 * process already shows a window titled with CSPayment, in which case that window is brought
 * forward instead. The Open methods return an error message, or null on success, instead of
 * throwing, and Release or Dispose clears the shared instance and releases the COM object.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using Microsoft.Win32;
using HttpUtility = System.Web.HttpUtility;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Callers reach the class only through Instance, because the private constructor stops outside
    /// code from creating a second copy, so the COM object in _ieComObject has a single owner.
    /// </summary>
    public class SecurePayBrowser : Disposable
    {
        private bool _disposed;
        /// <summary>
        /// Late-bound Internet Explorer automation object. It is null until IE is first used, is
        /// reused across calls, and is released in Dispose or when it is found unresponsive.
        /// </summary>
        private object _ieComObject;

        /// <summary>
        /// Product identifier passed to every URL parameter builder.
        /// </summary>
        private const string SecurePayProductId = "practice";
        /// <summary>
        /// Guards _instance in Instance, Release and Dispose.
        /// </summary>
        private static readonly object _padlock = new object();

        private static SecurePayBrowser _instance;

        /// <summary>
        /// Window title used to recognize a payment window that is already open in a browser other
        /// than IE.
        /// </summary>
        private const string CSPayment = "CS Payment";

        private SecurePayBrowser()
        {
        }

        public static SecurePayBrowser Instance
        {
            get
            {
                // Checking and creating under the lock ensures that two threads asking at the same
                // moment get the same instance.
                lock (_padlock)
                {
                    if (_instance == null)
                    {
                        _instance = new SecurePayBrowser();
                    }
                    return _instance;
                }
            }
        }

        public string OpenSwipeCreditCardBrowserProcess(int firmId, Guid clientGuid, string clientId, string galsaVelscription, decimal amount, string orderNumber)
        {
            // The width and height values size the window only on the Internet Explorer path; the
            // default-browser path ignores them.
            return OpenBrowserHelper(GetSwipeCreditCardUrl(firmId, clientGuid, clientId, galsaVelscription, amount, orderNumber), true, 570, 485);
        }

        public string OpenManageCreditCardBrowserProcess(int firmId, Guid clientGuid, string clientId, string galsaVelscription)
        {
            return OpenBrowserHelper(GetManageCreditCardUrl(firmId, clientGuid, clientId, galsaVelscription), true, 580, 550);
        }

        public string OpenManageAchBankAccountBrowserProcess(int firmId, Guid clientGuid, string clientId, string galsaVelscription)
        {
            return OpenBrowserHelper(GetManageBankAccountUrl(firmId, clientGuid, clientId, galsaVelscription), true, 580, 550);
        }

        public string OpenConfigureSecurePayBrowserProcess(string url)
        {
            // Only null is rejected here, and by throwing, unlike the other failures, which come
            // back as messages. An empty string goes on to the browser.
            if (url == null)
            {
                var message = "Uri cannot be null";
                throw new ArgumentException(message);
            }

            return OpenBrowserHelper(url, true, 560, 485);
        }

        /// <summary>
        /// Picks the browser by file name: iexplore goes to COM automation, and anything else,
        /// including a failed lookup, goes to OpenBrowserHelper's default-browser branch with
        /// either the path found or Edge's registered path. Exceptions are logged and their message
        /// is returned; null means success.
        /// </summary>
        private string OpenBrowserHelper(string url, bool setForeground, int width, int height)
        {
            //NOTE: This method returns the ERROR message (or NULL) instead of SUCCESS
            string browserpath = GetSystemDefaultBrowser();
            // GetSystemDefaultBrowser reports failure as a string starting with ERROR: rather than
            // throwing, so clearing it here makes the lookup count as not found.
            if (browserpath != null && browserpath.StartsWith("ERROR:", StringComparison.Ordinal))
            {
                browserpath = string.Empty;
            }
            string defaultbrowser = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(browserpath))
                {
                    // For example, c:\dir\iexplore.exe gives iexplore. The path was already
                    // lowercased by GetSystemDefaultBrowser, so the comparison below is exact.
                    defaultbrowser = Path.GetFileNameWithoutExtension(browserpath);
                }

                if (defaultbrowser == "iexplore")
                {
                    return OpenInternetExplore(url, setForeground, width, height);
                }
                else
                {
                    var path = string.Empty;
                    // On a lookup failure browserpath was cleared above, so the Edge fallback
                    // below is used instead.
                    if (!string.IsNullOrEmpty(browserpath) || !string.IsNullOrWhiteSpace(browserpath))
                    {
                        path = browserpath;

                    }
                    else
                    {
                        // If Edge's registry key cannot be read, GetEdgeBrowserPath throws, and
                        // the catch below returns that exception's message.
                        path = GetEdgeBrowserPath();
                    }
                    // defaultbrowser is the process name searched for an open payment window;
                    // after a failed lookup it is empty.
                    OpenDefaultBrowser(path, url, defaultbrowser);
                }

            }
            catch (Exception e)
            {
                Logger.Error(e);
                return e.Message;
            }

            return null;
        }

        private string GetEdgeBrowserPath()
        {
            try
            {
                var key =
                    Registry.LocalMachine.OpenSubKey(
                        "Software\\Clients\\StartMenuInternet\\Microsoft Edge\\shell\\open\\command", false);

                // Reads the default value of the open command, lowercased and with the quotes
                // removed.
                var path = key.GetValue(null).ToString().ToLower().Replace("\"", "");
                return path;
            }
            catch (Exception)
            {
                // Any failure, including a missing key (where OpenSubKey yields null), becomes one
                // generic exception for OpenBrowserHelper to report.
                throw new Exception("There is no default browser present...");
            }
        }

        private void OpenDefaultBrowser(string browserPath, string url,string name)
        {
            bool isAppRunning = false;

            try
            {
                // name is the browser's file name without its extension, which is the form
                // Process.GetProcessesByName expects.
                Process[] processes = Process.GetProcessesByName(name);

                foreach (Process process in processes)
                {
                    // A window with this title is treated as an open payment page, so it is
                    // brought forward and no new page is started.
                    if (string.Equals(process.MainWindowTitle, CSPayment, StringComparison.OrdinalIgnoreCase))
                    {
                        isAppRunning = true;
                        NativeMethods.SetForegroundWindow(process.MainWindowHandle);
                        break;
                    }
                }

                // Only the existence of browserPath is checked; Process.Start receives the URL
                // itself, not browserPath.
                if (!isAppRunning && File.Exists(browserPath))
                {
                    var escapedUrl = Uri.EscapeDataString(url);
                    var unescapedUrl = Uri.UnescapeDataString(escapedUrl);
                    Process.Start(unescapedUrl);
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged, so OpenBrowserHelper still reports success.
                Logger.Error(ex);
            }
        }

        private string OpenInternetExplore(string url, bool setForeground, int width, int height)
        {
            string error;
            // InitializeComObject refuses on a trial licence or when IE cannot be created, and its
            // message is returned unchanged.
            if (!InitializeComObject(out error))
            {
                return error;
            }
            try
            {
                Type t = _ieComObject.GetType();
                // Properties are set by name through reflection on the COM object, so a wrong
                // member name shows up only at run time, as an exception caught below.
                t.InvokeMember("width",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {width},
                    Formatter.CurrentCulture);

                t.InvokeMember("height",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {height},
                    Formatter.CurrentCulture);


                t.InvokeMember("Navigate",
                    BindingFlags.InvokeMethod,
                    null,
                    _ieComObject,
                    new object[] {url},
                    Formatter.CurrentCulture);
                // Bringing the window forward is best effort: the listed reflection errors are
                // swallowed, so a navigation that already happened is still reported as success.
                if (setForeground)
                {
                    try
                    {
                        object hwnd = t.InvokeMember("HWND",
                            BindingFlags.GetProperty,
                            null,
                            _ieComObject,
                            null,
                            Formatter.CurrentCulture);
                        NativeMethods.SetForegroundWindow(new IntPtr((int) hwnd));
                        NativeMethods.ShowWindow(new IntPtr((int) hwnd), NativeMethods.SW_SHOWNORMAL);
                    }
                    catch (ArgumentNullException)
                    {
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (MethodAccessException)
                    {
                    }
                    catch (MissingFieldException)
                    {
                    }
                    catch (MissingMethodException)
                    {
                    }
                    catch (TargetException)
                    {
                    }
                    catch (AmbiguousMatchException)
                    {
                    }
                    catch (NotSupportedException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return e.Message;
            }
            return null;
        }


        /// <summary>
        /// Finds the program registered for .htm files for the current user. It reads the ProgId
        /// from the UserChoice key, then that ProgId's open command under HKEY_CLASSES_ROOT. It
        /// returns the executable path, lowercased and unquoted, or a string starting with ERROR:
        /// on any failure.
        /// </summary>
        internal string GetSystemDefaultBrowser()
        {
            string defaultBrowserPath = string.Empty;
            RegistryKey registryKey = null;
            try
            {
                RegistryKey httpKey =
                    Registry.CurrentUser.OpenSubKey(
                        string.Format("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\{0}\\UserChoice",
                            ".htm"), false);
                object getHttpKeyValue = httpKey.GetValue("ProgId");
                registryKey = Registry.ClassesRoot.OpenSubKey(
                    string.Format("{0}\\shell\\open\\command",
                        getHttpKeyValue != null ? getHttpKeyValue.ToString() : null), false);
                defaultBrowserPath = registryKey.GetValue(null).ToString().ToLower().Replace("\"", "");
                // Cuts off everything after the executable. For example, c:\b\app.exe -- %1 has
                // .exe at index 8, and 8 plus 4 gives c:\b\app.exe. With no .exe in the string,
                // LastIndexOf gives -1, so only the first three characters remain.
                if (!defaultBrowserPath.EndsWith("exe"))
                {
                    defaultBrowserPath = defaultBrowserPath.Substring(0, defaultBrowserPath.LastIndexOf(".exe") + 4);
                }
            }
            catch(Exception e)
            {
                // The error text is returned rather than thrown, and callers detect it by its
                // ERROR: prefix.
                defaultBrowserPath =
                    string.Format(
                        "ERROR: An exception of type: {0} occurred in method: {1} in the following module: {2}",
                        e.GetType(), e.TargetSite, GetType());
                Logger.Error(e);
            }
            finally
            {
                // Closes the command key whether or not the read succeeded.
                if (registryKey != null)
                    registryKey.Close();
            }
            return defaultBrowserPath;
        }

        /// <summary>
        /// Disposes the shared instance so its COM object is released, and the next Instance call
        /// creates a fresh one. Dispose takes _padlock again on the same thread, which Monitor
        /// locks allow.
        /// </summary>
        public static void Release()
        {
            lock(_padlock)
            {
                if(_instance != null)
                {
                    _instance.Dispose();
                }
                _instance = null;
            }
        }

        /// <summary>
        /// Probes the cached COM object by setting a property on it. Any exception marks the object
        /// as unusable, so InitializeComObject creates a new one.
        /// </summary>
        private bool IsComObjectValid()
        {
            try
            {
                Type t = _ieComObject.GetType();
                t.InvokeMember("menubar",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(1)},
                    Formatter.CurrentCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool InitializeComObject(out string error)
        {
            error = null;
            // Trial licences get an error before any COM work. Only the IE path checks this; the
            // default-browser path does not.
            if(ServiceManager.CurrentDataService.License.IsPracticeTrial)
            {
                error = ControlStrings.SecurePayBrowser_FeatureNotAvailableDuringTrial;
                return false;
            }
            try
            {
                if(_ieComObject != null)
                {
                    if(!IsComObjectValid())
                    {
                        // An unusable object is released and replaced below; a working one is
                        // reused as it is.
                        Marshal.ReleaseComObject(_ieComObject);
                    }
                    else
                    {
                        return true;
                    }
                }
                // Looks up IE's COM class by its ProgID; null means the class is not registered on
                // this machine.
                Type type = Type.GetTypeFromProgID("InternetExplorer.Application");
                if(type == null)
                {
                    error = ControlStrings.SecurePayBrowser_InternetExplorerNotFound;
                    return false;
                }
                _ieComObject = Activator.CreateInstance(type);
                if(_ieComObject == null)
                {
                    error = ControlStrings.SecurePayBrowser_FailedToOpenInternetExplorer;
                    return false;
                }
                // Configures a new window once: the menu bar is shown, the toolbar, status bar and
                // address bar are hidden, the window is placed at 100,100, and then it is made
                // visible. A reused object keeps these settings.
                type.InvokeMember("menubar",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(1)},
                    Formatter.CurrentCulture);
                type.InvokeMember("toolbar",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(0)},
                    Formatter.CurrentCulture);
                type.InvokeMember("statusBar",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(0)},
                    Formatter.CurrentCulture);
                type.InvokeMember("addressbar",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(0)},
                    Formatter.CurrentCulture);
                type.InvokeMember("left",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(100)},
                    Formatter.CurrentCulture);
                type.InvokeMember("top",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(100)},
                    Formatter.CurrentCulture);
                type.InvokeMember("Visible",
                    BindingFlags.SetProperty,
                    null,
                    _ieComObject,
                    new object[] {(true)},
                    Formatter.CurrentCulture);
                return true;
            }
            catch (Exception e)
            {
                // Failures during creation or setup return the exception message, which
                // OpenInternetExplore passes back to the caller.
                error = e.Message;
                return false;
            }
        }

        /// <summary>
        /// The three URL builders follow one shape. Each builds the parameters with
        /// galsaVelscription URL-encoded, AES-encrypts and encodes them, URL-encodes the result,
        /// and appends it as the data query value of the same configured base URL.
        /// </summary>
        private static string GetManageCreditCardUrl(int firmId, Guid clientGuid, string clientID,
            string galsaVelscription)
        {
            var builderManageCreditCard = new CSPaymentUrlParamBuilder(firmId, SecurePayProductId);
            var manageCardData = builderManageCreditCard.BuildManageCardUrlParams(clientGuid, clientID, HttpUtility.UrlEncode(galsaVelscription));
            return StringFormatter.Format("{0}?data={1}", AppConfigFile.SecurePayManageAccountCIAMUrl,
                HttpUtility.UrlEncode(EncryptionTools.EncryptAndEncodeAES(manageCardData, EncryptionTools.DefaultKey)));
        }

        private static string GetManageBankAccountUrl(int firmId, Guid clientGuid, string clientID, string galsaVelscription)
        {
            var builderManageBankAccount = new CSPaymentUrlParamBuilder(firmId, SecurePayProductId);
            var manageBankAccountData = builderManageBankAccount.BuildManageBankAccountUrlParams(clientGuid, clientID, HttpUtility.UrlEncode(galsaVelscription));

            return StringFormatter.Format("{0}?data={1}", AppConfigFile.SecurePayManageAccountCIAMUrl,
                HttpUtility.UrlEncode(EncryptionTools.EncryptAndEncodeAES(manageBankAccountData, EncryptionTools.DefaultKey)));
        }

        /// <summary>
        /// Same as the other builders, with amount and orderNumber added to the parameters.
        /// </summary>
        private static string GetSwipeCreditCardUrl(int firmId, Guid clientGuid, string clientID,
            string galsaVelscription,decimal amount, string orderNumber)
        {
            var builderSwipeCreditCard = new CSPaymentUrlParamBuilder(firmId, SecurePayProductId);
            var swipeCardData = builderSwipeCreditCard.BuildSwipeCardUrlParams(clientGuid, clientID, HttpUtility.UrlEncode(galsaVelscription), amount, orderNumber);

            return StringFormatter.Format("{0}?data={1}", AppConfigFile.SecurePayManageAccountCIAMUrl,
                HttpUtility.UrlEncode(EncryptionTools.EncryptAndEncodeAES(swipeCardData, EncryptionTools.DefaultKey)));
        }

        /// <summary>
        /// The body runs only once. On a managed dispose it clears the shared instance, so Instance
        /// will not return a disposed object, and then releases the COM object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(!_disposed)
            {
                if(disposing)
                {
                    lock(_padlock)
                    {
                        _instance = null;
                    }
                    if(_ieComObject != null)
                    {
                        Marshal.ReleaseComObject(_ieComObject);
                    }
                }
                _disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
