/*
 * Exposes one staff DataRow as bindable properties, each reading or writing a named column through
 * the base class's GetValue_/SetValue_ helpers. The description properties turn a foreign key into
 * text by searching a lookup table in the same DataSet as the row. When that table or row is
 * absent, they add the table's schema or fetch the row through DataService and merge it in, so the
 * DataSet grows as descriptions are read. Validation messages are stored on the DataRow as row and
 * column errors. WriteError keeps the row error in step with the column errors, and Error and the
 * indexer read them back for IDataErrorInfo, with GetDataPropertyName translating property names
 * to column names.
 */
using System;
using System.ComponentModel;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.Models
{
   public class StaffModel : ModelBase, IDataErrorInfo
   {
      /// <summary>
      /// Rejects a null row up front because every property reads and writes through DataSourceRow.
      /// </summary>
      public StaffModel(DataRow dr, ICommonDataService dataService)
         : base(dataService)
      {
         if (null == dr)
         {
            throw new ArgumentException("Parameter: dr cannot be null!");
         }

         DataSourceRow = dr;
      }

      /// <summary>
      /// Only the first row of the Staff table is used. If that table is missing or has no rows, no
      /// row is assigned and no exception is thrown.
      /// </summary>
      public StaffModel(DataSet ds, ICommonDataService dataService)
         : base(dataService)
      {
         if (null == ds)
         {
            throw new ArgumentException("Parameter: ds cannot be null!");
         }

         if (ds.Tables.Contains("Staff") &&
            ds.Tables["Staff"].Rows.Count > 0)
         {
            DataSourceRow = ds.Tables["Staff"].Rows[0];
         }
      }

      /// <summary>
      /// Assigns no row and does not pass a data service to the base, yet the property getters use
      /// DataSourceRow and the description lookups also use DataService.
      /// </summary>
      public StaffModel()
      {
      }

      #region Domain Properties

      public int StaffKey
      {
         get
         {
            return GetValue_Int("staff_KEY");
         }
         set
         {
            SetValue_Int("staff_KEY", value);
         }
      }

      public string StaffId
      {
         get
         {
            return GetValue_String("staff_id");
         }
         set
         {
            SetValue_String("staff_id", value);
         }
      }

      public string Description
      {
         get { return GetValue_String("description"); }
         set
         {
            SetValue_String("description", value);
         }
      }

      public string FirstName
      {
         get
         {
            return GetValue_String("first_name");
         }
         set
         {
            SetValue_String("first_name", value);
         }
      }

      public string MiddleName
      {
         get
         {
            return GetValue_String("middle_name");
         }
         set
         {
            SetValue_String("middle_name", value);
         }
      }

      public string LastName
      {
         get
         {
            return GetValue_String("last_name");
         }
         set
         {
            SetValue_String("last_name", value);
         }
      }

      public DateTime? EducationMet
      {
         get
         {
            return GetValue_NullableDateTime("date_education_met");
         }
         set
         {
            SetValue_NullableDateTime("date_education_met", value);
         }
      }

      public DateTime? ExperienceMet
      {
         get
         {
            return GetValue_NullableDateTime("date_experience_met");
         }
         set
         {
            SetValue_NullableDateTime("date_experience_met", value);
         }
      }

      public DateTime? ExamPassed
      {
         get
         {
            return GetValue_NullableDateTime("date_exam_passed");
         }
         set
         {
            SetValue_NullableDateTime("date_exam_passed", value);
         }
      }

      public DateTime? CertifiedDate
      {
         get
         {
            return GetValue_NullableDateTime("date_certified");
         }
         set
         {
            SetValue_NullableDateTime("date_certified", value);
         }
      }

      public string CertificationNumber
      {
         get
         {
            return GetValue_String("certification_number");
         }
         set
         {
            SetValue_String("certification_number", value);
         }
      }

      public string SocialSecurityNumber
      {
         get
         {
            return GetValue_String("social_security_number");
         }
         set
         {
            SetValue_String("social_security_number", value);
         }
      }

      public DateTime? Hired
      {
         get
         {
            return GetValue_NullableDateTime("date_hired");
         }
         set
         {
            SetValue_NullableDateTime("date_hired", value);
         }
      }

      public DateTime? Left
      {
         get
         {
            return GetValue_NullableDateTime("date_left");
         }
         set
         {
            SetValue_NullableDateTime("date_left", value);
         }
      }

      public int StaffStatusKey
      {
         get
         {
            // Unlike the other int getters, this one passes StaffStatus.Active as a second
            // argument to GetValue_Int.
            return GetValue_Int("staff_status_KEY", (int)StaffStatus.Active);
         }
         set
         {
            SetValue_Int("staff_status_KEY", value);
         }
      }

      public StaffStatus StaffStatus
      {
         // A plain cast with no range check, so a key that matches no StaffStatus member comes
         // through as an undefined enum value.
         get { return (StaffStatus)StaffStatusKey; }
      }

      public int? OfficeKey
      {
         get
         {
            return GetValue_NullableInt("office_KEY");
         }
         set
         {
            SetValue_NullableInt("office_KEY", value);
         }
      }

      public string OfficeDescription
      {
         get
         {
            // First check if they have provided the actual officeDescription column out of the stored proc
            DataTable dt = DataSourceRow.Table.DataSet.Tables["Office"];
            // If the DataSet has no Office table, its schema is added so the column check and
            // Rows.Find below have a table to work on. The office row is also fetched at once when
            // a key is set, and dt is read again because the earlier reference was null.
            if (dt == null)
            {
               // If there is no Office table, populate it
               OfficeEntity.Instance.FillSchema(DataSourceRow.Table.DataSet, false);
               if (OfficeKey.HasValue)
               {
                  DataSourceRow.Table.DataSet.Merge(DataService.QueryTable("Office", Entities.Office.Restrict(Fields.OfficeKey == OfficeKey.Value), null));
               }
               dt = DataSourceRow.Table.DataSet.Tables["Office"]; // Re-set the reference
            }

            // Rows.Find searches the table's primary key. On a miss, one query restricted to this
            // key is merged in and Find runs again. Example: office_KEY 7 not yet loaded → query
            // Office for key 7 → merge → Find returns the row and its description. No key, no
            // description column, or no row even after the query all give an empty string.
            if (OfficeKey.HasValue &&
               dt.Columns.Contains((string)OfficeEntity.Description))
            {
               DataRow rowType = dt.Rows.Find(OfficeKey);
               if (rowType == null)
               {
                  dt.Merge(DataService.QueryTable("Office", Entities.Office.Restrict(Fields.OfficeKey == OfficeKey.Value), null));
                  rowType = dt.Rows.Find(OfficeKey);
               }

               if (null != rowType)
               {
                  return (string)rowType[(string)OfficeEntity.Description];
               }
            }

            return String.Empty;
         }
      }

      public int? DepartmentKey
      {
         get
         {
            return GetValue_NullableInt("department_KEY");
         }
         set
         {
            SetValue_NullableInt("department_KEY", value);
         }
      }

      public string DepartmentDescription
      {
         get
         {
            // First check if they have provided the actual departmentDescription column out of the stored proc
            DataTable dt = DataSourceRow.Table.DataSet.Tables["Department"];
            // Unlike the office lookup, adding the schema here fetches nothing; the row is fetched
            // only in the Find-miss path below.
            if (null == dt)
            {
               // If there is no Department table, populate it
               DepartmentEntity.Instance.FillSchema(DataSourceRow.Table.DataSet, false);
               dt = DataSourceRow.Table.DataSet.Tables["Department"]; // Re-set the reference
            }

            if (DepartmentKey.HasValue &&
               dt.Columns.Contains((string)DepartmentEntity.Description))
            {
               // The same find, query-and-merge, find-again sequence as the office lookup, keyed
               // on department_KEY.
               DataRow rowType = dt.Rows.Find(DepartmentKey);
               if (rowType == null)
               {
                  dt.Merge(DataService.QueryTable("Department", Entities.Department.Restrict(Fields.DepartmentKey == DepartmentKey.Value), null));
                  rowType = dt.Rows.Find(DepartmentKey);
               }

               if (null != rowType)
               {
                  return (string)rowType[(string)DepartmentEntity.Description];
               }
            }

            return String.Empty;
         }
      }

      public int? SupervisorKey
      {
         get
         {
            return GetValue_NullableInt("supervisor__staff_KEY");
         }
         set
         {
            SetValue_NullableInt("supervisor__staff_KEY", value);
         }
      }

      public string SupervisorDescription
      {
         get
         {
            // First check if they have provided the actual supervisor description column out of the stored proc
            DataTable dt = DataSourceRow.Table.DataSet.Tables["Staff"];
            // The supervisor is another staff row, searched for in the Staff table of the same
            // DataSet. Without that table there is nothing to search, and no schema is created.
            if (null == dt)
            {
               // If we don't have staff table, bail now.
               return String.Empty;
            }

            if (SupervisorKey.HasValue &&
               dt.Columns.Contains("description"))
            {
               // Matches staff_KEY against the supervisor key with a DataTable.Select filter built
               // by DataSetExpressionFormatter instead of Rows.Find, and takes the first match if
               // there is one.
               DataRow[] staffRow = dt.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "staff_KEY", SupervisorKey.Value));
               DataRow row = null;
               if (staffRow.Length > 0)
               {
                  row = staffRow[0];
               }

               if (null == row)
               {
                  // The fetched supervisor row is merged into this same Staff table, so later
                  // reads find it without another query.
                  dt.Merge(DataService.QueryTable("Staff", Entities.Staff.Restrict(Fields.StaffKey == SupervisorKey.Value), null));
                  staffRow = dt.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "staff_KEY", SupervisorKey.Value));
                  // After merging, the first match is taken if the query returned one; otherwise
                  // the lookup falls through to empty.
                  if (staffRow.Length > 0)
                  {
                     row = staffRow[0];
                  }
               }

               if (null != row)
               {
                  return (string)(row["description"]);
               }
            }

            return String.Empty;
         }
      }

      public int? StaffLevelKey
      {
         get
         {
            return GetValue_NullableInt("staff_level_KEY");
         }
         set
         {
            SetValue_NullableInt("staff_level_KEY", value);
         }
      }

      public string StaffLevelDescription
      {
         get
         {
            // First check if they have provided the actual staffLevelDescription column out of the stored proc
            DataTable dt = DataSourceRow.Table.DataSet.Tables["Staff_Level"];
            // Mirrors the department lookup: adding the schema fetches nothing, and a missing
            // Staff_Level row is queried and merged on the first Find miss.
            if (null == dt)
            {
               // If there is no Staff_Level table, populate it
               StaffLevelEntity.Instance.FillSchema(DataSourceRow.Table.DataSet, false);
               dt = DataSourceRow.Table.DataSet.Tables["Staff_Level"]; // Re-set the reference
            }

            if (StaffLevelKey.HasValue && dt.Columns.Contains((string)StaffLevelEntity.Description))
            {
               DataRow rowType = dt.Rows.Find(StaffLevelKey);
               if (rowType == null)
               {
                  dt.Merge(DataService.QueryTable("Staff_Level", Entities.StaffLevel.Restrict(Fields.StaffLevelKey == StaffLevelKey.Value), null));
                  rowType = dt.Rows.Find(StaffLevelKey);
               }

               if (null != rowType)
               {
                  return (string)(rowType[(string)StaffLevelEntity.Description]);
               }
            }

            return String.Empty;
         }
      }

      public string Comments
      {
         get
         {
            return GetValue_String("comments");
         }
         set
         {
            SetValue_String("comments", value);
         }
      }

      #endregion

      public string Error
      {
         get
         {
            // Gives the row-level message first. Otherwise it gives the first column's error,
            // which WriteError normally has already copied into RowError.
            if (null != DataSourceRow &&
                DataSourceRow.HasErrors)
            {
               if (DataSourceRow.RowError.Length > 0)
               {
                  return DataSourceRow.RowError;
               }

               // HasErrors is true when either a row error or a column error is set. Once RowError
               // is empty, at least one column must be in error, so index 0 exists.
               return DataSourceRow.GetColumnError(DataSourceRow.GetColumnsInError()[0].ColumnName);

            }
            return String.Empty;
         }
      }

      /// <summary>
      /// Implementation of IDataErrorInfo that allows the bindingsource to return information to 
      /// the binding component concerning data validation.
      /// </summary>
      /// <param name="columnName"></param>
      /// <returns>string of an error message</returns>
      public string this[string columnName]
      {
         get
         {
            // The description properties are what the form binds, but the errors sit on their key
            // columns, so each description name is redirected to its key column.
            switch (columnName)
            {
               case "StaffLevelDescription":
                  return DataSourceRow.GetColumnError("staff_level_KEY");
               case "SupervisorDescription":
                  return DataSourceRow.GetColumnError("supervisor__staff_KEY");
               case "DepartmentDescription":
                  return DataSourceRow.GetColumnError("department_KEY");
               default:
                  // Other names go through GetDataPropertyName. Example: "FirstName" →
                  // "first_name" → that column's error. An unmapped name maps to "", which no
                  // column has, so the result is empty.
                  if (DataSourceRow.Table.Columns.Contains(GetDataPropertyName(columnName)))
                  {
                     // ReSharper disable once PossibleNullReferenceException
                     return DataSourceRow.GetColumnError(GetDataPropertyName(columnName));
                  }
                  break;
            }

            return String.Empty;
         }

      }

      /// <summary>
      /// Clears the row error and every column error in one call, so Error and the indexer both
      /// return empty afterward.
      /// </summary>
      public void ClearErrors()
      {
         // ReSharper disable once PossibleNullReferenceException
         DataSourceRow.ClearErrors();
      }

      public void WriteError(string propertyName, string errorMessage)
      {
         // ReSharper disable once PossibleNullReferenceException
         if (null != DataSourceRow)
         {
            // An empty name sets only the row-level message. Any other name is passed directly to
            // GetColumnError and SetColumnError, so it must be a column name such as "first_name",
            // not a property name.
            if (propertyName == String.Empty)
            {
               DataSourceRow.RowError = errorMessage;
            }
            else
            {
               // If RowError is a copy of this column's previous error, it is cleared first so a
               // stale copy is not left behind when the column error changes or is removed.
               if (DataSourceRow.RowError == DataSourceRow.GetColumnError(propertyName))
               {
                  DataSourceRow.RowError = string.Empty;
               }
               DataSourceRow.SetColumnError(propertyName, errorMessage);
            }

            // Copies the first remaining column error into an empty RowError. Example: first_name
            // and last_name both have errors and RowError mirrors first_name's; writing "" for
            // first_name clears both, then RowError takes last_name's message.
            DataColumn[] columnsInRowError = DataSourceRow.GetColumnsInError();
            if (DataSourceRow.RowError.Length == 0 &&
                columnsInRowError.Length > 0)
            {
               DataSourceRow.RowError = DataSourceRow.GetColumnError(columnsInRowError[0]);
            }
         }

      }

      public bool Validate()
      {
         return true;
      }

      /// <summary>
      /// Used by the indexer to find which column's error to report. Description and StaffStatus
      /// properties have no column and fall to the default.
      /// </summary>
      public override string GetDataPropertyName(string propertyName)
      {
         switch (propertyName)
         {
            case "StaffKey":
               return "staff_KEY";
            case "StaffId":
               return "staff_id";
            case "Description":
               return "description";
            case "FirstName":
               return "first_name";
            case "MiddleName":
               return "middle_name";
            case "LastName":
               return "last_name";
            case "EducationMet":
               return "date_education_met";
            case "ExperienceMet":
               return "date_experience_met";
            case "ExamPassed":
               return "date_exam_passed";
            case "CertifiedDate":
               return "date_certified";
            case "CertificationNumber":
               return "certification_number";
            case "SocialSecurityNumber":
               return "social_security_number";
            case "Hired":
               return "date_hired";
            case "Left":
               return "date_left";
            case "StaffStatusKey":
               return "staff_status_KEY";
            case "OfficeKey":
               return "office_KEY";
            case "DepartmentKey":
               return "department_KEY";
            case "SupervisorKey":
               return "supervisor__staff_KEY";
            case "StaffLevelKey":
               return "staff_level_KEY";
            default:
               return String.Empty;
         }
      }
   }
}
