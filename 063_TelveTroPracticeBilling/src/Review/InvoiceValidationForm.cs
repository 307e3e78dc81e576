/*
 * Shows a dialog listing invoices that failed validation, with each invoice's errors as child rows
 * under it in a two-band grid. The caller may call InitializeForEdit or InitializeForDelete to
 * replace the default title and instructions, then calls LoadValidationInfos, which refills the
 * shared _rows list that the binding source exposes to the grid. Payment application errors are
 * expanded into one dated line per linked ledger entry. Approved-or-posted errors get a fixed
 * prompt, and other errors keep their own text. AllowCancel hides the cancel button and moves OK
 * into its place, and PerformTranslation sets button, menu and column captions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Billing.Review
{
    public class InvoiceValidationForm : JalsaLiaForm
    {
        /// <summary>
        /// One parent-band grid row per invoice; its Errors list is bound as the child band named
        /// "Errors".
        /// </summary>
        private class InvoiceRow
        {
            private int _invoiceNumber;
            /// <summary>
            /// Starts empty, and the setter below turns null into empty, so the grid never receives
            /// a null Id.
            /// </summary>
            private string _id = string.Empty;
            private string _description = string.Empty;
            private DateTime _date;
            /// <summary>
            /// Readonly and exposed without a setter, so the child band always binds to this same
            /// list instance.
            /// </summary>
            private readonly List<ErrorRow> _errors = new List<ErrorRow>();
            
            public int InvoiceNumber
            {
                get { return _invoiceNumber; }
                set { _invoiceNumber = value; }
            }

            public string Id
            {
                get { return _id; }
                set { _id = value ?? string.Empty; }
            }

            public string Description
            {
                get { return _description; }
                set { _description = value ?? string.Empty; }
            }

            public DateTime Date
            {
                get { return _date; }
                set { _date = value; }
            }

            public List<ErrorRow> Errors
            {
                get { return _errors; }
            }
        }

        /// <summary>
        /// One child-band grid row; the Order column is hidden, so only Description is visible.
        /// </summary>
        private class ErrorRow
        {
            private int _order;
            private string _description = string.Empty;

            public int Order
            {
                get { return _order; }
                set { _order = value; }
            }

            public string Description
            {
                get { return _description; }
                set { _description = value; }
            }
        }

        /// <summary>
        /// Saved once in the constructor so AllowCancel can put both buttons back after cancel has
        /// been hidden.
        /// </summary>
        private readonly Point _defaultCancelButtonLocation;
        private readonly Point _defaultOKButtonLocation;
        private System.ComponentModel.IContainer components;
        private SmartGrid _grid;
        private Button _cancelButton;
        private Button _okButton;
        private BindingSource _gridBindingSource;
        private CaptionLabel _instructions;
        private ContextMenuStrip _gridMenu;
        private ToolStripMenuItem _printGridMenuItem;
        private TableLayoutPanel tableLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// The single list bound to the grid; LoadValidationInfos clears and refills it in place
        /// instead of replacing it.
        /// </summary>
        private readonly List<InvoiceRow> _rows = new List<InvoiceRow>();

        public InvoiceValidationForm()
        {
            InitializeComponent();

            //DesignMode is false in Visual Studio, thus is false when Visual Studio renders a form using the code of this
            //method. Do not reference or attempt to change any of the following statements if DesignMode is false or 
            //the Visual Studio designer will fail to initialize this control.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // Replaces the design-time type source typeof(InvoiceRow) set in
                // InitializeComponent with the live list.
                _gridBindingSource.DataSource = _rows;

                // Read after InitializeComponent has set the button locations.
                _defaultCancelButtonLocation = _cancelButton.Location;
                _defaultOKButtonLocation = _okButton.Location;

                // Initialize to the defaults for Create
                Title = BillingStrings.InvoiceValidationForm_InstructionsLabelText;
                Instructions = BillingStrings.InvoiceValidationForm_InstructionsLabelText;
            }
        }

        /// <summary>
        /// Builds one InvoiceRow per info, copying its errors in their given order. For example, a
        /// PaymentApplicationError with three resolution rows, two of which link to a ledger entry
        /// that has a control date, adds two error rows with the same Order. An invoice whose
        /// errors all yield no rows is still listed, with an empty child band. A null list throws
        /// at the foreach.
        /// </summary>
        public void LoadValidationInfos(List<InvoiceValidationInfo> validationInfos)
        {
            _rows.Clear();
            foreach (InvoiceValidationInfo validationInfo in validationInfos)
            {
                InvoiceRow row = new InvoiceRow();
                row.InvoiceNumber = validationInfo.Invoice.InvoiceNumber;
                row.Id = validationInfo.Invoice.PrincipalId;
                row.Description = validationInfo.Invoice.PrincipalSort;
                row.Date = validationInfo.Invoice.InvoiceDate;

                foreach (IInvoiceError error in validationInfo.Errors)
                {
                    if (error is PaymentApplicationError)
                    {
                        foreach (DataRow resolutionRow in error.ResolutionDetails)
                        {
                            DataRow ledgerEntryRow =
                                resolutionRow.GetParentRow("FK_Ledger_Entry_Application__Ledger_Entry__from__ledger_entry_KEY");
                            if (ledgerEntryRow != null)
                            {
                                // The as cast yields null for DBNull or any non-date value, so
                                // entries without a control date add nothing.
                                DateTime? appliedOn = ledgerEntryRow["control_date"] as DateTime?;
                                if (appliedOn.HasValue)
                                {
                                    row.Errors.Add(new ErrorRow
                                                       {
                                                           Order = error.Order,
                                                           Description =
                                                               StringFormatter.Format(
                                                                   BillingStrings.InvoiceValidationForm_ReceiptAdjustmentAppliedOnPrompt,
                                                                   appliedOn.Value.ToString("d", Formatter.CurrentCulture))
                               				}
                                                       );  
                                }   
                            }
                        }
                    }
                    else
                    {
                        // Every non-payment error adds exactly one row; approved-or-posted errors
                        // use the fixed prompt in place of their own description.
                        row.Errors.Add(new ErrorRow
                                           {
                                               Order = error.Order,
                                               Description =
                                                   error is ApprovedPostedError
                                                       ? BillingStrings.Billing_InvoiceMustBeUnapprovedAndUnpostedPrompt
                                                       : error.Description
                           					}
                                           );  
                    }
                }

                _rows.Add(row);
            }

            // List<T> raises no change events, so the binding source must be told the list
            // changed; false means the property schema is unchanged.
            _gridBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Puts a blank line between the two prompts by joining them with two newlines.
        /// </summary>
        public void InitializeForEdit()
        {
            Title = BillingStrings.ReviewInvoicesView_EditSelectedContextMenuText;
            Instructions = BillingStrings.BillingReview_InvoicesCouldNotBeFullyModifiedPrompt + Environment.NewLine + Environment.NewLine +
                           BillingStrings.BillingReview_PleaseSeeDescriptionPrompt;
        }

        public void InitializeForDelete()
        {
            Title = BillingStrings.ReviewInvoicesView_DeleteSelectedContextMenuText;
            Instructions = BillingStrings.BillingReview_InvoicesCouldNotBeDeletedPrompt + Environment.NewLine + Environment.NewLine +
                           BillingStrings.BillingReview_PleaseSeeDescriptionPrompt;
        }

        /// <summary>
        /// Maps to the form caption; assigning null leaves the current caption unchanged.
        /// </summary>
        public string Title
        {
            get
            {
                return Text;
            }

            set
            {
                Text = value ?? Text;
            }
        }

        /// <summary>
        /// Null becomes empty, so the label never holds null.
        /// </summary>
        public string Instructions
        {
            get
            {
                return _instructions.Text;
            }

            set
            {
                _instructions.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Whether to show the cancel button on the form
        /// </summary>
        public bool AllowCancel
        {
            get { return _cancelButton.Visible; }
            // Showing restores both saved locations. Hiding moves OK to cancel's current location,
            // which on a repeated hide is already where OK sits.
            set
            {
                if (value)
                {
                    _cancelButton.Location = _defaultCancelButtonLocation;
                    _okButton.Location = _defaultOKButtonLocation;
                    _cancelButton.Show();
                }
                else
                {
                    _cancelButton.Hide();
                    _okButton.Location = _cancelButton.Location;
                }
            }
        }

        /// <summary>
        /// OK sets the result and closes explicitly. Cancel only sets DialogResult, which closes a
        /// modal form; Esc also reaches it because the form's CancelButton is this button.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// "InvoiceRow" is the parent band key set in InitializeComponent; expanding each invoice
        /// row as it initializes shows its errors without a click.
        /// </summary>
        private void Grid_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            if (e.Row.Band.Key.Equals("InvoiceRow", StringComparison.Ordinal))
            {
                e.Row.ExpandAll();
            }
        }

        private void PrintGridMenuItem_Click(object sender, EventArgs e)
        {
            _grid.PrintPreviewSafely();
        }

        /// <summary>
        /// Calls the base first, then sets this form's own texts, then the grid headers.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _printGridMenuItem.Text = Strings.PrintGrid;
            _okButton.Text = Strings.OKWithoutAmp;
            _cancelButton.Text = Strings.CancelWithoutAmp;

            PerformTranslationGrid();
        }

        /// <summary>
        /// Bands[0] is the invoice band and Bands[1] the errors band, in the order
        /// InitializeComponent adds them. Column keys match the row property names, and columns
        /// with no case here, such as Errors and Order, keep their existing header.
        /// </summary>
        private void PerformTranslationGrid()
        {
            System.Globalization.CultureInfo currentCulture = Formatter.CurrentUICulture;

            // Invoice columns take captions from schema entity fields: Invoice for the number and
            // date, Client for the id and description.
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in _grid.DisplayLayout.Bands[0].Columns)
            {
                switch (column.Key)
                {
                    case "InvoiceNumber":
                        {
                            column.Header.Caption =
                                PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Invoice",
                                                                                  "invoice_number");
                            break;
                        }
                    case "Id":
                        {
                            column.Header.Caption =
                                PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Client",
                                                                                  "client_id");
                            break;
                        }
                    case "Description":
                        {
                            column.Header.Caption =
                                PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Client",
                                                                                  "description");
                            break;
                        }
                    case "Date":
                        {
                            column.Header.Caption =
                                PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Invoice",
                                                                                  "invoice_date");
                            break;
                        }
                }
            }

            // In the child band only Description gets a caption, because Order is hidden.
            foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in _grid.DisplayLayout.Bands[1].Columns)
            {
                switch (column.Key)
                {
                    case "Description":
                        {
                            column.Header.Caption = Common.Controls.ControlStrings.SingleFilterControl_DescriptionColumnName;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// components owns the context menu and the binding source, so disposing it releases both
        /// before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Band and column keys equal the InvoiceRow and ErrorRow property names
        /// so binding can map them, and every data column except Errors is read-only. A 3×7 table
        /// puts the instructions, the grid and the button row between 8-pixel gutters, and the
        /// grid's 100% row absorbs resizing. The buttons flow right to left, so cancel, added
        /// first, sits rightmost.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand invoiceBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("InvoiceRow", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn invoiceNumberColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceNumber");
            Infragistics.Win.UltraWinGrid.UltraGridColumn idColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Id");
            Infragistics.Win.UltraWinGrid.UltraGridColumn descriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridColumn dateColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn errorsColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Errors");
            Infragistics.Win.UltraWinGrid.UltraGridBand errorsBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("Errors", 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn orderColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Order");
            Infragistics.Win.UltraWinGrid.UltraGridColumn errorDescriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            _grid = new SmartGrid();
            _gridMenu = new ContextMenuStrip(components);
            _printGridMenuItem = new ToolStripMenuItem();
            _gridBindingSource = new BindingSource(components);
            _cancelButton = new Button();
            _okButton = new Button();
            _instructions = new CaptionLabel();
            tableLayoutPanel1 = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)_grid).BeginInit();
            _gridMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_gridBindingSource).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _grid
            // 
            _grid.ContextMenuStrip = _gridMenu;
            _grid.DataSource = _gridBindingSource;
            invoiceNumberColumn.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            invoiceNumberColumn.Header.VisiblePosition = 0;
            invoiceNumberColumn.Width = 122;
            idColumn.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            idColumn.Header.VisiblePosition = 1;
            descriptionColumn.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            descriptionColumn.Header.VisiblePosition = 2;
            descriptionColumn.Width = 134;
            dateColumn.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            dateColumn.Header.VisiblePosition = 3;
            errorsColumn.Header.VisiblePosition = 4;
            invoiceBand.Columns.AddRange(new object[] { invoiceNumberColumn, idColumn, descriptionColumn, dateColumn, errorsColumn });
            invoiceBand.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            orderColumn.Header.VisiblePosition = 0;
            orderColumn.Hidden = true;
            errorDescriptionColumn.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            errorDescriptionColumn.Header.VisiblePosition = 1;
            errorDescriptionColumn.RowLayoutColumnInfo.AllowCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            errorDescriptionColumn.RowLayoutColumnInfo.AllowLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Horizontal;
            errorDescriptionColumn.RowLayoutColumnInfo.PreferredCellSize = new Size(570, 0);
            errorsBand.Columns.AddRange(new object[] { orderColumn, errorDescriptionColumn });
            errorsBand.RowLayoutStyle = Infragistics.Win.UltraWinGrid.RowLayoutStyle.ColumnLayout;
            _grid.DisplayLayout.BandsSerializer.Add(invoiceBand);
            _grid.DisplayLayout.BandsSerializer.Add(errorsBand);
            _grid.DisplayLayout.MaxColScrollRegions = 1;
            _grid.DisplayLayout.MaxRowScrollRegions = 1;
            _grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            _grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            _grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            _grid.Dock = DockStyle.Fill;
            _grid.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            _grid.Location = new Point(11, 35);
            _grid.Margin = new Padding(3, 0, 1, 0);
            _grid.Name = "_grid";
            _grid.ReadOnlyTemplateOnBottom = true;
            _grid.Size = new Size(657, 262);
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowClientId"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowEngagementKEY"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowEngagementId"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowStaffId"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowProjectId"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowAmount"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowActivityKEY"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowProjectKEY"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowStaffKEY"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowActivityId"));
            _grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowClientKEY"));
            _grid.TabIndex = 0;
            _grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(Grid_InitializeRow);
            // 
            // _gridMenu
            // 
            _gridMenu.Items.AddRange(new ToolStripItem[] { _printGridMenuItem });
            _gridMenu.Name = "_contextMenuStrip";
            _gridMenu.RenderMode = ToolStripRenderMode.System;
            _gridMenu.ShowImageMargin = false;
            _gridMenu.Size = new Size(43, 26);
            // 
            // _printGridMenuItem
            // 
            _printGridMenuItem.Name = "_printGridMenuItem";
            _printGridMenuItem.Size = new Size(42, 22);
            _printGridMenuItem.Click += new EventHandler(PrintGridMenuItem_Click);
            // 
            // _gridBindingSource
            // 
            _gridBindingSource.AllowNew = false;
            _gridBindingSource.DataSource = typeof(InvoiceRow);
            // 
            // _cancelButton
            // 
            _cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Location = new Point(586, 0);
            _cancelButton.Margin = new Padding(3, 0, 0, 0);
            _cancelButton.MinimumSize = new Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new Size(75, 23);
            _cancelButton.TabIndex = 1;
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += new EventHandler(CancelButton_Click);
            // 
            // _okButton
            // 
            _okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _okButton.AutoSize = true;
            _okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _okButton.Location = new Point(505, 0);
            _okButton.Margin = new Padding(0, 0, 3, 0);
            _okButton.MinimumSize = new Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.Size = new Size(75, 23);
            _okButton.TabIndex = 0;
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += new EventHandler(OkButton_Click);
            // 
            // _instructions
            // 
            _instructions.AddColon = false;
            _instructions.AutoSize = true;
            _instructions.Dock = DockStyle.Fill;
            _instructions.Location = new Point(8, 11);
            _instructions.Margin = new Padding(0, 3, 3, 3);
            _instructions.Name = "_instructions";
            _instructions.Size = new Size(658, 13);
            _instructions.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 5);
            tableLayoutPanel1.Controls.Add(_grid, 1, 3);
            tableLayoutPanel1.Controls.Add(_instructions, 1, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 7;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.Size = new Size(677, 336);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(_cancelButton);
            flowLayoutPanel1.Controls.Add(_okButton);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new Point(8, 305);
            flowLayoutPanel1.Margin = new Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(661, 23);
            flowLayoutPanel1.TabIndex = 1;
            // 
            // InvoiceValidationForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _cancelButton;
            ClientSize = new Size(677, 336);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "InvoiceValidationForm";
            StartPosition = FormStartPosition.CenterParent;
            Controls.SetChildIndex(tableLayoutPanel1, 0);
            ((System.ComponentModel.ISupportInitialize)_grid).EndInit();
            _gridMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)_gridBindingSource).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
