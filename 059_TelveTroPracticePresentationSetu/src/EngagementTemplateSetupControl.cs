/*
 * Edits engagement templates in a list and detail layout. The left grid shows the facade's
 * template list table, and the detail side binds an EngagementControl to the facade's current
 * template and its engagements. OnLoad builds three binding managers (list, template item,
 * engagement child rows), and RefreshData, OnAdd, OnDelete and OnSave all use them, so it must run
 * first. Saves and deletes go through the facade; the list row is then patched or removed by key,
 * and the shared list cache is reset and reloaded. The facade's IsDirtyChanged event keeps the
 * base control's dirty flag in step.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Core.Facade;
using Formatter = TelveTro.Common.Formatter;

namespace TelveTro.Practice.Presentation.Setup
{
/// <summary>
/// Summary description for EngagementTemplate.
/// </summary>
public class EngagementTemplateSetupControl : DoubleSetupControl, ISetupScreenControl
{
	#region Declarations

	private System.ComponentModel.Container components;

	/// <summary>
	/// Currency of the grid's list table; OnSave patches its current row after a save.
	/// </summary>
	private BindingManagerBase _listBindingManager;
	/// <summary>
	/// Tracks the facade's current Engagement_Template row; its Position is read to find the key of
	/// the loaded template.
	/// </summary>
	private BindingManagerBase _itemTemplateBindingManager;
	/// <summary>
	/// Follows the template relation, so its rows change with the template manager's current row.
	/// </summary>
	private BindingManagerBase _itemEngagementBindingManager;
	/// <summary>
	/// Holds the editable data; it is created in the constructor and disposed with this control.
	/// </summary>
	private readonly EngagementSetupFacade _facade;

	// This is a hack because Infragistics.Win.UltraWinDataLayout.Layout.Resources.RestoreFromString
	// is not supported on non-Windows Vista machines and also causes the form to start throwing ObjectDisposedExceptions.
	private ComboBox _keyComboBox;
	private EngagementControl _engagementControl;

	#endregion

	#region Constructor

    #region InitializeComponent

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
        Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
        this._keyComboBox = new System.Windows.Forms.ComboBox();
        this._engagementControl = new TelveTro.Practice.Presentation.Setup.EngagementControl();
        this._detailPanel.SuspendLayout();
        this._detailCenterPanel.SuspendLayout();
        this._detailBottomPanel.SuspendLayout();
        this._detailBorderPanel.SuspendLayout();
        this._listPanel.SuspendLayout();
        this._listTopPanel.SuspendLayout();
        this._listCenterPanel.SuspendLayout();
        this._listBottomPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
        this._listBorderPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // _detailPanel
        // 
        this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
        this._detailPanel.DockPadding.Right = 4;
        this._detailPanel.Name = "_detailPanel";
        this._detailPanel.Size = new System.Drawing.Size(556, 480);
        // 
        // _detailCenterPanel
        // 
        this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
        this._detailCenterPanel.Controls.Add(this._engagementControl);
        this._detailCenterPanel.DockPadding.All = 5;
        this._detailCenterPanel.Name = "_detailCenterPanel";
        this._detailCenterPanel.Size = new System.Drawing.Size(550, 414);
        // 
        // _detailTopPanel
        // 
        this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
        this._detailTopPanel.Name = "_detailTopPanel";
        this._detailTopPanel.Size = new System.Drawing.Size(550, 32);
        this._detailTopPanel.Visible = false;
        // 
        // _detailBottomPanel
        // 
        this._detailBottomPanel.Controls.Add(this._keyComboBox);
        this._detailBottomPanel.Controls.SetChildIndex(this._detailButtonPanel, 0);
        this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
        // 
        // _cancelButton
        // 
        this._cancelButton.Location = new System.Drawing.Point(472, 4);
        this._cancelButton.Name = "_cancelButton";
        // 
        // _enterButton
        // 
        this._enterButton.Location = new System.Drawing.Point(392, 4);
        this._enterButton.Name = "_enterButton";
        // 
        // _detailBorderPanel
        // 
        this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
        this._detailBorderPanel.DockPadding.All = 1;
        this._detailBorderPanel.Name = "_detailBorderPanel";
        this._detailBorderPanel.Size = new System.Drawing.Size(552, 448);
        // 
        // _doneButton
        // 
        this._doneButton.Location = new System.Drawing.Point(552, 4);
        this._doneButton.Name = "_doneButton";
        // 
        // _listPanel
        // 
        this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
        this._listPanel.Name = "_listPanel";
        this._listPanel.Size = new System.Drawing.Size(208, 480);
        // 
        // _listTopPanel
        // 
        this._listTopPanel.BackColor = System.Drawing.SystemColors.Control;
        this._listTopPanel.Name = "_listTopPanel";
        // 
        // _listCenterPanel
        // 
        this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
        this._listCenterPanel.Name = "_listCenterPanel";
        this._listCenterPanel.Size = new System.Drawing.Size(206, 390);
        // 
        // _listBottomPanel
        // 
        this._listBottomPanel.Location = new System.Drawing.Point(0, 448);
        this._listBottomPanel.Name = "_listBottomPanel";
        // 
        // _listUltraGrid
        // 
        this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
        this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
        this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
        this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.None;
        this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
        this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
        this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
        this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
        this._listUltraGrid.DisplayLayout.Override.NullText = "";
        appearance1.BackColor = System.Drawing.SystemColors.Control;
        this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
        appearance2.BackColor = System.Drawing.SystemColors.Window;
        appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
        this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
        this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
        this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
        this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowBordersOnly;
        this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
        this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
        this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
        this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
        this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
        this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
        this._listUltraGrid.Name = "_listUltraGrid";
        this._listUltraGrid.Size = new System.Drawing.Size(206, 390);
        // 
        // _addButton
        // 
        this._addButton.Name = "_addButton";
        // 
        // _editButton
        // 
        this._editButton.Name = "_editButton";
        // 
        // _deleteButton
        // 
        this._deleteButton.Name = "_deleteButton";
        // 
        // _listBorderPanel
        // 
        this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
        this._listBorderPanel.DockPadding.All = 1;
        this._listBorderPanel.Name = "_listBorderPanel";
        this._listBorderPanel.Size = new System.Drawing.Size(208, 448);
        // 
        // _keyComboBox
        // 
        this._keyComboBox.BackColor = System.Drawing.Color.Red;
        this._keyComboBox.ForeColor = System.Drawing.SystemColors.InfoText;
        this._keyComboBox.Location = new System.Drawing.Point(16, 0);
        this._keyComboBox.Name = "_keyComboBox";
        this._keyComboBox.Size = new System.Drawing.Size(48, 21);
        this._keyComboBox.TabIndex = 5;
        this._keyComboBox.TabStop = false;
        // 
        // _engagementControl
        // 
        this._engagementControl.DataSource = null;
        this._engagementControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this._engagementControl.Enabled = true;
        this._engagementControl.EngagementMember = "";
        this._engagementControl.Location = new System.Drawing.Point(5, 5);
        this._engagementControl.Name = "_engagementControl";
        this._engagementControl.ReadOnly = false;
        this._engagementControl.Size = new System.Drawing.Size(540, 404);
        this._engagementControl.TabIndex = 0;
        this._engagementControl.TemplateEngagementMember = "";
        // 
        // EngagementTemplateSetupControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "EngagementTemplateSetupControl";
        this.Size = new System.Drawing.Size(768, 480);
        this._detailPanel.ResumeLayout(false);
        this._detailCenterPanel.ResumeLayout(false);
        this._detailBottomPanel.ResumeLayout(false);
        this._detailBorderPanel.ResumeLayout(false);
        this._listPanel.ResumeLayout(false);
        this._listTopPanel.ResumeLayout(false);
        this._listCenterPanel.ResumeLayout(false);
        this._listBottomPanel.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
        this._listBorderPanel.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// The facade is disposed only on an explicit dispose, together with the designer components.
    /// </summary>
    protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
            if (components != null)
            {
                components.Dispose();
            }
			this._facade.Dispose();
		}
		
		base.Dispose(disposing);
	}

	public EngagementTemplateSetupControl()
	{
		//
		// Required for Windows.Forms Class Composition Designer support
		//
		this.InitializeComponent();
		// The facade is only created and configured here; no data is loaded until OnLoad.
		this._facade = new EngagementSetupFacade();
        this._facade.DataSetName = "NewDataSet";
        this._facade.Locale = System.Globalization.CultureInfo.InvariantCulture;
        this._facade.IsDirtyChanged += _facade_IsDirtyChanged;
	}

	#endregion

	#region ISetupControl Implementation

	public void RefreshData()
	{
		// Nothing is reloaded unless Save succeeds. The list reloads only when nothing is pending
		// and no item is being added, so unsaved edits are kept. A template manager Position of -1
		// (no current row) skips reloading the item.
		if ( this.Save( true ) )
		{
			if ( !this.IsDirty && !AddingItem )
			{
				this._facade.LoadList( false );
				this._listUltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort( true );
			}

			// If there is already an engagement template in the database, refresh it.
			if (this._itemTemplateBindingManager.Position >= 0)
			{
				DataRowView oCurrentItem = (DataRowView)this._itemTemplateBindingManager.Current;
				int primaryKey = (Int32)oCurrentItem.Row[EngagementTemplateEntity.EngagementTemplateKey];
				this._facade.Load( primaryKey );
			}
		}
	}

	public void GetLinkInfo( SetupLinkInfo setupLinkInfo )
	{
		// Reports the key of the template selected in the list so another screen can link back to
		// it.
		setupLinkInfo.InitialItemKey = this.GetCurrentValueFromList(EngagementTemplateEntity.EngagementTemplateKey);
	}

	public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
	{
        base.SetLinkInfo(setupLinkInfo);
		// The base stores the link info first, then the row whose template key matches it is
		// activated.
		this.ActivateRow( EngagementTemplateEntity.EngagementTemplateKey , setupLinkInfo, null);
	}

	public override void PerformTranslation()
	{
		base.PerformTranslation();
		// The title is built from the configured singular glossary term for engagement, and the
		// same text is used for both the dock text and Text.
		ListDockText = StringFormatter.Format(SetupStrings.EngagementTemplateSetupControl_ControlTitleText,GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement,null).Singular);
		Text = StringFormatter.Format(SetupStrings.EngagementTemplateSetupControl_ControlTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement, null).Singular);
		
	}

	#endregion

	#region SetupControl Overrides

	protected override string OnGetDeletePrompt()
	{
		return StringFormatter.Format(SetupStrings.EngagementTemplateSetupControl_ConfirmDeletePrompt,GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement,null).Singular);
	}

	protected override string OnGetSavePrompt()
	{
		return StringFormatter.Format(SetupStrings.EngagementTemplateSetupControl_DoYouWantToSaveChangesPrompt,GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement,null).Singular);
	}

	protected override bool OnAdd()
	{
		// A row is added in three places in order: the list, the template, then an engagement. The
		// template edit is ended before the engagement AddNew, so the new template row is
		// committed before a child is added under it.
		this._listBindingManager.AddNew();
		this._itemTemplateBindingManager.AddNew();
		this._itemTemplateBindingManager.EndCurrentEdit();

		// Be sure to set IsAdding on, so that any item after this gets the appropriate default properties set.
		bool isOldAdding = this._engagementControl.IsAdding;
		// IsAdding is forced on only for the engagement AddNew and restored in finally, even if
		// AddNew throws.
		this._engagementControl.IsAdding = true;
		try
		{
			this._itemEngagementBindingManager.AddNew();
			this._itemEngagementBindingManager.EndCurrentEdit();
		}
		finally
		{
			this._engagementControl.IsAdding = isOldAdding;
		}
		
		return true;
	}

	protected override void OnAddItem(string newItem)
	{
		base.OnAddItem(newItem);
		// The base handles the new item first, then the engagement control receives the same text.
		this._engagementControl.OnAddItem(newItem);
	}


	protected override bool OnBeforeDelete()
	{
		GlossaryTerms oTerms = GlossaryTerms.Instance;

		// Don't let the user delete the default template if it is the only one with IsDefault set to true.
		if (this._itemTemplateBindingManager.Position >= 0)
		{
			DataRowView currentRow = (DataRowView)this._itemTemplateBindingManager.Current;
			if (currentRow.Row.Field<bool>(EngagementTemplateEntity.IsDefault))
			{
				Expression expresstion = Entities.EngagementTemplate
					.Restrict(Fields.IsDefault == Expression.Constant(true))
					.Restrict(Fields.EngagementTemplateKey != currentRow.Row.Field<Int32>(EngagementTemplateEntity.EngagementTemplateKey))
					.SummarizeBy(new FieldReference("count").DefinedAs(Expression.Count()));

				int? oDefaultCount = ServiceManager.CurrentDataService.QueryScalar(expresstion) as int?;
				if (!oDefaultCount.HasValue || oDefaultCount.Value == 0)
				{
					MessageBox.Show(this.FindForm(), StringFormatter.Format(SetupStrings.EngagementTemplateSetupControl_DeletingDefaultTemplateErrorPrompt,oTerms.GetGlossaryTerm(CustomTerm.Engagement,null).Plural,oTerms.GetGlossaryTerm(CustomTerm.Client,null).Plural),
						BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
			}
		}
		return base.OnBeforeDelete();
	}

	protected override bool OnDelete()
	{
		DataRowView oCurrentItem = (DataRowView)this._itemTemplateBindingManager.Current;
		int primaryKey = (Int32)oCurrentItem[EngagementTemplateEntity.EngagementTemplateKey];
		// The row to show after deletion is picked before deleting. It is the next row, or the
		// previous one when the active row is last; with a single row none is picked. For example,
		// with 3 rows, deleting index 2 picks index 1, and deleting index 0 also picks index 1.
		UltraGridRow oNextRow =null;

		if (this._listUltraGrid.ActiveRow.Index >= (this._listUltraGrid.Rows.Count - 1))
		{
			if (this._listUltraGrid.ActiveRow.Index > 0)
			{
				oNextRow = this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index-1];
			}
		}
		else
		{
			oNextRow=this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index+1];
		}

		// On success the cached list time is reset, the neighbour template is loaded, the deleted
		// key's rows are removed from the list table, and the neighbour is activated before the
		// shared list reloads.
		if (this._facade.Delete(primaryKey))
		{
			ListFacade.Instance.ResetLastModifiedTime();
			if (oNextRow != null)
			{
				this._facade.Load((Int32)oNextRow.Cells[EngagementTemplateEntity.EngagementTemplateKey].Value);
			}

			//Remove the row from the list
			DataRow[] oSelectedRows = this._facade.EngagementTemplateListTable.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EngagementTemplateEntity.EngagementTemplateKey, primaryKey));
			foreach (DataRow oDataRow in oSelectedRows)
			{
				this._facade.EngagementTemplateListTable.Rows.Remove(oDataRow);
			}

			if (oNextRow != null)
				oNextRow.Activate();//I need to do this so the form won't get in Current situation

			ListFacade.Instance.LoadList("Engagement_Template", true);
			return true;
		}
		else
		{
			// On failure the facade's pending changes are rejected, and the hidden combo is
			// pointed back at the key that failed to delete.
			this._facade.RejectChanges();
			this._keyComboBox.SelectedValue = primaryKey;
		}

		return false;
	}

	protected override void OnEditStateChanged(bool enabled)
	{
		// The detail editor is read-only whenever editing is off. When editing turns on, focus
		// moves to the first tab stop inside the engagement control. The one exception is when no
		// item is being added and focus is already inside the detail center panel.
		this._engagementControl.ReadOnly = !enabled;
		
		// This is to fix the fact that the tab order is not redetermined
		// when a control is disabled and then reenabled.  This method forces the tab order to
		// reevaluate.
		if (enabled)
		{
			// This is to work around the tab order
			// issues with disabled controls
			// in our supposedly enabled parent folders (seems like some tab ordering algorithm
			// is screwing up.
			bool setActive = true;
			if(!this.AddingItem)
			{
				setActive = !this.IsDescendent(this._detailCenterPanel, this.ActiveControl);
			}
			
			if(setActive)
			{
				FindNextTabStop(this._engagementControl, this._engagementControl).Focus();
			}
		}

		base.OnEditStateChanged (enabled);

		// Disable delete button if no items
		if (!enabled && this._listUltraGrid.Rows.Count <= 1)
		{
			this._deleteButton.Enabled = false;
		}
	}

	protected override bool OnEndCurrentEdit()
	{
		// The engagement control commits its own edits before the base ends the binding managers'
		// edits.
		this._engagementControl.EndCurrentEdit();
		return base.OnEndCurrentEdit();
	}

	protected override bool OnCancelCurrentEdit()
	{
		// The engagement control's edits are cancelled before the base cancels the binding
		// managers.
		this._engagementControl.CancelCurrentEdit();
		return base.OnCancelCurrentEdit();
	}

	protected override string OnGetDeleteFailurePrompt()
	{
		// The first error recorded on the facade's data is preferred, translated through the
		// glossary; otherwise a generic prompt with the singular engagement term is used.
		string columnError = DataSetTools.GetFirstError(this._facade);
		if (!String.IsNullOrEmpty(columnError))
		{
			return GlossaryTerms.Instance.Translate(columnError, null);
		}

		return StringFormatter.Format(SetupStrings.EngagementTemplateSetupControl_DeleteFailurePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement,null).Singular);
	}

	protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
	{
		string rowError = this._facade.GetRowError();
		// Checks run in order: row error, then column error, then the base prompt. If the
		// engagement control has errors, the row error is returned even when it is empty.
		if (rowError.Length > 0 || this._engagementControl.HasErrors)
			return rowError;

		string columnError = this._facade.GetColumnError();
		if (columnError.Length > 0)
			return columnError;
		
		return base.OnGetSaveFailurePrompt(showConfirmationPrompt);
		
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad (e);
		

		// Order matters here. The facade is initialized and its list loaded, then the first listed
		// template is loaded so the template manager has a row. Only then are the managers created
		// and the grid and controls bound. An empty list leaves the facade with no template.
		if (!this.DesignMode)
		{
			// This is a hack because Infragistics.Win.UltraWinDataLayout.Layout.Resources.RestoreFromString
			// is not supported on non-Windows Vista machines and also causes the form to start throwing ObjectDisposedExceptions.
			// The combo box is moved off the form.
			this._keyComboBox.Left = -100;

			this.SetItemTableName("Engagement_Template");

			this._facade.Initialize();
			this._facade.LoadList(false);
			if (this._facade.EngagementTemplateListTable.Rows.Count > 0)
			{
				this._facade.Load((Int32)this._facade.EngagementTemplateListTable.Rows[0][EngagementTemplateEntity.EngagementTemplateKey]);
			}

			// Establish Databindings
			this._listBindingManager = this.BindingContext[this._facade.EngagementTemplateListTable.DataSet, "Engagement_Template"];
			this._itemTemplateBindingManager = this.BindingContext[this._facade, "Engagement_Template"];
			// This member follows the FK_Engagement__Engagement_Template relation, so it tracks
			// engagements of the current template only. Mono makes no manager for it while no template
			// is current, so a template is added and cancelled around it, as .NET does inside.
			bool noTemplate = this._itemTemplateBindingManager.Count == 0;
			if (noTemplate)
			{
				this._itemTemplateBindingManager.AddNew();
			}
			this._itemEngagementBindingManager = this.BindingContext[this._facade, "Engagement_Template.FK_Engagement__Engagement_Template"];
			if (noTemplate)
			{
				this._itemTemplateBindingManager.CancelCurrentEdit();
			}

			// Registering the managers lets the base apply its edit, cancel and position handling
			// to them.
			this.ListBindingManagers.Add(this._listBindingManager);
			this.DataBindingManagers.Add(this._itemTemplateBindingManager);
			this.DataBindingManagers.Add(this._itemEngagementBindingManager);

			this._listUltraGrid.DataMember = "Engagement_Template";
			this._listUltraGrid.DataSource = this._facade.EngagementTemplateListTable.DataSet;

			// Establish other Bindings
			this._engagementControl.TemplateEngagementMember = "Engagement_Template";
			this._engagementControl.EngagementMember = "Engagement_Template.FK_Engagement__Engagement_Template";
			this._engagementControl.DataSource = this._facade;

			// The hidden combo lists keys from the template manager, and its SelectedValue is
			// bound to the key in the list data set. This ties the list selection to the loaded
			// template key.
			this._keyComboBox.DataSource = new CurrencyManagerListSource(this._itemTemplateBindingManager);
			this._keyComboBox.DisplayMember = EngagementTemplateEntity.EngagementTemplateKey;
			this._keyComboBox.ValueMember = EngagementTemplateEntity.EngagementTemplateKey;
			this._keyComboBox.DataBindings.Add("SelectedValue", this._facade.EngagementTemplateListTable.DataSet, StringFormatter.Format("{0}.{1}", "Engagement_Template", EngagementTemplateEntity.EngagementTemplateKey));
		}
	}

	protected override bool OnLoadItem(int primaryKey, bool showMessage)
	{
		// The facade is loaded before the base call so the base sees the new item's data.
		this._facade.Load(primaryKey);
		return base.OnLoadItem (primaryKey, showMessage);
	}
	
	protected override bool OnSave()
	{
		//======================================================
		// Save the current setup selection so after save we can
		// grab the Pkey and we will know for sure we grabed the
		// correct data.
		//======================================================
		DataRowView oCurrentEngagementtemplate = (DataRowView)this._itemTemplateBindingManager.Current;
		string oFilterEngagement = String.Format(new DataSetExpressionFormatter(),
		                                         "{0:@} = {1}", EngagementTemplateEntity.EngagementTemplateId,
		                                         oCurrentEngagementtemplate[EngagementTemplateEntity.EngagementTemplateId]);
		DataRowView oCurrentEngagement = (DataRowView)this._listBindingManager.Current;
		//======================================================
		if (this._facade.Save())
		{
			// After a save the template is found again by Id. The list row gets its key (only when
			// the row is detached, that is, newly added), its Id and its description. The row is
			// then committed and accepted so the list does not show it as changed.
			DataRow[] selectedTemplates = this._facade.Tables["Engagement_Template"].Select(oFilterEngagement);
			if ( selectedTemplates.Length != 0)
			{
				ListFacade.Instance.ResetLastModifiedTime();
				DataRow oEngagementTemplate = selectedTemplates[0];
				if (oCurrentEngagement.Row.RowState == DataRowState.Detached)
				{
					oCurrentEngagement[EngagementTemplateEntity.EngagementTemplateKey] =
						oEngagementTemplate[EngagementTemplateEntity.EngagementTemplateKey];
				}
				oCurrentEngagement[EngagementTemplateEntity.EngagementTemplateId] =
					oEngagementTemplate[EngagementTemplateEntity.EngagementTemplateId];
				oCurrentEngagement[EngagementTemplateEntity.Description] = oEngagementTemplate[EngagementTemplateEntity.Description];
				this._listBindingManager.EndCurrentEdit();
				oCurrentEngagement.Row.AcceptChanges();
			}
			// Some users were receiving crashes if they used a link between child setups to get to this setup.
			// Apparently the template list table was coming back null and as a result it was crashing on this line.
			// In some situations reloading the list would cause the list to not return any query results,
			// so the list is reloaded here.
			this._facade.LoadList(false);
			
			// Both the local list and the shared cached list are reloaded after any successful
			// save.
			ListFacade.Instance.LoadList("Engagement_Template", true);
			return true;
		}

		// On failure the error state is pushed into the engagement control so its fields can show
		// it.
		this._engagementControl.SetErrors();
		return false;
	}

	protected override bool OnUndo()
	{
		// The facade is reverted and the list reloaded before the engagement control's edits are
		// cancelled and the base finishes the undo.
		this._facade.Undo();
		this._facade.LoadList(false);
		this._engagementControl.CancelCurrentEdit();
		return base.OnUndo();
		
	}

	#endregion

	#region event handlers

	private void _facade_IsDirtyChanged(object sender, EventArgs e)
	{
		// Mirrors the facade's dirty state into the base control on every change.
		SetDirty(this._facade.IsDirty);
	}

	/// <summary>
	/// The explicit interface property forwards to this control's own Size.
	/// </summary>
	Size ISetupScreenControl.Size
	{
		get { return this.Size; }
		set { this.Size = value; }
	}

	#endregion
}
}
