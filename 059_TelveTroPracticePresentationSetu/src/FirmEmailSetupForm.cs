/*
 * Hosts one email setup screen that fills the form, and passes the firm facade and the subject and
 * body member names to it for binding.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Setup {
    [NoZenlelixHelp("Handled by screen.")]
    public partial class FirmEmailSetupForm : JalsaLiaForm {
        public FirmEmailSetupForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Call only after construction, because the constructor creates the screen this method
        /// forwards to.
        /// </summary>
        public void BindData(FirmSetupFacade dataSource, string subjectMember, string bodyMember) {
            _firmEmailSetupScreen.BindData(dataSource, subjectMember, bodyMember);
        }
    }
}
