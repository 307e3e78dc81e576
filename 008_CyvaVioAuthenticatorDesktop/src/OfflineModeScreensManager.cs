/*
 * Runs the offline sign-in screens as a small state machine until the user succeeds or gives up.
 * It starts on the TOTP screen when a TOTP secret is stored, and otherwise on the temporary
 * password screen. Each screen is shown as a modal dialog, and its result is mapped to the next
 * screen. The window position is carried from one screen to the next, and the result is true only
 * when a screen reports Success.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Interfaces;
using CyvaVio.Authenticator.Desktop.PasswordGenerator;
using CyvaVio.Authenticator.Desktop.TOTP;

namespace CyvaVio.Authenticator.Desktop
{
    internal class OfflineModeScreensManager : IOfflineModeScreensManager
    {
        private enum OfflineModeScreen
        {
            [Description("Success screen")] Success = 0,
            [Description("Temporary password screen")] TemporaryPassword = 1,
            [Description("TOTP screen")] Totp = 2,
            [Description("Close all screens without giving access")] None = 3,
        }

        public Point ScreenPosition { get; set; }

        /// <summary>
        /// Overwritten at the start of every RunOfflineModeScreen call, so this initial value plays
        /// no part there.
        /// </summary>
        private OfflineModeScreen _screenToRun = OfflineModeScreen.TemporaryPassword;

        public bool RunOfflineModeScreen()
        {
            _screenToRun = IsTotpSet() ? OfflineModeScreen.Totp : OfflineModeScreen.TemporaryPassword;
            // Loops because a screen can send the user to the temporary password screen, possibly
            // again; Success or None ends it.
            while (_screenToRun != OfflineModeScreen.None && _screenToRun != OfflineModeScreen.Success)
            {
                _screenToRun = RunSelectedOfflineModeScreen(_screenToRun);
            }

            return _screenToRun == OfflineModeScreen.Success;

        }

        /// <summary>
        /// Any exception while checking storage counts as no stored secret, so the flow starts on
        /// the temporary password screen.
        /// </summary>
        private bool IsTotpSet()
        {
            try
            {
                TotpSecretManager totpManager = new TotpSecretManager();
                if (totpManager.IsTotpSecretStored())
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private OfflineModeScreen RunSelectedOfflineModeScreen(OfflineModeScreen screenToRun)
        {
            IOfflineModeScreen screen;

            switch (screenToRun)
            {
                case OfflineModeScreen.TemporaryPassword:
                    screen = new OfflinePasswordInputDialog(Configure.applicationName, Configure.firmId);
                    break;
                case OfflineModeScreen.Totp:
                    // If the secret cannot be loaded or decrypted, no TOTP dialog is shown and the
                    // loop goes straight to the temporary password screen.
                    try
                    {
                        TotpSecretManager totpManager = new TotpSecretManager();
                        byte[] secret = totpManager.LoadAndDecryptTotpSecret();
                        screen = new TotpOfflineModeScreen(new OtpNetAdapter(), secret);
                    }
                    catch (Exception)
                    {
                        return OfflineModeScreen.TemporaryPassword;
                    }
                    break;

                case OfflineModeScreen.Success:
                    return OfflineModeScreen.Success;

                default:
                    return OfflineModeScreen.None;
            }
            // Opening at ScreenPosition keeps each dialog where the user left the previous one.
            screen.SetStartLocation(this.ScreenPosition);
            screen.ShowDialog();

            // Status and location are read before Dispose, since the screen is not used
            // afterwards.
            var screenToRunNext = DefineNextScreen(screen.GetStatus());
            this.ScreenPosition = screen.GetLocation();
            screen.Dispose();
            return screenToRunNext;
        }

        /// <summary>
        /// No status maps to Totp, so the TOTP screen can only be the first one shown; Cancel and
        /// unknown statuses end the flow.
        /// </summary>
        private OfflineModeScreen DefineNextScreen(OfflineModeScreenStatus currentScreenStatus)
        {
            switch (currentScreenStatus)
            {
                case OfflineModeScreenStatus.Success:
                    return OfflineModeScreen.Success;
                case OfflineModeScreenStatus.SwitchToTempPswd:
                    return OfflineModeScreen.TemporaryPassword;
                case OfflineModeScreenStatus.Cancel:
                default:
                    return OfflineModeScreen.None;
            }
        }
    }
}
