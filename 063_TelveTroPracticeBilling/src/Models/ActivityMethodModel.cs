/*
 * Wraps one activity-method record from a DataRow. Its key column is read and written as an
 * ActivityMethod enum and its description column as a string, both through the ModelBase value
 * helpers. Each constructor that is given a row or data set binds it as DataSourceRow.
 */
#region

using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;

#endregion

namespace TelveTro.Practice.Billing.Models {
    public class ActivityMethodModel : ModelBase {
        public ActivityMethodModel(DataRow dr, ICommonDataService dataService)
            : base(dataService) {
            if(dr == null) {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }
            this.DataSourceRow = dr;
        }


        public ActivityMethodModel(DataSet ds, ICommonDataService dataService)
            : base(dataService) {
            if(ds == null) {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }
            // If the data set has no Activity_Method table or that table is empty, DataSourceRow
            // stays unset instead of an exception being thrown. Only the first row is bound when
            // several exist.
            if(ds != null && ds.Tables.Contains("Activity_Method") &&
               ds.Tables["Activity_Method"].Rows.Count > 0) {
                this.DataSourceRow = ds.Tables["Activity_Method"].Rows[0];
            }
        }

        public ActivityMethodModel() {
        }

         public ActivityMethod ActivityMethodKEY  {
           // NotSet is handed to the enum reader as its fallback value.
           get { return GetValue_Enum<ActivityMethod>("activity_method_KEY", ActivityMethod.NotSet); }
           set { SetValue_Enum("activity_method_KEY",value); }
        }

        public String ActivityMethodDescription  {
           get { return GetValue_String("description"); }
           set { SetValue_String("description",value); }
        }
    }
}
