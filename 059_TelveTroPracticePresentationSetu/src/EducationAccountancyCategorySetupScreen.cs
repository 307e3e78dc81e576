/*
 * Shows education accountancy categories in a grouping setup control. The screen hands that
 * control to its base class both as its double setup control and as its setup screen control.
 * Setting EducationAccountancyKey limits the list to categories with that key.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;

#endregion

namespace TelveTro.Practice.Presentation.Setup {
	[Screen("Education Accountancy Category Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
	public partial class EducationAccountancyCategorySetupScreen : PracticeSetupScreen {
		private GroupingSetupControl _setupControl;
		private int _educationAccountancyKey;

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this._setupControl = new GroupingSetupControl();
			this.SuspendLayout();
			// 
			// _setupControl
			// 
			this._setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
			this._setupControl.BusinessEntity = null;
			this._setupControl.ControlsScreenBase = null;
			this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._setupControl.DoneButtonVisible = false;
			this._setupControl.ListDockText = "";
			this._setupControl.ListFilterCondition = null;
			this._setupControl.ListName = "";
			this._setupControl.Location = new System.Drawing.Point(0, 0);
			this._setupControl.Name = "_setupControl";
			this._setupControl.ShowListName = true;
			this._setupControl.Size = new System.Drawing.Size(786, 458);
			this._setupControl.TabIndex = 0;
			// 
			// EducationAccountancyCategorySetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._setupControl);
			this.Name = "EducationAccountancyCategorySetupScreen";
			this.ResumeLayout(false);

		}


		public EducationAccountancyCategorySetupScreen() {
			InitializeComponent();

			_setupControl.BusinessEntity = EducationAccountancyCategoryEntity.Instance;
		}

		public int EducationAccountancyKey {
			get {
				return _educationAccountancyKey;
			}
			set {
				_educationAccountancyKey = value;
				// Each set replaces the list filter with an equals test on the category's
				// EducationAccountancyKey column. The stored value is what the getter returns; it
				// is 0 until a value is set.
				_setupControl.ListFilterCondition = new Infragistics.Win.UltraWinGrid.FilterCondition(new Infragistics.Win.UltraWinGrid.UltraGridColumn(EducationAccountancyCategoryEntity.EducationAccountancyKey), Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Equals, _educationAccountancyKey);
			}
		}

		public override DoubleSetupControl ScreensDoubleSetupControl() {
			return _setupControl;
		}
		protected override ISetupScreenControl SetupScreenControl {
			get {
				return _setupControl;
			}
		}
	}
}
