/*
 * Edits the custom values of one owner row in a modal dialog, working on a private copy of the
 * caller's custom-field data and writing back only when the user confirms. OnLoad builds that copy
 * and binds the grid to it. The grid's IsDirtyChanged event keeps the form's IsDirty in step.
 * Pressing OK, or answering Yes to the close prompt, calls MergeChanges, which folds the copy back
 * into OriginalCustomFieldData. OriginalCustomFieldData, OwnerTableName, Category and RowKey must
 * be set before the form loads, as the static Show does in its initializer.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using System;
    using System.Data;
    using TelveTro.Practice.Resources;
    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;
    using TelveTro.PracticeSchema;
    using JetBrains.Annotations;
    using Formatter = TelveTro.Common.Formatter;

    [RememberSizeAndLocation]
    public class CustomFieldsForm : JalsaLiaForm
    {
        /// <summary>
        /// Makes OnLoad build the local copy and bind the grid only once; rebuilding on a later
        /// load would throw away edits not yet merged.
        /// </summary>
        private bool _loaded;

        public CustomFieldsForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!_loaded)
            {
                var localDataSet = new DataSet {Locale = CultureInfo.InvariantCulture};

                // Copy brings every field definition with its rows, while Clone gives Custom_Value
                // only its schema, so the Merge below can fill it with this owner's values alone.
                localDataSet.Tables.Add(OriginalCustomFieldData.Tables["Custom_Field"].Copy());
                localDataSet.Tables.Add(OriginalCustomFieldData.Tables["Custom_Value"].Clone());
                // Filters the original values by row key, e.g. RowKey 42 gives the expression
                // "{row key column} = 42". Only the matching rows are merged into the empty clone.
                localDataSet.Merge(
                    OriginalCustomFieldData.Tables["Custom_Value"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                        CustomValueEntity.RowKey, RowKey)));

                LocalCustomFieldData = localDataSet;
                _customValueGrid.Category = Category;
                _customValueGrid.SetDataBinding(localDataSet, OwnerTableName, RowKey);
                // On-the-fly editing needs both the caller's flag and a connected database; either
                // one being false turns it off.
                _customValueGrid.EnableOnTheFlyEditing = EnableOnTheFlyEditing &&
                                                         !ServiceManager.CurrentAuthorization.IsDisconnectedDatabase();
                _customValueGrid.AddMenuItemText = GetAddMenuItemTextFunc(OwnerTableName);
                _customValueGrid.EditMenuItemText = GetEditMenuItemTextFunc(OwnerTableName);
                _customValueGrid.DeleteMenuItemText = GetDeleteMenuItemTextFunc(OwnerTableName);

                _loaded = true;
            }
        }

        /// <summary>
        /// Returns a delegate rather than a string, so the resource text is read each time the grid
        /// asks for it. Sheet_Entry, Ledger_Entry and Invoice get their own wording; any other
        /// owner table, including null, falls to the generic text.
        /// </summary>
        private static Func<string> GetAddMenuItemTextFunc(string ownerTableName)
        {
            switch (ownerTableName)
            {
                case "Sheet_Entry":
                    return () => SetupStrings.CustomFieldsForm_AddTimeAndExpenseEntryCustomFieldMenuItemText;
                case "Ledger_Entry":
                    return () => SetupStrings.CustomFieldsForm_AddReceiptAndAdjustmentEntryCustomFieldMenuItemText;
                case "Invoice":
                    return () => Strings.CustomFieldsForm_AddInvoiceCustomFieldMenuItemText;
                default:
                    return () => SetupStrings.CustomFieldsForm_AddCustomFieldMenuItemText;
            }
        }

        /// <summary>
        /// Same owner-table mapping as GetAddMenuItemTextFunc, for the edit menu item.
        /// </summary>
        private static Func<string> GetEditMenuItemTextFunc(string ownerTableName)
        {
            switch (ownerTableName)
            {
                case "Sheet_Entry":
                    return () => SetupStrings.CustomFieldsForm_EditTimeAndExpenseEntryCustomFieldMenuItemText;
                case "Ledger_Entry":
                    return () => SetupStrings.CustomFieldsForm_EditReceiptAndAdjustmentEntryCustomFieldMenuItemText;
                case "Invoice":
                    return () => Strings.CustomFieldsForm_EditInvoiceCustomFieldMenuItemText;
                default:
                    return () => SetupStrings.CustomFieldsForm_EditCustomFieldMenuItemText;
            }
        }

        /// <summary>
        /// Same owner-table mapping again, for the delete menu item.
        /// </summary>
        private static Func<string> GetDeleteMenuItemTextFunc(string ownerTableName)
        {
            switch (ownerTableName)
            {
                case "Sheet_Entry":
                    return () => SetupStrings.CustomFieldsForm_DeleteTimeAndExpenseEntryCustomFieldMenuItemText;
                case "Ledger_Entry":
                    return () => SetupStrings.CustomFieldsForm_DeleteReceiptAdjustmentEntryCustomFieldMenuItemText;
                case "Invoice":
                    return () => Strings.CustomFieldsForm_DeleteInvoiceCustomFieldMenuItemText;
                default:
                    return () => SetupStrings.CustomFieldsForm_DeleteCustomFieldMenuItemText;
            }
        }

        public string OwnerTableName { get; set; }
        [CanBeNull] public string Category { get; set; }
        public int RowKey { get; set; }

        /// <summary>
        /// Stored on the grid itself. OnClosing also reads it, so a read-only dialog never prompts
        /// to save.
        /// </summary>
        public bool ReadOnly
        {
            get => _customValueGrid.ReadOnly;
            set => _customValueGrid.ReadOnly = value;
        }

        /// <summary>
        /// Calls base first so that a cancel set elsewhere is seen. The prompt appears only when
        /// the close is still going ahead, the form is editable and there are unmerged edits. Yes
        /// merges and returns OK. No closes and discards the local copy. Cancel keeps the dialog
        /// open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (e.Cancel || ReadOnly || !IsDirty)
            {
                return;
            }

            var prompt = StringFormatter.Format(SetupStrings.CustomFieldsForm_ItemModifiedSavePrompt, Text);
            var result = MessageBox.Show(FindForm(), prompt, BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                MergeChanges();

                DialogResult = DialogResult.OK;
            }
            else
            {
                e.Cancel = result == DialogResult.Cancel;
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

        /// <summary>
        /// Must contain tables named "Custom_Field" and "Custom_Value". OnLoad and MergeChanges
        /// read both by name, and Rows.Find on Custom_Field needs a primary key.
        /// </summary>
        public DataSet OriginalCustomFieldData { get; set; }
        private DataSet LocalCustomFieldData { get; set; }

        /// <summary>
        /// Set-only and guarded against a missing grid, because Show sets it in an object
        /// initializer.
        /// </summary>
        private bool AutoSpellCheck
        {
            set
            {
                if (_customValueGrid != null)
                {
                    _customValueGrid.AutoSpellCheck = value;
                }
            }
        }

        public bool EnableOnTheFlyEditing { get; set; }

        /// <summary>
        /// The initializer sets every property before ShowDialog raises Load, and the using block
        /// disposes the form after it closes. The result is OK when the user confirmed and the data
        /// was merged.
        /// </summary>
        public static DialogResult Show(IWin32Window form, DataSet originalCustomFieldData,
            [NotNull] string ownerTableName, [CanBeNull] string category, int rowKey, bool readOnly,
            bool enableOnTheFlyEditing = true, bool autoSpellCheck = false)
        {
            using (var customFieldsForm = new CustomFieldsForm
            {
                OriginalCustomFieldData = originalCustomFieldData,
                OwnerTableName = ownerTableName,
                Category = category,
                RowKey = rowKey,
                ReadOnly = readOnly,
                EnableOnTheFlyEditing = enableOnTheFlyEditing,
                AutoSpellCheck = autoSpellCheck
            })
            {
                return customFieldsForm.ShowDialog(form);
            }
        }

        /// <summary>
        /// Marks each Custom_Value row of the given parent for deletion, and does nothing if the
        /// table is absent. Rows that were only added are detached outright, while others stay as
        /// Deleted until changes are accepted.
        /// </summary>
        public static void DeleteCustomFields(DataSet customFieldData, int parentRowKey)
        {
            var customValueTable = customFieldData.Tables["Custom_Value"];

            if (customValueTable != null)
            {
                var customValueRows = customValueTable.Select(string.Format(new DataSetExpressionFormatter(),
                    "{0:@} = {1}", CustomValueEntity.RowKey, parentRowKey));

                foreach (var dataRow in customValueRows)
                {
                    dataRow.Delete();
                }
            }
        }

        /// <summary>
        /// Mirrors the grid's state so that OnClosing knows whether to prompt.
        /// </summary>
        private void customValueGrid_IsDirtyChanged(object sender, EventArgs e)
        {
            IsDirty = _customValueGrid.IsDirty;
        }

        /// <summary>
        /// Clearing IsDirty lets the Cancel button close without a prompt, so edits in the local
        /// copy are dropped.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            IsDirty = false;
        }

        /// <summary>
        /// Clears IsDirty after merging, so that OnClosing does not prompt and merge a second time.
        /// </summary>
        private void okUltraButton_Click(object sender, EventArgs e)
        {
            MergeChanges();

            IsDirty = false;
        }

        /// <summary>
        /// Runs in three steps. First, field definitions missing from the local copy are removed
        /// from the original. Deleted rows are accepted at once, so they vanish instead of staying
        /// as pending deletions. Rows that Delete already detached are skipped, because they are
        /// gone.
        /// </summary>
        private void MergeChanges()
        {
            foreach (var drow in OriginalCustomFieldData.Tables["Custom_Field"].Select())
            {
                var customFieldKey = (int) drow[CustomFieldEntity.CustomFieldKey];

                if (LocalCustomFieldData.Tables["Custom_Field"].Rows.Find(customFieldKey) == null)
                {
                    drow.Delete();
                    if (drow.RowState != DataRowState.Detached)
                    {
                        drow.AcceptChanges();
                    }
                }
            }

            // Passes both value tables, the key column, and a filter on this owner's rows, e.g.
            // "row_KEY = 42". This runs before the Merge below.
            ProjectSetupScreen.RemoveDeletedRows(OriginalCustomFieldData.Tables["Custom_Value"],
                LocalCustomFieldData.Tables["Custom_Value"], CustomValueEntity.CustomValueKey,
                string.Format(new DataSetExpressionFormatter(), "row_KEY = {0}", _customValueGrid.RowKey));

            // With preserveChanges false, local values replace the current values of original rows
            // that share a primary key, and local rows not yet in the original are added.
            OriginalCustomFieldData.Merge(LocalCustomFieldData, false);

            // Drops value rows whose field no longer exists, such as values of fields removed in
            // the first step, so no value points at a missing definition.
            foreach (var drow in OriginalCustomFieldData.Tables["Custom_Value"].Select())
            {
                var customFieldKey = (int) drow[CustomValueEntity.CustomFieldKey];

                if (OriginalCustomFieldData.Tables["Custom_Field"].Rows.Find(customFieldKey) == null)
                {
                    drow.Delete();

                    if (drow.RowState != DataRowState.Detached)
                    {
                        drow.AcceptChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the two button captions and the title from the resource strings.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            okButton.Text = Strings.OK;
            cancelButton.Text = Strings.Cancel;
            Text = SetupStrings.CustomFieldsForm_CustomFieldsFormText;
        }

        /// <summary>
        /// The right-to-left flow panel docked at the bottom places Cancel at the far right with OK
        /// to its left. AcceptButton and CancelButton map Enter and Esc to them, and each button's
        /// DialogResult closes the dialog after its Click handler runs.
        /// </summary>
        private void InitializeComponent()
        {
            cancelButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();
            flowLayoutPanel1 = new FlowLayoutPanel();
            _customValueGrid = new TelveTro.Practice.Presentation.Setup.CustomValueGrid();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // cancelButton
            cancelButton.AutoSize = true;
            cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(498, 7);
            cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 7;
            cancelButton.Click += new System.EventHandler(cancelButton_Click);
            // okButton
            okButton.AutoSize = true;
            okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(417, 7);
            okButton.MinimumSize = new System.Drawing.Size(75, 23);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 6;
            okButton.Click += new System.EventHandler(okUltraButton_Click);
            // flowLayoutPanel1
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(cancelButton);
            flowLayoutPanel1.Controls.Add(okButton);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(0, 320);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 4, 4, 4);
            flowLayoutPanel1.Size = new System.Drawing.Size(580, 37);
            flowLayoutPanel1.TabIndex = 8;
            flowLayoutPanel1.WrapContents = false;
            // _customValueGrid
            _customValueGrid.AutoScroll = true;
            _customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            _customValueGrid.Location = new System.Drawing.Point(0, 0);
            _customValueGrid.Name = "_customValueGrid";
            _customValueGrid.Padding = new System.Windows.Forms.Padding(4);
            _customValueGrid.Size = new System.Drawing.Size(580, 320);
            _customValueGrid.TabIndex = 5;
            _customValueGrid.IsDirtyChanged += new System.EventHandler(customValueGrid_IsDirtyChanged);
            // CustomFieldsForm
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(580, 357);
            Controls.Add(_customValueGrid);
            Controls.Add(flowLayoutPanel1);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(450, 220);
            Name = "CustomFieldsForm";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Controls.SetChildIndex(flowLayoutPanel1, 0);
            Controls.SetChildIndex(_customValueGrid, 0);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components;
        private CustomValueGrid _customValueGrid;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private FlowLayoutPanel flowLayoutPanel1;
    }
}
