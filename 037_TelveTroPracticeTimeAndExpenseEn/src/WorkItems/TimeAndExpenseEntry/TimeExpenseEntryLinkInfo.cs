/*
 * Opens the time and expense entry screen only when the number of active staff does not exceed the
 * staff count the license allows. DoLink runs that check first. If it passes, DoLink asks the
 * screen container to link to the screen and passes this object as the parameter, along with its
 * tab index, result limits and nested control link info. If too many staff are active, the check
 * builds a localized, pluralized message from resource strings and the glossary's staff term. It
 * shows that message in a box titled with the product name and stops the navigation.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    public class TimeExpenseEntryLinkInfo
    {
        private int _tabSelectedIndex = -1;
        /// <summary>
        /// This is created when the object is built, so its constructor reads the current
        /// authorization at that point.
        /// </summary>
        private TimeExpenseEntryControlLinkInfo _timeExpenseControlLinkInfo = new TimeExpenseEntryControlLinkInfo();
        public int TabSelectedIndex { get { return _tabSelectedIndex; } set { _tabSelectedIndex = value; } }
        public TimeExpenseEntryControlLinkInfo TimeExpenseControlLinkInfo { get { return _timeExpenseControlLinkInfo; } set { _timeExpenseControlLinkInfo = value; } }
        public int? OverviewResultLimit { get; set; }
        public int? ReviewResultLimit { get; set; }
        public void DoLink(TelveTro.Common.Controls.IUI.ScreenContainerPanel screenContainerPanel)
        {
            if (ValidateActiveStaffLimit())
            {
                screenContainerPanel.DoLink(typeof(TimeAndExpenseEntryScreen), this);
            }
        }

        public static bool ValidateActiveStaffLimit()
        {
            TelveTro.PracticeSchema.IDataService commonDataService = ServiceManager.CurrentDataService;

            var allowed = commonDataService.License.StaffAllowed;
            // An allowance of zero skips the check completely, so navigation always proceeds.
            if (allowed != 0)
            {
                // Counts staff whose status is Active; a null or non-int result counts as 0.
                var active = commonDataService.QueryScalar(Entities.Staff.Restrict(Fields.StaffStatusKey == StaffStatus.Active).SummarizeBy(Fields.FamilyCount.DefinedAs(Expression.Count()))) as int? ?? 0;
                // Example: 12 active with 10 allowed gives an excess of 2, which blocks
                // navigation; 10 active gives 0 and passes.
                var excess = active - allowed;
                if (excess > 0)
                {
                    var staffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff);
                    var prefix =
                        Pluralizer.Pluralize(
                            TimeAndExpenseEntryStrings.ResourceManager,
                            active,
                            "TimeExpenseEntryLinkInfo_StaffLimitReachedCurrentStaffSentence",
                            Formatter.CurrentUICulture)
                        .Format(
                            Formatter.FormatInteger(active),
                            Pluralizer.PluralizeTerm(active, staffTerm.Singular, staffTerm.Plural, Formatter.CurrentUICulture));

                    var resolution =
                        Pluralizer.Pluralize(
                            TimeAndExpenseEntryStrings.ResourceManager,
                            excess,
                            "TimeExpenseEntryLinkInfo_StaffLimitReachedResolutionSentence",
                            Formatter.CurrentUICulture)
                        .Format(
                            Formatter.FormatInteger(excess),
                            Pluralizer.PluralizeTerm(excess, staffTerm.Singular, staffTerm.Plural, Formatter.CurrentUICulture),
                            staffTerm.Singular);

                    // The prompt combines the allowed count, the two pluralized sentences and the
                    // sales phone number from branding.
                    var msg =
                        TimeAndExpenseEntryStrings.TimeExpenseEntryLinkInfo_StaffLimitReachedPrompt
                        .Format(
                            Formatter.FormatInteger(allowed),
                            prefix,
                            resolution,
                            BrandManager.GetString("SalesRepPhone"));

                    MessageBox.Show(msg, BrandManager.GetProductName());
                    return false;
                }
            }
            return true;
        }
    }
}
