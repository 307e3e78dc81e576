/*
 * Setup screen for recurring bill descriptions. It hands the base class one GroupingSetupControl
 * through both accessors and assigns RecurringBillEntity.Instance the first time the screen is
 * shown.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Recurring Bill Description Setup Screen", typeof(SetupLinkInfo), "tbd")]
    public partial class RecurringBillDescriptionSetupScreen : PracticeSetupScreen
    {
        public RecurringBillDescriptionSetupScreen()
        {
            InitializeComponent();
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl { get { return _groupingSetupControl; } }

        /// <summary>
        /// The entity is assigned only when none is set, so an entity set earlier is kept. It is
        /// set before base.OnShowScreen so the base show logic sees it.
        /// </summary>
        protected override void OnShowScreen()
        {
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = RecurringBillEntity.Instance;
            }

            base.OnShowScreen();
        }
    }
}
