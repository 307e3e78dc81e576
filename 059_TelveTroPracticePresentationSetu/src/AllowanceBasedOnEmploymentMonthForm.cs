using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Form that shows the allowance by month screen.
    /// </summary>
    [NoZenlelixHelp("Handled by screen")]
    public class AllowanceBasedOnEmploymentMonthForm : JalsaLiaForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The hosted screen holds the data, dirty state and save/undo logic. This form forwards
        /// its properties and events to it and adds only the close prompt.
        /// </summary>
        private AllowanceBasedOnEmploymentMonthsScreen _allowanceByMonths;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowanceBasedOnEmploymentMonthForm"/> class.
        /// </summary>
        public AllowanceBasedOnEmploymentMonthForm()
        {
            InitializeComponent();

            // Dirty state is read from the screen itself, so the form's flag follows whatever
            // the screen reports after each change.
            _allowanceByMonths.IsDirtyChanged += (sender, e) => this.IsDirty = _allowanceByMonths.IsDirty;
        }

        /// <summary>
        /// Occurs before form saving.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Saving
        {
            // Handlers attach directly to the screen, so they are raised by its save and never by
            // this form.
            add
            {
                _allowanceByMonths.Saving += value;
            }
            remove
            {
                _allowanceByMonths.Saving -= value;
            }
        }

        /// <summary>
        /// Occurs before form undoing.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Undoing
        {
            // Handlers attach directly to the screen, so they are raised by its undo and never by
            // this form.
            add
            {
                _allowanceByMonths.Undoing += value;
            }
            remove
            {
                _allowanceByMonths.Undoing -= value;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Provides implementation for performing translation.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();
        
            Text = Strings.AllowanceBasedOnEmploymentMonthForm_FormTitle;
        }

        /// <summary>
        /// Overrides OnClosing event.
        /// </summary>
        /// <param name="e">Event information.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The base handlers run first so that any of them can cancel. The prompt is skipped
            // once closing is already cancelled or the result is OK.
            base.OnClosing(e);

            // Will call the CanBeClosed last so that the object's states
            // (e.g. Data) don't get modified while prompting
            if (!e.Cancel && DialogResult != DialogResult.OK)
            {
                if (_allowanceByMonths.IsDirty)
                {
                    String question = StringFormatter.Format(
                        Strings.AllowanceBasedOnEmploymentMonthForm_ScreenHasBeenModifiedSaveChangesMessage,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TimeOff).Singular);
                    DialogResult result = MessageBox.Show(
                        this,
                        question,
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question);

                    switch (result)
                    {
                        case DialogResult.Yes:
                            // If saving fails, the form stays open so the user can correct the
                            // data instead of losing it.
                            if (_allowanceByMonths.Save())
                            {
                                // An OK result tells the caller the changes were kept.
                                DialogResult = DialogResult.OK;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;
                        case DialogResult.No:
                            // Discarding reverts the data and clears the dirty flag before
                            // returning Cancel, so the caller sees nothing was saved.
                            _allowanceByMonths.Undo();
                            IsDirty = false;
                            DialogResult = DialogResult.Cancel;
                            break;
                        // Cancel, or dismissing the message box, keeps the form open with the
                        // edits untouched.
                        default:
                            e.Cancel = true;
                            break;
                    }
                }
                else
                {
                    // Even without changes the screen is undone, so any pending state is dropped
                    // before returning Cancel.
                    _allowanceByMonths.Undo();
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the setup facade.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivitySetupFacade SetupFacade
        {
            get
            {
                return _allowanceByMonths.SetupFacade;
            }
            set
            {
                // The value is bound through the screen rather than stored here, so the getter
                // reports the screen's facade.
                _allowanceByMonths.SetDataBinding(value);
            }
        }

        /// <summary>
        /// Gets or sets the row pulled from the given benefit data set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BenefitKey
        {
            get
            {
                return _allowanceByMonths.BenefitKey;
            }
            set
            {
                _allowanceByMonths.BenefitKey = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the form is read-only.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _allowanceByMonths.ReadOnly;
            }
            set
            {
                _allowanceByMonths.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of recurrence this is for.
        /// </summary>
        internal PracticeSchema.Enumerations.RecurrenceType RecurrenceType
        {
            // This is write-only; the value is passed straight to the screen.
            set
            {
                _allowanceByMonths.RecurrenceType = value;
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            _allowanceByMonths = new AllowanceBasedOnEmploymentMonthsScreen();

            this.SuspendLayout();

            _allowanceByMonths.BackColor = System.Drawing.SystemColors.Control;
            _allowanceByMonths.Dock = System.Windows.Forms.DockStyle.Fill;
            _allowanceByMonths.Location = new System.Drawing.Point(8, 8);
            _allowanceByMonths.Name = "_allowanceByMonths";
            _allowanceByMonths.Size = new System.Drawing.Size(470, 223);
            _allowanceByMonths.TabIndex = 0;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 237);
            this.Controls.Add(_allowanceByMonths);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(502, 275);
            this.Name = "AllowanceBasedOnEmploymentMonthForm";
            this.Padding = new System.Windows.Forms.Padding(8, 8, 8, 6);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(_allowanceByMonths, 0);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
