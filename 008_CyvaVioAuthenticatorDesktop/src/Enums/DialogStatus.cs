/*
 * Lists the states of the login dialog, each with a Description text for display. Invalid is 0, so
 * an unset field of this type reads as Invalid, and the other members number upward from 1 in
 * declared order.
 */
using System.ComponentModel;

namespace CyvaVio.Authenticator.Desktop.Enums
{
    public enum DialogStatus
    {
        Invalid = 0, // default class value
        [Description("Process not started")]
        NotStarted,
        [Description("Pending authentication in default browser")]
        PendingAuthentication,
        [Description("Autentication Successful")]
        AuthenticationSuccessful,
        [Description("Authentication Error")]
        AuthenticationError,
        [Description("Signed Out")]
        SignedOut,
        [Description("Signed Out due to Inactivity")]
        SignedOutInactivity,
        [Description("Offline mode")]
        OfflineLogin,
        [Description("Pending Authentication in VO mode")]
        PendingAuthenticationVO,
        /// <summary>
        /// AccountVerification through MFAError cover the MFA confirmation step and its outcome.
        /// </summary>
        [Description("MFA cofirmation")]
        AccountVerification,
        [Description("MFA done")]
        AccountVerificationDone,
        [Description("MFA error")]
        MFAError,
    };
}
