/*
 * Wraps one engagement DataRow as typed properties, writing keys and amounts through the base
 * class's typed accessors. Joined description and id columns are exposed through getters only.
 * WriteError records messages as DataRow column or row errors and keeps the row error mirroring
 * the first column in error when no row-level message is set. Error and the IDataErrorInfo indexer
 * read those messages back for binding, with the indexer mapping property names to columns in a
 * hand-written switch. Construct with a non-null row, or assign DataSourceRow before use.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

#endregion

namespace TelveTro.Practice.Presentation.Setup.Models
{
   /// <summary>
   /// Properties here carry no FieldPropertyMapping attribute. The indexer's switch is the only
   /// property-to-column mapping used for error lookup.
   /// </summary>
   public class EngagementModel : ModelBaseWithCustomFields, IDataErrorInfo
   {
      /// <summary>
      /// The row is validated and stored after the base constructor receives the data service. From
      /// then on every property reads and writes this row.
      /// </summary>
      public EngagementModel(DataRow dr, ICommonDataService dataService)
         : base(dataService)
      {
         if (dr == null)
         {
            // A null row is rejected with ArgumentException, so a model built this way always has
            // a DataSourceRow.
            throw new ArgumentException("Parameter: dr cannot be null!");
         }

         DataSourceRow = dr;
      }

      /// <summary>
      /// Leaves DataSourceRow unset. ClearErrors, Error and the indexer need a row to be assigned
      /// first.
      /// </summary>
      public EngagementModel()
      {
      }

      public int EngagementKEY
      {
         get { return GetValue_Int("engagement_KEY"); }
         set { SetValue_Int("engagement_KEY", value); }
      }

      public int? ClientKEY
      {
         get { return GetValue_NullableInt("client_KEY"); }
         set { SetValue_NullableInt("client_KEY", value); }
      }

      /// <summary>
      /// The client id comes from a joined column and has no setter. Changing ClientKEY does not
      /// refresh it here.
      /// </summary>
      public string ClientID
      {
         get { return GetValue_String("client__client_id"); }
      }

      public string GalsaVelscription
      {
         get { return GetValue_String(EngagementEntity.GalsaVelscription); }
      }

      public int EngagementTemplateKEY
      {
         get { return GetValue_Int("engagement_template_KEY"); }
         set { SetValue_Int("engagement_template_KEY", value); }
      }

      public string EngagementTemplateId
      {
         get { return GetValue_String(EngagementEntity.EngagementTemplateEngagementTemplateId); }
      }

      public string Description
      {
         get { return GetValue_String("description"); }
         set { SetValue_String("description", value); }
      }

      public string LongDescription
      {
         get { return GetValue_String("long_description"); }
         set { SetValue_String("long_description", value); }
      }

      public int? EngagementTypeKEY
      {
         get { return GetValue_NullableInt("engagement_type_KEY"); }
         set { SetValue_NullableInt("engagement_type_KEY", value); }
      }

      /// <summary>
      /// Descriptions of related rows are read-only. Errors for them are reported through their key
      /// columns in the indexer.
      /// </summary>
      public string EngagementTypeDescription
      {
         get { return GetValue_String(EngagementEntity.EngagementTypeDescription); }
      }

      public int EngagementStatusKEY
      {
         get { return GetValue_Int("engagement_status_KEY"); }
         set { SetValue_Int("engagement_status_KEY", value); }
      }

      public string EngagementStatusDescription
      {
         get { return GetValue_String("engagement_status__description"); }
      }

      public int? OfficeKEY
      {
         get { return GetValue_NullableInt("office_KEY"); }
         set { SetValue_NullableInt("office_KEY", value); }
      }

      public string OfficeId
      {
         get { return GetValue_String(EngagementEntity.OfficeOfficeId); }
      }

      public string OfficeDescription
      {
         get { return GetValue_String("office__description"); }
      }

      public int? Biller_staffKEY
      {
         get { return GetValue_NullableInt("biller__staff_KEY"); }
         set { SetValue_NullableInt("biller__staff_KEY", value); }
      }

      public string BillerDescription
      {
         get { return GetValue_String(EngagementEntity.BillerStaffDescription); }
      }

      public int? Reviewer_staffKEY
      {
         get { return GetValue_NullableInt("reviewer__staff_KEY"); }
         set { SetValue_NullableInt("reviewer__staff_KEY", value); }
      }

      public string ReviewerDescription
      {
         get { return GetValue_String(EngagementEntity.ReviewerStaffDescription); }
      }

      public int? Manager_staffKEY
      {
         get { return GetValue_NullableInt("manager__staff_KEY"); }
         set { SetValue_NullableInt("manager__staff_KEY", value); }
      }

      public string ManagerDescription
      {
         get { return GetValue_String(EngagementEntity.ManagerStaffDescription); }
      }

      public int RateTypeKEY
      {
         get { return GetValue_Int("rate_type_KEY"); }
         set { SetValue_Int("rate_type_KEY", value); }
      }

      public string RateTypeDescription
      {
         get { return GetValue_String(EngagementEntity.RateTypeDescription); }
      }


      public int? BillingRateTypeKEY
      {
         get { return GetValue_NullableInt("billing_rate_type_KEY"); }
         set { SetValue_NullableInt("billing_rate_type_KEY", value); }
      }


      public string BillingRateTypeDescription
      {
         get { return GetValue_String("billing_rate_type__description"); }
      }

      public decimal FixedRate
      {
         get { return GetValue_Decimal("fixed_rate"); }
         set { SetValue_Decimal("fixed_rate", value); }
      }

      public decimal MarkupFactor
      {
         get { return GetValue_Decimal("markup_factor"); }
         set { SetValue_Decimal("markup_factor", value); }
      }

      public int? TaxAreaKEY
      {
         get { return GetValue_NullableInt("tax_area_KEY"); }
         set { SetValue_NullableInt("tax_area_KEY", value); }
      }

      public string TaxAreaDescription
      {
         get { return GetValue_String("tax_area__description"); }
      }

      public int? RecurringBillKEY
      {
         get { return GetValue_NullableInt("recurring_bill_KEY"); }
         set { SetValue_NullableInt("recurring_bill_KEY", value); }
      }

      public string RecurringBillDescription
      {
         get { return GetValue_String("recurring_bill__description"); }
      }

      public int? RecurringMethodType
      {
         get { return GetValue_NullableInt("recurring_bill_method_KEY"); }
         set { SetValue_NullableInt("recurring_bill_method_KEY", value); }
      }
      public string RecurringMethodTypeDescription
      {
         get { return GetValue_String("recurring_bill_method__description"); }
      }


      public decimal? RecurringBillAmount
      {
         get { return GetValue_NullableDecimal("recurring_bill_amount"); }
         set { SetValue_NullableDecimal("recurring_bill_amount", value); }
      }

      public int? RecurringStaffKey
      {
         get { return GetValue_NullableInt("recurring_bill__staff_KEY"); }
         set { SetValue_NullableInt("recurring_bill__staff_KEY", value); }
      }

      public string RecurringStaffDescription
      {
         get { return GetValue_String("recurring_bill__staff__description"); }
      }

      public int? RecurringActivityKey
      {
         get { return GetValue_NullableInt("recurring_bill__activity_KEY"); }
         set { SetValue_NullableInt("recurring_bill__activity_KEY", value); }
      }

      public string RecurringActivityDescription
      {
         get { return GetValue_String("recurring_bill__activity__description"); }
      }

      public string GlAccount
      {
         get { return GetValue_String("gl_account"); }
         set { SetValue_String("gl_account", value); }
      }

      public int EngagementSurchargeMethodKEY
      {
         get { return GetValue_Int("engagement_surcharge_method_KEY"); }
         set { SetValue_Int("engagement_surcharge_method_KEY", value); }
      }

      /// <summary>
      /// Derived from the surcharge method key rather than stored. Key 1 gives the no-charge text
      /// and key 2 the based-on-activity text.
      /// </summary>
      public string EngagementSurchargeMethodDescription
      {
         get
         {
            if (EngagementSurchargeMethodKEY == 1)
            {
               return SetupStrings.EngagementModel_NoCharge;
            }
            if (EngagementSurchargeMethodKEY == 2)
            {
               return SetupStrings.EngagementModel_BasedOnActivity;
            }
            // Every other key value, including 0, falls through to the flat-rate text.
            return SetupStrings.EngagementModel_FlatRate;
         }
      }

      public decimal SurchargeAmount
      {
         get { return GetValue_Decimal("surcharge_amount"); }
         set { SetValue_Decimal("surcharge_amount", value); }
      }


      /// <summary>
      /// Removes the row error and every column error in one call. DataSourceRow must be set.
      /// </summary>
      public void ClearErrors()
      {
         DataSourceRow.ClearErrors();
      }

      /// <summary>
      /// Without a row this does nothing. propertyName is used as a DataTable column name, so
      /// callers must pass a column such as "description", not a property name.
      /// </summary>
      public void WriteError(string propertyName, string errorMessage)
      {
         if (DataSourceRow != null)
         {
            // An empty name targets the whole row, replacing its error text without touching
            // column errors.
            if (propertyName == string.Empty)
            {
               DataSourceRow.RowError = errorMessage;
            }
            else
            {
               // If the row error is a copy of this column's old message, it is cleared so it can
               // be re-derived below. For example, with RowError "Required" mirroring
               // "description", WriteError("description", "") clears both.
               if (DataSourceRow.RowError == DataSourceRow.GetColumnError(propertyName))
               {
                  DataSourceRow.RowError = string.Empty;
               }
               DataSourceRow.SetColumnError(propertyName, errorMessage);
            }
            // When the row error is empty, the first column still in error is copied into it. In
            // the example above, if "gl_account" still holds "Bad", RowError becomes "Bad"; with
            // no columns in error it stays empty.
            var errorTables = DataSourceRow.GetColumnsInError();
            if ((DataSourceRow.RowError.Length == 0) && (errorTables.Length != 0))
            {
               DataSourceRow.RowError = DataSourceRow.GetColumnError(errorTables[0]);
            }
         }
      }

      #region Implementation of CustomValuesModelBase

      /// <summary>
      /// The engagement key identifies the custom-values row. It converts implicitly to int?, so it
      /// is never null here.
      /// </summary>
      public override int? CustomValueRowKey
      {
         get { return EngagementKEY; }
      }

      #endregion

      #region Implementation of IDataErrorInfo

      public override string Error
      {
         get
         {
            // A row-level message wins. Otherwise the row has errors only through its columns, so
            // the first column in error supplies the message.
            if ((DataSourceRow != null) && DataSourceRow.HasErrors)
            {
               if (DataSourceRow.RowError.Length > 0)
               {
                  return DataSourceRow.RowError;
               }
               return DataSourceRow.GetColumnError(DataSourceRow.GetColumnsInError()[0].ColumnName);
            }
            // Without a row or without any errors, the base class's Error answers.
            return base.Error;
         }
      }

      /// <summary>
      /// Maps bound property names to the EngagementEntity column whose error they show. Key and
      /// description names share one column, so an error written on office_KEY also appears on
      /// OfficeDescription.
      /// </summary>
      public string this[string columnName]
      {
         get
         {
            // Matching is exact and case-sensitive. A name reports errors only if that exact
            // string is listed here.
            switch (columnName)
            {
               case "Description":
                  return DataSourceRow.GetColumnError(EngagementEntity.Description);

               case "LongDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.LongDescription);

               case "EngagementStatusKey":
               case "EngagementStatusDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.EngagementStatusKey);

               case "GlAccount":
                  return DataSourceRow.GetColumnError(EngagementEntity.GLAccount);

               case "TaxAreaDescription":
               case "TaxAreaKey":
                  return DataSourceRow.GetColumnError(EngagementEntity.TaxAreaKey);

               case "OfficeKey":
               case "OfficeDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.OfficeKey);

               case "EngagementTypeKey":
               case "EngagementTypeId":
                  return DataSourceRow.GetColumnError(EngagementEntity.EngagementTypeKey);

               case "Biller_staffKey":
               case "BillerDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.BillerStaffKey);

               case "Reviewer_staffKey":
               case "ReviewerDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.ReviewerStaffKey);

               case "Manager_staffKey":
               case "ManagerDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.ManagerStaffKey);

               case "RateTypeKey":
               case "RateTypeDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.RateTypeKey);

               case "BillingRateTypeKey":
               case "BillingRateTypeDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.BillingRateTypeKey);

               case "MarkupFactor":
                  return DataSourceRow.GetColumnError(EngagementEntity.MarkupFactor);

               case "RecurringBillKEY":
               case "RecurringBillDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.RecurringBillKey);

               case "RecurringMethodTypeKey":
               case "RecurringMethodTypeDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.RecurringBillMethodKey);

               case "RecurringStaffKey":
               case "RecurringStaffDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.RecurringBillStaffKey);

               case "RecurringActivityKey":
               case "RecurringActivityDescription":
                  return DataSourceRow.GetColumnError(EngagementEntity.RecurringBillActivityKey);

               case "RecurringBillAmount":
                  return DataSourceRow.GetColumnError(EngagementEntity.RecurringBillAmount);


               case "SurchargeAmount":
                  return DataSourceRow.GetColumnError(EngagementEntity.SurchargeAmount);
               // Unlisted names get an empty string without touching DataSourceRow, so they never
               // show an error.
               default:
                  return string.Empty;
            }
         }
      }

      #endregion
   }
}
