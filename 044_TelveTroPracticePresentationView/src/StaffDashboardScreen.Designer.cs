#region Usings

using System;
using System.Windows.Forms;

using TelveTro.Common.Controls.IUI;

#endregion

namespace TelveTro.Practice.Presentation.View
{
	[Screen("Staff Dashboard Screen", typeof (object), "tbd", true, true, true)]
	[CLSCompliant(false)]
	public class StaffDashboardScreen : PracticeTabbedDashboardScreenBase
	{
		#region Overrides

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Methods

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize) (this._tabControl)).BeginInit();
			this._firmNamePanel.SuspendLayout();
			this._topStuffPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			this._tabControl.TabPageMargins.ForceSerialization = true;
			// 
			// StaffDashboardScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "StaffDashboardScreen";
			((System.ComponentModel.ISupportInitialize) (this._tabControl)).EndInit();
			this._firmNamePanel.ResumeLayout(false);
			this._firmNamePanel.PerformLayout();
			this._topStuffPanel.ResumeLayout(false);
			this.ResumeLayout(false);
        }

		#endregion

		#region Fields

		private System.ComponentModel.Container components;

		private readonly Core.Facade.DashboardBaseFacade _facade = new Core.Facade.DashboardBaseFacade();

		#endregion

		#region Constructors

		public StaffDashboardScreen()
		{
			DashboardContext = "Staff";
			this.InitializeComponent();
		}

		#endregion

		#region Overrides

		/// <summary>
		///   Sets the screen title and dashboard header text from the glossary term for staff
		/// </summary>
		public override void PerformTranslation()
		{
			Text = Common.StringFormatter.Format(Practice.Controls.ControlStrings.StaffDashboardScreen_Title,
				Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm
					(Common.Glossary.CustomTerm.Staff).Singular);

			DashboardHeaderControlText = Text;

			base.PerformTranslation();
		}

		/// <summary>
		///   Refreshes the dashboard and shows the current user's name
		/// </summary>
		public override void RefreshData()
		{
			base.RefreshData();

			NameText = _facade.GetCurrentUserName();
		}

		#endregion

		#region Properties

		protected override string SerializationColumnName
		{
			get { return PracticeSchema.UserPreferenceEntity.StaffDashboardLayout; }
		}

		protected override string DefaultLayoutFile
		{
			get { return "TelveTro.Practice.Presentation.View.DefaultStaffDashboardLayout.xml"; }
		}

		protected override PracticeSchema.Enumerations.DashboardLayoutType DashboardLayoutType
		{
			get { return PracticeSchema.Enumerations.DashboardLayoutType.Staff; }
		}

		protected override string LogCategory
		{
			get { return "Staff Dashboard: "; }
		}

		#endregion
	}
}
