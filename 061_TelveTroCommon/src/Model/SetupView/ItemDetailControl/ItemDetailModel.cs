/*
 * Loads the record chosen in search results into the item detail area and publishes it over the
 * event broker. CabSelectionChanged takes the selected key, lets custom loaders act, refreshes or
 * copies the shared uber dataset, finds the row by primary key and hands it to
 * UpdateModelBindings. UpdateModelBindings publishes the row between dirty flag suspend and resume
 * events, then clears the dirty flag. Two virtual switches choose the refresh path; with event
 * directors the dataset is reset before a prepare-for-navigation event, and LoadFullDataSet
 * restores the saved schema. LastLoadedKeyValue lets a reload request replay the last selection.
 */
using System;
using System.Data;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Models;
using TelveTro.Common.SetupView;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Model.SetupView.ItemDetailControl
{
	public class PrepareForRecordNavigationEventArgs : EventArgs
	{
		public object CurrentSelectionKey {get;set;}
		public DataRow Row { get; set; }
	}
	public class ItemDetailModel : ModelBase, IItemDetailModel
	{
		private DataSet _fullSchema;
		private DataSet _uberDataSet;
		private readonly ICommonDataService _dataService;

		public ItemDetailModel([ServiceDependency] ICommonDataService dataService)
		{
			_dataService = dataService;
		}

		public Action<bool, bool> UpdateViewEnabledState { get; set; }

		#region Events

		[EventPublication("Suspend dirty flag changes", PublicationScope.WorkItem)]
		public event EventHandler CabSuspendDirtyFlagChanges;

		[EventPublication("Resume dirty flag changes", PublicationScope.WorkItem)]
		public event EventHandler CabResumeDirtyFlagChanges;

		/// <summary>
		/// Published under the topic Event director clear cache, so subscribers must use that topic
		/// string, not the event's name.
		/// </summary>
		[EventPublication("Event director clear cache", PublicationScope.WorkItem)]
		public event EventHandler<PrepareForRecordNavigationEventArgs> CabPrepareForRecordNavigation;

		[EventPublication("Load item", PublicationScope.WorkItem)]
		public event EventHandler CabLoadItem;

		[EventPublication("Perform Custom Load", PublicationScope.WorkItem)]
		public event EventHandler<CustomLoadEventArgs> CabPerformCustomLoad;

		[EventPublication("Set dirty flag", PublicationScope.WorkItem)]
		public event EventHandler<DataEventArgs<bool>> CabSetDirtyFlag;

		[EventPublication("Data source row loaded", PublicationScope.WorkItem)]
		public event EventHandler<DataEventNullableArgs<DataRow>> CabItemDetailDataSourceRowLoaded;

		[EventPublication("Pre Data source row loaded", PublicationScope.WorkItem)]
		public event EventHandler<DataEventNullableArgs<DataRow>> CabItemDetailPreDataSourceRowLoaded;

		#endregion

		#region CabSelectionChanged

		[EventSubscription("Search result selection changed")]
		public void CabSelectionChanged(object sender, DataEventArgs<Tuple<object, object>> e)
		{
			// Stored before any loading so a later reload request replays this key, DBNull
			// included.
			LastLoadedKeyValue = e.Data.Item1;

			DataRow row = null;
			var handler = CabPerformCustomLoad;
			var customLoadEventArgs = new CustomLoadEventArgs();
			if (handler != null)
			{
				{
					// DBNull becomes a null Key; any other key must be a boxed int or null, or the
					// unboxing cast throws.
					customLoadEventArgs.Key = null;
					if (e.Data.Item1 != DBNull.Value)
					{
						customLoadEventArgs.Key = (int?) e.Data.Item1;
					}
				}
				handler(this, customLoadEventArgs);
			}

			// Example: key 42 takes the load path below; DBNull instead clears the dataset for
			// non-detail work items and then pushes a null row into the view.
			if (e.Data.Item1 != DBNull.Value)
			{
				// Defaults to the shared instance; only the detail path swaps in a copy, so
				// lookups there read a snapshot taken after pending edits are ended.
				var workingUberDataSet = _uberDataSet;
				if (WorkItemHasEventDirectors == false)
				{
					if (customLoadEventArgs.Handled == false)
					{
						// if detail, re-use existing dataset since we should only have at most one
						// parameter to the stored procedure
						if (IsDetailWorkItem)
						{
							DalUtilityMethods.PerformDataSetAction(_dataService, _uberDataSet, DalUtilityMethods.DataSetActions.EndEdit, true);
							workingUberDataSet = _uberDataSet.Copy();
						}
						else
						{
							// Refills the shared dataset in place with only the rows for this key.
							LoadUberDataSet(_uberDataSet, e.Data.Item1);
						}
					}
					GetDataRowFromDataSet(e.Data.Item1, customLoadEventArgs.Handled, workingUberDataSet, ref row);
				}
				else
				{
					// The schema is captured once, before the first Reset drops every table, so
					// LoadFullDataSet can rebuild the tables later.
					if (_fullSchema == null)
					{
						_fullSchema = _uberDataSet.Clone();
					}
					// After Reset the lookup below finds the entity table only if a
					// prepare-for-navigation subscriber recreates it; otherwise it throws unless a
					// custom load handled the key.
					_uberDataSet.Reset();
					var preRecordNavEventArgs = new PrepareForRecordNavigationEventArgs{CurrentSelectionKey = e.Data.Item1};
					var args = preRecordNavEventArgs;
					var cabPrepareForRecordNavigation = CabPrepareForRecordNavigation;
					if (cabPrepareForRecordNavigation != null)
					{
						cabPrepareForRecordNavigation(this, args);
					}

					GetDataRowFromDataSet(e.Data.Item1, customLoadEventArgs.Handled, workingUberDataSet, ref row);
				}
			}
			else if (IsDetailWorkItem == false)
			{
				_uberDataSet.Clear();
			}
			// Runs on every path; row is null when the key is DBNull or null, or when nothing
			// matched.
			LoadDataRowIntoView(row);
		}

		private void GetDataRowFromDataSet(object key, bool isCustomLoad, DataSet workingUberDataSet, ref DataRow dataRow)
		{
			// A missing table is an error only for ordinary loads; a handled custom load may leave
			// the dataset without it.
			if (workingUberDataSet.Tables.Contains(EntityInstance.TableName))
			{
				if (key == null || key == DBNull.Value)
				{
					dataRow = null;
					return;
				}
				// Filters the entity's table on the primary entity's key column; only the first
				// match is used, and with no match the ref argument keeps its incoming value.
				var rows = workingUberDataSet.Tables[EntityInstance.TableName].Select(
					string.Format(new DataSetExpressionFormatter(), "{0:@}={1}", PrimaryEntityInstance.PrimaryKeyName, key)
				);
				if (rows.Length > 0)
				{
					dataRow = rows[0];
				}
			}
			else if (isCustomLoad == false)
			{
				throw new InvalidOperationException("The UberDataset doesn't have the " + EntityInstance.TableName + " table.");
			}
		}

		private void LoadUberDataSet(DataSet uberDataSet, object key)
		{
			// Filling a schema clone and merging it back updates the dataset instance in place
			// instead of replacing the one bound to the state topic; a null or DBNull key leaves
			// it empty with its schema intact.
			var ds = uberDataSet.Clone();
			if (key != null && key != DBNull.Value)
			{
				_dataService.CreateDataAdapter(ds, PrimaryEntityInstance.TableName).Fill(
					ds,
					new FieldReference(PrimaryEntityInstance.PrimaryKeyName) == new Expression(key)
				);
			}

			uberDataSet.Clear();
			uberDataSet.Merge(ds);
		}
		#endregion

		protected DataSet FullSchemaDataSet => _fullSchema;

		public void LoadFullDataSet()
		{
			// Restores tables removed by Reset; MissingSchemaAction.Add lets the merge recreate
			// them.
			if (_fullSchema != null)
			{
				_uberDataSet.Clear();
				_uberDataSet.Merge(_fullSchema, false, MissingSchemaAction.Add);
			}
			// Then reloads and redisplays the last key; with no key the view receives a null row.
			LoadUberDataSet(_uberDataSet, LastLoadedKeyValue);
			DataRow dataRow = null;
			GetDataRowFromDataSet(LastLoadedKeyValue, false, _uberDataSet, ref dataRow);
			LoadDataRowIntoView(dataRow);
		}

		protected virtual bool WorkItemHasEventDirectors => false;

		protected virtual bool IsDetailWorkItem => false;

		private void LoadDataRowIntoView(DataRow dataRow)
		{
			// Bindings are published before CabLoadItem fires, so its subscribers see the new row
			// already applied.
			UpdateModelBindings(dataRow);
			var handler = CabLoadItem;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private object LastLoadedKeyValue { get; set; }

		#region CabItemDetailReloadItem

		[EventSubscription("Reload item")]
		public void CabItemDetailReloadItem(object sender, EventArgs e)
		{
			// Null before any selection or after a post-add, so nothing is replayed; DBNull still
			// passes and replays as a clear.
			if (LastLoadedKeyValue == null)
			{
				return;
			}

			var args = new DataEventArgs<Tuple<object, object>>(
				new Tuple<object, object>(
					LastLoadedKeyValue, null
				)
			); //second element not important in this context
			CabSelectionChanged(sender, args);
		}
		#endregion

		private readonly DynamicallyBindable<bool> _handlingEditStateChange = new DynamicallyBindable<bool>(false);

		#region CabEditStateChange

		[EventSubscription("Edit state change")]
		public void CabEditStateChange(object sender, EditStateChangeEventArgs e)
		{
			// HandlingEditStateChange reflects the value bound here for the duration of the view
			// update inside this block.
			using (_handlingEditStateChange.BoundTo(true))
			{
				// The item detail presenter assigns this delegate and clears it on dispose; the
				// first argument is true only for EnableFields.
				if (UpdateViewEnabledState != null)
				{
					UpdateViewEnabledState(e.Option == EditStateChangeOptions.EnableFields, e.HandlingPageUpDownFeature);
				}
			}
		}

		/// <summary>
		/// Used in BindingListView.Position_Changing to determine whether NOT to prompt the user to save if dirty. The combination of binding navigation and edit state machine makes this necessary.
		/// We don't need to prompt the user to save if the record navigation system is handling the edit state change on behalf of the binding source 
		/// </summary>
		public bool HandlingEditStateChange => _handlingEditStateChange.Value;
		#endregion

		#region CabAddEditDeletePostAddItem

		[EventSubscription("Post add item")]
		public void CabAddEditDeletePostAddItem(object sender, DataEventArgs<DataRow> e)
		{
			// Clearing the key makes a later reload request do nothing for the newly added row.
			LastLoadedKeyValue = null;
			LoadDataRowIntoView(e.Data);
		}
		#endregion

		#region Common Properties
		[State("topic://EnterCancelControl/uberdataset")]
		public DataSet UberDataSet
		{
			get => _uberDataSet;

			set
			{
				// Rejects null because the load paths dereference the dataset without checks.
				if (value == null)
				{
					throw new ArgumentNullException(
						nameof(value),
						"value cannot be null"
					);
				}
				_uberDataSet = value;
			}
		}

		public bool SetDirtyOnControlValueChanged { get; set; }

		[State("topic://SetupViews/entityInstance")]
		public CommonEntityBase EntityInstance { get; set; }

		[State("topic://SetupViews/primaryEntityInstance")]
		public CommonEntityBase PrimaryEntityInstance { get; set; }
		#endregion

		public void SetDirtyFlag(bool dirty)
		{
			// The item detail presenter routes the view's dirty flag event here.
			if (CabSetDirtyFlag != null)
			{
				CabSetDirtyFlag(this, new DataEventArgs<bool>(dirty));
			}
		}

		#region Methods
		protected virtual void UpdateModelBindings(DataRow dataRow)
		{
			// Suspend and resume publications bracket both row events, and the final
			// SetDirtyFlag(false) leaves the newly loaded row marked clean.
			var eventListForControl = CabSuspendDirtyFlagChanges;
			if (eventListForControl != null)
			{
				eventListForControl(this, EventArgs.Empty);
			}

			var eventListForUi = CabItemDetailPreDataSourceRowLoaded;
			if (eventListForUi != null)
			{
				eventListForUi(this, Tools.MakeNullableEventArgs(dataRow));
			}

			// publish on both channels.
			eventListForUi = CabItemDetailDataSourceRowLoaded;
			if (eventListForUi != null)
			{
				eventListForUi(this, Tools.MakeNullableEventArgs(dataRow));
			}

			eventListForControl = CabResumeDirtyFlagChanges;
			if (eventListForControl != null)
			{
				eventListForControl(this, EventArgs.Empty);
			}

			// reset the dirty flag here only. BUT don't fire the prompt flag. This will stay
			// fired if the model class has set it, say because of some custom load
			SetDirtyFlag(false);
		}
		#endregion
	}
}
