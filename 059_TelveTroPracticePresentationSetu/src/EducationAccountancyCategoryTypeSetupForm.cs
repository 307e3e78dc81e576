/*
 * Shows a setup control inside a form and passes it a data set, a key and a business entity. The
 * constructor wires the control's events and permissions but keeps the data set and key until
 * OnLoad hands them over. The form's dirty flag follows the control's. Closing the form, whether
 * the user or the control asks for it, first runs a save, and a failed save keeps the form open.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup {
	/// <summary>
	/// Used for the Education Accountancy Category Type Setup form
	/// </summary>
	[RememberSizeAndLocation]
	public class EducationAccountancyCategoryTypeSetupForm:JalsaLiaForm
	{
		#region Private Variables
		private readonly DataSet _dataSource;
		private readonly int _educationAccountancyKey;
		private System.ComponentModel.Container components = null;
		private EducationAccountancyCategoryTypeSetupControl _setupControl;
		#endregion Private Variables

		#region Constructor
		public EducationAccountancyCategoryTypeSetupForm(DataSet dataSource, int educationAccountancyKey, EntityBase businessEntity, bool readOnly)
		{
			InitializeComponent();
			//	Set up the form & control
			_setupControl.Close += new EventHandler(_setupControl_Close);
			_setupControl.IsDirtyChanged += new EventHandler(_setupControl_IsDirtyChanged);
			_dataSource = dataSource;
			_educationAccountancyKey = educationAccountancyKey;
			_setupControl.BusinessEntity = businessEntity;
			// One readOnly flag drives add, edit and delete alike, so a read-only form blocks all
			// three.
			_setupControl.AllowAdd = !readOnly;
			_setupControl.AllowEdit = !readOnly;
			_setupControl.AllowDelete = !readOnly;			
			//	Dock the list pane on the same side as the main form's list pane
			var dockStyle = DockStyle.Left;
			// Falls back to left docking when no main form exists.
			if (MainForm.CurrentMainForm != null) dockStyle = MainForm.CurrentMainForm.CurrentListPaneDockStyle();
			_setupControl.DockListPaneAtNewPosition(dockStyle,true);
		}
		#endregion Constructor

		#region Event Overrides
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			_setupControl.DoneButtonVisible = true;
			_setupControl.DataSource = _dataSource;		//	Must be set before we set the EducationAccountancyKey
			_setupControl.EducationAccountancyKey = _educationAccountancyKey;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing (e);

			if (e.Cancel == false)	//	an event handler may have canceled
			{
				// Save(true) returning false cancels the close, so the user stays on the form with
				// the unsaved edits.
				e.Cancel = !_setupControl.Save(true);

				// Sets OK only when no result was set yet, so any result set earlier is kept.
				if (e.Cancel == false && this.DialogResult == DialogResult.None)
					this.DialogResult = DialogResult.OK;
			}
		}

		#endregion Event Overrides

		#region Event Handlers
		private void _setupControl_IsDirtyChanged(object sender, EventArgs e)
		{
			// Copies the control's dirty flag onto the form each time it changes.
			this.IsDirty = _setupControl.IsDirty;
		}

		private void _setupControl_Close(object sender, EventArgs e)
		{
			// Goes through OnClosing, so a close asked for by the control still saves first.
			this.Close();
		}
		#endregion Event Handlers		

		#region Custom Events
		/// <summary>
		/// Sets the window title after the base translation runs, using the plural caption of the
		/// entity's table in the current UI culture.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			//	Set the window text
			Text = DesktopEntityExtensions.GetPluralCaption(Formatter.CurrentUICulture, _setupControl.BusinessEntity.TableName);
		}
		#endregion Custom Events

		#region Dispose
		/// <summary>
		/// Clean up any resources used.
		/// </summary>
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
		#endregion Dispose

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._setupControl = new TelveTro.Practice.Presentation.Setup.EducationAccountancyCategoryTypeSetupControl();
			this.SuspendLayout();
			// 
			// _setupControl
			// 
			this._setupControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)), ((System.Byte)(218)), ((System.Byte)(249)));
			this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._setupControl.DoneButtonVisible = false;
			this._setupControl.Location = new System.Drawing.Point(0, 0);
			this._setupControl.Name = "_setupControl";
			this._setupControl.Size = new System.Drawing.Size(830, 438);
			this._setupControl.TabIndex = 0;
			// 
			// EducationAccountancyCategoryTypeSetupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(830, 438);
			this.Controls.Add(this._setupControl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EducationAccountancyCategoryTypeSetupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.SetChildIndex(this._setupControl, 0);
			this.ResumeLayout(false);

		}
		#endregion Windows Form Designer generated code
	}
}
