namespace TelveTro.Practice.Presentation.View.CalendarView
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Controls.IUI;
    using TelveTro.Practice;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Presentation.View.CalendarControls;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;


    partial class ClientCalendarScreen
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ClientCalendarView _clientCalendarView;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _clientCalendarView = new ClientCalendarView();
            this.SuspendLayout();
            // 
            // _CalendarHeaderControl
            // 
            this.CalendarHeaderControl.ClientIdChanged += new System.EventHandler(this._CalendarHeaderControl_ClientIdChanged);
            // 
            // _clientCalendarView
            // 
            this._clientCalendarView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientCalendarView.Location = new System.Drawing.Point(0, 48);
            this._clientCalendarView.Name = "_clientCalendarView";
            this._clientCalendarView.Size = new System.Drawing.Size(632, 492);
            this._clientCalendarView.TabIndex = 3;
            this._clientCalendarView.StatusIndicatorVisible = false;
            // 
            // ClientCalendarScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._clientCalendarView);
            this.Name = "ClientCalendarScreen";
            this.Controls.SetChildIndex(this.CalendarHeaderControl, 0);
            this.Controls.SetChildIndex(this._clientCalendarView, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
