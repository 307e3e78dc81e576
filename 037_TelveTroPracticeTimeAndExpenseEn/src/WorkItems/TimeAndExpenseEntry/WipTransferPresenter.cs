/*
 * Loads sheet entries that match the view's "from" criteria and search filter into the view. When
 * the user transfers, it sends the view's non-null "to" values as an update for the selected
 * entries. Assigning WipTransferView moves the RefreshData and TransferSelected handlers from the
 * old view to the new one. LoadData caps the grid at ResultLimit rows and keeps a key-only copy of
 * its query in _lastSheetEntryKeyQuery. When the selection reaches that limit, the transfer uses
 * this query in place of the list of keys.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using System.Collections.Generic;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public partial class WipTransferPresenter
    {
        public WipTransferView WipTransferView
        {
            get { return _wipTransferView; }
            set
            {
                // Unhooking the previous view first stops a replaced view from still driving this
                // presenter.
                if (_wipTransferView != null)
                {
                    _wipTransferView.RefreshData -= _wipTransferView_RefreshData;
                    _wipTransferView.TransferSelected -= _wipTransferView_TransferSelected;
                }

                _wipTransferView = value;
                if (_wipTransferView != null)
                {
                    _wipTransferView.RefreshData += _wipTransferView_RefreshData;
                    _wipTransferView.TransferSelected += _wipTransferView_TransferSelected;
                }
            }
        }

        private void _wipTransferView_TransferSelected(object sender, CancelEventArgs e)
        {
            // Only a BindingList<WipTransferModel> source, as set by LoadData, is handled; a
            // missing, other or empty source returns without setting Cancel.
            var dataSource = _wipTransferView.DataSource as BindingList<WipTransferModel>;
            if (dataSource != null && dataSource.Count > 0)
            {
                // All models come from one loaded table, so the first row's DataSet is the one
                // passed to the update.
                var dataSet = dataSource[0].DataSourceRow.Table.DataSet;

                // Declining the prompt sets Cancel before any input is gathered or any update is
                // run.
                if (!_wipTransferView.ShowConfirmationPrompt())
                {
                    e.Cancel = true;
                    return;
                }

                // A null target is omitted from the inputs. Example: if only ToStaffKey and ToDate
                // are set, the inputs hold just StaffKEY and EntryDate.
                IEnumerable<KeyValuePair<string, object>> kvpInputs = new Dictionary<string, object>
                                                                            {
                                                                               {"ClientKEY", _wipTransferView.ToClientKey},
                                                                               {"EngagementTemplateEngagementKey", _wipTransferView.ToEngagementKey},
                                                                               {"ProjectKEY", _wipTransferView.ToProjectKey},
                                                                               {"TaskKEY", _wipTransferView.ToTaskKey},
                                                                               {"ActivityKEY", _wipTransferView.ToActivityKey},
                                                                               {"EntryDate", _wipTransferView.ToDate},
                                                                               {"StaffKEY", _wipTransferView.ToStaffKey},
                                                                               {"SheetDate", _wipTransferView.ToSheetDate},
                                                                            }.Where(kvp => kvp.Value != null);

                // The inputs are copied into a Hashtable, and SaveAmountValues receives that table
                // after the key values are already in it.
                var inputs = new Hashtable(kvpInputs.ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
                _wipTransferView.SaveAmountValues(inputs);

                bool result;

                // At or above the result limit, the stored key query from the last load is passed
                // instead of explicit keys. Example: with ResultLimit 500, 500 selected rows take
                // the query path, while 499 send their keys. The cast to object makes this a
                // reference null check rather than using any == operator defined on Expression.
                if ((object)_lastSheetEntryKeyQuery != null && _wipTransferView.SelectedRowCount >= FirmSettings.Instance.ResultLimit)
                {
                    result = MultipleUpdatePresenter.ProcessUpdates(_wipTransferView.FindForm(),
                                                                      inputs,
                                                                      _lastSheetEntryKeyQuery,
                                                                      dataSet,
                                                                      MultipleUpdatePresenter.EditType.WipTransfer);
                }
                else
                {
                    // Below the limit, or before any load has run, the SheetEntryKey of each
                    // selected row is sent.
                    result = MultipleUpdatePresenter.ProcessUpdates(_wipTransferView.FindForm(),
                                                                    inputs,
                                                                    _wipTransferView.SelectedRows.Select(m => m.SheetEntryKey),
                                                                    dataSet,
                                                                    MultipleUpdatePresenter.EditType.WipTransfer);
                }


                // A failed update also sets Cancel, so the caller can tell that the transfer did
                // not complete.
                if (!result)
                {
                    e.Cancel = true;
                }
            }
        }

        private void _wipTransferView_RefreshData(object sender, ApplyFilterEventArgs e)
        {
            LoadData(e);
        }

        /// <summary>
        /// Key-only form of the most recent load query; it stays null until LoadData first runs.
        /// </summary>
        private Expression _lastSheetEntryKeyQuery;
        private WipTransferView _wipTransferView;

        private void LoadData(ApplyFilterEventArgs e)
        {
            var dataService = ServiceManager.CurrentDataService;
            var resultLimit = FirmSettings.Instance.ResultLimit;
            // The search filter becomes a restriction on SheetEntryKey, and BuildQuery ANDs it
            // with the "from" criteria.
            var filterRestriction = FilterTools.BuildSearchFilterRestriction(dataService, Fields.SheetEntryKey, e);

            var seQuery = BuildQuery(dataService,
                                     _wipTransferView.FromClientKey,
                                     _wipTransferView.FromEngagementKey,
                                     _wipTransferView.FromProjectKey,
                                     _wipTransferView.FromTaskKey,
                                     _wipTransferView.FromActivityKey,
                                     _wipTransferView.FromStaffKey,
                                     _wipTransferView.FromDate,
                                     _wipTransferView.FromSheetDate,
                                     filterRestriction);

            var table = GetSelectedSheetEntries(dataService, seQuery, resultLimit);

            var list = new BindingList<WipTransferModel>();

            // Keys selected before the refresh are collected so the selection survives reloading;
            // a selected row that no longer matches simply drops out.
            var selRowKeys = new HashSet<int>(_wipTransferView.SelectedRows.Select(m => m.SheetEntryKey));

            foreach (System.Data.DataRow dr in table.Rows.Cast<DataRow>())
            {
                var model = new WipTransferModel(dr, dataService);
                model.Selected = selRowKeys.Contains(model.SheetEntryKey);
                list.Add(model);
            }

            _wipTransferView.DataSource = list;

            // A full page means more rows may match, so a separate count query reports the real
            // total. Example: with ResultLimit 500 and 500 rows returned, the count might be 1200.
            // Fewer rows than the limit means the grid holds every match, and null signals that no
            // cap was hit.
            if (table.Rows.Count >= resultLimit)
            {
                int? count = dataService.QueryScalar(seQuery.SummarizeBy(new FieldReference("count").DefinedAs(Expression.Count()))) as int?;
                _wipTransferView.ResultLimitedActualRowCount = count;
            }
            else
            {
                _wipTransferView.ResultLimitedActualRowCount = null;
            }

            // Stored after the load so that a later transfer of a capped result can pass this
            // whole query rather than only the loaded keys.
            _lastSheetEntryKeyQuery = seQuery.DropAllBut(Fields.SheetEntryKey);
        }

        private static DataTable GetSelectedSheetEntries(IDataService dataService, Expression sheetEntryQuery, int resultLimit)
        {
            // Caps the returned rows at resultLimit, with SheetEntryKey given as the key field.
            sheetEntryQuery = sheetEntryQuery.Limit(resultLimit, Fields.SheetEntryKey);

            var ds = dataService.QueryTables(new[] { new TableQuery("Sheet_Entry", sheetEntryQuery) });
            CustomFieldEntity.Instance.FillSchema(ds, false);

            var table = ds.Tables["Sheet_Entry"];
            // Setting the primary key lets rows in this table be found by SheetEntryKey.
            table.PrimaryKey = new[]
                                   {
                                       table.Columns[SheetEntryEntity.Instance.PrimaryKeyName]
                                   };

            return table;
        }

        private static Expression BuildQuery(IDataService dataService, int? clientKey, int? engagementKey, int? projectKey, int? taskKey, int? activityKey, int? staffKey, DateTime? date, DateTime? sheetDate, Expression filterRestriction)
        {
            // Starting from null, each criterion that has a value is ANDed in.
            Expression inputRestriction = null;

            if (clientKey.HasValue)
            {
                inputRestriction &= (Fields.ClientKey == clientKey.Value);
            }
            if (engagementKey.HasValue)
            {
                // An engagement key matches every engagement that shares the chosen engagement's
                // template. The match is limited to the chosen client, or, when no client is
                // given, to engagements that have any client. Example: a source engagement with
                // template 7 and client 12 matches all of client 12's engagements on template 7.
                inputRestriction &= (Fields.EngagementKey.In(Entities.Engagement
                                                                      .Restrict(Fields.EngagementKey == engagementKey.Value)
                                                                      .DropAllBut(Fields.EngagementTemplateKey)
                                                                      .Join(Entities.Engagement
                                                                                    .Restrict(
                                                                                        clientKey.HasValue
                                                                                            ? (Fields.ClientKey ==
                                                                                               clientKey.
                                                                                                   Value)
                                                                                            : Fields.ClientKey
                                                                                                    .
                                                                                                    IsNotNull())
                                                                                    .DropAllBut(
                                                                                                    Fields.
                                                                                                        EngagementTemplateKey),
                                                                            Fields.EngagementTemplateKey)
                                                                      .DropAllBut(Fields.EngagementKey)));
            }
            if (projectKey.HasValue)
            {
                inputRestriction &= (Fields.ProjectKey == projectKey.Value);
            }
            if (taskKey.HasValue)
            {
                inputRestriction &= (Fields.TaskKey == taskKey.Value);
            }
            if (activityKey.HasValue)
            {
                inputRestriction &= (Fields.ActivityKey == activityKey.Value);
            }
            if (staffKey.HasValue)
            {
                inputRestriction &= (Fields.StaffKey == staffKey.Value);
            }
            if (date.HasValue)
            {
                inputRestriction &= (Fields.EntryDate == date.Value);
            }
            if (sheetDate.HasValue)
            {
                inputRestriction &= (Fields.SheetDate == (sheetDate.Value));
            }



            // With no criteria set, the restriction becomes false, so nothing loads until some
            // "from" value is chosen. The search filter and the entry security restriction,
            // covering the self and others privileges, are always ANDed in.
            return WipTransferModel.GetQuery(
                (inputRestriction ?? false)
                & filterRestriction
                & TimeAndExpenseBasePresenter.GetSecurityRestriction(dataService,
                                                                         Privileges.CSP_Data_TEEntry_EnterTE_ForSelf,
                                                                         Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSS,
                                                                         Privileges.CSP_Data_TEEntry_EnterTE_ForOthers_MOSO));
            
        }
    }
}
