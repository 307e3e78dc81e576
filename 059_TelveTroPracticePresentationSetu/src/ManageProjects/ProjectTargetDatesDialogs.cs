/*
 * Prompts the user with task dialogs when project or task target dates may need to change, then
 * applies the chosen fix to the project and task models. For due-date and received-date changes,
 * the check methods first ask TemplateHasTargetDateMethod whether any template in play uses that
 * source for a date that is set. They then show a dialog, or reuse an answer stored in a shared
 * dictionary, and finally call the model's recalculation. CheckForConflictingTargetDates finds
 * tasks that fail validation against their project, offers to widen the project or clamp the
 * tasks, and can list every conflict in a grouped grid. The remaining methods are standalone
 * yes/no prompts built from resource strings and glossary terms.
 */
using System;
using static TelveTro.Practice.Resources.Strings;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Images;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
	public static class ProjectTargetDatesDialogs
	{
		/// <summary>
		/// Returns false only when a dialog was shown or reused and ended without a task button.
		/// Every other path returns true, including no template, no owner, or a template that does
		/// not use the due date. When the dictionary is given, it is shared across a multi-item
		/// edit: its presence turns on the don't-show-again box, and a result stored under
		/// "DueDateChanged" replaces the dialog on later calls.
		/// </summary>
		public static bool CheckShowDueDateChangedDialog (ThreadSafeControl owner, ProjectModel projectModel, [CanBeNull] Dictionary<string, VistaStyleTaskDialog.TaskDialogResult> priorDialogResults, bool allowCancel = true)
		{
			// Without a template key or an owner, nothing is shown and no recalculation runs.
			if (projectModel.ProjectTemplateKey.HasValue && owner != null)
			{
				IDataService dataService = ServiceManager.CurrentDataService;
				// The user is asked only when the project template or a task template uses the due
				// date for a set target date; otherwise dates are recalculated with false and no
				// prompt appears.
				if (TemplateHasTargetDateMethod(dataService, projectModel, TargetDateMethod.DueDate))
				{
					VistaStyleTaskDialog.TaskDialogResult taskDialogResult = null;
					// A stored answer from an earlier item in the same multi-edit skips the dialog
					// entirely.
					if (priorDialogResults != null) priorDialogResults.TryGetValue("DueDateChanged", out taskDialogResult);

					// The dialog is built by a delegate routed through the owner's
					// InvokeIfRequired, and the returned object is cast back to a
					// TaskDialogResult. Passing priorDialogResults != null as isEditMultiple shows
					// the don't-show-again box only when answers can be remembered.
					if (taskDialogResult == null)
						taskDialogResult =
							(VistaStyleTaskDialog.TaskDialogResult) owner.InvokeIfRequired(
								new Func<Control, bool, bool, VistaStyleTaskDialog.TaskDialogResult>(ShowDueDateChangedDialog), owner.FindForm(),
								priorDialogResults != null, allowCancel);

					// The result is stored once, under a fixed key, and only if the box was
					// checked. The ContainsKey test stops a reused answer from being added a
					// second time, which Dictionary.Add would reject with an exception.
					if (taskDialogResult.DontShowAgainChecked && priorDialogResults != null && !priorDialogResults.ContainsKey("DueDateChanged"))
						priorDialogResults.Add("DueDateChanged", taskDialogResult);

					// Yes recalculates with true. No leaves the dates alone but still counts as an
					// answer.
					if (Equals(taskDialogResult.TaskButtonResultKey, "yes"))
						projectModel.RecalculateDatesBasedOnDueDate(dataService, true);

					// A null key means no task button was chosen, as on Cancel, and is reported as
					// false so the caller can stop.
					return taskDialogResult.TaskButtonResultKey != null;
				}
				else
					projectModel.RecalculateDatesBasedOnDueDate(dataService, false);
			}

			return true;
		}

		/// <summary>
		/// Builds and shows the modal due-date warning and returns its result, with No holding
		/// initial focus. The Cancel common button is added only when allowCancel is set, and the
		/// don't-show-again box only for multi-item edits.
		/// </summary>
		private static VistaStyleTaskDialog.TaskDialogResult ShowDueDateChangedDialog (Control owner, bool isEditMultiple, bool allowCancel)
		{
			// The project wording comes from the glossary: singular in the detail text, plural in
			// the check box text.
			GlossaryTerm projectGlossaryTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText = SetupStrings.ProjectTargetDatesDialogs_DueDateChangedDialogInstructionText,
			                                     	DetailText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_DueDateChangedDialogDetailText, projectGlossaryTerm.Singular),
			                                     	TaskButtons = new[]
			                                     	              {
			                                     	              	new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectTargetDatesDialogs_DueDateChangedDialogYesButtonText},
			                                     	              	new VistaStyleTaskDialog.TaskButton("no") {Text = SetupStrings.ProjectTargetDatesDialogs_DueDateChangedDialogNoButtonText, InitialFocus = true}
			                                     	              }
			                                     })
			{
				if (isEditMultiple)
				{
					dialog.DontShowAgainVisible = true;
					dialog.DontShowAgainText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_DueDateChangedDialogDontShowAgainCheckBoxText, projectGlossaryTerm.Plural);
				}
				if (allowCancel) dialog.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;

				// ShowDialog blocks until the dialog closes, and the result is read before the
				// using block disposes the dialog.
				dialog.ShowDialog(owner.FindForm());


				return dialog.DialogResult;
			}
		}

		/// <summary>
		/// Returns a three-way answer: null when the dialog ends without a task button, true for
		/// yes and false for no. When the data set holds at most one current Project_Extension row
		/// and no current Task rows, it returns true without asking.
		/// </summary>
		public static bool? CheckShowOriginalDueDateChangedDialog (Control owner, DataSet dataSet, bool allowCancel)
		{
			// Select with an empty filter, an empty sort and CurrentRows returns the rows that are
			// not deleted. For example, two current extension rows, or a single current task row,
			// is enough to show the prompt.
			if (dataSet.Tables["Project_Extension"].Select(string.Empty, string.Empty, DataViewRowState.CurrentRows).Length > 1 ||
			    dataSet.Tables["Task"].Select(string.Empty, string.Empty, DataViewRowState.CurrentRows).Length > 0)
			{
				VistaStyleTaskDialog.TaskDialogResult taskDialogResult = ShowOriginalDueDateChangedDialog(owner, allowCancel);

				if (taskDialogResult.TaskButtonResultKey == null)
					return null;

				return "yes".Equals(taskDialogResult.TaskButtonResultKey);
			}

			return true;
		}

		/// <summary>
		/// Shows the original-due-date warning, with the project term in singular and the task term
		/// in plural in the instruction. Cancel is offered only when allowCancel is set.
		/// </summary>
		private static VistaStyleTaskDialog.TaskDialogResult ShowOriginalDueDateChangedDialog (Control owner, bool allowCancel)
		{
			GlossaryTerm projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
			GlossaryTerm taskTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskActivity);
			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText =
			                                     		StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_OriginalDueDateChangedDialog_InstructionText, projectTerm.Singular, taskTerm.Plural),
			                                     	DetailText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_OriginalDueDateChangedDialog_DetailText, projectTerm.Singular),
			                                     	TaskButtons =
			                                     		new[]
			                                     		{
			                                     			new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectTargetDatesDialogs_OriginalDueDateChangedDialog_YesButtonText},
			                                     			new VistaStyleTaskDialog.TaskButton("no") {Text = SetupStrings.ProjectTargetDatesDialogs_OriginalDueDateChangedDialog_NoButtonText, InitialFocus = true}
			                                     		}
			                                     })
			{
				if (allowCancel) dialog.CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel;

				dialog.ShowDialog(owner.FindForm());

				return dialog.DialogResult;
			}
		}

		/// <summary>
		/// Shows a yes/no prompt with caller-supplied text and no Cancel button. Any outcome other
		/// than the yes task button, including closing the dialog, returns false.
		/// </summary>
		public static bool ShowRecurrencePatternPrompt (Control owner, string instructionText, string detailText)
		{
			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText = instructionText,
			                                     	DetailText = detailText,
			                                     	TaskButtons =
			                                     		new[]
			                                     		{
			                                     			new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectTargetDatesDialogs_ShowRecurrencePatternPrompt_YesButtonText},
			                                     			new VistaStyleTaskDialog.TaskButton("no") {Text = SetupStrings.ProjectTargetDatesDialogs_ShowRecurrencePatternPrompt_NoButtonText, InitialFocus = true}
			                                     		}
			                                     })
			{
				dialog.ShowDialog(owner.FindForm());

				return dialog.DialogResult.TaskButtonResultKey == "yes";
			}
		}

		/// <summary>
		/// Maps the dialog's task button key onto a WinForms DialogResult. Unlike the other prompts
		/// here, yes holds initial focus and Cancel is always offered.
		/// </summary>
		public static DialogResult ShowRegenerateScheduleItemSeriesPrompt ([CanBeNull] IWin32Window parentForm, string instructionText, string detailText, string yesButtonText, string noButtonText)
		{
			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText = instructionText,
			                                     	DetailText = detailText,
			                                     	TaskButtons =
			                                     		new[]
			                                     		{
			                                     			new VistaStyleTaskDialog.TaskButton("yes") {Text = yesButtonText, InitialFocus = true},
			                                     			new VistaStyleTaskDialog.TaskButton("no") {Text = noButtonText}
			                                     		},
			                                     	CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel
			                                     })
			{
				// The dialog is shown against the caller's window directly, rather than a form
				// found from a control.
				dialog.ShowDialog(parentForm);

				if (dialog.DialogResult.TaskButtonResultKey != null)
					switch (dialog.DialogResult.TaskButtonResultKey)
					{
						case "yes":
							return DialogResult.Yes;
						case "no":
							return DialogResult.No;
					}

				// Reached when the key is null or is neither yes nor no; for example, a Cancel
				// press gives DialogResult.Cancel.
				return DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Received-date counterpart of CheckShowDueDateChangedDialog, keyed by
		/// "ReceivedDateChanged". It has no allowCancel parameter because its dialog always shows
		/// Cancel. It returns false only when a new or stored answer has no task button key.
		/// </summary>
		public static bool CheckShowReceivedDateChangedDialog (ThreadSafeControl owner, ProjectModel projectModel, [CanBeNull] Dictionary<string, VistaStyleTaskDialog.TaskDialogResult> priorDialogResults)
		{
			if (projectModel.ProjectTemplateKey.HasValue && owner != null)
			{
				IDataService dataService = ServiceManager.CurrentDataService;
				// Without a template or task template using the received date for a set date,
				// dates are recalculated with false and no prompt appears.
				if (TemplateHasTargetDateMethod(dataService, projectModel, TargetDateMethod.AfterReceivedDate))
				{
					VistaStyleTaskDialog.TaskDialogResult taskDialogResult = null;
					if (priorDialogResults != null) priorDialogResults.TryGetValue("ReceivedDateChanged", out taskDialogResult);

					// A result is only stored in the branch where the dialog was just shown, so a
					// reused answer never reaches the add step.
					if (taskDialogResult == null)
					{
						taskDialogResult =
							(VistaStyleTaskDialog.TaskDialogResult) owner.InvokeIfRequired(
								new Func<Control, bool, VistaStyleTaskDialog.TaskDialogResult>(ShowReceivedDateChangedDialog), owner.FindForm(),
								priorDialogResults != null);

						if (taskDialogResult.DontShowAgainChecked && priorDialogResults != null && !priorDialogResults.ContainsKey("ReceivedDateChanged"))
							priorDialogResults.Add("ReceivedDateChanged", taskDialogResult);
					}

					// Yes recalculates with true; no changes nothing but still returns true.
					if (Equals(taskDialogResult.TaskButtonResultKey, "yes"))
						projectModel.RecalculateDatesBasedOnReceivedDate(dataService, true);

					return taskDialogResult.TaskButtonResultKey != null;
				}
				else
					projectModel.RecalculateDatesBasedOnReceivedDate(dataService, false);
			}

			return true;
		}

		/// <summary>
		/// Builds the received-date warning with Cancel always present. The don't-show-again box
		/// and its plural-term text are added only for multi-item edits.
		/// </summary>
		private static VistaStyleTaskDialog.TaskDialogResult ShowReceivedDateChangedDialog (Control owner, bool isEditMultiple)
		{
			GlossaryTerm projectGlossaryTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText = SetupStrings.ProjectTargetDatesDialogs_ReceivedDateChangedDialog_InstructionText,
			                                     	DetailText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ReceivedDateChangedDialog_DetailText, projectGlossaryTerm.Singular),
			                                     	TaskButtons =
			                                     		new[]
			                                     		{
			                                     			new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectTargetDatesDialogs_ReceivedDateChangedDialog_YesButtonText},
			                                     			new VistaStyleTaskDialog.TaskButton("no") {Text = SetupStrings.ProjectTargetDatesDialogs_ReceivedDateChangedDialog_NoButtonText, InitialFocus = true}
			                                     		},
			                                     	CommonButtons = VistaStyleTaskDialog.CommonButton.Cancel
			                                     })
			{
				if (isEditMultiple)
				{
					dialog.DontShowAgainVisible = true;
					dialog.DontShowAgainText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ReceivedDateChangedDialog_DontShowAgainText, projectGlossaryTerm.Plural);
				}

				dialog.ShowDialog(owner.FindForm());

				return dialog.DialogResult;
			}
		}

		/// <summary>
		/// Warns about conflicting date methods in a project series and returns true only when yes
		/// is chosen. PromptText adds a third block of text, and there is no Cancel button.
		/// </summary>
		public static bool ShowConflictingProjectSeriesDateMethodsWarningDialog (Control owner)
		{
			string projectSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;

			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText = SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectSeriesDateMethodWarningDialog_InstructionText,
			                                     	DetailText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectSeriesDateMethodWarningDialog_DetailText, projectSingularTerm),
			                                     	PromptText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectSeriesDateMethodWarningDialog_PromptText, projectSingularTerm),
			                                     	TaskButtons =
			                                     		new[]
			                                     		{
			                                     			new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectSeriesDateMethodWarningDialog_YesButtonText},
			                                     			new VistaStyleTaskDialog.TaskButton("no") {Text = SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectSeriesDateMethodWarningDialog_NoButtonText, InitialFocus = true}
			                                     		}
			                                     })
			{
				dialog.ShowDialog(owner.FindForm());

				// The key is read from the dialog itself after it closes, so closing without a
				// task button returns false.
				return dialog.TaskButtonResultKey == "yes";
			}
		}

		/// <summary>
		/// Same shape as the project-series warning but with project-template-series strings, still
		/// filled with the project singular term.
		/// </summary>
		public static bool ShowConflictingProjectTemplateSeriesDateMethodsWarningDialog (Control owner)
		{
			string projectSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;

			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText = SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectTemplateSeriesDateMethodsWarningDialog_InstructionText,
			                                     	DetailText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectTemplateSeriesDateMethodsWarningDialog_DetailText, projectSingularTerm),
			                                     	PromptText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectTemplateSeriesDateMethodsWarningDialog_PromptText, projectSingularTerm),
			                                     	TaskButtons =
			                                     		new[]
			                                     		{
			                                     			new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectTemplateSeriesDateMethodsWarningDialog_YesButtonText},
			                                     			new VistaStyleTaskDialog.TaskButton("no") {Text = SetupStrings.ProjectTargetDatesDialogs_ConflictingProjectTemplateSeriesDateMethodsWarningDialog_NoButtonText, InitialFocus = true}
			                                     		}
			                                     })
			{
				dialog.ShowDialog(owner.FindForm());

				return dialog.TaskButtonResultKey == "yes";
			}
		}

		/// <summary>
		/// Schedule-item-series variant whose texts are filled with the project template term
		/// rather than the project term; yes returns true.
		/// </summary>
		public static bool ShowConflictingScheduleItemSeriesDateMethodsWarningDialog (Control owner)
		{
			string projectTemplateSingularTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular;

			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog
			                                     {
			                                     	Text = BrandManager.GetProductName(Formatter.CurrentUICulture),
			                                     	BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog),
			                                     	InstructionText = SetupStrings.ProjectTargetDatesDialogs_ConflictingSISeriesDateMethodsWarningDialog_InstructionText,
			                                     	DetailText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingSISeriesDateMethodsWarningDialog_DetailText, projectTemplateSingularTerm),
			                                     	PromptText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingSISeriesDateMethodsWarningDialog_PromptText, projectTemplateSingularTerm),
			                                     	TaskButtons =
			                                     		new[]
			                                     		{
			                                     			new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectTargetDatesDialogs_ConflictingSISeriesDateMethodsWarningDialog_YesButtonText},
			                                     			new VistaStyleTaskDialog.TaskButton("no") {Text = SetupStrings.ProjectTargetDatesDialogs_ConflictingSISeriesDateMethodsWarningDialog_NoButtonText, InitialFocus = true}
			                                     		}
			                                     })
			{
				dialog.ShowDialog(owner.FindForm());

				return dialog.TaskButtonResultKey == "yes";
			}
		}

		/// <summary>
		/// Wraps each non-deleted Project row in a new ProjectModel and runs the conflict check in
		/// single-edit mode. Every model is disposed in finally, so they are released even if the
		/// dialog or a fix throws. The owner must be a ThreadSafeControl, or the cast throws
		/// InvalidCastException.
		/// </summary>
		public static bool CheckForConflictingTargetDates ([NotNull] Control owner, DataSet dataSet)
		{
			IDataService dataService = ServiceManager.CurrentDataService;
			// Deleted rows are filtered out because reading the current values of a deleted
			// DataRow throws.
			ProjectModel[] projectModels = dataSet.Tables["Project"].Rows.Cast<DataRow>().Where(projectRow => projectRow.RowState != DataRowState.Deleted).Select(projectRow =>
			                                                                                                                                                    new ProjectModel(dataService) {DataSourceRow = projectRow}).ToArray();
			try
			{
				// Passing null for the dictionary hides the skip button and the don't-show-again
				// box.
				return CheckForConflictingTargetDates((ThreadSafeControl) owner, projectModels, null);
			}
			finally
			{
				foreach (ProjectModel model in projectModels)
					model.Dispose();
			}
		}

		/// <summary>
		/// Checks one model without disposing it, so ownership stays with the caller.
		/// </summary>
		public static bool CheckForConflictingTargetDates ([NotNull] Control owner, ProjectModel projectModel)
		{
			return CheckForConflictingTargetDates((ThreadSafeControl) owner, new[] {projectModel}, null);
		}

		/// <summary>
		/// Returns true when there is no owner, when there are no conflicts, or when the user picks
		/// any task button, skip included. It returns false only when the dialog ends without a
		/// task button. The chosen fix is applied in place to every conflicting pair at once.
		/// </summary>
		public static bool CheckForConflictingTargetDates (ThreadSafeControl owner, IEnumerable<ProjectModel> projectModels, [CanBeNull] Dictionary<string, VistaStyleTaskDialog.TaskDialogResult> priorDialogResults)
		{
			if (owner == null)
				return true;

			// Projects whose own start is after their complete date are left out. Every task of
			// the remaining projects is checked with ValidateTargetDates, and each failing
			// project/task pair is kept. The array is materialized so the same pairs drive the
			// dialog, its grid and the fixes; for example, a project with two failing tasks yields
			// two pairs.
			Tuple<ProjectModel, TaskModel>[] issues = projectModels.Where(projectModel => !projectModel.TargetStartDateUtc.HasValue || !projectModel.TargetCompleteDateUtc.HasValue || projectModel.TargetStartDateUtc.Value <= projectModel.TargetCompleteDateUtc.Value).SelectMany(projectModel => projectModel.Tasks, (projectModel, taskModel) => new
			                                                                                                                                                                                                                                                                                                                                          {
			                                                                                                                                                                                                                                                                                                                                          	projectModel,
			                                                                                                                                                                                                                                                                                                                                          	taskModel
			                                                                                                                                                                                                                                                                                                                                          }).Where(a => !a.taskModel.ValidateTargetDates(a.projectModel, false)).Select(a => new Tuple<ProjectModel, TaskModel>(a.projectModel, a.taskModel)).ToArray();
			if (issues.Length > 0)
			{
				VistaStyleTaskDialog.TaskDialogResult taskDialogResult = null;
				// An answer stored earlier in the same multi-edit is reused without showing the
				// dialog.
				if (priorDialogResults != null) priorDialogResults.TryGetValue("ConflictingTargetDates", out taskDialogResult);

				if (taskDialogResult == null)
					taskDialogResult =
						(VistaStyleTaskDialog.TaskDialogResult) owner.InvokeIfRequired(
							new Func<VistaStyleTaskDialog.TaskDialogResult>(() => ShowConflictingTargetDatesDialog(owner.FindForm(), issues, priorDialogResults != null)));

				if (taskDialogResult.TaskButtonResultKey != null)
				{
					foreach (Tuple<ProjectModel, TaskModel> issue in issues)
					{
						ProjectModel projectModel = issue.Item1;
						TaskModel taskModel = issue.Item2;
						// Skip, or any other key, matches no case and leaves the models unchanged
						// while the method still returns true.
						switch (taskDialogResult.TaskButtonResultKey)
						{
							case "expandProject":
								// A project that appears in several pairs is widened on each pass.
								// After the first pass it already covers all its tasks, so later
								// passes change nothing.
								ExpandProjectDates(projectModel);
								break;
							case "limitTasks":
								LimitTaskDates(projectModel, taskModel);
								break;
						}
					}
					// The answer is remembered only after a task button was chosen and the box was
					// checked; ContainsKey prevents a duplicate Add.
					if (taskDialogResult.DontShowAgainChecked && priorDialogResults != null && !priorDialogResults.ContainsKey("ConflictingTargetDates"))
						priorDialogResults.Add("ConflictingTargetDates", taskDialogResult);

					return true;
				}
				return false;
			}

			return true;
		}

		/// <summary>
		/// Clamps each set task date into the project's range. A start before the project start
		/// moves up to it, and a start after the project complete moves down to it; the complete
		/// date is handled the same way. With the project at day 3 to day 10, a task at day 1 to
		/// day 12 becomes day 3 to day 10. Unset task dates stay unset. A null project bound makes
		/// the lifted comparison false, so that bound is not applied.
		/// </summary>
		private static void LimitTaskDates (ProjectModel projectModel, TaskModel taskModel)
		{
			if (taskModel.TargetStartDateUtc.HasValue)
			{
				if (taskModel.TargetStartDateUtc < projectModel.TargetStartDateUtc)
					taskModel.TargetStartDateUtc = projectModel.TargetStartDateUtc;
				else if (taskModel.TargetStartDateUtc > projectModel.TargetCompleteDateUtc)
					taskModel.TargetStartDateUtc = projectModel.TargetCompleteDateUtc;
			}
			if (taskModel.TargetCompleteDateUtc.HasValue)
			{
				if (taskModel.TargetCompleteDateUtc > projectModel.TargetCompleteDateUtc)
					taskModel.TargetCompleteDateUtc = projectModel.TargetCompleteDateUtc;
				else if (taskModel.TargetCompleteDateUtc < projectModel.TargetStartDateUtc)
					taskModel.TargetCompleteDateUtc = projectModel.TargetStartDateUtc;
			}
		}

		/// <summary>
		/// Widens the project's set dates to cover its tasks, ignoring qualifier and deliverable
		/// placeholder tasks. An unset project date stays unset.
		/// </summary>
		private static void ExpandProjectDates (ProjectModel projectModel)
		{
			var taskModels = projectModel.Tasks.Where(t =>
				t.TrackingDescriptionKey != (int) Enumerations.TrackingDescription.QualifierTaskPlaceholder &&
				t.TrackingDescriptionKey != (int) Enumerations.TrackingDescription.DeliverableTaskPlaceholder);

			if (projectModel.TargetStartDateUtc.HasValue)
			{
				// Each task contributes its start, or its complete date when start is unset. A
				// task with neither yields DateTime.MaxValue, which can never move the start
				// earlier. A project starting day 5 with tasks starting day 3 and day 6 moves to
				// day 3.
				DateTime earliestStartOrComplete = taskModels.Min(t => t.TargetStartDateUtc ?? t.TargetCompleteDateUtc ?? DateTime.MaxValue);
				if (projectModel.TargetStartDateUtc > earliestStartOrComplete)
					projectModel.TargetStartDateUtc = earliestStartOrComplete;
			}

			if (projectModel.TargetCompleteDateUtc.HasValue)
			{
				// Mirror of the start: each task gives its complete date, else its start, else
				// MinValue, so a task with no dates never pushes the complete date later. A
				// project completing day 8 with a task completing day 11 moves to day 11.
				DateTime latestStartOrComplete = taskModels.Max(t => t.TargetCompleteDateUtc ?? t.TargetStartDateUtc ?? DateTime.MinValue);
				if (projectModel.TargetCompleteDateUtc < latestStartOrComplete)
					projectModel.TargetCompleteDateUtc = latestStartOrComplete;
			}
		}

		/// <summary>
		/// Builds the conflict dialog with OK and Cancel common buttons, plus a custom common
		/// button that opens the conflict grid. Limit tasks holds initial focus. Multi-item edits
		/// add a skip button and the don't-show-again box.
		/// </summary>
		private static VistaStyleTaskDialog.TaskDialogResult ShowConflictingTargetDatesDialog (IWin32Window owner, IEnumerable<Tuple<ProjectModel, TaskModel>> issues, bool isEditMultiple)
		{
			using (VistaStyleTaskDialog dialog = new VistaStyleTaskDialog())
			{
				GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
				GlossaryTerm projectTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Project);
				GlossaryTerm taskTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.TaskActivity);
				dialog.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
				dialog.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Dialog);
				dialog.InstructionText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_InstructionText, taskTerm.Singular, projectTerm.Singular);
				dialog.DetailText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DetailText, taskTerm.Plural, projectTerm.Singular);
				dialog.PromptText = SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_PromptText;
				dialog.CustomCommonButtonText = SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflictsButtonText;
				dialog.CommonButtons = VistaStyleTaskDialog.CommonButton.OK | VistaStyleTaskDialog.CommonButton.Cancel;
				// The handler passes the dialog itself as the owner, so the grid opens modally
				// over it.
				dialog.CustomCommonButtonPressed += (sender, e) => CustomCommonButtonPressed(dialog, issues);
				List<VistaStyleTaskDialog.TaskButton> taskButtons = new List<VistaStyleTaskDialog.TaskButton>
				                                                    {
				                                                    	new VistaStyleTaskDialog.TaskButton("expandProject") {Text = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_ExpandProjectButtonText, projectTerm.Singular)},
				                                                    	new VistaStyleTaskDialog.TaskButton("limitTasks") {Text = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_LimitTasksButtonText, taskTerm.Singular), InitialFocus = true}
				                                                    };
				if (isEditMultiple)
				{
					taskButtons.Add(new VistaStyleTaskDialog.TaskButton("skip") {Text = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_SkipCurrentButtonText, projectTerm.Singular, taskTerm.Singular)});
					dialog.DontShowAgainVisible = true;
					dialog.DontShowAgainText = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DontShowAgainCheckBoxText, projectTerm.Plural, taskTerm.Plural);
				}
				// The list is turned into an array only after the optional skip button is added,
				// so skip appears last.
				dialog.TaskButtons = taskButtons.ToArray();

				dialog.ShowDialog(owner);

				return dialog.DialogResult;
			}
		}

		/// <summary>
		/// Fills a three-column string table with one row per conflict: a project description, a
		/// task description and the error text. It then shows the table modally in a
		/// MessageGridForm whose layout handler groups the rows by project and task.
		/// </summary>
		private static void CustomCommonButtonPressed (IWin32Window owner, IEnumerable<Tuple<ProjectModel, TaskModel>> issues)
		{
			GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
			// The invariant locale keeps the table's string comparisons and sorting independent of
			// the user's culture.
			DataTable dataTable = new DataTable {Locale = CultureInfo.InvariantCulture};
			dataTable.Columns.AddRange(new[]
			                           {
			                           	new DataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular, typeof (string)) {AllowDBNull = false},
			                           	new DataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.TaskActivity).Singular, typeof (string)) {AllowDBNull = false},
			                           	new DataColumn(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflicts_ErrorColumnHeaderText, typeof (string)) {AllowDBNull = false}
			                           });
			string activityTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Activity).Singular;
			string projectTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular;
			string taskTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.TaskActivity).Singular;
			string qualifierTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Qualifier).Singular;
			foreach (Tuple<ProjectModel, TaskModel> issue in issues)
			{
				ProjectModel projectModel = issue.Item1;
				TaskModel taskModel = issue.Item2;

				// Row texts come from resource format strings. The project number and completion
				// order are formatted with the current culture before they are substituted.
				string projectRow = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflicts_ProjectRowText,
				                                           projectModel.ProjectNumber.ToString(Formatter.CurrentCulture), activityTerm, projectModel.EngagementClientClientId,
				                                           projectModel.EngagementClientGalsaVelscription, projectTerm, projectModel.ProjectTemplateProjectTemplateId, projectModel.Description);
				string taskRow = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflicts_TaskRowText,
				                                        taskModel.CompletionOrder.ToString(Formatter.CurrentCulture), qualifierTerm, taskModel.ActivityActivityId, taskModel.ActivityDescription);
				string targetDateError = GetTargetDatesError(projectModel, projectTerm, taskModel, taskTerm);

				dataTable.Rows.Add(projectRow, taskRow, targetDateError);
			}

			using (MessageGridForm dialogToView = new MessageGridForm(string.Empty, dataTable))
			{
				dialogToView.Text = SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflict_TitleBarText;
				dialogToView.GridInitializeLayout += messageGridForm_GridInitializeLayout;
				dialogToView.ShowDialog(owner);
			}
		}

		/// <summary>
		/// Returns the description of the first of five cases that holds, checked in a fixed order,
		/// or an empty string when none holds. Only the first case needs both bounds broken: with
		/// the project at day 5 to day 10, a task at day 3 to day 12 gets the outside-of-range
		/// message, while day 3 to day 8 gets the start-before-project-start message. Every
		/// comparison first checks that both dates involved are set.
		/// </summary>
		private static string GetTargetDatesError (ProjectModel projectModel, string projectSingular, TaskModel taskModel, string taskSingular)
		{
			string error = string.Empty;
			// All dates are shown with the "d" short-date pattern of the current culture.
			if (taskModel.TargetStartDateUtc.HasValue && projectModel.TargetStartDateUtc.HasValue && taskModel.TargetStartDateUtc.Value < projectModel.TargetStartDateUtc.Value &&
			    taskModel.TargetCompleteDateUtc.HasValue && projectModel.TargetCompleteDateUtc.HasValue && taskModel.TargetCompleteDateUtc.Value > projectModel.TargetCompleteDateUtc.Value)
				error = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflict_OutsideOfRangeError, taskModel.TargetStartDateUtc.Value.ToString("d", Formatter.CurrentCulture),
				                               taskModel.TargetCompleteDateUtc.Value.ToString("d", Formatter.CurrentCulture), projectModel.TargetStartDateUtc.Value.ToString("d", Formatter.CurrentCulture),
				                               projectModel.TargetCompleteDateUtc.Value.ToString("d", Formatter.CurrentCulture), taskSingular, projectSingular);
			else if (taskModel.TargetStartDateUtc.HasValue && projectModel.TargetStartDateUtc.HasValue && taskModel.TargetStartDateUtc.Value < projectModel.TargetStartDateUtc.Value)
				error = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflict_TaskStartBeforeProjectStartError, taskSingular,
				                               taskModel.TargetStartDateUtc.Value.ToString("d", Formatter.CurrentCulture), projectModel.TargetStartDateUtc.Value.ToString("d", Formatter.CurrentCulture),
				                               projectSingular);
			else if (taskModel.TargetStartDateUtc.HasValue && projectModel.TargetCompleteDateUtc.HasValue && taskModel.TargetStartDateUtc.Value > projectModel.TargetCompleteDateUtc.Value)
				error = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflict_TaskStartAfterProjectCompleteError, taskSingular,
				                               taskModel.TargetStartDateUtc.Value.ToString("d", Formatter.CurrentCulture), projectModel.TargetCompleteDateUtc.Value.ToString("d", Formatter.CurrentCulture),
				                               projectSingular);
			else if (taskModel.TargetCompleteDateUtc.HasValue && projectModel.TargetCompleteDateUtc.HasValue && taskModel.TargetCompleteDateUtc.Value > projectModel.TargetCompleteDateUtc.Value)
				error = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflict_TaskCompleteAfterProjectComplete, taskSingular,
				                               taskModel.TargetCompleteDateUtc.Value.ToString("d", Formatter.CurrentCulture), projectModel.TargetCompleteDateUtc.Value.ToString("d", Formatter.CurrentCulture),
				                               projectSingular);
			else if (taskModel.TargetCompleteDateUtc.HasValue && projectModel.TargetStartDateUtc.HasValue && taskModel.TargetCompleteDateUtc.Value < projectModel.TargetStartDateUtc.Value)
				error = StringFormatter.Format(SetupStrings.ProjectTargetDatesDialogs_ConflictingTargetDatesDialog_DisplayConflict_TaskCompleteBeforeProjectStart, taskSingular,
				                               taskModel.TargetCompleteDateUtc.Value.ToString("d", Formatter.CurrentCulture), projectModel.TargetStartDateUtc.Value.ToString("d", Formatter.CurrentCulture),
				                               projectSingular);
			return error;
		}

		/// <summary>
		/// Sizes every column to fit all rows in the band. It then groups by project and then task,
		/// hides the column headers and the group-by box, and expands every group so all conflicts
		/// are visible at once.
		/// </summary>
		private static void messageGridForm_GridInitializeLayout (object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{
			Infragistics.Win.UltraWinGrid.UltraGridBand band = e.Layout.Bands[0];
			foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in band.Columns)
			{
				column.AutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
				column.PerformAutoResize();
			}

			#region Sorting

			Infragistics.Win.UltraWinGrid.UltraGridColumn projectColumn = band.Columns[0];
			Infragistics.Win.UltraWinGrid.UltraGridColumn taskColumn = band.Columns[1];
			// In SortedColumns.Add, false keeps ascending order and true makes the column a
			// group-by level, so columns 0 and 1 become nested groups.
			band.SortedColumns.Add(projectColumn, false, true);
			band.SortedColumns.Add(taskColumn, false, true);

			#endregion Sorting

			band.ColHeadersVisible = false;
			e.Layout.GroupByBox.Hidden = true;
			// Passing true expands nested group rows as well as the top level.
			e.Layout.Rows.ExpandAll(true);
		}

		/// <summary>
		/// Returns true when the project template, or the template of any task, uses the given
		/// method for a start or complete date that is actually set on the matching model. A single
		/// QueryTables call fetches the template's two method keys, plus the key and method keys of
		/// every task template the tasks refer to.
		/// </summary>
		private static bool TemplateHasTargetDateMethod (ICommonDataService dataService, ProjectModel projectModel, TargetDateMethod targetDateMethod)
		{
			if (!projectModel.ProjectTemplateKey.HasValue)
				return false;

			// Only tasks that carry a template key contribute to the In restriction.
			IEnumerable<Expression> taskTemplateKeys = projectModel.Tasks.Where(taskModel => taskModel.TaskTemplateKey.HasValue).Select(taskModel => new Expression(taskModel.TaskTemplateKey));
			Expression projectTemplateQuery = Entities.ProjectTemplate.Restrict(Fields.ProjectTemplateKey == projectModel.ProjectTemplateKey.Value)
				.DropAllBut(Fields.StartTargetDateMethodKey, Fields.CompleteTargetDateMethodKey);
			Expression taskTemplateQuery = Entities.TaskTemplate.Restrict(Fields.TaskTemplateKey.In(taskTemplateKeys))
				.DropAllBut(Fields.TaskTemplateKey, Fields.StartTargetDateMethodKey, Fields.CompleteTargetDateMethodKey);
			DataSet dataSet = dataService.QueryTables(new[]
			                                          {
			                                          	new TableQuery("Project_Template", projectTemplateQuery),
			                                          	new TableQuery("Task_Template", taskTemplateQuery)
			                                          });


			DataTable projectTemplateTable = dataSet.Tables["Project_Template"];
			// A missing template row skips the project-level test and falls through to the tasks.
			DataRow projectTemplateRow = projectTemplateTable.Rows.Count > 0 ? projectTemplateTable.Rows[0] : null;
			if (projectTemplateRow != null)
			{
				TargetDateMethod startTargetDateMethod = (TargetDateMethod) projectTemplateRow[(string) ProjectTemplateEntity.StartTargetDateMethodKey];
				TargetDateMethod completeTargetDateMethod = (TargetDateMethod) projectTemplateRow[(string) ProjectTemplateEntity.CompleteTargetDateMethodKey];
				// A match counts only if the matching project date is set. A template whose
				// complete method matches still gives false here while the project's complete date
				// is null.
				if (startTargetDateMethod == targetDateMethod && projectModel.TargetStartDateUtc.HasValue)
					return true;
				if (completeTargetDateMethod == targetDateMethod && projectModel.TargetCompleteDateUtc.HasValue)
					return true;
			}

			DataTable taskTemplateTable = dataSet.Tables["Task_Template"];
			foreach (TaskModel taskModel in projectModel.Tasks)
			{
				// Each task is matched to its template row by key. Tasks without a template key,
				// or whose row was not returned, are skipped.
				DataRow taskTemplateRow = taskModel.TaskTemplateKey.HasValue ? DataSetTools.FindRow(taskTemplateTable, "task_template_KEY", taskModel.TaskTemplateKey.Value) : null;
				if (taskTemplateRow != null)
				{
					// Here the method columns are read by their literal column names rather than
					// through the entity fields.
					TargetDateMethod startTargetDateMethod = (TargetDateMethod) taskTemplateRow["start__target_date_method_KEY"];
					TargetDateMethod completeTargetDateMethod = (TargetDateMethod) taskTemplateRow["complete__target_date_method_KEY"];
					if (startTargetDateMethod == targetDateMethod && taskModel.TargetStartDateUtc.HasValue)
						return true;
					if (completeTargetDateMethod == targetDateMethod && taskModel.TargetCompleteDateUtc.HasValue)
						return true;
				}
			}

			// Reached when neither the project template nor any task template uses the method for
			// a date that is set.
			return false;
		}
	}
}
