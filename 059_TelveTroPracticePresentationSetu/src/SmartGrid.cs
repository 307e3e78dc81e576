using TelveTro.Common.Controls.SmartControls.Grid;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Summary description for SmartGrid.
    /// </summary>
    public class SmartGrid : SmartGridBase
    {
		#region Construction
        static SmartGrid()
		{
		}
		#endregion
    }
}
