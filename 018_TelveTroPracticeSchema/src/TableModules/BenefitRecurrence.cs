/*
 * Fills the text formatters of a ProjectRecurrence with benefit-specific, localized wording.
 * Initialize passes the instance to InitializeRecurrence, which assigns one lambda per recurrence
 * pattern. Each lambda formats a resource string with RecurrenceFormatProvider, so enum arguments
 * such as days of week and months become localized text.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using EWSoftware.PDI;

namespace TelveTro.PracticeSchema.TableModules
{
	//// Description: Module for the Benefit_Recurrence table in the Client_Contract data set.
	public class BenefitRecurrence : ProjectRecurrence
	{
		public void Initialize(IDataService dataService)
		{
			BenefitRecurrence.InitializeRecurrence(this, dataService);
		}

		private static void InitializeRecurrence(ProjectRecurrence projectRecurrence, IDataService dataService)
		{
			// The glossary is fetched once here and captured by the closures. The Benefit term in
			// the yearly texts therefore stays as it was at initialization, unlike the language,
			// which is read on each call.
			var glossary = dataService.GetGlossaryTerms();

			// The plural form is chosen from the count argument (interval), and the
			// language is read again each time a text is built.
			projectRecurrence.WeeklyFormat1 = (interval) => string.Format(new RecurrenceFormatProvider(dataService.LanguageProvider.Language), PracticeSchemaStrings.ResourceManager.Pluralize(interval, "BenefitRecurrenceControl_WeeklyFormat1", dataService.LanguageProvider.Language), interval);

			projectRecurrence.WeeklyFormat2 = (interval, days) => string.Format(new RecurrenceFormatProvider(dataService.LanguageProvider.Language), PracticeSchemaStrings.ResourceManager.Pluralize(interval, "BenefitRecurrenceControl_WeeklyFormat2", dataService.LanguageProvider.Language), interval, days);

			// For the monthly patterns the plural form follows the interval, not the day or week
			// argument: with dayOfMonth 15 and interval 1, the resource form for a count of 1 is
			// chosen.
			projectRecurrence.MonthlyFormat1 = (dayOfMonth, interval) => string.Format(new RecurrenceFormatProvider(dataService.LanguageProvider.Language), PracticeSchemaStrings.ResourceManager.Pluralize(interval, "BenefitRecurrenceControl_MonthlyFormat1", dataService.LanguageProvider.Language), dayOfMonth, interval);

			projectRecurrence.MonthlyFormat2 = (weekInterval, dayOfWeek, interval) => string.Format(new RecurrenceFormatProvider(dataService.LanguageProvider.Language), PracticeSchemaStrings.ResourceManager.Pluralize(interval, "BenefitRecurrenceControl_MonthlyFormat2", dataService.LanguageProvider.Language), weekInterval, dayOfWeek, interval);

			// The yearly texts use fixed resource strings, with no pluralization.
			projectRecurrence.YearlyFormat4 = (monthlyPlace, daysOfWeek, monthOfYear) => string.Format(new RecurrenceFormatProvider(dataService.LanguageProvider.Language), PracticeSchemaStrings.BenefitRecurrenceControl_YearlyFormat4(dataService.LanguageProvider.Language), monthlyPlace, daysOfWeek, monthOfYear);

			projectRecurrence.YearlyFormat2 = (monthOfYear, day) => string.Format(new RecurrenceFormatProvider(dataService.LanguageProvider.Language), PracticeSchemaStrings.BenefitRecurrenceControl_YearlyFormat2(dataService.LanguageProvider.Language), monthOfYear, day);

			// Builds its text from the singular Benefit glossary term alone, so for any arguments
			// it gives the same result as YearlyFormatUndefinedFrequency.
			projectRecurrence.YearlyFormat1 = (a, b) => PracticeSchemaStrings.BenefitRecurrenceControl_YearlyFormat1(dataService.LanguageProvider.Language).Format(glossary.GetGlossaryTerm(CustomTerm.Benefit).Singular);

			projectRecurrence.YearlyFormatUndefinedFrequency = () => PracticeSchemaStrings.BenefitRecurrenceControl_YearlyFormat1(dataService.LanguageProvider.Language).Format(glossary.GetGlossaryTerm(CustomTerm.Benefit).Singular);

			projectRecurrence.BasedOnFiscalYearEnd = false;
		}
	}
}
