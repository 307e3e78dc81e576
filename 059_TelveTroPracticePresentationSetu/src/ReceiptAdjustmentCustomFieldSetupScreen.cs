/*
 * Shows a CustomFieldSetupControl that fills the screen and returns it to the base
 * PracticeSetupScreen as both its setup control and its DoubleSetupControl. Each time the screen
 * is shown, the control's owner table is set to LedgerEntry before the base show logic runs, so
 * the custom fields edited here belong to ledger entries.
 */
using System.Windows.Forms;
using System.ComponentModel;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen("Receipt & Adjustment Custom Field Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
	public class ReceiptAdjustmentCustomFieldSetupScreen : PracticeSetupScreen
	{
		#region Declarations
		private CustomFieldSetupControl _setupControl;
		private System.ComponentModel.IContainer components;
		#endregion
		public ReceiptAdjustmentCustomFieldSetupScreen()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return _setupControl;
		}
		protected override ISetupScreenControl SetupScreenControl
		{
			get
			{
				return _setupControl;
			}
		}

		protected override void OnShowScreen()
		{
			// This is set before base.OnShowScreen so the base show logic runs with the owner
			// table already chosen.
			_setupControl.OwnerTableInfo = TelveTro.PracticeSchema.TableInfo.LedgerEntry;
			base.OnShowScreen();
		}
		 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if disposing; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Initialize component
		private void InitializeComponent()
		{
			_setupControl = new CustomFieldSetupControl();
			this.SuspendLayout();
			// 
			// _setupControl
			// 
			_setupControl.AutoScroll = true;
			_setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
			_setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
			_setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_setupControl.DoneButtonVisible = false;
			_setupControl.Location = new System.Drawing.Point(5, 5);
			_setupControl.Name = "_setupControl";
			_setupControl.Size = new System.Drawing.Size(648, 371);
			_setupControl.TabIndex = 0;
			// 
			// ReceiptAdjustmentCustomFieldSetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._setupControl);
			this.Name = "ReceiptAdjustmentCustomFieldSetupScreen";
			this.Size = new System.Drawing.Size(658, 376);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
