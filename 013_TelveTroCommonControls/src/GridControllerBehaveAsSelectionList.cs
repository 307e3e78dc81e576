/*
 * Configures an Infragistics UltraGrid as a read-only, single-row selection list and hooks its
 * InitializeLayout event. Each layout event posts InitializeLayoutLater to the grid's message
 * queue. That later step runs only for a CommonPreferenceGrid that has no GridSettings yet. It
 * applies a default sort when saved settings allow, starts the optional data pager, and then
 * stores the settings object, which stops later layout events from repeating the work.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Settings.Client;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls {
	public class GridControllerBehaveAsSelectionList {
		private readonly UltraGrid _grid;
		private readonly string _gridSettingName;
		private readonly string _idColumnToSortOn;
		private readonly IDataPager _dataPager;
		private readonly Func<bool> _okayToInitializeDataPager;

		/// <summary>
		/// dataPager may be null, in which case no paging is started. A null
		/// okayToInitializeDataPager counts as permission to initialize the pager.
		/// </summary>
		public GridControllerBehaveAsSelectionList(UltraGrid grid, string gridSettingName, string idColumnToSortOn, IDataPager dataPager, Func<bool> okayToInitializeDataPager) {
			_grid = grid;
			_gridSettingName = gridSettingName;
			_idColumnToSortOn = idColumnToSortOn;
			_dataPager = dataPager;
			_okayToInitializeDataPager = okayToInitializeDataPager;

			_grid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			_grid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
			_grid.DisplayLayout.AddNewBox.Prompt = "Add ...";
			_grid.DisplayLayout.GroupByBox.Prompt = "Drag a column header here to group by that column.";
			_grid.DisplayLayout.MaxColScrollRegions = 1;
			_grid.DisplayLayout.MaxRowScrollRegions = 1;
			_grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;
			_grid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
			_grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
			_grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
			_grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
			// ExternalSortSingle lets a header click mark one column as sorted, but the grid does
			// not reorder rows itself; sorting is left to code outside the grid.
			_grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortSingle;
			_grid.DisplayLayout.Override.NullText = "";

			Infragistics.Win.Appearance r = new Infragistics.Win.Appearance();
			r.BackColor = System.Drawing.SystemColors.Control;
			_grid.DisplayLayout.Override.RowAlternateAppearance = r;
			
			Infragistics.Win.Appearance a = new Infragistics.Win.Appearance();
			a.BackColor = System.Drawing.SystemColors.Window;
			a.BorderColor = System.Drawing.SystemColors.ControlDark;
			_grid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
			_grid.DisplayLayout.Override.RowAppearance = a;
			_grid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
			_grid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
			_grid.DisplayLayout.Override.RowSizingArea = RowSizingArea.RowSelectorsOnly;
			_grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
			_grid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
			_grid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
			_grid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
			_grid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
			_grid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
			_grid.InitializeLayout += _grid_InitializeLayout;

		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
			// BeginInvoke defers the work until the current layout handler returns and runs it on
			// the UI thread; this needs the grid's window handle to exist.
			_grid.BeginInvoke(new MethodInvoker(InitializeLayoutLater));
		}

		private void InitializeLayoutLater() {
			CommonPreferenceGrid grid = _grid as CommonPreferenceGrid;
			// Grids of other types keep only the settings from the constructor.
			if(grid == null) {
				return;
			}
			
			// This method assigns GridSettings at its end, so every layout event after the first
			// one returns here.
			if(grid.GridSettings != null) {
				// Do not reapply default sorting if grid settings have already been applied.
				return;
			}

			grid.GridSettings = null;
			
			UltraGridBand band = grid.DisplayLayout.Bands[0];
			CommonGridSettings theGridSettings = new CommonGridSettings(_gridSettingName);
			
			// Saved settings are looked up by the first band's key to decide whether the default
			// sort applies.
			GridSettings gridSettingsBand = theGridSettings.GetGridSettings(band.Key);	// used for checking for default sort setting
			bool useDefaultSorting = CommonGridSettings.UseDefaultSort(gridSettingsBand);

			try {
				// Add the default sorting if no grid settings are applied
				foreach(UltraGridColumn column in band.Columns) {
					if(column.Key == _idColumnToSortOn) {
						if(useDefaultSorting) {
							band.SortedColumns.Add(column, false);
						}
					} else if(column.Key == "description") {
						if(useDefaultSorting && !band.Columns.Exists(_idColumnToSortOn)) {
							band.SortedColumns.Add(column, false);
						}
					}
				}
				
				// Initialize the pagination when the application settings are complete
				if(_dataPager != null) {
					if(_okayToInitializeDataPager == null || _okayToInitializeDataPager()) {
						_dataPager.Initialize();
					}
				}
			}
			catch(Exception exception) {
				// Any failure while sorting or starting the pager is shown to the user;
				// GridSettings is still assigned afterwards, so the step does not retry.
				MessageBox.Show(exception.Message);
			}
			
			// Allow subsequent layouts to use the grid settings
			grid.GridSettings = theGridSettings;
		}
	}
}
