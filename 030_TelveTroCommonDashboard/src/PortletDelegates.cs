/*
 * Delegate signatures for adding custom portlets and for testing whether a description or display
 * name belongs to a custom portlet.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Dashboard
{
	public delegate void AddCustomPortletsDelegate();
	public delegate bool IsCustomPortletDelegate(string description);
	public delegate bool IsCustomPortletInternalDisplayNameDelegate(string displayName);
}
