/*
 * Builds the home variant of the tabbed dashboard screen. It differs from the firm screen only in
 * its title, header text, layout column, default layout resource and layout type, and in showing
 * the product name in the name area. It adds no per-tab controls or filters, so tab creation,
 * serialization and the active dashboard are left entirely to the base class.
 */
using System;
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.View
{
    [Screen(@"Home Dashboard Screen", typeof (object), @"tbd", true, true, true)]
    [CLSCompliant(false)]
    public class HomeDashboardScreen : PracticeTabbedDashboardScreenBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            ((System.ComponentModel.ISupportInitialize)(this._tabControl)).BeginInit();
            this._firmNamePanel.SuspendLayout();
            this._topStuffPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.TabPageMargins.ForceSerialization = true;
            // 
            // HomeDashboardScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "HomeDashboardScreen";
            ((System.ComponentModel.ISupportInitialize)(this._tabControl)).EndInit();
            this._firmNamePanel.ResumeLayout(false);
            this._firmNamePanel.PerformLayout();
            this._topStuffPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public HomeDashboardScreen()
        {
            // The context is set before InitializeComponent, in the same order the firm screen
            // uses.
            DashboardContext = @"Home";
            InitializeComponent();
        }

        public override void PerformTranslation()
        {
            Text = ControlStrings.HomeDashboardScreen_HomeDashboard;
            // The header shows the same translated title as the window before the base translation
            // runs.
            DashboardHeaderControlText = Text;
            base.PerformTranslation();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // In this Screen, the header displays the product name instead of the Firm name like the other screens do.
            NameText = BrandManager.GetProductName(Formatter.CurrentUICulture);
        }

        /// <summary>
        /// The user preference column that the home layout is saved to and read from.
        /// </summary>
        protected override string SerializationColumnName => UserPreferenceEntity.HomeDashboardLayout;

        /// <summary>
        /// The embedded resource name for the default layout, which must match the resource's full
        /// namespace-qualified name.
        /// </summary>
        protected override string DefaultLayoutFile => @"TelveTro.Practice.Presentation.View.DefaultHomeDashboardLayout.xml";

        protected override DashboardLayoutType DashboardLayoutType => DashboardLayoutType.Home;
    }
}
