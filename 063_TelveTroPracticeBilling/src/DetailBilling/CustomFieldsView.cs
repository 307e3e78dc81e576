/*
 * Shows and edits the current invoice's custom field values in a grid on a smart panel. Values
 * load lazily. HandleNavigateEvent clears the loaded flag and sets the read-only state. Navigate
 * then fills the invoice data set through CustomFieldSetupFacade and binds the grid once, until
 * the flag is cleared again. Rebinding runs under a scoped flag, so dirty notifications it raises
 * do not mark the invoice dirty. HandleFailedSave rebinds the grid and brings this tab forward
 * when the custom value table holds row errors.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.Panel;
using TelveTro.Common.DataService;
using TelveTro.Common.Portlets;
using TelveTro.Common.Services;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.PracticeSchema.TableModules;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public class CustomFieldsView : DetailBillingViewBase
    {
        /// <summary>
        /// True once Navigate has populated and bound the current invoice's values.
        /// HandleNavigateEvent clears it so the next Navigate reloads.
        /// </summary>
        private bool _customValuesLoaded;
        private IContainer components;
        private CustomValueGrid _customValueGrid;
        /// <summary>
        /// Read by the IsDirtyChanged handler to tell rebinding by BindCustomValueGrid apart from
        /// user edits.
        /// </summary>
        private readonly DynamicallyBindable<bool> _binding = new DynamicallyBindable<bool>(false);

        public CustomFieldsView()
        {
            InitializeComponent();
            // Captions are passed as delegates that return the resource string each time they are
            // called.
            _customValueGrid.AddMenuItemText = () => Strings.CustomFieldsForm_AddInvoiceCustomFieldMenuItemText;
            _customValueGrid.EditMenuItemText = () => Strings.CustomFieldsForm_EditInvoiceCustomFieldMenuItemText;
            _customValueGrid.DeleteMenuItemText = () => Strings.CustomFieldsForm_DeleteInvoiceCustomFieldMenuItemText;
        }

        public void HandleFailedSave()
        {
            // Rebinds only if values were loaded, so a failed save does not force a load of a tab
            // that was never opened.
            if (_customValuesLoaded)
            {
                BindCustomValueGrid();
            }

            var customValueTable = Invoice.DataSet.Tables["Custom_Value"];
            // Row errors in Custom_Value place the failure in custom fields, so this tab is
            // activated to show them. The null check covers a data set where that table was never
            // populated.
            if (customValueTable != null && customValueTable.HasErrors)
            {
                var workspace = WorkItem.Workspaces["detailWorkspace"];
                var customFieldTab = WorkItem.Items.Get<CustomFieldsView>("CustomFieldsTab");
                if (workspace.ActiveSmartPart != customFieldTab)
                {
                    workspace.Activate(customFieldTab);
                }
            }
        }

        internal virtual void ClearData()
        {
            _customValueGrid.SetDataBinding(null, String.Empty);
        }

        internal void HandleNavigateEvent()
        {
            // Either condition being false makes the grid read-only: the invoice must allow edits
            // with applications and the user must hold the custom-fields edit privilege.
            _customValueGrid.ReadOnly = !Invoice.IsEditableInvoiceWithApplications || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_CustFields_Edit);
            _customValuesLoaded = false;
            // Loads at once only when this tab is active in detailWorkspace. Otherwise loading
            // waits for a later Navigate call, such as the one in ReloadData.
            if (WorkItem.Workspaces["detailWorkspace"].ActiveSmartPart == WorkItem.Items.Get<CustomFieldsView>("CustomFieldsTab"))
            {
                Navigate();
            }
        }

        internal void ReloadData()
        {
            var oldCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            try
            {
                Navigate();
                // The panel starts hidden (InitializeComponent sets Visible to false), so the
                // first reload reveals it after the data is bound.
                if (!smartPanelControl.Visible)
                {
                    smartPanelControl.Show();
                    smartPanelControl.Refresh();
                }
            }
            finally
            {
                Cursor = oldCursor;
            }
        }

        private void Navigate()
        {
            if (_customValuesLoaded)
            {
                return;
            }

            const string ownerTableName = "Invoice";
            var dataService = ServiceManager.CurrentDataService;
            var dataSet = Invoice.DataSet;
            var filterString = string.Empty;
            var ownerRowKey = Invoice.InvoiceKEY;
            CustomFieldSetupFacade.PopulateCustomFieldData(dataService, dataSet, ownerTableName, filterString, ownerRowKey, true, null);
            BindCustomValueGrid();
            // Set only after binding, so if an exception is thrown above, the next call tries
            // again.
            _customValuesLoaded = true;
        }

        private void BindCustomValueGrid()
        {
            // Binding runs inside BoundTo(true) so that the IsDirtyChanged handler, which checks
            // _binding.Value, ignores changes raised by the rebinding itself.
            using (_binding.BoundTo(true))
            {
                _customValueGrid.SetDataBinding(Invoice.DataSet, "Invoice", Invoice.InvoiceKEY);
            }
        }

        private void _customValueGrid_IsDirtyChanged(object sender, EventArgs e)
        {
            // Only user edits reach Invoice.IsDirty.
            if (!_binding.Value)
            {
                Invoice.IsDirty = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._customValueGrid = new TelveTro.Practice.Presentation.Setup.CustomValueGrid();
            this.smartPanelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._customValueGrid);
            this.smartPanelControl.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Default;
            this.smartPanelControl.Size = new System.Drawing.Size(723, 459);
            this.smartPanelControl.Visible = false;
            // 
            // _customValueGrid
            // 
            this._customValueGrid.AutoScroll = true;
            this._customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._customValueGrid.EnableOnTheFlyEditing = true;
            this._customValueGrid.Location = new System.Drawing.Point(0, 0);
            this._customValueGrid.Name = "_customValueGrid";
            this._customValueGrid.OwnerTableName = "Ledger_Entry";
            this._customValueGrid.ReadOnly = true;
            this._customValueGrid.RowKey = 0;
            this._customValueGrid.Size = new System.Drawing.Size(723, 459);
            this._customValueGrid.TabIndex = 60;
            this._customValueGrid.TabStop = false;
            this._customValueGrid.IsDirtyChanged += new System.EventHandler(this._customValueGrid_IsDirtyChanged);
            // 
            // CustomFieldsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CustomFieldsView";
            this.Size = new System.Drawing.Size(723, 459);
            this.smartPanelControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
