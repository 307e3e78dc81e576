namespace TelveTro.Practice.Billing.Recurring
{
    using System;
    using System.Collections.Generic;

    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.Filters;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.Controls.SmartControls.Combo;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Services;
    using TelveTro.Common.Settings;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Practice.Billing.Models;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Presentation.Setup;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Settings;

    using Infragistics.Win.UltraWinGrid;

    /// <summary>
    /// An instance of RecurringBillView.
    /// </summary>
    public class RecurringBillView : BillingViewBase, IRecurringBillView
    {
        /// <summary>
        /// Cached user preferences.
        /// </summary>
        private DateTime _billingWipDate;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private TelveTro.Common.Controls.DropDownCalendar _invoiceDateDropDown;
        private TelveTro.Common.Controls.CaptionLabel _invoiceDateLabel;
        private System.Windows.Forms.Panel _buttonPanel;
        private System.Windows.Forms.Button _generateInvoicesButton;
        private System.Windows.Forms.Panel _filterPanel;
        private FilterSingleLine _filterSingleLine;
        private GridView _gridView;
        private TelveTro.Common.Controls.CaptionLabel _formatOverrideLabel;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _formatOverrideDropDownList;
        #region Constructors

        public RecurringBillView()
        {
           
            this.InitializeComponent();
            
            this.SmartPanel.HandleGlossaryChanges = false;

            if (!TelveTro.Common.ZenlelixEnvironment.InVisualStudio)
            {
                this.StoreUserPreferences();
            }
        }
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Performs the translation of various properties.
        /// </summary>
        public override void PerformTranslation()
        {
            this._generateInvoicesButton.Text = BillingStrings.Billing_RecurringBillTab_GenerateSelectedButtonText;
            this._invoiceDateLabel.Text = BillingStrings.Billing_RecurringBillTab_GenerateInvoiceDateLabelText;
            this._formatOverrideLabel.Text = Strings.StatementsTabPageControl_FormatOverride;
            this._filterSingleLine.PerformTranslation();
            this._formatOverrideDropDownList.OnTheFlyStrings = new FormatOnTheFlyStrings();
        }

        #endregion

        #region IRecurringBillView Members

        /// <summary>
        /// Occurs when the selection changes.
        /// </summary>
        public event EventHandler SelectionChanged;

        public event EventHandler GenerateInvoices;

        public event EventHandler InvoiceDateChanged;

        /// <summary>
        /// Gets or sets whether invoices may be generated.
        /// </summary>
        public bool AllowGenerateInvoices
        {
            get { return this._generateInvoicesButton.Enabled; }
            set { this._generateInvoicesButton.Enabled = value; }
        }

        /// <summary>
        /// The date of the next batch of invoices.
        /// </summary>
        public DateTime InvoiceDate
        {
            get { return this.EvaluateInvoiceDate(); }
            set { this._invoiceDateDropDown.Value = value; }
        }

        public int? FormatOverrideValue
        {
            get { return this._formatOverrideDropDownList.Value as int?; }
        }

        public DateTime BillingWipDate
        {
            get { return UserPreferences.Instance.GetBillingWipDate(this.InvoiceDate); }
        }

        public IGridView Grid
        {
            get { return this._gridView; }
        }
        #endregion

        /// <summary>
        /// Cleans up the presenter.
        /// </summary>
        public override void CleanUp()
        {
            RecurringBillPresenter presenter = this.Presenter as RecurringBillPresenter;
            if (presenter != null)
            {
                presenter.CleanUp();
            }
        }

        #region Protected Event Methods

        /// <summary>
        /// Raise the SelectionChanged event.
        /// </summary>
        /// <param name="e">EventArgs object containing event data.</param>
        protected virtual void OnSelectionChanged(EventArgs e)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, e);
            }
        }

        protected virtual void OnGenerateInvoices(EventArgs e)
        {
            if (this.GenerateInvoices != null)
            {
                this.GenerateInvoices(this, e);
            }
        }

        protected virtual void OnInvoiceDateChanged(EventArgs e)
        {
            if (this.InvoiceDateChanged != null)
            {
                this.InvoiceDateChanged(this, e);
            }
        }

        #endregion

        #region BillingViewBase Overrides

        public override void ResetFocus()
        {
            // Set the focus to the invoice date.
            this._invoiceDateDropDown.Focus();
        }

        public override void LoadView()
        {
            RecurringBillPresenter presenter = this.Presenter as RecurringBillPresenter;
            if (presenter != null && !presenter.IsInitialized)
            {
                // Delay the presenter initialization in order to get the grid configured before setting data
                presenter.Initialize();
            }
            
            this._invoiceDateDropDown.DefaultValue = InvoiceModel.InvoiceDateDefault.ToString("d", Formatter.CurrentCulture);

            DropDownListManagerBase.Instance.Configure(this._formatOverrideDropDownList, "Report_Definition", true, DropDownListManager.DefinedLists.InvoiceFormats);
            this._formatOverrideDropDownList.DropDownStyle = UltraComboStyle.DropDown;
            this._formatOverrideDropDownList.UpdateMinWidthFromListText();

            base.LoadView();
        }
        #endregion

        #region Filters

        /// <summary>
        /// Initialize the filter panel and add to the view.
        /// </summary>
        protected override void InitializeFilter()
        {
            // Note: anywhere that glossary terms show in the grid should have a grid column descriptor,
            // this will cause the terms to be refreshed when glossary terms change and will update the
            // column header.
            GlossaryTerms glossary = GlossaryTerms.Instance;
            List<GridColumnDescriptor> additionalSearchFields = new List<GridColumnDescriptor>
            {
                GridColumnDescriptor.ForString("client_id", () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Client", "client_id")),
                GridColumnDescriptor.ForString("galsavelscription", () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Client", "description")),
                GridColumnDescriptor.ForString("principal__client_id", () => StringFormatter.Format(Strings.ManageProjectsView_ParentClientColumnHeader, glossary.GetGlossaryTerm(CustomTerm.Client).Singular)),
                GridColumnDescriptor.ForString("engagement_description", () => glossary.GetGlossaryTerm(CustomTerm.Engagement).Singular),
                GridColumnDescriptor.ForString(OfficeEntity.OfficeId, () => glossary.GetGlossaryTerm(CustomTerm.Office).Singular),
                GridColumnDescriptor.ForString("partner__staff_id", () => glossary.GetGlossaryTerm(CustomTerm.Partner).Singular),
                GridColumnDescriptor.ForString(EngagementEntity.RecurringBillDescription, () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Recurring_Bill")),

                new GridColumnDescriptor(new DataColumnDescriptor("recurring_bill_last_generate_date", System.Data.SqlDbType.SmallDateTime, 16, 0, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull))
                {
                    LabelGetter = () => BillingStrings.RecurringBilling_RecurringBillLastGenerationDateColumnCaption
                },
                new GridColumnDescriptor(EngagementEntity.RecurringBillAmount)
                {
                    LabelGetter = () => BillingStrings.Billing_BillColumnCaption
                }
            };
            LoadFilterArgs loadFilterArgs = new LoadFilterArgs
            {
                AdditionalSearchFields = additionalSearchFields,
                FilterListName = "Engagement",
                ApplyFilterEventHandler = this.HandleApplyFilter,
                FilterSettings = new CommonFilterSettings("Billing.Recurring")
            };
            this._filterSingleLine.LoadFilter(loadFilterArgs);
        }

        /// <summary>
        /// Reloads the view when the billing WIP date preference has changed.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Args</param>
        public override void HandleUserPreferencesChanged(object sender, EventArgs e)
        {
            if (this._billingWipDate != this.BillingWipDate)
            {
                this.StoreUserPreferences();
                this.LoadView();
            }
        }

        private void StoreUserPreferences()
        {
            this._billingWipDate = this.BillingWipDate;
        }
        #endregion

        private DateTime EvaluateInvoiceDate()
        {
            object invoiceDateObj = this._invoiceDateDropDown.Value;
            string invoiceDateStr = invoiceDateObj as string;
            if (invoiceDateStr != null)
            {
                DateTime? date = Formatter.ParseDate(invoiceDateStr, Formatter.CurrentCulture);

                if (date != null)
                {
                    return date.Value;
                }
            }
            else
            {
                DateTime? date = invoiceDateObj as DateTime?;

                if (date != null)
                {
                    return date.Value;
                }
            }
            return InvoiceModel.InvoiceDateDefault;
        }

        #region Control Event Handlers

        private void GenerateInvoicesButton_Click(object sender, EventArgs e)
        {
            this.OnGenerateInvoices(e);
        }

        private void InvoiceDateDropDown_ValidationError(object sender, Infragistics.Win.UltraWinSchedule.DateValidationErrorEventArgs e)
        {
            e.NewValue = InvoiceModel.InvoiceDateDefault;
        }

        private void InvoiceDateDropDown_ValueChanged(object sender, EventArgs e)
        {
            StoreUserPreferences();
            this.OnInvoiceDateChanged(e);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && this.Presenter is IDisposable)
            {
                ((IDisposable)this.Presenter).Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
            this._filterPanel = new System.Windows.Forms.Panel();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._buttonPanel = new System.Windows.Forms.Panel();
            this._generateInvoicesButton = new System.Windows.Forms.Button();
            this._invoiceDateDropDown = new TelveTro.Common.Controls.DropDownCalendar();
            this._invoiceDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._formatOverrideDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._formatOverrideLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._gridView = new TelveTro.Practice.Billing.Recurring.GridView();
            this.smartPanelControl.SuspendLayout();
            this._filterPanel.SuspendLayout();
            this._buttonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this._invoiceDateDropDown)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this._formatOverrideDropDownList)).BeginInit();
            this.SuspendLayout();
            // 
            // smartPanelControl
            //
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._tableLayoutPanel);
            this.smartPanelControl.Size = new System.Drawing.Size(852, 491);
            // 
            // _filterPanel
            //
            this._filterPanel.Anchor =((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._filterPanel.AutoSize = true;
            this._filterPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._filterPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._filterPanel, 2);
            this._filterPanel.Controls.Add(this._filterSingleLine);
            this._filterPanel.Location = new System.Drawing.Point(0, 56);
            this._filterPanel.Margin = new System.Windows.Forms.Padding(0);
            this._filterPanel.Name = "_filterPanel";
            this._filterPanel.Size = new System.Drawing.Size(852, 22);
            this._filterPanel.TabIndex = 4;
            // 
            // _filterSingleLine
            //
            this._filterSingleLine.BackColor = System.Drawing.Color.Transparent;
            this._filterSingleLine.FilterDescriptionOverride = null;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 0);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(400, 22);
            this._filterSingleLine.MonitorParentResizes = false;
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Size = new System.Drawing.Size(849, 22);
            this._filterSingleLine.TabIndex = 1;
            // 
            // _buttonPanel
            //
            this._buttonPanel.Anchor =((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonPanel.AutoScroll = true;
            this._buttonPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._buttonPanel, 2);
            this._buttonPanel.Controls.Add(this._generateInvoicesButton);
            this._buttonPanel.Location = new System.Drawing.Point(0, 461);
            this._buttonPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonPanel.Name = "_buttonPanel";
            this._buttonPanel.Size = new System.Drawing.Size(852, 30);
            this._buttonPanel.TabIndex = 6;
            // 
            // _generateInvoicesButton
            //
            this._generateInvoicesButton.Anchor =((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._generateInvoicesButton.AutoSize = true;
            this._generateInvoicesButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._generateInvoicesButton.Location = new System.Drawing.Point(725, 3);
            this._generateInvoicesButton.MinimumSize = new System.Drawing.Size(124, 23);
            this._generateInvoicesButton.Name = "_generateInvoicesButton";
            this._generateInvoicesButton.Size = new System.Drawing.Size(124, 23);
            this._generateInvoicesButton.TabIndex = 1;
            this._generateInvoicesButton.UseVisualStyleBackColor = true;
            this._generateInvoicesButton.Click += new System.EventHandler(this.GenerateInvoicesButton_Click);
            // 
            // _invoiceDateDropDown
            //
            this._invoiceDateDropDown.AllowNull = false;
            this._invoiceDateDropDown.Location = new System.Drawing.Point(111, 3);
            this._invoiceDateDropDown.Name = "_invoiceDateDropDown";
            this._invoiceDateDropDown.NonAutoSizeHeight = 21;
            this._invoiceDateDropDown.Size = new System.Drawing.Size(88, 21);
            this._invoiceDateDropDown.TabIndex = 1;
            this._invoiceDateDropDown.Value = new System.DateTime(2006, 7, 3, 0, 0, 0, 0);
            this._invoiceDateDropDown.ValidationError += new Infragistics.Win.UltraWinSchedule.ValidationErrorEventHandler(this.InvoiceDateDropDown_ValidationError);
            this._invoiceDateDropDown.ValueChanged += new System.EventHandler(this.InvoiceDateDropDown_ValueChanged);
            // 
            // _invoiceDateLabel
            //
            this._invoiceDateLabel.Anchor =((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._invoiceDateLabel.AutoSize = true;
            this._invoiceDateLabel.Location = new System.Drawing.Point(0, 0);
            this._invoiceDateLabel.Margin = new System.Windows.Forms.Padding(0);
            this._invoiceDateLabel.Name = "_invoiceDateLabel";
            this._invoiceDateLabel.Size = new System.Drawing.Size(108, 28);
            this._invoiceDateLabel.TabIndex = 0;
            // 
            // _tableLayoutPanel
            //
            this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._formatOverrideDropDownList, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._formatOverrideLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._buttonPanel, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._filterPanel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._gridView, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._invoiceDateLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._invoiceDateDropDown, 1, 0);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 5;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(852, 491);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _formatOverrideDropDownList
            //
            this._formatOverrideDropDownList.AllowAdd = false;
            this._formatOverrideDropDownList.AllowNull = Infragistics.Win.DefaultableBoolean.True;
            this._formatOverrideDropDownList.AllowPopupMenu = false;
            this._formatOverrideDropDownList.AllowShrinkingList = false;
            this._formatOverrideDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._formatOverrideDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
            appearance.BackColor = System.Drawing.SystemColors.Control;
            this._formatOverrideDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance;
            this._formatOverrideDropDownList.Location = new System.Drawing.Point(111, 31);
            this._formatOverrideDropDownList.Name = "_formatOverrideDropDownList";
            this._formatOverrideDropDownList.RequireValidEntry = true;
            this._formatOverrideDropDownList.Size = new System.Drawing.Size(120, 22);
            this._formatOverrideDropDownList.TabIndex = 3;
            // 
            // _formatOverrideLabel
            //
            this._formatOverrideLabel.Anchor =((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._formatOverrideLabel.AutoSize = true;
            this._formatOverrideLabel.Location = new System.Drawing.Point(0, 28);
            this._formatOverrideLabel.Margin = new System.Windows.Forms.Padding(0);
            this._formatOverrideLabel.Name = "_formatOverrideLabel";
            this._formatOverrideLabel.Size = new System.Drawing.Size(108, 28);
            this._formatOverrideLabel.TabIndex = 2;
            // 
            // _gridView
            //
            this._gridView.Anchor =((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanel.SetColumnSpan(this._gridView, 2);
            this._gridView.Location = new System.Drawing.Point(0, 78);
            this._gridView.Margin = new System.Windows.Forms.Padding(0);
            this._gridView.Name = "_gridView";
            this._gridView.Size = new System.Drawing.Size(852, 383);
            this._gridView.TabIndex = 5;
            // 
            // RecurringBillView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RecurringBillView";
            this.Size = new System.Drawing.Size(852, 491);
            this.smartPanelControl.ResumeLayout(false);
            this._filterPanel.ResumeLayout(false);
            this._buttonPanel.ResumeLayout(false);
            this._buttonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this._invoiceDateDropDown)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) (this._formatOverrideDropDownList)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
