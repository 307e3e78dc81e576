/*
 * Lists one client's engagements in a grid and edits the selected one in a docked
 * EngagementControl, on top of the DoubleSetupControl add, edit, delete and save cycle. Setting
 * ClientKey recomputes the add, edit and delete rights from the user's privileges and the client's
 * office. OnLoad initializes the facade, loads the list and the detail for the client key, and
 * wires two binding managers: one over the list table's "Engagement_List" member for the grid and
 * a hidden combo box, one over the facade's "Engagement" member for the detail. Save, delete and
 * undo go through the facade and then patch or reload the list table so the grid matches the
 * stored rows, while the facade's dirty flag is forwarded to the base through SetDirty.
 */
namespace TelveTro.Practice.Presentation.Setup
{
  #region Using
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Drawing;
  using System.Globalization;
  using System.Windows.Forms;

  using Infragistics.Win;
  using Infragistics.Win.UltraWinGrid;

  using TelveTro.Practice.Core.Facade;
  using TelveTro.PracticeSchema;
  using TelveTro.PracticeSchema.TableModules;
  using TelveTro.Common;
  using TelveTro.Common.Controls;
  using TelveTro.Common.Glossary;
  using TelveTro.PracticeSchema.Enumerations;
  using TelveTro.Common.DataService;
  using TelveTro.Common.DataSharing;
    #endregion

    /// <summary>
  /// Summary description for EngagementClientSetupControl.
  /// </summary>
  public class EngagementClientSetupControl : DoubleSetupControl, ISetupScreenControl
  {
    #region Fields
    /// <summary>
    /// Hidden combo box whose items come from the detail binding manager and whose SelectedValue is
    /// bound to the list's engagement_KEY; OnLoad moves it off-screen and OnDelete resets it after
    /// a failed delete.
    /// </summary>
    System.Windows.Forms.ComboBox _keyComboBox;

    /// <summary>
    /// Created in OnLoad over the list DataSet's "Engagement_List" member; OnAdd, OnSave and
    /// OnDelete use its Current row, so they need OnLoad to have run first.
    /// </summary>
    BindingManagerBase _listBindingManager;
    /// <summary>
    /// Created in OnLoad over the facade's "Engagement" member; its Current DataRowView is the
    /// engagement row being edited.
    /// </summary>
    BindingManagerBase _itemEngagementBindingManager;
    private EngagementControl _engagementControl;

    readonly EngagementClientSetupFacade _facade;

