/*
 * Exposes one client data row as typed properties, each tagged with a FieldPropertyMapping
 * attribute naming its column and read or written through the base class's typed accessors. Two
 * static reflection helpers translate between property names and column names using those
 * attributes. The IDataErrorInfo indexer uses LookupColumnName to turn a bound property name into
 * a column and returns that column's error from DataSourceRow, while custom-field columns report
 * no error. Error prefers the row-level error and falls back to the base class. Those error
 * members read DataSourceRow, which the parameterless constructor does not assign, so it has to be
 * set before they are used.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Reflection;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

#endregion

namespace TelveTro.Practice.Presentation.Setup.Models
{
   /// <summary>
   /// The ClientModel class is a model for ClientEntity rows.
   /// </summary>
   public class ClientModel : TelveTro.PracticeSchema.TableModules.Models.ModelBaseWithCustomFields, IDataErrorInfo
   {
      #region Model Implementation

      /// <summary>
      /// The attribute's column name and the string passed to the accessors are written separately.
      /// The attribute drives LookupColumnName and so the indexer, while the literal drives the
      /// data access. If the two drift apart, the indexer reads errors from a different column than
      /// the one the property writes.
      /// </summary>
      [FieldPropertyMapping("client_KEY")]
      public int ClientKey
      {
         get { return GetValue_Int("client_KEY"); }
         set { SetValue_Int("client_KEY", value); }
      }

      [FieldPropertyMapping("name_1")]
      public string Name1
      {
         get { return GetValue_String("name_1"); }
         set { SetValue_String("name_1", value); }
      }

      [FieldPropertyMapping("name_2")]
      public string Name2
      {
         get { return GetValue_String("name_2"); }
         set { SetValue_String("name_2", value); }
      }

      [FieldPropertyMapping("individual_first_name")]
      public string IndividualFirstName
      {
         get { return GetValue_String("individual_first_name"); }
         set { SetValue_String("individual_first_name", value); }
      }

      [FieldPropertyMapping("individual_last_name")]
      public string IndividualLastName
      {
         get { return GetValue_String("individual_last_name"); }
         set { SetValue_String("individual_last_name", value); }
      }

      /// <summary>
      /// Date and most key columns use the Nullable accessors so an absent value surfaces as null.
      /// ClientKey, ClientClassKey and similar use the plain int accessors.
      /// </summary>
      [FieldPropertyMapping("individual_date_of_birth")]
      public DateTime? IndividualDateOfBirth
      {
         get { return GetValue_NullableDateTime("individual_date_of_birth"); }
         set { SetValue_NullableDateTime("individual_date_of_birth", value); }
      }

      [FieldPropertyMapping("spouse_first_name")]
      public string SpouseFirstName
      {
         get { return GetValue_String("spouse_first_name"); }
         set { SetValue_String("spouse_first_name", value); }
      }

      [FieldPropertyMapping("spouse_last_name")]
      public string SpouseLastName
      {
         get { return GetValue_String("spouse_last_name"); }
         set { SetValue_String("spouse_last_name", value); }
      }

      [FieldPropertyMapping("spouse_date_of_birth")]
      public DateTime? SpouseDateOfBirth
      {
         get { return GetValue_NullableDateTime("spouse_date_of_birth"); }
         set { SetValue_NullableDateTime("spouse_date_of_birth", value); }
      }

      [FieldPropertyMapping("client_class_KEY")]
      public int ClientClassKey
      {
         get { return GetValue_Int("client_class_KEY"); }
         set { SetValue_Int("client_class_KEY", value); }
      }

      [FieldPropertyMapping("client_status_KEY")]
      public int ClientStatusKey
      {
         get { return GetValue_Int("client_status_KEY"); }
         set { SetValue_Int("client_status_KEY", value); }
      }

      [FieldPropertyMapping("date_opened")]
      public DateTime? DateOpened
      {
         get { return GetValue_NullableDateTime("date_opened"); }
         set { SetValue_NullableDateTime("date_opened", value); }
      }

      [FieldPropertyMapping("date_left")]
      public DateTime? DateLeft
      {
         get { return GetValue_NullableDateTime("date_left"); }
         set { SetValue_NullableDateTime("date_left", value); }
      }

      [FieldPropertyMapping("fiscal_year_end_month")]
      public int FiscalYearEndMonth
      {
         get { return GetValue_Int("fiscal_year_end_month"); }
         set { SetValue_Int("fiscal_year_end_month", value); }
      }

      [FieldPropertyMapping("office_KEY")]
      public int? OfficeKey
      {
         get { return GetValue_NullableInt("office_KEY"); }
         set { SetValue_NullableInt("office_KEY", value); }
      }

      [FieldPropertyMapping("office__description")]
      public string OfficeDescription
      {
         get { return GetValue_String("office__description"); }
         set { SetValue_String("office__description", value); }
      }

      /// <summary>
      /// These three contact names have getters only, so a binding cannot write them back to the
      /// row.
      /// </summary>
      [FieldPropertyMapping("preferred_contact__file_as")]
      public string PreferredContactFileAs
      {
         get { return GetValue_String("preferred_contact__file_as"); }
      }

      [FieldPropertyMapping("billing_contact__file_as")]
      public string BillingContactFileAs
      {
         get { return GetValue_String("billing_contact__file_as"); }
      }

      [FieldPropertyMapping("contact__file_as")]
      public string ContactFileAs
      {
         get { return GetValue_String("contact__file_as"); }
      }

      [FieldPropertyMapping("partner__staff_KEY")]
      public int? PartnerStaffKey
      {
         get { return GetValue_NullableInt("partner__staff_KEY"); }
         set { SetValue_NullableInt("partner__staff_KEY", value); }
      }

      [FieldPropertyMapping("manager__staff_KEY")]
      public int? ManagerStaffKey
      {
         get { return GetValue_NullableInt("manager__staff_KEY"); }
         set { SetValue_NullableInt("manager__staff_KEY", value); }
      }

      [FieldPropertyMapping("associate__staff_KEY")]
      public int? AssociateStaffKey
      {
         get { return GetValue_NullableInt("associate__staff_KEY"); }
         set { SetValue_NullableInt("associate__staff_KEY", value); }
      }

      [FieldPropertyMapping("entity_KEY")]
      public int? EntityKey
      {
         get { return GetValue_NullableInt("entity_KEY"); }
         set { SetValue_NullableInt("entity_KEY", value); }
      }

      [FieldPropertyMapping("industry_code")]
      public string IndustryCode
      {
         get { return GetValue_String("industry_code"); }
         set { SetValue_String("industry_code", value); }
      }

      [FieldPropertyMapping("referral_type_KEY")]
      public int? ReferralTypeKey
      {
         get { return GetValue_NullableInt("referral_type_KEY"); }
         set { SetValue_NullableInt("referral_type_KEY", value); }
      }

      [FieldPropertyMapping("won_date")]
      public DateTime? WonDate
      {
         get { return GetValue_NullableDateTime("won_date"); }
         set { SetValue_NullableDateTime("won_date", value); }
      }

      [FieldPropertyMapping("lost_to_KEY")]
      public int? LostToKey
      {
         get { return GetValue_NullableInt("lost_to_KEY"); }
         set { SetValue_NullableInt("lost_to_KEY", value); }
      }

      [FieldPropertyMapping("won_reason_KEY")]
      public int? WonReasonKey
      {
         get { return GetValue_NullableInt("won_reason_KEY"); }
         set { SetValue_NullableInt("won_reason_KEY", value); }
      }

      [FieldPropertyMapping("lost_reason_KEY")]
      public int? LostReasonKey
      {
         get { return GetValue_NullableInt("lost_reason_KEY"); }
         set { SetValue_NullableInt("lost_reason_KEY", value); }
      }

      /// <summary>
      /// The principal client key and id are separate columns with independent setters. Nothing in
      /// this class keeps them in step.
      /// </summary>
      [FieldPropertyMapping("principal__client_KEY")]
      public int PrincipalClientKey
      {
         get { return GetValue_Int("principal__client_KEY"); }
         set { SetValue_Int("principal__client_KEY", value); }
      }

      [FieldPropertyMapping("principal__client_id")]
      public string PrincipalClientId
      {
         get { return GetValue_String("principal__client_id"); }
         set { SetValue_String("principal__client_id", value); }
      }

      [FieldPropertyMapping("days_to_due_date")]
      public int DaysToDueDate
      {
         get { return GetValue_Int("days_to_due_date"); }
         set { SetValue_Int("days_to_due_date", value); }
      }

      [FieldPropertyMapping("service_charge_KEY")]
      public int? ServiceChargeKey
      {
         get { return GetValue_NullableInt("service_charge_KEY"); }
         set { SetValue_NullableInt("service_charge_KEY", value); }
      }

      [FieldPropertyMapping("assess_service_charge")]
      public bool AssessServiceCharge
      {
         get { return GetValue_Bool("assess_service_charge"); }
         set { SetValue_Bool("assess_service_charge", value); }
      }

      [FieldPropertyMapping("billing_instructions")]
      public string BillingInstructions
      {
         get { return GetValue_String("billing_instructions"); }
         set { SetValue_String("billing_instructions", value); }
      }

      [FieldPropertyMapping("invoice__report_definition_KEY")]
      public int? InvoiceReportDefinitionKey
      {
         get { return GetValue_NullableInt("invoice__report_definition_KEY"); }
         set { SetValue_NullableInt("invoice__report_definition_KEY", value); }
      }

      [FieldPropertyMapping("statement__report_definition_KEY")]
      public int? StatementReportDefinitionKey
      {
         get { return GetValue_NullableInt("statement__report_definition_KEY"); }
         set { SetValue_NullableInt("statement__report_definition_KEY", value); }
      }

      [FieldPropertyMapping("client_id")]
      public string ClientId
      {
         get { return GetValue_String("client_id"); }
         set { SetValue_String("client_id", value); }
      }


      [FieldPropertyMapping("description")]
      public string Description
      {
         get { return GetValue_String("description"); }
         set { SetValue_String("description", value); }
      }

      [FieldPropertyMapping("partner__description")]
      public string PartnerDescription
      {
         get { return GetValue_String("partner__description"); }
         set { SetValue_String("partner__description", value); }
      }

      [FieldPropertyMapping("manager__description")]
      public string ManagerDescription
      {
         get { return GetValue_String("manager__description"); }
         set { SetValue_String("manager__description", value); }
      }

      [FieldPropertyMapping("associate__description")]
      public string AssociateDescription
      {
         get { return GetValue_String("associate__description"); }
         set { SetValue_String("associate__description", value); }
      }

      [FieldPropertyMapping("wip_limit")]
      public decimal WipLimit
      {
         get { return GetValue_Decimal("wip_limit"); }
         set { SetValue_Decimal("wip_limit", value); }
      }

      [FieldPropertyMapping("accounts_receivable_limit")]
      public decimal AccountsReceivableLimit
      {
         get { return GetValue_Decimal("accounts_receivable_limit"); }
         set { SetValue_Decimal("accounts_receivable_limit", value); }
      }

      #region Implementation of CustomValuesModelBase

      /// <summary>
      /// The client's key identifies the row whose custom values belong to this model. The int
      /// converts implicitly to int?, so this property itself never yields null.
      /// </summary>
      public override int? CustomValueRowKey
      {
         get { return ClientKey; }
      }
      #endregion

      #region Implementation of IDataErrorInfo

      /// <summary>
      /// Data binding passes a property name here. It is mapped to its column through the
      /// FieldPropertyMapping attribute, and that column's error is returned.
      /// </summary>
      public string this[string columnName]
      {
         get
         {
            // Custom field columns are answered with an empty string before any lookup. A custom
            // name that has no mapped property therefore never reaches LookupColumnName and its
            // exception.
            if (IsCustomFieldColumn(columnName))
            {
               // Don't return errors here;
               return string.Empty;
            }

            // Despite the variable name, this holds the column name. For example,
            // "OfficeDescription" becomes "office__description". A public property without the
            // attribute, such as Error, or an unknown name, throws InconsistentDataException here.
            string propertyName = LookupColumnName(columnName);
            return DataSourceRow.GetColumnError(propertyName);

         }
      }

      /// <summary>
      /// A message set on the whole row takes precedence. Column-level messages are only reached
      /// through the indexer.
      /// </summary>
      public override string Error
      {
         get
         {
            string result = DataSourceRow.RowError;
            // Both null and empty count as no row error, so the base class's Error is consulted in
            // either case.
            if (string.IsNullOrEmpty(result))
            {
               result = base.Error;
            }
            return result;
         }
      }
      #endregion

      /// <summary>
      /// Reverse of LookupColumnName: it scans public instance properties, including inherited
      /// ones, for one whose mapping attribute names columnName. For example, "name_1" returns
      /// "Name1". Matching is exact and case-sensitive.
      /// </summary>
      public static string LookupPropertyName(string columnName)
      {
         foreach (PropertyInfo prop in typeof(ClientModel).GetProperties(BindingFlags.Instance | BindingFlags.Public))
         {
            object[] attrs = prop.GetCustomAttributes(true);
            foreach (object attr in attrs)
            {
               // Attributes of other types are skipped. Only the first
               // FieldPropertyMappingAttribute on a property is compared.
               var propAttr = attr as FieldPropertyMappingAttribute;
               if (propAttr != null)
               {
                  if (propAttr.FieldName != columnName)
                  {
                     // A mismatch ends the scan of this property's attributes only, and the outer
                     // loop moves on to the next property.
                     break;
                  }

                  return prop.Name;
               }
            }

         }

         // This is reached when no mapped property names the column, including when the name
         // differs only in case.
         throw new InconsistentDataException("Column name '" + columnName + "' does not exist in model.");
      }

      /// <summary>
      /// Finds the property by its exact, case-sensitive name and returns the column from its first
      /// mapping attribute. For example, "WipLimit" returns "wip_limit". The indexer depends on
      /// this to resolve bound names.
      /// </summary>
      public static string LookupColumnName(string propertyName)
      {
         foreach (PropertyInfo prop in typeof(ClientModel).GetProperties(BindingFlags.Instance | BindingFlags.Public))
         {
            if (prop.Name == propertyName)
            {
               object[] attrs = prop.GetCustomAttributes(true);
               foreach (object attr in attrs)
               {
                  var propAttr = attr as FieldPropertyMappingAttribute;
                  if (propAttr != null)
                  {
                     return propAttr.FieldName;
                  }
               }
               // The property exists but is unmapped, as with CustomValueRowKey or Error. This
               // stops the search instead of trying other properties.
               throw new InconsistentDataException("Property name '" + propertyName + "' does not have a FieldPropertyMappingAttribute.");
            }
         }



         // No public instance property has this name.
         throw new InconsistentDataException("Property name '" + propertyName + "' does not exist in model.");
      }

      #endregion

      #region Constructors
      /// <summary>
      /// Leaves DataSourceRow unassigned. Callers must attach a row before using the properties,
      /// the indexer or Error.
      /// </summary>
      public ClientModel()
      {
      }

      #endregion
   }
}
