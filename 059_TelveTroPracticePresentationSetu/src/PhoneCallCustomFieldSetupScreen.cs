/*
 * Configures the shared custom-field setup control for phone-call interactions. On each show it
 * sets the category and owner table, then lets the base screen start change monitoring, maybe
 * refresh data, and pass link info.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [ScreenAttribute(typeof(SetupLinkInfo), false, true, true)]
    public partial class PhoneCallCustomFieldSetupScreen : PracticeSetupScreen
    {
        public PhoneCallCustomFieldSetupScreen()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }

        /// <summary>
        /// Returns the child's SetupScreenControl
        /// </summary>
        protected override ISetupScreenControl SetupScreenControl
        {
            get
            {
                return _setupControl;
            }
        }

        /// <summary>
        /// The category and owner table are set before the base call because the base OnShowScreen
        /// may refresh the control's data and hands it the link info.
        /// </summary>
        protected override void OnShowScreen()
        {
            _setupControl.Category = "<InteractionPhoneCall>";
            _setupControl.OwnerTableInfo = TableInfo.Interaction;
            base.OnShowScreen();
        }
    }
}
