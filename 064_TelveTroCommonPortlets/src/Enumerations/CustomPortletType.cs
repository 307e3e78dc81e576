namespace TelveTro.Common.Portlets.Enumerations
{
    /// <summary>
    /// Zero means unset; values are also used as template keys.
    /// </summary>
    public enum CustomPortletType
    {
        None = 0,
        WebPage = 1,
        ExternalNewsFeed = 2,
        InternalNewsFeed = 3,
        /// <summary>Marks a model handed to the setup screen to apply a preference to the existing portlet (no template key).</summary>
        ApplyPreference = -1,
    }
}
