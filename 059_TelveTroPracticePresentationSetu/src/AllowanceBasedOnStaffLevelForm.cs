/*
 * Hosts one docked allowance screen and passes the facade, benefit key, read-only flag, recurrence
 * type and the Saving and Undoing subscriptions straight through to it. The constructor copies the
 * screen's dirty state onto the form each time it changes. OnClosing relies on that flag: if the
 * form closes without an OK result while dirty, it asks the user whether to save, and otherwise it
 * undoes the screen. The title is built from two glossary terms whenever translation runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Practice.Core.Facade;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls;
using TelveTro.Common;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
    [NoZenlelixHelp("Handled by screen")]
    public partial class AllowanceBasedOnStaffLevelForm : JalsaLiaForm
    {
        #region Properties
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivitySetupFacade ActivityFacade
        {
            get { return _allowanceScreen.ActivityFacade; }
            // The setter hands the facade to SetDataBinding rather than assigning it, so the
            // getter returns whatever the screen keeps after binding.
            set { _allowanceScreen.SetDataBinding(value); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BenefitKey
        {
            get { return _allowanceScreen.BenefitKey; }
            set { _allowanceScreen.BenefitKey = value; }
        }

        public bool ReadOnly
        {
            get { return _allowanceScreen.ReadOnly; }
            set { _allowanceScreen.ReadOnly = value; }
        }

        /// <summary>
        /// Write-only, so callers can set the recurrence but only the screen can read it back.
        /// </summary>
        internal RecurrenceType RecurrenceType
        {
            set
            {
                _allowanceScreen.RecurrenceType = value;
            }
        }
        #endregion Properties
        #region Events

        [Category("Action")]
        public new event CancelEventHandler Saving
        {
            add { _allowanceScreen.Saving += value; }
            remove { _allowanceScreen.Saving -= value; }
        }

        [Category("Action")]
        public new event CancelEventHandler Undoing
        {
            add { _allowanceScreen.Undoing += value; }
            remove { _allowanceScreen.Undoing -= value; }
        }
        #endregion Events

        #region Protected methods
        protected override void OnClosing(CancelEventArgs e)
        {
            // Base handlers run first, so if one of them cancels the close the form does not
            // prompt.
            base.OnClosing(e);

            // A close that already carries OK is taken as finished and is neither prompted nor
            // undone.
            if (!e.Cancel && this.DialogResult != DialogResult.OK)
            {
                if (this.IsDirty)
                {
                    var term = GlossaryTerms.Instance;
                    string prompt = StringFormatter.Format(Strings.AllowanceBasedOnStaffLevelForm_ScreenHasBeenModifiedSaveChangesMessage,
                                                       term.GetGlossaryTerm(CustomTerm.TimeOffCategory).Singular,
                                                       term.GetGlossaryTerm(CustomTerm.Activity).Singular);

                    DialogResult result = MessageBox.Show(this, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    switch (result)
                    {
                        case DialogResult.Yes:
                            // When Save returns false the close is cancelled, which keeps the form
                            // open with its edits.
                            if (_allowanceScreen.Save())
                            {
                                this.DialogResult = DialogResult.OK;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;
                        case DialogResult.No:
                            _allowanceScreen.Undo();
                            // Cleared by hand so that the form reads as clean without waiting for
                            // the screen to raise IsDirtyChanged.
                            IsDirty = false;
                            this.DialogResult = DialogResult.Cancel;
                            break;
                        // Cancel, or any other result from the box, keeps the form open.
                        default:
                            e.Cancel = true;
                            break;
                    }
                }
                else
                {
                    // Even a clean close reverts the screen.
                    _allowanceScreen.Undo();
                    this.DialogResult = DialogResult.Cancel;
                }
            }
        }
        #endregion Protected methods

        #region Public Methods

        public override void PerformTranslation()
        {
            var term = GlossaryTerms.Instance;
            Text = StringFormatter.Format(Strings.AllowanceBasedOnStaffLevelForm_FormTitle, term.GetGlossaryTerm(CustomTerm.TimeOffCategory).Singular,
                                                       term.GetGlossaryTerm(CustomTerm.Activity).Singular);
            base.PerformTranslation();
        }
        #endregion Public Methods

        #region c'tor
        public AllowanceBasedOnStaffLevelForm() : base()
        {
            InitializeComponent();

            // Express the screens dirty state on the form as well
            _allowanceScreen.IsDirtyChanged += (sender, e) => IsDirty = _allowanceScreen.IsDirty;
        }
        #endregion c'tor
    }
}
