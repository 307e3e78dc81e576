/*
 * Hosts a ClientEntitySetupControl, docked to fill, as a practice setup screen and returns that
 * one instance from both setup-control accessors. The control's BusinessEntity defaults to
 * EntityEntity.Instance when the screen loads or is shown, whichever happens first. The base
 * handlers run only after that default is in place.
 */
namespace TelveTro.Practice.Presentation.Setup
{
	using System;
   using System.Drawing;
   using System.Windows.Forms;
   using Common.Controls.IUI;
	using Common.Settings;
	using PracticeSchema;

	/// <summary>
	/// Summary description for ClientEntitySetupScreen.
	/// </summary>
	[Screen( "Client Entity Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true )]
	public class ClientEntitySetupScreen : PracticeSetupScreen
	{

		#region Constructors

		public ClientEntitySetupScreen()
		{
         // The control is created here rather than in InitializeComponent, which only configures
         // it. This line must therefore come first, or InitializeComponent would dereference a
         // null field.
         _groupingSetupControl = new ClientEntitySetupControl();
			InitializeComponent();
		}

		#endregion

		#region Member Declarations

		ClientEntitySetupControl _groupingSetupControl;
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
			this.SuspendLayout();
			this._groupingSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupingSetupControl.Location = new System.Drawing.Point( 0, 0 );
			this._groupingSetupControl.Name = "_groupingSetupControl";
			this._groupingSetupControl.Size = new System.Drawing.Size( 768, 424 );
			this._groupingSetupControl.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( _groupingSetupControl );
			this.Name = "ClientEntitySetupScreen";
			this.Size = new System.Drawing.Size( 786, 458 );
			this.ResumeLayout( false );
		}
		#endregion

      #endregion

      #region Start of properties and functions

      protected override ISetupScreenControl SetupScreenControl
      {
         get
         {
            return _groupingSetupControl;
         }
      }

      public override DoubleSetupControl ScreensDoubleSetupControl()
      {
         return this._groupingSetupControl;
      }

      #endregion

      protected override void OnShowScreen()
      {
         // Only a missing entity is filled in, so a BusinessEntity set earlier is kept; OnLoad
         // repeats the same check.
         if( this._groupingSetupControl.BusinessEntity == null )
         {
            this._groupingSetupControl.BusinessEntity = EntityEntity.Instance;
         }
         base.OnShowScreen();
      }

      protected override void OnLoad(EventArgs e)
      {
         if (this._groupingSetupControl.BusinessEntity == null)
         {
            this._groupingSetupControl.BusinessEntity = EntityEntity.Instance;
         }
         base.OnLoad(e);
      }

   }
}
