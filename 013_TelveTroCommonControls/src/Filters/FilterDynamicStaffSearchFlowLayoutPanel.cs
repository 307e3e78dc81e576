/*
 * Empty FlowLayoutPanel subclass that gives the staff search filter's layout panel its own type.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Controls.Filters
{
internal class FilterDynamicStaffSearchFlowLayoutPanel : FlowLayoutPanel {}
}
