/*
 * Shows a notice while a long operation runs: the form prints when it started and refreshes the
 * elapsed time every half second, and can expand to show a read-only detail text. The caller sets
 * timeStarted and details, shows the form, and calls operationCompleted when the work ends. If the
 * details are hidden the form then closes itself; otherwise it stops the clock and turns the
 * cancel button into a done button that returns OK. User closes are refused unless m_allowClose
 * was set by one of these paths, and cancelling needs a yes/no confirmation.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

namespace zenvovia
{
	public class LongOpWarningMsgForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set true just before each Close the code makes itself; FormClosing refuses a user close
        /// while it is false.
        /// </summary>
        private bool m_allowClose;
        /// <summary>
        /// Must be set through timeStarted before the form loads, because Load prints it and every
        /// tick measures from it.
        /// </summary>
        private DateTime m_timeStarted;

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            // The text equals the done resource only after operationCompleted ran with details
            // shown, so this branch ends the dialog as OK instead of asking to cancel.
            if(cancelButton.Text == Resources.longopwarningmsgform_done)
            {
                DialogResult = DialogResult.OK;
                m_allowClose = true;
                Close();
                return;
            }

            // The button's own DialogResult is Cancel; answering No resets it to None so the form
            // stays open and the clock keeps running.
            if(MessageBox.Show(Resources.longopwarningmsgform_continue, ApplicationInfo.applicationName(), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                m_allowClose = true;
                Close();
            }
            else
                DialogResult = DialogResult.None;
        }
        private void LongOpWarningMsgForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Only closes started by the user are held back; other close reasons pass through.
            if(e.CloseReason == CloseReason.UserClosing)
                if(!m_allowClose) e.Cancel = true;
        }
		public LongOpWarningMsgForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Runs after InitializeComponent so the resources for the application's UI culture
            // replace what the designer applied.
            PerformTranslation();
        }
        public void operationCompleted()
        {
            // With details hidden the form closes at once; with them shown it waits for the user
            // to press done.
            if(splitContainer1.Panel2Collapsed == false)
            {
                timeElapsedTimer.Stop();
                completedLabel.Visible = true;
                cancelButton.Text = Resources.longopwarningmsgform_done;
            }
            else
            {
                m_allowClose = true;
                Close();
            }
        }
        void updateUI()
        {
            // On load the panel is collapsed, so the window shrinks by the hidden panel's height;
            // expanding grows it back by the same amount and moves cancelButton into Panel2.
            if(splitContainer1.Panel2Collapsed)
                Height = Height - splitContainer1.Panel2.Bounds.Height;
            else
            {
                Height = Height + splitContainer1.Panel2.Bounds.Height;

                splitContainer1.Panel1.Controls.Remove(cancelButton);
                splitContainer1.Panel2.Controls.Add(cancelButton);
            }
        }
        private void LongOpWarningMsgForm_Load(object sender, System.EventArgs e)
        {
            splitContainer1.Panel2Collapsed = true;
            timeStartedLabel.Text = m_timeStarted.ToString("HH:mm:ss");
            timeElapsedTimer.Start();

            Text = ApplicationInfo.applicationName();
            // label1's resource text is used as a format string, so a {0} in it becomes the
            // application name; Load runs once, so it is filled once.
            label1.Text = String.Format(label1.Text, ApplicationInfo.applicationName());

            updateUI();
        }
        private void detailsButton_Click(object sender, System.EventArgs e)
        {
            if(splitContainer1.Panel2Collapsed)
            {
                splitContainer1.Panel2Collapsed = false;
                // Disabling the button keeps updateUI's grow-and-move from running a second time.
                detailsButton.Enabled = false;
                updateUI();
            }
        }
        public string details
        {
            set { detailTextBox.Text = value; }
        }
        public DateTime timeStarted
        {
            set { m_timeStarted = value; }
        }

        private void timeElapsedTimer_Tick(object sender, System.EventArgs e)
        {
            // Start 10:00:00 and now 11:02:05 give a span of 1:02:05; wrapping it in a DateTime
            // lets the same HH:mm:ss format print 01:02:05.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - m_timeStarted.Ticks);
            DateTime dt = new DateTime(ts.Ticks);

            timeElapsedLabel.Text = dt.ToString("HH:mm:ss");
        }

        private void recursePerformTranslation(System.ComponentModel.ComponentResourceManager resources, CultureInfo uiCulture, Control parentControl)
        {
            foreach(Control controlToTranslate in parentControl.Controls)
            {
                // Controls are matched to resources by Name, which is why label2 and label3 get a
                // Name even though they are locals in InitializeComponent.
                resources.ApplyResources(controlToTranslate, controlToTranslate.Name, uiCulture);

                recursePerformTranslation(resources, uiCulture, controlToTranslate);
            }
        }

        private void PerformTranslation()
        {
            // When the form starts-up execute this method:
            CultureInfo uiCulture = ApplicationInfo.UICulture();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LongOpWarningMsgForm));

            foreach(Control controlToTranslate in Controls)
            {
                resources.ApplyResources(controlToTranslate, controlToTranslate.Name, uiCulture);

                recursePerformTranslation(resources, uiCulture, controlToTranslate);
            }

            // "$this" is the designer's key for the form itself, so the form's own localized
            // properties are applied after its controls.
            resources.ApplyResources(this, "$this", uiCulture);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // components owns the timer created with it in InitializeComponent, so the timer
                // is disposed here with the form.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LongOpWarningMsgForm));
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.cancelButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.timeElapsedLabel = new System.Windows.Forms.Label();
            this.timeStartedLabel = new System.Windows.Forms.Label();
            this.detailsButton = new System.Windows.Forms.Button();
            this.completedLabel = new System.Windows.Forms.Label();
            this.detailTextBox = new System.Windows.Forms.RichTextBox();
            this.timeElapsedTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.cancelButton);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.timeElapsedLabel);
            this.splitContainer1.Panel1.Controls.Add(this.timeStartedLabel);
            this.splitContainer1.Panel1.Controls.Add(label3);
            this.splitContainer1.Panel1.Controls.Add(label2);
            this.splitContainer1.Panel1.Controls.Add(this.detailsButton);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.completedLabel);
            this.splitContainer1.Panel2.Controls.Add(this.detailTextBox);
            this.splitContainer1.TabStop = false;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // timeElapsedLabel
            // 
            resources.ApplyResources(this.timeElapsedLabel, "timeElapsedLabel");
            this.timeElapsedLabel.Name = "timeElapsedLabel";
            // 
            // timeStartedLabel
            // 
            resources.ApplyResources(this.timeStartedLabel, "timeStartedLabel");
            this.timeStartedLabel.Name = "timeStartedLabel";
            // 
            // detailsButton
            // 
            resources.ApplyResources(this.detailsButton, "detailsButton");
            this.detailsButton.Name = "detailsButton";
            this.detailsButton.UseVisualStyleBackColor = true;
            this.detailsButton.Click += new System.EventHandler(this.detailsButton_Click);
            // 
            // completedLabel
            // 
            resources.ApplyResources(this.completedLabel, "completedLabel");
            this.completedLabel.Name = "completedLabel";
            // 
            // detailTextBox
            // 
            resources.ApplyResources(this.detailTextBox, "detailTextBox");
            this.detailTextBox.Name = "detailTextBox";
            this.detailTextBox.ReadOnly = true;
            // 
            // timeElapsedTimer
            // 
            this.timeElapsedTimer.Interval = 500;
            this.timeElapsedTimer.Tick += new System.EventHandler(this.timeElapsedTimer_Tick);
            // 
            // LongOpWarningMsgForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.Controls.Add(this.splitContainer1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LongOpWarningMsgForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LongOpWarningMsgForm_FormClosing);
            this.Load += new System.EventHandler(this.LongOpWarningMsgForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.RichTextBox detailTextBox;
        private System.Windows.Forms.Button detailsButton;
        private System.Windows.Forms.Label completedLabel;
        private System.Windows.Forms.Label timeElapsedLabel;
        private System.Windows.Forms.Label timeStartedLabel;
        private System.Windows.Forms.Timer timeElapsedTimer;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label label1;
    }
}
