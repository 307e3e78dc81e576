/*
 * Hosts the quick-bill screen. The constructor builds one QuickBillData, gives its client,
 * engagement and project row managers a grid each, and binds it so that the deck workspace shows
 * its current grid and the date picker edits its InvoiceDate. The work item calls
 * RegisterForUserPrefChanges to activate the view and CleanUp to deactivate it. Invoice-date
 * checks run only between those calls, and only after a load that finds rows. Cancel, or a load
 * with no rows, raises ShowBillingSelectionScreen with the current invoice infos.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Grids;
using TelveTro.Practice.Billing.QuickBill.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Practice.Billing.QuickBill
{
    public partial class QuickBillView : SmartUserControl, ITranslator
    {

        #region Private Member Variables

        /// <summary>
        /// Shared by the binding source and all three grids for the whole life of the view.
        /// </summary>
        private readonly QuickBillData _quickBillData;
        /// <summary>
        /// Set by RegisterForUserPrefChanges and cleared by CleanUp, while _loadComplete is set
        /// only when a load with rows finishes during that active period.
        /// </summary>
        private bool _viewActive;
        private bool _loadComplete;
        /// <summary>
        /// Last invoice date that was checked, kept so the same value is not validated and reported
        /// twice.
        /// </summary>
        private DateTime? _lastDate;

        #endregion

        #region Public Events

        /// <summary>
        /// Raised with the current selections to send the user back to the billing selection
        /// screen, and published with global scope so any subscriber in the application receives
        /// it.
        /// </summary>
        [EventPublication("ShowBillingSelectionScreen", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<BillingSelectionPresenter.OriginalBillingParameters>> ShowBillingSelectionScreen;

        #endregion

        #region constructors

        public QuickBillView()
        {
            InitializeComponent();
            smartPanelControl.HandleGlossaryChanges = false;

            // Each of the three row managers gets a grid built over this same QuickBillData
            // instance.
            _quickBillData = new QuickBillData(this);
            _quickBillData.ClientRowManager.SmartPart = new ClientGrid(_quickBillData);
            _quickBillData.EngagementRowManager.SmartPart = new EngagementGrid(_quickBillData);
            _quickBillData.ProjectRowManager.SmartPart = new ProjectGrid(_quickBillData);

            // The designer bound only the QuickBillData type, so assigning the instance here makes
            // the CurrentSmartPart and InvoiceDate bindings read and write this object.
            _quickBillBindingSource.DataSource = _quickBillData;
            // The load handler decides whether the screen stays open or returns to selection.
            _quickBillData.LoadCompleted += QuckBillData_LoadCompleted;
        }

        #endregion

        #region Public Properties

        public QuickBillData QuickBillData
        {
            get { return _quickBillData; }
        }

        #endregion

        #region ITranslator Members

        public void PerformTranslation()
        {
            _dateLabel.Text = BillingStrings.QuickBillView_GenerateUsingInvoiceDateLabel;
            _cancelButton.Text = BillingStrings.QuickBillView_CancelButton;
            _generateInvoicesButton.Text = BillingStrings.QuickBillView_GenerateInvoicesButton;
        }
        #endregion

        #region Public and Internal Methods

        /// <summary>
        /// Clearing both flags stops date validation until RegisterForUserPrefChanges and a new
        /// load with rows run again.
        /// </summary>
        internal void CleanUp()
        {
            _viewActive = false;
            _loadComplete = false;
            _quickBillData.CleanUp();
            _invoiceDate.ValueChanged -= InvoiceDate_ValueChanged;
        }

        internal void RegisterForUserPrefChanges()
        {
            _quickBillData.RegisterForUserPreferenceChanges(true);
            // Removing the handler before adding it keeps a single subscription when this is
            // called more than once.
            _invoiceDate.ValueChanged -= InvoiceDate_ValueChanged;
            _invoiceDate.ValueChanged += InvoiceDate_ValueChanged;
            _viewActive = true;
        }

        internal void ResetView()
        {
            ResetFocus();
        }

        /// <summary>
        /// Focus moves to the view first, then to the grid if it can take it, and otherwise to the
        /// date picker.
        /// </summary>
        internal void ResetFocus()
        {
            Focus();
            if (Grid != null)
            {
                // A grid in edit mode keeps focus, and the date picker is focused only when there
                // is no grid or the grid's ResetFocus returns false.
                if (Grid.InEditMode) return;
                if (Grid.ResetFocus()) return;
            }

            _invoiceDate.Focus();
        }

        internal void ShowError(string error)
        {
            MessageBox.Show(this, error, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Null when the current smart part is not a GridBase.
        /// </summary>
        public GridBase Grid
        {
            get
            {
                return _quickBillData.CurrentSmartPart as GridBase;
            }
        }

        #endregion

        #region Private Methods

        private void ReturnToCallingScreen()
        {
            // With no subscribers nothing is raised and the screen stays open.
            if (ShowBillingSelectionScreen != null)
            {
                var original = new BillingSelectionPresenter.OriginalBillingParameters();
                original.selections = _quickBillData.InvoiceInfos;
                ShowBillingSelectionScreen(this, new DataEventArgs<BillingSelectionPresenter.OriginalBillingParameters>(original));
            }
        }

        /// <summary>
        /// Runs only when the view is active and a load has completed, and only for a date that
        /// differs from the last one checked; for example, choosing the same date twice in a row
        /// shows the error at most once.
        /// </summary>
        private void ValidateInvoiceDate(DateTime? invoiceDate)
        {
            if (_viewActive && _loadComplete)
            {
                if (!Equals(_lastDate, invoiceDate))
                {
                    _lastDate = invoiceDate;
                    if (!Invoice.ValidateInvoiceDate(ServiceManager.CurrentAuthorization.Privileges, FirmSettings.Instance, invoiceDate))
                    {
                        // BeginInvoke defers the message box and the refocus until the current
                        // ValueChanged or load handling has returned.
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            MessageBox.Show(this, Invoice.GetBillingPriorPeriodSecurityError(ServiceManager.CurrentDataService.LanguageProvider.Language),
                                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            _invoiceDate.Focus();
                        }));
                    }
                }
            }
        }

        private void GenerateInvoicesButton_Click(object sender, EventArgs e)
        {
            // A non-empty string from Save is shown as an error, and the data is reloaded in
            // either case.
            var saveError = _quickBillData.Save();
            if (!string.IsNullOrEmpty(saveError))
            {
                MessageBox.Show(saveError, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The previous cursor is restored in finally, even if Load throws.
            Cursor oldCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            try
            {
                _quickBillData.Load();
            }
            finally
            {
                Cursor = oldCursor;
            }
        }

        #endregion

        #region Event Handling

        private void QuckBillData_LoadCompleted(object sender, EventArgs e)
        {
            // A load that leaves rows keeps the screen open, while an empty result sends the user
            // back to selection.
            if (Grid.HasRows())
            {
                ResetView();
                // Validation is enabled only if the view is already active, so a load that
                // finishes before RegisterForUserPrefChanges shows no date error.
                _loadComplete = _viewActive;
                // Clearing the last date makes a non-null current date be checked again after
                // every load, even when it has not changed.
                _lastDate = null;
                ValidateInvoiceDate(_invoiceDate.Value as DateTime?);
            }
            else
            {
                ReturnToCallingScreen();
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            ReturnToCallingScreen();
        }

        private void InvoiceDate_ValueChanged(object sender, EventArgs e)
        {
            ValidateInvoiceDate(_invoiceDate.Value as DateTime?);
        }
        #endregion
    }

}
