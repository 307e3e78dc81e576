/*
 * Hosts one standard text setup control that fills the screen, and gives that same control to the
 * base setup screen as both its double setup control and its setup screen control.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using Common;
    using Common.Controls.IUI;

    [Screen("Standard Text", typeof(SetupLinkInfo), "tbd", false, true, true, CloseOnScreenChange = true)]
    public partial class StandardTextSetupScreen : PracticeSetupScreen
    {
        public StandardTextSetupScreen()
        {
            InitializeComponent();

            // The control is created by InitializeComponent, so this must follow it;
            // PerformTranslation later replaces this title.
            Text = _standardTextSetupControl.Text;
        }

        #region SetupScreen functionality

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _standardTextSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get
            {
                return _standardTextSetupControl;
            }
        }

        #endregion SetupScreen functionality

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Runs after the base translation, so this localized plural caption is the title that
            // stays.
            Text = PracticeSchema.DesktopEntityExtensions.GetPluralCaption(Formatter.CurrentUICulture, "Standard_Text");
        }
    }
}
