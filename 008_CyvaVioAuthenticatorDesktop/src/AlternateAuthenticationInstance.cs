/*
 * Validates a launch request and starts the alternate authentication flow. It rejects a null
 * bundle and four launch reasons and returns nothing for trial configurations. Otherwise it can
 * switch off timeout handling on the bundle, then builds a Manager from the bundle, runs it with
 * the reason and hands it back as the lifetime.
 */
using System;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Interfaces;

namespace CyvaVio.Authenticator.Desktop
{
    public class AlternateAuthenticationInstance
    {
        /// <summary>
        /// Public static method that will launch alternative authentication flow
        /// Returns the lifetime of the running alternate authentication, or null for a trial
        /// </summary>
        /// <returns></returns>
        public static IAlternateAuthenticationLifetime LaunchAlternateAuthentication(ConfigurationBundle configurationBundle, AlternateAuthenticationFlags options, LaunchReason launchReason)
        {
            if (configurationBundle == null)
            {
                throw new ArgumentNullException("configurationBundle");
            }

            // Unspecified, NoActivity, ForceLogin and Logout are refused with an exception, so
            // only the remaining reasons ever reach Manager.Run.
            if (launchReason == LaunchReason.Unspecified ||
                launchReason == LaunchReason.NoActivity ||
                launchReason == LaunchReason.ForceLogin ||
                launchReason == LaunchReason.Logout)
            {
                throw new ArgumentOutOfRangeException("launchReason");
            }

            if (configurationBundle.IsTrial == true)
            {
                return null;
            }

            // The flag is written into the caller's bundle before Manager is built from it, and
            // this method only ever sets it to true, never clears it.
            if (options.HasFlag(AlternateAuthenticationFlags.NoTimeoutBehavior))
            {
                configurationBundle.SuppressTimeout = true;
            }
            var lifetime = new Manager(configurationBundle);
            lifetime.Run(launchReason);
            return lifetime;
        }
    }
}
