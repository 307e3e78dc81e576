/*
 * Lets a report text box open an edit dialog for the record behind it. AddFormulas picks a dialog
 * kind from the report's primary table, builds item-key and type-key formulas, and registers them
 * with the report. BuildDrillDown then copies that template, evaluates the copy's formulas against
 * the report, and enables the copy according to the report's drill-down security for that kind of
 * record. Show opens the matching dialog from the evaluated keys, so it only works on an object
 * produced by BuildDrillDown.
 */
using System;
using System.Windows.Forms;

using DataDynamics.ActiveReports;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Reports.Custom;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.DrillDown
{
	// Drill-down for displaying dialogs.
	internal class DrillDownToDialog : DrillDownBase
	{
		#region DialogType Enumeration

		/// <summary>
		/// Kind of dialog to open; stays None until AddFormulas matches a primary table.
		/// </summary>
		private enum DialogType
		{
			None,
			Contact,
			Interaction,
			Project,
			Task,
			ScheduleItem
		}

		#endregion

		#region Constructor / Copy Constructor

		internal DrillDownToDialog()
			: base(DrillDownClass.DrillDownToDialog)
		{
			_dialogType = DialogType.None;
		}

		/// <summary>
		/// Calls LinkInfoParameter.Clone on both keys rather than sharing the template's
		/// references, so evaluating the copy works on its own parameters.
		/// </summary>
		private DrillDownToDialog(DrillDownToDialog copy)
			: base(copy)
		{
			_dialogType = copy._dialogType;
			_itemKey = LinkInfoParameter.Clone(copy._itemKey);
			_typeKey = LinkInfoParameter.Clone(copy._typeKey);
		}

		#endregion

		#region Public Methods/Properties

		/// <summary>
		/// Project and Task get no type formula, so their type key is null; any other unlisted
		/// table throws.
		/// </summary>
		public override void AddFormulas(CustomReport customReport, TextBox textBox)
		{
			base.ValidateDrillDownType(customReport);

			switch (customReport.CustomLayout.SourceData.PrimaryTable)
			{
				case "Contact":
					Initialize(DialogType.Contact, "Contact", "Contact contact type(Contact)");
					break;
				case "Interaction":
					Initialize(DialogType.Interaction, "Interaction", "Interaction interaction type(Interaction)");
					break;
				case "Project":
					Initialize(DialogType.Project, "Project", null);
					break;
				case "Task":
					Initialize(DialogType.Task, "Task", null);
					break;
				case "Schedule_Entry":
					// Every schedule table maps to ScheduleItem: for "Schedule Item", the item
					// formula becomes [Key(Schedule Item)] and the type formula becomes
					// [Key(Schedule Item schedule item type(Schedule Item))].
					InitializeForScheduleItem("Schedule Entry schedule item(Schedule Entry)");
					break;
				case "Schedule_Item":
					InitializeForScheduleItem("Schedule Item");
					break;
				case "Staff_Education_Cost":
					InitializeForScheduleItem("Staff Education Cost schedule item(Staff Education Cost)");
					break;
				case "Staff_Education_Credit":
					InitializeForScheduleItem("Staff Education Credit schedule item(Staff Education Credit)");
					break;
				default:
					throw new InvalidOperationException(DoNotTranslate.Error_DrillDownUnexpectedPrimaryTable);
			}

			// Both formulas go to the report here so that BuildDrillDown can later evaluate them.
			LinkInfoParameter.AddFormula(_itemKey, customReport);
			LinkInfoParameter.AddFormula(_typeKey, customReport);
		}

		public override DrillDownBase BuildDrillDown(CustomReport customReport)
		{
			// Evaluation happens on a fresh copy, leaving this instance as the unevaluated
			// template for the next call.
			DrillDownToDialog drillDown = new DrillDownToDialog(this);

			LinkInfoParameter.EvaluateFormula(drillDown._itemKey, customReport);
			LinkInfoParameter.EvaluateFormula(drillDown._typeKey, customReport);

			DrillDownSecurity drillDownSecurity = customReport.DrillDownSecurity;

			if (drillDown._dialogType == DialogType.Contact)
			{
				// An Undetermined contact is enabled if any of the client, office or staff rights
				// is granted; a contact type not listed here leaves DrillDownEnabled as it was
				// copied.
				switch ((ContactType)drillDown._typeKey.Value)
				{
					case ContactType.Client:
						drillDown.DrillDownEnabled = drillDownSecurity.DataClient;
						break;
					case ContactType.Office:
						drillDown.DrillDownEnabled = drillDownSecurity.DataOffice;
						break;
					case ContactType.Staff:
						drillDown.DrillDownEnabled = drillDownSecurity.DataStaff;
						break;
					case ContactType.Undetermined:
						drillDown.DrillDownEnabled = drillDownSecurity.DataClient || drillDownSecurity.DataOffice || drillDownSecurity.DataStaff;
						break;
				}
			}
			else if (drillDown._dialogType == DialogType.Interaction)
			{
				drillDown.DrillDownEnabled = drillDownSecurity.DataInteraction;
			}
			else if (drillDown._dialogType == DialogType.Project || drillDown._dialogType == DialogType.Task)
			{
				drillDown.DrillDownEnabled = drillDownSecurity.DataProjectOrTask;
			}
			else if (drillDown._dialogType == DialogType.ScheduleItem)
			{
				// Task entries and routine time fall under the project-or-task right, while the
				// other listed kinds need the schedule-item right; unlisted kinds leave the flag
				// unchanged.
				switch ((ScheduleItemType)drillDown._typeKey.Value)
				{
					case ScheduleItemType.TaskEntry:
					case ScheduleItemType.RoutineTime:
						drillDown.DrillDownEnabled = drillDownSecurity.DataProjectOrTask;
						break;
					case ScheduleItemType.Assignment:
					case ScheduleItemType.LeaveRequest:
					case ScheduleItemType.UnplannedLeave:
					case ScheduleItemType.OvertimeRequest:
					case ScheduleItemType.OvertimeLoggedManually:
						drillDown.DrillDownEnabled = drillDownSecurity.DataScheduleItem;
						break;
				}
			}

			// Called once the copy's keys and enabled state are final.
			drillDown.SetDrillDownGuid();

			return drillDown;
		}

		/// <summary>
		/// Does nothing when the dialog kind is None; Interaction and ScheduleItem also read the
		/// type key, cast to their own enum.
		/// </summary>
		internal void Show(IWin32Window owner)
		{
			if (_dialogType == DialogType.Contact)
			{
				ClientManagementEditOnTheFly.ShowContact(owner, _itemKey.Value);
			}
			else if (_dialogType == DialogType.Interaction)
			{
				ClientManagementEditOnTheFly.ShowInteraction(owner, (InteractionType)_typeKey.Value, _itemKey.Value);
			}
			else if (_dialogType == DialogType.Project)
			{
				ProjectManagementEditOnTheFly.ShowProject(owner, _itemKey.Value);
			}
			else if (_dialogType == DialogType.Task)
			{
				ProjectManagementEditOnTheFly.ShowTask(ServiceManager.CurrentDataService, owner, _itemKey.Value);
			}
			else if (_dialogType == DialogType.ScheduleItem)
			{
				// The item key is passed as a nullable int in the open arguments.
				SchedulingItemForm.OpenScheduleItem(owner, new OpenScheduleItemArgs { ScheduleItemType = (ScheduleItemType)_typeKey.Value, ScheduleItemKey = (int?)_itemKey.Value });
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Wraps formula text as a key expression, e.g. "Contact" becomes "[Key(Contact)]"; a null
		/// type formula leaves the type key null.
		/// </summary>
		private void Initialize(DialogType dialogType, string formulaItem, string formulaType)
		{
			_dialogType = dialogType;
			_itemKey = new LinkInfoParameter($"[Key({formulaItem})]");
			_typeKey = (formulaType == null ? null : new LinkInfoParameter($"[Key({formulaType})]"));
		}

		private void InitializeForScheduleItem(string scheduleItem)
		{
			Initialize(DialogType.ScheduleItem, scheduleItem, $"Schedule Item schedule item type({scheduleItem})");
		}

		#endregion

		/// <summary>
		/// Set by AddFormulas and carried into each copy by the copy constructor.
		/// </summary>
		private DialogType _dialogType;
		private LinkInfoParameter _itemKey;
		private LinkInfoParameter _typeKey;
	}
}
