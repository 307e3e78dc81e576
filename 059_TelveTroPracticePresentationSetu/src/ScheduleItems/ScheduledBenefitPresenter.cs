/*
 * Opens, edits, saves and deletes a scheduled benefit schedule item in a modal dialog.
 * OpenScheduledBenefit checks that the item may be opened, then builds a screen, a form and a
 * presenter. Assigning the screen to the presenter wires its load event. LoadScheduleItem then
 * either queries an existing item into a schema-filled DataSet or builds a new in-memory row, and
 * binds the resulting model to the view. Custom value and link tables in that same DataSet mark
 * the form dirty on any row change. The form calls back into Save or Delete through
 * IScheduleItemSave, and after a non-cancel close the item key is returned, optionally reopening
 * the dialog in edit mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.Setup;
using Expression = TelveTro.Common.DataService.Expression;
using FieldReference = TelveTro.Common.DataService.FieldReference;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
	/// <summary>
	/// Acts as the view's presenter and as the form's save handler; the view must be assigned
	/// before LoadScheduleItem, Save, Delete or ScheduleItemKey is used, since each of them
	/// dereferences _view.
	/// </summary>
	public class ScheduledBenefitPresenter : IScheduledBenefitPresenter, IScheduleItemSave
    {
		/// <summary>
		/// Captured once in the constructor and used for loading, key allocation, staff lookups,
		/// saving and deleting.
		/// </summary>
		private readonly PracticeSchema.IDataService _dataService;
		private IScheduledBenefitView _view;
		/// <summary>
		/// Minutes added to the default start of a new item, so its default span matches the
		/// BudgetedHours default of 0.5.
		/// </summary>
		private const int HALFHOUR = 30;

		public ScheduledBenefitPresenter()
		{
			_dataService = ServiceManager.CurrentDataService;
		}

		/// <summary>
		/// Provide access to Scheduled Benefit view layer object.
		/// </summary>
		public IScheduledBenefitView ScheduledBenefitView
		{
			get { return _view; }
			// Each assignment subscribes the presenter to the new view's OnLoadView, so the view
			// has to be set before it raises that event; assigning null throws when subscribing.
			set
			{
				_view = value;
				_view.OnLoadView += _view_OnLoadView;
			}
		}

        /// <summary>
        /// Fill the screen data with the specified schedule item.  
        /// </summary>
        /// <param name="scheduleItemKey">The ScheduleItem Key of the existing schedule item</param>
        /// <returns>True if the item was found, False otherwise.</returns>
        public bool LoadScheduleItem(int? scheduleItemKey)
		{		    
            ScheduledBenefitModel scheduledBenefitModel;

            // The key restriction built here is combined with a type restriction inside
            // LoadExistingScheduledBenefit, so a key that belongs to another kind of schedule item
            // loads nothing and this method returns false.
            if (scheduleItemKey.HasValue)
			{
			    // this is not a new Scheduled Benefit
                scheduledBenefitModel = LoadExistingScheduledBenefit(_dataService, PracticeSchema.Fields.ScheduleItemKey == scheduleItemKey.Value);
			}
			else
			{
			    // this is a new schedule item
				scheduledBenefitModel = AddScheduledBenefit();
			}

		    // Only the existing-item path can produce null, when no matching scheduled benefit row
		    // is found.
		    if (scheduledBenefitModel == null)
				return false;			

			// Custom Fields
			ScheduleItemCustomFields.LoadCustomFields(scheduledBenefitModel, _dataService, ScheduleItemType.ScheduledBenefit,
                scheduledBenefitModel.ScheduleItemKey);
			
			// Link data is loaded into the model's own DataSet so that the link control, dirty
			// tracking and Save all work on one DataSet.
			LinksControlData.Get(_dataService, scheduledBenefitModel.DataSourceRow.Table.DataSet, "Schedule_Item", scheduledBenefitModel.ScheduleItemKey);

			// The model is bound before DataChanged is subscribed; each further call to this
			// method adds another DataChanged subscription.
			_view.DataSource = scheduledBenefitModel;
			_view.DataChanged += _view_DataChanged;

			return true;
		}

		/// <summary>
		/// Revalidates the target date pair on the wrapped schedule item whenever either local
		/// target date changes; changes to any other property are ignored.
		/// </summary>
		private void _view_DataChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(_view.DataSource.TargetStartDateLocal) || 
			    e.PropertyName == nameof(_view.DataSource.TargetCompleteDateExclusiveLocal))
			{
				_view.DataSource.ScheduleItemModel.ValidateTargetDates();
			}
		}

        /// <summary>
        /// Open the scheduled benefit in the specified mode. The user can update the scheduled benefit if the mode is 
        /// open for edit. If mode is open with delete, the user will prompted for deletion, but the scheduled benefit 
        /// record will remain open until the user either cancels or deletes the record. 
        /// </summary>
        /// <param name="owner">The owner IWin32Window object</param>
        /// <param name="openScheduleItemArgs">The open schedule item arguments</param>
        /// <returns>The key of the updated Scheduled Benefit item, otherwise null if there are no modifications.</returns>
        public static int? OpenScheduledBenefit(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs)
        {
            bool createdForModificationByThisUser;
            var mode = openScheduleItemArgs.DetermineOpenMode;
            int? scheduledBenefitKey = openScheduleItemArgs.ScheduleItemKey;
            // Returns null without showing anything when opening is not allowed; the out flag is
            // later passed to form.ReadOnly.
            if (!SchedulingItemForm.GetCanOpen(mode, scheduledBenefitKey, out createdForModificationByThisUser))
            {
                return null;
            }

            // The singular glossary term is used both as the dialog title and in the load error
            // message.
            GlossaryTerm term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledBenefit);
            // Screen and form are disposed when this method returns, including on the early
            // returns and after a nested reopen has completed.
            using (var screen = new ScheduledBenefitScreen())
            using (var form = new SchedulingItemForm(ScheduleItemType.ScheduledBenefit) { OpenedForDeletion = mode == SchedulingItemForm.OpenMode.Delete, HideScheduleButton = openScheduleItemArgs.HideScheduleButton, Text = term.Singular})
            {
                ScheduledBenefitPresenter scheduledBenefitPresenter = new ScheduledBenefitPresenter { ScheduledBenefitView = screen };
                if (!scheduledBenefitPresenter.LoadScheduleItem(scheduledBenefitKey))
                {
                    MessageBox.Show(owner, StringFormatter.Format(SetupStrings.ScheduledBenefitPresenter_ErrorLoadingScheduleItem, term.Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return null;
                }

                // Add-on-the-fly data overlays values onto the freshly loaded or created model;
                // the staff description is refreshed only when the staff key actually changed, and
                // becomes empty if the key was cleared.
                if (openScheduleItemArgs.AddOnTheFlyData != null)
                {
                    var originalStaffKey = screen.DataSource.StaffKey;
                    openScheduleItemArgs.AddOnTheFlyData.GetData(screen.DataSource);
                    if (screen.DataSource.StaffKey != originalStaffKey)
                    {
                        var staffDescription = string.Empty;
                        if (screen.DataSource.StaffKey.HasValue)
                        {
                            // Only the description column is queried; a result that is not a
                            // string leaves the description empty.
                            if (ServiceManager.CurrentDataService.QueryScalar(PracticeSchema.Entities.Staff.Restrict(PracticeSchema.Fields.StaffKey == screen.DataSource.StaffKey.Value).DropAllBut(PracticeSchema.Fields.Description)) is string p)
                            {
                                staffDescription = p;
                            }
                        }

                        screen.DataSource.StaffDescription = staffDescription;
                    }
                    // Rebinds the screen so it shows the overlaid values instead of the ones bound
                    // during loading.
                    screen.RefreshBindingData();
                }                               

                // Both the load path and the new-item path build this DataSet through FillSchema,
                // so the Schedule_Item and Custom_Value tables looked up below are expected to
                // exist.
                DataSet dataSet = screen.DataSource.DataSourceRow.Table.DataSet;
                var scheduleItemTable = dataSet.Tables["Schedule_Item"];

                // Both the exclusive and the inclusive complete-date columns get the same End
                // caption, and the start column gets Start.
                scheduleItemTable.Columns[PracticeSchema.ScheduleItemEntity.TargetCompleteDateExclusiveUtc].Caption = Practice.Resources.Strings.ScheduledBenefitScreen_End;
                scheduleItemTable.Columns[PracticeSchema.ScheduleItemEntity.TargetCompleteDateUtc].Caption = Practice.Resources.Strings.ScheduledBenefitScreen_End;
                scheduleItemTable.Columns[PracticeSchema.ScheduleItemEntity.TargetStartDateUtc].Caption = Practice.Resources.Strings.ScheduledBenefitScreen_Start;

                // Register for form closing events
                dataSet.Tables["Custom_Value"].RowChanged += (sender, e) => form.IsDirty = true;
                // TableNewRow fires when a row is created with NewRow, before it is added, so even
                // creating a row that is never added marks the form dirty.
                dataSet.Tables["Custom_Value"].TableNewRow += (sender, e) => form.IsDirty = true;
                dataSet.Tables["Custom_Value"].RowDeleted += (sender, e) => form.IsDirty = true;

                // Set custom value control labels
                form.CustomValueControl.AddMenuItemText = () => StringFormatter.Format(SetupStrings.ScheduledBenefitPresenter_AddScheduledBenefitCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledBenefit).Singular);
                // These lambdas look up the glossary term each time they run instead of reusing
                // the term captured above.
                form.CustomValueControl.EditMenuItemText = () => StringFormatter.Format(SetupStrings.ScheduledBenefitPresenter_EditScheduledBenefitCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledBenefit).Singular);
                form.CustomValueControl.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.ScheduledBenefitPresenter_DeleteScheduledBenefitCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledBenefit).Singular);

                // Add custom fields controls to the form, display custom fields for the given category                
                form.CustomValueControl.OwnerTableName = "Schedule_Item";
                // The custom field category is chosen by schedule item type, so only scheduled
                // benefit fields are offered.
                form.CustomValueControl.Category = ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.ScheduledBenefit);
                // Custom values are bound to this item's key within the shared DataSet, so they
                // are saved along with the item.
                form.CustomValueControl.SetDataBinding(dataSet, "Schedule_Item", scheduledBenefitPresenter._view.DataSource.ScheduleItemKey);

                // Hooks up the link control and dirty tracking for whichever link tables the
                // DataSet contains.
                InitializeLinkControl(scheduledBenefitPresenter, dataSet, form, "Schedule_Item");

                form.MainTabControl = screen;
                
                form.ScheduleItemSavePresenter = scheduledBenefitPresenter;

                // Passes the flag from GetCanOpen so the form can decide whether editing is
                // allowed.
                form.ReadOnly(createdForModificationByThisUser);

                // Only Cancel is treated as no change; any other dialog result goes on to return a
                // key.
                var dialogResult = form.ShowDialog(owner);
                if (dialogResult == DialogResult.Cancel)
                {
                    return null;
                }

                // For a new item the incoming key was null, so the key allocated in
                // AddScheduledBenefit is taken from the bound model.
                scheduledBenefitKey = scheduledBenefitKey ?? scheduledBenefitPresenter._view.DataSource.ScheduleItemKey;

                // Reopens the saved item in edit mode with a cloned argument set; the nested
                // call's result is discarded, and this call still returns the key once the nested
                // dialog closes.
                if (form.OpenAfterClose)
                {
                    var openControlArgs = openScheduleItemArgs.Clone();
                    openControlArgs.OpenMode = SchedulingItemForm.OpenMode.Edit;
                    openControlArgs.ScheduleItemKey = scheduledBenefitKey;

                    OpenScheduledBenefit(owner, openControlArgs);
                }

                return scheduledBenefitKey;
            }
        }

        /// <summary>
        /// The Contains checks matter because the DataSet's table indexer yields null for a missing
        /// name; only link tables that are present are hooked for dirty tracking.
        /// </summary>
        private static void InitializeLinkControl(ScheduledBenefitPresenter presenter, DataSet dataSet, SchedulingItemForm form, string ownerTableName)
		{
		    form.LinkControl.LinkedTableName = ownerTableName;
            form.LinkControl.SetDataSource(dataSet, presenter._view.DataSource.ScheduleItemKey);

            if (dataSet.Tables.Contains("Link_Group"))
		    {
		        dataSet.Tables["Link_Group"].RowChanged += (sender, e) => form.IsDirty = true;
		        dataSet.Tables["Link_Group"].TableNewRow += (sender, e) => form.IsDirty = true;
		        dataSet.Tables["Link_Group"].RowDeleted += (sender, e) => form.IsDirty = true;
		    }

            if (dataSet.Tables.Contains("Link"))
		    {
		        dataSet.Tables["Link"].RowChanged += (sender, e) => form.IsDirty = true;
		        dataSet.Tables["Link"].TableNewRow += (sender, e) => form.IsDirty = true;
		        dataSet.Tables["Link"].RowDeleted += (sender, e) => form.IsDirty = true;
		    }

            if (dataSet.Tables.Contains("Interaction_Link"))
		    {
		        dataSet.Tables["Interaction_Link"].RowChanged += (sender, e) => form.IsDirty = true;
		        dataSet.Tables["Interaction_Link"].TableNewRow += (sender, e) => form.IsDirty = true;
		        dataSet.Tables["Interaction_Link"].RowDeleted += (sender, e) => form.IsDirty = true;
		    }
		}

		/// <summary>
		/// Returns an empty string when the staff query does not yield a string, such as when no
		/// staff row matches.
		/// </summary>
		private string GetStaffDescription(int staffKey)
		{
			if (_dataService.QueryScalar(PracticeSchema.Entities.Staff.Restrict(PracticeSchema.Fields.StaffKey == staffKey).DropAllBut(PracticeSchema.Fields.Description)) is string description)
			{
				return description;
			}

			return String.Empty;
		}

		/// <summary>
		/// For a loaded model, this shows the stored approver and approval date when the item is
		/// approved, and seeds the staff and benefit filters from each other. The change handlers
		/// are subscribed even when there is no model.
		/// </summary>
		private void _view_OnLoadView(object sender, EventArgs e)
		{
			ScheduledBenefitModel model = _view.DataSource;
			if (model != null)
			{
				if (model.ScheduledBenefitStatusKey == (int)ScheduledBenefitStatus.Approved)
				{
				// Formatting reads ApprovedDate.Value, so an approved item is expected to carry an
				// approval date.
				_view.SetApprovalInformation(StringFormatter.Format(SetupStrings.ScheduledBenefitPresenter_ApprovedInformation, model.ApprovedStaffDescription,
					model.ApprovedDate.Value.ToString("d", Formatter.CurrentCulture)));
				}

				_view.FilterStaffByBenefitKey = model.BenefitKey;
				_view.FilterBenefitsByStaffKey = model.StaffKey;
			}

			_view.OnStatusChanged += _view_OnStatusChanged;
			_view.OnStaffChanged += _view_OnStaffChanged;
			_view.OnBenefitChanged += _view_OnBenefitChanged;
		}

		private void _view_OnBenefitChanged(object sender, EventArgs e)
		{
			// A benefit key that is not an int becomes null, which is passed to the staff filter
			// as no benefit.
			_view.FilterStaffByBenefitKey = _view.BenefitKey as int?;
		}

		private void _view_OnStaffChanged(object sender, EventArgs e)
		{
			// Mirrors the benefit handler: the selected staff narrows the benefit list, and a
			// non-int key passes null.
			_view.FilterBenefitsByStaffKey = _view.StaffKey as int?;
		}
		
		/// <summary>
		/// Unlike the load handler, which shows the stored approver and date, this previews
		/// approval by the current user on today's date, and clears the text for any other status.
		/// </summary>
		private void _view_OnStatusChanged(object sender, EventArgs e)
		{
			if (_view.BenefitStatus == (int)ScheduledBenefitStatus.Approved)
			{
				_view.SetApprovalInformation(StringFormatter.Format(SetupStrings.ScheduledBenefitPresenter_ApprovedInformation, GetStaffDescription(ServiceManager.CurrentAuthorization.StaffKey),
					DateTime.Today.ToString("d", Formatter.CurrentCulture)));
			}
			else
			{
				_view.SetApprovalInformation(String.Empty);
			}
		}
		
		/// <summary>
        /// Query to get the Scheduled Benefit data to fill the object.
        /// </summary>
        /// <param name="dataService">Common Data Service.</param>
        /// <param name="scheduleItemRestriction">The Restriction.</param>
        /// <returns>The Complete Schedule Item and children.</returns>
        public static ScheduledBenefitModel LoadExistingScheduledBenefit(ICommonDataService dataService, Expression scheduleItemRestriction)
        {
            // Query results are merged into the empty schema with MissingSchemaAction.Ignore, so
            // returned columns whose names the schema lacks are dropped; the renamed staff
            // description columns below rely on this naming.
            DataSet scheduledBenefitDataSet = ScheduledBenefitModel.FillSchema(dataService);            

            // The left join on ApprovedStaffKey keeps items with no approver, and the approver's
            // description arrives under the approved__ prefixed name used by the model.
            var scheduleItemExpression = (PracticeSchema.Entities.ScheduleItem.Restrict(Expression.And(PracticeSchema.Fields.ScheduleItemTypeKey == ScheduleItemType.ScheduledBenefit, scheduleItemRestriction)))
                .LeftJoin(PracticeSchema.Entities.Staff.DropAllBut(PracticeSchema.Fields.StaffKey, PracticeSchema.Fields.Description).Prefix(String.Empty, "approved__").Rename(PracticeSchema.Fields.Description.Prefix("approved__"), new FieldReference("approved__staff_KEY.description")), PracticeSchema.Fields.ApprovedStaffKey)

                ;
            // Assignments and entries reuse the caller's restriction without the type filter, so
            // they match on the key alone.
            var psAssignmentExpression = PracticeSchema.Entities.ScheduleItemAssignment.Restrict(scheduleItemRestriction)
                .LeftJoin(PracticeSchema.Entities.Staff.DropAllBut(PracticeSchema.Fields.StaffKey, PracticeSchema.Fields.Description).Rename(
                        PracticeSchema.Fields.Description, new FieldReference("Staff__description")), PracticeSchema.Fields.StaffKey)               
                ;
            var psEntryExpression = PracticeSchema.Entities.ScheduleEntry.Restrict(scheduleItemRestriction);

            var queries = new List<TableQuery>
                              {
                                  new TableQuery("Schedule_Item", scheduleItemExpression),
                                  new TableQuery("Schedule_Item_Assignment", psAssignmentExpression),
                                  new TableQuery("Schedule_Entry", psEntryExpression)
                              };
            // A single QueryTables call returns all three named tables, which are then merged into
            // the schema DataSet.
            DataSet dataSet = dataService.QueryTables(queries);

            scheduledBenefitDataSet.Merge(dataSet, true, MissingSchemaAction.Ignore);
            DataTable scheduleItemTable = scheduledBenefitDataSet.Tables["Schedule_Item"];

            // A missing table and an empty table are both treated as not found, which makes
            // LoadScheduleItem return false.
            if (scheduleItemTable is null || scheduleItemTable.Rows.Count <= 0)
            {
                // schedule item not found
                return null;
            }

            // Only the first row is wrapped; the key restriction is expected to match at most one
            // row.
            var dataRow = scheduleItemTable.Rows[0];
            var scheduledBenefitModel = new ScheduledBenefitModel(dataService);
            scheduledBenefitModel.DataSourceRow = dataRow;
            return scheduledBenefitModel;
        }

        /// <summary>
        /// Builds an unsaved item in memory with a newly allocated key, an assignment for the
        /// current user and default target dates. For a default start S, the end is S plus 30
        /// minutes and the budget is 0.5 hours. Nothing is written to the data service until Save.
        /// </summary>
        private ScheduledBenefitModel AddScheduledBenefit()
        {
            DataSet scheduledBenefitDataSet = ScheduledBenefitModel.FillSchema(_dataService);
            var scheduleItemKey = _dataService.AllocateUniqueIdentifier(PracticeSchema.ScheduleItemEntity.Instance);

            DateTime defaultStart = DateTimeTools.NextHalfHour(DateTime.Now);

            int userStaffKey = _dataService.Authorization.StaffKey;

            // configure a new schedule item row
            DataRow row = scheduledBenefitDataSet.Tables["Schedule_Item"].NewRow();
            row[PracticeSchema.ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
            row[PracticeSchema.ScheduleItemEntity.ScheduleItemTypeKey] = (int)ScheduleItemType.ScheduledBenefit;
            row[PracticeSchema.ScheduleItemEntity.IsOpen] = true;
            row[PracticeSchema.ScheduleItemEntity.ScheduledBenefitStatusKey] = ScheduledBenefitStatus.InProgress;

            // add it to the table
            scheduledBenefitDataSet.Tables["Schedule_Item"].Rows.Add(row);

            var scheduleItemAssignmentTable = scheduledBenefitDataSet.Tables["Schedule_Item_Assignment"];

            // The assignment row gets its own allocated key and links the current user's staff key
            // to the new item key.
            var scheduleItemAssignment = scheduleItemAssignmentTable.NewRow();
            scheduleItemAssignment.SetField(PracticeSchema.ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey, _dataService.AllocateUniqueIdentifier(PracticeSchema.ScheduleItemAssignmentEntity.Instance));
            scheduleItemAssignment.SetField(PracticeSchema.ScheduleItemAssignmentEntity.ScheduleItemKey, scheduleItemKey);
            scheduleItemAssignment.SetField(PracticeSchema.ScheduleItemAssignmentEntity.StaffKey, userStaffKey);
            scheduleItemAssignmentTable.Rows.Add(scheduleItemAssignment);

            // create data model wrapping the actual row data
            ScheduledBenefitModel scheduledBenefitModel = new ScheduledBenefitModel(_dataService);
            // The row is attached before the defaults are set, so the model's setters write into
            // the row that was already added to the table.
            scheduledBenefitModel.DataSourceRow = row;

            // set defaults
            scheduledBenefitModel.TargetStartDateLocal = defaultStart;
            scheduledBenefitModel.TargetCompleteDateExclusiveLocal = defaultStart.AddMinutes(HALFHOUR);
            scheduledBenefitModel.BudgetedHours = 0.5M;

            scheduledBenefitModel.StaffDescription = GetStaffDescription(userStaffKey);
            return scheduledBenefitModel;
        }

        #region IScheduleItemSave Members
        /// <summary>
        /// Save any modifications or deletions made to this ScheduledBenefit.
        /// </summary>
        /// <returns>True if the item was saved successfully.</returns>
        public bool Save()
        {
            // The whole DataSet is passed along with the wrapped schedule item, so custom values,
            // links and assignments are saved together.
            ScheduledBenefitModel scheduledBenefitModel = _view.DataSource;
            DataSet dataSet = scheduledBenefitModel.DataSourceRow.Table.DataSet;

            return ScheduleItemSaveExtension.SaveItem(_view, scheduledBenefitModel.ScheduleItemModel, dataSet, _dataService, true);
        }

        /// <summary>
        /// Perform soft delete of this scheduled benefit.
        /// </summary>
        /// <returns>True if delete was successful</returns>
        public bool Delete()
        {
            // Both the benefit model and its schedule item are marked deleted, and the whole
            // DataSet is pushed in one Update. Row errors are handed to ProcessErrors and reported
            // as false.
            _view.DataSource.DeleteRecord();
            _view.DataSource.ScheduleItemModel.DeleteRecord();
            DataSet dataSet = _view.DataSource.DataSourceRow.Table.DataSet;

            _dataService.Update(dataSet);
            if (dataSet.HasErrors)
            {
                ScheduleItemSaveExtension.ProcessErrors(_view, dataSet);
                return false;
            }

            return true;
        }

        /// <summary>
        /// OpenScheduledBenefit reads this through the bound model to learn the key of a newly
        /// created item.
        /// </summary>
        public int ScheduleItemKey => _view.DataSource.ScheduleItemKey;
        #endregion
    }
}
