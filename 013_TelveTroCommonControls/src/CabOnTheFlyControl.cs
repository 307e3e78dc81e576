/*
 * Builds the control, filling it with one docked deck workspace.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public partial class CabOnTheFlyControl : UserControl
    {
        public CabOnTheFlyControl()
        {
            InitializeComponent();
        }
    }
}
