/*
 * Holds the education-course fields of a schedule item group on top of ScheduleItemGroupModel:
 * sponsor, location, delivery format, instructor and cost. It also holds a list of education
 * credits. The properties read and write columns of the course's data row through the base getters
 * and setters. When a credit is added, its key properties are tied to this model's Credits
 * property. Assigning a data row first checks that its DataSet holds the schedule item, assignment
 * and credit tables. Each property's validation error is read from the column errors of either
 * this row or the schedule item row, chosen by the property name.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems;

public class EducationCourseModel : ScheduleItemGroupModel
{
  public const string EducationSponsorKeyColumnName = "education_sponsor_KEY";

  public const string EducationSponsorIdColumnName = "education_sponsor_id";

  public const string EducationSponsorDescriptionColumnName = "education_sponsor__description";

  public const string LocationColumnName = "location";

  public const string DeliveryFormatColumnName = "education_delivery_format_KEY";

  public const string DeliveryFormatDescriptionColumnName = "education_delivery_format__description";

  public const string InstructorColumnName = "instructor";

  public const string CostColumnName = "cost";

  public const string EducationSponsorIdPropertyName = "EducationSponsorId";

  public const string EducationSponsorKeyPropertyName = "EducationSponsorKey";

  public const string EducationSponsorDescriptionPropertyName = "EducationSponsorDescription";

  public const string DeliveryFormatPropertyName = "DeliveryFormat";

  public const string DeliveryFormatDescriptionPropertyName = "DeliveryFormatDescription";

  public const string LocationPropertyName = "Location";

  public const string InstructorPropertyName = "Instructor";

  public const string CostPerAttendeePropertyName = "CostPerAttendee";

  public const string EducationCreditPropertyName = "EducationCredits";

  /// <summary>
  /// The list lives as long as the model. The constructor subscribes to its ListChanged event so
  /// that added credits get mapped.
  /// </summary>
  private readonly ModelList<EducationCreditModel> _credits = new ModelList<EducationCreditModel>();

  public EducationCourseModel()
  {
    RegisterForFieldChanges = true;
    MapFromAttributes = true;
    DataService = ServiceManager.CurrentDataService;
    _credits.ListChanged += _credits_ListChanged;
  }

  /// <summary>
  /// Handles only ItemAdded. Changes to a new credit's accountancy, credit, category or type are
  /// mapped onto this model's Credits property.
  /// </summary>
  private void _credits_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
  {
    if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded)
    {
      // NewIndex is the added item's position, so the item is read back from the list at that
      // index.
      EducationCreditModel item = _credits[e.NewIndex];

      if (item != null)
      {
        AddSubPropertyMap(item, EducationCreditModel.AccountancyPropertyName, EducationCreditModel.CreditsPropertyName);
        AddSubPropertyMap(item, EducationCreditModel.CreditPropertyName, EducationCreditModel.CreditsPropertyName);
        AddSubPropertyMap(item, EducationCreditModel.CategoryPropertyName, EducationCreditModel.CreditsPropertyName);
        AddSubPropertyMap(item, EducationCreditModel.TypePropertyName, EducationCreditModel.CreditsPropertyName);
      }
    }
  }

  [FieldPropertyMapping(EducationSponsorKeyColumnName)]
  public int? EducationSponsorKey
  {
    get { return GetValue_NullableInt(EducationSponsorKeyColumnName); }
    set { SetValue_NullableInt(EducationSponsorKeyColumnName, value); }
  }

  [FieldPropertyMapping(LocationColumnName)]
  public string Location
  {
    get { return GetValue_String(LocationColumnName); }
    set { SetValue_String(LocationColumnName, value); }
  }

  [FieldPropertyMapping(InstructorColumnName)]
  public string Instructor
  {
    get { return GetValue_String(InstructorColumnName); }
    set { SetValue_String(InstructorColumnName, value); }
  }

  [FieldPropertyMapping(CostColumnName)]
  public decimal? Cost
  {
    get { return GetValue_NullableDecimal(CostColumnName); }
    set { SetValue_NullableDecimal(CostColumnName, value); }
  }

  [FieldPropertyMapping(DeliveryFormatColumnName)]
  public int? DeliveryFormat
  {
    get { return GetValue_NullableInt(DeliveryFormatColumnName); }
    set { SetValue_NullableInt(DeliveryFormatColumnName, value); }
  }

  [FieldPropertyMapping(DeliveryFormatDescriptionColumnName)]
  public string DeliveryFormatDescription
  {
    get { return GetValue_String(DeliveryFormatDescriptionColumnName); }
    set { SetValue_String(DeliveryFormatDescriptionColumnName, value); }
  }

  [FieldPropertyMapping(EducationSponsorIdColumnName)]
  public string EducationSponsorId
  {
    get { return GetValue_String(EducationSponsorIdColumnName); }
    set { SetValue_String(EducationSponsorIdColumnName, value); }
  }

  [FieldPropertyMapping(EducationSponsorDescriptionColumnName)]
  public string EducationSponsorDescription
  {
    get { return GetValue_String(EducationSponsorDescriptionColumnName); }
    set { SetValue_String(EducationSponsorDescriptionColumnName, value); }
  }

  public ModelList<EducationCreditModel> Credits
  {
    get { return _credits; }
  }

  public override DataRow DataSourceRow
  {
    set
    {
      // Each required table is looked up by name in the row's DataSet, and the first missing one
      // aborts with an InvalidOperationException that names it. As a result, base.DataSourceRow is
      // never set on an incomplete DataSet. Example: a DataSet with Schedule_Item and
      // Schedule_Item_Assignment but no Education_Credit throws for Education_Credit.
      string[] tableNames = ["Schedule_Item", "Schedule_Item_Assignment", "Education_Credit"];
      foreach (string tableName in tableNames)
      {
        DataTable table = value.Table.DataSet.Tables[tableName];

        if (table == null)
        {
          throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "This model requires the {0} table to be present in the DataSourceRow's DataSet.", tableName));
        }
      }

      base.DataSourceRow = value;
    }
  }

  /// <summary>
  /// Returns the validation error for a property. Example: "Location" selects this model's own row
  /// and the ScheduleItemEntity.Location column, so that column's error is returned, while
  /// "Description" selects ScheduleItemModel's row. If the row is null, the name has no column
  /// mapping, or the table lacks that column, the base indexer answers instead. A mapped column
  /// with no error returns an empty string without consulting the base.
  /// </summary>
  public override string this[string propertyName]
  {
    get
    {
      DataRow dataRow = PropertyToDataSourceRow(propertyName);
      if (dataRow != null)
      {
        string column = PropertyToColumn(propertyName);

        if (column.Length > 0 && dataRow.Table.Columns.Contains(column))
        {
          return dataRow.GetColumnError(column);
        }
      }

      return base[propertyName];
    }
  }

  /// <summary>
  /// The seven course-specific properties read their errors from this model's row. Every other
  /// property name, including names with no column, goes to ScheduleItemModel.DataSourceRow.
  /// </summary>
  private DataRow PropertyToDataSourceRow(string property)
  {
    switch (property)
    {
      case EducationSponsorKeyPropertyName:
      case EducationSponsorIdPropertyName:
      case EducationSponsorDescriptionPropertyName:
      case LocationPropertyName:
      case CostPerAttendeePropertyName:
      case DeliveryFormatPropertyName:
      case InstructorPropertyName:
        return DataSourceRow;
    }

    return ScheduleItemModel.DataSourceRow;
  }

  /// <summary>
  /// Maps a property name to a schedule item column name, and an unknown name returns an empty
  /// string, which the indexer treats as no mapping. Several properties share a column: the three
  /// staff-assignment properties share StaffAssignmentMethodKey, and the three sponsor properties
  /// share EducationSponsorKey. An error on one of those columns is therefore reported for each
  /// property that shares it.
  /// </summary>
  private static string PropertyToColumn(string property)
  {
    switch (property)
    {
      case "ScheduleItemType":
        return (string)ScheduleItemEntity.ScheduleItemTypeKey;
      case "TargetStartDateUtc":
        return (string)ScheduleItemEntity.TargetStartDateUtc;
      case "TargetCompleteDateUtc":
        return (string)ScheduleItemEntity.TargetCompleteDateUtc;
      case "BudgetedHours":
        return (string)ScheduleItemEntity.BudgetedHours;
      case "IsAssignedStaffMethod":
      case "IsWorkQueueMethod":
      case "StaffAssignmentMethod":
        return (string)ScheduleItemEntity.StaffAssignmentMethodKey;
      case "ScheduleItemNote":
        return (string)ScheduleItemEntity.ScheduleItemNote;
      case "Description":
        return (string)ScheduleItemEntity.Description;
      case LocationPropertyName:
        return (string)ScheduleItemEntity.Location;
      case CostPerAttendeePropertyName:
        return (string)ScheduleItemEntity.Cost;
      case InstructorPropertyName:
        return (string)ScheduleItemEntity.Instructor;
      case DeliveryFormatPropertyName:
        return (string)ScheduleItemEntity.EducationDeliveryFormatKey;
      case EducationSponsorKeyPropertyName:
      case EducationSponsorIdPropertyName:
      case EducationSponsorDescriptionPropertyName:
        return (string)ScheduleItemEntity.EducationSponsorKey;
      default:
        return string.Empty;
    }
  }

}
