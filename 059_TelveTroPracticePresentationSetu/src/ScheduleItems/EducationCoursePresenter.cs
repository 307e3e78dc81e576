/*
 * Loads, creates, saves and deletes an education course schedule item, and opens it in a modal
 * scheduling form. OpenEducationCourse builds the screen and form, creates a presenter whose view
 * is that screen, and calls the instance LoadEducationCourse. That call either queries an existing
 * course through the static loader, which builds on FillSchema, or builds a new one in AddCourse.
 * Custom fields and links are then loaded into the same DataSet, and the form's dirty flag follows
 * row events on those tables. Save and Delete work on the DataSet behind the view's model row, so
 * the view must be set and loaded before either is called.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

#endregion

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    /// <summary>
    /// Presenter for an education course; it is also handed to the form as its save presenter
    /// through IScheduleItemSave.
    /// </summary>
    public class EducationCoursePresenter : IEducationCoursePresenter, IScheduleItemSave
    {
        /// <summary>
        /// Taken from ServiceManager.CurrentDataService when the presenter is constructed and used
        /// for every later query, key allocation and update.
        /// </summary>
        private readonly IDataService _dataService;
        /// <summary>
        /// Read without null checks by Save, Delete, ScheduleItemKey and the data-change handler,
        /// so it must be assigned before any of them runs.
        /// </summary>
        private IEducationCourseView _view;

        public EducationCoursePresenter()
        {
            _dataService = ServiceManager.CurrentDataService;
        }

        public IEducationCourseView EducationCourseView
        {
            get { return _view; }
            set { _view = value; }
        }


        /// <summary>
        /// Builds an empty DataSet for one course: the base schedule item schema, the credit and
        /// delivery format tables, all delivery format rows as lookup data, extra description
        /// columns, captions and relations.
        /// </summary>
        public static DataSet FillSchema(ICommonDataService dataService)
        {
            CultureInfo culture = Formatter.CurrentUICulture;

            DataSet dataset = ScheduleItemGroupModel.FillBaseSchema(culture, GlossaryTerms.Instance);

            ScheduleItemEntity itemEntity = ScheduleItemEntity.Instance;
            EducationCreditEntity creditEntity = EducationCreditEntity.Instance;

            creditEntity.FillSchema(dataset, false);

            EducationDeliveryFormatEntity.Instance.FillSchema(dataset, false);

            // The projection keeps only the fields that the dataset's Education_Delivery_Format
            // table already defines. No restriction is applied, so every delivery format row is
            // merged in.
            Expression allSponsors =
                Entities.EducationDeliveryFormat.DropAllBut(FieldReference.FromDataTable(dataset.Tables["Education_Delivery_Format"]));

            dataset.Merge(dataService.QueryTables(new TableQuery(EducationDeliveryFormatEntity.Instance.TableName, allSponsors)));

            // These three string columns are not part of the item entity; the renamed join columns
            // in LoadEducationCourse fill them, and the empty-string default gives new rows ""
            // instead of DBNull.
            DataColumn column = dataset.Tables[ScheduleItemEntity.Instance.TableName]
                .Columns.Add(EducationSponsorEntity.EducationSponsorId, typeof(string));
            column.DefaultValue = string.Empty;

            column = dataset.Tables[ScheduleItemEntity.Instance.TableName]
                .Columns.Add("education_sponsor__description", typeof(string));
            column.DefaultValue = string.Empty;

            column = dataset.Tables[ScheduleItemEntity.Instance.TableName]
                .Columns.Add("education_delivery_format__description", typeof(string));
            column.DefaultValue = string.Empty;
            column.Caption = StringFormatter.Format(SetupStrings.EducationCoursePresenter_Sponsors, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Sponsor).Singular);

            // add accountancy stuff expressions for separate queries because at runtime the columns are not allowed nulls...
            column = dataset.Tables["Education_Credit"]
               .Columns.Add("accountancy__description", typeof(string));
            column.DefaultValue = string.Empty;
            column.AllowDBNull = true;


            // Same pattern as the accountancy description column above: it is filled from a
            // renamed join column and may stay null on rows not loaded through that join.
            column = dataset.Tables["Education_Credit"].Columns.Add("accountancy_category__description", typeof(string));
            column.DefaultValue = string.Empty;
            column.AllowDBNull = true;


            column = dataset.Tables["Education_Credit"].Columns.Add("accountancy_type__description", typeof(string));
            column.DefaultValue = string.Empty;
            column.AllowDBNull = true;

            // Captions are applied after the extra columns are added, so any entity captions for
            // them are set too.
            culture.SetCaptions(dataset, itemEntity);
            culture.SetCaptions(dataset, creditEntity);

            // Relations are added last, once every table they may link exists in the dataset.
            EntityTools.AddRelations(dataService, dataset);

            return dataset;
        }

        /// <summary>
        /// Returns the course with the given key and type, with its assignments, credits and
        /// schedule entries, or null when no item row matches.
        /// </summary>
        public static EducationCourseModel LoadEducationCourse(ICommonDataService dataService,
            ScheduleItemType scheduleItemType, int courseKey)
        {
            DataSet dataset = FillSchema(dataService);

            // One key filter is shared by all four queries, so each table is limited to rows of
            // the same schedule item.
            Expression whereCrit = Fields.ScheduleItemKey == courseKey;

            // The type filter means a key belonging to another item type yields no item row and a
            // null result. Left joins keep the item even when it has no sponsor or delivery
            // format, and each Description is renamed to one of the columns added in FillSchema.
            Expression itemsToLoad = Entities.ScheduleItem.Restrict((Fields.ScheduleItemTypeKey == scheduleItemType) & whereCrit)
                                             .LeftJoin(Entities.EducationSponsor.DropAllBut(new[]
                                                {
                                                    Fields.EducationSponsorKey,
                                                    Fields.Description,
                                                    Fields.EducationSponsorId
                                                }).Rename(Fields.Description, new FieldReference("education_sponsor__description")),
                                                Fields.EducationSponsorKey)
                                             .LeftJoin(Entities.EducationDeliveryFormat.DropAllBut(new[]
                                                {
                                                    Fields.EducationDeliveryFormatKey,
                                                    Fields.Description
                                                }).Rename(Fields.Description, new FieldReference("education_delivery_format__description")),
                                                Fields.EducationDeliveryFormatKey);
                                                
            Expression assignmentsToLoad = Entities.ScheduleItemAssignment.Restrict(whereCrit);

            // Unlike the left joins above, these joins keep a credit only when its accountancy,
            // category and type keys all match rows, and each joined Description lands in its
            // matching column added in FillSchema.
            Expression educationCreditsToLoad = Entities.EducationCredit.Restrict(whereCrit)
                .Join(Entities.EducationAccountancy.DropAllBut(new[]
                {
                    Fields.EducationAccountancyKey,
                    Fields.Description
                }).Rename(Fields.Description, new FieldReference("accountancy__description")), Fields.EducationAccountancyKey)
                .Join(Entities.EducationAccountancyCategory.DropAllBut(new[]
                {
                    Fields.EducationAccountancyCategoryKey,
                    Fields.Description
                }).Rename(Fields.Description, new FieldReference("accountancy_category__description")),
                  Fields.EducationAccountancyCategoryKey)
                .Join(Entities.EducationAccountancyType.DropAllBut(new[]
                {
                    Fields.EducationAccountancyTypeKey,
                    Fields.Description
                }).Rename(Fields.Description, new FieldReference("accountancy_type__description")), Fields.EducationAccountancyTypeKey);

            Expression scheduleEntryToLoad = Entities.ScheduleEntry.Restrict(whereCrit);

            DataSet loadset = dataService.QueryTables(
                new TableQuery(ScheduleItemEntity.Instance.TableName, itemsToLoad),
                new TableQuery(ScheduleItemAssignmentEntity.Instance.TableName, assignmentsToLoad),
                new TableQuery(EducationCreditEntity.Instance.TableName, educationCreditsToLoad),   
                new TableQuery(ScheduleEntryEntity.Instance.TableName, scheduleEntryToLoad)
                );

            // MissingSchemaAction.Ignore drops any table or column in the query result that
            // FillSchema did not define; preserveChanges keeps local edits if rows collide.
            dataset.Merge(loadset, true, MissingSchemaAction.Ignore);

            // Relaxed after the merge so credit rows created or edited later may leave the
            // accountancy keys and credit empty until they are chosen.
            ChangeColumnsToAllowDBNull(dataset);

            DataTable itemTable = dataset.Tables[ScheduleItemEntity.Instance.TableName];
            // The key filter allows at most one item row, so only the first row is used.
            if (itemTable != null && itemTable.Rows.Count > 0)
            {
                DataRow row = itemTable.Rows[0];

                EducationCourseModel result = new EducationCourseModel
                {
                    DataSourceRow = row
                };

                // Move relevant credit table rows into the model...
                foreach (DataRow creditRow in dataset.Tables["Education_Credit"].Rows)
                {
                    // Every credit row is wrapped because the table only holds this course's
                    // credits. Models share the DataRow, so edits made through them land directly
                    // in the dataset that Save writes.
                    EducationCreditModel creditModel = new EducationCreditModel
                    {
                        DataSourceRow = creditRow
                    };

                    result.Credits.Add(creditModel);
                }

                return result;
            }

            // The instance LoadEducationCourse turns this null into a false result.
            return null;
        }

        /// <summary>
        /// Validates only added or modified credit rows, then saves the whole dataset through
        /// ScheduleItemSaveExtension.SaveItem. With &amp;=, every row is still validated after one
        /// fails: for three changed credits where the second is invalid, the third is also checked
        /// and Save returns false without saving.
        /// </summary>
        public bool Save()
        {
            EducationCourseModel model = _view.DataSource;
            // Item, assignments, credits, custom values and links share this dataset, so one save
            // covers them all.
            DataSet dataset = _view.DataSource.DataSourceRow.Table.DataSet;

            bool isCreditModelsValid = true;
            foreach (EducationCreditModel creditModel in _view.DataSource.Credits)
            {
                if (creditModel.DataSourceRow.RowState == DataRowState.Added ||
                    creditModel.DataSourceRow.RowState == DataRowState.Modified)
                {
                    isCreditModelsValid &= creditModel.DataValidation();
                }
            }

            if (!isCreditModelsValid)
            {
                return false;
            }

            return ScheduleItemSaveExtension.SaveItem(_view, model.ScheduleItemModel, dataset, _dataService, true);
        }

        /// <summary>
        /// Marks the course deleted and sends the whole dataset to the data service. Errors are
        /// cleared first so HasErrors reflects only this update; on failure they are shown, and
        /// RejectChanges restores every row (undoing the delete) before returning false.
        /// </summary>
        public bool Delete()
        {
            _view.DataSource.DeleteRecord();
            DataSet source = _view.DataSource.DataSourceRow.Table.DataSet;
            source.ClearErrors();
            _dataService.Update(source);
            if (source.HasErrors)
            {
                ScheduleItemSaveExtension.ProcessErrors(_view, source);

                source.RejectChanges();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Comes from the loaded model, so it only has a value after LoadEducationCourse succeeded.
        /// </summary>
        public int ScheduleItemKey => _view.DataSource.ScheduleItemKey;


        /// <summary>
        /// Opens the schedule item.
        /// </summary>
        /// <param name="owner">The form to use as owner.</param>
        /// <param name="openScheduleItemArgs">The item to open.</param>
        /// <returns>The key of the item that was opened, no key means edited item not saved or operation failed.</returns>
        public static int? OpenEducationCourse(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs)
        {
            // GetCanOpen decides from the mode and key whether the item may be opened at all, and
            // whether read-only.
            SchedulingItemForm.OpenMode openMode = openScheduleItemArgs.DetermineOpenMode;
            int? scheduleItemKey = openScheduleItemArgs.ScheduleItemKey;
            bool isReadOnly;
            if (SchedulingItemForm.GetCanOpen(openMode, scheduleItemKey, out isReadOnly))
            {
                // The singular sponsor glossary term is used as the form title and in the
                // load-failure message.
                GlossaryTerm cpeEventTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Sponsor);
                using (EducationCourseScreen screen = new EducationCourseScreen())
                {
                    using (SchedulingItemForm form = new SchedulingItemForm(ScheduleItemType.EducationCourse)
                    {
                        OpenedForDeletion = openMode == SchedulingItemForm.OpenMode.Delete,
                        HideScheduleButton = openScheduleItemArgs.HideScheduleButton,
                        Text = cpeEventTerm.Singular
                    })
                    {

                        EducationCoursePresenter presenter = new EducationCoursePresenter
                        {
                            EducationCourseView = screen
                        };

                        // If loading fails, a message is shown and null is returned before the
                        // form is displayed.
                        if (!presenter.LoadEducationCourse(scheduleItemKey))
                        {
                            MessageBox.Show(owner, StringFormatter.Format(SetupStrings.EducationCoursePresenter_ErrorLoadingScheduleItem, cpeEventTerm.Singular),
                                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                            return null;
                        }
                        // Caller-supplied values are copied into the loaded model, and the
                        // bindings are refreshed so the screen shows them.
                        if (openScheduleItemArgs.AddOnTheFlyData != null)
                        {
                            openScheduleItemArgs.AddOnTheFlyData.GetData(screen.DataSource);
                            screen.RefreshBindingData();
                        }

                        DataSet dataset = screen.DataSource.DataSourceRow.Table.DataSet;
                        DataTable itemTable = dataset.Tables[ScheduleItemEntity.Instance.TableName];
                        // These captions apply only inside this form's dataset; both complete-date
                        // columns share the end-time caption.
                        itemTable.Columns[ScheduleItemEntity.TargetCompleteDateExclusiveUtc].Caption = Resources.Strings.EducationCourseScreen_End_time;
                        itemTable.Columns[ScheduleItemEntity.TargetCompleteDateUtc].Caption = Resources.Strings.EducationCourseScreen_End_time;
                        itemTable.Columns[ScheduleItemEntity.TargetStartDateUtc].Caption = Resources.Strings.EducationCourseScreen_Start_time;

                        // Any row change, insert or delete in Custom_Value marks the form dirty;
                        // the handlers capture the form and remain attached to this dataset.
                        dataset.Tables["Custom_Value"].RowChanged += (sender, e) => { form.IsDirty = true; };
                        dataset.Tables["Custom_Value"].TableNewRow += (sender, e) => { form.IsDirty = true; };
                        dataset.Tables["Custom_Value"].RowDeleted += (sender, e) => { form.IsDirty = true; };

                        // The menu texts are delegates, so the sponsor glossary term is looked up
                        // each time a text is requested.
                        form.CustomValueControl.AddMenuItemText = () => StringFormatter.Format(SetupStrings.EducationCoursePresenter_AddCpeCourseCustomFieldMenuItemText,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Sponsor).Singular);

                        form.CustomValueControl.EditMenuItemText = () => StringFormatter.Format(SetupStrings.EducationCoursePresenter_EditCpeCourseCustomFieldMenuItemText,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Sponsor).Singular);

                        form.CustomValueControl.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.EducationCoursePresenter_DeleteCpeCourseCustomFieldMenuItemText,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Sponsor).Singular);
                        form.CustomValueControl.OwnerTableName = ScheduleItemEntity.Instance.TableName;
                        form.CustomValueControl.Category = ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.EducationCourse);
                        // Binds the custom value control to the item table and this course's key,
                        // which is the allocated key for a new course.
                        form.CustomValueControl.SetDataBinding(dataset, ScheduleItemEntity.Instance.TableName,
                            presenter._view.DataSource.ScheduleItemKey);
                        InitializeLinkControl(presenter, dataset, form, ScheduleItemEntity.Instance.TableName);
                        form.MainTabControl = screen;
                        form.ScheduleItemSavePresenter = presenter;

                        // Read-only is applied after every control has been configured, so it
                        // covers all of them.
                        form.ReadOnly(isReadOnly);

                        DialogResult dialogResult = form.ShowDialog(owner);
                        // Cancel returns null; any other dialog result returns a key.
                        if (dialogResult == DialogResult.Cancel)
                        {
                            return null;
                        }

                        // A new course opens with a null key, so the key allocated in AddCourse is
                        // used; for example, opening with null and a model key of 42 returns 42.
                        scheduleItemKey = scheduleItemKey ?? presenter._view.DataSource.ScheduleItemKey;

                        // Reopens the same course in Edit mode with a cloned argument set; the
                        // nested call's result is ignored and this call still returns the key.
                        if (form.OpenAfterClose)
                        {
                            OpenScheduleItemArgs openArgs = openScheduleItemArgs.Clone();
                            openArgs.OpenMode = SchedulingItemForm.OpenMode.Edit;
                            openArgs.ScheduleItemKey = scheduleItemKey;
                            OpenEducationCourse(owner, openArgs);
                        }

                        return scheduleItemKey;
                    }
                }
            }

            // Reached only when GetCanOpen refuses to open the item.
            return null;
        }

        /// <summary>
        /// Points the link control at the owner table and course key. Each link table present in
        /// the dataset gets handlers marking the form dirty on any row change, insert or delete;
        /// absent tables are skipped.
        /// </summary>
        private static void InitializeLinkControl(EducationCoursePresenter presenter, DataSet dataSet, SchedulingItemForm form, string ownerTableName)
        {
            form.LinkControl.LinkedTableName = ownerTableName;
            form.LinkControl.SetDataSource(dataSet, presenter._view.DataSource.ScheduleItemKey);
            if (dataSet.Tables.Contains(LinkGroupEntity.Instance.TableName))
            {
                dataSet.Tables[LinkGroupEntity.Instance.TableName].RowChanged += (sender, e) => { form.IsDirty = true; };
                dataSet.Tables[LinkGroupEntity.Instance.TableName].TableNewRow += (sender, e) => { form.IsDirty = true; };
                dataSet.Tables[LinkGroupEntity.Instance.TableName].RowDeleted += (sender, e) => { form.IsDirty = true; };
            }
            if (dataSet.Tables.Contains(LinkEntity.Instance.TableName))
            {
                dataSet.Tables[LinkEntity.Instance.TableName].RowChanged += (sender, e) => { form.IsDirty = true; };
                dataSet.Tables[LinkEntity.Instance.TableName].TableNewRow += (sender, e) => { form.IsDirty = true; };
                dataSet.Tables[LinkEntity.Instance.TableName].RowDeleted += (sender, e) => { form.IsDirty = true; };
            }
            if (dataSet.Tables.Contains(InteractionLinkEntity.Instance.TableName))
            {
                dataSet.Tables[InteractionLinkEntity.Instance.TableName].RowChanged += (sender, e) => { form.IsDirty = true; };
                dataSet.Tables[InteractionLinkEntity.Instance.TableName].TableNewRow += (sender, e) => { form.IsDirty = true; };
                dataSet.Tables[InteractionLinkEntity.Instance.TableName].RowDeleted += (sender, e) => { form.IsDirty = true; };
            }
        }

        /// <summary>
        /// A key loads an existing course; a null key creates a new one. On success, custom fields
        /// and links are added to the same dataset, and the model is given to the view.
        /// </summary>
        public bool LoadEducationCourse(int? courseKey)
        {
            EducationCourseModel model = courseKey.HasValue
                ? LoadEducationCourse(_dataService, ScheduleItemType.EducationCourse, courseKey.Value)
                : AddCourse();

            if (model != null)
            {
                ScheduleItemCustomFields.LoadCustomFields(model, _dataService, ScheduleItemType.EducationCourse, model.ScheduleItemKey);
                // Links are read into the model's own dataset, which InitializeLinkControl later
                // binds and watches.
                LinksControlData.Get(_dataService, model.DataSourceRow.Table.DataSet, ScheduleItemEntity.Instance.TableName, model.ScheduleItemKey);
                _view.DataSource = model;
                // The handler is attached only after the model is set, so setting DataSource
                // itself is not handled here.
                _view.DataChanged += _view_DataChanged;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only changes to the start or exclusive end time trigger revalidation of the target
        /// dates; other properties are ignored.
        /// </summary>
        private void _view_DataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TargetStartDateLocal" || e.PropertyName == "TargetCompleteDateExclusiveLocal")
            {
                _view.DataSource.ScheduleItemModel.ValidateTargetDates();
            }
        }

        /// <summary>
        /// Builds a new course in a fresh schema. It adds an item row and an assignment row for the
        /// current staff member, each with a key allocated from the data service.
        /// </summary>
        private EducationCourseModel AddCourse()
        {
            DataSet dataset = FillSchema(_dataService);
            // Same null relaxation as the load path, so new credits behave alike in both cases.
            ChangeColumnsToAllowDBNull(dataset);
            int key = _dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);

            DataTable itemTable = dataset.Tables[ScheduleItemEntity.Instance.TableName];
            DataRow row = itemTable.NewRow();
            row[ScheduleItemEntity.ScheduleItemKey] = key;
            // Defaults for a new row: course type, zero budgeted hours, not an all-day event, and
            // open.
            row[ScheduleItemEntity.ScheduleItemTypeKey] = (int) ScheduleItemType.EducationCourse;
            row[ScheduleItemEntity.BudgetedHours] = 0.00M;
            row[ScheduleItemEntity.IsAllDayEvent] = false;
            row[ScheduleItemEntity.IsOpen] = true;
            itemTable.Rows.Add(row);
            row.EndEdit();

            // The new course is assigned to the logged-in staff member through
            // ServiceManager.CurrentAuthorization.
            DataRow assignmentRow = dataset.Tables[ScheduleItemAssignmentEntity.Instance.TableName].NewRow();
            assignmentRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = key;
            assignmentRow[ScheduleItemAssignmentEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
            assignmentRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = _dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
            dataset.Tables[ScheduleItemAssignmentEntity.Instance.TableName].Rows.Add(assignmentRow);
            assignmentRow.EndEdit();

            // The start comes from DateTimeTools.NextHalfHour applied to the current local time.
            // The end is 30 minutes later, and budgeted hours of 0.5 match that span: a start of
            // 10:30 gives an end of 11:00 and 0.5 hours.
            DateTime defaultDate = DateTimeTools.NextHalfHour(DateTime.Now);

            EducationCourseModel model = new EducationCourseModel
            {
                DataSourceRow = row,
                IsAllDayEvent = false,
                TargetStartDateLocal = defaultDate,
                TargetCompleteDateExclusiveLocal = defaultDate.AddMinutes(30),
                BudgetedHours = 0.5M
            };
            
            return model;
        }

        /// <summary>
        /// Makes the three accountancy key columns and the credit column of Education_Credit
        /// nullable. Both load paths call it after building the schema.
        /// </summary>
        private static void ChangeColumnsToAllowDBNull(DataSet dataset)
        {
            DataTable creditTable = dataset.Tables["Education_Credit"];

            creditTable.Columns[EducationCreditEntity.EducationAccountancyKey].AllowDBNull = true;
            creditTable.Columns[EducationCreditEntity.EducationAccountancyCategoryKey].AllowDBNull = true;
            creditTable.Columns[EducationCreditEntity.EducationAccountancyTypeKey].AllowDBNull = true;
            creditTable.Columns[EducationCreditEntity.Credit].AllowDBNull = true;
        }
    }
}
