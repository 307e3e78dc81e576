/*
 * Abstraction over a modal offline-mode form: set its start location, show it, read back its
 * status and location, and dispose it.
 */
using System.Windows.Forms;

namespace CyvaVio.Authenticator.Desktop.Interfaces
{
internal interface IOfflineModeScreen
{
    Authenticator.Desktop.Enums.OfflineModeScreenStatus GetStatus();

    DialogResult ShowDialog();

    void Dispose();

    System.Drawing.Point GetLocation();

    void SetStartLocation(System.Drawing.Point location);
}
}
