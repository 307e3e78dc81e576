namespace TelveTro.Practice.Billing.DetailBilling
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Glossary;
	using TelveTro.Practice.Presentation.Setup;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.TableModules.Models;

	public class LinksView : DetailBillingViewBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly IContainer components;

		/// <summary>
		/// Indicates whether links for the Invoice are loaded.
		/// </summary>
		private bool _linksLoaded;

		private LinksControl _linksControl;
		private readonly DynamicallyBindable<bool> _binding = new DynamicallyBindable<bool>(false);

		/// <summary>
		/// Initializes a new instance of the <see cref="LinksView"/> class.
		/// </summary>
		public LinksView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Handles the failed save.
		/// </summary>
		public void HandleFailedSave()
		{
			// Reload the links data if it has been displayed.
			if (_linksLoaded)
			{
				// Rebinding restores the control from the invoice data set after the failed save,
				// and only if the links were ever shown.
				BindLinksControl();
			}

			// If the links control has errors, activate this view.
			if (_linksControl.HasErrors)
			{
				// The tab is brought forward only when the links control reports errors, so a
				// failed save elsewhere leaves the current tab in place.
				var documentWorkspace = WorkItem.Workspaces["detailWorkspace"];
				var thisView = WorkItem.Items.Get<LinksView>("LinksTab");
				if ((documentWorkspace.ActiveSmartPart != thisView))
				{
					documentWorkspace.Activate(thisView);
				}
			}
		}

		/// <summary>Handles the navigation event.</summary>
		internal void HandleNavigateEvent()
		{
			_linksControl.ReadOnly = !Invoice.IsEditableInvoiceWithApplications ||
				!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_Links_Edit);
			// A new invoice invalidates the loaded links, but they load only when this tab is the
			// active one.
			_linksLoaded = false;

			// If this tab is active, navigate now.
			if (WorkItem.Workspaces["detailWorkspace"].ActiveSmartPart == WorkItem.Items.Get<LinksView>("LinksTab"))
			{
				Navigate();
			}
		}

		internal void ReloadData()
		{
			Cursor = Cursors.WaitCursor;
			try
			{
				Navigate();
				// The panel starts hidden by the designer and is shown after the first load.
				if (!smartPanelControl.Visible)
				{
					smartPanelControl.Show();
					smartPanelControl.Refresh();
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>Navigates this instance.</summary>
		private void Navigate()
		{
			// Links are fetched once per invoice; HandleNavigateEvent clears the flag so the next
			// display reloads them.
			if (!_linksLoaded)
			{
				DataSet ds = Invoice.DataSet;
				LinksControlData.Get(ServiceManager.CurrentDataService, ds, "Ledger_Entry", Invoice.InvoiceKEY);
				BindLinksControl();
				_linksLoaded = true;
			}
		}

		private void BindLinksControl()
		{
			_linksControl.LinkedTableName = "Ledger_Entry";
			// For the invoice itself the client key is already known, so the lookup skips the join
			// through Invoice; with no client key it falls back to the join.
			_linksControl.GetClientIdExpression = (int linkedItemKey) =>
			{
				if (linkedItemKey == Invoice.InvoiceKEY)
				{
					if (Invoice.ClientKEY.HasValue)
					{
						return Entities.Client.Restrict(Fields.ClientKey == Invoice.ClientKEY.Value).DropAllBut(Fields.ClientId);
					}
				}
				return Entities.Invoice.Restrict(Fields.InvoiceKey == linkedItemKey)
					.DropAllBut(Fields.ClientKey)
					.Join(Entities.Client, Fields.ClientKey)
					.DropAllBut(Fields.ClientId);
			};

			// Setting the binding flag while the data source is assigned stops the IsDirtyChanged
			// events raised by rebinding from marking the invoice as changed.
			using (_binding.BoundTo(true))
			{
				_linksControl.SetDataSource(Invoice.DataSet, Invoice.InvoiceKEY);
			}
		}

		/// <summary>
		/// Marks the invoice as changed when the links are edited.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _linksControl_IsDirtyChanged(object sender, EventArgs e)
		{
			// Only edits made by the user count; changes raised during BindLinksControl are
			// ignored here.
			if (!_binding.Value)
			{
				Invoice.IsDirty = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._linksControl = new TelveTro.Practice.Presentation.Setup.LinksControl();
			this.smartPanelControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// smartPanelControl
			// 
			this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
			this.smartPanelControl.Controls.Add(this._linksControl);
			this.smartPanelControl.Size = new System.Drawing.Size(723, 459);
			this.smartPanelControl.Visible = false;
			// 
			// _linksControl
			// 
			this._linksControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._linksControl.Location = new System.Drawing.Point(0, 0);
			this._linksControl.Name = "_linksControl";
			this._linksControl.Size = new System.Drawing.Size(723, 459);
			this._linksControl.TabIndex = 60;
			this._linksControl.IsDirtyChanged += new System.EventHandler(this._linksControl_IsDirtyChanged);
			// 
			// LinksView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "LinksView";
			this.Size = new System.Drawing.Size(723, 459);
			this.smartPanelControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
