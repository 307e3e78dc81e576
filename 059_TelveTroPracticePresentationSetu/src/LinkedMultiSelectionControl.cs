/*
 * Lets the user link several rows of a source entity to one parent row, storing each link as a
 * child row of a destination table in a bound DataSet. BindData must run first to supply the
 * DataSet, the destination table name, the source entity and the key and description columns.
 * Setting ParentPrimaryKey, StaffAssignments or calling Clear reruns RefreshData, which filters
 * destination rows by the parent key, fetches any missing source rows from the data service and
 * pushes them into the linked text box. Edits come back through the text box's Validated handler
 * or the ellipsis dialog. Each edit also updates an optional primary-assignment box, which is
 * shown only when more than one item is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup
{
	public class LinkedMultiSelectionControl : UserControl, ITranslator, IMultiSelectionControl, ISupportsSystemFilter
	{
		public LinkedMultiSelectionControl()
		{
			InitializeComponent();
			OnlyAllowOneSelection = true;
			// The caption is hidden by painting its text in the background color, so its layout
			// cell keeps its size; the saved default color brings the text back when the primary
			// box becomes visible.
			_primaryLabelDefaultColor = _primaryLabel.ForeColor;
			_primaryLabel.ForeColor = _primaryLabel.BackColor;
		}

		/// <summary>
		/// Subscribers are attached straight to the text box's Validated event. Because
		/// _linkedTextBox_Validated was wired first in InitializeComponent, they run after the
		/// destination rows and the primary box have been updated.
		/// </summary>
		public event EventHandler InitializeLayout
		{
			add
			{
				_linkedTextBox.Validated += value;
			}
			remove
			{
				_linkedTextBox.Validated -= value;
			}
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return _linkedTextBox.ReadOnly;
			}
			set
			{
				// The getter reads only the linked box, but the setter locks both editors so the
				// primary box follows the same mode.
				_linkedTextBox.ReadOnly = value;
				_primaryAssignmentSearchTextBox.ReadOnly = value;
			}
		}

		[DefaultValue(true)]
		public bool AllowAdd
		{
			get
			{
				return _linkedTextBox.AllowAdd;
			}
			set
			{
				_linkedTextBox.AllowAdd = value;
			}
		}

		[DefaultValue(true)]
		public bool AllowEdit
		{
			get
			{
				return _linkedTextBox.AllowEdit;
			}
			set
			{
				_linkedTextBox.AllowEdit = value;
			}
		}

		[DefaultValue(true)]
		public bool AllowDelete
		{
			get
			{
				return _linkedTextBox.AllowDelete;
			}
			set
			{
				_linkedTextBox.AllowDelete = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public OnTheFlyStrings OnTheFlyStrings
		{
			get
			{
				return _linkedTextBox.OnTheFlyStrings;
			}
			set
			{
				_linkedTextBox.OnTheFlyStrings = value;
			}
		}

		public string Description
		{
			get
			{
				return _linkedTextBox.SelectedText;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(null)]
		[Bindable(true)]
		public ModelList<ScheduleItemAssignmentModel> StaffAssignments
		{
			get
			{
				return _staffAssignments;
			}
			set
			{
				// The check is by reference: assigning the same list instance does nothing, while
				// any different instance reruns RefreshData.
				if (_staffAssignments != value)
				{
					_staffAssignments = value;
					RefreshData();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
		{
			get
			{
				return _linkedTextBox.CreateOnTheFlyScreenDelegate;
			}
			set
			{
				_linkedTextBox.CreateOnTheFlyScreenDelegate = value;
			}
		}

		[DefaultValue(true)]
		[Browsable(true)]
		public bool OnlyAllowOneSelection { get; set; }

		[DefaultValue(false)]
		[Browsable(true)]
		public bool HasPrimaryAssignment { get; set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasErrors
		{
			get
			{
				// True when either the linked box reports error text or the error provider holds a
				// message for the primary box, such as the one set by ValidateControl.
				return _linkedTextBox.GetError().Length > 0 || !string.IsNullOrEmpty(_errorProvider.GetError(_primaryAssignmentSearchTextBox));
			}
		}

		public bool ValidateControl()
		{
			// Fails only when a primary is required, the box is visible (more than one selection,
			// see RefreshPrimaryAssignment) and Key is not an int, for example DBNull after the
			// earlier primary was deselected.
			if (HasPrimaryAssignment && _primaryAssignmentSearchTextBox.Visible && !(_primaryAssignmentSearchTextBox.Key is int))
			{
				_errorProvider
					.SetError
					(
						_primaryAssignmentSearchTextBox,
						StringFormatter
							.Format
							(
								SetupStrings.LinkedMultiSelection_PrimaryRequiredFieldError,
								GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular
							)
					);
				return false;
			}

			return true;
		}

		[DefaultValue(null)]
		public object ParentPrimaryKey
		{
			get
			{
				return _parentPrimaryKey;
			}
			set
			{
				// The != on object compares references, so assigning a newly boxed int equal to
				// the current key still counts as a change and refreshes.
				if (_parentPrimaryKey != value)
				{
					_parentPrimaryKey = value;
					RefreshData();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Expression SystemFilter
		{
			get
			{
				return _systemFilter;
			}
			set
			{
				// Also compared by reference: an equivalent but newly built expression still
				// reruns the qualification check.
				if (!ReferenceEquals(_systemFilter, value))
				{
					_systemFilter = value;
					OnSystemFilterChanged();
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool CheckQualifications { get; set; }

		public void BindData(
			DataSet dataSource,
			string dataMember,
			EntityBase sourceEntity,
			DataColumnDescriptor sourcePrimaryKeyColumnDescriptor,
			DataColumnDescriptor sourceIDColumnDescriptor,
			DataColumnDescriptor sourceDescriptionColumnDescriptor,
			string destinationParentPrimaryKeyColumnName,
			string destinationChildPrimaryKeyColumnName,
			IAutoCompleter autoCompleter)
		{
			_dataSource = dataSource;
			_dataMember = dataMember;
			// When the source table is not part of the bound DataSet, a private schema-only table
			// with just the three described columns is built. The text box binds to it and
			// LoadSourceRows merges fetched rows into it.
			_sourceTable = dataSource.Tables[sourceEntity.TableName];
			if (_sourceTable == null)
			{
				DataSet sourceSet = InvariantCulture.NewDataSet(null);
				sourceEntity.FillSchema(sourceSet, new[] { sourcePrimaryKeyColumnDescriptor, sourceIDColumnDescriptor, sourceDescriptionColumnDescriptor });
				_sourceTable = sourceSet.Tables[sourceEntity.TableName];
			}

			_sourceEntity = sourceEntity;
			_sourcePrimaryKeyColumnDescriptor = sourcePrimaryKeyColumnDescriptor;
			_sourceIDColumnDescriptor = sourceIDColumnDescriptor;
			_sourceDescriptionColumnDescriptor = sourceDescriptionColumnDescriptor;
			_destinationParentPrimaryKeyColumnName = destinationParentPrimaryKeyColumnName;
			_destinationChildPrimaryKeyColumnName = destinationChildPrimaryKeyColumnName;
			_linkedTextBox.AutoCompleter = autoCompleter;

			// Binds to the DataSet that owns _sourceTable, which is the private set when the
			// entity's table was absent from dataSource.
			_linkedTextBox.BindData(_sourceTable.DataSet, sourceEntity.TableName);
			_linkedTextBox.DisplayMember = sourceDescriptionColumnDescriptor.ColumnName;
			_linkedTextBox.ValueMember = sourcePrimaryKeyColumnDescriptor.ColumnName;
		}

		public void SelectItem(int primaryKey)
		{
			// Selects only rows already loaded in _sourceTable: for primaryKey 42 the view keeps
			// rows whose key column equals 42, and if that row has not been fetched the view is
			// empty and nothing is selected.
			_linkedTextBox.SelectItemsFromList(
				new DataView(
					_sourceTable,
					String.Format(
						new DataSetExpressionFormatter(),
						"{0:@} = {1}",
						_sourcePrimaryKeyColumnDescriptor.ColumnName,
						primaryKey),
					string.Empty,
					DataViewRowState.CurrentRows),
				_sourcePrimaryKeyColumnDescriptor.ColumnName,
				_sourcePrimaryKeyColumnDescriptor.ColumnName);
		}

		public void Clear()
		{
			if (_dataSource != null && _dataSource.Tables.Contains(_dataMember))
			{
				// Rows are marked Deleted rather than removed. The CurrentRows filter used
				// elsewhere then leaves them out, so RefreshData shows an empty selection.
				DataRow[] rows = _dataSource.Tables[_dataMember].Select(
					String.Format(
						new DataSetExpressionFormatter(),
						"{0:@} = {1}",
						_destinationParentPrimaryKeyColumnName,
						_parentPrimaryKey),
					string.Empty,
					DataViewRowState.CurrentRows);

				foreach (DataRow row in rows)
				{
					row.Delete();
				}
			}

			RefreshData();
		}

		public void RefreshData()
		{
			RefreshData(false);
		}

		/// <summary>
		/// Each refresh filters the destination rows for the current parent, loads their source
		/// rows, then rebuilds the text box selection before updating the primary box. The error
		/// provider is set even when nothing is bound.
		/// </summary>
		private void RefreshData(bool autoPopulatePrimary)
		{
			// Load the acutal rows
			if (_dataSource != null && _dataSource.Tables.Contains(_dataMember))
			{
				DataView view = new DataView(
					_dataSource.Tables[_dataMember],
					String.Format(
						new DataSetExpressionFormatter(),
						"{0:@} = {1}",
						_destinationParentPrimaryKeyColumnName,
						_parentPrimaryKey),
					string.Empty,
					DataViewRowState.CurrentRows);

				if (view.Count > 0)
				{
					// Reads the source key column name from destination rows, so the destination
					// table must carry a column with that name holding int values.
					LoadSourceRows(
						view
							.Cast<DataRowView>()
							.Select(row => (int)row[_sourcePrimaryKeyColumnDescriptor.ColumnName])
							.ToList());
				}

				// Clearing before selecting keeps the box from holding items of a previous parent.
				_linkedTextBox.Clear();
				_linkedTextBox.SelectItemsFromList(
					view,
					_destinationChildPrimaryKeyColumnName,
					_linkedTextBox.ValueMember);

				RefreshPrimaryAssignment(autoPopulatePrimary);
			}

			_errorProvider.SetError(_linkedTextBox, GetErrors(_parentPrimaryKey));
		}

		/// <summary>
		/// Called after every selection change with the selected keys, which may come from rows
		/// loaded by server or client search.
		/// </summary>
		private void RefreshPrimaryAssignment(bool autoPopulatePrimary)
		{
			// get the keys for the selected rows: they may or may not be loaded yet depending on server or client search
			if (HasPrimaryAssignment)
			{
				ICollection<int> staffKeys = _linkedTextBox.GetSelectedValues();

				// Limits the primary box's choices to the currently selected keys.
				_primaryAssignmentSearchTextBox.FilterByStaffKeys = staffKeys;

				if (_primaryAssignmentSearchTextBox.DataBindings.Count == 0)
				{
					// IF there is no bound data, make sure we are not left with a value that is no longer avaliable in the list.
					if (_primaryAssignmentSearchTextBox.Key is int key && !staffKeys.Contains(key))
					{
						_primaryAssignmentSearchTextBox.Key = DBNull.Value;
					}
				}
				else
				{
					if (staffKeys.Count > 0 && !_primaryAssignmentSearchTextBox.ReadOnly)
					{
						// Auto-population happens only when requested or when exactly one key is
						// selected. In that one-key case the box stays hidden, yet the single key
						// still becomes the primary.
						if (autoPopulatePrimary || staffKeys.Count == 1)
						{
							AutoPopulatePrimaryKey(staffKeys.First());
						}
					}
					// Re-reads the binding into Key, so a value written by AutoPopulatePrimaryKey
					// to the bound source is what the box now shows.
					_primaryAssignmentSearchTextBox.DataBindings[0].ReadValue();
				}

				// Example: two selected keys show the box and restore the caption color; one or
				// zero keys hide both and take the box out of the tab order.
				var visible = staffKeys.Count > 1;
				_primaryAssignmentSearchTextBox.Visible = visible;
				_primaryAssignmentSearchTextBox.TabStop = visible;
				_primaryLabel.ForeColor = visible
					                          ? _primaryLabelDefaultColor
					                          : _primaryLabel.BackColor;
			}
		}

		/// <summary>
		/// Receives the first selected key when a primary should be filled in automatically; it is
		/// invoked only while the primary box is bound.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Action<int> AutoPopulatePrimaryKey
		{ get; set; }

		protected override void OnLoad(EventArgs e)
		{
			// Marks the control as loaded; OnSystemFilterChanged checks this flag before doing any
			// query or prompt.
			_loaded = true;
			base.OnLoad(e);
		}

		/// <summary>
		/// Builds one line per erroneous destination row of the given parent, using the row error
		/// or else the first column error.
		/// </summary>
		private string GetErrors(object groupKey)
		{
			if (_dataSource != null && _dataSource.Tables[_dataMember].HasErrors)
			{
				StringBuilder errors = new StringBuilder();

				DataRow[] rowsInError = _dataSource.Tables[_dataMember].Select(
					String.Format(
						new DataSetExpressionFormatter(),
						"{0:@} = {1}",
						_destinationParentPrimaryKeyColumnName,
						groupKey));

				foreach (DataRow rowInError in rowsInError)
				{
					if (rowInError.HasErrors)
					{
						if (!string.IsNullOrEmpty(rowInError.RowError))
						{
							errors.AppendLine(rowInError.RowError);
						}
						else
						{
							errors.AppendLine(rowInError.GetColumnError(rowInError.GetColumnsInError()[0]));
						}
					}
				}

				return errors.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		private OnTheFlyContextMenuStrip CreateEntityContextMenuStrip()
		{
			bool readWrite = !ReadOnly;
			// Add, edit and delete are allowed only when the control is editable and the matching
			// flag is also set.
			OnTheFlyContextMenuStrip contextMenu =
				new OnTheFlyContextMenuStrip
				{
					CreateEntryScreenDelegate = CreateOnTheFlyScreenDelegate,
					KeyMember = _linkedTextBox.ValueMember,
					OnTheFlyStrings = OnTheFlyStrings,
					AllowAdd = readWrite && AllowAdd,
					AllowEdit = readWrite && AllowEdit,
					AllowDelete = readWrite && AllowDelete,
				};

			return contextMenu;
		}

		/// <summary>
		/// Queries the source table for the given keys, keeping only the columns _sourceTable has.
		/// Calls are skipped while _updatingSelected is true or when the key list is empty.
		/// </summary>
		private void LoadSourceRows(ICollection<int> primaryKeys)
		{
			if (!_updatingSelected.Value && primaryKeys.Count > 0)
			{
				var primaryKeyRef = new FieldReference(_sourcePrimaryKeyColumnDescriptor.ColumnName);
				var entityQuery = new TableReference(_sourceTable.TableName)
						.Restrict(primaryKeyRef.In(Expression.ToArray(primaryKeys)))
						.DropAllBut(FieldReference.FromDataTable(_sourceTable));
				DataTable dataTable = ServiceManager
					.CurrentDataService
					.QueryTable(_sourceTable.TableName, entityQuery);
				if (dataTable != null)
				{
					// A private table is cleared first, so it holds only the latest fetch. A table
					// shared with the bound DataSet keeps its other rows and has the fetched ones
					// merged in.
					if (!_dataSource.Tables.Contains(_sourceTable.TableName))
					{
						_sourceTable.Clear();
					}
					_sourceTable.Merge(dataTable);
				}
			}
		}

		private void OnSystemFilterChanged()
		{
			// The text box always gets the new filter; the qualification check below runs only
			// after load, when editable, when CheckQualifications is set and when the filter is
			// not null.
			_linkedTextBox.SystemFilter = _systemFilter;

			if (_loaded && !ReadOnly && CheckQualifications && !ReferenceEquals(_systemFilter, null))
			{
				// Get the list of staff members that match the filter.
				IDataService service = ServiceManager.CurrentDataService;
				DataTable staff = service.QueryTable(
					"Staff",
					Entities
						.Staff
						.Restrict(_systemFilter)
						.DropAllBut(Fields.StaffKey));
				if (staff != null)
				{
					DialogResult result = DialogResult.None;

					// Check the StaffAssignment rows.
					DataRow[] rows = _dataSource.Tables[_dataMember].Select(
						String.Format(
							new DataSetExpressionFormatter(),
							"{0:@} = {1}",
							_destinationParentPrimaryKeyColumnName,
							_parentPrimaryKey),
						string.Empty,
						DataViewRowState.CurrentRows);
					// Example: rows A (matches), B and C (both fail). The prompt appears at B. Yes
					// deletes B and C without asking again; No breaks out before any delete, so
					// nothing changes.
					foreach (DataRow row in rows)
					{
						// Translate the row into a "Primary Key" filter"
						StringBuilder filterBuilder = new StringBuilder(_sourcePrimaryKeyColumnDescriptor.ColumnName)
							.Append(" = ")
							.Append(DataSetExpressionFormatter.FormatItem(row[_sourcePrimaryKeyColumnDescriptor.ColumnName]));

						// If there are no matchings rows in the staff table, then
						// the staff does not match the required qualfications
						if (staff.Select(filterBuilder.ToString()).Length == 0)
						{
							// Prompt the user if they want to remove the row only
							// if it is the first row we encounter that is not valid.
							if (result == DialogResult.None)
							{
								GlossaryTerm staffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff);

								result = MessageBox.Show(
									this,
									StringFormatter.Format(SetupStrings.LinkedMultiSelection_StaffQualificationsNotMatchSelectedStaffErrorPrompt,
										staffTerm.Plural, staffTerm.Singular),
									BrandManager.GetProductName(Formatter.CurrentUICulture),
									MessageBoxButtons.YesNo,
									MessageBoxIcon.Question);

								if (result == DialogResult.No)
								{
									break;
								}
							}

							// Delete the StaffAssignment row.
							row.Delete();
						}
					}

					// Only refresh the data if the user agreed to removing invalid rows.
					if (result == DialogResult.Yes)
					{
						RefreshData(true);
					}
				}
			}
		}

		private void PerformOnlyOnePrompt()
		{
			MessageBox.Show(
				FindForm(),
				StringFormatter.Format(SetupStrings.LinkedMultiSelection_OnlyOneCanBeAssignedPrompt,
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular),
				BrandManager.GetProductName(Formatter.CurrentUICulture),
				MessageBoxButtons.OK,
				MessageBoxIcon.Hand);
		}

		/// <summary>
		/// When the text box needs an item it does not have, that source row is fetched by key;
		/// non-int values are ignored.
		/// </summary>
		private void _linkedTextBox_ItemLoad(object sender, EditExistingItemEventArgs e)
		{
			// Check to see if we need to bring this item back.
			if (e.ItemValue is int)
			{
				LoadSourceRows(new[] { (int)e.ItemValue });
			}
		}

		private void _linkedTextBox_LinkDoubleClicked(object sender, LinkedTextBox.LinkDoubleClickedEventArgs args)
		{
			// When the user double-clicks, treat it as Edit.
			DataRowView view = args.Item as DataRowView;

			// Needs both a row and an entry-screen delegate; the screen opens for editing or only
			// for viewing, following the text box's read-only state.
			if (view != null && CreateOnTheFlyScreenDelegate != null)
			{
				object key = view[_linkedTextBox.ValueMember];
				OnTheFlyStarter otfStarter = new OnTheFlyStarter(CreateOnTheFlyScreenDelegate);

				if (!_linkedTextBox.ReadOnly)
				{
					otfStarter.EditOnTheFly(this, _linkedTextBox.ValueMember, key);
				}
				else
				{
					otfStarter.ViewOnTheFly(this, _linkedTextBox.ValueMember, key);
				}
			}
		}

		private void _linkedTextBox_SelectionChanged(object sender, EventArgs e)
		{
			// The error is cleared on any selection change and is set again on the next Validated.
			_errorProvider.SetError(_linkedTextBox, string.Empty);
		}

		private void _linkedTextBox_Validating(object sender, CancelEventArgs e)
		{
			var linkedTextBox = sender as LinkedTextBox;
			if (linkedTextBox != null
				&& OnlyAllowOneSelection
				&& linkedTextBox.GetSelectedValues().Count > 1)
			{
				PerformOnlyOnePrompt();
				// Cancelling validation keeps focus in the box until the extra selections are
				// removed.
				e.Cancel = true;
			}
		}

		private void _linkedTextBox_Validated(object sender, EventArgs e)
		{
			if (!ReadOnly)
			{
				string error = _linkedTextBox.GetError();
				_errorProvider.SetError(_linkedTextBox, error);
				// Without a parent key nothing is written to the destination table, but the
				// primary box is still refreshed.
				if (_parentPrimaryKey != null)
				{
					LoadSourceRows(_linkedTextBox.GetSelectedValues());

					// While bound to true, LoadSourceRows does nothing, so calls made during
					// UpdateSelected do not query the service again.
					using (_updatingSelected.BoundTo(true))
					{
						DoubleSelectionSetupForm.UpdateSelected(
							_destinationParentPrimaryKeyColumnName,
							_parentPrimaryKey,
							_linkedTextBox.ValueMember,
							_destinationChildPrimaryKeyColumnName,
							_linkedTextBox.GetSelected(),
							_dataSource.Tables[_dataMember]);
					}
				}
				RefreshPrimaryAssignment(autoPopulatePrimary: true);
			}
		}

		private void _ultraButton_Click(object sender, EventArgs e)
		{
			// The dialog needs the parent key as an int, so this cast requires the key to be a
			// boxed int.
			if (_parentPrimaryKey != null)
			{
				using (DoubleSelectionSetupForm dialog =
					new DoubleSelectionSetupForm(
						_dataSource,
						_dataMember,
						(int)_parentPrimaryKey,
						_sourceEntity,
						_systemFilter,
						_sourcePrimaryKeyColumnDescriptor,
						_sourceIDColumnDescriptor,
						_sourceDescriptionColumnDescriptor,
						_destinationParentPrimaryKeyColumnName,
						_destinationChildPrimaryKeyColumnName,
						CreateEntityContextMenuStrip(),
						ReadOnly) { Text = Text })
				{
					// Hooks the one-selection check only for the life of this dialog; an OK result
					// reloads everything and auto-fills the primary.
					dialog.Saving += DoubleSelectionForm_Saving;
					if (dialog.ShowDialog(this) == DialogResult.OK)
					{
						RefreshData(true);
					}
					dialog.Saving -= DoubleSelectionForm_Saving;
				}
			}
		}

		private void DoubleSelectionForm_Saving(object sender, CancelEventArgs e)
		{
			var dialog = sender as DoubleSelectionSetupForm;
			if (dialog != null
				&& OnlyAllowOneSelection
				&& dialog.SelectedItems.Length > 1)
			{
				PerformOnlyOnePrompt();
				e.Cancel = true;
			}
		}

		public void BindPrimaryAssignment(object dataSource, string dataMember)
		{
			// Any existing binding is replaced. Having a binding moves RefreshPrimaryAssignment
			// into its auto-populate and ReadValue branch.
			var bindings = _primaryAssignmentSearchTextBox.DataBindings;
			if (bindings.Count > 0)
			{
				bindings.Clear();
			}
			bindings.Add("Key", dataSource, dataMember, true);
		}
		
		private void _primaryAssignmentSearchTextBox_ValueChanged(object sender, EventArgs e)
		{
			_errorProvider.SetError(_primaryAssignmentSearchTextBox, string.Empty);
		}

		public ICollection<int> GetSelectedValues => _linkedTextBox.GetSelectedValues();

		/// <summary>
		/// Null whenever Key is not an int, for example DBNull.
		/// </summary>
		public int? PrimaryAssignmentKey => _primaryAssignmentSearchTextBox.Key as int?;

		/// <summary>
		/// Scans only the rows currently in _sourceTable, and a private table holds just the last
		/// fetch. When the model's primary key is not found there, both fields are set to empty
		/// strings.
		/// </summary>
		public void UpdatePrimaryStaffInfo(ProjectModel model)
		{
			if (_sourceTable != null)
			{
				var primaryAssignmentKeyToSearch = model.PrimaryStaffAssignmentKey;

				string description = "";
				string id = "";
				foreach (DataRow row in _sourceTable.Rows)
				{
					var primaryAssignmentKey = row.Field<int>(_sourcePrimaryKeyColumnDescriptor);
					if (primaryAssignmentKey == primaryAssignmentKeyToSearch)
					{
						description = row.Field<string>(_sourceDescriptionColumnDescriptor);
						id = row.Field<string>(_sourceIDColumnDescriptor);
						break;
					}
				}

				model.PrimaryAssignedStaff = description;
				model.PrimaryAssignedStaffId = id;
			}
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			var width = ProjectSetupScreen.CalculateTableLayoutWidth(
				_tableLayoutPnl, 
				_primaryAssignmentSearchTextBox.MinimumSize.Width);

			// A proposed width of zero means no limit. Example: a computed width of 200 with 150
			// proposed gives 150; with 0 proposed it stays 200.
			if (proposedSize.Width != 0 && proposedSize.Width < width)
			{
				width = proposedSize.Width;
			}

			return new Size(width, proposedSize.Height);
		}

		public void PerformTranslation()
		{
			_ultraButton.Text = Strings.Ellipsis;
			_primaryLabel.Text = Strings.LinkedMultiSelection_PrimaryStaff;
			_primaryAssignmentSearchTextBox.PerformTranslation();
		}

		/// <summary>
		/// True only inside the UpdateSelected block of _linkedTextBox_Validated.
		/// </summary>
		private readonly DynamicallyBindable<bool> _updatingSelected = new DynamicallyBindable<bool>(false);
		private DataSet _dataSource;
		private string _dataMember;
		private object _parentPrimaryKey;
		private DataTable _sourceTable;
		private EntityBase _sourceEntity;
		private Expression _systemFilter;
		private DataColumnDescriptor _sourcePrimaryKeyColumnDescriptor;
		private DataColumnDescriptor _sourceIDColumnDescriptor;
		private DataColumnDescriptor _sourceDescriptionColumnDescriptor;
		private string _destinationParentPrimaryKeyColumnName;
		private string _destinationChildPrimaryKeyColumnName;
		private bool _loaded;
		/// <summary>
		/// The caption's designed text color, kept because the constructor repaints the text to
		/// match its background.
		/// </summary>
		private readonly Color _primaryLabelDefaultColor;
		private ModelList<ScheduleItemAssignmentModel> _staffAssignments;
		private IContainer components;
		private LinkedTextBox _linkedTextBox;
		private Button _ultraButton;
		private PracticeErrorProvider _errorProvider;
		private StaffSearchTextBox _primaryAssignmentSearchTextBox;
		private CaptionLabel _primaryLabel;
		private TableLayoutPanel _tableLayoutPnl;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Three columns (caption auto, primary box filling the rest, 28-pixel button) and rows of
		/// 28 and 26 pixels plus filler. The linked box spans the first two columns of the top row.
		/// </summary>
		private void InitializeComponent()
		{
			_linkedTextBox = new TelveTro.Common.Controls.LinkedTextBox();
			_ultraButton = new System.Windows.Forms.Button();
			_errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
			_primaryAssignmentSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
			_primaryLabel = new TelveTro.Common.Controls.CaptionLabel();
			_tableLayoutPnl = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_primaryAssignmentSearchTextBox)).BeginInit();
			_tableLayoutPnl.SuspendLayout();
			this.SuspendLayout();
			// 
			// _linkedTextBox
			// 
			_linkedTextBox.AutoSize = true;
			_linkedTextBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_tableLayoutPnl.SetColumnSpan(_linkedTextBox, 2);
			_linkedTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			_linkedTextBox.Location = new System.Drawing.Point(3, 3);
			_linkedTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			_linkedTextBox.Name = "_linkedTextBox";
			_linkedTextBox.Size = new System.Drawing.Size(76, 22);
			_linkedTextBox.TabIndex = 3;
			_linkedTextBox.LinkDoubleClicked += _linkedTextBox_LinkDoubleClicked;
			_linkedTextBox.SelectionChanged += _linkedTextBox_SelectionChanged;
			_linkedTextBox.ItemLoad += _linkedTextBox_ItemLoad;
			_linkedTextBox.Validating += _linkedTextBox_Validating;
			_linkedTextBox.Validated += _linkedTextBox_Validated;
			// 
			// _ultraButton
			// 
			_ultraButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_ultraButton.Location = new System.Drawing.Point(80, 3);
			_ultraButton.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			_ultraButton.Name = "_ultraButton";
			_ultraButton.Size = new System.Drawing.Size(24, 22);
			_ultraButton.TabIndex = 4;
			_ultraButton.Click += _ultraButton_Click;
			// 
			// _errorProvider
			// 
			_errorProvider.ContainerControl = this;
			// 
			// _primaryAssignmentSearchTextBox
			// 
			_primaryAssignmentSearchTextBox.AllowAdd = false;
			_primaryAssignmentSearchTextBox.AllowDelete = false;
			_primaryAssignmentSearchTextBox.AllowEdit = false;
			_primaryAssignmentSearchTextBox.AutoSize = false;
			_primaryAssignmentSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			_primaryAssignmentSearchTextBox.Location = new System.Drawing.Point(15, 30);
			_primaryAssignmentSearchTextBox.Margin = new System.Windows.Forms.Padding(3, 2, 0, 2);
			_primaryAssignmentSearchTextBox.MinimumSize = new System.Drawing.Size(64, 0);
			_primaryAssignmentSearchTextBox.Name = "_primaryAssignmentSearchTextBox";
			_primaryAssignmentSearchTextBox.Size = new System.Drawing.Size(64, 22);
			_primaryAssignmentSearchTextBox.TabIndex = 6;
			_primaryAssignmentSearchTextBox.TabStop = false;
			_primaryAssignmentSearchTextBox.UseDescriptionForDisplayMember = true;
			_primaryAssignmentSearchTextBox.Visible = false;
			_primaryAssignmentSearchTextBox.ValueChanged += _primaryAssignmentSearchTextBox_ValueChanged;
			// 
			// _primaryLabel
			// 
			_primaryLabel.AutoSize = true;
			_primaryLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			_primaryLabel.Location = new System.Drawing.Point(0, 28);
			_primaryLabel.Margin = new System.Windows.Forms.Padding(0);
			_primaryLabel.Name = "_primaryLabel";
			_primaryLabel.Size = new System.Drawing.Size(12, 26);
			_primaryLabel.TabIndex = 7;
			_primaryLabel.Text = "";
			// 
			// _tableLayoutPnl
			// 
			_tableLayoutPnl.ColumnCount = 3;
			_tableLayoutPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_tableLayoutPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPnl.Controls.Add(_ultraButton, 2, 0);
			_tableLayoutPnl.Controls.Add(_primaryAssignmentSearchTextBox, 1, 1);
			_tableLayoutPnl.Controls.Add(_primaryLabel, 0, 1);
			_tableLayoutPnl.Controls.Add(_linkedTextBox, 0, 0);
			_tableLayoutPnl.Dock = System.Windows.Forms.DockStyle.Fill;
			_tableLayoutPnl.Location = new System.Drawing.Point(0, 0);
			_tableLayoutPnl.Name = "tableLayoutPanel1";
			_tableLayoutPnl.RowCount = 3;
			_tableLayoutPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_tableLayoutPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			_tableLayoutPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_tableLayoutPnl.Size = new System.Drawing.Size(107, 59);
			_tableLayoutPnl.TabIndex = 8;
			// 
			// LinkedMultiSelectionControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(_tableLayoutPnl);
			Margin = new System.Windows.Forms.Padding(0);
			Name = "LinkedMultiSelectionControl";
			Size = new System.Drawing.Size(107, 59);
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_primaryAssignmentSearchTextBox)).EndInit();
			_tableLayoutPnl.ResumeLayout(false);
			_tableLayoutPnl.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
