/*
 * Hosts a grouping setup control and gives that same control to the base setup screen as both its
 * double setup control and its setup screen control.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using Common.Controls.IUI;
    using PracticeSchema;

    [Screen("Tag Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true, CloseOnScreenChange = true)]
    public partial class TagSetupScreen : PracticeSetupScreen
    {
        public TagSetupScreen()
        {
            InitializeComponent();
        }

        #region SetupScreen functionality

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get
            {
                return _groupingSetupControl;
            }
        }

        protected override void OnShowScreen()
        {
            // Assigns the tag entity only when none is set yet, so later shows keep the control's
            // current entity; this happens before the base call so the base show logic sees an
            // entity.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = PracticeSchema.TagEntity.Instance;
            }

            base.OnShowScreen();
        }
        #endregion SetupScreen functionality
    }
}
