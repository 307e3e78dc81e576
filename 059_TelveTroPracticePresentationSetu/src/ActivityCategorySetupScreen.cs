/*
 * Hosts one GroupingSetupControl that fills the screen and gives it to the base setup screen
 * through both overrides, so the base works with this single control. Invoice descriptions are
 * switched on when the screen is built, and the activity category entity is attached on first
 * show.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Office;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Presentation;

using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
	[ScreenAttribute( "Activity Category Setup Screen", typeof( SetupLinkInfo ), "tbd", false, true, true )]
	public class ActivityCategorySetupScreen : PracticeSetupScreen
	{
		/// <summary>
		/// Created in InitializeComponent; both ScreensDoubleSetupControl and SetupScreenControl
		/// return this same instance.
		/// </summary>
		private GroupingSetupControl _groupingSetupControl;
		
		private System.ComponentModel.IContainer components;

		public ActivityCategorySetupScreen()
		{
			InitializeComponent();
			// Must come after InitializeComponent, which creates the control; before that the
			// field is null.
			_groupingSetupControl.DisplayInvoiceDescription = true;
		}

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

		protected override ISetupScreenControl SetupScreenControl
		{
			get
			{
				return _groupingSetupControl;
			}
		}

        /// <summary>
        /// Oveeriden to load the business entity.
        /// </summary>
        protected override void OnShowScreen()
        {
            // Assigned only while still null, so an entity set earlier or on a previous show is
            // kept.
            if ( _groupingSetupControl.BusinessEntity == null )
            {
                _groupingSetupControl.BusinessEntity = ActivityCategoryEntity.Instance;
            }
            // Called last so the base show logic already sees the entity.
            base.OnShowScreen();
        }


		protected override void Dispose( bool disposing )
		{
			// Container components are released only on an explicit dispose, while the base is
			// called in either case.
			if( disposing )
			{
                if( components != null )
                    components.Dispose();
			}
			base.Dispose( disposing );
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
            this._groupingSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupingSetupControl.Location = new System.Drawing.Point(0, 0);
            this._groupingSetupControl.Name = "_groupingSetupControl";
            this._groupingSetupControl.Size = new System.Drawing.Size(768, 424);
            this._groupingSetupControl.TabIndex = 0;
            // 
            // ActivityCategorySetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "ActivityCategorySetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
