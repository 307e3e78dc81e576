/*
 * Wraps a single project template row and exposes its key and id columns. It can be built from a
 * row or from the first row of a Project_Template table, and ProjectModel reaches it through a
 * relation. It holds no related models of its own.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Models
{
    public class ProjectTemplateModel : ModelBase
    {
        /// <summary>
        /// A null row throws ArgumentException, and no row is assigned.
        /// </summary>
        public ProjectTemplateModel([NotNull] DataRow dr, [NotNull] ICommonDataService dataService)
            : base(dataService)
        {
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }
            DataSourceRow = dr;
        }

        /// <summary>
        /// Uses the first Project_Template row if the table exists and has rows. Otherwise the
        /// model keeps no row.
        /// </summary>
        public ProjectTemplateModel([NotNull] DataSet ds, [NotNull] ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
                throw new ArgumentException("Parameter: ds cannot be null!");

            if (ds != null && ds.Tables.Contains("Project_Template") && ds.Tables["Project_Template"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Project_Template"].Rows[0];
            }
        }

        public ProjectTemplateModel()
        {
        }

        #region FIELDS

        #region project_template_KEY 
        public int ProjectTemplateKEY
        {
            get { return GetValue_Int("project_template_KEY"); }
            set { SetValue_Int("project_template_KEY", value); }
        }
        #endregion project_template_KEY

        #region project_template_id 
        public string ProjectTemplateId
        {
            get { return GetValue_String("project_template_id"); }
            set { SetValue_String("project_template_id", value); }
        }
        #endregion project_template_id

        #endregion FIELDS
    }
}
