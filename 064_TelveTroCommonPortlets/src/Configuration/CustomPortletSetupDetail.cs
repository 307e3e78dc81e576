/*
 * Edits the saved custom portlets in a setup screen: a sorted list of descriptions, a description
 * box, a type combo filled from the available templates, a public checkbox, and a configuration
 * control supplied by the chosen template and hosted in a panel. An EditSequencer assigned through
 * the EditSequencer property raises add, edit, delete, save, undo and pending-edit events, and one
 * handler routes them to private steps that write through DataSourceManager and mirror the change
 * through AddPortletFormUtility. The steps share the sequencer's IsNew, IsEdit and IsDirty state,
 * the current _configurationControl (swapped by LoadConfigurationControl) and the _oldDescription
 * and _oldIsPublic values captured by Edit. The constructor binds the data, but the sequencer must
 * be assigned before OnLoad and PerformAfterOnLoad run, because both use it without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Glossary;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Templates;
using TelveTro.Common.Portlets.Utilities;
using TelveTro.Common.Security;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Portlets.Configuration
{
	internal partial class CustomPortletSetupDetail : UserControl, ISequencerDetail, ITranslator
	{
		/// <summary>
		/// Set by Edit and reset to null after a successful Save; while it is null, toggling the
		/// checkbox never marks the sequencer dirty.
		/// </summary>
		private bool? _oldIsPublic;
		/// <summary>
		/// True only inside DataBind, so ColumnChanged events raised while binding do not mark the
		/// sequencer dirty.
		/// </summary>
		private bool _loading;
		/// <summary>
		/// Starts false, so the ReadOnly = true at the end of the first DataBind counts as a change
		/// and locks the editors.
		/// </summary>
		private bool _readOnly;
		private EditSequencer _editSequencer;
		/// <summary>
		/// The description list exposed as SequencerList; its current row decides which stored
		/// portlet the detail shows.
		/// </summary>
		private readonly SelectionGridControl _portletList;
		/// <summary>
		/// Replaced on every DataBind by a view over a fresh copy of the Descriptions table.
		/// </summary>
		private DataView _dataView;
		/// <summary>
		/// Null until a template loads; afterwards it keeps the last control loaded, even when
		/// LoadConfigurationControl is called with a null template.
		/// </summary>
		private ICustomPortletConfiguration _configurationControl;
		/// <summary>
		/// Used, together with the action below, only by PerformAfterOnLoad.
		/// </summary>
		private readonly CustomPortletModel _initialCustomPortlet;
		private readonly EditSequencerAction _initialEditSequencerAction;
		/// <summary>
		/// The descriptions table has a single column, so index 0 is the description; Save also
		/// uses it as the band index.
		/// </summary>
		private const int _descriptionColumnIndex = 0;
		/// <summary>
		/// Restored as the list's PositionDelay once loading is done; during construction and the
		/// initial selection the delay is 0.
		/// </summary>
		private const int DefaultPositionDelay = 500;
		private const string _descriptionColumnName = "description";
		/// <summary>
		/// Holds two columns: the template object (hidden, used as the value member) and its
		/// description (the display member).
		/// </summary>
		private readonly DataTable _typeComboTable;
		/// <summary>
		/// The first available template in CustomPortletTemplates.Values order, which is also the
		/// combo's first row; null when no template is available.
		/// </summary>
		private readonly ICustomPortletTemplate _defaultTemplate;
		/// <summary>
		/// Set by CancelPendingEdits and cleared by Edit; Undo reads it so that an undo after a
		/// cancel clears the control instead of saving.
		/// </summary>
		private bool _isCancel;
		private const string _typeComboTableColumnName = "custom_portlet_type";
		/// <summary>
		/// The description before the edit began; Update uses it to find the stored portlet when
		/// the description has been renamed. It is empty during an Add.
		/// </summary>
		private string _oldDescription = string.Empty;

		/// <summary>
		/// With no portlet and no action, PerformAfterOnLoad only restores the list's position
		/// delay.
		/// </summary>
		public CustomPortletSetupDetail()
			: this(null, EditSequencerAction.None)
		{
		}

		public CustomPortletSetupDetail(CustomPortletModel customPortlet, EditSequencerAction editSequencerAction)
		{
			// Must run first: the combo, the description editor and the error provider used below
			// are created here.
			InitializeComponent();
			_initialCustomPortlet = customPortlet;
			_initialEditSequencerAction = editSequencerAction;

			_portletList = new SelectionGridControl();
			// Zero delay so that the selection changes made during setup take effect at once.
			_portletList.PositionDelay = 0;
			_portletList.UltraGrid.InitializeLayout += UltraGrid_InitializeLayout;
			_portletList.CurrentChanged += _descriptionsSelectionGridControl_CurrentChanged;
			_portletList.CurrentChanging += _descriptionsSelectionGridControl_CurrentChanging;

			_typeComboTable = new DataTable { Locale = CultureInfo.InvariantCulture };
			// The columns must exist before the layout handler below hides one of them and before
			// the combo is bound to the table.
			PopulateTypeDataSource();
			_typeCombo.InitializeLayout += (sender, e) =>
			{
				// Only the description is shown; the template object stays reachable as the value.
				e.Layout.Bands[0].Columns[_typeComboTableColumnName].Hidden = true;
			};
			_typeCombo.DataSource = _typeComboTable;
			_typeCombo.DisplayMember = _descriptionColumnName;
			_typeCombo.ValueMember = _typeComboTableColumnName;

			// Binds the description list and editor after the type combo is ready, and leaves the
			// screen read-only.
			DataBind();

			//The default template is the first one available
			foreach (ICustomPortletTemplate template in DataSourceManager.Instance.CustomPortletTemplates.Values)
			{
				// Uses the same availability filter as PopulateTypeDataSource, so the default
				// template matches the combo's first row.
				if (template.IsAvailable)
				{
					_defaultTemplate = template;
					break;
				}
			}
		}

		private void PopulateTypeDataSource()
		{
			// The column holds the template object itself; SelectRowFromType compares it by
			// reference.
			_typeComboTable.Columns.Add(new DataColumn(_typeComboTableColumnName, typeof(ICustomPortletTemplate)));
			_typeComboTable.Columns.Add(new DataColumn(_descriptionColumnName, typeof(string)));
			// With no available template the table stays empty, and OnLoad then turns Add off.
			_typeComboTable.BeginLoadData();
			foreach (ICustomPortletTemplate template in DataSourceManager.Instance.CustomPortletTemplates.Values)
			{
				if (template.IsAvailable)
				{
					_typeComboTable.Rows.Add(template, template.Description);
				}
			}
			_typeComboTable.EndLoadData();
		}

		#region Event handlers

		/// <summary>
		/// One handler serves all seven "before" events and dispatches on e.Action; any exception
		/// from a step cancels the action instead of propagating.
		/// </summary>
		private void _editSequencer_Perform(object sender, EditSequencerCancelEventArgs e)
		{
			try
			{
				switch (e.Action)
				{
					case EditSequencerAction.Add:
						Add();
						break;
					case EditSequencerAction.Edit:
						Edit();
						break;
					case EditSequencerAction.Delete:
						Delete(e);
						break;
					case EditSequencerAction.Save:
						Save(e);
						break;
					case EditSequencerAction.Undo:
						Undo(e);
						break;
					case EditSequencerAction.CancelPendingEdits:
						// The configuration control must first agree to undo; if it refuses, the
						// binding edit and the control are left as they are.
						if (_configurationControl.PerformUndo())
						{
							CancelPendingEdits();
						}
						break;
					case EditSequencerAction.EndPendingEdits:
						// The configuration control must save first; if it refuses, the pending
						// edit is neither validated nor committed.
						if (_configurationControl.PerformSave())
						{
							EndPendingEdits(e);
						}
						break;
				}
			}
			catch (Exception)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Clears the dirty flag only after Added, Saved and Undone; after Edited and Deleted the
		/// flag is left as it is.
		/// </summary>
		private void _editSequencer_Performed(object sender, EditSequencerEventArgs e)
		{
			switch (e.Action)
			{
				case EditSequencerAction.Added:
				case EditSequencerAction.Saved:
				case EditSequencerAction.Undone:
					EditSequencer.IsDirty = false;
					break;
			}
		}

		/// <summary>
		/// Only save and delete failures are answered; any other reason leaves the event arguments
		/// unchanged.
		/// </summary>
		private void _editSequencer_Prompt(object sender, EditSequencerPromptEventArgs e)
		{
			switch (e.Reason)
			{
				case EditSequencerPromptReason.SaveFailed:
					SaveFailed(e);
					return;
				case EditSequencerPromptReason.DeleteFailed:
					DeleteFailed(e);
					return;
			}
		}

		/// <summary>
		/// Hides headers and the add row, and makes the description the only sort key, ascending,
		/// because the false argument means not descending.
		/// </summary>
		private static void UltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.Bands[0].ColHeadersVisible = false;
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			e.Layout.Override.AllowAddNew = AllowAddNew.No;
			e.Layout.Bands[0].SortedColumns.Clear();
			UltraGridColumn descriptionColumn = e.Layout.Bands[0].Columns[_descriptionColumnIndex];
			descriptionColumn.Header.Caption = String.Empty;
			descriptionColumn.Band.SortedColumns.Add(descriptionColumn, false);
		}

		/// <summary>
		/// Runs before the list leaves a row. The move is refused if the configuration control
		/// cannot save, or if, during add or edit, its additional check finds unsaved state; in
		/// that case the sequencer is marked dirty as well.
		/// </summary>
		private void _descriptionsSelectionGridControl_CurrentChanging(object sender, CancelEventArgs e)
		{
			if (!_configurationControl.PerformSave())
			{
				e.Cancel = true;
				return;
			}

			//Need to get editsequencer in "is dirty" state
			if ((_editSequencer.IsNew || _editSequencer.IsEdit)) 
			{
				if (_configurationControl.IsDirtyAdditionalCheck())
				{
					_editSequencer.IsDirty = true;
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Loads the portlet for the newly current row by its description; the editor is bound to
		/// the view, so its text follows the current row.
		/// </summary>
		private void _descriptionsSelectionGridControl_CurrentChanged(object sender, EventArgs e)
		{
			//don't bother going on if it's a new item, or if the description is null (for the first time this gets called)
			if ((_editSequencer.IsNew) || (string.IsNullOrEmpty(_descriptionUltraTextEditor.Text))) {
				return;
			}

			// Returns null when no stored portlet has this description, and the detail then keeps
			// its previous contents.
			CustomPortletModel customPortlet = DataSourceManager.Instance.Load(_descriptionUltraTextEditor.Text);

			if (customPortlet != null)
			{
				//Load the public checkbox
				_publicPortletCheckBox.Checked = customPortlet.IsPublic;

				//Matches up with loading via the Edit button.  Select the row and 
				//load from the custom portlet template object.
				SelectRowFromType(customPortlet.Template);
				// The template's control is loaded before the portlet is pushed into it; false is
				// the browse flag, while Edit passes true.
				LoadConfigurationControl(customPortlet.Template);
				_configurationControl.LoadCustomPortlet(customPortlet, false);
			}
		}

		/// <summary>
		/// Raised by the copied table; marks the sequencer dirty only while the screen is editable
		/// and DataBind is not running.
		/// </summary>
		private void Description_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			if ((ReadOnly == false)
				&& (_loading == false))
			{
				EditSequencer.IsDirty = true;
			}
		}

		/// <summary>
		/// Clears any earlier error only; the blank and duplicate checks are done by IsValidated.
		/// </summary>
		private void _descriptionUltraTextBox_Validating(object sender, CancelEventArgs e)
		{
			_errorProvider.SetError(_descriptionUltraTextEditor, String.Empty);
		}

		/// <summary>
		/// Keeps the configuration control's copy of the description in step with every change to
		/// the box.
		/// </summary>
		private void _descriptionUltraTextEditor_ValueChanged(object sender, EventArgs e)
		{
			//Need to tell the config control that the description has changed
			if (_configurationControl != null)
			{
				_configurationControl.ChangeDescription(_descriptionUltraTextEditor.Text);
			}
		}

		/// <summary>
		/// New item only: with changes, Yes cancels the drop-down and saves, No clears the control
		/// and lets the list open, and Cancel opens the list with the control untouched. Without
		/// changes the control is simply cleared.
		/// </summary>
		private void _typeUltraComboEditor_BeforeDropDown(object sender, CancelEventArgs e)
		{
			//This needs to prompt for a save if the configuration control is dirty
			if ((_editSequencer != null) &&
				(_editSequencer.IsNew)) //Only do this for a new item
			{
				if (_configurationControl == null) {
					return;
				}

				if (_configurationControl.HasChanges(true))
				{
					DialogResult result = MessageBox.Show(ParentForm, PortletStrings.CustomPortletModified,
						BrandManager.GetProductName(Formatter.CurrentUICulture),
						MessageBoxButtons.YesNoCancel);

					if (result == DialogResult.Yes)
					{
						//This cleans up and deletes the temp item
						e.Cancel = true;
						_editSequencer.PerformSave(false);
					}
					else if (result == DialogResult.No)
					{
						_configurationControl.Clear(true);
					}
				}
				else
				{
					_configurationControl.Clear(true);
				}
			}
		}

		/// <summary>
		/// Only during an Add does picking a type replace the configuration control with the new
		/// template's; otherwise the combo just mirrors the portlet's type.
		/// </summary>
		private void _typeUltraComboEditor_RowSelected(object sender, RowSelectedEventArgs e)
		{
			if ((_editSequencer != null) &&
				(_editSequencer.IsNew)) //Only brings in a new set of configuration controls on a New
			{
				LoadCustomPortletFromSelectedType();
			}
		}
		/// <summary>
		/// Marks the sequencer dirty only during add or edit, and only when the value differs from
		/// the one captured by Edit. For example, Edit loads true, and unchecking gives false !=
		/// true, so the sequencer becomes dirty; checking it again does not clear the flag.
		/// </summary>
		private void _publicPortletCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_editSequencer.IsNew || _editSequencer.IsEdit)
			{
				if ((_oldIsPublic != null) &&
					(_publicPortletCheckBox.Checked != _oldIsPublic))
				{
					_editSequencer.IsDirty = true;
				}
			}
		}

		#endregion

		/// <summary>
		/// Applies the constructor's initial action once the control has loaded: Add, Edit or
		/// Delete. Each path shows the not-found message when the portlet is missing or its
		/// description is not in the list.
		/// </summary>
		internal void PerformAfterOnLoad()
		{
			//This is supposed to happen after the onload for this control.  Otherwise the screen will just pop and flitter (lot of visual stuff going on
			_portletList.PositionDelay = 0;

			if (_initialEditSequencerAction == EditSequencerAction.Add)
			{
				if (_initialCustomPortlet == null)
				{	//it's a new item, first select the default template
					SelectRowFromType(_defaultTemplate);
					// The combo must be set first, because PerformAdd leads to Add, which loads
					// the control for the selected type.
					_editSequencer.PerformAdd(string.Empty);
				}
				else if (_initialCustomPortlet.CustomPortletType == (int)Enumerations.CustomPortletType.ApplyPreference)
				{
					if (SelectRow(_initialCustomPortlet.Description))
					{
						_editSequencer.PerformEdit();
						if (_configurationControl != null)
						{
							_configurationControl.PerformAdd();
						}
					}
					else
					{
						MessageBox.Show(ParentForm, PortletStrings.CustomPortletNotFoundText,
							BrandManager.GetProductName(Formatter.CurrentUICulture));
					}
				}
				else
				{
					// The order matters here: PerformAdd loads an empty control for the selected
					// type, so the given portlet is loaded afterwards (with the edit flag), and
					// the description is filled into the new blank row last.
					SelectRowFromType(_initialCustomPortlet.Template);
					_editSequencer.PerformAdd(string.Empty);
					LoadConfigurationControl(_initialCustomPortlet.Template);
					_configurationControl.LoadCustomPortlet(_initialCustomPortlet, true);
					_descriptionUltraTextEditor.Text = _initialCustomPortlet.Description;
				}
			}
			else if (_initialEditSequencerAction == EditSequencerAction.Edit)
			{
				if (_initialCustomPortlet == null)
				{
					MessageBox.Show(ParentForm, PortletStrings.CustomPortletNotFoundText,
						BrandManager.GetProductName(Formatter.CurrentUICulture));
				}
				else
				{
					if (SelectRow(_initialCustomPortlet.Description))
					{
						_editSequencer.PerformEdit();
					}
					else
					{
						MessageBox.Show(ParentForm, PortletStrings.CustomPortletNotFoundText,
							BrandManager.GetProductName(Formatter.CurrentUICulture));
					}
				}
			}
			else if (_initialEditSequencerAction == EditSequencerAction.Delete)
			{
				if (_initialCustomPortlet == null)
				{
					MessageBox.Show(ParentForm, PortletStrings.CustomPortletNotFoundText,
						BrandManager.GetProductName(Formatter.CurrentUICulture));
				}
				else
				{
					if (SelectRow(_initialCustomPortlet.Description))
					{
						_editSequencer.PerformDelete(true);
					}
					else
					{
						MessageBox.Show(ParentForm, PortletStrings.CustomPortletNotFoundText,
							BrandManager.GetProductName(Formatter.CurrentUICulture));
					}
				}
			}

			// Restored even when the initial action failed.
			_portletList.PositionDelay = DefaultPositionDelay;
		}

		/// <summary>
		/// Selects the first grid row by hand, shows its portlet, then sets what the sequencer may
		/// do from the user's privileges.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			//Select the first (might not be complete, so, do all this stuff by hand
			if (_portletList.UltraGrid.Rows.Count > 0)
			{
				UltraGridRow firstRow = _portletList.UltraGrid.Rows[0];
				firstRow.Selected = true;
				_portletList.UltraGrid.ActiveRow = firstRow;

				//OK, load the active row's values
				CustomPortletModel activePortlet = DataSourceManager.Instance.Load(_descriptionUltraTextEditor.Text);
				if (activePortlet != null)
				{
					//Load the public checkbox
					_publicPortletCheckBox.Checked = activePortlet.IsPublic;

					//Found it, load it
					LoadConfigurationControl(activePortlet.Template);
					_configurationControl.LoadCustomPortlet(activePortlet, false);

					// When a handle exists, the combo selection is posted to the message queue so
					// it runs after the pending work; otherwise it runs at once.
					Action<ICustomPortletTemplate> selectRowAction = SelectRowFromType;
					if (IsHandleCreated)
					{
						BeginInvoke(selectRowAction, activePortlet.Template);
					}
					else
					{
						selectRowAction(activePortlet.Template);
					}
				}
			}
			else if (_defaultTemplate != null)
			{
				SelectRowFromType(_defaultTemplate);
				LoadConfigurationControl(_defaultTemplate);
			}
			AuthorizationToken authToken = CommonServiceManager.CurrentDataService.Authorization;

			// With no available template, Add is off whatever the privileges are; Edit and Delete
			// follow the privileges alone.
			if (_typeComboTable.Rows.Count == 0)
			{
				_editSequencer.AllowAdd = false;
			}
			else
			{
				_editSequencer.AllowAdd = authToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Add); 
			}
			_editSequencer.AllowEdit = authToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Edit);
			_editSequencer.AllowDelete = authToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Delete);

			// With no templates, the position delay stays at 0.
			if (_typeComboTable.Rows.Count == 0) {
				return;
			}

			_portletList.PositionDelay = DefaultPositionDelay;
		}

		/// <summary>
		/// Matches without regard to case in the current culture, so "sales" finds "Sales"; the
		/// first match is selected and activated, and the control is repainted whether or not a row
		/// was found.
		/// </summary>
		private bool SelectRow(string description)
		{
			bool found = false;
			foreach (UltraGridRow row in _portletList.UltraGrid.Rows)
			{
				if (String.Compare(row.Cells[_descriptionColumnIndex].Text, description, true, Formatter.CurrentCulture) == 0)
				{
					found = true;
					row.Selected = true;
					_portletList.UltraGrid.ActiveRow = row;
					break;
				}
			}
			Refresh();

			return found;
		}

		#region ITranslator Members

		/// <summary>
		/// Relabels the screen, then rewrites each combo row's text from its template's
		/// Description. The selected template is captured before the rewrite and selected again
		/// afterwards.
		/// </summary>
		public void PerformTranslation()
		{
			headerLabel2.Text = PortletStrings.CustomPortletSetupDetail_Identification_Label;
			label3.Text = PortletStrings.CustomPortletSetupDetail_Description_Label;

			//Preserve the type
			ICustomPortletTemplate template = _typeCombo.Value as ICustomPortletTemplate;

			foreach (DataRow dataRow in _typeComboTable.Rows)
			{
				ICustomPortletTemplate dataRowTemplate = dataRow.Field<ICustomPortletTemplate>(_typeComboTableColumnName);
				dataRow[_descriptionColumnName] = dataRowTemplate.Description;
			}
			if (template != null)
			{
				SelectRowFromType(template);
			}

			label6.Text = PortletStrings.CustomPortletSetupDetail_Type_Label;
			headerLabel3.Text = PortletStrings.CustomPortletSetupDetail_Configuration_Label;
			_publicPortletCheckBox.Text = PortletStrings.CustomPortletSetupDetail_AllowOthers_CheckBox;

			PerformTranslationOnConfigurationControl();
		}

		/// <summary>
		/// Passes the label column's width, for example 35 plus 3-pixel margins on both sides gives
		/// 41, to the configuration control.
		/// </summary>
		private void PerformTranslationOnConfigurationControl()
		{
			if ((_configurationControl != null))
			{	//Set a minimum size for translation
				_configurationControl.PerformTranslation(
					(label3.Width + label3.Margin.Horizontal));
			}
		}

		#endregion

		/// <summary>
		/// The edit sequencer from which this object responds to add, edit or delete events.
		/// </summary>
		public EditSequencer EditSequencer
		{
			get
			{
				return _editSequencer;
			}
			// Handlers are removed from the old sequencer before the swap, so a replaced sequencer
			// no longer drives this control, and assigning the same one again leaves it registered
			// once.
			set
			{
				UnregisterDelegates();
				_editSequencer = value;
				RegisterDelegates();
			}
		}

		#region ISequencerDetail Members

		public ISequencerList SequencerList
		{
			get { return _portletList; }
		}

		#endregion

		/// <summary>
		/// Routes the seven "before" events to _editSequencer_Perform, the five "after" events to
		/// _editSequencer_Performed, and Prompt to its own handler; a null sequencer gets nothing.
		/// </summary>
		private void RegisterDelegates()
		{
			if (_editSequencer != null)
			{
				_editSequencer.Add += _editSequencer_Perform;
				_editSequencer.Edit += _editSequencer_Perform;
				_editSequencer.Delete += _editSequencer_Perform;
				_editSequencer.Save += _editSequencer_Perform;
				_editSequencer.Undo += _editSequencer_Perform;
				_editSequencer.CancelPendingEdits += _editSequencer_Perform;
				_editSequencer.EndPendingEdits += _editSequencer_Perform;

				_editSequencer.Added += _editSequencer_Performed;
				_editSequencer.Edited += _editSequencer_Performed;
				_editSequencer.Deleted += _editSequencer_Performed;
				_editSequencer.Saved += _editSequencer_Performed;
				_editSequencer.Undone += _editSequencer_Performed;

				_editSequencer.Prompt += _editSequencer_Prompt;
			}
		}

		private void UnregisterDelegates()
		{
			if (_editSequencer != null)
			{
				_editSequencer.Add -= _editSequencer_Perform;
				_editSequencer.Edit -= _editSequencer_Perform;
				_editSequencer.Delete -= _editSequencer_Perform;
				_editSequencer.Save -= _editSequencer_Perform;
				_editSequencer.Undo -= _editSequencer_Perform;
				_editSequencer.CancelPendingEdits -= _editSequencer_Perform;
				_editSequencer.EndPendingEdits -= _editSequencer_Perform;

				_editSequencer.Added -= _editSequencer_Performed;
				_editSequencer.Edited -= _editSequencer_Performed;
				_editSequencer.Deleted -= _editSequencer_Performed;
				_editSequencer.Saved -= _editSequencer_Performed;
				_editSequencer.Undone -= _editSequencer_Performed;

				_editSequencer.Prompt -= _editSequencer_Prompt;
			}
		}

		/// <summary>
		/// Builds a new table keyed on the description, compared without regard to case, listing
		/// only portlets whose template is available; the rows are accepted and the view is closed
		/// to edits.
		/// </summary>
		private IList Descriptions
		{
			get
			{
				DataTable customPortletTable = new DataTable("CustomPortletTable") { Locale = CultureInfo.InvariantCulture, CaseSensitive = false };
				DataColumn descriptionColumn = customPortletTable.Columns.Add(_descriptionColumnName, typeof(string));
				descriptionColumn.AllowDBNull = false;
				descriptionColumn.DefaultValue = String.Empty;
				customPortletTable.PrimaryKey = new[] {descriptionColumn};

				foreach (CustomPortletModel customPortlet in DataSourceManager.Instance.CustomPortlets)
				{
					//The portlets must be available in this user's system
					if (customPortlet.Template.IsAvailable)
					{
						customPortletTable.Rows.Add(customPortlet.Description);
					}
				}

				customPortletTable.AcceptChanges();
				DataView dataView = customPortletTable.DefaultView;
				dataView.AllowDelete = false;
				dataView.AllowEdit = false;
				dataView.AllowNew = false;
				return dataView;
			}
		}

		/// <summary>
		/// Rebuilds the list from storage; called by the constructor and after every successful
		/// save.
		/// </summary>
		private void DataBind()
		{

			_dataView = (DataView) Descriptions;

			// Duplicate the data view so that we can cancel new or edits
			// without afecting the existing one.
			_dataView = _dataView.Table.Copy().DefaultView;
			_dataView.AllowNew = true;
			_dataView.AllowEdit = true;

			_loading = true;
			_dataView.Table.ColumnChanged += new DataColumnChangeEventHandler(Description_ColumnChanged);

			_errorProvider.DataSource = _dataView;

			_portletList.BindingContext = BindingContext;
			_portletList.DataSource = _dataView;

			// Cleared first so that repeated DataBind calls do not stack bindings on the editor.
			_descriptionUltraTextEditor.DataBindings.Clear();
			_descriptionUltraTextEditor.DataBindings.Add("Text", _dataView, _descriptionColumnName);
			ReadOnly = true;
			_loading = false;
		}

		/// <summary>
		/// The row at the binding manager's position, or null when the position is negative, as
		/// with an empty list.
		/// </summary>
		private DataRow CurrentDataRow
		{
			get
			{
				BindingManagerBase manager = BindingContext[_dataView, String.Empty];
				if (manager.Position >= 0)
				{
					return ((DataRowView) manager.Current).Row;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Compares the template objects by reference; a template that is not in the combo, or a
		/// null one, leaves the selection unchanged.
		/// </summary>
		private void SelectRowFromType(ICustomPortletTemplate template)
		{
			foreach (UltraGridRow row in _typeCombo.Rows)
			{
				if (row.Cells[_typeComboTableColumnName].Value == template)
				{
					_typeCombo.SelectedRow = row;
					break;
				}
			}
		}

		private ICustomPortletTemplate CustomPortletTypeFromSelectedType()
		{
			return (_typeCombo.Value as ICustomPortletTemplate);
		}

		/// <summary>
		/// Loads the control for the template chosen in the combo and resets it to an empty,
		/// editable state.
		/// </summary>
		private void LoadCustomPortletFromSelectedType()
		{
			LoadConfigurationControl(CustomPortletTypeFromSelectedType());
			_configurationControl.LoadCustomPortlet(null, true);
		}

		/// <summary>
		/// Unhooks and disables the old control before the swap, so it can no longer mark the
		/// sequencer dirty. A null template stops there and leaves the disabled control in place.
		/// </summary>
		private void LoadConfigurationControl(ICustomPortletTemplate template)
		{
			if (_configurationControl != null) {
				_configurationControl.Enabled = false;
				_configurationControl.IsDirtyChanged -= _configurationControl_IsDirtyChanged;
			}

			if (template == null) {
				return;
			}

			// The template puts its control into the panel and exposes it as Configuration, which
			// becomes the current control.
			template.LoadConfigurationControl(_portletConfigurationPanel);
			_configurationControl = template.Configuration;
			_configurationControl.TabStop = false;
			_configurationControl.LoadCustomPortlet(null, false);
			if (_configurationControl != null)
			{
				_configurationControl.IsDirtyChanged += _configurationControl_IsDirtyChanged;
				_configurationControl.ReadOnly = _readOnly;
				PerformTranslationOnConfigurationControl();
				ApplicationScreenBase.PerformTranslationOnThisAndChildControls(_configurationControl as Control);
			}
		}

		/// <summary>
		/// Sets the dirty flag on every notification, whatever the new state of the control is.
		/// </summary>
		private void _configurationControl_IsDirtyChanged(object sender, EventArgs e)
		{
			_editSequencer.IsDirty = true;
		}

		/// <summary>
		/// The editor and checkbox change only when the value actually changes; the type combo is
		/// editable only while the sequencer is in an add; the configuration control is updated on
		/// every set.
		/// </summary>
		private bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				if (_readOnly != value)
				{
					_readOnly = value;
					_descriptionUltraTextEditor.ReadOnly = value;
					if (_editSequencer != null && _editSequencer.InAdd)
					{
						_typeCombo.ReadOnly = false;
					}
					else
					{
						_typeCombo.ReadOnly = true;
					}					
					_publicPortletCheckBox.Enabled = !value;
				}
				if (_configurationControl != null)
				{
					_configurationControl.TabStop = !value;
					_configurationControl.ReadOnly = value;
				}
			}
		}
		/// <summary>
		/// A blank description fails. Otherwise the text is compared, without regard to case, with
		/// every row except the active one, so an unchanged description during an edit does not
		/// clash with itself; for example "SALES" fails if "Sales" is another row.
		/// </summary>
		private bool IsValidated
		{
			get
			{
				bool isValid = true;

				if (_descriptionUltraTextEditor.Text.Length == 0)
				{
					_errorProvider.SetError(_descriptionUltraTextEditor, PortletStrings.CustomPortletDescriptionBlankText);
					isValid = false;
				}
				if (isValid)
				{
					//Need to check if the new/edited item already exists in the grid
					foreach (UltraGridRow row in _portletList.UltraGrid.Rows)
					{
						if ((row != _portletList.UltraGrid.ActiveRow) &&
							(String.Compare(row.Cells[_descriptionColumnIndex].Text, _descriptionUltraTextEditor.Text, true, Formatter.CurrentCulture) == 0))
						{
							_errorProvider.SetError(_descriptionUltraTextEditor,
								StringFormatter.Format(PortletStrings.CustomPortletDescriptionDuplicateText, _descriptionUltraTextEditor.Text));
							isValid = false;
						}
					}
				}

				if (isValid)
				{
					_errorProvider.SetError(_descriptionUltraTextEditor, String.Empty);
				}
				return isValid;
			}
		}
		/// <summary>
		/// AddNew makes a blank bound row, so the description box empties. The new portlet defaults
		/// to public and gets an empty control for the selected type.
		/// </summary>
		private void Add()
		{
			_portletList.AddNew();
			_oldDescription = String.Empty;
			_publicPortletCheckBox.Checked = true;
			LoadCustomPortletFromSelectedType();
			ReadOnly = false;
			_descriptionUltraTextEditor.Select();
		}
		/// <summary>
		/// Records the old description as the key for Update and the old public flag for the
		/// checkbox test, then loads the portlet with the edit flag.
		/// </summary>
		private void Edit()
		{
			_oldDescription = _descriptionUltraTextEditor.Text;
			CustomPortletModel customPortlet = DataSourceManager.Instance.Load(_descriptionUltraTextEditor.Text);
			
			if (customPortlet != null) {
				_isCancel = false;
				_oldIsPublic = customPortlet.IsPublic;
				_publicPortletCheckBox.Checked = customPortlet.IsPublic;
				SelectRowFromType(customPortlet.Template);
				LoadConfigurationControl(customPortlet.Template);
				_configurationControl.LoadCustomPortlet(customPortlet, true);
				ReadOnly = false;
				_descriptionUltraTextEditor.Focus();
			}
			else {
				MessageBox.Show(ParentForm, PortletStrings.CustomPortletNotFoundText,
					BrandManager.GetProductName(Formatter.CurrentUICulture));
			}
		}

		/// <summary>
		/// Picks the neighbour before deleting: the next row, or the previous one when the last row
		/// goes. With 3 rows, deleting index 2 activates index 1, and deleting index 0 activates
		/// index 1; a single row leaves none.
		/// </summary>
		private void Delete(EditSequencerCancelEventArgs e)
		{
			// Get ready to select the next row once this one is deleted.
			UltraGridRow nextRow = null;
			if (_portletList.UltraGrid.ActiveRow.Index >= _portletList.UltraGrid.Rows.Count - 1)
			{
				// Last row
				if (_portletList.UltraGrid.ActiveRow.Index > 0)
				{
					nextRow = _portletList.UltraGrid.Rows[_portletList.UltraGrid.ActiveRow.Index - 1];
				}
			}
			else
			{
				nextRow = _portletList.UltraGrid.Rows[_portletList.UltraGrid.ActiveRow.Index + 1];
			}

			try
			{
				DataSourceManager.Instance.Remove(_descriptionUltraTextEditor.Text);
				AddPortletFormUtility.RemoveCustomPortlet(_descriptionUltraTextEditor.Text, this.CustomPortletTypeFromSelectedType());
				// Removes the row without asking for confirmation, after the portlet has been
				// removed from storage and from the forms.
				_portletList.UltraGrid.ActiveRow.Delete(false);
				if (nextRow != null) {
					nextRow.Activate();
				}
			} catch (PortletsException exception)
			{
				DataRow currentRow = CurrentDataRow;
				if (currentRow != null)
				{
					// Kept on the row so that DeleteFailed can show the message.
					currentRow.RowError = exception.Message;
				}
				e.Cancel = true;
			}
			// Commits the deletion in the copied table, so the row does not remain in the Deleted
			// state.
			_dataView.Table.AcceptChanges();
			//Need to automatically cancel whatever config control is in the system if the last row 
			//is deleted
			if(_portletList.UltraGrid.Rows.Count == 0)
			{
				// The configuration control is assumed to exist here, because a row was shown
				// before the delete.
				_configurationControl.Clear(false);
			}
		}

		private void Save(EditSequencerCancelEventArgs e)
		{
			try
			{
				string newDescription = null;
				// Nothing is stored unless the configuration control saves first.
				e.Cancel = !_configurationControl.PerformSave();
				if (!e.Cancel)
				{
					if (_editSequencer.IsNew)
					{
						newDescription = _descriptionUltraTextEditor.Text;
						DataSourceManager.Instance.Add(_configurationControl.Create, _descriptionUltraTextEditor.Text, _publicPortletCheckBox.Checked);
						AddPortletFormUtility.AddCustomPortlet(_descriptionUltraTextEditor.Text, this.CustomPortletTypeFromSelectedType());
						_editSequencer.IsDirty = false;
						// Drops the temporary new row; the DataBind below reloads it from storage.
						_portletList.CancelCurrentEdit();
						_portletList.UltraGrid.Rows.Refresh(RefreshRow.ReloadData);
					}
					else if (_editSequencer.IsEdit)
					{
						newDescription = _descriptionUltraTextEditor.Text;
						// Keyed by the old description, so a renamed portlet is still found.
						DataSourceManager.Instance.Update(_oldDescription, _configurationControl.Create, _descriptionUltraTextEditor.Text, _publicPortletCheckBox.Checked);
						//Need to update the preference list form and dockable window as well if the description has changed
						AddPortletFormUtility.UpdateCustomPortlet(_oldDescription, _descriptionUltraTextEditor.Text, this.CustomPortletTypeFromSelectedType());
						_editSequencer.IsDirty = false;
						//The rows are sorted on the description, so they need a refresh
						_portletList.UltraGrid.Rows.Refresh(RefreshRow.FireInitializeRow);
					}
					// Rebinds from storage, re-sorts, clears the edit state and selects the saved
					// description; if the sequencer was neither new nor editing, newDescription
					// stays null and no row matches.
					DataBind();
					_portletList.UltraGrid.DisplayLayout.Bands[_descriptionColumnIndex].SortedColumns.RefreshSort(true);
					_oldDescription = String.Empty;
					_oldIsPublic = null;
					_dataView.Table.AcceptChanges();
					SelectRow(newDescription);
				}
			}
			catch (PortletsException exception)
			{
				// SaveFailed treats this message as having handled the prompt.
				_errorProvider.SetError(_descriptionUltraTextEditor, exception.Message);
				e.Cancel = true;
			}
			// The screen locks after success and stays editable when the save is cancelled.
			ReadOnly = (e.Cancel == false);
		}

		/// <summary>
		/// During an edit with unsaved changes and no earlier cancel, this runs Save; otherwise it
		/// clears the control. In both cases it then cancels the row edit and locks the screen.
		/// </summary>
		private void Undo(EditSequencerCancelEventArgs e)
		{
			if (_isCancel == false && _editSequencer.IsEdit && _editSequencer.IsDirty)
			{
				Save(e);
			}
			else
			{
				_configurationControl.Clear(false);
			}
			if (CurrentDataRow != null)
			{
				CurrentDataRow.CancelEdit();
			}

			ReadOnly = true;
		}

		/// <summary>
		/// Discards the binding edit, clears the control, and marks the cancel so that a later Undo
		/// does not save.
		/// </summary>
		private void CancelPendingEdits()
		{
			BindingContext[_dataView, string.Empty].CancelCurrentEdit();
			_configurationControl.Clear(false);
			_isCancel = true;
		}

		/// <summary>
		/// Commits the binding edit and clears the control only when the description is valid;
		/// otherwise the action is cancelled and the error stays on the box.
		/// </summary>
		private void EndPendingEdits(EditSequencerCancelEventArgs e)
		{
			e.Cancel = !IsValidated;
			if (!e.Cancel)
			{
				BindingContext[_dataView, string.Empty].EndCurrentEdit();
				_configurationControl.Clear(false);
			}
		}

		/// <summary>
		/// The prompt counts as handled exactly when the description box shows an error.
		/// </summary>
		private void SaveFailed(EditSequencerPromptEventArgs e)
		{
			e.Handled = _errorProvider.GetError(_descriptionUltraTextEditor).Length > 0;
		}

		/// <summary>
		/// Supplies the row error written by Delete as the prompt text, and marks the prompt
		/// handled only when there is such an error.
		/// </summary>
		private void DeleteFailed(EditSequencerPromptEventArgs e)
		{
			DataRow currentRow = CurrentDataRow;
			if (currentRow != null && currentRow.RowError.Length > 0)
			{
				e.Text = currentRow.RowError;
				e.Handled = true;
			}
		}
	}
}
