/*
 * Result an offline-mode screen reports: success, closing without error, or a request to switch to
 * the temporary password screen.
 */
using System.ComponentModel;

namespace CyvaVio.Authenticator.Desktop.Enums
{
public enum OfflineModeScreenStatus
{
    [Description("The screen succeeded")]
    Success = 0,
    [Description("The screen closed without error")]
    Cancel = 1,
    [Description("The screen needs to be switched to Temporary Password screen")]
    SwitchToTempPswd = 2
};
}
