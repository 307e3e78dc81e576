/*
 * Describes one custom portlet kind: its names, its configuration object and control, whether it
 * is available, and a method to place that control in a parent.
 */
using System.Windows.Forms;

using TelveTro.Common.Portlets.Configuration;

namespace TelveTro.Common.Portlets.Templates
{
    public interface ICustomPortletTemplate
    {
        string Description { get; }
        string PortletFullTypeName { get; }
        string PortletInternalDisplayName { get; }
        ICustomPortletConfiguration Configuration { get; }
        Control ConfigurationControl { get; }

        void LoadConfigurationControl(Control parent);

        bool IsAvailable { get; }
    }
}
