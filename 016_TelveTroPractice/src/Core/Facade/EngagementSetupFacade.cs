/*
 * Maintains an engagement-setup data set covering engagements, engagement templates, the firm,
 * custom fields and values, and link data. Edits to these tables mark the facade dirty, and it
 * loads and deletes through the data service that OnInitialize assigns. A separate work data set
 * holds a second Engagement_Template table, which LoadList refreshes as a read list apart from the
 * editable copy. Initialize must run before LoadList, Load or Delete.
 */
using System.Data;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using Entities = TelveTro.PracticeSchema.Entities;


namespace TelveTro.Practice.Core.Facade
{
    public class EngagementSetupFacade : SetupFacade
    {
        private readonly DataTable _engagementTemplateListTable;
        private readonly DataTable _engagementTable;
        private readonly DataView _engagementDataView;
        private readonly EngagementEntity _engagementEntity;


        public EngagementSetupFacade()
        {
            var workDataSet = InvariantCulture.NewDataSet(null);

            _engagementEntity = EngagementEntity.Instance;

            EngagementTemplateEntity.Instance.FillSchema(workDataSet, false);
            _engagementEntity.FillSchema(this, false);
            EngagementTemplateEntity.Instance.FillSchema(this, false);
            FirmEntity.Instance.FillSchema(this, false);
            CustomValueEntity.Instance.FillSchema(this, false);
            CustomFieldEntity.Instance.FillSchema(this, false);
            EntityBase.BuildSchema(this, PracticeSchema.TableModules.Models.LinksControlData.RequiredEntities);

            _engagementTemplateListTable = workDataSet.Tables["Engagement_Template"];

            _engagementTable = this.Tables[_engagementEntity.TableName];
            _engagementDataView = _engagementTable.DefaultView;

            // Column edits in these tables mark the facade dirty. The link tables below also
            // register a row handler, so adding or removing their rows counts as well.
            Tables["Firm"].ColumnChanged         += ColumnChangedDirty;

            _engagementTable.ColumnChanged       += ColumnChangedDirty;
            Tables["Engagement_Template"].ColumnChanged += ColumnChangedDirty;
            Tables["Custom_Value"].ColumnChanged += ColumnChangedDirty;

            RegisterChangedDirty(Tables["Link_Group"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Interaction"], ColumnChangedDirty, RowChangedDirty);
        }


        /// <summary>
        /// The dirty mark is skipped only when all three conditions hold: the row is still
        /// Detached, it belongs to Engagement, and the column is the template key. Setting the
        /// template on a new row before it is added therefore leaves the facade clean.
        /// </summary>
        protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            if ((e.Row.RowState != DataRowState.Detached || e.Row.Table.TableName != "Engagement" ||
                 e.Column.ColumnName != (string)EngagementEntity.EngagementTemplateKey))
                base.ColumnChangedDirty(sender, e);
        }


        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;

            // Relations are cleared first so that a repeated Initialize rebuilds them rather than
            // adding duplicates.
            Relations.Clear();
            EntityTools.AddRelations(DataService, this);

            base.OnInitialize();
        }

        public override bool Save()
        {
            // The firm row state is read before base.Save so that it reflects the pending edit.
            // Firm must hold at least one row or this line throws.
            var refreshSettings = Tables["Firm"].Rows[0].RowState == DataRowState.Modified;
            if (base.Save())
            {
                if (refreshSettings)
                    PracticeSchema.Settings.FirmSettings.Refresh(ServiceManager.CurrentDataService);

                return true;
            }

            return false;
        }


        public DataTable EngagementTemplateListTable => _engagementTemplateListTable;

        public DataTable EngagementTable => _engagementTable;

        public DataView EngagementDataView => _engagementDataView;

        public void LoadList(bool preserveChanges)
        {
            var dataSetArray = DataService.Get("Engagement_Template");
            var templateListTable = dataSetArray.Tables["Engagement_Template"];
            // Rows missing from the fetched list are removed first, because Merge only adds and
            // updates rows. A preserveChanges value of true keeps local edits over fetched values.
            RemoveDeletedRows(_engagementTemplateListTable, templateListTable, EngagementTemplateEntity.EngagementTemplateKey);
            _engagementTemplateListTable.Merge(templateListTable, preserveChanges);
        }

        public void Load(int primaryKey)
        {
            Merge(DataService.Get("Engagement_Template"));
            Merge(DataService.Get("Engagement"));
            Merge(DataService.Get("Firm"));

            var customFieldQuery = Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey).DropAllBut(FieldReference.FromDataTable(Tables["Custom_Field"]));
           
            // Both queries keep only the columns already present in the local Custom_Field and
            // Custom_Value tables. The row keys come from the engagement rows merged above, so
            // this query must follow those merges.
            var customValueQuery = Entities.CustomValue.Restrict(Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey &
                Fields.RowKey.In(new Expression(DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(_engagementTable.Columns[EngagementEntity.EngagementKey])))).
                    DropAllBut(FieldReference.FromDataTable(Tables["Custom_Value"]));
 
            Merge(DataService.QueryTables(new[] { new TableQuery("Custom_Field", customFieldQuery), new TableQuery("Custom_Value", customValueQuery) }));

        }


        public bool Delete(int primaryKey)
        {
            var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EngagementTemplateEntity.EngagementTemplateKey, primaryKey);
            var dataRows = Tables["Engagement_Template"].Select(filter);
            if (dataRows.Length != 0)
            {
                // Engagement rows that use this template are deleted only when they have no
                // client; rows with a client stay.
                filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EngagementEntity.EngagementTemplateKey, primaryKey);
                var rows = Tables["Engagement"].Select(filter);
                foreach (var row in rows)
                {
                    if (row.IsNull(EngagementEntity.ClientKey))
                        row.Delete();
                }

                foreach (var row in dataRows)
                    row.Delete();

                // If Update fails, every pending change in the set is rolled back, not just these
                // deletions. The method returns false in that case, and also when no template row
                // matches.
                if (Update())
                {
                    AcceptChanges();
                    SetDirty(false);
                    return true;
                }

                RejectChanges();
                SetDirty(false);
            }

            return false;
        }

        public static bool HasProjects(int engagementKey, DataSet dataSet)
        {
            // The local Project table is checked first; for engagementKey 42 the filter is the
            // engagement key column equal to 42. The data service is queried, fetching only
            // project keys, only when no local row matches.
            var filter = new StringBuilder(ProjectEntity.EngagementKey).Append(" = ").
                Append(DataSetExpressionFormatter.FormatItem(engagementKey)).ToString();

            var projectTable  = dataSet.Tables["Project"];
            if (projectTable != null && projectTable.Rows.Count > 0)
            {
                var rows = projectTable.Select(filter);
                if (rows.Length > 0)
                    return true;
            }

            var restriction = Entities.Project.Restrict(Fields.EngagementKey == engagementKey).
                DropAllBut(new[] { Fields.ProjectKey });
            projectTable = ServiceManager.CurrentDataService.QueryTable(restriction);

            return projectTable != null && projectTable.Rows.Count > 0;
        }
    }
}
