/*
 * Places one CalendarCategoryControl, docked to fill, on a practice setup screen. That same
 * instance is returned by both setup-control accessors, so the base screen works with a single
 * control. The screen's caption is copied from the control once the control has been built.
 */
namespace TelveTro.Practice.Presentation.Setup
{
	using System.Drawing;
	using System.Windows.Forms;
	using Common.Controls.IUI;
	using Common.Settings;
	using PracticeSchema;

	[Screen( "Tax Authority Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true )]
	public class CalendarCategorySetupScreen : PracticeSetupScreen
	{

		#region Constructors

		public CalendarCategorySetupScreen()
		{
			// InitializeComponent creates the control, so it must run before Text is read below;
			// otherwise the field would still be null.
			InitializeComponent();

			Text = this._calendarCategorySetupControl.Text;
		}

		#endregion

		#region Member Declarations

		CalendarCategoryControl _calendarCategorySetupControl;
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
			this._calendarCategorySetupControl = new CalendarCategoryControl();
			this.SuspendLayout();
			this._calendarCategorySetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._calendarCategorySetupControl.Location = new System.Drawing.Point( 0, 0 );
			this._calendarCategorySetupControl.Name = "_calendarCategorySetupControl";
			this._calendarCategorySetupControl.Size = new System.Drawing.Size( 768, 424 );
			this._calendarCategorySetupControl.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add( _calendarCategorySetupControl );
			this.Name = "CalendarCategorySetupScreen";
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
            return _calendarCategorySetupControl;
         }
      }

      public override DoubleSetupControl ScreensDoubleSetupControl()
      {
         return this._calendarCategorySetupControl;
      }

      #endregion
   }
}
