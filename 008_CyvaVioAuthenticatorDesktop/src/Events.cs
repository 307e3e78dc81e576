namespace CyvaVio.Authenticator.Desktop
{
/// <summary>
/// Ways the application handles notifications needed by embedders to perform UI operations.
/// </summary>
public interface Events
{
    /// <summary>
    /// Called when the login dialog is opened.
    /// </summary>
    void LoginDialogOpening();

    /// <summary>
    /// Called when the login dialog is closed.
    /// </summary>
    void LoginDialogClosed();

    /// <summary>
    /// Called when username and password are validated and the credentials are not to be persisted.
    /// </summary>
    void UPValidatedNoPersist(string username, string password);

    /// <summary>
    /// Called when the login process succeeds.
    /// </summary>
    void LoginSucceeded(string username, object loginData);

    /// <summary>
    /// Like LoginSucceeded, but also passes the JWT.
    /// </summary>
    void LoginSucceededWithJWT(string username, object loginData, string jwt);

    /// <summary>
    /// Determine whether authentication is able to terminate the whole application,
    /// embeder sets indirectly this ability.
    /// </summary>
    /// <returns>True if authentication is able to terminate the embedder application, otherwise returns False.</returns>
    bool CanTerminateApplication();

    /// <summary>
    /// Authentication invokes this method to terminate the embedder application, it's null if proxy is unable to terminate the application.
    /// </summary>
    void TerminateApplication();
}
}
