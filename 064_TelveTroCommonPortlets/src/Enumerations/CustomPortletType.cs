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
    }
}
