using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using TelveTro.Common.Settings.Client;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Common.Controls.Grid
{
	/// <summary>
	/// Container class for search results view.
	/// </summary>
	public class SearchRowSelectedEventArgs : EventArgs
	{
		private readonly UltraGridRow _row;
		private readonly DataRow _matchRow;

		internal SearchRowSelectedEventArgs(UltraGridRow row, DataRow matchRow = null)
		{
			_row = row;
			_matchRow = matchRow;
		}

		public object GetFieldValue(string fieldName)
		{
			// Prefers the grid row. When no grid row was given, matchRow must be non-null.
			return _row != null ? _row.Cells[fieldName].Value : _matchRow[fieldName];
		}
	}

	/// <summary>
	/// Wrapper class for UltraDropDownButton. Provides extended functionality
	/// for auto-complete search feature in the form of a multi-column result search.
	/// </summary>
	public sealed class DropDownSearchFilterButton : UltraDropDownButton
	{
		#region Members

		private SearchUltraTextEditor _searchUltraTextEditor;
		private readonly UltraPopupControlContainer _popupControlContainer;
		private bool _keyChanged;
		private CommonStringKeyValueSettings _stringSettings;
		private const string savedWidthKey = "sizeWidth";
		private const string savedHeightKey = "sizeHeight";
		private object _key = null;

		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor for DropDownSearchFilterButton class.
		/// </summary>
		public DropDownSearchFilterButton()
		{
			// Marlett draws the character "6" as a down arrow, so the button shows a drop-down
			// glyph without an image.
			this.Style = SplitButtonDisplayStyle.DropDownButtonOnly;
			this.Font = new Font("Marlett", 10);
			this.DrawFilter = new DropdownButtonDrawFilter();
			this.Text = "6";

			_popupControlContainer = new UltraPopupControlContainer()
				{DropDownResizeHandleStyle = DropDownResizeHandleStyle.DiagonalResize};
			PopupItem = _popupControlContainer;
		}
		#endregion

		#region Properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SearchUltraTextEditor SearchUltraTextEditor
		{
			get { return _searchUltraTextEditor; }
			set
			{
				_searchUltraTextEditor = value;
				// Must be set before the drop-down opens. Its settings key comes from the editor's
				// grid key, and a null value throws here.
				_stringSettings = new CommonStringKeyValueSettings("DropDownSearchFilter." + value.SearchTextParent.GridSettingsKey);
			}
		}

		private void _searchUltraTextEditor_InitializeRowPaged(object sender, TelveTro.Common.Controls.SetupView.SearchResultsControl.InitializeRowPagedEventArgs e)
		{
			_searchUltraTextEditor.SearchEditorWithText.OnInitializeRowPaged(sender, e);
		}

		private void _searchUltraTextEditor_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			_searchUltraTextEditor.SearchEditorWithText.OnInitializeLayout(sender, e);
		}



		/// <summary>
		/// Gets or sets the key for the selected item in the drop down. 
		/// The key is the value of the primary key field of the selected data row.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(true)]
		public object Key
		{
			get { return _key; }
			set
			{
				// _keyChanged only records real changes. OnClosedUp uses it to decide whether to
				// write back through the binding.
				if (!object.Equals(_key, value))
				{
					_key = value;
					_keyChanged = true;
				}
			}
		}

		[DefaultValue(false)]
		public bool AllowsDbNull { get; set; }

		public DropDownSearchFilter.Actions LastAction { get; private set; }

		[DefaultValue(null)]
		public ContextMenu DropDownContextMenu { get; set; }
		#endregion

		#region Event handlers
		protected override void OnDroppingDown(System.ComponentModel.CancelEventArgs e)
		{
			// Because we are query-sensitive and we know that nobody is going to click the button before the binding source is set up, 
			// we need to push the current value into our Key property.  Otherwise, other aspects of the framework get confused.
			Binding keyBinding = DataBindings.Cast<Binding>().FirstOrDefault(b => b.PropertyName == "Key");
			keyBinding?.ReadValue();

			// The size is restored only when both width and height were saved by an earlier
			// resize.
			int? savedWidth = _stringSettings.GetInt32(savedWidthKey);
			int? savedHeight = _stringSettings.GetInt32(savedHeightKey);
			if (savedWidth != null && savedHeight != null) {
				_popupControlContainer.PreferredDropDownSize = new Size(savedWidth.Value, savedHeight.Value);
			}

			// The base call runs after the size is set, so the popup opens at the restored size.
			base.OnDroppingDown(e);
			// if canceled, the editor drop-down will not open.
			if (e.Cancel == true) {
				return;
			}

			var searchResultsView = _searchUltraTextEditor.SearchEditorWithText.DropDownSearchFilter;
			// Unsubscribing first keeps the handlers to exactly one, even if an earlier close did
			// not run.
			searchResultsView.InitializeLayout -= _searchUltraTextEditor_InitializeLayout;
			searchResultsView.InitializeRowPaged -= _searchUltraTextEditor_InitializeRowPaged;
			searchResultsView.InitializeLayout += _searchUltraTextEditor_InitializeLayout;
			searchResultsView.InitializeRowPaged += _searchUltraTextEditor_InitializeRowPaged;

			_popupControlContainer.AfterDropDownResize -= PopupControlContainer_AfterDropDownResize;
			_popupControlContainer.AfterDropDownResize += PopupControlContainer_AfterDropDownResize;
			_popupControlContainer.PopupControl = searchResultsView;

			LastAction = DropDownSearchFilter.Actions.None;
			// Reset before this drop-down, so only keys picked in this session are written back
			// when it closes.
			_keyChanged = false;
			searchResultsView.IsCurrentlyDroppedDown = true;
			searchResultsView.PrepareDropDownForThisEditor(
				_searchUltraTextEditor.SearchTextParent.CustomExpression, // custom expression
				_searchUltraTextEditor.SearchTextParent.SystemFilter & _searchUltraTextEditor.SearchTextParent.RequiredFilter,
				Key, // key
				String.Empty, // text value
				HandleSearchResultsViewActions, // selected item delegate
				DropDownContextMenu ?? _searchUltraTextEditor.ContextMenu // context menu
				);
		}

		private void PopupControlContainer_AfterDropDownResize(object sender, EventArgs e)
		{
			// The popup's parent is the resizable drop-down window, so its size is what gets
			// saved.
			_stringSettings.SetInt32(savedWidthKey, _popupControlContainer.PopupControl.Parent.Width);
			_stringSettings.SetInt32(savedHeightKey, _popupControlContainer.PopupControl.Parent.Height);
		}

		private void HandleSearchResultsViewActions(DropDownSearchFilter.Actions action, object key, UltraGridRow row)
		{
			LastAction = action;
			if (action == DropDownSearchFilter.Actions.SelectionChange)
			{
				// A null or DBNull key is only accepted when AllowsDbNull is set. Otherwise the
				// pick is ignored.
				if (AllowsDbNull || (key != null && key != DBNull.Value))
				{
					Key = key;
					_searchUltraTextEditor.FireRowSelectedWithGridRow(row);
				}
			}
			else if (action == DropDownSearchFilter.Actions.Delete)
			{
				// Delete clears the key to DBNull only when nulls are allowed. Otherwise nothing
				// changes.
				if (AllowsDbNull)
				{
					Key = DBNull.Value;
					_searchUltraTextEditor.FireRowSelectedWithGridRow(row);
				}
			}
			// if the user chooses to quit by clicking away somewhere
			else if (action == DropDownSearchFilter.Actions.SelectionClick || action == DropDownSearchFilter.Actions.Enter || action == DropDownSearchFilter.Actions.Tab || action == DropDownSearchFilter.Actions.ShiftTab)
			{
				if (AllowsDbNull || (key != null && key != DBNull.Value))
				{
					Key = key;
					_searchUltraTextEditor.FireRowSelectedWithGridRow(row);
				}

				CloseUp();
			}
			else
			{
				// Any other action closes the drop-down without changing the key.
				CloseUp();
			}
		}

		protected override void OnClosedUp(EventArgs e)
		{
			base.OnClosedUp(e);

			// On one hand, the data bindings on controls default to update immediately...
			if (_keyChanged)
			{
				Binding keyBinding = DataBindings.Cast<Binding>().FirstOrDefault(b => b.PropertyName == "Key");
				keyBinding?.WriteValue();
			}
			// On the other hand, you have datasource-driven state control, which presumes that the data layer is always up to date.
			var searchResultsView = _searchUltraTextEditor.SearchEditorWithText.DropDownSearchFilter;
			searchResultsView.IsCurrentlyDroppedDown = false;
			searchResultsView.CleanUpAfterClosing();


			if (LastAction == DropDownSearchFilter.Actions.FilterManagement)
			{
				// Deferred until after the close-up finishes and the result view has been disposed
				// below. The dialog then opens on a clean state.
				BeginInvoke(new MethodInvoker(PerformPostCleanUpTasks));
			}

			searchResultsView.InitializeLayout -= _searchUltraTextEditor_InitializeLayout;
			searchResultsView.InitializeRowPaged -= _searchUltraTextEditor_InitializeRowPaged;

			_popupControlContainer.AfterDropDownResize -= PopupControlContainer_AfterDropDownResize;

			// The result view is disposed on every close, and OnDroppingDown fetches a fresh one
			// each time.
			_searchUltraTextEditor.SearchEditorWithText.DisposeOfDropDownSearchFilter();
		}

		private void PerformPostCleanUpTasks()
		{
			// Checked again because LastAction may change before the posted call runs.
			if (LastAction == DropDownSearchFilter.Actions.FilterManagement)
			{
				ShowFilterManagementDialog();
			}
		}

		private void ShowFilterManagementDialog()
		{
			using (var filterSetUpForm = new FilterSetupForm(CommonServiceManager.ActiveFilterManager.ConvertFilterListNameToID(_searchUltraTextEditor.SearchTextParent.TableName)))
			{
				var searchResultsView = _searchUltraTextEditor.SearchEditorWithText.DropDownSearchFilter;
				searchResultsView.PrepareToShowFilterSetup(filterSetUpForm);
				filterSetUpForm.ShowDialog(FindForm());
				searchResultsView.UpdateControlAfterFilterSetupShown(filterSetUpForm);
			}
			// Reopens the drop-down so the list shows the result of the filter setup.
			DropDown();
		}
		#endregion
	}
}
