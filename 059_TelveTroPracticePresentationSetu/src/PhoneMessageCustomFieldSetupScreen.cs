/*
 * Configures the shared custom-field setup control for phone-message interactions. It differs from
 * the phone-call screen only in the category it assigns when shown, before the base screen's show
 * logic runs.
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
    public partial class PhoneMessageCustomFieldSetupScreen : PracticeSetupScreen
    {
        public PhoneMessageCustomFieldSetupScreen()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }
        /// <summary>
        /// Returned as the plain double setup control, so the base uses it for list-pane docking
        /// and initialization and never asks for a cached-list control.
        /// </summary>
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
        /// The base OnShowScreen may refresh data and pass link info, so both values must already
        /// be set.
        /// </summary>
        protected override void OnShowScreen()
        {
            _setupControl.Category = "<InteractionPhoneMessage>";
            _setupControl.OwnerTableInfo = TableInfo.Interaction;
            base.OnShowScreen();
        }

    }
}
