/*
 * Hosts one docked setup screen in a dialog and passes its data binding, key, read-only flag,
 * dirty state and Saving/Undoing events straight through to that screen. When the form closes
 * without an OK result and there are unsaved changes, the user is asked to save, discard or stay.
 * Without changes, the edits are undone silently. The form's minimum width is recomputed from the
 * screen's minimum width plus the window frame and the screen's margins, after translation and
 * whenever the screen resizes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Setup
{
    [NoZenlelixHelp("Handled by screen")]
    [RememberSizeAndLocation]
    public class AccruableBenefitSetupForm : JalsaLiaForm
    {
        private AccruableBenefitsSetupScreen _accruableBenefitsSetupScreen;

        /// <summary>
        /// Setting binds the screen to the facade. Getting reads the screen's facade back, so the
        /// form keeps no copy of its own.
        /// </summary>
        public ActivitySetupFacade ActivityFacade { set => _accruableBenefitsSetupScreen.SetDataBinding(value); get => _accruableBenefitsSetupScreen.ActivityFacade; }
        public int BenefitKey { set => _accruableBenefitsSetupScreen.BenefitKey = value; get => _accruableBenefitsSetupScreen.BenefitKey; }
        public bool ReadOnly { set => _accruableBenefitsSetupScreen.ReadOnly = value; get => _accruableBenefitsSetupScreen.ReadOnly; }

        public AccruableBenefitSetupForm()
        {
            InitializeComponent();
            // Copies the screen's dirty flag onto the form so OnClosing can check for unsaved
            // changes.
            _accruableBenefitsSetupScreen.IsDirtyChanged += (sender, e) => IsDirty = _accruableBenefitsSetupScreen.IsDirty;
            _accruableBenefitsSetupScreen.SizeChanged += _accruableBenefitsSetupScreen_SizeChanged;
        }

        /// <summary>
        /// Queued with BeginInvoke so the recomputation runs after the current size-change handling
        /// has returned.
        /// </summary>
        private void _accruableBenefitsSetupScreen_SizeChanged(object sender, EventArgs e) => BeginInvoke(new Action(UpdateMinimumSize));

        [Category("Action")]
        public event CancelEventHandler Saving { add => _accruableBenefitsSetupScreen.Saving += value; remove => _accruableBenefitsSetupScreen.Saving -= value; }
        [Category("Action")]
        public event CancelEventHandler Undoing { add => _accruableBenefitsSetupScreen.Undoing += value; remove => _accruableBenefitsSetupScreen.Undoing -= value; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Skipped when a handler has already cancelled, or when the caller closed with OK, so
            // an accepted dialog is neither saved again nor undone.
            if (!e.Cancel && DialogResult != DialogResult.OK)
            {
                if (IsDirty)
                {
                    string s = StringFormatter.Format(Strings.AccruableBenefitSetupForm_SavePrompt,
                                               DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Accruable_Benefit"));
                    DialogResult result = MessageBox.Show(this, s, BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    switch (result)
                    {
                        case DialogResult.Yes:
                            // A failed save cancels the close so the user can correct the data
                            // instead of losing it.
                            if (_accruableBenefitsSetupScreen.Save())
                            {
                                DialogResult = DialogResult.OK;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                            break;
                        case DialogResult.No:
                            _accruableBenefitsSetupScreen.Undo();
                            DialogResult = DialogResult.Cancel;
                            break;
                        default: // cancel
                            e.Cancel = true;
                            break;
                    }
                }
                else
                {
                    // Even a clean screen is undone, so it is back at its last saved state and the
                    // caller sees Cancel.
                    _accruableBenefitsSetupScreen.Undo();
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        #region Translation

        public override void PerformTranslation()
        {
            Text = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Accruable_Benefit");
            base.PerformTranslation();
            BeginInvoke(new Action(UpdateMinimumSize));
        }

        #endregion

        private void UpdateMinimumSize()
        {
            // Frame width is Width minus ClientSize.Width. For example, a screen minimum of 502, a
            // form width of 526 with client width 510, and margins of 3 and 3 give 502 + 16 + 6 =
            // 524. Height keeps its current minimum.
            MinimumSize = new Size(_accruableBenefitsSetupScreen.MinimumSize.Width + Width - ClientSize.Width +
                _accruableBenefitsSetupScreen.Margin.Left + _accruableBenefitsSetupScreen.Margin.Right,
                MinimumSize.Height);
        }

        private void InitializeComponent()
        {
            _accruableBenefitsSetupScreen = new AccruableBenefitsSetupScreen();
            SuspendLayout();
            // 
            // _accruableBenefitsSetupScreen
            // 
            _accruableBenefitsSetupScreen.BackColor = SystemColors.Control;
            _accruableBenefitsSetupScreen.Dock = DockStyle.Fill;
            _accruableBenefitsSetupScreen.Location = new Point(8, 8);
            _accruableBenefitsSetupScreen.MinimumSize = new Size(502, 374);
            _accruableBenefitsSetupScreen.Name = "_accruableBenefitsSetupScreen";
            _accruableBenefitsSetupScreen.ReadOnly = false;
            _accruableBenefitsSetupScreen.Size = new Size(502, 374);
            _accruableBenefitsSetupScreen.TabIndex = 5;
            // 
            // AccruableBenefitSetupForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(510, 387);
            Controls.Add(_accruableBenefitsSetupScreen);
            MinimumSize = new Size(0, 425);
            Name = "AccruableBenefitSetupForm";
            Padding = new Padding(8, 8, 0, 5);
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Controls.SetChildIndex(_accruableBenefitsSetupScreen, 0);
            ResumeLayout(false);
        }
    }
}
