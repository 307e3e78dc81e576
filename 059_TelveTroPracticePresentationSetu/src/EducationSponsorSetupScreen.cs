/*
 * A setup screen for education sponsors, built on a grouping setup control that fills the screen.
 * The constructor binds the control to the shared EducationSponsorEntity instance, and
 * OnShowScreen binds it again only if the entity has been cleared. PerformTranslation sets the
 * list's dock title from a resource string combined with the glossary's singular term for the
 * sponsor name.
 */
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// <para>Title: Easy Street Practice™ Education Sponsor Setup Screen</para>
    /// <para>Description: Setup screen for Education Sponsors</para>
    /// <para>Created: March 13, 2020</para>
    /// </summary>
    [Screen("Education Sponsor Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class EducationSponsorSetupScreen : PracticeSetupScreen
    {
        private System.ComponentModel.IContainer components;
        private GroupingSetupControl _groupingSetupControl;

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
            this._groupingSetupControl = new TelveTro.Practice.Presentation.Setup.GroupingSetupControl();
            this.SuspendLayout();
            // 
            // _groupingSetupControl
            // 
            this._groupingSetupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._groupingSetupControl.BusinessEntity = null;
            this._groupingSetupControl.ControlsScreenBase = null;
            this._groupingSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupingSetupControl.DoneButtonVisible = false;
            this._groupingSetupControl.ListDockText = "";
            this._groupingSetupControl.ListFilterCondition = null;
            this._groupingSetupControl.ListName = "";
            this._groupingSetupControl.Location = new System.Drawing.Point(0, 0);
            this._groupingSetupControl.Name = "_groupingSetupControl";
            this._groupingSetupControl.ShowListName = true;
            this._groupingSetupControl.Size = new System.Drawing.Size(786, 458);
            this._groupingSetupControl.TabIndex = 0;
            // 
            // EducationSponsorSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "EducationSponsorSetupScreen";
            this.ResumeLayout(false);

        }
        #endregion

        public EducationSponsorSetupScreen()
        {
            InitializeComponent();

            // This must follow InitializeComponent, because the designer code sets BusinessEntity
            // to null; in the reverse order the control would be left unbound.
            _groupingSetupControl.BusinessEntity = EducationSponsorEntity.Instance;
        }

        /// <summary>
        /// Returns the same control as SetupScreenControl.
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

        #region Overrides
        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _groupingSetupControl; }
        }

        protected override void OnShowScreen()
        {
            // If BusinessEntity was cleared after construction, the sponsor entity is restored
            // here, so the base show logic receives a bound control.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = EducationSponsorEntity.Instance;
            }

            base.OnShowScreen();
        }

        public override void PerformTranslation()
        {
            // The title is the formatted resource string with the glossary's singular sponsor-name
            // term filled in, so a customized term shows up in the title. It is set before
            // base.PerformTranslation runs.
            _groupingSetupControl.ListDockText = StringFormatter.Format(SetupStrings.EducationSponsorSetupScreen_Title,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Edsponsorname).Singular);

            base.PerformTranslation();
        }

        #endregion
    }
}
