/*
 * Provides the options panel for the work queue portlet: a checkbox that limits tasks to ready
 * ones, placed above a grid options control that handles date columns and the grid. The checkbox
 * is exposed as a property and a change event that forwards directly to the checkbox. The State
 * property saves that flag as a small XML string and restores it, defaulting to checked when no
 * state is given. Columns and grid are handed straight through to the inner grid options control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinGrid;
using StringFormatter = TelveTro.Common.StringFormatter;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Options control for the overall Work Queue Portlet.  Allows selection of multiple columns as Date Columns
    /// </summary>
    public class WorkQueuePortletOptionsControl : UserControl, ITranslator
    {
        /// <summary>
        /// Used both when State is null or empty and when the saved XML has no ReadyTasksOnly
        /// element.
        /// </summary>
        private const bool ReadyOnlyCheckboxDefault = true;

        private System.ComponentModel.IContainer components;
        private GridOptionsControl _gridOptionsControl;
        private CheckBox _tasksReadyCheckbox;

        public WorkQueuePortletOptionsControl()
        {
            InitializeComponent();
            // Translation runs after InitializeComponent because it writes text into controls
            // created there.
            PerformTranslation();
        }

        /// <summary>
        /// Determines if the Tasks Portlet should only show "ready" Tasks or all Tasks
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadyOnlyChecked
        {
            get { return _tasksReadyCheckbox.Checked; }
            set { _tasksReadyCheckbox.Checked = value; }
        }

        /// <summary>
        /// Event fired when the <see cref="ReadyOnlyChecked"/> value changes
        /// </summary>
        public event EventHandler ReadyOnlyCheckChanged
        {
            // Handlers go onto the checkbox itself, so the sender they receive is the checkbox,
            // not this control.
            add { _tasksReadyCheckbox.CheckedChanged += value; }
            remove { _tasksReadyCheckbox.CheckedChanged -= value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string State
        {
            get
            {
                // Produces, for example, <Options><ReadyTasksOnly>true</ReadyTasksOnly></Options>;
                // the bool is written in lowercase.
                XElement optionsNode = new XElement("Options", new XElement("ReadyTasksOnly", ReadyOnlyChecked));

                return optionsNode.ToString();
            }
            set
            {
                //Default to true
                bool readyTasksOnly = ReadyOnlyCheckboxDefault;

                if (!string.IsNullOrEmpty(value))
                {
                    // Malformed XML makes XElement.Parse throw, so the checkbox is left unchanged.
                    var parsedState = XElement.Parse(value);
                    // The first ReadyTasksOnly element at any depth is used. If there is none, the
                    // default's "True" is parsed instead. bool.Parse ignores case, so "true" and
                    // "True" both work, while text such as "yes" throws.
                    readyTasksOnly = bool.Parse(parsedState.Descendants("ReadyTasksOnly").Select(option => option.Value).FirstOrDefault() ?? ReadyOnlyCheckboxDefault.ToString(CultureInfo.InvariantCulture));
                }

                // Setting the checkbox raises ReadyOnlyCheckChanged only when the value actually
                // changes.
                ReadyOnlyChecked = readyTasksOnly;
            }
        }

        /// <summary>
        /// Gets/sets the list of potential Date columns.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<UltraGridColumn> DateColumns
        {
            get { return _gridOptionsControl.DateColumns; }
            set { _gridOptionsControl.DateColumns = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UltraGrid Grid
        {
            get { return _gridOptionsControl.Grid; }
            set { _gridOptionsControl.Grid = value; }
        }

        /// <summary>
        /// Sets the translated values of the UI for the Glossary Terms
        /// </summary>
        public void PerformTranslation()
        {
            _gridOptionsControl.PerformTranslation();

            // The label is formatted with the singular glossary term for Task, so it follows the
            // firm's chosen wording.
            this._tasksReadyCheckbox.Text = StringFormatter.Format(PortletStrings.WorkQueuePortletOptionsControl_Ready_Tasks_only, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);
        }

        #region FormBase Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the child controls are released by the
            // base dispose through the Controls collection.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._gridOptionsControl = new GridOptionsControl();
            this._tasksReadyCheckbox = new CheckBox();
            this.SuspendLayout();
            // 
            // _gridOptionsControl
            // 
            this._gridOptionsControl.AutoSize = true;
            this._gridOptionsControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._gridOptionsControl.Location = new System.Drawing.Point(0, 26);
            this._gridOptionsControl.Name = "_gridOptionsControl";
            this._gridOptionsControl.ShowOutlookDatesCheckBox = true;
            this._gridOptionsControl.Size = new System.Drawing.Size(162, 47);
            this._gridOptionsControl.TabIndex = 1;
            // 
            // _tasksReadyCheckbox
            // 
            this._tasksReadyCheckbox.AutoSize = true;
            this._tasksReadyCheckbox.Checked = true;
            this._tasksReadyCheckbox.CheckState = CheckState.Checked;
            this._tasksReadyCheckbox.Location = new System.Drawing.Point(3, 3);
            this._tasksReadyCheckbox.Name = "_tasksReadyCheckbox";
            this._tasksReadyCheckbox.Size = new System.Drawing.Size(158, 17);
            this._tasksReadyCheckbox.TabIndex = 0;
            this._tasksReadyCheckbox.UseVisualStyleBackColor = true;
            // 
            // WorkQueuePortletOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._tasksReadyCheckbox);
            this.Controls.Add(this._gridOptionsControl);
            this.Name = "WorkQueuePortletOptionsControl";
            this.Size = new System.Drawing.Size(165, 76);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
