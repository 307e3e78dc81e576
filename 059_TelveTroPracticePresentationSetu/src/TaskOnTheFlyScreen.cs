/*
 * Hosts a task on-the-fly control, handing it the optional project key given at construction and
 * exposing it as the setup screen control; no double setup control is supplied. The control's text
 * is copied to this screen's title whenever it changes.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using System;
    using Common.Controls.IUI;

    [Screen("Task On The Fly Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public partial class TaskOnTheFlyScreen : PracticeSetupScreen
    {
        #region Construction

        /// <summary>
        /// With a null project key the control throws on AddItem, while LoadItem still finds the
        /// project from the task itself.
        /// </summary>
        public TaskOnTheFlyScreen() : this(null) 
        {
        }
        public TaskOnTheFlyScreen(int? projectKey)
        {
            InitializeComponent();

            // Subscribed in the constructor so every later title change of the control reaches
            // this screen.
            _taskOnTheFlyControl.TextChanged += new EventHandler(TaskOnTheFlyControlTextChanged);
            _taskOnTheFlyControl.ProjectKey = projectKey;
        }

        #endregion Construction

        #region SetupScreen functionality

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return null;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get
            {
                return _taskOnTheFlyControl;
            }
        }

        #endregion SetupScreen functionality

        #region Events

        /// <summary>
        /// Handle the TaskOnTheFlyControl's TextChanged event by raising a TextChanged event on this Control.
        /// </summary>
        private void TaskOnTheFlyControlTextChanged(object sender, EventArgs e)
        {
            this.Text = _taskOnTheFlyControl.Text;
        }

        #endregion Events
    }
}
