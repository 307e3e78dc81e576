/*
 * Supplies editor controls for filter lines whose lookup list and value member it recognizes, and
 * returns null in every other case. Plain lookups get an integer editor or a search text box built
 * by one helper that sets size, drag-and-drop and display mode. The multiple-selection form,
 * single and range control methods test three conditions in the same order. A Custom_Grouping
 * lookup yields a custom field key derived from the base type ID. Base type 333 on Filter
 * restricts choices to filter type key 1, and base type 512 on Ledger_Entry_Subtype restricts them
 * to entry type key 1 without subtype key 15.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls.Filters
{
  internal class CommonFilterControlFactory : TelveTro.Common.Controls.Filters.IModuleFilterControlFactoryEx
  {
    /// <summary>
    /// Divisor for custom grouping base type IDs; CustomFieldKeyForCustomGrouping keeps only the
    /// remainder below it.
    /// </summary>
    private const int CustomFieldTypeMultiplier = 100000000;

    private readonly string _moduleName;

    public CommonFilterControlFactory(string name)
    {
      _moduleName = name;
    }

    #region Implementation of IModuleFilterControlFactory

    /// <summary>
    /// The name FilterControlFactories registers this factory under; registering another factory
    /// with the same name replaces it.
    /// </summary>
    public string Name
    {
      get { return _moduleName; }
    }

    public string GetFilterDisplaySelectedColumnName(string listName, string filterColumn)
    {
      //This is a designer taken, we don't need display selected column
      return null;
    }
    
    /// <summary>
    /// Picks a control by exact, case-sensitive match of list name and value member; the first
    /// matching branch wins and null means this factory supplies no control. Invoice numbers and
    /// client complexity get integer editors, the other pairs entity search boxes.
    /// </summary>
    public IValueControl GetFilterSingleSelectionControl(string lookupListName, string lookupValueMember, string lookupDisplayMember, FilterControlUsage filterControlUsage)
    {
      if (lookupListName == "Invoice" && lookupValueMember == "invoice_number")
      {
        return FilterControlFactory.GetIntEditorValueControl();
      }
      else if ((lookupListName == "Client" && lookupValueMember == ClientEntity.Complexity))
      {
        return FilterControlFactory.GetIntEditorValueControl();
      }
      else if (lookupListName == "Activity" && lookupValueMember == ActivityEntity.ActivityKey)
      {

        return CreateSearchTextBox<Grid.ActivitySearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Benefit" && lookupValueMember == BenefitEntity.BenefitKey)
      {

        return CreateSearchTextBox<Grid.BenefitSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Client" && lookupValueMember == "client_KEY")
      {

        return CreateSearchTextBox<Grid.ClientSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Contact" && lookupValueMember == "contact_KEY")
      {

        return CreateSearchTextBox<Grid.ContactSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Education_Accountancy_Category" &&
               lookupValueMember == EducationAccountancyCategoryEntity.EducationAccountancyCategoryKey)
      {
        return CreateSearchTextBox<Grid.EducationAccountancyCategorySearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Education_Accountancy_Type" &&
               lookupValueMember == EducationAccountancyTypeEntity.EducationAccountancyTypeKey)
      {
        return CreateSearchTextBox<Grid.EducationAccountancyTypeSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Engagement" && lookupValueMember == EngagementEntity.EngagementKey)
      {

        return CreateSearchTextBox<Grid.EngagementClientSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Month_Info" && lookupValueMember == MonthInfoEntity.MonthInfoKey)
      {

        return CreateSearchTextBox<Grid.MonthInfoSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Office" && lookupValueMember == OfficeEntity.OfficeKey)
      {

        return CreateSearchTextBox<Grid.OfficeSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Project" && lookupValueMember == ProjectEntity.ProjectKey)
      {

        return CreateSearchTextBox<Grid.ProjectClientSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Referral_Source" && lookupValueMember == ReferralSourceEntity.ReferralSourceKey)
      {

        return CreateSearchTextBox<ReferralSourceSearchTextBox>(lookupDisplayMember);
      }
      else if (lookupListName == "Staff" && lookupValueMember == "staff_KEY")
      {
        // Only a staff ID lookup used from a single filter gets the dynamic staff box; every other
        // staff_KEY lookup falls through to the plain staff search box.
        if (filterControlUsage == FilterControlUsage.FromSingle &&
            lookupDisplayMember == StaffEntity.StaffIdColumnDescriptor)
        {
          // Sized like CreateSearchTextBox output, with the same display-mode rule applied to its
          // inner staff search box.
          var textBox = new DynamicStaffSearchTextBox();
          textBox.Width = 100;
          textBox.Height = 21;
          if (lookupDisplayMember != null)
          {
            textBox.StaffSearchTextBox.UseDescriptionForDisplayMember = 
              lookupDisplayMember == textBox.StaffSearchTextBox.SearchTextParent.ChildDescriptionMember;
          }
          return textBox;
        }

        return CreateSearchTextBox<Grid.StaffSearchTextBox>(lookupDisplayMember);
      }
      
      return null;
    }

    /// <summary>
    /// The name-based overload never supplies a form; only the row-based overload below can.
    /// </summary>
    public TelveTro.Common.Controls.Filters.IMultipleSelectionForm GetFilterMultipleSelectionForm(
        string listName, string filterColumn)
    {
      return null;
    }
    
    /// <summary>
    /// Tries custom grouping, then the staff filter restriction, then the invoice type restriction,
    /// and returns a form for the first that applies, or null. The restriction strings only signal
    /// a match here; the form gets its condition as an expression object.
    /// </summary>
    public TelveTro.Common.Controls.Filters.IMultipleSelectionForm GetFilterMultipleSelectionForm(
        FilterConfigurationDataSet.FilterLineRow filterLineRow)
    {
      var filterBaseTypeRow = filterLineRow.FilterBaseTypeRow;
      string lookupListName = filterBaseTypeRow.FilterLineTypeRow.LookupListName;
      string lookupValueMember = filterBaseTypeRow.FilterLineTypeRow.LookupValueMember;

      int? customFieldKeyCanditade = CustomFieldKeyForCustomGrouping(lookupListName, lookupValueMember, filterBaseTypeRow);

      if (customFieldKeyCanditade.HasValue)
      {
        // The derived key becomes the form's system filter on the custom field key.
        return new FilterMultipleSelectionForm
        {
          SystemFilter = Fields.CustomFieldKey == customFieldKeyCanditade.Value
        };
      }
      
      string systemFilter = StaffFilterRestrictionForFilterSelection(lookupListName, lookupValueMember, filterBaseTypeRow);

      if (systemFilter != null)
      {
        return new FilterMultipleSelectionForm
        {
          SystemFilter = new FieldReference("filter_type_KEY") == 1
        };
      }
      
      systemFilter = InvoiceTypeFilterRestrictionForFilterSelection(lookupListName, lookupValueMember, filterBaseTypeRow);

      if (systemFilter != null)
      {
        // Entry type key 1 and subtype key other than 15, joined with AND.
        var systemFilterExpression = Expression.And(
          Fields.LedgerEntryTypeKey == 1,
          Fields.LedgerEntrySubtypeKey != 15);

        return new FilterMultipleSelectionForm
        {
          SystemFilter = systemFilterExpression
        };
      }

      return null;
    }
    
    public TelveTro.Common.Controls.Filters.IMultipleSelectionControl GetSelectedControl(FilterConfigurationDataSet.FilterLineRow filterLineRow)
    {
      return null;
    }

    /// <summary>
    /// Runs the same three checks in the same order as the form method. Custom grouping gets a
    /// search box showing the description column; either restriction gets a single value control
    /// over the lookup list, shown by description and filtered by the restriction string.
    /// </summary>
    public IValueControl GetSingleControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
    {
      string lookupListName = filterBaseTypeRow.FilterLineTypeRow.LookupListName;
      string lookupValueMember = filterBaseTypeRow.FilterLineTypeRow.LookupValueMember;

      int? customFieldKeyCanditade = CustomFieldKeyForCustomGrouping(lookupListName, lookupValueMember, filterBaseTypeRow);

      if (customFieldKeyCanditade.HasValue)
      {
        var customGroupingSearchTextBox = CreateSearchTextBox<Grid.CustomGroupingSearchTextBox>("description");
        customGroupingSearchTextBox.CustomFieldKey = customFieldKeyCanditade.Value;
        return customGroupingSearchTextBox;
      }
      
      var systemFilter = StaffFilterRestrictionForFilterSelection(lookupListName, lookupValueMember,
                                                                          filterBaseTypeRow);
      if (systemFilter != null)
      {
        return FilterControlFactory.CreateFilterSingleValueControl(lookupListName, "description", systemFilter);
      }
      
      systemFilter =
          InvoiceTypeFilterRestrictionForFilterSelection(lookupListName, lookupValueMember, filterBaseTypeRow);
      if (systemFilter != null)
      {
        return FilterControlFactory.CreateFilterSingleValueControl(lookupListName, "description", systemFilter);
      }

      return null;
    }

    /// <summary>
    /// Like GetSingleControl, but the custom grouping box shows the caller's display member, and
    /// restricted controls are built from the value member and display member too.
    /// </summary>
    public IValueControl GetRangeControl(FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow,
        string lookupDisplayMember, FilterControlUsage filterControlUsage)
    {
      string lookupListName = filterBaseTypeRow.FilterLineTypeRow.LookupListName;
      string lookupValueMember = filterBaseTypeRow.FilterLineTypeRow.LookupValueMember;

      int? customFieldKeyCanditade = CustomFieldKeyForCustomGrouping(lookupListName, lookupValueMember, filterBaseTypeRow);

      if (customFieldKeyCanditade.HasValue)
      {
        var customGroupingSearchTextBox = CreateSearchTextBox<Grid.CustomGroupingSearchTextBox>(lookupDisplayMember);
        customGroupingSearchTextBox.CustomFieldKey = customFieldKeyCanditade.Value;
        return customGroupingSearchTextBox;
      }
            
      var systemFilter = StaffFilterRestrictionForFilterSelection(lookupListName, lookupValueMember,
                                                                          filterBaseTypeRow);
      if (systemFilter != null)
      {
        return FilterControlFactory.CreateFilterValueControl(lookupListName, lookupValueMember,
                                                                       lookupDisplayMember, systemFilter);
      }

      systemFilter = InvoiceTypeFilterRestrictionForFilterSelection(lookupListName, lookupValueMember, filterBaseTypeRow);
      if (systemFilter != null)
      {
        return FilterControlFactory.CreateFilterValueControl(lookupListName, lookupValueMember,
                                                                       lookupDisplayMember, systemFilter);
      }

      return null;
    }

    #endregion

    #region Factory Helpers


    /// <summary>
    /// Shared construction for search boxes: fixed 100 by 21 size and no drag-and-drop.
    /// UseDescriptionForDisplayMember becomes true only when the requested display member equals
    /// the box's child description member; a null display member leaves the box's default.
    /// </summary>
    private static T CreateSearchTextBox<T>(string lookupDisplayMember)
      where T : TelveTro.Common.Controls.Grid.SearchUltraTextEditor, IValueControl, new()
    {
      var textBox = new T();
      textBox.Width = 100;
      textBox.Height = 21;
      textBox.AllowDrop = false;

      if (lookupDisplayMember != null)
      {
        textBox.UseDescriptionForDisplayMember =
          lookupDisplayMember == textBox.SearchTextParent.ChildDescriptionMember;
      }

      return textBox;
    }

    /// <summary>
    /// Returns null unless the lookup is Custom_Grouping by its key; otherwise the base type ID
    /// minus its whole multiples of CustomFieldTypeMultiplier. Example: 300000042 / 100000000 = 3,
    /// and 300000042 - 300000000 = 42. Integer division truncates toward zero, so a negative ID
    /// gives a zero or negative result.
    /// </summary>
    private static int? CustomFieldKeyForCustomGrouping(string lookupListName, string lookupValueMember, FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
    {
      if (lookupListName == "Custom_Grouping" && lookupValueMember == CustomGroupingEntity.CustomGroupingKey)
      {
        var filterBaseTypeID = filterBaseTypeRow.FilterBaseTypeID;
        var quotient = filterBaseTypeID / CustomFieldTypeMultiplier;
        var customFieldKeyCanditade = filterBaseTypeID - quotient * CustomFieldTypeMultiplier;
        return customFieldKeyCanditade;
      }
      return null;
    }

    /// <summary>
    /// Returns a filter expression string only for the Filter lookup by filter_KEY on base type
    /// 333, else null; the null check on the row comes before its ID is read.
    /// </summary>
    private static string StaffFilterRestrictionForFilterSelection(string lookupListName, string lookupValueMember,
                                                                         FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
    {
      if (lookupListName == "Filter" && lookupValueMember == "filter_KEY" && filterBaseTypeRow != null &&
          filterBaseTypeRow.FilterBaseTypeID == 333)
      {
        return string.Format(new TelveTro.Common.DataSetExpressionFormatter(), @"{0:@} = 1",
                                    "filter_type_KEY");
      }
      return null;
    }

    /// <summary>
    /// Same pattern for the Ledger_Entry_Subtype lookup on base type 512: the string requires entry
    /// type key 1 and excludes subtype key 15; otherwise null.
    /// </summary>
    private static string InvoiceTypeFilterRestrictionForFilterSelection(string lookupListName, string lookupValueMember,
                                                                 FilterConfigurationDataSet.FilterBaseTypeRow filterBaseTypeRow)
    {
      if (lookupListName == "Ledger_Entry_Subtype" && lookupValueMember == LedgerEntrySubtypeEntity.LedgerEntrySubtypeKey &&
          filterBaseTypeRow != null &&
          filterBaseTypeRow.FilterBaseTypeID == 512)
      {
        return string.Format(new TelveTro.Common.DataSetExpressionFormatter(), @"{0:@} = 1 AND {1:@} <> 15",
                                         LedgerEntrySubtypeEntity.LedgerEntryTypeKey,
                                         LedgerEntrySubtypeEntity.LedgerEntrySubtypeKey);
      }

      return null;
    }
    #endregion
  }
}
