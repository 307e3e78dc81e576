/*
 * Names why the login flow was started. Each member carries a Description string, which for
 * AlternateIdentity reads AlternateIdentityRequired rather than the member name; values run from 0
 * in declared order.
 */
using System.ComponentModel;
using CyvaVio.Authenticator.Desktop.Enums;

namespace CyvaVio.Authenticator.Desktop.Enums
{
public enum LaunchReason
{
    [Description("InitialLogin")]
    InitialLogin,
    [Description("NoActivity")]
    NoActivity,
    [Description("ForceLogin")]
    ForceLogin,
    [Description("Logout")]
    Logout,
    [Description("Error")]
    Error,
    [Description("AlternateIdentityRequired")]
    AlternateIdentity,
    [Description("MFAPrivilegeEscalation")]
    MFAPrivilegeEscalation,
    [Description("Unspecified")]
    Unspecified,
    [Description("NonExistent")]
    NonExistent
};
}
