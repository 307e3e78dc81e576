/*
 * Shows a setup screen filled by a single grouping setup control, which it hands to the base setup
 * screen both as its double setup control and as its screen control. Before the base show logic
 * runs, the control gets the custom grouping entity if it has none yet. The filter condition
 * property passes straight through to the control.
 */
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Custom Grouping Setup Screen", typeof(SetupLinkInfo),
        "tbd", false, true, true)]
    [NoZenlelixHelp("Handled by form")]
    public class CustomFieldGroupingSetupScreen : PracticeSetupScreen
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._groupingSetupControl = new GroupingSetupControl();
            this.SuspendLayout();
            //
            // _groupingSetupControl
            //
            this._groupingSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupingSetupControl.Location = new System.Drawing.Point(0, 0);
            this._groupingSetupControl.Name = "_groupingSetupControl";
            this._groupingSetupControl.Size = new System.Drawing.Size(830, 424);
            this._groupingSetupControl.TabIndex = 0;
            //
            // CustomFieldGroupingSetupScreen
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "CustomFieldGroupingSetupScreen";
            this.Size = new System.Drawing.Size(830, 458);
            this.ResumeLayout(false);
        }

        #endregion

        private GroupingSetupControl _groupingSetupControl;

        public CustomFieldGroupingSetupScreen() : base()
        {
            // This must run first, because every member below reads _groupingSetupControl, which
            // is created here.
            InitializeComponent();
        }

        public Infragistics.Win.UltraWinGrid.FilterCondition ListFilterCondition
        {
            get { return _groupingSetupControl.ListFilterCondition; }
            set
            {
                // Assigning the same object again is skipped, so the control's setter runs only
                // when a different filter object is supplied.
                if (!ReferenceEquals(value, _groupingSetupControl.ListFilterCondition))
                    _groupingSetupControl.ListFilterCondition = value;
            }
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            // The same instance is also returned by SetupScreenControl.
            return _groupingSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _groupingSetupControl; }
        }

        protected override void OnShowScreen()
        {
            // The entity is set only when empty, so one assigned earlier is kept on later shows,
            // and it is set before base.OnShowScreen so that the base logic sees it.
            if (_groupingSetupControl.BusinessEntity == null)
                _groupingSetupControl.BusinessEntity = CustomGroupingEntity.Instance;
            base.OnShowScreen();
        }
    }
}
