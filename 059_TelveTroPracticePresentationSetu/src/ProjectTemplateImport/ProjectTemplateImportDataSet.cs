// Missing typed DataSet, written in its plainest working form from its caller (ProjectTemplateImportService):
// the template definitions with their extensions and import marks, and the series, templates and
// template extensions that an import creates from them.
using System;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
    /// <summary>
    /// Holds six tables: template definitions with their extension and imported-mark children, and
    /// the series, template and template extension tables an import fills. Only the two definition
    /// relations are declared. Series, templates and template extensions are tied together by key
    /// values that must be set explicitly.
    /// </summary>
    [Serializable]
    public class ProjectTemplateImportDataSet : DataSet
    {
        /// <summary>
        /// All six tables are added before the Relate calls, so both tables of each pair already
        /// belong to this set when they are linked.
        /// </summary>
        public ProjectTemplateImportDataSet()
        {
            DataSetName = "ProjectTemplateImportDataSet";
            Tables.Add(Project_Template_Definition = new Project_Template_DefinitionDataTable());
            Tables.Add(Project_Template_Definition_Extension = new Project_Template_Definition_ExtensionDataTable());
            Tables.Add(Project_Template_Definition_Imported = new Project_Template_Definition_ImportedDataTable());
            Tables.Add(Schedule_Item_Series = new Schedule_Item_SeriesDataTable());
            Tables.Add(Project_Template = new Project_TemplateDataTable());
            Tables.Add(Project_Template_Extension = new Project_Template_ExtensionDataTable());
            // Both relations make the definition table the parent, joined on
            // project_template_definition_KEY.
            EntityTypedTable<DataRow>.Relate(this, Project_Template_Definition, Project_Template_Definition_Extension, "project_template_definition_KEY");
            EntityTypedTable<DataRow>.Relate(this, Project_Template_Definition, Project_Template_Definition_Imported, "project_template_definition_KEY");
        }

        public Project_Template_DefinitionDataTable Project_Template_Definition { get; }
        public Project_Template_Definition_ExtensionDataTable Project_Template_Definition_Extension { get; }
        public Project_Template_Definition_ImportedDataTable Project_Template_Definition_Imported { get; }
        public Schedule_Item_SeriesDataTable Schedule_Item_Series { get; }
        public Project_TemplateDataTable Project_Template { get; }
        public Project_Template_ExtensionDataTable Project_Template_Extension { get; }

        public class Project_Template_DefinitionDataTable : EntityTypedTable<Project_Template_DefinitionRow>
        {
            public Project_Template_DefinitionDataTable() : base("Project_Template_Definition", ProjectTemplateDefinitionEntity.Instance) { }
            /// <summary>
            /// Rows.Find searches the primary key. It returns null for an unknown key and throws
            /// MissingPrimaryKeyException if the table has none.
            /// </summary>
            public Project_Template_DefinitionRow FindByproject_template_definition_KEY(int key) => (Project_Template_DefinitionRow)Rows.Find(key);
        }

        /// <summary>
        /// Has no typed New or Add helper, unlike the tables an import writes to.
        /// </summary>
        public class Project_Template_Definition_ExtensionDataTable : EntityTypedTable<Project_Template_Definition_ExtensionRow>
        {
            public Project_Template_Definition_ExtensionDataTable() : base("Project_Template_Definition_Extension", ProjectTemplateDefinitionExtensionEntity.Instance) { }
        }

        public class Project_Template_Definition_ImportedDataTable : EntityTypedTable<Project_Template_Definition_ImportedRow>
        {
            public Project_Template_Definition_ImportedDataTable() : base("Project_Template_Definition_Imported", ProjectTemplateDefinitionImportedEntity.Instance) { }
            public Project_Template_Definition_ImportedRow NewProject_Template_Definition_ImportedRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add attaches a row built by this table's New helper; DataRowCollection.Add
            /// throws if the row already belongs to a table.
            /// </summary>
            public void AddProject_Template_Definition_ImportedRow(Project_Template_Definition_ImportedRow row) => Rows.Add(row);
        }

        public class Schedule_Item_SeriesDataTable : EntityTypedTable<Schedule_Item_SeriesRow>
        {
            public Schedule_Item_SeriesDataTable() : base("Schedule_Item_Series", ScheduleItemSeriesEntity.Instance) { }
            public Schedule_Item_SeriesRow NewSchedule_Item_SeriesRow() => NewTypedRow();
            /// <summary>
            /// Like the other Add helpers, this only forwards to Rows.Add, so a row from
            /// NewSchedule_Item_SeriesRow stays detached until it is passed here.
            /// </summary>
            public void AddSchedule_Item_SeriesRow(Schedule_Item_SeriesRow row) => Rows.Add(row);
        }

        public class Project_TemplateDataTable : EntityTypedTable<Project_TemplateRow>
        {
            public Project_TemplateDataTable() : base("Project_Template", ProjectTemplateEntity.Instance) { }
            public Project_TemplateRow NewProject_TemplateRow() => NewTypedRow();
            public void AddProject_TemplateRow(Project_TemplateRow row) => Rows.Add(row);
        }

        public class Project_Template_ExtensionDataTable : EntityTypedTable<Project_Template_ExtensionRow>
        {
            public Project_Template_ExtensionDataTable() : base("Project_Template_Extension", ProjectTemplateExtensionEntity.Instance) { }
            public Project_Template_ExtensionRow NewProject_Template_ExtensionRow() => NewTypedRow();
            public void AddProject_Template_ExtensionRow(Project_Template_ExtensionRow row) => Rows.Add(row);
        }

        /// <summary>
        /// Its schedule columns match Schedule_Item_SeriesRow by name except for the two flags,
        /// which are due_date_* here and generation_date_* there. Copying between the two rows must
        /// map those two flags explicitly.
        /// </summary>
        public class Project_Template_DefinitionRow : DataRow
        {
            internal Project_Template_DefinitionRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The integer key that FindByproject_template_definition_KEY and both relations use.
            /// </summary>
            public int project_template_definition_KEY { get => (int)this["project_template_definition_KEY"]; set => this["project_template_definition_KEY"] = value; }
            /// <summary>
            /// The _id column is a string identifier, separate from the integer _KEY.
            /// </summary>
            public string project_template_definition_id { get => (string)this["project_template_definition_id"]; set => this["project_template_definition_id"] = value; }
            public string description { get => (string)this["description"]; set => this["description"] = value; }
            public string long_description { get => (string)this["long_description"]; set => this["long_description"] = value; }
            /// <summary>
            /// recurrence_rule is kept as text; nothing here parses it.
            /// </summary>
            public string recurrence_rule { get => (string)this["recurrence_rule"]; set => this["recurrence_rule"] = value; }
            public bool due_date_based_on_fiscal_year_end { get => (bool)this["due_date_based_on_fiscal_year_end"]; set => this["due_date_based_on_fiscal_year_end"] = value; }
            public bool due_date_must_occur_on_weekdays { get => (bool)this["due_date_must_occur_on_weekdays"]; set => this["due_date_must_occur_on_weekdays"] = value; }
            public int recurrence_generation_method_KEY { get => (int)this["recurrence_generation_method_KEY"]; set => this["recurrence_generation_method_KEY"] = value; }
            /// <summary>
            /// Month and day are separate int columns with no range checks in the accessors, so any
            /// int is accepted.
            /// </summary>
            public int generation_month { get => (int)this["generation_month"]; set => this["generation_month"] = value; }
            public int generation_day { get => (int)this["generation_day"]; set => this["generation_day"] = value; }
            public int target_start_month { get => (int)this["target_start_month"]; set => this["target_start_month"] = value; }
            public int target_start_day { get => (int)this["target_start_day"]; set => this["target_start_day"] = value; }
            /// <summary>
            /// Note the double underscore in start__target_date_method_KEY and
            /// complete__target_date_method_KEY; the column names must match exactly.
            /// </summary>
            public int start__target_date_method_KEY { get => (int)this["start__target_date_method_KEY"]; set => this["start__target_date_method_KEY"] = value; }
            public int target_complete_month { get => (int)this["target_complete_month"]; set => this["target_complete_month"] = value; }
            public int target_complete_day { get => (int)this["target_complete_day"]; set => this["target_complete_day"] = value; }
            public int complete__target_date_method_KEY { get => (int)this["complete__target_date_method_KEY"]; set => this["complete__target_date_method_KEY"] = value; }
            /// <summary>
            /// Passes this row and the child table name to EntityTypedTable.Children and returns
            /// the typed array it yields.
            /// </summary>
            public Project_Template_Definition_ExtensionRow[] GetProject_Template_Definition_ExtensionRows() =>
                EntityTypedTable<DataRow>.Children<Project_Template_Definition_ExtensionRow>(this, "Project_Template_Definition_Extension");
            public Project_Template_Definition_ImportedRow[] GetProject_Template_Definition_ImportedRows() =>
                EntityTypedTable<DataRow>.Children<Project_Template_Definition_ImportedRow>(this, "Project_Template_Definition_Imported");
        }

        public class Project_Template_Definition_ExtensionRow : DataRow
        {
            internal Project_Template_Definition_ExtensionRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// These three columns match Project_Template_ExtensionRow, which adds
            /// project_template_KEY to tie each extension to its created template.
            /// </summary>
            public int extension_number { get => (int)this["extension_number"]; set => this["extension_number"] = value; }
            public int extension_month { get => (int)this["extension_month"]; set => this["extension_month"] = value; }
            public int extension_day { get => (int)this["extension_day"]; set => this["extension_day"] = value; }
        }

        public class Project_Template_Definition_ImportedRow : DataRow
        {
            internal Project_Template_Definition_ImportedRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// project_template_definition_KEY is the child column of the relation to the
            /// definition table.
            /// </summary>
            public int project_template_definition_imported_KEY { get => (int)this["project_template_definition_imported_KEY"]; set => this["project_template_definition_imported_KEY"] = value; }
            public int project_template_definition_KEY { get => (int)this["project_template_definition_KEY"]; set => this["project_template_definition_KEY"] = value; }
        }

        /// <summary>
        /// Has the same schedule columns as the definition row, with generation_date_* names for
        /// the two flags.
        /// </summary>
        public class Schedule_Item_SeriesRow : DataRow
        {
            internal Schedule_Item_SeriesRow(DataRowBuilder builder) : base(builder) { }
            public int schedule_item_series_KEY { get => (int)this["schedule_item_series_KEY"]; set => this["schedule_item_series_KEY"] = value; }
            /// <summary>
            /// Carries the same text type as the definition's recurrence_rule, so the value can be
            /// assigned across unchanged.
            /// </summary>
            public string recurrence_rule { get => (string)this["recurrence_rule"]; set => this["recurrence_rule"] = value; }
            public bool generation_date_based_on_fiscal_year_end { get => (bool)this["generation_date_based_on_fiscal_year_end"]; set => this["generation_date_based_on_fiscal_year_end"] = value; }
            public bool generation_date_must_occur_on_weekdays { get => (bool)this["generation_date_must_occur_on_weekdays"]; set => this["generation_date_must_occur_on_weekdays"] = value; }
            public int recurrence_generation_method_KEY { get => (int)this["recurrence_generation_method_KEY"]; set => this["recurrence_generation_method_KEY"] = value; }
            public int generation_month { get => (int)this["generation_month"]; set => this["generation_month"] = value; }
            public int generation_day { get => (int)this["generation_day"]; set => this["generation_day"] = value; }
            public int target_start_month { get => (int)this["target_start_month"]; set => this["target_start_month"] = value; }
            public int target_start_day { get => (int)this["target_start_day"]; set => this["target_start_day"] = value; }
            public int start__target_date_method_KEY { get => (int)this["start__target_date_method_KEY"]; set => this["start__target_date_method_KEY"] = value; }
            public int target_complete_month { get => (int)this["target_complete_month"]; set => this["target_complete_month"] = value; }
            public int target_complete_day { get => (int)this["target_complete_day"]; set => this["target_complete_day"] = value; }
            public int complete__target_date_method_KEY { get => (int)this["complete__target_date_method_KEY"]; set => this["complete__target_date_method_KEY"] = value; }
        }

        public class Project_TemplateRow : DataRow
        {
            internal Project_TemplateRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// project_template_id, description and long_description have the same names and types
            /// as the definition's id and description columns.
            /// </summary>
            public int project_template_KEY { get => (int)this["project_template_KEY"]; set => this["project_template_KEY"] = value; }
            public string project_template_id { get => (string)this["project_template_id"]; set => this["project_template_id"] = value; }
            public string description { get => (string)this["description"]; set => this["description"] = value; }
            public string long_description { get => (string)this["long_description"]; set => this["long_description"] = value; }
            /// <summary>
            /// Points at a Schedule_Item_SeriesRow, but no relation is declared for it, so the
            /// value must be set explicitly.
            /// </summary>
            public int schedule_item_series_KEY { get => (int)this["schedule_item_series_KEY"]; set => this["schedule_item_series_KEY"] = value; }
            /// <summary>
            /// No table for engagement_template_KEY exists in this set; the value is stored as
            /// given.
            /// </summary>
            public int engagement_template_KEY { get => (int)this["engagement_template_KEY"]; set => this["engagement_template_KEY"] = value; }
        }

        public class Project_Template_ExtensionRow : DataRow
        {
            internal Project_Template_ExtensionRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Ties the extension to its template by key only; no relation links these two tables.
            /// </summary>
            public int project_template_KEY { get => (int)this["project_template_KEY"]; set => this["project_template_KEY"] = value; }
            public int extension_number { get => (int)this["extension_number"]; set => this["extension_number"] = value; }
            public int extension_month { get => (int)this["extension_month"]; set => this["extension_month"] = value; }
            public int extension_day { get => (int)this["extension_day"]; set => this["extension_day"] = value; }
        }
    }
}
