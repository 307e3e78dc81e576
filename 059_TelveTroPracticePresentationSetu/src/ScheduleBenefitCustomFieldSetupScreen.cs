/*
 * Custom-field setup screen for scheduled benefits. Both base-class accessors return one
 * CustomFieldSetupControl. Each time the screen is shown, it sets the category and the
 * ScheduleItem owner table before the base show logic runs.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.Setup
{
   [Screen(typeof(SetupLinkInfo), false)]
   public partial class ScheduleBenefitCustomFieldSetupScreen : PracticeSetupScreen
   {
       public ScheduleBenefitCustomFieldSetupScreen()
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

       /// <summary>
       /// The category and owner table are set on every show, before base.OnShowScreen, so the base
       /// logic always works with this screen's category.
       /// </summary>
       protected override void OnShowScreen()
       {
           _setupControl.Category = "<ScheduledBenefit>";
           _setupControl.OwnerTableInfo = TableInfo.ScheduleItem;
           
           base.OnShowScreen();
       }
    }
}
