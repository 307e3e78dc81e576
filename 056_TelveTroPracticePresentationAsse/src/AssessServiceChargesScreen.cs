/*
 * Shows one service-charge control under a translated header label and keeps it in step with the
 * screen's link info. The screen passes its link info to the control through SetLinkInfo when it
 * is shown and again when it becomes visible. It passes the link info through GetLinkInfo when the
 * screen is about to change, so the same object carries the control's values between visits.
 * Refreshing the screen also refreshes the control after the base refresh.
 */
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.AssessServiceCharges
{
    /// <summary>
    /// The Assess Service Charges Screen.
    /// </summary>
    [Screen( typeof( AssessServiceChargesLinkInfo ), false, true, true )]
    public class AssessServiceChargesScreen : ApplicationScreenBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AssessServiceChargesScreen"/> class.
        /// </summary>
        public AssessServiceChargesScreen()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Gets the link info.
        /// </summary>
        /// <param name="assessServiceChargesLinkInfo">The assess service charges link info.</param>
        public void GetLinkInfo( AssessServiceChargesLinkInfo assessServiceChargesLinkInfo )
        {
            // Delegates to the control; OnScreenChanging calls this with the screen's own link
            // info before the screen is left.
            _assessServiceChargesControl.GetLinkInfo( assessServiceChargesLinkInfo );
        }

        /// <summary>
        /// Sets the link info.
        /// </summary>
        /// <param name="assessServiceChargesLinkInfo">The assess service charges link info.</param>
        public void SetLinkInfo( AssessServiceChargesLinkInfo assessServiceChargesLinkInfo )
        {
            // Delegates to the control; OnShowScreen and OnScreenVisible call this with the
            // screen's link info.
            _assessServiceChargesControl.SetLinkInfo( assessServiceChargesLinkInfo );
        }

        /// <summary>
        /// Performs the translation.
        /// </summary>
        public override void PerformTranslation()
        {
            // The title resource is formatted with the plural glossary term for service charge, so
            // a renamed term shows up in the title.
            Text = StringFormatter.Format(
                AssessServiceChargesStrings.AssessServiceChargesScreen_AssessServiceChargesTitle,
                GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ServiceCharge, null, null ).Plural
            );

            // The header copies Text, so it must run after Text is assigned above.
            _outlookNavPaneHeaderLabel.Text = Text;

            // The base translation runs last, after the title and header are set.
            base.PerformTranslation();
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Raises the <see cref="ApplicationScreenBase.ShowScreen"/> event.
        /// </summary>
        protected override void OnShowScreen()
        {
            // Check to see if the Firm has this setting turned on, allow access despite setting
            if ( !( FirmSettings.Instance.AssessServiceCharge is bool && (bool)FirmSettings.Instance.AssessServiceCharge ) )
            {
                // Only a boxed bool that is true counts as enabled, so null, a non-bool value or
                // false all lead here; the message names the singular client term and the plural
                // service-charge term.
                var message = StringFormatter.Format(
                    AssessServiceChargesStrings.AssessServiceChargesScreen_ServiceChargesNotEnabledMessage,
                    GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Client, null, null ).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ServiceCharge, null, null ).Plural
                );

                // The message box only informs the user: nothing returns early, so the link info
                // is still applied and the screen still opens.
                MessageBox.Show(
                    this, message, BrandManager.GetProductName( Formatter.CurrentUICulture ),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1
                );
            }

            // A LinkInfo that is null or of another type is skipped, and the control keeps
            // whatever state it already has.
            var linkInfo = LinkInfo as AssessServiceChargesLinkInfo;
            if ( linkInfo != null )
            {
                SetLinkInfo( linkInfo );
            }

            base.OnShowScreen();
        }

        /// <summary>
        /// Called when [screen changing].
        /// </summary>
        /// <param name="e"></param>
        protected override void OnScreenChanging( ScreenChangingEventArgs e )
        {
            // Runs before the base handler, so the shared link info holds the control's values
            // before the screen changes.
            var linkInfo = LinkInfo as AssessServiceChargesLinkInfo;
            if ( linkInfo != null )
            {
                GetLinkInfo( linkInfo );
            }
            
            base.OnScreenChanging( e );
        }

        /// <summary>
        /// Called when [screen visible].
        /// </summary>
        protected override void OnScreenVisible()
        {
            // The link info is applied again here as well as in OnShowScreen, so a screen that
            // becomes visible again gets the stored values.
            var linkInfo = LinkInfo as AssessServiceChargesLinkInfo;
            if ( linkInfo != null )
            {
                SetLinkInfo( linkInfo );
            }

            base.OnScreenVisible();
            // Refreshes the control after the link info is applied and after the base handler, so
            // the refresh uses the applied values.
            _assessServiceChargesControl.RefreshData();
        }

        /// <summary>
        /// Refreshes the data.
        /// </summary>
        public override void RefreshData()
        {
            base.RefreshData();
            // The base refresh runs first, then the control's own refresh.
            _assessServiceChargesControl.RefreshData();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // The container is disposed only on an explicit dispose and only when it exists; the
            // base dispose runs in every case.
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion Protected Methods

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            _outlookNavPaneHeaderLabel = new OutlookNavPaneHeaderLabel();
            _assessServiceChargesControl = new AssessServiceChargesControl();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _outlookNavPaneHeaderLabel
            // 
            _outlookNavPaneHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan( _outlookNavPaneHeaderLabel, 3 );
            _outlookNavPaneHeaderLabel.Font = new Font( "Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, 0 );
            _outlookNavPaneHeaderLabel.ForeColor = Color.FromArgb( 255, 255, 255 );
            _outlookNavPaneHeaderLabel.Location = new Point( 0, 0 );
            _outlookNavPaneHeaderLabel.Margin = new Padding( 0 );
            _outlookNavPaneHeaderLabel.Name = "_outlookNavPaneHeaderLabel";
            _outlookNavPaneHeaderLabel.Size = new Size( 775, 26 );
            _outlookNavPaneHeaderLabel.TabIndex = 2;
            _outlookNavPaneHeaderLabel.TabStop = false;
            // 
            // _assessServiceChargesControl
            // 
            _assessServiceChargesControl.Dock = DockStyle.Fill;
            _assessServiceChargesControl.Location = new Point( 4, 28 );
            _assessServiceChargesControl.Margin = new Padding( 0 );
            _assessServiceChargesControl.Name = "_assessServiceChargesControl";
            _assessServiceChargesControl.Size = new Size( 767, 386 );
            _assessServiceChargesControl.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 4F ) );
            tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Percent, 100F ) );
            tableLayoutPanel1.ColumnStyles.Add( new ColumnStyle( SizeType.Absolute, 4F ) );
            tableLayoutPanel1.Controls.Add( _outlookNavPaneHeaderLabel, 0, 0 );
            tableLayoutPanel1.Controls.Add( _assessServiceChargesControl, 1, 1 );
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point( 0, 0 );
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Absolute, 28F ) );
            tableLayoutPanel1.RowStyles.Add( new RowStyle( SizeType.Percent, 100F ) );
            tableLayoutPanel1.Size = new Size( 775, 414 );
            tableLayoutPanel1.TabIndex = 1;
            // 
            // AssessServiceChargesScreen
            // 
            AutoScaleDimensions = new SizeF( 6F, 13F );
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add( tableLayoutPanel1 );
            Name = "AssessServiceChargesScreen";
            Size = new Size( 775, 414 );
            tableLayoutPanel1.ResumeLayout( false );
            ResumeLayout( false );
        }

        #endregion Component Designer generated code

        #region Private Members

        /// <summary>
        /// The header label.
        /// </summary>
        private OutlookNavPaneHeaderLabel _outlookNavPaneHeaderLabel;

        /// <summary>
        /// The assess service charges control.
        /// </summary>
        private AssessServiceChargesControl _assessServiceChargesControl;

        /// <summary>
        /// The layout panel.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion Private Members
    }
}
