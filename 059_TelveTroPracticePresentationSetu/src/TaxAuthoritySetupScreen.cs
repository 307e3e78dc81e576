/*
 * Hosts one TaxingAuthorityControl, docked to fill the screen, and passes that same instance to
 * the base class through both overrides.
 */
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{

    [Screen(typeof(SetupLinkInfo),false,true,true)]
    public partial class TaxAuthoritySetupScreen : PracticeSetupScreen
    {
        public TaxAuthoritySetupScreen()
        {
            InitializeComponent();
            // Runs after InitializeComponent, since the field stays null until that call creates
            // the control.
            Text = _taxAuthoritySetupControl.Text;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _taxAuthoritySetupControl; }
        }


        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _taxAuthoritySetupControl;
        }

    }
}
