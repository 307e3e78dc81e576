/*
 * Hosts one TaxAreaControl, docked to fill the screen, and returns that same instance to the base
 * class through both overrides.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Tax Area Setup Screen",typeof(SetupLinkInfo),"tbd",false,true,true)]
    public partial class TaxAreaSetupScreen : PracticeSetupScreen
    {
        public TaxAreaSetupScreen()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates the control; the screen takes its
            // title from the control's text.
            Text = _taxAreaSetupControl.Text;
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _taxAreaSetupControl;
        }


        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _taxAreaSetupControl; }
        }

    }
}
