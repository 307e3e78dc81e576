/*
 * Edits the string values of one named list. A grid shows every value and a text box edits the
 * current one, both bound to the same DataView. Once an EditSequencer is assigned, its cancelable
 * events run through EditSequencer_Perform, which sends Add, Edit, Delete, Save and Undo to the
 * matching virtual methods; Save and Delete then push the change to
 * CustomFieldviewManager.Instance. Edit stores the current text in oldValue, so that Save can
 * replace that value; Add clears it. The ReadOnly and _loading flags decide whether a column
 * change marks the sequencer dirty.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.CustomFieldview {
	
  public class CustomFieldviewDetail : UserControl, ISequencerDetail, ITranslator {

    #region Private and Protected Member Variables

    /// <summary>
    /// True only while DataBind wires up the bindings, so that binding-driven column changes do not
    /// set IsDirty.
    /// </summary>
    private bool _loading;
    private bool _readOnly;
    private readonly SelectionGridControl _list;
    private EditSequencer _editSequencer;
    private DataView _dataSource;
    private IContainer components;
    private SetupScreenSequencer sequencer;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor ValueTextBox;
    private CaptionLabel ValueLabel;
    private HeaderLabel _identificationHeaderLabel;
    private ErrorProvider _errorProvider;
    /// <summary>
    /// The text the row held when Edit started; Save passes it to Replace as the value to find. It
    /// is emptied by Add and by a successful Save.
    /// </summary>
    private string oldValue = string.Empty;
    private string _listName = string.Empty;
    private string _listDisplayName = string.Empty;

    #endregion //Private and Protected Member Variables

    #region Constructor

    public CustomFieldviewDetail() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      
      // The list is created after InitializeComponent; its layout handler is static because it
      // uses nothing but the event arguments.
      _list = new SelectionGridControl();
      _list.UltraGrid.InitializeLayout += new InitializeLayoutEventHandler(List_InitializeLayout);
    }

    #endregion //Constructor

    #region Dispose

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {

        if (components != null) {
          components.Dispose();
        }

        // Detaches every handler from the sequencer so that it keeps no delegates pointing at this
        // disposed control.
        UnregisterDelegates();

        if (_list != null) {
          _list.Dispose();
        }
      }

      base.Dispose( disposing );
    }

    #endregion //Dispose
		
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.sequencer = new TelveTro.Common.Controls.Setup.SetupScreenSequencer(this.components);
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.ValueTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ValueLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._identificationHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ValueTextBox)).BeginInit();
			this.SuspendLayout();
			// 
			// sequencer
			// 
			this.sequencer.ItemName = "Item";
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// ValueTextBox
			// 
			this.ValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ValueTextBox.Location = new System.Drawing.Point(88, 32);
			this.ValueTextBox.Name = "ValueTextBox";
			this.ValueTextBox.Size = new System.Drawing.Size(312, 21);
			this.ValueTextBox.TabIndex = 10;
			this.ValueTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.ValueTextBox_Validating);
			// 
			// ValueLabel
			// 
			this.ValueLabel.Location = new System.Drawing.Point(24, 32);
			this.ValueLabel.Name = "ValueLabel";
			this.ValueLabel.Size = new System.Drawing.Size(64, 23);
			this.ValueLabel.TabIndex = 11;
			this.ValueLabel.Text = "List Name";
			this.ValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _identificationHeaderLabel
			// 
			this._identificationHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._identificationHeaderLabel.Location = new System.Drawing.Point(8, 8);
			this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
			this._identificationHeaderLabel.Size = new System.Drawing.Size(408, 16);
			this._identificationHeaderLabel.TabIndex = 12;
			// 
			// CustomFieldviewDetail
			// 
			this.Controls.Add(this._identificationHeaderLabel);
			this.Controls.Add(this.ValueTextBox);
			this.Controls.Add(this.ValueLabel);
			this.Name = "CustomFieldviewDetail";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(424, 96);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ValueTextBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

    }
		#endregion

    /// <summary>
    /// Shows only the "value" column, with an empty header, sorted ascending (the second argument
    /// is "descending = false"); every other column is hidden. The existing sort entries are
    /// cleared first so that a repeated layout does not add a second one.
    /// </summary>
    private static void List_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
      e.Layout.Bands[0].ColHeadersVisible = false;
      e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
      e.Layout.Override.AllowAddNew = AllowAddNew.Yes;
      e.Layout.Bands[0].SortedColumns.Clear();

      foreach (UltraGridColumn col in e.Layout.Bands[0].Columns) {
        if (col.Key == "value") {
          col.Header.Caption = "";
          col.Band.SortedColumns.Add(col, false);
        } else {
          col.Hidden = true;
        }
      }
    }


    #region EditSequencer Event Delegates

    /// <summary>
    /// One handler serves every cancelable sequencer event; e.Action picks the step, and a false
    /// result or any exception becomes e.Cancel = true. A successful Add or Edit unlocks and
    /// focuses the text box, and a successful Save or Undo locks it again.
    /// </summary>
    private void EditSequencer_Perform(object sender, EditSequencerCancelEventArgs e) {
      try {
        switch (e.Action) {
          case EditSequencerAction.CancelPendingEdits:
            CancelCurrentEdit();
            break;
          case EditSequencerAction.EndPendingEdits:
            // The pending binding edit is committed only when the typed value is unique; otherwise
            // the cancel leaves the error icon showing.
            if (CheckFormControlsForErrors()) {
              EndCurrentEdit();
            } else {
              e.Cancel = true;
            }
            break;
          case EditSequencerAction.Add:
            e.Cancel = !Add();
            if (!e.Cancel) {
              ReadOnly = false;
              ValueTextBox.Focus();
            }
            break;
          case EditSequencerAction.Edit:
            e.Cancel = !Edit();
            if (!e.Cancel) {
              ReadOnly = false;
              ValueTextBox.Focus();
            }
            break;
          case EditSequencerAction.Delete:
            e.Cancel = !Delete();
            break;
          case EditSequencerAction.Save:
            e.Cancel = !Save();
            if (!e.Cancel) {
              ReadOnly = true;
            }
            break;
          case EditSequencerAction.Undo:
            e.Cancel = !Undo();
            if (!e.Cancel) {
              ReadOnly = true;
            }
            break;
        }
      } catch (Exception) {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Compares the typed text with the first cell of every grid row except the active one, using
    /// the current culture and ignoring case. For example, with "Red" already in the list, typing
    /// "red" on a new row sets the "must be unique" error, formatted with the list display name,
    /// and returns false.
    /// </summary>
    private bool CheckFormControlsForErrors() {
			CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;

      foreach (UltraGridRow row in _list.UltraGrid.Rows) {
        if (row != _list.UltraGrid.ActiveRow && compareInfo.Compare(row.Cells[0].Text, ValueTextBox.Text, CompareOptions.IgnoreCase) == 0) {
           _errorProvider.SetError(ValueTextBox, StringFormatter.Format(DataServiceStrings.ErrorFormat_ColumnMustBeUnique(Formatter.CurrentUICulture), new string[] {_listDisplayName}));
          return false;
        }
      }

      // No duplicate was found, so any earlier uniqueness error is cleared.
      _errorProvider.SetError(ValueTextBox,string.Empty);
      return true;
    }

    /// <summary>
    /// Added, Saved, Undone and Edited reset the dirty flag; Deleted is not in the list, so it
    /// leaves the flag unchanged.
    /// </summary>
    private void EditSequencer_Performed(object sender, EditSequencerEventArgs e) {
      switch (e.Action) {
        case EditSequencerAction.Added:
        case EditSequencerAction.Saved:
        case EditSequencerAction.Undone:
        case EditSequencerAction.Edited:
          EditSequencer.IsDirty = false;
          break;
      }
    }

    /// <summary>
    /// While the text box shows an error, the save confirmation is marked handled. A failed delete
    /// takes its prompt text from the RowError that Delete stored on the current row.
    /// </summary>
    private void EditSequencer_Prompt(object sender, EditSequencerPromptEventArgs e) {
      switch (e.Reason) {
        case EditSequencerPromptReason.SaveConfirmation:
          if (_errorProvider.GetError(ValueTextBox).Length > 0) {
            e.Handled = true;
          }
          break;
        case EditSequencerPromptReason.DeleteFailed:
          DataRow row = CurrentDataRow;
          if (row != null && row.RowError.Length > 0) {
            e.Text = row.RowError;
            e.Handled = true;
          }
          break;
      }
    }

    #endregion //EditSequencer Events

    #region event handlers

    /// <summary>
    /// Table edits count as user changes only when the panel is editable and not binding.
    /// </summary>
    private void Item_ColumnChanged(object sender, DataColumnChangeEventArgs e) {
      if (!ReadOnly && !_loading) {
        EditSequencer.IsDirty = true;
      }
    }

    /// <summary>
    /// Leaving the text box always clears its error; CheckFormControlsForErrors sets it again if
    /// the value is still a duplicate.
    /// </summary>
    private void ValueTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
      _errorProvider.SetError(ValueTextBox, "");
    }

    #endregion //event handlers

    #region Private Methods

    /// <summary>
    /// The ColumnChanged subscription is added on every call. The list gets this control's
    /// BindingContext so that the grid and the text box share one current row. DataBindings is
    /// cleared before the add, because WinForms refuses a second binding on the same "Text"
    /// property. The panel always finishes in read-only mode.
    /// </summary>
    private void DataBind() {
      _loading = true;

      _dataSource.Table.ColumnChanged += new DataColumnChangeEventHandler(Item_ColumnChanged);

      _errorProvider.DataSource = _dataSource;
      _list.BindingContext = BindingContext;
      _list.DataSource = _dataSource;

      ValueTextBox.DataBindings.Clear();
			ValueTextBox.DataBindings.Add("Text", _dataSource, "value");

			ReadOnly = true;

			_loading = false;
    }

    /// <summary>
    /// Both the "-ing" events and the action events go to the same EditSequencer_Perform, which
    /// tells them apart only by e.Action.
    /// </summary>
    private void RegisterDelegates() {
      if (_editSequencer != null) {
        _editSequencer.Adding += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Editing += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Deleting += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Saving += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Undoing += new EditSequencerCancelEventHandler(EditSequencer_Perform);

        _editSequencer.Add += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Edit += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Delete += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Save += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Undo += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.CancelPendingEdits += new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.EndPendingEdits += new EditSequencerCancelEventHandler(EditSequencer_Perform);

        _editSequencer.Added += new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Edited += new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Deleted += new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Saved += new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Undone += new EditSequencerEventHandler(EditSequencer_Performed);

        _editSequencer.Prompt += new EditSequencerPromptEventHandler(EditSequencer_Prompt);
      }
    }

    /// <summary>
    /// Removing a freshly created delegate works because delegates compare equal by target and
    /// method.
    /// </summary>
    private void UnregisterDelegates() {
      if (_editSequencer != null) {
        _editSequencer.Adding -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Editing -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Deleting -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Saving -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Undoing -= new EditSequencerCancelEventHandler(EditSequencer_Perform);

        _editSequencer.Add -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Edit -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Delete -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Save -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.Undo -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.CancelPendingEdits -= new EditSequencerCancelEventHandler(EditSequencer_Perform);
        _editSequencer.EndPendingEdits -= new EditSequencerCancelEventHandler(EditSequencer_Perform);

        _editSequencer.Added -= new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Edited -= new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Deleted -= new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Saved -= new EditSequencerEventHandler(EditSequencer_Performed);
        _editSequencer.Undone -= new EditSequencerEventHandler(EditSequencer_Performed);

        _editSequencer.Prompt -= new EditSequencerPromptEventHandler(EditSequencer_Prompt);
      }
    }

    

    /// <summary>
    /// Sizes the label to its text, places the text box 8 pixels to its right, and stretches the
    /// box to 16 pixels short of the right edge. For example, with Width 424, label Left 24 and
    /// preferred width 60, the box gets Left 92 and Width 316.
    /// </summary>
    private void OnListDisplayNameChanged() {
      ValueLabel.Text = _listDisplayName;
      ValueLabel.Width = ValueLabel.PreferredWidth;
      ValueTextBox.Left = (ValueLabel.Left + ValueLabel.PreferredWidth) + 8;
      ValueTextBox.Width = Width - ValueTextBox.Left - 16;

		  sequencer.ItemName = _listDisplayName;
    }

    #endregion

    #region Protected Methods

    /**
     * Called when the Save button is selected.
     */
    protected virtual bool Save() {
      // A new item is added to the manager, the grid's pending new row is dropped, and the data is
      // reloaded. An edited item replaces oldValue, and only the display is refreshed. Either way
      // the grid is re-sorted and the table's changes are accepted. A provider error is shown on
      // the text box and returns false; oldValue is kept, so a retry still replaces the right
      // value.
      try {
        if (_editSequencer.IsNew) {
          CustomFieldviewManager.Instance.Add(this.ListName, ValueTextBox.Text);
          _list.CancelCurrentEdit();
          _list.UltraGrid.Rows.Refresh(RefreshRow.ReloadData);
        } else if (_editSequencer.IsEdit) {
          CustomFieldviewManager.Instance.Replace(this.ListName, oldValue, ValueTextBox.Text);
          _list.UltraGrid.Rows.Refresh(RefreshRow.RefreshDisplay);
        }

        _list.UltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
        oldValue = string.Empty;
        _dataSource.Table.AcceptChanges();
      } catch (CustomFieldviewProviderException ex) {
        _errorProvider.SetError(ValueTextBox, ex.Message);
        return false;
      }

      return true;
    }

    /**
     * Called when the Add button is selected.
     */
    protected virtual bool Add() {
      // Starts a new grid row; there is no previous value to replace.
      _list.AddNew();
      oldValue = string.Empty;
      return true;
    }

    /**
     * Called when the Edit button is selected.
     */
    protected virtual bool Edit() {
      // Captures the value before the user changes it, for Save's Replace.
      oldValue = ValueTextBox.Text;
      return true;
    }

    /**
     * Called when the Delete button is selected.
     */
    protected virtual bool Delete() {
      // Chooses the row to activate after the delete: the next row, or the previous one when the
      // active row is the last, or none when it is the only row. For example, with 3 rows and
      // active index 2, 2 >= 2, so index 1 is chosen; with active index 0, index 1 is chosen.
      UltraGridRow row = null;
      if (_list.UltraGrid.ActiveRow.Index >= _list.UltraGrid.Rows.Count-1) {
        if (_list.UltraGrid.ActiveRow.Index > 0) {
          row = _list.UltraGrid.Rows[_list.UltraGrid.ActiveRow.Index-1];
        }
      } else {
        row = _list.UltraGrid.Rows[_list.UltraGrid.ActiveRow.Index+1];
      }

      try {
        // The value is removed from the manager before the grid row; if the provider throws, the
        // row stays and its RowError carries the message for the DeleteFailed prompt.
        CustomFieldviewManager.Instance.Remove(this.ListName, ValueTextBox.Text);
        _list.UltraGrid.ActiveRow.Delete(false);
        if (row != null) {
          row.Activate();
        }
      } catch (CustomFieldviewProviderException ex) {
        DataRow item = CurrentDataRow;
        if (item != null) {
          item.RowError = ex.Message;
        }
        return false;
      }

      _dataSource.Table.AcceptChanges();
      return true;
    }

    /*
     * Called when the Undo button is selected.
     */

    protected virtual bool Undo() {
      // Rolls back the current row's pending edit, if there is a current row; the method always
      // reports success.
      if (CurrentDataRow != null) {
        CurrentDataRow.CancelEdit();
      }
      return true;
    }

    /// <summary>
    /// Goes through the same binding manager as CurrentDataRow, so it acts on the row that the text
    /// box shows.
    /// </summary>
    protected virtual void CancelCurrentEdit() {
      BindingContext[_dataSource].CancelCurrentEdit();
    }

    protected virtual void EndCurrentEdit() {
      BindingContext[_dataSource].EndCurrentEdit();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The text box is touched only when the value actually changes.
    /// </summary>
    public bool ReadOnly {
      get {
        return _readOnly;
      }
      set {
        if (_readOnly != value) {
          _readOnly = value;
          ValueTextBox.ReadOnly = value;
        }
      }
    }

    public string ListName {
      get { return _listName; }
      set { _listName = value; }
    }

    public string ListDisplayName {
      get { return _listDisplayName; }
      set {
        if (value != _listDisplayName) {
          _listDisplayName = value;
          OnListDisplayNameChanged();
        }
      }
    }

    public int MaxLength {
      get {
        return this.ValueTextBox.MaxLength;
      }
      set {
        this.ValueTextBox.MaxLength = value;
      }
    }

    /// <summary>
    /// A null value is ignored, so the existing binding stays in place.
    /// </summary>
    [DefaultValue(null)]
    public DataView DataSource {
      get { return _dataSource; }
      set {
        if (value != null) {
          _dataSource = value;
          DataBind();
        }
      }
    }

    /// <summary>
    /// Unregisters from the old sequencer before attaching to the new one, so that no handler runs
    /// twice. A SetupScreenSequencer takes its names from the current ListDisplayName, so set that
    /// before this property.
    /// </summary>
    public EditSequencer EditSequencer {
      get { return _editSequencer; }
      set {
        UnregisterDelegates();

        _editSequencer = value;

        RegisterDelegates();

				if (value is SetupScreenSequencer) {
					SetupScreenSequencer setupScreenSequencer = (SetupScreenSequencer)value;
					setupScreenSequencer.ScreenName = _listDisplayName;
          setupScreenSequencer.ItemTypeName = _listDisplayName;
        }
      }
    }

    public ISequencerList SequencerList {
      get {
        return _list;
      }
    }

    /// <summary>
    /// Returns null when the binding manager has no current position, for example on an empty view;
    /// otherwise the row behind the current DataRowView.
    /// </summary>
    public DataRow CurrentDataRow {
			get {
				BindingManagerBase bmb = BindingContext[_dataSource];

				if (bmb.Position >= 0) {
					DataRowView drv = (DataRowView)bmb.Current;
					return drv.Row;
				} else
					return null;
			}
		}

    #endregion //Public Methods

    #region ITranslator Members

    /// <summary>
    /// Only the header text is translated here.
    /// </summary>
    public void PerformTranslation() {
      _identificationHeaderLabel.Text = ControlStrings.SetupView_IdentificationHeaderLabel;
    }

    #endregion ITranslator Members
  }
}
