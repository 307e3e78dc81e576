/*
 * Hosts a custom field setup control for contacts and exposes it to the base setup screen. Each
 * time the screen is shown, the control is pointed at the Contact table before the base show logic
 * runs.
 */
using System.Windows.Forms;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [TelveTro.Common.Controls.IUI.ScreenAttribute("Contact Custom Field Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public partial class ContactCustomFieldSetupScreen : PracticeSetupScreen
    {
        public ContactCustomFieldSetupScreen()
        {
            InitializeComponent();            
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }

        
        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _setupControl; }
        }

        protected override void OnShowScreen()
        {
            _setupControl.OwnerTableInfo = TableInfo.Contact;
            base.OnShowScreen();
        }
    }
}
