/*
 * Edits standard text records, with a list grid bound to the shared ListFacade table and detail
 * editors bound to a StandardTextSetupFacade. OnLoad wires both binding managers, the grid and the
 * editors, so RefreshData, OnSave and OnDelete rely on OnLoad having run first. Selecting an item
 * loads it into the facade through OnLoadItem, and the facade's IsDirtyChanged event drives the
 * base dirty state. After a save or delete, the affected rows in the list table are patched in
 * place so the grid stays in step. A full list reload is used only when the saved row cannot be
 * found.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    using System;
    using static TelveTro.PracticeSchema.TableModules.StandardText;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.SpellCheck;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Controls.Extensions;
    using TelveTro.Practice.Controls.VariableText;
    using TelveTro.Practice.Core.Facade;
    using TelveTro.Practice.Images;
    using TelveTro.Practice.Presentation;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Settings;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinGrid;

    /// <summary>
    /// StandardTextSetupControl.
    /// </summary>
    public partial class StandardTextSetupControl : DoubleSetupControl, ISetupScreenControl
    {
        /// <summary>
        /// Serves as the table name in the list facade, the setup facade, the grid DataMember, the
        /// binding paths and the caption lookups, so every one of them must refer to the same
        /// table.
        /// </summary>
        private const string StandardTextTableName = "Standard_Text";

        #region Construction

        /// <summary>
        /// Initializes a new instance of the StandardTextSetupControl class.
        /// </summary>
        public StandardTextSetupControl()
        {
            // Must run first, because the following lines touch the error provider, the id editor
            // and the buttons that InitializeComponent creates.
            this.InitializeComponent();

            this._standardTextSetupFacade = new StandardTextSetupFacade();
            this._standardTextSetupFacade.DataSetName = "StandardTextSetup";
            // An invariant Locale keeps the dataset's string comparisons and Select expressions,
            // such as the id lookup in OnSave, independent of the user's culture.
            this._standardTextSetupFacade.Locale = CultureInfo.InvariantCulture;

            // Any change to the facade's dirty flag is forwarded to the base control through
            // SetDirty.
            this._standardTextSetupFacade.IsDirtyChanged += this.StandardTextSetupFacade_IsDirtyChanged;

            // The error provider reads row and column errors from the facade, and
            // OnGetSaveFailurePrompt later checks its HasErrors flag.
            this._errorProvider.DataSource = this._standardTextSetupFacade;

            // Stops typing at the column limit. OnAddItem uses the facade table's column MaxLength
            // for the same decision.
            this._idEnhancedUltraTextEditor.MaxLength = StandardTextIdColumnDescriptor.MaxLength;

            // Images are loaded only at run time, so the designer host never calls the image
            // loader.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // Set button glyphs
                this._insertTextPromptButton.Appearance.Image = Loader.LoadImage("KeyboardKey");
                this._insertVariableDateButton.Appearance.Image = Loader.LoadImage("CalendarViewNew");
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the size of the setup screen.
        /// </summary>
        Size ISetupScreenControl.Size
        {
            get
            {
                // Explicit interface implementation that simply forwards to the control's own
                // Size.
                return this.Size;
            }

            set
            {
                this.Size = value;
            }
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Refresh the control.
        /// </summary>
        public void RefreshData()
        {
            // The list is reloaded only when Save(true) succeeds, so failed saves leave the list
            // and the current item untouched.
            if (this.Save(true))
            {
                ListFacade.Instance.LoadList(StandardTextTableName, true);

                // A Position of -1 means there is no current item row, so nothing is reloaded into
                // the facade.
                if (this._itemBindingManager.Position >= 0)
                {
                    // The key column is cast to int, so it must hold an integer and must not be
                    // DBNull.
                    var standardTextId = (int)((DataRowView)this._itemBindingManager.Current).Row[StandardTextEntity.StandardTextKey];
                    this._standardTextSetupFacade.Load(standardTextId);
                }
            }
        }

        /// <summary>
        /// Gets link info.
        /// </summary>
        /// <param name="setupLinkInfo">Set up link info.</param>
        public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            // Passes the key of the current list row, letting a linked screen return to the same
            // item.
            setupLinkInfo.InitialItemKey = this.GetCurrentValueFromList(StandardTextEntity.StandardTextKey);
        }

        /// <summary>
        /// Set link info.
        /// </summary>
        /// <param name="setupLinkInfo">Set up link info.</param>
        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);

            // After the base handling, the grid row whose key matches the link info is activated.
            this.ActivateRow(StandardTextEntity.StandardTextKey, setupLinkInfo, null);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// On get delete prompt.
        /// </summary>
        /// <returns>String.</returns>
        protected override string OnGetDeletePrompt()
        {
            return SetupStrings.StandardTextSetupControl_DeletePromptMessage;
        }

        /// <summary>
        /// On get delete failure prompt.
        /// </summary>
        /// <returns>String.</returns>
        protected override string OnGetDeleteFailurePrompt()
        {
            return SetupStrings.StandardTextSetupControl_DeleteFailurePromptMessage;
        }

        /// <summary>
        /// On get save prompt.
        /// </summary>
        /// <returns>String.</returns>
        protected override string OnGetSavePrompt()
        {
            return SetupStrings.StandardTextSetupControl_SavePromptMessage;
        }

        /// <summary>
        /// On edit state changed.
        /// </summary>
        /// <param name="enabled">True or false.</param>
        protected override void OnEditStateChanged(bool enabled)
        {
            // The value is inverted, so the editors are read-only exactly when editing is off,
            // while the buttons follow the flag directly.
            var enableState = !enabled;

            this._idEnhancedUltraTextEditor.ReadOnly = enableState;
            this._descriptionUltraTextEditor.ReadOnly = enableState;
            this._checkSpellingButton.Enabled = enabled;
            this._insertTextPromptButton.Enabled = enabled;
            this._insertVariableDateButton.Enabled = enabled;

            if (enabled)
            {
                // Reset the focus, if turning on edit processing and
                // focus currently resides on a read-only control.
                if (this.ActiveControl == this._idEnhancedUltraTextEditor)
                {
                    // Moving focus to the parent and back makes the id editor lose and regain
                    // focus now that it is no longer read-only.
                    this._idEnhancedUltraTextEditor.Parent.Focus();
                    this._idEnhancedUltraTextEditor.Focus();
                }

                var shouldSetFocus = true;
                // When adding, focus is always moved. Otherwise it moves only if the active
                // control lies outside the detail center panel.
                if (!this.AddingItem)
                {
                    shouldSetFocus = !this.IsDescendent(this._detailCenterPanel, this.ActiveControl);
                }

                // Reset the focus, if edit processing is turned on and
                // focus currently does not reside on any of the active controls.
                if (shouldSetFocus)
                {
                    // Focuses the first tab stop found from this control within the detail center
                    // panel.
                    this.FindNextTabStop(this, this._detailCenterPanel).Focus();
                }
            }

            // Puts the description caret at the start after each edit-state change.
            this._descriptionUltraTextEditor.SelectionStart = 0;

            // The base runs last, after the controls already reflect the new state.
            base.OnEditStateChanged(enabled);
        }

        /// <summary>
        /// On get save failure prompt.
        /// </summary>
        /// <param name="showConfirmationPrompt">Show confirmation prompt.</param>
        /// <returns>String.</returns>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            // Order of precedence: the facade's row error first, then its column error, then the
            // base prompt. If the row error is empty but the error provider has errors, the empty
            // string is returned as is.
            var rowError = this._standardTextSetupFacade.GetRowError();
            if ((rowError.Length <= 0) && !this._errorProvider.HasErrors)
            {
                rowError = this._standardTextSetupFacade.GetColumnError();
                if (rowError.Length <= 0)
                {
                    rowError = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return rowError;
        }

        /// <summary>
        /// On load item.
        /// </summary>
        /// <param name="primaryKey">Primary key.</param>
        /// <param name="showMessage">Show message.</param>
        /// <returns>True or false.</returns>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            // The facade is loaded before the base call, so the base sees the new item's data.
            this._standardTextSetupFacade.Load(primaryKey);
            return base.OnLoadItem(primaryKey, showMessage);
        }

        /// <summary>
        /// On save.
        /// </summary>
        /// <returns>True or false.</returns>
        protected override bool OnSave()
        {
            // The id filter is built from the editor text before saving, using the
            // DataSetExpressionFormatter "@" column format. For example, id ABC yields an
            // expression comparing StandardTextId with ABC.
            var expr = string.Format(
                new DataSetExpressionFormatter(),
                "{0:@} = {1}",
                StandardTextEntity.StandardTextId,
                this._idEnhancedUltraTextEditor.Text);

            // The list's current row view is captured before the save and is the row overwritten
            // afterward.
            var keyRowView = (DataRowView)this._listBindingManager.Current;

            if (this._standardTextSetupFacade.Save())
            {
                var table = this._standardTextSetupFacade.Tables[StandardTextTableName];
                // Looks up the saved row by id, because the key, id and description must be copied
                // from the facade's saved data.
                var rows = table.Select(expr);
                if (rows.Length != 0)
                {
                    // Save list value.
                    var row = rows[0];
                    keyRowView[StandardTextEntity.StandardTextKey] = row[StandardTextEntity.StandardTextKey];
                    keyRowView[StandardTextEntity.StandardTextId] = row[StandardTextEntity.StandardTextId];
                    keyRowView[StandardTextEntity.LongDescription] = row[StandardTextEntity.LongDescription];

                    // EndCurrentEdit commits the binding edit, then AcceptChanges marks the list
                    // row unchanged so the list table holds no pending change for it.
                    this._listBindingManager.EndCurrentEdit();
                    keyRowView.Row.AcceptChanges();
                }
                else
                {
                    // With no matching row, the whole list is reloaded instead of being patched.
                    ListFacade.Instance.LoadList(StandardTextTableName, true);
                }

                return true;
            }

            // A failed facade save leaves the list row untouched.
            return false;
        }

        /// <summary>
        /// On undo.
        /// </summary>
        /// <returns>True or false.</returns>
        protected override bool OnUndo()
        {
            // The facade discards its edits before the base undo runs.
            this._standardTextSetupFacade.Undo();
            return base.OnUndo();
        }

        /// <summary>
        /// On delete.
        /// </summary>
        /// <returns>True or false.</returns>
        protected override bool OnDelete()
        {
            var current = (DataRowView)this._itemBindingManager.Current;
            // The key is read before deletion, because the current row disappears afterward.
            var standardTextKey = (int)current[StandardTextEntity.StandardTextKey];

            UltraGridRow nextActiveRow = null;

            // Determine next row in grid.
            if (this._listUltraGrid.ActiveRow.Index >= this._listUltraGrid.Rows.Count - 1)
            {
                if (this._listUltraGrid.ActiveRow.Index > 0)
                {
                    nextActiveRow = this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index - 1];
                }
            }
            else
            {
                nextActiveRow = this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index + 1];
            }

            if (this._standardTextSetupFacade.Delete(standardTextKey))
            {
                if (nextActiveRow != null)
                {
                    // The next item is loaded into the facade before the list row is removed and
                    // the grid moves.
                    this._standardTextSetupFacade.Load((int)nextActiveRow.Cells[StandardTextEntity.StandardTextKey].Value);
                }

                var lookupTable = ListFacade.Instance.Tables[StandardTextTableName];
                var expr = string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    StandardTextEntity.StandardTextKey,
                    standardTextKey);

                // Select returns an array, so removing rows inside the loop does not disturb the
                // enumeration. Rows.Remove drops them from the list table outright.
                var rows = lookupTable.Select(expr);
                foreach (var row in rows)
                {
                    lookupTable.Rows.Remove(row);
                }

                if (nextActiveRow != null)
                {
                    // Activated only after the deleted row has left the list, so the grid lands on
                    // the chosen neighbour.
                    nextActiveRow.Activate();
                }

                return true;
            }

            // On failure, the facade's changes are rejected and the hidden combo's SelectedValue
            // is set back to the deleted key.
            this._standardTextSetupFacade.RejectChanges();
            this._keyComboBox.SelectedValue = standardTextKey;

            return false;
        }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">Instance of EventArgs containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.DesignMode)
            {
                // The combo stays functional for binding but is placed off-screen, and its TabStop
                // is false.
                this._keyComboBox.Left = -100;

                // Both sources are filled before the binding managers are taken from
                // BindingContext for the Standard_Text table.
                ListFacade.Instance.LoadList(StandardTextTableName, true);

                this._standardTextSetupFacade.Initialize();

                this.SetItemTableName(StandardTextTableName);

                this._listBindingManager = this.BindingContext[ListFacade.Instance, StandardTextTableName];
                this._itemBindingManager = this.BindingContext[this._standardTextSetupFacade, StandardTextTableName];

                // Registering the managers lets the base control treat one as the list and the
                // other as the edited data.
                this.ListBindingManagers.Add(this._listBindingManager);
                this.DataBindingManagers.Add(this._itemBindingManager);

                this._listUltraGrid.DataMember = StandardTextTableName;
                this._listUltraGrid.DataSource = ListFacade.Instance;
                this._errorProvider.BindToDataAndErrors(this._standardTextSetupFacade, StandardTextTableName);

                // Binding paths take the form Standard_Text.column, resolved against the setup
                // facade.
                this._idEnhancedUltraTextEditor.DataBindings.Add("Text", this._standardTextSetupFacade, Common.StringFormatter.Format("{0}.{1}", StandardTextTableName, StandardTextEntity.StandardTextId));
                this._descriptionUltraTextEditor.DataBindings.Add("Text", this._standardTextSetupFacade, Common.StringFormatter.Format("{0}.{1}", StandardTextTableName, StandardTextEntity.LongDescription));

                // The hidden combo links the two managers. Its items come from the item manager,
                // and its SelectedValue is bound to the list's key column, so a key chosen in the
                // list is matched among the item rows.
                this._keyComboBox.DataSource = new CurrencyManagerListSource(this._itemBindingManager);
                this._keyComboBox.DisplayMember = StandardTextEntity.StandardTextKey;
                this._keyComboBox.ValueMember = StandardTextEntity.StandardTextKey;
                this._keyComboBox.DataBindings.Add("SelectedValue", ListFacade.Instance, Common.StringFormatter.Format("{0}.{1}", StandardTextTableName, StandardTextEntity.StandardTextKey));

                var preferences = UserPreferences.Instance;

                // When Enter acts as Tab, the description editor does not take Enter as a new
                // line. HandleUserPreferences repeats this when preferences change.
                this._descriptionUltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
            }
        }

        /// <summary>
        /// Overrides the behavior for DataGridView InitializeLayout.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance of InitializeLayoutEventArgs containing the event data.</param>
        protected override void ListInitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Columns are resized to fill the grid width.
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

            // Only the id and description columns are shown; all others are hidden.
            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                if (column.Key == StandardTextEntity.StandardTextId)
                {
                    // The grid shows an ascending sort indicator on the id and places it first,
                    // with the description second.
                    column.SortIndicator = SortIndicator.Ascending;
                    column.Header.VisiblePosition = 0;
                }
                else if (column.Key == StandardTextEntity.LongDescription)
                {
                    column.Header.VisiblePosition = 1;
                }
                else
                {
                    column.Hidden = true;
                }
            }
        }

        /// <summary>
        /// Handle user preferences.
        /// </summary>
        public override void HandleUserPreferences()
        {
            base.HandleUserPreferences();

            var preferences = UserPreferences.Instance;

            this._descriptionUltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
        }

        /// <summary>
        /// On add item.
        /// </summary>
        /// <param name="newItem">New item.</param>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);

            // Empty text is ignored. Text longer than the id column's MaxLength goes into the
            // description, otherwise into the id. With a MaxLength of 10, for example, "HELLO"
            // becomes the id and a 25-character entry becomes the description.
            if (newItem.Length > 0)
            {
                if (newItem.Length > this._standardTextSetupFacade.Tables[StandardTextTableName].Columns[StandardTextEntity.StandardTextId].MaxLength)
                {
                    this._descriptionUltraTextEditor.Text = newItem;
                }
                else
                {
                    this._idEnhancedUltraTextEditor.Text = newItem;
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Resize event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance of EventArgs containing event data.</param>
        private void StandardTextSetupControl_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// On check spelling button click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance of EventArgs containing the event data.</param>
        private void CheckSpelling_Click(object sender, EventArgs e)
        {
            // The dialog returns the checked text. It is assigned only when it differs, so an
            // unchanged result causes no Text change on the bound editor.
            var desc = SpellCheckDialog.CheckSpelling(this._descriptionUltraTextEditor.Text);

            if (this._descriptionUltraTextEditor.Text != desc)
            {
                this._descriptionUltraTextEditor.Text = desc;
            }
        }

        /// <summary>
        /// On insert text prompt button click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance of EventArgs containing event data.</param>
        private void InsertTextPromptButton_Click(object sender, EventArgs e)
        {
            using (InsertTextPromptForm frm = new InsertTextPromptForm())
            {
                if (DialogResult.OK == frm.ShowDialog(this))
                {
                    var promptText = frm.PromptText;

                    if (!string.IsNullOrEmpty(promptText))
                    {
                        UltraTextEditor ctl = this._descriptionUltraTextEditor;
                        // Select focuses the description editor, so Paste inserts at its caret or
                        // replaces its selection. SetClipboardData overwrites the clipboard
                        // contents to do this.
                        ctl.Select();
                        this.SetClipboardData(promptText);
                        ctl.Paste();
                    }
                }
            }
        }

        /// <summary>
        /// On insert variable date button click.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance of EventArgs containing the event data.</param>
        private void InsertVariableDateButton_Click(object sender, EventArgs e)
        {
            using (InsertVariableDateForm frm = new InsertVariableDateForm())
            {
                if (DialogResult.OK == frm.ShowDialog(this))
                {
                    // Inserted by the same clipboard paste path as the text prompt, and only when
                    // the dialog returns OK with non-empty formula text.
                    var dateText = frm.FormulaText;

                    if (!string.IsNullOrEmpty(dateText))
                    {
                        UltraTextEditor ctl = this._descriptionUltraTextEditor;
                        ctl.Select();
                        this.SetClipboardData(dateText);
                        ctl.Paste();
                    }
                }
            }
        }

        /// <summary>
        /// On StandardText setup facade IsDirty changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance of EventArgs containing the event data.</param>
        private void StandardTextSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            // Mirrors the facade's current dirty flag rather than toggling, so repeated events are
            // harmless.
            this.SetDirty(this._standardTextSetupFacade.IsDirty);
        }

        /// <summary>
        /// Perform translation.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            this._identificationHeaderLabel.Text = SetupStrings.StandardTextSetupControl_IdentificationHeaderLabelText;
            this._toolTip.SetToolTip(this._insertTextPromptButton, SetupStrings.StandardTextSetupControl_InsertTextPromptButtonToolTip);
            this._toolTip.SetToolTip(this._insertVariableDateButton, SetupStrings.StandardTextSetupControl_InsertVariableDateButtonToolTip);
            this._checkSpellingButton.Text = SetupStrings.StandardTextSetupControl_CheckSpellingButtonText;

            var ci = Formatter.CurrentUICulture;

            // Applies culture captions to the facade table, then reads the id and description
            // captions back for the labels.
            DesktopEntityExtensions.SetCaptions(ci, this._standardTextSetupFacade.StandardTextTable, StandardTextEntity.Instance);
            this._idLabel.Text = DesktopEntityExtensions.GetCaption(ci, StandardTextTableName, StandardTextEntity.StandardTextId);
            this._descriptionLabel.Text = DesktopEntityExtensions.GetCaption(ci, StandardTextTableName, StandardTextEntity.LongDescription);

            // The plural caption becomes both the list dock text and the control's text.
            var setupText = DesktopEntityExtensions.GetPluralCaption(ci, StandardTextTableName);
            this.ListDockText = setupText;
            this.Text = setupText;
            // Recomputed after the captions change, because new label text can change the table's
            // preferred width. The height comes from the control's MinimumSize.
            this._tableLayoutPanelStdTextSetupControl.AutoScrollMinSize = new Size(
                this._tableLayoutPanelStdTextSetupControl.PreferredSize.Width,
                this.MinimumSize.Height);
        }

        #endregion

        #endregion
    }
}
