// Missing project class, written from its callers (025 MainApp.Constructor/ToolClickActions open it by DoLink and as the
// on-the-fly screen of the search box): the setup screen for staff skill ratings, on the shared GroupingSetupControl
// in the way of StaffDepartmentSetupScreen.
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Staff Skill Rating Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class StaffSkillRatingSetupScreen : PracticeSetupScreen
    {
        private readonly GroupingSetupControl _groupingSetupControl = new GroupingSetupControl { Dock = System.Windows.Forms.DockStyle.Fill, Name = "_groupingSetupControl" };

        public StaffSkillRatingSetupScreen()
        {
            Controls.Add(_groupingSetupControl);
            Name = "StaffSkillRatingSetupScreen";
        }

        public override DoubleSetupControl ScreensDoubleSetupControl() => _groupingSetupControl;

        protected override ISetupScreenControl SetupScreenControl => _groupingSetupControl;

        protected override void OnShowScreen()
        {
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = StaffSkillRatingEntity.Instance;
            }
            base.OnShowScreen();
        }
    }
}
