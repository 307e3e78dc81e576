/*
 * Represents one education credit row: accountancy, category, type, credit amount and keys, read
 * and written through the base class's column getters and setters. Validation comes in two forms.
 * The IDataErrorInfo indexer returns a localized message per property, but only while the row is
 * added or modified, and DataValidation checks the whole credit at once. The property-name
 * constants are the names EducationCourseModel maps onto its Credits property.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems;

public class EducationCreditModel : ModelBaseWithNotification, IDataErrorInfo
{
  public const string AccountancyColumnName = "education_accountancy_KEY";

  public const string CategoryColumnName = "education_accountancy_category_KEY";

  public const string TypeColumnName = "education_accountancy_type_KEY";

  public const string CreditColumnName = "credit";

  public const string CreditKeyColumnName = "education_credit_KEY";

  private const string ScheduleItemKeyColumnName = "schedule_item_KEY";

  public const string AccountancyDescriptionColumnName = "accountancy__description";

  public const string AccountancyCategoryDescriptionColumnName = "accountancy_category__description";

  public const string AccountancyTypeDescriptionColumnName = "accountancy_type__description";

  public const string AccountancyPropertyName = nameof(Accountancy);

  public const string CategoryPropertyName = nameof(Category);

  public const string TypePropertyName = nameof(AccountancyType);

  public const string CreditPropertyName = nameof(Credit);

  public const string CreditKeyPropertyName = nameof(CreditKey);

  public const string CourseKeyPropertyName = nameof(ScheduleItemKey);

  public const string CategoryDescriptionPropertyName = nameof(CategoryDescription);

  public const string TypeDescriptionPropertyName = nameof(TypeDescription);

  public const string AccountancyDescriptionPropertyName = nameof(AccountancyDescription);

  /// <summary>
  /// Must match EducationCourseModel's Credits property, which is the target this constant names
  /// when credit changes are mapped.
  /// </summary>
  public const string CreditsPropertyName = "Credits";

  public EducationCreditModel()
  {
    DataService = ServiceManager.CurrentDataService;
    RegisterForFieldChanges = true;
    MapFromAttributes = true;
  }

  [FieldPropertyMapping(AccountancyColumnName)]
  public int? Accountancy
  {
    get { return GetValue_NullableInt(AccountancyColumnName); }
    set { SetValue_NullableInt(AccountancyColumnName, value); }
  }

  [FieldPropertyMapping(CategoryColumnName)]
  public int? Category
  {
    get { return GetValue_NullableInt(CategoryColumnName); }
    set { SetValue_NullableInt(CategoryColumnName, value); }
  }

  [FieldPropertyMapping(TypeColumnName)]
  public int? AccountancyType
  {
    get { return GetValue_NullableInt(TypeColumnName); }
    set { SetValue_NullableInt(TypeColumnName, value); }
  }

  [FieldPropertyMapping(CreditColumnName)]
  public decimal? Credit
  {
    get { return GetValue_NullableDecimal(CreditColumnName); }
    set { SetValue_NullableDecimal(CreditColumnName, value); }
  }

  [FieldPropertyMapping(CreditKeyColumnName)]
  public int? CreditKey
  {
    get { return GetValue_NullableInt(CreditKeyColumnName); }
    set { SetValue_NullableInt(CreditKeyColumnName, value); }
  }

  [FieldPropertyMapping(ScheduleItemKeyColumnName)]
  public int? ScheduleItemKey
  {
    get { return GetValue_NullableInt(ScheduleItemKeyColumnName); }
    set { SetValue_NullableInt(ScheduleItemKeyColumnName, value); }
  }

  /// <summary>
  /// Unlike the key properties, this has no FieldPropertyMapping attribute, but the description
  /// column is still read and written by column name.
  /// </summary>
  public string CategoryDescription
  {
    get { return GetValue_String(AccountancyCategoryDescriptionColumnName); }
    set { SetValue_String(AccountancyCategoryDescriptionColumnName, value); }
  }

  public string TypeDescription
  {
    get { return GetValue_String(AccountancyTypeDescriptionColumnName); }
    set { SetValue_String(AccountancyTypeDescriptionColumnName, value); }
  }

  public string AccountancyDescription
  {
    get { return GetValue_String(AccountancyDescriptionColumnName); }
    set { SetValue_String(AccountancyDescriptionColumnName, value); }
  }

  /// <summary>
  /// Errors are keyed on the description property names for accountancy, type and category, but
  /// each tests the matching key. A null row, or one that is unchanged, deleted or detached,
  /// reports no errors. Example: Accountancy null on an added row gives the PleaseComplete message
  /// filled with the caption of the EducationAccountancyKey column of Education_Credit.
  /// </summary>
  public string this[string columnName]
  {
    get
    {
      string result = string.Empty;

      if (DataSourceRow != null && (DataSourceRow.RowState == DataRowState.Added || DataSourceRow.RowState == DataRowState.Modified))
      {
        var culture = DataService.LanguageProvider.Language;

        switch (columnName)
        {
          case AccountancyDescriptionPropertyName:
            if (Accountancy == null)
            {
              result = StringFormatter.Format(PracticeSchemaStrings.EducationCreditModel_PleaseComplete(culture), DesktopEntityExtensions.GetCaption(culture, "Education_Credit", (string)EducationCreditEntity.EducationAccountancyKey));
            }
            break;
          case TypeDescriptionPropertyName:
            if (AccountancyType == null)
            {
              result = StringFormatter.Format(PracticeSchemaStrings.EducationCreditModel_PleaseCompleteType(culture), DesktopEntityExtensions.GetCaption(culture, "Education_Credit", (string)EducationCreditEntity.EducationAccountancyTypeKey));
            }
            break;
          case CategoryDescriptionPropertyName:
            if (Category == null)
            {
              result = StringFormatter.Format(PracticeSchemaStrings.EducationCreditModel_CompleteCategoryPropertyName(culture), DesktopEntityExtensions.GetCaption(culture, "Education_Credit", (string)EducationCreditEntity.EducationAccountancyCategoryKey));
            }
            break;
          case CreditPropertyName:
            // A null Credit compares false with 0, so no message is raised here even though
            // DataValidation rejects it. Example: Credit -1.5 gives the range error, with zero
            // formatted at the Credit column's scale.
            if (Credit < 0)
            {
              IFormatProvider formatProvider = DataService.GetFormatProvider();
              result = StringFormatter.Format(PracticeSchemaStrings.EducationCreditModel_CreditRangeError(culture), Formatter.FormatNumber(decimal.Zero, formatProvider, EducationCreditEntity.Credit.Scale));
            }
            break;
        }
      }

      return result;
    }
  }

  /// <summary>
  /// No object-level error is reported; per-property errors come only from the indexer.
  /// </summary>
  public override string Error
  {
    get { return string.Empty; }
  }

  /// <summary>
  /// Unlike the indexer, this ignores row state and also requires a non-empty
  /// AccountancyDescription. Example: Credit 2 with all three keys set but an empty
  /// AccountancyDescription returns false. A null Credit also returns false, because the lifted
  /// &gt;= yields false when one side is null.
  /// </summary>
  public bool DataValidation()
  {
    var isValid = Credit >= 0 && Accountancy != null && AccountancyType != null && Category != null && !string.IsNullOrEmpty(AccountancyDescription);
    return isValid;
  }
}
