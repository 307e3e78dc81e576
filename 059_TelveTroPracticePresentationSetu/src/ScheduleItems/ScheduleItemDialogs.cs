/*
 * Asks the user whether a schedule entry should also be removed when an assignment is removed, and
 * maps the answer to Yes, No or Cancel. The public method first looks for a remembered answer in
 * an optional dictionary that the caller keeps across calls. Only when no answer is stored does it
 * show the dialog, run on the owner's UI thread. When a dictionary is supplied, the dialog offers
 * a don't-show-again checkbox, and a checked answer is stored so that later calls skip the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Images;
using TelveTro.Practice.Controls;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public static class ScheduleItemDialogs
    {
        public static DialogResult ShowRemoveScheduleEntryOnAssignmentRemovalDialog(ThreadSafeControl owner,
            [CanBeNull] Dictionary<string, VistaStyleTaskDialog.TaskDialogResult> priorDialogResults)
        {
            VistaStyleTaskDialog.TaskDialogResult result = null;
            
            // With no dictionary the lookup is skipped and result stays null, so the dialog is
            // always shown.
            priorDialogResults?.TryGetValue("RemoveScheduleEntryOnAssignmentRemoval", out result);
            
            // Passing whether a dictionary exists as isEditMultiple shows the checkbox only when
            // there is somewhere to keep the answer.
            if (result == null)
                result =
                    (VistaStyleTaskDialog.TaskDialogResult)owner.InvokeIfRequired(new Func<Control, bool, VistaStyleTaskDialog.TaskDialogResult>(ShowRemoveScheduleEntryOnAssignmentRemovalDialog), owner.FindForm(), priorDialogResults != null);

            // The ContainsKey check stops Add from throwing on a duplicate key. A result that came
            // from the dictionary is already stored and is not added again.
            if (result.DontShowAgainChecked && priorDialogResults != null && !priorDialogResults.ContainsKey("RemoveScheduleEntryOnAssignmentRemoval"))
                priorDialogResults.Add("RemoveScheduleEntryOnAssignmentRemoval", result);
            
            // The keys "yes" and "no" match the task buttons built in the private overload. Any
            // other key falls through to Cancel.
            if (result.TaskButtonResultKey == "yes")
                return DialogResult.Yes;
            
            if (result.TaskButtonResultKey == "no")
                return DialogResult.No;
            
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Builds and shows the dialog modally, then returns its result before the using block
        /// disposes the dialog.
        /// </summary>
        private static VistaStyleTaskDialog.TaskDialogResult ShowRemoveScheduleEntryOnAssignmentRemovalDialog(
            IWin32Window owner, bool isEditMultiple)
        {
            using (var dialog = new VistaStyleTaskDialog())
            {
                var glossary = GlossaryTerms.Instance;

                dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
                dialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Button32);
                // The glossary terms fill the format placeholders in this order, and the detail
                // text below uses the same three terms in reverse order.
                dialog.InstructionText = StringFormatter.Format(
                    SetupStrings.ScheduleItemDialogs_ShowRemoveScheduleEntryOnAssignmentRemovalDialog_InstructionText,
                    new[]
                    {
                        glossary.GetGlossaryTerm(CustomTerm.Schedule).Singular,
                        glossary.GetGlossaryTerm(CustomTerm.Assignment).Singular,
                        glossary.GetGlossaryTerm(CustomTerm.Activity).Singular
                    });
                dialog.DetailText = StringFormatter.Format(
                    SetupStrings.ScheduleItemDialogs__ShowRemoveScheduleEntryOnAssignmentRemovalDialog_DetailText,
                    new[]
                    {
                        glossary.GetGlossaryTerm(CustomTerm.Activity).Singular,
                        glossary.GetGlossaryTerm(CustomTerm.Assignment).Singular,
                        glossary.GetGlossaryTerm(CustomTerm.Schedule).Singular
                    });
                dialog.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;

                // The "no" button takes initial focus, so pressing Enter straight away keeps the
                // schedule entry.
                var taskButtons = new List<VistaStyleTaskDialog.TaskButton>
                {
                    new VistaStyleTaskDialog.TaskButton("yes")
                    {
                        Text = SetupStrings.ScheduleItemDialogs__ShowRemoveScheduleEntryOnAssignmentRemovalDialog_YesButtonText
                    },
                    new VistaStyleTaskDialog.TaskButton("no")
                    {
                        Text = SetupStrings.ScheduleItemDialogs__ShowRemoveScheduleEntryOnAssignmentRemovalDialog_NoButtonText,
                        InitialFocus = true
                    }
                };

                if (isEditMultiple)
                {
                    dialog.DontShowAgainVisible = true;
                    // The checkbox text uses the plural activity term.
                    dialog.DontShowAgainText = StringFormatter.Format(
                        SetupStrings
                            .ScheduleItemDialogs_ShowRemoveScheduleEntryOnAssignmentRemovalDialog_DontShowAgainCheckbox,
                        new[] { glossary.GetGlossaryTerm(CustomTerm.Activity).Plural });
                }

                dialog.TaskButtons = taskButtons.ToArray();
                
                dialog.ShowDialog(owner);

                return dialog.DialogResult;
            }
        }
    }
}
