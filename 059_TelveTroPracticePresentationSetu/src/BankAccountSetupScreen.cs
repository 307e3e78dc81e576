// Missing project class, written from its callers (025 MainApp.ToolClickActions "SetupBankAccounts", DropDownListManager's
// on-the-fly screen): the setup screen that hosts BankAccountSetupControl.
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Bank Account Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class BankAccountSetupScreen : PracticeSetupScreen
    {
        private readonly BankAccountSetupControl _setupControl = new BankAccountSetupControl { Dock = System.Windows.Forms.DockStyle.Fill, Name = "_setupControl" };

        public BankAccountSetupScreen()
        {
            Controls.Add(_setupControl);
            Name = "BankAccountSetupScreen";
        }

        public override DoubleSetupControl ScreensDoubleSetupControl() => _setupControl;

        protected override ISetupScreenControl SetupScreenControl => _setupControl;
    }
}
