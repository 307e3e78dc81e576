/*
 * Wraps one project data row as a billing model, with typed access to its columns and a related
 * project template reached through the Project_Project_Template relation. The template model is
 * held in a field. Setting DataSourceRow or ProjectTemplateKEY clears that field, so the model
 * never keeps a template tied to an earlier row or key. ProjectTemplateId goes through that
 * template model, and SheetEntries goes through the Sheet_Entry_Project relation.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Models
{
    public class ProjectModel : ModelBase
    {
        /// <summary>
        /// Holds the template model last built by ProjectTemplate; the DataSourceRow and
        /// ProjectTemplateKEY setters reset it to null.
        /// </summary>
        ProjectTemplateModel _projectTemplateModel;

        /// <summary>
        /// Wraps an existing row. A null row throws ArgumentException before any row is assigned.
        /// </summary>
        public ProjectModel([NotNull] DataRow dr, [NotNull] ICommonDataService dataService)
            : base(dataService)
        {
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        /// <summary>
        /// Takes the first row of the Project table. When that table is missing or has no rows, no
        /// row is assigned and the model stays without one.
        /// </summary>
        public ProjectModel([NotNull] DataSet ds, [NotNull] ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
                throw new ArgumentException("Parameter: ds cannot be null!");

            if (ds != null && ds.Tables.Contains("Project")
                && ds.Tables["Project"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Project"].Rows[0];
            }
        }

        /// <summary>
        /// This form passes no data service and no row. QuickBillModel builds a project this way
        /// and assigns DataSourceRow afterwards.
        /// </summary>
        public ProjectModel()
        {
        }

        #region MODEL COLLECTIONS

        public ModelCollection<SheetEntryModel> SheetEntries
        {
            get
            {
                // Calls CreateNewModelCollection again on every read rather than keeping the
                // collection.
                return CreateNewModelCollection<SheetEntryModel>("Sheet_Entry_Project", true, true);
            }
        }

        #endregion

        #region SINGLE MODELS

        public ProjectTemplateModel ProjectTemplate
        {
            get
            {
                // Each read calls CreateNewModel again through the Project_Project_Template
                // relation and stores the result in the field.
                _projectTemplateModel = CreateNewModel<ProjectTemplateModel>("Project_Project_Template", false, true);

                return _projectTemplateModel;
            }
        }

        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }

            set
            {
                // The stored template is cleared before the base row changes, so a later read
                // cannot return a model built for the previous row.
                _projectTemplateModel = null;
                base.DataSourceRow = value;
            }
        }
        #endregion

        #region FIELDS

        #region project_KEY 
        public int ProjectKEY
        {
            get { return GetValue_Int("project_KEY"); }
            set { SetValue_Int("project_KEY", value); }
        }
        #endregion project_KEY

        #region project_number 
        public int ProjectNumber
        {
            get { return GetValue_Int("project_number"); }
            set { SetValue_Int("project_number", value); }
        }
        #endregion project_number

        #region description 
        public string Description
        {
            get { return GetValue_String("description"); }
            set { SetValue_String("description", value); }
        }
        #endregion description

        #region current_due_date 
        public DateTime? CurrentDueDate
        {
            get { return GetValue_NullableDateTime("current_due_date"); }
            set { SetValue_NullableDateTime("current_due_date", value); }
        }
        #endregion current_due_date

        #region project_template_KEY 
        public int ProjectTemplateKEY
        {
            get { return GetValue_Int("project_template_KEY"); }
            // After the key is written, the stored template model is dropped, so the next
            // ProjectTemplate read builds it again through the relation.
            set { SetValue_Int("project_template_KEY", value); _projectTemplateModel = null; }
        }
        #endregion project_template_KEY

        #endregion FIELDS

        #region PARENT FIELDS

        #region PROJECT_TEMPLATE.project_template_id 

        public string ProjectTemplateId
        {
            // Reads and writes go to the template model's project_template_id, not to a column of
            // this project row.
            get { return ProjectTemplate.ProjectTemplateId; }
            set { ProjectTemplate.ProjectTemplateId = value; }
        }
        #endregion PROJECT_TEMPLATE.project_template_id

        #endregion PARENT FIELDS
    }
}
