using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Custom fields of note interactions (Setup > Note custom fields), like the phone call and
    /// phone message custom field screens.
    /// </summary>
    [ScreenAttribute(typeof(SetupLinkInfo), false, true, true)]
    public class NoteCustomFieldSetupScreen : PracticeSetupScreen
    {
        private CustomFieldSetupControl _setupControl;

        public NoteCustomFieldSetupScreen()
        {
            _setupControl = new CustomFieldSetupControl();
            SuspendLayout();
            _setupControl.AutoScroll = true;
            _setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _setupControl.DoneButtonVisible = false;
            _setupControl.Name = "_setupControl";
            Controls.Add(_setupControl);
            Name = "NoteCustomFieldSetupScreen";
            Size = new System.Drawing.Size(658, 376);
            ResumeLayout(false);
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _setupControl; }
        }

        protected override void OnShowScreen()
        {
            // Category and owner table are set before the base refreshes the control.
            _setupControl.Category = "<InteractionNote>";
            _setupControl.OwnerTableInfo = TableInfo.Interaction;
            base.OnShowScreen();
        }
    }
}
