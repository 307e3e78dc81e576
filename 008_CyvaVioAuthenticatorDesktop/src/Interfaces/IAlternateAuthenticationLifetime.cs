using System;

namespace CyvaVio.Authenticator.Desktop.Interfaces
{
/// <summary>
/// Manages the lifetime of an alternate authentication.
/// </summary>
public interface IAlternateAuthenticationLifetime : IDisposable
{
    /// <summary>
    /// Notifies the Authenticator that the user is still active.
    /// </summary>
    void MarkStillActive();

    /// <summary>
    /// Tell authentication that they are outta here.
    /// </summary>
    void Logout();
}
}
