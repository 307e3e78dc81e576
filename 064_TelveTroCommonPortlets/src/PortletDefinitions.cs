using TelveTro.Common.Portlets.Templates;

namespace TelveTro.Common.Portlets
{
	/// <summary>
	/// Internal caption texts of the custom portlet kinds, as their templates name them.
	/// </summary>
	public static class PortletDefinitions
	{
		public const string PortletNameExternalFeed = ExternalNewsFeedTemplate.PortletCaptionText;
		public const string PortletNameInternalFeed = InternalNewsFeedTemplate.PortletCaptionText;
	}
}
