/*
 * Describes the columns of the Engagement table for validation and offers static helpers that act
 * on engagement rows. Each column rule is a descriptor built on first access and cached in a
 * static field. ColumnDescriptors gathers those descriptors into one collection shared by every
 * instance. InactivateEngagements changes the status of one client's engagement rows in an already
 * loaded DataSet and closes their projects through Project.CloseProjects. The office helpers check
 * a user's rights against an engagement's office and build the matching error text, and
 * GetByTemplateAndClient loads rows through the data service by template and client.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Schema;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
  /// <summary>
  /// Binds the base table module to the table named "Engagement"; ColumnDescriptors overrides the
  /// base member to supply this table's column rules.
  /// </summary>
  public class Engagement: TableModuleBase
  {
    /// <summary>
    /// Backing fields for the descriptors; each stays null until its property getter first runs.
    /// Because the fields are static, the object built then is reused by every Engagement instance
    /// for the rest of the process.
    /// </summary>
    private static KeyColumnDescriptor _clientKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _engagementTemplateKeyColumnDescriptor = null;
    private static StringColumnDescriptor _descriptionColumnDescriptor = null;
    private static StringColumnDescriptor _longDescriptionColumnDescriptor = null;
    private static KeyColumnDescriptor _engagementTypeKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _engagementStatusKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _officeKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _billerStaffKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _reviewerStaffKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _managerStaffKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _rateTypeKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _billingRateTypeKeyColumnDescriptor = null;
    private static DecimalColumnDescriptor _fixedRateColumnDescriptor = null;
    private static DecimalColumnDescriptor _markupFactorColumnDescriptor = null;
    private static KeyColumnDescriptor _taxAreaKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _recurringBillKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _recurringBillMethodKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _recurringBillStaffKeyColumnDescriptor = null;
    private static KeyColumnDescriptor _recurringBillActivityKeyColumnDescriptor = null;
    private static DecimalColumnDescriptor _recurringBillAmountColumnDescriptor = null;
    private static StringColumnDescriptor _gLAccountColumnDescriptor = null;
    private static KeyColumnDescriptor _engagementSurchargeMethodKeyColumnDescriptor = null;
    private static DecimalColumnDescriptor _surchargeAmountColumnDescriptor = null;
    /// <summary>
    /// Cache for the collection returned by ColumnDescriptors; being static, one collection serves
    /// all instances.
    /// </summary>
    private static ColumnDescriptorCollection _columnDescriptors = null;

    public Engagement(DataSet data, IDataService dataService)
      : base(data, "Engagement", dataService)
    { }

    public static KeyColumnDescriptor ClientKeyColumnDescriptor
    {
      get
      {
        if (_clientKeyColumnDescriptor == null)
        {
          // Arguments follow KeyColumnDescriptor's order: defaultNotAllowed, unique, isPrimary,
          // then the name of the table the key refers to, here "Client". All three flags are
          // false, as for most keys in this class.
          _clientKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.ClientKey, false, false, false, "Client");
        }
        return _clientKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor EngagementTemplateKeyColumnDescriptor
    {
      get
      {
        if (_engagementTemplateKeyColumnDescriptor == null)
        {
            // This key and Description are the only columns here built with defaultNotAllowed set
            // to true.
            _engagementTemplateKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.EngagementTemplateKey, true, false, false, "Engagement_Template");
        }
        return _engagementTemplateKeyColumnDescriptor;
      }
    }

    public static StringColumnDescriptor DescriptionColumnDescriptor
    {
      get
      {
        if (_descriptionColumnDescriptor == null)
        {
          // Minimum length 1 with allowEmpty true: StringColumnDescriptor lets an empty string
          // through the length rule, and any non-empty text already meets the minimum, so only the
          // column precision can fail on length.
          _descriptionColumnDescriptor = new StringColumnDescriptor(EngagementEntity.Description, true, false, 1, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _descriptionColumnDescriptor;
      }
    }

    public static StringColumnDescriptor LongDescriptionColumnDescriptor
    {
      get
      {
        if (_longDescriptionColumnDescriptor == null)
        {
          // No minimum length and empties allowed, so only the column's precision limits this
          // text.
          _longDescriptionColumnDescriptor = new StringColumnDescriptor(EngagementEntity.LongDescription, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _longDescriptionColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor EngagementTypeKeyColumnDescriptor
    {
      get
      {
        if (_engagementTypeKeyColumnDescriptor == null)
        {
          _engagementTypeKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.EngagementTypeKey, false, false, false, "Engagement_Type");
        }
        return _engagementTypeKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor EngagementStatusKeyColumnDescriptor
    {
      get
      {
        if (_engagementStatusKeyColumnDescriptor == null)
        {
            _engagementStatusKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.EngagementStatusKey, false, false, false, "Engagement_Status");
        }
        return _engagementStatusKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor OfficeKeyColumnDescriptor
    {
      get
      {
        if (_officeKeyColumnDescriptor == null)
        {
            _officeKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.OfficeKey, false, false, false, "Office");
        }
        return _officeKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor BillerStaffKeyColumnDescriptor
    {
      get
      {
        if (_billerStaffKeyColumnDescriptor == null)
        {
            // Biller, reviewer, manager and recurring-bill staff keys all name the same "Staff"
            // table.
            _billerStaffKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.BillerStaffKey, false, false, false, "Staff");
        }
        return _billerStaffKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor ReviewerStaffKeyColumnDescriptor
    {
      get
      {
        if (_reviewerStaffKeyColumnDescriptor == null)
        {
            _reviewerStaffKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.ReviewerStaffKey, false, false, false, "Staff");
        }
        return _reviewerStaffKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor ManagerStaffKeyColumnDescriptor
    {
      get
      {
        if (_managerStaffKeyColumnDescriptor == null)
        {
            _managerStaffKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.ManagerStaffKey, false, false, false, "Staff");
        }
        return _managerStaffKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor RateTypeKeyColumnDescriptor
    {
      get
      {
        if (_rateTypeKeyColumnDescriptor == null)
        {
          _rateTypeKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.RateTypeKey, false, false, false, "Rate_Type");
        }
        return _rateTypeKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor BillingRateTypeKeyColumnDescriptor
    {
      get
      {
        if (_billingRateTypeKeyColumnDescriptor == null)
        {
            _billingRateTypeKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.BillingRateTypeKey, false, false, false, "Billing_Rate_Type");
        }
        return _billingRateTypeKeyColumnDescriptor;
      }
    }

    public static DecimalColumnDescriptor FixedRateColumnDescriptor
    {
      get
      {
        if (_fixedRateColumnDescriptor == null)
        {
          // Built with Decimal.Zero and 922337203685477.5807 after the two flags;
          // RecurringBillAmount and SurchargeAmount use the same pair.
          _fixedRateColumnDescriptor = new DecimalColumnDescriptor(EngagementEntity.FixedRate, false, false, Decimal.Zero, 922337203685477.5807m, false);
        }
        return _fixedRateColumnDescriptor;
      }
    }

    public static DecimalColumnDescriptor MarkupFactorColumnDescriptor
    {
      get
      {
        if (_markupFactorColumnDescriptor == null)
        {
            // Same shape as FixedRate, with 99 in place of the large value.
            _markupFactorColumnDescriptor = new DecimalColumnDescriptor(EngagementEntity.MarkupFactor, false, false, Decimal.Zero, 99m, false);
        }
        return _markupFactorColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor TaxAreaKeyColumnDescriptor
    {
      get
      {
        if (_taxAreaKeyColumnDescriptor == null)
        {
            _taxAreaKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.TaxAreaKey, false, false, false, "Tax_Area");
        }
        return _taxAreaKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor RecurringBillKeyColumnDescriptor
    {
      get
      {
        if (_recurringBillKeyColumnDescriptor == null)
        {
          _recurringBillKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.RecurringBillKey, false, false, false, "Recurring_Bill");
        }
        return _recurringBillKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor RecurringBillMethodKeyColumnDescriptor
    {
      get
      {
        if (_recurringBillMethodKeyColumnDescriptor == null)
        {
          _recurringBillMethodKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.RecurringBillMethodKey, false, false, false, "Recurring_Bill_Method");
        }
        return _recurringBillMethodKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor RecurringBillStaffKeyColumnDescriptor
    {
      get
      {
        if (_recurringBillStaffKeyColumnDescriptor == null)
        {
          _recurringBillStaffKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.RecurringBillStaffKey, false, false, false, "Staff");
        }
        return _recurringBillStaffKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor RecurringBillActivityKeyColumnDescriptor
    {
      get
      {
        if (_recurringBillActivityKeyColumnDescriptor == null)
        {
          _recurringBillActivityKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.RecurringBillActivityKey, false, false, false, "Activity");
        }
        return _recurringBillActivityKeyColumnDescriptor;
      }
    }

    public static DecimalColumnDescriptor RecurringBillAmountColumnDescriptor
    {
      get
      {
        if (_recurringBillAmountColumnDescriptor == null)
        {
          _recurringBillAmountColumnDescriptor = new DecimalColumnDescriptor(EngagementEntity.RecurringBillAmount, false, false, Decimal.Zero, 922337203685477.5807m, false);
        }
        return _recurringBillAmountColumnDescriptor;
      }
    }

    public static StringColumnDescriptor GLAccountColumnDescriptor
    {
      get
      {
        if (_gLAccountColumnDescriptor == null)
        {
          // Uses the longer constructor to add '.', '/' and '-' to the allowed characters and to
          // force upper case. For example, an entry of "gl-10.a" is written back as "GL-10.A"
          // during validation, while the alphanumeric check runs on the text as entered.
          _gLAccountColumnDescriptor = new StringColumnDescriptor(EngagementEntity.GLAccount, false, false, 0, true, StringColumnDescriptor.Style.AlphaNumeric, "./-", CharacterCasing.Upper);
        }
        return _gLAccountColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor EngagementSurchargeMethodKeyColumnDescriptor
    {
      get
      {
        if (_engagementSurchargeMethodKeyColumnDescriptor == null)
        {
            _engagementSurchargeMethodKeyColumnDescriptor = new KeyColumnDescriptor(EngagementEntity.EngagementSurchargeMethodKey, false, false, false, "Rate_Type");
        }
        return _engagementSurchargeMethodKeyColumnDescriptor;
      }
    }

    public static DecimalColumnDescriptor SurchargeAmountColumnDescriptor
    {
      get
      {
        if (_surchargeAmountColumnDescriptor == null)
        {
          _surchargeAmountColumnDescriptor = new DecimalColumnDescriptor(EngagementEntity.SurchargeAmount, false, false, Decimal.Zero, 922337203685477.5807m, false);
        }
        return _surchargeAmountColumnDescriptor;
      }
    }

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // Reading each property here creates any descriptor not yet built; later calls return
          // the cached collection. All 23 descriptors are included, with RecurringBillAmount
          // placed before the recurring-bill staff and activity keys.
          _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor [] {
            ClientKeyColumnDescriptor,
            EngagementTemplateKeyColumnDescriptor,
            DescriptionColumnDescriptor,
            LongDescriptionColumnDescriptor,
            EngagementTypeKeyColumnDescriptor,
            EngagementStatusKeyColumnDescriptor,
            OfficeKeyColumnDescriptor,
            BillerStaffKeyColumnDescriptor,
            ReviewerStaffKeyColumnDescriptor,
            ManagerStaffKeyColumnDescriptor,
            RateTypeKeyColumnDescriptor,
            BillingRateTypeKeyColumnDescriptor,
            FixedRateColumnDescriptor,
            MarkupFactorColumnDescriptor,
            TaxAreaKeyColumnDescriptor,
            RecurringBillKeyColumnDescriptor,
            RecurringBillMethodKeyColumnDescriptor,
            RecurringBillAmountColumnDescriptor,
            RecurringBillStaffKeyColumnDescriptor,
            RecurringBillActivityKeyColumnDescriptor,
            GLAccountColumnDescriptor,
            EngagementSurchargeMethodKeyColumnDescriptor,
            SurchargeAmountColumnDescriptor });
        }
        return _columnDescriptors;
      }
    }

    /// <summary>
    /// Changes only rows already held in dataSet, in memory, and returns true if any status was
    /// written or any CloseProjects call returned true. No matching rows gives false.
    /// </summary>
    public static bool InactivateEngagements(ICommonDataService dataService, DataSet dataSet, object clientKey)
    {
      bool result = false;

      // A DataSet without an "Engagement" table returns false with nothing changed.
      DataTable engagement = dataSet.Tables["Engagement"];
      if (engagement != null)
      {
        // Taken once before the loop, so every CloseProjects call in this run gets the same day;
        // DateTime.Today carries no time of day.
        DateTime now = DateTime.Today;

        // DataSetExpressionFormatter turns the client key column and clientKey into a filter
        // expression for DataTable.Select, so only this client's rows are visited.
        string selectClause = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", EngagementEntity.ClientKey, clientKey);
        foreach (DataRow anEngagement in engagement.Select(selectClause))
        {
          // Equals compares the stored object with a boxed int 2, so only an int 2 counts as
          // already set. A value of any other type, or DBNull, is overwritten and reported as a
          // change.
          if (!anEngagement[EngagementEntity.EngagementStatusKey].Equals(2))
          {
            anEngagement[EngagementEntity.EngagementStatusKey] = 2;
            result = true;
          }

          // |= evaluates its right side on every pass, so projects are closed for every matching
          // engagement, including those whose status was already 2.
          result |= Project.CloseProjects(dataService, dataSet, anEngagement[EngagementEntity.EngagementKey], Enumerations.TrackingDescription.System, now);
        }
      }

      return result;
    }

    /// <summary>
    /// Returns false at once when the user lacks sameOfficePrivilege. Otherwise it looks up the
    /// engagement row, returns true if no row is found, and else lets Staff.HasOfficeRights decide
    /// from the row's office.
    /// </summary>
    public static bool HasMultipleOfficePrivileges(ICommonDataService dataService, int engagementKey, DataSet dataSet, Privilege sameOfficePrivilege, Privilege otherOfficePrivilege)
    {
      if (!dataService.Authorization.Privileges.HasRole(sameOfficePrivilege))
      {
        return false;
      }

      // Looks the row up by EngagementKey in the "Engagement" table through Project.GetRow,
      // passing this DataSet and the data service.
      DataRow engagementDataRow = Project.GetRow(dataSet, false, dataService, "Engagement", NameValuePair.Build(EngagementEntity.EngagementKey, engagementKey));
      // The lambda reads OfficeKey only when invoked; 'as int?' turns DBNull or a non-int value
      // into null instead of throwing.
      return engagementDataRow == null || Staff.HasOfficeRights(dataService.Authorization, sameOfficePrivilege, otherOfficePrivilege, () => engagementDataRow[EngagementEntity.OfficeKey] as int?);
    }

    /// <summary>
    /// Chooses the add, delete or edit message by row state and fills its three placeholders with
    /// the literal tokens &lt;Clients&gt;, &lt;Engagements&gt; and &lt;Offices&gt;. Unchanged,
    /// Detached or any other state throws ArgumentOutOfRangeException.
    /// </summary>
    [NotNull]
    public static string GetMultipleOfficeSecurityErrorMessage([NotNull] CultureInfo cultureInfo, DataRowState action)
    {
      switch (action)
      {
        case DataRowState.Added:
          return StringFormatter.Format(PracticeSchemaStrings.EngagementSecurityConstraint_ClientOrEngagement_Add(cultureInfo), "<Clients>", "<Engagements>", "<Offices>");
        case DataRowState.Deleted:
          return StringFormatter.Format(PracticeSchemaStrings.EngagementSecurityConstraint_ClientOrEngagement_Delete(cultureInfo), "<Clients>", "<Engagements>", "<Offices>");
        case DataRowState.Modified:
          return StringFormatter.Format(PracticeSchemaStrings.EngagementSecurityConstraint_ClientOrEngagement_Edit(cultureInfo), "<Clients>", "<Engagements>", "<Offices>");
        default:
          throw new ArgumentOutOfRangeException(nameof(action));
      }
    }

    /// <summary>
    /// Returns the table of a newly obtained DataSet, separate from any loaded one, holding
    /// engagements of the given template. A null clientKey selects rows whose client key is null
    /// instead of comparing with a value; for example, (7, null) asks for template-7 rows with no
    /// client.
    /// </summary>
    public static DataTable GetByTemplateAndClient(ICommonDataService dataService, int engagementTemplateKey, int? clientKey)
    {
      EngagementEntity ee = EngagementEntity.Instance;
      string tableName = ee.TableName;
      DataSet dataSet = ee.GetEmpty();
      DataTable dataTable = dataSet.Tables[tableName];
      ICommonDataAdapter adapter = dataService.CreateDataAdapter(dataSet, tableName);
      // The & joins the template condition with the client condition, so a row must satisfy both.
      adapter.Fill(dataSet, Fields.EngagementTemplateKey == engagementTemplateKey & (clientKey == null ? Fields.ClientKey.IsNull() : Fields.ClientKey == clientKey.Value));
      return dataTable;
    }
  }
}
