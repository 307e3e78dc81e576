/*
 * Hosts the summary tab of the invoice editor: a fixed grid of header fields, billed, adjusted and
 * carryover amounts, notes, and an open-credit block, all bound to the current invoice model
 * through one binding source. The constructor builds the designer grid and, when
 * ServiceManager.IsDigita is set, inserts one extra row for the Garrirel controls. It then places
 * either the number label or the subtype picker according to firm settings. The first ReloadData
 * adds every data binding once; each later ReloadData or HandleNavigateEvent calls Navigate, which
 * hands controls to the model and refreshes the credit fields. ValidateInvoice gates a save, and
 * the shared PaymentApplier carries open-credit state between the credit button, validation and
 * SavePaymentApplications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Billing.DetailBilling.Payment;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinSchedule;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Practice.Billing.DetailBilling
{
    using CharacterCasing = System.Windows.Forms.CharacterCasing;

    using ControlStrings = TelveTro.Practice.Controls.ControlStrings;

    /// <summary>
    /// Summary tab of the invoice editor. It binds header fields and the WIP, billed, adjusted and
    /// carryover amounts to the current invoice model through _invoiceModelBindingSource. It checks
    /// the invoice before save and drives the open-credit applier. The Garrirel layout adds a tax
    /// point override date and an invoice type combo to the same grid.
    /// </summary>
    public class SummaryView : DetailBillingViewBase, ITranslator
    {
        /// <summary>
        /// Keeps the open credits for the current invoice. Its TotalOpenAmount and
        /// TotalAppliedAmount feed the two credit fields and the applied-amount limit in
        /// ValidateInvoice, and CanApplyPayments decides whether the credit block is shown at all.
        /// </summary>
        private readonly PaymentApplier _paymentApplier;
        /// <summary>
        /// Set once DoPostponedInitialization has run, even if it threw. ReloadData therefore never
        /// adds the bindings a second time; adding a binding for a property that is already bound
        /// would make WinForms throw.
        /// </summary>
        private bool _postponedIntitializationComplete;
        /// <summary>
        /// Becomes true in ReloadInvoiceFormats and false in ClearData. ValidateInvoiceDate does
        /// nothing while it is false, so no prior-period warning appears for an inactive view.
        /// </summary>
        private bool _viewActive;
        /// <summary>
        /// Holds the editor text captured on entering edit mode. Spell checking on exit runs only
        /// when the text has changed since then.
        /// </summary>
        private string _textPriorToSpellCheck;
        /// <summary>
        /// Holds the grid row for whichever of entry_numberLabel and the subtype picker is visible.
        /// That is row 4 in the designer grid and row 5 on the Garrirel layout.
        /// </summary>
        private readonly int _numberLabelRow;
        /// <summary>
        /// Holds the grid row where the hidden member of the label/picker pair is parked. It is row
        /// 8 in the designer grid, or 9 once the Garrirel row insertion has shifted the label down.
        /// </summary>
        private readonly int _hiddenNumberLabelRow;
        /// <summary>
        /// The four Garrirel fields are created only in InitializeGarrirelComponents and stay null
        /// otherwise. Navigate still passes the tax point control to the model in that case.
        /// </summary>
        private CaptionLabel garrirelTaxPointDateOverrideLabel;
        private DropDownCalendar _garrirelTaxPointDateOverride;
        private CaptionLabel garrirelInvoiceTypeLabel;
        private SmartCombo _garrirelInvoiceType;
        /// <summary>
        /// Holds the designer height of _comments, captured on the first call to
        /// ShowOpenCreditBalanceControls. A value of -1 means it has not been captured yet.
        /// </summary>
        private int _invoiceControlOriginalHeight = -1;
        /// <summary>
        /// Holds the last date ValidateInvoiceDate acted on, so the same value is not checked and
        /// reported twice. HandleNavigateEvent clears it so that a newly loaded invoice is always
        /// checked once.
        /// </summary>
        private DateTime? _lastDate;

        /// <summary>
        /// Stays true for the duration of HandleNavigateEvent's using block. The date and picker
        /// change handlers test it so that values pushed in while loading an invoice are not
        /// treated as user edits.
        /// </summary>
        private readonly DynamicallyBindable<bool> _inHandleNavigateEvent = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// Owns the binding source, error provider and context menus. Dispose releases them.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Multiline notes editor. ShowOpenCreditBalanceControls stretches it over the credit block
        /// whenever that block is hidden.
        /// </summary>
        private SmartTextbox _comments;
        private DropDownCalendar _dueDate;
        private DropDownCalendar _date;
        private SmartCombo _format;
        private SmartTextbox _reference;
        /// <summary>
        /// The billed and adjusted editors accept null (AllowDBNull). Their ReadOnly and TabStop
        /// are bound to the model's editability flags, and ClearData restores them from the model.
        /// </summary>
        private SmartCalculatorDropDown _expenseAdjusted;
        private SmartCalculatorDropDown _expenseBilled;
        private SmartCalculatorDropDown _timeAdjusted;
        private CaptionLabel label7;
        private CaptionLabel label6;
        private CaptionLabel label5;
        private CaptionLabel label4;
        private CaptionLabel label3;
        private CaptionLabel label2;
        private CaptionLabel label1;
        private SmartCalculatorDropDown _timeBilled;
        private HeaderLabel headerLabel1;
        /// <summary>
        /// The WIP, carryover, tax, surcharge and total fields are read-only and out of the tab
        /// order. They only display values computed by the model.
        /// </summary>
        private SmartCalculatorDropDown _totalWipAmt;
        private CaptionLabel label8;
        private SmartCalculatorDropDown _progressWipAmt;
        private SmartCalculatorDropDown _expenseWipAmt;
        private SmartCalculatorDropDown _timeWipAmt;
        /// <summary>
        /// Opens the progress dialog. A confirmed dialog rebinds all fields.
        /// </summary>
        private Button _progressBtn;
        private HeaderLabel headerLabel6;
        private HeaderLabel headerLabel5;
        private HeaderLabel headerLabel4;
        private HeaderLabel headerLabel3;
        private HeaderLabel headerLabel2;
        private SmartCalculatorDropDown _totalAdjusted;
        private SmartCalculatorDropDown _totalBilled;
        private SmartTextbox _billingInstructions;
        private HeaderLabel headerLabel9;
        private SmartCalculatorDropDown _progressCarryover;
        private SmartCalculatorDropDown _totalCarryover;
        private SmartCalculatorDropDown _expenseCarryover;
        private SmartCalculatorDropDown _timeCarryover;
        /// <summary>
        /// Read-only invoice total. ValidateInvoice compares the applied credit against the model's
        /// InvoiceTotal, not against this control's text.
        /// </summary>
        private SmartCalculatorDropDown _invoiceTotal;
        private SmartCalculatorDropDown _serviceTax;
        private SmartCalculatorDropDown _salesTax;
        private SmartCalculatorDropDown _surcharge;
        private SmartCalculatorDropDown _discount;
        private CaptionLabel label17;
        private CaptionLabel label16;
        private CaptionLabel label15;
        private CaptionLabel label14;
        private CaptionLabel label13;
        /// <summary>
        /// Opens the open-credit application view. It is visible only when the applier can apply
        /// payments.
        /// </summary>
        private Button _openCreditBalanceButton;
        private CaptionLabel _appliedAmountLABEL;
        private CaptionLabel _openCreditBalanceLABEL;
        private HeaderLabel _applyOpenCreditsHeaderLabel;
        private SmartCalculatorDropDown _appliedAmount;
        private SmartCalculatorDropDown _openCreditBalance;
        private HeaderLabel headerLabel12;
        private HeaderLabel headerLabel11;
        private CaptionLabel _clientSort;
        private CaptionLabel label28;
        private CaptionLabel _clientId;
        private CaptionLabel label26;
        /// <summary>
        /// Invoice number editor. It is bound to InvoiceNumber, shows NullText while it is null,
        /// and carries the Reset context menu; ValidateInvoice flags it through the error provider.
        /// </summary>
        private SmartTextbox _number;
        private SmartCalculatorDropDown _progressBilled;
        /// <summary>
        /// The designer gives it the InvoiceModel type so bindings can be added before a model
        /// exists. InvoiceModelChanged swaps in the live Invoice.
        /// </summary>
        private BindingSource _invoiceModelBindingSource;
        private HeaderLabel headerLabel13;
        private HeaderLabel headerLabel14;
        /// <summary>
        /// Handed to the model in Navigate and ResetFocus so the model can put error icons on the
        /// controls registered with it.
        /// </summary>
        private ErrorProvider _invoiceErrorProvider;
        /// <summary>
        /// Panel context menu. The constructor adds the two adjustment items from the base class to
        /// it.
        /// </summary>
        private ContextMenuStrip _contextMenuStrip;
        private ContextMenuStrip _invoiceNumberContextMenu;
        private ToolStripMenuItem _toolStripMenuItemReset;
        private CaptionLabel _officeLabel;
        private OfficeSearchTextBox _officeSearchTextBox;
        /// <summary>
        /// All control placement goes by row and column index in this grid. The Garrirel insertion
        /// and the label/picker swap both depend on the designer's indexes.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        private CaptionLabel entry_numberLabel;
        private CaptionLabel referenceLabel;
        private CaptionLabel invoice_formatLabel;
        private CaptionLabel entry_dateLabel;
        private CaptionLabel due_dateLabel;
        /// <summary>
        /// Drop button whose items are LedgerEntrySubtypeItems. Its text selects normal or zero
        /// numbering when separate zero numbering is on.
        /// </summary>
        private ContextMenuButtonWithTableLayout _ledgerEntrySubypePicker;

        public SummaryView()
        {
            // The steps below must stay in this order. The Garrirel insertion shifts rows, so the
            // row lookups that follow have to see the final grid.
            InitializeComponent();
            if (ServiceManager.IsDigita)
                InitializeGarrirelComponents();
            // These menu items come from the base class; refreshing their enabled state on Opening
            // keeps them in step with the current invoice.
            _contextMenuStrip.Items.Add(MenuItemAddAdjustmentEntry);
            _contextMenuStrip.Items.Add(MenuItemAllocateAdjustmentToDifferentStaff);
            _contextMenuStrip.Opening += ContextMenuStrip_Opening;
            _paymentApplier = new PaymentApplier();
            // The handler is removed before it is added, so it ends up attached exactly once.
            // Because FirmSettings.FirmSettingsChanged is a static event, Dispose must detach it
            // or the view stays referenced.
            FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
            FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;
            // The picker sits at row 4 in the designer and is never shifted. entry_numberLabel
            // sits at row 8, which becomes 9 after the Garrirel insertion.
            _numberLabelRow = tableLayoutPanel1.GetRow(_ledgerEntrySubypePicker);
            _hiddenNumberLabelRow = tableLayoutPanel1.GetRow(entry_numberLabel);
            // On the Garrirel layout the number sits one row below the date (see
            // InitializeGarrirelComponents). The picker/label swap in UpdateFirmSettingsLayout must
            // therefore target that row and not the designer row of the picker.
            if (ServiceManager.IsDigita)
                _numberLabelRow = tableLayoutPanel1.GetRow(_date) + 1;
            // Places the label/picker pair for the current firm settings. On the Garrirel layout
            // it also loads the invoice type list.
            UpdateFirmSettingsLayout();
        }

        /// <summary>
        /// Worked example with the designer grid: _date is at row 4, column 11, so row is 5.
        /// Controls at row 5 or below in columns 0 through 11 move down one row, while the notes
        /// block in columns 13 and up keeps its rows.
        /// </summary>
        private void InitializeGarrirelComponents()
        {
            // The row is inserted only on that layout, so calling this elsewhere changes nothing.
            if (!ServiceManager.IsDigita)
                return;
            // The new row goes directly below the date row. On the Garrirel layout the invoice
            // number moves down into it and the invoice type combo takes the number's old row.
            // Both changes hang on this index, so _numberLabelRow in the constructor must be
            // computed the same way.
            var row = tableLayoutPanel1.GetRow(_date) + 1;
            var dateLabelColumn = tableLayoutPanel1.GetColumn(entry_dateLabel);
            var dateColumn = tableLayoutPanel1.GetColumn(_date);
            SuspendLayout();
            // The new style is inserted at the same index as the new row and RowCount goes up by
            // one, so every later row keeps its own style. The 24 px height matches the other
            // field rows.
            tableLayoutPanel1.RowStyles.Insert(row, new RowStyle(SizeType.Absolute, 24f));
            ++tableLayoutPanel1.RowCount;
            // Only the row index changes here. The Controls collection itself is not altered while
            // it is being iterated.
            foreach (Control control in tableLayoutPanel1.Controls)
            {
                var r = tableLayoutPanel1.GetRow(control);
                // The column limit leaves the right-hand billing instructions and notes where they
                // are. Without it, their row spans would slide out of line with the left-hand
                // fields.
                if (r >= row && tableLayoutPanel1.GetColumn(control) <= dateColumn)
                    tableLayoutPanel1.SetRow(control, r + 1);
            }

            // Location and Size are only starting values; the table layout positions the control
            // when it is added to a cell. The label takes _date's tab index so it sits beside the
            // override field in tab order.
            garrirelTaxPointDateOverrideLabel = new CaptionLabel
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AutoSize = true,
                Location = new Point(19, 162),
                Margin = new Padding(3, 6, 3, 3),
                Name = "garrirel_tax_point_date_overrideLabel",
                Size = new Size(102, 15),
                TabIndex = _date.TabIndex,
                Text = BillingStrings.DetailBilling_DigitaTaxPointDateOverrideLabel
            };
            // The override date takes _date's original TabIndex, which is 9 with the designer
            // values, because _date is renumbered further down.
            _garrirelTaxPointDateOverride = new DropDownCalendar
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(439, 79),
                MinimumSize = new Size(74, 0),
                NonAutoSizeHeight = 21,
                Size = new Size(86, 18),
                Name = "_garrirelTaxPointDateOverride",
                TabIndex = _date.TabIndex
            };
            // With _number at TabIndex 7, the invoice type label and combo get 5, so they come
            // first in the header's tab order.
            garrirelInvoiceTypeLabel = new CaptionLabel
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AutoSize = true,
                Location = new Point(19, 162),
                Margin = new Padding(3, 6, 3, 3),
                Name = "garrirel_bill_typeLabel",
                Size = new Size(102, 15),
                TabIndex = _number.TabIndex - 2,
                Text = BillingStrings.DetailBilling_DigitaInvoiceTypeLabel
            };
            // The list items are loaded later, in UpdateFirmSettingsLayout, through
            // ConfigureDropDownList.
            _garrirelInvoiceType = new SmartCombo
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                Location = new Point(127, 79),
                Size = new Size(206, 22),
                Name = "_garrirelInvoiceType",
                TabIndex = _number.TabIndex - 2,
                DefinedList = DropDownListManager.DefinedLists.InvoiceType
            };
            // With the designer values this gives _date 6, so tabbing goes type combo (5), date
            // (6), number (7), and then on to the tax point override at 9.
            _date.TabIndex = _number.TabIndex - 1;
            // Maps the chosen value onto the invoice's LedgerEntrySubtype; see
            // GarrirelInvoiceTypeOnValueChanged.
            _garrirelInvoiceType.ValueChanged += GarrirelInvoiceTypeOnValueChanged;
            // Spans four columns, the same width as the format combo and the number field.
            tableLayoutPanel1.SetColumnSpan(_garrirelInvoiceType, 4);
            // The number moves from row 4 into the new row 5. That frees row 4 for the invoice
            // type label and combo, placed in the format label's column 2 and the format combo's
            // column 4.
            tableLayoutPanel1.SetRow(_number, row);
            tableLayoutPanel1.Controls.Add(garrirelInvoiceTypeLabel, tableLayoutPanel1.GetColumn(invoice_formatLabel),
                row - 1);
            tableLayoutPanel1.Controls.Add(_garrirelInvoiceType, tableLayoutPanel1.GetColumn(_format), row - 1);
            // The tax point label and field go into the new row, in the same columns as the date
            // label and date, next to the number.
            tableLayoutPanel1.Controls.Add(garrirelTaxPointDateOverrideLabel, dateLabelColumn, row);
            tableLayoutPanel1.Controls.Add(_garrirelTaxPointDateOverride, dateColumn, row);
            ResumeLayout();
        }

        /// <summary>
        /// Loads the current invoice into the view and then syncs the picker and, on Garrirel, the
        /// type combo with the model. All of this runs with the navigate flag held, so their change
        /// handlers return early and do not clear the invoice number.
        /// </summary>
        internal void HandleNavigateEvent()
        {
            using (_inHandleNavigateEvent.BoundTo(true))
            {
                Navigate();
                _lastDate = new DateTime?();
                // Clearing _lastDate first makes sure this call is not skipped as a repeat. It
                // still does nothing unless the view is active and the invoice is editable.
                ValidateInvoiceDate(_date.Value as DateTime?);
                // A Payment subtype shows the zero-numbering item (index 1); every other subtype
                // shows the normal item (index 0).
                if (Invoice.LedgerEntrySubtype == LedgerEntrySubtype.Payment)
                    _ledgerEntrySubypePicker.Text = LedgerEntrySubtypeItems[1];
                else
                    _ledgerEntrySubypePicker.Text = LedgerEntrySubtypeItems[0];
                // The combo holds the subtype's integer value, which
                // GarrirelInvoiceTypeOnValueChanged casts back to the enum.
                if (ServiceManager.IsDigita)
                    _garrirelInvoiceType.Value = (int)Invoice.LedgerEntrySubtype;
            }
        }

        /// <summary>
        /// Registers the view's controls on the model so the model can set errors on them and reach
        /// their values. It then clears the stale number error, refreshes the credit block and
        /// rereads every bound value; ResetBindings(false) keeps the binding metadata.
        /// </summary>
        private void Navigate()
        {
            // Limits the offices offered in the search box by the other-office billing privilege.
            _officeSearchTextBox.FilterByOtherOfficeSecurityPrivilege =
                Privileges.CSP_Data_Billing_Bill_MOSO;
            Invoice.ErrorProvider = _invoiceErrorProvider;
            Invoice.DateControl = _date;
            Invoice.GarrirelTaxPointDateOverrideControl = _garrirelTaxPointDateOverride;
            Invoice.DueDateControl = _dueDate;
            Invoice.TotalBilledControl = _totalBilled;
            Invoice.InvoiceNumberControl = _number;
            Invoice.ExpenseAdjustedControl = _expenseAdjusted;
            Invoice.TimeAdjustedControl = _timeAdjusted;
            Invoice.TotalAdjustedControl = _totalAdjusted;
            // An empty string removes any error icon left by a previous invoice.
            _invoiceErrorProvider.SetError(_number, "");
            UpdateOpenCreditBalanceText();
            UpdateAppliedAmountText();
            ShowOpenCreditBalanceControls();
            _invoiceModelBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Marks the view inactive. If one of the six billed/adjusted editors has focus, it writes
        /// the model's value back into that editor, dropping any uncommitted typing, and moves
        /// focus to its billed/adjusted partner. Focus anywhere else changes nothing beyond the
        /// flag.
        /// </summary>
        internal void ClearData()
        {
            _viewActive = false;
            var activeControl = ActiveControl;
            // With no active control there is no editor to reset.
            if (activeControl == null)
                return;
            if (_totalAdjusted.Focused)
            {
                _totalAdjusted.Value = Invoice.TotalAdjusted;
                _totalBilled.Focus();
            }
            else if (_totalBilled.Focused)
            {
                _totalBilled.Value = Invoice.TotalBilled;
                _totalAdjusted.Focus();
            }
            else if (_timeAdjusted.Focused)
            {
                _timeAdjusted.Value = Invoice.TimeAdjusted;
                _timeBilled.Focus();
            }
            else if (_timeBilled.Focused)
            {
                _timeBilled.Value = Invoice.TimeBilled;
                _timeAdjusted.Focus();
            }
            else if (_expenseAdjusted.Focused)
            {
                _expenseAdjusted.Value = Invoice.ExpenseAdjusted;
                _expenseBilled.Focus();
            }
            else
            {
                // Reached only when none of the other five editors is focused. Unless expense
                // billed has focus, there is nothing left to restore.
                if (!_expenseBilled.Focused)
                    return;
                _expenseBilled.Value = Invoice.ExpenseBilled;
                _expenseAdjusted.Focus();
            }
        }

        /// <summary>
        /// Shows a wait cursor for the whole reload and restores the previous cursor in the finally
        /// block, even if the work throws.
        /// </summary>
        internal void ReloadData()
        {
            var cursor = Cursor;
            Cursor = Cursors.WaitCursor;
            try
            {
                // Bindings are added on the first reload only. The flag is set in finally, so a
                // failure during binding is not retried on later reloads.
                if (!_postponedIntitializationComplete)
                {
                    try
                    {
                        DoPostponedInitialization();
                    }
                    finally
                    {
                        _postponedIntitializationComplete = true;
                    }
                }

                Navigate();
                // The designer starts the panel hidden, so the first reload shows it and repaints
                // it. Later reloads return here.
                if (smartPanelControl.Visible)
                    return;
                smartPanelControl.Show();
                smartPanelControl.Refresh();
            }
            finally
            {
                Cursor = cursor;
            }
        }

        /// <summary>
        /// Marks the view active, which enables the invoice date check, and reconfigures the format
        /// combo against the Report_Definition list.
        /// </summary>
        internal void ReloadInvoiceFormats()
        {
            _viewActive = true;
            DropDownListManagerBase.Instance.Configure(_format, "Report_Definition", true, _format.DefinedList);
        }

        /// <summary>
        /// Registers the error provider and total controls with the model again, then moves focus
        /// to time billed only when that editor is enabled.
        /// </summary>
        internal void ResetFocus()
        {
            Invoice.ErrorProvider = _invoiceErrorProvider;
            Invoice.TotalBilledControl = _totalBilled;
            Invoice.TotalAdjustedControl = _totalAdjusted;
            if (!_timeBilled.Enabled)
                return;
            _timeBilled.Focus();
        }

        /// <summary>
        /// Passing true also makes the binding source reread its schema. Passing false does nothing
        /// at all.
        /// </summary>
        internal void ResetModelsReferenceToDS(bool forceRefreshOfControls)
        {
            if (!forceRefreshOfControls)
                return;
            _invoiceModelBindingSource.ResetBindings(true);
        }

        internal void LoadPaymentApplications()
        {
            // Loads the invoice's payments into the shared applier; its totals appear on screen at
            // the next Navigate.
            _paymentApplier.LoadPayments(Invoice);
        }

        /// <summary>
        /// Applies credits only when the applier reports it can. A PaymentApplicationException is
        /// reported in a message box and not rethrown, while other exceptions propagate to the
        /// caller.
        /// </summary>
        internal void SavePaymentApplications()
        {
            if (!_paymentApplier.CanApplyPayments)
                return;
            try
            {
                _paymentApplier.ApplyPayments(Invoice, FindForm());
            }
            catch (PaymentApplicationException ex)
            {
                MessageBox.Show(this,
                    BillingStrings.DetailBillingSummaryView_PaymentCouldNotBeAppliedPrompt + Environment.NewLine +
                    ex.Message,
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Runs the save checks in a fixed order: invoice number, total billed, then the Garrirel
        /// proforma permission, proforma credit application and VAT period checks, and last the
        /// applied-credit limit. The first failure brings this tab forward, focuses the offending
        /// control, sets e.Cancel and returns false.
        /// </summary>
        internal bool ValidateInvoice(CancelEventArgs e)
        {
            // Clearing both icons first means a check that now passes leaves no stale error
            // behind.
            _invoiceErrorProvider.SetError(_number, "");
            _invoiceErrorProvider.SetError(_totalBilled, "");
            if (!Invoice.IsValidInvoiceNumber)
            {
                ActivateView();
                _invoiceErrorProvider.SetIconAlignment(_number, ErrorIconAlignment.MiddleLeft);
                _invoiceErrorProvider.SetError(_number,
                    BillingStrings.DetailBillingSummaryView_InvalideInvoiceNumberPrompt);
                _number.Focus();
                e.Cancel = true;
                return false;
            }

            if (Invoice.IsTotalBilledInvalid)
            {
                ActivateView();
                Invoice.SetTotalBilledError();
                _totalBilled.Focus();
                e.Cancel = true;
                return false;
            }

            // Only on the Garrirel layout: a user without the proforma role may not save a
            // proforma or draft proforma.
            if (ServiceManager.IsDigita &&
                !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_Proforma) &&
                ((Invoice.LedgerEntrySubtype == LedgerEntrySubtype.Proforma) ||
                 (Invoice.LedgerEntrySubtype == LedgerEntrySubtype.DraftProforma)))
            {
                ActivateView();
                MessageBox.Show(this, BillingStrings.DetailBillingSummaryView_ProformaPermissionMissing,
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                _garrirelInvoiceType.Focus();
                e.Cancel = true;
                return false;
            }

            // Both totals are read before any dialog opens. Only the applied total is read again
            // after the user edits applications.
            var invoiceTotal = Invoice.InvoiceTotal;
            var totalAppliedAmount = _paymentApplier.TotalAppliedAmount;
            // Credit may not be applied to a proforma. The user gets the application view and the
            // save is cancelled unless the applied total ends at exactly zero.
            if (ServiceManager.IsDigita && (Invoice.LedgerEntrySubtype == LedgerEntrySubtype.Proforma ||
                                            Invoice.LedgerEntrySubtype == LedgerEntrySubtype.DraftProforma) &&
                totalAppliedAmount != 0M)
            {
                MessageBox.Show(this, BillingStrings.DetailBillingSummaryView_CannotApplyAgainstProformaPrompt,
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                _paymentApplier.ShowApplicationView(Invoice, FindForm());
                totalAppliedAmount = _paymentApplier.TotalAppliedAmount;
                if (totalAppliedAmount != 0M)
                {
                    e.Cancel = true;
                    return false;
                }
            }

            // The VAT period check blocks only when billing approval is not required or the
            // invoice already has a posting or approving staff key. When approval is required and
            // neither key is set, a date outside the period passes this step.
            if (ServiceManager.IsDigita &&
                !PracticeSchema.TableModules.Invoice.ValidateInvoiceDateAgainstVatPeriod(ServiceManager.CurrentDataService, Invoice.InvoiceDate,
                    Invoice.GarrirelTaxPointDateOverride) &&
                (!FirmSettings.Instance.RequireBillingApproval ||
                 (Invoice.Posted_staffKEY.HasValue || Invoice.Approved_staffKEY.HasValue)))
            {
                ActivateView();
                MessageBox.Show(this,
                    BillingReviewInvoicesFacade.GetReadOnlyInvoiceMessage(InvoiceEditability.UnapprovedDueToTaxPoint),
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                _garrirelTaxPointDateOverride.Focus();
                e.Cancel = true;
                return false;
            }

            // Worked example: applied 150 against a total of 120 shows the message and the view.
            // If the user lowers the applied amount to 120, the save goes on because 120 is not
            // greater than 120; an applied total of zero or less skips this step.
            if (!(totalAppliedAmount > 0M) || !(totalAppliedAmount > invoiceTotal))
                return true;
            MessageBox.Show(this,
                BillingStrings.DetailBillingSummaryView_CannotApplyMoreThanInvoiceAmountPrompt,
                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
            _paymentApplier.ShowApplicationView(Invoice, FindForm());
            totalAppliedAmount = _paymentApplier.TotalAppliedAmount;
            if (!(totalAppliedAmount > invoiceTotal))
                return true;
            e.Cancel = true;
            return false;
        }

        /// <summary>
        /// Binding is suspended while the bindings are added and resumed in finally, so no control
        /// pushes values during setup even if a binding fails.
        /// </summary>
        private void DoPostponedInitialization()
        {
            _invoiceModelBindingSource.SuspendBinding();
            try
            {
                // Normal casing leaves report definition names as they are typed.
                _format.CharacterCasing = CharacterCasing.Normal;
                AddDataBindings();
            }
            finally
            {
                _invoiceModelBindingSource.ResumeBinding();
            }
        }

        /// <summary>
        /// Each editable field binds its value plus ReadOnly and TabStop to a paired model flag, so
        /// read-only fields also drop out of the tab order. The computed amount fields bind Text
        /// only.
        /// </summary>
        private void AddDataBindings()
        {
            _ledgerEntrySubypePicker.DataBindings.Add("Enabled", _invoiceModelBindingSource,
                "IsEditableInvoiceWithApplications", true);
            _ledgerEntrySubypePicker.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "IsEditableInvoiceWithApplications", true);
            _reference.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "IsReadOnlyInvoiceWithApplications", true);
            _reference.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "IsEditableInvoiceWithApplications", true);
            _reference.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "Reference", true);
            _date.DataBindings.Add("ReadOnly", _invoiceModelBindingSource, "IsReadOnlyInvoice", true);
            _date.DataBindings.Add("TabStop", _invoiceModelBindingSource, "IsEditableInvoice", true);
            _date.DataBindings.Add("Value", _invoiceModelBindingSource, "EntryDate", true);
            // The Garrirel controls exist only on that layout; binding them elsewhere would reach
            // null fields.
            if (ServiceManager.IsDigita)
            {
                _garrirelTaxPointDateOverride.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                    "IsReadOnlyGarrirelTaxPointDateOverride", true);
                _garrirelTaxPointDateOverride.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                    "IsEditableGarrirelTaxPointDateOverride", true);
                _garrirelTaxPointDateOverride.DataBindings.Add("Value", _invoiceModelBindingSource,
                    "GarrirelTaxPointDateOverride", true);
                _garrirelInvoiceType.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                    "IsReadOnlyInvoiceType", true);
                _garrirelInvoiceType.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                    "IsEditableInvoiceType", true);
            }

            _dueDate.DataBindings.Add("Value", _invoiceModelBindingSource, "DueDate", true);
            _dueDate.DataBindings.Add("ReadOnly", _invoiceModelBindingSource, "IsReadOnlyInvoice", true);
            _dueDate.DataBindings.Add("TabStop", _invoiceModelBindingSource, "IsEditableInvoice", true);
            _officeSearchTextBox.DataBindings.Add("Key", _invoiceModelBindingSource, "InvoiceOfficeKey", true);
            _officeSearchTextBox.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "IsReadOnlyInvoiceWithApplications", true);
            _officeSearchTextBox.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "IsEditableInvoiceWithApplications", true);
            _comments.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "Comments", true);
            _comments.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "IsReadOnlyInvoiceWithApplications", true);
            _comments.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "IsEditableInvoiceWithApplications", true);
            _timeBilled.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "NotHaveEditableTimeBillingDecisions", true);
            _timeBilled.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "HaveEditableTimeBillingDecisions", true);
            // Time billed has both its ReadOnly and TabStop driven by the time billing-decision
            // flags, like the other billed and adjusted editors.
            _timeBilled.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TimeBilled", true,
                DataSourceUpdateMode.OnValidation);
            _timeAdjusted.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TimeAdjusted", true);
            _timeAdjusted.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "NotHaveEditableTimeBillingDecisions", true);
            _timeAdjusted.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "HaveEditableTimeBillingDecisions", true);
            _expenseBilled.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ExpenseBilled", true);
            _expenseBilled.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "NotHaveEditableExpenseBillingDecisions", true);
            _expenseBilled.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "HaveEditableExpenseBillingDecisions", true);
            _expenseAdjusted.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ExpenseAdjusted", true);
            _expenseAdjusted.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "NotHaveEditableExpenseBillingDecisions", true);
            _expenseAdjusted.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "HaveEditableExpenseBillingDecisions", true);
            _timeWipAmt.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TimeWipAmt", true,
                DataSourceUpdateMode.OnValidation);
            _expenseWipAmt.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ExpenseWipAmt", true,
                DataSourceUpdateMode.OnValidation);
            _progressWipAmt.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ProgressWipAmt", true,
                DataSourceUpdateMode.OnValidation);
            _totalWipAmt.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TotalWipAmt", true,
                DataSourceUpdateMode.OnValidation);
            _totalBilled.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TotalBilled", true);
            _totalBilled.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "NotHaveEditableBillingDecisions", true);
            _totalBilled.DataBindings.Add("TabStop", _invoiceModelBindingSource, "HaveEditableBillingDecisions", true);
            _totalAdjusted.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TotalAdjusted", true);
            _totalAdjusted.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "NotHaveEditableBillingDecisions", true);
            _totalAdjusted.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "HaveEditableBillingDecisions", true);
            _billingInstructions.DataBindings.Add(nameof(Text), _invoiceModelBindingSource,
                "BillingInstructions", true);
            _billingInstructions.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "AreBillingInstructionsReadOnly", true);
            _totalCarryover.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TotalCarryover", true,
                DataSourceUpdateMode.OnValidation);
            _progressCarryover.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ProgressCarryover",
                true, DataSourceUpdateMode.OnValidation);
            _expenseCarryover.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ExpenseCarryover",
                true, DataSourceUpdateMode.OnValidation);
            _timeCarryover.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TimeCarryover", true,
                DataSourceUpdateMode.OnValidation);
            _discount.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "Discount", true);
            _discount.DataBindings.Add("ReadOnly", _invoiceModelBindingSource, "NotHaveEditableDiscount", true);
            _discount.DataBindings.Add("TabStop", _invoiceModelBindingSource, "HaveEditableDiscount", true);
            _surcharge.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TotalSurcharge", true,
                DataSourceUpdateMode.OnValidation);
            _salesTax.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TotalSalesTax", true,
                DataSourceUpdateMode.OnValidation);
            _serviceTax.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "TotalServiceTax", true,
                DataSourceUpdateMode.OnValidation);
            _invoiceTotal.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "InvoiceTotal", true,
                DataSourceUpdateMode.OnValidation);
            // The client id and the GalsaVelscription caption are display-only labels; they have
            // no ReadOnly or TabStop bindings.
            _clientId.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ClientId", true);
            _clientSort.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "GalsaVelscription", true);
            _number.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "InvoiceNumber", true);
            _number.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "IsReadOnlyInvoiceWithApplications", true);
            _number.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "IsEditableInvoiceWithApplications", true);
            _progressBilled.DataBindings.Add(nameof(Text), _invoiceModelBindingSource, "ProgressBilled", true,
                DataSourceUpdateMode.OnValidation);
            _format.DataBindings.Add("ReadOnly", _invoiceModelBindingSource,
                "IsReadOnlyInvoiceWithApplications", true);
            _format.DataBindings.Add("TabStop", _invoiceModelBindingSource,
                "IsEditableInvoiceWithApplications", true);
            // A change to this key can raise the model's ReportDefinitionKEYClearComposeValidating
            // event, which is handled further down.
            _format.DataBindings.Add("Value", _invoiceModelBindingSource, "ReportDefinitionKEY", true);
        }

        /// <summary>
        /// Brings this tab to the front of the detailWorkspace tab workspace, so that a failed
        /// check shows the offending field.
        /// </summary>
        private void ActivateView()
        {
            ((TabWorkspace)WorkItem.Workspaces["detailWorkspace"]).Activate(this);
        }

        /// <summary>
        /// Shows the applier's open total as currency without a symbol, in the current culture.
        /// </summary>
        private void UpdateOpenCreditBalanceText()
        {
            var totalOpenAmount = _paymentApplier.TotalOpenAmount;
            _openCreditBalance.Text = Formatter.FormatCurrencyWithoutSymbol(totalOpenAmount,
                Formatter.CurrentCulture);
        }

        /// <summary>
        /// Shows the applier's applied total in the same currency format as the open balance.
        /// </summary>
        private void UpdateAppliedAmountText()
        {
            var totalAppliedAmount = _paymentApplier.TotalAppliedAmount;
            _appliedAmount.Text = Formatter.FormatCurrencyWithoutSymbol(totalAppliedAmount,
                Formatter.CurrentCulture);
        }

        /// <summary>
        /// Shows the six credit controls only when credits can be applied. When they are hidden,
        /// the notes box grows down to the bottom of the applied-amount field; otherwise it goes
        /// back to its designer height.
        /// </summary>
        private void ShowOpenCreditBalanceControls()
        {
            var noCreditsToApply = !_paymentApplier.CanApplyPayments;
            _applyOpenCreditsHeaderLabel.Visible = !noCreditsToApply;
            _openCreditBalanceLABEL.Visible = !noCreditsToApply;
            _appliedAmountLABEL.Visible = !noCreditsToApply;
            _openCreditBalanceButton.Visible = !noCreditsToApply;
            _openCreditBalance.Visible = !noCreditsToApply;
            _appliedAmount.Visible = !noCreditsToApply;
            // The height is captured once, before any stretching, so a later call can restore it.
            if (_invoiceControlOriginalHeight == -1)
                _invoiceControlOriginalHeight = _comments.Height;
            if (noCreditsToApply)
            {
                // Worked example with the designer values: applied amount at Y 443 with height 21
                // and notes at Y 255 give 443 + 21 - 255 = 209, up from 136.
                var stretchedCommentsHeight = _appliedAmount.Location.Y + _appliedAmount.Height - _comments.Location.Y;
                _comments.Height = stretchedCommentsHeight;
            }
            else
            {
                _comments.Height = _invoiceControlOriginalHeight;
            }
        }

        /// <summary>
        /// The edit-mode handler is removed and then added, so it ends up attached exactly once
        /// whatever the flag says. The Reset click and discount validation follow the flag.
        /// </summary>
        private void RegisterEventHandlers(bool register)
        {
            _number.AfterEnterEditMode -= Number_AfterEnterEditMode;
            _number.AfterEnterEditMode += Number_AfterEnterEditMode;
            RegisterClickHandler(_toolStripMenuItemReset, ResetMenuItem_Click, register);
            RegisterValidatedHandler(_discount, Discount_Validated, register);
        }

        /// <summary>
        /// Setting the text to null lets the NullText placeholder appear, and the number's error
        /// icon is cleared along with it.
        /// </summary>
        private void ResetInvoiceNumber()
        {
            _number.Text = null;
            _invoiceErrorProvider.SetError(_number, "");
        }

        /// <summary>
        /// Attaches or detaches a Click handler according to the flag.
        /// </summary>
        private static void RegisterClickHandler(ToolStripItem control, EventHandler eventHandler, bool register)
        {
            if (register)
                control.Click += eventHandler;
            else
                control.Click -= eventHandler;
        }

        /// <summary>
        /// Attaches or detaches a Validated handler according to the flag.
        /// </summary>
        private static void RegisterValidatedHandler(Control control, EventHandler eventHandler, bool register)
        {
            if (register)
                control.Validated += eventHandler;
            else
                control.Validated -= eventHandler;
        }

        /// <summary>
        /// Skips the check when the view is inactive, when the invoice is not editable or when the
        /// date equals the last one checked (object.Equals also handles two nulls). The date is
        /// recorded before validating, so the same rejected date is reported only once.
        /// </summary>
        private void ValidateInvoiceDate(DateTime? invoiceDate)
        {
            if (!_viewActive || !Invoice.IsEditableInvoice || object.Equals(_lastDate, invoiceDate))
                return;
            _lastDate = invoiceDate;
            if (PracticeSchema.TableModules.Invoice.ValidateInvoiceDate(ServiceManager.CurrentAuthorization.Privileges, FirmSettings.Instance,
                    invoiceDate))
                return;
            // BeginInvoke defers the message until the current event has finished. Focus then goes
            // back to the date so the user can correct it.
            BeginInvoke(new MethodInvoker(() =>
            {
                MessageBox.Show(this,
                    PracticeSchema.TableModules.Invoice.GetBillingPriorPeriodSecurityError(ServiceManager.CurrentDataService.LanguageProvider
                        .Language), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                _date.Focus();
            }));
        }

        /// <summary>
        /// Rebinds only when the dialog reports a change, so the totals on this tab pick up the new
        /// adjustment.
        /// </summary>
        protected override void HandleAddAdjustmentEntry_Click(object sender, EventArgs e)
        {
            if (!ShowAddAdjustmentEntryDialog(null))
                return;
            _invoiceModelBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Rebinds only after a confirmed reallocation.
        /// </summary>
        protected override void HandleAllocateAdjustmentToDifferentStaff_Click(object sender, EventArgs e)
        {
            if (!ShowAllocateAdjustmentToDifferentStaffDialog())
                return;
            _invoiceModelBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Allocation to another staff member is offered only for an editable invoice whose
        /// TotalBilled and TimeAdjusted both have values.
        /// </summary>
        protected override void SetMenuItemsEnabledState()
        {
            MenuItemAllocateAdjustmentToDifferentStaff.Enabled = Invoice.IsEditableInvoice &&
                                                                 Invoice.TotalBilled.HasValue &&
                                                                 Invoice.TimeAdjusted.HasValue;
        }

        /// <summary>
        /// Pointing the binding source at the new model rebinds every field added in
        /// AddDataBindings.
        /// </summary>
        protected override void InvoiceModelChanged()
        {
            _invoiceModelBindingSource.DataSource = Invoice;
        }

        /// <summary>
        /// Outside the designer, this clears the designer's "0.00" placeholders from the
        /// display-only fields, restricts the number for users without the invoice privilege, hooks
        /// the model and fills in captions.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                var empty = string.Empty;
                _timeWipAmt.Text = empty;
                _expenseWipAmt.Text = empty;
                _progressWipAmt.Text = empty;
                _totalWipAmt.Text = empty;
                _totalCarryover.Text = empty;
                _progressCarryover.Text = empty;
                _expenseCarryover.Text = empty;
                _timeCarryover.Text = empty;
                _surcharge.Text = empty;
                _salesTax.Text = empty;
                _serviceTax.Text = empty;
                _invoiceTotal.Text = empty;
                _appliedAmount.Text = empty;
                _openCreditBalance.Text = empty;
                _progressBilled.Text = empty;
                if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges
                        .CSP_Data_Billing_Invoice))
                {
                    _number.ReadOnly = true;
                    _toolStripMenuItemReset.Enabled = false;
                }

                // The handler is attached to the Invoice present at load time.
                Invoice.ReportDefinitionKEYClearComposeValidating +=
                    InvoiceModel_ReportDefinitionKeyClearComposeValidating;
                RegisterEventHandlers(true);
                PerformTranslation();
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Builds a new array on each read. Index 0 is the normal number caption and index 1 the
        /// zero-number caption; the picker handlers compare its text against these entries.
        /// </summary>
        private static string[] LedgerEntrySubtypeItems
        {
            get
            {
                return
                [
                    BillingStrings.DetailBilling_NumberLabel,
                    BillingStrings.DetailBilling_ZeroNumberLabel
                ];
            }
        }

        /// <summary>
        /// Fills every caption from resources and glossary terms. The last step recomputes the
        /// grid's scroll size, because the new texts can change its preferred size.
        /// </summary>
        public void PerformTranslation()
        {
            var uiCulture = Formatter.CurrentUICulture;
            var glossaryTerms = GlossaryTerms.Instance;
            var singular = glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Singular;
            _number.NullText = BillingStrings.Billing_NextAvailableInvoiceNumberNullText;
            _ledgerEntrySubypePicker.Items = LedgerEntrySubtypeItems;
            // Sizes the picker from the item texts.
            _ledgerEntrySubypePicker.SetMinimumSize(LedgerEntrySubtypeItems);
            entry_numberLabel.Text = BillingStrings.DetailBilling_NumberLabel;
            referenceLabel.Text = ControlStrings.InvoiceSearchTextBox_ReferenceColumnHeader;
            invoice_formatLabel.Text = BillingStrings.DetailBilling_FormatLabel;
            entry_dateLabel.Text = BillingStrings.NonbillableView_DateCheckboxText;
            due_dateLabel.Text = BillingStrings.DetailBilling_DueDateColumnCaption;
            _applyOpenCreditsHeaderLabel.Text = BillingStrings.PaymentApplicationForm_Title;
            _openCreditBalanceLABEL.Text = BillingStrings.DetailBilling_OpenCreditBalanceLabel;
            _appliedAmountLABEL.Text = Strings.AppliedAmountsForm_AppliedAmount;
            _officeLabel.Text = singular;
            headerLabel1.Text = BillingStrings.DetailBilling_InvoiceNotesLabel;
            label1.Text = BillingStrings.DetailBilling_TimeLabel;
            label2.Text = BillingStrings.DetailBilling_ExpensesLabel;
            label3.Text = BillingStrings.DetailBilling_ProgressLabel;
            label4.Text = BillingStrings.DetailBilling_WIPAmountLabel;
            label5.Text = BillingStrings.Billing_DetailBilling_TimeExpenseTab_BilledLabelText;
            label6.Text = BillingStrings.SmartBillForm_AdjustedLabelText;
            label7.Text = BillingStrings.SmartBillForm_CarryoverLabelText;
            label8.Text = BillingStrings.DetailBilling_TotalLabel;
            headerLabel9.Text = SetupStrings.ClientSetupControl_BillingInstructions;
            label13.Text = BillingStrings.DetailBilling_SurchargeLabel;
            label14.Text = BillingStrings.DetailBilling_DiscountLabel;
            label15.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.SalesTax).Singular;
            label16.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.ServiceTax).Singular;
            label17.Text = BillingStrings.DetailBilling_InvoiceTotalLabel;
            headerLabel11.Text = BillingStrings.DetailBilling_InvoiceInfoLabel;
            headerLabel12.Text = StringFormatter.Format(SetupStrings.ClientSetupControl_ClientInformation,
                glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular);
            label26.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Client", "client_id");
            label28.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Client", "description");
            _officeLabel.Text = singular;
            _toolStripMenuItemReset.Text = BillingStrings.DetailBilling_ResetMenuItem;
            _progressBtn.Text = SetupStrings.ClientSetupContactSelectionControl_AdditionalContactButtonText;
            _openCreditBalanceButton.Text =
                SetupStrings.ClientSetupContactSelectionControl_AdditionalContactButtonText;
            // Autoscroll is set from the preferred size after all texts are in place.
            Tools.SetAutoScroll(tableLayoutPanel1, tableLayoutPanel1.PreferredSize);
        }

        /// <summary>
        /// Rebinds only when the progress dialog reports a change.
        /// </summary>
        private void ProgressBtn_Click(object sender, EventArgs e)
        {
            if (!ShowProgressDialog(null))
                return;
            _invoiceModelBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// When the application view reports a change, the invoice is marked dirty so the change
        /// gets saved, and the applied amount is refreshed. The open balance text is left as it
        /// was.
        /// </summary>
        private void OpenCreditBalanceButton_Click(object sender, EventArgs e)
        {
            if (!_paymentApplier.ShowApplicationView(Invoice, FindForm()))
                return;
            Invoice.IsDirty = true;
            UpdateAppliedAmountText();
        }

        private void ResetMenuItem_Click(object sender, EventArgs e)
        {
            ResetInvoiceNumber();
        }

        /// <summary>
        /// Changing the format would drop composed invoice changes. Answering No puts the old key
        /// back into the combo and cancels; answering Yes closes the composed invoice on the
        /// ComposeTab item.
        /// </summary>
        private void InvoiceModel_ReportDefinitionKeyClearComposeValidating(object sender, CancelEventArgs e)
        {
            var loseChangesAnswer = MessageBox.Show(BillingStrings.DetailBillingSummaryView_LoseComposeChangesPrompt,
                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (loseChangesAnswer == DialogResult.No)
            {
                _format.Value = Invoice.ReportDefinitionKEY;
                e.Cancel = true;
            }
            else
            {
                WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab").CloseComposedInvoice();
            }
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            SetMenuItemsEnabledState();
        }

        /// <summary>
        /// Selects the whole number on entering edit mode, so typing replaces it.
        /// </summary>
        private void Number_AfterEnterEditMode(object sender, EventArgs e)
        {
            _number.SelectionStart = 0;
            _number.SelectionLength = _number.Text.Length;
        }

        /// <summary>
        /// After a discount edit, the current item is refreshed so the dependent totals show their
        /// new values.
        /// </summary>
        private void Discount_Validated(object sender, EventArgs e)
        {
            _invoiceModelBindingSource.ResetCurrentItem();
        }

        /// <summary>
        /// Ignores changes pushed in while an invoice is loading; HandleNavigateEvent runs its own
        /// check.
        /// </summary>
        private void Date_ValueChanged(object sender, EventArgs e)
        {
            if (_inHandleNavigateEvent.Value)
                return;
            ValidateInvoiceDate(_date.Value as DateTime?);
        }

        /// <summary>
        /// Records the text as editing starts, so the exit handler can tell whether the user
        /// changed anything.
        /// </summary>
        private void textEditorControlBase_BeforeEnterEditMode(object sender, CancelEventArgs e)
        {
            if (!(sender is TextEditorControlBase textEditorControlBase))
                return;
            _textPriorToSpellCheck = textEditorControlBase.Text;
        }

        /// <summary>
        /// Runs only with the auto spell-check preference on, for a text editor whose text changed.
        /// The corrected text is written back and EndEdit commits it to the model.
        /// </summary>
        private void textEditorControlBase_AfterExitEditMode(object sender, EventArgs e)
        {
            if (!UserPreferences.Instance.BillingAutoCheckSpelling)
                return;
            var textEditorControlBase = sender as TextEditorControlBase;
            if (textEditorControlBase == null)
                return;
            var text = textEditorControlBase.Text;
            if (text == _textPriorToSpellCheck)
                return;
            var corrected = SpellCheckDialog.CheckSpelling(text);
            textEditorControlBase.Text = corrected;
            _invoiceModelBindingSource.EndEdit();
        }

        private void UpdateFirmSettingsLayout()
        {
            // Separate zero numbering swaps the plain number label for the picker in the number
            // row, and the hidden control is parked in the other row. The Garrirel layout never
            // uses the picker; it uses the invoice type combo instead.
            var useSubtypePicker = FirmSettings.Instance.SeparateZeroInvoiceNumbering && !ServiceManager.IsDigita;
            // Worked example outside Garrirel with the setting on: the picker moves to row 4 and
            // the label is parked at row 8. With the setting off, the two swap.
            entry_numberLabel.Visible = !useSubtypePicker;
            _ledgerEntrySubypePicker.Visible = useSubtypePicker;
            if (useSubtypePicker)
            {
                tableLayoutPanel1.SetRow(_ledgerEntrySubypePicker, _numberLabelRow);
                tableLayoutPanel1.SetRow(entry_numberLabel, _hiddenNumberLabelRow);
            }
            else
            {
                tableLayoutPanel1.SetRow(_ledgerEntrySubypePicker, _hiddenNumberLabelRow);
                tableLayoutPanel1.SetRow(entry_numberLabel, _numberLabelRow);
            }

            // Only the Garrirel layout has the type combo, so only there is its list reloaded when
            // settings change.
            if (!ServiceManager.IsDigita)
                return;
            _garrirelInvoiceType.DefinedList = DropDownListManager.DefinedLists.InvoiceType;
            _garrirelInvoiceType.ConfigureDropDownList();
        }

        /// <summary>
        /// Reapplies the layout whenever firm settings change.
        /// </summary>
        private void FirmSettings_FirmSettingsChanged(object sender, EventArgs e)
        {
            UpdateFirmSettingsLayout();
        }

        /// <summary>
        /// Ignores text set during navigation, text changes while separate zero numbering is off,
        /// and the brand id "DPM". Any other pick maps the zero caption to Payment and everything
        /// else to Invoice.
        /// </summary>
        private void LedgerEntrySubypePickerOnTextChanged(object sender, EventArgs eventArgs)
        {
            if (_inHandleNavigateEvent.Value || !FirmSettings.Instance.SeparateZeroInvoiceNumbering ||
                BrandManager.BrandId == "DPM")
                return;
            var ledgerEntrySubtype = _ledgerEntrySubypePicker.Text == LedgerEntrySubtypeItems[1]
                ? LedgerEntrySubtype.Payment
                : LedgerEntrySubtype.Invoice;
            if (Invoice.LedgerEntrySubtype == ledgerEntrySubtype)
                return;
            Invoice.LedgerEntrySubtype = ledgerEntrySubtype;
            // A change of subtype clears the invoice number.
            Invoice.InvoiceNumber = null;
        }

        /// <summary>
        /// A null combo value falls back to Invoice. A change of subtype clears the invoice number,
        /// the same way as with the picker.
        /// </summary>
        private void GarrirelInvoiceTypeOnValueChanged(object sender, EventArgs eventArgs)
        {
            if (!ServiceManager.IsDigita)
                return;
            var value = (int?)_garrirelInvoiceType.Value;
            var ledgerEntrySubtype = value.HasValue
                ? (LedgerEntrySubtype)value.Value
                : LedgerEntrySubtype.Invoice;
            if (Invoice.LedgerEntrySubtype == ledgerEntrySubtype)
                return;
            Invoice.LedgerEntrySubtype = ledgerEntrySubtype;
            Invoice.InvoiceNumber = null;
        }

        /// <summary>
        /// Detaches from the static firm-settings event along with disposing the components, so the
        /// view is not kept alive by it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer-built layout. The grid's row and column indexes set here are read by the
        /// constructor, InitializeGarrirelComponents and UpdateFirmSettingsLayout, so moving a
        /// control here changes their results.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var appearance1 = new Infragistics.Win.Appearance();
            var appearance2 = new Infragistics.Win.Appearance();
            var appearance3 = new Infragistics.Win.Appearance();
            var appearance4 = new Infragistics.Win.Appearance();
            var appearance5 = new Infragistics.Win.Appearance();
            var appearance6 = new Infragistics.Win.Appearance();
            var appearance7 = new Infragistics.Win.Appearance();
            var appearance8 = new Infragistics.Win.Appearance();
            var appearance9 = new Infragistics.Win.Appearance();
            var appearance10 = new Infragistics.Win.Appearance();
            var appearance11 = new Infragistics.Win.Appearance();
            var appearance12 = new Infragistics.Win.Appearance();
            var appearance13 = new Infragistics.Win.Appearance();
            var appearance14 = new Infragistics.Win.Appearance();
            var appearance15 = new Infragistics.Win.Appearance();
            var appearance16 = new Infragistics.Win.Appearance();
            var appearance17 = new Infragistics.Win.Appearance();
            var appearance18 = new Infragistics.Win.Appearance();
            var appearance19 = new Infragistics.Win.Appearance();
            var appearance20 = new Infragistics.Win.Appearance();
            var appearance22 = new Infragistics.Win.Appearance();
            var appearance23 = new Infragistics.Win.Appearance();
            var appearance24 = new Infragistics.Win.Appearance();
            var appearance25 = new Infragistics.Win.Appearance();
            var appearance26 = new Infragistics.Win.Appearance();
            var appearance27 = new Infragistics.Win.Appearance();
            entry_numberLabel = new TelveTro.Common.Controls.CaptionLabel();
            referenceLabel = new TelveTro.Common.Controls.CaptionLabel();
            invoice_formatLabel = new TelveTro.Common.Controls.CaptionLabel();
            entry_dateLabel = new TelveTro.Common.Controls.CaptionLabel();
            due_dateLabel = new TelveTro.Common.Controls.CaptionLabel();
            _reference = new TelveTro.Common.Controls.SmartControls.SmartTextbox();
            _invoiceModelBindingSource = new System.Windows.Forms.BindingSource(components);
            _date = new TelveTro.Common.Controls.DropDownCalendar();
            _dueDate = new TelveTro.Common.Controls.DropDownCalendar();
            _comments = new TelveTro.Common.Controls.SmartControls.SmartTextbox();
            headerLabel1 = new TelveTro.Common.Controls.HeaderLabel();
            _timeBilled = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            label1 = new TelveTro.Common.Controls.CaptionLabel();
            label2 = new TelveTro.Common.Controls.CaptionLabel();
            label3 = new TelveTro.Common.Controls.CaptionLabel();
            label4 = new TelveTro.Common.Controls.CaptionLabel();
            label5 = new TelveTro.Common.Controls.CaptionLabel();
            label6 = new TelveTro.Common.Controls.CaptionLabel();
            label7 = new TelveTro.Common.Controls.CaptionLabel();
            _timeAdjusted = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _expenseBilled = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _expenseAdjusted = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _timeWipAmt = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _expenseWipAmt = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _progressWipAmt = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            label8 = new TelveTro.Common.Controls.CaptionLabel();
            _totalWipAmt = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _progressBtn = new System.Windows.Forms.Button();
            _totalBilled = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _totalAdjusted = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            headerLabel2 = new TelveTro.Common.Controls.HeaderLabel();
            headerLabel3 = new TelveTro.Common.Controls.HeaderLabel();
            headerLabel4 = new TelveTro.Common.Controls.HeaderLabel();
            headerLabel5 = new TelveTro.Common.Controls.HeaderLabel();
            headerLabel6 = new TelveTro.Common.Controls.HeaderLabel();
            headerLabel9 = new TelveTro.Common.Controls.HeaderLabel();
            _billingInstructions = new TelveTro.Common.Controls.SmartControls.SmartTextbox();
            _totalCarryover = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _progressCarryover = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _expenseCarryover = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _timeCarryover = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            label13 = new TelveTro.Common.Controls.CaptionLabel();
            label14 = new TelveTro.Common.Controls.CaptionLabel();
            label15 = new TelveTro.Common.Controls.CaptionLabel();
            label16 = new TelveTro.Common.Controls.CaptionLabel();
            label17 = new TelveTro.Common.Controls.CaptionLabel();
            _discount = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _surcharge = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _salesTax = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _serviceTax = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _invoiceTotal = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _applyOpenCreditsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            _openCreditBalanceLABEL = new TelveTro.Common.Controls.CaptionLabel();
            _appliedAmountLABEL = new TelveTro.Common.Controls.CaptionLabel();
            _openCreditBalanceButton = new System.Windows.Forms.Button();
            _appliedAmount = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _openCreditBalance = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            headerLabel11 = new TelveTro.Common.Controls.HeaderLabel();
            headerLabel12 = new TelveTro.Common.Controls.HeaderLabel();
            label26 = new TelveTro.Common.Controls.CaptionLabel();
            _clientId = new TelveTro.Common.Controls.CaptionLabel();
            label28 = new TelveTro.Common.Controls.CaptionLabel();
            _clientSort = new TelveTro.Common.Controls.CaptionLabel();
            _number = new TelveTro.Common.Controls.SmartControls.SmartTextbox();
            _invoiceNumberContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
            _toolStripMenuItemReset = new System.Windows.Forms.ToolStripMenuItem();
            _progressBilled = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _format = new TelveTro.Practice.Presentation.Setup.SmartCombo();
            headerLabel13 = new TelveTro.Common.Controls.HeaderLabel();
            headerLabel14 = new TelveTro.Common.Controls.HeaderLabel();
            _invoiceErrorProvider = new System.Windows.Forms.ErrorProvider(components);
            _contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
            _officeLabel = new TelveTro.Common.Controls.CaptionLabel();
            _officeSearchTextBox = new TelveTro.Practice.Controls.Grid.OfficeSearchTextBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            _ledgerEntrySubypePicker = new TelveTro.Common.Controls.ContextMenuButtonWithTableLayout();
            smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_reference).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_invoiceModelBindingSource).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_date).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_dueDate).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_comments).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_timeBilled).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_timeAdjusted).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_expenseBilled).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_expenseAdjusted).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_timeWipAmt).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_expenseWipAmt).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_progressWipAmt).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_totalWipAmt).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_totalBilled).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_totalAdjusted).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_billingInstructions).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_totalCarryover).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_progressCarryover).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_expenseCarryover).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_timeCarryover).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_discount).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_surcharge).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_salesTax).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_serviceTax).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_invoiceTotal).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_appliedAmount).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_openCreditBalance).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_number).BeginInit();
            _invoiceNumberContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_progressBilled).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_format).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_invoiceErrorProvider).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_officeSearchTextBox).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // smartPanelControl
            // 
            smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            smartPanelControl.ContextMenuStrip = _contextMenuStrip;
            smartPanelControl.Controls.Add(tableLayoutPanel1);
            smartPanelControl.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            smartPanelControl.Location = new System.Drawing.Point(1, 1);
            smartPanelControl.Margin = new System.Windows.Forms.Padding(0);
            smartPanelControl.Size = new System.Drawing.Size(732, 474);
            smartPanelControl.Visible = false;
            // 
            // entry_numberLabel
            // 
            entry_numberLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            entry_numberLabel.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(entry_numberLabel, 2);
            entry_numberLabel.Location = new System.Drawing.Point(19, 162);
            entry_numberLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            entry_numberLabel.Name = "entry_numberLabel";
            entry_numberLabel.Size = new System.Drawing.Size(102, 15);
            entry_numberLabel.TabIndex = 6;
            // 
            // referenceLabel
            // 
            referenceLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            referenceLabel.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(referenceLabel, 2);
            referenceLabel.Location = new System.Drawing.Point(19, 106);
            referenceLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            referenceLabel.Name = "referenceLabel";
            referenceLabel.Size = new System.Drawing.Size(102, 15);
            referenceLabel.TabIndex = 10;
            // 
            // invoice_formatLabel
            // 
            invoice_formatLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            invoice_formatLabel.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(invoice_formatLabel, 2);
            invoice_formatLabel.Location = new System.Drawing.Point(19, 130);
            invoice_formatLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            invoice_formatLabel.Name = "invoice_formatLabel";
            invoice_formatLabel.Size = new System.Drawing.Size(102, 15);
            invoice_formatLabel.TabIndex = 14;
            // 
            // entry_dateLabel
            // 
            entry_dateLabel.AutoSize = true;
            entry_dateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            entry_dateLabel.Location = new System.Drawing.Point(343, 82);
            entry_dateLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            entry_dateLabel.Name = "entry_dateLabel";
            entry_dateLabel.Size = new System.Drawing.Size(86, 15);
            entry_dateLabel.TabIndex = 8;
            // 
            // due_dateLabel
            // 
            due_dateLabel.AutoSize = true;
            due_dateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            due_dateLabel.Location = new System.Drawing.Point(343, 106);
            due_dateLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            due_dateLabel.Name = "due_dateLabel";
            due_dateLabel.Size = new System.Drawing.Size(86, 15);
            due_dateLabel.TabIndex = 12;
            // 
            // _reference
            // 
            _reference.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(_reference, 4);
            _reference.Location = new System.Drawing.Point(127, 103);
            _reference.MaxLength = 30;
            _reference.Name = "_reference";
            _reference.Size = new System.Drawing.Size(206, 21);
            _reference.TabIndex = 11;
            // 
            // _invoiceModelBindingSource
            // 
            _invoiceModelBindingSource.DataSource = typeof(TelveTro.Practice.Billing.Models.InvoiceModel);
            // 
            // _date
            // 
            _date.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _date.Location = new System.Drawing.Point(439, 79);
            _date.MinimumSize = new System.Drawing.Size(74, 0);
            _date.Name = "_date";
            _date.NonAutoSizeHeight = 21;
            _date.Size = new System.Drawing.Size(86, 18);
            _date.TabIndex = 9;
            _date.Value = new DateTime(2006, 7, 26, 0, 0, 0, 0);
            _date.ValueChanged += Date_ValueChanged;
            // 
            // _dueDate
            // 
            _dueDate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _dueDate.Location = new System.Drawing.Point(439, 103);
            _dueDate.MinimumSize = new System.Drawing.Size(74, 0);
            _dueDate.Name = "_dueDate";
            _dueDate.NonAutoSizeHeight = 21;
            _dueDate.Size = new System.Drawing.Size(86, 18);
            _dueDate.TabIndex = 13;
            _dueDate.Value = new DateTime(2006, 7, 26, 0, 0, 0, 0);
            // 
            // _comments
            // 
            _comments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(_comments, 4);
            _comments.Location = new System.Drawing.Point(547, 255);
            _comments.MaxLength = 1073741823;
            _comments.Multiline = true;
            _comments.Name = "_comments";
            tableLayoutPanel1.SetRowSpan(_comments, 6);
            _comments.Size = new System.Drawing.Size(174, 136);
            _comments.TabIndex = 61;
            _comments.BeforeEnterEditMode += textEditorControlBase_BeforeEnterEditMode;
            _comments.AfterExitEditMode += textEditorControlBase_AfterExitEditMode;
            // 
            // headerLabel1
            // 
            headerLabel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(headerLabel1, 6);
            headerLabel1.Location = new System.Drawing.Point(539, 231);
            headerLabel1.Margin = new System.Windows.Forms.Padding(3);
            headerLabel1.Name = "headerLabel1";
            headerLabel1.Size = new System.Drawing.Size(190, 18);
            headerLabel1.TabIndex = 60;
            headerLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _timeBilled
            // 
            _timeBilled.AllowDBNull = true;
            _timeBilled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance1.TextHAlignAsString = "Right";
            _timeBilled.Appearance = appearance1;
            _timeBilled.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _timeBilled.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _timeBilled.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            _timeBilled.Location = new System.Drawing.Point(223, 183);
            _timeBilled.MaxLength = 25;
            _timeBilled.MaxValue = new decimal(new int[]
            {
                -1,
                int.MaxValue,
                0,
                262144
            });
            _timeBilled.MinValue = new decimal(new int[]
            {
                0,
                int.MinValue,
                0,
                -2147221504
            });
            _timeBilled.Name = "_timeBilled";
            _timeBilled.Size = new System.Drawing.Size(86, 21);
            _timeBilled.TabIndex = 24;
            // 
            // label1
            // 
            label1.AddColon = false;
            label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label1, 2);
            label1.Location = new System.Drawing.Point(19, 186);
            label1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(102, 15);
            label1.TabIndex = 22;
            // 
            // label2
            // 
            label2.AddColon = false;
            label2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label2.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label2, 2);
            label2.Location = new System.Drawing.Point(19, 210);
            label2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(102, 15);
            label2.TabIndex = 27;
            // 
            // label3
            // 
            label3.AddColon = false;
            label3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label3.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label3, 2);
            label3.Location = new System.Drawing.Point(19, 234);
            label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(102, 15);
            label3.TabIndex = 32;
            // 
            // label4
            // 
            label4.AddColon = false;
            label4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(127, 159);
            label4.Margin = new System.Windows.Forms.Padding(3);
            label4.MinimumSize = new System.Drawing.Size(86, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(86, 18);
            label4.TabIndex = 18;
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            label5.AddColon = false;
            label5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(223, 159);
            label5.Margin = new System.Windows.Forms.Padding(3);
            label5.MinimumSize = new System.Drawing.Size(86, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(86, 18);
            label5.TabIndex = 19;
            label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            label6.AddColon = false;
            label6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(343, 159);
            label6.Margin = new System.Windows.Forms.Padding(3);
            label6.MinimumSize = new System.Drawing.Size(86, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(86, 18);
            label6.TabIndex = 20;
            label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            label7.AddColon = false;
            label7.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(439, 159);
            label7.Margin = new System.Windows.Forms.Padding(3);
            label7.MinimumSize = new System.Drawing.Size(86, 0);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(86, 18);
            label7.TabIndex = 21;
            label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _timeAdjusted
            // 
            _timeAdjusted.AllowDBNull = true;
            _timeAdjusted.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance2.TextHAlignAsString = "Right";
            _timeAdjusted.Appearance = appearance2;
            _timeAdjusted.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _timeAdjusted.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _timeAdjusted.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            _timeAdjusted.Location = new System.Drawing.Point(343, 183);
            _timeAdjusted.MaxLength = 25;
            _timeAdjusted.MaxValue = new decimal(new int[]
            {
                -1,
                int.MaxValue,
                0,
                262144
            });
            _timeAdjusted.MinValue = new decimal(new int[]
            {
                0,
                int.MinValue,
                0,
                -2147221504
            });
            _timeAdjusted.Name = "_timeAdjusted";
            _timeAdjusted.Size = new System.Drawing.Size(86, 21);
            _timeAdjusted.TabIndex = 25;
            // 
            // _expenseBilled
            // 
            _expenseBilled.AllowDBNull = true;
            _expenseBilled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance3.TextHAlignAsString = "Right";
            _expenseBilled.Appearance = appearance3;
            _expenseBilled.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _expenseBilled.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _expenseBilled.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            _expenseBilled.Location = new System.Drawing.Point(223, 207);
            _expenseBilled.MaxLength = 25;
            _expenseBilled.MaxValue = new decimal(new int[]
            {
                -1,
                int.MaxValue,
                0,
                262144
            });
            _expenseBilled.MinValue = new decimal(new int[]
            {
                0,
                int.MinValue,
                0,
                -2147221504
            });
            _expenseBilled.Name = "_expenseBilled";
            _expenseBilled.Size = new System.Drawing.Size(86, 21);
            _expenseBilled.TabIndex = 29;
            // 
            // _expenseAdjusted
            // 
            _expenseAdjusted.AllowDBNull = true;
            _expenseAdjusted.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance4.TextHAlignAsString = "Right";
            _expenseAdjusted.Appearance = appearance4;
            _expenseAdjusted.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _expenseAdjusted.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _expenseAdjusted.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            _expenseAdjusted.Location = new System.Drawing.Point(343, 207);
            _expenseAdjusted.MaxLength = 25;
            _expenseAdjusted.MaxValue = new decimal(new int[]
            {
                -1,
                int.MaxValue,
                0,
                262144
            });
            _expenseAdjusted.MinValue = new decimal(new int[]
            {
                0,
                int.MinValue,
                0,
                -2147221504
            });
            _expenseAdjusted.Name = "_expenseAdjusted";
            _expenseAdjusted.Size = new System.Drawing.Size(86, 21);
            _expenseAdjusted.TabIndex = 30;
            // 
            // _timeWipAmt
            // 
            _timeWipAmt.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance5.TextHAlignAsString = "Right";
            _timeWipAmt.Appearance = appearance5;
            _timeWipAmt.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _timeWipAmt.Location = new System.Drawing.Point(127, 183);
            _timeWipAmt.Name = "_timeWipAmt";
            _timeWipAmt.ReadOnly = true;
            _timeWipAmt.Size = new System.Drawing.Size(86, 21);
            _timeWipAmt.TabIndex = 23;
            _timeWipAmt.TabStop = false;
            _timeWipAmt.Text = "0.00";
            // 
            // _expenseWipAmt
            // 
            _expenseWipAmt.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance6.TextHAlignAsString = "Right";
            _expenseWipAmt.Appearance = appearance6;
            _expenseWipAmt.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _expenseWipAmt.Location = new System.Drawing.Point(127, 207);
            _expenseWipAmt.Name = "_expenseWipAmt";
            _expenseWipAmt.ReadOnly = true;
            _expenseWipAmt.Size = new System.Drawing.Size(86, 21);
            _expenseWipAmt.TabIndex = 28;
            _expenseWipAmt.TabStop = false;
            _expenseWipAmt.Text = "0.00";
            // 
            // _progressWipAmt
            // 
            _progressWipAmt.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance7.TextHAlignAsString = "Right";
            _progressWipAmt.Appearance = appearance7;
            _progressWipAmt.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _progressWipAmt.Location = new System.Drawing.Point(127, 231);
            _progressWipAmt.Name = "_progressWipAmt";
            _progressWipAmt.ReadOnly = true;
            _progressWipAmt.Size = new System.Drawing.Size(86, 21);
            _progressWipAmt.TabIndex = 33;
            _progressWipAmt.TabStop = false;
            // 
            // label8
            // 
            label8.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label8.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label8, 2);
            label8.Location = new System.Drawing.Point(19, 280);
            label8.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(102, 15);
            label8.TabIndex = 40;
            // 
            // _totalWipAmt
            // 
            _totalWipAmt.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance8.TextHAlignAsString = "Right";
            _totalWipAmt.Appearance = appearance8;
            _totalWipAmt.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _totalWipAmt.Location = new System.Drawing.Point(127, 277);
            _totalWipAmt.Name = "_totalWipAmt";
            _totalWipAmt.ReadOnly = true;
            _totalWipAmt.Size = new System.Drawing.Size(86, 21);
            _totalWipAmt.TabIndex = 41;
            _totalWipAmt.TabStop = false;
            _totalWipAmt.Text = "0.00";
            // 
            // _progressBtn
            // 
            _progressBtn.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _progressBtn.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            _progressBtn.Location = new System.Drawing.Point(312, 231);
            _progressBtn.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            _progressBtn.Name = "_progressBtn";
            _progressBtn.Size = new System.Drawing.Size(21, 21);
            _progressBtn.TabIndex = 34;
            _progressBtn.UseVisualStyleBackColor = true;
            _progressBtn.Click += ProgressBtn_Click;
            // 
            // _totalBilled
            // 
            _totalBilled.AllowDBNull = true;
            _totalBilled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance9.TextHAlignAsString = "Right";
            _totalBilled.Appearance = appearance9;
            _totalBilled.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _totalBilled.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _totalBilled.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            _totalBilled.Location = new System.Drawing.Point(223, 277);
            _totalBilled.MaxLength = 25;
            _totalBilled.MaxValue = new decimal(new int[]
            {
                -1,
                int.MaxValue,
                0,
                262144
            });
            _totalBilled.MinValue = new decimal(new int[]
            {
                0,
                int.MinValue,
                0,
                -2147221504
            });
            _totalBilled.Name = "_totalBilled";
            _totalBilled.Size = new System.Drawing.Size(86, 21);
            _totalBilled.TabIndex = 42;
            // 
            // _totalAdjusted
            // 
            _totalAdjusted.AllowDBNull = true;
            _totalAdjusted.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance10.TextHAlignAsString = "Right";
            _totalAdjusted.Appearance = appearance10;
            _totalAdjusted.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _totalAdjusted.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _totalAdjusted.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            _totalAdjusted.Location = new System.Drawing.Point(343, 277);
            _totalAdjusted.MaxLength = 25;
            _totalAdjusted.MaxValue = new decimal(new int[]
            {
                -1,
                int.MaxValue,
                0,
                262144
            });
            _totalAdjusted.MinValue = new decimal(new int[]
            {
                0,
                int.MinValue,
                0,
                -2147221504
            });
            _totalAdjusted.Name = "_totalAdjusted";
            _totalAdjusted.Size = new System.Drawing.Size(86, 21);
            _totalAdjusted.TabIndex = 43;
            // 
            // headerLabel2
            // 
            headerLabel2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel2.AutoSize = true;
            headerLabel2.Location = new System.Drawing.Point(124, 252);
            headerLabel2.Margin = new System.Windows.Forms.Padding(0);
            headerLabel2.Name = "headerLabel2";
            headerLabel2.Size = new System.Drawing.Size(92, 22);
            headerLabel2.TabIndex = 36;
            headerLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel3
            // 
            headerLabel3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel3.BackColor = System.Drawing.Color.Transparent;
            headerLabel3.Location = new System.Drawing.Point(220, 252);
            headerLabel3.Margin = new System.Windows.Forms.Padding(0);
            headerLabel3.Name = "headerLabel3";
            headerLabel3.Size = new System.Drawing.Size(92, 22);
            headerLabel3.TabIndex = 37;
            headerLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel4
            // 
            headerLabel4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel4.AutoSize = true;
            headerLabel4.Location = new System.Drawing.Point(343, 252);
            headerLabel4.Name = "headerLabel4";
            headerLabel4.Size = new System.Drawing.Size(86, 22);
            headerLabel4.TabIndex = 38;
            headerLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel5
            // 
            headerLabel5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel5.AutoSize = true;
            headerLabel5.Location = new System.Drawing.Point(436, 252);
            headerLabel5.Margin = new System.Windows.Forms.Padding(0);
            headerLabel5.Name = "headerLabel5";
            headerLabel5.Size = new System.Drawing.Size(92, 22);
            headerLabel5.TabIndex = 39;
            headerLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel6
            // 
            headerLabel6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel6.Location = new System.Drawing.Point(220, 394);
            headerLabel6.Margin = new System.Windows.Forms.Padding(0);
            headerLabel6.Name = "headerLabel6";
            headerLabel6.Size = new System.Drawing.Size(92, 22);
            headerLabel6.TabIndex = 53;
            headerLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel9
            // 
            headerLabel9.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(headerLabel9, 6);
            headerLabel9.Location = new System.Drawing.Point(539, 57);
            headerLabel9.Margin = new System.Windows.Forms.Padding(3);
            headerLabel9.Name = "headerLabel9";
            headerLabel9.Size = new System.Drawing.Size(190, 16);
            headerLabel9.TabIndex = 58;
            headerLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _billingInstructions
            // 
            _billingInstructions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(_billingInstructions, 4);
            _billingInstructions.Location = new System.Drawing.Point(547, 79);
            _billingInstructions.MinimumSize = new System.Drawing.Size(235, 0);
            _billingInstructions.Multiline = true;
            _billingInstructions.Name = "_billingInstructions";
            tableLayoutPanel1.SetRowSpan(_billingInstructions, 7);
            _billingInstructions.Size = new System.Drawing.Size(235, 146);
            _billingInstructions.TabIndex = 59;
            _billingInstructions.TabStop = false;
            _billingInstructions.BeforeEnterEditMode += textEditorControlBase_BeforeEnterEditMode;
            _billingInstructions.AfterExitEditMode += textEditorControlBase_AfterExitEditMode;
            // 
            // _totalCarryover
            // 
            _totalCarryover.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance11.TextHAlignAsString = "Right";
            _totalCarryover.Appearance = appearance11;
            _totalCarryover.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _totalCarryover.Location = new System.Drawing.Point(439, 277);
            _totalCarryover.Name = "_totalCarryover";
            _totalCarryover.ReadOnly = true;
            _totalCarryover.Size = new System.Drawing.Size(86, 21);
            _totalCarryover.TabIndex = 44;
            _totalCarryover.TabStop = false;
            _totalCarryover.Text = "0.00";
            // 
            // _progressCarryover
            // 
            _progressCarryover.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance12.TextHAlignAsString = "Right";
            _progressCarryover.Appearance = appearance12;
            _progressCarryover.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _progressCarryover.Location = new System.Drawing.Point(439, 231);
            _progressCarryover.Name = "_progressCarryover";
            _progressCarryover.ReadOnly = true;
            _progressCarryover.Size = new System.Drawing.Size(86, 21);
            _progressCarryover.TabIndex = 35;
            _progressCarryover.TabStop = false;
            // 
            // _expenseCarryover
            // 
            _expenseCarryover.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance13.TextHAlignAsString = "Right";
            _expenseCarryover.Appearance = appearance13;
            _expenseCarryover.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _expenseCarryover.Location = new System.Drawing.Point(439, 207);
            _expenseCarryover.Name = "_expenseCarryover";
            _expenseCarryover.ReadOnly = true;
            _expenseCarryover.Size = new System.Drawing.Size(86, 21);
            _expenseCarryover.TabIndex = 31;
            _expenseCarryover.TabStop = false;
            _expenseCarryover.Text = "0.00";
            // 
            // _timeCarryover
            // 
            _timeCarryover.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance14.TextHAlignAsString = "Right";
            _timeCarryover.Appearance = appearance14;
            _timeCarryover.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _timeCarryover.Location = new System.Drawing.Point(439, 183);
            _timeCarryover.Name = "_timeCarryover";
            _timeCarryover.ReadOnly = true;
            _timeCarryover.Size = new System.Drawing.Size(86, 21);
            _timeCarryover.TabIndex = 26;
            _timeCarryover.TabStop = false;
            _timeCarryover.Text = "0.00";
            // 
            // label13
            // 
            label13.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label13.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label13, 2);
            label13.Location = new System.Drawing.Point(19, 304);
            label13.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(102, 15);
            label13.TabIndex = 45;
            // 
            // label14
            // 
            label14.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label14.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label14, 2);
            label14.Location = new System.Drawing.Point(19, 328);
            label14.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(102, 15);
            label14.TabIndex = 47;
            // 
            // label15
            // 
            label15.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label15.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label15, 2);
            label15.Location = new System.Drawing.Point(19, 352);
            label15.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label15.Name = "label15";
            label15.Size = new System.Drawing.Size(102, 15);
            label15.TabIndex = 49;
            // 
            // label16
            // 
            label16.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label16.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label16, 2);
            label16.Location = new System.Drawing.Point(19, 376);
            label16.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label16.Name = "label16";
            label16.Size = new System.Drawing.Size(102, 15);
            label16.TabIndex = 51;
            // 
            // label17
            // 
            label17.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label17.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label17, 2);
            label17.Location = new System.Drawing.Point(19, 422);
            label17.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            label17.Name = "label17";
            label17.Size = new System.Drawing.Size(102, 15);
            label17.TabIndex = 54;
            // 
            // _discount
            // 
            _discount.AllowDBNull = true;
            _discount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance15.TextHAlignAsString = "Right";
            _discount.Appearance = appearance15;
            _discount.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            _discount.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
            _discount.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            _discount.Location = new System.Drawing.Point(223, 325);
            _discount.MaxLength = 25;
            _discount.MaxValue = new decimal(new int[]
            {
                -1,
                int.MaxValue,
                0,
                262144
            });
            _discount.MinValue = new decimal(new int[]
            {
                0,
                int.MinValue,
                0,
                -2147221504
            });
            _discount.Name = "_discount";
            _discount.Size = new System.Drawing.Size(86, 21);
            _discount.TabIndex = 48;
            // 
            // _surcharge
            // 
            _surcharge.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance16.TextHAlignAsString = "Right";
            _surcharge.Appearance = appearance16;
            _surcharge.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _surcharge.Location = new System.Drawing.Point(223, 301);
            _surcharge.Name = "_surcharge";
            _surcharge.ReadOnly = true;
            _surcharge.Size = new System.Drawing.Size(86, 21);
            _surcharge.TabIndex = 46;
            _surcharge.TabStop = false;
            _surcharge.Text = "0.00";
            // 
            // _salesTax
            // 
            _salesTax.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance17.TextHAlignAsString = "Right";
            _salesTax.Appearance = appearance17;
            _salesTax.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _salesTax.Location = new System.Drawing.Point(223, 349);
            _salesTax.Name = "_salesTax";
            _salesTax.ReadOnly = true;
            _salesTax.Size = new System.Drawing.Size(86, 21);
            _salesTax.TabIndex = 50;
            _salesTax.TabStop = false;
            _salesTax.Text = "0.00";
            // 
            // _serviceTax
            // 
            _serviceTax.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance18.TextHAlignAsString = "Right";
            _serviceTax.Appearance = appearance18;
            _serviceTax.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _serviceTax.Location = new System.Drawing.Point(223, 373);
            _serviceTax.Name = "_serviceTax";
            _serviceTax.ReadOnly = true;
            _serviceTax.Size = new System.Drawing.Size(86, 21);
            _serviceTax.TabIndex = 52;
            _serviceTax.TabStop = false;
            _serviceTax.Text = "0.00";
            // 
            // _invoiceTotal
            // 
            _invoiceTotal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance19.TextHAlignAsString = "Right";
            _invoiceTotal.Appearance = appearance19;
            _invoiceTotal.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _invoiceTotal.Location = new System.Drawing.Point(223, 419);
            _invoiceTotal.Name = "_invoiceTotal";
            _invoiceTotal.ReadOnly = true;
            _invoiceTotal.Size = new System.Drawing.Size(86, 21);
            _invoiceTotal.TabIndex = 55;
            _invoiceTotal.TabStop = false;
            _invoiceTotal.Text = "0.00";
            // 
            // _applyOpenCreditsHeaderLabel
            // 
            _applyOpenCreditsHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(_applyOpenCreditsHeaderLabel, 6);
            _applyOpenCreditsHeaderLabel.Location = new System.Drawing.Point(539, 397);
            _applyOpenCreditsHeaderLabel.Margin = new System.Windows.Forms.Padding(3);
            _applyOpenCreditsHeaderLabel.Name = "_applyOpenCreditsHeaderLabel";
            _applyOpenCreditsHeaderLabel.Size = new System.Drawing.Size(190, 16);
            _applyOpenCreditsHeaderLabel.TabIndex = 62;
            _applyOpenCreditsHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _openCreditBalanceLABEL
            // 
            _openCreditBalanceLABEL.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _openCreditBalanceLABEL.AutoSize = true;
            _openCreditBalanceLABEL.Location = new System.Drawing.Point(547, 422);
            _openCreditBalanceLABEL.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            _openCreditBalanceLABEL.Name = "_openCreditBalanceLABEL";
            _openCreditBalanceLABEL.Size = new System.Drawing.Size(136, 15);
            _openCreditBalanceLABEL.TabIndex = 63;
            // 
            // _appliedAmountLABEL
            // 
            _appliedAmountLABEL.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _appliedAmountLABEL.AutoSize = true;
            _appliedAmountLABEL.Location = new System.Drawing.Point(547, 446);
            _appliedAmountLABEL.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            _appliedAmountLABEL.Name = "_appliedAmountLABEL";
            tableLayoutPanel1.SetRowSpan(_appliedAmountLABEL, 3);
            _appliedAmountLABEL.Size = new System.Drawing.Size(136, 15);
            _appliedAmountLABEL.TabIndex = 66;
            // 
            // _openCreditBalanceButton
            // 
            _openCreditBalanceButton.Location = new System.Drawing.Point(778, 417);
            _openCreditBalanceButton.Margin = new System.Windows.Forms.Padding(0, 1, 2, 0);
            _openCreditBalanceButton.Name = "_openCreditBalanceButton";
            _openCreditBalanceButton.Size = new System.Drawing.Size(22, 22);
            _openCreditBalanceButton.TabIndex = 65;
            _openCreditBalanceButton.UseVisualStyleBackColor = true;
            _openCreditBalanceButton.Click += OpenCreditBalanceButton_Click;
            // 
            // _appliedAmount
            // 
            _appliedAmount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance20.TextHAlignAsString = "Right";
            _appliedAmount.Appearance = appearance20;
            _appliedAmount.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _appliedAmount.Location = new System.Drawing.Point(689, 443);
            _appliedAmount.Name = "_appliedAmount";
            _appliedAmount.ReadOnly = true;
            tableLayoutPanel1.SetRowSpan(_appliedAmount, 3);
            _appliedAmount.Size = new System.Drawing.Size(86, 21);
            _appliedAmount.TabIndex = 67;
            _appliedAmount.TabStop = false;
            _appliedAmount.Text = "0.00";
            // 
            // _openCreditBalance
            // 
            _openCreditBalance.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance22.TextHAlignAsString = "Right";
            _openCreditBalance.Appearance = appearance22;
            _openCreditBalance.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _openCreditBalance.Location = new System.Drawing.Point(689, 419);
            _openCreditBalance.Name = "_openCreditBalance";
            _openCreditBalance.ReadOnly = true;
            _openCreditBalance.Size = new System.Drawing.Size(86, 21);
            _openCreditBalance.TabIndex = 64;
            _openCreditBalance.TabStop = false;
            _openCreditBalance.Text = "0.00";
            // 
            // headerLabel11
            // 
            headerLabel11.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel11.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(headerLabel11, 12);
            headerLabel11.Location = new System.Drawing.Point(11, 57);
            headerLabel11.Margin = new System.Windows.Forms.Padding(3);
            headerLabel11.Name = "headerLabel11";
            headerLabel11.Size = new System.Drawing.Size(522, 16);
            headerLabel11.TabIndex = 5;
            headerLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel12
            // 
            headerLabel12.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(headerLabel12, 18);
            headerLabel12.Location = new System.Drawing.Point(11, 11);
            headerLabel12.Margin = new System.Windows.Forms.Padding(3);
            headerLabel12.Name = "headerLabel12";
            headerLabel12.Size = new System.Drawing.Size(718, 16);
            headerLabel12.TabIndex = 0;
            headerLabel12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label26
            // 
            label26.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label26.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(label26, 2);
            label26.Location = new System.Drawing.Point(19, 33);
            label26.Margin = new System.Windows.Forms.Padding(3);
            label26.Name = "label26";
            label26.Size = new System.Drawing.Size(102, 18);
            label26.TabIndex = 1;
            // 
            // _clientId
            // 
            _clientId.AddColon = false;
            _clientId.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _clientId.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(_clientId, 4);
            _clientId.Location = new System.Drawing.Point(127, 33);
            _clientId.Margin = new System.Windows.Forms.Padding(3);
            _clientId.Name = "_clientId";
            _clientId.Size = new System.Drawing.Size(206, 18);
            _clientId.TabIndex = 2;
            // 
            // label28
            // 
            label28.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label28.AutoSize = true;
            label28.Location = new System.Drawing.Point(343, 33);
            label28.Margin = new System.Windows.Forms.Padding(3);
            label28.Name = "label28";
            label28.Size = new System.Drawing.Size(86, 18);
            label28.TabIndex = 3;
            // 
            // _clientSort
            // 
            _clientSort.AddColon = false;
            _clientSort.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(_clientSort, 7);
            _clientSort.Location = new System.Drawing.Point(439, 33);
            _clientSort.Margin = new System.Windows.Forms.Padding(3);
            _clientSort.Name = "_clientSort";
            _clientSort.Size = new System.Drawing.Size(282, 18);
            _clientSort.TabIndex = 4;
            // 
            // _number
            // 
            _number.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(_number, 4);
            _number.ContextMenuStrip = _invoiceNumberContextMenu;
            _number.Location = new System.Drawing.Point(127, 79);
            _number.Name = "_number";
            appearance23.ForeColor = System.Drawing.Color.Gray;
            _number.NullTextAppearance = appearance23;
            _number.Size = new System.Drawing.Size(206, 21);
            _number.TabIndex = 7;
            // 
            // _invoiceNumberContextMenu
            // 
            _invoiceNumberContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { _toolStripMenuItemReset });
            _invoiceNumberContextMenu.Name = "_invoiceNumberContextMenu";
            _invoiceNumberContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            _invoiceNumberContextMenu.ShowImageMargin = false;
            _invoiceNumberContextMenu.Size = new System.Drawing.Size(43, 26);
            // 
            // _toolStripMenuItemReset
            // 
            _toolStripMenuItemReset.Name = "_toolStripMenuItemReset";
            _toolStripMenuItemReset.Size = new System.Drawing.Size(42, 22);
            // 
            // _progressBilled
            // 
            _progressBilled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance24.TextHAlignAsString = "Right";
            _progressBilled.Appearance = appearance24;
            _progressBilled.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            _progressBilled.Location = new System.Drawing.Point(223, 231);
            _progressBilled.Name = "_progressBilled";
            _progressBilled.ReadOnly = true;
            _progressBilled.Size = new System.Drawing.Size(86, 21);
            _progressBilled.TabIndex = 0;
            _progressBilled.TabStop = false;
            // 
            // _format
            // 
            _format.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _format.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            tableLayoutPanel1.SetColumnSpan(_format, 4);
            _format.DefinedList = TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.ReportDefinition;
            appearance25.BorderAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            _format.DisplayLayout.Override.CellAppearance = appearance25;
            appearance26.BackColor = System.Drawing.SystemColors.Control;
            _format.DisplayLayout.Override.RowAlternateAppearance = appearance26;
            appearance27.BorderColor = System.Drawing.SystemColors.ControlDark;
            _format.DisplayLayout.Override.RowAppearance = appearance27;
            _format.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            _format.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            _format.Location = new System.Drawing.Point(127, 127);
            _format.Name = "_format";
            _format.Size = new System.Drawing.Size(206, 22);
            _format.TabIndex = 15;
            // 
            // headerLabel13
            // 
            headerLabel13.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel13.Location = new System.Drawing.Point(220, 456);
            headerLabel13.Margin = new System.Windows.Forms.Padding(0);
            headerLabel13.Name = "headerLabel13";
            headerLabel13.Size = new System.Drawing.Size(92, 8);
            headerLabel13.TabIndex = 57;
            // 
            // headerLabel14
            // 
            headerLabel14.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            headerLabel14.Location = new System.Drawing.Point(220, 448);
            headerLabel14.Margin = new System.Windows.Forms.Padding(0);
            headerLabel14.Name = "headerLabel14";
            headerLabel14.Size = new System.Drawing.Size(92, 8);
            headerLabel14.TabIndex = 56;
            headerLabel14.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // _invoiceErrorProvider
            // 
            _invoiceErrorProvider.ContainerControl = this;
            // 
            // _contextMenuStrip
            // 
            _contextMenuStrip.Name = "_contextMenuStrip";
            _contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            _contextMenuStrip.ShowImageMargin = false;
            _contextMenuStrip.Size = new System.Drawing.Size(36, 4);
            // 
            // _officeLabel
            // 
            _officeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _officeLabel.Location = new System.Drawing.Point(343, 130);
            _officeLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            _officeLabel.Name = "_officeLabel";
            _officeLabel.Size = new System.Drawing.Size(86, 15);
            _officeLabel.TabIndex = 16;
            // 
            // _officeSearchTextBox
            // 
            _officeSearchTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _officeSearchTextBox.Location = new System.Drawing.Point(439, 127);
            _officeSearchTextBox.MinimumSize = new System.Drawing.Size(74, 0);
            _officeSearchTextBox.Name = "_officeSearchTextBox";
            _officeSearchTextBox.Size = new System.Drawing.Size(86, 21);
            _officeSearchTextBox.TabIndex = 17;
            _officeSearchTextBox.UseDescriptionForDisplayMember = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoScroll = true;
            tableLayoutPanel1.ColumnCount = 19;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.Controls.Add(_officeSearchTextBox, 11, 6);
            tableLayoutPanel1.Controls.Add(_progressWipAmt, 4, 11);
            tableLayoutPanel1.Controls.Add(headerLabel12, 1, 1);
            tableLayoutPanel1.Controls.Add(label5, 6, 8);
            tableLayoutPanel1.Controls.Add(label26, 2, 2);
            tableLayoutPanel1.Controls.Add(headerLabel1, 13, 11);
            tableLayoutPanel1.Controls.Add(_clientSort, 11, 2);
            tableLayoutPanel1.Controls.Add(_invoiceTotal, 6, 19);
            tableLayoutPanel1.Controls.Add(_totalCarryover, 11, 13);
            tableLayoutPanel1.Controls.Add(_serviceTax, 6, 17);
            tableLayoutPanel1.Controls.Add(headerLabel9, 13, 3);
            tableLayoutPanel1.Controls.Add(_salesTax, 6, 16);
            tableLayoutPanel1.Controls.Add(headerLabel11, 1, 3);
            tableLayoutPanel1.Controls.Add(_discount, 6, 15);
            tableLayoutPanel1.Controls.Add(_surcharge, 6, 14);
            tableLayoutPanel1.Controls.Add(_date, 11, 4);
            tableLayoutPanel1.Controls.Add(_number, 4, 4);
            tableLayoutPanel1.Controls.Add(referenceLabel, 2, 5);
            tableLayoutPanel1.Controls.Add(_reference, 4, 5);
            tableLayoutPanel1.Controls.Add(_dueDate, 11, 5);
            tableLayoutPanel1.Controls.Add(invoice_formatLabel, 2, 6);
            tableLayoutPanel1.Controls.Add(label8, 2, 13);
            tableLayoutPanel1.Controls.Add(_format, 4, 6);
            tableLayoutPanel1.Controls.Add(_totalAdjusted, 9, 13);
            tableLayoutPanel1.Controls.Add(_totalBilled, 6, 13);
            tableLayoutPanel1.Controls.Add(label4, 4, 8);
            tableLayoutPanel1.Controls.Add(_totalWipAmt, 4, 13);
            tableLayoutPanel1.Controls.Add(label6, 9, 8);
            tableLayoutPanel1.Controls.Add(label7, 11, 8);
            tableLayoutPanel1.Controls.Add(headerLabel4, 9, 12);
            tableLayoutPanel1.Controls.Add(label1, 2, 9);
            tableLayoutPanel1.Controls.Add(_expenseCarryover, 11, 10);
            tableLayoutPanel1.Controls.Add(headerLabel2, 4, 12);
            tableLayoutPanel1.Controls.Add(label2, 2, 10);
            tableLayoutPanel1.Controls.Add(_timeCarryover, 11, 9);
            tableLayoutPanel1.Controls.Add(_timeWipAmt, 4, 9);
            tableLayoutPanel1.Controls.Add(_timeAdjusted, 9, 9);
            tableLayoutPanel1.Controls.Add(_expenseWipAmt, 4, 10);
            tableLayoutPanel1.Controls.Add(_expenseBilled, 6, 10);
            tableLayoutPanel1.Controls.Add(_expenseAdjusted, 9, 10);
            tableLayoutPanel1.Controls.Add(label3, 2, 11);
            tableLayoutPanel1.Controls.Add(headerLabel5, 11, 12);
            tableLayoutPanel1.Controls.Add(_progressCarryover, 11, 11);
            tableLayoutPanel1.Controls.Add(_billingInstructions, 14, 4);
            tableLayoutPanel1.Controls.Add(_comments, 14, 12);
            tableLayoutPanel1.Controls.Add(_clientId, 4, 2);
            tableLayoutPanel1.Controls.Add(label28, 9, 2);
            tableLayoutPanel1.Controls.Add(entry_dateLabel, 9, 4);
            tableLayoutPanel1.Controls.Add(due_dateLabel, 9, 5);
            tableLayoutPanel1.Controls.Add(_officeLabel, 9, 6);
            tableLayoutPanel1.Controls.Add(_progressBilled, 6, 11);
            tableLayoutPanel1.Controls.Add(_timeBilled, 6, 9);
            tableLayoutPanel1.Controls.Add(_appliedAmountLABEL, 14, 20);
            tableLayoutPanel1.Controls.Add(_appliedAmount, 15, 20);
            tableLayoutPanel1.Controls.Add(_openCreditBalanceLABEL, 14, 19);
            tableLayoutPanel1.Controls.Add(_openCreditBalance, 15, 19);
            tableLayoutPanel1.Controls.Add(_openCreditBalanceButton, 16, 19);
            tableLayoutPanel1.Controls.Add(_applyOpenCreditsHeaderLabel, 13, 18);
            tableLayoutPanel1.Controls.Add(_progressBtn, 7, 11);
            tableLayoutPanel1.Controls.Add(label13, 2, 14);
            tableLayoutPanel1.Controls.Add(label14, 2, 15);
            tableLayoutPanel1.Controls.Add(label15, 2, 16);
            tableLayoutPanel1.Controls.Add(label16, 2, 17);
            tableLayoutPanel1.Controls.Add(label17, 2, 19);
            tableLayoutPanel1.Controls.Add(headerLabel3, 6, 12);
            tableLayoutPanel1.Controls.Add(headerLabel6, 6, 18);
            tableLayoutPanel1.Controls.Add(headerLabel13, 6, 22);
            tableLayoutPanel1.Controls.Add(headerLabel14, 6, 21);
            tableLayoutPanel1.Controls.Add(entry_numberLabel, 2, 8);
            tableLayoutPanel1.Controls.Add(_ledgerEntrySubypePicker, 2, 4);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 24;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(732, 474);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // _ledgerEntrySubypePicker
            // 
            _ledgerEntrySubypePicker.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _ledgerEntrySubypePicker.AutoSize = true;
            _ledgerEntrySubypePicker.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.SetColumnSpan(_ledgerEntrySubypePicker, 2);
            _ledgerEntrySubypePicker.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
            _ledgerEntrySubypePicker.Location = new System.Drawing.Point(16, 76);
            _ledgerEntrySubypePicker.Margin = new System.Windows.Forms.Padding(0);
            _ledgerEntrySubypePicker.Name = "_ledgerEntrySubypePicker";
            _ledgerEntrySubypePicker.Size = new System.Drawing.Size(108, 24);
            _ledgerEntrySubypePicker.Style = TelveTro.Common.Controls.ContextMenuButtonStyle.ActionCenter;
            _ledgerEntrySubypePicker.TabIndex = 6;
            _ledgerEntrySubypePicker.TextLabelPadding = new System.Windows.Forms.Padding(0);
            _ledgerEntrySubypePicker.TextChanged += LedgerEntrySubypePickerOnTextChanged;
            // 
            // SummaryView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "SummaryView";
            Padding = new System.Windows.Forms.Padding(1);
            Size = new System.Drawing.Size(734, 476);
            Controls.SetChildIndex(smartPanelControl, 0);
            smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_reference).EndInit();
            ((System.ComponentModel.ISupportInitialize)_invoiceModelBindingSource).EndInit();
            ((System.ComponentModel.ISupportInitialize)_date).EndInit();
            ((System.ComponentModel.ISupportInitialize)_dueDate).EndInit();
            ((System.ComponentModel.ISupportInitialize)_comments).EndInit();
            ((System.ComponentModel.ISupportInitialize)_timeBilled).EndInit();
            ((System.ComponentModel.ISupportInitialize)_timeAdjusted).EndInit();
            ((System.ComponentModel.ISupportInitialize)_expenseBilled).EndInit();
            ((System.ComponentModel.ISupportInitialize)_expenseAdjusted).EndInit();
            ((System.ComponentModel.ISupportInitialize)_timeWipAmt).EndInit();
            ((System.ComponentModel.ISupportInitialize)_expenseWipAmt).EndInit();
            ((System.ComponentModel.ISupportInitialize)_progressWipAmt).EndInit();
            ((System.ComponentModel.ISupportInitialize)_totalWipAmt).EndInit();
            ((System.ComponentModel.ISupportInitialize)_totalBilled).EndInit();
            ((System.ComponentModel.ISupportInitialize)_totalAdjusted).EndInit();
            ((System.ComponentModel.ISupportInitialize)_billingInstructions).EndInit();
            ((System.ComponentModel.ISupportInitialize)_totalCarryover).EndInit();
            ((System.ComponentModel.ISupportInitialize)_progressCarryover).EndInit();
            ((System.ComponentModel.ISupportInitialize)_expenseCarryover).EndInit();
            ((System.ComponentModel.ISupportInitialize)_timeCarryover).EndInit();
            ((System.ComponentModel.ISupportInitialize)_discount).EndInit();
            ((System.ComponentModel.ISupportInitialize)_surcharge).EndInit();
            ((System.ComponentModel.ISupportInitialize)_salesTax).EndInit();
            ((System.ComponentModel.ISupportInitialize)_serviceTax).EndInit();
            ((System.ComponentModel.ISupportInitialize)_invoiceTotal).EndInit();
            ((System.ComponentModel.ISupportInitialize)_appliedAmount).EndInit();
            ((System.ComponentModel.ISupportInitialize)_openCreditBalance).EndInit();
            ((System.ComponentModel.ISupportInitialize)_number).EndInit();
            _invoiceNumberContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_progressBilled).EndInit();
            ((System.ComponentModel.ISupportInitialize)_format).EndInit();
            ((System.ComponentModel.ISupportInitialize)_invoiceErrorProvider).EndInit();
            ((System.ComponentModel.ISupportInitialize)_officeSearchTextBox).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
