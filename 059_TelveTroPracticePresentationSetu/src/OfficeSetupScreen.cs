/*
 * Hosts one office setup control and returns it both as the cached-list control and as the
 * screen's setup control. The base screen's docking, initialization, show, save and dispose logic
 * all route to that one control. The attribute's CloseOnScreenChange makes the base skip its data
 * refresh on show.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
    [ScreenAttribute("<Offices>", typeof(SetupLinkInfo), "tbd", false, true, true, CloseOnScreenChange = true)]
    public partial class OfficeSetupScreen : PracticeSetupScreen
    {
        public OfficeSetupScreen()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }


        /// <summary>
        /// Returns null so the base class falls through to the cached-list control; the base
        /// version would throw instead.
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return null;
        }

        /// <summary>
        /// Returns the child's SetupScreenControl
        /// </summary>
        public override DoubleSetupControlWithCachedList ScreensDoubleSetupControlWithCachedList()
        {
            return _officeSetupControl;
        }


        /// <summary>
        /// Returns the child's SetupScreenControl
        /// </summary>
        protected override ISetupScreenControl SetupScreenControl
        {
            get
            {
                return _officeSetupControl;
            }
        }
    }
}
