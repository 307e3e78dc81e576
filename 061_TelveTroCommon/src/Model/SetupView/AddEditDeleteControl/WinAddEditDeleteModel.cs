/*
 * Windows add/edit/delete model that reads its setup from the Cab work item's state: perpetual
 * edit mode, an optional custom database save action, an on-the-fly context and the tables used
 * for adds. When search results finish loading, a pending on-the-fly request starts an add, or an
 * edit or delete for a matching key, and is then cleared. Detail screens change both operations:
 * adds work on a copy of the shared dataset without saving, and deletes remove the current row
 * from the shared dataset and then mark the parent's enter/cancel model dirty.
 */
using System;
using System.Data;
using TelveTro.Common.Constants;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
using TelveTro.Common.Security;
using TelveTro.Common.SetupView;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using EventSubscriptionAttribute = Microsoft.Practices.CompositeUI.EventBroker.EventSubscriptionAttribute;
using StateAttribute = Microsoft.Practices.CompositeUI.StateAttribute;

namespace TelveTro.Common.Model.SetupView.AddEditDeleteControl
{
    public class WinAddEditDeleteModel : AddEditDeleteModel
    {
        public WinAddEditDeleteModel([State("topic://EnterCancelControl/uberdataset")] DataSet uberDataSet,
                                     [State("topic://SetupViews/entityInstance")] CommonEntityBase entityInstance, 
                                     [ServiceDependency] WorkItem workItem, 
                                     [ServiceDependency] ICommonDataService dataService)
            : base(uberDataSet, entityInstance, dataService, DeterminePerpetualEditMode(workItem))
        {
            if (workItem == null)
            {
                throw new ArgumentNullException("workItem", "value cannot be null");
            }

            WorkItem = workItem;

            // The custom save action is taken from state only when one is stored; a stored value
            // of another type throws InvalidCastException on the cast.
            if (workItem.State["topic://SetupViews/databaseCustomSave"] != null)
            {
                DatabaseSaveAction = (Action<ICommonDataService, DataSet, CommonEntityBase>)workItem.State["topic://SetupViews/databaseCustomSave"];
            }
        }

        private WorkItem _workItem;
        private WorkItem WorkItem
        {
            get { return _workItem; }
            set { _workItem = value; }
        }

        /// <summary>
        /// Read from state on every access, so a later change to the stored value takes effect.
        /// </summary>
        protected override bool PerpetualEditMode
        {
            get
            {
                return DeterminePerpetualEditMode(_workItem);
            }
        }

        private static bool DeterminePerpetualEditMode(WorkItem workItem)
        {
            var result = false;
            // Only a stored bool counts; a missing or non-bool value gives false.
            if (workItem.State["topic://SearchResultsControl/perpetualeditmode"] is bool)
            {
                result = (bool) workItem.State["topic://SearchResultsControl/perpetualeditmode"];
            }
            return result;
        }

        public PrivilegesBase UserPrivileges
        {
            get { return DataService.Authorization.Privileges; }
        }

        public System.Collections.Generic.IEnumerable<Privilege> PrivilegesForAdd { get; set; }

        /// <summary>
        /// With no required privileges set, every user may add; otherwise the user's privileges are
        /// checked against PrivilegesForAdd.
        /// </summary>
        protected override bool HasSufficientAddRights()
        {
            if (PrivilegesForAdd == null)
            {
                return true;
            }

            return DetermineSufficientRightsToAdd(UserPrivileges, PrivilegesForAdd);
        }

        /// <summary>
        /// Add runs whatever key was loaded, while Edit and Delete run only when the loaded key
        /// equals the context's KeyValue; the context is cleared whenever one was present, even if
        /// nothing matched.
        /// </summary>
        [EventSubscription("Search results data loaded")]
        public void OnCabDataLoaded(object sender, DataEventNullableArgs<object> e)
        {
            if (OnTheFlyContext != null)
            {
                if (OnTheFlyContext.OnTheFlyOperation == OnTheFlyOperations.Add)
                {
                    AddItem();
                    // Must run before the context is cleared below, because it publishes the
                    // context's NewItem as the default AOF text.
                    DefaultAofText();
                }
                else if (OnTheFlyContext.OnTheFlyOperation == OnTheFlyOperations.Edit && e.Data != null && e.Data.Equals(OnTheFlyContext.KeyValue))
                {
                    EditItem();
                }
                else if (OnTheFlyContext.OnTheFlyOperation == OnTheFlyOperations.Delete && e.Data != null && e.Data.Equals(OnTheFlyContext.KeyValue))
                {
                    DeleteItem();
                }
                OnTheFlyContext = null;
            }
        }

