using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen(typeof (SetupLinkInfo), false, true, true)]
	public class TimeExpenseCustomFieldSetupScreen : PracticeSetupScreen
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		/// <summary>
		/// Created in InitializeComponent, so it stays null until the constructor has run that
		/// method.
		/// </summary>
		CustomFieldSetupControl _setupControl;

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			_setupControl = new CustomFieldSetupControl();
			this.SuspendLayout();
			// 
			// _setupControl
			// 
			_setupControl.AutoScroll = true;
			_setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
			_setupControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(218)), ((System.Byte)(249)));
			_setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_setupControl.DoneButtonVisible = false;
			_setupControl.Location = new System.Drawing.Point(5, 5);
			_setupControl.Name = "_setupControl";
			_setupControl.Size = new System.Drawing.Size(648, 371);
			_setupControl.TabIndex = 0;
			// 
			// SheetEntryCustomFieldSetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_setupControl);
			this.Name = "SheetEntryCustomFieldSetupScreen";
			this.Size = new System.Drawing.Size(658, 376);
			this.ResumeLayout(false);

		}
		#endregion

		public TimeExpenseCustomFieldSetupScreen() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override ISetupScreenControl SetupScreenControl
		{
			get
			{
				return _setupControl;
			}
		}

		/// <summary>
		/// Reassigned on every show, ahead of the base call.
		/// </summary>
		protected override void OnShowScreen()
		{
			_setupControl.OwnerTableInfo = TableInfo.SheetEntry;
			base.OnShowScreen();
		}

		/// <summary>
		/// Returns the same instance as SetupScreenControl, so both framework views act on one
		/// control.
		/// </summary>
		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return _setupControl;
		}
	}

	[Screen(typeof (SetupLinkInfo), false, true, true)]
	public class ToDoCustomFieldSetupScreen : PracticeSetupScreen
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		/// <summary>
		/// Created in InitializeComponent, like the field in the time and expense screen.
		/// </summary>
		private CustomFieldSetupControl _setupControl;

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			_setupControl = new CustomFieldSetupControl();
			this.SuspendLayout();
			// 
			// _setupControl
			// 
			_setupControl.AutoScroll = true;
			_setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
			_setupControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(218)), ((System.Byte)(249)));
			_setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_setupControl.DoneButtonVisible = false;
			_setupControl.Location = new System.Drawing.Point(5, 5);
			_setupControl.Name = "_setupControl";
			_setupControl.Size = new System.Drawing.Size(648, 371);
			_setupControl.TabIndex = 0;
			// 
			// OfficeCustomFieldSetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_setupControl);
			this.Name = "OfficeCustomFieldSetupScreen";
			this.Size = new System.Drawing.Size(658, 376);
			this.ResumeLayout(false);

		}
		#endregion

		public ToDoCustomFieldSetupScreen() : base()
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
			// Category and owner table are both set before the base show, so the control sees them
			// together.
			_setupControl.Category = "<ToDo>";
			_setupControl.OwnerTableInfo = TableInfo.ScheduleItem;
			base.OnShowScreen();
		}
	}
}
