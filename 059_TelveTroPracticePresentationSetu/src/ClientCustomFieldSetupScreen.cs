/*
 * Hosts a CustomFieldSetupControl, docked to fill and with its done button hidden, as a practice
 * setup screen, and returns that one instance from both setup-control accessors. Each time the
 * screen is shown, the control is pointed at the client table before the base class handles the
 * show.
 */
namespace TelveTro.Practice.Presentation.Setup
{
	using Common.Controls.IUI;
	using Common.Settings;
	using PracticeSchema;
	using System.Windows.Forms;
	using System.Drawing;


	[Screen(typeof(SetupLinkInfo), false, true, true )]
	public class ClientCustomFieldSetupScreen : PracticeSetupScreen
	{

		#region Constructors

		public ClientCustomFieldSetupScreen()
		{
         InitializeComponent();
		}

		#endregion

		#region Member Declarations

		private CustomFieldSetupControl _setupControl;
      private System.ComponentModel.IContainer components;

      #endregion

		#region Windows Forms Designer Code

      #region Overrides

      protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( this.components != null )
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

      #region InitializeComponent
      private void InitializeComponent()
		{
			this._setupControl = new CustomFieldSetupControl();
			this.SuspendLayout();

			this._setupControl.AutoScroll = true;
			this._setupControl.AutoScrollMinSize = new System.Drawing.Size( 349, 288 );
			this._setupControl.BackColor = System.Drawing.Color.FromArgb( 195, 218, 249 );
			this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._setupControl.DoneButtonVisible = false;
			this._setupControl.Location = new System.Drawing.Point( 5, 5 );
			this._setupControl.Name = "_setupControl";
			this._setupControl.Size = new System.Drawing.Size( 648, 371 );
			this._setupControl.TabIndex = 0;

			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( _setupControl );
			this.Name = "ClientCustomFieldSetupScreen";
			this.Size = new System.Drawing.Size( 658, 376 );
			this.ResumeLayout( false );
		}
		#endregion

      #endregion
      public override DoubleSetupControl ScreensDoubleSetupControl()
      {
         return this._setupControl;
      }

      #region Start of properties and functions

      protected override ISetupScreenControl SetupScreenControl
      {
         get
         {
            return _setupControl;
         }
      }

      #endregion

      protected override void OnShowScreen()
      {
         // This is set before the base call so that the base show logic already sees the control
         // bound to TableInfo.Client.
         this._setupControl.OwnerTableInfo = TableInfo.Client;
         base.OnShowScreen();
      }
   }
}
