/*
 * Hosts the invoice-editing tools shared by detail-billing views: it holds the current invoice and
 * work item, lazily builds two context-menu items, and opens the progress, adjustment and
 * staff-allocation dialogs against that invoice. Subclasses react through the virtual hooks:
 * InvoiceModelChanged runs on every invoice assignment, the click handlers back the menu items,
 * and SheetEntryKeysToAdjust limits which decisions a staff reallocation touches. Both sheet-entry
 * dialogs end in HandleSheetEntryDialogResult, which recalculates surcharge and taxes after an
 * accepted, dirty edit. The dialog methods that read BillingDecisions need Invoice set first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Billing.Models;
using TelveTro.PracticeSchema.Enumerations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.DetailBilling {
    public class DetailBillingViewBase : SmartUserControl {
        public DetailBillingViewBase() {
            InitializeComponent();
            // Runs after InitializeComponent so the designer setup cannot override it.
            smartPanelControl.HandleGlossaryChanges = false;
        }

        #region States

        private InvoiceModel _invoice = null;

        [State]
        public InvoiceModel Invoice {
            get { return _invoice; }
            // The hook fires on every assignment, including null or the same instance, so
            // overrides must tolerate both.
            set {
                _invoice = value;
                InvoiceModelChanged();
            }
        }

        private WorkItem _workItem = null;

        /// <summary>
        /// We store the work item so the toolstrip's services are available. (Headers and Entries)
        /// </summary>
        [State]
        public WorkItem WorkItem {
            get { return _workItem; }
            set { _workItem = value; }
        }
        #endregion

        #region GlossaryChanges
        
        /// <summary>
        /// Set the proper glossary terms when terms change
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguements</param>
        public override void HandleGlossaryTermsChanged(object sender, GlossaryTermsChangedEventArgs e) {
            // Reading the menu-item properties here creates them if they do not exist yet, so both
            // items always get text matching the current glossary.
            base.HandleGlossaryTermsChanged(sender, e);
            MenuItemAddAdjustmentEntry.Text = BillingStrings.DetailBillingViewBase_AddAdjustmentEntryMenuItem;
            MenuItemAllocateAdjustmentToDifferentStaff.Text = AllocateAdjustmentToDifferentStaffText;
        }
        #endregion

        #region Right Menu Items

        private ToolStripMenuItem _menuItemAddAdjustmentEntry;

        public ToolStripMenuItem MenuItemAddAdjustmentEntry {
            get {
                // Built once on first access and cached, so the Click handler is attached exactly
                // once however often the property is read.
                if (null == _menuItemAddAdjustmentEntry) {
                    _menuItemAddAdjustmentEntry = new ToolStripMenuItem();
                    _menuItemAddAdjustmentEntry.Name = "_menuItemAddAdjustmentEntry";
                    _menuItemAddAdjustmentEntry.Size = new System.Drawing.Size(163, 22);
                    _menuItemAddAdjustmentEntry.Text = BillingStrings.DetailBillingViewBase_AddAdjustmentEntryMenuItem;
                    _menuItemAddAdjustmentEntry.Click += HandleAddAdjustmentEntry_Click;
                }
                return _menuItemAddAdjustmentEntry;
            }
        }

        private ToolStripMenuItem _menuItemAllocateAdjustmentToDifferentStaff;
        public ToolStripMenuItem MenuItemAllocateAdjustmentToDifferentStaff {
            get {
                if (null == _menuItemAllocateAdjustmentToDifferentStaff) {
                    _menuItemAllocateAdjustmentToDifferentStaff = new ToolStripMenuItem();
                    _menuItemAllocateAdjustmentToDifferentStaff.Name = "_menuItemAllocateAdjustmentToDifferentStaff";
                    _menuItemAllocateAdjustmentToDifferentStaff.Size = new System.Drawing.Size(163, 22);
                    // Text comes from the glossary-dependent property, so it reflects the staff
                    // term in effect when the item is first created; later changes arrive through
                    // HandleGlossaryTermsChanged.
                    _menuItemAllocateAdjustmentToDifferentStaff.Text = AllocateAdjustmentToDifferentStaffText;
                    _menuItemAllocateAdjustmentToDifferentStaff.Click += HandleAllocateAdjustmentToDifferentStaff_Click;
                }
                return _menuItemAllocateAdjustmentToDifferentStaff;
            }
        }

        #endregion

        #region protected methods
        protected bool ShowProgressDialog(IEnumerable<SheetEntryModel> sheets) {

            BindingList<ProgressAdjustmentEntryModel> ses = new BindingList<ProgressAdjustmentEntryModel>();
            // A non-null but empty sequence opens the dialog with no rows; only null falls back to
            // the invoice's decisions.
            if(sheets != null) {
                foreach(SheetEntryModel sheet in sheets) {
                    ses.Add(new ProgressAdjustmentEntryModel(sheet));
                }
            }
            else {
                // With no sheets given, the dialog lists only the new progress-bill entries.
                foreach (BillingDecisionModel billingDecisionModel in _invoice.BillingDecisions) {
                    SheetEntryModel sheet = billingDecisionModel.SheetEntry;
                    if (SheetEntryType.ProgressBilling == sheet.SheetEntryType && sheet.IsNewProgressBill) {
                        ses.Add(new ProgressAdjustmentEntryModel(sheet));
                    }
                }
            }
            // Both dialogs share one form class; the entry type passed in tells it whether it is
            // editing progress bills or non-billing adjustments.
            using (ProgressAdjustmentEntryForm progressAdjustmentEntryForm = new ProgressAdjustmentEntryForm(ses, Invoice, SheetEntryType.ProgressBilling)) {
                return HandleSheetEntryDialogResult(progressAdjustmentEntryForm.ShowDialog(this));
            }
        }

        /// <summary>
        /// Mirrors ShowProgressDialog, except the fallback picks every adjustment sheet entry
        /// rather than new progress bills.
        /// </summary>
        protected bool ShowAddAdjustmentEntryDialog(IEnumerable<SheetEntryModel> sheets) {
            BindingList<ProgressAdjustmentEntryModel> ses = new BindingList<ProgressAdjustmentEntryModel>();
            if (sheets != null) {
                foreach (SheetEntryModel sheet in sheets) {
                    ses.Add(new ProgressAdjustmentEntryModel(sheet));
                }
            }
            else {
                foreach (BillingDecisionModel billingDecisionModel in _invoice.BillingDecisions) {
                    SheetEntryModel sheet = billingDecisionModel.SheetEntry;
                    if (sheet.IsAdjustment) {
                        ses.Add(new ProgressAdjustmentEntryModel(sheet));
                    }
                }
            }

            using (ProgressAdjustmentEntryForm progressAdjustmentEntryForm = new ProgressAdjustmentEntryForm(ses, Invoice, SheetEntryType.AdjustmentNonBillingEntry)) {
                return HandleSheetEntryDialogResult(progressAdjustmentEntryForm.ShowDialog(this));
            }
        }

        protected virtual void SetMenuItemsEnabledState() {
        }

        /// <summary>
        /// An empty list means no restriction: ShowAllocateAdjustmentToDifferentStaffDialog then
        /// moves the adjustment of every qualifying decision.
        /// </summary>
        protected virtual List<int> SheetEntryKeysToAdjust {
            get { return new List<int>(); }
        }

        protected bool ShowAllocateAdjustmentToDifferentStaffDialog() {
            StaffAdjustmentAllocationForm form = new StaffAdjustmentAllocationForm();
            // Cancelling, or confirming without a staff, returns before any decision is touched.
            if (form.ShowDialog(this) != DialogResult.OK || form.StaffKEY == null)
                return false;

            List<int> sheetEntryKeysToAdjust = SheetEntryKeysToAdjust;
            List<ProgressAdjustmentEntryModel> progressAdjustmentEntryModels = new List<ProgressAdjustmentEntryModel>();

            foreach (BillingDecisionModel billingDecisionModel in _invoice.BillingDecisions) {
                // Qualifies only billed, billable, non-adjustment entries that carry a non-zero
                // adjustment.
                if (billingDecisionModel.BillAmount.HasValue && billingDecisionModel.AdjustmentAsDecimal != 0 && !billingDecisionModel.SheetEntry.IsAdjustment && billingDecisionModel.SheetEntry.Billable) {
                    if (sheetEntryKeysToAdjust.Count == 0 || sheetEntryKeysToAdjust.Contains(billingDecisionModel.SheetEntryKEY)) {
                        // The adjustment becomes a separate entry for the chosen staff, and the
                        // original decision is rebalanced so its adjustment reads zero. Example:
                        // bill 100, adjustment -20 gives a new -20 entry, bill 100 - (-20) = 120,
                        // adjustment 0.
                        progressAdjustmentEntryModels.Add(billingDecisionModel.CreateNewBillingAdjustment(billingDecisionModel.AdjustmentAsDecimal,
                                                                                                form.StaffKEY));
                        billingDecisionModel.BillAmountAsDecimal -= billingDecisionModel.AdjustmentAsDecimal;
                        billingDecisionModel.AdjustmentAsDecimal = 0;
                    }
                }
            }

            // False means no decision qualified, so nothing was changed or saved.
            if(progressAdjustmentEntryModels.Count == 0)
                return false;

            // Saving waits until the loop ends, so every new entry is built from the decision
            // values read before any save runs.
            foreach(ProgressAdjustmentEntryModel progressAdjustmentEntryModel in progressAdjustmentEntryModels)
                progressAdjustmentEntryModel.SaveToInvoice(Invoice);
            return true;
        }

        #endregion

        protected virtual void InvoiceModelChanged() {
        }

        protected virtual void HandleAddAdjustmentEntry_Click(object sender, EventArgs e) {
        }

        protected virtual void HandleAllocateAdjustmentToDifferentStaff_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns true for any OK result even when nothing was dirty, so callers treat true as
        /// "the user accepted", not "data changed".
        /// </summary>
        private bool HandleSheetEntryDialogResult(DialogResult result) {
            if (result == DialogResult.OK) {
                // Must recalculate the decision surcharge and taxing authorities since
                // the manipulation of the adjustment entry will not automatically update
                // the tax calculations since no data bound events are raised.
                // Only perform this if required since the adjustment events are the same
                // in certain circumstances no work needs to be done.  But this will cover
                // all bases and allow the planned for new adjustment form events to be more
                // sensible with regards to performance.
                if (Invoice.IsDirty) {
                    Invoice.CalculateSurchargeAndTaxes();
                }
                return true;
            }
            return false;
        }

        public static string AllocateAdjustmentToDifferentStaffText {
            get {
                // Rebuilt on every read from the current glossary's singular staff term, formatted
                // with the current culture.
                return string.Format(Formatter.CurrentCulture, BillingStrings.DetailBillingViewBase_AllocateAdjustmentToDifferentStaffMenuItem, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff, null, null).Singular);
            }
        }

        protected override void Dispose(bool disposing) {
            // Only the designer container is disposed here; the lazily created menu items are not
            // disposed by this method.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion             
    }
}
