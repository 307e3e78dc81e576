/*
 * Sets up an in-memory firm with preference row 3 and every date-rule lookup value. It adds custom
 * field 5, tied to sheet entries, and a link between preference 3 and field 5. It then calls
 * Load(7) and checks that both the custom field and the link row come back in the facade's tables.
 */
using System.Data;
using System.Linq;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P016
{
    /// <summary>
    /// Sharing this collection with the other in-memory firm tests keeps xUnit from running them in
    /// parallel.
    /// </summary>
    [Collection("037 firm")]
    public class UserPreferencesSetupFacadeTests
    {
        [Fact]
        public void AStaffMembersPreferencesComeWithTheTimeEntryCustomFieldsAndTheirSettings()
        {
            var firm = new P037.Firm("Practice_ab12");
            firm.Preferences((UserPreferenceEntity.UserPreferenceKey, 3));
            // The date-rule lookups the preferences name, as every firm holds them.
            foreach (var (lookup, rules) in new (EntityBase, System.Type)[] { (UserPreferenceDefaultEntryDateEntity.Instance, typeof(TelveTro.PracticeSchema.Enumerations.UserPreferenceDefaultEntryDate)), (UserPreferenceDefaultSheetDateEntity.Instance, typeof(TelveTro.PracticeSchema.Enumerations.UserPreferenceDefaultSheetDate)) })
                foreach (var rule in System.Enum.GetValues(rules).Cast<int>().Distinct())
                    P037.Firm.Add(firm.Tables.Tables[lookup.TableName] ?? lookup.FillSchema(firm.Tables, false), (lookup.PrimaryKeyName, rule));
            // Custom field 5 belongs to the sheet entry table, and the next call links it to
            // preference 3; the assertions later find exactly these keys.
            P037.Firm.Add(CustomFieldEntity.Instance.FillSchema(firm.Tables, false),
                (CustomFieldEntity.CustomFieldKey, 5), (CustomFieldEntity.TableInformationKey, TableInfo.SheetEntry.TableInformationKey));
            P037.Firm.Add(UserPreferenceCustomFieldColumnEntity.Instance.FillSchema(firm.Tables, false),
                (UserPreferenceCustomFieldColumnEntity.UserPreferenceKey, 3), (UserPreferenceCustomFieldColumnEntity.CustomFieldKey, 5));
            firm.Open();

            var facade = new UserPreferencesSetupFacade();
            facade.Initialize();
            // Initialize comes before Load; the checks then find rows by primary key, using the
            // composite key (3, 5) for the link table.
            facade.Load(7);

            Assert.NotNull(facade.Tables[CustomFieldEntity._TableName].Rows.Find(5));
            Assert.NotNull(facade.Tables[UserPreferenceCustomFieldColumnEntity._TableName].Rows.Find(new object[] { 3, 5 }));
        }
    }
}
