/*
 * Exposes a COM-visible surface that passes each call from a COM client on to a static member of
 * Configure. The setters store options in Configure's static members, so every instance of this
 * class reads and writes the same settings. The other methods run or query what Configure does
 * with those settings. SetCallback wraps the client's callback in the nested COMEvents adapter,
 * which relays each event only when the target has a method of the same name. That method is found
 * either through .NET reflection or through a COM IDispatch name lookup.
 */
using Microsoft.Win32;
using System;
using System.Security.Principal;

namespace CyvaVio.Authenticator.Desktop
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class COMConfigure
    {

        /// <summary>
        /// Relays each event by its own method name, taken from GetCurrentMethod().Name, so every
        /// method here must keep the same name as the target's method. Renaming one silently stops
        /// forwarding. When the target lacks the method, the event is dropped without error.
        /// </summary>
        private class COMEvents : IEventsV2, Events
        {
            /// <summary>
            /// Passed as the lcid argument to GetIDsOfNames.
            /// </summary>
            private const int LOCALE_SYSTEM_DEFAULT = 2048;
            private const int S_OK = 0;

            /// <summary>
            /// Declares IDispatch locally with its standard IID. Because it is an IUnknown-based
            /// interface, methods are bound by vtable position, so these three must stay in this
            /// order and none may be inserted before them. Invoke is not declared; calls go through
            /// the dynamic field instead.
            /// </summary>
            [System.Runtime.InteropServices.ComImport]
            [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
            [System.Runtime.InteropServices.Guid("00020400-0000-0000-C000-000000000046")]
            private interface IDispatch
            {
                int GetTypeInfoCount();

                [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
                System.Runtime.InteropServices.ComTypes.ITypeInfo GetTypeInfo(
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] int iTInfo,
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)] int lcid);

                /// <summary>
                /// PreserveSig hands back the HRESULT as an int instead of throwing. A name the
                /// object does not know therefore yields a non-zero result, which
                /// MethodExistsOnTarget treats as absent.
                /// </summary>
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
                int GetIDsOfNames(
                    ref Guid riid,
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray,
                        ArraySubType = System.Runtime.InteropServices.UnmanagedType.LPWStr)] string[] rgszNames,
                    int cNames,
                    int lcid,
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)] int[] rgDispId);
            }

            /// <summary>
            /// Calls on this field are bound at run time: through reflection for a managed object
            /// or through IDispatch for a COM object. It may be null when SetCallback received
            /// null.
            /// </summary>
            private dynamic target;

            public COMEvents(object target)
            {
                this.target = target;
            }

            public void LoginDialogClosed()
            {
                // For this method the looked-up name is "LoginDialogClosed", so the target must
                // expose exactly that name.
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    target.LoginDialogClosed();
            }

            public void LoginDialogOpening()
            {
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    target.LoginDialogOpening();
            }

            public void UPValidatedNoPersist(string username, string password)
            {
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    target.UPValidatedNoPersist(username, password);
            }

            public void LoginSucceeded(string username, object loginData)
            {
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    target.LoginSucceeded(username, loginData);
            }

            public void LoginSucceededWithJWT(string username, object loginData, string jwt)
            {
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    target.LoginSucceededWithJWT(username, loginData, jwt);
            }

            public void UDSLongTokenUpdated(string UDSLongToken)
            {
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    target.UDSLongTokenUpdated(UDSLongToken);
            }

            public Boolean CanTerminateApplication()
            {
                // The target's result must be convertible to bool, or the cast fails at run time.
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    return (bool)target.CanTerminateApplication();
                // With no target, or no such method on it, termination is refused.
                return false;
            }

            public void TerminateApplication()
            {
                if (MethodExistsOnTarget(System.Reflection.MethodBase.GetCurrentMethod().Name))
                    target.TerminateApplication();
            }

            /// <summary>
            /// Checks three things in turn: a null target is absent; then the target's runtime type
            /// is searched by reflection for a public method of that name; then a COM dispatch
            /// lookup is tried. Reflection's GetMethod throws when the name is overloaded, so the
            /// target should not overload these event names.
            /// </summary>
            private bool MethodExistsOnTarget(string methodName)
            {
                if (target == null)
                    return false;

                // A managed callback is normally matched here. A COM object's runtime type
                // generally does not list its dispatch members, so it falls through to the
                // IDispatch check.
                if (target.GetType().GetMethod(methodName) != null)
                    return true;

                // For a COM object this asks for the IDispatch interface; a managed object that
                // does not implement this private interface gives null and ends as absent.
                IDispatch dispatch = target as IDispatch;
                if (dispatch != null)
                {
                    // The reserved riid argument, which the IDispatch contract requires to be
                    // IID_NULL; dispId is the one-slot output buffer for a single name.
                    var guid = Guid.Empty;
                    var dispId = new int[1];

                    // Only the lookup's success matters; the returned dispatch id is discarded.
                    if (dispatch.GetIDsOfNames(ref guid, new[] { methodName }, 1, LOCALE_SYSTEM_DEFAULT, dispId) == S_OK)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Each setter writes straight into Configure with no checks, so null strings or
        /// out-of-range values pass through unchanged.
        /// </summary>
        public void SetFirmId(string firmId)
        {
            Configure.firmId = firmId;
        }

        public void SetIsVO(bool isVO)
        {
            Configure.IsVO = isVO;
        }

        public void SetIsNetfirm(bool isNetfirm)
        {
            Configure.IsNetfirm = isNetfirm;
        }

        public void SetIsSolbenor(bool isSolbenor)
        {
            Configure.IsSolbenor = isSolbenor;
        }

        public void SetApplicationName(string applicationName)
        {
            Configure.applicationName = applicationName;
        }

        public void SetSuiteName(string suiteName)
        {
            Configure.SuiteName = suiteName;
        }

        public void SetIsTrial(bool IsTrial)
        {
            Configure.IsTrial = IsTrial;
        }

        /// <summary>
        /// Replaces any earlier callback. A null callback still yields an adapter, whose events do
        /// nothing and whose CanTerminateApplication returns false.
        /// </summary>
        public void SetCallback(Object callback)
        {
            Configure.Callback = new COMEvents(callback);
        }

        public void SetSkipInitialLoginIsVO(bool skipInitialLoginIsVO)
        {
            Configure.SkipInitialLoginIsVO = skipInitialLoginIsVO;
        }

        public void SetJWTAccessPathInitialLoginIsVO(string jwtAccessPath)
        {
            Configure.JWTAccessPathInitialLoginIsVO = jwtAccessPath;
        }

        public void SetPrivateKeyPathInitialLoginIsVO(string privateKeyPath)
        {
            Configure.PrivateKeyPathInitialLoginIsVO = privateKeyPath;
        }

        public void SetSkipSingleSignOn(bool skipSingleSignOn)
        {
            Configure.SkipSingleSignOn = skipSingleSignOn;
        }

        /// <summary>
        /// The handle is stored as given; nothing here checks that it refers to a live window.
        /// </summary>
        public void SetForceApplicationWindowHandle(IntPtr applicationWindowHandle)
        {
            Configure.ForceApplicationWindowHandle = applicationWindowHandle;
        }

        public void SetUrl(string url)
        {
            Configure.Url = url;
        }
        public void SetApplicationFamily(string applicationFamily)
        {
            Configure.ApplicationFamily = applicationFamily;
        }
        public void SetFactorsUrl(string factorsUrl)
        {
            Configure.FactorsUrl = factorsUrl;
        }

        public void SetInternalConversionsMode(bool internalConversionsMode)
        {
            Configure.InternalConversionsMode = internalConversionsMode;
        }

        /// <summary>
        /// Stored as a 64-bit count of seconds; zero or negative values are not rejected here.
        /// </summary>
        public void SetInactivityTimeoutSeconds(Int64 inactivityTimeoutSeconds)
        {
            Configure.InactivityTimeoutSeconds = inactivityTimeoutSeconds;
        }

        public void SetInactivityTimeoutCheckSeconds(Int64 inactivityTimeoutCheckSeconds)
        {
            Configure.InactivityTimeoutCheckSeconds = inactivityTimeoutCheckSeconds;
        }

        public void SetForceLoginTimeoutSeconds(Int64 forceLoginTimeoutSeconds)
        {
            Configure.ForceLoginTimeoutSeconds = forceLoginTimeoutSeconds;
        }

        public void SetForceLoginTimeoutCheckSeconds(Int64 forceLoginTimeoutCheckSeconds)
        {
            Configure.ForceLoginTimeoutCheckSeconds = forceLoginTimeoutCheckSeconds;
        }

        public void SetForceLoginStillActiveSeconds(Int64 forceLoginStillActiveSeconds)
        {
            Configure.ForceLoginStillActiveSeconds = forceLoginStillActiveSeconds;
        }

        /// <summary>
        /// Like the other flags, this takes effect only when Configure later reads it.
        /// </summary>
        public void SetValidateOnlineContent(bool validateOnlineContent)
        {
            Configure.ValidateOnlineContent = validateOnlineContent;
        }



        public void SetOnlineTimeoutSeconds(Int64 onlineTimeoutSeconds)
        {
            Configure.OnlineTimeoutSeconds = onlineTimeoutSeconds;
        }

        public void SetUseAlivenessTestMessage(bool useAlivenessTestMessage)
        {
            Configure.UseAlivenessTestMessage = useAlivenessTestMessage;
        }

        public void SetRegion(string region)
        {
            Configure.Region = region;
        }

        public void SetLocale(string locale)
        {
            Configure.Locale = locale;
        }

        public void SetOfflineModeAllowed(bool isAllowed)
        {
            Configure.OfflineModeAllowed = isAllowed;
        }

        public void SetStatusLinkVisible(bool isVisible)
        {
            Configure.StatusLinkVisible = isVisible;
        }

        public void SetApplicationFamilyLogoPath(string imagePath)
        {
            Configure.ApplicationFamilyLogoPath = imagePath;
        }

        public void SetHelpLinkUrl(string url)
        {
            Configure.HelpLinkUrl = url;
        }

        public void SetSystemStatusLinkUrl(string url)
        {
            Configure.SystemStatusLinkUrl = url;
        }

        public void SetOfflineDialogContactText(string text)
        {
            Configure.OfflineDialogContactText = text;
        }

        /// <summary>
        /// Hands control to Configure, which works with whatever values the setters above have
        /// stored by then.
        /// </summary>
        public void Run()
        {
            Configure.Run();
        }

        /// <summary>
        /// Returns whatever string Configure produces, null included; the duration is passed on in
        /// milliseconds, unlike the seconds-based setters.
        /// </summary>
        public string GetSSOJwtTokenForVOBackgroundDownload(int durationMilliseconds)
        {
            return Configure.GetSSOJwtTokenForVOBackgroundDownload(durationMilliseconds);
        }

        public void MarkStillActive()
        {
            Configure.MarkStillActive();
        }

        public void Logout()
        {
            Configure.Logout();
        }

        public Boolean CanRunMFAPrivilegeEscalation()
        {
            return Configure.CanRunMFAPrivilegeEscalation();
        }

        public Boolean RunMFAPrivilegeEscalation()
        {
            return Configure.RunMFAPrivilegeEscalation();
        }

        public void EnvVarPersistSingleSignOn(int durationMilliseconds)
        {
            Configure.EnvVarPersistSingleSignOn(durationMilliseconds);
        }

        /// <summary>
        /// Maps to Configure.RunPasswordGenerator, whose name differs from this COM method's name.
        /// </summary>
        public void OpenPasswordGenerator()
        {
            Configure.RunPasswordGenerator();
        }

        public string GetSolbenorToken(Boolean isElevatedOperation)
        {
            return Configure.GetSolbenorToken(isElevatedOperation);
        }

        public bool ValidateSolbenorToken(string token)
        {
            return Configure.ValidateSolbenorToken(token);
        }

        public string GetCiamAccessToken(Boolean isElevatedOperation)
        {
            return Configure.GetCiamAccessToken(isElevatedOperation);
        }

        /// <summary>
        /// Lets a COM client fetch error text from Configure, since its calls may report failure
        /// only by their result.
        /// </summary>
        public string GetLastError()
        {
            return Configure.GetLastError();
        }

        /// <summary>
        /// Reads a Configure property rather than calling a method, so it reports the current value
        /// with no other effect.
        /// </summary>
        public Boolean IsLogoutLaunchReason()
        {
            return Configure.IsLogoutLaunchReason;
        }

        public void LogoutSilently()
        {
            Configure.LogoutSilently();
        }

        public void ManageTotp()
        {
            // Like the other actions, this delegates with no handling of its own, so any exception
            // from Configure reaches the COM caller.
            Configure.ManageTotp();
        }



    }
}
