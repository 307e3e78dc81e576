/*
 * Runs the offline-mode screens and returns a bool result, with a screen position that can be read
 * and set.
 */
namespace CyvaVio.Authenticator.Desktop.Interfaces
{
    internal interface IOfflineModeScreensManager
    {
        System.Drawing.Point ScreenPosition { get; set; }

        bool RunOfflineModeScreen();
    }
}
