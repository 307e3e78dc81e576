/*
 * A modal dialog that lets the user pick a portal user for one contact card and hands the choice
 * back to the caller. ShowForm builds the form, sets its title, binds data and shows it. It
 * returns the view's SelectedPortal only when the dialog ends with OK, and null otherwise. The
 * form and the embedded FindPortalView share the current portal user through the
 * PortalMenuPresenter's PortalUserViewModel. A selection change in the grid is pushed into the
 * presenter, and the presenter's LoadData event makes the form refresh the grid with that user's
 * key.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    public class FindPortalForm : JalsaLiaForm
    {
        #region presenters
        /// <summary>
        /// Drives the menu button; created in SetDataBinding and released in Dispose, each time
        /// with its LoadData handler detached first.
        /// </summary>
        private PortalMenuPresenter _portalMenuPresenter;
        #endregion

        #region UI controls
        private System.ComponentModel.IContainer components = null;

        private FindPortalView _findPortalView;
        private PortalActionsButton _portalMenuView;

        private Infragistics.Win.Misc.UltraButton _cancelButton;
        private Infragistics.Win.Misc.UltraButton _selectButton;
        private FlowLayoutPanel flowLayoutPanel1;
        #endregion

        #region constructors
        /// <summary>
        /// Private, so the dialog can only be opened through ShowForm.
        /// </summary>
        private FindPortalForm()
        {
            InitializeComponent();
        }
        #endregion

        #region public methods
        public static PortalUserViewModel ShowForm(
            IWin32Window owner, IDataService dataService, ContactCardViewModel contactCardViewModel)
        {
            // SelectedPortal is read inside the using block, before the form and its view are
            // disposed.
            using (FindPortalForm form = new FindPortalForm())
            {
                form.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
                form.SetDataBinding(dataService, contactCardViewModel);
                if (form.ShowDialog(owner) == DialogResult.OK)
                    return form._findPortalView.SelectedPortal;
            }
            return null;
        }

        /// <summary>
        /// Set the appropriate data bindings
        /// </summary>
        private void SetDataBinding(IDataService dataService, ContactCardViewModel contactCardViewModel)
        {
            // Detaches and disposes a previous presenter so a second binding does not leave a
            // stale LoadData handler or a live presenter behind.
            if (_portalMenuPresenter != null)
            {
                _portalMenuPresenter.LoadData -= _portalMenuPresenter_LoadData;
                _portalMenuPresenter.Dispose();
            }

            _portalMenuPresenter = new PortalMenuPresenter(dataService, _portalMenuView, contactCardViewModel);
            _portalMenuPresenter.LoadData += _portalMenuPresenter_LoadData;

            // Removing before adding keeps each handler attached exactly once, even if binding is
            // repeated.
            _findPortalView.SelectedPortalChanged -= _findPortalView_SelectedPortalChanged;
            _findPortalView.RowDoubleClick -= _findPortalView_RowDoubleClick;
            _findPortalView.SetDataBinding(dataService, contactCardViewModel);
            _findPortalView.SelectedPortalChanged += _findPortalView_SelectedPortalChanged;
            _findPortalView.RowDoubleClick += _findPortalView_RowDoubleClick;

            var portalUserViewModel = _portalMenuPresenter.PortalUserViewModel;
            // Select starts enabled only if the presenter already holds a portal user; after that
            // the selection-changed handler keeps it in step.
            _selectButton.Enabled = portalUserViewModel != null;
        }

        private void RefreshData(int? portUserKey)
        {
            _findPortalView.RefreshData(portUserKey);
        }
        #endregion

        #region dispose objects
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // The handler is removed before disposal so a late LoadData cannot call back into
                // a disposed form.
                if (_portalMenuPresenter != null)
                {
                    _portalMenuPresenter.LoadData -= _portalMenuPresenter_LoadData;
                    _portalMenuPresenter.Dispose();
                    _portalMenuPresenter = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region base events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped at design time; the accept button is wired through the view, which passes it
            // on to its portal user grid.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _findPortalView.SetAcceptButton(this, _selectButton);
                CancelButton = _cancelButton;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // If a base handler cancelled the close, the result is left as it was.
            if (e.Cancel)
                return;

            // A close that set no result, such as the title bar close box, is recorded as Cancel,
            // so ShowForm returns null.
            if (DialogResult == DialogResult.None)
                DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region UI events
        /// <summary>
        /// Reloads the grid around the presenter's current user, for example RefreshData(42) for
        /// key 42, or RefreshData(null) when no user is held.
        /// </summary>
        private void _portalMenuPresenter_LoadData(object sender, EventArgs e)
        {
            var portalUserViewModel = _portalMenuPresenter.PortalUserViewModel;
            if (portalUserViewModel != null)
            {
                RefreshData(portalUserViewModel.PortalUserKey);
                return;
            }

            RefreshData(default(int?));
        }

        private void _findPortalView_SelectedPortalChanged(object sender, EventArgs e)
        {
            var selectedPortal = _findPortalView.SelectedPortal;
            // The presenter follows the grid selection so menu actions apply to the highlighted
            // portal user.
            _portalMenuPresenter.PortalUserViewModel = selectedPortal;
            _selectButton.Enabled = selectedPortal != null;
        }

        /// <summary>
        /// Double-clicking a row accepts it just like the Select button.
        /// </summary>
        private void _findPortalView_RowDoubleClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void _selectButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region translatable form implementation
        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = SetupStrings.FindPortalForm_FindPortalText;

            _selectButton.Text = SetupStrings.FindPortalForm_SelectButtonText;
            _cancelButton.Text = Resources.Strings.Cancel;
        }
        #endregion

        /// <summary>
        /// A bottom panel that flows right to left places Cancel at the right edge, then Select,
        /// then the menu button; the view fills the space above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._cancelButton = new Infragistics.Win.Misc.UltraButton();
            this._selectButton = new Infragistics.Win.Misc.UltraButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._portalMenuView = new TelveTro.Practice.Presentation.Setup.PortalActionsButton();
            this._findPortalView = new TelveTro.Practice.Presentation.Setup.FindPortalView();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.Location = new System.Drawing.Point(700, 7);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 4;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _selectButton
            // 
            this._selectButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._selectButton.AutoSize = true;
            this._selectButton.Location = new System.Drawing.Point(619, 7);
            this._selectButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._selectButton.Name = "_selectButton";
            this._selectButton.Size = new System.Drawing.Size(75, 23);
            this._selectButton.TabIndex = 3;
            this._selectButton.Click += new System.EventHandler(this._selectButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._selectButton);
            this.flowLayoutPanel1.Controls.Add(this._portalMenuView);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 522);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 40);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 4, 6, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(784, 40);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // _portalMenuView
            // 
            this._portalMenuView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._portalMenuView.AutoSize = true;
            this._portalMenuView.BackColorInternal = System.Drawing.Color.Transparent;
            this._portalMenuView.ButtonStyle = Infragistics.Win.UIElementButtonStyle.OfficeXP;
            this._portalMenuView.Location = new System.Drawing.Point(538, 7);
            this._portalMenuView.MinimumSize = new System.Drawing.Size(75, 23);
            this._portalMenuView.Name = "_portalMenuView";
            this._portalMenuView.PopupItemKey = "FindPortalButtonMenu";
            this._portalMenuView.Size = new System.Drawing.Size(75, 23);
            this._portalMenuView.TabIndex = 2;
            // 
            // _findPortalView
            // 
            this._findPortalView.BackColor = System.Drawing.Color.Transparent;
            this._findPortalView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._findPortalView.Location = new System.Drawing.Point(0, 0);
            this._findPortalView.Margin = new System.Windows.Forms.Padding(0);
            this._findPortalView.Name = "_findPortalView";
            this._findPortalView.Size = new System.Drawing.Size(784, 522);
            this._findPortalView.TabIndex = 0;
            // 
            // FindPortalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this._findPortalView);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FindPortalForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this._findPortalView, 0);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