        [State("topic://SetupViews/ontheflycontext")]
        public IOnTheFlyContext OnTheFlyContext { get; set; }

        [EventPublication("Default AOF text", PublicationScope.WorkItem)]
        public event EventHandler<DataEventNullableArgs<string>> CabDefaultAofText;

        private void DefaultAofText()
        {
            var handler = this.CabDefaultAofText;
            if (handler != null)
            {
                handler(this, Tools.MakeNullableEventArgs(OnTheFlyContext.NewItem));
            }
        }

        /// <summary>
        /// On a detail screen, the parent's enter/cancel model is marked dirty only when a row was
        /// actually removed; other screens use the base delete.
        /// </summary>
        protected override void DefaultDelete()
        {
            if (IsDetailScreen)
            {
                if (DeleteDetailRecord())
                {
                    if (WorkItem != null && WorkItem.Parent != null)
                    {
                        var enterCancelModel = WorkItem.Parent.State["topic://SearchResultsControl/entercancelmodel"] as EnterCancelModel;
                        if (enterCancelModel != null)
                        {
                            enterCancelModel.IsDirty = true;
                        }
                    }
                }
            }
            else
            {
                base.DefaultDelete();
            }
        }

        /// <summary>
        /// Returns false when no current row is stored in state. A newly added row is looked up in
        /// the uber dataset by scanning its table from the end for the same integer value in the
        /// first primary key column, so for key 7 the last row holding 7 is the one acted on; no
        /// match throws ArgumentException. Any other row is deleted within its own dataset, which
        /// is then merged into the uber dataset.
        /// </summary>
        private bool DeleteDetailRecord()
        {
            var record = WorkItem.State["topic://SetupViews/currentdatarow"] as DataRow;

            if (record == null)
            {
                return false;
            }

            DataSet recordDataSet;

            if (record.RowState == DataRowState.Added)
            {
                var primaryKey = record.Table.PrimaryKey[0].ColumnName;
                for (var i = _uberDataSet.Tables[record.Table.TableName].Rows.Count - 1; i >= 0; i--)
                {
                    var tempRow = _uberDataSet.Tables[record.Table.TableName].Rows[i];
                    if ((int)tempRow[primaryKey] == (int)record[primaryKey])
                    {
                        DalUtilityMethods.PerformDataSetAction(DataService, tempRow, DalUtilityMethods.DataSetActions.DeleteAllRows, false);
                        return true;
                    }
                }

                throw new ArgumentException("Row to be deleted is not present in uber dataset.");
            }

            recordDataSet = record.Table.DataSet;
            DalUtilityMethods.PerformDataSetAction(DataService, record, DalUtilityMethods.DataSetActions.DeleteAllRows, false);
            _uberDataSet.Merge(recordDataSet);
            return true;
        }

        protected override DataRow DefaultAdd()
        {
            var performSave = true; //always true except for in detail screens
            var dataSetToUse = _uberDataSet;
            if (IsDetailScreen)
            {
                performSave = false;
                dataSetToUse = _uberDataSet.Copy(); //must be done because the schema is NOT preserved when saving data
            }

            // A non-empty table list in state selects the overload that adds across those tables;
            // otherwise the entity's table name is used.
            var tablesToUseInSaveOperation = WorkItem.State["topic://SetupViews/tablesToUseInAddOperation"] as System.Collections.Generic.List<string>;

            if (tablesToUseInSaveOperation != null && tablesToUseInSaveOperation.Count > 0)
            {
                return DalUtilityMethods.AddDefaultPrimaryTableRecord(_dataService, dataSetToUse, performSave, tablesToUseInSaveOperation);
            }

            return DalUtilityMethods.AddDefaultPrimaryTableRecord(_dataService, dataSetToUse, _entityInstance.TableName, performSave);
        }
    }
}
