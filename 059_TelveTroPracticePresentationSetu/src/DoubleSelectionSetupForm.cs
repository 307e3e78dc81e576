/*
 * Lets the user pick which source records are linked to one parent record, and writes that choice
 * back as rows of a link table in a DataSet passed in by the caller. A constructor stores the link
 * table name, parent key and column names, reads the link rows already stored for that parent
 * through GetSavedSelected, and passes them with the data service to the paged double-selection
 * control. Any change to the selection marks the form dirty. Closing through OK or the window runs
 * Save, which may prompt, raises Saving, reloads the chosen records from the data service and
 * merges them into the link table with UpdateSelected. Cancel clears the dirty flag first, so the
 * close that follows discards the selection.
 */
#region Using Directives

using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.Setup {
	// ReSharper disable once PartialTypeWithSinglePart
	[ZenlelixHelp("Setup"), RememberSizeAndLocation]
	public partial class DoubleSelectionSetupForm : JalsaLiaForm {
		/// <summary>
		/// GetSavedSelected and Save touch the link table only when _dataSource, _dataMember and
		/// both destination column names are set. The parameterless constructor leaves them null,
		/// so both methods then do nothing to it.
		/// </summary>
		private readonly DataSet _dataSource;
		private readonly string _dataMember;
		private readonly int _parentPrimaryKey;

		/// <summary>
		/// Stays null when there is no current data service. In that case
		/// _doubleSelection.Initialize is never called.
		/// </summary>
		private readonly IDataService _dataService;

		private readonly EntityBase _sourceEntity;
		private readonly DataColumnDescriptor _sourcePrimaryKeyColumnDescriptor;
		private readonly DataColumnDescriptor _sourceIdColumnDescriptor;
		private readonly DataColumnDescriptor _sourceDescriptionColumnDescriptor;
		private readonly string _destinationParentPrimaryKeyColumnName;
		private readonly string _destinationChildPrimaryKeyColumnName;

		/// <summary>
		/// Raised by Save before the link table is changed. A handler that sets Cancel stops the
		/// save, and the form stays open.
		/// </summary>
		[Category("Action")]
		public event CancelEventHandler Saving;

		public DoubleSelectionSetupForm() {
			InitializeComponent();
		}

		public DoubleSelectionSetupForm(DataSet dataSource, string dataMember, int parentPrimaryKey, EntityBase sourceEntity, Expression systemFilter, DataColumnDescriptor sourcePrimaryKeyColumnDescriptor, DataColumnDescriptor sourceIdColumnDescriptor, DataColumnDescriptor sourceDescriptionColumnDescriptor, string destinationParentPrimaryKeyColumnName, string destinationChildPrimaryKeyColumnName, OnTheFlyContextMenuStrip contextMenuStrip, bool readOnly)
			: this() {
			_dataSource = dataSource;
			_dataMember = dataMember;
			_parentPrimaryKey = parentPrimaryKey;

			_sourceEntity = sourceEntity;
			_sourcePrimaryKeyColumnDescriptor = sourcePrimaryKeyColumnDescriptor;
			_sourceIdColumnDescriptor = sourceIdColumnDescriptor;
			_sourceDescriptionColumnDescriptor = sourceDescriptionColumnDescriptor;
			_destinationParentPrimaryKeyColumnName = destinationParentPrimaryKeyColumnName;
			_destinationChildPrimaryKeyColumnName = destinationChildPrimaryKeyColumnName;

			// The primary key column is marked as the grid's key value. The ID and description
			// captions come from lambdas, so the caption for the current UI culture is looked up
			// each time the grid asks for it.
			GridColumnDescriptor[] gridColumnDescriptors = new[] {
				new GridColumnDescriptor(_sourcePrimaryKeyColumnDescriptor) {
					IsKeyValue = true
				},
				new GridColumnDescriptor(_sourceIdColumnDescriptor) {
					LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, sourceEntity.TableName, sourceIdColumnDescriptor.ColumnName),
					SortOption = GridColumnSortOption.Normal
				},
				new GridColumnDescriptor(_sourceDescriptionColumnDescriptor) {
					LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, sourceEntity.TableName, sourceDescriptionColumnDescriptor.ColumnName),
					Width = 2
				}
			};

			// The saved child keys from GetSavedSelected become the control's initial selection.
			// Each grid gets its own name: the data member with .Left or .Right appended.
			if (!ServiceManager.IsCurrentDataServiceNull()) {
				_dataService = ServiceManager.CurrentDataService;
				string dataMemberShort = dataMember;
				_doubleSelection.Initialize(_dataService, _sourceEntity, _sourceEntity.TableName, systemFilter, null, GetSavedSelected(), gridColumnDescriptors, dataMemberShort + ".Left", dataMemberShort + ".Right");
			}

			// ReadOnly is applied after the data-service check, so it takes effect even when
			// Initialize was skipped.
			this._doubleSelection.ReadOnly = readOnly;

			// The left grid gets Clone() of the strip and the right grid gets the strip itself, so
			// the two grids are not handed the same instance.
			if (contextMenuStrip != null) {
                this._doubleSelection.LeftContextMenu = contextMenuStrip.Clone();
				this._doubleSelection.RightContextMenu = contextMenuStrip;
			}
		}

		/// <summary>
		/// Variant for callers that supply their own grid columns, an extra filter expression for
		/// Initialize, and optional layout and paged-row hooks. The ID and description descriptors
		/// stay null here.
		/// </summary>
		public DoubleSelectionSetupForm(DataSet dataSource, string dataMember, int parentPrimaryKey, EntityBase sourceEntity, Expression systemFilter, DataColumnDescriptor sourcePrimaryKeyColumnDescriptor, string destinationParentPrimaryKeyColumnName, string destinationChildPrimaryKeyColumnName, Expression customExpression, GridColumnDescriptor[] columnDescriptors, Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler leftInitializeLayoutEventHandler, Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler rightInitializeLayoutEventHandler, SearchResultsControl.InitializeRowPagedEventHandler initializeRowPagedEventHandler)
			: this() {
			_dataSource = dataSource;
			_dataMember = dataMember;
			_parentPrimaryKey = parentPrimaryKey;

			_sourceEntity = sourceEntity;
			_sourcePrimaryKeyColumnDescriptor = sourcePrimaryKeyColumnDescriptor;
			_destinationParentPrimaryKeyColumnName = destinationParentPrimaryKeyColumnName;
			_destinationChildPrimaryKeyColumnName = destinationChildPrimaryKeyColumnName;

			if (!ServiceManager.IsCurrentDataServiceNull()) {
				_dataService = ServiceManager.CurrentDataService;
				string dataMemberShort = dataMember;
				_doubleSelection.Initialize(_dataService, _sourceEntity, _sourceEntity.TableName, systemFilter, null, GetSavedSelected(), columnDescriptors, dataMemberShort + ".Left", dataMemberShort + ".Right", customExpression);
			}
			// Each hook is attached only when it is given, and only after the data-service check
			// has run.
			if (leftInitializeLayoutEventHandler != null) {
				this._doubleSelection.LeftInitializeLayout += leftInitializeLayoutEventHandler;
			}
			if (rightInitializeLayoutEventHandler != null) {
				this._doubleSelection.RightInitializeLayout += rightInitializeLayoutEventHandler;
			}
			if (initializeRowPagedEventHandler != null) {
				this._doubleSelection.InitializeRowPaged += initializeRowPagedEventHandler;
			}
		}

		protected override void OnHelpRequested(HelpEventArgs e) {
			ZenlelixHelp.Default.RequestHelp();
			e.Handled = true;
		}

		/// <summary>
		/// base.OnClosing raises Closing, so DoubleSelectionSetupForm_Closing and its save prompt
		/// run before this check. A close that was not cancelled is still refused while the control
		/// reports it is not initialized.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			base.OnClosing(e);
			if (!e.Cancel && !this._doubleSelection.IsInitialized) {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// This is an iterator, so the link table is read only when the caller enumerates it. It
		/// views current rows (deleted rows are left out) whose parent column equals
		/// _parentPrimaryKey and yields each child key as an int. Example: rows (7,3), (7,5) and
		/// (8,3) with parent key 7 yield 3 and then 5. It yields nothing if any required field is
		/// null or empty.
		/// </summary>
		protected IEnumerable<int> GetSavedSelected() {
			if (this._dataSource != null && !string.IsNullOrEmpty(this._dataMember) && !string.IsNullOrEmpty(this._destinationParentPrimaryKeyColumnName) && !string.IsNullOrEmpty(this._destinationChildPrimaryKeyColumnName)) {
				DataView dataView = new DataView(this._dataSource.Tables[this._dataMember], string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", this._destinationParentPrimaryKeyColumnName, _parentPrimaryKey), string.Empty, DataViewRowState.CurrentRows);
				foreach (DataRowView row in dataView) {
					if (row != null) {
						yield return (int)row[_destinationChildPrimaryKeyColumnName];
					}
				}
			}
		}

		/// <summary>
		/// Gives the chosen records, fetched fresh from the data service and sorted ascending by
		/// source primary key.
		/// </summary>
		[NotNull]
		public DataRowView[] SelectedItems {
			get {
				DataRowView[] result = GetSelectedItems();
				Array.Sort(result, new DataRowViewComparer(_sourcePrimaryKeyColumnDescriptor.ColumnName)); //must sort when added because cloned screens may be originally populated separately
				return result;
			}
		}

		/// <summary>
		/// Brings one parent's link rows in line with the selection by walking two key-sorted lists
		/// side by side. The selection is sorted below, and the destination rows are sorted by
		/// Select's sort argument. Each step adds a link row for a key found only in the selection,
		/// or deletes a row for a key found only in the table. Example: existing children 2, 5, 9
		/// and selected 2, 4, 9 give keep 2, add 4, delete 5, keep 9. selectedList must be an array
		/// castable to object[], such as DataRowView[].
		/// </summary>
		public static void UpdateSelected(string parentPrimaryKeyColumnName, object parentPrimaryKey, string sourceChildPrimaryKeyColumnName, string destinationChildPrimaryKeyColumnName, IList selectedList, DataTable destinationTable) {
			object[] selectedItems = (object[])selectedList;
			//must sort now since selected items may be at a random position in the collection and we only have the correct order in the grid itself
			Array.Sort(selectedItems, new DataRowViewComparer(sourceChildPrimaryKeyColumnName));

			DataRow[] destinationRows = destinationTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", parentPrimaryKeyColumnName, parentPrimaryKey), destinationChildPrimaryKeyColumnName);
			int destinationIndex = 0;
			int selectedIndex = 0;
			while (destinationIndex < destinationRows.Length || selectedIndex < selectedItems.Length) {
				//if both available, then perform a "marching ants" comparison; if only one available, then always perform the proper operation on that one
				int addKey = 0;
				// Zero means no action in this step, so a child key of 0 is never added or
				// deleted.
				int deleteKey = 0;
				if (destinationIndex >= destinationRows.Length) {
					addKey = (int)((DataRowView)selectedItems[selectedIndex])[sourceChildPrimaryKeyColumnName];
					selectedIndex++;
				} else if (selectedIndex >= selectedItems.Length) {
					deleteKey = (int)destinationRows[destinationIndex][destinationChildPrimaryKeyColumnName];
					destinationIndex++;
				} else {
					//perform "marching ants": compare value at destinationIndex to value at selectedIndex
					int destinationKey = (int)destinationRows[destinationIndex][destinationChildPrimaryKeyColumnName];
					int selectedKey = (int)((DataRowView)selectedItems[selectedIndex])[sourceChildPrimaryKeyColumnName];
					if (destinationKey == selectedKey) {
						//exists in both, increment both indicies
						destinationIndex++;
						selectedIndex++;
					} else if (destinationKey > selectedKey) {
						//destinationTable is missing this item, add it; increment selectedIndex
						addKey = selectedKey;
						selectedIndex++;
					} else {
						//selectedTable is missing this item, delete it; increment destinationIndex
						deleteKey = destinationKey;
						destinationIndex++;
					}
				}

				//perform additions and deletions
				if (addKey != 0) {
					DataRow newRow = destinationTable.NewRow();
					// The new row's key is filled here only when all of these hold: the table has
					// a single-column key that is not auto-increment, the entity factory knows the
					// table, the key name matches the one derived from the table name, and the
					// override is explicitly false. Otherwise the row keeps whatever its key
					// column gives it.
					if (destinationTable.PrimaryKey.Length == 1) {
						DataColumn primaryKeyColumn = destinationTable.PrimaryKey[0];
						if (!primaryKeyColumn.AutoIncrement && EntityFactory.Instance.TryCreateBusinessEntity(destinationTable.TableName, out IEntity businessEntity) && StringTools.GetKeyColumnNameFromTableName(businessEntity.TableName) == primaryKeyColumn.ColumnName) {
							//new row will use allocated PrimaryKey (i.e. it has an auto key that is not auto number)
							if (businessEntity.PrimaryKeyAutoNumberOverride.HasValue)
								if (!businessEntity.PrimaryKeyAutoNumberOverride.Value)
									newRow[primaryKeyColumn] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(businessEntity);
						}
					}

					newRow[parentPrimaryKeyColumnName] = parentPrimaryKey;
					newRow[destinationChildPrimaryKeyColumnName] = addKey;
					destinationTable.Rows.Add(newRow);
				}
				if (deleteKey != 0) {
					// destinationIndex has already moved past the row to delete, so that row sits
					// at destinationIndex - 1.
					DataRow deleteRow = destinationRows[destinationIndex - 1];
					deleteRow.Delete(); //actually need to DELETE as SQL does not cascade deletes on these tables!
				}
			}
		}

		/// <summary>
		/// Returns false when the save is abandoned, either by Cancel in the prompt or by a Saving
		/// handler; callers then keep the form open. Answering No writes nothing but still clears
		/// IsDirty and returns true, so the form closes with the link table unchanged. A form that
		/// is not dirty writes nothing.
		/// </summary>
		private bool Save(bool showConfirmationPrompt) {
			DialogResult yesNoCancel = DialogResult.Yes;
			if (IsDirty) {
				if (showConfirmationPrompt) {
					yesNoCancel = MessageBox.Show(this, StringFormatter.Format(SetupStrings.DoubleSelectionSetupForm_SaveChangesPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ItemsCaption).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Options).Plural), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				}

				if (yesNoCancel == DialogResult.Cancel) {
					return false;
				}
				if (yesNoCancel == DialogResult.Yes) {
					CancelEventArgs cancelSaveEventArgs = new CancelEventArgs();
					OnSaving(cancelSaveEventArgs);
					if (cancelSaveEventArgs.Cancel) {
						return false;
					}

					if (this._dataSource != null && !string.IsNullOrEmpty(this._dataMember) && !string.IsNullOrEmpty(this._destinationParentPrimaryKeyColumnName) && !string.IsNullOrEmpty(this._destinationChildPrimaryKeyColumnName)) {
						UpdateSelected(this._destinationParentPrimaryKeyColumnName, _parentPrimaryKey, _sourcePrimaryKeyColumnDescriptor.ColumnName, this._destinationChildPrimaryKeyColumnName, GetSelectedItems(), this._dataSource.Tables[this._dataMember]);
					}
				}
			}

			IsDirty = false;

			return true;
		}

		/// <summary>
		/// Fills a fresh DataSet with the source entity's schema, then loads only the rows whose
		/// primary key is in the control's selection expression. It copies the view's rows into the
		/// array in view order, and returns an empty array if nothing matched.
		/// </summary>
		[NotNull]
		private DataRowView[] GetSelectedItems() {
			DataSet dataSet = TelveTro.Common.InvariantCulture.NewDataSet();
			_sourceEntity.FillSchema(dataSet, false);
			ICommonDataAdapter dataAdapter = _dataService.CreateDataAdapter(dataSet, _sourceEntity.TableName);
			FieldReference field = new FieldReference(_sourcePrimaryKeyColumnDescriptor.ColumnName);
			dataAdapter.Fill(dataSet, field.In(_doubleSelection.GetSelectionExpression()));
			DataView dataView = new DataView(dataSet.Tables[_sourceEntity.TableName]);
			DataRowView[] result = new DataRowView[dataView.Count];
			int index = 0;
			foreach (DataRowView dataRowView in dataView) {
				result[index] = dataRowView;
				index++;
			}
			return result;
		}

		private void OnSaving(CancelEventArgs e) {
			if (Saving != null) {
				Saving(this, e);
			}
		}

		/// <summary>
		/// Runs on every close, including after Cancel; there IsDirty is already false, so Save
		/// returns true without a prompt. A close that was already cancelled is left alone. A
		/// DialogResult that is already set is kept, and only an unset one becomes OK.
		/// </summary>
		private void DoubleSelectionSetupForm_Closing(object sender, CancelEventArgs e) {
			if (e.Cancel) {
				return;
			}

			if (Save(true)) {
				if (DialogResult == DialogResult.None) {
					DialogResult = DialogResult.OK;
				}
			} else {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Saves without a prompt. Because Save clears IsDirty, the Save call made by the Closing
		/// handler then returns true at once. A failed save leaves the form open.
		/// </summary>
		private void OKButton_Click(object sender, EventArgs e) {
			if (Save(false)) {
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		private void CancelButton_Click(object sender, EventArgs e) {
			//if dirty is set, just cancel all changes (IsDirty is turned off though)
			IsDirty = false; //remove dirty check by turning it off (before closing or anything has a chance to happen)
			this.DialogResult = DialogResult.Cancel;
			this.Close(); //return DialogResult of Cancel
		}

		private void DoubleSelection_SelectionChanged(object sender, EventArgs e) {
			IsDirty = true;
		}

		public override void PerformTranslation() {
			base.PerformTranslation();

			_okButton.Text = Strings.OK;
			_cancelButton.Text = Strings.Cancel;
		}

		/// <summary>
		/// Orders DataRowView objects ascending by an int column, so the selected keys line up with
		/// the ascending order of the destination rows. The cast throws if a value is DBNull or is
		/// not a boxed int.
		/// </summary>
		private class DataRowViewComparer : IComparer {
			private readonly string _destinationSourcePrimaryKeyColumnName;

			public DataRowViewComparer(string destinationSourcePrimaryKeyColumnName) {
				this._destinationSourcePrimaryKeyColumnName = destinationSourcePrimaryKeyColumnName;
			}

			public int Compare(object x, object y) {
				int xPrimaryKey = (int)((DataRowView)x)[this._destinationSourcePrimaryKeyColumnName];
				int yPrimaryKey = (int)((DataRowView)y)[this._destinationSourcePrimaryKeyColumnName];

				return xPrimaryKey.CompareTo(yPrimaryKey);
			}
		}
	}
}
