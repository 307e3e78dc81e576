/*
 * Lets a user map every index of a chosen drawer on a remote document-filing service to a value
 * source: static text, a dynamic placeholder, a client custom field or an item from the index's
 * own list. The mapping is held in an in-memory DataSet bound to a grid. On load the control opens
 * an authenticated session and fills the drawer combo, then either selects the first drawer or
 * restores a saved mapping from XML supplied by the host's delegate. Selecting a drawer fetches
 * its indexes and rebuilds one Mapping row per index. Each grid cell gets a combo editor whose
 * list is recomputed from the row's current ValueType and Value when rows initialize, when a cell
 * activates and after an edit; the host reads the result through ToXml, ToDataTable and
 * MappingsValid.
 */
using System;
using static TelveTro.Practice.Integration.GoFileRoom.AsyncWebRequest;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Integration.GoFileRoom;
using Index = TelveTro.Practice.Integration.GoFileRoom.Index;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Strings = TelveTro.Practice.Integration.GoFileRoom.Strings;
using ResourceStrings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup
{
	public class GoFileRoomMappingUserControl : UserControl, ITranslator
	{
		/// <summary>
		/// Session created in OnLoad; it stays null before load or when login fails, and then
		/// FromXml and LoadSelectedDrawer do nothing.
		/// </summary>
		private IGoFileRoomSession _goFileRoom;
		/// <summary>
		/// Holds a Mapping table (IndexId, ValueType, Value, ChildListId, ValueFormat, all string
		/// columns) and a drawer table with at most one row. It is created once in the constructor
		/// and reused across drawer changes: its rows are cleared, but the set itself is never
		/// replaced.
		/// </summary>
		private readonly DataSet _mappingSet;
		/// <summary>
		/// Indexes of the selected drawer; reset to null at the start of each drawer load and left
		/// null when the index list cannot be fetched.
		/// </summary>
		private List<Index> _indexes;
		private List<Drawer> _drawers;
		/// <summary>
		/// Supplied by the host; returns the saved mapping XML for a context, or null or empty when
		/// nothing was saved.
		/// </summary>
		private GetSerializedDataDelegate _getSerializedDataMethod;
		/// <summary>
		/// Format lists are built lazily, once per control instance, and reused for every
		/// ValueFormat cell.
		/// </summary>
		private DataTable _dateFormatDataTable;
		private DataTable _dateTimeFormatDataTable;
		/// <summary>
		/// Client custom fields, queried from the database once per control instance.
		/// </summary>
		private DataTable _clientCustomFieldTable;
		/// <summary>
		/// Static, so shared by all instances: one DataSet per context, built on first request and
		/// never removed.
		/// </summary>
		private readonly static IDictionary<MappingContext, DataSet> _dynamicValueCache = new Dictionary<MappingContext, DataSet>();

		private System.ComponentModel.IContainer components;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _mappingGrid;
		private System.Windows.Forms.ComboBox _drawerComboBox;
		private TelveTro.Common.Controls.CaptionLabel _drawerLabel;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel _goFileRoomMappingControltablelayout;

		public delegate string GetSerializedDataDelegate(MappingContext mappingContext);

		public GoFileRoomMappingUserControl()
		{
			// Matches the DefaultValue attribute; a host can still change it before load, because
			// the value-type and dynamic-value lists read it only once rows exist.
			MappingContext = MappingContext.ClientDashboard;

			InitializeComponent();
			// Built before the binding below, which attaches the grid to the Mapping table while
			// that table is still empty.
			_mappingSet = CreateMappingDataSet();
			_mappingGrid.DrawFilter = new NoFocusRect();

			_mappingGrid.InitializeLayout += _mappingGrid_InitializeLayout;
			_mappingGrid.InitializeRow += _mappingGrid_InitializeRow;
			_mappingGrid.BeforeCellActivate += _mappingGrid_BeforeCellActivate;
			_mappingGrid.AfterExitEditMode += _mappingGrid_AfterExitEditMode;
			_mappingGrid.AfterCellUpdate += _mappingGrid_AfterCellUpdate;
			// Rows come only from the drawer's index list, so the user cannot add rows.
			_mappingGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
			_mappingGrid.SetDataBinding(_mappingSet, "Mapping");
		}

		public void PerformTranslation()
		{
			_drawerLabel.Text = ResourceStrings.GoFileRoomMapping_Drawer;
		}

		/// <summary>
		/// Keeps dependent cells consistent after an edit: a new ValueType invalidates both Value
		/// and ValueFormat, and a new Value invalidates ValueFormat.
		/// </summary>
		private void _mappingGrid_AfterCellUpdate(object sender, CellEventArgs e)
		{
			UltraGridCell cell = e.Cell;
			if (cell == null)
			{
				return;
			}

			string key = cell.Column.Key;
			if (key == "ValueType")
			{
				UltraGridCell cellValue = cell.Row.Cells["Value"];
				// Value is cleared before its list is rebuilt, so an old value is never shown
				// against a list built for the new type.
				cellValue.Value = string.Empty;
				SetCellDataSource(cellValue);

				UltraGridCell cellFormat = cell.Row.Cells["ValueFormat"];
				// With Value now empty, EnableDateFormatColumn returns false, so the rebuilt
				// format cell turns grey and read-only.
				cellFormat.Value = string.Empty;
				SetCellDataSource(cellFormat);
			}

			if (key == "Value")
			{
				UltraGridCell cellFormat = cell.Row.Cells["ValueFormat"];
				cellFormat.Value = string.Empty;

				UltraGridCell cellValue = cell.Row.Cells["Value"];
				// For a list-type value, the chosen list item's ChildListId is copied into the
				// row. A child index can then fetch its items through GetIndexValue and
				// SetupGfrItemListDataSource; when no row is selected, or it lacks the column, the
				// old ChildListId stays.
				if (cell.Row.Cells["ValueType"].Text == Strings.ValueTypeTable.GfrList)
				{
					UltraGridCell cellChildListId = cell.Row.Cells["ChildListId"];
					var drow = ((CommonPreferenceCombo)cellValue.EditorComponent).SelectedRow;
					if (drow != null && drow.Cells.Exists("ChildListId"))
					{
                        cellChildListId.Value = drow.Cells["ChildListId"].Text;
                    }
				}

				// Recomputed after clearing: the format cell becomes editable, with M/d/yyyy as
				// its default, only when the new value is a date-type dynamic value or a date
				// custom field.
				SetCellDataSource(cellFormat);
			}
		}

		/// <summary>
		/// Passed to session creation as the cancel callback; it answers false on every call.
		/// </summary>
		private static bool AsyncWebRequestCancelCallback()
		{
			return false;
		}

		/// <summary>
		/// Keeps the drawer table at one row, creating it on first use and overwriting it
		/// afterwards; a null drawer leaves the table untouched.
		/// </summary>
		private static void SetDrawerInfo(DataTable drawerTable, Drawer drawer)
		{
			if (drawer == null)
			{
				return;
			}

			DataRow row;
			if (drawerTable.Rows.Count == 0)
			{
				row = drawerTable.NewRow();
				drawerTable.Rows.Add(row);
			}
			else
			{
				row = drawerTable.Rows[0];
			}

			row[Strings.DrawerTable.Description] = drawer.DisplayName;
			row[Strings.DrawerTable.Id] = drawer.Id;
		}

		/// <summary>
		/// Write-only. It must be set before the control loads, because OnLoad is the only place
		/// the delegate is called.
		/// </summary>
		public GetSerializedDataDelegate GetSerializedDataMethod
		{
			set { _getSerializedDataMethod = value; }
		}

		/// <summary>
		/// Restores a saved mapping. The XML is read into a separate DataSet, and the drawer whose
		/// Id and name both match case-insensitively is reselected, which rebuilds the Mapping
		/// rows. Saved ValueType, Value and ValueFormat are then laid onto each rebuilt row by
		/// IndexId; saved rows for indexes the drawer no longer has are ignored, and new indexes
		/// keep their defaults.
		/// </summary>
		private void FromXml(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				throw new ArgumentNullException(xml);
			}

			// Without a session no drawer can be reloaded, so the saved XML is not applied.
			if (_goFileRoom == null)
			{
				return;
			}			

			DataSet ds = new DataSet { Locale = CultureInfo.InvariantCulture };
			ds.ReadXml(new StringReader(xml));

			DataTable drawerTable = ds.Tables[Strings.DrawerTable._TableName];
			KeyValuePair<string, string> previousDrawerInfo = Utilities.GetDrawerInfo(drawerTable);
			string previousDrawerId = previousDrawerInfo.Key;
			string previousDrawerDesc = previousDrawerInfo.Value;

			Drawer previousDrawer =
				_drawers.Find(current => current.Id.Equals(previousDrawerId, StringComparison.OrdinalIgnoreCase)
										 && current.DisplayName.Equals(previousDrawerDesc,
																	   StringComparison.OrdinalIgnoreCase));
			// When no drawer matches, nothing is rebuilt; on the load path the Mapping table is
			// still empty at that point, so no saved values are applied.
			if (previousDrawer != null)
			{
				_drawerComboBox.SelectedItem = previousDrawer;
				LoadSelectedDrawer();
			}

			DataTable dt = _mappingSet.Tables["Mapping"];
			foreach (DataRow gfrMappingRow in dt.Rows)
			{
				string valueType;
				string value;
				string valueFormat;
				if (Utilities.TryGetIndexValue(ds.Tables["Mapping"], (string)gfrMappingRow["IndexId"],
					out valueType,
					out value,
					out valueFormat))
				{
					gfrMappingRow["ValueType"] = valueType;
					gfrMappingRow["Value"] = value;
					gfrMappingRow["ValueFormat"] = valueFormat;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Skipped in the designer so that design-time hosting never attempts a login.
			if (DesignMode)
			{
				return;
			}

			// A null session means login failed; the else branch then shows a message and disables
			// both the combo and the grid.
			_goFileRoom = Utilities.CreateAuthenticatedSession(this, null, AsyncWebRequestCancelCallback);

			if (_goFileRoom != null)
			{
				string drawerLst = null;

				// A failing drawer request is logged and treated like an empty list, which leaves
				// the combo unbound and the grid empty.
				try
				{
					drawerLst = _goFileRoom.GetDrawerList();
				}
				catch (Exception ex)
				{
					LoggerEx.Warning("Could not GetDrawerList.", ex);
				}

				if (!string.IsNullOrEmpty(drawerLst))
				{
					_drawers = new List<Drawer>(GoFileRoomXml.ParseGetDrawerList(drawerLst));
					CreateDrawerComboBox();

					if (_drawers.Count > 0)
					{
						// On the restore path the delegate is called twice, once to test for saved
						// data and once to read it.
						if (_getSerializedDataMethod == null ||
									string.IsNullOrEmpty(_getSerializedDataMethod(MappingContext)))
						{
							// Without saved data the first drawer is selected and loaded, so the
							// grid starts populated.
							_drawerComboBox.SelectedItem = _drawers[0];
							LoadSelectedDrawer();
						}
						else
						{
							FromXml(_getSerializedDataMethod(MappingContext));
						}

					}
				}
			}
			else
			{
				MessageBox.Show(
                    StringFormatter.Format(
                       ResourceStrings.GoFileRoomMapping_Login_Failed,
                        new[] { BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture) }),
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);

				_drawerComboBox.Enabled = false;
				_mappingGrid.Enabled = false;
			}
		}

		private static void _mappingGrid_AfterExitEditMode(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// SelectionChangeCommitted is raised only for user selections, so the SelectedItem
		/// assignments in OnLoad and FromXml call LoadSelectedDrawer themselves.
		/// </summary>
		private void CreateDrawerComboBox()
		{
			_drawerComboBox.DataSource = _drawers;
			_drawerComboBox.DisplayMember = "DisplayName";
			_drawerComboBox.ValueMember = "Id";
			_drawerComboBox.SelectionChangeCommitted += _drawerComboBox_SelectionChangeCommitted;
		}

		/// <summary>
		/// ValueMember and DisplayMember are both Description, so the cell stores the shown text,
		/// which SetCellDataSource later compares with the ValueTypeTable constants.
		/// </summary>
		private void SetupValueTypeComboBoxDataSource(CommonPreferenceCombo comboBox, bool isListTypeGfrIndex)
		{

			comboBox.DataSource = CreateValueTypesTable(isListTypeGfrIndex);
			comboBox.DisplayMember = Strings.ValueTypeTable.Description;
			comboBox.ValueMember = Strings.ValueTypeTable.Description;
		}

		/// <summary>
		/// The Example column formats today's date with each pattern in the invariant culture at
		/// first build and stays fixed after that. Value repeats the pattern, so the chosen cell
		/// stores the pattern itself.
		/// </summary>
		private DataTable GetDateFormatTable()
		{
			if (_dateFormatDataTable == null)
			{
				DataTable dateFormatTable = new DataTable(Strings.PracticeDateValueFormatTable._TableName) { Locale = CultureInfo.InvariantCulture };
				dateFormatTable.Columns.Add(Strings.PracticeDateValueFormatTable.Format);
				dateFormatTable.Columns.Add(Strings.PracticeDateValueFormatTable.Example);
				dateFormatTable.Columns.Add("Value");
				foreach (string format in Strings.PracticeDateValueFormatTable.Values.List)
				{
					dateFormatTable.Rows.Add(format, DateTime.Today.ToString(format, CultureInfo.InvariantCulture), format);
				}

				_dateFormatDataTable = dateFormatTable;
			}

			return _dateFormatDataTable; 
		}

		/// <summary>
		/// Same shape as the date table, but the examples use the current time at first build, so
		/// the shown times stay frozen afterwards.
		/// </summary>
		private DataTable GetDateTimeFormatTable()
		{
			if (_dateTimeFormatDataTable == null)
			{
				_dateTimeFormatDataTable = new DataTable(Strings.PracticeDateTimeValueFormatTable._TableName) { Locale = CultureInfo.InvariantCulture };
				_dateTimeFormatDataTable.Columns.Add(Strings.PracticeDateTimeValueFormatTable.Format);
				_dateTimeFormatDataTable.Columns.Add(Strings.PracticeDateTimeValueFormatTable.Example);
				_dateTimeFormatDataTable.Columns.Add("Value");
				DateTime now = DateTime.Now;
				foreach (string format in Strings.PracticeDateTimeValueFormatTable.Values.List)
				{
					_dateTimeFormatDataTable.Rows.Add(format, now.ToString(format, CultureInfo.InvariantCulture), format);
				}
			}

			return _dateTimeFormatDataTable;
		}

		private void SetupValueFormatComboBoxDataSource(CommonPreferenceCombo comboBox, bool isDateTimeTypeIndex)
		{
			// Both tables use the date table's Format key as DisplayMember.
			comboBox.DataSource = isDateTimeTypeIndex ? GetDateTimeFormatTable() : GetDateFormatTable();
			comboBox.ValueMember = "Value";
			comboBox.DisplayMember = Strings.PracticeDateValueFormatTable.Format;

		}

		/// <summary>
		/// Rebuilding the list just before a cell activates lets a child index's Value list follow
		/// the parent row's current choice, and lets ValueFormat switch between editable and
		/// read-only.
		/// </summary>
		private void _mappingGrid_BeforeCellActivate(object sender, CancelableCellEventArgs e)
		{
			UltraGridCell cell = e.Cell;
			if (cell == null)
			{
				return;
			}

			SetCellDataSource(cell);
		}

		/// <summary>
		/// Every cell, IndexId and ChildListId included, gets its own combo editor once; later
		/// InitializeRow calls for the same row reuse it. Each combo hooks
		/// CellComboBox_InitializeLayout so its dropdown shows only the chosen columns.
		/// </summary>
		private void _mappingGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			foreach (UltraGridCell cell in e.Row.Cells)
			{
				if (cell.EditorComponent == null)
				{
					var combo = new CommonPreferenceCombo { DropDownWidth = 200 };
					combo.InitializeLayout += CellComboBox_InitializeLayout;
					cell.EditorComponent = combo;
				}

				SetCellDataSource(cell);
			}

			HighlightRequiredIndexes(e);
		}

		/// <summary>
		/// Sets the disabled colours because the IndexId column is Disabled in the grid layout.
		/// Required indexes get a highlighted back colour and optional ones the plain control
		/// colours; rows whose index is not found, or all rows while _indexes is null, keep their
		/// appearance.
		/// </summary>
		private void HighlightRequiredIndexes(InitializeRowEventArgs e)
		{
			string indexId = e.Row.Cells["IndexId"].Text;

			if (_indexes != null)
			{
				foreach (Index index in _indexes)
				{
					if (indexId.Equals(index.Id, StringComparison.OrdinalIgnoreCase))
					{
						if (index.Required)
						{
							e.Row.Cells["IndexId"].Appearance.ForeColorDisabled = Color.Black;
							e.Row.Cells["IndexId"].Appearance.BackColorDisabled = Color.FromArgb(198, 220, 253);
						}
						else
						{
							e.Row.Cells["IndexId"].Appearance.ForeColorDisabled = SystemColors.ControlText;
							e.Row.Cells["IndexId"].Appearance.BackColorDisabled = SystemColors.Control;
							e.Row.Cells["IndexId"].Appearance.BorderColor = SystemColors.Control;
						}
					}
				}
			}
		}

		private void SetupDynamicValueComboBoxDataSource(CommonPreferenceCombo comboBox)
		{
			// Taken from the static cache, so every instance with the same context binds the same
			// DataSet object.
			comboBox.DataSource = GetDynamicValueDataSet(MappingContext);
			comboBox.DisplayMember = Strings.DynamicValueTable.Description;
			comboBox.ValueMember = Strings.DynamicValueTable.Value;
		}

		private void SetupCustomFieldComboBoxDataSource(CommonPreferenceCombo comboBox)
		{
			// The string copy of the key is the ValueMember because the Mapping table's Value
			// column holds text.
			comboBox.DataSource = GetClientCustomFieldDataTable();
			comboBox.ValueMember = Strings.CustomFieldTable.CustomFieldKeyString;
			comboBox.DisplayMember = Strings.CustomFieldTable.Description;
		}

		/// <summary>
		/// Fails when any row lacks an IndexId, or when a required index's row has a null or empty
		/// Value; an empty Mapping table passes. Example: two rows, one for a required index with
		/// Value "" gives false.
		/// </summary>
		public bool MappingsValid()
		{
			foreach (DataRow mappingRow in _mappingSet.Tables["Mapping"].Rows)
			{
				string indexId = mappingRow["IndexId"] as string;
				if (string.IsNullOrEmpty(indexId))
				{
					return false;
				}

				foreach (Index index in _indexes)
				{
					if (indexId.Equals(index.Id, StringComparison.OrdinalIgnoreCase) &&
						index.Required &&
						string.IsNullOrEmpty(mappingRow["Value"] as string))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Finds the index whose ChildElementsId names the given index and returns its Id. The
		/// empty string means no index lists this one, and the caller then fetches the index's own
		/// items.
		/// </summary>
		private string GetParentIndexId(string childIndexId)
		{
			Index childIndex =
				_indexes.Find(
					currentIndex =>
					!string.IsNullOrEmpty(currentIndex.ChildElementsId) &&
					currentIndex.ChildElementsId.Equals(childIndexId, StringComparison.OrdinalIgnoreCase));
			if (childIndex == null)
			{
				return string.Empty;
			}

			return childIndex.Id;
		}

		/// <summary>
		/// The expression formatter builds the IndexId filter, and only the first match counts.
		/// Field&lt;string&gt; yields null for DBNull cells, so callers treat null like empty.
		/// </summary>
		private void GetIndexValue(string indexId, out string indexValue, out string indexChildListId)
		{
			DataRow[] indexMappingRows = _mappingSet.Tables["Mapping"].Select(
				string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
					"IndexId",
					indexId));

			if (indexMappingRows.Length > 0)
			{
				indexValue = indexMappingRows[0].Field<string>("Value");
				indexChildListId = indexMappingRows[0].Field<string>("ChildListId");
			}
			else
			{
				indexValue = string.Empty;
				indexChildListId = string.Empty;
			}
		}

		/// <summary>
		/// Returns null when the editor is not a CommonPreferenceCombo.
		/// </summary>
		private static CommonPreferenceCombo GetComboBox(object cellEditorControl)
		{
			var combo = cellEditorControl as CommonPreferenceCombo;
			return combo;
		}

		/// <summary>
		/// Matches Id case-insensitively; returns null when _indexes is not loaded or no index
		/// matches.
		/// </summary>
		private Index GetIndex(string indexId)
		{
			Index index = null;

			if (_indexes != null)
			{
				index = _indexes.Find(currentIndex => currentIndex.Id.Equals(indexId, StringComparison.OrdinalIgnoreCase));
			}

			return index;
		}

		/// <summary>
		/// Rebuilds one cell's dropdown from the row's current state, chosen by column key. Rows
		/// not backed by a DataRowView and cells without a combo editor are skipped.
		/// </summary>
		private void SetCellDataSource(UltraGridCell cell)
		{
			if (!(cell.Row.ListObject is DataRowView rowView))
				return;

			var valueType = rowView.Row.Field<string>("ValueType");

			string key = cell.Column.Key;
			var comboBox = cell.EditorComponent as CommonPreferenceCombo;
			if (comboBox == null)
				return;

			if (key == "IndexId")
			{
				comboBox.DataSource = _indexes;
				comboBox.DisplayMember = "DisplayName";
				comboBox.ValueMember = "Id";
				// ActivateOnly lets the index cell be focused but not edited.
				cell.Activation = Activation.ActivateOnly;
			}
			else if (key == "ValueType")
			{
				var index = GetIndex(rowView.Row.Field<string>("IndexId"));

				if (index != null)
				{
					// A "list" index is offered GfrList but not StaticText, as
					// CreateValueTypesTable decides.
					SetupValueTypeComboBoxDataSource(GetComboBox(cell.EditorComponent), (index.Type.Equals("list", StringComparison.OrdinalIgnoreCase)));
				}
				else
				{
					Logger.Info(":Could not find expected GFR index.");
				}
			}
			else if (key == "Value")
			{
				// Cleared first so that StaticText, an unknown type or a list request that yields
				// nothing leaves the combo with no list.
				comboBox.DataSource = null;
				comboBox.ValueMember = null;
				comboBox.DisplayMember = null;

				if (valueType == Strings.ValueTypeTable.GfrList)
				{
					string indexId = rowView.Row.Field<string>("IndexId");
					SetupGfrItemListDataSource(comboBox, indexId);
				}
				else if (valueType == Strings.ValueTypeTable.CustomField)
				{
					SetupCustomFieldComboBoxDataSource(comboBox);
				}
				else if (valueType == Strings.ValueTypeTable.DynamicValue)
				{
					SetupDynamicValueComboBoxDataSource(comboBox);
				}
			}
			else if (key == "ValueFormat")
			{
				var value = rowView.Row.Field<string>("Value");
				// Example: ValueType DynamicValue with a value from the date list makes the cell
				// editable; StaticText always gives false and a grey, read-only cell.
				if (EnableDateFormatColumn(valueType, value))
				{
					bool isDateTimeTypeIndex = false;
					var index = GetIndex(rowView.Row.Field<string>("IndexId"));

					if (index != null)
					{
						// Only an index typed "datetime" gets the date-time patterns; every other
						// index, and a row whose index is not found, gets the date patterns.
						isDateTimeTypeIndex = (index.Type.Equals("datetime", StringComparison.OrdinalIgnoreCase));
					}

					SetupValueFormatComboBoxDataSource(comboBox, isDateTimeTypeIndex);
					cell.Appearance.BackColor = Color.White;
					cell.Activation = Activation.AllowEdit;

					// An empty format defaults to M/d/yyyy, which also writes that pattern into
					// the row.
					if (string.IsNullOrEmpty(cell.Text))
						cell.Value = "M/d/yyyy";
				}
				else
				{
					cell.Appearance.BackColor = SystemColors.Control;
					cell.Activation = Activation.NoEdit;
				}
			}
		}

		/// <summary>
		/// True only for a dynamic value found case-insensitively in the date list, or for a custom
		/// field whose numeric key resolves to a field of type Date. A non-numeric key or a field
		/// that is not found gives false, and the custom-field branch runs a database query on each
		/// call.
		/// </summary>
		private static bool EnableDateFormatColumn(string valueType, string value)
		{
			if (!string.IsNullOrEmpty(valueType) && !string.IsNullOrEmpty(value))
			{
				if (valueType == Strings.ValueTypeTable.DynamicValue)
				{
					return
						Array.Exists(Strings.DynamicValueTable.Values.DateValues,
									 s => s.Equals(value, StringComparison.OrdinalIgnoreCase));
				}

				if (valueType == Strings.ValueTypeTable.CustomField)
				{
					int customFieldKey;
					if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out customFieldKey))
					{
						object customFieldType =
								ServiceManager.CurrentDataService.QueryScalar(
									Entities.CustomField.Restrict(
											Fields.CustomFieldKey == (Expression)customFieldKey).DropAllBut(
													Fields.CustomFieldTypeKey));

						if (customFieldType is int)
						{
							return ((int) customFieldType) == (int) CustomFieldType.Date;
                        }
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A top-level index asks for its own items. A child index asks only when the parent row
		/// has both a Value and a ChildListId, using the parent's id and that child list id;
		/// otherwise no request is made. Failures are logged, and with no list the combo stays
		/// empty, as SetCellDataSource left it.
		/// </summary>
		private void SetupGfrItemListDataSource(CommonPreferenceCombo comboBox, string indexId)
		{
			string gfrItemList = null;
			string parentIndexId = GetParentIndexId(indexId);
			try
			{
				if (string.IsNullOrEmpty(parentIndexId))
				{
					gfrItemList = _goFileRoom.GetIndexItemList(SelectedDrawerId, indexId);
				}
				else
				{
					string parentIndexValue;
					string parentChildListId;
					GetIndexValue(parentIndexId, out parentIndexValue, out parentChildListId);

					if (!string.IsNullOrEmpty(parentIndexValue) && !string.IsNullOrEmpty(parentChildListId))
					{
						gfrItemList = _goFileRoom.GetIndexItemList(SelectedDrawerId, parentIndexId, parentChildListId);
					}
				}
			}
			catch (Exception ex)
			{
				LoggerEx.Warning("Could not GetIndexItemList.", ex);
			}

			if (!string.IsNullOrEmpty(gfrItemList))
			{
				DataTable listItemTable = new DataTable("GfrList") { Locale = CultureInfo.InvariantCulture };
				listItemTable.Columns.Add("Description");
				listItemTable.Columns.Add("Value");
				listItemTable.Columns.Add("ChildListId");
				foreach (ListItem item in GoFileRoomXml.ParseGetIndexItemList(gfrItemList))
				{
					// DisplayName fills both Description and Value, so the stored value is the
					// item's name; ChildListId is carried along for AfterCellUpdate to copy.
					listItemTable.Rows.Add(item.DisplayName, item.DisplayName, item.ChildListId);
				}

				comboBox.DataSource = listItemTable;
				comboBox.DisplayMember = "Description";
				comboBox.ValueMember = "Value";
			}
		}

		/// <summary>
		/// Chooses the dynamic placeholders and whether CustomField is offered as a value type;
		/// read whenever those lists are built.
		/// </summary>
		[DefaultValue(MappingContext.ClientDashboard)]
		public MappingContext MappingContext { get; set; }

		/// <summary>
		/// Applies the display of selections.
		/// </summary>
		public DataSet PriorMapping
		{
			// Copies only ValueType and Value from the given set's Mapping table into rows with
			// the same IndexId. ValueFormat and ChildListId keep their current values, and rows
			// without a match are untouched; the given set must contain a Mapping table.
			set
			{
				DataTable priorMappingTable = value.Tables["Mapping"];
				DataRowCollection currentMappingRows = _mappingSet.Tables["Mapping"].Rows;

				foreach (DataRow row in currentMappingRows)
				{
					DataRow[] priorValue = priorMappingTable.Select(
									string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "IndexId",
										row["IndexId"]));

					if (priorValue.Length > 0)
					{
						row["ValueType"] = priorValue[0]["ValueType"];
						row["Value"] = priorValue[0]["Value"];
					}
				}
			}
		}

		public string ToXml()
		{
			if (_mappingSet == null)
				return string.Empty;

			MemoryStream stream = new MemoryStream();
			// Writes both the Mapping and drawer tables with their schema, so FromXml can read
			// them back, including the drawer table that Utilities.GetDrawerInfo inspects.
			_mappingSet.WriteXml(stream, XmlWriteMode.WriteSchema);
			byte[] buffer = stream.ToArray();
			// WriteXml to a stream writes UTF-8 by default, which is why the bytes are decoded as
			// UTF-8.
			return Encoding.UTF8.GetString(buffer);
		}

		[NotNull]
		public DataTable ToDataTable()
		{
			// Returns a copy, so caller changes never reach the grid-bound table.
			return _mappingSet.Tables["Mapping"].Copy(); 
		}

		/// <summary>
		/// The band key is the bound table's name, so each kind of list gets its own column setup;
		/// unknown names keep the grid defaults.
		/// </summary>
		private static void CellComboBox_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;

			// Hide all columns and only show the ones we want.
			string tableName = e.Layout.Bands[0].Key;

			if (string.IsNullOrEmpty(tableName))
			{
				return;
			}

			ColumnsCollection columns = e.Layout.Bands[0].Columns;
			if (tableName == "ValueType")
			{
				foreach (UltraGridColumn column in columns)
				{
					// The caption is set on every column, but only the Description column is left
					// visible.
					column.Header.Caption = SetupStrings.GoFileRoomMappingUserControl_Description;
					column.SetTranslationDataFilter<string>(Strings.ValueTypeTable.Translate);
					column.Hidden = true;

					if (column.Key == Strings.ValueTypeTable.Description)
					{
						column.Hidden = false;
					}
				}
			}
			else if (tableName == "DynamicValue")
			{
				foreach (UltraGridColumn column in columns)
				{
					if (column.Key == Strings.DynamicValueTable.Description)
					{
						column.Header.Caption = SetupStrings.GoFileRoomMappingUserControl_DynamicValue_Description;
						column.SetTranslationDataFilter<string>(Strings.DynamicValueTable.Translate);
						column.Hidden = false;
					}
					else
					{
						column.Hidden = true;
					}
				}
			}
			else if (tableName == "GfrList")
			{
				foreach (UltraGridColumn column in columns)
				{
					if (column.Key == Strings.DynamicValueTable.Description)
					{
						column.Header.Caption = SetupStrings.GoFileRoomMappingUserControl_GoFileRoomList_Description;
						column.Hidden = false;
					}
					else
					{
						column.Hidden = true;
					}
				}
			}
			else if (tableName == "StaticText")
			{
				foreach (UltraGridColumn column in columns)
				{
					column.Hidden = true;
				}
			}
			else if (tableName == "CustomField")
			{
				foreach (UltraGridColumn column in columns)
				{
					if (column.Key == Strings.CustomFieldTable.Description)
					{
						column.Header.Caption = SetupStrings.GoFileRoomMappingUserControl_CustomField_Description;
						column.Hidden = false;
					}
					else
					{
						column.Hidden = true;
					}
				}
			}
			else if (tableName == Strings.PracticeDateTimeValueFormatTable._TableName)
			{	
				columns[Strings.PracticeDateTimeValueFormatTable.Format].Header.Caption = SetupStrings.GoFileRoomMappingUserControl_DateTimeValue_Format;
				columns[Strings.PracticeDateTimeValueFormatTable.Example].Header.Caption = SetupStrings.GoFileRoomMappingUserControl_DateTimeValue_Example;
				// Value only repeats Format, so it is hidden.
				columns["Value"].Hidden = true;
			}
			else if (tableName == Strings.PracticeDateValueFormatTable._TableName)
			{	
				columns[Strings.PracticeDateValueFormatTable.Format].Header.Caption = SetupStrings.GoFileRoomMappingUserControl_DateValue_Format;
				columns[Strings.PracticeDateValueFormatTable.Example].Header.Caption = SetupStrings.GoFileRoomMappingUserControl_DateValue_Example;
				columns["Value"].Hidden = true;

			}
		}

		private void _drawerComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			LoadSelectedDrawer();
		}

		[CanBeNull]
		public string SelectedDrawerId
		{
			get
			{
				Drawer drawer = _drawerComboBox.SelectedItem as Drawer;
				if (drawer == null)
				{
					return string.Empty;
				}

				return drawer.Id;
			}
		}

		/// <summary>
		/// The grid is unbound first, and rows are rebuilt only when the index list arrives. On
		/// failure the grid stays unbound, _indexes stays null and the Mapping table keeps the
		/// previous drawer's rows.
		/// </summary>
		private void LoadSelectedDrawer()
		{
			_mappingGrid.DataSource = null;
			_indexes = null;

			if (_goFileRoom != null)
			{
				string indexList = null;

				try
				{
					indexList = _goFileRoom.GetIndexList(SelectedDrawerId);
				}
				catch (Exception ex)
				{
					LoggerEx.Warning("Could not GetIndexList.", ex);
				}

				if (!string.IsNullOrEmpty(indexList))
				{
					_indexes = new List<Index>(GoFileRoomXml.ParseGetIndexList(indexList));
					_mappingSet.Tables["Mapping"].Rows.Clear();
					foreach (Index index in _indexes)
					{
						DataRow row = _mappingSet.Tables["Mapping"].NewRow();
						row["IndexId"] = index.Id;
						// Default value type: list indexes start as GfrList and all others as
						// StaticText, with an empty Value; ValueFormat and ChildListId stay
						// DBNull.
						row["ValueType"] = index.Type.Equals(Integration.GoFileRoom.Strings.GfrStrings.IndexTypes.List, StringComparison.OrdinalIgnoreCase) ?
									Strings.ValueTypeTable.GfrList : Strings.ValueTypeTable.StaticText;
						row["Value"] = string.Empty;
						_mappingSet.Tables["Mapping"].Rows.Add(row);
					}

					SetDrawerInfo(_mappingSet.Tables[Strings.DrawerTable._TableName],
								  _drawerComboBox.SelectedItem as Drawer);
					_mappingGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
					// Rebinding raises InitializeRow for each new row, which attaches the editors
					// and lists.
					_mappingGrid.SetDataBinding(_mappingSet, "Mapping");
				}
			}
		}

		/// <summary>
		/// Only four columns are shown, so ChildListId stays hidden; IndexId is Disabled and Value
		/// is limited to 50 characters.
		/// </summary>
		private static void _mappingGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			e.Layout.MaxRowScrollRegions = 1;
			foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
			{
				column.Hidden = true;

				if (column.Key == "IndexId")
				{
					column.Hidden = false;
					column.Header.Caption = StringFormatter.Format(ResourceStrings.GoFileRoomMapping_GoFileRoom_Index_Column,
                        new[] { BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture) }
                        );
					column.CellActivation = Activation.Disabled;
				}
				else if (column.Key == "ValueType")
				{
					column.Hidden = false;
					column.Header.Caption = ResourceStrings.GoFileRoomMapping_Index_Value_Type_Column;
				}
				else if (column.Key == "Value")
				{
					column.Hidden = false;
					column.Header.Caption = ResourceStrings.GoFileRoomMapping_Value;

					column.MaxLength = 50;
				}
				else if (column.Key == "ValueFormat")
				{
					column.Hidden = false;
					column.Header.Caption = ResourceStrings.GoFileRoomMapping_Date_Format_Column;
				}
			}

			e.Layout.Bands[0].Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
		}

		/// <summary>
		/// Description and Value are identical, so the stored value is the placeholder text itself,
		/// which EnableDateFormatColumn compares with the date list. A context with no case here
		/// gets an empty table.
		/// </summary>
		private static DataSet CreateDynamicValueDataSet(MappingContext context)
		{
			DataSet ds = new DataSet { Locale = CultureInfo.InvariantCulture };
			DataTable dt = ds.Tables.Add(Strings.DynamicValueTable._TableName);
			dt.Columns.Add(Strings.DynamicValueTable.Description);
			dt.Columns.Add(Strings.DynamicValueTable.Value);

			switch (context)
			{
				case MappingContext.PrintReports:
					dt.Rows.Add("[Report Date]", "[Report Date]");
					dt.Rows.Add("[Report Name]", "[Report Name]");
					dt.Rows.Add("[Firm Current Period End Date]", "[Firm Current Period End Date]");
					dt.Rows.Add("[Firm Current Year End Date]", "[Firm Current Year End Date]");
					dt.Rows.Add("[Firm Name]", "[Firm Name]");
					dt.Rows.Add("[Firm Name 2]", "[Firm Name 2]");
					dt.Rows.Add("[Current Login Staff ID]", "[Current Login Staff ID]");
					break;
				case MappingContext.PrintInvoices:
					dt.Rows.Add("[Report Date]", "[Report Date]");
					dt.Rows.Add("[Report Name]", "[Report Name]");
					dt.Rows.Add("[Firm Current Period End Date]", "[Firm Current Period End Date]");
					dt.Rows.Add("[Firm Current Year End Date]", "[Firm Current Year End Date]");
					dt.Rows.Add("[Firm Name]", "[Firm Name]");
					dt.Rows.Add("[Firm Name 2]", "[Firm Name 2]");
					dt.Rows.Add("[Current Login Staff ID]", "[Current Login Staff ID]");
					dt.Rows.Add("[Client Associate]", "[Client Associate]");
					dt.Rows.Add("[Client Sort]", "[Client Sort]");
					dt.Rows.Add("[Client Entity]", "[Client Entity]");
					dt.Rows.Add("[Client ID]", "[Client ID]");
					dt.Rows.Add("[Client Manager]", "[Client Manager]");
					dt.Rows.Add("[Client Name 1]", "[Client Name 1]");
					dt.Rows.Add("[Client Name 2]", "[Client Name 2]");
					dt.Rows.Add("[Client Office]", "[Client Office]");
					dt.Rows.Add("[Client Partner]", "[Client Partner]");
					dt.Rows.Add("[Client Fiscal Year End Month]", "[Client Fiscal Year End Month]");
					dt.Rows.Add("[Client Individual First Name]", "[Client Individual First Name]");
					dt.Rows.Add("[Client Individual Last Name]", "[Client Individual Last Name]");
					dt.Rows.Add("[Client Industry Code]", "[Client Industry Code]");
					dt.Rows.Add("[Client Spouse First Name]", "[Client Spouse First Name]");
					dt.Rows.Add("[Client Spouse Last Name]", "[Client Spouse Last Name]");
					break;
				case MappingContext.ClientDashboard:
					dt.Rows.Add("[Client Associate]", "[Client Associate]");
					dt.Rows.Add("[Client Sort]", "[Client Sort]");
					dt.Rows.Add("[Client Entity]", "[Client Entity]");
					dt.Rows.Add("[Client ID]", "[Client ID]");
					dt.Rows.Add("[Client Manager]", "[Client Manager]");
					dt.Rows.Add("[Client Name 1]", "[Client Name 1]");
					dt.Rows.Add("[Client Name 2]", "[Client Name 2]");
					dt.Rows.Add("[Client Office]", "[Client Office]");
					dt.Rows.Add("[Client Partner]", "[Client Partner]");
					dt.Rows.Add("[Client Fiscal Year End Month]", "[Client Fiscal Year End Month]");
					dt.Rows.Add("[Firm Current Period End Date]", "[Firm Current Period End Date]");
					dt.Rows.Add("[Firm Current Year End Date]", "[Firm Current Year End Date]");
					dt.Rows.Add("[Firm Name]", "[Firm Name]");
					dt.Rows.Add("[Firm Name 2]", "[Firm Name 2]");
					dt.Rows.Add("[Current Login Staff ID]", "[Current Login Staff ID]");
					dt.Rows.Add("[Client Individual First Name]", "[Client Individual First Name]");
					dt.Rows.Add("[Client Individual Last Name]", "[Client Individual Last Name]");
					dt.Rows.Add("[Client Industry Code]", "[Client Industry Code]");
					dt.Rows.Add("[Client Spouse First Name]", "[Client Spouse First Name]");
					dt.Rows.Add("[Client Spouse Last Name]", "[Client Spouse Last Name]");
					break;
				case MappingContext.NoClientFields:
					dt.Rows.Add("[Firm Current Period End Date]", "[Firm Current Period End Date]");
					dt.Rows.Add("[Firm Current Year End Date]", "[Firm Current Year End Date]");
					dt.Rows.Add("[Firm Name]", "[Firm Name]");
					dt.Rows.Add("[Firm Name 2]", "[Firm Name 2]");
					dt.Rows.Add("[Current Login Staff ID]", "[Current Login Staff ID]");
					break;
			}

			return ds;
		}

		private DataTable GetClientCustomFieldDataTable()
		{
			if (_clientCustomFieldTable == null)
			{
				// Limited to custom fields of the client table; only the key and description are
				// fetched.
				_clientCustomFieldTable =
					ServiceManager.CurrentDataService.QueryTable(
						Strings.CustomFieldTable._TableName,
                            Entities.CustomField.Restrict(
                                Fields.TableInformationKey == (Expression) TableInfo.Client.TableInformationKey).DropAllBut(
						            Fields.CustomFieldKey, Fields.Description));
				// A string copy of the key is added for matching against the text Value column:
				// key 12 becomes "12".
				_clientCustomFieldTable.Columns.Add(Strings.CustomFieldTable.CustomFieldKeyString);
				foreach (DataRow row in _clientCustomFieldTable.Rows) {
                    row[Strings.CustomFieldTable.CustomFieldKeyString] = row[Strings.CustomFieldTable.CustomFieldKey].ToString();
				}
			}

			return _clientCustomFieldTable;
		}

		private static DataSet GetDynamicValueDataSet(MappingContext context)
		{
			DataSet ds;
			// Looks up the context first and builds a set only on a miss, so each context is built
			// once.
			if (!_dynamicValueCache.TryGetValue(context, out ds))
			{
				ds = CreateDynamicValueDataSet(context);
				_dynamicValueCache.Add(context, ds);
			}

			return ds;
		}

		private static DataSet CreateMappingDataSet()
		{
			// Columns added by name only are string-typed, so every mapping value is stored as
			// text.
			DataSet ds = new DataSet("GoFileRoomIndexMappingData") { Locale = CultureInfo.InvariantCulture };
			DataTable index = ds.Tables.Add("Mapping");
			index.Columns.Add("IndexId");
			index.Columns.Add("ValueType");
			index.Columns.Add("Value");
			index.Columns.Add("ChildListId");
			index.Columns.Add("ValueFormat");
			ds.Tables.Add(CreateDrawerTable());

			return ds;
		}

		/// <summary>
		/// Examples: a list index in PrintReports gets DynamicValue and GfrList; a non-list index
		/// in ClientDashboard gets StaticText, DynamicValue and CustomField.
		/// </summary>
		private DataTable CreateValueTypesTable(bool isListTypeGfrIndex)
		{
			DataTable valueTypes = new DataTable(Strings.ValueTypeTable._TableName) { Locale = CultureInfo.InvariantCulture };
			valueTypes.Columns.Add(Strings.ValueTypeTable.Description);
			if (!isListTypeGfrIndex)
			{
				valueTypes.Rows.Add(Strings.ValueTypeTable.StaticText);
			}
			valueTypes.Rows.Add(Strings.ValueTypeTable.DynamicValue);

			if (MappingContext == MappingContext.PrintInvoices ||
				MappingContext == MappingContext.ClientDashboard)
			{
				valueTypes.Rows.Add(Strings.ValueTypeTable.CustomField);
			}

			if (isListTypeGfrIndex)
			{
				valueTypes.Rows.Add(Strings.ValueTypeTable.GfrList);
			}

			return valueTypes;
		}

		private static DataTable CreateDrawerTable()
		{
			DataTable drawer = new DataTable(Strings.DrawerTable._TableName) { Locale = CultureInfo.InvariantCulture };
			drawer.Columns.Add(Strings.DrawerTable.Description);
			drawer.Columns.Add(Strings.DrawerTable.Id);
			return drawer;
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container when disposing from code; the base class then
			// disposes the child controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: a one-column table whose first row, 28 pixels high, holds the drawer
		/// caption and combo, and whose second row, filling the rest, holds the mapping grid with
		/// cell, column and row selection turned off.
		/// </summary>
		private void InitializeComponent()
		{
			this._mappingGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._drawerComboBox = new System.Windows.Forms.ComboBox();
			this._drawerLabel = new TelveTro.Common.Controls.CaptionLabel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._goFileRoomMappingControltablelayout = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this._mappingGrid)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this._goFileRoomMappingControltablelayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// _mappingGrid
			// 
			this._mappingGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._mappingGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._mappingGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._mappingGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._mappingGrid.Location = new System.Drawing.Point(3, 31);
			this._mappingGrid.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
			this._mappingGrid.Name = "_mappingGrid";
			this._mappingGrid.Size = new System.Drawing.Size(613, 480);
			this._mappingGrid.TabIndex = 1;
			// 
			// _drawerComboBox
			// 
			this._drawerComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._drawerComboBox.FormattingEnabled = true;
			this._drawerComboBox.Location = new System.Drawing.Point(80, 3);
			this._drawerComboBox.Name = "_drawerComboBox";
			this._drawerComboBox.Size = new System.Drawing.Size(121, 21);
			this._drawerComboBox.TabIndex = 1;
			// 
			// _drawerLabel
			// 
			this._drawerLabel.AutoSize = true;
			this._drawerLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this._drawerLabel.Location = new System.Drawing.Point(3, 0);
			this._drawerLabel.MinimumSize = new System.Drawing.Size(0, 28);
			this._drawerLabel.Name = "_drawerLabel";
			this._drawerLabel.Size = new System.Drawing.Size(71, 28);
			this._drawerLabel.TabIndex = 0;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this._drawerLabel);
			this.flowLayoutPanel1.Controls.Add(this._drawerComboBox);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(619, 28);
			this.flowLayoutPanel1.TabIndex = 0;
			this.flowLayoutPanel1.WrapContents = false;
			// 
			// _goFileRoomMappingControltablelayout
			// 
			this._goFileRoomMappingControltablelayout.ColumnCount = 1;
			this._goFileRoomMappingControltablelayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._goFileRoomMappingControltablelayout.Controls.Add(this.flowLayoutPanel1, 0, 0);
			this._goFileRoomMappingControltablelayout.Controls.Add(this._mappingGrid, 0, 1);
			this._goFileRoomMappingControltablelayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this._goFileRoomMappingControltablelayout.Location = new System.Drawing.Point(0, 0);
			this._goFileRoomMappingControltablelayout.Margin = new System.Windows.Forms.Padding(0);
			this._goFileRoomMappingControltablelayout.Name = "_goFileRoomMappingControltablelayout";
			this._goFileRoomMappingControltablelayout.RowCount = 2;
			this._goFileRoomMappingControltablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._goFileRoomMappingControltablelayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._goFileRoomMappingControltablelayout.Size = new System.Drawing.Size(619, 517);
			this._goFileRoomMappingControltablelayout.TabIndex = 4;
			// 
			// GoFileRoomMappingUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._goFileRoomMappingControltablelayout);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "GoFileRoomMappingUserControl";
			this.Size = new System.Drawing.Size(619, 517);
			((System.ComponentModel.ISupportInitialize)(this._mappingGrid)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this._goFileRoomMappingControltablelayout.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
