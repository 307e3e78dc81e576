// Missing project class, written from its callers (025 MainApp.Constructor/ToolClickActions open it by DoLink and as the
// on-the-fly screen of the search box): the setup screen for staff skill areas, on the shared GroupingSetupControl
// in the way of StaffDepartmentSetupScreen.
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Staff Skill Area Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class StaffSkillAreaSetupScreen : PracticeSetupScreen
    {
        private readonly GroupingSetupControl _groupingSetupControl = new GroupingSetupControl { Dock = System.Windows.Forms.DockStyle.Fill, Name = "_groupingSetupControl" };

        public StaffSkillAreaSetupScreen()
        {
            Controls.Add(_groupingSetupControl);
            Name = "StaffSkillAreaSetupScreen";
        }

        public override DoubleSetupControl ScreensDoubleSetupControl() => _groupingSetupControl;

        protected override ISetupScreenControl SetupScreenControl => _groupingSetupControl;

        protected override void OnShowScreen()
        {
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = StaffSkillAreaEntity.Instance;
            }
            base.OnShowScreen();
        }
    }
}
