/*
 * Turns import values such as ids, descriptions and display labels into integer database keys, and
 * caches what it finds. FindKey loads the whole key map for each table and column once into a
 * locked dictionary. On a miss it queries the data service and caches the answer, including -1 for
 * not found. Enum-backed tables match names through a loose comparer, description tables insert a
 * row when a value is missing, and fixed labels map to constants with no lookup. Schedule-item
 * series keys load lazily in FindScheduleItemSeriesKey, which must run before
 * AddScheduleItemSeriesKey, because only it creates the map that call writes to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Entities = TelveTro.PracticeSchema.Entities;
using Fields = TelveTro.PracticeSchema.Fields;

namespace TelveTro.Practice.Presentation.Main.Import
{
    /// <summary>
    /// Treats two strings as equal when they match after normalising, so "Cash &amp; Check" becomes
    /// "CASHANDCHECK" and finds an enum member named CashAndCheck.
    /// </summary>
    public class EnumValueNameToConversionImportComparer : IEqualityComparer<object>
    {
        public bool Equals(object x, object y)
        {
            return CleanUp(x) == CleanUp(y);
        }

        /// <summary>
        /// Hashes the same normalised text that Equals compares, so values that compare equal
        /// always land in the same bucket.
        /// </summary>
        public int GetHashCode(object obj)
        {
            return CleanUp(obj).GetHashCode();
        }

        private static bool IsAsciiLetter(char c)
        {
            return ('A' <= c && c <= 'Z') || ('a' <= c && c <= 'z');
        }

        private static string CleanUp(object x)
        {
            // Only strings work here: any other type throws InvalidCastException, and a null
            // passes the cast but then fails in Replace.
            var s = (string) x;
            s = s.Replace("+", "Plus").Replace("&", "And");
            // The match is ordinal and runs before upper-casing, so only the exact text "ACH" is
            // swapped and "ach" is not.
            if (s.Equals("ACH", StringComparison.Ordinal))
                s = "Electronic Funds Transfer";
            // Upper-cases first and then keeps only A to Z, so spaces, digits, punctuation and
            // accented letters all drop out; "Form 2" and "form" both become "FORM".
            return new string(s.ToUpperInvariant().AsEnumerable().Where(IsAsciiLetter).ToArray());
        }
    }

    internal class KeyCache
   {
      /// <summary>
      /// Pairs a schedule item series key with a pending flag; keys loaded from the database start
      /// as not pending, and MarkScheduleItemSeriesKeyAsCommitted clears the flag on added ones.
      /// </summary>
      internal class KeyInfo
      {
         public int Key { get; set; }
         public bool IsPending { get; set; }
      }

      /// <summary>
      /// Records the item that UpdateSeriesRecurring currently ranks first within one series.
      /// </summary>
      private class RecurringInfo
      {
         public DateTime DueDate { get; set; }
         public bool Recurring { get; set; }
         public int ScheduleItemKey { get; set; }
      }

      /// <summary>
      /// Bound to the three-argument FindKey so BeginFindKey and EndFindKey can run it
      /// asynchronously through the delegate's BeginInvoke and EndInvoke.
      /// </summary>
      private readonly Func<string, string, object, object> _keyFinder;
      private readonly IDataService _dataService;
      /// <summary>
      /// Maps "Table.column" to that column's value-to-key map. A cached -1 marks a value the
      /// database lacked, and it is not queried again unless a caller asks for a refresh.
      /// </summary>
      private readonly Dictionary<string, Dictionary<object, int>> _keys = new Dictionary<string, Dictionary<object, int>>(30);
      /// <summary>
      /// Keyed by "staff|rate type|entry date" text; only lookups that found exactly one row are
      /// stored.
      /// </summary>
      private readonly Hashtable _staffBillingRateKeys = new Hashtable();
      /// <summary>
      /// Stays null until the first FindScheduleItemSeriesKey call, and is keyed by
      /// "client.template" text.
      /// </summary>
      private Dictionary<string, KeyInfo> _clientAndProjectTemplateKeyToScheduleItemSeriesKey;
      /// <summary>
      /// Reverse index onto the same KeyInfo objects as the map above, so clearing IsPending
      /// through it is seen through both maps.
      /// </summary>
      private readonly Dictionary<int, KeyInfo> _scheduleItemSeriesKeyToKeyInfo = new Dictionary<int, KeyInfo>();
      private readonly Dictionary<int, RecurringInfo> _seriesRecurringDictionary = new Dictionary<int, RecurringInfo>();
      /// <summary>
      /// Marks both "not found" and "insert failed"; FindKey's literal -1 is the same value.
      /// </summary>
      internal const int InvalidKey = -1;

      internal KeyCache(IDataService dataService)
      {
         this._dataService = dataService;
         this._keyFinder = FindKey;
      }

      /// <summary>
      /// Inserts a new row for the description through the data service and returns its primary
      /// key, or -1 if the saved set reports errors. The id column, when present, gets the first 11
      /// characters upper-cased, so "Regional Tax Office" yields "REGIONAL TA".
      /// </summary>
      private int ImportDescriptionRow(IEntity entity, string description)
      {
         var set = entity.GetEmpty();
         var row = set.Tables[0].NewRow();
         if (entity.ColumnDescriptors.Contains("description"))
            row["description"] = description;
         var idColumnNameFromTableName = StringTools.GetIdColumnNameFromTableName(entity.TableName);
         if (entity.ColumnDescriptors.Contains(idColumnNameFromTableName))
            row[idColumnNameFromTableName] = (description.Length > 11 ? description.Substring(0, 11) : description).ToUpper(CultureInfo.InvariantCulture);
         set.Tables[0].Rows.Add(row);
         set = _dataService.Update(set);
         // The key is read from the set that Update returns, so it relies on that set carrying the
         // newly assigned primary key.
         return !(set.HasErrors) ? (int) set.Tables[0].Rows[0][entity.PrimaryKeyName] : InvalidKey;
      }

      /// <summary>
      /// Null, DBNull and empty text give DBNull. Otherwise it looks the value up and inserts it
      /// when absent, and returns -1 only when that insert fails.
      /// </summary>
      private object FindOrAddDescription(IEntity entity, object description)
      {
         if (description == null || description is DBNull || description.Equals(string.Empty))
            return DBNull.Value;
         object descriptionKey = FindKey(entity.TableName, entity.IdentifierName, description);
         if (descriptionKey.Equals(InvalidKey))
         {
            descriptionKey = ImportDescriptionRow(entity, description.ToString());
            if (!descriptionKey.Equals(InvalidKey))
               descriptionKey = FindKey(entity.TableName, entity.IdentifierName, description, true);
         }
         return descriptionKey;
      }

      /// <summary>
      /// Pair each call with EndFindKey, which returns the key and rethrows any exception raised
      /// inside FindKey.
      /// </summary>
      internal IAsyncResult BeginFindKey(string tableName, string columnName, object value)
      {
         return _keyFinder.BeginInvoke(tableName, columnName, value, null, null);
      }

      internal object EndFindKey(IAsyncResult result)
      {
         return _keyFinder.EndInvoke(result);
      }

      internal object FindKey(string tableName, string columnName, object value)
      {
         return FindKey(tableName, columnName, value, false);
      }

      /// <summary>
      /// Returns DBNull for null or DBNull input, and otherwise a boxed int that is either the key
      /// or -1. The cache is checked first, and the database is queried only on a miss or on a
      /// refresh of a cached -1.
      /// </summary>
      internal object FindKey(string tableName, string columnName, object value, bool refreshThisOne)
      {
         if (value == null || value is DBNull)
            return DBNull.Value;
         var dictionary = GetKeyHashtable(tableName, columnName);
         int key;
         bool found;
         lock(dictionary)
         {
            found = dictionary.TryGetValue(value, out key);
         }
         // A cached positive key is never re-queried. The single & evaluates both sides but gives
         // the same result that && would.
         if (!found || (key == InvalidKey & refreshThisOne))
         {
            // The query runs outside the lock, so two threads that miss on the same value may both
            // query it; each then writes the same key.
            var result = _dataService.Clone().QueryScalar(new TableReference(tableName)
                                                             .Restrict((FieldReference) columnName == value)
                                                             .DropAllBut(new FieldReference(StringTools.GetKeyColumnNameFromTableName(tableName))));
            // No matching row is stored as -1, so repeat lookups of a missing value skip the
            // database.
            if (result == null)
               key = -1;
            else
               key = Convert.ToInt32(result, CultureInfo.InvariantCulture);
            // Reads and writes both take the dictionary lock, since other threads may be writing.
            lock(dictionary)
            {
               dictionary[value] = key;
            }
         }
         return key;
      }

      /// <summary>
      /// Loads every row's column value and key once per "Table.column" and keeps the result for
      /// the cache's lifetime. In a plain map the lookup value must be the same type as the column,
      /// because a boxed int 5 does not equal a boxed long 5. Duplicate column values keep the last
      /// row's key.
      /// </summary>
      private Dictionary<object, int> GetKeyHashtable(string tableName, string columnName)
      {
         var key = tableName + "." + columnName;
         // Checked and loaded under one lock, so the table is loaded only once even under
         // concurrent first use.
         Dictionary<object, int> dictionary;
         lock(_keys)
         {
            if (!_keys.TryGetValue(key, out dictionary))
            {
               var keyColumnNameFromTableName = StringTools.GetKeyColumnNameFromTableName(tableName);
               var table = _dataService.Clone().QueryTable(new TableReference(tableName).DropAllBut(new FieldReference(columnName), new FieldReference(keyColumnNameFromTableName)));
               // Null here means the table has no enum mapping, so the plain equality branch is
               // used.
               var enumType = EnumerationTableMapping.EnumForTableName(tableName);
               if (enumType == null)
               {
                  dictionary = new Dictionary<object, int>(table.Rows.Count);
                  foreach (var row in table.AsEnumerable())
                  {
                     // Rows with a null key still go in, as -1.
                     var localKey = row.IsNull(keyColumnNameFromTableName) ? InvalidKey : row.Field<int>(keyColumnNameFromTableName);
                     dictionary[row[columnName]] = localKey;
                  }
               }
               else
               {
                  dictionary = new Dictionary<object, int>(table.Rows.Count, new EnumValueNameToConversionImportComparer());
                  foreach (var row in table.AsEnumerable())
                  {
                     var localKey = row.IsNull(keyColumnNameFromTableName) ? InvalidKey : row.Field<int>(keyColumnNameFromTableName);

                     // Every member name of the row's key finds it, aliases included; when no member
                     // has the key, the column text is used instead.
                     var names = Array.FindAll(enumType.GetEnumNames(), name => Convert.ToInt32(Enum.Parse(enumType, name), CultureInfo.InvariantCulture) == localKey);
                     // When member names are used, the column text itself is not added, so text
                     // matching no member name falls through to FindKey's database query.
                     foreach (object value in names.Length > 0 ? names : new[] { row[columnName] })
                        dictionary[value] = localKey;
                  }
               }
               _keys[key] = dictionary;
            }
         }
         return dictionary;
      }

      internal object FindActivityKey(object id)
      {
         return FindKey("Activity", (string) ActivityEntity.ActivityId, id);
      }

      internal object FindClientKey(object id)
      {
         return this.FindKey("Client", "client_id", id);
      }

      /// <summary>
      /// Maps three fixed labels to the constants 998 to 1000; any other value, including null or a
      /// non-string, throws ApplicationException.
      /// </summary>
      internal static object FindDepartmentGroupingTypeKey(object id)
      {
         switch (id as string)
         {
            case "Project Responsible's Department":
               return 998;
            case "Project Assigned's Department":
               return 999;
            case "Specified Department":
               return 1000;
            default:
               throw new ApplicationException("Department grouping type not found: " + id);
         }
      }

      internal object FindDepartmentKey(object id)
      {
         return FindKey("Department", (string) DepartmentEntity.DepartmentId, id);
      }

      /// <summary>
      /// Finds the entity by its description, or inserts it.
      /// </summary>
      internal object FindEntityKey(object id)
      {
         return FindOrAddDescription(EntityEntity.Instance, id);
      }

      /// <summary>
      /// Problems are reported through Error on a fresh result rather than thrown. With an
      /// activity, the staff benefit comes from joining accruable benefits to this staff member's
      /// benefits on benefit key. Without one, the comp-time benefit is used.
      /// </summary>
      [NotNull]
      internal GetBenefitKeysResult GetBenefitKeys([NotNull] string staffId, int staffKey, [CanBeNull] string activityId)
      {
         var result = new GetBenefitKeysResult();
         if (activityId != null)
         {
            var res = FindActivityKey(activityId);
            if (DBNull.Value.Equals(res))
               return new GetBenefitKeysResult {Error = StringFormatter.Format(MainStrings.KeyCache_CouldNotFindActivity, GlossaryTerms.Instance.Activity.Singular, activityId)};

            var row = Entities.AccruableBenefit
                              .DropAllBut(Fields.BenefitKey, Fields.ActivityKey)
                              .Join(
                                    Entities.StaffBenefit.DropAllBut(Fields.BenefitKey, Fields.StaffBenefitKey, Fields.StaffKey),
                                    Fields.BenefitKey
                              )
                              .Restrict(Fields.ActivityKey == (int) res)
                              .Restrict(Fields.StaffKey == staffKey)
                              .DropAllBut(Fields.StaffBenefitKey, Fields.BenefitKey)
                              .QueryRow();

            if (row == null)
            {
               return new GetBenefitKeysResult {Error = StringFormatter.Format(MainStrings.KeyCache_CouldNotFindBenefit, GlossaryTerms.Instance.Activity.Singular, activityId, GlossaryTerms.Instance.Staff.Singular, staffId)};
            }
            var benefitKey = (int) row[StaffBenefitEntity.BenefitKey];
            var staffBenefitKey = (int) row[StaffBenefitEntity.StaffBenefitKey];
            result.BenefitKey = benefitKey;
            result.StaffBenefitKey = staffBenefitKey;
         }
         else
         {
            result.StaffBenefitKey = FindCompTimeStaffBenefitKey(staffKey);
            if (!result.StaffBenefitKey.HasValue)
               return new GetBenefitKeysResult {Error = StringFormatter.Format(MainStrings.KeyCache_CouldNotFindCompTime, GlossaryTerms.Instance.Staff.Singular, staffId)};
            result.BenefitKey = 1; // comp time always has a constant 1
         }

         return result;
      }

      /// <summary>
      /// Looks for the staff member's benefit row with benefit key 1 and returns null when there is
      /// none.
      /// </summary>
      private static int? FindCompTimeStaffBenefitKey(int staffKey)
      {
         var row = Entities.StaffBenefit
                           .Restrict(Fields.StaffKey == staffKey)
                           .Restrict(Fields.BenefitKey == 1)
                           .DropAllBut(Fields.StaffBenefitKey)
                           .QueryRow();
         if (row == null)
            return null;
         var staffBenefitKey = (int) row[StaffBenefitEntity.StaffBenefitKey];
         return staffBenefitKey;
      }

      /// <summary>
      /// Passes only engagements that have a client key, together with their template key, client
      /// key and engagement key fields.
      /// </summary>
      internal TwoKeyLookup<int, int, int> LoadEngagementKeys()
      {
         return new TwoKeyLookup<int, int, int>(_dataService, Entities.Engagement.Restrict(Fields.ClientKey.IsNotNull()), Fields.EngagementTemplateKey, Fields.ClientKey, Fields.EngagementKey);
      }

      /// <summary>
      /// Groups last-in-series schedule items, joined to their projects, by client and project
      /// template, and keeps the highest series key for each pair. Every pair therefore occurs
      /// once, so Add cannot meet a duplicate. The int casts require both keys to be non-null.
      /// </summary>
      private Dictionary<string, KeyInfo> LoadScheduleItemSeriesKeys()
      {
         var table = _dataService.QueryTable(Entities.ScheduleItemLastInSeries
                                                     .DropAllBut(Fields.ScheduleItemSeriesKey, Fields.ScheduleItemKey, Fields.ClientKey)
                                                     .Join(Entities.Project.DropAllBut(Fields.ScheduleItemKey, Fields.ProjectTemplateKey),
                                                           Fields.ScheduleItemKey)
                                                     .DropAllBut(Fields.ScheduleItemSeriesKey, Fields.ClientKey, Fields.ProjectTemplateKey)
                                                     .SummarizeBy(new[] {Fields.ClientKey, Fields.ProjectTemplateKey}, Fields.ScheduleItemSeriesKey.DefinedAs(Expression.Max(Fields.ScheduleItemSeriesKey))));
         var clientKey = table.Columns["client_KEY"];
         var projectTemplateKey = table.Columns[ProjectEntity.ProjectTemplateKey];
         var seriesKey = table.Columns[ScheduleItemSeriesEntity.ScheduleItemSeriesKey];
         var rows = table.Rows;
         var result = new Dictionary<string, KeyInfo>(rows.Count);
         foreach (DataRow row in rows)
         {
            var combinedHashKey = CreateCombinedHashKey((int) row[clientKey], (int) row[projectTemplateKey]);
            result.Add(combinedHashKey, new KeyInfo {Key = row.Field<int>(seriesKey), IsPending = false});
         }
         return result;
      }

      /// <summary>
      /// The dot keeps pairs apart that would otherwise collide: client 1 with template 23 gives
      /// "1.23", while client 12 with template 3 gives "12.3".
      /// </summary>
      private static string CreateCombinedHashKey(int key1, int key2)
      {
         return key1 + "." + key2;
      }

      internal object FindEngagementTemplateKey(object id)
      {
         return FindKey("Engagement_Template", (string) EngagementTemplateEntity.EngagementTemplateId, id);
      }

      /// <summary>
      /// The parameters come template first, but the hash key puts the client first to match the
      /// loader. Returns null when the pair has no series.
      /// </summary>
      [CanBeNull]
      internal KeyInfo FindScheduleItemSeriesKey(int projectTemplateKey, int clientKey)
      {
         var hashKey = CreateCombinedHashKey(clientKey, projectTemplateKey);
         // The first call loads the forward map and fills the reverse index from the same KeyInfo
         // objects.
         if (_clientAndProjectTemplateKeyToScheduleItemSeriesKey == null)
         {
            _clientAndProjectTemplateKeyToScheduleItemSeriesKey = LoadScheduleItemSeriesKeys();
            foreach (var keyInfo in _clientAndProjectTemplateKeyToScheduleItemSeriesKey.Values)
               _scheduleItemSeriesKeyToKeyInfo.Add(keyInfo.Key, keyInfo);
         }
         _clientAndProjectTemplateKeyToScheduleItemSeriesKey.TryGetValue(hashKey, out var result);
         return result;
      }

      /// <summary>
      /// Each key must already be in the reverse index, from a load or from
      /// AddScheduleItemSeriesKey; otherwise the indexer throws KeyNotFoundException.
      /// </summary>
      internal void MarkScheduleItemSeriesKeyAsCommitted(IEnumerable<int> scheduleItemSeriesKeys)
      {
         foreach (var scheduleItemSeriesKey in scheduleItemSeriesKeys)
            _scheduleItemSeriesKeyToKeyInfo[scheduleItemSeriesKey].IsPending = false;
      }

      /// <summary>
      /// The forward entry for the pair is overwritten, but a series key already in the reverse
      /// index makes Add throw ArgumentException.
      /// </summary>
      internal void AddScheduleItemSeriesKey(int projectTemplateKey, int clientKey, KeyInfo scheduleItemSeriesKey)
      {
         var hashKey = CreateCombinedHashKey(clientKey, projectTemplateKey);
         _clientAndProjectTemplateKeyToScheduleItemSeriesKey[hashKey] = scheduleItemSeriesKey;
         _scheduleItemSeriesKeyToKeyInfo.Add(scheduleItemSeriesKey.Key, scheduleItemSeriesKey);
      }

      /// <summary>
      /// Keeps one winning item per series. A later due date wins. On the same date, a recurring
      /// item beats a non-recurring one, two recurring items keep the higher item key, and two
      /// non-recurring items keep the later call. For example, with a stored recurring item 40 on
      /// day 10, a recurring item 35 on day 10 is ignored, while any item on day 11 replaces it.
      /// </summary>
      internal void UpdateSeriesRecurring(int scheduleItemSeriesKey, DateTime dueDate, bool recurring, int scheduleItemKey)
      {

         if (_seriesRecurringDictionary.ContainsKey(scheduleItemSeriesKey))
         {
            var recurringInfo = _seriesRecurringDictionary[scheduleItemSeriesKey];
            if (recurringInfo.DueDate > dueDate ||
                (recurringInfo.DueDate == dueDate && recurringInfo.Recurring && !recurring) ||
                (recurringInfo.DueDate == dueDate && recurringInfo.Recurring && recurring && recurringInfo.ScheduleItemKey > scheduleItemKey))
               return;
         }
         else
         {
            // The new entry's default fields are overwritten by the assignments below.
            var recurringInfo = new RecurringInfo();
            _seriesRecurringDictionary[scheduleItemSeriesKey] = recurringInfo;
         }

         var recInfo = _seriesRecurringDictionary[scheduleItemSeriesKey];
         recInfo.DueDate = dueDate;
         recInfo.Recurring = recurring;
         recInfo.ScheduleItemKey = scheduleItemKey;
      }

      /// <summary>
      /// The query is lazy over the live dictionary, so it reflects later updates, and updating
      /// while it is enumerated throws InvalidOperationException.
      /// </summary>
      internal IEnumerable<int> GetScheduleItemSeriesKeysThatAreNotRecurring()
      {
         return from entry in _seriesRecurringDictionary
                where !entry.Value.Recurring
                select entry.Key;
      }

      /// <summary>
      /// Returns DBNull when the staff or rate type key is missing or no rate row exists. The cache
      /// key uses default ToString, so the date's text follows the current culture.
      /// </summary>
      internal object FindStaffBillingRateKey(object staffKey, object billingRateTypeKey, DateTime entryDate)
      {
         if (staffKey == null || staffKey is DBNull || billingRateTypeKey == null || billingRateTypeKey is DBNull)
            return DBNull.Value;
         var hashKey = staffKey + "|" + billingRateTypeKey + "|" + entryDate;
         var hashTable = _staffBillingRateKeys;
         var result = hashTable[hashKey];
         // Hashtable returns null for an absent key; Contains tells that apart from a stored null.
         if (result == null && !hashTable.Contains(hashKey))
         {
            var tableName = "Staff_Billing_Rate";
            var set = _dataService.Get(tableName, null, NameValuePair.Build(StaffBillingRateEntity.StaffRateTableStaffKey, staffKey, StaffBillingRateEntity.StaffRateTableEffectiveDate, entryDate, StaffBillingRateEntity.BillingRateTypeKey, billingRateTypeKey));
            var count = set.Tables[tableName].Rows.Count;
            switch (count)
            {
               case 1:
                  result = set.Tables[tableName].Rows[0][StaffBillingRateEntity.StaffBillingRateKey];
                  hashTable[hashKey] = result;
                  break;
               // Zero rows are not cached, so a later call with the same inputs queries the
               // database again.
               case 0:
                  break;
               default:
                  throw new ApplicationException("KeyCache did not expect more than one row returned when looking for value " + hashKey + " in table " + tableName);
            }
         }
         if (result == null || result is DBNull)
            return DBNull.Value;
         return result;
      }

      /// <summary>
      /// Known labels return a boxed Priority value, but unknown ones return a boxed int -1, so
      /// callers get different runtime types.
      /// </summary>
      internal static object FindPriorityKey(object id)
      {
         switch (id as string)
         {
            case "Low":
               return Priority.Low;
            case "Normal":
               return Priority.Normal;
            case "High":
               return Priority.High;
            default:
               return InvalidKey;
         }
      }

      /// <summary>
      /// Two labels share each of 998 and 999; unknown labels throw.
      /// </summary>
      internal static object FindProjectGenerationMethodKey(object id)
      {
         switch (id as string)
         {
            case "When the current project is complete":
            case "When the current <ScheduleItem> is complete":
               return 998;
            case "Specified days before due date":
            case "Specified days before next date":
               return 999;
            case "When I manually create it":
               return 1000;
            case "Generate all":
               return 997;
            default:
               throw new ApplicationException("Project generation method not found: " + id);
         }
      }

      internal object FindProjectTemplateKey(object id)
      {
         return FindKey("Project_Template", (string) ProjectTemplateEntity.ProjectTemplateId, id);
      }

      internal object FindStaffKey(object id)
      {
         return FindKey("Staff", "staff_id", id);
      }

      /// <summary>
      /// Maps seven labels to 994 to 1000 in no sequential order; unknown labels throw.
      /// </summary>
      internal static object FindStaffGroupingTypeKey(object id)
      {
         switch (id as string)
         {
            case "Client's Associate":
               return 996;
            case "Client's Manager":
               return 995;
            case "Client's Partner":
               return 994;
            case "Engagement's Biller":
               return 997;
            case "Engagement's Manager":
               return 999;
            case "Engagement's Reviewer":
               return 998;
            case "Specified Staff":
               return 1000;
            default:
               throw new ApplicationException("Staff grouping type not found: " + id);
         }
      }

      /// <summary>
      /// Unknown labels throw ArgumentOutOfRangeException here rather than ApplicationException.
      /// </summary>
      internal static object FindAdministrativeActivityTypeKey(object id)
      {
         switch (id as string)
         {
            case "Accruable Benefit":
               return AdministrativeActivityType.AccruableBenefit;
            case "CPE":
               return AdministrativeActivityType.CPE;
            case "General":
               return AdministrativeActivityType.General;
            default:
               throw new ArgumentOutOfRangeException(nameof(id), "Administrative activity type not found: " + id);
         }
      }

      internal static object FindTargetDateMethodKey(object id)
      {
         switch (id as string)
         {
            case "After received date":
               return TargetDateMethod.AfterReceivedDate;
            case "Before due date":
               return TargetDateMethod.BeforeDueDate;
            default:
               return InvalidKey;
         }
      }

      /// <summary>
      /// The entity comes from ServiceManager's current data service, but the lookup and any insert
      /// go through this cache's own service.
      /// </summary>
      internal object FindTaxingAuthorityKey(object description)
      {
         ServiceManager.CurrentDataService.TryGetEntity("Taxing_Authority", out var entity);
         return FindOrAddDescription(entity, description);
      }

      /// <summary>
      /// Matches on the description column and, unlike FindEntityKey, never inserts.
      /// </summary>
      internal object FindTrackingDescriptionKey(object id)
      {
         return FindKey("Tracking_Description", (string) TrackingDescriptionEntity.Description, id);
      }

      /// <summary>
      /// Covers every ledger entry through its type key, entry number and ledger entry key fields.
      /// </summary>
      internal TwoKeyLookup<int, int, int> LoadLedgerEntryKeys()
      {
         return new TwoKeyLookup<int, int, int>(_dataService, Entities.LedgerEntry, Fields.LedgerEntryTypeKey, Fields.EntryNumber, Fields.LedgerEntryKey);
      }
   }
}