    /// <summary>
    /// Only an int key grants rights in OnClientKeyChanged; any other value, null included, leaves
    /// add, edit and delete off.
    /// </summary>
    object _clientKey;
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      _keyComboBox = new System.Windows.Forms.ComboBox();
      _engagementControl = new EngagementControl();
      _detailPanel.SuspendLayout();
      _detailCenterPanel.SuspendLayout();
      _detailBottomPanel.SuspendLayout();
      _detailBorderPanel.SuspendLayout();
      _listPanel.SuspendLayout();
      _listCenterPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)_listUltraGrid).BeginInit();
      _listBorderPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _detailPanel
      // 
      _detailPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
      _detailPanel.Size = new System.Drawing.Size(552, 480);
      // 
      // _detailCenterPanel
      // 
      _detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
      _detailCenterPanel.Controls.Add(_engagementControl);
      _detailCenterPanel.Size = new System.Drawing.Size(546, 415);
      // 
      // _detailTopPanel
      // 
      _detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
      _detailTopPanel.Size = new System.Drawing.Size(546, 32);
      _detailTopPanel.Visible = false;
      // 
      // _detailBottomPanel
      // 
      _detailBottomPanel.Controls.Add(_keyComboBox);
      _detailBottomPanel.Location = new System.Drawing.Point(0, 449);
      _detailBottomPanel.Size = new System.Drawing.Size(548, 31);
      _detailBottomPanel.Controls.SetChildIndex(_keyComboBox, 0);
      // 
      // _detailBorderPanel
      // 
      _detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
      _detailBorderPanel.Size = new System.Drawing.Size(548, 449);
      // 
      // _listPanel
      // 
      _listPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
      _listPanel.Size = new System.Drawing.Size(212, 480);
      // 
      // _listCenterPanel
      // 
      _listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
      _listCenterPanel.Size = new System.Drawing.Size(210, 392);
      // 
      // _listUltraGrid
      // 
      _listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
      _listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
      _listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
      _listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
      _listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
      _listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
      _listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
      _listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
      appearance1.BackColor = System.Drawing.SystemColors.Control;
      _listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
      appearance2.BackColor = System.Drawing.SystemColors.Window;
      appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
      _listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
      _listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      _listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
      _listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
      _listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
      _listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
      _listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
      _listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
      _listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
      _listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
      _listUltraGrid.Size = new System.Drawing.Size(210, 392);
      // 
      // _listBorderPanel
      // 
      _listBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
      _listBorderPanel.Size = new System.Drawing.Size(212, 449);
      // 
      // _keyComboBox
      // 
      _keyComboBox.BackColor = System.Drawing.Color.Red;
      _keyComboBox.ForeColor = System.Drawing.SystemColors.InfoText;
      _keyComboBox.Location = new System.Drawing.Point(16, 0);
      _keyComboBox.Name = "_keyComboBox";
      _keyComboBox.Size = new System.Drawing.Size(48, 21);
      _keyComboBox.TabIndex = 5;
      _keyComboBox.TabStop = false;
      // 
      // _engagementControl
      // 
      _engagementControl.Dock = System.Windows.Forms.DockStyle.Fill;
      _engagementControl.IsTemplate = false;
      _engagementControl.Location = new System.Drawing.Point(5, 5);
      _engagementControl.Name = "_engagementControl";
      _engagementControl.ReadOnly = false;
      _engagementControl.Size = new System.Drawing.Size(536, 405);
      _engagementControl.TabIndex = 0;
      // 
      // EngagementClientSetupControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "EngagementClientSetupControl";
      this.Size = new System.Drawing.Size(768, 480);
      _detailPanel.ResumeLayout(false);
      _detailCenterPanel.ResumeLayout(false);
      _detailBottomPanel.ResumeLayout(false);
      _detailBottomPanel.PerformLayout();
      _detailBorderPanel.ResumeLayout(false);
      _listPanel.ResumeLayout(false);
      _listCenterPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)_listUltraGrid).EndInit();
      _listBorderPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="EngagementClientSetupControl"/> class.
    /// </summary>
    public EngagementClientSetupControl()
    {
      InitializeComponent();

      _facade = new EngagementClientSetupFacade();
      _facade.IsDirtySuspended = false;
      _facade.Locale = System.Globalization.CultureInfo.InvariantCulture;

      // Keeps the base's dirty state in step with the facade from construction onward.
      _facade.IsDirtyChanged += _facade_IsDirtyChanged;
    }

    #region Properties
    /// <summary>
    /// Gets or sets the client key.
    /// </summary>
    public object ClientKey
    {
      get { return _clientKey; }
      set
      {
        _clientKey = value;
        // Runs on every assignment, even when the same key is set again, so rights always reflect
        // the current privileges.
        OnClientKeyChanged();
      }
    }
    #endregion

    #region Methods
    private void OnClientKeyChanged()
    {
      bool allowAccess = false;
      IDataService dataService = ServiceManager.CurrentDataService;

      // Both conditions are needed before the office check runs; for example a key passed as the
      // string "5" fails the int test and denies everything.
      if ((dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit)) && _clientKey is int)
      {
        allowAccess = Staff.HasOfficeRights(
          dataService.Authorization,
          Privileges.CSP_Data_Client_Edit_MOSS,
          Privileges.CSP_Data_Client_Edit_MOSO,
          delegate
          {
            // Restricts the client table to this key and keeps only OfficeKey; the as int? cast
            // yields null whenever the scalar is not a boxed int.
            return dataService.QueryScalar(
              Entities.Client.Restrict(Fields.ClientKey == (int)_clientKey).DropAllBut(Fields.OfficeKey)) as int?;
          });
      }

      // All three flags share the one computed value, so a user can never add here without also
      // being able to edit and delete.
      AllowAdd = allowAccess;
      AllowEdit = allowAccess;
      AllowDelete = allowAccess;
    }

    /// <summary>
    /// Refreshes the data.
    /// </summary>
    public void RefreshData()
    {
      // If Save returns false, neither the list nor the detail is reloaded.
      if (Save(true))
      {
        // The list is reloaded only when nothing is pending and no row is being added, so an
        // unsaved new list row is not lost; the sort is then re-applied to the reloaded rows.
        if (!IsDirty && !AddingItem)
        {
          _facade.LoadList(_clientKey, false);
          _listUltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
        }
        // The detail is reloaded by client key even when the list was left alone.
        _facade.Load(_clientKey);
      }
    }
    #endregion
    #region ISetupScreenControl
    /// <summary>
    /// Gets the link info.
    /// </summary>
    /// <remarks>
    /// Subclasses that support more than one open page via the view can override
    /// this method to return additional information on relevant rows or keys.
    /// </remarks>
    public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
    {
      // Only the grid's active row is recorded in the link info.
      setupLinkInfo.ListActiveRow = _listUltraGrid.ActiveRow;
    }

    /// <summary>
    /// Sets the link info.
    /// </summary>
    /// <remarks>
    /// Subclasses that support more than one open page via the view can override
    /// this method to activate a specific row.
    /// </remarks>
    public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
    {
      base.SetLinkInfo(setupLinkInfo);

      // Runs after the base so the row named in the link info ends up active.
      this.ActivateRow(setupLinkInfo);// since base called in code we have to do our own thing here
    }

    /// <summary>
    /// Refreshes the display strings.
    /// </summary>
    public override void PerformTranslation()
    {
      GlossaryTerms glossary = GlossaryTerms.Instance;
      // The caption combines the singular client term with the plural engagement term, and the
      // same text feeds both the control caption and the list dock.
      string mainCaptionText = StringFormatter.Format(
        SetupStrings.EngagementClientSetupControl_MainCaptionText,
        glossary.GetGlossaryTerm(CustomTerm.Client, null, null).Singular,
        glossary.GetGlossaryTerm(CustomTerm.Engagement, null, null).Plural);

      Text = mainCaptionText;
      ListDockText = mainCaptionText;

      // Called last, after this control's own texts have been set.
      base.PerformTranslation();
    }
    #endregion

    #region Overrides of DoubleSetupControl
    /// <summary>
    /// Called to get the delete prompt.
    /// </summary>
    protected override string OnGetDeletePrompt()
    {
      // Both terms are singular here, since the prompt concerns a single engagement of a single
      // client.
      GlossaryTerms glossary = GlossaryTerms.Instance;
      return StringFormatter.Format(SetupStrings.EngagementClientSetupControl_ConfirmDeletePrompt,
        glossary.GetGlossaryTerm(CustomTerm.Client, null, null).Singular,
        glossary.GetGlossaryTerm(CustomTerm.Engagement, null, null).Singular);
    }

    /// <summary>
    /// Called to get the save prompt.
    /// </summary>
    protected override string OnGetSavePrompt()
    {
      GlossaryTerms glossary = GlossaryTerms.Instance;
      return StringFormatter.Format(SetupStrings.EngagementClientSetupControl_DoYouWantToSaveChangesPrompt,
        glossary.GetGlossaryTerm(CustomTerm.Client, null, null).Singular,
        glossary.GetGlossaryTerm(CustomTerm.Engagement, null, null).Singular);
    }

    /// <summary>
    /// Called to handle the add.
    /// </summary>
    protected override bool OnAdd()
    {
      // Without add rights a message is shown and false is returned, so the base adds no row.
      if (!AllowAdd)
      {
        MessageBox.Show(this.FindForm(), StringFormatter.Format(
          SetupStrings.EngagementClientSetupControl_InsufficientAddPrivilegesErrorPrompt,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null, null).Singular,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement, null, null).Singular),
          BrandManager.GetProductName(Formatter.CurrentUICulture),
          MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }

      // The previous IsAdding value is saved so the finally block can restore it even if
      // base.OnAdd throws.
      bool isAdding = _engagementControl.IsAdding;
      _engagementControl.IsAdding = true;
      try
      {

        bool result = base.OnAdd();

        // A Position of 0 or more means the base created a current detail row; only then is the
        // new row stamped with the client key.
        if (result && _itemEngagementBindingManager.Position >= 0)
        {
          DataRowView rowView = (DataRowView)_itemEngagementBindingManager.Current;
          rowView[EngagementEntity.ClientKey] = _clientKey;

          DataRowView listRowView = (DataRowView)_listBindingManager.Current;
          // The list row is stamped as well so the grid entry belongs to the same client before
          // anything is saved.
          listRowView["client_KEY"] = _clientKey;

          // Commits the client key into the pending detail row.
          _itemEngagementBindingManager.EndCurrentEdit();
        }

        return result;
      }
      finally
      {
        _engagementControl.IsAdding = isAdding;
      }
    }

    /// <summary>
    /// Called after a new row has been added.
    /// </summary>
    /// <remarks>
    /// Subclasses can override this method to set default field values on the new row.
    /// </remarks>
    protected override void OnAddItem(string newItem)
    {
      base.OnAddItem(newItem);

      // The base runs first, then EngagementControl applies its own handling of the new row.
      _engagementControl.OnAddItem(newItem);
    }

    /// <summary>
    /// Called prior to the execution of the delete command to verify permissions.
    /// </summary>
    /// <returns><strong>true</strong> if the command should be processed; otherwise <strong>false</strong>.</returns>
    protected override bool OnBeforeDelete()
    {
      // Deleting is refused without rights or when the grid has one row or fewer; for example a
      // client with a single engagement can never delete it here.
      return AllowDelete && _listUltraGrid.Rows.Count > 1;
    }

    /// <summary>
    /// Called to handle the edit.
    /// </summary>
    protected override bool OnEdit()
    {
      if (!AllowEdit)
      {
        MessageBox.Show(this.FindForm(), StringFormatter.Format(
          SetupStrings.EngagementClientSetupControl_InsufficientEditPrivilegesErrorPrompt,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null, null).Singular,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement, null, null).Singular),
          BrandManager.GetProductName(Formatter.CurrentUICulture),
          MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }

      return base.OnEdit();
    }

    /// <summary>
    /// Called to get the delete failure prompt.
    /// </summary>
    protected override string OnGetDeleteFailurePrompt()
    {
      // Row count is checked before rights, so with one row and no rights the one-engagement
      // message is the one shown.
      if (_listUltraGrid.Rows.Count <= 1)
      {
        return StringFormatter.Format(SetupStrings.EngagementClientSetupControl_MustHaveAtLeastOneEngagementPrompt,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null, null).Plural,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement, null, null).Singular);
      }
      else if (!AllowDelete)
      {
        return StringFormatter.Format(SetupStrings.EngagementClientSetupControl_InsufficientDeletePrivilegesErrorPrompt,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null, null).Singular,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement, null, null).Singular);
      }

      return StringFormatter.Format(
        SetupStrings.EngagementClientSetupControl_DeleteFailurePrompt,
        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client, null, null).Singular,
        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement, null, null).Singular);
    }

    /// <summary>
    /// Called to handle the delete.
    /// </summary>
    protected override bool OnDelete()
    {
      // The key is read before the delete, because the row is removed afterward.
      DataRowView rowView = (DataRowView)_itemEngagementBindingManager.Current;
      int engagementKey = (int)rowView[EngagementEntity.EngagementKey];

      UltraGridRow rowToBeActivated = null;
      // Picks the neighbour to select after deletion: with rows 0 to 3, deleting row 3 selects row
      // 2, deleting row 1 selects row 2, and deleting the only row at index 0 selects nothing.
      if (_listUltraGrid.ActiveRow.Index >= (_listUltraGrid.Rows.Count - 1))
      {
        // Last or empty
        if (_listUltraGrid.ActiveRow.Index > 0)
        {
          // Last
          rowToBeActivated = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
        }
      }
      else
      {
        // Not last
        rowToBeActivated = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
      }

      // On success the detail is reloaded only when a neighbour will be selected, then every list
      // row with the deleted key is removed.
      if (_facade.Delete(engagementKey))
      {
        if (rowToBeActivated != null)
        {
          _facade.Load(_clientKey);
        }

        // Builds a filter comparing engagement_KEY to the deleted key through the custom
        // expression formatter.
        DataRow[] listRows = _facade.EngagementListTable.Select(
          string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "engagement_KEY", engagementKey));
        foreach (DataRow row in listRows)
        {
          _facade.EngagementListTable.Rows.Remove(row);
        }

        if (rowToBeActivated != null)
        {
          // Activation waits until the list rows are removed, so selection lands on the surviving
          // neighbour.
          rowToBeActivated.Activate();
        }

        return true;
      }
      else
      {
        // On failure pending facade changes are rolled back before the combo box is reset.
        _facade.RejectChanges();

        // On failure, ensure that the combo box is showing the previously selected value.
        _keyComboBox.SelectedValue = engagementKey;
        return false;
      }
    }

    /// <summary>
    /// Called when the edit state has changed.
    /// </summary>
    protected override void OnEditStateChanged(bool enabled)
    {
      // The detail is read-only whenever editing is disabled.
      _engagementControl.ReadOnly = !enabled;
      if (enabled)
      {
        bool navigateFields = true;
        if (!AddingItem)
        {
          // When not adding, focus moves to the first field only if it is not already inside the
          // detail panel, so a field the user clicked to start editing keeps focus.
          navigateFields = !IsDescendent(_detailCenterPanel, this.ActiveControl);
        }

        if (navigateFields)
        {
          // Searching from the control itself gives the first tab stop inside it.
          FindNextTabStop(_engagementControl, _engagementControl).Focus();
        }
      }

      // The base runs before the delete button is touched, so the single-row rule below overrides
      // whatever state the base set.
      base.OnEditStateChanged(enabled);

      if (!enabled)
      {
        // Mirrors OnBeforeDelete: with one row or fewer, delete stays disabled once editing ends.
        if (_listUltraGrid.Rows.Count <= 1)
        {
          _deleteButton.Enabled = false;
        }
      }
    }

    /// <summary>
    /// Called when the current edit occurring on the detail screen is ended.
    /// </summary>
    /// <remarks>
    /// Subclasses can override this method and provide custom logic before the current edit is ended.
    /// </remarks>
    protected override bool OnEndCurrentEdit()
    {
      // EngagementControl commits its own pending input before the base ends the edit.
      _engagementControl.EndCurrentEdit();
      return base.OnEndCurrentEdit ();
    }

    /// <summary>
    /// Called when the current edit occurring on the detail screen is aborted.
    /// </summary>
    /// <remarks>
    /// Subclasses can override this method and provide custom logic before the current edit is aborted.
    /// </remarks>
    protected override bool OnCancelCurrentEdit()
    {
      // EngagementControl discards its own pending input before the base cancels the edit.
      _engagementControl.CancelCurrentEdit();
      return base.OnCancelCurrentEdit ();
    }

    /// <summary>
    /// Called to get the save failure prompt.
    /// </summary>
    protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
    {
      // Row errors come first; column errors are consulted only if no row error exists and
      // EngagementControl reports none, then the base prompt; when only the control has errors,
      // the empty string is returned.
      string errors = _facade.GetRowError();
      if (errors.Length <= 0 && !_engagementControl.HasErrors)
      {
        errors = _facade.GetColumnError();
        if (errors.Length <= 0)
        {
          errors = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
        }
      }

      return errors;
    }

    /// <summary>
    /// Called when the load is processed.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      // The base load runs first; the rest is skipped in the designer, where no data is available.
      base.OnLoad (e);

      if (!this.DesignMode)
      {
        // Moves the combo box out of view while it stays active for its bindings.
        _keyComboBox.Left = -100;
        SetItemTableName("Engagement");

        _facade.Initialize();
        _facade.LoadList(_clientKey, false);
        // Detail data is loaded only when the client has at least one engagement.
        if (_facade.EngagementListTable.Rows.Count > 0)
        {
          _facade.Load(_clientKey);
        }

        // Sharing this BindingContext makes EngagementControl use the same currency managers as
        // the ones fetched below, so both follow one current row.
        _engagementControl.BindingContext = this.BindingContext;
        _engagementControl.EngagementMember = "Engagement";
        _engagementControl.DataSource = _facade;

        _listBindingManager = this.BindingContext[_facade.EngagementListTable.DataSet, "Engagement_List"];
        _itemEngagementBindingManager = this.BindingContext[_facade, "Engagement"];

        // Registering the managers lets the base drive list and detail navigation and edits
        // through them.
        ListBindingManagers.Add(_listBindingManager);
        DataBindingManagers.Add(_itemEngagementBindingManager);

        // The combo's items come from the detail manager and its SelectedValue follows the list's
        // engagement_KEY, relating the list selection to the detail rows by key.
        _keyComboBox.DataSource = new CurrencyManagerListSource(_itemEngagementBindingManager);
        _keyComboBox.DisplayMember = EngagementEntity.EngagementKey;
        _keyComboBox.ValueMember = EngagementEntity.EngagementKey;
        _keyComboBox.DataBindings.Add("SelectedValue", _facade.EngagementListTable.DataSet, StringFormatter.Format("{0}.{1}", "Engagement_List", "engagement_KEY"));

        // DataMember is set before DataSource so the grid binds straight to "Engagement_List".
        _listUltraGrid.DataMember = "Engagement_List";
        _listUltraGrid.DataSource = _facade.EngagementListTable.DataSet;                
      }
    }

    /// <summary>
    /// Called when the selected item has been changed.
    /// </summary>
    ///<remarks>Subclasses can override this method and perform additional processing.</remarks>
    protected override bool OnLoadItem(int primaryKey, bool showMessage)
    {
      // The facade reloads by client key; primaryKey is used only by the base call.
      _facade.Load(_clientKey);

      return base.OnLoadItem(primaryKey, showMessage);
    }

    /// <summary>
    /// Called to handle the save.
    /// </summary>
    protected override bool OnSave()
    {
      // The template id and list row are captured before the save, for matching the saved rows
      // afterward.
      DataRowView rowView = (DataRowView)_itemEngagementBindingManager.Current;
      string engagementTemplateId = rowView["engagement_template__engagement_template_id"] as string;

      DataRowView listRowView = (DataRowView)_listBindingManager.Current;

      if (_facade.Save())
      {
        CompareInfo compare = Formatter.CurrentCulture.CompareInfo;
        // Every detail row whose template id compares equal under the current culture is copied
        // onto the same list row, so with several matches the last one wins.
        foreach (DataRow row in rowView.Row.Table.Rows)
        {
          if (compare.Compare(row.Field<string>("engagement_template__engagement_template_id"), engagementTemplateId) == 0)
          {
            listRowView["engagement_KEY"] = row[EngagementEntity.EngagementKey];
            listRowView["client_KEY"] = row[EngagementEntity.ClientKey];
            listRowView["description"] = row[EngagementEntity.Description];

            // Engagement template id - looked up from the template list by the engagement's template key
            DataRow[] templateRows = ListFacade.Instance.Tables["Engagement_Template"].Select(
              string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EngagementTemplateEntity.EngagementTemplateKey, row[EngagementEntity.EngagementTemplateKey]));
            // With no matching template row, the list row keeps its previous template id while the
            // template key is still updated.
            if (templateRows.Length != 0)
            {
              listRowView["engagement_template__engagement_template_id"] = templateRows[0][EngagementTemplateEntity.EngagementTemplateId];
            }
            listRowView["engagement_template_KEY"] = row[EngagementEntity.EngagementTemplateKey];

            listRowView["engagement_type_KEY"] = row[EngagementEntity.EngagementTypeKey];
            listRowView["engagement_status_KEY"] = row[EngagementEntity.EngagementStatusKey];

            listRowView["recurring_bill_KEY"] = row[EngagementEntity.RecurringBillKey];
            listRowView["recurring_bill_method_KEY"] = row[EngagementEntity.RecurringBillMethodKey];
            listRowView["recurring_bill__staff_KEY"] = row[EngagementEntity.RecurringBillStaffKey];
            listRowView["recurring_bill__activity_KEY"] = row[EngagementEntity.RecurringBillActivityKey];
            listRowView["engagement_surcharge_method_KEY"] = row[EngagementEntity.EngagementSurchargeMethodKey];

            // Ending the edit and accepting changes leaves the list row unmodified, so the grid is
            // not treated as having pending edits.
            _listBindingManager.EndCurrentEdit();
            listRowView.Row.AcceptChanges();
          }
        }

        // The list is reloaded from the facade after the manual patch.
        _facade.LoadList(_clientKey, false);

        return true;
      }
      else
      {
        // On failure EngagementControl is asked to show the errors, and false lets the base report
        // the failure.
        _engagementControl.SetErrors();

        return false;
      }
    }

    /// <summary>
    /// Called to handle the undo.
    /// </summary>
    protected override bool OnUndo()
    {
      // Undo reverts the facade, reloads the list, then drops EngagementControl's pending input
      // before the base finishes.
      _facade.Undo();
      _facade.LoadList(_clientKey, false);

      _engagementControl.CancelCurrentEdit();

      return base.OnUndo();
    }
    #endregion

    #region Event handlers
    void _facade_IsDirtyChanged(object sender, EventArgs e)
    {
        // Forwards the facade's dirty flag so the base can enable save and prompt on leave.
        SetDirty(_facade.IsDirty);
    }
    #endregion

    /// <summary>
    /// The interface Size maps straight onto the control's own Size.
    /// </summary>
    System.Drawing.Size ISetupScreenControl.Size {
      get { return Size; }
      set { Size = value; }
    }
  }
}
