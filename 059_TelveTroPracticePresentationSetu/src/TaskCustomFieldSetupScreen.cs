/*
 * Presents a custom field setup control tied to tasks, returning the same control to the base
 * setup screen as both its setup screen control and its double setup control.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using PracticeSchema;

    [Common.Controls.IUI.Screen(typeof(SetupLinkInfo), false, true, true)]
    public partial class TaskCustomFieldSetupScreen : PracticeSetupScreen
    {
        #region Construction

        public TaskCustomFieldSetupScreen()
        {
            this.InitializeComponent();
        }

        #endregion Construction

        #region SetupScreen functionality

        protected override ISetupScreenControl SetupScreenControl
        {
            get
            {
                return _setupControl;
            }
        }

        protected override void OnShowScreen()
        {
            // Set on every show and before the base call, so the control works on the task table
            // when the base show logic runs.
            _setupControl.OwnerTableInfo = TableInfo.Task;
            base.OnShowScreen();
        }
        #endregion SetupScreen functionality

        #region IDoubleSetupScreen Members

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }

        #endregion IDoubleSetupScreen Members
    }
}
