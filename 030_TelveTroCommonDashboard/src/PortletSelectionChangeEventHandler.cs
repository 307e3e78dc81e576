/*
 * Handler signature for events that carry PortletSelectionChangeEventArgs.
 */
namespace TelveTro.Common.Dashboard
{
	public delegate void PortletSelectionChangeEventHandler(object sender, PortletSelectionChangeEventArgs e);
}
