/*
 * Reads project template definitions and their extension rows from the data service into a typed
 * dataset the first time they are needed, then serves filtered copies and creates real project
 * templates from single definitions. GetProjectTemplateDefinitionRows merges the cache into a
 * fresh dataset, deletes rows missing from the filter's result set and adds imported-marker rows
 * for the keys that remain. CreateProjectTemplate copies one cached definition with its
 * extensions, adds a schedule item series, a project template, its extensions and an imported
 * marker, and writes them all with one Update call. Constraint failures during merges are logged
 * and turned into empty results or false instead of being thrown. Clone produces a new service
 * holding its own copy of the cache.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.DataService;
using System.Data;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    /// <summary>
    /// Defines a service provider for managing project template import operations.
    /// </summary>
    public class ProjectTemplateImportService : IProjectTemplateImportService
    {
        #region IProjectTemplateImportService

        /// <summary>
        /// Create new instance.
        /// </summary>
        public ProjectTemplateImportService() {}
        
        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="cachedDefinitionData"> 
        /// <see cref="ProjectTemplateImportDataSet"/>
        /// </param>
        private ProjectTemplateImportService(ProjectTemplateImportDataSet cachedDefinitionData)
        {
            // Used by Clone: a copy is merged in so the clone's cache is separate from the
            // source's. On a constraint failure the cache is emptied but
            // _cachedDefinitionDataLoaded stays false, so the first read of CachedDefinitionData
            // loads from the database instead.
            if(cachedDefinitionData == null)
                throw new ArgumentNullException("cachedDefinitionData");
            
            try
            {                
                _cachedDefinitionData.Merge(cachedDefinitionData.Copy());
                _cachedDefinitionDataLoaded = true;
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
                _cachedDefinitionData.Clear();
            }
        }

        /// <inheritdoc cref="IProjectTemplateImportService.Clone"/>
        public IProjectTemplateImportService Clone()
        {
            // Reading CachedDefinitionData here loads the cache first if needed, so a clone of a
            // loaded service starts with the same definitions without querying them again.
            return new ProjectTemplateImportService(CachedDefinitionData);
        }
        
        /// <inheritdoc cref="IProjectTemplateImportService.GetProjectTemplateDefinitionRows"/>
        public List<ProjectTemplateImportDataSet.Project_Template_DefinitionRow> GetProjectTemplateDefinitionRows(FilterInfo filterInfo)
        {
            if(filterInfo == null)
                throw new ArgumentNullException("filterInfo");
            
            // A fresh dataset is used so that filtering, which deletes rows, and the imported rows
            // merged in afterwards leave the cache unchanged.
            var resultData = new ProjectTemplateImportDataSet();

            try
            {
                resultData.Merge(CachedDefinitionData);
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
                return new List<ProjectTemplateImportDataSet.Project_Template_DefinitionRow>();
            }

            // Filtering runs before the imported data is loaded, so only the remaining keys are
            // queried.
            FilterDefinitionData(resultData, filterInfo);
            LoadDefinitionImportedData(resultData);

            var returnData = new List<ProjectTemplateImportDataSet.Project_Template_DefinitionRow>();
            foreach(ProjectTemplateImportDataSet.Project_Template_DefinitionRow row in resultData.Project_Template_Definition)
                returnData.Add(row);

            return returnData;
        }

        /// <inheritdoc cref="IProjectTemplateImportService.CreateProjectTemplate"/>
        public bool CreateProjectTemplate(int definitionKey, int defaultEngagementTemplateKey)
        {
            // Only definitions present in the cache can be imported; an unknown key returns false
            // without touching the database.
            var definitionRow = FindDefinitionRow(definitionKey);
            if(definitionRow == null)
                return false;

            var importData = new ProjectTemplateImportDataSet();
            // Constraints stay off while rows from several tables are merged and new rows are
            // added. Turning them back on checks the whole set at once and throws
            // ConstraintException on any broken key or relation, which is logged and reported as
            // false.
            importData.EnforceConstraints = false;
            try
            {
                importData.Merge(new DataRow[]  {definitionRow});
                importData.Merge(definitionRow.GetProject_Template_Definition_ExtensionRows());
                LoadDefinitionImportedData(importData);

                if(!CreateTemplatesFromDefinitions(importData, defaultEngagementTemplateKey))
                    return false;

                importData.EnforceConstraints = true;
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
                return false;
            }

            // Filling the schema is neccessary prior to updating
            ScheduleItemSeriesEntity.Instance.FillSchema(importData);
            ProjectTemplateEntity.Instance.FillSchema(importData);
            ProjectTemplateExtensionEntity.Instance.FillSchema(importData);

            // The typed dataset's relations are replaced with those EntityTools builds for the
            // data service before the Update.
            importData.Relations.Clear();
            EntityTools.AddRelations(_dataService, importData);
            var resultData = _dataService.Update(importData);
            // Success means the dataset returned by Update carries no row errors.
            return !resultData.HasErrors;
        }
        
        /// <inheritdoc cref="IProjectTemplateImportService.ProjectTemplateExists"/>
        public bool ProjectTemplateExists(string id)
        {
            // A null id throws, but an empty id simply counts as no existing template.
            if(id == null)
                throw new ArgumentNullException("id");
            if(string.IsNullOrEmpty(id))
                return false;

            // Using the generated entity classes results in pulling down
            // extra tables that are not required in this context.
            var table = new TableReference("Project_Template");
            var field = new FieldReference(PracticeSchema.ProjectTemplateEntity.ProjectTemplateId);
            // Only the id column of Project_Template rows whose id matches exactly is selected;
            // one or more rows means the template exists.
            var select = table.DropAllBut(field).Restrict(field == id);

            var result = _dataService.QueryTable("Project_Template",
                                             select);
            return result.Rows.Count > 0;
        }
        
        #endregion

        #region Convenience Methods

        private ProjectTemplateImportDataSet CachedDefinitionData
        {
            get {
                // The cache loads once; the flag is set even when loading logged a constraint
                // failure, so a partial or empty cache is not retried.
                if(!_cachedDefinitionDataLoaded)
                {
                    LoadCachedDefinitionData();
                    _cachedDefinitionDataLoaded = true;
                }
                
                return _cachedDefinitionData;
            }
        }
        
        private void LoadCachedDefinitionData()
        {
            // The cache is cleared before loading. Extensions load after definitions because their
            // query is built from the definition keys.
            _cachedDefinitionData.Clear();
            try
            {
                LoadDefinitionData(_cachedDefinitionData);
                LoadDefinitionExtensionData(_cachedDefinitionData);
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
            }
        }

        private void LoadDefinitionData(DataSet data)
        {
            const string tableName = "Project_Template_Definition";
            TableReference table = new TableReference(tableName);

            try
            {
                data.Merge(_dataService.QueryTable(tableName, table));
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
            }
        }
        
        private void LoadDefinitionExtensionData(ProjectTemplateImportDataSet data)
        {
            // With no definitions there are no keys, so the extension query is skipped instead of
            // being built with an empty key list.
            if(data.Project_Template_Definition.Rows.Count == 0)
                return;
            
            var definitionKeys = new List<int>();
            foreach(ProjectTemplateImportDataSet.Project_Template_DefinitionRow row 
                in data.Project_Template_Definition)
            {
                definitionKeys.Add(row.project_template_definition_KEY);
            }

            var selectExpr = BuildDefinitionExtensionQuery(definitionKeys.ToArray());

            try
            {
                data.Merge(_dataService.QueryTable(data
                                                        .Project_Template_Definition_Extension
                                                        .TableName, selectExpr));
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
            }
        }

        /// <summary>
        /// Restricts Project_Template_Definition_Extension to rows whose definition key is in the
        /// list; for example, keys 4 and 9 give key IN (4, 9).
        /// </summary>
        private static Expression BuildDefinitionExtensionQuery(params int[] definitionKeys)
        {
            var keys = new List<Expression>();
            foreach(var definitionKey in definitionKeys)
            {
                keys.Add(new Expression(definitionKey));
            }
            
            var table = new TableReference(
                "Project_Template_Definition_Extension"
            );
            var definitionKeyField = new FieldReference(ProjectTemplateDefinitionExtensionEntity.
                                                            ProjectTemplateDefinitionKey);
            return table.Restrict(definitionKeyField.In(keys.ToArray()));
        }
        
        private void LoadDefinitionImportedData(ProjectTemplateImportDataSet data)
        {
            if(data.Project_Template_Definition.Rows.Count == 0)
                return;
            
            var definitionKeys = new List<int>();
            foreach(ProjectTemplateImportDataSet.Project_Template_DefinitionRow row 
                in data.Project_Template_Definition)
            {
                definitionKeys.Add(row.project_template_definition_KEY);
            }

            var selectExpr = BuildDefinitionImportedQuery(definitionKeys.ToArray());

            try
            {
                data.Merge(_dataService.QueryTable(
                    data.Project_Template_Definition_Imported.TableName, selectExpr));
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
            }
        }

        private static Expression BuildDefinitionImportedQuery(params int[] definitionKeys)
        {
            var table = new TableReference(
                "Project_Template_Definition_Imported"
            );
            
            // Only the columns the typed imported table defines are selected, so the merged rows
            // fit its schema.
            var fields = new List<FieldReference>();
            foreach(DataColumn column in
                new ProjectTemplateImportDataSet.Project_Template_Definition_ImportedDataTable().Columns)
            {
                fields.Add(new FieldReference(column.ColumnName));
            }
            
            var definitionKeyField = new FieldReference(ProjectTemplateDefinitionImportedEntity.
                                                            ProjectTemplateDefinitionKey);
            
            var keys = new List<Expression>();
            foreach(var definitionKey in definitionKeys)
            {
                keys.Add(new Expression(definitionKey));
            }
            
            return table.DropAllBut(fields.ToArray()).Restrict(definitionKeyField.In(keys.ToArray()));
        }

        private void FilterDefinitionData(ProjectTemplateImportDataSet data, FilterInfo filterInfo)
        {
            // Without a filter dataset every row is kept.
            if(filterInfo.FilterDataSet == null)
                return;
            
            // Merge the filtering data into a seperate dataset so as to avoid
            // constraint exceptions from existing columns.
            var filterData = new ProjectTemplateImportDataSet();

            try 
            {
                // The data service returns the definitions the filter selects;
                // MissingSchemaAction.Ignore drops columns the typed schema does not have.
                filterData.Merge(_dataService.Get("Project_Template_Definition", null, filterInfo.FilterDataSet, filterInfo.FilterId),
                    false, MissingSchemaAction.Ignore);
            }
            catch(ConstraintException ex)
            {
                HandleConstraintException(ex);
                return;
            }
            catch(ArgumentNullException)
            {
                // An ArgumentNullException from the filtered query is treated as no filter, so
                // every row is kept.
                return;
            }
            
            ProjectTemplateImportDataSet.Project_Template_DefinitionDataTable filteredTable
                = filterData.Project_Template_Definition;

            foreach(ProjectTemplateImportDataSet.Project_Template_DefinitionRow row in
                data.Project_Template_Definition)
            {
                // Rows whose key is absent from the filtered set are deleted; for example, rows 1,
                // 2 and 3 with a filter result of {2} leave only row 2 once AcceptChanges commits
                // the deletions.
                if(filteredTable.FindByproject_template_definition_KEY(row.project_template_definition_KEY)
                   == null)
                    row.Delete();
            }
            data.AcceptChanges();
        }
        
        private ProjectTemplateImportDataSet.Project_Template_DefinitionRow
            FindDefinitionRow(int definitionKey)
        {
            // The lookup goes to the cached dataset, not the database, so definitions added after
            // the cache loaded are not found.
            return CachedDefinitionData.Project_Template_Definition
                .FindByproject_template_definition_KEY(definitionKey);
        }

        private bool CreateTemplatesFromDefinitions(ProjectTemplateImportDataSet data, 
            int defaultEngagementTemplateKey)
        {
            foreach (ProjectTemplateImportDataSet.Project_Template_DefinitionRow defintionRow
                in data.Project_Template_Definition)
            {
                // Each definition gets its own series and template with newly allocated keys. The
                // template points at the series key, each extension row is copied under the new
                // template key, and an imported marker is added if none exists.
                var seriesKey = _dataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);
                var seriesRow = AddSeries(data, defintionRow, seriesKey);

                var templateRow = AddTemplate(data, defintionRow,
                    defaultEngagementTemplateKey, seriesRow.schedule_item_series_KEY);
                
                foreach(ProjectTemplateImportDataSet.Project_Template_Definition_ExtensionRow
                    definitionExtensionRow in defintionRow.GetProject_Template_Definition_ExtensionRows())
                {
                    AddTemplateExtension(data, templateRow.project_template_KEY, definitionExtensionRow);
                }
                
                UpdateLastImportDate(data, defintionRow);
            }
            
            return true;
        }

        private static ProjectTemplateImportDataSet.Schedule_Item_SeriesRow
            AddSeries(ProjectTemplateImportDataSet data,
            ProjectTemplateImportDataSet.Project_Template_DefinitionRow defintionRow,
            int scheduleItemSeriesKey)
        {
            var scheduleItemSeriesRow =
                data.Schedule_Item_Series.NewSchedule_Item_SeriesRow();
            scheduleItemSeriesRow.schedule_item_series_KEY = scheduleItemSeriesKey;

            scheduleItemSeriesRow.recurrence_rule = defintionRow.recurrence_rule;
            scheduleItemSeriesRow.generation_date_based_on_fiscal_year_end
                = defintionRow.due_date_based_on_fiscal_year_end;
            scheduleItemSeriesRow.generation_date_must_occur_on_weekdays
                = defintionRow.due_date_must_occur_on_weekdays;
            scheduleItemSeriesRow.recurrence_generation_method_KEY
                = defintionRow.recurrence_generation_method_KEY;
            
            scheduleItemSeriesRow.generation_month = defintionRow.generation_month;
            scheduleItemSeriesRow.generation_day = defintionRow.generation_day;
            scheduleItemSeriesRow.target_start_month = defintionRow.target_start_month;
            scheduleItemSeriesRow.target_start_day = defintionRow.target_start_day;
            scheduleItemSeriesRow.start__target_date_method_KEY
                = defintionRow.start__target_date_method_KEY;
            scheduleItemSeriesRow.target_complete_month = defintionRow.target_complete_month;
            scheduleItemSeriesRow.target_complete_day = defintionRow.target_complete_day;
            scheduleItemSeriesRow.complete__target_date_method_KEY
                = defintionRow.complete__target_date_method_KEY;
            
            data.Schedule_Item_Series.AddSchedule_Item_SeriesRow(scheduleItemSeriesRow);
            
            return scheduleItemSeriesRow;
        }

        private static ProjectTemplateImportDataSet.Project_TemplateRow AddTemplate(
            ProjectTemplateImportDataSet data,
            ProjectTemplateImportDataSet.Project_Template_DefinitionRow defintionRow,
            int engagementTemplateKey, int scheduleItemSeriesKey)
        {
            var projectTemplateRow = data.Project_Template.NewProject_TemplateRow();
            
            projectTemplateRow.project_template_KEY 
                = PracticeSchema.ServiceManager.CurrentDataService
                    .AllocateUniqueIdentifier(ProjectTemplateEntity.Instance);
            
            projectTemplateRow.project_template_id = defintionRow.project_template_definition_id;
            projectTemplateRow.description = defintionRow.description;
            projectTemplateRow.long_description = defintionRow.long_description;
            
            projectTemplateRow.schedule_item_series_KEY = scheduleItemSeriesKey;
            projectTemplateRow.engagement_template_KEY = engagementTemplateKey;

            data.Project_Template.AddProject_TemplateRow(projectTemplateRow);
            
            return projectTemplateRow;
        }
        
        private static void AddTemplateExtension(
            ProjectTemplateImportDataSet data, int templateKey,
            ProjectTemplateImportDataSet.Project_Template_Definition_ExtensionRow
                defintionExtensionRow)
        {
            var extensionRow = data.Project_Template_Extension.NewProject_Template_ExtensionRow();
            // Each extension row of the definition becomes one extension row owned by the new
            // template.
            extensionRow.project_template_KEY = templateKey;
            
            extensionRow.extension_number = defintionExtensionRow.extension_number;
            extensionRow.extension_month = defintionExtensionRow.extension_month;
            extensionRow.extension_day = defintionExtensionRow.extension_day;

            data.Project_Template_Extension.AddProject_Template_ExtensionRow(extensionRow);
        }

        private void UpdateLastImportDate(ProjectTemplateImportDataSet data,
                                          ProjectTemplateImportDataSet.Project_Template_DefinitionRow definitionRow)
        {
            // Existing imported rows are the ones merged by LoadDefinitionImportedData. A marker
            // is added only when the definition has none, so re-importing adds no second row, and
            // existing rows are left unchanged.
            var existingImportRows = definitionRow.GetProject_Template_Definition_ImportedRows();
            
            if(existingImportRows.Length == 0)
            {
                var newImportRow
                    = data.Project_Template_Definition_Imported.NewProject_Template_Definition_ImportedRow();
                
                var importedKey = _dataService.AllocateUniqueIdentifier(
                    ProjectTemplateDefinitionImportedEntity.Instance);
                newImportRow.project_template_definition_imported_KEY = importedKey;
                newImportRow.project_template_definition_KEY = definitionRow.project_template_definition_KEY;
                
                data.Project_Template_Definition_Imported.AddProject_Template_Definition_ImportedRow(
                    newImportRow);
            }
        }
        
        private static void HandleConstraintException(ConstraintException ex)
        {
            // Constraint failures are only logged at info level; each caller chooses its own
            // fallback.
            Logger.Info(ex);
        }

        #endregion

        #region Member Data

        /// <summary>
        /// Set once the cache has been loaded or filled by Clone's constructor, and never reset
        /// afterwards.
        /// </summary>
        private bool _cachedDefinitionDataLoaded;

        /// <summary>
        /// Captures the data service that is current when the instance is created.
        /// </summary>
        private readonly PracticeSchema.IDataService _dataService
            = PracticeSchema.ServiceManager.CurrentDataService;

        private readonly ProjectTemplateImportDataSet _cachedDefinitionData
            = new ProjectTemplateImportDataSet();

        #endregion
    }
}
