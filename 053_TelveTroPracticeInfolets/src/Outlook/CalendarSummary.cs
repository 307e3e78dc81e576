/*
 * A dashboard portlet built on the schedule portlet base that shows only the calendar part, with a
 * clickable "create new appointment" label docked above it. Clicking the header opens the Outlook
 * calendar, and clicking the label starts a new appointment. In both paths, Outlook COM wrapper
 * failures are logged as warnings and shown in an error form rather than thrown. The portlet is
 * offered only when Outlook is installed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.Outlook
{
	[Portlet]
	public class CalendarSummary : Infolets.SchedulePortlet, IPortlet
	{
		private System.ComponentModel.IContainer components;
		private Label _createNewLabel;
		private Panel _topPanel;
		private GroupBox _separater1;

		private void InitializeComponent()
		{
			this._createNewLabel = new System.Windows.Forms.Label();
			this._topPanel = new System.Windows.Forms.Panel();
			this._separater1 = new System.Windows.Forms.GroupBox();
			this._topPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _createNewLabel
			// 
			this._createNewLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._createNewLabel.Location = new System.Drawing.Point(0, 0);
			this._createNewLabel.Name = "_createNewLabel";
			this._createNewLabel.Size = new System.Drawing.Size(306, 30);
			this._createNewLabel.TabIndex = 0;
			this._createNewLabel.TabStop = true;
			this._createNewLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this._createNewLabel.Click += new System.EventHandler(this._createNewLabel_Click);
			this._createNewLabel.MouseEnter += Label_MouseEnter;
			this._createNewLabel.MouseLeave += Label_MouseLeave;
			// 
			// _topPanel
			// 
			this._topPanel.Controls.Add(this._separater1);
			this._topPanel.Controls.Add(this._createNewLabel);
			this._topPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._topPanel.Location = new System.Drawing.Point(0, 0);
			this._topPanel.Name = "_topPanel";
			this._topPanel.Size = new System.Drawing.Size(306, 35);
			this._topPanel.TabIndex = 1;
			// 
			// _separater1
			// 
			this._separater1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._separater1.Location = new System.Drawing.Point(0, 38);
			this._separater1.Name = "_separater1";
			this._separater1.Size = new System.Drawing.Size(306, 8);
			this._separater1.TabIndex = 7;
			this._separater1.TabStop = false;
			// 
			// CalendarSummary
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._topPanel);
			this.Name = "CalendarSummary";
			this.Size = new System.Drawing.Size(306, 440);
			this.Controls.SetChildIndex(this._topPanel, 0);
			this._topPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose( disposing );
			
			if (disposing)
			{
				if (components != null)
				{
					this.components.Dispose();
				}
			}
		}

		/// <summary>
		/// Hours, schedule items and Outlook tasks are switched off after the controls are built,
		/// so the base portlet's calendar is the only schedule content.
		/// </summary>
		public CalendarSummary()
		{
			this.InitializeComponent();
			this.ShowHours = false;
			this.ShowScheduleItems = false;
			this.ShowOutlookTasks = false;
		}

		public static string PortletName
		{
			get { return Strings.CalendarSummary_PortletName; }
		}

		/// <summary>
		/// WinForms docks controls from the highest child index down. Moving the panel to the last
		/// index lets it claim the top edge before the base's controls fill the rest.
		/// </summary>
		protected override void OnInitialized()
		{
			base.OnInitialized();

			//Make sure this panel is the top control.
			this.Controls.SetChildIndex( this._topPanel, this.Controls.Count - 1 );
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			this._createNewLabel.Text = PortletStrings.CalendarSummary_Create_New_Appointment;
		}

        public static bool IsAvailable
        {
            get { return OutlookManager.IsOutlookInstalled; }
        }

		/// <summary>
		/// Maps the dashboard context key to the privilege needed to see the portlet there; only
		/// the staff dashboard is listed.
		/// </summary>
		public static Hashtable ContextPrivileges
		{
			get
			{
				var visibility = new Hashtable();
				visibility.Add("Staff", Privileges.CSP_View_StaffDash_Calendar);
				return visibility;
			}
		}

		/// <summary>
		/// Other exception types are not caught here and reach the caller.
		/// </summary>
		public override void HeaderClickAction()
		{
			try
			{
				OutlookManager.Instance.ShowOutlookCalendar();
			}
			catch (OutlookComWrapperException exception)
			{
				Logger.Warning(exception);
				OutlookErrorForm.Show( this, exception );
			}
		}

		private void _createNewLabel_Click(object sender, EventArgs e)
		{
			try
			{
				Appointments.CreateNewItem();
			}
			catch (OutlookComWrapperException exception)
			{
				Logger.Warning( exception );
				OutlookErrorForm.Show( ParentForm, exception );
			}
		}

		/// <summary>
		/// The underline and hand cursor make the label read as a link. A new Font is built because
		/// a Font's style cannot be changed in place.
		/// </summary>
		private void Label_MouseEnter(object sender, EventArgs e)
		{
			var label = sender as Label;
			if (label != null)
			{
				label.Font = new Font( label.Font.FontFamily, label.Font.Size, FontStyle.Underline );
				this.Cursor = Cursors.Hand;
			}
		}

		private void Label_MouseLeave(object sender, EventArgs e)
		{
			var label = sender as Label;
			if (label != null)
			{
				label.Font = new Font( label.Font.FontFamily, label.Font.Size, FontStyle.Regular );
			}
			// The cursor is reset outside the null check, so it is restored whatever control
			// raised the event.
			this.Cursor = Cursors.Default;
		}
	}
}
