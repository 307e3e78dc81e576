namespace TelveTro.Common.Services
{
    /// <summary>
    /// A delgate signature that shows what is needed to create a custom error handler for the license service
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <param name="e">The error argument</param>
    public delegate void DisplayLicenseErrorMessageDelegate(object sender, DataEventNullableArgs<string> e);
}
