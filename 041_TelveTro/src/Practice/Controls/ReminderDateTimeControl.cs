/*
 * Pairs a check box with a date-time editor so a user can switch a reminder on and pick when it
 * fires, then writes the result under one column name into a Hashtable. The editor can be edited
 * only while the box is checked and the control is not read-only. Checking the box when the editor
 * is empty fills in the current time. SaveValues is the way out: it stores the date, stores null
 * when the reminder is off, or returns false when the reminder is on but has no date.
 * PerformTranslation sets the check box label from localized strings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using JetBrains.Annotations;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Control for inputting a reminder and reminder date and time
    /// </summary>
    public class ReminderDateTimeControl : UserControl, IMultiEditControl, ITranslator
    {
        /// <summary>
        /// Backs ReadOnly and is kept separately so the CheckedChanged handler can combine it with
        /// the check box state.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// The key under which SaveValues stores the value. It is fixed at construction.
        /// </summary>
        private readonly string _columnName;

        /// <summary>
        /// Default constructor
        /// </summary>
        public ReminderDateTimeControl([Localizable(false)] string columnName)
        {
            InitializeComponent();
            _columnName = columnName;
            // The editor starts locked and is unlocked only by the CheckedChanged handler or by
            // setting ReadOnly.
            _reminderDateTimeControl.ReadOnly = true;
        }

        private void _reminderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The editor is editable only when the control is writable and the reminder is on. For
            // example, ReadOnly false with Checked true leaves the editor editable, and every
            // other pair locks it.
            _reminderDateTimeControl.ReadOnly = ReadOnly || !_reminderCheckBox.Checked;
            if (!_reminderDateTimeControl.ReadOnly)
            {
                // The current time is seeded only when there is no value, so an existing date
                // survives switching the box off and on again.
                if (!ReminderDateTime.HasValue)
                {
                    _reminderDateTimeControl.Value = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the reminder date and time are active
        /// </summary>
        public bool ReminderActive
        {
            get
            {
                return _reminderCheckBox.Checked;
            }
            set
            {
                _reminderCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the reminder date and time
        /// </summary>
        public DateTime? ReminderDateTime
        {
            get
            {
                // An empty editor reports DBNull.Value rather than null, and that is mapped to a
                // null DateTime here.
                if (_reminderDateTimeControl.Value.Equals(DBNull.Value))
                {
                    return null;
                }

                return (DateTime)_reminderDateTimeControl.Value;
            }
            set
            {
                // Setting null clears the editor but leaves ReminderActive as it was.
                _reminderDateTimeControl.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to support read-only viewing
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                _reminderCheckBox.Enabled = !_readOnly;
                _reminderDateTimeControl.ReadOnly = _readOnly;
            }
        }

        /// <summary>
        /// Saves the reminder date and time information into the given table
        /// </summary>
        /// <param name="ht">Table that receives the value for the column</param>
        /// <returns><see langword="false" /> if the reminder is active without a date and time</returns>
        public bool SaveValues(Hashtable ht)
        {
            // There are three outcomes. An active reminder with a date adds the date. An active
            // reminder without a date adds nothing and returns false. An inactive reminder adds
            // null, so the column is explicitly cleared.
            if (ReminderActive)
            {
                if (ReminderDateTime.HasValue)
                {
                    // Hashtable.Add throws if the key is already present, so the table passed in
                    // must not already hold this column.
                    ht.Add(_columnName, ReminderDateTime);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                ht.Add(_columnName, null);
            }

            return true;
        }

        /// <summary>
        /// Administers any user-interface text updates
        /// </summary>
        public void PerformTranslation()
        {
            _reminderCheckBox.Text = ControlStrings.ReminderDateTimeControl_ReminderCheckBoxLabel;
        }

        /// <summary>
        /// Release all resources used by this control
        /// </summary>
        /// <param name="disposing">If <see langword="true" />, the underlying components are disposed as well</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this._reminderDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._reminderCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.SuspendLayout();
            // 
            // _reminderDateTimeControl
            // 
            this._reminderDateTimeControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._reminderDateTimeControl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._reminderDateTimeControl.BackColor = System.Drawing.Color.Transparent;
            this._reminderDateTimeControl.Location = new System.Drawing.Point(87, 0);
            this._reminderDateTimeControl.Margin = new System.Windows.Forms.Padding(0);
            this._reminderDateTimeControl.Name = "_reminderDateTimeControl";
            this._reminderDateTimeControl.Size = new System.Drawing.Size(312, 21);
            this._reminderDateTimeControl.TabIndex = 22;
            // 
            // _reminderCheckBox
            // 
            this._reminderCheckBox.Location = new System.Drawing.Point(3, 1);
            this._reminderCheckBox.Name = "_reminderCheckBox";
            this._reminderCheckBox.Size = new System.Drawing.Size(81, 20);
            this._reminderCheckBox.TabIndex = 23;
            this._reminderCheckBox.CheckedChanged += new System.EventHandler(this._reminderCheckBox_CheckedChanged);
            // 
            // ReminderDateTimeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._reminderCheckBox);
            this.Controls.Add(this._reminderDateTimeControl);
            this.Name = "ReminderDateTimeControl";
            this.Size = new System.Drawing.Size(402, 22);
            this.ResumeLayout(false);

        }

        private IContainer components;
        private DateTimeComboBox _reminderDateTimeControl;
        private UltraCheckEditor _reminderCheckBox;
    }
}
