/*
 * Extension methods that save schedule item data through the data service and report failures on
 * the view. SaveItem commits pending edits, clears old errors, validates target dates, and can
 * warn about overlapping items before it calls Update. ProcessErrors picks one message to show,
 * preferring errors on assignment rows.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;

using TelveTro.Common.Controls;

using TelveTro.Common.DataService;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Common.Glossary;
using TelveTro.Common;
using System.Text;


namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    internal static class ScheduleItemSaveExtension
    {
        /// <summary>
        /// Returns true only when neither the saved data set nor the view reports errors. If date
        /// validation fails, Update is skipped and the result depends on errors already present.
        /// </summary>
        public static bool SaveItem(this IScheduleItemBaseView view, [NotNull] ScheduleItemModel dataModel, [NotNull] System.Data.DataSet dataToSave, [NotNull] ICommonDataService dataService, bool checkedIfOverlapped)
        {
            // Commits the control's pending edit so it reaches the data set before validation.
            view.EndCurrentEdit();

            // Clears errors left by an earlier attempt, so only this attempt's errors are counted
            // below.
            DataSetTools.ClearErrors(dataToSave);
			
            if( dataModel.ValidateTargetDates())
            {
                if (checkedIfOverlapped && dataModel.CheckIfItemsOverlapEachOther())
                {
                    String msgStr = StringFormatter.Format(SetupStrings.ScheduleItemSaveExtension_ScheduleItemConflictMessage, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                    // A Yes answer returns false without calling Update.
                    if (view.ShowWarningMessage(msgStr, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        return false;
                }

                // The data set returned by Update replaces the local reference, so the later error
                // checks read the service's result.
                dataToSave = dataService.Update(dataToSave);
            }

            // Errors are shown only when the view has none of its own.
            if (dataToSave.HasErrors && !view.HasErrors())
                ProcessErrors(view, dataToSave);

            return !dataToSave.HasErrors && !view.HasErrors();
        }

        public static void ProcessErrors(this IScheduleItemBaseView view, [NotNull] System.Data.DataSet dataToSave)
        {
            // The first row error is the default message, used when no assignment row is in error.
            var errorText = DataSetTools.GetFirstRowError(dataToSave);
            var sia = dataToSave.Tables[ScheduleItemAssignmentEntity._TableName];
            if (sia != null && sia.HasErrors)
            {
                var errors = new StringBuilder();

                foreach (System.Data.DataRow r in sia.GetErrors())
                {
                    // Uses the row's own error, or else the error on its first column in error.
                    // Each message goes on its own line.
                    if (r.RowError.Length > 0)
                        errors.AppendLine(r.RowError);
                    else
                        errors.AppendLine(r.GetColumnError(r.GetColumnsInError()[0]));

                    // Deleted assignment rows with errors are restored, so they become visible
                    // again rather than staying in the data set as deletions.
                    if (r.RowState == System.Data.DataRowState.Deleted)
                        r.RejectChanges();
                }

                if (errors.Length > 0)
                    errorText = errors.ToString();
            }
            else if (errorText.Length <= 0)
            {
                errorText = DataSetTools.GetFirstColumnError(dataToSave);

                if (errorText.Length <= 0)
                    errorText = ControlStrings.SetupView_UnableToSavePrompt;
            }

            errorText = GlossaryTerms.Instance.Translate(errorText);
            view.DisplayError(errorText);
        }
    }
}
