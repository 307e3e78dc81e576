/*
 * Ties the contact category setup screen to a grouping setup control that fills the whole screen.
 * It hands that control to the base setup screen through both overrides, and gives it the
 * ContactCategoryEntity singleton the first time the screen loads or is shown.
 */
using TelveTro.PracticeSchema;
using System;

namespace TelveTro.Practice.Presentation.Setup
{
    [TelveTro.Common.Controls.IUI.ScreenAttribute("Contact Category Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public partial class ContactCategorySetupScreen : PracticeSetupScreen
    {
        public ContactCategorySetupScreen()
        {
            InitializeComponent();
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _groupingSetupControl; }
        }

        /// <summary>
        /// The entity is set only while still null and before the base call, so whichever of show
        /// or load runs first supplies it before the base code runs.
        /// </summary>
        protected override void OnShowScreen()
        {
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = ContactCategoryEntity.Instance;
            }
            base.OnShowScreen();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = ContactCategoryEntity.Instance;
            }
            base.OnLoad(e);
        }
    }
}
