using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
	/// <summary>
	/// Summary description for ContactEditMultipleControl.
	/// </summary>
	public sealed partial class ContactEditMultipleControl : System.Windows.Forms.UserControl, IValueControl, IMultiEditControl
	{
        
    
        
	}
}
