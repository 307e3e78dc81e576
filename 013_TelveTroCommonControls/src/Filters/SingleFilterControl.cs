namespace TelveTro.Common.Controls.Filters
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Windows.Forms;
	using TelveTro.Common;
	using TelveTro.Common.Controls.Grid;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Glossary;
	using TelveTro.Common.Model;
	using TelveTro.Common.Schema;
	using TelveTro.Common.TypedDataSets;
	using Infragistics.Win;
	using Infragistics.Win.UltraWinEditors;
	using Infragistics.Win.UltraWinGrid;
	using JetBrains.Annotations;

	/// <summary>
	/// Controls everything on a filter line except for the quick filter form.
	///
	/// During loading you should set the ReadOnly property with the form's setting setting it also sets the and controls.
	///
	/// The control has a number of dependencies that need to be setup before the control should be used:
	///
	/// 1. Call SetupFilterLine with a fresh FilterConfigurationDataSet.FilterRow.
	///
	/// 2. Add an event handler for ControlKeyDown and delegate to ApplyFilterKeyDownToFilterControl.
	///
	/// 3. Call LoadFilterByCombo to initialize the combobox with the appropriate types.
	///
	/// Once those actions are done you can place the control on the form and it will be sufficiently initialized to be used.
	///
	/// There's a public static field (DataColumnShouldUseCheckbox) that you may want to setup during application initialization.
	/// DataColumnShouldUseCheckbox is a delegate that is used to override the default processing that indicates that when a
	/// column has a SQL Server data type of bit that the control that is used for searching should be a checkbox. You might want
	/// to reset that behavior based on your environment.
	/// </summary>
	public class SingleFilterControl : UserControl, ITranslator
	{
		/// <summary>
		/// Transfers the single filter setup to all single filter controls.
		/// </summary>
		public static Action<SingleFilterControl> DefaultFilterValues { get; set; }

		/// <summary>
		/// This callback is called when all the filter contains loads into the control. If your environment
		/// has long and short filter lists uses this callback to show or hide controls based on the size
		/// of the filter.
		/// </summary>
		public static Action<SingleFilterControl> FilterControlsHaveBeenLoaded { get; set; }

		#region Fields (18)

		private readonly BindingList<FilterMethodListItem> _filterMethodItems = new BindingList<FilterMethodListItem>();
		private readonly NullableTextComboController _filterByComboNullableTextController;
		private readonly NullableTextComboController _filterMethodComboNullableTextController;
		private readonly bool _isInFilterContainer;

		private bool _disposed;
		private IMultipleSelectionControl _selectionControl;
		private CommonDropDownList _filterByCombo;
		private CommonDropDownList _filterMethodCombo;
		private const int ToControlTabIndex = 9;
		private const int FromControlTabIndex = 8;
		private const int SelectedControlTabIndex = 7;
		private int _filterTypeID;
		private IValueControl _fromControl;
		private IValueControl _toControl;
		private bool _readOnly;
		private IFilterControlFactory _filterControlFactory;
		private FilterConfigurationDataSet.FilterRow _filterRow;
		private FilterConfigurationDataSet.FilterLineRow _current;
		private bool _isValid = true;
		private int _oldItemID = -1;
		[CanBeNull]
		private DataTable _filterByRows;
		private bool _isLoadingNuget;
		private static MultipleSelectionTypes.LoadData _filterMultipleSelectionGlobal;

		private MultipleSelectionTypes.LoadData _filterMultipleSelection;

		#endregion Fields

		#region Ctors (2)

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleFilterControl" /> class.
		/// </summary>
		public SingleFilterControl() : this(null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleFilterControl"/> class.
		/// </summary>
		/// <param name="filterContainer">The parent of the filter control.</param>
		internal SingleFilterControl(FilterContainer filterContainer)
		{
			InitializeComponent();

			// filterContainer != null when this control is hosted within a FilterContainer.
			_isInFilterContainer = filterContainer != null;

			_filterByComboNullableTextController =
				new NullableTextComboController(FilterByCombo, this, ControlStrings.FilterSingleLine_FilterNullText, true, HandleFilterByComboCleared);

			_filterMethodComboNullableTextController =
				new NullableTextComboController(FilterMethodCombo, this, ControlStrings.FilterSingleLine_MethodNullText, false, null);
		}

		#endregion Ctors

		#region Events (3)

		/// <summary>
		/// Raised when the description strings are overridden to allow handling of on the fly updating of the
		/// filter list. This event is only raised when the FilterDescriptionOverride property is set.
		///
		/// If no handler for this event is set the default behavior is for the control to set the
		/// containing form's DialogResult.
		/// </summary>
		public event EventHandler<FilterOnTheFlyEventArgs> OnTheFly;

		/// <summary>
		/// Raised when a [keystroke is exhibited].
		/// </summary>
		public event KeyEventHandler ControlKeyDown;

		/// <summary>
		/// Raised when a change is made to the items in the select control.  Such
		/// as is raised when hitting a checkbox for a row.
		/// </summary>
		public event EventHandler SelectionControlItemsChanged;

		#endregion Events

		#region Properties (15)

		/// <summary>
		/// Gets or sets a value indicating what description should be used instead of the description in column
		/// FilterBaseType.Description. This is primarily used when the FilterBaseType.Description is something
		/// generic like ANY Column which results in a filter chooser listbox of the same generic ANY Column.
		/// </summary>
		/// <value>The filter description overrides.</value>
		public string FilterDescriptionOverride { get; set; }

		/// <summary>
		/// A delegate that is used to override the default behavior which is to dertermine that if a column
		/// in SQL is a bit datatype to use a checkbox.
		/// 	The delegate takes in the name of the column and the Model.TypedDataset.Table
		/// 	that the column exists on.
		/// 	The delegate returns true if the delegate wishes to override the default
		/// 	behavior with the default behavior included as a parameter because it can't
		/// 	access TelveTro.Common.Schema. The return value is a boolean indicating
		/// 	whether the column should be treated as if it has a SQL datatype of bit or not.
		/// </summary>
		/// <value>The data column should use checkbox.</value>
		/// <remarks>
		/// The primary reason that this needs to be a delegate is that some developers may wish to
		/// show columns marked as bit with combobox values like Yes/No/Any instead of checkboxes.
		///
		/// The default processing for this delegate is handled in many, but not all places where
		/// filters are handled.
		/// 	The FilterDesigner form does not honor this setting. That form always puts
		/// 	checkboxes on datacolumns that are bit type.
		/// </remarks>
		public static Func<DataColumnDescriptor, bool> DataColumnShouldUseCheckbox { get; set; }

		/// <summary>
		/// Gets a value indicating if all of the controls are valid.
		/// </summary>
		public bool IsValid
		{
			get { return _isValid; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this control is readonly.
		/// </summary>
		/// <value><c>true</c> if readonly; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				// Only a real change toggles the children; the filter-by prompt is blanked while
				// read-only.
				if (_readOnly != value)
				{
					_readOnly = value;
					foreach (Control c in Controls)
					{
						c.Enabled = !_readOnly;
					}

					PerformTranslationFilterByComboNullText();
				}
			}
		}

		/// <summary>
		/// Gets or sets the control factory.
		/// </summary>
		/// <value>The control factory.</value>
		[DefaultValue(null)]
		public IFilterControlFactory ControlFactory
		{
			get { return _filterControlFactory; }
			set
			{
				// Null is ignored, so once set the factory cannot be cleared.
				if (value != null)
				{
					_filterControlFactory = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the data row that will be used by controls created by the control factory to load
		/// or save their information.
		/// </summary>
		/// <value>Data row where the values should be loaded from or saved to.</value>
		[DefaultValue(null)]
		public FilterConfigurationDataSet.FilterLineRow Current
		{
			get { return _current; }
			set
			{
				// Accepts a null row; a row from another dataset is rejected because lookups below
				// use this control's dataset. SetupFilterLine must have run first or _filterRow is
				// null.
				if (value != null && value.Table.DataSet != _filterRow.Table.DataSet)
				{
					throw new ArgumentException("The specified row does not belong to this dataset.", "value");
				}

				// While this flag is set, FilterMethodComboValueChanged fills the new value
				// controls from the row instead of clearing it, so the flag must wrap every combo
				// assignment below.
				_isLoadingNuget = true;
				_current = value;

				if (value != null)
				{
					if (_current.FilterBaseTypeRow != null)
					{
						// A line with a subfilter and IsMethodAll set is a saved filter picked
						// directly from the filter-by list, so the matching list row is found by
						// its Description text.
						if (!_current.IsSubfilterFilterIDNull() && _current.IsMethodAll)
						{
							DataRow subfilter = _filterRow.Table.Rows.Find(_current.SubfilterFilterID);
							if (subfilter != null)
							{
								// Find the row with the subfilter's description and make it the active row.
								UltraGridRow filterGroupRow = null;
								// Matches on description text; with two rows of the same
								// description the first one in the list is used.
								foreach (UltraGridRow ugr in _filterByCombo.Rows)
								{
									if (ugr.Cells["Description"].Value.Equals(subfilter["Description"]))
									{
										filterGroupRow = ugr;
										break;
									}
								}

								if (filterGroupRow != null)
								{
									_filterByCombo.ActiveRow = filterGroupRow;
								}
							}

							ResetFilterMethods();
						}
						else
						{
							// Search filters do not store their ItemID, so the filter-by item is
							// rebuilt from the base type, range type and whether select rows
							// exist.
							_filterByCombo.Value = DetermineFilterByValue(_current.FilterBaseTypeID, _current.IsFilterRangeTypeIDNull() ? (int?)null : _current.FilterRangeTypeID,
								_current.GetFilterSelectRows().Length > 0, null);
							ResetFilterMethods();
						}

						// search filters do not save the filter method data base, but if there are associated filter select rows then we know that
						// it is the one method for select filters
						if (_current.GetChildRows(_current.Table.ChildRelations["FilterLineFilterSelect"]).Length >= 1)
						{
							_filterMethodCombo.Value = FilterMethodHelper.ConvertToOperator(FilterMethod.Selected);
						}
						else if (_current.IsSubfilterFilterIDNull() || !_current.IsMethodAll)
						{
							if (!_current.IsSubfilterFilterIDNull())
							{
								_filterMethodCombo.Value = FilterMethodHelper.ConvertToOperator(FilterMethod.Filter);
							}
							else if (!_current.IsFilterRangeTypeIDNull() && !FilterMethodHelper.IsValueAnOperator(_current.ToValue))
							{
								_filterMethodCombo.Value = FilterMethodHelper.ConvertToOperator(FilterMethod.Range);
							}
							else if (!_current.IsFromValueNull())
							{
								// set the filter method combo for dynamic dates
								FilterMethod filterMethod = FilterMethod.Range;
								// An empty or operator ToValue marks a single-value or
								// dynamic-date line; the operator itself picks the method.
								if (string.IsNullOrEmpty(_current.ToValue) ||
									FilterMethodHelper.IsValueAnOperator(_current.ToValue))
								{
									filterMethod = FilterMethodHelper.ConvertFromValueOperator(_current.ToValue);
								}

								_filterMethodCombo.Value = FilterMethodHelper.ConvertToOperator(filterMethod);
							}
						}
					}
					else
					{
						ResetFilterMethods();
					}
				}

				// Cleared before the callback so the handler sees a fully loaded, non-loading
				// control.
				_isLoadingNuget = false;

				FilterControlsHaveBeenLoaded?.Invoke(this);
			}
		}

		/// <summary>
		/// Gets the from control.
		/// </summary>
		/// <value>The from control.</value>
		protected IValueControl FromControl
		{
			get
			{
				return _fromControl;
			}

			private set
			{
				RemoveControl(_fromControl as Control);
				_fromControl = value;
			}
		}

		/// <summary>
		/// Gets the to control.
		/// </summary>
		/// <value>The to control.</value>
		protected IValueControl ToControl
		{
			get { return _toControl; }

			private set
			{
				RemoveControl(_toControl as Control);
				_toControl = value;
			}
		}

		/// <summary>
		/// Gets the selection control. Used in the filters where the secondary control condition is band
		/// upon the user makes a selection for FilterMethod.Selected.
		/// </summary>
		/// <value>The selection control.</value>
		protected IMultipleSelectionControl SelectionControl
		{
			get
			{
				return _selectionControl;
			}

			set
			{
				if (_selectionControl != null)
				{
					RemoveControl(_selectionControl as Control);
					_selectionControl.SelectionChanged -= SelectionControlSelectionChanged;
				}

				_selectionControl = value;
				if (_selectionControl != null)
				{
					_selectionControl.SelectionChanged += SelectionControlSelectionChanged;
				}
			}
		}

		/// <summary>
		/// Gets or sets the filter by combo. Strange that people usually reference things by their
		/// backing field but never the propertyness by this property is referenced throughout the
		/// control. There's no real benefit to accessing the property rather than the set field.
		/// </summary>
		/// <value>The filter by combo.</value>
		public CommonDropDownList FilterByCombo
		{
			get { return _filterByCombo; }
			set { _filterByCombo = value; }
		}

		/// <summary>
		/// Hides the controls after filter by combo. This method is used by the parent control to hide a
		/// group of hidden controls when the user selects nothing from the FilterByCombo control.
		/// </summary>
		public void HideControlsAfterFilterByCombo()
		{
			_filterMethodCombo.Visible = false;
			if (_fromControl != null)
			{
				((Control)_fromControl).Visible = false;
			}

			if (_toControl != null)
			{
				((Control)_toControl).Visible = false;
			}
		}

		/// <summary>
		/// Gets or sets the filter method combo.
		/// </summary>
		/// <value>The filter method combo.</value>
		protected CommonDropDownList FilterMethodCombo
		{
			get { return _filterMethodCombo; }
			set { _filterMethodCombo = value; }
		}

		#endregion Properties

		#region Methods (37)

		// Public Methods (9)

		/// <summary>
		/// Stub method for derived classes to overload.  SingleFilterControl doesn't rasie an
		/// ApplyFilter event because it doesn't have direct access to the button or FilterContainer
		/// that would raise the event.
		/// </summary>
		/// <param name="raiseEventOnly">if set to <c>true</c> [raise event only].</param>
		/// <param name="defaultKeyValue">The default key value.</param>
		public virtual void FireRaiseApplyFilterEvent(bool raiseEventOnly, object defaultKeyValue)
		{
		}

		/// <summary>
		/// Fires the raise apply filter event.
		/// </summary>
		/// <param name="raiseEventOnly">if set to <c>true</c> [raise event only].</param>
		/// <seealso cref="FireRaiseApplyFilterEvent(bool,object)" />
		public void FireRaiseApplyFilterEvent(bool raiseEventOnly)
		{
			this.FireRaiseApplyFilterEvent(raiseEventOnly, null);
		}

		/// <summary>
		/// Gets the item ID from filter ID.
		/// </summary>
		/// <param name="filterByCombo">The filter by combo.</param>
		/// <param name="filterID">The filter ID.</param>
		/// <returns>The itemID for the passed filterID.</returns>
		public static int GetItemIDFromFilterID(UltraCombo filterByCombo, int filterID)
		{
			foreach (UltraGridRow r in filterByCombo.Rows)
			{
				// Only saved-filter rows match; -1 means none found.
				if (r.Cells["FilterID"].Value.Equals(filterID) && (bool)r.Cells["IsFilter"].Value)
				{
					return (int)r.Cells["ItemID"].Value;
				}
			}

			return -1;
		}

		/// <summary>
		/// Saves the selection items. Selection items are the multiple selections for "IsInTheList" searches.
		/// </summary>
		public void SaveSelectionItems()
		{
			if (_selectionControl != null)
			{
				// Needs Current set, since the items are saved under its FilterLineID.
				_selectionControl.SaveItems(
					(FilterConfigurationDataSet)_filterRow.Table.DataSet, _current.FilterLineID);
			}
		}

		/// <summary>
		/// Sets up the filter line.
		/// </summary>
		/// <param name="filterRow">The filter row.</param>
		public void SetupFilterLine(FilterConfigurationDataSet.FilterRow filterRow)
		{
			// Ideally this wouldn't potentiall be setup twice.
			Validating -= SingleFilterControlValidating;
			Validating += SingleFilterControlValidating;

			_filterRow = filterRow;
			_filterMethodCombo.InitializeLayout -= FilterMethodComboInitializeLayout;
			_filterMethodCombo.InitializeLayout += FilterMethodComboInitializeLayout;
		}

		/// <summary>
		/// Gets the filter by rows.
		/// </summary>
		/// <value>The filter by rows.</value>
		[CanBeNull]
		protected DataTable FilterByRows => _filterByRows;

		// Protected Methods (24)

		/// <summary>
		/// Refreshes the filter by combo nullable text controller.
		/// </summary>
		protected void RefreshFilterByComboNullableTextController()
		{
			_filterByComboNullableTextController.RefreshCurrentState();
		}

		/// <summary>
		/// Handles when FilterByCombo has been cleared.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void HandleFilterByComboCleared(object sender, EventArgs e)
		{
			FilterByCombo.Text = string.Empty;
		}

		/// <summary>
		/// Loads the filter by combo.
		/// </summary>
		/// <param name="filterTypeID">The filter type ID.</param>
		/// <param name="dataset">The dataset.</param>
		public void LoadFilterByCombo(int filterTypeID, DataSet dataset)
		{
			_filterTypeID = filterTypeID;

			// The method combo's layout handler is reused here to hide all columns but Description
			// and sort by Sort.
			_filterByCombo.InitializeLayout -= FilterMethodComboInitializeLayout;
			_filterByCombo.InitializeLayout += FilterMethodComboInitializeLayout;

			DataTable filterByRows = dataset.Tables[0];
			_filterByRows = filterByRows;
			// Precondition: the first table of the dataset holds the filter-by rows with ItemID
			// and Description columns.
			_filterByCombo.DataSource = new DataView(filterByRows);
			_filterByCombo.ValueMember = "ItemID";
			_filterByCombo.DisplayMember = "Description";

			string userFilterDescription = !string.IsNullOrEmpty(FilterDescriptionOverride) ?
												FilterDescriptionOverride :
												CommonServiceManager.ActiveFilterManager.ConvertFilterTypeIDToDescription(_filterTypeID);

			// Add, edit and delete are offered only when the filter type has a description; the
			// handlers are removed first so repeated loads never attach them twice.
			_filterByCombo.AllowPopupMenu = !String.IsNullOrEmpty(userFilterDescription);

			_filterByCombo.AddItem -= FilterByAddItemClick;
			_filterByCombo.EditItem -= FilterByEditItemClick;
			_filterByCombo.DeleteItem -= FilterByDeleteItemClick;
			_filterByCombo.ItemContextMenuPopup -= FilterByComboItemContextMenuPopup;

			if (_filterByCombo.AllowPopupMenu)
			{
				_filterByCombo.AddItem += FilterByAddItemClick;
				_filterByCombo.EditItem += FilterByEditItemClick;
				_filterByCombo.DeleteItem += FilterByDeleteItemClick;
				_filterByCombo.ItemContextMenuPopup += FilterByComboItemContextMenuPopup;
				_filterByCombo.OnTheFlyStrings = new FilterOnTheFlyStrings(userFilterDescription);
			}
		}

		/// <summary>
		/// Uses the current UI culture information to update the text for the various controls.
		/// </summary>
		/// <remarks>
		/// All derived classes should call this method from their base's implementation.
		/// </remarks>
		public virtual void PerformTranslation()
		{
			// Load the columns from the translator.
			if (_filterByCombo.DisplayLayout != null &&
				_filterByCombo.DisplayLayout.Bands.Count > 0 &&
				_filterByCombo.DisplayLayout.Bands[0].Columns.Count > 0)
			{
				UltraGridBand band = _filterByCombo.DisplayLayout.Bands[0];
				if (band.Columns.Count > 0)
				{
					// Assumes a Description column whenever the band has columns.
					band.Columns["Description"].Header.Caption = ControlStrings.SingleFilterControl_DescriptionColumnName;
				}
			}

			if (_filterMethodCombo.DisplayLayout != null &&
				_filterMethodCombo.DisplayLayout.Bands.Count > 0 &&
				_filterMethodCombo.DisplayLayout.Bands[0].Columns.Count > 0)
			{
				UltraGridBand band = _filterMethodCombo.DisplayLayout.Bands[0];
				if (band.Columns.Count > 0)
				{
					band.Columns["Description"].Header.Caption = ControlStrings.SingleFilterControl_DescriptionColumnName;
					band.Layout.Rows.Refresh(RefreshRow.ReloadData);
					_filterMethodCombo.Invalidate();
				}
			}

			PerformTranslationFilterByComboNullText();
			this.FilterMethodCombo.NullText = ControlStrings.FilterSingleLine_MethodNullText;

			UltraGridRow filterMethodComboSelectedRow = _filterMethodCombo.SelectedRow;
			if (filterMethodComboSelectedRow != null)
			{
				string selectedFilterMethodComboText = filterMethodComboSelectedRow.Cells[_filterMethodCombo.DisplayMember].Value as string;
				_filterMethodCombo.Text = selectedFilterMethodComboText;
			}

			UpdateNullText();
			FilterDynamicDateValueFromControl fromControl = FromControl as FilterDynamicDateValueFromControl;
			if (fromControl != null)
			{
				fromControl.PerformTranslation();
			}

			FilterDynamicDateValueToControl toControl = ToControl as FilterDynamicDateValueToControl;
			if (toControl != null)
			{
				toControl.PerformTranslation();
			}
		}

		private void PerformTranslationFilterByComboNullText()
		{
			if (_readOnly)
			{
				FilterByCombo.NullText = string.Empty;
				return;
			}

			FilterByCombo.NullText = ControlStrings.FilterSingleLine_FilterNullText;
		}

		/// <summary>
		/// Refreshes every filter on the form and on its owner forms. Controls that implement
		/// ISupportsRefreshFilter are asked to refresh their filter.
		/// 	Use the following statement to call this method from the form's VisibleChanged
		/// 	event handler: Filters.SingleFilterControl.RefreshFilterParent(this.FindForm()).
		/// </summary>
		/// <param name="form">The form.</param>
		/// <remarks>
		/// This should be called at the end of the ShowDialog call or from the handler of the event Control.VisibleChanged.
		/// </remarks>
		public static void RefreshFilterParent(Form form)
		{
			// Walks up through owner forms so owners showing this filter refresh too.
			while (form != null)
			{
				RefreshFilterParent((Control)form);

				if (form.Owner == null)
				{
					break;
				}

				form = form.Owner.FindForm();
			}
		}

		/// <summary>
		/// Derived classes call this so that key stroke events can be window wide consumed.
		/// </summary>
		protected void RegisterChildControlKeyStrokeEvents()
		{
			RegisterControlForKeyStrokeEvents(this);
		}

		/// <summary>
		/// Derived class thinks we need to hide the controls because we have a problem state (like the filter
		/// control has been removed.)
		/// </summary>
		protected void HideFilterControls()
		{
			_filterByCombo.Visible = false;
			_filterMethodCombo.Visible = false;
		}

		/// <summary>
		/// Resets the filter methods and applies the correct controls based on the filter by combo item
		/// currently selected.
		/// </summary>
		protected void ResetFilterMethods()
		{
			object filterBaseTypeIDValue = GetCurrentFilterBaseTypeID();

			// Methods are offered only for a real base type (not missing, not -1) and only when
			// the chosen row is not a saved filter; a saved filter needs no method.
			bool isFilterRowSelected = filterBaseTypeIDValue != null &&
								(int)filterBaseTypeIDValue != -1 &&
								(!_filterByCombo.DisplayLayout.Bands[0].Columns.Exists("IsFilter") ||
								_filterByCombo.SelectedRow == null ||
								!(bool)_filterByCombo.SelectedRow.Cells["IsFilter"].Value);

			_filterMethodCombo.Visible = isFilterRowSelected;
			// The value is cleared before the list is refilled so the old method never points at
			// an item that is no longer offered.
			_filterMethodCombo.Value = null;
			this._filterMethodItems.Clear();

			FilterConfigurationDataSet.FilterLineRow current = _current;
			// Precondition: Current must be set, since its base type row drives which methods are
			// generated.
			FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow = current.FilterBaseTypeRow;
			if (filterBaseTypeRow != null)
			{
				GenerateFilterMethods(current, filterBaseTypeRow);
			}

			// The binding list is reassigned after refilling so the combo rebinds to the new
			// items.
			_filterMethodCombo.DataSource = this._filterMethodItems;

			_filterMethodCombo.DisplayMember = "Description";
			_filterMethodCombo.ValueMember = "MethodOperator";
		}

		/// <summary>
		/// Gets the filter method items.
		/// </summary>
		/// <value>The filter method items.</value>
		protected BindingList<FilterMethodListItem> FilterMethodItems
		{
			get { return _filterMethodItems; }
		}

		/// <summary>
		/// Converts to display string.
		/// </summary>
		/// <param name="filterMethod">The filter method.</param>
		/// <returns>The method expression string for a known filter method.</returns>
		protected static string ConvertToDisplayString(FilterMethod filterMethod)
		{
			switch (filterMethod)
			{
				case FilterMethod.Is:
					return ControlStrings.SingleFilterControl_IsMethod;
				case FilterMethod.Single:
					return ControlStrings.SingleFilterControl_IsMethod;
				case FilterMethod.IsNot:
					return ControlStrings.SingleFilterControl_IsNotMethod;
				case FilterMethod.GreaterThan:
					return ControlStrings.SingleFilterControl_IsGreaterThanMethod;
				case FilterMethod.GreaterThanEquals:
					return ControlStrings.SingleFilterControl_IsGreaterThanOrEqualToMethod;
				case FilterMethod.LessThan:
					return ControlStrings.SingleFilterControl_IsLessThanMethod;
				case FilterMethod.LessThanEquals:
					return ControlStrings.SingleFilterControl_IsLessThanOrEqualToMethod;
				case FilterMethod.IsBlank:
					return ControlStrings.SingleFilterControl_IsBlankMethod;
				case FilterMethod.IsNotBlank:
					return ControlStrings.SingleFilterControl_IsNotBlankMethod;
				case FilterMethod.IsSelected:
					return DataServiceStrings.SingleFilterControl_IsSelectedMethod(Formatter.CurrentUICulture);
				case FilterMethod.IsNotSelected:
					return DataServiceStrings.SingleFilterControl_IsNotSelectedMethod(Formatter.CurrentUICulture);
				case FilterMethod.Selected:
					return ControlStrings.SingleFilterControl_IsInTheListMethod;
				case FilterMethod.Range:
					return ControlStrings.SingleFilterControl_IsInTheRangeMethod;
				case FilterMethod.Filter:
					return ControlStrings.SingleFilterControl_IsInTheFilterMethod;
				default:
					throw new ArgumentOutOfRangeException("filterMethod", "Value isn't supported.");
			}
		}

		/// <summary>
		/// Removes the select controls.
		/// </summary>
		/// <param name="method">The method that will require their removal</param>
		protected void RemoveSelectControls(FilterMethod method)
		{
			// IsInTheRange and IsInTheFilter also use the From control, so it is kept for them;
			// the To control is kept only for ranges and the selection control only for lists.
			bool needsSingleControl = RequiresSingleControl(method) ||
				method == FilterMethod.Range	|| method == FilterMethod.Filter;

			bool needsRangeControl = method == FilterMethod.Range;
			bool needsSelectionControl = method == FilterMethod.Selected;

			if (!needsSingleControl && FromControl != null)
			{
				FromControl = null;
			}

			if (!needsRangeControl && ToControl != null)
			{
				ToControl = null;
			}

			if (!needsSelectionControl && SelectionControl != null)
			{
				SelectionControl = null;
				// Dropping the list control also deletes the line's FilterSelect rows, so leaving
				// IsInTheList discards the chosen items.
				RemoveSelectionRows();
			}
		}

		/// <summary>
		/// Get point on the screen to be used to position a new filter control.
		/// </summary>
		/// <param name="lastControl">A reference to the last control used to layout a new control.</param>
		/// <returns>Returns a point that indicates the preferred object location.</returns>
		protected static Point NextControlLocation(Control lastControl)
		{
			return new Point(lastControl.Location.X + lastControl.Width + 4, lastControl.Location.Y);
		}

		/// <summary>
		/// Saves the config info.
		/// </summary>
		/// <param name="filterMethodListItem">Filter method saved.</param>
		protected void SaveFilterLineValues(FilterMethodListItem filterMethodListItem)
		{
			// Everything is reset first so values from an earlier method never survive the save.
			DefaultCurrentToEmptyState();

			// A null or Any method means the whole saved filter chosen in the filter-by list is
			// used.
			if (filterMethodListItem == null ||
				filterMethodListItem.FilterMethod == FilterMethod.All)
			{
				if (_filterByCombo.SelectedRow != null)
				{
					_current.IsMethodAll = true;
					_current.FilterBaseTypeID = (int)_filterByCombo.SelectedRow.Cells["FilterBaseTypeID"].Value;
					_current.SubfilterFilterID = (int)_filterByCombo.SelectedRow.Cells["FilterID"].Value;
				}

				return;
			}

			// -1 marks a method without a range type, which leaves FilterRangeTypeID null from the
			// reset above.
			if (filterMethodListItem.FilterRangeTypeID != -1)
			{
				_current.FilterRangeTypeID = filterMethodListItem.FilterRangeTypeID;
			}

			switch (filterMethodListItem.FilterMethod)
			{
				case FilterMethod.Filter:
					// For IsInTheFilter the From control holds the subfilter's ID, which must be
					// an int.
					_current.SubfilterFilterID = (int)FromControl.Value;
					_current.ToValue = FilterMethodHelper.ConvertToOperator(filterMethodListItem.FilterMethod);
					break;
				case FilterMethod.Selected:
					_current.ToValue = FilterMethodHelper.ConvertToOperator(filterMethodListItem.FilterMethod);
					break;
				case FilterMethod.Is:
				case FilterMethod.Single:
				case FilterMethod.IsNot:
				case FilterMethod.GreaterThan:
				case FilterMethod.GreaterThanEquals:
				case FilterMethod.LessThan:
				case FilterMethod.LessThanEquals:
					_current.FromValue = SaveControlData(filterMethodListItem.FilterRangeTypeID, FromControl);
					_current.ToValue = FilterMethodHelper.ConvertToOperator(filterMethodListItem.FilterMethod);
					break;
				case FilterMethod.IsBlank:
				case FilterMethod.IsNotBlank:
				case FilterMethod.IsSelected:
				case FilterMethod.IsNotSelected:
					_current.FromValue = string.Empty;
					_current.ToValue = FilterMethodHelper.ConvertToOperator(filterMethodListItem.FilterMethod);
					break;
				case FilterMethod.Range:
					// Inject the FromControl value into the FilterLineRow.FromValue.
					_current.FromValue = SaveControlData(filterMethodListItem.FilterRangeTypeID, FromControl);
					_current.ToValue = SaveControlData(filterMethodListItem.FilterRangeTypeID, ToControl);
					break;
			}
		}

		private static string SaveControlData(int filterRangeTypeID, IValueControl control)
		{
			// Range lookups store the shown text; other controls store the value formatted with
			// the current culture.
			return filterRangeTypeID != -1 ?
							control.Text :
							Convert.ToString(control.Value, Formatter.CurrentCulture);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				// Only the handler is detached here; the selection control itself is disposed with
				// the other child controls below.
				if (_selectionControl != null)
				{
					_selectionControl.SelectionChanged -= SelectionControlSelectionChanged;
				}

				_filterByComboNullableTextController.Dispose();
				_filterMethodComboNullableTextController.Dispose();

				// Child controls are unhooked and disposed; a second call returns early through
				// _disposed.
				foreach (Control c in Controls)
				{
					c.KeyDown -= SubControlKeyDown;
					c.Dispose();
				}
			}

			_disposed = true;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Determines the filter by dropdown's value based on the ItemID, FilterRangeType ID and FilterMethod
		/// if avaiable. Takes the control to the screen that the user loads at application startup.
		/// </summary>
		/// <param name="itemID">The item ID.</param>
		/// <param name="filterRangeType">Type of the filter range.</param>
		/// <param name="haveSelectedRows"><c>true</c> if this filter has select rows.</param>
		/// <param name="filterMethod">group/ANY|KEY LookupListName</param>
		protected int DetermineFilterByValue(int itemID, int? filterRangeType, bool haveSelectedRows, [CanBeNull] string filterMethod)
		{
			// An exact ItemID hit returns at once; otherwise every non-filter row with this base
			// type is a candidate for the range loop below.
			List<UltraGridRow> rangeRows = new List<UltraGridRow>();

			foreach (UltraGridRow r in _filterByCombo.Rows)
			{
				if (r.Cells["ItemID"].Value.Equals(itemID))
				{
					return itemID;
				}

				if (r.Cells["FilterBaseTypeID"].Value.Equals(itemID) && !(bool)r.Cells["IsFilter"].Value)
				{
					rangeRows.Add(r);
				}
			}

			int groupItemIDMatch = -1;

			string filterMethodWordingForDate = string.Empty;
			if (!string.IsNullOrEmpty(filterMethod))
			{
				// Only the text before " Range" is matched; for example "Last Month Range" yields
				// " Last Month", which must end the row's FilterLineTypeDescription.
				int index = filterMethod.IndexOf(" Range", StringComparison.Ordinal);

				if (index != -1)
				{
					filterMethodWordingForDate = filterMethod.Substring(0, index);
				}

				// Add a space for matching to filter display description.
				if (filterMethodWordingForDate.Length > 0)
				{
					filterMethodWordingForDate = " " + filterMethodWordingForDate;
				}
			}

			foreach (UltraGridRow filterMethodOption in rangeRows)
			{
				int currentFilterMethodDisplayed = (int)filterMethodOption.Cells["FilterRangeTypeID"].Value;
				FilterConfigurationDataSet.FilterRangeTypeRow filterMethodRow =
					_current.Table.DataSet.Tables["FilterRangeType"].Rows.Find(currentFilterMethodDisplayed) as
						FilterConfigurationDataSet.FilterRangeTypeRow;

				//! Comparing to a hardcoded value is what the savvy developer's should never do so be really careful about
				//! message this value appropriately in documentation. My feelings is that this is about as good as it should
				//! ever get until we find a better way. This does take the control to the form that we want the user to land
				//! on when the filter line is dynamically populated. This is the ideal landing spot for a filter drop down;
				//! where the user already has a selection in the picklist and they can click to open the list.
				if (filterMethodRow != null)
				{
					// A line with select rows lands on the row whose lookup shows "description",
					// since that row's picklist can show the selection.
					if (filterMethodRow["LookupDisplayMember"].Equals("description") && haveSelectedRows == true)
					{
						return (int)filterMethodOption.Cells["ItemID"].Value;
					}
				}

				if (filterRangeType.HasValue && filterRangeType.Value == currentFilterMethodDisplayed)
				{
					return (int)filterMethodOption.Cells["ItemID"].Value;
				}

				object lineValue = filterMethodOption.Cells["FilterLineTypeDescription"].Value;
				string lineValueString = lineValue == null ? string.Empty : lineValue.ToString();

				// Assign a landing point for the user to land on.
				bool isDateWithMatch = (filterMethodRow != null && !filterMethodRow["LookupDisplayMember"].Equals("description")) ||
										(!string.IsNullOrEmpty(filterMethodWordingForDate) &&
										lineValueString.EndsWith(filterMethodWordingForDate, StringComparison.Ordinal));
				// The first candidate is the fallback; a later candidate replaces it whenever it
				// is a non-description lookup or matches the date wording, so the last such match
				// wins.
				if (groupItemIDMatch == -1 || isDateWithMatch)
				{
					groupItemIDMatch = (int)filterMethodOption.Cells["ItemID"].Value;
				}
			}

			// Returns -1 only when no row has this ItemID and no non-filter row shares the base
			// type.
			return groupItemIDMatch;
		}

		/// <summary>
		/// Gets the filter ID from item ID.
		/// </summary>
		/// <param name="itemID">The item ID.</param>
		/// <returns>ID of the filter associated with the itemID or -1 as no associated FilterID exists.</returns>
		protected int GetFilterIDFromItemID(int itemID)
		{
			foreach (UltraGridRow r in _filterByCombo.Rows)
			{
				// Only saved-filter rows match; -1 means the item is not a saved filter.
				if (r.Cells["ItemID"].Value.Equals(itemID) && (bool)r.Cells["IsFilter"].Value)
				{
					return (int)r.Cells["FilterID"].Value;
				}
			}

			return -1;
		}

		/// <summary>
		/// Gets the item ID from default filter parms.
		/// </summary>
		/// <param name="defaultFilterArgs">The default filter row.</param>
		/// <returns>The item ID or <c>null</c> if we couldn't figure out the corresponding item ID.</returns>
		protected int? GetItemIdFromDefaultFilterArgs(IDefaultFilterArgs defaultFilterArgs)
		{
			int? itemIdToReturn = null;

			if (defaultFilterArgs != null)
			{
				foreach (UltraGridRow r in _filterByCombo.Rows)
				{
					if (defaultFilterArgs.FilterBaseTypeId.HasValue &&
						!r.Cells["FilterBaseTypeID"].Value.Equals(defaultFilterArgs.FilterBaseTypeId.Value))
					{
						continue;
					}

					if (defaultFilterArgs.FilterRangeTypeId.HasValue &&
						!r.Cells["FilterRangeTypeID"].Value.Equals(defaultFilterArgs.FilterRangeTypeId.Value))
					{
						continue;
					}

					// The last matching non-filter row wins; null when no row matches or args are
					// null.
					if (!(bool)r.Cells["IsFilter"].Value)
					{
						itemIdToReturn = r.Cells["ItemID"].Value as int?;
					}
				}
			}

			return itemIdToReturn;
		}

		/// <summary>
		/// Initializes the component.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			this._filterByCombo = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this._filterMethodCombo = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			((System.ComponentModel.ISupportInitialize)(this._filterByCombo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._filterMethodCombo)).BeginInit();
			this.SuspendLayout();
			//
			// filterByCombo
			//
			this._filterByCombo.AllowShrinkingList = false;
			this._filterByCombo.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this._filterByCombo.Cursor = System.Windows.Forms.Cursors.Default;
			appearance22.BackColor = System.Drawing.SystemColors.Control;
			this._filterByCombo.DisplayLayout.Override.RowAlternateAppearance = appearance22;
			this._filterByCombo.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Default;
			this._filterByCombo.Location = new System.Drawing.Point(8, 0);
			this._filterByCombo.Name = "_filterByCombo";
			this._filterByCombo.RequireValidEntry = true;
			this._filterByCombo.Size = new System.Drawing.Size(100, 22);
			this._filterByCombo.TabIndex = 0;
			this._filterByCombo.RowSelected += this.FilterByComboOnRowSelected;
			this._filterByCombo.ValueChanged += this.FilterByComboValueChanged;
			//
			// filterMethodCombo
			//
			this._filterMethodCombo.AllowPopupMenu = false;
			this._filterMethodCombo.CharacterCasing = System.Windows.Forms.CharacterCasing.Normal;
			this._filterMethodCombo.Cursor = System.Windows.Forms.Cursors.Default;
			appearance23.BackColor = System.Drawing.SystemColors.Control;
			this._filterMethodCombo.DisplayLayout.Override.RowAlternateAppearance = appearance23;
			this._filterMethodCombo.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Default;
			this._filterMethodCombo.Location = new System.Drawing.Point(112, 0);
			this._filterMethodCombo.Name = "_filterMethodCombo";
			this._filterMethodCombo.Size = new System.Drawing.Size(151, 22);
			this._filterMethodCombo.TabIndex = 4;
			this._filterMethodCombo.Validating += this.FilterMethodComboValidating;
			this._filterMethodCombo.ValueChanged += this.FilterMethodComboValueChanged;
			//
			// SingleFilterControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._filterMethodCombo);
			this.Controls.Add(this._filterByCombo);
			this.Name = "SingleFilterControl";
			this.Size = new System.Drawing.Size(480, 24);
			((System.ComponentModel.ISupportInitialize)(this._filterByCombo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._filterMethodCombo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Defaults the state of the current to empty.
		/// </summary>
		private void DefaultCurrentToEmptyState()
		{
			_current.IsMethodAll = false;
			_current.SetFilterRangeTypeIDNull();
			_current.SetSubfilterFilterIDNull();
			_current.FromValue = "";
			_current.ToValue = "";
		}

		/// <summary>
		/// Removes the control.
		/// </summary>
		/// <param name="control">The control.</param>
		private void RemoveControl(Control control)
		{
			ControlCollection _controls = Controls;
			// Only controls still in the collection are disposed, so a removed control is not
			// disposed twice here.
			if (control != null && _controls.Contains(control))
			{
				_controls.Remove(control);
				control.Dispose();
			}
		}

		/// <summary>
		/// Handles the SelectionChanged event of the SelectionControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void SelectionControlSelectionChanged(object sender, EventArgs e)
		{
			this.SelectionControlItemsChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Handles the InitializeLayout event of the filterMethodCombo control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs"/> instance containing the event data.</param>
		private static void FilterMethodComboInitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			e.Layout.Override.HeaderClickAction = HeaderClickAction.Select;
			// Sorting is reset and shown on the hidden Sort column, so items keep their Sort
			// order.
			e.Layout.Bands[0].SortedColumns.Clear();

			foreach (UltraGridColumn c in e.Layout.Bands[0].Columns)
			{
				if (c.Key != "Description")
				{
					c.Hidden = true;
					if (c.Key == "Sort")
					{
						c.SortIndicator = SortIndicator.Ascending;
					}
				}
			}
		}

		/// <summary>
		/// Handles the ValueChanged event of the filterByCombo control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void FilterByComboValueChanged(object sender, EventArgs e)
		{
			object newFilterBaseTypeID = _filterByCombo.Value;
			object oldFilterBaseTypeID = GetCurrentFilterBaseTypeID();
			int oldItemID = GetCurrentItemID();

			bool isCurrentUnattachedToDataSource = _current.RowState == DataRowState.Detached || _current.IsFilterBaseTypeIDNull();
			// The block runs when exactly one of "no active row" and "current row has no base
			// type" holds, or when the active item differs from the one seen on the last change;
			// the item check catches a switch between two items that share a base type ID.
			if ((oldFilterBaseTypeID == null) ^ isCurrentUnattachedToDataSource || oldItemID != _oldItemID)
			{
				if (oldFilterBaseTypeID == null || newFilterBaseTypeID.Equals(-1))
				{
					_current.SetFilterBaseTypeIDNull();
				}
				else
				{
					// If current row was already storing same filter selection do not blank out the values.
					if (_current["FilterBaseTypeID"].GetType() != typeof(int) ||
														_current.FilterBaseTypeID != (int)oldFilterBaseTypeID)
					{
						// Values are blanked only for a line inside a FilterContainer whose row
						// has pending changes, so an unchanged row loaded from storage keeps its
						// values.
						if (_isInFilterContainer && _current.RowState != DataRowState.Unchanged)
						{
							DefaultCurrentToEmptyState();
						}

						_current.FilterBaseTypeID = (int)oldFilterBaseTypeID;
					}
				}

				ResetFilterMethods();
			}

			// Recorded after the comparison above, so the next ValueChanged compares against the
			// item active now.
			_oldItemID = GetCurrentItemID();

			// The global hook runs on every value change, including those where nothing above was
			// reset.
			DefaultFilterValues?.Invoke(this);
		}

		private void FilterByComboOnRowSelected(object sender, RowSelectedEventArgs rowSelectedEventArgs)
		{
			if (FilterByCombo.SelectedRow == null && !string.IsNullOrEmpty(FilterByCombo.Text))
			{
				// Deferred so the clear runs after the combo finishes its row change.
				this.BeginInvoke(new Action(() => { HandleFilterByComboCleared(this, EventArgs.Empty); }));
			}
		}

		/// <summary>
		/// Handles the ValueChanged event of the filterMethodCombo control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected void FilterMethodComboValueChanged(object sender, EventArgs e)
		{
			if (_filterMethodCombo.Value != null)
			{
				if (_current["IsMethodAll"].GetType() != typeof(bool) || !_current.IsMethodAll)
				{
					_current.IsMethodAll = false;
				}

				bool valueBeingPreserved = false;
				FilterMethodListItem filterMethodListItem = GetSelectedItemFromFilterMethod();

				// An empty method text drops the value controls from the collection without
				// disposing them and detaches the selection handler.
				if (_filterMethodCombo.Text.Length == 0)
				{
					Controls.Remove((Control)FromControl);
					Controls.Remove((Control)ToControl);

					if (_selectionControl != null)
					{
						_selectionControl.SelectionChanged -= SelectionControlSelectionChanged;
					}

					if (_selectionControl != null)
					{
						Controls.Remove((Control)_selectionControl);
					}
				}
				else if (filterMethodListItem != null)
				{
					FilterMethod comboFilterMethod = filterMethodListItem.FilterMethod;

					if (RequiresSingleControl(comboFilterMethod))
					{
						// The old value is read before RemoveSelectControls may dispose the From
						// control, so it can carry over when switching between single-value
						// methods.
						object existingValue = FromControl == null ? null : FromControl.Value;

						RemoveSelectControls(comboFilterMethod);
						bool isVisible = Visible;

						bool bRangeComboBox = false;
						IValueControl control;

						// A filter-by row with a range type uses a lookup range control instead of
						// the plain single control; that control is placed by GetRangeControl, so
						// it is not added again below.
						if (_filterByCombo.SelectedRow != null && !(-1).Equals(_filterByCombo.SelectedRow.Cells["FilterRangeTypeID"].Value))
						{
							bRangeComboBox = true;
							string lookupDisplayMember = DetermineLookupNameForRange(filterMethodListItem);
							control = GetRangeControl(_current.FilterBaseTypeRow, lookupDisplayMember, _filterMethodCombo, FromControlTabIndex,
								FilterControlUsage.FromSingle);
						}
						else
						{
							control = GetSingleControl(_current.FilterBaseTypeRow);
						}

						AddNullableTextToControl(control, ControlStrings.SingleFilterControl_SelectNullText);

						// During loading the value comes from the row; otherwise a preserved value
						// is carried into the new control.
						if (_isLoadingNuget && control != null)
						{
							SetComboData(filterMethodListItem.FilterRangeTypeID, control, _current.FromValue, _current.ToValue);
						}
						else if (existingValue != null && !existingValue.Equals(DBNull.Value) && control != null)
						{
							valueBeingPreserved = true;
							control.Value = existingValue;
						}

						if (!bRangeComboBox)
						{
							AddControlToCollection((Control)control, _filterMethodCombo, FromControlTabIndex, isVisible);
						}

						// Store the method's operator in the current row.
						_current.ToValue = FilterMethodHelper.ConvertToOperator(comboFilterMethod);

						FromControl = control;
					}
					else if (RequiresNoControls(comboFilterMethod))
					{
						RemoveSelectControls(comboFilterMethod);
					}
					else if (comboFilterMethod == FilterMethod.Range)
					{
						string lastLookupDisplayMember = DetermineLookupNameForRange(filterMethodListItem);

						RemoveSelectControls(FilterMethod.Range);
						FromControl = GetRangeControl(_current.FilterBaseTypeRow, lastLookupDisplayMember, _filterMethodCombo, FromControlTabIndex, FilterControlUsage.FromRange);
						// The To control is placed to the right of the From control, so From must
						// be created first.
						ToControl = GetRangeControl(_current.FilterBaseTypeRow, lastLookupDisplayMember, (Control)_fromControl, ToControlTabIndex, FilterControlUsage.ToRange);

						FilterDynamicDateValueFromControl fromControl = FromControl as FilterDynamicDateValueFromControl;
						FilterDynamicDateValueToControl toControl = ToControl as FilterDynamicDateValueToControl;

						// Dynamic-date pairs are linked to each other and handle their own null
						// text; other pairs get From and To prompts.
						if (fromControl != null && toControl != null)
						{
							fromControl.ToControl = toControl;
						}
						else
						{
							AddNullableTextToControl(FromControl, ControlStrings.SingleFilterControl_FromNullText);
							AddNullableTextToControl(ToControl, ControlStrings.SingleFilterControl_ToNullText);
						}

						if (_isLoadingNuget)
						{
							// During loading both controls receive the row's ToValue as the marker
							// that decides text versus value assignment in SetComboData.
							SetComboData(filterMethodListItem.FilterRangeTypeID, FromControl, _current.IsFromValueNull() ? string.Empty : _current.FromValue, _current.ToValue);
							SetComboData(filterMethodListItem.FilterRangeTypeID, ToControl, _current.IsToValueNull() ? string.Empty : _current.ToValue, _current.ToValue);
						}
					}
					else if (comboFilterMethod == FilterMethod.Filter)
					{
						RemoveSelectControls(FilterMethod.Filter);
						bool isVisible = Visible;

						// The subfilter list is built from the selected method's FilterID, which
						// for IsInTheFilter holds the subfilter's filter type.
						IValueControl control =
							ControlFactory.GetSubfilterControl(GetSelectedItemFromFilterMethod().FilterID,
															   _current.FilterID);

						if (_isLoadingNuget)
						{
							control.Value = _current.SubfilterFilterID;
						}

						UltraCombo ultraCombo = control as UltraCombo;
						if (ultraCombo != null)
						{
							NullableTextComboController controller = new NullableTextComboController(ultraCombo, this,
																					ControlStrings.FilterSingleLine_FilterNullText,
																					false,
																					null);
							controller.RefreshCurrentState();
						}

						AddControlToCollection((Control)control, _filterMethodCombo, FromControlTabIndex, isVisible);
						FromControl = control;
					}
					else if (comboFilterMethod == FilterMethod.Selected)
					{
						RemoveSelectControls(FilterMethod.Selected);
						bool isVisible = Visible;

						IMultipleSelectionControl control = GetSelectedControl(_current);
						AddControlToCollection((Control)control, _filterMethodCombo, SelectedControlTabIndex, isVisible);

						SelectionControl = control;
					}
				}

				// Runs after the controls are built; it does nothing while loading and keeps
				// FromValue when a value was carried over.
				ClearCurrentRecordDueToFilterMethodChanging(filterMethodListItem, valueBeingPreserved);

				// A carried-over value is a complete filter, so applying it right away needs no
				// further input.
				if (valueBeingPreserved)
				{
					FireRaiseApplyFilterEvent(false);
				}
			}
			else
			{
				RemoveSelectControls(FilterMethod.Empty);
			}

			// New child controls need the KeyDown forwarding, so registration follows every
			// change; the remove-then-add keeps one handler per control.
			RegisterChildControlKeyStrokeEvents();
		}

		/// <summary>
		/// Updates the null text.
		/// </summary>
		private void UpdateNullText()
		{
			if (this._filterMethodCombo.Text.Length != 0)
			{
				FilterMethodListItem filterMethodListItem = GetSelectedItemFromFilterMethod();
				if (filterMethodListItem != null)
				{
					FilterMethod comboFilterMethod = filterMethodListItem.FilterMethod;

					if (RequiresSingleControl(comboFilterMethod))
					{
						UpdateNullableTextToControl(FromControl, ControlStrings.SingleFilterControl_SelectNullText);
					}
					else if (comboFilterMethod == FilterMethod.Range)
					{
						FilterDynamicDateValueFromControl fromControl = FromControl as FilterDynamicDateValueFromControl;
						FilterDynamicDateValueToControl toControl = ToControl as FilterDynamicDateValueToControl;

						if (fromControl == null || toControl == null)
						{
							UpdateNullableTextToControl(FromControl, ControlStrings.SingleFilterControl_FromNullText);
							UpdateNullableTextToControl(ToControl, ControlStrings.SingleFilterControl_ToNullText);
						}
					}
					else if (comboFilterMethod == FilterMethod.Filter)
					{
						UpdateNullableTextToControl(FromControl, ControlStrings.FilterSingleLine_FilterNullText);
					}
				}
			}
		}

		/// <summary>
		/// Sets the combo data.
		/// </summary>
		/// <param name="filterRangeTypeId">The filter range type id.</param>
		/// <param name="control">The control.</param>
		/// <param name="fromValue">From value.</param>
		/// <param name="toValue">To value.</param>
		private static void SetComboData(int filterRangeTypeId, IValueControl control, string fromValue, string toValue)
		{
			try
			{
				// A range line with a stored ToValue is restored by text (the range lookup shows
				// it); otherwise an integer-looking value is set as int, so "42" becomes 42 while
				// "abc" stays a string.
				if (filterRangeTypeId != -1 && !string.IsNullOrEmpty(toValue))
				{
					control.Text = fromValue;
				}
				else
				{
					int fromInt;
					if (Int32.TryParse(fromValue, NumberStyles.Integer, Formatter.CurrentCulture, out fromInt))
					{
						control.Value = fromInt;
					}
					else
					{
						control.Value = fromValue;
					}
				}
			}
			catch (FormatException)
			{
				control.Value = null;
			}
			catch (InvalidCastException)
			{
				control.Value = null;
			}
		}

		/// <summary>
		/// Gets the selected item from filter method.
		/// </summary>
		/// <returns>The selected item in the filter method combobox.</returns>
		protected FilterMethodListItem GetSelectedItemFromFilterMethod()
		{
			// Lookup order: the selected row, then the value as an operator, then as a display
			// text.
			if (_filterMethodCombo.SelectedRow != null)
			{
				return _filterMethodCombo.SelectedRow.ListObject as FilterMethodListItem;
			}

			if (_filterMethodCombo.Value == null)
			{
				return null;
			}

			string valueString = Convert.ToString(_filterMethodCombo.Value, Formatter.CurrentCulture);

			foreach (FilterMethodListItem filterMethodListItem2 in _filterMethodItems)
			{
				// "[Operator:Single]" is matched to the Single item even when that item's own
				// operator string differs.
				if (valueString == "[Operator:Single]" && filterMethodListItem2.FilterMethod == FilterMethod.Single)
				{
					return filterMethodListItem2;
				}

				if (filterMethodListItem2.MethodOperator == valueString)
				{
					return filterMethodListItem2;
				}
			}

			foreach (FilterMethodListItem filterMethodListItem2 in _filterMethodItems)
			{
				// The "Is" display text also selects Single, because Single and IsMethod share
				// that display string.
				if (valueString == ConvertToDisplayString(FilterMethod.Is) && filterMethodListItem2.FilterMethod == FilterMethod.Single)
				{
					return filterMethodListItem2;
				}

				if (filterMethodListItem2.Description == valueString)
				{
					return filterMethodListItem2;
				}
			}

			return null;
		}

		/// <summary>
		/// Creating graphical representation objects that represent control options (like FilterMethod.Selected)
		/// might invalidate the currently visible controls we will need to update these controls.
		/// </summary>
		protected internal void RemoveControlsToForceRecreate()
		{
			FromControl = null;
			ToControl = null;

			if (SelectionControl != null)
			{
				SelectionControl = null;
				RemoveSelectionRows();
			}
		}

		/// <summary>
		/// Determines the name of the lookup display member to use based on the Filter Method. "description" is the default.
		/// </summary>
		private static string DetermineLookupNameForRange(FilterMethodListItem filterMethodListItem)
		{
			if (filterMethodListItem != null && !string.IsNullOrEmpty(filterMethodListItem.LookupDisplayMember))
			{
				return filterMethodListItem.LookupDisplayMember;
			}

			return "description";
		}

		/// <summary>
		/// Adds to a single combo the language-specific text strings.
		/// </summary>
		/// <param name="singleCombo">Constructed combo.</param>
		/// <param name="nullableText">Text that will appear when the combo has no selected item.</param>
		private void AddNullableTextToControl(IValueControl singleCombo, string nullableText)
		{
			UltraCombo singleComboAsCombobox = singleCombo as UltraCombo;
			UltraTextEditor singleComboAsTextBox = singleCombo as UltraTextEditor;

			if (singleComboAsCombobox != null)
			{
				NullableTextComboController singleComboNullableTextController = new NullableTextComboController(singleComboAsCombobox, this, nullableText, false, null);

				singleComboNullableTextController.RefreshCurrentState();
			}
			else if (singleComboAsTextBox != null)
			{
				singleComboAsTextBox.NullText = nullableText;

				singleComboAsTextBox.NullTextAppearance = new Infragistics.Win.Appearance()
								{
									ForeColor = System.Drawing.Color.DarkGray
								};
			}
		}

		/// <summary>
		/// Updates the text for IsInTheFilter (ItemID == 0) to the language-specific text string.
		/// </summary>
		/// <param name="singleCombo">The single combo.</param>
		/// <param name="nullableText">The nullable text.</param>
		private void UpdateNullableTextToControl(IValueControl singleCombo, string nullableText)
		{
			UltraCombo singleComboAsCombobox = singleCombo as UltraCombo;
			UltraTextEditor singleComboAsTextBox = singleCombo as UltraTextEditor;

			if (singleComboAsCombobox != null)
			{
				singleComboAsCombobox.NullText = nullableText;
			}
			else if (singleComboAsTextBox != null)
			{
				singleComboAsTextBox.NullText = nullableText;
			}
		}

		/// <summary>
		/// Gets the range control.
		/// </summary>
		/// <param name="filterBaseTypeRow">The filter base type row.</param>
		/// <param name="lookupDisplayMember">The lookup display member.</param>
		/// <param name="afterControl">The after control.</param>
		/// <param name="tabIndex">Index of the tab.</param>
		/// <param name="filterControlUsage">The filter control usage.</param>
		private IValueControl GetRangeControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, string lookupDisplayMember, Control afterControl, int tabIndex,
			FilterControlUsage filterControlUsage)
		{
			bool isVisible = Visible;

			IValueControl control = CreateRangeControl(filterBaseTypeRow, lookupDisplayMember, filterControlUsage);

			AddControlToCollection((Control)control, afterControl, tabIndex, isVisible);

			return control;
		}

		/// <summary>
		/// Creates the range control.
		/// </summary>
		/// <param name="filterBaseTypeRow">The filter base type row.</param>
		/// <param name="lookupDisplayMember">The lookup display member.</param>
		/// <param name="filterControlUsage">The filter control usage.</param>
		private IValueControl CreateRangeControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, string lookupDisplayMember, FilterControlUsage filterControlUsage)
		{
			IValueControl control = null;

			string lookupListName = string.Empty;
			string lookupValueMember = string.Empty;

			if (filterBaseTypeRow != null)
			{
				lookupListName = filterBaseTypeRow.FilterLineTypeRow.LookupListName;
				lookupValueMember = filterBaseTypeRow.FilterLineTypeRow.LookupValueMember;
			}

			IFilterControlCreator controlCreator = ControlFactory as IFilterControlCreator;
			if (controlCreator != null && filterBaseTypeRow != null)
			{
				control = controlCreator.GetRangeControl(filterBaseTypeRow, lookupDisplayMember, filterControlUsage);
			}

			// FilterMethodInvalid from the creator means the method cannot be used here and no
			// control is built.
			if (control is FilterMethodInvalid)
			{
				return null;
			}

			// Give the control factory some help if we are going
			// to create a UltraCombo and we know the arrangement
			// of data it will expect.
			if (controlCreator == null)
			{
				control = ControlFactory.GetRangeControl(
					lookupListName, lookupValueMember, lookupDisplayMember, filterControlUsage);
			}

			UltraCombo ultraCombo = control as UltraCombo;
			if (ultraCombo != null)
			{
				// String columns sort in natural order, so "Item 2" comes before "Item 10".
				foreach (UltraGridColumn col in ultraCombo.DisplayLayout.Bands[0].Columns)
				{
					if (col.DataType == typeof(string))
					{
						col.SortComparer = new NaturalOrderGridComparer();
					}
				}
			}

			return control;
		}

		/// <summary>
		/// Handles the Validating event of the SingleFilterControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		private void SingleFilterControlValidating(object sender, CancelEventArgs e)
		{
			// Reset on each validation; the line is saved only when it passes.
			_isValid = true;

			if (_filterMethodCombo.Visible)
			{
				if (_filterMethodCombo.Value != null)
				{
					FilterMethodListItem filterMethodListItem = GetSelectedItemFromFilterMethod();
					if (filterMethodListItem == null)
					{
						_isValid = false;
					}
					else if (RequiresSingleControl(filterMethodListItem.FilterMethod) || (filterMethodListItem.FilterMethod == FilterMethod.Filter))
					{
						// Single-value and subfilter methods need a value in the From control; any
						// other method is saved without one.
						if (FromControl.Value == null)
						{
							_isValid = false;
						}
					}

					if (_isValid)
					{
						SaveFilterLineValues(filterMethodListItem);
						_isValid = true;
					}
				}
				else
				{
					_isValid = false;
				}
			}
			else if (_filterByCombo.DisplayLayout.Bands[0].Columns.Exists("IsFilter") &&
					_filterByCombo.SelectedRow != null &&
					(bool)_filterByCombo.SelectedRow.Cells["IsFilter"].Value)
			{
				SaveFilterLineValues(GetSelectedItemFromFilterMethod());
				_isValid = true;
			}
		}

		/// <summary>
		/// Handles the Validating event of the filterMethodCombo control. Just removes includes behind controls as current
		/// FilterBaseTypeRow is no longer valid (Selected itemID has come up empty) or FilterMethod not applicable.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
		private void FilterMethodComboValidating(object sender, CancelEventArgs e)
		{
			if (_filterMethodCombo.Value == null)
			{
				RemoveSelectControls(FilterMethod.Empty);
			}
		}

		/// <summary>
		/// Handles the KeyDown event of the SubControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		protected void SubControlKeyDown(object sender, KeyEventArgs e)
		{
			if (ControlKeyDown != null)
			{
				this.ControlKeyDown(sender, e);
			}
		}

		/// <summary>
		/// Get FilterOnTheFlyStarter pointing to appropriate info based on the filter that
		/// was chosen from the FilterByCombo.
		/// </summary>
		/// <param name="filterTypeKeyObject">Information about the FilterType that is also stored in the FilterBaseType ID column.</param>
		/// <param name="filterDescriptionOverride">Any string to use in the add new dialog's title bar.</param>
		/// <returns>Returns an appropriately populated FilterOnTheFlyStarter.</returns>
		private static OnTheFlyStarter GetFilterOnTheFlyStarter(object filterTypeKeyObject,
										 string filterDescriptionOverride)
		{
			// The filter type is cast to int only when the setup screen is requested.
			return new OnTheFlyStarter(delegate(object b) { return FilterSetupControl.GetFilterSetupScreen((int)filterTypeKeyObject, filterDescriptionOverride); });
		}

		/// <summary>
		/// Handles the ContextMenuPopup event of the filterByCombo control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TelveTro.Common.Controls.Grid.ItemContextMenuPopupEventArgs"/> instance containing the event data.</param>
		private static void FilterByComboItemContextMenuPopup(object sender, ItemContextMenuPopupEventArgs e)
		{
			UltraGridRow ultraGridRow = e.ItemValue as UltraGridRow;
			if (ultraGridRow != null)
			{
				object isFilter = ultraGridRow.Cells["IsFilter"].Value;
				// The popup menu applies only to rows that are saved filters.
				e.IsValidRow = isFilter is bool && isFilter.Equals(true);
			}
		}

		/// <summary>
		/// Handles the Click event of the popupMenuAdd control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TelveTro.Common.Controls.Grid.AddNewItemEventArgs"/> instance containing the event data.</param>
		private void FilterByAddItemClick(object sender, AddNewItemEventArgs e)
		{
			bool hideNotAvailablePrompt;

			KickOffOnTheFlyOperation(_filterTypeID, FilterOnTheFlyHelper.Action.Add, e.NewItem, out hideNotAvailablePrompt);
			e.HideNotAvailablePrompt = hideNotAvailablePrompt;
		}

		/// <summary>
		/// Handles the Click event of the popupMenuEdit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TelveTro.Common.Controls.Grid.EditExistingItemEventArgs"/> instance containing the event data.</param>
		private void FilterByEditItemClick(object sender, EditExistingItemEventArgs e)
		{
			//! Figure out the filterID we need to edit. In the generic environment FilterBaseType IDs can be 0.
			int filterId = -1;
			// With a filter type of 0 or less, or a non-int item, filterId stays -1 and
			// KickOffOnTheFlyOperation does nothing.
			if (_filterTypeID > 0 && e.ItemValue is int)
			{
				filterId = GetFilterIDFromItemID((int)e.ItemValue);
			}

			bool hideNotAvailablePrompty;

			KickOffOnTheFlyOperation(filterId, FilterOnTheFlyHelper.Action.Edit, filterId, out hideNotAvailablePrompty);
		}

		/// <summary>
		/// Handles the Click event of the PopupMenuDelete control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TelveTro.Common.Controls.Grid.EditExistingItemEventArgs"/> instance containing the event data.</param>
		private void FilterByDeleteItemClick(object sender, EditExistingItemEventArgs e)
		{
			//! Figure out the filterID we need to delete. In the generic environment FilterBaseType IDs can be 0.
			int filterId = -1;
			if (this._filterTypeID > 0 && e.ItemValue is int)
			{
				filterId = GetFilterIDFromItemID((int)e.ItemValue);
			}

			bool hideNotAvailablePrompt;

			KickOffOnTheFlyOperation(filterId, FilterOnTheFlyHelper.Action.Delete, filterId, out hideNotAvailablePrompt);
		}

		/// <summary>
		/// Kick off some operation (cmdAdd, cmdEdit, or cmdDelete) based on what the user did.
		/// </summary>
		/// <param name="filterId">The ID of the associated filter. This is used to figure out what type of filter should
		/// be shown and what filter should be manipulated. If the ID is not greater than 0 the method
		/// just returns.</param>
		/// <param name="action">The type of operation we want to corral. This is really simple at this point
		/// and demonstrates the perfect opportunity for replacement because we really just have enough
		/// information to invoke one of the three instance methods.</param>
		/// <param name="itemValue">This is the ItemValue that we will pass to PerformAction. When the operation is an Edit,
		/// the ItemValue should really be the FilterID so that another value is passed as itemValue besides
		/// FilterID.</param>
		/// <param name="hideNotAvailablePrompt">Indicates whether to show the "No FilterSetup defined to add a new filter." message</param>
		private void KickOffOnTheFlyOperation(int filterId, FilterOnTheFlyHelper.Action action, object itemValue, out bool hideNotAvailablePrompt)
		{
			hideNotAvailablePrompt = false;
			// IDs of 0 or less start nothing and leave the prompt visible.
			if (filterId <= 0)
			{
				return;
			}

			OnTheFlyStarter onTheFlyStarter = GetFilterOnTheFlyStarter(_filterTypeID, FilterDescriptionOverride);

			FilterOnTheFlyHelper filterOnTheFlyHelper = new FilterOnTheFlyHelper()
							{
								OnTheFlyStarter = onTheFlyStarter, ItemValue = itemValue, DownList = _filterByCombo,
								ActionToTake = action, TableName = "Filter"
							};

			FilterOnTheFlyEventArgs onTheFlyEventArgs = new FilterOnTheFlyEventArgs()
											{
												OnTheFlyHelper = filterOnTheFlyHelper
											};

			// A handler that sets Handled replaces PerformAction; the closing work below still
			// runs.
			OnTheFly?.Invoke(this, onTheFlyEventArgs);

			if (!onTheFlyEventArgs.Handled)
			{
				filterOnTheFlyHelper.PerformAction(this);
			}

			hideNotAvailablePrompt = filterOnTheFlyHelper.HideNotAvailablePrompt;

			bool doNotFinishOnTheFlyWork = false;
			Control parent = this.Parent;
			// Inside a DropDownSearchFilter the closing work is left to that control.
			while (parent != null)
			{
				if (parent as DropDownSearchFilter != null)
				{
					doNotFinishOnTheFlyWork = true;
					break;
				}

				parent = parent.Parent;
			}

			if (!doNotFinishOnTheFlyWork)
			{
				FinishOnTheFlyWork(filterOnTheFlyHelper);
			}
		}

		/// <summary>
		/// At the close of an OnTheFly activity reload the existing data and
		/// updated the FilterByCombo. Either row(s) may need to be updated,
		/// inserted, or removed.
		/// </summary>
		/// <param name="filterOnTheFlyHelper">Provides the embodiment on the work that
		/// was done.  Its properties will be set with information from the
		/// 	adding or eliting process.</param>
		internal void FinishOnTheFlyWork(FilterOnTheFlyHelper filterOnTheFlyHelper)
		{
			// After an edit the filter is reapplied; add and delete update the current value
			// instead.
			if (filterOnTheFlyHelper.ActionToTake == FilterOnTheFlyHelper.Action.Edit)
			{
				// Always reload the filter line because filter itself may have changed on us.
				FireRaiseApplyFilterEvent(false);
			}
			else
			{
				filterOnTheFlyHelper.UpdateCurrentValue();
			}
		}

		/// <summary>
		/// Updates a filter parent.
		/// </summary>
		/// <param name="control">The control thats the parent of the SingleFilterControl.</param>
		private static void RefreshFilterParent(Control control)
		{
			if (control != null)
			{
				ISupportsRefreshFilter supportsRefreshFilter = control as ISupportsRefreshFilter;
				if (supportsRefreshFilter != null)
				{
					supportsRefreshFilter.RefreshFilter();
				}

				foreach (Control subControl in control.Controls)
				{
					RefreshFilterParent(subControl);
				}
			}
		}

		/// <summary>
		/// Adds the control to the collection.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <param name="lastControl">The last control.</param>
		/// <param name="tabIndex">Index of the tab.</param>
		/// <param name="wasVisible">if set to <c>true</c> [was visible].</param>
		private void AddControlToCollection(Control control, Control lastControl, int tabIndex, bool wasVisible)
		{
			// Controls 100 pixels wide or narrower are widened to 102.
			control.Width = control.Width <= 100 ? 102 : control.Width;
			control.Location = NextControlLocation(lastControl);
			control.TabIndex = tabIndex;
			this.Controls.Add(control);

			// Parents are notified after the add, so the control has a parent chain to walk.
			SingleFilterControl.ApplySingleFilterControlAction(control);
		}

		/// <summary>
		/// Gets the current item ID. If there's no selected row then return -1.
		/// </summary>
		/// <returns>ItemID or -1 if no row selected.</returns>
		private int GetCurrentItemID()
		{
			int itemID = -1;

			if (_filterByCombo.ActiveRow != null)
			{
				itemID = (int)_filterByCombo.ActiveRow.Cells["ItemID"].Value;
			}

			return itemID;
		}

		/// <summary>
		/// Gets the current filter base type ID.	If there's no selected row then return null.
		/// </summary>
		/// <returns>Filter Base Type ID for the current FilterLineRow.</returns>
		private object GetCurrentFilterBaseTypeID()
		{
			object filterBaseTypeID = null;

			if (_filterByCombo.ActiveRow != null)
			{
				filterBaseTypeID = _filterByCombo.ActiveRow.Cells["FilterBaseTypeID"].Value;
			}

			return filterBaseTypeID;
		}

		/// <summary>
		/// Clears the current record.
		/// </summary>
		/// <param name="filterMethodListItem">The filter method list item that the caller intends this entry to process.</param>
		/// <param name="preservedFromValue">if set to <c>true</c> [from value canbe set from a filter method change that contiues along the same path].</param>
		private void ClearCurrentRecordDueToFilterMethodChanging(FilterMethodListItem filterMethodListItem, bool preservedFromValue)
		{
			// Skipped while loading so the row being loaded is not wiped by its own combo changes.
			if (_isLoadingNuget || filterMethodListItem == null)
			{
				return;
			}

			_current.IsMethodAll = false;
			_current.SetSubfilterFilterIDNull();
			if (!preservedFromValue)
			{
				_current.FromValue = "";
				_current.ToValue = "";

				// This only applies to not in the list of scenarios but selected is a given for now.
				if (filterMethodListItem.FilterMethod == FilterMethod.Range && filterMethodListItem.FilterRangeTypeID != -1)
				{
					_current.FilterRangeTypeID = filterMethodListItem.FilterRangeTypeID;
				}
				else
				{
					_current.SetFilterRangeTypeIDNull();
				}
			}
		}

		/// <summary>
		/// Reigster children controls to pass KeyDown events on to the event listner of this control.
		/// </summary>
		/// <param name="c">Control to attach value changed event to.</param>
		private void RegisterControlForKeyStrokeEvents(Control c)
		{
			if (c == null)
			{
				return;
			}

			c.KeyDown -= SubControlKeyDown;
			c.KeyDown += SubControlKeyDown;

			foreach (Control subControl in c.Controls)
			{
				RegisterControlForKeyStrokeEvents(subControl);
			}
		}

		#endregion Methods

		#region Nested Classes (1)

		/// <summary>
		/// MultipleSelectionTypes.LoadData to be used when loading the FilterSelectControl.
		/// </summary>
		public static MultipleSelectionTypes.LoadData FilterMultipleSelectionGlobal
		{
			get { return _filterMultipleSelectionGlobal; }
			set { _filterMultipleSelectionGlobal = value; }
		}

		/// <summary>
		/// Gets or sets value depending on complexity of the application using a filter selection.  By defaul NoSave will be
		/// used to load the filter selections.  Complex interfaces such as the Collation application we needed to use TempSave.
		/// </summary>
		/// <value>The filter multiple selection.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MultipleSelectionTypes.LoadData FilterMultipleSelection
		{
			get { return _filterMultipleSelection; }
			set { _filterMultipleSelection = value; }
		}

		/// <summary>
		/// Gets the selected control.
		/// </summary>
		/// <param name="filterLineRow">The filter line row.  The current control is being configured.</param>
		/// <returns>Returns a control that will implement the item collection when FilterMethod IsInTheList is selected.</returns>
		private IMultipleSelectionControl GetSelectedControl(FilterConfigurationDataSet.FilterLineRow filterLineRow)
		{
			string lookupListName = filterLineRow.FilterBaseTypeRow.FilterLineTypeRow.LookupListName;
			string lookupValueMember = filterLineRow.FilterBaseTypeRow.FilterLineTypeRow.LookupValueMember;
			int filterLineId = filterLineRow.FilterLineID;
			FilterConfigurationDataSet datasource = (FilterConfigurationDataSet)this._filterRow.Table.DataSet;

			IFilterControlCreator controlCreator = ControlFactory as IFilterControlCreator;

			IMultipleSelectionControl control = null;
			if (controlCreator != null)
			{
				control = controlCreator.GetSelectedControl(filterLineRow);
			}

			// FilterMethodInvalid means no list control for this line; a null from the creator
			// falls back to the plain factory.
			if (control is FilterMethodInvalid)
			{
				return null;
			}

			// Give the control factory some help if we are going
			// to create a UltraGrid and we know the arrangement
			// of data it will expect.
			if (control == null)
			{
				control = ControlFactory.GetSelectedControl(
									lookupListName, lookupValueMember, filterLineId, datasource);
			}

			if (control != null)
			{
				// The control's own setting wins over the global one.
				control.FilterMultipleSelection = FilterMultipleSelection ?? FilterMultipleSelectionGlobal;
			}

			return control;
		}

		/// <summary>
		/// Gets the single control.
		/// </summary>
		/// <param name="filterBaseTypeRow">The filter base type row.</param>
		/// <returns>The picked control based on the filter's look upcolumns.</returns>
		private IValueControl GetSingleControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
		{
			IValueControl control = null;

			IFilterControlCreator controlCreator = ControlFactory as IFilterControlCreator;
			if (controlCreator != null)
			{
				control = controlCreator.GetSingleControl(filterBaseTypeRow);
			}

			// FilterMethodInvalid yields null; a null from the creator falls back to the plain
			// factory built from the lookup names.
			if (control is FilterMethodInvalid)
			{
				return null;
			}

			// Give the control factory some help if we are going
			// to create a UltraCombo and we know the arrangement
			// of data it will expect.
			if (control == null)
			{
				control = ControlFactory.GetSingleControl(
										filterBaseTypeRow.FilterLineTypeRow.LookupListName,
										filterBaseTypeRow.FilterLineTypeRow.LookupValueMember);
			}

			return control;
		}

		/// <summary>
		/// Run a method if it exists on the referenced control or if not depth search up
		/// the parent chain for a method that will handle what needs to be done. This was
		/// built so that the mutiple selection control could do on a single selection what
		/// that particular filter control wanted to do.  This is a strange pattern. It could
		/// have used a delegate passed from the top of the tree to the bottom. You never know
		/// where a control will get used these days and so it might be to the filter control to decide
		/// it wishes to do a operation that wouldn't normally function well in a save filter area.
		/// If this repeats you need to add give the interface a method to handle the operation.
		/// </summary>
		/// <param name="control">The referenced control.</param>
		private static void ApplySingleFilterControlAction([NotNull] Control control)
		{
			// Every ISingleFilterControlUser up the parent chain gets the action, not only the
			// nearest.
			Control currentControl = control.Parent;
			bool implicitSearchLookUp = false;

			while (currentControl != null)
			{
				ISingleFilterControlUser singleFilterControlUser = currentControl as ISingleFilterControlUser;
				if (singleFilterControlUser != null)
				{
					singleFilterControlUser.SingleFilterControlAction(control);
				}

				currentControl = currentControl.Parent;

				// The SingleFilterControl is added to the ultimate parent after the DropDownSearchFilter,
				// the control it uses for lookup, so the parent chain ends before reaching it. Continue
				// the search from the drop down's adoptive parent.
				if (!implicitSearchLookUp && currentControl == null && control as SearchUltraTextEditor != null)
				{
					implicitSearchLookUp = true;
					DropDownSearchFilter dropDownSearchFilter = ((SearchUltraTextEditor)control).SearchEditorWithText.DropDownSearchFilter;
					if (dropDownSearchFilter != null)
					{
						Control adoptiveParent = dropDownSearchFilter.AdoptiveParent;
						if (adoptiveParent != control)
						{
							currentControl = adoptiveParent;
						}
					}
				}
			}
		}

		/// <summary>
		/// Determines whether the method passed is one that can be filterd by a single filter control.
		/// </summary>
		/// <param name="method">Filter method to be checked.</param>
		/// <returns><c>true</c> if this selected filter method can only be entered by one control.</returns>
		private static bool RequiresSingleControl(FilterMethod method)
		{
			return method == FilterMethod.Is ||
				method == FilterMethod.Single ||
				method == FilterMethod.IsNot ||
				method == FilterMethod.GreaterThan ||
				method == FilterMethod.GreaterThanEquals ||
				method == FilterMethod.LessThan ||
				method == FilterMethod.LessThanEquals;
		}

		private static bool RequiresNoControls(FilterMethod method)
		{
			return method == FilterMethod.IsBlank ||
				method == FilterMethod.IsNotBlank ||
				method == FilterMethod.IsSelected ||
				method == FilterMethod.IsNotSelected;
		}

		/// <summary>
		/// Removes the select rows from the dataset.
		/// </summary>
		private void RemoveSelectionRows()
		{
			if (_filterRow == null)
			{
				return;
			}

			// The filter uses the invariant culture so the ID is formatted without
			// culture-specific digits.
			foreach (DataRow row in _filterRow.Table.DataSet.Tables["FilterSelect"].Select(
				string.Format(CultureInfo.InvariantCulture, "FilterLineID = {0}", _current.FilterLineID)))
			{
				row.Delete();
			}
		}

		/// <summary>
		/// Generates the filter methods.
		/// </summary>
		/// <param name="filterLineRow">Row being used to setup the control the filter drop down (FilterByCombo)</param>
		/// <param name="filterBaseTypeRow">Row that may be stored on the parent filter line row.</param>
		private void GenerateFilterMethods(FilterConfigurationDataSet.FilterLineRow filterLineRow, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
		{
			// A line type with neither lookup list nor value member cannot be filtered on.
			if (filterBaseTypeRow.FilterLineTypeRow.LookupListName.Length == 0 &&
				filterBaseTypeRow.FilterLineTypeRow.LookupValueMember.Length == 0)
			{
				throw new InvalidOperationException("You are trying to use an invalid filter.");
			}

			// A keyword search is a non-range row whose filter column starts with "[KEY(" or
			// "ANY:[KEY("; it gets no greater/less-than methods.
			bool isKeyWordSearch = _filterByCombo.ActiveRow != null &&
								_filterByCombo.ActiveRow.Cells["FilterRangeTypeID"].Value.Equals(-1) &&
								(_filterByCombo.ActiveRow.Cells["FilterColumn"].Text.StartsWith(@"[KEY(", StringComparison.Ordinal) ||
								_filterByCombo.ActiveRow.Cells["FilterColumn"].Text.StartsWith(@"ANY:[KEY(", StringComparison.Ordinal));

			string lookupListName = filterBaseTypeRow.FilterLineTypeRow.LookupListName;
			string lookupValueMember = filterBaseTypeRow.FilterLineTypeRow.LookupValueMember;
			IEntity lookupEntity;
			// The return value is not checked; the entity is assumed to exist for every lookup
			// list in use.
			CommonServiceManager.CurrentDataService.TryGetEntity(lookupListName, out lookupEntity);

			DataColumnDescriptor columnDescriptor = lookupEntity.ColumnDescriptors[lookupValueMember];
			// Bit columns, or columns the DataColumnShouldUseCheckbox hook accepts, get only
			// selected / not-selected methods.
			bool shouldBeCheckbox = columnDescriptor != null && (columnDescriptor.DataType == SqlDbType.Bit ||
																(DataColumnShouldUseCheckbox != null && DataColumnShouldUseCheckbox(columnDescriptor)));

			// Each probe builds a throwaway control to learn whether the factory supports that
			// method; NeedSingleOrSelectedControl disposes it.
			if (NeedSingleOrSelectedControl(filterBaseTypeRow, null))
			{
				if (!shouldBeCheckbox)
				{
					_filterMethodItems.Add(MakeItem(FilterMethod.Single));
					_filterMethodItems.Add(MakeItem(FilterMethod.IsNot));
				}

				if (!isKeyWordSearch && !shouldBeCheckbox)
				{
					_filterMethodItems.Add(MakeItem(FilterMethod.GreaterThan));
					_filterMethodItems.Add(MakeItem(FilterMethod.GreaterThanEquals));
					_filterMethodItems.Add(MakeItem(FilterMethod.LessThan));
					_filterMethodItems.Add(MakeItem(FilterMethod.LessThanEquals));
				}

				if (!shouldBeCheckbox && SupportBlankNotBlankFiltering())
				{
					_filterMethodItems.Add(MakeItem(FilterMethod.IsBlank));
					_filterMethodItems.Add(MakeItem(FilterMethod.IsNotBlank));
				}

				if (shouldBeCheckbox)
				{
					_filterMethodItems.Add(MakeItem(FilterMethod.IsSelected));
					_filterMethodItems.Add(MakeItem(FilterMethod.IsNotSelected));
				}
			}

			// If a column needs a single or selected control it can't possibly require a mulitple selection.
			if (NeedSingleOrSelectedControl(null, filterLineRow))
			{
				_filterMethodItems.Add(MakeItem(FilterMethod.Selected));
			}

			if (!shouldBeCheckbox)
			{
				int filterLineTypeID = filterBaseTypeRow.FilterLineTypeID;

				// IsInTheRange is offered only when the line type has range types and the factory
				// can build a range control for it.
				if (filterLineRow.Table.DataSet.Tables["FilterRangeType"].Select(
						string.Format(new DataSetExpressionFormatter(),
						"FilterLineTypeID = {0}",
						filterLineTypeID)).Length != 0)
				{
					string currentDisplayMember = string.Empty;
					if (_filterByCombo.ActiveRow != null)
					{
						currentDisplayMember = (string)_filterByCombo.ActiveRow.Cells["LookupDisplayMember"].Value;
					}

					IValueControl control = CreateRangeControl(filterBaseTypeRow, currentDisplayMember, FilterControlUsage.FromRange);
					if (control != null)
					{
						_filterMethodItems.Add(MakeItem(FilterMethod.Range));
					}
				}
			}

			if (!shouldBeCheckbox && !filterBaseTypeRow.FilterLineTypeRow.IsSubfilterFilterTypeIDNull())
			{
				int subfilterFilterTypeID = filterBaseTypeRow.FilterLineTypeRow.SubfilterFilterTypeID;

				_filterMethodItems.Add(MakeItem(FilterMethod.Filter, subfilterFilterTypeID));
			}
		}

		private bool SupportBlankNotBlankFiltering()
		{
			//! Blank/not blank logic to be is only supported if searching on a column as opposed to the Display Lookup Value.
			//! KEY and WITHIN logic search columns and always support blank/not blank logic since they are string types.
			//! ANY logic supports searching against both the base column and the LookupValueClause (display value.)
			//! via the SubConstraints property.
			if (FilterByCombo.ActiveRow == null)
			{
				return false;
			}

			// Any range row supports blank checks; a non-range row does so only when it is not a
			// plain key search on its own lookup list.
			if (!FilterByCombo.ActiveRow.Cells["FilterRangeTypeID"].Value.Equals(-1))
			{
				return true;
			}

			FilterConfigurationDataSet.FilterBaseTypeRow filterBaseType =
				((FilterConfigurationDataSet)_current.Table.DataSet).FilterBaseType.FindByFilterBaseTypeID(
						(int)FilterByCombo.ActiveRow.Cells["FilterBaseTypeID"].Value);
			if (filterBaseType == null)
			{
				return false;
			}

			FilterConfigurationDataSet.FilterLineTypeRow filterLineType = filterBaseType.FilterLineTypeRow;
			if (filterLineType == null)
			{
				return false;
			}

			// A subfilter of a different filter type supports blank checks; one of this control's
			// own type falls through to the key test.
			if (!filterLineType.IsSubfilterFilterTypeIDNull() && filterLineType.SubfilterFilterTypeID != _filterTypeID)
			{
				return true;
			}

			// For example, lookup list "Customer" gives "[KEY(Customer)]"; only a filter column
			// equal to that lacks blank checks.
			string matchString = StringFormatter.Format(@"[KEY({0})]", new[] { filterLineType.LookupListName });
			if (filterBaseType.FilterColumn != matchString)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// This code was extracted from the GenerateMethods method unchanged to make use of a method.
		/// </summary>
		/// <param name="filterMethod">Filter method to use when creating the item.</param>
		/// <param name="filterTypeID">FilterTypeID is used to create the lookup.</param>
		/// <returns>Returns a FilterMethodListItem with data from the FilterType and the method passed as a parameter.</returns>
		private FilterMethodListItem MakeItem(FilterMethod filterMethod, int filterTypeID = 0)
		{
			// With no active row the item gets range type 0 and an empty lookup display member.
			int filterRangeTypeId = 0;
			string lookupDisplayMember = string.Empty;
			if (_filterByCombo.ActiveRow != null)
			{
				filterRangeTypeId = (int)_filterByCombo.ActiveRow.Cells["FilterRangeTypeID"].Value;
				lookupDisplayMember = (string)_filterByCombo.ActiveRow.Cells["LookupDisplayMember"].Value;
			}

			FilterMethodListItem item = new FilterMethodListItem(
				filterMethod, ConvertToDisplayString, lookupDisplayMember,
				FilterMethodHelper.ConvertToOperator, filterTypeID,
				filterRangeTypeId);

			return item;
		}

		/// <summary>
		/// This code was extracted from the GenerateMethods method unchanged to make use of a method.
		/// </summary>
		/// <param name="filterBaseTypeRow">Optional parameter for determining whether a single control is required.</param>
		/// <param name="filterLineRow">Optional parameter for determining whether a select control is required.</param>
		/// <returns>Returns whether the control creator determining a single or select control would exist for the fields of interest.</returns>
		private bool NeedSingleOrSelectedControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow, FilterConfigurationDataSet.FilterLineRow filterLineRow)
		{
			object singleOrSelectedControl = null;

			try
			{
				if (filterBaseTypeRow != null)
				{
					singleOrSelectedControl = GetSingleControl(filterBaseTypeRow);
				}
				else if (filterLineRow != null)
				{
					singleOrSelectedControl = GetSelectedControl(filterLineRow);
				}

				return singleOrSelectedControl != null;
			}
			finally
			{
				// The probe control is disposed even when a factory call throws, so no handle
				// leaks.
				Control controlToDispose = singleOrSelectedControl as Control;
				if (controlToDispose != null)
				{
					controlToDispose.Dispose();
				}
			}
		}

		#endregion Nested Classes
	}
}
