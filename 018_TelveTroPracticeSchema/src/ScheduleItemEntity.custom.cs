using System.Data;
using System.Diagnostics.CodeAnalysis;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
  public partial class ScheduleItemEntity
  {
    // Column names as constants, for the field-mapping attributes of the scheduled phone call model.
    public const string ScheduledPhoneCallStatusKeyName = "scheduled_phone_call_status_KEY";
    public const string WithContactKeyName = "with__contact_KEY";
    public const string OfContactKeyName = "of__contact_KEY";

    #region History

    /// -----------------------------------------------------------------------
    /// <summary>
    /// Returns the history for a data entity.
    /// </summary>
    /// <param name="context">A typenamespacename:TelveTro.Common.DataService.HistoryContext value representing the context in which data historical data is being recorded.</param>
    /// <param name="restriction">A typenamespacename:TelveTro.Common.DataService.Expression value representing a restriction to use when selecting data.</param>
    /// <param name="parent">A typenamespacename:TelveTro.Common.DataService.History value contributing history to a common parent object or <see langword="null" /> if this object is the parent object..</param>
    /// <remarks>
    /// <para>
    /// Entity developers should override this method to provide their own history structure. The default provides a minimal structure including all base entities related to the entity, the entity record itself and related entities.
    /// </para>
    /// </remarks>
    /// -----------------------------------------------------------------------
    public override void GetHistory(HistoryContext context, Expression restriction, History parent)
    {
      // Records the item's own row history first, labelling each row through the instance overload
      // of GetHistoryIdentity so that every entry names the item type, number and description.
      GetStandardHistory(context, restriction, delegate(DataRow row) { return GetHistoryIdentity(context, row); });

      // Assignment and remaining-budget histories are collected with the same restriction and a
      // null parent, so they stand as separate histories rather than nesting under the item entry.
      ScheduleItemAssignmentEntity.Instance.GetHistory(context, restriction, null);
      ScheduleItemBudgetRemainingEntryEntity.Instance.GetHistory(context, restriction, null);
    }

    private HistoryIdentity GetHistoryIdentity(HistoryContext context, DataRow historyRow)
    {
      return GetHistoryIdentity(this, context, historyRow.Field<int>(ScheduleItemKey),
                               historyRow.Field<string>(Description), historyRow.Field<ScheduleItemType>(ScheduleItemTypeKey));
    }

    public static HistoryIdentity GetHistoryIdentity(IEntity entity, HistoryContext context, int scheduleItemKey, string description, ScheduleItemType scheduleItemType)
    {
      IDataService dataService = context.DataService;

      // A history row can carry an empty description, so the current one is read from the table by
      // key, falling back to null when no row matches.
      if (string.IsNullOrEmpty(description))
      {
        description = dataService.QueryScalar(new PhysicalTableReference(Entities.ScheduleItem.Name).Restrict(Fields.ScheduleItemKey == scheduleItemKey).DropAllBut(Fields.Description)) as string;
      }

      // The label starts with the translated type name and the formatted key. For example, a type
      // shown as "Task" with key 1234 gives "Task 1,234" under a format provider that groups
      // digits.
      var descriptionBuilder = EnumerationExtensions.GetTranslatedDescription(dataService.GetLanguageInfo(), dataService.GetGlossaryTerms(), scheduleItemType) + " " + Formatter.FormatInteger(scheduleItemKey, context.DataService.GetFormatProvider());

      // The " - description" suffix is added only when a description exists, so an item without
      // one is labelled by type and number alone.
      if (!string.IsNullOrEmpty(description))
      {
        descriptionBuilder += " - " + description;
      }

      // The key is formatted the same way for the identity value and for the label, so both read
      // alike for one provider.
      return new HistoryIdentity(entity, Formatter.FormatInteger(scheduleItemKey, dataService.GetFormatProvider()), descriptionBuilder);
    }

    #endregion History

  }
}
