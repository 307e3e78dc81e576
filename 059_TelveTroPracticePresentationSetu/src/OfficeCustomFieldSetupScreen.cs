// Missing project class, written from its caller (025 MainApp.ToolClickActions "SetupOfficeCustomFields") in the way of
// the other custom field screens (ActivityCustomFieldSetupScreen): custom fields owned by offices.
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen(typeof(SetupLinkInfo), false, true, true)]
    public class OfficeCustomFieldSetupScreen : PracticeSetupScreen
    {
        private readonly CustomFieldSetupControl _setupControl = new CustomFieldSetupControl
        {
            AutoScroll = true, Dock = System.Windows.Forms.DockStyle.Fill, DoneButtonVisible = false, Name = "_setupControl"
        };

        public OfficeCustomFieldSetupScreen()
        {
            Controls.Add(_setupControl);
            Name = "OfficeCustomFieldSetupScreen";
        }

        public override DoubleSetupControl ScreensDoubleSetupControl() => _setupControl;

        protected override ISetupScreenControl SetupScreenControl => _setupControl;

        protected override void OnShowScreen()
        {
            _setupControl.OwnerTableInfo = TableInfo.Office;
            base.OnShowScreen();
        }
    }
}
