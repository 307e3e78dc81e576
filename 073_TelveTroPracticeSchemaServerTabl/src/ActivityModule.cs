/*
 * Adds a check for activity rows when their errors are clarified. The data service is asked
 * whether any sheet entry still uses this activity with a method or class different from the row's
 * current values. If one does, the class and method columns both get localized errors naming their
 * captions, before the base class does its own clarifying.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules {
	[UsedImplicitly]
	internal class ActivityModule : ServerTableModuleBase {
		public ActivityModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.Activity(data, context.DataService), context) {}

		public override void ClarifyErrorMessages(DataRow row) {
			CheckForDisallowedClassOrMethodChange(row);

			base.ClarifyErrorMessages(row);
		}

		private void CheckForDisallowedClassOrMethodChange(DataRow row) {
			// Only existence matters, so the query keeps just the sheet entry key. Both columns
			// get an error even when only one of them differs.
			if (DataService.Exists(Entities.SheetEntry.Restrict(Fields.ActivityKey == row.GetMostRecentValue<int>(ActivityEntity.ActivityKey) & ((Fields.ActivityActivityMethodKey != row.GetMostRecentValue<int>(ActivityEntity.ActivityMethodKey)) | (Fields.ActivityActivityClassKey != row.GetMostRecentValue<int>(ActivityEntity.ActivityClassKey)))).DropAllBut(Fields.SheetEntryKey))) {
				var language = DataService.LanguageProvider.Language;
				row.SetColumnError(ActivityEntity.ActivityClassKey, StringFormatter.Format(ServerStrings.ActivityModule_RelatedRecordsError_ActivityClass(language), DataService.GetCaption("Activity", ActivityEntity.ActivityClassKey, row)));
				row.SetColumnError(ActivityEntity.ActivityMethodKey, StringFormatter.Format(ServerStrings.ActivityModule_RelatedRecordsError_ActivityMethod(language), DataService.GetCaption("Activity", ActivityEntity.ActivityMethodKey, row)));
			}
		}
	}
}
