/*
 * Hosts the integration invoice screen: an amount allocation panel at the top, a grid and
 * Accept/Reject buttons at the bottom. Through IIntegrationInvoiceView, the view exposes the grid,
 * the allocation panel and the buttons' enabled state, and raises AcceptSelections and
 * RejectSelections when the buttons are clicked. The presenter is created on first read and can be
 * assigned only while none exists. LoadView fills in any missing presenter wiring, initializes the
 * presenter once, then calls CleanUp before the base load. PromptPaymentApplications shows a modal
 * payment form and cancels the prompt when there is nothing to apply or the dialog is not
 * confirmed.
 */
using TelveTro.Practice.Billing.DetailBilling.Payment;
using TelveTro.PracticeSchema;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls.Panel;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Practice.Resources;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Integration
{
    public class IntegrationInvoiceView : BillingViewBase, IIntegrationInvoiceView
    {
        private IContainer components;
        private FlowLayoutPanel _buttonPanel;
        private GridView _gridView;
        private Button _acceptSelectedButton;
        private Button _rejectSelectedButton;
        private AmountAllocationView _amountAllocationView;

        public IntegrationInvoiceView()
        {
            InitializeComponent();
            smartPanelControl.HandleGlossaryChanges = false;
        }

        public override void CleanUp()
        {
            // Only an IntegrationInvoicePresenter gets CleanUp; any other presenter type is left
            // alone.
            var presenter = Presenter as IntegrationInvoicePresenter;
            if (presenter != null)
            {
                presenter.CleanUp();
            }
        }

        public event EventHandler AcceptSelections;
        public event EventHandler RejectSelections;

        /// <summary>
        /// Maps directly to the button's enabled state. Both buttons start disabled in
        /// InitializeComponent.
        /// </summary>
        public bool AllowAcceptSelections
        {
            get { return _acceptSelectedButton.Enabled; }
            set { _acceptSelectedButton.Enabled = value; }
        }

        public bool AllowRejectSelections
        {
            get { return _rejectSelectedButton.Enabled; }
            set { _rejectSelectedButton.Enabled = value; }
        }

        public IGridView Grid
        {
            get { return _gridView; }
        }

        public IAmountAllocationView AmountAllocationView => _amountAllocationView;

        public void PromptPaymentApplications(PaymentApplier.EditApplicationsEventArgs promptEventArgs)
        {
            var ledgerEntryTable = promptEventArgs.LedgerEntryDataSet.Tables["Ledger_Entry"];
            // A missing table is an error, while an empty table is a normal case that is reported
            // to the user.
            if (ledgerEntryTable == null)
            {
                throw new ApplicationException("Cannot apply payment without a ledger entry table.");
            }

            if (ledgerEntryTable.Rows.Count == 0)
            {
                ShowInformation(BillingStrings.PaymentApplier_ThereAreNoOpenCreditsToApplyPrompt);
                promptEventArgs.Cancel = true;
                return;
            }

            var paymentApplication = new PaymentApplicationForm(promptEventArgs.Invoice.DataSourceRow, promptEventArgs.ReceiptEntryFacade, promptEventArgs.LedgerEntryDataSet, promptEventArgs.Invoice.InvoiceNumberAsString, false);
            // Any result other than OK, including closing the dialog, cancels the prompt.
            if (paymentApplication.ShowDialog(this) != DialogResult.OK)
            {
                promptEventArgs.Cancel = true;
            }
        }

        public override void LoadView()
        {
            var presenter = Presenter as IntegrationInvoicePresenter;
            if (presenter != null)
            {
                // Fills only missing pieces, so a presenter supplied with its own service or view
                // keeps them.
                if (presenter.Service == null)
                {
                    presenter.Service = new IntegrationInvoiceService();
                }

                if (presenter.View == null)
                {
                    presenter.View = this;
                }

                // Initialize runs only while IsInitialized is false. CleanUp is called on every
                // load, before base.LoadView.
                if (!presenter.IsInitialized)
                {
                    presenter.Initialize();
                }

                presenter.CleanUp();
            }
            base.LoadView();
        }

        public override void PerformTranslation()
        {
            _rejectSelectedButton.Text = BillingStrings.IntegrationInvoiceView_RejectSelectedButton;
            _acceptSelectedButton.Text = BillingStrings.IntegrationInvoiceView_AcceptSelectedButton;
        }

        public override PresenterBase Presenter
        {
            get
            {
                if (base.Presenter == null)
                {
                    // Reading Presenter never returns null, because the first read creates a
                    // presenter with a fresh service.
                    base.Presenter = new IntegrationInvoicePresenter(this, new IntegrationInvoiceService());
                }
                return base.Presenter;
            }
            set
            {
                // Once a presenter exists, assignments are ignored, so any replacement must be set
                // before the first read.
                if (base.Presenter == null)
                {
                    base.Presenter = value;
                }
            }
        }

        protected virtual void OnAcceptSelections(EventArgs e)
        {
            // Handlers receive this view as sender; the button clicks pass EventArgs.Empty.
            if (AcceptSelections != null)
            {
                AcceptSelections.Invoke(this, e);
            }
        }

        protected virtual void OnRejectSelections(EventArgs e)
        {
            if (RejectSelections != null)
            {
                RejectSelections.Invoke(this, e);
            }
        }

        private void AcceptSelectedButton_Click(object sender, EventArgs e)
        {
            OnAcceptSelections(EventArgs.Empty);
        }

        private void RejectSelectedButton_Click(object sender, EventArgs e)
        {
            OnRejectSelections(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // Reading Presenter here goes through the getter, which creates a presenter if none
            // was set, and that presenter is then disposed.
            if (disposing && Presenter is IDisposable)
            {
                ((IDisposable)Presenter).Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _amountAllocationView = new AmountAllocationView();
            _buttonPanel = new FlowLayoutPanel();
            _rejectSelectedButton = new Button();
            _acceptSelectedButton = new Button();
            _gridView = new GridView();
            smartPanelControl.SuspendLayout();
            _buttonPanel.SuspendLayout();
            SuspendLayout();
            // 
            // smartPanelControl
            // 
            smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            smartPanelControl.Controls.Add(_gridView);
            smartPanelControl.Controls.Add(_amountAllocationView);
            smartPanelControl.Controls.Add(_buttonPanel);
            smartPanelControl.Size = new System.Drawing.Size(768, 675);
            // 
            // _amountAllocationView
            // 
            _amountAllocationView.Dock = DockStyle.Top;
            _amountAllocationView.Location = new System.Drawing.Point(0, 0);
            _amountAllocationView.Margin = new Padding(0);
            _amountAllocationView.Name = "_amountAllocationView";
            _amountAllocationView.Size = new System.Drawing.Size(768, 113);
            _amountAllocationView.TabIndex = 0;
            // 
            // _buttonPanel
            // 
            _buttonPanel.AutoSize = true;
            _buttonPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _buttonPanel.BackColor = System.Drawing.Color.Transparent;
            _buttonPanel.Controls.Add(_rejectSelectedButton);
            _buttonPanel.Controls.Add(_acceptSelectedButton);
            _buttonPanel.Dock = DockStyle.Bottom;
            _buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            _buttonPanel.Location = new System.Drawing.Point(0, 647);
            _buttonPanel.Margin = new Padding(0);
            _buttonPanel.Name = "_buttonPanel";
            _buttonPanel.Padding = new Padding(0, 3, 0, 3);
            _buttonPanel.Size = new System.Drawing.Size(768, 28);
            _buttonPanel.TabIndex = 4;
            // 
            // _rejectSelectedButton
            // 
            _rejectSelectedButton.AutoSize = true;
            _rejectSelectedButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _rejectSelectedButton.Enabled = false;
            _rejectSelectedButton.FlatStyle = FlatStyle.System;
            _rejectSelectedButton.Location = new System.Drawing.Point(660, 3);
            _rejectSelectedButton.Margin = new Padding(0, 0, 8, 0);
            _rejectSelectedButton.MinimumSize = new System.Drawing.Size(100, 22);
            _rejectSelectedButton.Name = "_rejectSelectedButton";
            _rejectSelectedButton.Size = new System.Drawing.Size(100, 22);
            _rejectSelectedButton.TabIndex = 97;
            _rejectSelectedButton.Click += RejectSelectedButton_Click;
            // 
            // _acceptSelectedButton
            // 
            _acceptSelectedButton.AutoSize = true;
            _acceptSelectedButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _acceptSelectedButton.Enabled = false;
            _acceptSelectedButton.FlatStyle = FlatStyle.System;
            _acceptSelectedButton.Location = new System.Drawing.Point(552, 3);
            _acceptSelectedButton.Margin = new Padding(0, 0, 8, 0);
            _acceptSelectedButton.MinimumSize = new System.Drawing.Size(100, 22);
            _acceptSelectedButton.Name = "_acceptSelectedButton";
            _acceptSelectedButton.Size = new System.Drawing.Size(100, 22);
            _acceptSelectedButton.TabIndex = 98;
            _acceptSelectedButton.Click += AcceptSelectedButton_Click;
            // 
            // _gridView
            // 
            _gridView.Dock = DockStyle.Fill;
            _gridView.Location = new System.Drawing.Point(0, 113);
            _gridView.Name = "_gridView";
            _gridView.Padding = new Padding(2, 3, 3, 0);
            _gridView.Size = new System.Drawing.Size(768, 534);
            _gridView.TabIndex = 1;
            // 
            // IntegrationInvoiceView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "IntegrationInvoiceView";
            Size = new System.Drawing.Size(768, 675);
            smartPanelControl.ResumeLayout(false);
            smartPanelControl.PerformLayout();
            _buttonPanel.ResumeLayout(false);
            _buttonPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
