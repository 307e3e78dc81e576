/*
 * Configures the shared custom-field setup control for projects. Unlike the phone screens, it sets
 * only the owner table, not a category, before the base show logic runs.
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
    public partial class ProjectCustomFieldSetupScreen : PracticeSetupScreen
    {
        public ProjectCustomFieldSetupScreen()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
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
        /// OwnerTableInfo must be assigned before base.OnShowScreen, which may refresh the
        /// control's data and passes it the link info.
        /// </summary>
        protected override void OnShowScreen()
        {
            _setupControl.OwnerTableInfo = TableInfo.Project;
            base.OnShowScreen();
        }

        /// <summary>
        /// Makes the base treat this control as a plain double setup control for docking and
        /// initialization.
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }
    }
}
